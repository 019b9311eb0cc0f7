using lorrevia.com.Bridge.Common;

namespace lorrevia.com.DTS.Common
{
    /// <summary>
    /// UCSAPIControlでのBadRequest例外
    /// </summary>
    public class UCSAPIControlBadRequest : UCSAPIControlException
    {
        /// <summary>
        /// メッセージを指定したインスタンスを作成する
        /// </summary>
        /// <param name="inMessage">メッセージ</param>
        public UCSAPIControlBadRequest(string inMessage)
            : base(inMessage)
        {
        }
    }
}
