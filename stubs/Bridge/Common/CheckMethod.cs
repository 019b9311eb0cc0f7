// Replacement for the Bridge framework's CheckMethod, written from its callers in DTS.
using System;
using System.Linq;

namespace lorrevia.com.Bridge.Common
{
    /// <summary>
    /// チェックメソッド
    /// </summary>
    public static class CheckMethod
    {
        /// <summary>
        /// 16進数文字列(空でなく偶数桁)であるかを判定します
        /// </summary>
        public static bool IsHexString(string inString)
        {
            return !string.IsNullOrEmpty(inString) && inString.Length % 2 == 0 && inString.All(Uri.IsHexDigit);
        }

        /// <summary>
        /// 数字(0-9)のみの文字列であるかを判定します
        /// </summary>
        public static bool IsSuji(string inString)
        {
            return !string.IsNullOrEmpty(inString) && inString.All(char.IsAsciiDigit);
        }
    }
}
