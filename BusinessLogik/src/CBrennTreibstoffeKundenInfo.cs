/*
 * Shows customer details for a tour stop as one page that switches between four contexts: an info
 * summary, an address view, an address editor and a check-box list of restrictions. Each button
 * handler sets m_eKontext and then calls RefreshDialog. Inside a tab holder, RefreshDialog builds
 * a new page through SelectThis, and that page's constructor loads the data and lays out the new
 * context. Customer address data and the restriction list are static and shared by every instance.
 * Both are read from the database only while they are empty, edits are written into them, and
 * KundenDatenGeaendert and BeschraenkungenGeaendert compare them with the database or with the
 * flags first read. The static IsProcessed flag is reset by Clear, set by the done button and
 * reported by Finished.
 */
using Interfaces;
using PageBase;

using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Tabpage Kundeninfo innerhalb Stoppdialog
    /// </summary>
    public class CBrennTreibstoffeKundenInfo : ObdemexBasePage, IWkModalDlg, IWkProcTabPage, IWkTabPage, IWkBasicDialog
    {

        /// <summary>
        /// When true, InitializePage leaves out the edit, accept and done buttons, and
        /// InitializePage_Beschraenkungen disables every check box, so the page can only be viewed.
        /// </summary>
        private bool m_bShowOnly;
        /// <summary>
        /// Tour position key used to read the customer data, the extra info text and the
        /// restriction flags; it is passed on unchanged to every page rebuilt by SelectThis.
        /// </summary>
        private string m_strTourPosID;
        /// <summary>
        /// Static, so every instance reads and edits the same customer record; a non-empty strKdNr
        /// marks it as loaded and stops KundenDatenINIT from reading the database again.
        /// </summary>
        public static DB_KUNDEN_DATEN m_aKundenDaten = new DB_KUNDEN_DATEN();
        /// <summary>
        /// Chooses which buttons, header text and body InitializePage builds; handlers change it
        /// before calling RefreshDialog so the rebuilt page shows the new context.
        /// </summary>
        private KontextKundenInfo m_eKontext;
        /// <summary>
        /// Set by DoModalNotBlocking and invoked with Ok or Cancel by the done, OnOk and OnCancel
        /// paths; when it is null those paths show an error and return to the parent instead.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;
        /// <summary>
        /// Contexts move as follows: info leads to address view or restrictions; address view leads
        /// to the editor (not in show-only) or back to info; the editor leads back to info on
        /// accept or to the address view on cancel; restrictions lead back to info either way.
        /// </summary>
        public enum KontextKundenInfo
        {
            eAnzeigeKundenInfo,
            eAnzeigeKundenAdresse,
            eBearbeitungKundenadresse,
            eBeschraenkungen,

        }

        /// <summary>
        /// Always starts in the info context; the constructor already builds the page, so the
        /// caller receives a fully laid out instance.
        /// </summary>
        public static CBrennTreibstoffeKundenInfo ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tabName, bool showOnly, string strTourPosID)
        {
            return new CBrennTreibstoffeKundenInfo(grafikAdapter, parent, tabName, showOnly, strTourPosID, KontextKundenInfo.eAnzeigeKundenInfo);
        }

        /// <summary>
        /// Used as the page title and handed to each replacement page in SelectThis, so the title
        /// stays the same across context switches.
        /// </summary>
        public string TabName { get; private set; }

        /// <summary>
        /// Beim Erstellen eines Stoppdialoges wird diese Variable auf false gesetzt. Damit lässt sich bestimmen, ob dieser Tab bereits aufgerufen wurde (nur beim Erstellen eines vollkommen neuen Stoppdialoges wird diese Variable auf false gesetzt)
        /// </summary>
        public static bool IsProcessed { get; private set; }

        /// <summary>
        /// Wird beim erstellen eines komplett neuen Stoppdialoges aus der Ereignisstatistik aufgerufen, um die Tabvariable neu zu initialisieren
        /// </summary>
        public static void Clear()
        {
            // Only resets the done flag; the shared customer record and restriction list are left
            // as they are.
            IsProcessed = false;
        }

        // nur wichtig wenn TabPage als Dialog aufgerufen wird
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            // Does not block or display anything itself; it only stores the handler for the close
            // paths and returns this page so the caller can show it.
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eKontext">Zur Anzeige der unterschiedlichen Kontexte</param>

        public CBrennTreibstoffeKundenInfo(IWkGrafik grafikAdapter,
                                           IWkBasicDialog parent,
                                           string tabName,
                                           bool showOnly,
                                           string strTourPosID,
                                           KontextKundenInfo eKontext)
            : base(732, grafikAdapter, parent, true)
        {
            // Fields must be set before InitializeData and InitializePage run, because both read
            // m_strTourPosID, m_eKontext and m_bShowOnly.
            TabName = tabName;
            m_bShowOnly = showOnly;
            m_strTourPosID = strTourPosID;
            m_eKontext = eKontext;

            // Data is loaded before the layout is built, because every body builder reads
            // m_aKundenDaten or the restriction list.
            InitializeData();
            InitializePage();
        }

        /// <summary>
        /// Initialisiert die Daten
        /// </summary>
        private void InitializeData()
        {
            // Loads the customer record only when the shared record is still empty, so edits
            // already accepted survive a page rebuild.
            KundenDatenINIT();

            // Beschränkungen müssen nur aus der DB im ersten Schritt gelesen werden-danach kann die Variable entspechend geändert werden
            if (KUNDEN_BESCHRAENKUNGEN.m_aListKundenBeschraenkungen.Count == 0)
            {
                // Ordering by BES_ID fixes the order of the list, so the check boxes and the info
                // summary follow the restriction ids.
                string strSQL = "SELECT * FROM Beschraenkungen ORDER BY BES_ID";
                using (CDbCursorSql Cursor = new CDbCursorSql())
                {
                    Cursor.Open(strSQL);

                    if (Cursor.MoveFirst())
                    {
                        do
                        {
                            KUNDEN_BESCHRAENKUNGEN aKunden_Beschraenkung = new KUNDEN_BESCHRAENKUNGEN();

                            aKunden_Beschraenkung.iBesNr = Cursor.GetInt("BES_ID");
                            // The display name is resolved through StammdatenUebersetzung from the
                            // id, with the BES_BEZEICHNUNG column passed along as the third
                            // argument.
                            aKunden_Beschraenkung.strBesName = StammdatenUebersetzung(80, aKunden_Beschraenkung.iBesNr.ToString(), Cursor.GetString("BES_BEZEICHNUNG"));
                            // This id is reused as the check box id in
                            // InitializePage_Beschraenkungen and read back in
                            // OnBeschraenkungenUebernahme; for example, restriction 7 becomes
                            // IDC_CB_7.
                            aKunden_Beschraenkung.strControlID = "IDC_CB_" + aKunden_Beschraenkung.iBesNr.ToString();

                            //Aktuell für den Touren Stopp in der DB hinterlegt?
                            aKunden_Beschraenkung.bGesetztInitial = false;
                            // Runs one extra query per restriction row against
                            // TourPositionBeschraenkung for the current tour position; because the
                            // list is filled only while empty, these flags belong to the page that
                            // first filled it and are reused by later pages.
                            if (BeschraenkungGesetzt(aKunden_Beschraenkung.iBesNr) == true)
                            {
                                aKunden_Beschraenkung.bGesetztInitial = true;
                            }

                            // bGesetzt starts equal to bGesetztInitial, so
                            // BeschraenkungenGeaendert reports no change until a check box value
                            // is accepted.
                            aKunden_Beschraenkung.bGesetzt = aKunden_Beschraenkung.bGesetztInitial;
                            KUNDEN_BESCHRAENKUNGEN.m_aListKundenBeschraenkungen.Add(aKunden_Beschraenkung);
                        }
                        while (Cursor.MoveNext());
                    }
                }
            }
        }

        public override void InitializePage()
        {
            // The top buttons and header are built first, then a filler, a context header label
            // and a line, and finally the context-specific body.
            EnableBackButtonWithoutMessage();
            SetTitel(TabName);

            // The soft keyboard is hidden on every rebuild, including when leaving the address
            // editor.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (m_eKontext == KontextKundenInfo.eAnzeigeKundenInfo)
            {
                // aktuell keine Adressbearbeitung - also Adressanzeige und Beschränkungen
                AddTopButton(LNG.DE(15513), new WkEventHandler(OnAdresseAnzeigen), true);
                AddTopButton(LNG.DE(834), new WkEventHandler(OnBeschraenkungen), false);

                // The done button exists only in the info context and only when editing is
                // allowed; it is the sole place that sets IsProcessed.
                if (!this.m_bShowOnly)
                {
                    AddTopButton(LNG.DE(9766), new WkEventHandler(this.DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe), false);
                }
            }
            else if (m_eKontext == KontextKundenInfo.eAnzeigeKundenAdresse)
            {
                // Adresse anzeigen
                AddTopButton(LNG.DE(37769), new WkEventHandler(OnAdresseBearbeitenAbbrechen), false);

                if (!this.m_bShowOnly)
                {
                    // Without this button a show-only page can view the address but cannot reach
                    // the editor.
                    AddTopButton(LNG.DE(737), new WkEventHandler(OnAdresseBearbeiten), true);
                }
            }
            else if (m_eKontext == KontextKundenInfo.eBearbeitungKundenadresse)
            {
                // bearbeitung Kundenadresse
                AddTopButton(LNG.DE(37769), new WkEventHandler(OnAdresskorrekturAbbrechen), false);

                // In show-only mode, the editor offers only the cancel button, which returns to
                // the address view.
                if (!this.m_bShowOnly)
                {
                    AddTopButton(LNG.DE(38250), new WkEventHandler(OnAdresskorrekturUebernahme), true);
                }
            }
            else if (m_eKontext == KontextKundenInfo.eBeschraenkungen)
            {
                // Beschränkungen
                AddTopButton(LNG.DE(37769), new WkEventHandler(OnBeschraenkungenAbbrechen), false);

                if (!this.m_bShowOnly)
                {
                    // The accept button is the only path that copies check box states into the
                    // shared list, so in show-only mode no restriction can change.
                    AddTopButton(LNG.DE(38250), new WkEventHandler(OnBeschraenkungenUebernahme), true);
                }
            }

            SetHeader();

            AddFiller(AutoID, BelowPreviousElement, 1);
            if (m_eKontext == KontextKundenInfo.eAnzeigeKundenInfo)
            {
                AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, LNG.DE(97274), NullWkEventHandler);
            }
            else if (m_eKontext == KontextKundenInfo.eAnzeigeKundenAdresse)
            {
                AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, LNG.DE(21973), NullWkEventHandler);
            }
            else if (m_eKontext == KontextKundenInfo.eBearbeitungKundenadresse)
            {
                AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, LNG.DE(97273), NullWkEventHandler);
            }
            else if (m_eKontext == KontextKundenInfo.eBeschraenkungen)
            {
                AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, LNG.DE(834), NullWkEventHandler);
            }
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            
            // The body builder must run after the header label and line, because every element is
            // placed below the previous element.
            if (m_eKontext == KontextKundenInfo.eAnzeigeKundenInfo)
            {
                InitializePage_AnzeigeKundenInfo();
            }
            else if (m_eKontext == KontextKundenInfo.eAnzeigeKundenAdresse)
            {
                InitializePage_AnzeigeKundenAdresse();
            }
            else if (m_eKontext == KontextKundenInfo.eBearbeitungKundenadresse)
            {
                InitializePage_BearbeitungKundenadresse();
            }
            else if (m_eKontext == KontextKundenInfo.eBeschraenkungen)
            {
                InitializePage_Beschraenkungen();
            }

            // The layout is resumed only after all elements have been added, so the page is laid
            // out once in its final shape.
            ResumePageLayout(RootElement);
        }

        // Anzeige der Zusatzinformationen
        private void InitializePage_AnzeigeKundenInfo()
        {
            string strVKSTInfo1, strVKSTInfo2;

            // The info text comes in two parts that are joined before decoding, so a marker split
            // across the two parts is decoded as a whole.
            TourenUtils.GetVKSTInfo(m_strTourPosID, out strVKSTInfo1, out strVKSTInfo2);
            string strVKSTInfo = strVKSTInfo1 + strVKSTInfo2;
            strVKSTInfo = WkUtil.DecodeString(strVKSTInfo);
            string strVKSTInfoText = strVKSTInfo;
            // The marker-free, trimmed copy is used only to test for empty content; the formatted
            // text below is built from the decoded text that still holds the markers.
            strVKSTInfoText = strVKSTInfoText.Replace("_!_", "");
            strVKSTInfoText = strVKSTInfoText.Replace("_?_", "");
            strVKSTInfoText = strVKSTInfoText.Trim();

            string strTextVKSTInfo;
            if (string.IsNullOrEmpty(strVKSTInfoText))
            {
                // If only markers or whitespace remain, a fixed text is shown instead of an empty
                // label.
                strVKSTInfoText = LNG.DE(73245);
            }
            else
            {
                strVKSTInfoText = "";

                // Worked example: "A_!_B_?_C_!_D" splits into ["A","B_?_C","D"]; index 0 yields
                // "A" and a line break, index 1 yields "B" and "C" on separate lines, and index 2
                // yields a blank line, then "D" and a line break.
                string[] strSplitVKSTInfo = strVKSTInfo.Split(new string[] { "_!_" }, System.StringSplitOptions.None);
                for (int i = 0; i < strSplitVKSTInfo.Length; i++)
                {
                    if (string.IsNullOrEmpty(strSplitVKSTInfo[i]) == false)
                    {
                        // Even parts (outside a pair of _!_ markers) become paragraphs; odd parts
                        // (between the markers) are split again at _?_ into one line per piece.
                        if ((i % 2) == 0)
                        {
                            // Every even part except the first gets a leading line break, which
                            // separates paragraphs with an empty line; empty parts add nothing,
                            // not even this break.
                            if (i > 0)
                            {
                                strVKSTInfoText += CWKLNG.CRLF;
                            }
                            strVKSTInfoText += strSplitVKSTInfo[i];
                            strVKSTInfoText += CWKLNG.CRLF;
                        }
                        else
                        {
                            // Empty pieces from adjacent or trailing _?_ markers are skipped, so
                            // they produce no blank lines.
                            string[] strSplitCut = strSplitVKSTInfo[i].Split(new string[] { "_?_" }, System.StringSplitOptions.None);
                            for (int j = 0; j < strSplitCut.Length; j++)
                            {
                                if (string.IsNullOrEmpty(strSplitCut[j]) == false)
                                {
                                    strVKSTInfoText += strSplitCut[j];
                                    strVKSTInfoText += CWKLNG.CRLF;
                                }
                            }
                        }
                    }
                }
            }

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, strVKSTInfoText, NullWkEventHandler);

            // Lists the names of all restrictions whose current bGesetzt is true under a heading;
            // if none are set, only the heading is shown.
            strTextVKSTInfo = CWKLNG.WKT_(834) + CWKLNG.COLON + CWKLNG.CRLF;
            foreach (KUNDEN_BESCHRAENKUNGEN aKunden_Beschraenkung in KUNDEN_BESCHRAENKUNGEN.m_aListKundenBeschraenkungen)
            {
                if (aKunden_Beschraenkung.bGesetzt == true)
                {
                    strTextVKSTInfo += aKunden_Beschraenkung.strBesName;
                    strTextVKSTInfo += CWKLNG.CRLF;
                }
            }
            AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, strTextVKSTInfo, NullWkEventHandler);
        }

        private void InitializePage_AnzeigeKundenAdresse()
        {
            // An empty label 0.35 wide acts as a column anchor named SPALTE2; every value label is
            // placed to its right, so captions and values line up in two columns.
            AddLabel("SPALTE2", LocateSameAsPreviousElement, WkElementProperties.CreateSize(0.35), "", NullWkEventHandler);

            WkElementProperties layoutInfoProp = WkElementProperties.CreateSize(0.35);
            layoutInfoProp.SetTextSize(22);

            // Caption width 0.35 plus value width 0.65 fills the row; the editor uses 0.60 for its
            // edit boxes.
            WkElementProperties layoutInfoPropValue = WkElementProperties.CreateSize(0.65);
            layoutInfoPropValue.SetTextSize(22);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(6578) + " 1", NullWkEventHandler);
            // Values come from the shared record, so address edits accepted earlier appear here
            // even though the database still holds the old values.
            AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strName1, NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(6578) + " 2", NullWkEventHandler);
            AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strName2, NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(271), NullWkEventHandler);
            AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strStrasse, NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(12012), NullWkEventHandler);
            AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strPLZ, NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(8277), NullWkEventHandler);
            AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strOrt, NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(12184), NullWkEventHandler);
            AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strTelefon, NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(72968), NullWkEventHandler);
            AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strMobilTelefon, NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(25088) + " 1", NullWkEventHandler);
            AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strAnsprech1, NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(25088) + " 2", NullWkEventHandler);
            AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strAnsprech2, NullWkEventHandler);
        }

        private void InitializePage_BearbeitungKundenadresse()
        {
            // Same two-column anchor as the address view; the edit boxes get vertical margins of 2
            // above and below.
            AddLabel("SPALTE2", LocateSameAsPreviousElement, WkElementProperties.CreateSize(0.35), "", NullWkEventHandler);

            WkElementProperties layoutInfoProp = WkElementProperties.CreateSize(0.35);
            layoutInfoProp.SetTextSize(22);
            layoutInfoProp.Margin = new Offset(0, 2, 0, 2);

            WkElementProperties layoutInfoPropValue = WkElementProperties.CreateSize(0.60);
            layoutInfoPropValue.SetTextSize(22);
            layoutInfoPropValue.Margin = new Offset(0, 2, 0, 2);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(6578) + " 1", NullWkEventHandler);
            // The edit box ids here must match those read in OnAdresskorrekturUebernahme; renaming
            // one without the other breaks the accept step.
            AddEditBox("IDC_EDIT_NAME_1", LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strName1, NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(6578) + " 2", NullWkEventHandler);
            AddEditBox("IDC_EDIT_NAME_2", LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strName2, NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(271), NullWkEventHandler);
            AddEditBox("IDC_EDIT_STRASSE", LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strStrasse, NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(12012), NullWkEventHandler);
            AddEditBox("IDC_EDIT_PLZ", LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strPLZ, NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(8277), NullWkEventHandler);
            AddEditBox("IDC_EDIT_ORT", LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strOrt, NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(12184), NullWkEventHandler);
            AddEditBox("IDC_EDIT_TELEFON", LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strTelefon, NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(72968), NullWkEventHandler);
            AddEditBox("IDC_EDIT_MOBIL", LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strMobilTelefon, NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(25088) + " 1", NullWkEventHandler);
            AddEditBox("IDC_EDIT_ANSPRECH_1", LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strAnsprech1, NullWkEventHandler);

            AddLabel(AutoID, BelowPreviousElement, layoutInfoProp, CWKLNG.WKT_(25088) + " 2", NullWkEventHandler);
            AddEditBox("IDC_EDIT_ANSPRECH_2", LocateSameAsPreviousElement + Place_at(Locate.RightOf, "SPALTE2"), layoutInfoPropValue, m_aKundenDaten.strAnsprech2, NullWkEventHandler);
        }

        private void InitializePage_Beschraenkungen()
        {
            // A 0.05-wide empty label named SPALTE1 gives every check box the same small indent.
            AddLabel("SPALTE1", LocateSameAsPreviousElement, WkElementProperties.CreateSize(0.05), "", NullWkEventHandler);
            // Check boxes are sized in pixels from the preferred icon size; for example, an icon
            // size of 48 gives (int)45.6 = 45 pixels per side.
            WkElementProperties props = WkElementProperties.CreateSizePx((int)(WkEnvironment.Instance.PreferredIconSize * 0.95), (int)(WkEnvironment.Instance.PreferredIconSize * 0.95));
            WkElementProperties textProp = this.EditTextProps(0.95);

            foreach (KUNDEN_BESCHRAENKUNGEN aKundenBeschraenkung in KUNDEN_BESCHRAENKUNGEN.m_aListKundenBeschraenkungen)
            {
                // One check box and one label per list entry, each row below the previous one; the
                // check box id is the entry's strControlID.
                var created = AddCheckBox(aKundenBeschraenkung.strControlID, BelowPreviousElement + Place_at(Locate.RightOf, "SPALTE1"), props, "", NullWkEventHandler);
                AddLabel(AutoID, LocateRightOfPreviousElement, textProp, aKundenBeschraenkung.strBesName, NullWkEventHandler);

                // The box shows the current bGesetzt, not the database flag, so values accepted
                // earlier and not reset are shown again.
                if (aKundenBeschraenkung.bGesetzt == true)
                {
                    ((IWkHasChecked)created).Checked = true;
                }

                if (m_bShowOnly == true)
                {
                    created.SetEnabled(false);
                }
            }
        }

        /// <summary>
        /// Gibt zurück, ob die Aufgabe abgearbeitet wurde.
        /// 
        /// </summary>
        public bool Finished()
        {
            // Returns the static flag, so every instance reports the same state until Clear resets
            // it.
            return IsProcessed;
        }

        /// <summary>
        /// Hier wird der Dialog neu geladen.
        /// Falls der Dialog von einer TabHolder-Page (wenn es ein Tab ist) aufgerufen wird, muss der ModalBlocking Event neu gesetzt werden, damit der Tab innerhalb des TabHolder disaptched wird,
        /// falls der ButtonEvent danach neu aufgerufen wird (Refresh function) 
        /// </summary>
        public override void RefreshDialog()
        {
            if (m_Parent is IWkIsTabHolderPage)
            {
                // SelectThis builds a fresh page in the current context and swaps it into the tab
                // holder; the new page has already been laid out by its constructor when the
                // fields are copied.
                CBrennTreibstoffeKundenInfo aPage = (CBrennTreibstoffeKundenInfo)SelectThis();

                aPage.m_ModalEvent = this.m_ModalEvent;
                aPage.m_bShowOnly = this.m_bShowOnly;
                aPage.m_strTourPosID = this.m_strTourPosID;
                aPage.m_eKontext = this.m_eKontext;
            }
            else
            {
                // Outside a tab holder, the refresh is left to the base page.
                base.RefreshDialog();
            }
        }

        /// <summary>
        /// Muss beim Abwählen des Tabs ausgeführt werden
        /// </summary>
        public void OnUnselectTabpage()
        {

        }

        /// <summary>
        /// Muss beim Auswählen des Tabs ausgeführt werden
        /// </summary>
        public void OnSelectTabpage()
        {

        }

        /// <summary>
        /// Selektiert diese TabPage innerhalb TabHolder
        /// </summary>
        /// <returns></returns>
        public WkBasicDialog SelectThis()
        {
            if (m_Parent is IWkIsTabHolderPage)
            {
                // The handler is read before the new page is created so it can be handed on;
                // otherwise the replacement page would have no handler for the close paths.
                IWkModalDlgEventHandler aEvent = m_ModalEvent;
                // The constructor runs InitializeData and InitializePage, so the replacement shows
                // whatever m_eKontext the calling handler has just set.
                CBrennTreibstoffeKundenInfo aPage = new CBrennTreibstoffeKundenInfo(((WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, this.TabName, this.m_bShowOnly, this.m_strTourPosID, this.m_eKontext);
                aPage.DoModalNotBlocking(aEvent);
                ((IWkIsTabHolderPage)m_Parent).Tabholder.Select(this, aPage);

                return aPage;
            }

            // Outside a tab holder, no new page is created and this instance is returned
            // unchanged.
            return this;
        }

        /// <summary>
        /// Nur wichtig für Tab-Pages - Legt die MainPage ActionBar Items neu an mit der neuen Benennung der Items
        /// </summary>
        public void RecreateTabActionBar()
        {
            // Only a tab holder parent has its layout resumed; otherwise nothing happens.
            if (m_Parent is IWkIsTabHolderPage)
            {
                ((IWkIsTabHolderPage)m_Parent).Tabholder.ResumePageLayout();
            }
        }

        /// <summary>
        /// Left empty, so calling it on this page does not change anything.
        /// </summary>
        public override void SetActionBar(string dlgtitel)
        {

        }

        //Von KundenInfo auf Adressanzeige wechseln
        private void OnAdresseAnzeigen(object sender, System.EventArgs args)
        {
            // The context must be set before RefreshDialog, because the page rebuilt there reads
            // m_eKontext to choose its buttons and body.
            m_eKontext = KontextKundenInfo.eAnzeigeKundenAdresse;
            this.RefreshDialog();
        }

        //Von KundenInfo auf Bearbeitung der Beschränkungen wechseln
        private void OnBeschraenkungen(object sender, System.EventArgs args)
        {
            m_eKontext = KontextKundenInfo.eBeschraenkungen;
            this.RefreshDialog();
        }

        //Von Adressanzeige auf Bearbeitung
        private void OnAdresseBearbeiten(object sender, System.EventArgs args)
        {
            m_eKontext = KontextKundenInfo.eBearbeitungKundenadresse;
            this.RefreshDialog();
        }

        //Von Anzeige zurück auf Hauptmenü
        private void OnAdresseBearbeitenAbbrechen(object sender, System.EventArgs args)
        {
            m_eKontext = KontextKundenInfo.eAnzeigeKundenInfo;
            this.RefreshDialog();
        }

        /// <summary>
        /// Wird von DB-Daten gelesen und bei Öffnen der Seite der Klasse hinzugefügt
        /// </summary>
        private void KundenDatenINIT()
        {
            // A loaded record is kept as it is, so this is a no-op until KundenDatenClear empties
            // strKdNr.
            if (string.IsNullOrEmpty(m_aKundenDaten.strKdNr) == false)
            {
                return;
            }

            // Reads the customer data for the current tour and this page's tour position.
            DB_KUNDEN_DATEN aDB_Kunden_Daten = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, m_strTourPosID);
            // Fields are copied one by one into the existing shared object, so the object
            // referenced by m_aKundenDaten stays the same and only its values change.
            m_aKundenDaten.strKdNr = aDB_Kunden_Daten.strKdNr;
            m_aKundenDaten.strKdArt = aDB_Kunden_Daten.strKdArt;
            m_aKundenDaten.strName1 = aDB_Kunden_Daten.strName1;
            m_aKundenDaten.strName2 = aDB_Kunden_Daten.strName2;
            m_aKundenDaten.strStrasse = aDB_Kunden_Daten.strStrasse;
            m_aKundenDaten.strPLZ = aDB_Kunden_Daten.strPLZ;
            m_aKundenDaten.strOrt = aDB_Kunden_Daten.strOrt;
            m_aKundenDaten.strTelefon = aDB_Kunden_Daten.strTelefon;
            m_aKundenDaten.strMobilTelefon = aDB_Kunden_Daten.strMobilTelefon;
            m_aKundenDaten.strAnsprech1 = aDB_Kunden_Daten.strAnsprech1;
            m_aKundenDaten.strAnsprech2 = aDB_Kunden_Daten.strAnsprech2;
        }

        /// <summary>
        /// Prüft, ob die DB-Daten von denen in der Klasse abweicht (heisst, ob diese bereits bearbeitet wurden)
        /// </summary>
        public static bool KundenDatenGeaendert(string strTourPosID)
        {
            // Returns false when nothing has been loaded, before any database read.
            if (string.IsNullOrEmpty(m_aKundenDaten.strKdNr) == true)
            {
                return false;
            }

            // Reads the database again on every call, so the comparison is always against the
            // stored values and not against an earlier copy.
            DB_KUNDEN_DATEN aDB_Kunden_Daten = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, strTourPosID);
            // Only the nine address fields are compared; for example, a record that differs from
            // the database only in PLZ returns true, while strKdNr and strKdArt play no part.
            if ((aDB_Kunden_Daten.strName1 != m_aKundenDaten.strName1)
               || (aDB_Kunden_Daten.strName2 != m_aKundenDaten.strName2)
               || (aDB_Kunden_Daten.strStrasse != m_aKundenDaten.strStrasse)
               || (aDB_Kunden_Daten.strPLZ != m_aKundenDaten.strPLZ)
               || (aDB_Kunden_Daten.strOrt != m_aKundenDaten.strOrt)
               || (aDB_Kunden_Daten.strTelefon != m_aKundenDaten.strTelefon)
               || (aDB_Kunden_Daten.strMobilTelefon != m_aKundenDaten.strMobilTelefon)
               || (aDB_Kunden_Daten.strAnsprech1 != m_aKundenDaten.strAnsprech1)
               || (aDB_Kunden_Daten.strAnsprech2 != m_aKundenDaten.strAnsprech2))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Initialisiert die aktuellen Adressdaten
        /// </summary>
        public static void KundenDatenClear()
        {
            // Emptying strKdNr is what makes the next KundenDatenINIT read the database again.
            m_aKundenDaten.strKdNr = "";
            m_aKundenDaten.strName1 = "";
            m_aKundenDaten.strName2 = "";
            m_aKundenDaten.strStrasse = "";
            m_aKundenDaten.strPLZ = "";
            m_aKundenDaten.strOrt = "";
            m_aKundenDaten.strTelefon = "";
            m_aKundenDaten.strMobilTelefon = "";
            m_aKundenDaten.strAnsprech1 = "";
            m_aKundenDaten.strAnsprech2 = "";
        }

        /// <summary>
        /// Übernimmt die Korrekturen. Falls die Daten nicht verändert wurden, dann Abbruch aufrufen.
        /// </summary>
        private void OnAdresskorrekturUebernahme(object sender, System.EventArgs args)
        {
            // The edited values overwrite the shared record before the check, so
            // KundenDatenGeaendert compares the user's input with the database.
            m_aKundenDaten.strName1 = ((IWkHasText)this.GetElement("IDC_EDIT_NAME_1")).Text;
            m_aKundenDaten.strName2 = ((IWkHasText)this.GetElement("IDC_EDIT_NAME_2")).Text;
            m_aKundenDaten.strStrasse = ((IWkHasText)this.GetElement("IDC_EDIT_STRASSE")).Text;
            m_aKundenDaten.strPLZ = ((IWkHasText)this.GetElement("IDC_EDIT_PLZ")).Text;
            m_aKundenDaten.strOrt = ((IWkHasText)this.GetElement("IDC_EDIT_ORT")).Text;
            m_aKundenDaten.strTelefon = ((IWkHasText)this.GetElement("IDC_EDIT_TELEFON")).Text;
            m_aKundenDaten.strMobilTelefon = ((IWkHasText)this.GetElement("IDC_EDIT_MOBIL")).Text;
            m_aKundenDaten.strAnsprech1 = ((IWkHasText)this.GetElement("IDC_EDIT_ANSPRECH_1")).Text;
            m_aKundenDaten.strAnsprech2 = ((IWkHasText)this.GetElement("IDC_EDIT_ANSPRECH_2")).Text;

            // With no difference, the page returns to the info context without asking.
            if (KundenDatenGeaendert(this.m_strTourPosID) == false)
            {
                m_eKontext = KontextKundenInfo.eAnzeigeKundenInfo;
                this.RefreshDialog();
            }
            else
            {
                // The first callback keeps the edited values in the shared record; both callbacks
                // return to the info context.
                ShowQuestion(CWKLNG.WKT_(97294), (s, r) =>
                {
                    m_eKontext = KontextKundenInfo.eAnzeigeKundenInfo;
                    this.RefreshDialog();
                }
                , (s1, r2) =>
                {
                    // The data is cleared first so KundenDatenINIT reloads it from the database
                    // and the values just copied from the edit boxes are discarded.
                    KundenDatenClear();
                    // Reloads from the database for this page's tour position.
                    KundenDatenINIT();
                    m_eKontext = KontextKundenInfo.eAnzeigeKundenInfo;
                    this.RefreshDialog();
                }
                );
            }
        }

        /// <summary>
        /// KundenAdressenkorrektur wird abgebrochen
        /// </summary>
        private void OnAdresskorrekturAbbrechen(object sender, System.EventArgs args)
        {
            // Goes back to the address view; nothing is copied from the edit boxes, so the shared
            // record keeps its previous values.
            m_eKontext = KontextKundenInfo.eAnzeigeKundenAdresse;
            this.RefreshDialog();
        }

        /// <summary>
        /// Überprüft, ob diese Kundenbeschränkung für diese Tour gesetzt wurde (prüfen aus der DB)
        /// </summary>
        /// <param name="iBesNr"></param>
        /// <returns></returns>
        private bool BeschraenkungGesetzt(int iBesNr)
        {
            // Single quotes in the tour position id are doubled and a null id becomes an empty
            // string, so the id always forms one quoted SQL literal.
            string strSQL = string.Format("SELECT * FROM TourPositionBeschraenkung WHERE TOURPOS_BES_BESCHRAENKUNG_NR = {0} AND TOURPOS_BES_TOURPOS_ID = '{1}'", iBesNr, (m_strTourPosID ?? "").Replace("'", "''"));
            using (CDbCursorSql Cursor = new CDbCursorSql())
            {
                Cursor.Open(strSQL);

                // Any matching row counts as set; the row's contents are not read.
                if (Cursor.MoveFirst())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Überprüft, für welche Kundenbeschränkungen in der Klasse auf dieser Seite Bearbeitungen durchgeführt wurden (check)
        /// </summary>
        /// <returns></returns>
        private bool BeschraenkungenGeaendert()
        {
            // Returns true at the first entry whose current flag differs from the flag read from
            // the database; an empty list returns false.
            for (int i = 0; i < KUNDEN_BESCHRAENKUNGEN.m_aListKundenBeschraenkungen.Count; i++)
            {
                if (KUNDEN_BESCHRAENKUNGEN.m_aListKundenBeschraenkungen[i].bGesetztInitial != KUNDEN_BESCHRAENKUNGEN.m_aListKundenBeschraenkungen[i].bGesetzt)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Initiale Setzung der check-Werte in der Klasse zurücksetzen
        /// </summary>
        private void BeschraenkungenINIT()
        {
            // Discards unsaved check box changes by copying each database flag back to the current
            // flag.
            for (int i = 0; i < KUNDEN_BESCHRAENKUNGEN.m_aListKundenBeschraenkungen.Count; i++)
            {
                KUNDEN_BESCHRAENKUNGEN.m_aListKundenBeschraenkungen[i].bGesetzt = KUNDEN_BESCHRAENKUNGEN.m_aListKundenBeschraenkungen[i].bGesetztInitial;
            }
        }

        /// <summary>
        /// Event wird dann beim Button-Click aufgerufen. Hier werden die im Control aktuell selektierten check Events der Klasse zugeordnet und setzt entsprechend der Klasse aktuell
        /// </summary>
        private void OnBeschraenkungenUebernahme(object sender, System.EventArgs args)
        {
            // This button exists only in the restrictions context, where a check box was created
            // for every list entry, so GetElement finds one per entry.
            foreach (KUNDEN_BESCHRAENKUNGEN aKundenBeschraenkung in KUNDEN_BESCHRAENKUNGEN.m_aListKundenBeschraenkungen)
            {
                aKundenBeschraenkung.bGesetzt = ((IWkHasChecked)(this.GetElement(aKundenBeschraenkung.strControlID))).Checked;
            }

            // With no difference from the database flags, the page returns to the info context
            // without asking.
            if (this.BeschraenkungenGeaendert() == false)
            {
                m_eKontext = KontextKundenInfo.eAnzeigeKundenInfo;
                this.RefreshDialog();
            }
            else
            {
                // The first callback keeps the accepted flags in the shared list; the second
                // resets them; both return to the info context.
                ShowQuestion(CWKLNG.WKT_(97311), (s, r) =>
                {
                    m_eKontext = KontextKundenInfo.eAnzeigeKundenInfo;
                    this.RefreshDialog();
                }
                , (s1, r2) =>
                {
                    //Aktuelles Bearbeitung zurücksetzen --> Bei Refresh wird dieser dann beim erneuten Aufruf des Tabs erneut abgerufen
                    BeschraenkungenINIT();

                    m_eKontext = KontextKundenInfo.eAnzeigeKundenInfo;
                    this.RefreshDialog();
                }
                );
            }
        }

        /// <summary>
        /// Textbeschränkungen wird abgebrochen
        /// </summary>
        private void OnBeschraenkungenAbbrechen(object sender, System.EventArgs args)
        {
            // Cancel leaves the shared list untouched, because flags are only copied from the
            // check boxes on accept.
            m_eKontext = KontextKundenInfo.eAnzeigeKundenInfo;
            this.RefreshDialog();
        }

        /// <summary>
        /// Actionbar - Button Diese Aufgabe ist für diese Tour erledigt. Gehe zu nächster offener Aufgabe
        /// </summary>
        private void DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe(object sender, System.EventArgs args)
        {
            // Set first so Finished reports true on every path below, including the tab holder
            // path.
            IsProcessed = true;
            if (m_Parent != null && m_Parent is IWkIsTabHolderPage)
            {
                ((IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
                // In a tab holder, the page returns here without disposing itself and leaves the
                // switch to RefreshTabhholder.
                return;
            }
            else if (m_ModalEvent == null)
            {
                // With no handler registered, an error naming this page type is shown and control
                // goes back to the parent.
                ShowError(LNG.DE(74182, GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            // Outside a tab holder, the page is disposed after the handler or the return to the
            // parent has run.
            this.Dispose();
        }

        /// <summary>
        /// Reports Cancel to the registered handler, or shows an error and returns to the parent
        /// when none is set; in both cases the page is disposed afterwards.
        /// </summary>
        public override void OnCancel(object sender, System.EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(74182, GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }

            this.Dispose();
        }

        /// <summary>
        /// Same flow as OnCancel, but reports Ok and shows a different error text when no handler
        /// is set.
        /// </summary>
        private void OnOk(object sender, System.EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(72958));
                this.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            this.Dispose();
        }

        /// <summary>
        /// Both interface versions of ReturnToParent forward to the base implementation with the
        /// same argument.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }

        bool IWkTabPage.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }

        /// <summary>
        /// The interface's Dispose is routed to this page's own Dispose.
        /// </summary>
        void IWkBasicDialog.Dispose()
        {
            this.Dispose();
        }
    }
}
