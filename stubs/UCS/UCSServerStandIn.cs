// Stand-in for the UCS REST server, which cannot be had here: an HttpListener on 127.0.0.1 that checks
// the access ID and password (401), answers an empty argument with 400 (ErrorCD, Description) and
// otherwise 200 with the request's path, arguments and owner CD as JSON.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

namespace lorrevia.com.UCS.Rest
{
    /// <summary>
    /// UCS REST サーバーの代替
    /// </summary>
    public class UCSServerStandIn : IDisposable
    {
        /// <summary>
        /// HttpListener
        /// </summary>
        private HttpListener m_HttpListener;

        /// <summary>
        /// 受け付けるAccessID
        /// </summary>
        private string m_AccessID;

        /// <summary>
        /// 受け付けるAccessPassword
        /// </summary>
        private string m_AccessPassword;

        /// <summary>
        /// 127.0.0.1のポートで受付を開始します
        /// </summary>
        /// <param name="inPort">ポート</param>
        /// <param name="inAccessID">受け付けるAccessID</param>
        /// <param name="inAccessPassword">受け付けるAccessPassword</param>
        public UCSServerStandIn(int inPort, string inAccessID, string inAccessPassword)
        {
            this.m_AccessID = inAccessID;
            this.m_AccessPassword = inAccessPassword;
            this.m_HttpListener = new HttpListener();
            this.m_HttpListener.Prefixes.Add("http://127.0.0.1:" + inPort + "/");
            this.m_HttpListener.Start();
            new Thread(this.doListen) { IsBackground = true }.Start();
        }

        /// <summary>
        /// 127.0.0.1の空いているポートを取得します
        /// </summary>
        public static int GetFreePort()
        {
            TcpListener w_TcpListener = new TcpListener(IPAddress.Loopback, 0);
            w_TcpListener.Start();
            int w_Port = ((IPEndPoint)w_TcpListener.LocalEndpoint).Port;
            w_TcpListener.Stop();
            return w_Port;
        }

        /// <summary>
        /// 停止するまで要求に応答します
        /// </summary>
        private void doListen()
        {
            while (this.m_HttpListener.IsListening)
            {
                HttpListenerContext w_Context;
                try
                {
                    w_Context = this.m_HttpListener.GetContext();
                }
                catch (Exception)
                {
                    // 停止
                    return;
                }
                this.doAnswer(w_Context.Request, w_Context.Response);
            }
        }

        /// <summary>
        /// 要求からJSONの応答を作成します
        /// </summary>
        private void doAnswer(HttpListenerRequest inRequest, HttpListenerResponse inResponse)
        {
            string w_EmptyArgument = inRequest.QueryString.AllKeys.FirstOrDefault(w_Key => string.IsNullOrEmpty(inRequest.QueryString[w_Key]));
            object w_Body;
            if (inRequest.Headers["X-UCS-AccessID"] != this.m_AccessID || inRequest.Headers["X-UCS-AccessPassword"] != this.m_AccessPassword)
            {
                inResponse.StatusCode = (int)HttpStatusCode.Unauthorized;
                w_Body = new { Message = "Access ID or password is wrong" };
            }
            else if (w_EmptyArgument != null)
            {
                inResponse.StatusCode = (int)HttpStatusCode.BadRequest;
                w_Body = new { ErrorCD = 1001, Description = "Argument " + w_EmptyArgument + " is empty" };
            }
            else
            {
                inResponse.StatusCode = (int)HttpStatusCode.OK;
                w_Body = new
                {
                    Path = inRequest.Url.AbsolutePath,
                    Arguments = inRequest.QueryString.AllKeys.ToDictionary(w_Key => w_Key, w_Key => inRequest.QueryString[w_Key]),
                    OwnerCD = inRequest.Headers["X-UCS-OwnerCD"]
                };
            }
            inResponse.ContentType = "application/json";
            inResponse.OutputStream.Write(JsonSerializer.SerializeToUtf8Bytes(w_Body));
            inResponse.Close();
        }

        /// <summary>
        /// 受付を停止します
        /// </summary>
        public void Dispose()
        {
            this.m_HttpListener.Close();
        }
    }
}
