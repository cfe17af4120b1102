/*
 * Shared helpers for the tests. They make unique temp folders, write CSV, two-rate HPF and DEMG
 * inputs byte by byte, run the exe under mono, and read back HPF files, the exe's log and
 * uncompressed MAT files. The values written here, and the formulas in EmgValue, are what the
 * tests' expected numbers are computed from. Parallel runs are switched off for the whole
 * assembly, since tests share the static PromptSamplingRate settings and the log file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using DF;
using DF.HPFInterface;
using RenveVo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenveVo.Tests
{
    /// <summary>
    /// Makes input files by hand, runs the built exe, and reads outputs back.
    /// </summary>
    static class TestFiles
    {
        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "renvevo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The application data folder is made too, so it exists where LogText looks for the
            // log.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            return dir;
        }

        public static string LogText()
        {
            string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MyLogFile.txt");
            // Empty when no log has been written yet.
            return File.Exists(log) ? File.ReadAllText(log) : "";
        }

        /// <summary>
        /// Runs RenveVo.exe under mono in dir, as a user does, and returns its exit code.
        /// </summary>
        public static int RunExe(string dir, params string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RenveVo.exe");
            // Arguments are joined by single spaces without quotes, so none may contain a space;
            // only the exe path is quoted.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args));
            info.WorkingDirectory = dir;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                // Standard output is drained before waiting, so a full pipe cannot stall the child
                // before it exits.
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        public static void WriteCsv(string path, string header, int rows, Func<int, string> row)
        {
            // Every line, header included, ends in a newline; the header is written as given.
            StringBuilder text = new StringBuilder(header + "\n");
            for (int i = 0; i < rows; i++)
                text.Append(row(i)).Append('\n');
            File.WriteAllText(path, text.ToString());
        }

        public static HPFFileManager ReadHpf(string path)
        {
            // The manager is returned still open, so callers can read ChannelInfo and
            // ReadChannelData.
            HPFFileManager manager = new HPFFileManager(new DFStorageManager());
            manager.OpenFileForRead(path);
            return manager;
        }

        /// <summary>
        /// An .hpf with channel A (1000 Hz, 7000 samples of i) and B (500 Hz, 2000 samples of -i).
        /// </summary>
        public static string WriteTwoRateHpf(string dir, string name)
        {
            HpfFormatWriter writer = new HpfFormatWriter(Path.Combine(dir, name));
            // 7000 is the longest channel's sample count.
            writer.StartWriteAllSampleRates(new[] { "A", "B" }, new float[] { 1000, 500 }, 7000);
            float[] a = new float[7000], b = new float[2000];
            for (int i = 0; i < a.Length; i++) a[i] = i;
            for (int i = 0; i < b.Length; i++) b[i] = -i;
            // Each buffer holds one array per channel, and null leaves that channel out of the
            // call. A's 7000 samples are written first, then B's 2000.
            writer.WriteBufferMerge(new[] { a, null });
            writer.WriteBufferMerge(new[] { null, b });
            writer.EndWrite();
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// A DEMG file of the given version with two channels; sample i of channel ch is
        /// i + 1000 * ch before the version's own scaling.
        /// </summary>
        public static void WriteEmg(string path, ushort version, int samples, float rate)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(Encoding.ASCII.GetBytes("DEMG"));
                w.Write(version);
                if (version == 3)
                {
                    // Version 3 header: zero fill, then the channel count 2, the sample count and
                    // a zero word as 32-bit values, the rate as a double, more zero fill, then a
                    // length-prefixed text.
                    w.Write(new byte[289]);
                    w.Write(2u); w.Write((uint)samples); w.Write(0u);
                    w.Write((double)rate);
                    w.Write(new byte[32]);
                    w.Write(3u); w.Write(Encoding.ASCII.GetBytes("abc"));
                    for (int ch = 0; ch < 2; ch++)
                    {
                        w.Write(0u);
                        // Each channel's texts are a 32-bit length followed by ASCII. S1 and EMG
                        // give the second channel the EMG (S1) name that BatchTests expects.
                        w.Write(2u); w.Write(Encoding.ASCII.GetBytes("S" + ch));
                        w.Write(3u); w.Write(Encoding.ASCII.GetBytes("EMG"));
                        // devMax, devMin, conMax, conMin, sensorSF, offset: value = (raw * 2 - 1) / 4
                        foreach (double d in new double[] { 4, 0, 2, 1, 0, 0 })
                            w.Write(d);
                    }
                }
                else
                {
                    // Versions 1 and 2 store the channel count 2 in 16 bits, the rate and sample
                    // count as 32-bit integers, then three single bytes.
                    w.Write((ushort)2); w.Write((uint)rate); w.Write((uint)samples);
                    w.Write((byte)16); w.Write((byte)0); w.Write((byte)10);
                }
                // Samples are interleaved, channel 0 then channel 1 for each index.
                for (int i = 0; i < samples; i++)
                    for (int ch = 0; ch < 2; ch++)
                    {
                        // Raw values cycle every 3000 samples, and channel 1 is offset by 1000: i
                        // = 7000 gives 1000 and 2000.
                        int raw = i % 3000 + 1000 * ch;
                        // All raw values stay below 4000, so each fits the float, unsigned 16-bit
                        // or signed 16-bit storage of its version.
                        if (version == 1) w.Write((float)raw);
                        else if (version == 2) w.Write((ushort)raw);
                        else w.Write((short)raw);
                    }
            }
        }

        /// <summary>
        /// The value that EmgFormatReader gives for raw sample value raw of a version.
        /// </summary>
        public static float EmgValue(ushort version, int raw)
        {
            if (version == 1) return raw;
            // The 16-bit range is mapped onto 10 units centred on zero, then divided by 1000: raw
            // 999 gives (999 / 65536 * 10 - 5) / 1000, about -0.004848.
            if (version == 2) return (float)(((double)raw / Math.Pow(2, 16) * 10) - 5) / 1000.0f;
            // For example, raw 2000 gives (4000 - 1) / 4 = 999.75.
            return (float)((raw * 2.0 - 1) / 4);
        }

        /// <summary>
        /// The named variables of an uncompressed Level 5 MAT-file: dimensions and the real part,
        /// as doubles or as text.
        /// </summary>
        public static Dictionary<string, Tuple<int[], object>> ReadMat(string path)
        {
            var result = new Dictionary<string, Tuple<int[], object>>();
            byte[] b = File.ReadAllBytes(path);
            // Bytes 126 and 127 read IM in a little-endian file; elements start after the 128-byte
            // header.
            Assert.Equal("IM", Encoding.ASCII.GetString(b, 126, 2));
            int p = 128;
            while (p < b.Length)
            {
                // Every top-level element must be a matrix, type 14. Its byte count gives end, so
                // the loop steps element by element.
                Assert.Equal(14, BitConverter.ToInt32(b, p));
                int end = p + 8 + BitConverter.ToInt32(b, p + 4);
                // Skips the 8-byte element tag and the 16-byte array-flags subelement. The
                // dimensions subelement comes next: its first two values, after its 8-byte tag,
                // are rows and columns, and exactly 16 bytes are passed.
                int q = p + 8 + 16;
                int[] dims = { BitConverter.ToInt32(b, q + 8), BitConverter.ToInt32(b, q + 12) };
                q += 16;
                int nameLength = BitConverter.ToInt32(b, q + 4);
                string name = Encoding.ASCII.GetString(b, q + 8, nameLength);
                // Names are padded to a multiple of 8: Fs (2 bytes) and Channels (8 bytes) both
                // take 8.
                q += 8 + (nameLength + 7) / 8 * 8;
                int type = BitConverter.ToInt32(b, q), size = BitConverter.ToInt32(b, q + 4);
                object value;
                // Type 9 is double data. Anything else is decoded as UTF-16 text, which is how the
                // Channels matrix reads back.
                if (type == 9)
                {
                    double[] d = new double[size / 8];
                    Buffer.BlockCopy(b, q + 8, d, 0, size);
                    value = d;
                }
                else
                    value = Encoding.Unicode.GetString(b, q + 8, size);
                result[name] = Tuple.Create(dims, value);
                p = end;
            }
            return result;
        }
    }
}
