/*
 * The window collects an input path, an output format and options, then builds a FormatConverter
 * from them and runs its Convert on a new thread so the window stays responsive. The converter's
 * Status, Progress and Done callbacks feed the status list and the progress bar, and re-enable the
 * controls. The form itself is passed to the converter, along with the MAT folder kept in matPath.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace RenveVo
{
    /// <summary>
    /// The main window: picks the input and the output format, then runs FormatConverter off the
    /// window's thread.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// The folder for MAT output; empty puts the .mat next to its input.
        /// </summary>
        public string matPath = "";

        public Form1()
        {
            InitializeComponent();
        }

        private void btnFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Recordings (*.emg;*.csv;*.hpf;*.raw)|*.emg;*.csv;*.hpf;*.raw|All files (*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    txtInput.Text = dialog.FileName;
            }
        }

        private void btnFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    txtInput.Text = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// The radio buttons are tested in a fixed order; when none of those five is checked the
        /// result is CSV, which is also the button checked by default.
        /// </summary>
        private OutputFormat SelectedFormat()
        {
            if (rbHpf.Checked) return OutputFormat.HPF;
            if (rbMat.Checked) return OutputFormat.MAT;
            if (rbXls.Checked) return OutputFormat.XLS;
            if (rbXlsx.Checked) return OutputFormat.XLSX;
            if (rbC3d.Checked) return OutputFormat.C3D;
            return OutputFormat.CSV;
        }

        /// <summary>
        /// The status list and progress bar stay enabled so they can still show output during a
        /// run; disabling the group box also disables its radio buttons.
        /// </summary>
        private void SetControlsEnabled(bool enabled)
        {
            foreach (Control control in Controls)
                if (control != lstStatus && control != progressBar)
                    control.Enabled = enabled;
        }

        private void btnConvert_Click(object sender, EventArgs e)
        {
            if (txtInput.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Please choose a file or a folder to convert.", Text);
                return;
            }
            matPath = txtMatPath.Text.Trim();
            // Clearing SavedFs before each run keeps a rate saved during an earlier run from being
            // carried into this one.
            PromptSamplingRate.SavedFs = null;
            FormatConverter converter = new FormatConverter(txtInput.Text.Trim(), SelectedFormat(), chkRecurse.Checked, chkHeader.Checked, this);
            converter.SetUpSampleFlag(chkUpSample.Checked);
            converter.Status = message => lstStatus.Items.Add(message);
            // The value is clamped to the progress bar's default range of 0 to 100, so 130 shows
            // as 100 and -5 as 0.
            converter.Progress = progress => progressBar.Value = Math.Max(0, Math.Min(100, progress));
            converter.Done = () => SetControlsEnabled(true);

            lstStatus.Items.Clear();
            progressBar.Value = 0;
            // The controls come back only through Done, so a run that never calls it leaves the
            // window locked.
            SetControlsEnabled(false);
            Thread thread = new Thread(converter.Convert);
            thread.IsBackground = true;
            // A single-threaded apartment lets this thread show Windows Forms dialogs and use COM
            // objects that require one; IsBackground keeps the thread from holding the process
            // open once the window closes.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }
    }
}
