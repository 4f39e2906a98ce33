using System;
using System.Collections.Generic;
using System.IO;

namespace GladiusII_Origin
{
    /// <summary>
    /// The program's texts in each language, from Resource_GladiusII_Origin/MultiLang.txt beside the
    /// program: a first row of language codes, then a row per key (the English text) with its text
    /// in each language, tab-separated.
    /// </summary>
    public class MultiLang
    {
        private MultiLang()
        {
            string[] strLines = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resource_GladiusII_Origin", "MultiLang.txt"));
            m_strLanguageCodes = strLines[0].Split('\t');
            for (int i = 1; i < strLines.Length; i++)
            {
                string[] strRow = strLines[i].Split('\t');
                m_texts[strRow[0]] = strRow;
            }
        }

        public static MultiLang getInstance()
        {
            if (m_instance == null)
            {
                m_instance = new MultiLang();
            }
            return m_instance;
        }

        /// <summary>
        /// Returns the key itself where the table has no such language or no such key.
        /// </summary>
        public string getLanguageString(string strLanguageCode, string strKey)
        {
            int iColumn = Array.IndexOf(m_strLanguageCodes, strLanguageCode);
            string[] strRow;
            if (iColumn > 0 && m_texts.TryGetValue(strKey, out strRow))
            {
                return strRow[iColumn];
            }
            return strKey;
        }

        private string[] m_strLanguageCodes;
        private Dictionary<string, string[]> m_texts = new Dictionary<string, string[]>();

        private static MultiLang m_instance;
    }
}
