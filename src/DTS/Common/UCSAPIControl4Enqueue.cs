/*
 * Wraps a command-mode UCSAPIControl, built from relay INI settings with bad requests thrown, to
 * send GET requests with retry. Get stores the URL and argument dictionary in fields and hands
 * doCallAPI_Get to CallAPI_RetryControl. That method calls it once per attempt with the current
 * client. CheckUnauthorized lets callers test whether an exception is a 401 REST error.
 */
using System;
using System.Collections.Generic;

using lorrevia.com.Bridge.Common;
using lorrevia.com.Bridge.Rest;
using lorrevia.com.UCS.Relay.Common;
using lorrevia.com.UCS.Rest;

namespace lorrevia.com.DTS.Common
{
    /// <summary>
    /// UCSAPIControlを利用し、GetメソッドでAPIを実行するクラス
    /// </summary>
    public class UCSAPIControl4Enqueue : DisposeBase
    {
        #region private変数

        /// <summary>
        /// UCSAPIControl
        /// </summary>
        private UCSAPIControl m_UCSAPIControl;

        /// <summary>
        /// URI
        /// </summary>
        private string m_URI;

        /// <summary>
        /// UCSに要求するときに含める引数の辞書
        /// </summary>
        private Dictionary<string, string> m_ArgumentDictionary;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// API Controllerの機能を提供するクラス
        /// </summary>
        /// <param name="inINIRelayENV">中継INIファイルの情報</param>
        public UCSAPIControl4Enqueue(INIRelayENV inINIRelayENV)
            : base()
        {
            // Disposing this object disposes the inner UCSAPIControl, which in turn disposes its
            // REST client.
            this.AddRelease(new ReleaseMethod(this.doRelease));

            // UCSAPIControlをインスタンス化

            this.m_UCSAPIControl = new UCSAPIControl(inINIRelayENV);
        }

        #endregion

        #region doRelease

        /// <summary>
        /// 本クラスの解放
        /// </summary>
        private void doRelease()
        {
            // The null check and reset let the release run more than once without error.
            if (this.m_UCSAPIControl != null)
            {
                this.m_UCSAPIControl.Dispose();
                this.m_UCSAPIControl = null;
            }
        }

        #endregion

        #region GetメソッドによるAccess

        /// <summary>
        /// Proxy側にGetメソッドでAccessし、情報を取得します
        /// </summary>
        /// <param name="inURL">URL</param>
        /// <param name="inArgumentDictionary">ユーザ辞書</param>
        /// <returns>UCSResultInfo</returns>
        public UCSResultInfo Get(string inURL, Dictionary<string, string> inArgumentDictionary)
        {
            // 情報保持

            this.m_URI = inURL;
            // The request is kept in fields because the delegate receives only the client, and
            // each retry reads the same URL and arguments from here.
            this.m_ArgumentDictionary = inArgumentDictionary;

            // API実行

            return this.m_UCSAPIControl.CallAPI_RetryControl(this.doCallAPI_Get);
        }

        /// <summary>
        /// API実行
        /// </summary>
        /// <param name="inUCSRestClient">UCSRestClient</param>
        /// <returns>UCSResultInfo</returns>
        private UCSResultInfo doCallAPI_Get(UCSRestClient inUCSRestClient)
        {
            // This runs once per attempt, and a failure here is retried or rethrown by
            // CallAPI_RetryControl, not by this method.
            return inUCSRestClient.Get(this.m_URI, this.m_ArgumentDictionary);
        }

        #endregion

        #region Checkメソッド

        /// <summary>
        /// 例外がUnauthorized(401)のBRGRestExceptionであるかを判定します
        /// </summary>
        /// <param name="inException">例外の結果</param>
        /// <returns>判定結果(true:認証エラー/false：認証エラー以外)</returns>
        public static bool CheckUnauthorized(Exception inException)
        {
            // Return Check

            if (inException == null)
            {
                // A null exception, or any exception type other than BRGRestException, gives
                // false. Only a BRGRestException whose result has HTTP status 401 gives true.
                return false;
            }

            // BRGRestException判定

            if (!(inException is BRGRestException))
            {
                return false;
            }

            // HttpStatusCode Unauthorized判定（401判定）

            if (((BRGRestException)inException).BRGResultInfo.HttpStatus != System.Net.HttpStatusCode.Unauthorized)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
