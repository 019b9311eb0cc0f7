/*
 * Tests the DTS common code: AnonymosDownload key round trips and rejections, the date replacement
 * dictionary built from a UTC time, the DTSEnvironments folders, host ID, file ID and hash, and
 * the INIDTSEnvironments defaults and Save. DTSEnvironments.Instance and
 * INIDTSEnvironments.INIInstance are shared across tests. The INI test puts back the in-memory
 * value it changes and deletes the file it writes, so whichever test runs next starts from the
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using lorrevia.com.Bridge.Common;
using lorrevia.com.DTS.Common;
using Xunit;

// INIDTSEnvironmentsのSingletonとポート80を共有するため並列実行しない
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace lorrevia.com.DTS.Tests
{
    public class CommonTests
    {
        /// <summary>
        /// Both IDs are 32-character lowercase hex strings, and the round-trip test expects
        /// DecodeKey to hand back exactly these strings.
        /// </summary>
        private const string c_OwnerID = "0123456789abcdef0123456789abcdef";
        private const string c_UploadID = "fedcba9876543210fedcba9876543210";

        [Fact]
        public void AnonymosDownload_KeyDecodesToBothIDs()
        {
            // With Kind Utc and 123 ms, SaveDateTimeWithMillisec is "20261201083015123". DecodeKey
            // gets this string rather than the UTCDateTime, so it must match the time used to
            // encode.
            UTCDateTime w_Time = new UTCDateTime(new DateTime(2026, 12, 1, 8, 30, 15, 123, DateTimeKind.Utc));
            string w_Key = new AnonymosDownload().EncodeKey(c_OwnerID, c_UploadID, w_Time, "secret");

            Assert.True(AnonymosDownload.DecodeKey(w_Key, w_Time.SaveDateTimeWithMillisec, "secret", out string w_OwnerID, out string w_UploadID));
            Assert.Equal(c_OwnerID, w_OwnerID);
            Assert.Equal(c_UploadID, w_UploadID);
        }

        [Fact]
        public void AnonymosDownload_DecodeKeyRejectsBadInput()
        {
            UTCDateTime w_Time = new UTCDateTime(new DateTime(2026, 12, 1, 8, 30, 15, 123, DateTimeKind.Utc));
            string w_Key = new AnonymosDownload().EncodeKey(c_OwnerID, c_UploadID, w_Time, "secret");
            string w_TimeString = w_Time.SaveDateTimeWithMillisec;

            // Overwrites the first three characters of a valid key. A failed decode must also
            // leave the owner ID out value null, not partly filled.
            Assert.False(AnonymosDownload.DecodeKey("xyz" + w_Key.Substring(3), w_TimeString, "secret", out string w_OwnerID, out _));
            Assert.Null(w_OwnerID);
            // Each case changes only one input against a known-good key: a 16-character time, a
            // non-digit in the last of 17 characters, then an empty password.
            Assert.False(AnonymosDownload.DecodeKey(w_Key, w_TimeString.Substring(1), "secret", out _, out _));
            Assert.False(AnonymosDownload.DecodeKey(w_Key, "2026120108301512x", "secret", out _, out _));
            Assert.False(AnonymosDownload.DecodeKey(w_Key, w_TimeString, string.Empty, out _, out _));
            // 暗号ブロックの倍数でない長さ、32byte以外の長さ
            Assert.False(AnonymosDownload.DecodeKey(w_Key.Substring(2), w_TimeString, "secret", out _, out _));
            Assert.False(AnonymosDownload.DecodeKey(w_Key.Substring(32), w_TimeString, "secret", out _, out _));
        }

        [Fact]
        public void GetFilePathReplaceDictionary_GivesDatesBeforeTheTime()
        {
            // 2026 is not a leap year, so one day before 1 March is 28 February ("02", "28"), and
            // twelve months before is March 2025.
            UTCDateTime w_Time = new UTCDateTime(new DateTime(2026, 3, 1, 12, 0, 0, DateTimeKind.Utc));
            Dictionary<string, string> w_Dictionary = DTSCommonFunc.GetFilePathReplaceDictionary(w_Time);
            // The local-date keys depend on the machine's time zone, so their expected values come
            // from this runtime value instead of fixed strings.
            DateTime w_Local = w_Time.LocalDateTime;

            Assert.Equal("2026", w_Dictionary["%DATE-YYYY%"]);
            Assert.Equal("02", w_Dictionary["%DATE-D01-MM%"]);
            Assert.Equal("28", w_Dictionary["%DATE-D01-DD%"]);
            Assert.Equal("2025", w_Dictionary["%DATE-M12-YYYY%"]);
            Assert.Equal("03", w_Dictionary["%DATE-M12-MM%"]);
            Assert.Equal(w_Local.Day.ToString("00"), w_Dictionary["%LDATE-DD%"]);
            Assert.Equal(w_Local.AddDays(-10).Day.ToString("00"), w_Dictionary["%LDATE-D10-DD%"]);
            // Pins the dictionary at 2*3*(1+10+12) = 138 entries, so adding or removing any key or
            // offset fails here.
            Assert.Equal(2 * 3 * (1 + 10 + 12), w_Dictionary.Count);
        }

        [Fact]
        public void DTSEnvironments_FoldersHostIDFileIDAndHash()
        {
            DTSEnvironments w_Environments = DTSEnvironments.Instance;
            UTCDateTime w_Time = new UTCDateTime(new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc));

            Assert.True(w_Environments.INIFolderInfo.Exists && w_Environments.LogFolderInfo.Exists && w_Environments.TempFolderInfo.Exists);
            Assert.True(CheckMethod.IsHexString(w_Environments.HostID) && w_Environments.HostID.Length == 32);
            // The same data source with a path that differs only in case must give the same file
            // ID. A different data source must give a different one.
            string w_FileID = w_Environments.GetFileID("DS1", "/Data/File.TXT", w_Time);
            Assert.Equal(w_FileID, w_Environments.GetFileID("DS1", "/data/file.txt", w_Time));
            Assert.NotEqual(w_FileID, w_Environments.GetFileID("DS2", "/data/file.txt", w_Time));
            // The expected value is the Base64 form of the standard SHA-256 digest of "abc".
            Assert.Equal("ungWv48Bz+pBQUDeXa4iI7ADYaOWF3qctBD/YfIAFa0=", DTSEnvironments.GetHash(Encoding.ASCII.GetBytes("abc")));
        }

        [Fact]
        public void INIDTSEnvironments_DefaultsAndSave()
        {
            string w_FilePath = Path.Combine(DTSEnvironments.Instance.INIFolderInfo.FullName, INIDTSEnvironments.c_FileName);
            INIDTSEnvironments w_INI = INIDTSEnvironments.INIInstance;
            try
            {
                // These are the singleton's in-memory values, checked before this test changes
                // anything.
                Assert.Equal(new[] { 120000, 24, 500, 1024 },
                    new[] { w_INI.API_HttpTimeoutMilliseconds, w_INI.API_MaximumRetry, w_INI.API_RetryIntervalMilliseconds, w_INI.MaximumNetworkBandwidthMbps });

                w_INI.MaximumNetworkBandwidthMbps = 100;
                w_INI.Save();
                Assert.Contains("MaximumNetworkBandwidthMbps=100", File.ReadAllLines(w_FilePath));
            }
            finally
            {
                // The singleton outlives this test, so deleting the file alone would leave 100 in
                // memory for later tests.
                w_INI.MaximumNetworkBandwidthMbps = 1024;
                File.Delete(w_FilePath);
            }
        }
    }
}
