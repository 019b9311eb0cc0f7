/*
 * Turns an upload ID and an owner ID into one encrypted hex key for anonymous download, and turns
 * the key back into the two IDs. EncodeKey joins the two hex IDs and encrypts them with CryptoP1.
 * Its cipher key is built from the dataset password, the authorization time text and the
 * c_AlphaKey constant. DecodeKey validates its inputs, decrypts with a cipher key built the same
 * way, and splits the result. A key decodes only when the same password and the exact time text
 * used at encode time are supplied again.
 */
using lorrevia.com.Bridge.Common;

namespace lorrevia.com.DTS.Common
{
    /// <summary>
    /// 匿名DL機能制御クラス
    /// </summary>
    public class AnonymosDownload
    {
        /// <summary>
        /// 文字列用アルファベットキー
        /// </summary>
        private const string c_AlphaKey = "YOUR_ALPHA_KEY";

        /// <summary>
        /// キー作成します
        /// </summary>
        /// <param name="inOwnerID">OwnerID</param>
        /// <param name="inUploadID">UploadID</param>
        /// <param name="inAnonymousDownloadAuthorizationTime">匿名DLとして認証した時刻</param>
        /// <param name="inAnonymousDownloadPassword">匿名DLの暗号キーとして使用するパスワード(DataSetのAnonymousDownloadPassword)</param>
        /// <returns>生成したキー</returns>
        public string EncodeKey(string inOwnerID, string inUploadID, UTCDateTime inAnonymousDownloadAuthorizationTime, string inAnonymousDownloadPassword)
        {
            // 一意の鍵を作成
            var crypto = new CryptoP1(inAnonymousDownloadPassword + inAnonymousDownloadAuthorizationTime.SaveDateTimeWithMillisec + c_AlphaKey);
            crypto.Padding = false;
            // UploadID comes first and OwnerID second, and DecodeKey splits in that same order, so
            // swapping the concatenation here would swap the IDs it returns.
            byte[] w_Bytes = ConvertMethod.HexString2Byte(inUploadID + inOwnerID);
            w_Bytes = crypto.Encode(w_Bytes);
            return ConvertMethod.Byte2HexString(w_Bytes);
        }

        /// <summary>
        /// キーを復元します
        /// </summary>
        /// <param name="inKey">EncodeKeyで変換したキー</param>
        /// <param name="outOwnerID">出力OwnerID(復元NG時はNull)</param>
        /// <param name="outUploadID">出力UploadID(復元NG時はNull)</param>
        /// <param name="inAnonymousDownloadAuthorizationTimeString">匿名DLとして認証した時刻の文字列(DataSetのAnonymousDownloadAuthorizationTime)</param>
        /// <param name="inAnonymousDownloadPassword">匿名DLの暗号キーとして使用するパスワード(DataSetのAnonymousDownloadPassword)</param>
        /// <returns>復元成否</returns>
        public static bool DecodeKey(string inKey, string inAnonymousDownloadAuthorizationTimeString, string inAnonymousDownloadPassword, 
            out string outOwnerID, out string outUploadID)
        {
            // Return初期値

            outOwnerID = null;
            // Both outputs stay null on every false return, because each check below exits before
            // they are assigned.
            outUploadID = null;

            // Keyの確認

            if (!CheckMethod.IsHexString(inKey))
            {
                return false;
            }

            // uploadTimeの確認

            if (string.IsNullOrEmpty(inAnonymousDownloadAuthorizationTimeString))
            {
                return false;
            }
            // The time text must be exactly 17 characters, all digits. It must also match the
            // SaveDateTimeWithMillisec text that EncodeKey used, because it becomes part of the
            // cipher key.
            if (inAnonymousDownloadAuthorizationTimeString.Length != 17)
            {
                return false;
            }
            if (!CheckMethod.IsSuji(inAnonymousDownloadAuthorizationTimeString))
            {
                return false;
            }

            // パスワードの確認

            if (string.IsNullOrEmpty(inAnonymousDownloadPassword))
            {
                return false;
            }

            // Keyから復元

            byte[] w_Bytes = ConvertMethod.HexString2Byte(inKey);
            // Any exception from building the cipher or from decrypting is reported as a false
            // result instead of being thrown.
            try
            {
                var crypto = new CryptoP1(inAnonymousDownloadPassword + inAnonymousDownloadAuthorizationTimeString + c_AlphaKey);
                crypto.Padding = false;
                w_Bytes = crypto.Decode(w_Bytes);
            }
            catch
            {
                return false;
            }
            // The decrypted data must be 32 bytes, which is 64 hex characters: the first 32
            // characters become the UploadID and the last 32 the OwnerID.
            if (w_Bytes.Length != 32)
            {
                return false;
            }

            // DataIDを切り分けます

            string w_HexString = ConvertMethod.Byte2HexString(w_Bytes);
            outUploadID = w_HexString.Substring(0, 32);
            outOwnerID = w_HexString.Substring(32, 32);
            return true;
        }
    }
}
