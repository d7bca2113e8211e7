/*
 * Keeps two groups of settings in static fields and moves them to and from two "key=value" text
 * files next to the running assembly. ini_Load and dat_Load parse a file with Load and fetch each
 * known key through Value. A missing file or key leaves the field's current value in place. The
 * Write methods rewrite a file from its fields. Until a Load runs, the fields hold their
 * initializer values.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

namespace SYMELOR
{
    /// <summary>
    /// The settings beside the exe: the .ini holds the installation's settings, the .dat the
    /// user's choices on the settings screen. Both are plain "key=value" lines. A missing file or
    /// key keeps the default below.
    /// </summary>
    public static class Class_File_Load_Write
    {
        //datファイル（設定画面の選択内容）
        public static bool SaveCheckStatus = false;         //保存先フォルダ指定
        public static string SaveFolder = "";               //保存先フォルダ
        public static bool OverWriteCheckStatus = true;     //上書き確認

        //iniファイル（インストール時の設定）
        public static string Saveroot = "";                 //出力可能ドライブ（カンマ区切り）
        public static string mp4ConvExe = "ffmpeg.exe";     //SYSTEMフォルダ内のMP4/AVI変換プログラム
        public static string Augument = "";                 //{0} H.264 {1} WAV {2} MP4
        public static string Arg_JPGTOAVI = "";             //{0} JPEGフォルダ {1} WAV {2} AVI

        /// <summary>
        /// Same folder and name as the running assembly with only the extension swapped, e.g.
        /// C:\Tool\W2X.exe gives C:\Tool\W2X.ini; the .dat path below follows the same rule.
        /// </summary>
        private static string m_Inifile = Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, ".ini");
        private static string m_Datfile = Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, ".dat");

        //iniファイル読み込み
        public static void ini_Load()
        {
            Dictionary<string, string> d = Load(m_Inifile);
            Saveroot = Value(d, "Saveroot", Saveroot);
            mp4ConvExe = Value(d, "mp4ConvExe", mp4ConvExe);
            Augument = Value(d, "Augument", Augument);
            Arg_JPGTOAVI = Value(d, "Arg_JPGTOAVI", Arg_JPGTOAVI);
        }

        //iniファイル書き込み
        public static void ini_Write()
        {
            // Rewrites the whole file from the four fields, so any other keys or lines in the .ini
            // are dropped.
            File.WriteAllLines(m_Inifile, new string[] {
                "Saveroot=" + Saveroot,
                "mp4ConvExe=" + mp4ConvExe,
                "Augument=" + Augument,
                "Arg_JPGTOAVI=" + Arg_JPGTOAVI });
        }

        //datファイル読み込み
        public static void dat_Load()
        {
            Dictionary<string, string> d = Load(m_Datfile);
            // Booleans are saved with bool.ToString as "True" or "False", so lowercasing and
            // comparing with "true" reads them back; any other text gives false, and a missing key
            // falls back to the current value's own text.
            SaveCheckStatus = Value(d, "SaveCheckStatus", SaveCheckStatus.ToString()).ToLower() == "true";
            SaveFolder = Value(d, "SaveFolder", SaveFolder);
            OverWriteCheckStatus = Value(d, "OverWriteCheckStatus", OverWriteCheckStatus.ToString()).ToLower() == "true";
        }

        //datファイル書き込み
        public static void dat_Write()
        {
            File.WriteAllLines(m_Datfile, new string[] {
                "SaveCheckStatus=" + SaveCheckStatus,
                "SaveFolder=" + SaveFolder,
                "OverWriteCheckStatus=" + OverWriteCheckStatus });
        }

        //"key=value" 行の読み込み（ファイルがなければ空）
        private static Dictionary<string, string> Load(string file)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int n = line.IndexOf('=');
                    // n > 0 skips lines without '=' and lines that start with it. Splitting at the
                    // first '=' lets the value hold more, e.g. "Augument=-i {0} -x=1" gives the
                    // value "-i {0} -x=1"; a repeated key keeps its last value.
                    if (n > 0)
                    {
                        d[line.Substring(0, n).Trim()] = line.Substring(n + 1).Trim();
                    }
                }
            }
            return d;
        }

        private static string Value(Dictionary<string, string> d, string key, string def)
        {
            string v;
            return d.TryGetValue(key, out v) ? v : def;
        }
    }
}
