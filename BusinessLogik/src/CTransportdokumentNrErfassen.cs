/*
 * Collects a transport document number (TDN) in a modal page and stores it for the current tour
 * position, with extra fields chosen by a context that is fixed at construction. InitializeData
 * derives the context from an INI setting and, for setting "3", from the customer data of the
 * tour. InitializePage then builds the fields for that context, and OnOk runs the matching
 * CheckDaten_ method before it writes the values through CTourBewegungsDaten and, for RIV2,
 * UpdateOrgAuNr. Callers get the page from ShowDialog and register their result handler with
 * DoModalNotBlocking; OnOk and OnCancel pass Ok or Cancel to that handler and then dispose the
 * page. The two date choosers open CDatumEingabe sub-dialogs whose OK results replace the stored
 * dates.
 */
using System;

using JalreRio;
using Interfaces;

namespace BusinessLogik
{
    public class CTransportdokumentNrErfassen : ObdemexBasePage, IWkModalDlg
    {
        //---------------------------------------------------------------------------


        static public CTransportdokumentNrErfassen ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            // Only constructs the page and shows nothing by itself; results reach the caller only
            // after DoModalNotBlocking has stored a handler.
            return new CTransportdokumentNrErfassen(grafikAdapter, parent);
        }

        /// <summary>
        /// 0 = context-free (INI setting "0" or "1"), 1 = RIV2 (setting "2"), 2 = SYLATRO (setting
        /// "3" with country "P"). InitializeData sets no other value, so the else-if chains in
        /// InitializePage and OnOk cover every case.
        /// </summary>
        private int m_iKontext;
        /// <summary>
        /// Starts empty and is the initial text of the TDN field; after a check it holds the text
        /// last read from that field, and OnOk saves this value rather than reading the field
        /// again.
        /// </summary>
        private string m_strTDN = "";
        private string m_strATNr = "";
        private string m_strXENr = "";
        /// <summary>
        /// Both dates start at the moment of construction and are replaced only by an OK from the
        /// date sub-dialog.
        /// </summary>
        private COleDateTime m_odtProdDatum = new COleDateTime(DateTime.Now);
        private COleDateTime m_odtVerladeDatum = new COleDateTime(DateTime.Now);
        private bool m_bVerladeDatumFocusNaechstesFeld;
        private bool m_bSYLATRO;
        /// <summary>
        /// Set by DoModalNotBlocking. While it is null, OK and Cancel show an error naming the
        /// class and return to the parent instead of reporting a result.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;
        //---------------------------------------------------------------------------

        // Konstruktor
        public CTransportdokumentNrErfassen(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(514, grafikAdapter, parent, true)
        {
            // InitializeData must run first, because InitializePage chooses the fields from
            // m_iKontext.
            InitializeData();
            InitializePage();
        }
        //---------------------------------------------------------------------------

        private void InitializeData()
        {
            // Reads position 0 of the INI entry TDNNummer, with "0" as the default. Position 1 of
            // the same entry is the maximum TDN length used by CheckDaten_1 and CheckDaten_3. Any
            // value other than "0" to "3" leaves m_iKontext at 0.
            string strTransportdokumentNummerVorhanden = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Gas-/Gefahr- u. Kühltransport", "TDNNummer", 2, 0, "0");

            if ((strTransportdokumentNummerVorhanden == "0") || (strTransportdokumentNummerVorhanden == "1"))       // kontextlos / Pflicht
            {
                m_iKontext = 0; // iKontext_Undef;
            }
            else if (strTransportdokumentNummerVorhanden == "2")       // RIV2    
            {
                m_iKontext = 1; // iKontext_RIV2_Undef;
            }
            else if (strTransportdokumentNummerVorhanden == "3")       // ggfs SYLATRO
            {
                // Setting "3" switches to the SYLATRO context only when a country code "P" is
                // found. Otherwise m_iKontext stays 0 and the context-free checks apply.
                KUNDEN_DATEN kdDaten = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
                // The customer type of the current tour position picks the path: a source ("Q") is
                // judged by its own country, and any other stop by the countries of the tour's
                // positions.
                string strKdArt = kdDaten.strKdArt.Trim().ToUpper();
                string strLand = kdDaten.strLand.Trim().ToUpper();

                if (strKdArt == "Q")                            // Quelle
                {
                    if (strLand == "P")
                    {
                        m_iKontext = 2; // iKontext_SYLATRO_1;
                    }
                }
                else                                            // Lade_, Entladestelle
                {
                    CStringArray strarrTourPos = new CStringArray();
                    TourenUtils.GetTourPositionenZurTour(CBcSetup.Instance.m_strTourID, strarrTourPos);
                    int iTourPositionen = strarrTourPos.GetCount();
                    // Example: positions [start depot, stop in "D", stop in "P", destination]
                    // visit indices 0 to 2, and index 2 has country "P", so m_iKontext becomes 2.
                    // With fewer than two positions the loop does not run at all.
                    for (int ii = 0; ii < iTourPositionen - 1; ii++)                        // Schleife bis letzte Position - 1 (damit das Zielland nicht mit eingelesen wird)
                    {
                        string strTourPosID = strarrTourPos.GetAt(ii);
                        // Start depots are skipped, so their country and customer type affect
                        // neither the SYLATRO decision nor the early stop.
                        if (!TourenUtils.IstStartLager(strTourPosID))
                        {
                            // The country check comes before the source check, so a source in
                            // country "P" still switches to SYLATRO before the loop stops.
                            strLand = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, strTourPosID).strLand.Trim().ToUpper();
                            if (strLand == "P")
                            {
                                m_iKontext = 2; //iKontext_SYLATRO_2;
                                break;
                            }
                            strKdArt = TourenUtils.GetTourPosKdArt(strTourPosID, CBcSetup.Instance.m_strTourID).Trim().ToUpper();
                            // Reaching a source ends the search, so positions after the first
                            // source are never checked for country "P".
                            if (strKdArt == "Q")
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        //---------------------------------------------------------------------------

        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            // Stores the handler and returns the page itself so the caller can display it; calling
            // this again replaces the handler.
            m_ModalEvent = weiter;
            return this;
        }
        //---------------------------------------------------------------------------

        /// <summary>
        /// TDN in every context; its confirmation field except for RIV2; delivery number and the
        /// two dates for RIV2; authorisation number and its confirmation for SYLATRO.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();
            SetTitel(string.Empty);
            AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();

            // These element IDs are the keys that the CheckDaten_ methods and OnOk look up with
            // GetElement, so an ID must be changed in both places. The TDN field gets the focus
            // first.
            AddEditBox(CWKLNG.NOWKT("IDC_EDIT_TDN"), BelowPreviousElement, EditTextProps(1), m_strTDN, NullWkEventHandler).DoFocus();
            // RIV2 gets no confirmation field, which is why CheckDaten_2 does not compare against
            // one.
            if (m_iKontext != 1)
            {
                AddEditBox(CWKLNG.NOWKT("IDC_EDIT_TDN_BESTAETIGT"), BelowPreviousElement, EditTextProps(1), "", NullWkEventHandler);
            }
            if (m_iKontext == 1)        // RIV2
            {
                AddEditBox(CWKLNG.NOWKT("IDC_EDIT_LIEF_NR"), BelowPreviousElement, EditTextProps(1), "", NullWkEventHandler);
                AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
                // The chooser shows the short date of the stored value; OnEingabeProdDatum
                // replaces this text after an OK in the date dialog.
                AddChooser(CWKLNG.NOWKT("IDC_PROD_DATUM"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_DATUM_ZEIT),
                    m_odtProdDatum.GetDateTime().ToShortDateString(), LNG.DE(CWKLNG.WKT_(10575)), new WkEventHandler(OnEingabeProdDatum));
                AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
                AddChooser(CWKLNG.NOWKT("IDC_VERLADE_DATUM"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_DATUM_ZEIT),
                    m_odtVerladeDatum.GetDateTime().ToShortDateString(), LNG.DE(CWKLNG.WKT_(296)), new WkEventHandler(OnEingabeVerladeDatum));
            }
            if (m_iKontext == 2)        // SYLATRO
            {
                AddEditBox(CWKLNG.NOWKT("IDC_EDIT_AT_NR"), BelowPreviousElement, EditTextProps(1), m_strATNr, NullWkEventHandler);
                AddEditBox(CWKLNG.NOWKT("IDC_EDIT_AT_NR_BESTAETIGT"), BelowPreviousElement, EditTextProps(1), "", NullWkEventHandler);
            }
            ResumePageLayout(RootElement);
        }
        //---------------------------------------------------------------------------

        protected void OnEingabeProdDatum(Object sender, EventArgs args)
        {
            string strTitel = CWKLNG.WKT_(83338);                                   // Datum Packdatum festlegen
            // Opens the date sub-dialog seeded with the current production date; the lambda runs
            // when that dialog reports its result.
            CDatumEingabe.ShowDialog(m_GrafikAdapter, this, strTitel, m_odtProdDatum).DoModalNotBlocking(
                (IWkModalDlg s, WkModalDlgResult r) =>
                {
                    if (r.Status == WkModalDlgResult.CANCEL)
                    {
                        // Cancel closes the sub-dialog and leaves m_odtProdDatum unchanged.
                        s.ReturnToParent(false);
                    }
                    else
                    {
                        CDatumEingabe pEingabe = ((CDatumEingabe)s);
                        if (r.Status == WkModalDlgResult.OK)
                        {
                            // Takes the picked date from the sub-dialog before it is closed, then
                            // refreshes the chooser text so the screen and the field agree.
                            m_odtProdDatum = pEingabe.m_odtDatum;
                            m_GrafikAdapter.UpdateText(GetElement("IDC_PROD_DATUM"), m_odtProdDatum.GetDateTime().ToShortDateString());
                            s.ReturnToParent(false);
                        }
                    }
                }
                );
        }
        //---------------------------------------------------------------------------

        protected void OnEingabeVerladeDatum(Object sender, EventArgs args)
        {
            string strTitel = CWKLNG.WKT_(83339);                                   // Datum Verladedatum festlegen
            CDatumEingabe.ShowDialog(m_GrafikAdapter, this, strTitel, m_odtVerladeDatum).DoModalNotBlocking(
                (IWkModalDlg s, WkModalDlgResult r) =>
                {
                    if (r.Status == WkModalDlgResult.CANCEL)
                    {
                        s.ReturnToParent(false);
                    }
                    else
                    {
                        CDatumEingabe pEingabe = ((CDatumEingabe)s);
                        if (r.Status == WkModalDlgResult.OK)
                        {
                            // As with the production date, the field and the chooser text change
                            // only on OK.
                            m_odtVerladeDatum = pEingabe.m_odtDatum;
                            m_GrafikAdapter.UpdateText(GetElement("IDC_VERLADE_DATUM"), m_odtVerladeDatum.GetDateTime().ToShortDateString());
                            s.ReturnToParent(false);
                        }
                    }
                }
                );
        }
        //---------------------------------------------------------------------------

        public override void OnCancel(object sender, EventArgs args)
        {
            // The soft keyboard is hidden before the page is left, in both branches.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            // Disposal follows the handler call, so the handler still runs against a live page.
            Dispose();
        }
        //---------------------------------------------------------------------------

        private void OnOk(System.Object sender, System.EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // A failed check has already shown its message, and most checks also set focus, so
            // OnOk just stays on the page.
            if (m_iKontext == 0)        // kontextlos
            {
                if (!CheckDaten_1())
                {
                    return;
                }
            }
            else if (m_iKontext == 1)   // RIV2
            {
                if (!CheckDaten_2())
                {
                    return;
                }
            }
            else if (m_iKontext == 2)   // SYLATRO
            {
                if (!CheckDaten_3())
                {
                    return;
                }
            }
            // The TDN is saved in every context. The authorisation number is saved only for
            // SYLATRO, and the delivery number and dates only for RIV2.
            CTourBewegungsDaten.Instance.SetTDN(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, m_strTDN);
            if (m_iKontext == 2)       // SYLATRO
            {
                CTourBewegungsDaten.Instance.SetATNr(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, m_strATNr);
            }
            if (m_iKontext == 1)    // RIV2
            {
                // The delivery number is read again and trimmed the same way CheckDaten_2
                // validated it, so an empty value does not reach UpdateOrgAuNr here.
                string strLiefnr = ((IWkHasText)GetElement("IDC_EDIT_LIEF_NR")).Text;
                strLiefnr = strLiefnr.Trim();
                UpdateOrgAuNr(CBcSetup.Instance.m_strTourPosID, strLiefnr);

                // The production and loading dates are stored per tour, not per tour position like
                // the TDN.
                CTourBewegungsDaten.Instance.SetProduktionsDatum(CBcSetup.Instance.m_strTourID, m_odtProdDatum);
                CTourBewegungsDaten.Instance.SetVerladeDatum(CBcSetup.Instance.m_strTourID, m_odtVerladeDatum);
                TourenUtils.GetXENr(CBcSetup.Instance.m_strTourID, true);
            }

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            Dispose();
        }
        //---------------------------------------------------------------------------

        private bool CheckDaten_1() //kontextlos 
        {
            // The confirmation is compared before the empty check, so two empty fields pass the
            // comparison and then fail with the required-value message.
            m_strTDN = ((IWkHasText)GetElement("IDC_EDIT_TDN")).Text;                           // TDN
            string strTDNBsts = ((IWkHasText)GetElement("IDC_EDIT_TDN_BESTAETIGT")).Text;
            // String != is an exact ordinal comparison: case and surrounding blanks count, and
            // neither text is trimmed.
            if (m_strTDN != strTDNBsts)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77872)));                                          // TDN bestätigt" stimmt nicht mit TDN überein
                GetElement("IDC_EDIT_TDN_BESTAETIGT").DoFocus();
                return false;
            }
            if (string.IsNullOrEmpty(m_strTDN))
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77893)));                                            // Wert erforderlich
                GetElement("IDC_EDIT_TDN").DoFocus();
                return false;
            }
            // Example: with length 10 in the INI, a 12-character TDN is refused. A value of 0, a
            // missing entry (default "0") or a negative value disables the limit.
            int iLengthTransportdokumentIni = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Gas-/Gefahr- u. Kühltransport", "TDNNummer", 2, 1, "0"));
            if (iLengthTransportdokumentIni > 0)
            {
                if (m_strTDN.Length > iLengthTransportdokumentIni)
                {
                    string strMessageError = string.Format(LNG.DE(CWKLNG.WKT_(77892)), iLengthTransportdokumentIni);
                    // This error goes through a message box and sets no focus, unlike the checks
                    // above.
                    ShowMessageBoxFehler("", strMessageError, CWKLNG.WKT_(22799), null, null, null, null, null);
                    return false;
                }
            }
            return true;
        }
        //---------------------------------------------------------------------------

        private bool CheckDaten_2()     //RIV2
        {
            // RIV2 only requires a non-empty TDN; neither a confirmation nor the INI length limit
            // is checked.
            m_strTDN = ((IWkHasText)GetElement("IDC_EDIT_TDN")).Text;                           // TDN
            if (string.IsNullOrEmpty(m_strTDN))
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77893)));                                            // Wert erforderlich
                GetElement("IDC_EDIT_TDN").DoFocus();
                return false;
            }
            // The production date is checked before the delivery number, so an invalid date is
            // reported even when the delivery number is also empty.
            if (!CheckDatum(m_odtProdDatum))
            {
                ShowError(LNG.DE("Ungültiges") + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(10575)));          // Packdatum
                return false;
            }
            string strLieferNr = ((IWkHasText)GetElement("IDC_EDIT_LIEF_NR")).Text;                  // LIEF_NR
            // Trimming makes a number that consists only of blanks count as missing.
            strLieferNr = strLieferNr.Trim();
            if (string.IsNullOrEmpty(strLieferNr))
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77982)));
                GetElement("IDC_EDIT_LIEF_NR").DoFocus();
                return false;
            }
            // m_bSYLATRO is never set in this class, so the loading date is always checked here.
            if (!m_bSYLATRO)
            {
                if (!CheckDatum(m_odtVerladeDatum))
                {
                    ShowError(LNG.DE("Ungültiges") + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(296)));        // Verlade
                    return false;
                }
            }
            return true;
        }
        //---------------------------------------------------------------------------

        private bool CheckDatum(COleDateTime odtDatum)
        {
            // Accepts a date only if COleDateTime.IsValid passes with WkUtil.DATETIME_2002 and the
            // date is not later than now. Example: a date one hour ahead gives TotalDays of about
            // -0.04 and is refused, while an earlier time today gives a positive span and passes.
            TimeSpan ts;
            bool blnValid = true;
            COleDateTime odtCurrent = COleDateTime.Current();

            if (COleDateTime.IsValid(odtDatum, WkUtil.DATETIME_2002))
            {
                ts = odtCurrent.GetDateTime() - odtDatum.GetDateTime();
                if (ts.TotalDays < 0)       // Datum in der Zukunft ist falsch
                {
                    blnValid = false;
                }
            }
            else
            {
                blnValid = false;
            }
            if (!blnValid)
            {
                return false;
            }

            return true;
        }
        //---------------------------------------------------------------------------

        private bool CheckDaten_3() //SYLATRO
        {
            // Repeats the TDN checks of CheckDaten_1, including the confirmation and the INI
            // length limit, and then checks the authorisation number.
            m_strTDN = ((IWkHasText)GetElement("IDC_EDIT_TDN")).Text;                           // TDN     
            string strTDNBsts = ((IWkHasText)GetElement("IDC_EDIT_TDN_BESTAETIGT")).Text;
            if (m_strTDN != strTDNBsts)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77872)));                                          // TDN bestätigt" stimmt nicht mit TDN überein.
                GetElement("IDC_EDIT_TDN_BESTAETIGT").DoFocus();
                return false;
            }
            if (string.IsNullOrEmpty(m_strTDN))
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77893)));                                          // Wert erforderlich
                GetElement("IDC_EDIT_TDN").DoFocus();
                return false;
            }
            int iLengthTransportdokumentIni = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Gas-/Gefahr- u. Kühltransport", "TDNNummer", 2, 1, "0"));
            if (iLengthTransportdokumentIni > 0)
            {
                if (m_strTDN.Length > iLengthTransportdokumentIni)
                {
                    string strMessageError = string.Format(LNG.DE(CWKLNG.WKT_(77892)), iLengthTransportdokumentIni);
                    ShowMessageBoxFehler("", strMessageError, CWKLNG.WKT_(22799), null, null, null, null, null);
                    return false;
                }
            }
            m_strATNr = ((IWkHasText)GetElement("IDC_EDIT_AT_NR")).Text;                           // AT_NR     
            string strATNrBsts = ((IWkHasText)GetElement("IDC_EDIT_AT_NR_BESTAETIGT")).Text;
            // An empty pair passes this comparison; whether an empty number is allowed is decided
            // below.
            if (m_strATNr != strATNrBsts)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77872)));                                          // TDN bestätigt" stimmt nicht mit TDN überein.
                GetElement("IDC_EDIT_AT_NR_BESTAETIGT").DoFocus();
                return false;
            }
            // The authorisation number is required only when GetTourPosIDFromQuelle returns a
            // non-empty ID for the tour. Otherwise it may stay empty, and OnOk then saves it
            // empty.
            if (!string.IsNullOrEmpty(TourenUtils.GetTourPosIDFromQuelle(CBcSetup.Instance.m_strTourID)))
            {
                if (string.IsNullOrEmpty(m_strATNr))
                {
                    ShowError(LNG.DE(CWKLNG.WKT_(92703)));
                    GetElement("IDC_EDIT_AT_NR").DoFocus();
                    return false;
                }
            }

            return true;
        }
        //---------------------------------------------------------------------------

        public static void UpdateOrgAuNr(string strTourPosID, string strOrgAuNr)                    // RIV2 --> Ursprungsauftragsnummer
        {
            CDbCursorSql dbCursor = new CDbCursorSql();
            // Writes the number into VE_ORGAUNR of every Versandeinheit row loaded at the given
            // tour position. Single quotes in both values are doubled and null becomes an empty
            // string before the values go into the SQL text. The result of SQLExecute is not used.
            string strSQLCmd = string.Format(CWKLNG.NOWKT("UPDATE Versandeinheit SET VE_ORGAUNR = '{0}' WHERE VE_ID_TOURPOS_LADEN = '{1}'"), (strOrgAuNr ?? "").Replace("'", "''"), (strTourPosID ?? "").Replace("'", "''"));
            dbCursor.SQLExecute(strSQLCmd);
        }
        //-----------------------------------------------------------------------------------

        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            // Routes the IWkModalDlg call to the base page's ReturnToParent.
            return base.ReturnToParent(refreshDialog);
        }
   }
}
