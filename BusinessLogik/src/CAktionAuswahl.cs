/*
 * Shows a modal page that lists the actions the user can switch to and reports the chosen
 * AKTION_ID to the caller. The list is filtered by whether the vehicle is driving and by INI
 * settings. The caller gets the page from ShowDialog, whose constructor already builds it, and
 * must then call DoModalNotBlocking to register the handler; the exit paths raise that handler, or
 * show an error when it is null. Tapping an entry reads the ID back from the chooser name and can
 * first ask for a comment. It then chains non-blocking dialogs: a load-carrier check for one
 * configured company, an overnight checklist path, fit-for-duty and the action's checklist. Each
 * step continues in the callback of the one before, until DialogBeenden reports OK and disposes
 * the page.
 */
using System;
using PageBase;
using System.Collections;
using JalreRio;
using Interfaces;
using System.Collections.Generic;
using Action = System.Action;

namespace BusinessLogik
{
    /// <summary>
    /// CAktionAuswahl ist die Aktionsauswahl im Prabord.
    /// Dort sind alle Aktionen aufgelistet, auf die man wechseln kann.
    /// </summary>
    public class CAktionAuswahl : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Every chooser name starts with this prefix, and OnClickChooser cuts off exactly its
        /// length to get the ID back, so both sides must use the same value.
        /// </summary>
        private static readonly string aktionPrefix = CWKLNG.NOWKT("AKTION_");

        /// <summary>
        /// Null until DoModalNotBlocking is called; while it is null, every exit shows an error and
        /// returns to the parent instead of reporting a result.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// When false, the configured default arrival action is also removed from the list in
        /// InsertListChooser.
        /// </summary>
        private bool m_bLadenEntladenAnzeigen;

        /// <summary>
        /// The constructor has already built the page, so the caller only has to chain
        /// DoModalNotBlocking on the returned object to receive the result.
        /// </summary>
        static public CAktionAuswahl ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent,
            bool bLadenEntladenAnzeigen)
        {
            return new CAktionAuswahl(grafikAdapter, parent, bLadenEntladenAnzeigen);  //"PrabordBasePage" ruft im Konstruktor "ShowPage() = DisplayPageNow" auf!
        }

        /// <summary>
        /// Set only when the chosen action requires a comment and the text dialog returns OK;
        /// otherwise they keep their defaults, false and null.
        /// </summary>
        public bool m_bMitBemerkung { get; private set; }
        public string m_strKommentar { get; private set; }

        // Aktionslistensortierung: 1 alphabetisch, 2 nach AKTION_ID
        private int m_iSortType = 1;

        /// <summary>
        /// The flag must be stored before InitializePage runs, because InsertListChooser reads it
        /// while building the list.
        /// </summary>
        public CAktionAuswahl(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool bLadenEntladenAnzeigen) :
            base(300, grafikAdapter, parent, true)
        {
            m_bLadenEntladenAnzeigen = bLadenEntladenAnzeigen;

            // Ruft "DisplayPage" auf - Jeder sollte am Ende seines Konstruktors "InitializePage()" aufrufen
            this.InitializePage();
        }

        /// <summary>
        /// The cancel menu item routes to OnCancel, and ResumePageLayout is called only after the
        /// list choosers have been added.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();
            SetTitel("");

            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);

            InsertListChooser();

            ResumePageLayout(RootElement);
        }

        #region IWkModalDlg Members

        /// <summary>
        /// Only stores the handler and returns at once; the result arrives later through this
        /// handler, when one of the dialog chains ends.
        /// </summary>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;

            return this;
        }

        /// <summary>
        /// Set in OnClickChooser and read by the later steps OnOk, FitForDuty and CheckListe, and
        /// by the caller once the result is reported.
        /// </summary>
        public int selected_AKTION_ID { get; private set; }

        /// <summary>
        /// Records which filter the list was built with: true when only actions with
        /// AKTION_KENNZ_FAHRT = 1 were offered, false for all others.
        /// </summary>
        public bool istFahrendeTaetigkeit { get; private set; }

        #endregion


        private void OnClickTable(object sender, EventArgs args)
        {
            if (sender is IWkTableRowWrapper)
            {
                // Ist der clicked tag in table ein IWkTableRowWrapper?

                object tag = ((IWkHasTag)sender).GetTag();

                if (tag == null)
                {
                    return;
                }

                selected_AKTION_ID = WkUtil.ToInt(((IWkHolder<string[]>)tag).Value[0]);

                if (m_ModalEvent == null)
                {
                    ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name)); //"ERROR! Calling {0} without Event Handler!"

                    ReturnToParent(false);
                }
                else
                {
                    m_ModalEvent(this, new WkModalDlgResult(WkModalDlgResult.OK) { Value = selected_AKTION_ID });
                }

                Dispose();
            }
        }

        /// <summary>
        /// Builds the query by appending conditions to a base SELECT, opens a cursor and adds one
        /// chooser per row. The WHERE part comes first because every later condition starts with
        /// AND.
        /// </summary>
        private void InsertListChooser()
        {
            CDbCursorSql setAktionKennzFahrt = new CDbCursorSql();

            string strClause = PrabordDB.CWKLNG.NOWKT(
            "SELECT AKTION_ID, AKTION_KENNZ_FAHRT, AKTION_BEZ " +
            "FROM Aktion"
            );

            // Example: while driving, with a pause default of 5, the query so far reads "... FROM
            // Aktion WHERE AKTION_KENNZ_FAHRT = 1 AND AKTION_ID <> 5".
            if (CWkFahren.Instance.VehicleIsActuallyDriving)
            {
                strClause += PrabordDB.CWKLNG.NOWKT(" WHERE AKTION_KENNZ_FAHRT = 1");
                istFahrendeTaetigkeit = true;
            }
            else
            {
                strClause += PrabordDB.CWKLNG.NOWKT(" WHERE AKTION_KENNZ_FAHRT <> 1");
                istFahrendeTaetigkeit = false;
            }

            // The configured pause default action is excluded in every case, whatever the driving
            // state.
            string strClauseTail = string.Format(PrabordDB.CWKLNG.NOWKT(" AND AKTION_ID <> {0}"), CBcSetup.Instance.m_nPauseDefault);
            strClause += strClauseTail;

            if (m_bLadenEntladenAnzeigen == false)
            {
                strClauseTail = string.Format(PrabordDB.CWKLNG.NOWKT(" AND AKTION_ID <> {0}"), CBcSetup.Instance.m_nAnkunftDefault);
                strClause += strClauseTail;
            }

            // #bug-9386 Konfigurationsmoeglichkeit: Aktionen "Fahrer an-/abmelden" nicht zum Aktionswechsel anbieten
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
            {
                // For the configured company, the driver login and logout actions are also
                // excluded. A missing key gives 0, which adds "AKTION_ID <> 0".
                int iAktionFahrerAnmeldung = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_FAHRER_ANMELDUNG"), 0);
                int iAktionFahrerAbmeldung = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_FAHRER_ABMELDUNG"), 0);
                strClauseTail = string.Format(PrabordDB.CWKLNG.NOWKT(" AND AKTION_ID <> {0} AND AKTION_ID <> {1}"), iAktionFahrerAnmeldung, iAktionFahrerAbmeldung);
                strClause += strClauseTail;
            }

            // Ticket 245 Standzeit Abweichung
            int standzeitAbweichungInt = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahr-und Standzeiteneinstellungen"), CWKLNG.NOWKT("StandzeitAbweichung"), 0);
            // Only the values 2 and 3 drop actions flagged with AKTION_KENNZ_SONDERZEITEN; any
            // other value, including the default 0, keeps them.
            if (standzeitAbweichungInt == 2 || standzeitAbweichungInt == 3)
            {
                strClause += PrabordDB.CWKLNG.NOWKT(" AND AKTION_KENNZ_SONDERZEITEN = 0");
            }

            // 1 orders by name, 2 by ID and 3 by the driving flag; any other value adds no ORDER
            // BY at all.
            if (m_iSortType == 1)
            {
                strClause += PrabordDB.CWKLNG.NOWKT(" ORDER BY AKTION_BEZ");
            }
            else if (m_iSortType == 2)
            {
                strClause += PrabordDB.CWKLNG.NOWKT(" ORDER BY AKTION_ID");
            }
            else if (m_iSortType == 3)
            {
                strClause += PrabordDB.CWKLNG.NOWKT(" ORDER BY AKTION_KENNZ_FAHRT");
            }

            setAktionKennzFahrt.Open(strClause);

            // On an empty result no chooser is added, and the page shows only the cancel item.
            if (!setAktionKennzFahrt.MoveFirst())
            {
                return;
            }

            // Turns the AKTION_KENNZ_FAHRT text of a row into the icon shown beside its chooser.
            AKTION_ToImageConverter convert = new AKTION_ToImageConverter(m_GrafikAdapter);

            // SQL sorted by the raw AKTION_BEZ, but here the rows are keyed by the translated
            // name, so the displayed order follows the translated labels.
            if (m_iSortType == 1)
            {
                // The key is the translated name and the value packs ID and driving flag as
                // "ID|flag", which the second loop unpacks again.
                SortedList lstAktionID_Bez_Fahrt = new SortedList();

                //########################################################
                // Auf den doppelten Eintrag in der Liste pruefen und
                // diese ueberspringen.
                // Eine Sorted-Liste erlaubt keine doppelt gespeicherten Einträge!
                //########################################################
                string strAktionBez = "";
                string strAktionID = "";
                string strAktionFahrt = "";
                do
                {
                    strAktionBez = StammdatenUebersetzung(10, setAktionKennzFahrt.GetString(CWKLNG.NOWKT("AKTION_ID")), setAktionKennzFahrt.GetString(CWKLNG.NOWKT("AKTION_BEZ")));
                    strAktionID = setAktionKennzFahrt.GetString(CWKLNG.NOWKT("AKTION_ID"));
                    strAktionFahrt = setAktionKennzFahrt.GetString(CWKLNG.NOWKT("AKTION_KENNZ_FAHRT"));

                    // #bug-8428 Taetigkeiten ausblenden
                    if (TaetigkeitAusblenden(strAktionID))
                    {
                        // In a do-while, continue jumps to the while condition, so MoveNext still
                        // advances and a hidden action is simply skipped.
                        continue;
                    }

                    // SortedList.Add throws on a duplicate key, so a repeated name gets its ID
                    // appended. Example: two rows named "Laden" with IDs 3 and 7 become the keys
                    // "Laden" and "Laden7".
                    if (lstAktionID_Bez_Fahrt.ContainsKey(strAktionBez))
                    {
                        // Damit nicht vorkommende Sonderzeichen, die den Index beeinflussen verhindert werden.
                        // Deshalb wird der Index in die Liste eingefügt um die Sortierung nicht zu beinflussen.
                        strAktionBez += strAktionID;
                    }

                    // Example value: ID 7 with driving flag 0 is stored as "7|0".
                    lstAktionID_Bez_Fahrt.Add(strAktionBez, strAktionID + CWKLNG.NOWKT("|") + strAktionFahrt);
                } while (setAktionKennzFahrt.MoveNext());

                //########################################################
                // Liste durch gehen und Aktions-Button anlegen.
                //########################################################
                for (int i = 0; i < lstAktionID_Bez_Fahrt.Count; i++)
                {
                    // Reading by index returns the entries in the SortedList's key order, which
                    // makes the choosers appear alphabetically by key.
                    strAktionBez = (string)lstAktionID_Bez_Fahrt.GetKey(i);
                    strAktionID = lstAktionID_Bez_Fahrt.GetByIndex(i).ToString();

                    CStringArray arrInfos = new CStringArray();

                    // The packed "ID|flag" value is broken up at '|', so that part 0 is the ID and
                    // part 1 the driving flag.
                    TourenUtils.DatenAufbereiten(strAktionID, arrInfos, 2, '|');

                    strAktionID = arrInfos.GetAt(0);
                    strAktionFahrt = arrInfos.GetAt(1);

                    // For the configured company the chooser gets a null image; everyone else gets
                    // the icon from the converter.
                    if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
                    {
                        // Ticket 225 -> Solvonor
                        // Keine Icons nach Wunsch vom Kunden
                        AddChooser(aktionPrefix + strAktionID, BelowPreviousElement,
                            null,
                            StammdatenUebersetzung(10, strAktionID, strAktionBez),
                            null,
                            new WkEventHandler(OnClickChooser));
                    }
                    else
                    {
                        AddChooser(aktionPrefix + strAktionID, BelowPreviousElement,
                            (IWkImage)convert.Convert(0, null, strAktionFahrt),
                            StammdatenUebersetzung(10, strAktionID, strAktionBez),
                            null,
                            new WkEventHandler(OnClickChooser));
                    }
                }
            }
            else
            {
                // Here the rows are added straight in cursor order, read column by column from the
                // current row, using the small chooser style.
                do
                {
                    if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
                    {
                        // Ticket 225 -> Solvonor
                        // Keine Icons nach Wunsch vom Kunden
                        AddChooser(aktionPrefix + setAktionKennzFahrt.GetString(CWKLNG.NOWKT("AKTION_ID")), BelowPreviousElement,
                            StammdatenUebersetzung(10, setAktionKennzFahrt.GetString(CWKLNG.NOWKT("AKTION_ID")), setAktionKennzFahrt.GetString(CWKLNG.NOWKT("AKTION_BEZ"))),
                            null,
                            new WkEventHandler(OnClickChooser),
                            WkChooserStyle.Small);

                    }
                    else
                    {
                        AddChooser(aktionPrefix + setAktionKennzFahrt.GetString(CWKLNG.NOWKT("AKTION_ID")), BelowPreviousElement,
                            (IWkImage)convert.Convert(0, null, setAktionKennzFahrt.GetString(CWKLNG.NOWKT("AKTION_KENNZ_FAHRT"))),
                            StammdatenUebersetzung(10, setAktionKennzFahrt.GetString(CWKLNG.NOWKT("AKTION_ID")), setAktionKennzFahrt.GetString(CWKLNG.NOWKT("AKTION_BEZ"))),
                            null,
                            new WkEventHandler(OnClickChooser),
                            WkChooserStyle.Small);

                    }
                } while (setAktionKennzFahrt.MoveNext());
            }
        }

        /// <summary>
        /// Returns true when the ID matches any of the Checklisten keys Taetigkeit_1 to
        /// Taetigkeit_8, any entry in Menue_Taetigkeiten, or the AKTION_POSITIONS_TYP_6 value.
        /// Every comparison is exact string equality, so "07" does not match "7". Missing
        /// Taetigkeit keys default to "0" and so match only an ID of "0".
        /// </summary>
        private bool TaetigkeitAusblenden(string strAKTION_ID)
        {

            string strTaetigkeit1 = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"),
                CWKLNG.NOWKT("Taetigkeit_1"), CWKLNG.NOWKT("0"));
            string strTaetigkeit2 = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"),
                CWKLNG.NOWKT("Taetigkeit_2"), CWKLNG.NOWKT("0"));
            string strTaetigkeit3 = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"),
                CWKLNG.NOWKT("Taetigkeit_3"), CWKLNG.NOWKT("0"));
            string strTaetigkeit4 = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"),
                CWKLNG.NOWKT("Taetigkeit_4"), CWKLNG.NOWKT("0"));
            string strTaetigkeit5 = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"),
                CWKLNG.NOWKT("Taetigkeit_5"), CWKLNG.NOWKT("0"));
            string strTaetigkeit6 = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"),
                CWKLNG.NOWKT("Taetigkeit_6"), CWKLNG.NOWKT("0"));
            string strTaetigkeit7 = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"),
                CWKLNG.NOWKT("Taetigkeit_7"), CWKLNG.NOWKT("0"));
            string strTaetigkeit8 = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"),
                CWKLNG.NOWKT("Taetigkeit_8"), CWKLNG.NOWKT("0"));

            if (strAKTION_ID == strTaetigkeit1 || strAKTION_ID == strTaetigkeit2
                || strAKTION_ID == strTaetigkeit3 || strAKTION_ID == strTaetigkeit4
                || strAKTION_ID == strTaetigkeit5 || strAKTION_ID == strTaetigkeit6
                || strAKTION_ID == strTaetigkeit7 || strAKTION_ID == strTaetigkeit8)
                return true;

            // Splitting an empty setting yields one empty element, which matches no non-empty ID.
            string[] strMenueTaetigkeiten = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"),
                CWKLNG.NOWKT("Menue_Taetigkeiten"), CWKLNG.NOWKT("")).Split(',');

            if (strMenueTaetigkeiten != null)
            {
                for (int i = 0; i < strMenueTaetigkeiten.Length; i++)
                {
                    if (strAKTION_ID == strMenueTaetigkeiten[i])
                        return true;
                }
            }

            string strFragenZusatzOrt = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Aktionen"),
                CWKLNG.NOWKT("AKTION_POSITIONS_TYP_6"), 2, 0, CWKLNG.NOWKT(""));

            if (strAKTION_ID == strFragenZusatzOrt)
                return true;
            return false;
        }

        /// <summary>
        /// Reports Cancel to the registered handler, and the page is disposed in both branches.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182),//"ERROR! Calling {0} without Event Handler!"
                    this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }

            Dispose();
        }

        /// <summary>
        /// The ID is the chooser name after the prefix, so a name of the prefix plus "12" gives 12.
        /// If AKTION_KENNZ_KOMMENTAR for that ID is "1", a comment is asked for before OnOk runs.
        /// </summary>
        private void OnClickChooser(object sender, EventArgs args)
        {
            IWkGrafikElement btn = (IWkGrafikElement)sender;

            selected_AKTION_ID = WkUtil.ToInt(btn.Name.Substring(aktionPrefix.Length));

            CDbCursorSql idSetAktnKennz = new CDbCursorSql();

            string db = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT AKTION_KENNZ_KOMMENTAR FROM Aktion WHERE AKTION_ID = {0}"), selected_AKTION_ID);

            idSetAktnKennz.Open(db);

            string strAktionKennz = idSetAktnKennz.GetString(PrabordDB.CWKLNG.NOWKT("AKTION_KENNZ_KOMMENTAR"));

            if (strAktionKennz == CWKLNG.NOWKT("1"))
            {
                string frage = LNG.DE(CWKLNG.WKT_(77505)) + CWKLNG.NOWKT(":"); //Kommentar

                //Dialog TextEingabe
                CTextEingabe.ShowDialog(m_GrafikAdapter, this, frage, "", 10).
                    DoModalNotBlocking((s, r) =>
                    {
                        // Cancelling the comment returns to this list with a refresh, without
                        // reporting anything, so the user can pick again.
                        if (r.Status == WkModalDlgResult.CANCEL)
                        {
                            s.ReturnToParent(true);
                            return;
                        }

                        CTextEingabe dlg = (CTextEingabe)s;

                        if (r.Status == WkModalDlgResult.OK)
                        {
                            m_strKommentar= dlg.m_strText;
                            m_bMitBemerkung = true;
                            // The original chooser sender and args are passed on, as in the branch
                            // without a comment.
                            this.OnOk(sender, args);
                        }
                    });
            }
            else
            {
                OnOk(sender, args);
            }
            
        }

        /// <summary>
        /// For the configured company, the load-carrier check runs only when all of these hold: a
        /// tour ID is set, the selection differs from the current activity, Pfand processing is
        /// enabled, and the selection is the configured disposal action. If movements or remaining
        /// carriers exist, the quantity dialog decides whether FitForDuty runs. Every other case
        /// goes straight to FitForDuty.
        /// </summary>
        private void OnOk(object sender, EventArgs args)
        {
            //Ticket 233
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
            {
                if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
                {
                    if (ThreadData.Instance.m_nCurActivity != selected_AKTION_ID)
                    {
                        if (TourenUtils.PfandProcessingEnabled())
                        {
                            //Prüfung der Intervallaufzeichnung auf entsorgten Ladungsträger durch den Fahrer
                            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_ENTSORGUNG"), 8) == selected_AKTION_ID)
                            {
                                // Single quotes in the tour ID are doubled, so the ID can sit
                                // inside the quoted SQL literal.
                                string sqlStmt = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT COUNT(*) AS anzahl FROM VEBarcodesBewegungsDaten WHERE VEBEWEG_BARCODES_TOURID = '{0}'"),
                                    CBcSetup.Instance.m_strTourID.Replace(CWKLNG.NOWKT("'"), CWKLNG.NOWKT("''")));
                                CDbCursorSql setDaten = new CDbCursorSql();
                                setDaten.Open(sqlStmt);

                                if (setDaten.MoveFirst())
                                {
                                    int iTourLadeBasedBewegungCount = setDaten.GetInt(CWKLNG.NOWKT("anzahl"));
                                    string strLadungstraegerImFZ = TourenUtils.StringListeLademittelDerTour(CBcSetup.Instance.m_strTourID,
                                                                                                               CWKLNG.NOWKT("{0}\t\t\t{1}\n"));

                                    // The warning appears if either the movement count is above
                                    // zero or the carrier list is not empty; otherwise execution
                                    // falls through to FitForDuty.
                                    if (iTourLadeBasedBewegungCount > 0 || !string.IsNullOrEmpty(strLadungstraegerImFZ))
                                    {
                                        string strTitle = global::CWKLNG.WKT_(100385);  //Warnung!!! Unsauberer Ladungsträgerbestand!
                                        string strBaseText = global::CWKLNG.WKT_(100386); //LMCode | Paketanzahl im Fahrzeug\n\nPassen die o.a. Ladungsträger-Restbestände?

                                        CMengeEingabe.ShowDialog(m_GrafikAdapter, this, strTitle, strBaseText, "", 0.6, true, true, true)
                                            .DoModalNotBlocking((s, r) =>
                                            {
                                                if (r.Status == WkModalDlgResult.CANCEL)
                                                {
                                                    s.ReturnToParent(false);
                                                    return;
                                                }

                                                CMengeEingabe dlg = (CMengeEingabe)s;

                                                if (r.Status == WkModalDlgResult.OK)
                                                {
                                                    // Only an entry that IstEntsorgungsCode accepts
                                                    // continues to FitForDuty; any other entry shows an
                                                    // error and ends the chain at this point.
                                                    if (!TourenUtils.IstEntsorgungsCode(dlg.m_strMenge))  //  !Yes
                                                    {
                                                        ShowError(LNG.DE(CWKLNG.WKT_(100387)));
                                                        return;
                                                    }
                                                    else
                                                    {
                                                        FitForDuty();
                                                    }
                                                }
                                            });

                                        // This return keeps the FitForDuty below from running
                                        // before the user answers, since the dialog does not
                                        // block.
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            FitForDuty();
        }

        /// <summary>
        /// When GasRueckerfassen is 10 and the selection equals the AKTION_POSITIONS_TYP_8 action,
        /// the overnight checklist path replaces everything below. Otherwise the fit-for-duty
        /// dialog is shown only if both checks allow it, and CheckListe follows either directly or
        /// after its OK.
        /// </summary>
        private void FitForDuty()
        {
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
            {
                int iAktionUebernachtung = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Aktionen"),
                    CWKLNG.NOWKT("AKTION_POSITIONS_TYP_8"), 2, 0, CWKLNG.NOWKT("1")));

                if (selected_AKTION_ID == iAktionUebernachtung)
                {
                    int iCheckListenID = TourenUtils.GetAktionCheckListenID(iAktionUebernachtung);
                    CheckListeUebernachtung(iCheckListenID);
                    return;
                }
            }

            bool bFitForDutyAnzeigen = false;

            if (CFitForDutyDlg.ShowDialogAllowed(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strFahrer)
                && CFitForDutyDlg.ForceOpenDialogActivityChanged(ThreadData.Instance.m_nCurActivity))
            {
                bFitForDutyAnzeigen = true;
            }

            if (!bFitForDutyAnzeigen)
            {
                CheckListe();
                return;
            }

            // Only an OK result continues to CheckListe; any other status ends the chain without
            // calling it.
            CFitForDutyDlg.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strFahrer).
                DoModalNotBlocking((s, r) =>
                {
                    if (r.Status == WkModalDlgResult.OK)
                    {
                        CheckListe();
                    }
                });
        }

        /// <summary>
        /// Shows the overnight checklist against the current activity, not the selection, if it
        /// should be shown. OK leads on to the departure dialog, while cancel returns to the
        /// parent. If the checklist is not to be shown, the departure dialog follows directly.
        /// </summary>
        void CheckListeUebernachtung(int iCheckListenID)
        {
            if (CCheckListe.ShowCheckListe(iCheckListenID))
            {
                CCheckListe.ShowDialog(m_GrafikAdapter, this, iCheckListenID, ThreadData.Instance.m_nCurActivity.ToString(), false)
                    .DoModalNotBlocking((s, r) =>
                    {
                        if (r.Status == WkModalDlgResult.CANCEL)
                        {
                            s.ReturnToParent(false);
                            return;
                        }

                        if (r.Status == WkModalDlgResult.OK)
                        {
                            this.AbfahrtBestaetigenZusatzort();
                        }
                    });
            }
            else
            {
                AbfahrtBestaetigenZusatzort();
            }
        }

        /// <summary>
        /// Whatever result the departure dialog gives, the driver is logged off automatically. The
        /// code then returns to the main page if one exists, without raising m_ModalEvent, or ends
        /// through DialogBeenden.
        /// </summary>
        void AbfahrtBestaetigenZusatzort()
        {
            CAbfahrtBestaetigenZusatzort.ShowDialog(m_GrafikAdapter, this, 8).
                DoModalNotBlocking((s, r) =>
                {
                    TourenUtils.FahrerAbmeldenAutomatik(false);

                    if (WkSessionData.Instance.m_PrabordDlg != null)
                    {
                        ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
                    }
                    else
                    {
                        DialogBeenden();
                    }
                });
        }

        /// <summary>
        /// The current activity and vehicle state are switched to the selection before the
        /// checklist opens, and a record is written. OK finishes the dialog; any other result
        /// restores the previous activity and state and returns to this list.
        /// </summary>
        void CheckListe()
        {
            int iCheckListenID = TourenUtils.GetAktionCheckListenID(selected_AKTION_ID);

            if (CCheckListe.ShowCheckListe(iCheckListenID))
            {
                // Kept so that a cancelled checklist can put the previous activity back.
                int iLastActivity = ThreadData.Instance.m_nCurActivity;

                ThreadData.Instance.m_nCurActivity = selected_AKTION_ID;

                WkSessionData.Instance.Set_VEHICLE_STATE(selected_AKTION_ID);

                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);

                CCheckListe.ShowDialog(this.m_GrafikAdapter, this, iCheckListenID, selected_AKTION_ID.ToString(), true).
                    DoModalNotBlocking((s, r) =>
                    {
                        if (r.Status == WkModalDlgResult.OK)
                        {
                            DialogBeenden();

                        }
                        else // WkModalDlgResult.CANCEL
                        {
                            ThreadData.Instance.m_nCurActivity = iLastActivity;

                            WkSessionData.Instance.Set_VEHICLE_STATE(iLastActivity);

                            s.ReturnToParent(true);
                        }
                    });
            }
            else
            {
                DialogBeenden();
            }
        }

        /// <summary>
        /// Common end of the chains: it reports OK, after which the caller reads
        /// selected_AKTION_ID, and then disposes the page.
        /// </summary>
        void DialogBeenden()
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182),//"ERROR! Calling {0} without Event Handler!"
                    this.GetType().Name));

                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            Dispose();
        }

        /// <summary>
        /// The explicit interface member forwards to the base class implementation.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }

        /// <summary>
        /// Maps a driving flag text to an icon: null, empty or "0" give the person icon, "1" gives
        /// the vehicle icon, and any other value the location icon. The pos and type arguments are
        /// not used.
        /// </summary>
        public class AKTION_ToImageConverter : IWkTypeConverter
        {
            IWkGrafik grafikAdapter;

            public AKTION_ToImageConverter(IWkGrafik ga)
            {
                this.grafikAdapter = ga;
            }

            public object Convert(int pos, Type type, string source)
            {
                if (string.IsNullOrEmpty(source))
                {
                    return grafikAdapter.GetImage(PrabordIcons.IDI_DUDE_LISTEN);
                }

                if (source == CWKLNG.NOWKT("0")) // Dude
                {
                    return grafikAdapter.GetImage(PrabordIcons.IDI_DUDE_LISTEN);
                }
                if (source == CWKLNG.NOWKT("1")) // Fahrzeug
                {
                    return grafikAdapter.GetImage(PrabordIcons.IDI_FAHRZEUG_EM);
                }
                else
                {
                    return grafikAdapter.GetImage(PrabordIcons.IDI_STANDORT);   // IDI_BUILDING
                }
            }
        }
    }
}
