/*
 * Writes multi-channel float sample data into a new HPF file through DF's HPFFileManager. Each
 * start method resets the sample counter and puts a fresh event definition list and a base sample
 * rate on the shared DFController singleton. It then builds one StorageManagerChannel per source
 * channel, registers the list with a new DFStorageManager and with the manager's buffering, and
 * opens the file under mFilePath with test, set and rep run header objects. The write methods hand
 * each block to the manager with empty per-channel trigger lists at the running sample offset, and
 * EndWrite drains the manager's write queue before writing the index and closing. A start method
 * must run before any write or EndWrite, because mHpfManager is only created there.
 */
using System;
using System.Collections.Generic;
using EW4COM;
using DF;
using Base;

namespace RenveVo
{
    /// <summary>
    /// This class or derivations from it are called by FileCopierMergery to encapsulate the unique
    /// behavior on iniitialzing and writing a particular output format and its end to wrap up
    /// any specific steps needed for this format.
    /// </summary>
    public class HpfFormatWriter : FormatWriterBase
    {
        /// <summary>
        /// Running count of samples per channel already handed to the manager. It is the start
        /// offset of the next block and is reset to zero by every start method.
        /// </summary>
        long samplesWritten = 0;
        /// <summary>
        /// Single sample rate stored by the name-based StartWrite overload.
        /// </summary>
        float mFs;
        /// <summary>
        /// Manager for the output file. It is created anew by each start method and stays null
        /// until one of them runs.
        /// </summary>
        DF.HPFInterface.HPFFileManager mHpfManager;
        /// <summary>
        /// Per-channel sample rates from StartWriteAllSampleRates. Element 0 also becomes the
        /// controller's base sample rate.
        /// </summary>
        float[] mFsMultiple;

        /// <summary>
        /// The path goes to the base class, and the start methods read it back as mFilePath to set
        /// the manager's DSN.
        /// </summary>
        public HpfFormatWriter(string filePath) : base(filePath)
        {
        }

        /// <summary>
        /// Copies the channel layout and file header of one opened HPF source, so its samples can
        /// be written unchanged into the new file.
        /// </summary>
        public override void StartWrite(DF.HPFInterface.HPFFileManager inputHpfManager)
        { 
            samplesWritten = 0;     // reset to 0

            // Local storage manager. Its InternalChannelList is filled with the channels built
            // below before the file is opened.
            DF.DFStorageManager dfp = new DFStorageManager();
            // DFController is a process-wide singleton, so replacing its event list and sample
            // rate affects every other user of the controller until the next start call. The
            // output starts with no event definitions.
            DF.DFController.Get().EDList = new EventDefinitionList();
            // The double-to-float-to-double cast keeps only float precision. For example, a rate
            // of 1000.1 becomes 1000.0999755859375.
            DF.DFController.Get().SampleRate = (double)(float)inputHpfManager.ChannelInfo[0].PerChannelSampleRate;

            // Assume its based on the fist channel sample rate for now. At the moment all have to be same rate and this is validated in each upstream call.
            // However, once didf/hpf is able to handle multi-sample rates we will need to revision this.
            mHpfManager = new DF.HPFInterface.HPFFileManager(dfp);
            // The target path has to be on the manager before buffering is prepared and the file
            // is opened below.
            mHpfManager.DSN = mFilePath;

            List<ChannelBase> tmpChannels = new List<ChannelBase>();
            // One output channel is created per source channel, in the source's order, so the
            // order of tmpChannels follows the input.
            for (int i = 0; i < inputHpfManager.ChannelInfo.Count; i++)
            {
                DF.AnalogInputBlockChannel tmpChannel =
                    new DF.AnalogInputBlockChannel(null);

                // The "->" suffix is appended to every output name; for example, "Accel" becomes
                // "Accel->".
                tmpChannel.Name = inputHpfManager.ChannelInfo[i].Name + "->";
                // This value is replaced further down by the uncast PerChannelSampleRate, so the
                // later assignment is the one kept.
                tmpChannel.PerChannelSampleRate = (double)(float)inputHpfManager.ChannelInfo[i].PerChannelSampleRate;
                // This value is replaced further down by the source's PhysicalChannelNumber.
                tmpChannel.HardwareChannel = i + 1;
                tmpChannel.Unit = inputHpfManager.ChannelInfo[i].Unit;
                tmpChannel.ExternalGain = inputHpfManager.ChannelInfo[i].ExternalGain;
                tmpChannel.ExternalOffset = inputHpfManager.ChannelInfo[i].ExternalOffset;
                tmpChannel.InternalGain = inputHpfManager.ChannelInfo[i].InternalGain;
                tmpChannel.InternalOffset = inputHpfManager.ChannelInfo[i].InternalOffset;
                tmpChannel.RequestedNumberOfSamples = inputHpfManager.ChannelInfo[i].RequestedNumberOfSamples;
                tmpChannel.RequestedPerChannelSampleRate = inputHpfManager.ChannelInfo[i].RequestedPerChannelSampleRate;
                tmpChannel.StartTriggerSource = inputHpfManager.ChannelInfo[i].StartTrigger;
                tmpChannel.StopTriggerSource = inputHpfManager.ChannelInfo[i].StopTrigger;
                tmpChannel.RangeMax = inputHpfManager.ChannelInfo[i].RangeMax;
                tmpChannel.RangeMin = inputHpfManager.ChannelInfo[i].RangeMin;
                tmpChannel.Color = inputHpfManager.ChannelInfo[i].Color;

                // Channel type, stored data type, rate, physical channel number and base frequency
                // divider are copied last, so they overwrite the earlier rate and hardware channel
                // values.
                tmpChannel.HpfChannelType = inputHpfManager.ChannelInfo[i].ChannelType;
                tmpChannel.StoredDataType = inputHpfManager.ChannelInfo[i].DataType;
                tmpChannel.PerChannelSampleRate = inputHpfManager.ChannelInfo[i].PerChannelSampleRate;
                tmpChannel.HardwareChannel = inputHpfManager.ChannelInfo[i].PhysicalChannelNumber;
                tmpChannel.PerChannelBaseFrequencyDivider = inputHpfManager.ChannelInfo[i].PerChannelBaseFrequencyDivider;

                // The block channel is wrapped for the storage manager. OriginChannel points back
                // at the same object, and every channel is marked as SerialData-created.
                DF.StorageManagerChannel smc = new DF.StorageManagerChannel(tmpChannel);
                smc.OriginChannel = tmpChannel;
                smc.Creator = EChannelCreator.SerialData;
                tmpChannels.Add(smc);
            }

            // The same list goes to both the storage manager and the buffering setup, so both see
            // the channels in the same order.
            dfp.InternalChannelList.AddRange(tmpChannels);
            // The merge variant of the buffering setup is used by the HPF-copy, JsonLite and
            // two-file starts. The name-based and sample-rate-list starts call
            // PrepareBufferingForSave instead.
            mHpfManager.PrepareBufferingForSaveMerge(tmpChannels);

            // Header strings are taken as they are, with no "None" substitution. That substitution
            // is done only by the JsonLite start.
            string productConfigName = inputHpfManager.FileHeader.TestRunName; //pc config
            string stegConfigName = inputHpfManager.FileHeader.TestConfigName; //steg name

            long testRunId = inputHpfManager.FileHeader.TestRunID;
            long subjectId = inputHpfManager.FileHeader.SubjectID;
            long operatorId = inputHpfManager.FileHeader.OperatorID;
            long setRunId = inputHpfManager.FileHeader.SetRunID;
            string setRunName = inputHpfManager.FileHeader.SetRunName;
            long repRunId = inputHpfManager.FileHeader.RepRunID;
            string repRunName = inputHpfManager.FileHeader.RepRunName;
            // The recording date is converted with Convert.ToDateTime, so it must be a value that
            // conversion accepts.
            DateTime recordingDate = Convert.ToDateTime(inputHpfManager.FileHeader.RecordingDate);
            string comments = inputHpfManager.FileHeader.Comments;

            // The DB header objects only carry the names and IDs into the open call below.
            DBTestRun dBTestRun = new DBTestRun(productConfigName, stegConfigName,
                                                testRunId, subjectId, operatorId);
            DBSetRun dBSetRun = new DBSetRun(setRunName, setRunId);
            DBRepRun dBRepRun = new DBRepRun(repRunName, repRunId);
            // The file is opened last, after the channels and buffering are in place.
            mHpfManager.OpenFileForReadWrite_FileUtil_ONLY(recordingDate,
                dBTestRun,
                dBSetRun,
                dBRepRun,
                comments);

        }

        /// <summary>
        /// Same flow as the single-file StartWrite, but channel metadata and header come from a
        /// JsonLite reader. The channel count comes from jlr.ChannelCount, so it must not exceed
        /// the length of header.ChannelInfoList.
        /// </summary>
        public override void StartWriteJsonLite(JsonLiteReader jlr)
        {
            samplesWritten = 0;     // reset to 0

            DF.DFStorageManager dfp = new DFStorageManager();
            DF.DFController.Get().EDList = new EventDefinitionList();
            // The reader's base sample rate is used directly, without the float cast the HPF-based
            // starts apply.
            DF.DFController.Get().SampleRate = jlr.BaseSampleRate;

            // Assume its based on the fist channel sample rate for now. At the moment all have to be same rate and this is validated in each upstream call.
            // However, once didf/hpf is able to handle multi-sample rates we will need to revision this.
            mHpfManager = new DF.HPFInterface.HPFFileManager(dfp);
            mHpfManager.DSN = mFilePath;

            List<ChannelBase> tmpChannels = new List<ChannelBase>();

            // Old header values should be converted to new header values already
            JsonLiteHeaderInfo header = jlr.Header;

            // Each JsonLite channel maps to one output channel in list order.
            for (int i = 0; i < jlr.ChannelCount; i++)
            {
                DF.AnalogInputBlockChannel tmpChannel =
                    new DF.AnalogInputBlockChannel(null);

                tmpChannel.Name = header.ChannelInfoList[i].Name + "->";
                tmpChannel.PerChannelSampleRate = (double)(float)header.ChannelInfoList[i].PerChannelSampleRate;
                tmpChannel.HardwareChannel = i + 1;
                tmpChannel.Unit = header.ChannelInfoList[i].Unit;
                tmpChannel.ExternalGain = header.ChannelInfoList[i].ExternalGain;
                tmpChannel.ExternalOffset = header.ChannelInfoList[i].ExternalOffset;
                tmpChannel.InternalGain = header.ChannelInfoList[i].InternalGain;
                tmpChannel.InternalOffset = header.ChannelInfoList[i].InternalOffset;
                tmpChannel.RequestedNumberOfSamples = header.ChannelInfoList[i].RequestedNumberOfSamples;
                tmpChannel.RequestedPerChannelSampleRate = header.ChannelInfoList[i].RequestedPerChannelSampleRate;
                tmpChannel.StartTriggerSource = header.ChannelInfoList[i].StartTrigger;
                tmpChannel.StopTriggerSource = header.ChannelInfoList[i].StopTrigger;
                tmpChannel.RangeMax = header.ChannelInfoList[i].RangeMax;
                tmpChannel.RangeMin = header.ChannelInfoList[i].RangeMin;
                // No color is read from the JsonLite channel info, so every channel is drawn
                // black.
                tmpChannel.Color = System.Drawing.Color.Black;

                tmpChannel.HpfChannelType = header.ChannelInfoList[i].ChannelType;
                tmpChannel.StoredDataType = header.ChannelInfoList[i].DataType;
                tmpChannel.PerChannelSampleRate = header.ChannelInfoList[i].PerChannelSampleRate;
                tmpChannel.HardwareChannel = header.ChannelInfoList[i].PhysicalChannelNumber;
                tmpChannel.PerChannelBaseFrequencyDivider = header.ChannelInfoList[i].PerChannelBaseFrequencyDivider;

                DF.StorageManagerChannel smc = new DF.StorageManagerChannel(tmpChannel);
                smc.OriginChannel = tmpChannel;
                smc.Creator = EChannelCreator.SerialData;
                tmpChannels.Add(smc);
            }

            dfp.InternalChannelList.AddRange(tmpChannels);
            mHpfManager.PrepareBufferingForSaveMerge(tmpChannels);

            // Null header strings become "None" so the open call always gets non-null names and
            // comments. A null recording date falls back to the current time.
            string productConfigName = header.TestRunName == null ? "None" : header.TestRunName; //pc config
            string stegConfigName = header.TestConfigName == null ? "None" : header.TestConfigName; //steg name

            long testRunId = header.TestRunID;
            long subjectId = header.SubjectID;
            long operatorId = header.OperatorID;
            long setRunId = header.SetRunID;
            string setRunName = header.SetRunName == null ? "None" : header.SetRunName;
            long repRunId = header.RepRunID;
            string repRunName = header.RepRunName == null ? "None" : header.RepRunName;
            // DateTime.Now is local time, so a file without a recorded date is stamped with the
            // time of conversion.
            DateTime recordingDate = header.RecordingDate == null? DateTime.Now : Convert.ToDateTime(header.RecordingDate);
            string comments = header.Comments == null ? "None" : header.Comments;

            DBTestRun dBTestRun = new DBTestRun(productConfigName, stegConfigName,
                                                testRunId, subjectId, operatorId);
            DBSetRun dBSetRun = new DBSetRun(setRunName, setRunId);
            DBRepRun dBRepRun = new DBRepRun(repRunName, repRunId);
            // Opening uses the FileUtil-only variant, as the other HPF-copy starts do.
            mHpfManager.OpenFileForReadWrite_FileUtil_ONLY(recordingDate,
                dBTestRun,
                dBSetRun,
                dBRepRun,
                comments);
        }

        /// <summary>
        /// Writes the channels of two HPF sources into one file: all of file 1's channels first,
        /// then all of file 2's. Each channel's base frequency divider is rescaled to a common
        /// merged rate, and same-type channels from file 2 get a marked name.
        /// </summary>
        public override void StartWrite(DF.HPFInterface.HPFFileManager inputHpfManager1, DF.HPFInterface.HPFFileManager inputHpfManager2)
        {
            samplesWritten = 0;     // reset to 0

            DF.DFStorageManager dfp = new DFStorageManager();
            DF.DFController.Get().EDList = new EventDefinitionList();
            // The controller's base rate always comes from file 1's first channel, whichever file
            // sets fsMerged.
            DF.DFController.Get().SampleRate = (double)(float)inputHpfManager1.ChannelInfo[0].PerChannelSampleRate;

            // Assume its based on the fist channel sample rate for now. At the moment all have to be same rate and this is validated in each upstream call.
            // However, once didf/hpf is able to handle multi-sample rates we will need to revision this.
            mHpfManager = new DF.HPFInterface.HPFFileManager(dfp);
            mHpfManager.DSN = mFilePath;

            List<ChannelBase> tmpChannels = new List<ChannelBase>();
            // Holds the type prefixes seen in file 1. It is filled only in the first loop, so file
            // 2 channels are compared against file 1 alone, not against each other.
            var channelTypeListFile1 = new List<string>();
            // The merged rate is the requested rate of channel 0 of whichever source has the
            // larger LastAvailableTime, compared after truncation to int. A tie picks file 1; for
            // example, times 10.2 and 10.9 both truncate to 10, so file 1 wins.
            double fsMerged = (int)inputHpfManager1.LastAvailableTime >= (int)inputHpfManager2.LastAvailableTime ?
                inputHpfManager1.ChannelInfo[0].RequestedPerChannelSampleRate :
                inputHpfManager2.ChannelInfo[0].RequestedPerChannelSampleRate;
            // Each factor is that file's requested rate divided by fsMerged. For example, file 1
            // at 1000 Hz, file 2 at 500 Hz and file 2 longer give fsMerged 500, factor1 = 2 and
            // factor2 = 1. A file 1 divider of 1 then becomes 2.
            var freqDividerFactor1 = (float)(inputHpfManager1.ChannelInfo[0].RequestedPerChannelSampleRate / fsMerged);
            var freqDividerFactor2 = (float)(inputHpfManager2.ChannelInfo[0].RequestedPerChannelSampleRate / fsMerged);
            for (int i = 0; i < inputHpfManager1.ChannelInfo.Count; i++)
            {
                
                    Console.WriteLine("input channel name is:" + inputHpfManager1.ChannelInfo[i].Name);
                    // The type is the name text before the first ':'. A name without a colon is
                    // its own type; for example, "Temp:3" gives "Temp" and "Temp" also gives
                    // "Temp".
                    var channelTypeName = inputHpfManager1.ChannelInfo[i].Name.Split(new char[] { ':'})[0];
                    Console.WriteLine("input channel type is:" + channelTypeName);
                    // Each prefix is stored once, however many file 1 channels share it.
                    if (!channelTypeListFile1.Contains(channelTypeName))
                    {
                        // only add the channel type to channel type list when we do not see the channel type
                        Console.WriteLine("new input channel type is added:" + channelTypeName);
                        channelTypeListFile1.Add(channelTypeName);
                    }

                    // Progress and channel details are written to the console only. Nothing from
                    // these lines reaches the output file.
                    Console.WriteLine("channel {0}, data index is:{1}",i, inputHpfManager1.ChannelInfo[i].DataIndex);
                    DF.AnalogInputBlockChannel tmpChannel =
                        new DF.AnalogInputBlockChannel(null);

                    // Unlike the single-file start, PerChannelSampleRate is set only once here,
                    // uncast, further down.
                    tmpChannel.Name = inputHpfManager1.ChannelInfo[i].Name + "->";
                    tmpChannel.HardwareChannel = i + 1;
                    tmpChannel.Unit = inputHpfManager1.ChannelInfo[i].Unit;
                    tmpChannel.ExternalGain = inputHpfManager1.ChannelInfo[i].ExternalGain;
                    tmpChannel.ExternalOffset = inputHpfManager1.ChannelInfo[i].ExternalOffset;
                    tmpChannel.InternalGain = inputHpfManager1.ChannelInfo[i].InternalGain;
                    tmpChannel.InternalOffset = inputHpfManager1.ChannelInfo[i].InternalOffset;
                    tmpChannel.RequestedNumberOfSamples = inputHpfManager1.ChannelInfo[i].RequestedNumberOfSamples;
                    tmpChannel.RequestedPerChannelSampleRate = inputHpfManager1.ChannelInfo[i].RequestedPerChannelSampleRate;
                    tmpChannel.StartTriggerSource = inputHpfManager1.ChannelInfo[i].StartTrigger;
                    tmpChannel.StopTriggerSource = inputHpfManager1.ChannelInfo[i].StopTrigger;
                    tmpChannel.RangeMax = inputHpfManager1.ChannelInfo[i].RangeMax;
                    tmpChannel.RangeMin = inputHpfManager1.ChannelInfo[i].RangeMin;
                    tmpChannel.Color = inputHpfManager1.ChannelInfo[i].Color;

                    tmpChannel.HpfChannelType = inputHpfManager1.ChannelInfo[i].ChannelType;
                    tmpChannel.StoredDataType = inputHpfManager1.ChannelInfo[i].DataType;
                    tmpChannel.PerChannelSampleRate = inputHpfManager1.ChannelInfo[i].PerChannelSampleRate;
                    tmpChannel.HardwareChannel = inputHpfManager1.ChannelInfo[i].PhysicalChannelNumber;
                    // The divider is scaled by file 1's factor so its channels are expressed
                    // against the merged rate.
                    tmpChannel.PerChannelBaseFrequencyDivider = inputHpfManager1.ChannelInfo[i].PerChannelBaseFrequencyDivider * freqDividerFactor1;

                    DF.StorageManagerChannel smc = new DF.StorageManagerChannel(tmpChannel);
                    smc.OriginChannel = tmpChannel;
                    smc.Creator = EChannelCreator.SerialData;
                    tmpChannels.Add(smc);
            }
            // File 2's channels are appended after file 1's. Their HardwareChannel again starts
            // from i + 1 before being replaced by the physical channel number, so two channels in
            // the output can share a hardware number.
            for (int i = 0; i < inputHpfManager2.ChannelInfo.Count; i++)
            {
                DF.AnalogInputBlockChannel tmpChannel =
                    new DF.AnalogInputBlockChannel(null);
                Console.WriteLine("input channel name is:" + inputHpfManager2.ChannelInfo[i].Name);
                var channelTypeName = inputHpfManager2.ChannelInfo[i].Name.Split(new char[] { ':' })[0];
                Console.WriteLine("input channel type is:" + channelTypeName);
                Console.WriteLine("channel {0}, data index is:{1}", i, inputHpfManager2.ChannelInfo[i].DataIndex);
                // A file 2 channel whose type prefix also occurs in file 1 is renamed with "
                // (merged by File2)->"; for example, "Temp:1" present in both becomes "Temp:1
                // (merged by File2)->". Other file 2 channels get the plain "->" suffix.
                if (!channelTypeListFile1.Contains(channelTypeName))
                {
                    // only add the channel type to channel type list when we do not see the channel type
                    Console.WriteLine("new input channel type is new:" + channelTypeName);
                    tmpChannel.Name = inputHpfManager2.ChannelInfo[i].Name + "->";
                }else
                {
                    Console.WriteLine("input channel alreay exists:" + channelTypeName);
                    tmpChannel.Name = inputHpfManager2.ChannelInfo[i].Name + " (merged by File2)->";
                }
                tmpChannel.HardwareChannel = i + 1;
                tmpChannel.Unit = inputHpfManager2.ChannelInfo[i].Unit;
                tmpChannel.ExternalGain = inputHpfManager2.ChannelInfo[i].ExternalGain;
                tmpChannel.ExternalOffset = inputHpfManager2.ChannelInfo[i].ExternalOffset;
                tmpChannel.InternalGain = inputHpfManager2.ChannelInfo[i].InternalGain;
                tmpChannel.InternalOffset = inputHpfManager2.ChannelInfo[i].InternalOffset;
                tmpChannel.RequestedNumberOfSamples = inputHpfManager2.ChannelInfo[i].RequestedNumberOfSamples;
                tmpChannel.RequestedPerChannelSampleRate = inputHpfManager2.ChannelInfo[i].RequestedPerChannelSampleRate;
                tmpChannel.StartTriggerSource = inputHpfManager2.ChannelInfo[i].StartTrigger;
                tmpChannel.StopTriggerSource = inputHpfManager2.ChannelInfo[i].StopTrigger;
                tmpChannel.RangeMax = inputHpfManager2.ChannelInfo[i].RangeMax;
                tmpChannel.RangeMin = inputHpfManager2.ChannelInfo[i].RangeMin;
                tmpChannel.Color = inputHpfManager2.ChannelInfo[i].Color;

                tmpChannel.HpfChannelType = inputHpfManager2.ChannelInfo[i].ChannelType;
                tmpChannel.StoredDataType = inputHpfManager2.ChannelInfo[i].DataType;
                tmpChannel.PerChannelSampleRate = inputHpfManager2.ChannelInfo[i].PerChannelSampleRate;
                tmpChannel.HardwareChannel = inputHpfManager2.ChannelInfo[i].PhysicalChannelNumber;
                // File 2's divider is scaled by its own factor. In the example above, factor2 = 1
                // leaves it unchanged.
                tmpChannel.PerChannelBaseFrequencyDivider = inputHpfManager2.ChannelInfo[i].PerChannelBaseFrequencyDivider * freqDividerFactor2;

                DF.StorageManagerChannel smc = new DF.StorageManagerChannel(tmpChannel);
                smc.OriginChannel = tmpChannel;
                smc.Creator = EChannelCreator.SerialData;
                tmpChannels.Add(smc);
            }

            dfp.InternalChannelList.AddRange(tmpChannels);
            mHpfManager.PrepareBufferingForSaveMerge(tmpChannels);

            // The header, IDs, date and comments come from file 1 only; file 2's header is not
            // used.
            string productConfigName = inputHpfManager1.FileHeader.TestRunName; //pc config
            string stegConfigName = inputHpfManager1.FileHeader.TestConfigName; //steg name

            long testRunId = inputHpfManager1.FileHeader.TestRunID;
            long subjectId = inputHpfManager1.FileHeader.SubjectID;
            long operatorId = inputHpfManager1.FileHeader.OperatorID;
            long setRunId = inputHpfManager1.FileHeader.SetRunID;
            string setRunName = inputHpfManager1.FileHeader.SetRunName;
            long repRunId = inputHpfManager1.FileHeader.RepRunID;
            string repRunName = inputHpfManager1.FileHeader.RepRunName;
            DateTime recordingDate = Convert.ToDateTime(inputHpfManager1.FileHeader.RecordingDate);
            string comments = inputHpfManager1.FileHeader.Comments;

            DBTestRun dBTestRun = new DBTestRun(productConfigName, stegConfigName,
                                                testRunId, subjectId, operatorId);
            DBSetRun dBSetRun = new DBSetRun(setRunName, setRunId);
            DBRepRun dBRepRun = new DBRepRun(repRunName, repRunId);
            mHpfManager.OpenFileForReadWrite_FileUtil_ONLY(recordingDate,
                dBTestRun,
                dBSetRun,
                dBRepRun,
                comments);
        }

        /// <summary>
        /// Creates channels from bare names at one shared rate. Only name, rate, hardware channel,
        /// requested rate and requested sample count are set; every other channel property keeps
        /// its constructor default.
        /// </summary>
        public override void StartWrite(string[] channels, float Fs, int totalSamples)
        {
            mFs = Fs;
            samplesWritten = 0;     // reset to 0

            DF.DFStorageManager dfp = new DFStorageManager();
            DF.DFController.Get().EDList = new EventDefinitionList();
            // Fs is used as given, with no float cast, for both the controller and each channel.
            DF.DFController.Get().SampleRate = (double)Fs;


            // Assume its based on the fist channel sample rate for now. At the moment all have to be same rate and this is validated in each upstream call.
            // However, once didf/hpf is able to handle multi-sample rates we will need to revision this.
            mHpfManager = new DF.HPFInterface.HPFFileManager(dfp);
            mHpfManager.DSN = mFilePath;

            List<ChannelBase> tmpChannels = new List<ChannelBase>();
           
            for (int i = 0; i < channels.Length; i++)
            {
                DF.AnalogInputBlockChannel tmpChannel =
                    new DF.AnalogInputBlockChannel(null);

                tmpChannel.Name = channels[i] + "->";
                tmpChannel.PerChannelSampleRate = Fs;
                tmpChannel.HardwareChannel = i + 1;

                tmpChannel.RequestedPerChannelSampleRate = Fs;
                // Every channel gets the same requested sample count, totalSamples.
                tmpChannel.RequestedNumberOfSamples = totalSamples;

                DF.StorageManagerChannel smc = new DF.StorageManagerChannel(tmpChannel);
                smc.OriginChannel = tmpChannel;
                smc.Creator = EChannelCreator.SerialData;
                tmpChannels.Add(smc);
            }

            dfp.InternalChannelList.AddRange(tmpChannels);
            // Uses the non-merge buffering setup.
            mHpfManager.PrepareBufferingForSave(tmpChannels);

            // The header is made of default-constructed DB objects, the current time and an empty
            // comment, since no source header exists.
            mHpfManager.OpenFileForReadWrite_FileUtil_ONLY(DateTime.Now,
                new DBTestRun(),
                new DBSetRun(),
                new DBRepRun(),
                "");
        }

        /// <summary>
        /// Builds the channels from an HPFAccess reader's getters, taking per-channel rates, units,
        /// gains, offsets, requested values and triggers. Color, ranges, data type and divider are
        /// not set here.
        /// </summary>
        public override void StartWriteAllSampleRates_Units_Gains(int totalSamples, HPFAccess hpf)
        {
            samplesWritten = 0;     // reset to 0

            DF.DFStorageManager dfp = new DFStorageManager();
            DF.DFController.Get().EDList = new EventDefinitionList();
            // The controller rate is taken from channel 0 only, with the same float narrowing as
            // the per-channel rates below.
            DF.DFController.Get().SampleRate = (double)(float)hpf.GetPerChannelSampleRate(0);


            // Assume its based on the fist channel sample rate for now. At the moment all have to be same rate and this is validated in each upstream call.
            // However, once didf/hpf is able to handle multi-sample rates we will need to revision this.
            mHpfManager = new DF.HPFInterface.HPFFileManager(dfp);
            mHpfManager.DSN = mFilePath;

            List<ChannelBase> tmpChannels = new List<ChannelBase>();

            // hpf.GetChannelCount() is called on each loop check, and channel indices run from 0
            // to that count minus one.
            for (int i = 0; i < hpf.GetChannelCount(); i++)
            {
                DF.AnalogInputBlockChannel tmpChannel =
                    new DF.AnalogInputBlockChannel(null);

                tmpChannel.Name = hpf.GetChannelName(i) + "->";
                tmpChannel.PerChannelSampleRate = (double)(float)hpf.GetPerChannelSampleRate(i);
                tmpChannel.HardwareChannel = i + 1;
                tmpChannel.Unit = hpf.GetChannelUnit(i);
                tmpChannel.ExternalGain = hpf.GetChannelExternalGain(i);
                tmpChannel.ExternalOffset = hpf.GetChannelExternalOffset(i);
                tmpChannel.InternalGain = hpf.GetChannelInternalGain(i);
                tmpChannel.InternalOffset = hpf.GetChannelInternalOffset(i);
                tmpChannel.RequestedNumberOfSamples = hpf.GetRequestedNumberOfSamples(i);
                tmpChannel.RequestedPerChannelSampleRate = hpf.GetRequestedPerChannelSampleRate(i);
                tmpChannel.StartTriggerSource = hpf.GetStartTrigger(i);
                tmpChannel.StopTriggerSource = hpf.GetStopTrigger(i);

                DF.StorageManagerChannel smc = new DF.StorageManagerChannel(tmpChannel);
                smc.OriginChannel = tmpChannel;
                smc.Creator = EChannelCreator.SerialData;
                tmpChannels.Add(smc);
            }

            dfp.InternalChannelList.AddRange(tmpChannels);
            // Uses the non-merge buffering setup, like the name-based start.
            mHpfManager.PrepareBufferingForSave(tmpChannels);

            // Uses OpenFileForReadWrite rather than the FileUtil-only variant, with default header
            // objects and the current time.
            mHpfManager.OpenFileForReadWrite(DateTime.Now,
                new DBTestRun(),
                new DBSetRun(),
                new DBRepRun(),
                "");
        }

        /// <summary>
        /// Like the name-based start, but each channel gets its own rate from Fs[i], so Fs must
        /// have at least as many entries as channels. The totalSamples argument is not used in this
        /// body.
        /// </summary>
        public override void StartWriteAllSampleRates(string[] channels, float[] Fs, int totalSamples)
        {
            // The caller's array itself is kept, not a copy.
            mFsMultiple = Fs;
            samplesWritten = 0;     // reset to 0

            DF.DFStorageManager dfp = new DFStorageManager();
            DF.DFController.Get().EDList = new EventDefinitionList();
            DF.DFController.Get().SampleRate = mFsMultiple[0];


            // Assume its based on the fist channel sample rate for now. At the moment all have to be same rate and this is validated in each upstream call.
            // However, once didf/hpf is able to handle multi-sample rates we will need to revision this.
            mHpfManager = new DF.HPFInterface.HPFFileManager(dfp);
            mHpfManager.DSN = mFilePath;

            List<ChannelBase> tmpChannels = new List<ChannelBase>();

            for (int i = 0; i < channels.Length; i++)
            {
                DF.AnalogInputBlockChannel tmpChannel =
                    new DF.AnalogInputBlockChannel(null);

                tmpChannel.Name = channels[i] + "->";
                tmpChannel.PerChannelSampleRate = mFsMultiple[i];
                tmpChannel.HardwareChannel = i + 1;

                // Both trigger sources are set to the literal "None"; requested rate and sample
                // count are left at their defaults.
                tmpChannel.StartTriggerSource = "None";
                tmpChannel.StopTriggerSource = "None";

                DF.StorageManagerChannel smc = new DF.StorageManagerChannel(tmpChannel);
                smc.OriginChannel = tmpChannel;
                smc.Creator = EChannelCreator.SerialData;
                tmpChannels.Add(smc);
            }

            dfp.InternalChannelList.AddRange(tmpChannels);
            mHpfManager.PrepareBufferingForSave(tmpChannels);

            // Opened with OpenFileForReadWrite, the same as the HPFAccess-based start.
            mHpfManager.OpenFileForReadWrite(DateTime.Now,
                new DBTestRun(),
                new DBSetRun(),
                new DBRepRun(),
                "");
        }

        /// <summary>
        /// Takes data indexed [channel][sample]. It sends one empty EventOccuranceList per channel,
        /// so no events are recorded, and takes the block length from channel 0. For example, two
        /// calls with 1000-sample arrays start at offsets 0 and 1000 and leave samplesWritten at
        /// 2000.
        /// </summary>
        public override void WriteBuffer(float[][] data)
        {
            EventOccuranceList[] triggers = new EventOccuranceList[data.Length];
            for (int i = 0; i < triggers.Length; i++)
                triggers[i] = new EventOccuranceList();
            
            // The block goes to HandleBufferDone, the path used for full buffers. The two other
            // write methods use HandleDataLoggerDataDone.
            mHpfManager.HandleBufferDone(data, triggers, samplesWritten, data[0].Length);
            samplesWritten += data[0].Length;
        }
        /// <summary>
        /// The valid sample count is passed separately, so the arrays may be longer than the data.
        /// For example, 4096-element arrays with size 100 write 100 samples and advance the offset
        /// by 100.
        /// </summary>
        public override void WriteBufferJsonLite(float[][] data, int size)
        {
            EventOccuranceList[] triggers = new EventOccuranceList[data.Length];
            for (int i = 0; i < triggers.Length; i++)
                triggers[i] = new EventOccuranceList();

            // The offset passed is the count before this block, and the counter is advanced only
            // after the handler returns.
            mHpfManager.HandleDataLoggerDataDone(data, triggers, samplesWritten, size);
            samplesWritten += size;
        }
        /// <summary>
        /// Some channel arrays in a merge block may be null. The block length is taken from the
        /// first non-null one; for example, with data[0] null and data[1] of length 500, both the
        /// write and the offset advance use 500.
        /// </summary>
        public override void WriteBufferMerge(float[][] data)
        {
            EventOccuranceList[] triggers = new EventOccuranceList[data.Length];
            for (int i = 0; i < triggers.Length; i++)
                triggers[i] = new EventOccuranceList();


            // The scan stops at the first non-null entry, so at least one entry must be non-null.
            int indexOfFirstDataInSet = 0;
            while (data[indexOfFirstDataInSet] == null)
                indexOfFirstDataInSet++;

            mHpfManager.HandleDataLoggerDataDone(data, triggers, samplesWritten, data[indexOfFirstDataInSet].Length);
            samplesWritten += data[indexOfFirstDataInSet].Length;
        }

        /// <summary>
        /// Finishes the file: queued data is flushed first, then the index is written and the file
        /// closed.
        /// </summary>
        public override void EndWrite()
        {
            // The loop keeps calling FlushWdc until the manager's WriteDataQueue is empty,
            // sleeping 1 ms between passes so the flush does not spin without pause.
            while (mHpfManager.WriteDataQueue.Count > 0)
            {
                mHpfManager.FlushWdc(false);
                System.Threading.Thread.Sleep(1);
            }
            // The index is written only after the queue is empty, so every queued block is in the
            // file before the index and close.
            mHpfManager.WriteIndexAndCloseFile();
            mHpfManager.CloseFile();
        }
    }
}
