/*
 * Carries the content of one displayed element: text, an image, a date, a string list, or table
 * headlines with a data item, plus header and footer settings. The constructor or factory used
 * decides which part is filled. SetItems, SetImage, SetHeader and SetFooter then add or replace
 * parts. ToString returns only Text.
 */
using System;
using JalreRio;

namespace Interfaces
{
    public class WkElementContent
    {
        public IWkDataItem m_dataItem { get; private set; } = null;
        public string[] m_MultiLineLabels { get; private set; } = null;
        public string[] Items   { get; private set; }

        /// <summary>
        /// The cast selects the String constructor, since a bare null would also match the
        /// WkHtmlElement and String[] overloads. Text stays null, and the object initializer then
        /// sets the two table fields.
        /// </summary>
        public static WkElementContent Create(string[] innerTableHeadlines, IWkDataItem dataItem)
        {
            return new WkElementContent((string)null) {m_MultiLineLabels = innerTableHeadlines, m_dataItem = dataItem };
        }
        public static WkElementContent Create(string text)
        {
            // Maps null to "" so that Text, and therefore ToString, is never null for contents
            // built by this factory.
            if (text == null)
                return new WkElementContent("");
            return new WkElementContent(text);
        }
        public IWkImage Image   { get; private set; }
        public String Text      { get; private set; }
        public DateTime dateTime     { get; private set; }

        /// <summary>Specifies header as text first for box, list or table.</summary>
        public String Header    { get; set; }

        /// <summary>Specifies header color for box, list or table.</summary>
        public IWkColor HeaderColor   { get; set; }

        /// <summary>Specifies header color key for box, list or table.</summary>
        public string HeaderColorKey   { get; set; }

        /// <summary>Specifies header text size for list or table.</summary>
        public int HeaderTextSize { get; set; }

        /// <summary>Specifies font style for text.</summary>
        public string FontStyle { get; set; }

        public String Footer { get; private set; }

        public WkElementContent() : base()
        {
        }
        public WkElementContent(String text) : base()
        {
            Text = text;
        }
        public WkElementContent(WkHtmlElement html) : base()
        {
            // A null element leaves Text null instead of throwing.
            if (html == null)
                return;
            Text = html.ToHtmlString();
        }
        public WkElementContent(DateTime dateTime) : base()
        {
            this.dateTime = dateTime;
        }
        public WkElementContent(String[] items) : base()
        {
            Items = items;
        }
        public void SetItems(String[] items)
        {
            Items = items;
        }
        public void SetImage(IWkImage image)
        {
            Image = image;
        }

        public void SetHeader(String str)
        {
            Header = str;
        }
        public void SetFooter(String str)
        {
            Footer = str;
        }

        /// <summary>
        /// Returns null for contents built without text, for example from a DateTime or an items
        /// array.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
