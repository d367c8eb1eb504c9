/*
 * Turns an item's values in chosen columns into one text key and parses such a key back into an
 * item. GenKey writes the prefix, then name:value pairs separated by tabs. DecodeKey requires and
 * strips the same prefix, then splits on tabs and on each part's first colon, so it decodes only
 * keys made with this generator's prefix.
 */
using System;
using System.Linq;
using System.Text;

namespace JalreRio
{
public class DefaultKeyGenerator : IWkKeyGenerator
{
    public const char DELIM = '\t';
    public const char SEP = ':';
    public string[] Keys { get; private set; }
    private string m_Prefix;
    
    /// <summary>
    /// A null or empty prefix falls back to a fixed one, and a trailing space is always added.
    /// </summary>
    public DefaultKeyGenerator(string prefix, string[] keyColumns) 
    {
        if(String.IsNullOrEmpty(prefix))
            m_Prefix = "DefaultKeyGenerator ";
        else
            m_Prefix = prefix + " ";

        Keys = keyColumns;
    }
    
    public string GenKey(IWkDataItem d)
    {
        // For example, prefix "Orders", keys Id and Name, and values 5 and Bob give "Orders
        // Id:5<tab>Name:Bob".
        if(Keys == null || Keys.Length == 0) return null;
        StringBuilder sb = new StringBuilder();
        sb.Append(m_Prefix);
        for(int i=0; i<Keys.Length; i++)
        {
            if(String.IsNullOrEmpty(Keys[i])) continue;
            sb.Append(Keys[i]);
            sb.Append(SEP);
            sb.Append(d.GetString(Keys[i]));
            if(i < Keys.Length-1) sb.Append(DELIM);
        }
        return sb.ToString();
    }

    public IWkDataItem DecodeKey(string key)
    {
        if(String.IsNullOrEmpty(key)) return null;
        if(!key.StartsWith(m_Prefix)) return null;
        key = key.Substring(m_Prefix.Length);
        if(String.IsNullOrEmpty(key)) return null;
        string[] kp = key.Split(DELIM);
        if(kp.Length == 0) return null;
        string[] names = new string[kp.Length];
        Object[] values = new Object[kp.Length];
        int pos;
        for(int i=0; i<kp.Length; i++)
        {
            pos = kp[i].IndexOf(SEP);
            if(pos < 0) {names[i] = kp[i]; values[i] = ""; continue;}
            names[i] = kp[i].Substring(0, pos);
            values[i] = StringUtils.Substring(kp[i], pos+1);
        }
        return new WkDataItem(values, names);
    }
}
}
