// Replacement for the UCS relay's INIRelayENV, written from its callers in DTS: the relay's INI settings.
using lorrevia.com.Bridge.Common;
using lorrevia.com.UCS.Rest;

namespace lorrevia.com.UCS.Relay.Common
{
    /// <summary>
    /// 中継INIファイル(UCSRelay.ini)の設定値
    /// </summary>
    public class INIRelayENV
    {
        /// <summary>
        /// ファイル名
        /// </summary>
        public const string c_FileName = "UCSRelay.ini";

        /// <summary>
        /// UCSのホスト
        /// </summary>
        private string m_UCSHost;

        /// <summary>
        /// UCSのポート
        /// </summary>
        private int m_UCSPort;

        /// <summary>
        /// UCSのAccessID
        /// </summary>
        private string m_UCSAccessID;

        /// <summary>
        /// UCSのAccessPassword
        /// </summary>
        private string m_UCSAccessPassword;

        /// <summary>
        /// HTTPのタイムアウト(ミリ秒)
        /// </summary>
        private int m_HttpTimeoutMilliseconds;

        /// <summary>
        /// フォルダのUCSRelay.iniを読み込みます
        /// </summary>
        /// <param name="inFolderPath">フォルダ</param>
        public INIRelayENV(string inFolderPath)
        {
            INIFile w_INIFile = new INIFile(inFolderPath, c_FileName, false, false);
            this.m_UCSHost = w_INIFile["UCSHost"].GetStringSingleValue(null);
            this.m_UCSPort = w_INIFile["UCSPort"].GetIntSingleValue(0);
            this.m_UCSAccessID = w_INIFile["UCSAccessID"].GetStringSingleValue(null);
            this.m_UCSAccessPassword = w_INIFile["UCSAccessPassword"].GetStringSingleValue(null);
            this.m_HttpTimeoutMilliseconds = w_INIFile["HttpTimeoutMilliseconds"].GetIntSingleValue(0);
        }

        /// <summary>
        /// 最初の未設定または不正な設定を例外とします
        /// </summary>
        public void CheckSetting2Throw()
        {
            if (string.IsNullOrEmpty(this.m_UCSHost))
            {
                throw new UserException("UCSHost is not set in " + c_FileName);
            }
            if (this.m_UCSPort < 1 || this.m_UCSPort > 65535)
            {
                throw new UserException("UCSPort is not valid in " + c_FileName);
            }
            if (string.IsNullOrEmpty(this.m_UCSAccessID))
            {
                throw new UserException("UCSAccessID is not set in " + c_FileName);
            }
            if (string.IsNullOrEmpty(this.m_UCSAccessPassword))
            {
                throw new UserException("UCSAccessPassword is not set in " + c_FileName);
            }
            if (this.m_HttpTimeoutMilliseconds < 1)
            {
                throw new UserException("HttpTimeoutMilliseconds is not valid in " + c_FileName);
            }
        }

        /// <summary>
        /// 設定からUCSRestClientを作成します
        /// </summary>
        public UCSRestClient GetUCSRestClient()
        {
            return new UCSRestClient(this.m_UCSHost, this.m_UCSPort, this.m_HttpTimeoutMilliseconds, null, this.m_UCSAccessID, this.m_UCSAccessPassword);
        }
    }
}
