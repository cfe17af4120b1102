/*
 * Gathers every channel's samples in memory across WriteBuffer calls, then EndWrite writes the
 * whole MAT-file at once. Start, reached through StartWrite or StartWriteMatlab, must run first
 * because it fixes the channel list and rates. EndWrite writes the 128-byte file header, then one
 * miMATRIX element each for Data, Fs and Channels, built by WriteMatrix from tagged sub-elements
 * written by WriteElement.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EW4COM;

namespace RenveVo
{
    /// <summary>
    /// Writes a MATLAB Level 5 MAT-file (uncompressed) holding Data (one column a channel, NaN
    /// below a shorter channel's last sample), Fs (the rates) and Channels (one name a row).
    /// </summary>
    public class MatFormatWriter : FormatWriterBase
    {
        /// <summary>
        /// These are the MAT-file type and class codes that tag each element and each array.
        /// </summary>
        const int miINT8 = 1, miUINT16 = 4, miINT32 = 5, miUINT32 = 6, miDOUBLE = 9, miMATRIX = 14;
        const int mxCHAR_CLASS = 4, mxDOUBLE_CLASS = 6;

        string[] mChannels;
        double[] mFs;
        List<float>[] mData;

        /// <summary>
        /// matPath is the window's MAT folder: when set, the file goes there under the output's name.
        /// </summary>
        public MatFormatWriter(string filePath, string matPath) : base(filePath)
        {
            // For example, filePath C:\in\a.mat with matPath D:\out gives D:\out\a.mat.
            if (!string.IsNullOrEmpty(matPath))
                mFilePath = Path.Combine(matPath, Path.GetFileName(filePath));
        }

        public override void StartWrite(string[] channels, float Fs, int totalSamples)
        {
            // Every channel gets the same rate here, so Fs still holds one entry per channel.
            double[] rates = new double[channels.Length];
            for (int ch = 0; ch < rates.Length; ch++)
                rates[ch] = Fs;
            Start(channels, rates);
        }

        public override void StartWriteMatlab(string[] channels, HPFAccess hpf, int totalSamples)
        {
            double[] rates = new double[channels.Length];
            for (int ch = 0; ch < rates.Length; ch++)
                rates[ch] = hpf.GetPerChannelSampleRate(ch);
            Start(channels, rates);
        }

        void Start(string[] channels, double[] rates)
        {
            mChannels = channels;
            mFs = rates;
            mData = new List<float>[channels.Length];
            for (int ch = 0; ch < channels.Length; ch++)
                mData[ch] = new List<float>();
        }

        public override void WriteBuffer(float[][] data)
        {
            // Only the first mData.Length arrays are read; the channels may grow to different
            // lengths.
            for (int ch = 0; ch < mData.Length; ch++)
                mData[ch].AddRange(data[ch]);
        }

        public override void WriteBuffer_CsvToMat(float[][] data)
        {
            WriteBuffer(data);
        }

        public override void EndWrite()
        {
            int rows = 0;
            foreach (List<float> channel in mData)
                rows = Math.Max(rows, channel.Count);
            // MAT arrays are column-major, so channel ch fills the block starting at ch * rows.
            // For example, two channels with 3 and 2 samples give rows = 3 and six values, the
            // last of them NaN.
            double[] data = new double[rows * mData.Length];
            for (int ch = 0; ch < mData.Length; ch++)
                for (int i = 0; i < rows; i++)
                    data[ch * rows + i] = i < mData[ch].Count ? mData[ch][i] : double.NaN;

            int width = 0;
            foreach (string name in mChannels)
                width = Math.Max(width, name.Length);
            // The names form a channels-by-width char matrix, also column-major, padded with
            // spaces. For example, "a" and "bc" give width 2 and the sequence a, b, space, c.
            char[] names = new char[mChannels.Length * width];
            for (int ch = 0; ch < mChannels.Length; ch++)
                for (int c = 0; c < width; c++)
                    names[c * mChannels.Length + ch] = c < mChannels[ch].Length ? mChannels[ch][c] : ' ';

            using (BinaryWriter w = new BinaryWriter(new FileStream(mFilePath, FileMode.Create, FileAccess.Write)))
            {
                // The header text is padded to 116 bytes and followed by an 8-byte zero subsystem
                // offset, the version 0x0100 and "IM", 128 bytes in all; BinaryWriter writes
                // little-endian, so a reader sees "IM" and keeps the byte order.
                string text = "MATLAB 5.0 MAT-file, Created on: " + DateTime.Now.ToString("ddd MMM dd HH:mm:ss yyyy");
                w.Write(Encoding.ASCII.GetBytes(text.PadRight(116)));
                w.Write(new byte[8]);
                w.Write((short)0x0100);
                w.Write(Encoding.ASCII.GetBytes("IM"));
                WriteMatrix(w, "Data", mxDOUBLE_CLASS, rows, mData.Length, miDOUBLE, Doubles(data));
                WriteMatrix(w, "Fs", mxDOUBLE_CLASS, 1, mFs.Length, miDOUBLE, Doubles(mFs));
                // Encoding.Unicode writes UTF-16 little-endian, two bytes per character, which
                // matches the miUINT16 tag.
                WriteMatrix(w, "Channels", mxCHAR_CLASS, mChannels.Length, width, miUINT16, Encoding.Unicode.GetBytes(names));
            }
        }

        static byte[] Doubles(double[] values)
        {
            byte[] bytes = new byte[values.Length * 8];
            Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// One miMATRIX element: array flags, dimensions, name and real part.
        /// </summary>
        static void WriteMatrix(BinaryWriter w, string name, int mxClass, int rows, int cols, int type, byte[] real)
        {
            MemoryStream body = new MemoryStream();
            BinaryWriter b = new BinaryWriter(body);
            // The array flags take 8 bytes with the class in the low byte; every other flag bit is
            // zero, which marks the array as real and not global or logical.
            WriteElement(b, miUINT32, BitConverter.GetBytes((long)mxClass));
            byte[] dims = new byte[8];
            BitConverter.GetBytes(rows).CopyTo(dims, 0);
            BitConverter.GetBytes(cols).CopyTo(dims, 4);
            WriteElement(b, miINT32, dims);
            WriteElement(b, miINT8, Encoding.ASCII.GetBytes(name));
            WriteElement(b, type, real);
            w.Write(miMATRIX);
            // The miMATRIX size counts all of its sub-elements, padding included, but not its own
            // 8-byte tag.
            w.Write((int)body.Length);
            w.Write(body.ToArray());
        }

        static void WriteElement(BinaryWriter w, int type, byte[] data)
        {
            w.Write(type);
            w.Write(data.Length);
            w.Write(data);
            // Pads the data to an 8-byte boundary while the tag keeps the unpadded length; 13
            // bytes get 3 zero bytes and 16 bytes get none.
            w.Write(new byte[(8 - data.Length % 8) % 8]);
        }
    }
}
