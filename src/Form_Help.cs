/*
 * Shows read-only help text. The close button logs its press before closing, and every close,
 * including the title-bar button, resets Form_Main.HelpViewFlag to 0.
 */
using System;
using System.Windows.Forms;

namespace SYMELOR
{
    public partial class Form_Help : Form
    {
        public Form_Help()
        {
            InitializeComponent();
        }

        //ヘルプフォーム
        //閉じるボタン入力
        private void button_close_Click(object sender, EventArgs e)
        {
            string strLogLine = "[ヘルプ画面]　閉じるボタン入力";
            Form_Main.LogWrite(strLogLine);
            Close();
        }

        //ヘルプフォーム
        //フォーム閉じた後（ヘルプ画面を再表示できるようにする）
        private void Form_Help_FormClosed(object sender, FormClosedEventArgs e)
        {
            Form_Main.HelpViewFlag = 0;
        }
    }
}
