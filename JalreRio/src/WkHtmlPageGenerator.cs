/*
 * Wraps an element's HTML in caller-supplied leading and trailing text to form a page. When
 * bJavaScriptNotLimited is true, it also inserts a head with a style string and script events
 * built with the selected color, then a body around the content. Otherwise only the leading text,
 * the content and the trailing text are joined.
 */
namespace JalreRio
{
    public class WkHtmlPageGenerator : WkHtmlGenerator, IWkRequiresJavaScript
    {
        private string m_Head;
        private string m_End;
        private string m_SelectedColorHex;
        public WkHtmlPageGenerator(string head, string end, string selectedColorHex = "#b0b3b8")
        {
            this.m_SelectedColorHex = selectedColorHex;
            // A null or empty head or end becomes an empty string; any other value is trimmed.
            if (string.IsNullOrEmpty(head))
            {
                this.m_Head = "";
            }
            else
            {
                this.m_Head = head.Trim();
            }
            if (string.IsNullOrEmpty(end))
            {
                this.m_End = "";
            }
            else
            {
                this.m_End = end.Trim();
                
            }
        }

        public override WkHtmlElement Generate(WkHtmlElement html, int selectedPos)
        {
            // selectedPos is ignored, and the page uses the global style.
            return this.Generate(html);
        }

        public override WkHtmlElement Generate(WkHtmlElement html, string style= null)
        {
            if (html == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(style))
            {
                // A missing style falls back to the shared global one, which may itself be empty.
                style = GlobalCustomStyle;
            }

            if (bJavaScriptNotLimited)
            {
                return new WkHtmlElement(this.m_Head
                    + CWKLNG.NOWKT("<head>")
                    + style
                    + WkHtmlTableGenerator.JavaScriptEvents(CWKLNG.NOWKT(this.m_SelectedColorHex), false, false, -1)
                    + CWKLNG.NOWKT("</head><body>")
                    + html.ToHtmlString()
                    + CWKLNG.NOWKT("</body>")
                    + this.m_End);
            }else
            {
                // The style and scripts are left out entirely in this mode.
                return new WkHtmlElement(this.m_Head
                    + html.ToHtmlString()
                    + this.m_End);
            }
        }
    }
}
