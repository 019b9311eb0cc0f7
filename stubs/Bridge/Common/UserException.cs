// Replacement for the Bridge framework's UserException, written from its callers in DTS.
using System;
using System.Text;

namespace lorrevia.com.Bridge.Common
{
    /// <summary>
    /// 利用者に示す例外
    /// </summary>
    public class UserException : Exception
    {
        /// <summary>
        /// メッセージを指定したインスタンスを作成する
        /// </summary>
        /// <param name="inMessage">メッセージ</param>
        public UserException(string inMessage)
            : base(inMessage)
        {
        }

        /// <summary>
        /// 例外の型、メッセージと内部例外を文字列にします
        /// </summary>
        /// <param name="inException">例外</param>
        /// <returns>文字列</returns>
        public static string GetExceptionMessage(Exception inException)
        {
            StringBuilder w_StringBuilder = new StringBuilder();
            for (Exception w_Exception = inException; w_Exception != null; w_Exception = w_Exception.InnerException)
            {
                w_StringBuilder.Append(w_Exception.GetType().FullName).Append(": ").AppendLine(w_Exception.Message);
            }
            return w_StringBuilder.ToString();
        }
    }
}
