namespace RenveVo
{
    partial class PromptSamplingRate
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblFile = new System.Windows.Forms.Label();
            this.lblFs = new System.Windows.Forms.Label();
            this.txtFs = new System.Windows.Forms.TextBox();
            this.grpDelimiter = new System.Windows.Forms.GroupBox();
            this.rbComma = new System.Windows.Forms.RadioButton();
            this.rbSemicolon = new System.Windows.Forms.RadioButton();
            this.rbTab = new System.Windows.Forms.RadioButton();
            this.rbSpace = new System.Windows.Forms.RadioButton();
            this.chkHeader = new System.Windows.Forms.CheckBox();
            this.chkSaveFs = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpDelimiter.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblFile
            // 
            this.lblFile.Location = new System.Drawing.Point(12, 9);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new System.Drawing.Size(360, 30);
            // 
            // lblFs
            // 
            this.lblFs.AutoSize = true;
            this.lblFs.Location = new System.Drawing.Point(12, 48);
            this.lblFs.Name = "lblFs";
            this.lblFs.Text = "Sampling rate (Hz):";
            // 
            // txtFs
            // 
            this.txtFs.Location = new System.Drawing.Point(140, 45);
            this.txtFs.Name = "txtFs";
            this.txtFs.Size = new System.Drawing.Size(100, 20);
            this.txtFs.TabIndex = 0;
            // 
            // grpDelimiter
            // 
            this.grpDelimiter.Controls.Add(this.rbComma);
            this.grpDelimiter.Controls.Add(this.rbSemicolon);
            this.grpDelimiter.Controls.Add(this.rbTab);
            this.grpDelimiter.Controls.Add(this.rbSpace);
            this.grpDelimiter.Location = new System.Drawing.Point(12, 75);
            this.grpDelimiter.Name = "grpDelimiter";
            this.grpDelimiter.Size = new System.Drawing.Size(360, 48);
            this.grpDelimiter.TabIndex = 1;
            this.grpDelimiter.Text = "Delimiter";
            // 
            // rbComma
            // 
            this.rbComma.Location = new System.Drawing.Point(10, 18);
            this.rbComma.Name = "rbComma";
            this.rbComma.Size = new System.Drawing.Size(80, 20);
            this.rbComma.Text = "Comma";
            // 
            // rbSemicolon
            // 
            this.rbSemicolon.Location = new System.Drawing.Point(96, 18);
            this.rbSemicolon.Name = "rbSemicolon";
            this.rbSemicolon.Size = new System.Drawing.Size(90, 20);
            this.rbSemicolon.Text = "Semicolon";
            // 
            // rbTab
            // 
            this.rbTab.Location = new System.Drawing.Point(192, 18);
            this.rbTab.Name = "rbTab";
            this.rbTab.Size = new System.Drawing.Size(70, 20);
            this.rbTab.Text = "Tab";
            // 
            // rbSpace
            // 
            this.rbSpace.Location = new System.Drawing.Point(268, 18);
            this.rbSpace.Name = "rbSpace";
            this.rbSpace.Size = new System.Drawing.Size(80, 20);
            this.rbSpace.Text = "Space";
            // 
            // chkHeader
            // 
            this.chkHeader.Location = new System.Drawing.Point(12, 132);
            this.chkHeader.Name = "chkHeader";
            this.chkHeader.Size = new System.Drawing.Size(360, 20);
            this.chkHeader.TabIndex = 2;
            this.chkHeader.Text = "Use the header row as channel names";
            // 
            // chkSaveFs
            // 
            this.chkSaveFs.Location = new System.Drawing.Point(12, 156);
            this.chkSaveFs.Name = "chkSaveFs";
            this.chkSaveFs.Size = new System.Drawing.Size(360, 20);
            this.chkSaveFs.TabIndex = 3;
            this.chkSaveFs.Text = "Use this rate for the remaining files";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(216, 186);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(297, 186);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            // 
            // PromptSamplingRate
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 220);
            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.lblFs);
            this.Controls.Add(this.txtFs);
            this.Controls.Add(this.grpDelimiter);
            this.Controls.Add(this.chkHeader);
            this.Controls.Add(this.chkSaveFs);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PromptSamplingRate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sampling rate";
            this.Load += new System.EventHandler(this.PromptSamplingRate_Load);
            this.grpDelimiter.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblFile;
        private System.Windows.Forms.Label lblFs;
        private System.Windows.Forms.TextBox txtFs;
        private System.Windows.Forms.GroupBox grpDelimiter;
        private System.Windows.Forms.RadioButton rbComma;
        private System.Windows.Forms.RadioButton rbSemicolon;
        private System.Windows.Forms.RadioButton rbTab;
        private System.Windows.Forms.RadioButton rbSpace;
        private System.Windows.Forms.CheckBox chkHeader;
        private System.Windows.Forms.CheckBox chkSaveFs;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
