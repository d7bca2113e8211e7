/*
 * Edits the .dat choices held in Class_File_Load_Write: Load copies the static fields into the
 * controls, the folder button changes only the label, and FormClosing copies the controls back and
 * updates the owner's save-folder labels. Any way of closing keeps the edits, and nothing is
 * written to disk here. The form expects a Form_Main as its Owner.
 */
using System;
using System.Windows.Forms;

namespace SYMELOR
{
    public partial class Form_Setting : Form
    {
        public Form_Setting()
        {
            InitializeComponent();
        }

        //設定フォーム
        //ロード時の処理
        private void Form_Setting_Load(object sender, EventArgs e)
        {
            checkBox_SaveFolder.Checked = Class_File_Load_Write.SaveCheckStatus;
            label_SaveFolder.Text = Class_File_Load_Write.SaveFolder;
            checkBox_OverWrite.Checked = Class_File_Load_Write.OverWriteCheckStatus;
        }

        //設定フォーム
        //保存先ボタン入力
        private void button_SaveFolder_Click(object sender, EventArgs e)
        {
            string strLogLine = "[設定画面]　保存先ボタン入力";
            Form_Main.LogWrite(strLogLine);

            //フォルダ選択ダイアログを開く
            folderBrowserDialog1.SelectedPath = label_SaveFolder.Text;
            // The dialog opens at the folder shown now; Cancel leaves the label unchanged.
            if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
            {
                strLogLine = "[フォルダ選択画面]　OKボタン入力";
                Form_Main.LogWrite(strLogLine);
                label_SaveFolder.Text = folderBrowserDialog1.SelectedPath;
            }
            else
            {
                strLogLine = "[フォルダ選択画面]　キャンセルボタン入力";
                Form_Main.LogWrite(strLogLine);
            }
        }

        //設定フォーム
        //閉じるボタン入力
        private void button_close_Click(object sender, EventArgs e)
        {
            string strLogLine = "[設定画面]　閉じるボタン入力";
            Form_Main.LogWrite(strLogLine);
            Close();
        }

        //設定フォーム
        //フォーム閉じる時（選択内容を設定とMAIN画面に反映）
        private void Form_Setting_FormClosing(object sender, FormClosingEventArgs e)
        {
            Class_File_Load_Write.SaveCheckStatus = checkBox_SaveFolder.Checked;
            Class_File_Load_Write.SaveFolder = label_SaveFolder.Text;
            Class_File_Load_Write.OverWriteCheckStatus = checkBox_OverWrite.Checked;

            Form_Main main = (Form_Main)Owner;
            // When unchecked, the main window's folder label keeps its old text and is only
            // hidden, so rechecking later shows the folder again.
            if (Class_File_Load_Write.SaveCheckStatus == true)
            {
                main.label_mp4FileName.Text = Class_File_Load_Write.SaveFolder;
            }
            main.label_mp4.Visible = Class_File_Load_Write.SaveCheckStatus;
            main.label_mp4FileName.Visible = Class_File_Load_Write.SaveCheckStatus;
        }
    }
}
