/*
 * Sends an .hpf recording to a writer along one of three paths. A single file is read through
 * HPFAccess: each channel is read whole, the writer is started in the mode that matches its type
 * and the header flag, chunks are posted, and then EndWrite is called. A merge opens two files and
 * posts one channel at a time, so the writer places each buffer by its only non-null slot. C3D
 * export posts every channel in one buffer, because that writer sizes its frames from the length
 * of the data it is given.
 */
using System;
using DF;
using DF.HPFInterface;
using EW4COM;

namespace RenveVo
{
    /// <summary>
    /// Reads .hpf recordings: the batch, the command-line merge of two files and C3D export.
    /// </summary>
    static public class HpfFormatReader
    {
        static public void Go(FormatConverter parent, string inputfile, FormatWriterBase writer, bool header)
        {
            // The C3D path opens the file through HPFFileManager, whose channel info the C3D
            // writer's start needs, so HPFAccess is never opened for it.
            if (writer is C3DFormatWriter)
            {
                ConvertC3D(parent, inputfile, writer, header, parent.UpSample);
                return;
            }
            HPFAccess hpf = new HPFAccess();
            hpf.OpenFile(inputfile);
            Post(parent, hpf, writer, header);
        }

        /// <summary>
        /// Starts the writer for each channel at its own rate, then posts every channel's samples
        /// in windows of kChunkSize; total is the longest channel's sample count.
        /// </summary>
        static internal void Post(FormatConverter parent, HPFAccess hpf, FormatWriterBase writer, bool header)
        {
            int nchan = hpf.GetChannelCount();
            string[] channel_names = new string[nchan];
            float[] Fs = new float[nchan];
            float[][] samples = new float[nchan][];
            int total = 0;
            for (int ch = 0; ch < nchan; ch++)
            {
                channel_names[ch] = hpf.GetChannelName(ch);
                Fs[ch] = (float)hpf.GetPerChannelSampleRate(ch);
                samples[ch] = hpf.GetChannelData(ch);
                total = Math.Max(total, samples[ch].Length);
            }

            // MatFormatWriter is tested before header, so a MAT export ignores the header flag;
            // the chain at 327 keeps the same order so each start is paired with its buffer
            // method.
            if (writer is MatFormatWriter)
                writer.StartWriteMatlab(channel_names, hpf, total);
            else if (header)
                writer.StartWriteAllSampleRates_Header(hpf, total);
            else
                writer.StartWriteAllSampleRates(channel_names, Fs, total);

            // If kChunkSize were 10000 and total 25000, windows would start at 0, 10000 and 20000,
            // and progress would read 40, 80 and 100. A total of 0 skips the loop, so 333 never
            // divides by zero.
            for (int nSamplesPosted = 0; nSamplesPosted < total; nSamplesPosted += FormatWriterBase.kChunkSize)
            {
                float[][] data = new float[nchan][];
                for (int ch = 0; ch < nchan; ch++)
                    data[ch] = Slice(samples[ch], nSamplesPosted);

                if (writer is MatFormatWriter)
                    writer.WriteBuffer(data);
                else if (header)
                    writer.WriteBufferAllSampleRates_Header(data);
                else
                    writer.WriteBufferAllSampleRates(data);
                parent.DoProgress((int)(100.0 * Math.Min(nSamplesPosted + FormatWriterBase.kChunkSize, total) / total));
            }
            writer.EndWrite();
        }

        /// <summary>
        /// Up to kChunkSize samples from start; empty past the channel's end.
        /// </summary>
        static float[] Slice(float[] samples, int start)
        {
            // With 15000 samples and start 20000, the length is Max(0, -5000) = 0. The Min on the
            // next line keeps the source index within the array for that empty copy.
            float[] window = new float[Math.Max(0, Math.Min(FormatWriterBase.kChunkSize, samples.Length - start))];
            Array.Copy(samples, Math.Min(start, samples.Length), window, 0, window.Length);
            return window;
        }

        /// <summary>
        /// Posts one channel of a set of nchan through WriteBufferMerge; the others are null.
        /// </summary>
        static internal void PostChannel(FormatConverter parent, FormatWriterBase writer, int nchan, int channel, float[] samples)
        {
            // An empty channel posts nothing but still reports its progress.
            for (int start = 0; start < samples.Length; start += FormatWriterBase.kChunkSize)
            {
                float[][] data = new float[nchan][];
                data[channel] = Slice(samples, start);
                writer.WriteBufferMerge(data);
            }
            // Progress counts finished channels, so channel 2 of 4 reads 75.
            parent.DoProgress((int)(100.0 * (channel + 1) / nchan));
        }

        static HPFFileManager Open(string inputfile)
        {
            HPFFileManager manager = new HPFFileManager(new DFStorageManager());
            manager.OpenFileForRead(inputfile);
            return manager;
        }

        /// <summary>
        /// Merges two recordings: file 1's channels, then file 2's.
        /// </summary>
        static public void Go(FormatConverter parent, string inputfile1, string inputfile2, FormatWriterBase writer, bool header)
        {
            HPFFileManager m1 = Open(inputfile1);
            HPFFileManager m2 = Open(inputfile2);
            // Both managers reach the writer before any data, so it can lay out all n1 + n2
            // columns.
            writer.StartWrite(m1, m2);
            int n1 = m1.ChannelInfo.Count;
            int nchan = n1 + m2.ChannelInfo.Count;
            for (int ch = 0; ch < nchan; ch++)
                PostChannel(parent, writer, nchan, ch, ch < n1 ? m1.ReadChannelData(m1.ChannelInfo[ch].DataIndex) : m2.ReadChannelData(m2.ChannelInfo[ch - n1].DataIndex));
            writer.EndWrite();
        }

        /// <summary>
        /// Hands every channel's samples to a C3D writer in one buffer.
        /// </summary>
        static public void ConvertC3D(FormatConverter parent, string inputfile, FormatWriterBase writer, bool header, bool upSample)
        {
            HPFFileManager manager = Open(inputfile);
            // With upSample the writer puts every channel at the highest rate in a single file.
            if (upSample)
                writer.StartWriteUpSample(manager);
            else
                writer.StartWrite(manager);
            float[][] data = new float[manager.ChannelInfo.Count][];
            for (int ch = 0; ch < data.Length; ch++)
                data[ch] = manager.ReadChannelData(manager.ChannelInfo[ch].DataIndex);
            writer.WriteBuffer(data);
            parent.DoProgress(100);
            writer.EndWrite();
        }
    }
}
