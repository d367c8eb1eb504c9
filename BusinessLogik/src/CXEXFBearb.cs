/*
 * Loads the current XE and XF numbers of the active tour, shows their trailing running parts in
 * edit boxes, and on OK writes changed values back. ShowDialog builds a read-only instance. The
 * constructor fills the fields before the page is built, because InitializePage reads them. The
 * edit item calls RefreshDialog, which builds a writable copy and hands it the same callback. OnOk
 * and OnCancel report their result through that callback and then dispose the dialog.
 */
using System;
using JalreRio;
using Interfaces;
using PageBase;
using WkBase;

namespace BusinessLogik
{
    /// <summary>
    /// Zeigt ein Modali ohne Parent an.
    /// </summary>
    public class CXEXFBearb : PrabordBasePage, IWkModalDlg
    {
        #region Interne Datenelemente

        /// <summary>
        /// Full XE number of the current tour as read at start; it stays empty when the tour has
        /// none.
        /// </summary>
        private string          m_strAktuelleXENrGesamt     = "";       
        /// <summary>
        /// Trailing part of the XE number, as wide as m_strStartNr; it stays empty when the full
        /// number is empty.
        /// </summary>
        private string          m_strAktuelleXENrRechts     = "";       
        private string          m_strAktuelleXFNrGesamt     = "";       
        private string          m_strAktuelleXFNrRechts     = "";       
        /// <summary>
        /// Its length sets the width of every running part; the fallback "00001" gives five digits.
        /// </summary>
        private string          m_strStartNr                = "";       

        /// <summary>
        /// When true, the edit boxes are disabled and the menu bar gets the edit item.
        /// </summary>
        private bool            m_bReadonly                 = false;    
        /// <summary>
        /// Set by DoModalNotBlocking; while it is null, OnOk and OnCancel show an error and return
        /// to the parent instead of reporting a result.
        /// </summary>
        private IWkModalDlgEventHandler
                                m_ModalEvent                = null;     

        #endregion
        

        #region ShowDialog 
        /// <summary>
        /// Diese Methode zeigt den Dialog als modalen Dialog ohne Parent an,
        /// d.h. dieser ist nicht blockierend
        /// und kann deshalb wieder geschlossen werden.
        /// </summary>
        public static CXEXFBearb ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            // Always opens read-only, so the user has to press the edit item before anything can
            // be changed.
            return new CXEXFBearb(grafikAdapter, parent, true);
        }            

        #endregion
         
        #region Konstruktor
        /// <summary>
        /// InitializeData must run before InitializePage, since the page shows the fields it fills.
        /// </summary>
        public CXEXFBearb(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool bReadonly) : base(524, grafikAdapter, parent, true)
        {
            m_bReadonly = bReadonly;
            this.InitializeData();
            InitializePage();
        }

        /// <summary>
        /// Only stores the callback; OnOk or OnCancel invoke it later.
        /// </summary>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        private void InitializeData()
        {
            // Startwert holen
            m_strStartNr = TourenUtils.GetXEXFSeqNr_StartLfNr(CWKLNG.NOWKT("XE"));
            if (string.IsNullOrEmpty(m_strStartNr))
                m_strStartNr = "00001";

            // aktuelle XE-Nr
            m_strAktuelleXENrGesamt = TourenUtils.GetXENr(CBcSetup.Instance.m_strTourID, false);

            // Takes the last StartNr-length characters, e.g. "AB1200042" with width 5 gives start
            // index 9-5=4 and the part "00042".
            if (!string.IsNullOrEmpty(m_strAktuelleXENrGesamt))
                m_strAktuelleXENrRechts = m_strAktuelleXENrGesamt.Substring(
                    m_strAktuelleXENrGesamt.Length - m_strStartNr.Length,
                    m_strStartNr.Length);

            // aktuelle XF-Nr
            m_strAktuelleXFNrGesamt = TourenUtils.GetXFNr(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, false);

            if (!string.IsNullOrEmpty(m_strAktuelleXFNrGesamt))
                m_strAktuelleXFNrRechts = m_strAktuelleXFNrGesamt.Substring(
                    m_strAktuelleXFNrGesamt.Length - m_strStartNr.Length,
                    m_strStartNr.Length);
        }

        /// <summary>
        /// The sequence numbers: XE (not for hydrogen) in IDC_XE_NR and XF in IDC_XF_NR, the
        /// right-hand running part editable once OnBearbeiten has rebuilt the page writable. XF
        /// shows the next number, which OnOk counts back by one.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(string.Empty);
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            // Only the read-only page offers the edit item; the writable copy built by
            // RefreshDialog has none.
            if (m_bReadonly)
            {
                AddMenueBarSpace(0.7, 0.5);
                AddMenueBarItem(PrabordIcons.IDI_BEARBEITEN, CMDEPage.VISIBLE, "", new EventHandler(OnBearbeiten));
            }
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();

            WkElementProperties props = EditTextProps(0.5);
            // One property set is shared by both edit boxes, so both are enabled or disabled
            // together.
            props.SetEnabled(!m_bReadonly);
            // In the hydrogen flow the XE row is left out, and OnOk then takes the XE value from
            // the XF box.
            if (!TourenUtils.WASSERSTOFF_Ablauf())
            {
                AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strAktuelleXENrGesamt, NullWkEventHandler);
                AddEditBox(CWKLNG.NOWKT("IDC_XE_NR"), BelowPreviousElement, props, m_strAktuelleXENrRechts, NullWkEventHandler);
                AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            }
            // Shows the next XF number, e.g. "00042" becomes 43 and is padded back to "00043"; it
            // shows nothing when there is no current XF number.
            string strXFNaechste = string.IsNullOrEmpty(m_strAktuelleXFNrRechts) ? "" : (WkUtil.ToInt(m_strAktuelleXFNrRechts) + 1).ToString().PadLeft(m_strStartNr.Length, '0');
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strAktuelleXFNrGesamt, NullWkEventHandler);
            AddEditBox(CWKLNG.NOWKT("IDC_XF_NR"), BelowPreviousElement, props, strXFNaechste, NullWkEventHandler);
            ResumePageLayout(RootElement);
        }

        public void OnBearbeiten(object sender, EventArgs args)
        {
            RefreshDialog();
        }
        #endregion

        #region Callbacks

        public override void RefreshDialog()
        {
            // Builds a writable twin on the parent's graphics adapter and copies the callback
            // over, so the result still reaches the original caller.
            CXEXFBearb xexfbearb = new CXEXFBearb(((WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, false);
            xexfbearb.m_ModalEvent = this.m_ModalEvent;
        }
        
        /// <summary>
        /// User hat Cancel angeklickt; wird vom BasisKlasse aufgerufen.
        /// </summary>
        public override void OnCancel(System.Object sender, System.EventArgs args)
        {
            // Hides the soft keyboard before the callback runs and the dialog is disposed.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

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

        private void OnOk(System.Object sender, System.EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            string newLeftValueXF = ((IWkHasText)this.GetElement(CWKLNG.NOWKT("IDC_XF_NR"))).Text;
            string newLeftValueXE = "";

            // In the hydrogen flow the XE value is the XF box text, which is the displayed next
            // number and is not counted back.
            if (!TourenUtils.WASSERSTOFF_Ablauf())
                newLeftValueXE = ((IWkHasText)this.GetElement(CWKLNG.NOWKT("IDC_XE_NR"))).Text;
            else
                // Wasserstoff
                newLeftValueXE = newLeftValueXF;

            // wenn leere Felder gefüllt wurden oder es sich um eine neue Tour handelt werden keine nummern verglichen
            if (!string.IsNullOrEmpty(m_strAktuelleXENrGesamt) && (!string.IsNullOrEmpty(newLeftValueXE)))
            {
                // wenn Nr nicht gleich Zähler NR, dann in DB speichern

                if (m_strAktuelleXENrRechts != newLeftValueXE)
                {
                    // A value below 0 returns before the callback and Dispose, so nothing is
                    // written and the dialog stays open.
                    int newValue = WkUtil.ToInt(newLeftValueXE);
                    if (newValue < 0)
                        return;

                    // Builds a pattern such as "{0:00000}" for width 5, so 7 becomes "00007"; a
                    // wider number keeps all its digits.
                    string format = "{0:";
                    for (int i = 0; i < m_strStartNr.Length; i++)
                        format += "0";
                    format += "}";
                    newLeftValueXE = string.Format(format, newValue);

                    #region XE-Nr

                    // Only the old trailing part is replaced, e.g. "AB1200042" with "00050" gives
                    // "AB1200050".
                    string newValueXE = m_strAktuelleXENrGesamt;
                    // Only the old trailing part at the end is swapped; the prefix stays as stored.
                    newValueXE = newValueXE.Substring(0, newValueXE.Length - m_strAktuelleXENrRechts.Length) + newLeftValueXE;

                    // The new XE number is stored both in the setup and in the tour movement data.
                    CBcSetup.Instance.WriteSetup(string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_XE_NR = '{0}'"), newValueXE));
                    CTourBewegungsDaten.Instance.SetXENr(CBcSetup.Instance.m_strTourID, newValueXE);

                    #endregion
                }
            }

            // The box shows current+1, so an untouched box still differs from
            // m_strAktuelleXFNrRechts; it is written back unchanged after the count-back
            // (43-1=42).
            if (!string.IsNullOrEmpty(m_strAktuelleXFNrGesamt) && !string.IsNullOrEmpty(newLeftValueXF) && (m_strAktuelleXFNrRechts != newLeftValueXF))
            {
                int newValue = WkUtil.ToInt(newLeftValueXF);
                // At least 1 is needed, so that the count-back below never goes under 0.
                if (newValue < 1)
                    return;

                string format = "{0:";
                for (int i = 0; i < m_strStartNr.Length; i++)
                    format += "0";
                format += "}";

                // Es wird immer 1 weniger eingegeben, weil es mit dem nächsten Auftrag zu der nächsten XF-NR
                // addiert wird.
                newValue--;

                // An entry of "00043" is stored as "00042"; the next order adds one and so reaches
                // 43.
                newLeftValueXF = string.Format(format, newValue);
                 
                string newValueXF = m_strAktuelleXFNrGesamt;
                newValueXF = newValueXF.Substring(0, newValueXF.Length - m_strAktuelleXFNrRechts.Length) + newLeftValueXF;
                // Unlike XE, the XF number is written only to the setup.
                CBcSetup.Instance.WriteSetup(string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_XF_NR = '{0}'"), newValueXF));
            }

            // The callback runs whether or not anything was written.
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
        /// Übergibt ControlCommand an Parent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            // Passes the interface call straight to the base class implementation.
            return base.ReturnToParent(refreshDialog);
        }

        #endregion
    }
}
