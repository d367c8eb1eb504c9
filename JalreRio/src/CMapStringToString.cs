using System.Collections.Generic;

namespace JalreRio
{
    /// <summary>A string-to-string map with the names of the MFC map.</summary>
    public class CMapStringToString
    {
        private readonly Dictionary<string, string> m_Map = new Dictionary<string, string>();

        public void SetAt(string key, string value)
        {
            m_Map[key] = value;
        }
        /// <summary>1 and the value in value when key is there, else 0 and value unchanged.</summary>
        public int Lookup(string key, ref string value)
        {
            string v;
            if (key == null || !m_Map.TryGetValue(key, out v))
                return 0;
            value = v;
            return 1;
        }
        public int GetCount()
        {
            return m_Map.Count;
        }
        public ICollection<string> Keys()
        {
            return m_Map.Keys;
        }
    }
}
