// Replacement for the Bridge framework's BRGEnvironments, written from its callers in DTS.
using System;
using System.IO;

namespace lorrevia.com.Bridge.Common
{
    /// <summary>
    /// システムごとの環境(フォルダ、コンピュータの識別子)
    /// </summary>
    public class BRGEnvironments
    {
        /// <summary>
        /// システムのフォルダをプログラムの基準フォルダの下に作成します
        /// </summary>
        /// <param name="inSystemCD">システムCD</param>
        public BRGEnvironments(string inSystemCD)
        {
            string w_SystemFolderPath = Path.Combine(AppContext.BaseDirectory, inSystemCD);
            this.INIFileFolderPath = Directory.CreateDirectory(Path.Combine(w_SystemFolderPath, "INI")).FullName;
            this.LogFolderPath = Directory.CreateDirectory(Path.Combine(w_SystemFolderPath, "Log")).FullName;
            this.TempFolderPath = Directory.CreateDirectory(Path.Combine(w_SystemFolderPath, "Temp")).FullName;
        }

        /// <summary>
        /// INIファイルのフォルダ
        /// </summary>
        public string INIFileFolderPath { get; private set; }

        /// <summary>
        /// Logのフォルダ
        /// </summary>
        public string LogFolderPath { get; private set; }

        /// <summary>
        /// Tempのフォルダ
        /// </summary>
        public string TempFolderPath { get; private set; }

        /// <summary>
        /// コンピュータの識別子(/etc/machine-id、無い場合はマシン名)
        /// </summary>
        public static string MyComputerSID
        {
            get
            {
                return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
            }
        }
    }
}
