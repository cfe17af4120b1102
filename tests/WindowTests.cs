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
        [Fact]
        public void ConvertClickConvertsAFolderAndReportsDone()
        {
            string dir = TestFiles.NewFolder();
            TestFiles.WriteEmg(Path.Combine(dir, "rec.emg"), 1, 300, 1000);
            using (Form1 form = new Form1())
            {
                form.Show();
                ((TextBox)form.Controls.Find("txtInput", true)[0]).Text = dir;
                ((RadioButton)form.Controls.Find("rbXlsx", true)[0]).Checked = true;
                Button convert = (Button)form.Controls.Find("btnConvert", true)[0];
                ListBox status = (ListBox)form.Controls.Find("lstStatus", true)[0];

                convert.PerformClick();
                Stopwatch clock = Stopwatch.StartNew();
                while (!convert.Enabled && clock.Elapsed < TimeSpan.FromSeconds(60))
                    Application.DoEvents();

                Assert.True(convert.Enabled);
                Assert.Equal("Completed.", status.Items[status.Items.Count - 1]);
                Assert.Equal(100, ((ProgressBar)form.Controls.Find("progressBar", true)[0]).Value);
                Assert.True(File.Exists(Path.Combine(dir, "rec.xlsx")));
            }
        }
    }
}
