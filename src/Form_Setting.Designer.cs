namespace SYMELOR
{
    partial class Form_Setting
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
            this.checkBox_SaveFolder = new System.Windows.Forms.CheckBox();
            this.button_SaveFolder = new System.Windows.Forms.Button();
            this.label_SaveFolder = new System.Windows.Forms.Label();
            this.checkBox_OverWrite = new System.Windows.Forms.CheckBox();
            this.button_close = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // checkBox_SaveFolder
            // 
            this.checkBox_SaveFolder.AutoSize = true;
            this.checkBox_SaveFolder.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.checkBox_SaveFolder.Location = new System.Drawing.Point(21, 20);
            this.checkBox_SaveFolder.Name = "checkBox_SaveFolder";
            this.checkBox_SaveFolder.Size = new System.Drawing.Size(190, 23);
            this.checkBox_SaveFolder.TabIndex = 1;
            this.checkBox_SaveFolder.Text = "保存先フォルダ指定";
            this.checkBox_SaveFolder.UseVisualStyleBackColor = true;
            // 
            // button_SaveFolder
            // 
            this.button_SaveFolder.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_SaveFolder.Location = new System.Drawing.Point(21, 55);
            this.button_SaveFolder.Name = "button_SaveFolder";
            this.button_SaveFolder.Size = new System.Drawing.Size(129, 50);
            this.button_SaveFolder.TabIndex = 2;
            this.button_SaveFolder.Text = "保存先";
            this.button_SaveFolder.UseVisualStyleBackColor = true;
            this.button_SaveFolder.Click += new System.EventHandler(this.button_SaveFolder_Click);
            // 
            // label_SaveFolder
            // 
            this.label_SaveFolder.AutoEllipsis = true;
            this.label_SaveFolder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label_SaveFolder.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label_SaveFolder.Location = new System.Drawing.Point(160, 68);
            this.label_SaveFolder.Name = "label_SaveFolder";
            this.label_SaveFolder.Size = new System.Drawing.Size(450, 25);
            this.label_SaveFolder.TabIndex = 3;
            // 
            // checkBox_OverWrite
            // 
            this.checkBox_OverWrite.AutoSize = true;
            this.checkBox_OverWrite.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.checkBox_OverWrite.Location = new System.Drawing.Point(21, 125);
            this.checkBox_OverWrite.Name = "checkBox_OverWrite";
            this.checkBox_OverWrite.Size = new System.Drawing.Size(120, 23);
            this.checkBox_OverWrite.TabIndex = 4;
            this.checkBox_OverWrite.Text = "上書き確認";
            this.checkBox_OverWrite.UseVisualStyleBackColor = true;
            // 
            // button_close
            // 
            this.button_close.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_close.Location = new System.Drawing.Point(481, 170);
            this.button_close.Name = "button_close";
            this.button_close.Size = new System.Drawing.Size(129, 50);
            this.button_close.TabIndex = 5;
            this.button_close.Text = "閉じる";
            this.button_close.UseVisualStyleBackColor = true;
            this.button_close.Click += new System.EventHandler(this.button_close_Click);
            // 
            // Form_Setting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(632, 236);
            this.Controls.Add(this.button_close);
            this.Controls.Add(this.checkBox_OverWrite);
            this.Controls.Add(this.label_SaveFolder);
            this.Controls.Add(this.button_SaveFolder);
            this.Controls.Add(this.checkBox_SaveFolder);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Setting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "設定";
            this.Load += new System.EventHandler(this.Form_Setting_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Setting_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.CheckBox checkBox_SaveFolder;
        private System.Windows.Forms.Button button_SaveFolder;
        private System.Windows.Forms.Label label_SaveFolder;
        private System.Windows.Forms.CheckBox checkBox_OverWrite;
        private System.Windows.Forms.Button button_close;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
    }
}
