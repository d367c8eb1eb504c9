using System;
using System.Collections.Generic;
using System.IO;

namespace BusinessLogik
{
    /// <summary>
    /// Layout templates that can be replaced on the device: GetContent(key, default) returns the
    /// text of &lt;dir&gt;/&lt;prefix&gt;&lt;key&gt;&lt;suffix&gt; (e.g. TPL/TPL_AUHTML_LOAD_0.html)
    /// when that file exists, else the built-in default. With bCache a file is read once.
    /// </summary>
    public class WkTemplateFileHandler
    {
        private readonly string m_strDir;
        private readonly string m_strPrefix;
        private readonly string m_strSuffix;
        private readonly bool m_bCache;
        private readonly Dictionary<string, string> m_Cache = new Dictionary<string, string>();

        private WkTemplateFileHandler(string strDir, bool bCache, string strPrefix, string strSuffix)
        {
            m_strDir = strDir ?? "";
            m_bCache = bCache;
            m_strPrefix = strPrefix ?? "";
            m_strSuffix = strSuffix ?? "";
        }

        public static WkTemplateFileHandler Create(string strDir, bool bCache, string strPrefix, string strSuffix)
        {
            return new WkTemplateFileHandler(strDir, bCache, strPrefix, strSuffix);
        }

        public string GetContent(string strKey, string strDefault)
        {
            string strContent;
            if (m_bCache && m_Cache.TryGetValue(strKey, out strContent))
                return strContent ?? strDefault;
            string strFile = Path.Combine(m_strDir, m_strPrefix + strKey + m_strSuffix);
            strContent = File.Exists(strFile) ? File.ReadAllText(strFile) : null;
            if (m_bCache)
                m_Cache[strKey] = strContent;
            return strContent ?? strDefault;
        }
    }
}
