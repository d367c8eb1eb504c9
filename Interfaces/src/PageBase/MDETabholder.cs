/*
 * Wraps a tab action bar created by the graphics adapter and forwards tab management calls to it.
 * CreateTabActionBar is the only way to get an instance: it creates the bar, wires the back action
 * to the current tab page, adds the non-null pages and selects the first of them. After the pages
 * are changed with RemoveAllTabpages, AddTabPage and Select, ResumePageLayout applies the bar, and
 * Dispose releases it.
 */
using System.Linq;

using Interfaces;
using JalreRio;

namespace PageBase
{
    /// <summary>
    /// Beispiel:<br>
    /// MDETabholder TabHolder = MDETabholder.CreateTabActionBar(m_GrafikAdapter, m_Page_medizinischePruefung, m_Page_messung, m_Page_Tracing, m_Page_grafik);<br>
    /// <br>
    /// TabHolder.RemoveAllTabpages();<br>
    /// TabHolder.AddTabPage(m_Page_messung);<br>
    /// TabHolder.AddTabPage(m_Page_grafik);<br>
    /// TabHolder.Select(m_Page_messung);<br>
    /// TabHolder.ResumePageLayout();<br>
    /// <br>
    /// TabHolder.Select(m_Page_messung, m_Page_Tracing);<br>
    /// </summary>
    public class MDETabholder
    {

        // Anzahl TabPages
        public int Count { get; private set; }
        public object GrafikLayout { get; private set; }
        public IWkGrafik m_GrafikAdapter { get; private set; }
        /// <summary>
        /// Set once in CreateTabActionBar and cleared by Dispose; the other methods use it without
        /// a null check, so none of them may be called after Dispose.
        /// </summary>
        private IWkActionBarTab m_Actionbar;

        /// <summary>
        /// erzeugt die TabBar mit den uebergebenen TabPages und waehlt die erste gueltige aus<br>
        /// </summary>
        public static MDETabholder CreateTabActionBar(IWkGrafik grafikAdapter, params IWkTabPage[] tabpages)
        {
            // A null or empty array throws; an array holding only nulls passes this check, adds
            // nothing and selects nothing.
            if ((null == tabpages) || (0 == tabpages.Length))
                throw new WkException(CWKLNG.NOWKT("Es muss mindestens 1 Tabpage definiert sein;"));

            MDETabholder TabActionBar = new MDETabholder();

            TabActionBar.m_GrafikAdapter = grafikAdapter;
            TabActionBar.m_Actionbar = grafikAdapter.CreateActionbarTab("", null, null);
            TabActionBar.Count = 0;
            // The back action is attached only when the tab bar also implements
            // IWkActionBarStandard.
            var actionbar = TabActionBar.m_Actionbar as IWkActionBarStandard;
            if (actionbar != null)
            {
                actionbar.SetReturnToParentAction(() =>
                {
                    // Evaluated at back-press time: a current page that is a CMDEPage handles it
                    // through BackPressedReturnToParent, any other page gets ReturnToParent(true),
                    // and nothing happens when no page is current.
                    CMDEPage page = TabActionBar.m_Actionbar.AktuelleTabPage as CMDEPage;
                    if (page == null)
                    {
                        TabActionBar.m_Actionbar.AktuelleTabPage?.ReturnToParent(true);
                    }
                    else
                    {
                        page.BackPressedReturnToParent();
                    }
                });
            }


            for (int iLoop = 0; iLoop < tabpages.Length; iLoop++)
            {
                if (null != tabpages[iLoop])
                {
                    TabActionBar.AddTabPage(tabpages[iLoop]);
                    // Count includes only the non-null pages passed here; later AddTabPage and
                    // RemoveAllTabpages calls do not change it.
                    TabActionBar.Count += 1;
                }
            }

            // select first valid page
            for (int iLoop = 0; iLoop < tabpages.Length; iLoop++)
            {
                if (null != tabpages[iLoop])
                {
                    TabActionBar.Select(tabpages[iLoop]);
                    break;    
                }
            }

            return TabActionBar;
        }

        private MDETabholder()
        {
        }

        public void RemoveAllTabpages()
        {
            m_Actionbar.RemoveAllTabpages();
        }

        public void AddTabPage(IWkTabPage tabpage)
        {
            if (tabpage != null)
            {
                // A null page is ignored; the tab is labelled with the page's TabName.
                m_Actionbar.AddTab(tabpage.TabName, null, tabpage);
            }
        }

        public void Select(IWkTabPage tabpage)
        {
            m_Actionbar.Select(tabpage);
        }

        public void Select(IWkTabPage tabpage, IWkTabPage newtabpage)
        {
            m_Actionbar.Select(tabpage, newtabpage);
        }

        public void ResumePageLayout()
        {
            m_Actionbar.SetActionBar();
        }

        public IWkTabPage GetAktuelleTabPage()
        {
            return m_Actionbar.AktuelleTabPage;
        }

        /// <summary>
        /// The pages are removed before the bar is disposed; a second call skips that step and only
        /// clears the references.
        /// </summary>
        public void Dispose()
        {
            if (m_Actionbar != null)
            {
                m_Actionbar.RemoveAllTabpages();
                m_Actionbar.Dispose();
            }
            GrafikLayout = null;
            m_Actionbar = null;
            m_GrafikAdapter = null;
        }

    }
}
