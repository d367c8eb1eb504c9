/*
 * Shows the barcodes recorded for one unit (m_strVEID) within the current tour and tour position
 * from CBcSetup, and lets the user add or delete them. Typed input from the edit box and scanned
 * input from the scan listener both go through AddBarcode. AddBarcode trims and rewrites the
 * input, rejects duplicates and, under one configured setting, non-digits, then either stores it
 * at once or first asks for a tracker number. After a direct store or a delete the page is rebuilt
 * through RefreshDialog, which passes the modal handler from DoModalNotBlocking to the new page so
 * a later cancel still reaches the caller. The two static methods decide from configured status
 * values and tracking flags whether barcode or tracker-number capture must be offered.
 */
namespace BusinessLogik
{
    using CommonUtilities;
    using Interfaces;
    using System;
    using System.Data;
    using JalreRio;

    public class CBarcodes : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// ID of the unit whose barcodes are listed; it is used together with the tour and tour
        /// position held by CBcSetup for every read, store and delete.
        /// </summary>
        string m_strVEID;

        IWkGrafikElement m_ListView;
        IWkListAdapter<DataRow> m_ListAdapter;
        /// <summary>
        /// Set only by DoModalNotBlocking; it stays null when the page is opened otherwise, which
        /// makes OnCancel show an error and return to the parent instead of notifying a handler.
        /// </summary>
        IWkModalDlgEventHandler m_ModalEvent = null;

        public static CBarcodes ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strVEID)
        {
            return new CBarcodes(grafikAdapter, parent, strVEID);
        }

        public CBarcodes(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strVEID)
            : base(450, grafikAdapter, parent, false)
        {
            m_strVEID = strVEID;
            InitializePage();
        }

        /// <summary>
        /// The barcode field IDC_BARCODE (confirm adds by hand, a scan adds through the scan
        /// listener) above the list of the unit's barcodes; a tapped row offers deletion.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel("");

            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);

            WkElementProperties propsBarcode = EditTextProps();
            propsBarcode.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassText));
            IWkGrafikElement eBarcode = AddEditBox(CWKLNG.NOWKT("IDC_BARCODE"), PlaceNotSpecified, propsBarcode, string.Empty, new WkEventHandler(OnProcessClick));
            // Focus changes on the barcode field toggle the soft keyboard through OnModeScanning
            // and OnModeKeyboard.
            eBarcode.SetOnFocus(OnModeScanning, OnModeKeyboard);
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            // The list is filled once here from InsertTable; only the ID column name is passed,
            // and OnClickListView expects the first tag value of a row to be that ID.
            m_ListAdapter = CreateDataRowList(InsertTable(), OnClickListView, new string[] { CWKLNG.NOWKT("VEBEWEG_BARCODES_ID") });
            m_ListView = AddListView(CWKLNG.NOWKT("listview1"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(CWKLNG.NOWKT("")), m_ListAdapter);

            // Scans are routed to OnProcessScanning, which hands them to AddBarcode with
            // assignment type 3.
            AddScanListener(OnProcessScanning);
            ResumePageLayout(RootElement);
        }

        #region Interface-Methoden:

        /// <summary>
        /// Returns at once without blocking; the handler is called later by OnCancel and is carried
        /// across page rebuilds by RefreshDialog.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)   // sonst WkBasicDialog
        {
            m_ModalEvent = weiter;
            return this;
        }

        private void OnProcessScanning(IWkScanResult scanResult)
        {
            // Scans that reach a page which is not in the foreground are dropped, so only the
            // visible page records them.
            if ((scanResult == null) || (!IamForeground()))
                return;

            string barcode = scanResult.Barcode;
            if (string.IsNullOrEmpty(barcode))
            {
                string strError1 = LNG.DE(CWKLNG.WKT_(73040));
                ShowError(strError1);
                return;
            }

            AddBarcode(barcode, 3);
        }
        /// <summary>
        /// Builds the list source with one row per stored barcode across all movement records of
        /// the unit, numbered 0, 1, 2 in order, so a row's ID equals its position; for example two
        /// records holding 2 and 1 barcodes give IDs 0, 1, 2. With no records the table has its
        /// columns but no rows.
        /// </summary>
        private WkDataTable InsertTable()
        {
            WkDataTable ret = new WkDataTable();
            ret.Columns.Add(CWKLNG.NOWKT("VEBEWEG_BARCODES_ID"), typeof(int));
            ret.Columns.Add(CWKLNG.NOWKT("VEBEWEG_BARCODES_BARCODE"), typeof(string));

            TOURVE_BEWEGUNGS_DATEN[] tourveDaten = CTourBewegungsDaten.Instance.GET_TourVEDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, m_strVEID);
            if (tourveDaten == null)
                return ret;

            int i = 0;

            foreach (TOURVE_BEWEGUNGS_DATEN td in tourveDaten)
            {
                foreach (TOURVE_SCANBARCODE scbct in td.m_aTourVEBarcodes)
                {
                    ret.Rows.Add(i, scbct.strBarcode);
                    i++;
                }
            }
            return ret;
        }
        /// <summary>
        /// Opens a delete confirmation for the tapped row; yes removes the barcode from the stored
        /// movement data and rebuilds the page, no does nothing. Senders without a tag, or with a
        /// null tag, are ignored.
        /// </summary>
        public void OnClickListView(object sender, EventArgs args)
        {
            if (sender is IWkHasTag)
            {
                object tagObj = ((IWkHasTag)sender).GetTag();
                if (tagObj != null)
                {
                    // The first tag value is the row ID from InsertTable, which doubles as the
                    // index into the adapter.
                    string id = ((IWkHolder<string[]>)tagObj).Value[0];
                    DataRow dataRow = m_ListAdapter[WkUtil.ToInt(id)];

                    string barcode = WkUtil.ToString(dataRow[CWKLNG.NOWKT("VEBEWEG_BARCODES_BARCODE")]);

                    ShowQuestion(string.Format(CWKLNG.WKT_(97670), barcode),
                        (s1, r1) => { CTourBewegungsDaten.Instance.DeleteBarcode(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, m_strVEID, barcode); RefreshDialog(); },
                        (s2, r2) => {  }
                    );
                }
            }
        }

        private void OnProcessClick(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();  // auch Zahlenkeyboard ausblenden

            IWkGrafikElement me = GetElement(CWKLNG.NOWKT("IDC_BARCODE"));
            string barcode = ((IWkHasText)me).Text;

            AddBarcode(barcode, 1);
        }

        /// <summary>
        /// Validates and stores one barcode for the unit. Null, empty or whitespace-only input is
        /// ignored silently. Duplicate barcodes, and under the configured setting non-digit ones,
        /// show an error whose close handler clears the barcode field. The movement is recorded as
        /// loading at unit level (1 and 1).
        /// </summary>
        public void AddBarcode(string strBarcode, int iZuordArt /*1:Hand; 2:EA-Station; 3:Scanner*/)
        {
            if (string.IsNullOrEmpty(strBarcode))
                return;

            strBarcode = strBarcode.Trim();
            if (strBarcode.Length == 0)
                return;

            // When ProcessInput returns a non-empty result, that result replaces the trimmed input
            // and is what gets checked and stored.
            string strGS1Barcode = WkBarcode.ProcessInput(strBarcode, "]", "[");
            if (!string.IsNullOrEmpty(strGS1Barcode))
                strBarcode = strGS1Barcode;

            IWkGrafikElement me = GetElement(CWKLNG.NOWKT("IDC_BARCODE"));

            // The duplicate check runs on the barcode after rewriting, so two inputs that rewrite
            // to the same value count as duplicates.
            bool exists = CTourBewegungsDaten.Instance.ExistsVeBewegBarcodesID(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, m_strVEID, strBarcode);
            if (exists)
            {
                string strError1 = string.Format(CWKLNG.WKT_(73765), strBarcode); // Der Barcode [%s] wurde schon erfasst

                ShowError(
                    strError1,
                    delegate (object s, EventArgs r)
                    { base.m_GrafikAdapter.UpdateText(me, ""); }
                    );

                return;
            }
            // The digit-only rule applies only when the configured Allgemein/Firma value matches
            // the compared constant; then "12A4" is rejected, otherwise it is accepted.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
            {
                if (!StringUtils.StringIsValid(strBarcode, "0123456789"))     // nur Ziffern
                {
                    ShowError(
                        string.Format(CWKLNG.WKT_(85308), strBarcode),
                        delegate (object s, EventArgs r)
                        { base.m_GrafikAdapter.UpdateText(me, ""); }
                    );
                    return;
                }
            }
            int laden = 1;      // Laden: 1; Entladen: 2;
            int barcodeEbene = 1;   //VEEbene: 1; ZfAEbene: 2  

            int trackermanndatorychkb = 0;
            int trackerbarcodechkb = 0;
            bool bLaden = true;
            // Reads the tracking flags for the current tour position in loading direction; only
            // the barcode flag is used here, and only the exact value 1 leads to the
            // tracker-number dialog.
            TourenUtils.GetTrackingKennz(CBcSetup.Instance.m_strTourPosID, bLaden, ref trackermanndatorychkb, ref trackerbarcodechkb);
            if (trackerbarcodechkb == 1)
            {
                EingabeTrackernummer(strBarcode, iZuordArt, laden, barcodeEbene);
            }
            else
            {   // Result: PackArt=MIX -> Achtung: PackArt wird von Server während der Speicherung ermittelt (packArt="")
                CTourBewegungsDaten.Instance.SetBarcode(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, m_strVEID, "", "", strBarcode, laden, iZuordArt /*1:Hand; 2:EA-Station; 3:Scanner*/, barcodeEbene, "");

                // Rebuilding reloads InsertTable, so the new barcode appears in the list.
                RefreshDialog();
            }
        }

        /// <summary>
        /// Asks for a tracker number in a non-blocking dialog and stores the barcode only on
        /// confirmation. Cancel returns from the dialog with false and stores nothing; OK stores
        /// the barcode with the entered number and returns with true; any other status does
        /// nothing.
        /// </summary>
        public void EingabeTrackernummer(string strBarcode, int iZuordArt, int iLaden, int iBarcodeEbene)
        {
            string strCaption = CWKLNG.CRLF + CWKLNG.WKT_(99873) + CWKLNG.CRLF;     // "Tracker-Nummer:" 

            CTextEingabeTrackerNummer.ShowDialog(base.m_GrafikAdapter, this, strCaption, "", 1)
            .DoModalNotBlocking(
                delegate (IWkModalDlg s, WkModalDlgResult r)
                {
                    if (r.Status == WkModalDlgResult.CANCEL)     // Shift+Tab oder CANCEL-Button: --> zurück mit Daten-Refresh
                    {
                        s.ReturnToParent(false);
                        return;
                    }

                    CTextEingabeTrackerNummer dlg = (CTextEingabeTrackerNummer)s;

                    if (r.Status == WkModalDlgResult.OK)
                    {
                        string strTrackerNummer = dlg.m_strText;
                        CTourBewegungsDaten.Instance.SetBarcode(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, m_strVEID, "", strTrackerNummer, strBarcode, iLaden, iZuordArt /*1:Hand; 2:EA-Station; 3:Scanner*/, iBarcodeEbene, "");
                        s.ReturnToParent(true);
                    }
                }
            );
        }

        /// <summary>
        /// Rebuilds the page as a new instance for the same unit, taking the graphics adapter from
        /// the parent, and copies the modal handler over so later cancels still reach the original
        /// caller.
        /// </summary>
        public override void RefreshDialog()
        {
            new CBarcodes(((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, m_strVEID).m_ModalEvent = m_ModalEvent;
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            // Without a handler the page was not opened through DoModalNotBlocking; an error
            // naming the page type is shown, and the page goes back to the parent without refresh.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
        }

        #endregion

        #region Auswertungs-Routinen

        /// <summary>
        /// True only when the new status equals the configured status for the direction (default
        /// 200 for loading, 100 for unloading), the tracking-mandatory flag is non-zero, and the
        /// unit has no movement data or its first record has no barcodes. For example, loading with
        /// status 200, flag 1 and no records gives true; status 100 while loading gives false.
        /// </summary>
        public static bool BorcodeAufnehmen(int iStatusNeu, string strVEID, bool bLaden)          // Barcodeaufnahme
        {
            int iSTATUS_X = -1;
            if (bLaden)
                iSTATUS_X = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_LADEN"), 200);
            else
                iSTATUS_X = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_ENTLADEN"), 100);

            if (iStatusNeu == iSTATUS_X)
            {
                int trackermanndatorychkb = 0;
                int trackerbarcodechkb = 0;


                TourenUtils.GetTrackingKennz(CBcSetup.Instance.m_strTourPosID, bLaden, ref trackermanndatorychkb, ref trackerbarcodechkb);
                if (trackermanndatorychkb != 0)    // immer eine Nummer nötig
                {
                    TOURVE_BEWEGUNGS_DATEN[] arrDTourVEData = CTourBewegungsDaten.Instance.GET_TourVEDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, strVEID);
                    if (arrDTourVEData == null || arrDTourVEData.Length == 0 || arrDTourVEData[0].m_aTourVEBarcodes.Count <= 0)  // VeID exstiert nicht (oder noch keine Barcodes)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only for a non-empty unit ID with a matching configured status and a non-zero
        /// tracker-barcode flag. In addition, the unit must have no movement data, or a first
        /// record with an empty pack type and no barcode carrying a product. A set pack type or any
        /// barcode with a product returns false.
        /// </summary>
        public static bool TrackernummerEingeben(int iStatusNeu, string strVEID, bool bLaden)          // Trackernummeraufnahme
        {
            if (!string.IsNullOrEmpty(strVEID))
            {
                int iSTATUS_X = -1;
                if (bLaden)
                    iSTATUS_X = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_LADEN"), 200);
                else
                    iSTATUS_X = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_ENTLADEN"), 100);

                if (iStatusNeu == iSTATUS_X)
                {
                    int trackermanndatorychkb = 0;
                    int trackerbarcodechkb = 0;

                    TourenUtils.GetTrackingKennz(CBcSetup.Instance.m_strTourPosID, bLaden, ref trackermanndatorychkb, ref trackerbarcodechkb);
                    if (trackerbarcodechkb != 0)    // immer eine Nummer nötig
                    {
                        TOURVE_BEWEGUNGS_DATEN[] arrDTourVEData = CTourBewegungsDaten.Instance.GET_TourVEDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, strVEID);
                        if (arrDTourVEData != null && arrDTourVEData.Length > 0)
                        {
                            // eine neue VE kommt dazu
                            if (!string.IsNullOrEmpty(arrDTourVEData[0].strVEBewegPackart))
                                return false;   // Packart nicht neu, kein Dialog

                            foreach (var scbct in arrDTourVEData[0].m_aTourVEBarcodes)
                                if (!string.IsNullOrEmpty(scbct.strProdukt))
                                    return false;   // Produkt nicht neu, kein Dialog
                        }

                        return true;    // VeID exstiert nicht (oder noch keine Barcodes)
                    }
                }
            }

            return false;
        }
        #endregion

        #region Augurentechnische IWkModalDlg-Implementierungen:

        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }

        #endregion

        #region Gezielte Scanfreigabe:
        /// <summary>
        /// Both focus handlers return without action when the graphics adapter or its keyboard
        /// manager is missing.
        /// </summary>
        private void OnModeScanning(object s1, EventArgs r1)
        {
            if ((m_GrafikAdapter == null) || (m_GrafikAdapter.GetKbdManager() == null))
                return;
            m_GrafikAdapter.GetKbdManager().ShowSoftKbd();
        }
        private void OnModeKeyboard(object s2, EventArgs r2)
        {
            if ((m_GrafikAdapter == null) || (m_GrafikAdapter.GetKbdManager() == null))
                return;
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
        }
        #endregion
    }
}
