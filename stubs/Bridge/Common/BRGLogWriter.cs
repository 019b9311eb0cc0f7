// Replacement for the Bridge framework's BRGLogWriter, written from its callers in DTS.
// The log is "<SystemCD>.log" in the system's Log folder; standard error stands in for the event log.
using System;
using System.IO;

namespace lorrevia.com.Bridge.Common
{
    /// <summary>
    /// Log出力制御クラス
    /// </summary>
    public class BRGLogWriter
    {
        /// <summary>
        /// 書き込みの排他用
        /// </summary>
        private static readonly object s_Lock = new object();

        /// <summary>
        /// Logファイルのパス
        /// </summary>
        private string m_LogFilePath;

        /// <summary>
        /// システムのLogを書くインスタンスを作成する(最初のものはFirstBRGLogWriter)
        /// </summary>
        /// <param name="inSystemCD">システムCD</param>
        public BRGLogWriter(string inSystemCD)
        {
            this.m_LogFilePath = Path.Combine(new BRGEnvironments(inSystemCD).LogFolderPath, inSystemCD + ".log");
            lock (s_Lock)
            {
                FirstBRGLogWriter = FirstBRGLogWriter ?? this;
            }
        }

        /// <summary>
        /// プログラムが最初に作成したインスタンス
        /// </summary>
        public static BRGLogWriter FirstBRGLogWriter { get; private set; }

        /// <summary>
        /// イベントログにSubModuleを出力しない
        /// </summary>
        public bool OmitSubModuleInEventLog { get; set; }

        /// <summary>
        /// Informationログを出力
        /// </summary>
        public void WriteLogInformationMessage(string inSubModule, string inDetail, BRGResource inResource, int inMessageCD, params string[] inMessageValues)
        {
            this.doWrite("Information", inSubModule, inDetail, inResource, inMessageCD, inMessageValues);
        }

        /// <summary>
        /// Warningログを出力
        /// </summary>
        public void WriteLogWarningMessage(string inSubModule, string inDetail, BRGResource inResource, int inMessageCD, params string[] inMessageValues)
        {
            this.doWrite("Warning", inSubModule, inDetail, inResource, inMessageCD, inMessageValues);
        }

        /// <summary>
        /// Errorログを出力
        /// </summary>
        public void WriteLogErrorMessage(string inSubModule, string inDetail, BRGResource inResource, int inMessageCD, params string[] inMessageValues)
        {
            this.doWrite("Error", inSubModule, inDetail, inResource, inMessageCD, inMessageValues);
        }

        /// <summary>
        /// Logファイルに書き、Information以外はイベントログ(標準エラー)にも出力します
        /// </summary>
        /// <param name="inDetail">付加情報(nullは無し)</param>
        private void doWrite(string inLevel, string inSubModule, string inDetail, BRGResource inResource, int inMessageCD, string[] inMessageValues)
        {
            string w_Text = inResource.GetMessageText(inMessageCD);
            string w_Message = (w_Text == null ? string.Join(" ", inMessageValues) : string.Format(w_Text, inMessageValues)) +
                (inDetail == null ? string.Empty : " " + inDetail);
            lock (s_Lock)
            {
                File.AppendAllText(this.m_LogFilePath,
                    string.Join("\t", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"), inLevel, inSubModule, inMessageCD, w_Message) + Environment.NewLine);
                if (inLevel != "Information")
                {
                    Console.Error.WriteLine(inLevel + "\t" + (this.OmitSubModuleInEventLog ? string.Empty : inSubModule + "\t") + inMessageCD + "\t" + w_Message);
                }
            }
        }
    }
}
