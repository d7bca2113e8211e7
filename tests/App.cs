using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SYMELOR.Tests
{
    /// <summary>
    /// Runs W2X.exe's own Main on a UI thread, as a user starts it, and presses its buttons and
    /// answers its dialogs from the test thread. Each test gets a folder of its own for inputs
    /// and outputs.
    /// </summary>
    public sealed class App : IDisposable
    {
        public static readonly string ExeDir = Path.GetDirectoryName(typeof(Form_Main).Assembly.Location);
        static readonly string Shipped = File.ReadAllText(Path.Combine(ExeDir, "../../../../W2X.ini"));
        public readonly string Dir;
        public Form_Main Main;
        readonly List<Exception> errors = new List<Exception>();
        readonly HashSet<Tuple<Form, string>> pressed = new HashSet<Tuple<Form, string>>();
        Thread ui;

        public static App Current;

        /// <summary>The test's folder stays between runs, emptied: the file dialog opens in the
        /// folder it last used, and shows an error when that folder is gone.</summary>
        public App([CallerMemberName] string test = "")
        {
            Current = this;
            Dir = Path.Combine(Path.GetTempPath(), "w2xtest", test);
            Empty();
        }

        void Empty()
        {
            if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
            Directory.CreateDirectory(Dir);
        }

        /// <summary>Writes the .dat (null keeps the one there) and the shipped .ini with the given
        /// "key=value" lines in place, then starts the program and waits for its window.</summary>
        public void Start(string dat, params string[] ini)
        {
            if (dat != null) File.WriteAllText(Path.Combine(ExeDir, "W2X.dat"), dat);
            string text = Shipped;
            foreach (string kv in ini)
            {
                text = Regex.Replace(text, "(?m)^" + kv.Split('=')[0] + "=.*$", m => kv);
            }
            File.WriteAllText(Path.Combine(ExeDir, "W2X.ini"), text);
            // A new process starts with these empty.
            Form_Main.LogLines.Clear();
            Form_Main.SelectFileNames.Clear();
            Form_Main.SelectFileNum = 0;
            Form_Main.HelpViewFlag = 0;
            ui = new Thread(() =>
            {
                Application.ThreadException += (s, e) => errors.Add(e.Exception);
                typeof(Form_Main).Assembly.EntryPoint.Invoke(null, null);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Main = Until(() => Application.OpenForms.OfType<Form_Main>().FirstOrDefault());
            WaitLog("[MAIN画面]　MP4変換プログラム起動");
        }

        public static T Until<T>(Func<T> f, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            Exception last = null;
            while (DateTime.Now < end)
            {
                try
                {
                    T v = f();
                    if (v != null && !v.Equals(false)) return v;
                }
                catch (Exception e)
                {
                    last = e;
                }
                Thread.Sleep(100);
            }
            string open = "";
            try
            {
                open = Current.Diag();
            }
            catch (Exception) { }
            throw new TimeoutException("not reached in time; open: " + open, last);
        }

        /// <summary>The open windows of this program's UI thread; call it on that thread.</summary>
        static Form[] Forms()
        {
            return Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired).ToArray();
        }

        public T Ui<T>(Func<T> f)
        {
            return (T)Main.Invoke(f);
        }

        public T Get<T>(string name) where T : Control
        {
            return Ui(() => (T)Main.Controls.Find(name, true).Concat(Forms().SelectMany(f => f.Controls.Find(name, true))).First());
        }

        public string Text(string name)
        {
            return Ui(() => Get<Control>(name).Text);
        }

        /// <summary>Presses a button of the main window, gives the answers to the windows it opens,
        /// and waits until its handler has returned.</summary>
        public void Press(string name, params string[] answers)
        {
            Press(name, () => { }, answers);
        }

        public void Press(string name, Action opened, params string[] answers)
        {
            Button b = Get<Button>(name);
            bool done = false;
            EventHandler h = (s, e) => done = true;
            Ui(() => { b.Click += h; return true; });
            Main.BeginInvoke(new Action(b.PerformClick));
            opened();
            foreach (string a in answers) Answer(a);
            Until(() => done);
            Ui(() => { b.Click -= h; return true; });
        }

        /// <summary>Waits until the window on top, other than the main one, has a visible button of
        /// this text (a message box's "Yes" or a form's "はい"), presses it and returns the window.
        /// A button counts once until its window is hidden: the file dialog's window comes back
        /// for the next selection.</summary>
        public Form Answer(string button)
        {
            return Until(() => Ui(() =>
            {
                Form f = Forms().LastOrDefault(x => x != Main && x.Visible);
                Button b = f == null ? null : f.Controls.OfType<Button>().FirstOrDefault(x => x.Text == button && x.Visible);
                if (b == null || !pressed.Add(Tuple.Create(f, button))) return null;
                f.VisibleChanged += (s, e) => pressed.RemoveWhere(p => p.Item1 == f && !f.Visible);
                f.BeginInvoke(new Action(b.PerformClick));
                return f;
            }));
        }

        /// <summary>The open windows and the text of a message box, for a failure's message.</summary>
        public string Diag()
        {
            FieldInfo text = Type.GetType("System.Windows.Forms.MessageBox+MessageBoxForm, System.Windows.Forms").GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return Ui(() => string.Join("; ", Forms().Select(f => f.Text + " " + (text.DeclaringType.IsInstanceOfType(f) ? text.GetValue(f) : ""))));
        }

        /// <summary>Picks the files in the file dialog of 画像選択, typed into its file name box.</summary>
        public void Select(string[] files, params string[] answers)
        {
            Press("button_w2XFileSelection", () =>
            {
                Form d = Until(() => Ui(() => Forms().FirstOrDefault(f => f.Visible && f.Controls.OfType<Button>().Any(b => b.Text == "Open"))));
                Ui(() => d.Controls.OfType<ComboBox>().ElementAt(1).Text = string.Join(" ", files.Select(f => "\"" + f + "\"")));
                Answer("Open");
            }, answers);
        }

        /// <summary>Presses 変換, Yes and the given answers, then waits for the end of the batch.</summary>
        public void Convert(params string[] answers)
        {
            Press("button_convert", new[] { "Yes" }.Concat(answers).ToArray());
            Until(() => Ui(() => Get<Button>("button_w2XFileSelection").Enabled && Text("label_Status") == "待機中"));
        }

        /// <summary>Walks the tree of the folder dialog down to the folder, selects it, presses OK,
        /// and waits until the settings screen shows it.</summary>
        public void PickFolder(string path)
        {
            string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            Until(() => Ui(() =>
            {
                TreeView tv = Forms().SelectMany(f => f.Controls.OfType<TreeView>()).FirstOrDefault();
                if (tv == null) return false;
                TreeNode n = tv.Nodes[0].Nodes.Cast<TreeNode>().First(k => k.Text == "My Computer");
                n.Expand();
                n = n.Nodes.Cast<TreeNode>().First(k => { k.Expand(); return k.Nodes.Cast<TreeNode>().Any(c => c.Text == parts[0]); });
                foreach (string part in parts)
                {
                    n = n.Nodes.Cast<TreeNode>().First(k => k.Text == part);
                    n.Expand();
                }
                tv.SelectedNode = n;
                return true;
            }));
            Answer("OK");
            Until(() => Text("label_SaveFolder") == path);
        }

        public static bool Closed<T>(App app) where T : Form
        {
            return app.Ui(() => !Application.OpenForms.OfType<T>().Any());
        }

        /// <summary>The log lines since the program last started.</summary>
        public string[] Log()
        {
            string[] lines;
            lock (Form_Main.objLock) lines = Form_Main.LogLines.Cast<string>().ToArray();
            return lines.Skip(Array.FindLastIndex(lines, l => l.EndsWith("バージョン　1.1.0.0"))).ToArray();
        }

        public void WaitLog(string part)
        {
            Until(() => Log().Any(l => l.Contains(part)));
        }

        /// <summary>Closes the main window with 閉じる and Yes, and waits for the program to end.</summary>
        public void Exit()
        {
            Main.BeginInvoke(new Action(Get<Button>("button_close").PerformClick));
            Answer("Yes");
            Assert.True(ui.Join(30000));
            ui = null;
        }

        public void Dispose()
        {
            if (ui != null)
            {
                Main.BeginInvoke(new Action(Main.Close));
                Answer("Yes");
                ui.Join(30000);
            }
            Empty();
            Assert.Empty(errors);
        }

        /// <summary>Runs a program of this machine and returns what it printed.</summary>
        public static byte[] Run(string exe, string args)
        {
            ProcessStartInfo si = new ProcessStartInfo(exe, args) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(si))
            {
                MemoryStream ms = new MemoryStream();
                p.StandardOutput.BaseStream.CopyTo(ms);
                p.WaitForExit();
                return ms.ToArray();
            }
        }

        public static string Probe(string file, string args)
        {
            return Encoding.ASCII.GetString(Run("ffprobe", "-v error " + args + " -of csv=p=0 \"" + file + "\"")).Trim();
        }

        /// <summary>μ-law bytes of a tone, never FF nor 00.</summary>
        public static byte[] Tone(int n, int offset)
        {
            return Enumerable.Range(offset, n).Select(i => (byte)(0x80 + (int)(60 * Math.Sin(i * 0.3)))).ToArray();
        }

        /// <summary>A JPEG of one colour written by System.Drawing, with a comment segment holding
        /// "W2TIME=&lt;hex ms&gt;" after its start-of-image marker.</summary>
        public static byte[] Jpeg(Color c, long ms)
        {
            using (Bitmap bmp = new Bitmap(64, 48))
            using (MemoryStream s = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bmp)) g.Clear(c);
                bmp.Save(s, ImageFormat.Jpeg);
                byte[] j = s.ToArray();
                byte[] text = Encoding.ASCII.GetBytes("W2TIME=" + ms.ToString("X") + "\0");
                return j.Take(2).Concat(new byte[] { 0xff, 0xfe, 0, (byte)(text.Length + 2) }).Concat(text).Concat(j.Skip(2)).ToArray();
            }
        }

        /// <summary>A JPEG W2X: "JPGu", then per image its JPEG and an FF F8 … FF F9 audio frame.</summary>
        public static void JpegW2X(string path, Color[] colors, long[] times, int audio)
        {
            MemoryStream w = new MemoryStream();
            w.Write(Encoding.ASCII.GetBytes("JPGu"), 0, 4);
            for (int i = 0; i < colors.Length; i++)
            {
                byte[] j = Jpeg(colors[i], times[i]);
                w.Write(j, 0, j.Length);
                w.Write(new byte[] { 0xff, 0xf8 }, 0, 2);
                w.Write(Tone(audio, i * audio), 0, audio);
                w.Write(new byte[] { 0xff, 0xf9 }, 0, 2);
            }
            File.WriteAllBytes(path, w.ToArray());
        }

        /// <summary>An H.264 W2X: a testsrc stream from ffmpeg (libx264, Annex B) cut at each
        /// 00 00 00 01, each unit followed by an audio unit 00 00 00 02 with 320 μ-law bytes.
        /// Returns the number of frames.</summary>
        public static int H264W2X(string path, int seconds, int copies)
        {
            string h264 = path + ".h264";
            Run("ffmpeg", "-v error -y -nostdin -f lavfi -i testsrc=size=160x120:rate=25 -t " + seconds + " -c:v libx264 -f h264 \"" + h264 + "\"");
            byte[] d = File.ReadAllBytes(h264);
            File.Delete(h264);
            List<int> starts = new List<int>();
            for (int i = 0; i + 3 < d.Length; i++)
            {
                if (d[i] == 0 && d[i + 1] == 0 && d[i + 2] == 0 && d[i + 3] == 1) starts.Add(i);
            }
            starts.Add(d.Length);
            using (FileStream w = new FileStream(path, FileMode.Create))
            {
                for (int c = 0; c < copies; c++)
                {
                    for (int k = 0; k + 1 < starts.Count; k++)
                    {
                        w.Write(d, starts[k], starts[k + 1] - starts[k]);
                        w.Write(new byte[] { 0, 0, 0, 2 }, 0, 4);
                        w.Write(Tone(320, k * 320), 0, 320);
                    }
                }
            }
            return seconds * 25;
        }
    }
}
