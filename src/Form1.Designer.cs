namespace RenveVo
{
    partial class Form1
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
            this.lblInput = new System.Windows.Forms.Label();
            this.txtInput = new System.Windows.Forms.TextBox();
            this.btnFile = new System.Windows.Forms.Button();
            this.btnFolder = new System.Windows.Forms.Button();
            this.grpFormat = new System.Windows.Forms.GroupBox();
            this.rbCsv = new System.Windows.Forms.RadioButton();
            this.rbHpf = new System.Windows.Forms.RadioButton();
            this.rbMat = new System.Windows.Forms.RadioButton();
            this.rbXls = new System.Windows.Forms.RadioButton();
            this.rbXlsx = new System.Windows.Forms.RadioButton();
            this.rbC3d = new System.Windows.Forms.RadioButton();
            this.chkRecurse = new System.Windows.Forms.CheckBox();
            this.chkHeader = new System.Windows.Forms.CheckBox();
            this.chkUpSample = new System.Windows.Forms.CheckBox();
            this.lblMatPath = new System.Windows.Forms.Label();
            this.txtMatPath = new System.Windows.Forms.TextBox();
            this.btnConvert = new System.Windows.Forms.Button();
            this.lstStatus = new System.Windows.Forms.ListBox();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.grpFormat.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblInput
            // 
            this.lblInput.AutoSize = true;
            this.lblInput.Location = new System.Drawing.Point(12, 15);
            this.lblInput.Name = "lblInput";
            this.lblInput.Text = "Input file or folder:";
            // 
            // txtInput
            // 
            this.txtInput.Location = new System.Drawing.Point(12, 35);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new System.Drawing.Size(340, 20);
            this.txtInput.TabIndex = 0;
            // 
            // btnFile
            // 
            this.btnFile.Location = new System.Drawing.Point(358, 33);
            this.btnFile.Name = "btnFile";
            this.btnFile.Size = new System.Drawing.Size(60, 23);
            this.btnFile.TabIndex = 1;
            this.btnFile.Text = "File...";
            this.btnFile.Click += new System.EventHandler(this.btnFile_Click);
            // 
            // btnFolder
            // 
            this.btnFolder.Location = new System.Drawing.Point(424, 33);
            this.btnFolder.Name = "btnFolder";
            this.btnFolder.Size = new System.Drawing.Size(60, 23);
            this.btnFolder.TabIndex = 2;
            this.btnFolder.Text = "Folder...";
            this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
            // 
            // grpFormat
            // 
            this.grpFormat.Controls.Add(this.rbCsv);
            this.grpFormat.Controls.Add(this.rbHpf);
            this.grpFormat.Controls.Add(this.rbMat);
            this.grpFormat.Controls.Add(this.rbXls);
            this.grpFormat.Controls.Add(this.rbXlsx);
            this.grpFormat.Controls.Add(this.rbC3d);
            this.grpFormat.Location = new System.Drawing.Point(12, 65);
            this.grpFormat.Name = "grpFormat";
            this.grpFormat.Size = new System.Drawing.Size(472, 48);
            this.grpFormat.TabIndex = 3;
            this.grpFormat.Text = "Output format";
            // 
            // rbCsv
            // 
            this.rbCsv.Checked = true;
            this.rbCsv.Location = new System.Drawing.Point(10, 18);
            this.rbCsv.Name = "rbCsv";
            this.rbCsv.Size = new System.Drawing.Size(70, 20);
            this.rbCsv.Text = "CSV";
            // 
            // rbHpf
            // 
            this.rbHpf.Location = new System.Drawing.Point(86, 18);
            this.rbHpf.Name = "rbHpf";
            this.rbHpf.Size = new System.Drawing.Size(70, 20);
            this.rbHpf.Text = "HPF";
            // 
            // rbMat
            // 
            this.rbMat.Location = new System.Drawing.Point(162, 18);
            this.rbMat.Name = "rbMat";
            this.rbMat.Size = new System.Drawing.Size(70, 20);
            this.rbMat.Text = "MAT";
            // 
            // rbXls
            // 
            this.rbXls.Location = new System.Drawing.Point(238, 18);
            this.rbXls.Name = "rbXls";
            this.rbXls.Size = new System.Drawing.Size(70, 20);
            this.rbXls.Text = "XLS";
            // 
            // rbXlsx
            // 
            this.rbXlsx.Location = new System.Drawing.Point(314, 18);
            this.rbXlsx.Name = "rbXlsx";
            this.rbXlsx.Size = new System.Drawing.Size(70, 20);
            this.rbXlsx.Text = "XLSX";
            // 
            // rbC3d
            // 
            this.rbC3d.Location = new System.Drawing.Point(390, 18);
            this.rbC3d.Name = "rbC3d";
            this.rbC3d.Size = new System.Drawing.Size(70, 20);
            this.rbC3d.Text = "C3D";
            // 
            // chkRecurse
            // 
            this.chkRecurse.Location = new System.Drawing.Point(12, 122);
            this.chkRecurse.Name = "chkRecurse";
            this.chkRecurse.Size = new System.Drawing.Size(160, 20);
            this.chkRecurse.TabIndex = 4;
            this.chkRecurse.Text = "Recurse into sub-folders";
            // 
            // chkHeader
            // 
            this.chkHeader.Location = new System.Drawing.Point(178, 122);
            this.chkHeader.Name = "chkHeader";
            this.chkHeader.Size = new System.Drawing.Size(140, 20);
            this.chkHeader.TabIndex = 5;
            this.chkHeader.Text = "Header rows";
            // 
            // chkUpSample
            // 
            this.chkUpSample.Location = new System.Drawing.Point(324, 122);
            this.chkUpSample.Name = "chkUpSample";
            this.chkUpSample.Size = new System.Drawing.Size(160, 20);
            this.chkUpSample.TabIndex = 6;
            this.chkUpSample.Text = "Up-sample (C3D)";
            // 
            // lblMatPath
            // 
            this.lblMatPath.AutoSize = true;
            this.lblMatPath.Location = new System.Drawing.Point(12, 153);
            this.lblMatPath.Name = "lblMatPath";
            this.lblMatPath.Text = "MAT folder (empty: next to the input):";
            // 
            // txtMatPath
            // 
            this.txtMatPath.Location = new System.Drawing.Point(12, 173);
            this.txtMatPath.Name = "txtMatPath";
            this.txtMatPath.Size = new System.Drawing.Size(472, 20);
            this.txtMatPath.TabIndex = 7;
            // 
            // btnConvert
            // 
            this.btnConvert.Location = new System.Drawing.Point(394, 203);
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.Size = new System.Drawing.Size(90, 27);
            this.btnConvert.TabIndex = 8;
            this.btnConvert.Text = "Convert";
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            // 
            // lstStatus
            // 
            this.lstStatus.Location = new System.Drawing.Point(12, 240);
            this.lstStatus.Name = "lstStatus";
            this.lstStatus.Size = new System.Drawing.Size(472, 160);
            this.lstStatus.TabIndex = 9;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 408);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(472, 20);
            this.progressBar.TabIndex = 10;
            // 
            // Form1
            // 
            this.AcceptButton = this.btnConvert;
            this.ClientSize = new System.Drawing.Size(496, 440);
            this.Controls.Add(this.lblInput);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.btnFile);
            this.Controls.Add(this.btnFolder);
            this.Controls.Add(this.grpFormat);
            this.Controls.Add(this.chkRecurse);
            this.Controls.Add(this.chkHeader);
            this.Controls.Add(this.chkUpSample);
            this.Controls.Add(this.lblMatPath);
            this.Controls.Add(this.txtMatPath);
            this.Controls.Add(this.btnConvert);
            this.Controls.Add(this.lstStatus);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "RenveVo";
            this.grpFormat.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblInput;
        private System.Windows.Forms.TextBox txtInput;
        private System.Windows.Forms.Button btnFile;
        private System.Windows.Forms.Button btnFolder;
        private System.Windows.Forms.GroupBox grpFormat;
        private System.Windows.Forms.RadioButton rbCsv;
        private System.Windows.Forms.RadioButton rbHpf;
        private System.Windows.Forms.RadioButton rbMat;
        private System.Windows.Forms.RadioButton rbXls;
        private System.Windows.Forms.RadioButton rbXlsx;
        private System.Windows.Forms.RadioButton rbC3d;
        private System.Windows.Forms.CheckBox chkRecurse;
        private System.Windows.Forms.CheckBox chkHeader;
        private System.Windows.Forms.CheckBox chkUpSample;
        private System.Windows.Forms.Label lblMatPath;
        private System.Windows.Forms.TextBox txtMatPath;
        private System.Windows.Forms.Button btnConvert;
        private System.Windows.Forms.ListBox lstStatus;
        private System.Windows.Forms.ProgressBar progressBar;
    }
}
