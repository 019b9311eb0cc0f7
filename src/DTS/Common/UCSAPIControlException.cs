using lorrevia.com.Bridge.Common;

namespace lorrevia.com.DTS.Common
{
    /// <summary>
    /// UCSAPIControlでの例外
    /// </summary>
    public class UCSAPIControlException : UserException
    {
        /// <summary>
        /// メッセージを指定したインスタンスを作成する
        /// </summary>
        /// <param name="inMessage">メッセージ</param>
        public UCSAPIControlException(string inMessage)
            : base(inMessage)
        {
        }
    }
}
