// Stand-in for the outside recording library's HPF file manager (namespace DF.HPFInterface).
// It writes and reads recordings in this stand-in's own layout, not the library's real format.
// All numbers are little-endian and strings are BinaryWriter's length-prefixed UTF-8:
//   "HPFS", int32 version (1)
//   header: TestRunName, TestConfigName (string); TestRunID, SubjectID, OperatorID, SetRunID (int64);
//           SetRunName (string); RepRunID (int64); RepRunName, RecordingDate (round-trip text), Comments (string)
//   int32 channel count, then for each channel:
//           Name, Unit (string); ExternalGain, ExternalOffset, InternalGain, InternalOffset (double);
//           RequestedNumberOfSamples (int64); RequestedPerChannelSampleRate, PerChannelSampleRate (double);
//           StartTrigger, StopTrigger (string); RangeMax, RangeMin (double); Color (int32 ARGB);
//           ChannelType, DataType, PhysicalChannelNumber (int32); PerChannelBaseFrequencyDivider (double)
//   then for each channel in the same order: int32 sample count and that many float32 samples.
// Channels may differ in rate and in sample count.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using Base;

namespace DF.HPFInterface
{
    /// <summary>
    /// One channel of a recording; DataIndex is its position in the file.
    /// </summary>
    public class HPFChannelInfo
    {
        public string Name { get; set; }
        public string Unit { get; set; }
        public double ExternalGain { get; set; }
        public double ExternalOffset { get; set; }
        public double InternalGain { get; set; }
        public double InternalOffset { get; set; }
        public long RequestedNumberOfSamples { get; set; }
        public double RequestedPerChannelSampleRate { get; set; }
        public double PerChannelSampleRate { get; set; }
        public string StartTrigger { get; set; }
        public string StopTrigger { get; set; }
        public double RangeMax { get; set; }
        public double RangeMin { get; set; }
        public Color Color { get; set; }
        public global::HPFInterface.HpfChannelType ChannelType { get; set; }
        public global::HPFInterface.ChannelDataType DataType { get; set; }
        public int PhysicalChannelNumber { get; set; }
        public double PerChannelBaseFrequencyDivider { get; set; }
        public int DataIndex { get; set; }
        internal List<float> Samples = new List<float>();
    }

    public class HPFFileHeader
    {
        public string TestRunName { get; set; }
        public string TestConfigName { get; set; }
        public long TestRunID { get; set; }
        public long SubjectID { get; set; }
        public long OperatorID { get; set; }
        public long SetRunID { get; set; }
        public string SetRunName { get; set; }
        public long RepRunID { get; set; }
        public string RepRunName { get; set; }
        public string RecordingDate { get; set; }
        public string Comments { get; set; }
    }

    /// <summary>
    /// A buffer waiting on WriteDataQueue: up to Count samples of each non-null channel.
    /// </summary>
    public class WriteDataChunk
    {
        public float[][] Data;
        public int Count;
    }

    public class HPFFileManager
    {
        private const string kMagic = "HPFS";
        private FileStream mFile;

        public HPFFileManager(DFStorageManager storageManager)
        {
        }

        /// <summary>
        /// The recording's file path.
        /// </summary>
        public string DSN { get; set; }
        public List<HPFChannelInfo> ChannelInfo { get; private set; } = new List<HPFChannelInfo>();
        public HPFFileHeader FileHeader { get; private set; } = new HPFFileHeader();
        public Queue<WriteDataChunk> WriteDataQueue { get; } = new Queue<WriteDataChunk>();

        /// <summary>
        /// Seconds of the longest channel: its samples over its rate.
        /// </summary>
        public double LastAvailableTime
        {
            get
            {
                double last = 0;
                foreach (HPFChannelInfo info in ChannelInfo)
                    if (info.PerChannelSampleRate > 0)
                        last = Math.Max(last, info.Samples.Count / info.PerChannelSampleRate);
                return last;
            }
        }

        public void PrepareBufferingForSave(List<ChannelBase> channels)
        {
            ChannelInfo = new List<HPFChannelInfo>();
            foreach (ChannelBase channel in channels)
            {
                StorageManagerChannel smc = channel as StorageManagerChannel;
                AnalogInputBlockChannel c = (AnalogInputBlockChannel)(smc != null ? smc.OriginChannel : channel);
                ChannelInfo.Add(new HPFChannelInfo
                {
                    Name = c.Name,
                    Unit = c.Unit,
                    ExternalGain = c.ExternalGain,
                    ExternalOffset = c.ExternalOffset,
                    InternalGain = c.InternalGain,
                    InternalOffset = c.InternalOffset,
                    RequestedNumberOfSamples = c.RequestedNumberOfSamples,
                    RequestedPerChannelSampleRate = c.RequestedPerChannelSampleRate,
                    PerChannelSampleRate = c.PerChannelSampleRate,
                    StartTrigger = c.StartTriggerSource,
                    StopTrigger = c.StopTriggerSource,
                    RangeMax = c.RangeMax,
                    RangeMin = c.RangeMin,
                    Color = c.Color,
                    ChannelType = c.HpfChannelType,
                    DataType = c.StoredDataType,
                    PhysicalChannelNumber = c.HardwareChannel,
                    PerChannelBaseFrequencyDivider = c.PerChannelBaseFrequencyDivider,
                    DataIndex = ChannelInfo.Count
                });
            }
        }

        public void PrepareBufferingForSaveMerge(List<ChannelBase> channels)
        {
            PrepareBufferingForSave(channels);
        }

        public void OpenFileForReadWrite(DateTime recordingDate, DBTestRun testRun, DBSetRun setRun, DBRepRun repRun, string comments)
        {
            FileHeader = new HPFFileHeader
            {
                TestRunName = testRun.TestRunName,
                TestConfigName = testRun.TestConfigName,
                TestRunID = testRun.TestRunID,
                SubjectID = testRun.SubjectID,
                OperatorID = testRun.OperatorID,
                SetRunID = setRun.SetRunID,
                SetRunName = setRun.SetRunName,
                RepRunID = repRun.RepRunID,
                RepRunName = repRun.RepRunName,
                RecordingDate = recordingDate.ToString("o", CultureInfo.InvariantCulture),
                Comments = comments
            };
            mFile = new FileStream(DSN, FileMode.Create, FileAccess.Write);
        }

        public void OpenFileForReadWrite_FileUtil_ONLY(DateTime recordingDate, DBTestRun testRun, DBSetRun setRun, DBRepRun repRun, string comments)
        {
            OpenFileForReadWrite(recordingDate, testRun, setRun, repRun, comments);
        }

        public void HandleBufferDone(float[][] data, EventOccuranceList[] triggers, long offset, int count)
        {
            WriteDataQueue.Enqueue(new WriteDataChunk { Data = data, Count = count });
        }

        public void HandleDataLoggerDataDone(float[][] data, EventOccuranceList[] triggers, long offset, int size)
        {
            WriteDataQueue.Enqueue(new WriteDataChunk { Data = data, Count = size });
        }

        /// <summary>
        /// Takes one queued buffer into the channels; a null channel carries no data.
        /// </summary>
        public void FlushWdc(bool force)
        {
            if (WriteDataQueue.Count == 0)
                return;
            WriteDataChunk chunk = WriteDataQueue.Dequeue();
            for (int ch = 0; ch < chunk.Data.Length && ch < ChannelInfo.Count; ch++)
            {
                float[] samples = chunk.Data[ch];
                if (samples == null)
                    continue;
                for (int i = 0; i < Math.Min(chunk.Count, samples.Length); i++)
                    ChannelInfo[ch].Samples.Add(samples[i]);
            }
        }

        public void WriteIndexAndCloseFile()
        {
            using (BinaryWriter w = new BinaryWriter(mFile, Encoding.UTF8))
            {
                w.Write(Encoding.ASCII.GetBytes(kMagic));
                w.Write(1);
                HPFFileHeader h = FileHeader;
                w.Write(h.TestRunName ?? "");
                w.Write(h.TestConfigName ?? "");
                w.Write(h.TestRunID);
                w.Write(h.SubjectID);
                w.Write(h.OperatorID);
                w.Write(h.SetRunID);
                w.Write(h.SetRunName ?? "");
                w.Write(h.RepRunID);
                w.Write(h.RepRunName ?? "");
                w.Write(h.RecordingDate ?? "");
                w.Write(h.Comments ?? "");
                w.Write(ChannelInfo.Count);
                foreach (HPFChannelInfo c in ChannelInfo)
                {
                    w.Write(c.Name ?? "");
                    w.Write(c.Unit ?? "");
                    w.Write(c.ExternalGain);
                    w.Write(c.ExternalOffset);
                    w.Write(c.InternalGain);
                    w.Write(c.InternalOffset);
                    w.Write(c.RequestedNumberOfSamples);
                    w.Write(c.RequestedPerChannelSampleRate);
                    w.Write(c.PerChannelSampleRate);
                    w.Write(c.StartTrigger ?? "");
                    w.Write(c.StopTrigger ?? "");
                    w.Write(c.RangeMax);
                    w.Write(c.RangeMin);
                    w.Write(c.Color.ToArgb());
                    w.Write((int)c.ChannelType);
                    w.Write((int)c.DataType);
                    w.Write(c.PhysicalChannelNumber);
                    w.Write(c.PerChannelBaseFrequencyDivider);
                }
                foreach (HPFChannelInfo c in ChannelInfo)
                {
                    w.Write(c.Samples.Count);
                    foreach (float sample in c.Samples)
                        w.Write(sample);
                }
            }
            mFile = null;
        }

        public void CloseFile()
        {
            if (mFile != null)
                mFile.Close();
            mFile = null;
        }

        /// <summary>
        /// Reads a whole recording written in this stand-in's layout.
        /// </summary>
        public void OpenFileForRead(string fileName)
        {
            DSN = fileName;
            using (BinaryReader r = new BinaryReader(File.OpenRead(fileName), Encoding.UTF8))
            {
                if (Encoding.ASCII.GetString(r.ReadBytes(4)) != kMagic || r.ReadInt32() != 1)
                    throw new InvalidDataException(fileName + " is not a recording");
                FileHeader = new HPFFileHeader
                {
                    TestRunName = r.ReadString(),
                    TestConfigName = r.ReadString(),
                    TestRunID = r.ReadInt64(),
                    SubjectID = r.ReadInt64(),
                    OperatorID = r.ReadInt64(),
                    SetRunID = r.ReadInt64(),
                    SetRunName = r.ReadString(),
                    RepRunID = r.ReadInt64(),
                    RepRunName = r.ReadString(),
                    RecordingDate = r.ReadString(),
                    Comments = r.ReadString()
                };
                int count = r.ReadInt32();
                ChannelInfo = new List<HPFChannelInfo>();
                for (int i = 0; i < count; i++)
                {
                    ChannelInfo.Add(new HPFChannelInfo
                    {
                        Name = r.ReadString(),
                        Unit = r.ReadString(),
                        ExternalGain = r.ReadDouble(),
                        ExternalOffset = r.ReadDouble(),
                        InternalGain = r.ReadDouble(),
                        InternalOffset = r.ReadDouble(),
                        RequestedNumberOfSamples = r.ReadInt64(),
                        RequestedPerChannelSampleRate = r.ReadDouble(),
                        PerChannelSampleRate = r.ReadDouble(),
                        StartTrigger = r.ReadString(),
                        StopTrigger = r.ReadString(),
                        RangeMax = r.ReadDouble(),
                        RangeMin = r.ReadDouble(),
                        Color = Color.FromArgb(r.ReadInt32()),
                        ChannelType = (global::HPFInterface.HpfChannelType)r.ReadInt32(),
                        DataType = (global::HPFInterface.ChannelDataType)r.ReadInt32(),
                        PhysicalChannelNumber = r.ReadInt32(),
                        PerChannelBaseFrequencyDivider = r.ReadDouble(),
                        DataIndex = i
                    });
                }
                foreach (HPFChannelInfo c in ChannelInfo)
                {
                    int n = r.ReadInt32();
                    for (int i = 0; i < n; i++)
                        c.Samples.Add(r.ReadSingle());
                }
            }
        }

        /// <summary>
        /// The samples of the channel at dataIndex.
        /// </summary>
        public float[] ReadChannelData(int dataIndex)
        {
            return ChannelInfo[dataIndex].Samples.ToArray();
        }
    }
}
