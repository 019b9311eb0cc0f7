/*
 * Returns message texts for numeric message codes from an embedded resource set, selected by name
 * when the object is constructed.
 */
using System.Resources;

using lorrevia.com.Bridge.Common;

namespace lorrevia.com.DTS.Resource
{
    /// <summary>
    /// DTSのメッセージリソース(Resource/*.restext)
    /// </summary>
    public class DTSResource : BRGResource
    {
        /// <summary>
        /// ResourceManager
        /// </summary>
        private ResourceManager m_ResourceManager;

        /// <summary>
        /// リソース名を指定したインスタンスを作成する
        /// </summary>
        /// <param name="inResourceName">リソース名(DTSCommon等)</param>
        public DTSResource(string inResourceName)
        {
            // The name is appended to this namespace, so "DTSCommon" loads
            // "lorrevia.com.DTS.Resource.DTSCommon" from this assembly.
            this.m_ResourceManager = new ResourceManager("lorrevia.com.DTS.Resource." + inResourceName, typeof(DTSResource).Assembly);
        }

        /// <summary>
        /// MessageCDの文章を取得します(無い場合はnull)
        /// </summary>
        /// <param name="inMessageCD">MessageCD</param>
        /// <returns>文章</returns>
        public override string GetMessageText(int inMessageCD)
        {
            // The code is looked up as its decimal string, so 1001 reads key "1001" for the
            // current UI culture.
            return this.m_ResourceManager.GetString(inMessageCD.ToString());
        }
    }
}
