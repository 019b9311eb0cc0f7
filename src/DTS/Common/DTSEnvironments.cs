/*
 * Holds process-wide settings for the DTS system code: the INI, log and temp folders taken from
 * BRGEnvironments, and a host ID derived from the computer SID. It also provides hashing helpers.
 * Instance lazily creates the single object under a named WaitMutex. GetFileID combines the host
 * ID with the dataset, path and file time into a file identifier.
 */
using System;
using System.IO;
using System.Text;

using lorrevia.com.Bridge.Common;

namespace lorrevia.com.DTS.Common
{
    public class DTSEnvironments
    {
        /// <summary>
        /// システムCD
        /// </summary>
        public const string SystemCD = "DTS";

        /// <summary>
        /// クラス空間の唯一のインスタンス
        /// </summary>
        private static DTSEnvironments s_DTSEnvironments;

        /// <summary>
        /// ハッシュのHTTPHeader名
        /// </summary>
        public static string S3Header_Hash
        {
            // The x-amz-meta- prefix marks this as an S3 user-defined metadata header.
            get { return "x-amz-meta-abmdts1"; }
        }

        /// <summary>
        /// ハッシュを取得します
        /// </summary>
        /// <param name="inBytes">Bytes</param>
        /// <returns>ハッシュ</returns>
        public static string GetHash(byte[] inBytes)
        {
            // SHA-256 gives 32 bytes, which Base64 encodes as a 44-character string.
            return ConvertMethod.Byte2Base64(ConvertMethod.GetSHA256(inBytes));
        }

        /// <summary>
        /// クラス空間の唯一のインスタンスを取得します
        /// </summary>
        public static DTSEnvironments Instance
        {
            get
            {
                // This is double-checked creation. The outer null test skips the mutex once the
                // instance exists. The inner test stops a caller that waited on the mutex from
                // building a second instance.
                if (s_DTSEnvironments == null)
                {
                    using (new WaitMutex("lorrevia.com.DTS.Common.DTSEnvironments"))
                    {
                        if (s_DTSEnvironments == null)
                        {
                            s_DTSEnvironments = new DTSEnvironments();
                        }
                    }
                }

                return s_DTSEnvironments;
            }
        }

        /// <summary>
        /// コンストラクタ（Singleton実現の為、private）
        /// </summary>
        private DTSEnvironments()
        {
            // Local変数宣言

            BRGEnvironments w_BRGEnvironments;

            // BRGEnvironmentsインスタンス作成

            w_BRGEnvironments = new BRGEnvironments(SystemCD);

            // 情報保持

            this.INIFolderInfo = new DirectoryInfo(w_BRGEnvironments.INIFileFolderPath);
            this.LogFolderInfo = new DirectoryInfo(w_BRGEnvironments.LogFolderPath);
            this.TempFolderInfo = new DirectoryInfo(w_BRGEnvironments.TempFolderPath);

            // The MD5 of the UTF-8 text "Windows/" plus the computer SID is 16 bytes, so HostID is
            // 32 hex characters.
            this.HostID = ConvertMethod.Byte2HexString(ConvertMethod.GetMD5_UTF8("Windows/" + BRGEnvironments.MyComputerSID));
        }

        #region ディレクトリ名(Program/Common/FileSystem)

        /// <summary>
        /// HostID
        /// </summary>
        public string HostID { get; private set; }

        /// <summary>
        /// Log格納場所のDirectoryInfo
        /// </summary>
        public DirectoryInfo LogFolderInfo { get; private set; }

        /// <summary>
        /// INI格納場所のDirectoryInfo
        /// </summary>
        public DirectoryInfo INIFolderInfo { get; private set; }

        /// <summary>
        /// Temp格納場所のDirectoryInfo
        /// </summary>
        public DirectoryInfo TempFolderInfo { get; private set; }

        #endregion

        /// <summary>
        /// FileIDを取得します
        /// </summary>
        /// <param name="inDatasetID">DatasetID</param>
        /// <param name="inFilePath">ファイルパス</param>
        /// <param name="inFileCreateTime">ファイル作成時刻</param>
        /// <returns>FileID</returns>
        public string GetFileID(string inDatasetID, string inFilePath, UTCDateTime inFileCreateTime)
        {
            // 引数チェックは不要

            // Local変数

            StringBuilder w_StringBuilder;

            // パス加工

            // FileIDは、DatasetID,HostID,FilePath、ファイル作成時刻をTab区切りの文字列にしたものを
            // MD5、16進数文字列にしたもの

            w_StringBuilder = new StringBuilder();

            w_StringBuilder.Append(inDatasetID);
            w_StringBuilder.Append('\t');
            w_StringBuilder.Append(this.HostID);
            w_StringBuilder.Append('\t');
            // The path is lowercased so that the same file written with different letter case
            // yields the same FileID. HostID keeps identical paths on different machines apart.
            w_StringBuilder.Append(inFilePath.ToLower());
            w_StringBuilder.Append('\t');
            w_StringBuilder.Append(inFileCreateTime.SaveDateTimeWithMillisec);

            // A change in the dataset, the host, the path (ignoring case) or the saved
            // creation-time text produces a different 32-character hex FileID.
            return ConvertMethod.Byte2HexString(ConvertMethod.GetMD5_UTF8(w_StringBuilder.ToString()));
        }
    }
}
