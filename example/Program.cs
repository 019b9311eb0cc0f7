using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using lorrevia.com.Bridge.Common;
using lorrevia.com.DTS.Common;
using lorrevia.com.UCS.Relay.Common;
using lorrevia.com.UCS.Rest;

// 使い方: [OwnerID UploadID [URL [名前=値 ...]]]
new BRGLogWriter(DTSEnvironments.SystemCD);

// 匿名DLキーの作成と復元
string w_OwnerID = args.Length > 1 ? args[0] : Guid.NewGuid().ToString("N");
// Both IDs come from the command line only when at least two arguments are given; otherwise each
// is a new GUID as 32 hex digits.
string w_UploadID = args.Length > 1 ? args[1] : Guid.NewGuid().ToString("N");
UTCDateTime w_Now = new UTCDateTime(DateTime.UtcNow);
string w_Key = new AnonymosDownload().EncodeKey(w_OwnerID, w_UploadID, w_Now, "example-password");
// Decoding is given the same timestamp and password that were used for encoding.
AnonymosDownload.DecodeKey(w_Key, w_Now.SaveDateTimeWithMillisec, "example-password", out string w_DecodedOwnerID, out string w_DecodedUploadID);
Console.WriteLine("Key: " + w_Key);
Console.WriteLine("OwnerID: " + w_DecodedOwnerID);
Console.WriteLine("UploadID: " + w_DecodedUploadID);

// UCSサーバーの代替を起動し、中継INIを書いてGetを実行
int w_Port = UCSServerStandIn.GetFreePort();
string w_INIFolder = DTSEnvironments.Instance.INIFolderInfo.FullName;
File.WriteAllText(Path.Combine(w_INIFolder, INIRelayENV.c_FileName),
    "UCSHost=127.0.0.1\nUCSPort=" + w_Port + "\nUCSAccessID=example\nUCSAccessPassword=example-pw\nHttpTimeoutMilliseconds=10000\n");
// Arguments after the third become name=value pairs; splitting into at most two parts turns
// "a=b=c" into a → "b=c". A bare "a" maps to an empty string, and a repeated name makes
// ToDictionary throw.
Dictionary<string, string> w_Arguments = args.Skip(3).Select(w_Arg => w_Arg.Split('=', 2)).ToDictionary(w_Pair => w_Pair[0], w_Pair => w_Pair.Length > 1 ? w_Pair[1] : string.Empty);
using (new UCSServerStandIn(w_Port, "example", "example-pw"))
using (UCSAPIControl4Enqueue w_Enqueue = new UCSAPIControl4Enqueue(new INIRelayENV(w_INIFolder)))
{
    try
    {
        // Without a third argument the request goes to "/dts/files".
        UCSResultInfo w_Result = w_Enqueue.Get(args.Length > 2 ? args[2] : "/dts/files", w_Arguments);
        Console.WriteLine("Status: " + w_Result.HttpStatus);
        Console.WriteLine("Body: " + w_Result.Body);
    }
    catch (UCSAPIControlException w_Exception)
    {
        Console.WriteLine("Error: " + w_Exception.Message);
    }
}
