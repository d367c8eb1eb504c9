/*
 * Builds up HTML text in one growable buffer with a single-level undo. MarkForUndo records the
 * current length, and Undo cuts the buffer back to it once, dropping everything appended since;
 * Clear also drops the mark. Each Add overload appends and returns the new length. The template
 * overload first swaps #column# tokens for an item's values.
 */
using System;
using System.Linq;
using System.Text;

namespace JalreRio
{
public class WkHtmlElement
{
    private StringBuilder   m_Html;
    private int m_iUndoPointer;

    public WkHtmlElement(string html)
    {
        if(String.IsNullOrEmpty(html)) m_Html = new StringBuilder(); else m_Html = new StringBuilder(html);
        m_iUndoPointer = -1;
    }

    public void Clear()
    {
        m_Html.Clear(); m_iUndoPointer=-1;
    }

    public void MarkForUndo()
    {
        m_iUndoPointer = m_Html.Length;
    }
    public bool Undo()
    {
        if(m_iUndoPointer<0) return false;
        // Undo depends on later changes being appends. The mark is reset, so a second Undo returns
        // false.
        m_Html.Length = m_iUndoPointer;
        m_iUndoPointer = -1;
        return true;
    }

    public int Add(string html)
    {
        if(!String.IsNullOrEmpty(html)) m_Html.Append(html);
        return m_Html.Length;
    }

    public int Add(StringBuilder html)
    {
        if(html != null) m_Html.Append(html);
        return m_Html.Length;
    }
    
    public int Add(WkHtmlElement html)
    {
        if(html != null) m_Html.Append(html.ToHtmlString());
        return m_Html.Length;
    }

    public int Add(string htmlTemplate, IWkDataItem dc, string[] columNames)
    {
        return Add(FillTemplate(htmlTemplate, dc, columNames));
    }

    private string FillTemplate(string htmlTemplate, IWkDataItem dc, string[] columNames)
    {
        if(columNames == null || columNames.Length == 0) return htmlTemplate;
        string key;
        foreach(string name in columNames)
        {
            if(String.IsNullOrEmpty(name)) continue;
            // For column Id the token is "#Id#". Every occurrence is replaced, and tokens for
            // columns not in the list stay as written.
            key = "#"+name+"#";
             if(htmlTemplate.IndexOf(key) >= 0)
                htmlTemplate = htmlTemplate.Replace(key, dc.GetString(name));
        }
        return htmlTemplate;
    }

    public string ToHtmlString()
    {
        return m_Html.ToString();
    }

    public string ToHtmlStringReplace(string key, string value)
    {
        // Returns a replaced copy and leaves the buffer untouched, unlike Replace.
        if(String.IsNullOrEmpty(key) || value == null) return ToHtmlString();
        return m_Html.ToString().Replace(key, value);
    }

    public WkHtmlElement Replace(string key, string value)
    {
        if(String.IsNullOrEmpty(key) || value == null) return this;
        m_Html.Replace(key, value);
        return this;
    }
}
}
