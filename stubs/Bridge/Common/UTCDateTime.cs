// Replacement for the Bridge framework's UTCDateTime, written from its callers in DTS.
using System;
using System.Globalization;

namespace lorrevia.com.Bridge.Common
{
    /// <summary>
    /// UTCで保持する時刻
    /// </summary>
    public class UTCDateTime
    {
        /// <summary>
        /// 時刻を指定したインスタンスを作成する(Kind未指定はUTCとみなす)
        /// </summary>
        /// <param name="inDateTime">時刻</param>
        public UTCDateTime(DateTime inDateTime)
        {
            this.DateTime = inDateTime.Kind == DateTimeKind.Local ? inDateTime.ToUniversalTime() : DateTime.SpecifyKind(inDateTime, DateTimeKind.Utc);
        }

        /// <summary>
        /// UTCの時刻
        /// </summary>
        public DateTime DateTime { get; private set; }

        /// <summary>
        /// ローカルの時刻
        /// </summary>
        public DateTime LocalDateTime
        {
            get { return this.DateTime.ToLocalTime(); }
        }

        /// <summary>
        /// 保存用文字列(yyyyMMddHHmmssfff)
        /// </summary>
        public string SaveDateTimeWithMillisec
        {
            get { return this.DateTime.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture); }
        }
    }
}
