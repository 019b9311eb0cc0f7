using System;
using System.Text;

using lorrevia.com.Bridge.Common;
using lorrevia.com.Bridge.Rest;
using lorrevia.com.UCS.Relay.Common;
using lorrevia.com.UCS.Rest;

namespace lorrevia.com.DTS.Common
{
    public class UCSAPIControl : DTSWriteMessageBase
    {
        #region private変数

        /// <summary>
        /// UCSRestClient
        /// </summary>
        private UCSRestClient m_UCSRestClient;

        #endregion

        #region 保持プロパティ

        /// <summary>
        /// UCSRelayClientのINI情報
        /// </summary>
        public INIRelayENV INIRelayENV
        {
            get;
            private set;
        }

        /// <summary>
        /// API機能のAccess権の最上位CD
        /// 通常の管理システムのCommand実行ではNull
        /// </summary>
        public string APIPrimaryOwnerCD
        {
            get;
            private set;
        }

        /// <summary>
        /// API機能のAPIAccessID
        /// 通常の管理システムのCommand実行ではNull
        /// </summary>
        public string APIAccessID
        {
            get;
            private set;
        }

        /// <summary>
        /// API機能のAPIAccessPassword
        /// 通常の管理システムのCommand実行ではNull
        /// </summary>
        public string APIAccessPassword
        {
            get;
            private set;
        }

        /// <summary>
        /// API機能のBadRequest例外の発生制限
        /// trueの場合にBadRequestを返却されると例外を発生する
        /// falseの場合はBadRequestを無視してResultCDを返却する
        /// </summary>
        public bool BadRequest2Throw
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// MethodName
        /// </summary>
        public override string MethodName
        {
            get
            {
                return "UCSAPIControl";
            }
        }

        /// <summary>
        /// API機能用のコンストラクタ(UDA)(ACLの最上位ユーザーID等を指定可能)
        /// </summary>
        /// <param name="inAPIPrimaryOwnerCD">最上位Owner企業CD</param>
        /// <param name="inAPIAccessID">管理系専用API用のID</param>
        /// <param name="inAPIAccessPassword">管理系専用API用のPW</param>
        public UCSAPIControl(string inAPIPrimaryOwnerCD, string inAPIAccessID, string inAPIAccessPassword)
            : this(true, inAPIPrimaryOwnerCD, inAPIAccessID, inAPIAccessPassword)
        {
        }

        /// <summary>
        /// API機能用のコンストラクタ(UDA)(ACLの最上位ユーザーID等を指定可能)
        /// </summary>
        /// <param name="inBadRequest2Throw">BadRequest時に例外とするかの有無(false時はResultCD返却)</param>
        /// <param name="inAPIPrimaryOwnerCD">最上位Owner企業CD</param>
        /// <param name="inAPIAccessID">管理系専用API用のID</param>
        /// <param name="inAPIAccessPassword">管理系専用API用のPW</param>
        public UCSAPIControl(bool inBadRequest2Throw, string inAPIPrimaryOwnerCD, string inAPIAccessID, string inAPIAccessPassword)
            : base()
        {
            // Registering doRelease makes Dispose of this object also dispose the current
            // UCSRestClient, and the command-mode constructor does the same.
            this.AddRelease(new ReleaseMethod(this.doRelease));

            // 情報保持

            this.BadRequest2Throw = inBadRequest2Throw;
            this.APIPrimaryOwnerCD = inAPIPrimaryOwnerCD;
            this.APIAccessID = inAPIAccessID;
            this.APIAccessPassword = inAPIAccessPassword;

            // UCSRestClient

            this.m_UCSRestClient = null;
        }

        /// <summary>
        /// Command向け用のコンストラクタ
        /// </summary>
        /// <param name="inINIRelayENV">中継INIファイルの情報</param>
        public UCSAPIControl(INIRelayENV inINIRelayENV)
            :this(inINIRelayENV, true)
        {
        }

        /// <summary>
        /// Command向け用のコンストラクタ
        /// </summary>
        /// <param name="inINIRelayENV">中継INIファイルの情報</param>
        public UCSAPIControl(INIRelayENV inINIRelayENV, bool inBadRequest2Throw)
            : base()
        {
            this.AddRelease(new ReleaseMethod(this.doRelease));

            // 情報保持

            this.INIRelayENV = inINIRelayENV;
            this.BadRequest2Throw = inBadRequest2Throw;

            // 通常の管理システムのCommand実行時は未指定

            this.APIPrimaryOwnerCD = null;
            this.APIAccessID = null;
            // Leaving APIAccessID null is what makes doCreateUCSRestClient take its client from
            // the relay INI settings. The CheckSetting2Throw call that follows makes bad relay
            // settings fail here at construction.
            this.APIAccessPassword = null;

            // 設定チェック

            this.INIRelayENV.CheckSetting2Throw();

            // UCSRestClient

            this.m_UCSRestClient = null;
        }

        /// <summary>
        /// UCSRestClientのnewを行う
        /// </summary>
        private void doCreateUCSRestClient()
        {
            // A null APIAccessID selects the relay INI client. Otherwise an API-mode client is
            // built with the stored owner code, ID and password and with the INI HTTP timeout as
            // read at this moment.
            if (this.APIAccessID == null)
            {
                this.m_UCSRestClient = this.INIRelayENV.GetUCSRestClient();
            }
            else
            {
                this.m_UCSRestClient = new UCSRestClient("127.0.0.1",
                    80,
                    INIDTSEnvironments.INIInstance.API_HttpTimeoutMilliseconds,
                    this.APIPrimaryOwnerCD,
                    this.APIAccessID,
                    this.APIAccessPassword);
            }
            // This is copied on every creation, so a client recreated after a failure keeps the
            // same bad-request behavior.
            this.m_UCSRestClient.BadRequest2Throw = this.BadRequest2Throw;
        }

        /// <summary>
        /// UCSRestClientの破棄を行う
        /// </summary>
        private void doDisposeUCSRestClient()
        {
            if (this.m_UCSRestClient != null)
            {
                this.m_UCSRestClient.Dispose();
                // Nulling the field makes the next attempt in CallAPI_RetryControl create a fresh
                // client.
                this.m_UCSRestClient = null;
            }
        }

        /// <summary>
        /// 本クラスの解放
        /// </summary>
        private void doRelease()
        {
            this.doDisposeUCSRestClient();
        }

        /// <summary>
        /// The delegate receives whichever client is current for that attempt. After a failure that
        /// client is disposed, so a delegate should use it only during its own call.
        /// </summary>
        public delegate UCSResultInfo CallAPI(UCSRestClient inUCSRestClient);


        /// <summary>
        /// API実行時の例外発生時にRetry制御を行います(MaximumRetryを超えたら例外発生)
        /// </summary>
        /// <param name="inCallAPI">実行したいAPIを記載したメソッド</param>
        /// <returns>UCSResultInfo</returns>
        public UCSResultInfo CallAPI_RetryControl(CallAPI inCallAPI)
        {
            // Local変数

            long w_ExceptionCount;

            // Return値

            UCSResultInfo w_UCSResultInfo;

            // 初期化

            w_ExceptionCount = 0;

            while (true)
            {
                // The counter rises before each attempt, so on attempt n it equals n. The loop
                // ends only by break or by a thrown exception.
                w_ExceptionCount++;

                try
                {
                    // UCSRestClientのチェック

                    if (this.m_UCSRestClient == null)
                    {
                        // UCSRestClientのnewを行う
                        this.doCreateUCSRestClient();
                    }

                    // API実行
                    w_UCSResultInfo = inCallAPI(this.m_UCSRestClient);

                    // 200,BadRequest以外は例外とする
                    if (w_UCSResultInfo.HttpStatus != System.Net.HttpStatusCode.OK &&
                        w_UCSResultInfo.HttpStatus != System.Net.HttpStatusCode.BadRequest)
                    {
                        // A BadRequest status falls through to break and is returned to the
                        // caller. Every status other than OK and BadRequest is raised as the
                        // result's exception and handled for retry by the general catch below.
                        throw w_UCSResultInfo.BRGRestException;
                    }

                    // ループを抜ける
                    break;
                }
                catch (UCSBadRequestException e)
                {
                    // Bad requests are logged as code 5000 with the error code, description and
                    // message, then raised without retry. An exception thrown inside a catch block
                    // is not caught by the later catch clauses of the same try.
                    this.WriteErrorMessage("CallAPI", 5000, e.UCSResultInfo.BadRequest_ErrorCD.ToString(), e.UCSResultInfo.BadRequest_Description, e.Message);

                    throw new UCSAPIControlBadRequest("API BadRequest" +
                        Environment.NewLine +
                        "[" + e.UCSResultInfo.BadRequest_ErrorCD.ToString() + "]" + e.UCSResultInfo.BadRequest_Description);
                }
                catch (UCSUnauthorizedException e)
                {
                    // Unauthorized responses are logged as code 5010 and also raised as
                    // UCSAPIControlBadRequest without retry. That type derives from
                    // UCSAPIControlException, so catching the base type covers every failure this
                    // method throws.
                    this.WriteErrorMessage("CallAPI", 5010, e.Message);

                    // ここで例外を呼び出し元に返却しておく。
                    throw new UCSAPIControlBadRequest("API Unauthorized Exception");
                }
                catch (Exception e)
                {
                    // Clientの破棄
                    this.doDisposeUCSRestClient();

                    // Exception発生
                    StringBuilder l_ErrorText = new StringBuilder();
                    // %RetryMode% is a marker that is replaced below with Retry or Retry Over,
                    // depending on whether the limit was passed.
                    l_ErrorText.Append("Occurred Exception (%RetryMode%) ");
                    l_ErrorText.Append("CallAPI");    // inMethodName
                    l_ErrorText.Append(Environment.NewLine);
                    l_ErrorText.Append(e.Message);
                    string w_ErrorMsg = l_ErrorText.ToString();

                    // With the default limit of 24, failures on attempts 1 to 24 are logged as
                    // warnings and retried, and a failure on attempt 25 is logged as an error and
                    // thrown. A limit of 0 throws on the first failure.
                    if (w_ExceptionCount > INIDTSEnvironments.INIInstance.API_MaximumRetry)
                    {
                        // Exceptionが通常Retry回数を超えた時

                        w_ErrorMsg = w_ErrorMsg.Replace("%RetryMode%", "Retry Over");
                        this.WriteErrorExceptionMessage("CallAPI", w_ErrorMsg, e);

                        // ここで例外を呼び出し元に返却しておく。
                        throw new UCSAPIControlException(w_ErrorMsg);
                    }

                    w_ErrorMsg = w_ErrorMsg.Replace("%RetryMode%", "Retry");

                    this.WriteWarningExceptionMessage("CallAPI", w_ErrorMsg, e);
                    // The interval is read from the INI instance on each failure. With the default
                    // of 500 ms, 24 retries add about 12 seconds of waiting.
                    System.Threading.Thread.Sleep(INIDTSEnvironments.INIInstance.API_RetryIntervalMilliseconds);
                }
            }

            // 返却した結果情報を返す
            return w_UCSResultInfo;
        }
    }
}
