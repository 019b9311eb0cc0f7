// Replacement for the UCS client's UCSRestClient, written from its callers in DTS: a plain HTTP GET.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace lorrevia.com.UCS.Rest
{
    /// <summary>
    /// UCSのREST APIクライアント
    /// </summary>
    public class UCSRestClient : IDisposable
    {
        /// <summary>
        /// HttpClient
        /// </summary>
        private HttpClient m_HttpClient;

        /// <summary>
        /// 接続先と認証情報を指定したインスタンスを作成する
        /// </summary>
        /// <param name="inHost">ホスト</param>
        /// <param name="inPort">ポート</param>
        /// <param name="inHttpTimeoutMilliseconds">HTTPのタイムアウト(ミリ秒)</param>
        /// <param name="inPrimaryOwnerCD">最上位Owner企業CD(nullは無し)</param>
        /// <param name="inAccessID">AccessID</param>
        /// <param name="inAccessPassword">AccessPassword</param>
        public UCSRestClient(string inHost, int inPort, int inHttpTimeoutMilliseconds, string inPrimaryOwnerCD, string inAccessID, string inAccessPassword)
        {
            this.m_HttpClient = new HttpClient();
            this.m_HttpClient.BaseAddress = new UriBuilder("http", inHost, inPort).Uri;
            this.m_HttpClient.Timeout = TimeSpan.FromMilliseconds(inHttpTimeoutMilliseconds);
            this.m_HttpClient.DefaultRequestHeaders.Add("X-UCS-AccessID", inAccessID);
            this.m_HttpClient.DefaultRequestHeaders.Add("X-UCS-AccessPassword", inAccessPassword);
            if (inPrimaryOwnerCD != null)
            {
                this.m_HttpClient.DefaultRequestHeaders.Add("X-UCS-OwnerCD", inPrimaryOwnerCD);
            }
        }

        /// <summary>
        /// trueの場合にBadRequestを例外とする
        /// </summary>
        public bool BadRequest2Throw { get; set; }

        /// <summary>
        /// GetメソッドでAPIを実行します(401は例外、400はBadRequest2Throwの場合に例外)
        /// </summary>
        /// <param name="inURL">URL</param>
        /// <param name="inArgumentDictionary">引数</param>
        /// <returns>UCSResultInfo</returns>
        public UCSResultInfo Get(string inURL, Dictionary<string, string> inArgumentDictionary)
        {
            string w_Query = string.Join("&", inArgumentDictionary.Select(w_Pair => Uri.EscapeDataString(w_Pair.Key) + "=" + Uri.EscapeDataString(w_Pair.Value)));
            using (HttpResponseMessage w_Response = this.m_HttpClient.Send(new HttpRequestMessage(HttpMethod.Get, inURL + "?" + w_Query)))
            using (StreamReader w_Reader = new StreamReader(w_Response.Content.ReadAsStream()))
            {
                UCSResultInfo w_UCSResultInfo = new UCSResultInfo(w_Response.StatusCode, w_Reader.ReadToEnd());
                if (w_Response.StatusCode == HttpStatusCode.Unauthorized ||
                    (w_Response.StatusCode == HttpStatusCode.BadRequest && this.BadRequest2Throw))
                {
                    throw w_UCSResultInfo.BRGRestException;
                }
                return w_UCSResultInfo;
            }
        }

        /// <summary>
        /// HttpClientを破棄します
        /// </summary>
        public void Dispose()
        {
            this.m_HttpClient.Dispose();
        }
    }
}
