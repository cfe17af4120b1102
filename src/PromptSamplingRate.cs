using System;
using System.Windows.Forms;

namespace RenveVo
{
    /// <summary>
    /// Asks for a CSV file's sampling rate and delimiter. The choices stay in the static members,
    /// which CsvFormatReader reads; SavedFs, once set, spares the rest of the batch the question.
    /// </summary>
    public partial class PromptSamplingRate : Form
    {
        public static float? SavedFs;
        public static bool Comma = true;
        public static bool Semicolon;
        public static bool Tab;
        public static bool Space;
        public static bool HeaderAsChannelNames = true;

        /// <summary>
        /// The rate typed, set when OK is clicked.
        /// </summary>
        public float Fs;

        public PromptSamplingRate()
        {
            InitializeComponent();
        }

        public string FileName
        {
            get { return lblFile.Text; }
            set { lblFile.Text = value; }
        }

        /// <summary>
        /// Shows the dialog on the window's thread when called from the conversion thread.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            Form owner = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (owner != null && owner.InvokeRequired)
                return (DialogResult)owner.Invoke(new Func<DialogResult>(() => base.ShowDialog(owner)));
            return base.ShowDialog();
        }

        private void PromptSamplingRate_Load(object sender, EventArgs e)
        {
            rbComma.Checked = Comma;
            rbSemicolon.Checked = Semicolon;
            rbTab.Checked = Tab;
            rbSpace.Checked = Space;
            chkHeader.Checked = HeaderAsChannelNames;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            float fs;
            if (!float.TryParse(txtFs.Text, out fs) || fs <= 0)
            {
                MessageBox.Show(this, "Please enter a sampling rate above zero.", Text);
                return;
            }
            Fs = fs;
            Comma = rbComma.Checked;
            Semicolon = rbSemicolon.Checked;
            Tab = rbTab.Checked;
            Space = rbSpace.Checked;
            HeaderAsChannelNames = chkHeader.Checked;
            if (chkSaveFs.Checked)
                SavedFs = fs;
            DialogResult = DialogResult.OK;
        }
    }
}
