using System;
using System.Text;

namespace Valralix.Tools
{
    /// <summary>
    /// Reads the fields of a text one after the other. Fields are split at the separator; a line
    /// break ends a field too and is returned as a token of its own (NewLine), unless the
    /// separator is the line break itself. After the last field NextTokenTrim returns null.
    /// </summary>
    public class WkStringBuilderTokenizer
    {
        public static readonly string NewLine = "\n";

        private string m_strName;
        private string m_strText;
        private char m_cSeparator;
        private int m_iPos;
        private bool m_bEnde;

        public WkStringBuilderTokenizer(string strName, StringBuilder sbText, char cSeparator)
            : this(strName, sbText == null ? "" : sbText.ToString(), cSeparator)
        {
        }

        public WkStringBuilderTokenizer(string strName, string strText, char cSeparator)
        {
            Set(strName, strText, cSeparator);
        }

        public string Name { get { return m_strName; } }

        public void Set(string strName, string strText, char cSeparator)
        {
            m_strName = strName;
            m_strText = strText ?? "";
            m_cSeparator = cSeparator;
            m_iPos = 0;
            m_bEnde = m_strText.Length == 0;
        }

        public string NextTokenTrim()
        {
            if (m_bEnde)
                return null;
            if (m_cSeparator != '\n' && m_iPos < m_strText.Length && m_strText[m_iPos] == '\n')
            {
                m_iPos++;
                return NewLine;
            }
            int iEnd = m_iPos;
            while (iEnd < m_strText.Length && m_strText[iEnd] != m_cSeparator && m_strText[iEnd] != '\n')
                iEnd++;
            string strToken = m_strText.Substring(m_iPos, iEnd - m_iPos).Trim();
            if (iEnd >= m_strText.Length)
                m_bEnde = true;
            else if (m_strText[iEnd] == m_cSeparator)
                iEnd++;
            m_iPos = iEnd;
            return strToken;
        }
    }
}
