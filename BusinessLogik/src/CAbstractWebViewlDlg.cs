/*
 * Base page that collects all rows of a SQL query into one HTML element and shows it in a single
 * web view. The constructor refuses a template together with scroll layout. When a generator is
 * given, it also rewrites the click placeholder to the generator's click URL and #EXTSTDAPPROOT#
 * to the writable app home. FillListUsingHtmlTemplate opens the cursor on m_KeyGenerator.Select
 * and fills #INTERNALKEY# and an alternating #TOGGLECOLOR# for each row. Each row is appended to
 * m_HtmlElement together with the column names the template uses. At the end the whole element
 * passes through the generator into AddWebView, with labels shown instead for an empty query, an
 * empty result or a failure.
 */
using System;
using System.Text;
using Interfaces;
using JalreRio;
using PageBase;

namespace BusinessLogik
{
    /// <summary>
    /// CAbstractWebViewlDlg ist ein für den Server einfügbarer Dialog, der als CAbstractHtmlDlg ähnlich ist, es wird jedoch eine Bildschirmanzeige unter Verwendung eines Browsers Control dargestellt,
    /// so dass mehrere Dialoge in einer derartigen Anzeige zusammengefügt sind, Aufbau von oben nach unten
    /// </summary>
    public abstract class CAbstractWebViewlDlg : PrabordBasePage
    {
        public CAbstractWebViewlDlg(IWkGrafik grafikAdapter, IWkBasicDialog parent, int dialogID, string htmlTemplate, IWkHtmlGenerator htmlGenerator, WkSqlQueryKeyContainer keyGenerator, bool scrollLayout)
            : base(dialogID, grafikAdapter, parent, scrollLayout)
        {
            // A non-empty template is only accepted without scroll layout; otherwise construction
            // throws before any field is set.
            if (scrollLayout && !string.IsNullOrEmpty(htmlTemplate))
            {
                throw new WkException(LNG.DE(CWKLNG.WKT_(73026)));
            }
            m_KeyGenerator = keyGenerator;
            m_HtmlGenerator = htmlGenerator;

            if (htmlTemplate != null)
            {
                if (htmlGenerator != null)
                {
                    // #EXTSTDAPPROOT# becomes the writable app home plus a trailing slash, so
                    // '#EXTSTDAPPROOT#img/a.png' resolves to '<home>/img/a.png'; without a
                    // generator the template is kept as given.
                    m_HtmlTemplate = htmlTemplate.Replace(
                    htmlGenerator.ClickHashTag,
                    htmlGenerator.InternalClickUrl).Replace(CWKLNG.NOWKT("#EXTSTDAPPROOT#"), JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/"));
                }
                else {
                    m_HtmlTemplate = htmlTemplate;
                }
            }
        }

        protected void FillListUsingHtmlTemplate(EventHandler onClickListItem)
        {
            // Each call starts with a fresh element, so a second fill does not append to the rows
            // of an earlier one.
            m_HtmlElement = new JalreRio.WkHtmlElement("");

            if (string.IsNullOrEmpty(m_KeyGenerator.Select))
            {
                // Assist "Das Item hat keine Inhalte",
                AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(73027)), NullWkEventHandler);
                return;
            }

            CDbCursorSql list = new CDbCursorSql();
            // The finally block closes the cursor on every way out, including the early returns
            // and any exception.
            try
            {
                list.Open(m_KeyGenerator.Select);
                if (!list.MoveFirst())
                {
                    // Assist "Es wurde nichts gefunden", 
                    AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(73028)), NullWkEventHandler);
                    return;
                }
                String strKey;
                int count = 0;

                // initialize columNames array with actual column names
                String[] names = list.GetColumnNames();
                // Names the template never mentions as #name# are blanked; the array is then
                // handed to m_HtmlElement.Add with every row.
                for (int i = 0; i < names.Length; i++)
                {
                    if (!string.IsNullOrEmpty(names[i]) && (m_HtmlTemplate.IndexOf(CWKLNG.SHARP + names[i] + CWKLNG.SHARP) < 0))
                    {
                        names[i] = "";
                    }
                }

                string innerHtml;
                JalreRio.WkEventHandler onclicklistitem;
                // Row counter; only its parity matters, for choosing the row color.
                int i1 = 0;
                if (onClickListItem == null)
                {
                    onclicklistitem = NoOpEventHandler;
                }
                else
                {
                    onclicklistitem = new JalreRio.WkEventHandler(onClickListItem);
                }

                do
                {

                    if (m_KeyGenerator == null)
                    {
                        strKey = AutoID;
                    }
                    else
                    {
                        // The key is URI-escaped because it is written into the HTML through
                        // #INTERNALKEY#; e.g. the key 'A B' becomes 'A%20B'.
                        strKey = Uri.EscapeDataString(m_KeyGenerator.KeyGenerator.GenKey(list));
                        if (string.IsNullOrEmpty(strKey))
                        {
                            strKey = AutoID;
                        }
                    }
                    // Even rows (0, 2, …) get #D1D0CE as #TOGGLECOLOR# and odd rows get white,
                    // which alternates the row backgrounds.
                    if (i1 % 2 == 0)
                    {
                        innerHtml = m_HtmlTemplate.Replace(CWKLNG.NOWKT("#INTERNALKEY#"), strKey).Replace(CWKLNG.NOWKT("#TOGGLECOLOR#"), CWKLNG.NOWKT("#D1D0CE"));
                    }
                    else
                    {
                        innerHtml = m_HtmlTemplate.Replace(CWKLNG.NOWKT("#INTERNALKEY#"), strKey).Replace(CWKLNG.NOWKT("#TOGGLECOLOR#"), CWKLNG.NOWKT("white"));
                    }
                    // count takes whatever Add returns for the latest row, so the check below sees
                    // only the value left after the last row.
                    count = m_HtmlElement.Add(innerHtml, list, names);
                    i1++;
                } while (list.MoveNext());
                // Returning here skips AddWebView, so the page shows only the label.
                if (count == 0)
                {
                    // Assist
                    AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(73028)), NullWkEventHandler);
                    return;
                }

                // One web view and one click handler cover the whole accumulated content of all
                // rows.
                AddWebView(AutoID, BelowPreviousElement, Size_WrapContent, m_HtmlGenerator.Generate(m_HtmlElement, null), onclicklistitem);
            }
            catch (Exception e)
            {
                // Website protocol
                WkEnvironment.Instance.Logger.error(LNG.DE(CWKLNG.WKT_(73029)) + CWKLNG.CR + m_KeyGenerator.Select + CWKLNG.CR + e, new string[0]);
                // Assist
                AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(73030)) + CWKLNG.CR + m_KeyGenerator.Select, NullWkEventHandler);
            }
            finally
            {
                list.Close();
            }
        }

        /// <summary>
        /// For each non-empty name, every #name# occurrence is replaced with the current row's
        /// string value; with no names the template comes back unchanged.
        /// </summary>
        private String FillTemplate(String[] columNames, IWkDataItem dc, String template)
        {
            if (columNames == null || columNames.Length == 0)
            {
                return template;
            }

            foreach (String arrayIO in columNames)
            {
                if (!string.IsNullOrEmpty(arrayIO))
                {
                    String target = CWKLNG.SHARP + arrayIO + CWKLNG.SHARP;
                    while (template.IndexOf(target) >= 0)
                    {
                        template = template.Replace(target, dc.GetString(arrayIO));
                    }
                }
            }
            return template;
        }

        public override void OnDestroy()
        {
            EventLog(LNG.DE(CWKLNG.WKT_(72971), this.GetType().ToString()));
        }

        /// <summary>
        /// Called when the user of our app has exited. 
        /// Calls ReturnToParent(false).
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            ReturnToParent(false);
        }

        protected string m_HtmlTemplate;
        protected WkSqlQueryKeyContainer m_KeyGenerator;
        private IWkHtmlGenerator m_HtmlGenerator;
        /// <summary>
        /// Holds the rows collected during the latest FillListUsingHtmlTemplate call.
        /// </summary>
        private JalreRio.WkHtmlElement m_HtmlElement;
    }
}
