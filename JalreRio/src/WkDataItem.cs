/*
 * Holds one row as parallel value and name arrays and finds a field by the index of its name; a
 * missing name, a missing value or DBNull becomes null, which each typed getter maps to its own
 * empty result.
 */
using System;

namespace JalreRio
{
    /// <summary>One row of named values; a name that is not there reads as empty.</summary>
    public class WkDataItem : IWkDataItem
    {
        private readonly object[] m_Values;
        private readonly string[] m_Names;

        public WkDataItem(object[] values, string[] names)
        {
            m_Values = values ?? new object[0];
            m_Names = names ?? new string[0];
        }

        private object GetValue(string strFieldName)
        {
            // Takes the first exact, case-sensitive match; a name whose index lies beyond m_Values
            // reads as missing.
            int i = Array.IndexOf(m_Names, strFieldName);
            if (i < 0 || i >= m_Values.Length || m_Values[i] is DBNull)
                return null;
            return m_Values[i];
        }

        public string[] GetColumnNames()
        {
            return m_Names;
        }
        public string GetString(string strFieldName)
        {
            object o = GetValue(strFieldName);
            return o == null ? "" : o.ToString();
        }
        public long GetLong(string strFieldName)
        {
            return WkUtil.ToLong(GetValue(strFieldName));
        }
        public int GetInt(string strFieldName)
        {
            return WkUtil.ToInt(GetValue(strFieldName), 0);
        }
        public double GetDouble(string strFieldName)
        {
            return WkUtil.ToDouble(GetValue(strFieldName));
        }
        public COleDateTime GetDateTime(string strFieldName)
        {
            object o = GetValue(strFieldName);
            if (o is COleDateTime)
                return (COleDateTime)o;
            if (o is DateTime)
                return new COleDateTime((DateTime)o);
            // Any other value is parsed as text; null gives an invalid COleDateTime, never null.
            return new COleDateTime(o == null ? null : o.ToString());
        }
    }
}
