/*
 * Keeps four integer settings from DTSEnvironments.ini in the DTS INI folder: the HTTP timeout,
 * the maximum retry count, the retry interval and the network bandwidth. The single instance loads
 * them once in its constructor, with a fallback default for each key. Each property setter records
 * whether its value changed. Save writes back only the changed keys, saves the file and clears the
 * change flags, so loaded values are not rewritten unless a caller altered them.
 */
using lorrevia.com.Bridge.Common;

namespace lorrevia.com.DTS.Common
{
    /// <summary>
    /// DTSEnvironments.iniの設定値
    /// </summary>
    public class INIDTSEnvironments
    {
        /// <summary>
        /// WaitMutexの表示名
        /// </summary>
        private const string c_WaitMutexString = "lorrevia.com.DTS.Common.INIDTSEnvironments";

        /// <summary>
        /// クラス空間の唯一のインスタンス
        /// </summary>
        private static INIDTSEnvironments s_INIDTSEnvironments;

        #region INIファイル関連項目

        /// <summary>
        /// ファイル名
        /// </summary>
        public const string c_FileName = "DTSEnvironments.ini";

        /// <summary>
        /// INIファイルのINIFile
        /// </summary>
        private INIFile m_INIFile;

        /// <summary>
        /// キー API_HttpTimeoutMilliseconds
        /// </summary>
        private const string c_API_HttpTimeoutMilliseconds = "API_HttpTimeoutMilliseconds";

        /// <summary>
        /// 値 API_HttpTimeoutMilliseconds
        /// </summary>
        private int m_API_HttpTimeoutMilliseconds;

        /// <summary>
        /// 値の更新有無
        /// </summary>
        private bool m_UpdatedAPI_HttpTimeoutMilliseconds;

        /// <summary>
        /// キー API_MaximumRetry
        /// </summary>
        private const string c_API_MaximumRetry = "API_MaximumRetry";

        /// <summary>
        /// 値 API_MaximumRetry
        /// </summary>
        private int m_API_MaximumRetry;

        /// <summary>
        /// 値の更新有無
        /// </summary>
        private bool m_UpdatedAPI_MaximumRetry;

        /// <summary>
        /// キー API_RetryIntervalMilliseconds
        /// </summary>
        private const string c_API_RetryIntervalMilliseconds = "API_RetryIntervalMilliseconds";

        /// <summary>
        /// 値 API_RetryIntervalMilliseconds
        /// </summary>
        private int m_API_RetryIntervalMilliseconds;

        /// <summary>
        /// 値の更新有無
        /// </summary>
        private bool m_UpdatedAPI_RetryIntervalMilliseconds;

        /// <summary>
        /// キー MaximumNetworkBandwidthMbps
        /// </summary>
        private const string c_MaximumNetworkBandwidthMbps = "MaximumNetworkBandwidthMbps";

        /// <summary>
        /// 値 MaximumNetworkBandwidthMbps
        /// </summary>
        private int m_MaximumNetworkBandwidthMbps;

        /// <summary>
        /// 値の更新有無
        /// </summary>
        private bool m_UpdatedMaximumNetworkBandwidthMbps;

        #endregion

        /// <summary>
        /// クラス空間の唯一のインスタンスを取得します
        /// </summary>
        public static INIDTSEnvironments INIInstance
        {
            get
            {
                // The instance is created on first access under a named WaitMutex with a second
                // null check, so concurrent first callers share one instance. Creating it also
                // forces DTSEnvironments.Instance, whose INI folder the constructor needs.
                if (s_INIDTSEnvironments == null)
                {
                    using (new WaitMutex(c_WaitMutexString))
                    {
                        if (s_INIDTSEnvironments == null)
                        {
                            s_INIDTSEnvironments = new INIDTSEnvironments();
                        }
                    }
                }

                return s_INIDTSEnvironments;
            }
        }

        /// <summary>
        /// HTTP通信のタイムアウト時間(MAX)
        /// </summary>
        public int API_HttpTimeoutMilliseconds
        {
            get
            {
                // Returns the value held in memory, which is the loaded value or the last
                // assignment, even before Save is called.
                return m_API_HttpTimeoutMilliseconds;
            }
            set
            {
                // Assigning the current value returns early and leaves the change flag as it is,
                // so it neither triggers nor cancels a write on Save.
                if (m_API_HttpTimeoutMilliseconds == value)
                {
                    return;
                }

                this.m_API_HttpTimeoutMilliseconds = value;
                // The flag stays set until Save clears it, even if the value is later changed
                // back. For example, setting 120000 to 60000 and then back to 120000 still writes
                // 120000 on Save.
                this.m_UpdatedAPI_HttpTimeoutMilliseconds = true;
            }
        }

        /// <summary>
        /// API機能の例外時の最大Retry回数
        /// </summary>
        public int API_MaximumRetry
        {
            get
            {
                return m_API_MaximumRetry;
            }
            set
            {
                if (m_API_MaximumRetry == value)
                {
                    return;
                }

                this.m_API_MaximumRetry = value;
                // UCSAPIControl reads this on every failed call and throws only once its attempt
                // count exceeds it, so a value of 24 allows 25 attempts.
                this.m_UpdatedAPI_MaximumRetry = true;
            }
        }

        /// <summary>
        /// API機能の例外時にRetryを待つ時間(ミリ秒単位)
        /// </summary>
        public int API_RetryIntervalMilliseconds
        {
            get
            {
                return m_API_RetryIntervalMilliseconds;
            }
            set
            {
                if (m_API_RetryIntervalMilliseconds == value)
                {
                    return;
                }

                this.m_API_RetryIntervalMilliseconds = value;
                // UCSAPIControl sleeps for this many milliseconds between failed attempts.
                this.m_UpdatedAPI_RetryIntervalMilliseconds = true;
            }
        }

        /// <summary>
        /// Network帯域(Mbps)
        /// </summary>
        public int MaximumNetworkBandwidthMbps
        {
            get
            {
                return m_MaximumNetworkBandwidthMbps;
            }
            set
            {
                if (m_MaximumNetworkBandwidthMbps == value)
                {
                    return;
                }

                this.m_MaximumNetworkBandwidthMbps = value;
                this.m_UpdatedMaximumNetworkBandwidthMbps = true;
            }
        }

        /// <summary>
        /// コンストラクタ（Singleton実現の為、private）
        /// 
        /// INIファイルのロードを行います
        /// </summary>
        private INIDTSEnvironments()
        {
            // INIファイルの情報保持

            this.m_INIFile = new INIFile(DTSEnvironments.Instance.INIFolderInfo.FullName,
                c_FileName,
                false,
                false);

            // INIの値を取得

            this.doLoad();
        }

        /// <summary>
        /// ロード
        /// </summary>
        private void doLoad()
        {
            // INIファイルから値を取得

            this.m_API_HttpTimeoutMilliseconds = this.m_INIFile[c_API_HttpTimeoutMilliseconds].GetIntSingleValue(120000);

            // Defaults are 24 retries, 500 ms between retries and 1024 Mbps bandwidth, and the
            // HTTP timeout above defaults to 120000 ms, which is two minutes.
            this.m_API_MaximumRetry = this.m_INIFile[c_API_MaximumRetry].GetIntSingleValue(24);
            this.m_API_RetryIntervalMilliseconds = this.m_INIFile[c_API_RetryIntervalMilliseconds].GetIntSingleValue(500);

            this.m_MaximumNetworkBandwidthMbps = this.m_INIFile[c_MaximumNetworkBandwidthMbps].GetIntSingleValue(1024);

            // クリアー処理

            this.doClearUpdate();
        }

        /// <summary>
        /// 値の更新有無をクリアー
        /// </summary>
        private void doClearUpdate()
        {
            // This runs after loading, so values just read from the file are not counted as
            // changes, and after saving, so the next Save writes only new edits.
            this.m_UpdatedAPI_HttpTimeoutMilliseconds = false;
            this.m_UpdatedAPI_MaximumRetry = false;
            this.m_UpdatedAPI_RetryIntervalMilliseconds = false;
            this.m_UpdatedMaximumNetworkBandwidthMbps = false;
        }

        /// <summary>
        /// INIファイルを保存します。
        /// ファイルがない場合は新規に作成します。
        /// </summary>
        public void Save()
        {
            // Each key is set on the INIFile only when its flag is on, and unchanged keys keep
            // whatever the file object already holds.
            if (this.m_UpdatedAPI_HttpTimeoutMilliseconds)
            {
                this.m_INIFile[c_API_HttpTimeoutMilliseconds].SetIntSingleValue(this.m_API_HttpTimeoutMilliseconds);
            }

            if (this.m_UpdatedAPI_MaximumRetry)
            {
                this.m_INIFile[c_API_MaximumRetry].SetIntSingleValue(this.m_API_MaximumRetry);
            }
            if (this.m_UpdatedAPI_RetryIntervalMilliseconds)
            {
                this.m_INIFile[c_API_RetryIntervalMilliseconds].SetIntSingleValue(this.m_API_RetryIntervalMilliseconds);
            }

            if (this.m_UpdatedMaximumNetworkBandwidthMbps)
            {
                // After all four checks, the file is saved under DTSEnvironments.SystemCD and the
                // flags are cleared.
                this.m_INIFile[c_MaximumNetworkBandwidthMbps].SetIntSingleValue(this.m_MaximumNetworkBandwidthMbps);
            }

            // INIファイル更新

            this.m_INIFile.Save(DTSEnvironments.SystemCD);

            // クリアー処理

            this.doClearUpdate();
        }
    }
}
