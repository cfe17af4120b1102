using System;
using System.Collections.Generic;
using System.Globalization;
using DF.HPFInterface;

namespace RenveVo
{
    /// <summary>
    /// Writes C3D analog data from an .hpf recording: one file a channel rate, or with up-sampling
    /// one file at the highest rate.
    /// </summary>
    public class C3DFormatWriter : FormatWriterBase
    {
        List<C3DFileInfo> mFileInfos = new List<C3DFileInfo>();
        double[] mRates;

        public C3DFormatWriter(string filePath) : base(filePath)
        {
        }

        public override void StartWrite(HPFFileManager hpfFileManager)
        {
            Start(hpfFileManager, false);
        }

        public override void StartWriteUpSample(HPFFileManager inputHpfManager)
        {
            Start(inputHpfManager, true);
        }

        /// <summary>
        /// Groups the channels by rate, or puts them all at the highest rate when upSample is set.
        /// </summary>
        void Start(HPFFileManager manager, bool upSample)
        {
            List<HPFChannelInfo> channels = manager.ChannelInfo;
            mRates = new double[channels.Count];
            double maxRate = 0;
            foreach (HPFChannelInfo info in channels)
                maxRate = Math.Max(maxRate, info.PerChannelSampleRate);
            for (int i = 0; i < channels.Count; i++)
            {
                mRates[i] = channels[i].PerChannelSampleRate;
                float frequency = (float)(upSample ? maxRate : mRates[i]);
                C3DFileInfo fileInfo = mFileInfos.Find(f => f.IsSameFrequency(frequency));
                if (fileInfo == null)
                {
                    fileInfo = new C3DFileInfo(frequency, 0);
                    mFileInfos.Add(fileInfo);
                }

                DF.AnalogInputBlockChannel channel = new DF.AnalogInputBlockChannel(null);
                channel.Name = channels[i].Name;
                channel.Unit = channels[i].Unit;
                channel.ExternalGain = channels[i].ExternalGain;
                fileInfo.AddChannel(channel, i);
            }
        }

        /// <summary>
        /// Gives each file its channels' samples, brought to its rate by linear interpolation; its
        /// frame count is its longest channel's, and past a channel's last sample its last value
        /// holds.
        /// </summary>
        public override void WriteBuffer(float[][] data)
        {
            foreach (C3DFileInfo fileInfo in mFileInfos)
            {
                for (int c = 0; c < fileInfo.ChannelNum; c++)
                {
                    int index = fileInfo.ChannelIndexAt(c);
                    fileInfo.Frames = Math.Max(fileInfo.Frames, (int)Math.Round(data[index].Length * fileInfo.Frequency / mRates[index]));
                }
                float[][] frames = new float[fileInfo.ChannelNum][];
                for (int c = 0; c < frames.Length; c++)
                {
                    int index = fileInfo.ChannelIndexAt(c);
                    float[] samples = data[index];
                    frames[c] = new float[fileInfo.Frames];
                    for (int f = 0; f < fileInfo.Frames && samples.Length > 0; f++)
                    {
                        double t = f * mRates[index] / fileInfo.Frequency;
                        int i = Math.Min((int)t, samples.Length - 1);
                        frames[c][f] = i + 1 < samples.Length ? (float)(samples[i] + (samples[i + 1] - samples[i]) * (t - i)) : samples[i];
                    }
                }
                fileInfo.AddData(frames);
            }
        }

        /// <summary>
        /// One file a rate; with several, each name carries its rate, as out_2000Hz.c3d.
        /// </summary>
        public override void EndWrite()
        {
            foreach (C3DFileInfo fileInfo in mFileInfos)
            {
                string fileName = mFileInfos.Count == 1 ? mFilePath :
                    mFilePath.Substring(0, mFilePath.Length - 4) + "_" + fileInfo.Frequency.ToString(CultureInfo.InvariantCulture) + "Hz.c3d";
                new C3DFile().CreateByC3DFileInfo(fileName, fileInfo);
            }
        }
    }
}
