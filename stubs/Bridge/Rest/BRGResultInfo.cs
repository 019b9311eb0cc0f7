// Replacement for the Bridge framework's REST result and exception, written from their callers in DTS.
using System;
using System.Net;

namespace lorrevia.com.Bridge.Rest
{
    /// <summary>
    /// RESTの結果
    /// </summary>
    public class BRGResultInfo
    {
        /// <summary>
        /// HTTPステータス
        /// </summary>
        public HttpStatusCode HttpStatus { get; protected set; }
    }

    /// <summary>
    /// RESTの結果による例外
    /// </summary>
    public class BRGRestException : Exception
    {
        /// <summary>
        /// 結果を指定したインスタンスを作成する
        /// </summary>
        /// <param name="inBRGResultInfo">結果</param>
        public BRGRestException(BRGResultInfo inBRGResultInfo)
            : base("HTTP " + (int)inBRGResultInfo.HttpStatus + " " + inBRGResultInfo.HttpStatus)
        {
            this.BRGResultInfo = inBRGResultInfo;
        }

        /// <summary>
        /// 結果
        /// </summary>
        public BRGResultInfo BRGResultInfo { get; private set; }
    }
}
