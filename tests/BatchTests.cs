/*
 * Drives FormatConverter directly on inputs that TestFiles writes by hand. It reads each output
 * back with a comma splitter, NPOI sheets, the HPF reader or the MAT reader, and checks names, row
 * counts, times and values. The constructor and Dispose set and reset the static
 * PromptSamplingRate settings around each test, because those settings are shared by every test in
 * the assembly. The Convert helper collects status messages only when no window is passed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DF.HPFInterface;
using NPOI.SS.UserModel;
using Xunit;

namespace RenveVo.Tests
{
    /// <summary>
    /// Batch conversions through FormatConverter.Convert(), as the window runs them.
    /// </summary>
    public class BatchTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts at 1000 Hz,
        /// comma-delimited, with a CSV's first text line taken as channel names. CSV times below,
        /// such as 3 / 1000, come from this rate.
        /// </summary>
        public BatchTests()
        {
            PromptSamplingRate.SavedFs = 1000;
            PromptSamplingRate.Comma = true;
            PromptSamplingRate.Semicolon = false;
            PromptSamplingRate.HeaderAsChannelNames = true;
        }

        /// <summary>
        /// Puts the rate back to unset and the delimiter back to comma, so the next test sees the
        /// same starting state.
        /// </summary>
        public void Dispose()
        {
            PromptSamplingRate.SavedFs = null;
            PromptSamplingRate.Comma = true;
            PromptSamplingRate.Semicolon = false;
        }

        /// <summary>
        /// Runs one conversion synchronously. Without an invoker, each status message is appended
        /// to the returned list. With one, Status is not set here and the list comes back empty.
        /// </summary>
        static List<string> Convert(string input, OutputFormat format, bool header = false, System.Windows.Forms.Control invoker = null)
        {
            List<string> status = new List<string>();
            FormatConverter converter = new FormatConverter(input, format, false, header, invoker);
            if (invoker == null)
                converter.Status = status.Add;
            converter.Convert();
            return status;
        }

        static string[][] ReadCsv(string path)
        {
            // Splits on commas with no quote handling, so an empty cell reads as an empty string.
            return File.ReadAllLines(path).Select(l => l.Split(',')).ToArray();
        }

        static ISheet ReadSheet(string path, int index = 0)
        {
            // The stream is disposed once the sheet is returned, so no handle on the output stays
            // open.
            using (FileStream file = File.OpenRead(path))
                return WorkbookFactory.Create(file).GetSheetAt(index);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void EmgOfEveryVersionConvertsToCsvSpreadsheetsAndHpf(ushort version)
        {
            string dir = TestFiles.NewFolder();
            string emg = Path.Combine(dir, "rec.emg");
            TestFiles.WriteEmg(emg, version, 12000, 2000);
            // Version 3 files carry sensor and label text, giving EMG (S1) for the second channel.
            // Older versions get the default name Ch2.
            string name = version == 3 ? "EMG (S1)" : "Ch2";

            // Completed. is the closing message of a batch, so the last other message is this
            // file's result.
            Assert.Equal("Success", Convert(emg, OutputFormat.CSV).Last(s => s != "Completed."));
            string[][] csv = ReadCsv(Path.Combine(dir, "rec.csv"));
            Assert.Equal(name, csv[0][2]);
            // One name row plus 12000 sample rows.
            Assert.Equal(12001, csv.Length);
            Assert.Equal(7000 / 2000.0, double.Parse(csv[7001][0]));
            Assert.Equal(TestFiles.EmgValue(version, 7000 % 3000 + 1000), float.Parse(csv[7001][2]));

            Convert(emg, OutputFormat.XLSX);
            ISheet sheet = ReadSheet(Path.Combine(dir, "rec.xlsx"));
            Assert.Equal(name, sheet.GetRow(0).GetCell(2).StringCellValue);
            // Sheet row 10000, column 1 is sample 9999 of the first channel: raw 9999 % 3000 =
            // 999, compared to five decimal places.
            Assert.Equal(TestFiles.EmgValue(version, 9999 % 3000), sheet.GetRow(10000).GetCell(1).NumericCellValue, 5);

            // Holding the input open with read sharing checks that the converter can still read a
            // file already open for reading elsewhere.
            using (File.Open(emg, FileMode.Open, FileAccess.Read, FileShare.Read))
                Convert(emg, OutputFormat.HPF);
            HPFFileManager hpf = TestFiles.ReadHpf(Path.Combine(dir, "rec.hpf"));
            // HPF output appends -> to each channel name. Sample 11999 of channel 1 is raw 2999 +
            // 1000 = 3999.
            Assert.Equal(name + "->", hpf.ChannelInfo[1].Name);
            Assert.Equal(TestFiles.EmgValue(version, 11999 % 3000 + 1000), hpf.ReadChannelData(1)[11999]);
        }

        [Fact]
        public void CsvInputConvertsToSpreadsheetsInEitherDelimiter()
        {
            string dir = TestFiles.NewFolder();
            // 70000 rows are more than one XLS sheet holds. Row i is i and -i, except row 3, whose
            // second field is 2m.
            TestFiles.WriteCsv(Path.Combine(dir, "comma.csv"), "Left,Right", 70000, i => i + "," + (i == 3 ? "2m" : (-i).ToString()));
            Convert(Path.Combine(dir, "comma.csv"), OutputFormat.XLS);
            ISheet first = ReadSheet(Path.Combine(dir, "comma.xls"));
            Assert.Equal("Right", first.GetRow(0).GetCell(2).StringCellValue);
            // Sheet row 4 is data row 3: 2m is read with its engineering suffix as 0.002, and its
            // time is 3 / 1000 Hz.
            Assert.Equal(0.002, first.GetRow(4).GetCell(2).NumericCellValue, 9);
            Assert.Equal(3 / 1000.0, first.GetRow(4).GetCell(0).NumericCellValue, 9);
            // The first sheet takes the name row and samples 0 to 65534, so row 0 of the second
            // sheet is sample 65535, with no name row.
            ISheet second = ReadSheet(Path.Combine(dir, "comma.xls"), 1);
            Assert.Equal(-65535.0, second.GetRow(0).GetCell(2).NumericCellValue);

            // Two leading lines without a delimiter come before the X,Y header, one data line has
            // a single field, and the file ends in a blank line.
            File.WriteAllText(Path.Combine(dir, "notes.csv"), "a\nb\nX,Y\n1,2\n3\n5,6\n\n");
            using (File.Open(Path.Combine(dir, "notes.csv"), FileMode.Open, FileAccess.Read, FileShare.Read))
                Convert(Path.Combine(dir, "notes.csv"), OutputFormat.XLSX);
            ISheet notes = ReadSheet(Path.Combine(dir, "notes.xlsx"));
            Assert.Equal(new[] { "X", "Y" }, new[] { notes.GetRow(0).GetCell(1).StringCellValue, notes.GetRow(0).GetCell(2).StringCellValue });
            // Sheet row 2 is the single-field line: its missing second value becomes 0. Row 3 is
            // 5,6.
            Assert.Equal(new[] { 3.0, 0, 6 }, new[] { notes.GetRow(2).GetCell(1).NumericCellValue, notes.GetRow(2).GetCell(2).NumericCellValue, notes.GetRow(3).GetCell(2).NumericCellValue });

            // With no text header the first line is data, and the channels take the default names
            // Ch1 and Ch2.
            File.WriteAllText(Path.Combine(dir, "bare.csv"), "1,2\n3,4\n");
            Convert(Path.Combine(dir, "bare.csv"), OutputFormat.XLSX);
            ISheet bare = ReadSheet(Path.Combine(dir, "bare.xlsx"));
            Assert.Equal("Ch2", bare.GetRow(0).GetCell(2).StringCellValue);
            Assert.Equal(new[] { 1.0, 4 }, new[] { bare.GetRow(1).GetCell(1).NumericCellValue, bare.GetRow(2).GetCell(2).NumericCellValue });

            // With the semicolon chosen, the comma inside 4,25 acts as the decimal separator. Row
            // 2 leaves its second field empty.
            PromptSamplingRate.Comma = false;
            PromptSamplingRate.Semicolon = true;
            TestFiles.WriteCsv(Path.Combine(dir, "semi.csv"), "Left;Right", 10, i => i + ",25;" + (i == 2 ? "" : "7"));
            Convert(Path.Combine(dir, "semi.csv"), OutputFormat.XLSX);
            ISheet semi = ReadSheet(Path.Combine(dir, "semi.xlsx"));
            Assert.Equal("Left", semi.GetRow(0).GetCell(1).StringCellValue);
            // Sheet row 5 is data row 4, read as 4.25. The empty field of data row 2 (sheet row 3)
            // writes no cell at all, rather than 0.
            Assert.Equal(4.25, semi.GetRow(5).GetCell(1).NumericCellValue);
            Assert.Null(semi.GetRow(3).GetCell(2));
            Assert.Equal(7.0, semi.GetRow(4).GetCell(2).NumericCellValue);
        }

        [Fact]
        public void HpfConvertsToCsvWithAndWithoutHeaderRows()
        {
            string dir = TestFiles.NewFolder();
            string hpf = TestFiles.WriteTwoRateHpf(dir, "two.hpf");

            Convert(hpf, OutputFormat.CSV);
            string[][] csv = ReadCsv(Path.Combine(dir, "two.csv"));
            // Each channel gets its own time column, and names gain ->. Lines run to A's 7000
            // samples plus the name row.
            Assert.Equal(new[] { "X[s]", "A->", "X[s]", "B->" }, csv[0]);
            Assert.Equal(7001, csv.Length);
            Assert.Equal(new[] { "1.999", "1999", "3.998", "-1999" }, csv[2000]);
            Assert.Equal(new[] { "2", "2000", "", "" }, csv[2001]);

            Convert(hpf, OutputFormat.CSV, true);
            csv = ReadCsv(Path.Combine(dir, "two.csv"));
            Assert.Equal(new[] { "Sample Rate", "1000", "Sample Rate", "500" }, csv[1]);
            Assert.Equal(new[] { "X[s]", "A->", "X[s]", "B->" }, csv[4]);
            Assert.Equal(new[] { "6.999", "6999", "", "" }, csv[7004]);
        }

        [Fact]
        public void RawConvertsToCsvAndToHpfKeepingUnitsAndGains()
        {
            string dir = TestFiles.NewFolder();
            string raw = Path.Combine(dir, "rec.raw");
            // The raw input is the same bytes as an .hpf under another extension.
            File.Move(TestFiles.WriteTwoRateHpf(dir, "rec.hpf"), raw);

            Convert(raw, OutputFormat.CSV);
            Assert.Equal(new[] { "0.002", "2", "0.004", "-2" }, ReadCsv(Path.Combine(dir, "rec.csv"))[3]);

            Convert(raw, OutputFormat.HPF);
            HPFFileManager hpf = TestFiles.ReadHpf(Path.Combine(dir, "rec.hpf"));
            // Each HPF write appends -> again, so names read back from a written file end in ->->.
            // Rates and lengths stay per channel.
            Assert.Equal(new[] { "A->->", "B->->" }, hpf.ChannelInfo.Select(c => c.Name));
            Assert.Equal(new double[] { 1000, 500 }, hpf.ChannelInfo.Select(c => c.PerChannelSampleRate));
            Assert.Equal(-1999f, hpf.ReadChannelData(1)[1999]);
            Assert.Equal(7000, hpf.ReadChannelData(0).Length);
        }

        [Fact]
        public void MatHoldsDataRatesAndNamesInTheChosenFolder()
        {
            string dir = TestFiles.NewFolder();
            string hpf = TestFiles.WriteTwoRateHpf(dir, "two.hpf");
            using (Form1 form = new Form1())
            {
                // With the form as invoker, Status is left unset here, so the returned list goes
                // unused.
                Convert(hpf, OutputFormat.MAT, false, form);
                var mat = TestFiles.ReadMat(Path.Combine(dir, "two.mat"));
                // Data is 7000 by 2, the longest channel by the channel count, stored column by
                // column. B starts at index 7000, so 8999 is B's sample 1999, and index 9000
                // onward is NaN padding.
                Assert.Equal(new[] { 7000, 2 }, mat["Data"].Item1);
                double[] data = (double[])mat["Data"].Item2;
                Assert.Equal(new[] { 6999.0, -1999.0 }, new[] { data[6999], data[7000 + 1999] });
                Assert.True(double.IsNaN(data[7000 + 2000]));
                Assert.Equal(new[] { 1000.0, 500.0 }, (double[])mat["Fs"].Item2);
                // Channels is a character matrix with one name per row, A-> and B->, read back
                // column by column as AB-->>.
                Assert.Equal("AB-->>", mat["Channels"].Item2);

                string folder = Path.Combine(dir, "mat");
                Directory.CreateDirectory(folder);
                // Setting matPath sends MAT output into that folder rather than beside the input.
                form.matPath = folder;
                TestFiles.WriteCsv(Path.Combine(dir, "in.csv"), "X,Y", 10, i => i + "," + (2 * i));
                Convert(Path.Combine(dir, "in.csv"), OutputFormat.MAT, false, form);
                mat = TestFiles.ReadMat(Path.Combine(folder, "in.mat"));
                // Index 19 is row 9 of the second column: 2 * 9 = 18. Names taken from this CSV
                // carry no -> suffix.
                Assert.Equal(18.0, ((double[])mat["Data"].Item2)[19]);
                Assert.Equal("XY", mat["Channels"].Item2);
            }
        }

        [Fact]
        public void MismatchedPairsAreSkippedAndTheBatchGoesOn()
        {
            string dir = TestFiles.NewFolder();
            TestFiles.WriteCsv(Path.Combine(dir, "in.csv"), "X", 3, i => i.ToString());
            string hpf = TestFiles.WriteTwoRateHpf(dir, "two.hpf");
            // The folder holds one CSV, which cannot become C3D, and one HPF, which can. The batch
            // reports the error and goes on to the next file.
            List<string> status = Convert(dir, OutputFormat.C3D);
            Assert.Contains("Error: Inapproriate Input or Ouput File Format", status);
            Assert.Equal(new[] { "Success", "Completed." }, status.Skip(status.Count - 2));
            // C3D output from a two-rate HPF is split by rate, so a file named with 500Hz appears.
            Assert.True(File.Exists(Path.Combine(dir, "two_500Hz.c3d")));
            Assert.False(File.Exists(Path.Combine(dir, "in.c3d")));
            // HPF to HPF is refused too, and the error is the third message.
            Assert.Equal("Error: Inapproriate Input or Ouput File Format", Convert(hpf, OutputFormat.HPF)[2]);
        }
    }
}
