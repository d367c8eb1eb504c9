using System.Text;

namespace Valralix.Tools
{
    /// <summary>
    /// Reads the fields of a text one by one, split at a separator character. Where the separator
    /// is not the line break, a field list ends at the end of its line: from there on NextTokenTrim
    /// answers NewLine. At the end of the text it answers null. Name only labels the text.
    /// </summary>
    public class WkStringBuilderTokenizer
    {
        public static readonly string NewLine = "\n";

        private string m_Name;
        private string m_Data;
        private char m_Separator;
        private int m_Pos;
        private bool m_End;

        public WkStringBuilderTokenizer(string name, StringBuilder data, char separator)
        {
            Set(name, data == null ? null : data.ToString(), separator);
        }
        public WkStringBuilderTokenizer(string name, string data, char separator)
        {
            Set(name, data, separator);
        }

        /// <summary>Starts over on other data.</summary>
        public void Set(string name, string data, char separator)
        {
            m_Name = name;
            m_Data = data ?? "";
            m_Separator = separator;
            m_Pos = 0;
            m_End = m_Data.Length == 0;
        }

        public string NextTokenTrim()
        {
            if (m_End)
                return null;
            if (m_Separator != '\n' && m_Pos < m_Data.Length && (m_Data[m_Pos] == '\r' || m_Data[m_Pos] == '\n'))
                return NewLine;
            int end = m_Pos;
            while (end < m_Data.Length && m_Data[end] != m_Separator
                   && (m_Separator == '\n' || (m_Data[end] != '\r' && m_Data[end] != '\n')))
                end++;
            string token = m_Data.Substring(m_Pos, end - m_Pos).Trim();
            if (end < m_Data.Length && m_Data[end] == m_Separator)
                m_Pos = end + 1;
            else
            {
                m_Pos = end;
                m_End = end == m_Data.Length;
            }
            return token;
        }
    }
}
