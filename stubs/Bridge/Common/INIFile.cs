// Replacement for the Bridge framework's INIFile, written from its callers in DTS: plain key=value lines.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace lorrevia.com.Bridge.Common
{
    /// <summary>
    /// INIファイル(キー=値の行)
    /// </summary>
    public class INIFile
    {
        /// <summary>
        /// ファイルパス
        /// </summary>
        private string m_FilePath;

        /// <summary>
        /// キーと値
        /// </summary>
        private Dictionary<string, string> m_ValueDictionary = new Dictionary<string, string>();

        /// <summary>
        /// ファイルがあれば読み込みます
        /// </summary>
        /// <param name="inFolderPath">フォルダ</param>
        /// <param name="inFileName">ファイル名</param>
        /// <param name="inOption1">未使用(呼び出し元は常にfalse)</param>
        /// <param name="inOption2">未使用(呼び出し元は常にfalse)</param>
        public INIFile(string inFolderPath, string inFileName, bool inOption1, bool inOption2)
        {
            this.m_FilePath = Path.Combine(inFolderPath, inFileName);
            if (!File.Exists(this.m_FilePath))
            {
                return;
            }
            foreach (string w_Line in File.ReadAllLines(this.m_FilePath).Where(w_Line => !w_Line.StartsWith(";") && w_Line.Contains('=')))
            {
                int w_Index = w_Line.IndexOf('=');
                this.m_ValueDictionary[w_Line.Substring(0, w_Index).Trim()] = w_Line.Substring(w_Index + 1).Trim();
            }
        }

        /// <summary>
        /// キーの項目
        /// </summary>
        public INIFileItem this[string inKey]
        {
            get { return new INIFileItem(this.m_ValueDictionary, inKey); }
        }

        /// <summary>
        /// ファイルに書き込みます(無い場合は作成)
        /// </summary>
        /// <param name="inSystemCD">システムCD(先頭のコメント)</param>
        public void Save(string inSystemCD)
        {
            File.WriteAllLines(this.m_FilePath,
                new[] { "; " + inSystemCD }.Concat(this.m_ValueDictionary.Select(w_Pair => w_Pair.Key + "=" + w_Pair.Value)));
        }
    }

    /// <summary>
    /// INIファイルの項目
    /// </summary>
    public class INIFileItem
    {
        /// <summary>
        /// INIFileのキーと値
        /// </summary>
        private Dictionary<string, string> m_ValueDictionary;

        /// <summary>
        /// キー
        /// </summary>
        private string m_Key;

        /// <summary>
        /// INIFileの項目を作成する
        /// </summary>
        internal INIFileItem(Dictionary<string, string> inValueDictionary, string inKey)
        {
            this.m_ValueDictionary = inValueDictionary;
            this.m_Key = inKey;
        }

        /// <summary>
        /// 文字列の値を取得します(無い場合は既定値)
        /// </summary>
        public string GetStringSingleValue(string inDefault)
        {
            string w_Value;
            return this.m_ValueDictionary.TryGetValue(this.m_Key, out w_Value) ? w_Value : inDefault;
        }

        /// <summary>
        /// 整数の値を取得します(無い場合、数値でない場合は既定値)
        /// </summary>
        public int GetIntSingleValue(int inDefault)
        {
            int w_Value;
            return int.TryParse(this.GetStringSingleValue(null), out w_Value) ? w_Value : inDefault;
        }

        /// <summary>
        /// 整数の値を設定します
        /// </summary>
        public void SetIntSingleValue(int inValue)
        {
            this.m_ValueDictionary[this.m_Key] = inValue.ToString();
        }
    }
}
