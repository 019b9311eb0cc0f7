// Replacement for the Bridge framework's DisposeBase, written from its callers in DTS.
using System;
using System.Collections.Generic;

namespace lorrevia.com.Bridge.Common
{
    /// <summary>
    /// 解放メソッド
    /// </summary>
    public delegate void ReleaseMethod();

    /// <summary>
    /// 登録した解放メソッドをDisposeで一度だけ実行するクラス
    /// </summary>
    public abstract class DisposeBase : IDisposable
    {
        /// <summary>
        /// 解放メソッド(解放済みはnull)
        /// </summary>
        private List<ReleaseMethod> m_ReleaseMethods = new List<ReleaseMethod>();

        /// <summary>
        /// 解放メソッドを登録します
        /// </summary>
        protected void AddRelease(ReleaseMethod inReleaseMethod)
        {
            this.m_ReleaseMethods.Add(inReleaseMethod);
        }

        /// <summary>
        /// 登録した解放メソッドを実行します
        /// </summary>
        public void Dispose()
        {
            List<ReleaseMethod> w_ReleaseMethods = this.m_ReleaseMethods;
            this.m_ReleaseMethods = null;
            if (w_ReleaseMethods != null)
            {
                w_ReleaseMethods.ForEach(w_ReleaseMethod => w_ReleaseMethod());
            }
        }
    }
}
