/*
 * Base page that turns each row of a SQL query result into its own HTML element. The constructor
 * stores the query container and the HTML generator, and replaces the template's click placeholder
 * with the generator's internal click URL. A subclass then calls FillListUsingHtmlTemplate. It
 * opens a cursor on m_KeyGenerator.Select, blanks the column names the template never uses, and
 * fills each #column# placeholder per row through FillTemplate. Each filled row is added under the
 * key generated for that row. An empty query, an empty result or a failure each ends in a single
 * label instead of rows.
 */
using System;
using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// CAbstractHtmlDlg ist ein für den Server einfügbarer Dialog ähnlich wie CHtmlScrollableForm, erlaubt *aber* die Datenquelle für
    /// die Variablen hier anzugeben (... im Server entweder als implementierte Klasse, oder hier auf Seite-0 anzugeben, mit Variabeln, die
    /// derartige Namen wie #variablenname# in der Adresszeile des HTML-Programms erlauben.
    /// </summary>
    public abstract class CAbstractHtmlDlg : PrabordBasePage
    {
        public CAbstractHtmlDlg(IWkGrafik grafikAdapter, IWkBasicDialog parent, int dialogID, string htmlTemplate, IWkHtmlGenerator htmlGenerator, WkSqlQueryKeyContainer keyGenerator,bool scrollLayout)
            : base(dialogID, grafikAdapter, parent, scrollLayout)
        {
            m_KeyGenerator = keyGenerator;
            m_HtmlGenerator = htmlGenerator;

            if (htmlTemplate != null)
            {
                if (htmlGenerator != null)
                {
                    // The click placeholder is replaced once here, so every row rendered later
                    // already carries the generator's internal click URL.
                    m_HtmlTemplate = htmlTemplate.Replace(
                        htmlGenerator.ClickHashTag,
                        htmlGenerator.InternalClickUrl);
                }
                else
                {
                    m_HtmlTemplate = htmlTemplate;
                }
            }
        }

        protected void FillListUsingHtmlTemplate(EventHandler onClickListItem)
        {
            // A generator that needs JavaScript only causes an error message; rendering still
            // continues below.
            if (m_HtmlGenerator is IWkRequiresJavaScript)
            {
                // Website protocol "Browser java script", Assist
                ShowError(LNG.DE(CWKLNG.WKT_(73031)) + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(73032)));
            }

            // Without query text there is nothing to open, so a single label stands in for the
            // list and no cursor is created.
            if (string.IsNullOrEmpty(m_KeyGenerator.Select))
            {
                // Assist "Das Item hat keine Inhalte",
                AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(73027)), NullWkEventHandler);
                return;
            }

            CDbCursorSql list = new CDbCursorSql();
            // The finally block closes the cursor on every way out of the try, including the early
            // return for an empty result and any exception.
            try
            {
                list.Open(m_KeyGenerator.Select);
                // MoveFirst positions the cursor on the first row and reports whether one exists;
                // the do-while below reads the current row before its first MoveNext and depends
                // on this.
                if (!list.MoveFirst())
                {
                    // Assist "Es wurde nichts gefunden", 
                    AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(73028)), NullWkEventHandler);
                    return;
                }
                string strKey;
                int count = 0;

                // initialize columNames array with actual column names
                JalreRio.WkHtmlElement elements;
                String[] names = list.GetColumnNames();
                int i = 0;
                // Names the template never mentions as #name# are blanked so FillTemplate skips
                // them; e.g. columns ID and NAME with the template '<b>#NAME#</b>' leave the array
                // as "" and NAME.
                for (i = 0; i < names.Length; i++)
                {
                    if (!string.IsNullOrEmpty(names[i]) && (m_HtmlTemplate.IndexOf(CWKLNG.SHARP + names[i] + CWKLNG.SHARP) < 0))
                    {
                        names[i] = "";
                    }
                }
                JalreRio.WkEventHandler onclicklistitem;
                // Wraps the caller's EventHandler in the framework's handler type and falls back
                // to a no-op, so AddHtml always receives a handler.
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
                    String strHtml = FillTemplate(names, list, m_HtmlTemplate);
                    // A row whose filled template is empty is neither added nor counted.
                    if (!string.IsNullOrEmpty(strHtml))
                    {
                        if (m_KeyGenerator == null)
                        {
                            strKey = AutoID;
                        }
                        else
                        {
                            // The key from the current row identifies the added element; an empty
                            // key falls back to an automatic ID, so every element still gets one.
                            strKey = m_KeyGenerator.KeyGenerator.GenKey(list);
                            if (string.IsNullOrEmpty(strKey))
                            {
                                strKey = AutoID;
                            }
                        }
                        if (m_HtmlGenerator == null)
                        {
                            elements = new JalreRio.WkHtmlElement(strHtml);
                        }
                        else
                        {
                            elements = m_HtmlGenerator.Generate(new JalreRio.WkHtmlElement (strHtml), null);
                        }

                        AddHtml(strKey, BelowPreviousElement, Size_WrapContent, elements, onclicklistitem);
                        count++;
                    }
                } while (list.MoveNext());
                // Rows existed but all produced empty HTML, so the same not-found label appears as
                // for an empty result.
                if (count == 0)
                {
                    // Assist
                    AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(73028)), NullWkEventHandler);
                }
            }
            catch (Exception e)
            {
                // Website protocol
                WkEnvironment.Instance.Logger.error( LNG.DE( CWKLNG.WKT_(73029)) + CWKLNG.CR + m_KeyGenerator.Select + CWKLNG.CR +  e, new string[0]);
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
        /// string value for that column; with no names the template comes back unchanged.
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
            EventLog( LNG.DE( CWKLNG.WKT_(72971), this.GetType().ToString()));

        }

        /// <summary>
        /// Called when the user of our app has exited. 
        /// Calls ReturnToParent(false).
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            ReturnToParent(false);
        }

        /// <summary>
        /// Template after the click-placeholder replacement; FillListUsingHtmlTemplate reads it
        /// both for the column filter and for filling each row.
        /// </summary>
        protected string m_HtmlTemplate;
        /// <summary>
        /// Supplies both the SQL text (Select) and the per-row key generator.
        /// </summary>
        protected WkSqlQueryKeyContainer m_KeyGenerator;
        private IWkHtmlGenerator m_HtmlGenerator;
    }
}
