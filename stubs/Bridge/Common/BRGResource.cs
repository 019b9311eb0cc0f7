// Replacement for the Bridge framework's base of message resources, written from its callers in DTS.
namespace lorrevia.com.Bridge.Common
{
    /// <summary>
    /// メッセージリソースの基本クラス
    /// </summary>
    public abstract class BRGResource
    {
        /// <summary>
        /// MessageCDの文章を取得します(無い場合はnull)
        /// </summary>
        /// <param name="inMessageCD">MessageCD</param>
        /// <returns>文章({0}以降に置き換え文字列)</returns>
        public abstract string GetMessageText(int inMessageCD);
    }
}
