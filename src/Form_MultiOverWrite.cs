/*
 * Asks whether to overwrite existing output. Each button's DialogResult closes the modal dialog
 * and becomes its answer, while the shared handler only logs the pressed button's text.
 */
using System;
using System.Windows.Forms;

namespace SYMELOR
{
    public partial class Form_MultiOverWrite : Form
    {
        public Form_MultiOverWrite()
        {
            InitializeComponent();
        }

        //上書き確認画面
        //はい・いいえ・キャンセルボタン入力（結果は各ボタンのDialogResult、1ファイルの時はいいえなし）
        private void button_Click(object sender, EventArgs e)
        {
            string strLogLine = string.Format("[上書き確認画面]　{0}ボタン入力", ((Button)sender).Text);
            Form_Main.LogWrite(strLogLine);
        }
    }
}
