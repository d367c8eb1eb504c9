/*
 * Turns an update template into a parameterized statement for a data item. The base class stores
 * the select query, the template and a key generator from its constructor, and the string subclass
 * fills the caller's argument list with the item's column values.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace JalreRio
{
public abstract class WkQueryKeyContainer<T>
{
    public T Select { get; private set; }
    protected T m_Update;
    public IWkKeyGenerator KeyGenerator { get; private set; }
    public abstract T GetUpdate(IWkDataItem d, List<object> args);

    public WkQueryKeyContainer(IWkKeyGenerator keyGenerator, T select, T update) 
    {
        Select = select;
        m_Update = update;
        KeyGenerator = keyGenerator;
    }
}

public class WkSqlQueryKeyContainer : WkQueryKeyContainer<string>
{
    public WkSqlQueryKeyContainer(IWkKeyGenerator keyGenerator, string select, string update) : base(keyGenerator, select, update) {}
    // Each placeholder of the item's columns, quoted or not, becomes a "?" whose value
    // goes to args in the order of the placeholders in the update.
    public override string GetUpdate(IWkDataItem d, List<object> args)
    {
        // Returns null and leaves args untouched when there is no item or no template.
        if(d == null || String.IsNullOrEmpty(m_Update)) return null;

        string s = m_Update;
        // Keyed by character offset, so values come out in text order whatever order the columns
        // arrive in: #b# at 10 and #a# at 25 give [b, a].
        var values = new SortedList<int, object>();

        string key;
        var cnames = d.GetColumnNames();
        foreach(string name in cnames)
        {
            if(String.IsNullOrEmpty(name)) continue;

            key = "#"+name+"#";
            string value = d.GetString(name);
            // Offsets come from m_Update rather than s, so earlier replacements never shift them.
            for(int p = m_Update.IndexOf(key); p >= 0; p = m_Update.IndexOf(key, p + key.Length))
                values.Add(p, value);
             if(s.IndexOf(key) >= 0)
                s = s.Replace("'"+key+"'", "?").Replace(key, "?");
        }
        // Values are appended, and args is not cleared first.
        args.AddRange(values.Values);
        return s;
    }
}
}
