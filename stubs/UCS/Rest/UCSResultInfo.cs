// Replacement for the UCS client's result and exceptions, written from their callers in DTS.
using System.Net;
using System.Text.Json;

using lorrevia.com.Bridge.Rest;

namespace lorrevia.com.UCS.Rest
{
    /// <summary>
    /// UCS APIの結果
    /// </summary>
    public class UCSResultInfo : BRGResultInfo
    {
        /// <summary>
        /// ステータスと本文から結果を作成する(BadRequestは本文のErrorCD、Descriptionを読む)
        /// </summary>
        public UCSResultInfo(HttpStatusCode inHttpStatus, string inBody)
        {
            this.HttpStatus = inHttpStatus;
            this.Body = inBody;
            if (inHttpStatus == HttpStatusCode.BadRequest)
            {
                using (JsonDocument w_Document = JsonDocument.Parse(inBody))
                {
                    this.BadRequest_ErrorCD = w_Document.RootElement.GetProperty("ErrorCD").GetInt32();
                    this.BadRequest_Description = w_Document.RootElement.GetProperty("Description").GetString();
                }
            }
        }

        /// <summary>
        /// 応答の本文
        /// </summary>
        public string Body { get; private set; }

        /// <summary>
        /// BadRequestのErrorCD
        /// </summary>
        public int BadRequest_ErrorCD { get; private set; }

        /// <summary>
        /// BadRequestの説明
        /// </summary>
        public string BadRequest_Description { get; private set; }

        /// <summary>
        /// この結果の例外
        /// </summary>
        public BRGRestException BRGRestException
        {
            get
            {
                switch (this.HttpStatus)
                {
                    case HttpStatusCode.BadRequest:
                        return new UCSBadRequestException(this);
                    case HttpStatusCode.Unauthorized:
                        return new UCSUnauthorizedException(this);
                    default:
                        return new BRGRestException(this);
                }
            }
        }
    }

    /// <summary>
    /// BadRequest(400)の例外
    /// </summary>
    public class UCSBadRequestException : BRGRestException
    {
        /// <summary>
        /// 結果を指定したインスタンスを作成する
        /// </summary>
        public UCSBadRequestException(UCSResultInfo inUCSResultInfo)
            : base(inUCSResultInfo)
        {
            this.UCSResultInfo = inUCSResultInfo;
        }

        /// <summary>
        /// 結果
        /// </summary>
        public UCSResultInfo UCSResultInfo { get; private set; }
    }

    /// <summary>
    /// Unauthorized(401)の例外
    /// </summary>
    public class UCSUnauthorizedException : BRGRestException
    {
        /// <summary>
        /// 結果を指定したインスタンスを作成する
        /// </summary>
        public UCSUnauthorizedException(UCSResultInfo inUCSResultInfo)
            : base(inUCSResultInfo)
        {
        }
    }
}
