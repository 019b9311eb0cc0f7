// Replacement for the Bridge framework's CryptoP1, written from its callers in DTS: AES-CBC keyed by a password.
using System.Security.Cryptography;
using System.Text;

namespace lorrevia.com.Bridge.Common
{
    /// <summary>
    /// パスワードを鍵とする共通鍵暗号
    /// </summary>
    public class CryptoP1
    {
        /// <summary>
        /// 鍵(パスワードのSHA-256)
        /// </summary>
        private byte[] m_Key;

        /// <summary>
        /// 初期化ベクトル(パスワードのMD5)
        /// </summary>
        private byte[] m_IV;

        /// <summary>
        /// パスワードを指定したインスタンスを作成する
        /// </summary>
        /// <param name="inPassword">パスワード</param>
        public CryptoP1(string inPassword)
        {
            byte[] w_Bytes = Encoding.UTF8.GetBytes(inPassword);
            this.m_Key = SHA256.HashData(w_Bytes);
            this.m_IV = MD5.HashData(w_Bytes);
            this.Padding = true;
        }

        /// <summary>
        /// パディングの有無(falseの場合はブロック長の倍数のみ)
        /// </summary>
        public bool Padding { get; set; }

        /// <summary>
        /// 暗号化します
        /// </summary>
        public byte[] Encode(byte[] inBytes)
        {
            using (Aes w_Aes = this.doCreateAes())
            {
                return w_Aes.EncryptCbc(inBytes, this.m_IV, this.Padding ? PaddingMode.PKCS7 : PaddingMode.None);
            }
        }

        /// <summary>
        /// 復号します(不正な入力は例外)
        /// </summary>
        public byte[] Decode(byte[] inBytes)
        {
            using (Aes w_Aes = this.doCreateAes())
            {
                return w_Aes.DecryptCbc(inBytes, this.m_IV, this.Padding ? PaddingMode.PKCS7 : PaddingMode.None);
            }
        }

        /// <summary>
        /// 鍵を設定したAesを作成します
        /// </summary>
        private Aes doCreateAes()
        {
            Aes w_Aes = Aes.Create();
            w_Aes.Key = this.m_Key;
            return w_Aes;
        }
    }
}
