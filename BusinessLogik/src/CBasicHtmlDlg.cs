using System;
using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Description: CBasicHtmlDlg ist ein Dialogue ähnlich CFilterKategorieAuswahl.cs mit einem Ok Button.
    /// CBasicHtmlDlg ist ein Dialog der im Server einfügbar ist.
    /// </summary>
    public class CBasicHtmlDlg : CAbstractWebViewlDlg
    {
        /// <summary>
        /// erstellt ein HTML-Dialog
        /// </summary>
        /// <param name="dialogID">nicht relevant für den Server, nur für InitiailizeAPage, also für das HTML-Dialog</param>
        /// <param name="htmlTemplate">Schablone mit Variabeln #variablenname#</param>
        /// <param name="htmlGenerator">Ausfüllenden Generator</param>
        /// <param name="keyGenerator">Datenquelle für die Variabelwerten</param>
        /// <param name="onClickListItem">Handler für Klicks auf ein Listenelement</param>
        public static CBasicHtmlDlg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int dialogID, string title, string htmlTemplate, IWkHtmlGenerator htmlGenerator, WkSqlQueryKeyContainer keyGenerator, EventHandler onClickListItem, bool scrollLayout, params DialogUtilities.MenueBarItem[] menueBarItems)
        {
            // The html template must be null or empty when scrollLayout is true, otherwise the
            // base constructor throws.
            return new CBasicHtmlDlg(grafikAdapter, parent, dialogID, title, htmlTemplate, htmlGenerator, keyGenerator, onClickListItem, scrollLayout, menueBarItems);
        }

        public CBasicHtmlDlg(Interfaces.IWkGrafik grafikAdapter, IWkBasicDialog parent, int dialogID, string title, string htmlTemplate, IWkHtmlGenerator htmlGenerator, WkSqlQueryKeyContainer keyGenerator, EventHandler onClickListItem, bool scrollLayout, params DialogUtilities.MenueBarItem[] menueBarItems)
            : base(grafikAdapter, parent, dialogID, htmlTemplate, htmlGenerator, keyGenerator, scrollLayout)
        {
            m_Title = title;
            m_MenueBarItems = menueBarItems;
            m_OnClickListItem = onClickListItem;
            // The fields are set before InitializePage, because the page build reads them.
            m_scrollLayout = scrollLayout;
            InitializePage();
        }

        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(m_Title);
            if (m_MenueBarItems != null)
            {
                foreach (DialogUtilities.MenueBarItem item in m_MenueBarItems)
                {
                    AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, item.Text, item.EvHndBtn);
                    AddMenueBarSpace(0.7, 0.2);
                }
            }
            FillListUsingHtmlTemplate(m_OnClickListItem);
            ResumePageLayout(RootElement);
        }

        #region Private Fields

        string m_Title;
        DialogUtilities.MenueBarItem[] m_MenueBarItems;
        EventHandler m_OnClickListItem;
        bool m_scrollLayout;

        #endregion
    }
}
