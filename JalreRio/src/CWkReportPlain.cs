using System;
using System.Text;

namespace JalreRio
{
    /// <summary>A report as plain text: each headline and item on a line of its own, items indented.</summary>
    public class CWkReportPlain : IWkReport
    {
        private readonly StringBuilder m_Text = new StringBuilder();

        public static IWkReport Create()
        {
            return new CWkReportPlain();
        }

        public void AddHeadline(String s)
        {
            m_Text.Append(s).Append(CWKLNG.CRLF);
        }
        public void AddItem(String s)
        {
            m_Text.Append(CWKLNG.BL2).Append(s).Append(CWKLNG.CRLF);
        }
        public bool IsEmpty
        {
            get { return m_Text.Length == 0; }
        }
        public override string ToString()
        {
            return m_Text.ToString();
        }
    }
}
