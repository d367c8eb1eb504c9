using System;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Page that records a resource number; for an external resource (bFremd) a number is required
    /// before OK is accepted.
    /// </summary>
    public class CRessourceErfassen : ObdemexBasePage, Interfaces.IWkModalDlg
    {
        #region "Enumeration"
        public enum RessourceArt
        {
            eUnbekannt, 
            eFahrzeug,
            eTrailer,
            eWABFahrzeug,
            eWABTRailer,
            ePlombe
        }
        #endregion
        #region "Variables"
        private RessourceArt m_eRessourceArt;
        private string m_strRessourceICO;
        private string m_strInfo_RessourceNummer;
        private string m_strRessourceBezeichnung;
        private string m_strRessourceAktionICO;
        private bool m_bFremd;

        public string m_strRessourceNr;
        #endregion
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
        public static CRessourceErfassen ShowDialog(Interfaces.IWkGrafik grafikAdapter, 
            Interfaces.IWkBasicDialog parent, 
            RessourceArt eRessourceArt,
            string strRessourceICO,
            string strRessourceNr,
            string strRessourceBezeichnung,
            string strRessourceAktionICO,
            bool bFremd)
        {
            CRessourceErfassen dlg = new CRessourceErfassen(grafikAdapter, parent, 
                eRessourceArt, 
                strRessourceICO,
                strRessourceNr,
                strRessourceBezeichnung,
                strRessourceAktionICO,
                bFremd);
            return dlg;
        }


        /// <summary>
        /// Constructor called by the static method above.
        /// </summary>
        public CRessourceErfassen(Interfaces.IWkGrafik grafikAdapter, 
            Interfaces.IWkBasicDialog parent,
            RessourceArt eRessourceArt,
            string strRessourceICO,
            string strRessourceNr,
            string strRessourceBezeichnung,
            string strRessourceAktionICO,
            bool bFremd) :
            base((int)CWKDLG._DLG_RESSOURCE_ERFASSEN, grafikAdapter, parent, true)
        {
            m_eRessourceArt = eRessourceArt;
            m_strRessourceICO = strRessourceICO;
            // The incoming number is kept separately from m_strRessourceNr, which is only set when
            // OK is pressed.
            m_strInfo_RessourceNummer = strRessourceNr;
            m_strRessourceBezeichnung = strRessourceBezeichnung;
            m_strRessourceAktionICO = strRessourceAktionICO;
            m_bFremd = bFremd;
            InitializePage();
        }
        #endregion

        /// <summary>
        /// Does not block; it only stores the handler that OK or Cancel invokes later, and returns
        /// this page.
        /// </summary>
        /// <summary>
        /// The resource with its icon and the action icon, and the number field
        /// IDC_EDIT_RESSOURCE (preset to the known number) that OnOk reads.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(m_strRessourceBezeichnung);

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddDrawable(AutoID, BelowPreviousElement, DefaultIconCtrlSize, m_strRessourceICO, NullWkEventHandler);
            if (!string.IsNullOrEmpty(m_strRessourceAktionICO))
            {
                AddDrawable(AutoID, LocateRightOfPreviousElement, DefaultIconCtrlSize, m_strRessourceAktionICO, NullWkEventHandler);
            }
            AddLabel(AutoID, LocateRightOfPreviousElement, Size_WrapContent, m_strRessourceBezeichnung, NullWkEventHandler);

            AddEditBox(CWKLNG.NOWKT("IDC_EDIT_RESSOURCE"), BelowPreviousElement, EditTextProps(1), m_strInfo_RessourceNummer, new WkEventHandler(OnOk)).DoFocus();

            ResumePageLayout(RootElement);
        }

        public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        #region Event Handlers
        #region OK / Cancel buttons

        public override void OnCancel(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            // Without a registered handler there is no caller to report to, so the page shows an
            // error and returns to its parent instead.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Cancel);
            }
            // The page is disposed only after the caller's handler has run, so the handler can
            // still read the dialog's state.
            Dispose();
        }

        private void OnOk(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            // Read the entered number into the public field before reporting, so the caller can
            // read it from the dialog in its handler.
            m_strRessourceNr = ((Interfaces.IWkHasText)GetElement(CWKLNG.NOWKT("IDC_EDIT_RESSOURCE"))).Text;

            // An external resource must not be confirmed without a number; the dialog stays open
            // and no result is reported.
            if (m_bFremd && string.IsNullOrEmpty(m_strRessourceNr))
            {
                ShowError("Bitte geben Sie eine Ressourcen-Nummer ein.");
                return;
            }

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Ok);
            }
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
