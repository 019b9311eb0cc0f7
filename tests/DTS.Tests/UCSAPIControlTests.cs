/*
 * xUnit tests for UCSAPIControl and UCSAPIControl4Enqueue, mostly run against a UCSServerStandIn
 * listening on a free local port. Most tests write a relay INI file into a temp folder, build a
 * control from it, make one call, and then check the HTTP result, the thrown exception and the
 * lines appended to DTS.log. Log capture notes the log file's length before the action and reads
 * from that offset afterwards. The retry test changes the shared INIDTSEnvironments singleton and
 * restores it in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

using lorrevia.com.Bridge.Common;
using lorrevia.com.Bridge.Rest;
using lorrevia.com.DTS.Common;
using lorrevia.com.UCS.Relay.Common;
using lorrevia.com.UCS.Rest;
using Xunit;

namespace lorrevia.com.DTS.Tests
{
    public class UCSAPIControlTests
    {
        static UCSAPIControlTests()
        {
            // DTSのプログラムと同様に最初にBRGLogWriterを作成
            new BRGLogWriter(DTSEnvironments.SystemCD);
        }

        /// <summary>
        /// Location of the log file that doReadNewLog reads after each action.
        /// </summary>
        private static string LogFilePath
        {
            get { return Path.Combine(DTSEnvironments.Instance.LogFolderInfo.FullName, "DTS.log"); }
        }

        /// <summary>
        /// 処理中に追記されたLogを取得します
        /// </summary>
        private static string doReadNewLog(Action inAction)
        {
            // The offset is taken before the action runs; if the log does not exist yet, reading
            // starts at 0. For example, a 1200-byte log that grows by 300 bytes returns just those
            // 300 bytes.
            long w_Start = File.Exists(LogFilePath) ? new FileInfo(LogFilePath).Length : 0;
            inAction();
            using (FileStream w_Stream = File.OpenRead(LogFilePath))
            using (StreamReader w_Reader = new StreamReader(w_Stream))
            {
                // Position is set before the StreamReader's first read, so the reader starts at
                // the recorded byte offset rather than at the start of the file.
                w_Stream.Position = w_Start;
                return w_Reader.ReadToEnd();
            }
        }

        private static INIRelayENV doCreateRelay(string inHost, int inPort, string inPassword)
        {
            // Each call gets a fresh temp folder, so relay settings written by one test never
            // overwrite another's.
            string w_Folder = Directory.CreateTempSubdirectory().FullName;
            // Host and password go into the file verbatim, so empty values reach the INIRelayENV
            // and control constructors unchanged, as Constructor_ThrowsForMissingRelaySetting
            // needs.
            File.WriteAllText(Path.Combine(w_Folder, INIRelayENV.c_FileName),
                "UCSHost=" + inHost + "\nUCSPort=" + inPort + "\nUCSAccessID=relay\nUCSAccessPassword=" + inPassword + "\nHttpTimeoutMilliseconds=5000\n");
            return new INIRelayENV(w_Folder);
        }

        private static Dictionary<string, string> doArguments(string inValueOfB)
        {
            return new Dictionary<string, string> { { "a", "1" }, { "b", inValueOfB } };
        }

        [Fact]
        public void Enqueue_GetReturnsPathAndArguments()
        {
            int w_Port = UCSServerStandIn.GetFreePort();
            using (new UCSServerStandIn(w_Port, "relay", "pw"))
            using (UCSAPIControl4Enqueue w_Enqueue = new UCSAPIControl4Enqueue(doCreateRelay("127.0.0.1", w_Port, "pw")))
            {
                // The value "x y" has a space, checking that the argument comes back intact in the
                // echoed JSON body.
                UCSResultInfo w_Result = w_Enqueue.Get("/some/path", doArguments("x y"));

                Assert.Equal(HttpStatusCode.OK, w_Result.HttpStatus);
                Assert.Contains("\"Path\":\"/some/path\"", w_Result.Body);
                Assert.Contains("\"Arguments\":{\"a\":\"1\",\"b\":\"x y\"}", w_Result.Body);
            }
        }

        [Fact]
        public void BadRequest_ThrowsAndLogsOrReturnsResult()
        {
            int w_Port = UCSServerStandIn.GetFreePort();
            using (new UCSServerStandIn(w_Port, "relay", "pw"))
            {
                INIRelayENV w_Relay = doCreateRelay("127.0.0.1", w_Port, "pw");
                UCSAPIControlBadRequest w_Exception = null;
                // Construction, the call and disposal all run inside the captured window, so the
                // Error line written by CallAPI is part of w_Log.
                string w_Log = doReadNewLog(() =>
                {
                    using (UCSAPIControl4Enqueue w_Enqueue = new UCSAPIControl4Enqueue(w_Relay))
                    {
                        w_Exception = Assert.Throws<UCSAPIControlBadRequest>(() => w_Enqueue.Get("/some/path", doArguments(string.Empty)));
                    }
                });
                Assert.Contains("[1001]Argument b is empty", w_Exception.Message);
                Assert.Contains("\tError\tUCSAPIControl/CallAPI(", w_Log);
                Assert.Contains("\t5000\tAPI BadRequest ErrorCD:1001 Description:Argument b is empty", w_Log);

                // With false passed, the same empty-argument request comes back as a result with
                // status 400 and ErrorCD 1001 instead of an exception.
                using (UCSAPIControl w_Control = new UCSAPIControl(w_Relay, false))
                {
                    UCSResultInfo w_Result = w_Control.CallAPI_RetryControl(w_Client => w_Client.Get("/some/path", doArguments(string.Empty)));
                    Assert.Equal(HttpStatusCode.BadRequest, w_Result.HttpStatus);
                    Assert.Equal(1001, w_Result.BadRequest_ErrorCD);
                }
            }
        }

        [Fact]
        public void Unauthorized_ThrowsAndLogs()
        {
            int w_Port = UCSServerStandIn.GetFreePort();
            using (new UCSServerStandIn(w_Port, "relay", "pw"))
            using (UCSAPIControl4Enqueue w_Enqueue = new UCSAPIControl4Enqueue(doCreateRelay("127.0.0.1", w_Port, "wrong")))
            {
                string w_Log = doReadNewLog(() =>
                    Assert.Equal("API Unauthorized Exception", Assert.Throws<UCSAPIControlBadRequest>(() => w_Enqueue.Get("/p", doArguments("x"))).Message));
                Assert.Contains("\t5010\tAPI Unauthorized Message:HTTP 401", w_Log);
            }
        }

        [Fact]
        public void Retry_TriesMaximumRetryPlusOneThenThrows()
        {
            // The singleton is shared, so the original values are saved here and restored in
            // finally. Two retries with 10 ms gaps keep the test short.
            INIDTSEnvironments w_INI = INIDTSEnvironments.INIInstance;
            int w_MaximumRetry = w_INI.API_MaximumRetry;
            int w_RetryInterval = w_INI.API_RetryIntervalMilliseconds;
            w_INI.API_MaximumRetry = 2;
            w_INI.API_RetryIntervalMilliseconds = 10;
            try
            {
                using (UCSAPIControl4Enqueue w_Enqueue = new UCSAPIControl4Enqueue(doCreateRelay("127.0.0.1", UCSServerStandIn.GetFreePort(), "pw")))
                {
                    UCSAPIControlException w_Exception = null;
                    string w_Log = doReadNewLog(() =>
                        w_Exception = Assert.Throws<UCSAPIControlException>(() => w_Enqueue.Get("/p", doArguments("x"))));

                    Assert.Contains("Retry Over", w_Exception.Message);
                    // MaximumRetry 2 means three attempts. Each of the two retried failures logs
                    // one Warning with 9998, and the final failure logs 9999 once.
                    Assert.Equal(2, w_Log.Split("\tWarning\t").Length - 1);
                    Assert.Contains("\t9998\tOccurred Exception (Retry) CallAPI", w_Log);
                    Assert.Single(w_Log.Split("\t9999\t").Skip(1));
                    Assert.Contains("HttpRequestException", w_Log);
                }
            }
            finally
            {
                // Restoring these values keeps later tests from inheriting 2 retries and a 10 ms
                // interval.
                w_INI.API_MaximumRetry = w_MaximumRetry;
                w_INI.API_RetryIntervalMilliseconds = w_RetryInterval;
            }
        }

        [Fact]
        public void APIMode_CallsLocalUCSWithOwnerCD()
        {
            using (new UCSServerStandIn(80, "api", "apipw"))
            using (UCSAPIControl w_Control = new UCSAPIControl("OWNER01", "api", "apipw"))
            {
                UCSResultInfo w_Result = w_Control.CallAPI_RetryControl(w_Client => w_Client.Get("/api/list", doArguments("x")));
                Assert.Equal(HttpStatusCode.OK, w_Result.HttpStatus);
                Assert.Contains("\"OwnerCD\":\"OWNER01\"", w_Result.Body);

                // BadRequest2Throwの既定はtrue
                Assert.Throws<UCSAPIControlBadRequest>(() => w_Control.CallAPI_RetryControl(w_Client => w_Client.Get("/api/list", doArguments(string.Empty))));
            }
        }

        [Fact]
        public void CheckUnauthorized_OnlyFor401RestException()
        {
            // Only a BRGRestException built from a 401 counts. Null, a non-REST exception and a
            // 500 all return false.
            Assert.True(UCSAPIControl4Enqueue.CheckUnauthorized(new UCSResultInfo(HttpStatusCode.Unauthorized, "{}").BRGRestException));
            Assert.False(UCSAPIControl4Enqueue.CheckUnauthorized(null));
            Assert.False(UCSAPIControl4Enqueue.CheckUnauthorized(new InvalidOperationException()));
            Assert.False(UCSAPIControl4Enqueue.CheckUnauthorized(new UCSResultInfo(HttpStatusCode.InternalServerError, "{}").BRGRestException));
        }

        [Fact]
        public void Constructor_ThrowsForMissingRelaySetting()
        {
            // Empty UCSHost or UCSAccessPassword makes the constructor throw UserException, and
            // the message names the missing key.
            Assert.Contains("UCSHost", Assert.Throws<UserException>(() => new UCSAPIControl4Enqueue(doCreateRelay(string.Empty, 8080, "pw"))).Message);
            Assert.Contains("UCSAccessPassword", Assert.Throws<UserException>(() => new UCSAPIControl4Enqueue(doCreateRelay("127.0.0.1", 8080, string.Empty))).Message);
        }
    }
}
