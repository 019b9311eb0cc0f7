/*
 * Builds a dictionary that maps date placeholder tokens used in file paths to zero-padded year,
 * month and day text, for the given time in both UTC and local time. GetFilePathReplaceDictionary
 * calls doSetFilePathReplaceDictionary once per time kind. That method calls
 * doSetFilePathReplaceDictionary_YYYYMMDD for the base day, ten earlier days and twelve earlier
 * months.
 */
using System;
using System.Collections.Generic;

using lorrevia.com.Bridge.Common;

namespace lorrevia.com.DTS.Common
{
    public class DTSCommonFunc
    {
        /// <summary>
        /// FilePathの置換辞書
        /// </summary>
        /// <param name="inNow">基準時刻</param>
        /// <returns>置換辞書</returns>
        public static Dictionary<string, string> GetFilePathReplaceDictionary(UTCDateTime inNow)
        {
            // Local変数

            Dictionary<string, string> w_FilePathReplaceDictionary;

            // Dictionary作成

            w_FilePathReplaceDictionary = new Dictionary<string, string>();

            doSetFilePathReplaceDictionary(inNow.DateTime, string.Empty, w_FilePathReplaceDictionary);
            // The L prefix keeps local-time keys apart from the UTC keys, since Dictionary.Add
            // throws on a duplicate key. Each call adds 23 dates times 3 parts, which is 69
            // entries, for 138 in all.
            doSetFilePathReplaceDictionary(inNow.LocalDateTime, "L", w_FilePathReplaceDictionary);

            return w_FilePathReplaceDictionary;
        }

        /// <summary>
        /// FilePathの置換辞書
        /// に値を設定します
        /// </summary>
        /// <param name="inRoot">基準時刻</param>
        /// <param name="inPrefixString">時刻区分</param>
        /// <param name="inFilePathReplaceDictionary">置換辞書</param>
        private static void doSetFilePathReplaceDictionary(DateTime inRoot,
            string inPrefixString,
            Dictionary<string, string> inFilePathReplaceDictionary)
        {
            doSetFilePathReplaceDictionary_YYYYMMDD(inRoot, "%" + inPrefixString + "DATE-{0}%", inFilePathReplaceDictionary);
            for (int w_Cnt = 1; w_Cnt < 11; w_Cnt++)
            {
                DateTime w_CalculateDay = inRoot.AddDays(w_Cnt * -1);
                // Offsets run from 1 to 10 days, giving keys such as %DATE-D03-MM% for the month
                // of the day three days earlier, or %LDATE-D03-MM% for the same in local time.
                doSetFilePathReplaceDictionary_YYYYMMDD(w_CalculateDay, "%" + inPrefixString + "DATE-D" + w_Cnt.ToString("00") + "-{0}%", inFilePathReplaceDictionary);
            }
            for (int w_Cnt = 1; w_Cnt < 13; w_Cnt++)
            {
                // AddMonths keeps the day where it can and otherwise clamps to the last day of the
                // target month, so day 31 minus one month into a 30-day month yields day 30.
                DateTime w_CalculateDay = inRoot.AddMonths(w_Cnt * -1);
                doSetFilePathReplaceDictionary_YYYYMMDD(w_CalculateDay, "%" + inPrefixString + "DATE-M" + w_Cnt.ToString("00") + "-{0}%", inFilePathReplaceDictionary);
            }
        }

        /// <summary>
        /// FilePathの置換辞書
        /// にYYYYMMDDの値を設定します
        /// </summary>
        /// <param name="inTime">基準時刻</param>
        /// <param name="inMask">置換キー</param>
        /// <param name="inFilePathReplaceDictionary">置換辞書</param>
        private static void doSetFilePathReplaceDictionary_YYYYMMDD(DateTime inTime, 
            string inMask,
            Dictionary<string, string> inFilePathReplaceDictionary)
        {
            // Each date yields three keys by filling {0} in the mask: for example, %DATE-M01-{0}%
            // becomes %DATE-M01-YYYY%, %DATE-M01-MM% and %DATE-M01-DD%.
            inFilePathReplaceDictionary.Add(string.Format(inMask, "YYYY"), inTime.Year.ToString("0000"));
            inFilePathReplaceDictionary.Add(string.Format(inMask, "MM"), inTime.Month.ToString("00"));
            inFilePathReplaceDictionary.Add(string.Format(inMask, "DD"), inTime.Day.ToString("00"));
        }
    }
}
