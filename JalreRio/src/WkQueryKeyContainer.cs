using System;
using System.Text;

namespace JalreRio
{
/// <summary>
/// Holds a select, an update template and a key generator; subclasses fill the update per item.
/// </summary>
public abstract class WkQueryKeyContainer<T>
{
    public T Select { get; private set; }
    protected T m_Update;
    public IWkKeyGenerator KeyGenerator { get; private set; }
    public abstract T GetUpdate(IWkDataItem d);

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
    public override string GetUpdate(IWkDataItem d)
    {
        if(d == null || String.IsNullOrEmpty(m_Update)) return null;

        string s = m_Update;

        string key;
        var cnames = d.GetColumnNames();
        foreach(string name in cnames)
        {
            if(String.IsNullOrEmpty(name)) continue;

            key = "#"+name+"#";
            string value = d.GetString(name);
            // Quotes are doubled, so O'Hara becomes O''Hara; a null value makes Replace drop the
            // #name# placeholder.
            if(value != null) value = value.Replace("'", "''");
             if(s.IndexOf(key) >= 0)
                s = s.Replace(key, value);
        }
        return s;
    }
}
}
