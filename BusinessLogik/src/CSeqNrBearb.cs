/*
 * Lets the user correct the running number at the end of the two sequence numbers, ESP and POR, of
 * the current tour position. The constructor loads both full numbers through TourenUtils, splits
 * off the part after the last '-', and builds the page. OnOk then passes each editable box to
 * VerarbeitungSeqNr, which writes a changed number to the setup and to the tour movement data. The
 * two read-only flags are the dialog's changing state: unlocking one rebuilds the dialog through
 * RefreshDialog with the flags as they stand. Closing reports Ok or Cancel to the handler set by
 * DoModalNotBlocking, or falls back to the parent when none was set.
 */
using System;
using Interfaces;
using JalreRio;
using PageBase;

/**
  \ingroup BusinessLogik
*/
namespace BusinessLogik
{
    /// <summary>
    /// CSeqNrBearb Page
    /// </summary>
    public class CSeqNrBearb : ObdemexBasePage, IWkModalDlg
    {
        /// <summary>
        /// Cleared in InitializeData when the device is in portrait orientation; InitializePage
        /// then sizes the edit boxes at 0.5 instead of 0.3.
        /// </summary>
        private bool m_bLayoutQuerformat = true;
        private string m_strKdLand;
        /// <summary>
        /// Full sequence numbers as loaded; the part before the running number is kept when a new
        /// number is stored.
        /// </summary>
        private string m_strAktuelleSeqNrESP;
        private string m_strAktuelleSeqNrPOR;
        /// <summary>
        /// Running numbers, the text after the last '-' of the full numbers, shown in the edit
        /// boxes and used as the reference for the length and change checks.
        /// </summary>
        private string m_strAktuelleLfNrESP;
        private string m_strAktuelleLfNrPOR;
        /// <summary>
        /// When set, the matching box is disabled, shows a lock icon and is skipped by OnOk.
        /// </summary>
        private bool m_bReadonlyESP;
        private bool m_bReadonlyPOR;

        /// <summary>
        /// Modaler Event Handler für ModalDialog
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Dialog modal anzeigen
        /// </summary>
        /// <param name="grafikAdapter">Grafik-Adapter</param>
        /// <param name="parent">Vorgängerdialog</param>
        /// <returns>Dialog</returns>
        public static CSeqNrBearb ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            // Both numbers start locked, so the user must tap a lock icon before editing either
            // one.
            return new CSeqNrBearb(grafikAdapter, parent, true, true);
        }

        /// <summary>
        /// Dialog anzeigen und modal zum Aufrufer zurück
        /// </summary>
        /// <param name="weiter">Antwortmöglichkeiten</param>
        /// <returns>Dialog</returns>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            // OK and Cancel deliver their result through this handler; without it they show an
            // error and use ReturnToParent.
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="grafikAdapter">Grafik-Adapter</param>
        /// <param name="parent">Vorgänger-Dialog</param>
        /// <param name="bReadonlyESP">ESP read only</param>
        /// <param name="bReadonlyPOR">POR read only</param>
        public CSeqNrBearb(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool bReadonlyESP, bool bReadonlyPOR)
            : base(525, grafikAdapter, parent, true)
        {
            m_bReadonlyESP = bReadonlyESP;
            m_bReadonlyPOR = bReadonlyPOR;
            // Data must be loaded first, because InitializePage reads the title, labels and box
            // texts from these fields.
            this.InitializeData();
            this.InitializePage();
        }

        /// <summary>
        /// Daten initialisieren.
        /// </summary>
        private void InitializeData()
        {
            if (WkEnvironment.Instance.OrientationPortrait())
            {
                m_bLayoutQuerformat = false;
            }
            TourenUtils.GetXEXFSeqNr_StartLfNr("SEQ_ESP");
            m_strAktuelleSeqNrESP = TourenUtils.GetSeqNrESP(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, false);
            m_strAktuelleSeqNrPOR = TourenUtils.GetSeqNrPOR(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, false);
            // Example: "AB-12-000123" gives i = 5 and Substring(6, 12 - 5 - 1), which is "000123".
            // Without any '-', i is -1 and the whole string becomes the running number.
            Int32 i = m_strAktuelleSeqNrESP.LastIndexOf('-');
            m_strAktuelleLfNrESP = m_strAktuelleSeqNrESP.Substring(i+1, m_strAktuelleSeqNrESP.Length - i - 1);
            i = m_strAktuelleSeqNrPOR.LastIndexOf('-');
            m_strAktuelleLfNrPOR = m_strAktuelleSeqNrPOR.Substring(i + 1, m_strAktuelleSeqNrPOR.Length - i - 1);

            m_strKdLand=TourenUtils.GetSeqNr_KdLand(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
        }

        /// <summary>
        /// Bearbeitung Seq-NR
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="args">unused</param>
        /// <summary>
        /// The customer country and, for each of the two sequence numbers, the full number and
        /// its running part (IDC_SEQ_NR_ESP, IDC_SEQ_NR_POR), read-only until its edit button
        /// unlocks it; OnOk checks and stores the unlocked ones.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(m_strKdLand);

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            WkElementProperties props = EditTextProps(m_bLayoutQuerformat ? 0.3 : 0.5);
            props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strAktuelleSeqNrESP, NullWkEventHandler);
            props.SetEnabled(!m_bReadonlyESP);
            AddEditBox("IDC_SEQ_NR_ESP", BelowPreviousElement, props, m_strAktuelleLfNrESP, NullWkEventHandler);
            if (m_bReadonlyESP)
            {
                AddDrawable(AutoID, LocateRightOfPreviousElement, DefaultIconCtrlSize, PrabordIcons.IDI_LOCK_CLOSED, new WkEventHandler(OnBearbeitenESP));
            }

            // The POR box gets its own copy of the properties, so its enabled state is set on a
            // separate object from the one handed to the ESP box.
            props = props.Clone();
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strAktuelleSeqNrPOR, NullWkEventHandler);
            props.SetEnabled(!m_bReadonlyPOR);
            AddEditBox("IDC_SEQ_NR_POR", BelowPreviousElement, props, m_strAktuelleLfNrPOR, NullWkEventHandler);
            if (m_bReadonlyPOR)
            {
                AddDrawable(AutoID, LocateRightOfPreviousElement, DefaultIconCtrlSize, PrabordIcons.IDI_LOCK_CLOSED, new WkEventHandler(OnBearbeitenPOR));
            }

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Unlocks the ESP box and rebuilds the page so the box is shown enabled and without the
        /// lock icon.
        /// </summary>
        public void OnBearbeitenESP(Object sender, EventArgs args)
        {
            m_bReadonlyESP = false;
            RefreshDialog();
        }

        /// <summary>
        /// Bearbeitung Seq-NR
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="args">unused</param>
        public void OnBearbeitenPOR(Object sender, EventArgs args)
        {
            m_bReadonlyPOR = false;
            RefreshDialog();
        }

        /// <summary>
        /// Dialog zur Aktualisierung neu initialisieren
        /// </summary>
        public override void RefreshDialog()
        {
            // The new dialog gets the current read-only flags and the modal handler, so unlocking
            // one box does not relock the other and the caller still receives the result.
            CSeqNrBearb dlg = new CSeqNrBearb(((WkBasicDialog)this.m_Parent).m_GrafikAdapter, this.m_Parent, m_bReadonlyESP, m_bReadonlyPOR);
            dlg.m_ModalEvent = m_ModalEvent;
        }

        /// <summary>
        /// Schreibe die neue SeqNr in TOR und TOF
        /// </summary>
        /// <param name="strAlteLfNr">alte LfNr</param>
        /// <param name="strIDC_SEQ_NR">control-Id Seq-Nr</param>
        /// <param name="strAktuelleSeqNr">aktuelle Seq-Nr</param>
        /// <returns>false wenn nicht ok</returns>
        private bool VerarbeitungSeqNr(string strAlteLfNr, string strIDC_SEQ_NR, string strAktuelleSeqNr)
        {
            // Returns false, leaving the dialog open, when the input is rejected; true when it is
            // unchanged or has been stored.
            string strSeqNr = ((IWkHasText)GetElement(strIDC_SEQ_NR)).Text;
            Int32 iNeu = WkUtil.ToInt(strSeqNr);
            Int32 iAlt = WkUtil.ToInt(strAlteLfNr);
            // The input must be positive and keep the old number of digits, leading zeros
            // included: with old "000123", "124" is rejected and "000124" accepted. On rejection
            // the box is reset to the old value and focused.
            if (iNeu <= 0 || strSeqNr.Length != strAlteLfNr.Length)
            {
                // Fehlermeldung ausgeben
                string strInfo = "Sequenz-Nummernformat nicht verstanden" + CWKLNG.CR;
                strInfo += CWKLNG.BRB + "korrektes Format z.B: " + CWKLNG.COLONBL + "123, 000123" + CWKLNG.BRE + CWKLNG.CR;
                strInfo += CWKLNG.CR + "Eingabe soll sein:" + CWKLNG.COLONBL + strAktuelleSeqNr;

                ShowError(strInfo);
                m_GrafikAdapter.UpdateText(GetElement(strIDC_SEQ_NR), strAlteLfNr);
                GetElement(strIDC_SEQ_NR).DoFocus(0);
                return false;
            }
            else if (iNeu == iAlt)
            {
                // unverändert
                return true;
            }

            // The control id picks which number to store, and only an unlocked one is written.
            // Example: "AB-12-000123" with input "000124" becomes "AB-12-000124".
            if (!m_bReadonlyESP && strIDC_SEQ_NR == "IDC_SEQ_NR_ESP")
            {
                // Only the old running number at the end is swapped; the prefix stays as stored.
                string strNeueSeqNrESP = m_strAktuelleSeqNrESP.Substring(0, m_strAktuelleSeqNrESP.Length - m_strAktuelleLfNrESP.Length) + strSeqNr;
                CBcSetup.Instance.WriteSetup(string.Format("SETUP_SEQ_NR_ESP = '{0}'", strNeueSeqNrESP));
                CTourBewegungsDaten.Instance.SetSeqNrESP(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, strNeueSeqNrESP);
            }
            else if (!m_bReadonlyPOR && strIDC_SEQ_NR == "IDC_SEQ_NR_POR")
            {
                string strNeueSeqNrPOR = m_strAktuelleSeqNrPOR.Substring(0, m_strAktuelleSeqNrPOR.Length - m_strAktuelleLfNrPOR.Length) + strSeqNr;
                CBcSetup.Instance.WriteSetup(string.Format("SETUP_SEQ_NR_POR = '{0}'", strNeueSeqNrPOR));
                CTourBewegungsDaten.Instance.SetSeqNrPOR(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, strNeueSeqNrPOR);
            }
            return true;
        }

        /// <summary>
        /// Zurück zum Parent-Dialog
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="args">unused</param>
        public override void OnCancel(Object sender, EventArgs args)
        {
            // Both paths end in Dispose, so the page is closed whether or not a handler was set.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Unerwarteter Aufruf von {0}", GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            Dispose();
        }

        private void OnOk(Object sender, EventArgs args)
        {
            // The soft keyboard is hidden before any validation error can be shown.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            // ESP is validated and stored before POR is checked, so when POR is rejected a changed
            // ESP number has already been written; on either rejection the dialog stays open.
            if (!m_bReadonlyESP && !VerarbeitungSeqNr(m_strAktuelleLfNrESP, "IDC_SEQ_NR_ESP", m_strAktuelleSeqNrESP )) return;
            if (!m_bReadonlyPOR && !VerarbeitungSeqNr(m_strAktuelleLfNrPOR, "IDC_SEQ_NR_POR", m_strAktuelleSeqNrPOR)) return;

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Unerwarteter Aufruf von {0}", GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                // Ok is reported only after every unlocked number has passed its check.
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            Dispose();
        }
   }
}
