using System;
using System.Globalization;
using System.IO;
using EW4COM;

namespace RenveVo
{
    /// <summary>
    /// Writes comma-separated text, numbers in the invariant culture. The rows are built here and
    /// handed to WriteRow, so a spreadsheet writer can derive from this one and keep its layout.
    /// </summary>
    public class CsvFormatWriter : FormatWriterBase
    {
        StreamWriter mFile;
        protected float mFs;
        float[] mFsMultiple;
        protected long mSample;

        public CsvFormatWriter(string filePath) : base(filePath)
        {
        }

        /// <summary>
        /// Opens the output; called once by every start.
        /// </summary>
        protected virtual void Open()
        {
            mFile = new StreamWriter(mFilePath);
        }

        /// <summary>
        /// Writes one row; a cell is text, a number, or null for an empty cell.
        /// </summary>
        protected virtual void WriteRow(object[] cells)
        {
            string[] text = new string[cells.Length];
            for (int i = 0; i < cells.Length; i++)
                text[i] = Text(cells[i]);
            mFile.WriteLine(string.Join(",", text));
        }

        protected static string Text(object cell)
        {
            IFormattable number = cell as IFormattable;
            return number != null ? number.ToString("R", CultureInfo.InvariantCulture) : (string)cell;
        }

        public override void StartWrite(string[] channels, float Fs, int totalSamples)
        {
            mFs = Fs;
            mSample = 0;
            Open();
            object[] row = new object[channels.Length + 1];
            row[0] = "X[s]";
            channels.CopyTo(row, 1);
            WriteRow(row);
        }

        public override void StartWriteEmgToCsv(string[] channels, float Fs, int totalSamples)
        {
            StartWrite(channels, Fs, totalSamples);
        }

        public override void WriteBuffer(float[][] data)
        {
            for (int i = 0; i < data[0].Length; i++, mSample++)
            {
                object[] row = new object[data.Length + 1];
                row[0] = mSample / (double)mFs;
                for (int ch = 0; ch < data.Length; ch++)
                    row[ch + 1] = data[ch][i];
                WriteRow(row);
            }
        }

        /// <summary>
        /// Each channel at its own rate: a time column and a value column for each channel.
        /// </summary>
        public override void StartWriteAllSampleRates(string[] channels, float[] Fs, int totalSamples)
        {
            mFsMultiple = Fs;
            mSample = 0;
            Open();
            WriteRow(TitleRow(channels));
        }

        object[] TitleRow(string[] channels)
        {
            object[] row = new object[2 * channels.Length];
            for (int ch = 0; ch < channels.Length; ch++)
            {
                row[2 * ch] = "X[s]";
                row[2 * ch + 1] = channels[ch];
            }
            return row;
        }

        /// <summary>
        /// Like StartWriteAllSampleRates, under rows that give each channel's unit, sample rate
        /// and gains.
        /// </summary>
        public override void StartWriteAllSampleRates_Header(HPFAccess hpf, int totalSamples)
        {
            int count = hpf.GetChannelCount();
            string[] channels = new string[count];
            mFsMultiple = new float[count];
            mSample = 0;
            Open();
            object[][] rows = new object[4][];
            for (int r = 0; r < rows.Length; r++)
                rows[r] = new object[2 * count];
            for (int ch = 0; ch < count; ch++)
            {
                channels[ch] = hpf.GetChannelName(ch);
                mFsMultiple[ch] = (float)hpf.GetPerChannelSampleRate(ch);
                rows[0][2 * ch] = "Unit";
                rows[0][2 * ch + 1] = hpf.GetChannelUnit(ch);
                rows[1][2 * ch] = "Sample Rate";
                rows[1][2 * ch + 1] = hpf.GetPerChannelSampleRate(ch);
                rows[2][2 * ch] = "External Gain";
                rows[2][2 * ch + 1] = hpf.GetChannelExternalGain(ch);
                rows[3][2 * ch] = "Internal Gain";
                rows[3][2 * ch + 1] = hpf.GetChannelInternalGain(ch);
            }
            foreach (object[] row in rows)
                WriteRow(row);
            WriteRow(TitleRow(channels));
        }

        /// <summary>
        /// One row a sample index; a channel's cells stay empty after its last sample.
        /// </summary>
        public override void WriteBufferAllSampleRates(float[][] data)
        {
            int rows = 0;
            foreach (float[] channel in data)
                rows = Math.Max(rows, channel.Length);
            for (int i = 0; i < rows; i++, mSample++)
            {
                object[] row = new object[2 * data.Length];
                for (int ch = 0; ch < data.Length; ch++)
                {
                    if (i < data[ch].Length)
                    {
                        row[2 * ch] = mSample / (double)mFsMultiple[ch];
                        row[2 * ch + 1] = data[ch][i];
                    }
                }
                WriteRow(row);
            }
        }

        public override void WriteBufferAllSampleRates_Header(float[][] data)
        {
            WriteBufferAllSampleRates(data);
        }

        public override void EndWrite()
        {
            mFile.Close();
        }
    }
}
