/*
 * Shows a real Form1 and fills its input box and format radio button by control name. It then
 * clicks Convert and pumps messages until the button is enabled again, before checking the status
 * list, progress bar and output files. A Windows Forms timer watches for the CSV prompt and
 * answers it through the prompt's own named controls. The static delimiter settings that the
 * prompt changes are restored in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace RenveVo.Tests
{
    /// <summary>
    /// The main window, driven as a user drives it; needs the display that xvfb-run gives.
    /// </summary>
    public class WindowTests
    {
        static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches nested controls too; indexing throws when no control has the name, and the
            // cast fails on another type.
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Sets the input and the format, clicks Convert, and waits for Done; answer, when set,
        /// fills in the CSV prompt as it opens. Returns the status list.
        /// </summary>
        static ListBox RunWindow(Form1 form, string input, string format, Action<PromptSamplingRate> answer = null)
        {
            Find<TextBox>(form, "txtInput").Text = input;
            Find<RadioButton>(form, format).Checked = true;
            Button convert = Find<Button>(form, "btnConvert");
            // A Windows Forms timer ticks on the UI thread, so it fires while the loop below pumps
            // messages. It stops before answer runs, so a prompt is answered only once; with no
            // answer it keeps polling until disposed.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form open in Application.OpenForms)
                    if (open is PromptSamplingRate && open.Visible && answer != null)
                    {
                        timer.Stop();
                        answer((PromptSamplingRate)open);
                        return;
                    }
            };
            timer.Start();
            // Convert stays disabled while the batch runs. The loop pumps messages until the
            // button is enabled or 60 seconds pass, and the assertion turns a hang into a failure.
            convert.PerformClick();
            Stopwatch clock = Stopwatch.StartNew();
            while (!convert.Enabled && clock.Elapsed < TimeSpan.FromSeconds(60))
                Application.DoEvents();
            timer.Dispose();
            Assert.True(convert.Enabled);
            return Find<ListBox>(form, "lstStatus");
        }

        [Fact]
        public void ConvertClickConvertsAFolderAndReportsDone()
        {
            string dir = TestFiles.NewFolder();
            TestFiles.WriteEmg(Path.Combine(dir, "rec.emg"), 1, 300, 1000);
            using (Form1 form = new Form1())
            {
                form.Show();
                // Giving the folder rather than the file makes the window convert every input in
                // it.
                ListBox status = RunWindow(form, dir, "rbXlsx");
                Assert.Equal("Completed.", status.Items[status.Items.Count - 1]);
                Assert.Equal(100, Find<ProgressBar>(form, "progressBar").Value);
                Assert.True(File.Exists(Path.Combine(dir, "rec.xlsx")));
            }
        }

        [Fact]
        public void CsvPromptSetsRateAndDelimiterOrCancelsTheBatch()
        {
            string dir = TestFiles.NewFolder();
            string csv = Path.Combine(dir, "semi.csv");
            // Semicolon-delimited data, so the prompt has to switch the delimiter for the values
            // to split.
            TestFiles.WriteCsv(csv, "Biceps;Triceps", 20, i => i + ";" + (2 * i));
            try
            {
                using (Form1 form = new Form1())
                {
                    form.Show();
                    RunWindow(form, csv, "rbXlsx", prompt =>
                    {
                        Find<TextBox>(prompt, "txtFs").Text = "500";
                        Find<RadioButton>(prompt, "rbSemicolon").Checked = true;
                        Find<Button>(prompt, "btnOk").PerformClick();
                    });
                    // Choosing the semicolon in the prompt also clears the static comma flag.
                    Assert.True(PromptSamplingRate.Semicolon && !PromptSamplingRate.Comma);
                    using (FileStream file = File.OpenRead(Path.Combine(dir, "semi.xlsx")))
                    {
                        NPOI.SS.UserModel.ISheet sheet = NPOI.SS.UserModel.WorkbookFactory.Create(file).GetSheetAt(0);
                        Assert.Equal("Triceps", sheet.GetRow(0).GetCell(2).StringCellValue);
                        // Sheet row 20 is data row 19: 19 / 500 Hz = 0.038 s, and Triceps is 2 *
                        // 19 = 38.
                        Assert.Equal(new[] { 19 / 500.0, 38 }, new[] { sheet.GetRow(20).GetCell(0).NumericCellValue, sheet.GetRow(20).GetCell(2).NumericCellValue });
                    }

                    // Cancelling the prompt ends the batch with an error message, and no MAT file
                    // is written.
                    ListBox status = RunWindow(form, csv, "rbMat", prompt => Find<Button>(prompt, "btnCancel").PerformClick());
                    Assert.Equal("Error: Convert Process has been cancelled", status.Items[status.Items.Count - 1]);
                    Assert.False(File.Exists(Path.Combine(dir, "semi.mat")));
                }
            }
            finally
            {
                // Restores the comma default for later tests even when an assertion above fails.
                PromptSamplingRate.Comma = true;
                PromptSamplingRate.Semicolon = false;
            }
        }
    }
}
