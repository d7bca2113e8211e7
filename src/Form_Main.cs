/*
 * Converts selected W2X recordings to video on a worker thread and sends UI updates back through
 * Invoke. Each file goes to encode_JPEGW2X first. Files that start with JPGu become numbered JPEG
 * stills, a timestamp table and a WAV in a hidden temporary folder, and the external converter
 * then makes an AVI from them. Other files normally come back as NOTJPEGW2X, and ConvThread splits
 * them itself into a raw video stream and a WAV for an MP4. The click handlers check the
 * selection, folder, drive and overwrite choices before Conv_Picture locks the UI, and
 * Wait_Picture unlocks it when the thread ends.
 */
using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;

namespace SYMELOR
{
    public partial class Form_Main : Form
    {
        //ログ吐く用
        public static string m_Logfile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\LOG", Path.ChangeExtension(Path.GetFileName(Assembly.GetExecutingAssembly().Location), ".log"));
        /// <summary>
        /// In-memory copy of the log. It is filled from the existing log file on load, appended by
        /// LogWrite and written back whole on each call, so its order is the file's line order.
        /// </summary>
        public static ArrayList LogLines = new ArrayList();

        //選択ファイル情報
        public static ArrayList SelectFileNames = new ArrayList();

        //ConsoleData保存場所	
        public static ArrayList	ConsoleData = new ArrayList();

        //同期用オブジェクト
        public static Object objLock = new object();

        //変換OKファイルを取得するファイル
        public static string GoodConvMp4File = "";

        //ヘルプ画面表示フラグ
        public static int HelpViewFlag = 0;

        /// <summary>
        /// Result codes of is_JPEGW2X and encode_JPEGW2X. ConvThread treats NOTJPEGW2X as the
        /// signal to use the MP4 path, and SUCCESS and DONTOVERWRITE as the signal to go to the
        /// next file. Every other value ends the whole batch. Only some of these codes get a
        /// message box, and USERSTOP ends without one.
        /// </summary>
        enum ENCODE_RESULT
        {
            SUCCESS        =  0,            //変換が成功
            DRIVENOTREADY  = -1,            //出力先のドライブの用意ができていない
            NOFREESPACE    = -2,            //出力ドライブの容量不足
            W2XFILEERROR   = -3,            //w2xファイルの使用が不能
            /// <summary>
            /// Returned by is_JPEGW2X when the first four bytes are not JPGu, which includes files
            /// shorter than four bytes.
            /// </summary>
            NOTJPEGW2X     = -4,            //JPEG形式のw2xではない
            /// <summary>
            /// Set when the AVI exists, overwrite confirmation is on and the user did not agree to
            /// overwrite. The file is skipped and the batch goes on.
            /// </summary>
            DONTOVERWRITE  = -5,			//上書きしない
            FILESYSTEM_ERR = -6,			//ファイルシステムが許可しない書き込み
            DONTCREATEFILE = -7,            //ファイルが作れない
            /// <summary>
            /// Set when m_ConvStopFlag is seen in the split loop, or when the converter fails while
            /// a stop was requested.
            /// </summary>
            USERSTOP       = -8,			//ユーザがコンバートを止めた
            FFMPEG_ERR     = -9             //ffmpeg.exeでエラー発生
        }
        /// <summary>
        /// States of a byte-by-byte matcher that runs inside each JPEG. It looks for a 0xFF 0xFE
        /// pair, then a 0x00 byte and a length byte, then the bytes named by the WAIT_W to WAIT_EQ
        /// phases. After that it collects the following text as a hexadecimal timestamp until a
        /// byte below 32 arrives. TCHK_FIN means the matcher is finished with this image until the
        /// next Start-Of-Image resets it.
        /// </summary>
        private enum enumTCheckPhase
        {
            TCHK_IDLE               ,		
            TCHK_WAIT_00            ,		
            /// <summary>
            /// The byte seen in this phase becomes a countdown budget; the worked numbers are at
            /// the TCHK_WAIT_LEN case in encode_JPEGW2X.
            /// </summary>
            TCHK_WAIT_LEN           ,		
            TCHK_WAIT_W             ,
            TCHK_WAIT_2             ,
            TCHK_WAIT_T             ,
            TCHK_WAIT_I             ,
            TCHK_WAIT_M             ,
            TCHK_WAIT_E             ,
            TCHK_WAIT_EQ            ,
            /// <summary>
            /// Characters are appended to sTChkBuf in this phase until a control byte ends the
            /// value.
            /// </summary>
            TCHK_WAIT_TIMESTAMP     ,
            TCHK_FIN                    
        }
        /// <summary>
        /// Expected spacing of JPEG frames in milliseconds. The nth image file written is expected
        /// at (n-1)*500 ms. A caught timestamp more than 500 ms off that marks the next image to be
        /// skipped or the current one to be doubled, and the same formula is the fallback time.
        /// </summary>
        private const long FRAME_INTERVAL_ms = 500;

        /// <summary>
        /// Number of accepted files, copied from SelectFileNames.Count after each selection. Both
        /// the overwrite pre-check and ConvThread loop to this count.
        /// </summary>
        public static int SelectFileNum = 0;
        /// <summary>
        /// Set to 1 by Conv_Stop. It is polled by both byte loops and checked after the converter
        /// exits. ConvThread clears it at the start of each file.
        /// </summary>
        private int m_ConvStopFlag = 0;
        /// <summary>
        /// Holds 1 while a converter process is running. Conv_Stop only tries to kill ps when it
        /// sees 1.
        /// </summary>
        private int m_ConvFlag = 0;
        /// <summary>
        /// Holds 1 when the user agreed in an overwrite dialog to replace existing outputs. With
        /// confirmation on and this flag at 0, existing outputs are skipped. ConvThread resets it
        /// to 0 when it ends.
        /// </summary>
        private int m_OverWriteFlag = 0;
        /// <summary>
        /// Lets FormClosing tell the Close button (1) from the title-bar close (0) when it writes
        /// the log line.
        /// </summary>
        private int m_EndFlag = 0;
        /// <summary>
        /// Output folder for the whole batch, fixed in button_convert_Click. It is the settings
        /// folder, or the folder of the first selected file when no folder is fixed.
        /// </summary>
        private string m_SavePath = "";
        /// <summary>
        /// Previous text of label_ConvFileNum, such as 2/5. It is saved before each file's counter
        /// update so that a failure can put the counter back.
        /// </summary>
        private string m_ConvFileNumBuffer = "";
        /// <summary>
        /// AVI path of the file encode_JPEGW2X is working on. ConvThread copies it to
        /// GoodConvMp4File on success.
        /// </summary>
        private string m_FilePath_avi = "";
        /// <summary>
        /// Message text set by encode_JPEGW2X for ConvThread to show after a failure code.
        /// </summary>
        private string m_errMsg = "";
        private Thread thread;
        /// <summary>
        /// Running converter process. It is shared with Conv_Stop so that a stop can kill it.
        /// </summary>
        private Process ps;
        /// <summary>
        /// Count of files whose conversion started in this batch, on both the AVI and the MP4 path.
        /// It is shown as count/total.
        /// </summary>
        private int m_mp4ConvFileNum = 0;

        public Form_Main()
        {
            InitializeComponent();
        }

        //メインフォーム
        //ロード時の処理
        private void Form_Main_Load(object sender, EventArgs e)
        {
            //ログファイル読み込み
            if (File.Exists(m_Logfile))
            {
                // Loads the existing log so that later LogWrite calls rewrite the file with the
                // old lines kept. A file longer than 1000 lines keeps its length, because LogWrite
                // then adds one line and removes one per call.
                using (StreamReader sr = new StreamReader(m_Logfile))
                {
                    // Peek returns -1 at the end of the stream, so every line is read, empty ones
                    // included.
                    while (sr.Peek() > -1)
                    {
                        LogLines.Add(sr.ReadLine());
                    }
                }
            }
            //iniファイル、datファイル呼出
            Class_File_Load_Write.ini_Load();
            // Settings must be loaded before the checks below, which read SaveCheckStatus and
            // SaveFolder from Class_File_Load_Write.
            Class_File_Load_Write.dat_Load();
            // With a fixed output folder, its path is shown at once. Otherwise the label is filled
            // later from the first selected file.
            if(Class_File_Load_Write.SaveCheckStatus == true && Class_File_Load_Write.SaveFolder != "")
            {
                label_mp4FileName.Text = Class_File_Load_Write.SaveFolder;
            }
            if(Class_File_Load_Write.SaveCheckStatus == false)
            {
                // Without a fixed folder the output row is hidden, although
                // button_w2XFileSelection_Click still writes the first file's folder into the
                // hidden label.
                label_mp4.Visible=false;
                label_mp4FileName.Visible=false;
            }
        }

        //メインフォーム
        //表示後の処理
        private void Form_Main_Shown(object sender, EventArgs e)
        {
            //バージョン名称をLOGに書き込み
            Assembly app = System.Reflection.Assembly.GetExecutingAssembly();
            // The version comes from the assembly metadata and replaces the label text set by the
            // designer.
            Version v = app.GetName().Version;
            string strLogLine = string.Format("バージョン　{0}", v.ToString());

            label_ver.Text = strLogLine;

            LogWrite(strLogLine);
            strLogLine = "[MAIN画面]　MP4変換プログラム起動";
            LogWrite(strLogLine);
            // Records the loaded settings at start-up, including the drive list that is checked
            // before each conversion.
            strLogLine = string.Format("[起動時パラメータ]　保存先フォルダ指定チェックボックス：{0}  指定フォルダ名：{1}  上書き確認チェックボックス：{2}  出力可能ドライブ：{3}", Class_File_Load_Write.SaveCheckStatus, Class_File_Load_Write.SaveFolder, Class_File_Load_Write.OverWriteCheckStatus, Class_File_Load_Write.Saveroot);
            LogWrite(strLogLine);

            // This check only warns. Conversion is blocked again by the same test in
            // button_convert_Click.
            if(Class_File_Load_Write.SaveCheckStatus == true && Directory.Exists(Class_File_Load_Write.SaveFolder) != true)
            {
                if(Class_File_Load_Write.SaveFolder == "")
                {
                    MessageBox.Show("保存先フォルダが選択されていません。\r\n\r\n設定画面の保存先ボタンからMP4/AVIファイルの保存先を指定してください。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    strLogLine = "[NG]　保存先フォルダが選択されていません。";
                    LogWrite(strLogLine);
                }
                else
                {
                    MessageBox.Show("指定されている保存先フォルダ名は存在しません。\r\n\r\n設定画面の保存先ボタンからMP4/AVIファイルの保存先を指定してください。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    strLogLine = string.Format("[NG]　指定されている保存先フォルダ名({0})は存在しません。", Class_File_Load_Write.SaveFolder);
                    LogWrite(strLogLine);
                }
            }
            //AVI変換プログラムチェック（ffmpeg)
            if (File.Exists(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SYSTEM", Class_File_Load_Write.mp4ConvExe)) != true)
            {
                // The converter is expected at the SYSTEM folder beside the program, under the
                // name mp4ConvExe. If the folder that should hold it is missing, the folder is
                // created empty before the error is shown.
                if (Directory.Exists(Path.GetDirectoryName(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SYSTEM", Class_File_Load_Write.mp4ConvExe))) != true)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SYSTEM", Class_File_Load_Write.mp4ConvExe)));
                }
                MessageBox.Show("変換に必要なプログラムがありません。\r\n\r\nプログラムを再インストールしてください。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                strLogLine = string.Format("[NG]  MP4/AVI変換プログラムがありません。[{0}]", Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SYSTEM", Class_File_Load_Write.mp4ConvExe));
                LogWrite(strLogLine);
            }
        }
        //メインフォーム
        //フォーム閉じる時
        private void Form_Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            string str;
            // m_EndFlag is 1 only when button_close_Click started this close. It is cleared so
            // that a later close by other means is logged as the title-bar button.
            if (m_EndFlag == 1)
            {
                str = "[MAIN画面]　閉じるボタン入力";
                LogWrite(str);
                m_EndFlag = 0;
            }
            else
            {
                str = "[MAIN画面]　右上閉じるボタン入力";
                LogWrite(str);
            }
            //メッセージボックス表示
            DialogResult result = MessageBox.Show("W2X 変換ツールを終了します。\r\n\r\n宜しいですか？", "W2X 変換ツール", MessageBoxButtons.YesNo);

            // Answering No cancels the close. Answering Yes saves the settings through ini_Write
            // and dat_Write and lets the form close.
            if (result == DialogResult.No)
            {
                e.Cancel = true;
                str = "[終了確認メッセージ画面]　いいえボタン入力";
                LogWrite(str);
            }
            else
            {
                Class_File_Load_Write.ini_Write();
                Class_File_Load_Write.dat_Write();
                str = "[終了確認メッセージ画面]　はいボタン入力　プログラム正常終了";
                LogWrite(str);
            }
        }

        //メインフォーム
        //W2Xファイルの選択ボタン入力
        private void button_w2XFileSelection_Click(object sender, EventArgs e)
        {
            string strLogLine = "[MAIN画面]　画像選択ボタン入力";
            LogWrite(strLogLine);

            //ファイル選択ダイアログを開く
            if (openFileDialog_w2x.ShowDialog() == DialogResult.OK)
            {
                strLogLine = "[ファイル選択画面]　開くボタン入力";
                LogWrite(strLogLine);

                // 前の選択をクリア
                SelectFileNames.Clear();
                // Each confirmed selection replaces the previous list entirely, while a cancelled
                // dialog keeps it.
                listBox_w2xFileName.Items.Clear();

                // リストボックスに追加
                for (int i = 0; i < openFileDialog_w2x.FileNames.Length; ++i)
                {
                    // W2Xファイル以外を除外
                    if (Path.GetExtension(openFileDialog_w2x.FileNames[i]) != ".w2x" &&
                        Path.GetExtension(openFileDialog_w2x.FileNames[i]) != ".W2X")
                    {
                        // The test compares the whole extension, case-sensitive. Both .w2x and
                        // .W2X pass, but a file named a.W2x is rejected with this warning and left
                        // out.
                        MessageBox.Show(String.Format("W2Xファイルではないファイル({0})が選択されています。\r\n\r\n({0})ファイルは選択対象から除外します。",
                                    Path.GetFileName(openFileDialog_w2x.FileNames[i])),
                                        "警告",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation);
                        strLogLine = String.Format("[NG]　W2Xファイルではないファイル({0})が選択されています。",
                                    Path.GetFileName(openFileDialog_w2x.FileNames[i]));
                        LogWrite(strLogLine);
                    }
                    else
                    {
                        // 正しい拡張子のファイルがあれば
                        SelectFileNames.Add(openFileDialog_w2x.FileNames[i]);
                        // The list box and SelectFileNames are kept in step, index for index.
                        listBox_w2xFileName.Items.Add(openFileDialog_w2x.FileNames[i]);
                    }
                }
                // 数を表示
                SelectFileNum = SelectFileNames.Count;
                // button_convert_Click reads an empty label_ConvFileNum as nothing selected, so
                // the label is cleared when every chosen file was rejected.
                if (SelectFileNames.Count != 0)
                {
                    label_ConvFileNum.Text = Convert.ToString(SelectFileNames.Count);
                    if(Class_File_Load_Write.SaveCheckStatus == false)
                    {
                        // Without a fixed output folder, outputs go next to the first selected
                        // file, including outputs of files that come from other folders.
                        label_mp4FileName.Text = Path.GetDirectoryName(SelectFileNames[0].ToString());
                    }
                }
                else
                {
                    label_ConvFileNum.Text = "";
                }
                // Puts back the caption that Wait_Picture may have switched to the completed-files
                // wording.
                label_w2xFile.Text = "W2Xファイルの総数："; 

            }
            else
            {
                strLogLine = "[ファイル選択画面]　キャンセルボタン入力";
                LogWrite(strLogLine);
            }
        }

        //メインフォーム
        //設定ボタン入力
        private void button_setting_Click(object sender, EventArgs e)
        {
            string strLogLine = "[MAIN画面]　設定ボタン入力";
            LogWrite(strLogLine);

            //設定フォームのインスタンス
            Form_Setting settingForm = new Form_Setting();
            //メインフォームのthisを渡すことで
            //modalDialogのように設定フォームを閉じるまでメイン画面を操作不可にできる
            settingForm.ShowDialog(this);
        }

        //メインフォーム
        //変換ボタン入力
        private void button_convert_Click(object sender, EventArgs e)
        {
            string strLogLine = "[MAIN画面]　変換ボタン入力";
            LogWrite(strLogLine);

            //W2Xファイルのファイルが選択されていなかったら
            if (label_ConvFileNum.Text == "")
            {
                //メッセージ表示
                MessageBox.Show("W2Xファイルが選択されていません。\r\n\r\n画像選択ボタンから変換するファイルを選択して下さい。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                strLogLine = "[NG]　W2Xファイルが選択されていません。";
                LogWrite(strLogLine);
            }
            else if (File.Exists(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SYSTEM", Class_File_Load_Write.mp4ConvExe)) != true)
            {
                // Repeats the start-up check so that no thread starts without the converter
                // present.
                if (Directory.Exists(Path.GetDirectoryName(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SYSTEM", Class_File_Load_Write.mp4ConvExe))) != true)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SYSTEM", Class_File_Load_Write.mp4ConvExe)));
                }
                MessageBox.Show("変換に必要なプログラムがありません。\r\n\r\nプログラムを再インストールしてください。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                strLogLine = string.Format("[NG]  MP4/AVI変換プログラムがありません。[{0}]", Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SYSTEM", Class_File_Load_Write.mp4ConvExe));
                LogWrite(strLogLine);
            }
            else
            {
                // Set by Conv_Picture. True means a source file's size could not be read, and the
                // batch is abandoned before the thread starts.
                bool bConvPicture;
                //メッセージボックス表示
                DialogResult result = MessageBox.Show("W2XファイルをMP4/AVIファイルに変換します。\r\n\r\n宜しいですか？", "W2X 変換ツール", MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    strLogLine = "[変換確認メッセージ画面]　はいボタン入力　変換開始";
                    LogWrite(strLogLine);

                    //保存フォルダチェック
                    if (Class_File_Load_Write.SaveCheckStatus == true && Directory.Exists(Class_File_Load_Write.SaveFolder) != true)
                    {
                        if (Class_File_Load_Write.SaveFolder == "")
                        {
                            MessageBox.Show("保存先フォルダが選択されていないため変換を終了しました。\r\n\r\n設定画面の保存先ボタンからMP4/AVIファイルの保存先を指定してください。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            strLogLine = "[NG]　保存先フォルダが選択されていないため変換を終了しました。";
                            LogWrite(strLogLine);
                        }
                        else
                        {
                            MessageBox.Show("指定されている保存先フォルダ名は存在しないため変換を終了しました。\r\n\r\n設定画面の保存先ボタンからMP4/AVIファイルの保存先を指定してください。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            strLogLine = string.Format("[NG]　指定されている保存先フォルダ名({0})は存在しないため変換を終了しました。", Class_File_Load_Write.SaveFolder);
                            LogWrite(strLogLine);
                        }
                    }
                    else
                    {
                        string strdrv;
                        // Becomes 1 when the output drive letter is found in Saveroot.
                        int saveok = 0;
                        //出力先ドライブの出力許可チェック
                        if (Class_File_Load_Write.SaveCheckStatus == false)
                        {
                            // The drive letter is the first character of the path, taken from the
                            // first selected file when no folder is fixed. For d:\rec\a.w2x this
                            // is d, while a UNC path gives a backslash, which no drive letter
                            // matches.
                            strdrv = SelectFileNames[0].ToString().Substring(0, 1);
                        }
                        else
                        {
                            strdrv = Class_File_Load_Write.SaveFolder.Substring(0, 1);
                        }
                        // Saveroot is a comma-separated list of drive letters. Each entry and the
                        // drive are upper-cased before the comparison.
                        string[] strSaveroots = Class_File_Load_Write.Saveroot.Split(',');
                        for (int i = 0; i < strSaveroots.Length; i++)
                        {
                            // Example: with Saveroot C,D and output on d:, the letter d becomes D
                            // and equals the second entry. Entries are not trimmed, so an entry
                            // written with a leading space would not match.
                            if (strdrv.ToUpper() == strSaveroots[i].ToUpper())
                            {
                                saveok = 1;
                                break;
                            }
                        }
                        if (saveok == 0)
                        {
                            MessageBox.Show
                        (
                            string.Format("保存先ドライブには出力許可がされていません。\r\n\r\n{0}ドライブを保存先ドライブにして下さい。", Class_File_Load_Write.Saveroot),
                            "エラー",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error
                        );
                            strLogLine = string.Format("[NG]　[ 保存先ドライブ:{0}  出力可能ドライブ:{1} ]  保存先ドライブには出力許可がされていません。", strdrv, Class_File_Load_Write.Saveroot);
                            LogWrite(strLogLine);
                        }
                        else
                        {
                            saveok = 0;
                            // Becomes 1 as soon as any selected file already has an output in
                            // m_SavePath.
                            int fileexist = 0;
                            if (Class_File_Load_Write.SaveCheckStatus == false)
                            {
                                m_SavePath = Path.GetDirectoryName(SelectFileNames[0].ToString());
                            }
                            else
                            {
                                m_SavePath = Class_File_Load_Write.SaveFolder;
                            }
                            //上書き確認がチェックされている場合
                            if (Class_File_Load_Write.OverWriteCheckStatus == true)
                            {
                                // The loop stops at the first output that already exists. Each
                                // file's output extension follows is_JPEGW2X: .avi for JPGu files
                                // and .mp4 for others, which matches what the thread will write.
                                for (int i = 0; i < SelectFileNum; i++)
                                {
                                    bool bRet = false;
                                    if (is_JPEGW2X(SelectFileNames[i].ToString()) == ENCODE_RESULT.SUCCESS)
                                    {
                                        //AVIファイル
                                        bRet = File.Exists(Path.Combine(m_SavePath, Path.GetFileName(Path.ChangeExtension(SelectFileNames[i].ToString(), ".avi"))));
                                    }
                                    else
                                    {
                                        //MP4ファイル
                                        bRet = File.Exists(Path.Combine(m_SavePath, Path.GetFileName(Path.ChangeExtension(SelectFileNames[i].ToString(), ".mp4"))));
                                    }
                                    if (bRet)
                                    {
                                        fileexist = 1;
                                        break;
                                    }
                                }
                                if (fileexist == 1)
                                {
                                    // Several files get a Yes/No/Cancel dialog. Yes sets
                                    // m_OverWriteFlag. No still converts but skips existing
                                    // outputs. Cancel returns without converting.
                                    if (SelectFileNum != 1)
                                    {
                                        Form_MultiOverWrite multiOverWriteForm = new Form_MultiOverWrite();
                                        multiOverWriteForm.label_OverWrite.Text = "    同名のMP4/AVI ファイルが存在します。\r\n    変換を実行して上書きしますか？\r\n\r\n    [はい] ： 同名のMP4/AVIファイルに上書きします。\r\n    [いいえ] ： 上書きしません。(変換しません。)\r\n    [キャンセル] ： 変換を止めてMAIN画面に戻ります。";
                                        result = multiOverWriteForm.ShowDialog();
                                        if (result == DialogResult.Yes)
                                        {
                                            m_OverWriteFlag = 1;
                                        }
                                        else if (result == DialogResult.Cancel)
                                        {
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        // A single file gets a dialog that names its output. Only
                                        // Yes and Cancel are offered, and any other result
                                        // converts with m_OverWriteFlag left at 0.
                                        Form_SingleOverWrite singleOverWriteForm = new Form_SingleOverWrite();
                                        // Path.ChangeExtension accepts the extension without its
                                        // dot, so a.w2x becomes a.mp4.
                                        string sFileName = Path.ChangeExtension(Path.GetFileName(SelectFileNames[0].ToString()), "mp4");
                                        string sExt = "同名のMP4ファイル";
                                        if (is_JPEGW2X(SelectFileNames[0].ToString()) == ENCODE_RESULT.SUCCESS)
                                        {
                                            //AVIファイル
                                            sFileName = Path.ChangeExtension(Path.GetFileName(SelectFileNames[0].ToString()), "avi");
                                            sExt = "同名のAVIファイル";
                                        }
                                        singleOverWriteForm.label_SingleOverWrite.Text = string.Format("    {0}({1})が存在します。\r\n    変換を実行して上書きしますか？\r\n\r\n    [はい] ： {1}ファイルに上書きします。\r\n    [キャンセル] ： 変換を止めてメイン画面に戻ります。", sExt, sFileName);
                                        result = singleOverWriteForm.ShowDialog();
                                        if (result == DialogResult.Yes)
                                        {
                                            m_OverWriteFlag = 1;
                                        }
                                        else if (result == DialogResult.Cancel)
                                        {
                                            return;
                                        }
                                    }
                                }
                            }
                            // Conv_Picture must run on the UI thread before the worker starts. It
                            // disables the controls and sets the progress bar maximum that the
                            // thread later adds to.
                            bConvPicture = Conv_Picture();
                            if (bConvPicture == true)
                            {
                                // A source whose size could not be read ends here: the UI is
                                // restored and no thread is started.
                                Wait_Picture();
                            }
                            else
                            {
                                // A new Thread is a foreground thread. The form's buttons stay
                                // disabled until the thread calls Wait_Picture through Invoke.
                                thread = new Thread(this.ConvThread);
                                thread.Start();
                            }
                        }
                    }
                }
                else
                {
                    strLogLine = "[変換確認メッセージ画面]　いいえボタン入力　変換終了";
                    LogWrite(strLogLine);
                }
            }
        }

        //メインフォーム
        //変換中止ボタン
        private void button_ConvStop_Click(object sender, EventArgs e)
        {
            string strLogLine = "[MAIN画面]　変換中止ボタン入力";
            LogWrite(strLogLine);
            // Conv_Stop asks for confirmation and, on Yes, kills the converter and sets the stop
            // flag. The worker does the cleanup.
            Conv_Stop();
        }

        //メインフォーム
        //閉じるボタン
        private void button_close_Click(object sender, EventArgs e)
        {
            // Marks the close as coming from this button so that FormClosing logs it differently.
            // The confirmation there still applies.
            m_EndFlag = 1;
            Close();
        }

        //メインフォーム
        //ヘルプボタン
        private void Form_Main_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            string strLogLine = "[MAIN画面]　ヘルプボタン入力";
            LogWrite(strLogLine);

            // Cancelling keeps the form out of its context-help mode, and a separate help window
            // is opened instead.
            e.Cancel = true; //イベントをキャンセルして標準の動作を防ぐ
                             //ヘルプ画面表示
            if (HelpViewFlag == 0)
            {
                // With HelpViewFlag at 1, no second help window opens from this button while the
                // flag stays set.
                HelpViewFlag = 1;
                Form_Help helpForm = new Form_Help();
                helpForm.Show();
            }
        }

        //メインフォーム
        //変換スレッド
        //変換呼び出し
        private void ConvThread()
        {

            // These are declared outside the loop so that the outer catch and the final cleanup
            // can delete the temp files and the MP4 of the file being processed.
            String strDstFileName  = "";
            String strTempFileName = "";
            String strMp4FileName = "";
            String strLogLine = "";
            // i lives outside the for loop so that the catch block can tell the first file, which
            // restores the total, from later ones, which restore the saved n/total text. It also
            // names the failing file.
            int i = 0;

            // The counter and the saved label text start empty for each batch.
            m_ConvFileNumBuffer = "";
            m_mp4ConvFileNum = 0;

            try
            {
                for (i = 0; i < SelectFileNum; ++i)
                {
                    // Each file starts with the stop flag cleared and no output name of its own.
                    m_ConvStopFlag = 0;
                    strMp4FileName = "";
                    // Every file goes through encode_JPEGW2X first, which checks the JPGu header
                    // itself. For other files it returns NOTJPEGW2X without creating outputs,
                    // unless the output drive is not ready, and those files then take the MP4 path
                    // below.
                    ENCODE_RESULT errcd = encode_JPEGW2X((string)SelectFileNames[i], m_SavePath, false);
                    //JPEG付きコンテナだったら
                    if (errcd != ENCODE_RESULT.NOTJPEGW2X)
                    {
                        // Only the failures that set m_errMsg show it. DONTOVERWRITE and USERSTOP
                        // fall to default without a message.
                        switch (errcd)
                        {
                            case ENCODE_RESULT.SUCCESS:
                                this.Invoke(new MethodInvoker(() =>
                                {
                                    FileInfo fi = new FileInfo((string)SelectFileNames[i]);
                                    // Adds the source size in whole KB to the bar, in the same
                                    // units Conv_Picture summed into Maximum. For example, a
                                    // 2,560,000-byte file adds 2,500.
                                    progressBar_w2xFileSize.Value += Convert.ToInt32(fi.Length / 1024L);
                                }));
                                // GoodConvMp4File names the last output that converted fully.
                                GoodConvMp4File = m_FilePath_avi;
                                break;
                            case ENCODE_RESULT.DRIVENOTREADY:
                                this.Invoke(new MethodInvoker(delegate ()
                                {
                                    System.Windows.Forms.MessageBox.Show(m_errMsg, "エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                }));
                                break;
                            case ENCODE_RESULT.NOFREESPACE:
                                this.Invoke(new MethodInvoker(delegate ()
                                {
                                    System.Windows.Forms.MessageBox.Show(m_errMsg, "エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                }));
                                break;
                            case ENCODE_RESULT.W2XFILEERROR:
                                this.Invoke(new MethodInvoker(delegate ()
                                {
                                    System.Windows.Forms.MessageBox.Show(m_errMsg, "エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                }));
                                break;
                            case ENCODE_RESULT.FILESYSTEM_ERR:
                                this.Invoke(new MethodInvoker(delegate ()
                                {
                                    System.Windows.Forms.MessageBox.Show(m_errMsg, "エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                }));
                                break;
                            case ENCODE_RESULT.DONTCREATEFILE:
                                this.Invoke(new MethodInvoker(delegate ()
                                {
                                    System.Windows.Forms.MessageBox.Show(m_errMsg, "エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                }));
                                break;
                            case ENCODE_RESULT.FFMPEG_ERR:
                                this.Invoke(new MethodInvoker(delegate ()
                                {
                                    System.Windows.Forms.MessageBox.Show(m_errMsg, "エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                }));
                                break;
                            default:
                                break;
                        }
                        // Any other failure ends the batch. The counter goes back to the total on
                        // the first file, or to the previous n/total text on later ones. Then the
                        // UI is unlocked and the overwrite choice is dropped.
                        if(errcd != ENCODE_RESULT.SUCCESS && errcd != ENCODE_RESULT.DONTOVERWRITE)
                        {
                            if (i == 0)
                            {
                                this.Invoke(new MethodInvoker(delegate ()
                                {
                                    label_ConvFileNum.Text = SelectFileNum.ToString();
                                }));
                            }
                            else
                            {
                                this.Invoke(new MethodInvoker(delegate ()
                                {
                                    label_ConvFileNum.Text = m_ConvFileNumBuffer;
                                }));
                            }
                            this.Invoke(new MethodInvoker(delegate ()
                            {
                                Wait_Picture();
                            }));
                            m_OverWriteFlag = 0;
                            return;
                        }
                        // The AVI is done or skipped. The MP4 code below runs only for files that
                        // are not JPGu.
                        continue;
                    }

                    // The MP4 output keeps the source name and goes into m_SavePath. For example,
                    // e:\in\cam1.w2x with m_SavePath d:\out gives d:\out\cam1.mp4.
                    strMp4FileName = Path.Combine(m_SavePath, Path.GetFileName(Path.ChangeExtension(SelectFileNames[i].ToString(), ".mp4")));

                    string strdrv;
                    if (Class_File_Load_Write.SaveCheckStatus == false)
                    {
                        // The drive letter follows the same rule as in button_convert_Click, but
                        // per file: with no fixed folder, each file's own drive is used.
                        strdrv = SelectFileNames[i].ToString().Substring(0, 1);
                    }
                    else
                    {
                        strdrv = Class_File_Load_Write.SaveFolder.Substring(0, 1);
                    }
                    DriveInfo drvino = new DriveInfo(strdrv);
                    FileInfo fileinfo = new FileInfo(SelectFileNames[i].ToString());
                    // The drive needs free space of three times the source size. A 1,048,576-byte
                    // source needs 3,145,728 bytes free, which the message reports as 3,072 KB. A
                    // drive that is not ready skips this test.
                    if (drvino.IsReady == true && fileinfo.Length * 3 > drvino.AvailableFreeSpace)
                    {
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            long FreeSpace = ((fileinfo.Length * 3) / 1024);
                            MessageBox.Show(string.Format("変換ファイル({0})を保存するドライブに十分な空き領域がありません。\r\n\r\n保存先ドライブを変更するか十分な空き領域({1:N0}KB以上)を確保してから変換を行って下さい。", Path.GetFileName(SelectFileNames[i].ToString()), FreeSpace), "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                        // On files after the first, these names still point at the temp.h264 and
                        // temp.wav left by the previous MP4 file, which are removed here.
                        if (File.Exists(strDstFileName))
                        {
                            File.Delete(strDstFileName);
                        }
                        if (File.Exists(strTempFileName))
                        {
                            File.Delete(strTempFileName);
                        }
                        // Only the first file resets the counter here. Later files keep the
                        // n/total text already shown.
                        if (i == 0)
                        {
                            this.Invoke(new MethodInvoker(delegate ()
                            {
                                label_ConvFileNum.Text = SelectFileNum.ToString();
                            }));
                        }
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            Wait_Picture();
                        }));
                        m_ConvStopFlag = 0;
                        m_OverWriteFlag = 0;
                        strLogLine = string.Format("[NG]　{0} → {1}  保存するドライブに十分な空き領域がありません。", Path.GetFileName(SelectFileNames[i].ToString()), strMp4FileName);
                        LogWrite(strLogLine);
                        return;
                    }

                    try
                    {
                        //出力先ファイルの存在チェック
                        if (File.Exists(strMp4FileName))
                        {
                            // With confirmation on and no overwrite agreed, an existing MP4 is
                            // kept and the file is skipped. Otherwise the old MP4 is deleted
                            // before conversion starts.
                            if (Class_File_Load_Write.OverWriteCheckStatus == true && m_OverWriteFlag == 0)
                            {
                                strLogLine = String.Format("[INFO]　{0}　上書きなし", strMp4FileName);
                                LogWrite(strLogLine);
                                continue;
                            }
                            File.Delete(strMp4FileName);
                            strLogLine = String.Format("[INFO]　{0}　上書きあり", strMp4FileName);
                            LogWrite(strLogLine);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A delete that throws, such as on a read-only MP4, ends the batch with
                        // the same cleanup as the free-space case.
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            MessageBox.Show("ファイルにアクセスできませんでした。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                        if (File.Exists(strDstFileName))
                        {
                            File.Delete(strDstFileName);
                        }
                        if (File.Exists(strTempFileName))
                        {
                            File.Delete(strTempFileName);
                        }
                        if (i == 0)
                        {
                            this.Invoke(new MethodInvoker(delegate ()
                            {
                                label_ConvFileNum.Text = SelectFileNum.ToString();
                            }));
                        }
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            Wait_Picture();
                        }));
                        m_ConvStopFlag = 0;
                        m_OverWriteFlag = 0;
                        strLogLine = String.Format("[NG]　{0} → {1}  読み取り専用MP4ファイルへアクセスしました。 [ {2} ]", Path.GetFileName(strMp4FileName), strMp4FileName, ex.Message);
                        LogWrite(strLogLine);
                        return;
                    }
                

                    // Saves the current counter text before it advances, so that a failure on this
                    // file can show the last completed state again.
                    m_ConvFileNumBuffer = label_ConvFileNum.Text;
                    // Example: the third file started in a batch of five shows 3/5. Wait_Picture
                    // later sees the slash and switches the caption to the completed-files
                    // wording.
                    m_mp4ConvFileNum++;
                    this.Invoke(new MethodInvoker(delegate ()
                    {
                        label_ConvFileNum.Text = string.Format("{0}/{1}", m_mp4ConvFileNum, SelectFileNum);
                    }));

                    // swAll times the splitting stage and swConv below times the converter. Both
                    // times go into the success log line.
                    Stopwatch swAll = new Stopwatch();
                    swAll.Start();

                    FileStream fsSrc = null;
                    FileStream fsVideoThrough = null;
                    FileStream fsAudioThrough = null;
                    // Holds the bytes of the unit being collected, video or audio, until the next
                    // marker decides where they go.
                    MemoryStream msVideoBuffer = new MemoryStream();
                    // At most one of these is true, and it names where the unit in msVideoBuffer
                    // goes. Bytes before the first marker belong to neither phase and are dropped.
                    bool bKeepAudioPhase = false;
                    bool bKeepVideoPhase = false;

                    // The intermediate files have fixed names in the output folder, so each MP4
                    // file overwrites the previous file's temp.h264 and temp.wav.
                    strDstFileName  = Path.Combine(Path.GetDirectoryName(strMp4FileName), "temp.h264");
                    strTempFileName = Path.Combine(Path.GetDirectoryName(strMp4FileName), "temp.wav");
                

                    //中間ファイル読み取りアクセスできるか
                    try
                    {
                        // The source is opened read-only. If it cannot be opened, the batch ends
                        // before any intermediate file is created.
                        fsSrc = new FileStream(SelectFileNames[i].ToString(), FileMode.Open, FileAccess.Read);
                    }
                    catch (Exception ex)
                    {
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            MessageBox.Show("ファイルにアクセスできませんでした。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                        if (i == 0)
                        {
                            this.Invoke(new MethodInvoker(delegate ()
                            {
                                label_ConvFileNum.Text = SelectFileNum.ToString();
                            }));
                        }
                        else
                        {
                            this.Invoke(new MethodInvoker(delegate ()
                            {
                                label_ConvFileNum.Text = m_ConvFileNumBuffer;
                            }));
                        }
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            Wait_Picture();
                        }));
                        m_ConvStopFlag = 0;
                        m_OverWriteFlag = 0;
                        strLogLine = String.Format("[NG]　{0} → {1}  読み取り専用W2Xファイルにアクセスしました。　[ {2} ]", Path.GetFileName(SelectFileNames[i].ToString()), strMp4FileName, ex.Message);
                        LogWrite(strLogLine);
                        return;
                    }
                    //出力ファイル書き込みアクセスできるか
                    try
                    {
                        // FileMode.Create truncates an existing temp file of the same name. If
                        // either open fails, the streams already opened are closed and the batch
                        // ends.
                        fsVideoThrough = new FileStream(strDstFileName, FileMode.Create);
                        fsAudioThrough = new FileStream(strTempFileName, FileMode.Create);
                    }
                    catch (Exception ex)
                    {
                        if(fsVideoThrough != null)
                        {
                            fsVideoThrough.Close();
                        }
                        if (fsSrc != null)
                        {
                            fsSrc.Close();
                        }
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            MessageBox.Show("中間ファイルにアクセスできませんでした。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                        if (i == 0)
                        {
                            this.Invoke(new MethodInvoker(delegate ()
                            {
                                label_ConvFileNum.Text = SelectFileNum.ToString();
                            }));
                        }
                        else
                        {
                            this.Invoke(new MethodInvoker(delegate ()
                            {
                                label_ConvFileNum.Text = m_ConvFileNumBuffer;
                            }));
                        }
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            Wait_Picture();
                        }));
                        m_ConvStopFlag = 0;
                        m_OverWriteFlag = 0;
                        strLogLine = String.Format("[NG]　{0} → {1}  読み取り専用W2Xファイルにアクセスしました。　[ {2} ]", Path.GetFileName(SelectFileNames[i].ToString()), strMp4FileName, ex.Message);
                        LogWrite(strLogLine);
                        return;
                    }

                    // Primes the window with the first three bytes. The loop then reads one byte
                    // per step into b3.
                    int b0 = fsSrc.ReadByte();
                    int b1 = fsSrc.ReadByte();
                    int b2 = fsSrc.ReadByte();

                    // Counts audio units. The WAV header is written only before the first one.
                    int dwAudioIndex = 0;
                    bool bEndOfFile = false;
                    for (;;)
                    {
                        int b3 = fsSrc.ReadByte();
                        // ReadByte returns -1 at the end of the file. bEndOfFile tells this normal
                        // end apart from a stop request, which leaves the loop with the flag still
                        // false.
                        if (b3 < 0)
                        {
                            bEndOfFile = true;
                            break;
                        }
                        // 00 00 00 01 starts a new video unit and 00 00 00 02 starts audio. Each
                        // unit is buffered and, at the next marker, written to the output chosen
                        // by the phase at its start. The window b0..b2 plus b3 holds the last four
                        // bytes. Only b0 leaves the window each step, so bytes reach the buffer
                        // three steps after they are read.
                        if (b0 == 0 && b1 == 0 && b2 == 0 && b3 == 0x01)
                        {
                            //フレーム終了（ビデオファイル出力
                            if(msVideoBuffer.Length > 0)
                            {
                                // Flushes the finished unit to the stream chosen when it began,
                                // then starts a video unit. The marker bytes stay in the window
                                // and enter the new unit as its first four bytes, so each video
                                // unit keeps its 00 00 00 01 prefix.
                                if(bKeepVideoPhase == true)
                                {
                                    fsVideoThrough.Write(msVideoBuffer.GetBuffer(), 0, (int)msVideoBuffer.Length);
                                }
                                if(bKeepAudioPhase == true)
                                {
                                    fsAudioThrough.Write(msVideoBuffer.GetBuffer(), 0, (int)msVideoBuffer.Length);
                                }
                            }
                            bKeepVideoPhase = true;
                            bKeepAudioPhase = false;
                            // SetLength(0) empties the buffer but keeps its capacity. GetBuffer is
                            // read only up to Length, so old bytes past that point never leak out.
                            msVideoBuffer.SetLength(0);
                        }
                        else if (b0 == 0 && b1 == 0 && b2 == 0 && b3 == 0x02)
                        {
                            //オーディオ＋フレーム終了
                            b0 = fsSrc.ReadByte();
                            // Four new bytes replace the whole window, so the 00 00 00 02 marker
                            // itself is dropped and the audio unit starts with the byte after it.
                            // For 00 00 00 02 7F 7E 7D 7C, 7F goes into the buffer on this step
                            // and 7E 7D 7C stay in the window.
                            b1 = fsSrc.ReadByte();
                            b2 = fsSrc.ReadByte();
                            b3 = fsSrc.ReadByte();

                            //フレーム終了（ビデオファイル出力
                            if (msVideoBuffer.Length > 0)
                            {
                                if(bKeepVideoPhase == true)
                                {
                                    fsVideoThrough.Write(msVideoBuffer.GetBuffer(), 0, (int)msVideoBuffer.Length);
                                }
                                if(bKeepAudioPhase == true)
                                {
                                    fsAudioThrough.Write(msVideoBuffer.GetBuffer(), 0, (int)msVideoBuffer.Length);
                                }
                            }
                            bKeepVideoPhase = false;
                            bKeepAudioPhase = true;
                            msVideoBuffer.SetLength(0);

                            // The header is written once, before the first audio data, with
                            // placeholder sizes that are patched when the file is closed. It
                            // describes mono 8-bit audio at 8000 samples per second and is 44
                            // bytes long: 12 for RIFF, 24 for fmt and 8 for the data header.
                            if (dwAudioIndex == 0)
                            {
                                //WAVEヘッダ書き込み
                                stream_write(fsAudioThrough, "RIFF");		//id
                                long len = 0x00ffffff;
                                stream_write(fsAudioThrough, len);			//ファイルLEN - 8
                                stream_write(fsAudioThrough, "WAVE");		//type

                                stream_write(fsAudioThrough, "fmt ");		//fmt header
                                len = 16;
                                stream_write(fsAudioThrough, len);			//fmt length
                                short w = 0x07;
                                stream_write(fsAudioThrough, w);			//G.711 μ-law
                                w = 0x0001;
                                stream_write(fsAudioThrough, w);			//ch
                                len = 8000;
                                stream_write(fsAudioThrough, len);			//samples per sec
                                len = 8000;
                                stream_write(fsAudioThrough, len);			//bytes per sec
                                w = 0x01;
                                stream_write(fsAudioThrough, w);			//block align
                                w = 0x08;
                                stream_write(fsAudioThrough, w);			//8bit

                                stream_write(fsAudioThrough, "data");		//data header
                                len = 0x000fffff;
                                stream_write(fsAudioThrough, len);			//data length
                            }

                            dwAudioIndex++;
                        }
                        // Writes the byte leaving the window. On a video marker step that is the
                        // marker's first byte, and on an audio marker step it is the first byte
                        // after the marker.
                        msVideoBuffer.WriteByte((byte)(b0 & 0xff));
                        b0 = b1;
                        b1 = b2;
                        b2 = b3;

                        // Stop is polled once per byte, so a stop request ends this loop after the
                        // current byte.
                        if (m_ConvStopFlag == 1) break;
                    }

                    // Leaving the loop before the end of the file means a stop. The temp files are
                    // closed, patched and deleted, and the thread ends without running the
                    // converter.
                    if (bEndOfFile == false)
                    {
                        //変換中止
                        //ビデオ・オーディオファイルクローズ
                        if (fsVideoThrough != null) fsVideoThrough.Close();
                        if (fsSrc != null) fsSrc.Close();

                        if (fsAudioThrough != null)
                        {
                            //WAVEヘッダ修正
                            long dwSize = fsAudioThrough.Length;
                            // Patches offset 4 with the file's full length and offset 40 with that
                            // length minus the 44-byte header. For example, a 10,044-byte file
                            // gets 10,044 at offset 4 and 10,000 at offset 40.
                            fsAudioThrough.Seek(4, SeekOrigin.Begin);
                            stream_write(fsAudioThrough, dwSize);					//ファイルLEN - 8

                            long dwDataSize = dwSize - 44;
                            fsAudioThrough.Seek(40, SeekOrigin.Begin);
                            stream_write(fsAudioThrough, dwDataSize);				//data length

                            fsAudioThrough.Close();
                        }

                        File.Delete(strDstFileName);
                        File.Delete(strTempFileName);
                        if (i == 0)
                        {
                            this.Invoke(new MethodInvoker(delegate ()
                            {
                                label_ConvFileNum.Text = SelectFileNum.ToString();
                            }));
                        }
                        else
                        {
                            this.Invoke(new MethodInvoker(delegate ()
                            {
                                label_ConvFileNum.Text = m_ConvFileNumBuffer;
                            }));
                        }
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            Wait_Picture();
                        }));
                        swAll.Stop();
                        m_ConvStopFlag = 0;
                        m_OverWriteFlag = 0;
                        strLogLine = "[OK]  変換中止　正常終了";
                        LogWrite(strLogLine);
                        return;
                    }

                    //残りのデータを出力
                    msVideoBuffer.WriteByte((byte)(0xff & b0));
                    msVideoBuffer.WriteByte((byte)(0xff & b1));
                    msVideoBuffer.WriteByte((byte)(0xff & b2));
                    if (bKeepVideoPhase == true)
                    {
                        fsVideoThrough.Write(msVideoBuffer.GetBuffer(), 0, (int)msVideoBuffer.Length);
                    }
                    if (bKeepAudioPhase == true)
                    {
                        fsAudioThrough.Write(msVideoBuffer.GetBuffer(), 0, (int)msVideoBuffer.Length);
                    }

                    //ビデオ・オーディオファイルクローズ
                    if (fsVideoThrough != null) fsVideoThrough.Close();
                    if (fsSrc != null) fsSrc.Close();

                    if (fsAudioThrough != null)
                    {
                        //WAVEヘッダ修正
                        long dwSize = fsAudioThrough.Length;
                        fsAudioThrough.Seek(4, SeekOrigin.Begin);
                        stream_write(fsAudioThrough, dwSize);					//ファイルLEN - 8

                        long dwDataSize = dwSize - 44;
                        fsAudioThrough.Seek(40, SeekOrigin.Begin);
                        stream_write(fsAudioThrough, dwDataSize);				//data length

                        fsAudioThrough.Close();
                    }
                    swAll.Stop();
                    TimeSpan ts0 = swAll.Elapsed;

                    Stopwatch swConv = new Stopwatch();
                    swConv.Start();

                    //ffmpeg処理開始
                    ps = new Process();
                    // The converter runs from the SYSTEM folder beside the program, the same path
                    // checked at start-up and before each conversion.
                    ps.StartInfo.FileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SYSTEM\\" + Class_File_Load_Write.mp4ConvExe;
                    String sCommand;
                    try
                    {
                        // Augument is a format string from the settings. Placeholder 0 gets the
                        // video path, 1 the WAV path and 2 the MP4 path. A malformed pattern makes
                        // String.Format throw here, which ends the batch.
                        sCommand = String.Format(Class_File_Load_Write.Augument, strDstFileName, strTempFileName, strMp4FileName);
                        ps.StartInfo.Arguments = sCommand;
                    }
                    catch (Exception ex)
                    {
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            MessageBox.Show("MP4/AVI変換プログラムに渡すコマンド作成時にエラーが発生したため変換を終了します。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                        File.Delete(strDstFileName);
                        File.Delete(strTempFileName);
                        if (i == 0)
                        {
                            this.Invoke(new MethodInvoker(delegate ()
                            {
                                label_ConvFileNum.Text = SelectFileNum.ToString();
                            }));
                        }
                        else
                        {
                            this.Invoke(new MethodInvoker(delegate ()
                            {
                                label_ConvFileNum.Text = m_ConvFileNumBuffer;
                            }));
                        }
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            Wait_Picture();
                        }));
                        swConv.Stop();
                        m_ConvStopFlag = 0;
                        m_ConvFlag = 0;
                        m_OverWriteFlag = 0;
                        strLogLine = String.Format("[NG]  {0} → {1}  MP4変換プログラムに渡すコマンド作成時にエラーが発生しました。　[ {3} ]", SelectFileNames[i], strMp4FileName, Class_File_Load_Write.mp4ConvExe, ex.Message);
                        LogWrite(strLogLine);
                        return;
                    }
                    // Standard error is redirected with no window shown, and each line the
                    // converter writes there reaches p_ErrorDataReceived.
                    ps.StartInfo.CreateNoWindow = true;
                    ps.StartInfo.UseShellExecute = false;
                    ps.StartInfo.RedirectStandardError = true;
                    ps.ErrorDataReceived += new DataReceivedEventHandler(p_ErrorDataReceived);

                    //変換フラグON
                    lock (this)
                    {
                        // Set under the same lock Conv_Stop takes, so a stop request either sees
                        // the flag at 0 or sees it at 1 with ps already assigned.
                        m_ConvFlag = 1;
                    }
                    // A separator line marks where this file's converter output begins in
                    // ConsoleData.
                    ConsoleData.Add("-----------------------------------------------------------------------------------");
                    try
                    {
                        // A start failure, such as the program being absent, deletes the temp
                        // files and ends the batch.
                        ps.Start();
                    }
                    catch (Exception ex)
                    {
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            MessageBox.Show(string.Format("変換に必要なプログラムがありません。\r\n\r\nプログラムを再インストールしてください。",
                                                Class_File_Load_Write.mp4ConvExe,
                                                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SYSTEM"), "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                        File.Delete(strDstFileName);
                        File.Delete(strTempFileName);
                        if (i == 0)
                        {
                            this.Invoke(new MethodInvoker(delegate ()
                            {
                                label_ConvFileNum.Text = SelectFileNum.ToString();
                            }));
                        }
                        else
                        {
                            this.Invoke(new MethodInvoker(delegate ()
                            {
                                label_ConvFileNum.Text = m_ConvFileNumBuffer;
                            }));
                        }
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            Wait_Picture();
                        }));
                        swConv.Stop();
                        if (Directory.Exists(Path.GetDirectoryName(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SYSTEM", Class_File_Load_Write.mp4ConvExe))) != true)
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SYSTEM", Class_File_Load_Write.mp4ConvExe)));
                        }
                        lock (this)
                        {
                            m_ConvStopFlag = 0;
                            //変換フラグOFF
                            m_ConvFlag = 0;
                        }
                        m_OverWriteFlag = 0;
                        strLogLine = String.Format("[NG]  {0} → {1}  MP4変換プログラムが指定されたフォルダにありません。　[ {3} ]", SelectFileNames[i], strMp4FileName, Class_File_Load_Write.mp4ConvExe, ex.Message);
                        LogWrite(strLogLine);
                        return;
                    }

                    // Asynchronous reading must start after Start. Without it, a redirected stderr
                    // pipe that filled up could stall the converter while this thread waits.
                    ps.BeginErrorReadLine();
                    //プロセス終了待ち
                    ps.WaitForExit();
                    // The exit status is kept before the process is released. Anything but 0
                    // means that ffmpeg made no usable MP4.
                    int exitCode = ps.ExitCode;
                    ps.Close();
                    //変換フラグOFF
                    m_ConvFlag = 0;
                    swConv.Stop();
                    TimeSpan ts1 = swConv.Elapsed;

                    //ffmpegの出力を保存（最初のファイルは上書き、以降は追記）
                    if (i == 0)
                    {
                        // The first file overwrites ConsoleData.log and later ones append to it.
                        // encode_JPEGW2X also rewrites this file on each call, including calls
                        // that return NOTJPEGW2X.
                        if (Directory.Exists(Path.GetDirectoryName(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\CONSOLEDATA", "ConsoleData.log"))) != true)
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\CONSOLEDATA", "ConsoleData.log")));
                        }
                        using (StreamWriter r = new StreamWriter(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\CONSOLEDATA", "ConsoleData.log")))
                        {
                            for (int j = 0; j < ConsoleData.Count; j++)
                            {
                                r.WriteLine((string)ConsoleData[j]);
                            }
                            ConsoleData.Clear();
                        }
                    }
                    else
                    {
                        using (StreamWriter r = new StreamWriter(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\CONSOLEDATA", "ConsoleData.log"), true))
                        {
                            for (int j = 0; j < ConsoleData.Count; j++)
                            {
                                r.WriteLine((string)ConsoleData[j]);
                            }
                            ConsoleData.Clear();
                        }
                    }

                    // Checked after the converter returns. A stop kills the process, so the
                    // partial MP4 and the temp files are deleted here.
                    if (m_ConvStopFlag == 1)
                    {
                        File.Delete(strMp4FileName);
                        File.Delete(strDstFileName);
                        File.Delete(strTempFileName);
                        if (i == 0)
                        {
                            this.Invoke(new MethodInvoker(delegate ()
                            {
                                label_ConvFileNum.Text = SelectFileNum.ToString();
                            }));
                        }
                        else
                        {
                            this.Invoke(new MethodInvoker(delegate ()
                            {
                                label_ConvFileNum.Text = m_ConvFileNumBuffer;
                            }));
                        }
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            Wait_Picture();
                        }));
                        m_ConvStopFlag = 0;
                        m_OverWriteFlag = 0;
                        strLogLine = "[OK]  変換中止　正常終了";
                        LogWrite(strLogLine);
                        return;
                    }
                    // A failed encoder ends the batch through the handler below, which removes
                    // its output.
                    if (exitCode != 0)
                    {
                        throw new Exception("MP4変換プログラムでMP4ファイルが生成されませんでした。");
                    }

                    // The total time is the splitting time plus the converter time, logged to
                    // three decimals.
                    TimeSpan ts = ts0 + ts1;
                    this.Invoke(new MethodInvoker(delegate ()
                    {
                        progressBar_w2xFileSize.Value += Convert.ToInt32(fileinfo.Length / 1024L);
                    }));
                    strLogLine = string.Format("[OK]  [ {0} → {1} ]　合計{2:f3}秒(分離{3:f3}秒  変換{4:f3}秒)  変換完了",
                                        SelectFileNames[i],
                                        strMp4FileName,
                                        ts.TotalSeconds,
                                        ts0.TotalSeconds,
                                        ts1.TotalSeconds);
                    LogWrite(strLogLine);
                    GoodConvMp4File = strMp4FileName;
                }

                // Temp files of the last MP4 file are removed only here, after the loop. Earlier
                // ones were overwritten when the next MP4 file began.
                if (File.Exists(strDstFileName)) File.Delete(strDstFileName);
                if (File.Exists(strTempFileName)) File.Delete(strTempFileName);

                this.Invoke(new MethodInvoker(delegate ()
                {
                    Wait_Picture();
                }));
                m_OverWriteFlag = 0;
                strLogLine = "[OK]  変換終了";
                LogWrite(strLogLine);
            }
            catch (Exception ex)
            {
                // Any exception not handled above, including a non-zero converter exit, lands
                // here. The temp files and the current MP4 are deleted and the UI is restored.
                this.Invoke(new MethodInvoker(delegate ()
                {
                    MessageBox.Show("MP4変換中に異常があったため、変換を中止します。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
                if (File.Exists(strDstFileName)) File.Delete(strDstFileName);
                if (File.Exists(strTempFileName)) File.Delete(strTempFileName);
                if (File.Exists(strMp4FileName))
                {
                    File.Delete(strMp4FileName);
                }
                if (i == 0)
                {
                    this.Invoke(new MethodInvoker(delegate ()
                    {
                        label_ConvFileNum.Text = SelectFileNum.ToString();
                    }));
                }
                else
                {
                    this.Invoke(new MethodInvoker(delegate ()
                    {
                        label_ConvFileNum.Text = m_ConvFileNumBuffer;
                    }));
                }
                this.Invoke(new MethodInvoker(delegate ()
                {
                    Wait_Picture();
                }));
                m_OverWriteFlag = 0;
                strLogLine = string.Format("[NG]  {0} → {1}  MP4変換中に異常がありました。　[ {2} ]", SelectFileNames[i], strMp4FileName, ex.Message);
                LogWrite(strLogLine);
            }
        }

        //メインフォーム
        //変換スレッド
        //指定したディレクトリのファイルを削除する
        void delete_directoryfiles(string jpg_path, string wild_files)
        {
            string strLogLine = "";
            try
            {
                // Deletes the files that match wild_files directly in jpg_path, not in subfolders.
                // If a delete fails, that failure is logged and the rest of the list is left in
                // place.
                string[] strFiles = Directory.GetFiles(jpg_path, wild_files);
                foreach (string file in strFiles)
                    File.Delete(file);
            }
            catch (System.Exception e)
            {
                strLogLine = string.Format("[INFO]  ディレクトリ {0} の削除に失敗しましたが、そのまま続行します。{1}", jpg_path, e.Message);
                LogWrite(strLogLine);
            }

        }

        //メインフォーム
        //変換スレッド
        //拡張子がw2xであり、jpegの静止画を連続再生するファイルフォーマットか
        private ENCODE_RESULT is_JPEGW2X(string w2x_file)
        {
            // Opens the file only to read its first four bytes. It returns SUCCESS for JPGu,
            // NOTJPEGW2X for anything else, and W2XFILEERROR when the file cannot be opened.
            ENCODE_RESULT result = ENCODE_RESULT.SUCCESS;
            Stream src = null;

            if (result == ENCODE_RESULT.SUCCESS)
            {
                try
                {
                    src = new FileStream(w2x_file, FileMode.Open, FileAccess.Read);
                }
                catch (Exception)
                {
                    result = ENCODE_RESULT.W2XFILEERROR;
                }
            }

            if (result == ENCODE_RESULT.SUCCESS)
            {
                char b0 = (char)src.ReadByte();
                char b1 = (char)src.ReadByte();
                char b2 = (char)src.ReadByte();
                char id = (char)src.ReadByte();

                string headerStr = b0.ToString() + b1.ToString() + b2.ToString() + id.ToString();

                // The comparison is exact and case-sensitive.
                if (headerStr != "JPGu")
                {
                    result = ENCODE_RESULT.NOTJPEGW2X;
                }
                src.Close();
                src = null;
            }

            return result;
        }

        //メインフォーム
        //変換スレッド
        //w2xファイルから画像と音声を分離してAVIを作成
        private ENCODE_RESULT encode_JPEGW2X(string w2x_file, string out_path, bool over_write_flg)
        {
            // Returns SUCCESS after writing the AVI, NOTJPEGW2X for other formats, or a failure
            // code with m_errMsg set for ConvThread to show. Each stage runs only while result is
            // still SUCCESS. Closing src, removing the temp folder and writing the console log
            // still run after a failure.
            ENCODE_RESULT result = ENCODE_RESULT.SUCCESS;

            String strTempFileName  = "";
            m_FilePath_avi = "";
            string strLogLine = "";
            // Saved before the counter advances, as on the MP4 path, so that ConvThread can
            // restore it after a failure.
            m_ConvFileNumBuffer = label_ConvFileNum.Text;

            Stream src = null;
            string tempdir = "";

            result = is_JPEGW2X(w2x_file);
            if (result == ENCODE_RESULT.SUCCESS)
            {
                try
                {
                    src = new FileStream(w2x_file, FileMode.Open, FileAccess.Read);
                }
                catch (Exception)
                {
                    result = ENCODE_RESULT.W2XFILEERROR;
                }
            }
            if (result == ENCODE_RESULT.W2XFILEERROR)
            {
                m_errMsg = "ファイルにアクセスできませんでした。";
                strLogLine = string.Format("[NG] W2X {0} にアクセスできませんでした。", w2x_file);
                LogWrite(strLogLine);
            }

            //出力ファイル
            m_FilePath_avi = Path.Combine(out_path, Path.GetFileName(Path.ChangeExtension(w2x_file, ".avi")));
            //パスのフィルを整える
            if (out_path.EndsWith(Path.DirectorySeparatorChar.ToString()) == false)
            {
                // out_path gets a trailing separator before the drive and the temp-folder root are
                // taken from it.
                out_path += Path.DirectorySeparatorChar.ToString();
            }

            //出力ファイルのドライブの空き領域判定用
            DriveInfo drvino = new DriveInfo(out_path);
            FileInfo fileinfo = new FileInfo(w2x_file);
            // Drive readiness is checked even when the header test already failed, so a non-JPGu
            // file on an unready drive returns DRIVENOTREADY instead of NOTJPEGW2X.
            if (drvino.IsReady == false)
            {
                m_errMsg = string.Format("ドライブ {0} の準備ができていません。", drvino.RootDirectory);
                strLogLine = string.Format("[NG] {0}", m_errMsg);
                LogWrite(strLogLine);
                result = ENCODE_RESULT.DRIVENOTREADY;
            }
            // Same three-times-size rule as the MP4 path: a 1,048,576-byte source needs 3,145,728
            // bytes free.
            if (result == ENCODE_RESULT.SUCCESS && drvino.IsReady == true && fileinfo.Length * 3 > drvino.AvailableFreeSpace)
            {
                long FreeSpace = ((fileinfo.Length * 3) / 1024);
                m_errMsg = string.Format("変換ファイル({0})を保存するドライブに十分な空き領域がありません。\r\n\r\n保存先ドライブを変更するか十分な空き領域({1:N0}KB以上)を確保してから変換を行って下さい。", w2x_file, FreeSpace);
                strLogLine = string.Format("[NG] {0}", m_errMsg);
                LogWrite(strLogLine);
                result = ENCODE_RESULT.NOFREESPACE;
            }

            if (result == ENCODE_RESULT.SUCCESS)
            {
                try
                {
                    //出力先ファイルの存在チェック
                    if (File.Exists(m_FilePath_avi))
                    {
                        // over_write_flg forces deletion without asking. ConvThread passes false,
                        // so the dialog choice in m_OverWriteFlag decides.
                        if (over_write_flg == true)
                        {
                            File.Delete(m_FilePath_avi);
                        }
                        else if (Class_File_Load_Write.OverWriteCheckStatus == true && m_OverWriteFlag == 0)
                        {
                            strLogLine = String.Format("[INFO]　{0}　上書きなし", m_FilePath_avi);
                            LogWrite(strLogLine);
                            result = ENCODE_RESULT.DONTOVERWRITE;
                        }
                        else
                        {
                            File.Delete(m_FilePath_avi);
                            strLogLine = String.Format("[INFO]　{0}　上書きあり", m_FilePath_avi);
                            LogWrite(strLogLine);
                        }
                    }
                }
                catch (Exception e)
                {
                    m_errMsg = "ファイルにアクセスできませんでした。";
                    strLogLine = String.Format("[NG]　{0} → {1}  読み取り専用AVIファイルへアクセスしました。 [ {2} ]", w2x_file, m_FilePath_avi, e.Message);
                    LogWrite(strLogLine);
                    result = ENCODE_RESULT.FILESYSTEM_ERR;
                }
            }

            if (result == ENCODE_RESULT.SUCCESS)
            {
                m_ConvFileNumBuffer = label_ConvFileNum.Text;
                m_mp4ConvFileNum++;
                this.Invoke(new MethodInvoker(delegate ()
                {
                    label_ConvFileNum.Text = string.Format("{0}/{1}", m_mp4ConvFileNum, SelectFileNum);
                }));
            }

            Stopwatch swStage0 = new Stopwatch();
            swStage0.Start();

            //StreamからJPEGとWAVファイルに分離
            //成功すれば tempdir にJPEG、temp.wavにWAV出力
            if (result == ENCODE_RESULT.SUCCESS)
            {
                FileStream fsAudioThrough = null;
                FileStream fsJpegThrough = null;
                int ptsJpegNum = 1;

                //一時ディレクトリ作成
                try
                {

                    // The temporary folder lives at the root of the output drive. If d:\$W2
                    // already exists as a folder or file, d:\$W2$ is tried, then d:\$W2$$, until a
                    // free name is found.
                    string strRoot = Path.GetPathRoot(out_path);
                    tempdir = Path.Combine(strRoot, "$W2");
                    while (Directory.Exists(tempdir) == true || File.Exists(tempdir))
                    {
                        tempdir += "$";
                    }
                    Directory.CreateDirectory(tempdir);
                    // The folder is marked hidden and removed again at the end of this method.
                    File.SetAttributes(tempdir, FileAttributes.Hidden);

                }
                catch (Exception e)
                {
                    m_errMsg = "ファイルにアクセスできませんでした。";
                    strLogLine = String.Format("一時ディレクトリ {0} を作成できませんでした。 {1}", tempdir, e.Message);
                    LogWrite(strLogLine);
                    result = ENCODE_RESULT.FILESYSTEM_ERR;
                }

                //先に作成したディレクトリのファイルを削除
                if (result == ENCODE_RESULT.SUCCESS)
                {
                    delete_directoryfiles(tempdir, "*.*");
                }

                MemoryStream msVideoBuffer = new MemoryStream();
                bool bKeepVideoPhase = false;
                // The timestamp matcher state is reset at each Start-Of-Image.
                enumTCheckPhase iTChkPhase = enumTCheckPhase.TCHK_IDLE;
                string sTChkBuf = "";
                long tsValue = 0;
                int tsWaitCount = 0;
                // sts_skipframe makes the next image be read but not written. sts_dupframe makes
                // the current image be written a second time at its End-Of-Image.
                bool sts_skipframe = false;
                bool sts_dupframe = false;
                bool bKeepAudioPhase = false;
                FileStream fsTsFile = null;
                StreamWriter swTsFile = null;

                //tempdirにタイムスタンプ、Wav作成 
                if (result == ENCODE_RESULT.SUCCESS)
                {
                    // Rows written to this file have the form image number, timestamp, then keep,
                    // skip or dup.
                    strTempFileName = Path.Combine(tempdir, "timestamp.csv");
                    try
                    {
                        fsTsFile = new FileStream(strTempFileName, FileMode.Create);
                        swTsFile = new StreamWriter(fsTsFile);
                    }
                    catch (Exception)
                    {
                        fsTsFile = null;
                    }

                    // strTempFileName is reused and holds the WAV path from here on. It is later
                    // passed to the converter as placeholder 1.
                    strTempFileName = Path.Combine(tempdir, "temp.wav");

                    //先頭に戻す
                    src.Seek(0, SeekOrigin.Begin);

                    try
                    {
                        fsAudioThrough = new FileStream(strTempFileName, FileMode.Create);
                    }
                    catch (Exception e)
                    {
                        m_errMsg = "中間ファイルにアクセスできませんでした。";
                        strLogLine = String.Format("一時 wavファイル {0} を作成できませんでした。 {1}", strTempFileName, e.Message);
                        LogWrite(strLogLine);
                        result = ENCODE_RESULT.DONTCREATEFILE;
                    }
                }

                //マルチプレックスなストリームファイル(.W2)をデマルチプレックス
                //(ビデオとオーディオに分ける)して、一時ディレクトリにファイルを作成する
                int b0 = 0;
                // b0 and b1 form a two-byte window, since every marker in this format is 0xFF
                // followed by one byte. Starting b1 at 0 keeps the first step from seeing a
                // marker.
                int b1 = 0;
                int dwAudioIndex = 0;

                while (true)
                {
                    if (result != ENCODE_RESULT.SUCCESS)
                    {
                        break;
                    }
                    // Stop is polled once per byte, before the next byte is read.
                    if (m_ConvStopFlag == 1)
                    {
                        result = ENCODE_RESULT.USERSTOP;
                        //ログ出力
                        strLogLine = "[OK]  変換中止　正常終了";
                        LogWrite(strLogLine);
                        break;
                    }

                    b0 = b1;
                    b1 = src.ReadByte();

                    // The end of the file ends the split normally. An image or audio unit still
                    // open at that point has its buffered bytes left unwritten.
                    if (b1 < 0)
                    {
                        break;
                    }
                    // Inside an image every byte is buffered, including the second byte of the
                    // End-Of-Image pair. The Start-Of-Image pair went straight to the file, so the
                    // buffer holds everything after it.
                    if (bKeepVideoPhase == true)
                    {//JPEGスキャン中
                        msVideoBuffer.WriteByte((byte)b1);
                        if (b0 == 0xff && b1 == 0xd9)
                        {//End-Of-Image
                            // fsJpegThrough is null for an image marked to be skipped, so that
                            // image is read through but not written.
                            if (fsJpegThrough != null)
                            {
                                fsJpegThrough.Write(msVideoBuffer.GetBuffer(), 0, (int)msVideoBuffer.Length);
                                fsJpegThrough.Close();
                                fsJpegThrough = null;
                                if (sts_dupframe == true)
                                {
                                    //同じ画像をもう1枚出力
                                    sts_dupframe = false;
                                    // The duplicate takes the next number, and the Start-Of-Image
                                    // pair is written first because the buffer lacks it. Image
                                    // 00000007.jpg marked dup is also written as 00000008.jpg, and
                                    // the next image becomes 00000009.jpg.
                                    string strDupFileName = tempdir + "\\" + ptsJpegNum.ToString("D8") + ".jpg";
                                    ptsJpegNum++;
                                    fsJpegThrough = new FileStream(strDupFileName, FileMode.Create);
                                    fsJpegThrough.WriteByte((byte)0xff);
                                    fsJpegThrough.WriteByte((byte)0xd8);
                                    fsJpegThrough.Write(msVideoBuffer.GetBuffer(), 0, (int)msVideoBuffer.Length);
                                    fsJpegThrough.Close();
                                    fsJpegThrough = null;
                                }
                            }
                            msVideoBuffer.SetLength(0);
                            bKeepVideoPhase = false;
                        }
                        // Runs on every image byte, the End-Of-Image byte included, until this
                        // image's matcher reaches TCHK_FIN.
                        if (iTChkPhase != enumTCheckPhase.TCHK_FIN)
                        {
                            bool bCatchTS = false;
                            switch (iTChkPhase)
                            {
                                case enumTCheckPhase.TCHK_IDLE:
                                    tsWaitCount = 0;
                                    // The matcher starts at a 0xFF 0xFE pair, which is the JPEG
                                    // comment marker.
                                    if (b0 == 0xff && b1 == 0xfe)
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_WAIT_00;
                                    }
                                    break;
                                case enumTCheckPhase.TCHK_WAIT_00:
                                    tsWaitCount = 0;
                                    // The byte after the marker must be 0. Any other value returns
                                    // the matcher to IDLE and the search restarts.
                                    if (b1 == 0x00)
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_WAIT_LEN;
                                    }
                                    else
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_IDLE;
                                    }
                                    break;
                                case enumTCheckPhase.TCHK_WAIT_LEN:
                                    // The next byte sets a budget. A byte of 16 gives 15 here, and
                                    // the countdown below takes it to 14 on this same byte. After
                                    // 14 more bytes without a timestamp, the expected time is
                                    // used. A 0 byte gives -1 and TCHK_FIN at once with no
                                    // timestamp recorded. A 1 byte gives 0, and then the countdown
                                    // never runs.
                                    tsWaitCount = b1;
                                    tsWaitCount--;
                                    if (tsWaitCount < 0)
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_FIN;
                                    }
                                    else
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_WAIT_W;
                                    }
                                    break;
                                case enumTCheckPhase.TCHK_WAIT_W:
                                    // A byte that breaks the sequence in the phases below sends
                                    // the matcher back to WAIT_W rather than IDLE, so the sequence
                                    // is looked for again within the same segment.
                                    if (b1 == 0x57)
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_WAIT_2;
                                    }
                                    break;
                                case enumTCheckPhase.TCHK_WAIT_2:
                                    if (b1 == 0x32)
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_WAIT_T;
                                    }
                                    else
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_WAIT_W;
                                    }
                                    break;
                                case enumTCheckPhase.TCHK_WAIT_T:
                                    if (b1 == 0x54)
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_WAIT_I;
                                    }
                                    else
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_WAIT_W;
                                    }
                                    break;
                                case enumTCheckPhase.TCHK_WAIT_I:
                                    if (b1 == 0x49)
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_WAIT_M;
                                    }
                                    else
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_WAIT_W;
                                    }
                                    break;
                                case enumTCheckPhase.TCHK_WAIT_M:
                                    if (b1 == 0x4d)
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_WAIT_E;
                                    }
                                    else
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_WAIT_W;
                                    }
                                    break;
                                case enumTCheckPhase.TCHK_WAIT_E:
                                    if (b1 == 0x45)
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_WAIT_EQ;
                                    }
                                    else
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_WAIT_W;
                                    }
                                    break;
                                case enumTCheckPhase.TCHK_WAIT_EQ:
                                    if (b1 == 0x3d)
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_WAIT_TIMESTAMP;
                                    }
                                    else
                                    {
                                        iTChkPhase = enumTCheckPhase.TCHK_WAIT_W;
                                    }
                                    break;
                                case enumTCheckPhase.TCHK_WAIT_TIMESTAMP:
                                    // Any byte below 32 ends the value, which is read as
                                    // hexadecimal, so the text 3E8 gives 1000 ms. Empty or non-hex
                                    // text falls back to the expected time.
                                    if (b1 < 32)
                                    {//終端
                                        try
                                        {
                                            tsValue = Convert.ToInt32(sTChkBuf, 16);
                                        }
                                        catch (Exception)
                                        {
                                            tsValue = (ptsJpegNum - 2) * FRAME_INTERVAL_ms;
                                        }
                                        bCatchTS = true;
                                    }
                                    else
                                    {
                                        sTChkBuf += ((char)b1).ToString();
                                    }
                                    break;
                                case enumTCheckPhase.TCHK_FIN:
                                    tsValue = (ptsJpegNum - 2) * FRAME_INTERVAL_ms;
                                    bCatchTS = true;
                                    break;
                                default:
                                    iTChkPhase = enumTCheckPhase.TCHK_IDLE;
                                    break;
                            }

                            // Counts down the budget set from the length byte, once per byte while
                            // no timestamp has been caught. At zero the expected time is used.
                            if (bCatchTS == false && tsWaitCount > 0)
                            {
                                tsWaitCount--;
                                if (tsWaitCount == 0)
                                {
                                    iTChkPhase = enumTCheckPhase.TCHK_FIN;
                                    if (tsValue == 0)
                                    {
                                        bCatchTS = true;
                                        tsValue = (ptsJpegNum - 2) * FRAME_INTERVAL_ms;
                                    }
                                }
                            }

                            // Compares the caught time with the expected time for this image. For
                            // image 00000005.jpg (ptsJpegNum 6) the expected time is 2000 ms.
                            // Below 1500 marks the next image to be skipped, above 2500 marks this
                            // one to be doubled, and anything from 1500 to 2500 keeps it.
                            if (bCatchTS == true)
                            {
                                iTChkPhase = enumTCheckPhase.TCHK_FIN;
                                if (fsTsFile != null)
                                {
                                    swTsFile.Write("{0},{1},", ptsJpegNum, tsValue);
                                }
                                long tsExpect = (ptsJpegNum - 2) * FRAME_INTERVAL_ms;
                                if (tsValue < tsExpect - FRAME_INTERVAL_ms)
                                {
                                    sts_skipframe = true;
                                    swTsFile.WriteLine("skip");
                                }
                                else if (tsValue > tsExpect + FRAME_INTERVAL_ms)
                                {
                                    sts_dupframe = true;
                                    swTsFile.WriteLine("dup");
                                }
                                else
                                {
                                    swTsFile.WriteLine("keep");
                                }
                            }
                        }
                    }
                    else if (bKeepAudioPhase == true)
                    {//Audio-PES内
                        // Audio bytes pass through with 0xFF held back one step. 0xFF 0xF9 ends
                        // the unit and flushes it to the WAV, while 0xFF followed by any other
                        // byte writes both. For example, 12 FF 34 is written as 12, then FF 34 on
                        // the step that sees 34.
                        if (b0 == 0xff)
                        {
                            if (b1 == 0xf9)
                            {
                                fsAudioThrough.Write(msVideoBuffer.GetBuffer(), 0, (int)msVideoBuffer.Length);
                                msVideoBuffer.SetLength(0);
                                bKeepAudioPhase = false;
                            }
                            else
                            {
                                msVideoBuffer.WriteByte((byte)b0);
                                msVideoBuffer.WriteByte((byte)b1);
                            }
                        }
                        else if (b1 != 0xff)
                        {
                            msVideoBuffer.WriteByte((byte)b1);
                        }
                    }
                    else
                    {
                        // Outside images and audio units, 0xFF 0xD8 opens the next image as file
                        // ptsJpegNum with eight digits, such as 00000003.jpg. A pending skip uses
                        // up the image without creating a file or taking a number.
                        if (b0 == 0xff && b1 == 0xd8)
                        {//Start-Of-Image
                            string strJpegFileName;
                            msVideoBuffer.SetLength(0);
                            strJpegFileName = tempdir + "\\" + (ptsJpegNum).ToString("D8") +
                                                                                     ".jpg";
                            fsJpegThrough = null;
                            try
                            {
                                if (sts_skipframe == true)
                                {
                                    sts_skipframe = false;
                                }
                                else
                                {
                                    ptsJpegNum++;
                                    fsJpegThrough = new FileStream(strJpegFileName, FileMode.Create);
                                    fsJpegThrough.WriteByte((byte)b0);
                                    fsJpegThrough.WriteByte((byte)b1);
                                }
                                // The video phase and a fresh matcher start even for a skipped
                                // image, so its End-Of-Image is still found.
                                bKeepVideoPhase = true;
                                iTChkPhase = enumTCheckPhase.TCHK_IDLE;
                                tsValue = 0;
                                sTChkBuf = string.Empty;
                            }
                            catch (Exception e)
                            {
                                m_errMsg = "中間ファイルにアクセスできませんでした。";
                                strLogLine = String.Format("一時 JPEGファイル {0} を作成できませんでした。 {1}", strJpegFileName, e.Message);
                                LogWrite(strLogLine);
                                result = ENCODE_RESULT.DONTCREATEFILE;
                            }
                        }
                        // 0xFF 0xF8 opens an audio unit. dwAudioIndex++ == 0 is true only on the
                        // first unit, which writes the same 44-byte header as the MP4 path.
                        if (b0 == 0xff)
                        {
                            if (b1 == 0xf8)
                            {//Start-Frame
                                msVideoBuffer.SetLength(0);
                                bKeepAudioPhase = true;
                                if (dwAudioIndex++ == 0)
                                {
                                    //WAVEヘッダ書き込み
                                    stream_write(fsAudioThrough, "RIFF");		//id
                                    long len = 0x00ffffff;
                                    stream_write(fsAudioThrough, len);			//ファイルLEN - 8
                                    stream_write(fsAudioThrough, "WAVE");		//type

                                    stream_write(fsAudioThrough, "fmt ");		//fmt header
                                    len = 16;
                                    stream_write(fsAudioThrough, len);			//fmt length
                                    short w = 0x07;
                                    stream_write(fsAudioThrough, w);			//G.711 μ-law
                                    w = 0x0001;
                                    stream_write(fsAudioThrough, w);			//ch
                                    len = 8000;
                                    stream_write(fsAudioThrough, len);			//samples per sec
                                    len = 8000;
                                    stream_write(fsAudioThrough, len);			//bytes per sec
                                    w = 0x01;
                                    stream_write(fsAudioThrough, w);			//block align
                                    w = 0x08;
                                    stream_write(fsAudioThrough, w);			//8bit

                                    stream_write(fsAudioThrough, "data");		//data header
                                    len = 0x000fffff;
                                    stream_write(fsAudioThrough, len);			//data length
                                }
                            }
                        }
                    }
                }

                if (fsTsFile != null)
                {
                    fsTsFile.Close();
                    fsTsFile = null;
                }

                //wave出力
                if (result == ENCODE_RESULT.SUCCESS && fsAudioThrough != null)
                {
                    //WAVEヘッダ修正
                    long dwSize = fsAudioThrough.Length;
                    // Size patch as on the MP4 path: the full length goes at offset 4 and the
                    // length minus the 44-byte header at offset 40. This runs only on success. On
                    // failure the WAV is closed unpatched and removed with the folder.
                    fsAudioThrough.Seek(4, SeekOrigin.Begin);
                    stream_write(fsAudioThrough, dwSize);					//ファイルLEN - 8

                    long dwDataSize = dwSize - 44;
                    fsAudioThrough.Seek(40, SeekOrigin.Begin);
                    stream_write(fsAudioThrough, dwDataSize);				//data length

                    fsAudioThrough.Close();
                    fsAudioThrough = null;
                }

                // Closes whatever is still open after a failure or a stop.
                if (fsAudioThrough != null)
                {
                    fsAudioThrough.Close();
                    fsAudioThrough = null;
                }
                if (fsJpegThrough != null)
                {
                    fsJpegThrough.Close();
                    fsJpegThrough = null;
                }
            } //src => jpeg, wav
            // The source is closed here whether or not the split ran.
            if (src != null)
            {
                src.Close();
                src = null;
            }

            swStage0.Stop();
            TimeSpan ts0 = swStage0.Elapsed;

            Stopwatch swStage1 = new Stopwatch();
            swStage1.Start();

            if (result == ENCODE_RESULT.SUCCESS)
            {
                //ffmpeg処理開始
                ps = new Process();
                ps.StartInfo.FileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SYSTEM\\" + Class_File_Load_Write.mp4ConvExe;
                ps.StartInfo.CreateNoWindow = true;
                ps.StartInfo.UseShellExecute = false;
                ps.StartInfo.RedirectStandardError = true;
                ps.ErrorDataReceived += new DataReceivedEventHandler(p_ErrorDataReceived);

                // Arg_JPGTOAVI is a format string from the settings. Placeholder 0 gets the temp
                // folder of numbered JPEGs, 1 the WAV path and 2 the AVI path.
                String sCommand = String.Format(Class_File_Load_Write.Arg_JPGTOAVI, tempdir, strTempFileName, m_FilePath_avi);
                ps.StartInfo.Arguments = sCommand;

                //変換フラグON
                m_ConvFlag = 1;
                try
                {
                    ps.Start();
                }
                catch (Exception e)
                {
                    m_errMsg = string.Format("変換に必要なプログラムがありません。\r\n\r\nプログラムを再インストールしてください。",
                                        Class_File_Load_Write.mp4ConvExe,
                                        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SYSTEM");
                    strLogLine = String.Format("[NG]  {0} → {1}  MP4変換プログラムが指定されたフォルダにありません。　[ {3} ]", w2x_file, m_FilePath_avi, Class_File_Load_Write.mp4ConvExe, e.Message);
                    LogWrite(strLogLine);
                    result = ENCODE_RESULT.FFMPEG_ERR;
                    lock (this)
                    {
                        ps.Close();
                        ps = null;
                        //変換フラグOFF
                        m_ConvFlag = 0;
                    }
                }

                if (result == ENCODE_RESULT.SUCCESS)
                {
                    // Asynchronous stderr reading starts before the wait, so output is collected
                    // while the converter runs.
                    ps.BeginErrorReadLine();
                    //プロセス終了待ち
                    ps.WaitForExit();
                    int exitCode;
                    lock (this)
                    {
                        // exitCode stays -1 unless the process is seen to have exited, and -1 is
                        // handled as a failed conversion. Closing and nulling ps inside the lock
                        // keeps Conv_Stop from killing a process that is already closed.
                        exitCode = -1;
                        for (int i = 0; i < 10; i++)
                        {
                            if (ps.HasExited)
                            {
                                exitCode = ps.ExitCode;
                                break;
                            }
                        }
                        ps.Close();
                        ps = null;
                        //変換フラグOFF
                        m_ConvFlag = 0;
                    }
                    //出力ファイルなければ中止　または　ffmpegのexitstatusが0以外なら中止
                    if (File.Exists(m_FilePath_avi) != true || exitCode != 0)
                    {
                        // A killed process also leaves a non-zero code or no AVI. The stop flag
                        // decides whether that counts as USERSTOP or FFMPEG_ERR.
                        if (m_ConvStopFlag == 1)
                        {
                            result = ENCODE_RESULT.USERSTOP;
                            //ログ出力
                            strLogLine = "[OK]  変換中止　正常終了";
                            LogWrite(strLogLine);
                        }
                        else
                        {
                            m_errMsg = String.Format("AVIファイルが生成されませんでした。");
                            strLogLine = String.Format("[NG]  {0} → {1}  ffmpeg {2} MP4変換プログラムでAVIファイルが生成されませんでした。", w2x_file, m_FilePath_avi, sCommand, Class_File_Load_Write.mp4ConvExe);
                            LogWrite(strLogLine);
                            result = ENCODE_RESULT.FFMPEG_ERR;
                        }
                    }
                }
                if (result != ENCODE_RESULT.SUCCESS)
                {
                    // Any failure after the converter was started, a user stop included, deletes
                    // the AVI path. File.Delete does nothing when the file is absent.
                    File.Delete(m_FilePath_avi);
                }
            }

            //一時ファイル（ディレクトリ）の削除
            if (tempdir.Length > 0)
            {
                // tempdir is non-empty once a folder name has been chosen, so this also runs when
                // creating the folder failed. That failure is only logged.
                try
                {
                    delete_directoryfiles(tempdir, "*.*");
                    Directory.Delete(tempdir);
                }
                catch (System.Exception e)
                {
                    strLogLine = string.Format("一時ディレクトリ {0} の削除に失敗しました。[ {1} ]", tempdir, e.Message);
                    LogWrite(strLogLine);
                }
            }

            swStage1.Stop();
            TimeSpan ts1 = swStage1.Elapsed;

            TimeSpan ts = ts0 + ts1;

            // The console log is rewritten on every call, whether or not the converter ran, and
            // ConsoleData is then cleared.
            if (Directory.Exists(Path.GetDirectoryName(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\CONSOLEDATA", "ConsoleData.log"))) != true)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\CONSOLEDATA", "ConsoleData.log")));
            }

            using (StreamWriter r = new StreamWriter(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\CONSOLEDATA", "ConsoleData.log")))
            {
                for (int i = 0; i < ConsoleData.Count; i++)
                {
                    r.WriteLine((string)ConsoleData[i]);
                }
                ConsoleData.Clear();
            }

            if (result == ENCODE_RESULT.SUCCESS)
            {
                strLogLine = string.Format("[OK]  [ {0} → {1} ]　合計{2:f3}秒(分離{3:f3}秒  変換{4:f3}秒)  変換完了",
                                    w2x_file,
                                    m_FilePath_avi,
                                    ts.TotalSeconds,
                                    ts0.TotalSeconds,
                                    ts1.TotalSeconds);
                LogWrite(strLogLine);
            }

            return result;
        }

        //メインフォーム
        //変換スレッド
        //WAV作成時書き込み用
        //4byteでLITTLEエンディアン
        private static void stream_write(Stream st, long v)
        {
            // Writes the low 32 bits of v in little-endian order, as the WAV fields need. For
            // example, 8000 (0x1F40) is written as 40 1F 00 00, and higher bits of the long are
            // dropped.
            byte[] buf = new byte[4];
            buf[0] = (byte)((v & 0xff));
            buf[1] = (byte)((v >> 8) & 0xff);
            buf[2] = (byte)((v >> 16) & 0xff);
            buf[3] = (byte)((v >> 24) & 0xff);
            st.Write(buf, 0, 4);
        }

        //メインフォーム
        //変換スレッド
        //WAV作成時書き込み用
        //2byteでLITTLEエンディアン
        private static void stream_write(Stream st, short v)
        {
            // Two bytes in little-endian order: 7 becomes 07 00.
            byte[] buf = new byte[2];
            buf[0] = (byte)(v & 0xff);
            buf[1] = (byte)((v >> 8) & 0xff);
            st.Write(buf, 0, 2);
        }

        //メインフォーム
        //変換スレッド
        //WAV作成時書き込み用
        //文字列を先頭から1byteずつ
        private static void stream_write(Stream st, string s)
        {
            // Writes the low byte of each char, so single-byte characters such as those in RIFF
            // come out unchanged.
            for (int i = 0; i < s.Length; ++i)
            {
                st.WriteByte((byte)(s[i]));
            }
        }

        //メインフォーム
        //メイン画面の色や該当ボタンを非活性にする
        private bool Conv_Picture()
        {
            // Must run on the UI thread. Returns true when a source file's size could not be read,
            // and the caller then restores the UI instead of starting the thread.
            bool ret = false;
            button_convert.Enabled = false;
            button_w2XFileSelection.Enabled = false;
            button_setting.Enabled = false;
            button_close.Enabled = false;
            button_ConvStop.Enabled = true;
            label_Status.Text = "変換中";
            label_Status.BackColor = Color.GreenYellow;
            label_w2xFile.Text = "変換中ファイル数：";

            // Flips the title-bar control box. It is visible beforehand, so it is hidden during
            // conversion, and Wait_Picture sets it back to true.
            ControlBox = !ControlBox;

            progressBar_w2xFileSize.Minimum = 0;
            long FileSize = 0;
            int i = 0;
            try
            {
                // Maximum is the sum of each file's size in whole KB, the same units ConvThread
                // adds per finished file. Files of 3,000 and 1,500 bytes give 2 + 1 = 3.
                for (i = 0; i < SelectFileNames.Count; ++i)
                {
                    FileInfo fi = new FileInfo((string)SelectFileNames[i]);
                    FileSize += fi.Length / 1024;
                }
            }
            catch (Exception e)
            {
                // i names the file whose FileInfo.Length threw, such as a file deleted after it
                // was selected.
                MessageBox.Show(string.Format("変換元ファイル({0})が存在しないため、変換を終了しました。", (string)SelectFileNames[i]), "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ret = true;
                string strLogLine = String.Format("[NG]  システムエラー　[ {1} ]", (string)SelectFileNames[i], e.Message);
                LogWrite(strLogLine);
            }
            // On failure, the maximum holds the sum up to that file. The bar is shown anyway and
            // hidden again by Wait_Picture.
            progressBar_w2xFileSize.Maximum = Convert.ToInt32(FileSize);
            progressBar_w2xFileSize.Value = 0;
            progressBar_w2xFileSize.Visible = true;

            return ret;
        }

        //メインフォーム
        //メイン画面の色や該当ボタンを非活性にする（変換中止処理中
        private void StopProcess_Picture()
        {
            // Disables every button, the stop button included, while a stop is pending.
            // Wait_Picture re-enables them when the worker finishes.
            button_convert.Enabled = false;
            button_w2XFileSelection.Enabled = false;
            button_setting.Enabled = false;
            button_close.Enabled = false;
            button_ConvStop.Enabled = false;
            label_Status.Text = "中止処理中";
            label_Status.BackColor = Color.Cyan;
        }

        //メインフォーム
        //メイン画面の色や該当ボタンを活性にする
        private void Wait_Picture()
        {
            // Restores the idle state. It runs on the UI thread, either directly or through Invoke
            // from ConvThread on each of its exits.
            button_convert.Enabled = true;
            button_w2XFileSelection.Enabled = true;
            button_setting.Enabled = true;
            button_close.Enabled = true;
            button_ConvStop.Enabled = false;
            label_Status.Text = "待機中";
            label_Status.BackColor = Color.Yellow;
            // A slash means the counter shows n/total from a run, so the caption refers to
            // completed files. Otherwise the counter still shows the selection count.
            if ((label_ConvFileNum.Text.IndexOf('/')) >= 0)
            {
                label_w2xFile.Text = "変換完了ファイル数：";
            }
            else
            {
                label_w2xFile.Text = "W2Xファイルの総数：";
            }
            ControlBox = true;
            progressBar_w2xFileSize.Visible = false;
        }

        //メインフォーム
        //変換停止ボタン処理の共通化
        private bool Conv_Stop()
        {
            // Returns true when the user confirmed the stop.
            bool bCancel = false;
            string strLogLine;

            //メッセージボックス表示
            DialogResult result = MessageBox.Show("W2XファイルからMP4/AVIファイル変換を中止します。\r\n\r\n宜しいですか？", "W2X 変換ツール", MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes)
            {
                strLogLine = "[変換中止メッセージ画面]  はいボタン入力";
                LogWrite(strLogLine);
                StopProcess_Picture();
                // Under the lock, the process is killed only while m_ConvFlag is 1, and any
                // exception from Kill, such as for an exited process, is ignored. The stop flag is
                // set either way, so a byte loop that is still splitting stops after its current
                // byte.
                lock (this)
                {
                    if (m_ConvFlag == 1)
                    {
                        try
                        {
                            if (ps != null)
                            {
                                ps.Kill();
                            }
                        }
                        catch
                        {
                            //NOP
                        }
                    }
                    m_ConvStopFlag = 1;
                }
                bCancel = true;
            }
            else
            {
                strLogLine = "[変換中止メッセージ画面]  いいえボタン入力";
                LogWrite(strLogLine);
            }
            return bCancel;
        }

        //メインフォーム
        //ログ保存用
        public static void LogWrite(String Logdata)
        {
            string[] strLogFileLines;
            // Called from both the UI thread and the worker, so the list and the file are updated
            // under objLock.
            lock(objLock)
            {
                try
                {
                    // Once the list holds 1000 lines it keeps its length: one new line goes in and
                    // the oldest goes out. Each line is prefixed with DateTime.Now in the current
                    // culture's format.
                    if (1000 <= LogLines.Count)
                    {
                        LogLines.Add(string.Format("{0}  {1}", DateTime.Now, Logdata));
                        LogLines.RemoveAt(0);
                    }
                    else
                    {
                        LogLines.Add(string.Format("{0}  {1}", DateTime.Now, Logdata));
                    }
                    strLogFileLines = (string[])LogLines.ToArray(typeof(string));
                    if (Directory.Exists(Path.GetDirectoryName(m_Logfile)) != true)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(m_Logfile));
                    }
                    // The whole file is rewritten on every call. Any failure, such as a locked log
                    // file, drops this write silently, but the line stays in LogWrite's list and
                    // is written with the next call that succeeds.
                    File.WriteAllLines(m_Logfile, strLogFileLines);
                }
                catch
                {
                    //何もしないで捨てる。
                }
            }
        }

        //メインフォーム
        //ファンクションキー無効処理
        private void Form_Main_KeyDown(object sender, KeyEventArgs e)
        {
            // キーイベントを処理済みとする（すなわち、「処理されていない」キーは無くす）
            e.Handled = true;
        }

        //メインフォーム
        //変換スレッド
        //エラーデータ受信処理
        //OS側呼出
        static void p_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Runs off the UI thread for each line of the converter's standard error. When the
            // stream closes it is called once more with null, which is stored and later written as
            // an empty line.
            ConsoleData.Add(e.Data);
        }

        //メインフォーム
        //変換関数単体テスト用
        private void button1_Click(object sender, EventArgs e)
        {
            // Hidden test button that runs encode_JPEGW2X on the UI thread for the first listed
            // file. It forces overwriting and writes to the fixed folder given here.
            encode_JPEGW2X(listBox_w2xFileName.Items[0].ToString(), @"s:\job\wrk",true);
        }
    }
}
