/*
 * Drives the W2X converter end to end through its windows. Each test builds an App around a
 * scratch folder and starts the program with given settings text. It then presses buttons, answers
 * dialogs and checks labels, the log file, the saved settings files and the outputs, which it
 * inspects with ffmpeg through App.Probe and App.Run. Sample recordings come from App.H264W2X and
 * App.JpegW2X. Tests share process-wide state such as Form_Main.m_Logfile and the static
 * Class_File_Load_Write settings, so some tests set or reset them between an exit and a restart.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace SYMELOR.Tests
{
    public class JobTests
    {
        /// <summary>
        /// Settings with the fixed save folder off and overwrite confirmation on, so output goes
        /// beside the source and an existing output raises a question; most tests start from it.
        /// </summary>
        const string DatOff = "SaveCheckStatus=False\nSaveFolder=\nOverWriteCheckStatus=True\n";

        [Fact]
        public void Start_ReadsSettings_ShowsVersion_KeepsLog()
        {
            // The log is pre-filled with 1000 old lines so the test can see that starting trims
            // the oldest entries and keeps the file at 1000 lines.
            using (App app = new App())
            {
                // The log folder may not exist yet in a fresh run, and File.WriteAllLines does not
                // create it.
                Directory.CreateDirectory(Path.GetDirectoryName(Form_Main.m_Logfile));
                File.WriteAllLines(Form_Main.m_Logfile, Enumerable.Range(0, 1000).Select(i => "old " + i));
                // Fixed folder on and overwrite confirmation off; the second text sets the allowed
                // drives Q,/, which the startup log echoes back.
                app.Start("SaveCheckStatus=True\nSaveFolder=" + app.Dir + "\nOverWriteCheckStatus=False\n", "Saveroot=Q,/");

                Assert.Equal("バージョン　1.1.0.0", app.Text("label_ver"));
                Assert.Equal(app.Dir, app.Text("label_mp4FileName"));
                Assert.True(app.Ui(() => app.Get<Label>("label_mp4FileName").Visible));
                app.WaitLog("上書き確認チェックボックス：False  出力可能ドライブ：Q,/");
                string[] log = File.ReadAllLines(Form_Main.m_Logfile);
                // 1000 old lines plus the new startup lines are cut back to 1000, so old 0 is
                // dropped while old 999 survives.
                Assert.Equal(1000, log.Length);
                Assert.DoesNotContain("old 0", log);
                Assert.Contains("old 999", log);
                // The version line sits third from the end, so exactly two startup lines are
                // written after it.
                Assert.EndsWith("バージョン　1.1.0.0", log[log.Length - 3]);
                Assert.DoesNotContain(log, l => l.Contains("[NG]"));
            }
        }
            [Fact]
        public void Select_ListsOnlyW2X_ShowsCountAndFolder()
        {
            using (App app = new App())
            {
                // Only the all-lowercase .w2x and all-uppercase .W2X names are accepted; b.txt and
                // the mixed-case d.W2x are each rejected with an [NG] log line.
                string[] names = { "a.w2x", "b.txt", "c.W2X", "d.W2x" };
                foreach (string n in names) File.WriteAllText(Path.Combine(app.Dir, n), "");
                app.Start(DatOff);
                // The two OK answers close one rejection message for each refused file.
                app.Select(names.Select(n => Path.Combine(app.Dir, n)).ToArray(), "OK", "OK");

                Assert.Equal(new[] { Path.Combine(app.Dir, "a.w2x"), Path.Combine(app.Dir, "c.W2X") },
                    app.Ui(() => app.Get<ListBox>("listBox_w2xFileName").Items.Cast<string>().ToArray()));
                Assert.Equal("2", app.Text("label_ConvFileNum"));
                Assert.Equal(app.Dir, app.Text("label_mp4FileName"));
                // Waiting on the later rejection makes sure both are logged before the earlier one
                // is checked.
                app.WaitLog("[NG]　W2Xファイルではないファイル(d.W2x)が選択されています。");
                Assert.Contains(app.Log(), l => l.Contains("[NG]　W2Xファイルではないファイル(b.txt)が選択されています。"));

                // Choosing again, with no W2X among the files, leaves nothing to convert.
                app.Select(new[] { Path.Combine(app.Dir, "b.txt") }, "OK");
                // The count label is emptied when the new choice holds no W2X file.
                Assert.Equal("", app.Text("label_ConvFileNum"));
                // With nothing selected, pressing 変換 only shows a message, which OK closes.
                app.Press("button_convert", "OK");
                app.WaitLog("[NG]　W2Xファイルが選択されていません。");
            }
        }
    
        [Fact]
        public void Setting_ChoicesReachMainWindow_SurviveRestart_AndServeNextConvert()
        {
            using (App app = new App())
            {
                string outDir = Directory.CreateDirectory(Path.Combine(app.Dir, "out")).FullName;
                string src = Path.Combine(app.Dir, "rec.w2x");
                App.H264W2X(src, 1, 1);
                // An existing rec.mp4 in the target folder shows that, with confirmation off, the
                // conversion replaces it without asking.
                File.WriteAllText(Path.Combine(outDir, "rec.mp4"), "old");
                app.Start(DatOff);
                // With the fixed folder off, the main window hides the folder name.
                Assert.False(app.Ui(() => app.Get<Label>("label_mp4FileName").Visible));

                // Inside the settings window, the checkbox is waited for because the window opens
                // asynchronously; 保存先 opens the folder picker, outDir is chosen, and 閉じる closes
                // the window.
                app.Press("button_setting", () =>
                {
                    App.Until(() => app.Get<CheckBox>("checkBox_SaveFolder")).Checked = true;
                    app.Ui(() => app.Get<CheckBox>("checkBox_OverWrite").Checked = false);
                    app.Answer("保存先");
                    app.PickFolder(outDir);
                }, "閉じる");
                // The static settings change as soon as the window closes, before anything is
                // saved.
                Assert.True(Class_File_Load_Write.SaveCheckStatus);
                Assert.Equal(outDir, Class_File_Load_Write.SaveFolder);
                Assert.False(Class_File_Load_Write.OverWriteCheckStatus);
                Assert.True(app.Ui(() => app.Get<Label>("label_mp4").Visible && app.Get<Label>("label_mp4FileName").Visible));
                Assert.Equal(outDir, app.Text("label_mp4FileName"));
                Assert.Contains(app.Log(), l => l.EndsWith("[フォルダ選択画面]　OKボタン入力"));
                // Exiting writes the settings out, which the restart below reads back.
                app.Exit();

                // Resetting the statics to the DatOff values means the logged values after restart
                // can only come from what Exit saved.
                Class_File_Load_Write.SaveCheckStatus = false;
                Class_File_Load_Write.SaveFolder = "";
                Class_File_Load_Write.OverWriteCheckStatus = true;
                // No settings text is given, so the program reads the files saved at exit.
                app.Start(null);
                app.WaitLog("保存先フォルダ指定チェックボックス：True  指定フォルダ名：" + outDir + "  上書き確認チェックボックス：False");
                Assert.Equal(outDir, app.Text("label_mp4FileName"));
                // No overwrite question: the next 変換 replaces the output in the chosen folder.
                app.Select(new[] { src });
                app.Convert();
                // Probing the streams proves the old text file was replaced by a real conversion.
                Assert.Equal("h264,video\naac,audio", App.Probe(Path.Combine(outDir, "rec.mp4"), "-show_entries stream=codec_name,codec_type"));
                app.WaitLog("上書きあり");

                // An unexpected error (here the console log can't be written) leaves the file of
                // that name beside the source alone.
                File.WriteAllText(Path.Combine(app.Dir, "rec.mp4"), "keep");
                // Putting a folder where the console log file goes makes writing that log fail
                // during conversion.
                string console = Path.Combine(App.ExeDir, "CONSOLEDATA", "ConsoleData.log");
                File.Delete(console);
                Directory.CreateDirectory(console);
                try
                {
                    app.Convert("OK");
                }
                finally
                {
                    // The folder is removed even if the conversion throws, so later conversions
                    // and tests can write the log again.
                    Directory.Delete(console);
                }
                app.WaitLog("MP4変換中に異常がありました。");
                // The failed run must not have deleted or overwritten the unrelated rec.mp4 beside
                // the source.
                Assert.Equal("keep", File.ReadAllText(Path.Combine(app.Dir, "rec.mp4")));
            }
        }

        [Fact]
        public void Convert_H264_MakesMp4WithSound()
        {
            using (App app = new App())
            {
                string src = Path.Combine(app.Dir, "rec.w2x");
                // The returned frame count is compared with the video packet count read by
                // ffprobe.
                int frames = App.H264W2X(src, 2, 1);
                app.Start(DatOff);
                app.Select(new[] { src });
                app.Convert();

                string mp4 = Path.Combine(app.Dir, "rec.mp4");
                Assert.Equal("1/1", app.Text("label_ConvFileNum"));
                Assert.Equal("変換完了ファイル数：", app.Text("label_w2xFile"));
                Assert.Equal("h264,video\naac,audio", App.Probe(mp4, "-show_entries stream=codec_name,codec_type"));
                Assert.Equal(frames.ToString(), App.Probe(mp4, "-select_streams v -count_packets -show_entries stream=nb_read_packets"));
                // The audio duration must fall between 1.9 and 2.2 seconds, leaving room for
                // encoder padding.
                Assert.InRange(double.Parse(App.Probe(mp4, "-select_streams a -show_entries stream=duration"), CultureInfo.InvariantCulture), 1.9, 2.2);
                // Temporary files named temp.* must be gone once the conversion finishes.
                Assert.Empty(Directory.GetFiles(app.Dir, "temp.*"));
                app.WaitLog("[OK]  変換終了");

                // A recording that ffmpeg can't convert (here an empty one) is reported, not counted.
                string empty = Path.Combine(app.Dir, "empty.w2x");
                File.WriteAllText(empty, "");
                app.Select(new[] { empty });
                // OK closes the error message for the failed file.
                app.Convert("OK");
                // After the failure the label shows the selected count 1 instead of a done ratio
                // such as 1/1.
                Assert.Equal("1", app.Text("label_ConvFileNum"));
                Assert.False(File.Exists(Path.ChangeExtension(empty, ".mp4")));
            }
        }

        [Fact]
        public void Convert_Jpeg_MakesAviWithSound_SkippingAndDoublingByTimestamp()
        {
            using (App app = new App())
            {
                Color[] colors = { Color.Red, Color.Lime, Color.Blue, Color.White, Color.Black, Color.Yellow, Color.Cyan };
                // Expected times 0, 500, 1000 (Blue is late: a second copy), 2000 (White keeps
                // at one interval early), 2500 (Black is early: the next image is dropped), 3000
                // (Cyan keeps at one interval late).
                long[] times = { 0, 500, 2000, 1500, 1000, 3000, 3500 };
                string src = Path.Combine(app.Dir, "cam.W2X");
                // The last argument matches App.Tone(7 * 400, 0) below, one block of audio per
                // image for the seven images.
                App.JpegW2X(src, colors, times, 400);
                app.Start(DatOff);
                app.Select(new[] { src });
                app.Convert();

                string avi = Path.Combine(app.Dir, "cam.avi");
                Assert.Equal("mjpeg,video\npcm_mulaw,audio", App.Probe(avi, "-show_entries stream=codec_name,codec_type"));
                // Scaling every frame down to one rgb24 pixel yields three bytes per frame, its
                // average colour.
                byte[] px = App.Run("ffmpeg", "-v error -i \"" + avi + "\" -vf scale=1:1 -f rawvideo -pix_fmt rgb24 -");
                // Each frame is mapped to the nearest input colour by squared RGB distance, which
                // tolerates JPEG colour drift.
                string seen = string.Join(",", Enumerable.Range(0, px.Length / 3).Select(i => colors.OrderBy(c =>
                    Math.Pow(c.R - px[3 * i], 2) + Math.Pow(c.G - px[3 * i + 1], 2) + Math.Pow(c.B - px[3 * i + 2], 2)).First().Name));
                // Blue appears twice and Yellow is dropped, as the timestamps above require.
                Assert.Equal("Red,Lime,Blue,Blue,White,Black,Cyan", seen);
                // Copying the audio out as raw mu-law must give back exactly the tone that was
                // written.
                Assert.Equal(App.Tone(7 * 400, 0), App.Run("ffmpeg", "-v error -i \"" + avi + "\" -map 0:a -c copy -f mulaw -"));
                Assert.Equal("1/1", app.Text("label_ConvFileNum"));
                // The folder /$W2 must not remain after the run.
                Assert.False(Directory.Exists("/$W2"));
            }
        }

        [Fact]
        public void Convert_RefusesWithoutFilesOrEncoder()
        {
            using (App app = new App())
            {
                string src = Path.Combine(app.Dir, "rec.w2x");
                App.H264W2X(src, 1, 1);
                // mp4ConvExe names an encoder that does not exist, so startup reports it and the
                // OK answer closes that message.
                app.Start(DatOff, "mp4ConvExe=none.exe");
                app.Answer("OK");
                app.WaitLog("[NG]  MP4/AVI変換プログラムがありません。");
                // With no files selected, the missing selection is reported first.
                app.Press("button_convert", "OK");
                app.WaitLog("[NG]　W2Xファイルが選択されていません。");
                app.Select(new[] { src });
                app.Press("button_convert", "OK");
                // Once a file is chosen, the missing encoder stops the conversion before any
                // confirmation window opens or any output is written.
                Assert.Contains("[NG]  MP4/AVI変換プログラムがありません。", app.Log().Last());
                Assert.DoesNotContain(app.Log(), l => l.Contains("変換確認メッセージ画面"));
                Assert.Empty(Directory.GetFiles(app.Dir, "*.mp4"));
            }
        }

        [Fact]
        public void Convert_RefusesMissingFolderAndForbiddenDrive()
        {
            using (App app = new App())
            {
                string src = Path.Combine(app.Dir, "cam.w2x");
                App.JpegW2X(src, new[] { Color.Red }, new long[] { 0 }, 400);
                string gone = Path.Combine(app.Dir, "gone");
                // The fixed folder points to a path that is never created, and only drives c and d
                // are allowed.
                app.Start("SaveCheckStatus=True\nSaveFolder=" + gone + "\nOverWriteCheckStatus=True\n", "Saveroot=c,d");
                // OK closes the startup warning about the missing folder.
                app.Answer("OK");
                app.WaitLog("[NG]　指定されている保存先フォルダ名(" + gone + ")は存在しません。");
                app.Select(new[] { src });
                // The missing folder ends the conversion instead of falling back to the source
                // folder.
                app.Convert("OK");
                app.WaitLog("[NG]　指定されている保存先フォルダ名(" + gone + ")は存在しないため変換を終了しました。");

                // Without a fixed folder the output goes beside the source, on "/", not in C,D.
                app.Press("button_setting", () => App.Until(() => app.Get<CheckBox>("checkBox_SaveFolder")).Checked = false, "閉じる");
                app.Convert("OK");
                app.WaitLog("[NG]　[ 保存先ドライブ:/  出力可能ドライブ:c,d ]  保存先ドライブには出力許可がされていません。");
                Assert.Empty(Directory.GetFiles(app.Dir, "*.avi"));
            }
        }

        [Fact]
        public void Overwrite_AskedWhenOutputExists()
        {
            using (App app = new App())
            {
                // Only cam.avi exists beforehand, so in a batch of both files just one output
                // clashes.
                string cam = Path.Combine(app.Dir, "cam.w2x"), rec = Path.Combine(app.Dir, "rec.w2x");
                string avi = Path.Combine(app.Dir, "cam.avi"), mp4 = Path.Combine(app.Dir, "rec.mp4");
                App.JpegW2X(cam, new[] { Color.Red, Color.Blue }, new long[] { 0, 500 }, 400);
                App.H264W2X(rec, 1, 1);
                File.WriteAllText(avi, "old");
                app.Start(DatOff);
                app.Select(new[] { cam, rec });

                // Several files: キャンセル converts nothing, いいえ keeps the existing output and
                // converts the rest, はい overwrites.
                app.Press("button_convert", () =>
                {
                    app.Answer("Yes");
                    Assert.Contains("同名のMP4/AVI ファイルが存在します。", App.Until(() => app.Get<Label>("label_OverWrite")).Text);
                }, "キャンセル");
                Assert.False(File.Exists(mp4));
                app.Convert("いいえ");
                Assert.Equal("old", File.ReadAllText(avi));
                // いいえ skipped only the clashing file; rec.mp4 was still made.
                Assert.True(File.Exists(mp4));
                app.WaitLog(avi + "　上書きなし");
                app.Convert("はい");
                // Probing a real video stream shows はい replaced the text file.
                Assert.Equal("mjpeg", App.Probe(avi, "-select_streams v -show_entries stream=codec_name"));

                // One file: キャンセル keeps it, はい overwrites.
                File.WriteAllText(avi, "old");
                app.Select(new[] { cam });
                app.Convert("キャンセル");
                Assert.Equal("old", File.ReadAllText(avi));
                app.Convert("はい");
                Assert.Equal("mjpeg", App.Probe(avi, "-select_streams v -show_entries stream=codec_name"));

                // はい holds for its own batch only, even one that fails (an image file without
                // images): いいえ next time keeps the files.
                string bad = Path.Combine(app.Dir, "bad.w2x");
                // The file holds only a short header with no images, so its conversion fails; はい
                // answers the overwrite question and OK the failure message.
                File.WriteAllText(bad, "JPGu");
                File.WriteAllText(Path.ChangeExtension(bad, ".avi"), "old");
                app.Select(new[] { bad });
                app.Convert("はい", "OK");
                File.WriteAllText(avi, "old");
                app.Select(new[] { cam, rec });
                // いいえ must be asked again and honoured, showing the earlier はい did not carry over.
                app.Convert("いいえ");
                Assert.Equal("old", File.ReadAllText(avi));
            }
        }

        [Fact]
        public void Stop_EndsBatch_RemovesOutputAndTemporaries()
        {
            using (App app = new App())
            {
                string big = Path.Combine(app.Dir, "big.w2x"), small = Path.Combine(app.Dir, "small.w2x");
                // The larger value makes the first recording take long enough to stop midway.
                App.H264W2X(big, 2, 2000);
                App.H264W2X(small, 1, 1);
                app.Start(DatOff);
                app.Select(new[] { big, small });
                app.Press("button_convert", "Yes");
                // Waiting for 1/2 makes sure the stop arrives while the first file is being
                // converted.
                App.Until(() => app.Text("label_ConvFileNum") == "1/2");
                // Yes confirms the stop.
                app.Press("button_ConvStop", "Yes");
                app.WaitLog("[OK]  変換中止　正常終了");
                App.Until(() => app.Text("label_Status") == "待機中");

                // After stopping, the label shows just the selected count.
                Assert.Equal("2", app.Text("label_ConvFileNum"));
                // Neither file's output is left, including the partly written one.
                Assert.Empty(Directory.GetFiles(app.Dir, "*.mp4"));
                Assert.Empty(Directory.GetFiles(app.Dir, "temp.*"));
            }
        }

        [Fact]
        public void Close_NoKeepsWindow_YesSavesSettings()
        {
            using (App app = new App())
            {
                app.Start(DatOff, "Saveroot=E");
                // No keeps the program open and is logged.
                app.Press("button_close", "No");
                app.WaitLog("[終了確認メッセージ画面]　いいえボタン入力");
                Assert.True(app.Ui(() => app.Main.Visible));

                // Deleting both files means Exit has to write them again for the checks below to
                // pass.
                File.Delete(Path.Combine(App.ExeDir, "W2X.dat"));
                File.Delete(Path.Combine(App.ExeDir, "W2X.ini"));
                // Setting the static just before exit shows Exit saves the current value rather
                // than the value read at start.
                Class_File_Load_Write.SaveFolder = app.Dir;
                app.Exit();
                Assert.Contains("SaveFolder=" + app.Dir, File.ReadAllLines(Path.Combine(App.ExeDir, "W2X.dat")));
                Assert.Contains("Saveroot=E", File.ReadAllLines(Path.Combine(App.ExeDir, "W2X.ini")));
                Assert.EndsWith("[終了確認メッセージ画面]　はいボタン入力　プログラム正常終了", app.Log().Last());
            }
        }

        [Fact]
        public void Help_OneWindowAtATime_AgainAfterClosing()
        {
            using (App app = new App())
            {
                app.Start(DatOff);
                Assert.True(app.Ui(() => app.Main.HelpButton));
                // OnHelpButtonClicked is protected, so reflection raises it on the UI thread; the
                // lambda returns how many help windows are open.
                Func<int> help = () => app.Ui(() =>
                {
                    typeof(Form).GetMethod("OnHelpButtonClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app.Main, new object[] { new CancelEventArgs() });
                    return Application.OpenForms.OfType<Form_Help>().Count();
                });
                Assert.Equal(1, help());
                // A second press while help is open must not open another window.
                Assert.Equal(1, help());
                app.Answer("閉じる");
                App.Until(() => App.Closed<Form_Help>(app));
                // After the window closes, help can be opened again.
                Assert.Equal(1, help());
                // Closes the help window before the App is disposed.
                app.Answer("閉じる");
            }
        }
    }
}
