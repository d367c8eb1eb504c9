/*
 * Wraps the resource-action dialog as a tab page that can sit inside a tab holder. ShowDialog
 * loads the actual (Ist) resources from setup and builds the page. When the parent is a tab
 * holder, refreshing and selecting build a fresh page with the same tour and resource state and
 * let the holder switch to it; otherwise the base dialog handling applies. Scans are only listened
 * to while the tab is selected and not in show-only mode, and a static IsProcessed flag keeps the
 * completion state of the last finished task.
 */
using System;
using System.Linq;
using JalreRio;
using Interfaces;
using CommonUtilities;
using PageBase;

namespace BusinessLogik
{
    public class CRessourcenAktionTAB : CRessourcenAktion, IWkProcTabPage
    { 
        public string TabName { get; private set; } 

        public static CRessourcenAktionTAB ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool showOnly,
            string strTourID, string strTourPosID,
            TourRessourcenHandler ressourcenSoll, bool bUngeplanteRessourcenActionen)
        {
            // Benötigt SetUp Ist-Daten 
            TourRessourcenHandler ressourcenIst = new TourRessourcenHandler();
            // The actual data is loaded before construction because the constructor receives the
            // finished handler; the input handler is passed as null.
            ressourcenIst.LoadIstFromSetUp();
            return new CRessourcenAktionTAB(grafikAdapter, parent, showOnly,   
                                        strTourID, strTourPosID, 
                                        ressourcenIst, ressourcenSoll, null, bUngeplanteRessourcenActionen);
        }

        public CRessourcenAktionTAB(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool showOnly,
            string strTourID, string strTourPosID, 
            TourRessourcenHandler ressourcenIst, TourRessourcenHandler ressourcenSoll, TourRessourcenHandler ressourcenEingabe, bool bUngeplanteRessourcenActionen)
            : base(grafikAdapter, parent, showOnly,
            strTourID, strTourPosID, 
            ressourcenIst, ressourcenSoll, ressourcenEingabe, bUngeplanteRessourcenActionen)
        {
            TabName = LNG.DE(CWKLNG.WKT_Ressourcen);
        }

        /// <summary>
        /// Static, so the value outlives any single page and is shared by every instance until
        /// Clear resets it along with the base class's static members.
        /// </summary>
        public static bool IsProcessed { get; private set; }
        public static void Clear()
        {
            IsProcessed = false;
            CRessourcenAktion.ClearStaticMembers();
        }

        /// <summary>
        /// Reports the base flag m_bDoneAll, which is also what IsProcessed is set from when the
        /// task completes.
        /// </summary>
        public bool Finished()
        {
            return m_bDoneAll;
        }

        public override void InitializePage()
        {
            base.InitializePage();
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            base.OnCancel(sender, args);         
        }

        public void OnUnselectTabpage()
        {
            base.RemoveScanListener();
        }

        public void OnSelectTabpage()
        {
            // In show-only mode no listener is registered, so scans are ignored on this tab.
            if (!m_bShowOnly)
            {
                base.AddScanListener(OnProcessScanning);
            }
        }

        public void RecreateTabActionBar()
        {
            // Returns early when the holder has no tab holder yet, so layout is only resumed on an
            // existing one.
            if (((IWkIsTabHolderPage)m_Parent).Tabholder == null)
                return;

            // Die Ressource Page darf immer nur der 'Haupt-Page' injiziert werden.
            if (m_Parent is IWkIsTabHolderPage)
            {
                (m_Parent as IWkIsTabHolderPage).Tabholder.ResumePageLayout();
            }
        }

        /// <summary>
        /// The empty body means setting the action bar does nothing for this page.
        /// </summary>
        public override void SetActionBar(string dlgtitel)
        {
        }

        public override void RefreshDialog()
        {
            if (m_Parent is IWkIsTabHolderPage)
            {
                // PushTab darf nur die Hauptseite aufrufen, da sonst nur der Tab im TabHolder refreshed wird.
                {
                    // SelectThis already creates and selects the new page; the parking-space
                    // fields are not constructor parameters, so they must be copied here for the
                    // new page to show the same values.
                    CRessourcenAktionTAB dlgNewTab = SelectThis() as CRessourcenAktionTAB;
                    dlgNewTab.m_ModalEvent = m_ModalEvent;

                    dlgNewTab.m_strTourID = m_strTourID;
                    dlgNewTab.m_strTourPosID = m_strTourPosID;
                    dlgNewTab.m_RessourcenIst = m_RessourcenIst;
                    dlgNewTab.m_RessourcenSoll = m_RessourcenSoll;
                    dlgNewTab.m_RessourcenEingabe = m_RessourcenEingabe;
                    dlgNewTab.m_bUngeplanteRessourcenActionen = m_bUngeplanteRessourcenActionen;

                    dlgNewTab.m_strFahrzeugStellplatz = m_strFahrzeugStellplatz;
                    dlgNewTab.m_strTrailerStellplatz = m_strTrailerStellplatz;
                    dlgNewTab.m_strWABFahrzeugStellplatz = m_strWABFahrzeugStellplatz;
                    dlgNewTab.m_strWABTrailerStellplatz = m_strWABTrailerStellplatz;

                    return; // SelectThis hat alles refreshed
                }
            }
            // Only reached when the parent is not a tab holder.
            base.RefreshDialog();         
        }

        public WkBasicDialog SelectThis()
        {
            // Die Ressource Page darf immer nur der 'Haupt-Page' injiziert werden.
            if (m_Parent is IWkIsTabHolderPage)
            {
                {
                    // The handler is taken from this page and given to the new page, so completion
                    // is reported to the same receiver; the tab holder then switches from this
                    // page to the new one.
                    var evt = m_ModalEvent; // Save the event handler
                    CRessourcenAktionTAB dlgNewTab = new CRessourcenAktionTAB(((WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, m_bShowOnly, 
                        m_strTourID, m_strTourPosID, 
                        m_RessourcenIst, m_RessourcenSoll, m_RessourcenEingabe,
                        m_bUngeplanteRessourcenActionen);
                    dlgNewTab.DoModalNotBlocking(evt);
                    (m_Parent as IWkIsTabHolderPage).Tabholder.Select(this, dlgNewTab);
                    return dlgNewTab;
                }
            }
            // Without a tab holder the current page is returned unchanged, so callers always get a
            // usable page.
            return this;
        }

        protected override void DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe(object sender, System.EventArgs args)
        {
            IsProcessed = m_bDoneAll; // IsProcessed nicht im Destructor löschen, da nach Fragmentwechsel der destructor der alten Page aufgerufen wird.

            // The listener is removed first so no scan reaches the page while it hands over
            // control.
            base.RemoveScanListener();
            if (m_Parent != null && m_Parent is IWkIsTabHolderPage)  
            {
                (m_Parent as IWkIsTabHolderPage).RefreshTabhholder(this);
                return;
            } 
            else if (m_ModalEvent == null)
            {
                // Without a handler there is no one to notify, so an error is shown and the dialog
                // returns to its parent instead.
                ShowError(LNG.DE(CWKLNG.WKT_ClassWithNo_Hanler_call_________1_, this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            // Reached only in the two branches without a tab holder.
            this.Dispose();
        }

        #region Interfaces

        /// <summary>
        /// Explicit interface members simply forward to the base implementations.
        /// </summary>
        bool IWkTabPage.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }

        void IWkBasicDialog.Dispose()
        {
            Dispose();
        }

        #endregion
    }
}
