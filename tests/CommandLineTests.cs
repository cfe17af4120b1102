/*
 * Runs the built exe under mono in a fresh temp folder with the -csv, -jsonlite, -merge and -c3d
 * switches, then reads the written files back with the HPF reader or the nested C3D byte reader.
 * Several tests rerun a command onto an output that already exists and check the new name it picks
 * instead of overwriting. Others feed unusable input and check that nothing is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DF.HPFInterface;
using Xunit;

namespace RenveVo.Tests
{
    /// <summary>
    /// The command-line forms, run through the built exe as a user runs them.
    /// </summary>
    public class CommandLineTests
    {
        [Fact]
        public void CsvImportWritesHpfAndNeverOverwrites()
        {
            string dir = TestFiles.NewFolder();
            // Row 5's Force field is 1.5k, which checks engineering suffixes on the command line.
            TestFiles.WriteCsv(Path.Combine(dir, "trial.csv"), "EMG1,EMG2,Force", 300,
                i => i + "," + (i * 0.5) + "," + (i == 5 ? "1.5k" : "-" + i));

            // The arguments are the switch, the rate in Hz, the input and the output, relative to
            // the working folder.
            TestFiles.RunExe(dir, "-csv", "2000", "trial.csv", "trial.hpf");
            HPFFileManager hpf = TestFiles.ReadHpf(Path.Combine(dir, "trial.hpf"));
            Assert.Equal(new[] { "EMG1->", "EMG2->", "Force->" }, hpf.ChannelInfo.Select(c => c.Name));
            Assert.All(hpf.ChannelInfo, c => Assert.Equal(2000, c.PerChannelSampleRate));
            Assert.Equal(Enumerable.Range(0, 300).Select(i => (float)i), hpf.ReadChannelData(0));
            Assert.Equal(149.5f, hpf.ReadChannelData(1)[299]);
            Assert.Equal(1500f, hpf.ReadChannelData(2)[5]);
            Assert.Equal(-299f, hpf.ReadChannelData(2)[299]);

            // Running again onto an existing trial.hpf writes trial(1).hpf instead.
            TestFiles.RunExe(dir, "-csv", "2000", "trial.csv", "trial.hpf");
            Assert.True(File.Exists(Path.Combine(dir, "trial(1).hpf")));

            // No header, a one-field line and a trailing blank line: channels become Ch1 and Ch2,
            // and the missing value is 0, giving 2, 0, 6 on the second channel.
            File.WriteAllText(Path.Combine(dir, "bare.csv"), "1,2\n3\n5,6\n\n");
            TestFiles.RunExe(dir, "-csv", "2000", "bare.csv", "bare.hpf");
            hpf = TestFiles.ReadHpf(Path.Combine(dir, "bare.hpf"));
            Assert.Equal(new[] { "Ch1->", "Ch2->" }, hpf.ChannelInfo.Select(c => c.Name));
            Assert.Equal(new[] { 2f, 0, 6 }, hpf.ReadChannelData(1).Take(3));

            // Leading lines without a delimiter are passed over, and X,Y becomes the header.
            File.WriteAllText(Path.Combine(dir, "notes.csv"), "a\nb\nX,Y\n1,2\n");
            TestFiles.RunExe(dir, "-csv", "2000", "notes.csv", "notes.hpf");
            Assert.Equal(new[] { "X->", "Y->" }, TestFiles.ReadHpf(Path.Combine(dir, "notes.hpf")).ChannelInfo.Select(c => c.Name));

            // A missing input writes nothing and leaves a Failure line in the log under the
            // application data folder.
            TestFiles.RunExe(dir, "-csv", "2000", "missing.csv", "missing.hpf");
            Assert.False(File.Exists(Path.Combine(dir, "missing.hpf")));
            Assert.Contains("Failure: missing.csv does not exist.", TestFiles.LogText());
        }

        [Fact]
        public void JsonLiteImportKeepsEachChannelsRateAndCount()
        {
            string dir = TestFiles.NewFolder();
            // ChannelSum 4 is EMG's width 1 plus IMU's width 3, so each data line holds four
            // values: the first for EMG and the next three for IMU.
            string header = "{\"TestRunName\":\"Run\",\"ChannelSum\":4,\"DataOffset\":OFFSET,\"ChannelInfoList\":[" +
                "{\"Name\":\"EMG\",\"Unit\":\"V\",\"ChannelType\":\"AnalogInput\",\"DataType\":\"Single\",\"PerChannelSampleRate\":2000,\"ChannelWidth\":1}," +
                "{\"Name\":\"IMU\",\"Unit\":\"g\",\"ChannelType\":\"AnalogInput\",\"DataType\":\"Single\",\"PerChannelSampleRate\":148,\"ChannelWidth\":3}]}\n";
            // DataOffset must equal the header's own length, newline included. The 6-character
            // placeholder becomes a number padded to 4, so the final length is the current length
            // - 6 + 4, and the data lines start exactly there.
            header = header.Replace("OFFSET", (header.Length - 6 + 4).ToString().PadLeft(4));
            StringBuilder text = new StringBuilder(header);
            for (int i = 0; i < 40; i++)
                text.Append("[" + i + "," + (i * 3) + "," + (i * 3 + 1) + "," + (i * 3 + 2) + "]\n");
            // 40 lines give EMG samples 0 to 39 and IMU samples 0 to 119, its three values per
            // line taken in order.
            File.WriteAllText(Path.Combine(dir, "rec.jsonlite"), text.ToString());

            TestFiles.RunExe(dir, "-jsonlite", "rec.jsonlite", "rec.hpf");
            HPFFileManager hpf = TestFiles.ReadHpf(Path.Combine(dir, "rec.hpf"));
            Assert.Equal(new[] { "EMG->", "IMU->" }, hpf.ChannelInfo.Select(c => c.Name));
            // Each channel keeps its header rate, 148 Hz included, although both come from the
            // same 40 lines.
            Assert.Equal(new double[] { 2000, 148 }, hpf.ChannelInfo.Select(c => c.PerChannelSampleRate));
            Assert.Equal(Enumerable.Range(0, 40).Select(i => (float)i), hpf.ReadChannelData(0));
            Assert.Equal(Enumerable.Range(0, 120).Select(i => (float)i), hpf.ReadChannelData(1));

            // Opening the reader directly, reading the first channel and closing it must not
            // throw.
            JsonLiteReader reader = new JsonLiteReader(Path.Combine(dir, "rec.jsonlite"));
            reader.ReadData(reader.Data[0]);
            reader.Close();
        }

        [Fact]
        public void MergeJoinsBothFilesAndMarksSharedNames()
        {
            string dir = TestFiles.NewFolder();
            // a.csv is 1000 rows at 1000 Hz. b.csv is 3000 rows at 2000 Hz and repeats the EMG
            // name.
            TestFiles.WriteCsv(Path.Combine(dir, "a.csv"), "EMG,ACC", 1000, i => i + "," + (-i));
            TestFiles.WriteCsv(Path.Combine(dir, "b.csv"), "EMG,GYRO,Foot", 3000, i => (i / 2.0) + "," + (i * 2) + "," + (i % 7));
            TestFiles.RunExe(dir, "-csv", "1000", "a.csv", "a.hpf");
            TestFiles.RunExe(dir, "-csv", "2000", "b.csv", "b.hpf");

            TestFiles.RunExe(dir, "-merge", "a.hpf", "b.hpf", "m.hpf");
            HPFFileManager m = TestFiles.ReadHpf(Path.Combine(dir, "m.hpf"));
            // The merge write adds another ->, the second EMG is renamed with (merged by File2),
            // and each channel keeps its own length.
            Assert.Equal(new[] { "EMG->->", "ACC->->", "EMG-> (merged by File2)->", "GYRO->->", "Foot->->" }, m.ChannelInfo.Select(c => c.Name));
            Assert.Equal(new[] { 1000, 1000, 3000, 3000, 3000 }, m.ChannelInfo.Select(c => m.ReadChannelData(c.DataIndex).Length));
            Assert.Equal(-999f, m.ReadChannelData(1)[999]);
            // GYRO's last sample is 2 * 2999.
            Assert.Equal(2 * 2999f, m.ReadChannelData(3)[2999]);

            // Merging again onto an existing m.hpf writes m_NewMerged.hpf.
            TestFiles.RunExe(dir, "-merge", "a.hpf", "b.hpf", "m.hpf");
            Assert.True(File.Exists(Path.Combine(dir, "m_NewMerged.hpf")));

            // A CSV is not accepted as merge input, so nothing is written.
            TestFiles.RunExe(dir, "-merge", "a.csv", "b.hpf", "x.hpf");
            Assert.False(File.Exists(Path.Combine(dir, "x.hpf")));
        }

        [Fact]
        public void C3dWritesOneFileARateOrOneUpSampledFile()
        {
            string dir = TestFiles.NewFolder();
            TestFiles.WriteTwoRateHpf(dir, "t.hpf");

            // Without -upsample, one file is written per rate, named with that rate.
            TestFiles.RunExe(dir, "-c3d", "t.hpf", "t.c3d");
            C3D fast = new C3D(Path.Combine(dir, "t_1000Hz.c3d"));
            C3D slow = new C3D(Path.Combine(dir, "t_500Hz.c3d"));
            Assert.Equal(new[] { 1, 1, 7000 }, new[] { fast.Analog, fast.FirstFrame, fast.LastFrame });
            Assert.Equal(1000f, fast.FrameRate);
            Assert.Equal(new[] { "A->" }, fast.Parameter("LABELS"));
            Assert.Equal(new[] { 1, 2000 }, new[] { slow.Analog, slow.LastFrame });
            Assert.Equal(new[] { "B->" }, slow.Parameter("LABELS"));
            // Frame index 1 of the 500 Hz file is B's sample 1, which is -1.
            Assert.Equal(-1f, slow.Sample(1, 0));

            // With -upsample both channels share one 1000 Hz file of 7000 frames. Frame 3 is at
            // 0.003 s, between B's samples at 0.002 s (-1) and 0.004 s (-2), and reads -1.5.
            TestFiles.RunExe(dir, "-c3d", "t.hpf", "t.c3d", "-upsample");
            C3D up = new C3D(Path.Combine(dir, "t.c3d"));
            Assert.Equal(new[] { 2, 7000 }, new[] { up.Analog, up.LastFrame });
            Assert.Equal(new[] { "A->", "B->" }, up.Parameter("LABELS"));
            Assert.Equal(new[] { 3f, -1.5f }, new[] { up.Sample(3, 0), up.Sample(3, 1) });

            TestFiles.RunExe(dir, "-c3d", "t.hpf", "t.c3d", "-upsample");
            // A third run onto an existing t.c3d writes t_NewC3D.c3d.
            Assert.True(File.Exists(Path.Combine(dir, "t_NewC3D.c3d")));
        }

        /// <summary>
        /// Reads a C3D file's header, its ANALOG parameters and its frames.
        /// </summary>
        class C3D
        {
            /// <summary>
            /// The whole file is held in memory, so every read below is a plain offset lookup.
            /// </summary>
            byte[] b;
            public int Analog, FirstFrame, LastFrame;
            public float FrameRate;

            public C3D(string path)
            {
                b = File.ReadAllBytes(path);
                Analog = BitConverter.ToUInt16(b, 4);
                FirstFrame = BitConverter.ToUInt16(b, 6);
                LastFrame = BitConverter.ToUInt16(b, 8);
                FrameRate = BitConverter.ToSingle(b, 20);
            }

            /// <summary>
            /// Walks parameter entries from byte 516, past the 4 bytes that open the second
            /// 512-byte block. Each entry starts with a name-length byte and a signed ID byte; only
            /// a positive ID counts as a match, so group entries are passed over. The 16-bit value
            /// after the name is the distance from its own position to the next entry. On a match,
            /// bytes +4 and +5 give string length and count, the strings start at +6, and trailing
            /// spaces are trimmed.
            /// </summary>
            public List<string> Parameter(string name)
            {
                int p = 512 + 4;
                while (true)
                {
                    int nameLength = b[p];
                    string found = Encoding.ASCII.GetString(b, p + 2, nameLength);
                    int offsetAt = p + 2 + nameLength;
                    if (found == name && (sbyte)b[p + 1] > 0)
                    {
                        int length = b[offsetAt + 4], count = b[offsetAt + 5];
                        return Enumerable.Range(0, count).Select(i => Encoding.ASCII.GetString(b, offsetAt + 6 + i * length, length).TrimEnd()).ToList();
                    }
                    p = offsetAt + BitConverter.ToInt16(b, offsetAt);
                }
            }

            /// <summary>
            /// The 16-bit value at byte 16 is the 1-based 512-byte block where frames begin. Each
            /// frame holds Analog 4-byte floats, and frame and channel count from zero. For
            /// example, with Analog 2, frame 3, channel 1 is read (3 * 2 + 1) * 4 = 28 bytes past
            /// that start.
            /// </summary>
            public float Sample(int frame, int channel)
            {
                int dataStart = (BitConverter.ToUInt16(b, 16) - 1) * 512;
                return BitConverter.ToSingle(b, dataStart + (frame * Analog + channel) * 4);
            }
        }
    }
}
