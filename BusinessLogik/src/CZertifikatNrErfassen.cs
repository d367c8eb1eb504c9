using System;
using JalreRio;
using Interfaces;
using PageBase;
using WkBase;

namespace BusinessLogik
{
    public class CZertifikatNrErfassen : PrabordBasePage, IWkModalDlg
    {
        #region Interne Datenelemente

        /// <summary>
        /// Erfasste Zertifikatnummer
        /// </summary>
        public string m_strZertifikatID = "";

        /// <summary>
        /// ModalEvent-Handler
        /// </summary>
        IWkModalDlgEventHandler m_ModalEvent = null;       
        #endregion

        #region ShowDialog 
        /// <summary>
        /// Diese Methode zeigt den Dialog als modalen Dialog ohne Parent an,
        /// d.h. dieser ist nicht blockierend
        /// und kann deshalb wieder geschlossen werden.
        /// </summary>
        public static CZertifikatNrErfassen ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CZertifikatNrErfassen(grafikAdapter, parent);
        }
        #endregion

            
        #region Konstruktor
        public CZertifikatNrErfassen(IWkGrafik grafikAdapter, IWkBasicDialog parent) : base(512, grafikAdapter, parent, true)
        {
            InitializePage();
        }
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }
        /// <summary>
        /// The certificate number IDC_ZERTIFIKAT, asked for when ZertifikatEingabe is "1"; OK sits
        /// in the action bar.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(string.Empty);
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(this.OnOk), true);
            SetHeader();
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            if (WkSessionData.Instance.INI_Ablauf.GetString("Gas-/Gefahr- u. Kühltransport", "ZertifikatEingabe", "1") == "1")
            {
                AddEditBox(CWKLNG.NOWKT("IDC_ZERTIFIKAT"), CMDEPage.PlaceNotSpecified, EditTextProps(1), m_strZertifikatID, NullWkEventHandler).DoFocus();
            }
            ResumePageLayout(RootElement);
        }

        public override void SetActionBar(string dlgtitel)
        {
            CreateOkActionBar(dlgtitel, PrabordIcons.IDI_OK, new System.EventHandler(this.OnOk)).SetActionBar();
        }
        #endregion

        #region Callbacks

        private void OnOk(System.Object sender, System.EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // The entry is required only while the setting ZertifikatEingabe is "1", which is also
            // the default when the key is missing; otherwise OK closes without reading the field.
            if (WkSessionData.Instance.INI_Ablauf.GetString("Gas-/Gefahr- u. Kühltransport", "ZertifikatEingabe", "1") == "1")
            {
                // Zertifikatnummer holen
                m_strZertifikatID = ((IWkHasText)this.GetElement(CWKLNG.NOWKT("IDC_ZERTIFIKAT"))).Text;

                // With an empty entry, the dialog stays open and focus goes back to the field; the
                // handler is not called and the instance is not disposed.
                if (string.IsNullOrEmpty(m_strZertifikatID))
                {
                    // Zertifikatnummer muss angegeben werden!
                    this.ShowError(LNG.DE(CWKLNG.WKT_(79102)));

                    // Focus richtig setzen
                    GetElement(CWKLNG.NOWKT("IDC_ZERTIFIKAT")).DoFocus(0);

                    return;
                }
            }

            // Without a handler the result cannot be delivered, so an error is shown and control
            // goes straight back to the parent.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));	// '%1'  Nicht möglich, Event ist null!
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            // Dialog schliessen
            this.Dispose();
        }

        /// <summary>
        /// User hat Cancel angeklickt; wird wird vom BasisKlasse automatisch aufgerufen.
        /// </summary>
        public override void OnCancel(System.Object sender, System.EventArgs args)
        {
            // Cancel leaves m_strZertifikatID unchanged; callers should only read it after an OK
            // result.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));	// '%1'  Nicht möglich, Event ist null!
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            // Dialog schliessen
            this.Dispose();
        }


        /// <summary>
        /// Übergibt ControlCommand an Parent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }

        #endregion

  }
}
