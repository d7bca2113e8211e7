namespace SYMELOR
{
    partial class Form_Help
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
            this.textBox_Help = new System.Windows.Forms.TextBox();
            this.button_close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBox_Help
            // 
            this.textBox_Help.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textBox_Help.Location = new System.Drawing.Point(12, 12);
            this.textBox_Help.Multiline = true;
            this.textBox_Help.Name = "textBox_Help";
            this.textBox_Help.ReadOnly = true;
            this.textBox_Help.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_Help.Size = new System.Drawing.Size(687, 330);
            this.textBox_Help.TabIndex = 0;
            this.textBox_Help.TabStop = false;
            this.textBox_Help.Text = "W2XファイルをMP4/AVIファイルに変換します。\r\n" +
                "JPEG形式のW2XファイルはAVIファイルに、それ以外のW2XファイルはMP4ファイルになります。\r\n\r\n" +
                "[画像選択]　変換するW2Xファイルを選択します。(複数選択できます。W2Xファイル以外は選択対象から除外します。)\r\n\r\n" +
                "[設定]　保存先フォルダ指定、保存先、上書き確認を設定します。保存先フォルダ指定がないときは、最初に選択したW2Xファイルのフォルダに保存します。\r\n\r\n" +
                "[変換]　選択したW2XファイルをMP4/AVIファイルに変換します。上書き確認があり、同名のMP4/AVIファイルが存在するときは上書きするか確認します。\r\n\r\n" +
                "[変換中止]　変換を中止します。変換中のMP4/AVIファイルは削除します。\r\n\r\n" +
                "[閉じる]　W2X 変換ツールを終了します。設定は終了時に保存します。";
            // 
            // button_close
            // 
            this.button_close.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_close.Location = new System.Drawing.Point(570, 352);
            this.button_close.Name = "button_close";
            this.button_close.Size = new System.Drawing.Size(129, 50);
            this.button_close.TabIndex = 1;
            this.button_close.Text = "閉じる";
            this.button_close.UseVisualStyleBackColor = true;
            this.button_close.Click += new System.EventHandler(this.button_close_Click);
            // 
            // Form_Help
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(711, 414);
            this.Controls.Add(this.button_close);
            this.Controls.Add(this.textBox_Help);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Help";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "W2X 変換ツール　ヘルプ";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_Help_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox textBox_Help;
        private System.Windows.Forms.Button button_close;
    }
}
