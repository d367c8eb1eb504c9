using System;
using System.Collections.Generic;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Page that lets the user pick a resource type; the visibility flags and the optional list
    /// passed in are kept so the page can be rebuilt with the same settings.
    /// </summary>
    public class CRessourcenAuswahl : ObdemexBasePage, Interfaces.IWkModalDlg
    {
        private int m_iKontext;
        private bool m_bVisibleFahrzeug;
        private bool m_bVisibleTrailer;
        private bool m_bVisibleWAB1;
        private bool m_bVisibleWAB2;
        private List<RESSOURCE_DATEN> m_aRessourcePlombe;

        public CRessourceErfassen.RessourceArt m_eRessourceArt;
        #region "Event Handler for Modal Dialogs"
        /// <summary>
        /// Globally delegate used by modal dialog calls should close.
        /// A modal dialog shall detect the Ok or the Cancel button and then
        /// invoke this handler.
        /// </summary>
        private Interfaces.IWkModalDlgEventHandler m_ModalEvent;
        #endregion

        #region "Class instanciation"
        /// <summary>
        /// Static method to be called to instanciate this page.
        /// The static method is to be called instead of the
        /// constructor directly.
        /// </summary>
        /// <param name="parent">Parent form or page.</param>
        /// <returns>
        /// Returns a reference to the new object.
        /// </returns>
        public static CRessourcenAuswahl ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent,
            bool bVisibleFahrzeug, bool bVisibleTrailer, bool bVisibleWAB1, bool bVisibleWAB2, int iKontext)
        {
            // This overload passes no list, so m_aRessourcePlombe stays null for pages created
            // through it.
            return new CRessourcenAuswahl(grafikAdapter, parent, null, bVisibleFahrzeug, bVisibleTrailer, bVisibleWAB1, bVisibleWAB2, iKontext);
        }

        public static CRessourcenAuswahl ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, List<RESSOURCE_DATEN> aRessourcePlombe,
            bool bVisibleFahrzeug, bool bVisibleTrailer, bool bVisibleWAB1, bool bVisibleWAB2, int iKontext)
        {
            return new CRessourcenAuswahl(grafikAdapter, parent, aRessourcePlombe, bVisibleFahrzeug, bVisibleTrailer, bVisibleWAB1, bVisibleWAB2, iKontext);
        }

        /// <summary>
        /// Private constructor called by the static methods above.
        /// </summary>
        private CRessourcenAuswahl(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent,
            List<RESSOURCE_DATEN> aRessourcePlombe,
            bool bVisibleFahrzeug, bool bVisibleTrailer, bool bVisibleWAB1, bool bVisibleWAB2, int iKontext) :
            base((int)CWKDLG._DLG_RESSOURCENAUSWAHL, grafikAdapter, parent, true)
        {
            m_iKontext = iKontext;
            m_bVisibleFahrzeug = bVisibleFahrzeug;
            m_bVisibleTrailer = bVisibleTrailer;
            m_bVisibleWAB1 = bVisibleWAB1;
            m_bVisibleWAB2 = bVisibleWAB2;
            m_aRessourcePlombe = aRessourcePlombe;
            InitializePage();
        }
        #endregion

        /// <summary>
        /// One chooser per resource kind shown (IDC_FAHRZEUG, IDC_TRAILER, IDC_WAB_FAHRZEUG,
        /// IDC_WAB_TRAILER) with the current number; OnAuswahlRessource tells them apart by name.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(string.Empty);

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            AddFiller(AutoID, BelowPreviousElement, 1);
            if (m_bVisibleFahrzeug)
            {
                AddChooser(CWKLNG.NOWKT("IDC_FAHRZEUG"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRZEUG),
                    CBcSetup.Instance.m_strFahrzeug + CWKLNG.BL, null, new WkEventHandler(OnAuswahlRessource));
            }
            if (m_bVisibleTrailer)
            {
                AddChooser(CWKLNG.NOWKT("IDC_TRAILER"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_HAENGER),
                    CBcSetup.Instance.m_strTrailer + CWKLNG.BL, null, new WkEventHandler(OnAuswahlRessource));
            }
            if (m_bVisibleWAB1)
            {
                AddChooser(CWKLNG.NOWKT("IDC_WAB_FAHRZEUG"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_WAB_FAHRZEUG),
                    CBcSetup.Instance.m_strWABFahrzeug + CWKLNG.BL, null, new WkEventHandler(OnAuswahlRessource));
            }
            if (m_bVisibleWAB2)
            {
                AddChooser(CWKLNG.NOWKT("IDC_WAB_TRAILER"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_WAB),
                    CBcSetup.Instance.m_strWABTrailer + CWKLNG.BL, null, new WkEventHandler(OnAuswahlRessource));
            }

            ResumePageLayout(RootElement);
        }

        public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        #region Event Handlers
        #region OK / Cancel buttons
        /// <summary>
        /// Picking a type reports Ok at once; the chosen type is left in m_eRessourceArt for the
        /// caller to read. If the sender's name matches none of the four elements, the previous
        /// value stays unchanged.
        /// </summary>
        private void OnAuswahlRessource(Object sender, EventArgs e)
        {
            string name = ((Interfaces.IWkGrafikElement)sender).Name;

            if(name == CWKLNG.NOWKT("IDC_FAHRZEUG"))
            {
                m_eRessourceArt = CRessourceErfassen.RessourceArt.eFahrzeug;
            }
            else if(name == CWKLNG.NOWKT("IDC_TRAILER"))
            {
                m_eRessourceArt = CRessourceErfassen.RessourceArt.eTrailer;
            }
            else if(name == CWKLNG.NOWKT("IDC_WAB_FAHRZEUG"))
            {
                m_eRessourceArt = CRessourceErfassen.RessourceArt.eWABFahrzeug;
            }
            else if(name == CWKLNG.NOWKT("IDC_WAB_TRAILER"))
            {
                m_eRessourceArt = CRessourceErfassen.RessourceArt.eWABTRailer;
            }

            // Unlike OnOk and OnCancel, this path does not dispose the page after reporting.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                this.m_ModalEvent( this, Interfaces.WkModalDlgResult.Ok);
            }
            return;
        }

        /// <summary>
        /// Called when the Ok button is pressed; no resource type is selected.
        /// </summary>
        /// <param name="sender">The element raising the event.</param>
        /// <param name="e">Additional parameters; not used.</param>
        public void OnOk(Object sender, EventArgs e)
        {
            // A plain OK reports Ok with eUnbekannt, so the caller can tell it apart from an
            // actual type selection.
            m_eRessourceArt = CRessourceErfassen.RessourceArt.eUnbekannt;

            // Without a registered handler there is no caller to report to, so the page shows an
            // error and returns to its parent instead.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                this.m_ModalEvent( this, Interfaces.WkModalDlgResult.Ok);
            }

            Dispose();
        }

        /// <summary>
        /// Called when the Cancel button is pressed.
        /// </summary>
        /// <param name="sender">The element raising the event.</param>
        /// <param name="args">Additional parameters; not used.</param>
        public override void OnCancel(Object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                this.m_ModalEvent( this, Interfaces.WkModalDlgResult.Cancel);
            }

            Dispose();
        }

        /// <summary>
        /// This method should be called if the displayed state of the dialog
        /// shall be refreshed.
        /// The dialog is created anew with the same settings and
        /// the current one is disposed.
        /// </summary>
        public override void RefreshDialog()
        {
            // The new page is built with the parent's graphics adapter and the same settings;
            // copying the handler keeps OK and Cancel reaching the original caller once this page
            // is disposed.
            CRessourcenAuswahl aDialig = new CRessourcenAuswahl(((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, m_aRessourcePlombe, 
                m_bVisibleFahrzeug, m_bVisibleTrailer, m_bVisibleWAB1, m_bVisibleWAB2,
                m_iKontext);
            aDialig.m_ModalEvent = this.m_ModalEvent;
            Dispose();
        }

        #endregion

        #region "Interfaces.IWkModalDlg"
        bool Interfaces.IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }
        #endregion
        #endregion
    }
}
