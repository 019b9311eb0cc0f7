// Replacement for the Bridge framework's ConvertMethod, written from its callers in DTS.
using System;
using System.Security.Cryptography;
using System.Text;

namespace lorrevia.com.Bridge.Common
{
    /// <summary>
    /// 変換メソッド
    /// </summary>
    public static class ConvertMethod
    {
        /// <summary>
        /// 16進数文字列をbyte配列にします
        /// </summary>
        public static byte[] HexString2Byte(string inHexString)
        {
            return Convert.FromHexString(inHexString);
        }

        /// <summary>
        /// byte配列を16進数文字列(小文字)にします
        /// </summary>
        public static string Byte2HexString(byte[] inBytes)
        {
            return Convert.ToHexStringLower(inBytes);
        }

        /// <summary>
        /// byte配列をBase64文字列にします
        /// </summary>
        public static string Byte2Base64(byte[] inBytes)
        {
            return Convert.ToBase64String(inBytes);
        }

        /// <summary>
        /// SHA-256を取得します
        /// </summary>
        public static byte[] GetSHA256(byte[] inBytes)
        {
            return SHA256.HashData(inBytes);
        }

        /// <summary>
        /// UTF-8文字列のMD5を取得します
        /// </summary>
        public static byte[] GetMD5_UTF8(string inString)
        {
            return MD5.HashData(Encoding.UTF8.GetBytes(inString));
        }
    }
}
