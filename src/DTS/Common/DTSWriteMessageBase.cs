/*
 * Abstract base that gives derived classes shared log output through the first BRGLogWriter and
 * the DTSCommon message resource. Each Write method tags the entry with a sub-module string. That
 * string is built from the derived class's MethodName, the caller-supplied thread name and the
 * current managed thread ID. The method then passes the message code and values to the writer at
 * the matching level. The exception variants use fixed codes: 9998 for warnings and 9999 for
 * errors, each with the message and the exception text as the two values.
 */
using System;
using System.Threading;
using lorrevia.com.Bridge.Common;
using lorrevia.com.DTS.Resource;

namespace lorrevia.com.DTS.Common
{
    /// <summary>
    /// 基本のLogクラス
    /// </summary>
    public abstract class DTSWriteMessageBase : DisposeBase
    {
        /// <summary>
        /// MethodName
        /// </summary>
        public abstract string MethodName
        {
            // Each derived class supplies this name, and it is the first part of every sub-module
            // string this base writes.
            get;
        }

        /// <summary>
        /// Log出力制御クラス
        /// </summary>
        public BRGLogWriter BRGLogWriter
        {
            get;
            protected set;
        }

        /// <summary>
        /// DTSResource
        /// </summary>
        public DTSResource DTSResource_DTSCommon
        {
            get;
            protected set;
        }

        /// <summary>
        /// Program/WinSrvのThreadを利用しているクラスが継承するクラス
        /// </summary>
        public DTSWriteMessageBase() : base()
        {
            // DTSCommon

            this.BRGLogWriter = BRGLogWriter.FirstBRGLogWriter;
            // This is set in the constructor, before any Write method can run, so every entry
            // written through this object sees the setting.
            this.BRGLogWriter.OmitSubModuleInEventLog = true;
            // Message codes passed to every Write method are looked up in this DTSCommon resource,
            // not in a resource of the derived class.
            this.DTSResource_DTSCommon = new DTSResource("DTSCommon");
        }

        /// <summary>
        /// Informationログを出力
        /// </summary>
        /// <param name="inThreadName">ThreadName(派生クラスが管理するスレッド名)</param>
        /// <param name="inMessageCD">MessageCD</param>
        /// <param name="inMessageValues">置き換え文字列</param>
        public void WriteInformationMessage(string inThreadName, int inMessageCD, params string[] inMessageValues)
        {
            // inMessageValues are the replacement strings for the message stored under
            // inMessageCD, and they are passed on unchanged.
            this.BRGLogWriter.WriteLogInformationMessage(
                this.doGetMessageSubModule(inThreadName),
                null,
                this.DTSResource_DTSCommon,
                inMessageCD,
                inMessageValues);
        }

        /// <summary>
        /// Warning(警告)ログを出力
        /// </summary>
        /// <param name="inThreadName">ThreadName(派生クラスが管理するスレッド名)</param>
        /// <param name="inMessageCD">MessageCD</param>
        /// <param name="inMessageValues">置き換え文字列</param>
        public void WriteWarningMessage(string inThreadName, int inMessageCD, params string[] inMessageValues)
        {
            this.BRGLogWriter.WriteLogWarningMessage(
                this.doGetMessageSubModule(inThreadName),
                null,
                this.DTSResource_DTSCommon,
                inMessageCD,
                inMessageValues);
        }

        /// <summary>
        /// Warning(警告)ログを出力
        /// </summary>
        /// <param name="inThreadName">ThreadName(派生クラスが管理するスレッド名)</param>
        /// <param name="inMessage">メッセージ</param>
        /// <param name="inException">原因となったException</param>
        public void WriteWarningExceptionMessage(string inThreadName, string inMessage, Exception inException)
        {
            // Code 9998 receives two values: the caller's message, and the text that
            // UserException.GetExceptionMessage builds from the exception.
            this.BRGLogWriter.WriteLogWarningMessage(
                this.doGetMessageSubModule(inThreadName),
                null,
                this.DTSResource_DTSCommon,
                9998,
                inMessage,
                UserException.GetExceptionMessage(inException));
        }

        /// <summary>
        /// Error(エラー)ログを出力
        /// </summary>
        /// <param name="inThreadName">ThreadName(派生クラスが管理するスレッド名)</param>
        /// <param name="inMessageCD">MessageCD</param>
        /// <param name="inMessageValues">置き換え文字列</param>
        public void WriteErrorMessage(string inThreadName, int inMessageCD, params string[] inMessageValues)
        {
            this.BRGLogWriter.WriteLogErrorMessage(
                this.doGetMessageSubModule(inThreadName),
                null,
                this.DTSResource_DTSCommon,
                inMessageCD,
                inMessageValues);
        }

        /// <summary>
        /// Error(エラー)ログを出力
        /// </summary>
        /// <param name="inThreadName">ThreadName(派生クラスが管理するスレッド名)</param>
        /// <param name="inMessage">メッセージ</param>
        /// <param name="inException">原因となったException</param>
        public void WriteErrorExceptionMessage(string inThreadName, string inMessage, Exception inException)
        {
            // Same layout as the warning variant, but at error level under code 9999.
            this.BRGLogWriter.WriteLogErrorMessage(
                this.doGetMessageSubModule(inThreadName),
                null,
                this.DTSResource_DTSCommon,
                9999,
                inMessage,
                UserException.GetExceptionMessage(inException));
        }

        /// <summary>
        /// LogのメッセージにつけるSubModuleを取得します。
        /// </summary>
        /// <param name="inThreadName">ThreadName(派生クラスが管理するスレッド名)</param>
        /// <returns>SubModuleに表示する文字列</returns>
        private string doGetMessageSubModule(string inThreadName)
        {
            int w_CurrentThreadID = Thread.CurrentThread.ManagedThreadId;
            // For example, MethodName UCSAPIControl, thread name CallAPI and managed thread ID 7
            // give UCSAPIControl/CallAPI(7), which separates entries from concurrent threads.
            return string.Format("{0}/{1}({2})", MethodName, inThreadName, w_CurrentThreadID.ToString());
        }
    }
}
