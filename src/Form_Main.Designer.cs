namespace SYMELOR
{
    partial class Form_Main
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.button_w2XFileSelection = new System.Windows.Forms.Button();
            this.button_convert = new System.Windows.Forms.Button();
            this.label_w2x = new System.Windows.Forms.Label();
            this.label_mp4 = new System.Windows.Forms.Label();
            this.openFileDialog_w2x = new System.Windows.Forms.OpenFileDialog();
            this.listBox_w2xFileName = new System.Windows.Forms.ListBox();
            this.label_mp4FileName = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.button_ConvStop = new System.Windows.Forms.Button();
            this.label_Status = new System.Windows.Forms.Label();
            this.label_ConvFileNum = new System.Windows.Forms.Label();
            this.label_w2xFile = new System.Windows.Forms.Label();
            this.button_close = new System.Windows.Forms.Button();
            this.button_setting = new System.Windows.Forms.Button();
            this.progressBar_w2xFileSize = new System.Windows.Forms.ProgressBar();
            this.label_ver = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_w2XFileSelection
            // 
            this.button_w2XFileSelection.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_w2XFileSelection.Location = new System.Drawing.Point(554, 12);
            this.button_w2XFileSelection.Name = "button_w2XFileSelection";
            this.button_w2XFileSelection.Size = new System.Drawing.Size(129, 50);
            this.button_w2XFileSelection.TabIndex = 1;
            this.button_w2XFileSelection.Text = "画像選択";
            this.button_w2XFileSelection.UseVisualStyleBackColor = true;
            this.button_w2XFileSelection.Click += new System.EventHandler(this.button_w2XFileSelection_Click);
            // 
            // button_convert
            // 
            this.button_convert.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_convert.Location = new System.Drawing.Point(266, 273);
            this.button_convert.Name = "button_convert";
            this.button_convert.Size = new System.Drawing.Size(129, 50);
            this.button_convert.TabIndex = 2;
            this.button_convert.Text = "変換";
            this.button_convert.UseVisualStyleBackColor = true;
            this.button_convert.Click += new System.EventHandler(this.button_convert_Click);
            // 
            // label_w2x
            // 
            this.label_w2x.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label_w2x.Location = new System.Drawing.Point(30, 110);
            this.label_w2x.Name = "label_w2x";
            this.label_w2x.Size = new System.Drawing.Size(68, 39);
            this.label_w2x.TabIndex = 5;
            this.label_w2x.Text = "W2X：";
            this.label_w2x.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label_mp4
            // 
            this.label_mp4.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label_mp4.Location = new System.Drawing.Point(-3, 208);
            this.label_mp4.Name = "label_mp4";
            this.label_mp4.Size = new System.Drawing.Size(101, 39);
            this.label_mp4.TabIndex = 6;
            this.label_mp4.Text = "MP4/AVI：";
            this.label_mp4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // openFileDialog_w2x
            // 
            this.openFileDialog_w2x.FileName = "*.w2x";
            this.openFileDialog_w2x.Filter = "w2x|*.w2x;*.W2X";
            this.openFileDialog_w2x.Multiselect = true;
            // 
            // listBox_w2xFileName
            // 
            this.listBox_w2xFileName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listBox_w2xFileName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox_w2xFileName.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.listBox_w2xFileName.FormattingEnabled = true;
            this.listBox_w2xFileName.HorizontalScrollbar = true;
            this.listBox_w2xFileName.ItemHeight = 19;
            this.listBox_w2xFileName.Location = new System.Drawing.Point(0, 0);
            this.listBox_w2xFileName.Name = "listBox_w2xFileName";
            this.listBox_w2xFileName.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.listBox_w2xFileName.Size = new System.Drawing.Size(575, 95);
            this.listBox_w2xFileName.TabIndex = 11;
            // 
            // label_mp4FileName
            // 
            this.label_mp4FileName.AutoEllipsis = true;
            this.label_mp4FileName.BackColor = System.Drawing.SystemColors.Control;
            this.label_mp4FileName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label_mp4FileName.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label_mp4FileName.Location = new System.Drawing.Point(104, 217);
            this.label_mp4FileName.Name = "label_mp4FileName";
            this.label_mp4FileName.Size = new System.Drawing.Size(579, 25);
            this.label_mp4FileName.TabIndex = 12;
            // 
            // button_ConvStop
            // 
            this.button_ConvStop.Enabled = false;
            this.button_ConvStop.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_ConvStop.Location = new System.Drawing.Point(410, 273);
            this.button_ConvStop.Name = "button_ConvStop";
            this.button_ConvStop.Size = new System.Drawing.Size(129, 50);
            this.button_ConvStop.TabIndex = 14;
            this.button_ConvStop.Text = "変換中止";
            this.button_ConvStop.UseVisualStyleBackColor = true;
            this.button_ConvStop.Click += new System.EventHandler(this.button_ConvStop_Click);
            // 
            // label_Status
            // 
            this.label_Status.BackColor = System.Drawing.Color.Yellow;
            this.label_Status.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label_Status.Font = new System.Drawing.Font("MS UI Gothic", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label_Status.Location = new System.Drawing.Point(104, 9);
            this.label_Status.Name = "label_Status";
            this.label_Status.Size = new System.Drawing.Size(178, 53);
            this.label_Status.TabIndex = 15;
            this.label_Status.Text = "待機中";
            this.label_Status.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label_ConvFileNum
            // 
            this.label_ConvFileNum.BackColor = System.Drawing.SystemColors.Window;
            this.label_ConvFileNum.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label_ConvFileNum.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label_ConvFileNum.Location = new System.Drawing.Point(574, 69);
            this.label_ConvFileNum.Name = "label_ConvFileNum";
            this.label_ConvFileNum.Size = new System.Drawing.Size(109, 30);
            this.label_ConvFileNum.TabIndex = 16;
            this.label_ConvFileNum.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label_w2xFile
            // 
            this.label_w2xFile.AutoSize = true;
            this.label_w2xFile.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label_w2xFile.Location = new System.Drawing.Point(406, 75);
            this.label_w2xFile.Name = "label_w2xFile";
            this.label_w2xFile.Size = new System.Drawing.Size(162, 19);
            this.label_w2xFile.TabIndex = 18;
            this.label_w2xFile.Text = "W2Xファイルの総数：";
            // 
            // button_close
            // 
            this.button_close.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_close.Location = new System.Drawing.Point(554, 273);
            this.button_close.Name = "button_close";
            this.button_close.Size = new System.Drawing.Size(129, 50);
            this.button_close.TabIndex = 19;
            this.button_close.Text = "閉じる";
            this.button_close.UseVisualStyleBackColor = true;
            this.button_close.Click += new System.EventHandler(this.button_close_Click);
            // 
            // button_setting
            // 
            this.button_setting.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_setting.Location = new System.Drawing.Point(21, 274);
            this.button_setting.Name = "button_setting";
            this.button_setting.Size = new System.Drawing.Size(129, 50);
            this.button_setting.TabIndex = 20;
            this.button_setting.Text = "設定";
            this.button_setting.UseVisualStyleBackColor = true;
            this.button_setting.Click += new System.EventHandler(this.button_setting_Click);
            // 
            // progressBar_w2xFileSize
            // 
            this.progressBar_w2xFileSize.Location = new System.Drawing.Point(104, 67);
            this.progressBar_w2xFileSize.Name = "progressBar_w2xFileSize";
            this.progressBar_w2xFileSize.Size = new System.Drawing.Size(295, 31);
            this.progressBar_w2xFileSize.TabIndex = 21;
            this.progressBar_w2xFileSize.Visible = false;
            // 
            // label_ver
            // 
            this.label_ver.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label_ver.Location = new System.Drawing.Point(0, 334);
            this.label_ver.Name = "label_ver";
            this.label_ver.Size = new System.Drawing.Size(711, 16);
            this.label_ver.TabIndex = 22;
            this.label_ver.Text = "Ver 1.1.0";
            this.label_ver.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(185, 300);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 23;
            this.button1.Text = "JPEG_W2X";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.listBox_w2xFileName);
            this.panel1.Location = new System.Drawing.Point(104, 108);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(579, 99);
            this.panel1.TabIndex = 24;
            // 
            // Form_Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(711, 350);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label_ver);
            this.Controls.Add(this.progressBar_w2xFileSize);
            this.Controls.Add(this.button_setting);
            this.Controls.Add(this.button_close);
            this.Controls.Add(this.label_w2xFile);
            this.Controls.Add(this.label_ConvFileNum);
            this.Controls.Add(this.label_Status);
            this.Controls.Add(this.button_ConvStop);
            this.Controls.Add(this.label_mp4FileName);
            this.Controls.Add(this.label_mp4);
            this.Controls.Add(this.label_w2x);
            this.Controls.Add(this.button_convert);
            this.Controls.Add(this.button_w2XFileSelection);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "W2X 変換ツール";
            this.Load += new System.EventHandler(this.Form_Main_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.Form_Main_HelpButtonClicked);
            this.Shown += new System.EventHandler(this.Form_Main_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Main_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form_Main_KeyDown);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label_w2x;
        private System.Windows.Forms.OpenFileDialog openFileDialog_w2x;
        private System.Windows.Forms.ListBox listBox_w2xFileName;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Label label_ConvFileNum;
        public System.Windows.Forms.Button button_w2XFileSelection;
        public System.Windows.Forms.Button button_convert;
        public System.Windows.Forms.Button button_ConvStop;
        public System.Windows.Forms.Label label_Status;
        public System.Windows.Forms.Label label_w2xFile;
        private System.Windows.Forms.Button button_close;
        private System.Windows.Forms.Button button_setting;
        private System.Windows.Forms.ProgressBar progressBar_w2xFileSize;
        public System.Windows.Forms.Label label_mp4FileName;
        public System.Windows.Forms.Label label_mp4;
        private System.Windows.Forms.Label label_ver;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Panel panel1;
    }
}
