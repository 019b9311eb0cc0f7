// Replacement for the Bridge framework's WaitMutex, written from its callers in DTS.
using System;
using System.Threading;

namespace lorrevia.com.Bridge.Common
{
    /// <summary>
    /// 名前付きMutexを取得し、Disposeで解放します
    /// </summary>
    public class WaitMutex : IDisposable
    {
        /// <summary>
        /// Mutex
        /// </summary>
        private Mutex m_Mutex;

        /// <summary>
        /// 名前付きMutexの取得を待ちます
        /// </summary>
        /// <param name="inName">Mutex名</param>
        public WaitMutex(string inName)
        {
            this.m_Mutex = new Mutex(false, inName);
            this.m_Mutex.WaitOne();
        }

        /// <summary>
        /// Mutexを解放します
        /// </summary>
        public void Dispose()
        {
            this.m_Mutex.ReleaseMutex();
            this.m_Mutex.Dispose();
        }
    }
}
