/*
 * Shows the shipping units (Versandeinheit rows) assigned to one tour stop for unloading, each
 * with a status icon and a translated status text, and lets the user set the status of one unit,
 * of the open units or of all units through CVEStatusAuswahl. The constructor runs InitializePage,
 * which calls InsertList, which calls GetEntladenSortDaten for the rows and Translate for each
 * status text, and counts status-0 rows into OffenCount. After a status dialog ends with OK, the
 * Plombennummer fields in CBcSetup are emptied and written back to the setup. The done button
 * stores the stop ID in a static field shared by all instances, and Finished needs that plus no
 * open units. RefreshDialog and SelectThis rebuild the page as a new instance that carries over
 * the stored result callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using JalreRio;
using Interfaces;


using BusinessLogik;


namespace BusinessLogik
{
    public class CEntladenTHM : PrabordBasePage, IWkModalDlg, IWkProcTabPage
    {
        #region Felder

        /// <summary>
        /// Filled only by InsertList during InitializePage, so it reflects the data at
        /// construction; a status change shows up here only after the page is rebuilt as a new
        /// instance.
        /// </summary>
        private int OffenCount = 0;

        private int m_iCurrentTmpool_nr = -1;

        // TRANSLATE: Übersetzung des Entladen-Status in eigener Sprache
        private Hashtable TranslateStatus = new Hashtable();

        /// <summary>
        /// Static, so one processed stop ID is shared by every instance; marking another stop
        /// replaces it, and IsProcessed compares only against the latest one.
        /// </summary>
        private static string m_strProcessedTourposID = null;

        /// <summary>
        /// Never assigned here, so it keeps the enum's default value; GetEntladenSortDaten uses it
        /// to choose the ORDER BY clause.
        /// </summary>
        private CEntladen.AnzeigeModusListe m_eAnzeigeModusListe;

        /// <summary>
        /// Set by DoModalNotBlocking and called with Ok or Cancel when the page closes; when null,
        /// closing shows an error and returns to the parent instead.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent = null;

        /// <summary>
        /// When true the page is read-only: the status menu items and the top button are not added,
        /// and list clicks return at once.
        /// </summary>
        private bool m_bShowOnly = false;

        private string m_strTourPosID = null;
        private string selected_VE_ID = null;
        #endregion Felder

        #region Erzeuge Dlg

        /// <summary>
        /// The constructor already builds the page, so callers chain DoModalNotBlocking on the
        /// result to attach the result callback.
        /// </summary>
        public static CEntladenTHM ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tabName, bool showOnly, string strTourPosID)
        {
            return new CEntladenTHM(grafikAdapter, parent, tabName, showOnly, strTourPosID);
        }

        #endregion Erzeuge Dlg

        #region Ermittelten Tourpos

        public string TabName { get; private set; }

        /// <summary>
        /// Plain string equality, so a null stop ID also matches while no stop has been marked yet,
        /// because the static field starts as null.
        /// </summary>
        public static bool IsProcessed(string strTourPosID)
        {
            return m_strProcessedTourposID == strTourPosID;
        }

        private void SetProcessed()
        {
            m_strProcessedTourposID = m_strTourPosID;
        }

        #endregion Ermittelter Tourpos

        #region Konstruktor

        /// <summary>
        /// The fields are set before InitializePage because it reads TabName, m_bShowOnly and
        /// m_strTourPosID.
        /// </summary>
        public CEntladenTHM(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tabName, bool showOnly, string strTourPosID)
             : base(0, grafikAdapter, parent, false)
        {
            TabName = tabName;
            m_bShowOnly = showOnly;
            m_strTourPosID = strTourPosID;
            InitializePage();
        }

        #endregion Konstruktor

        #region Ist bearbeitet?

        /// <summary>
        /// Example: the stop is marked and OffenCount is 0, so the result is true; the stop is
        /// marked but two units still have status 0, so the result is false.
        /// </summary>
        public bool Finished()
        {
            return IsProcessed(m_strTourPosID) && OffenCount <= 0;
        }

        #endregion Ist bearbeitet?

        #region DoModalNotBlocking

        /// <summary>
        /// Declared with new, so this version runs only when called through a CEntladenTHM
        /// reference; it just stores the callback and returns this page.
        /// </summary>
        new public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }


        #endregion DoModalNotBlocking

        /// <summary>
        /// The first string in the event arguments is the URL-encoded VE_ID that the HTML list uses
        /// as its key; after decoding, the status dialog opens for that single unit.
        /// </summary>
        public void OnClickListItemHTML(object sender, EventArgs args)
        {
            if (m_bShowOnly)
            {
                return;
            }

            // Any other EventArgs type is ignored.
            if (args is WkStringArrEventArgs)
            {
                WkStringArrEventArgs arg = (WkStringArrEventArgs)args;
                string strVEID = WkUtil.URLDecode(arg.StrArray[0]);

                if (string.IsNullOrEmpty(strVEID))
                {
                    return;
                }
                selected_VE_ID = strVEID;

                bool bUpdateHaengerPlombe = false;
                CVEStatusAuswahl.ShowDialog(m_GrafikAdapter, this, strVEID, false, bUpdateHaengerPlombe, false, false).DoModalNotBlocking((s, r) =>
                {
                    // On cancel the seal settings stay unchanged and the page returns without
                    // refresh.
                    if (r.Status == WkModalDlgResult.CANCEL)
                    {
                        s.ReturnToParent(false);
                        return;
                    }
                    // If no unit with this VE_ID belongs to this unloading stop, no row is found,
                    // the value stays 0 and the else branch runs.
                    int iVE_MW_HG = 0;
                    using (var curVE = new CDbCursorSql())
                    {
                        curVE.Open(String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_MW_HG FROM Versandeinheit WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), EscapeSql(strVEID), EscapeSql(m_strTourPosID)));

                        if (curVE.MoveFirst())
                        {
                            iVE_MW_HG = curVE.GetInt(CWKLNG.NOWKT("VE_MW_HG"));
                        }
                    }

                    // A VE_MW_HG of 2 clears only the HAENGER pair of Plombennummer fields; any
                    // other value, including 0 from a missing row, clears only the FAHRZEUG pair.
                    if (iVE_MW_HG == 2)
                    {
                        CBcSetup.Instance.m_strPlombennummer_Trailer = String.Empty;
                        CBcSetup.Instance.m_strPlombennummer_WABTrailer = String.Empty;

                        // The in-memory fields are emptied first and then formatted into the SET
                        // fragment, so the stored setup gets the same empty values.
                        string strSQLSet = String.Format(PrabordDB.CWKLNG.NOWKT("SETUP_PLOMBE_WAB_HAENGER = '{0}', SETUP_PLOMBE_HAENGER = '{1}' "),
                                    CBcSetup.Instance.m_strPlombennummer_WABTrailer,
                                    CBcSetup.Instance.m_strPlombennummer_Trailer
                                    );
                        CBcSetup.Instance.WriteSetup(strSQLSet);
                    }

                    else
                    {
                        CBcSetup.Instance.m_strPlombennummer_Fahrzeug = String.Empty;
                        CBcSetup.Instance.m_strPlombennummer_WABFahrzeug = String.Empty;

                        string strSQLSet = String.Format(PrabordDB.CWKLNG.NOWKT("SETUP_PLOMBE_WAB_FAHRZEUG = '{0}', SETUP_PLOMBE_FAHRZEUG = '{1}' "),
                                    CBcSetup.Instance.m_strPlombennummer_WABFahrzeug,
                                    CBcSetup.Instance.m_strPlombennummer_Fahrzeug
                                    );
                        CBcSetup.Instance.WriteSetup(strSQLSet);
                    }

                    s.ReturnToParent(true);
                    return;

                });
            }
        }

        /// <summary>
        /// The new instance re-runs InsertList, so the list and OffenCount reload from the
        /// database; the stored callback is passed on before this instance is disposed. The parent
        /// cast throws if the parent is not a WkBasicDialog.
        /// </summary>
        public override void RefreshDialog()
        {
            IWkModalDlgEventHandler eventOK = m_ModalEvent;
            ShowDialog(((PageBase.WkBasicDialog)this.m_Parent).m_GrafikAdapter, this.m_Parent, TabName, m_bShowOnly, m_strTourPosID).
                DoModalNotBlocking(eventOK);
            Dispose();
        }


        #region BusinessLogik TabholderPage

        public void OnUnselectTabpage()
        {
        }

        public void OnSelectTabpage()
        {
        }

        /// <summary>
        /// Inside a tab holder, this tab is replaced by a fresh instance that carries the same
        /// callback, and that instance is returned; otherwise the page returns itself unchanged.
        /// </summary>
        public PageBase.WkBasicDialog SelectThis()
        {
            if (m_Parent is IWkIsTabHolderPage)
            {
                IWkModalDlgEventHandler eventOK = m_ModalEvent;
                CEntladenTHM tab1 = new CEntladenTHM(((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter, this.m_Parent, TabName, m_bShowOnly, m_strTourPosID);
                tab1.DoModalNotBlocking(eventOK);
                ((IWkIsTabHolderPage)m_Parent).Tabholder.Select(this, tab1);
                return tab1;
            }
            return this;
        }

        public void RecreateTabActionBar()
        {
            if (m_Parent is IWkIsTabHolderPage)
            {
                ((IWkIsTabHolderPage)m_Parent).Tabholder.ResumePageLayout();
            }
        }
        #endregion BusinessLogik TabholderPage

        public override void SetActionBar(string dlgtitel)
        {
        }

        /// <summary>
        /// The stop's units as an HTML list keyed by VE_ID (OnClickListItemHTML); the status for
        /// all or the open units from the menu.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(TabName);

            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(ReturnToParentOnClick));
            AddMenueBarSpace(0.2, 0.1);

            // SetHeader and the status, all-tabs and done actions are set up only for editable
            // pages.
            if (!m_bShowOnly)
            {
                AddMenueBarItem(PrabordIcons.IDI_OK, VISIBLE, CWKLNG.NOWKT("StatusFuerOffene"), new EventHandler(StatusFuerOffene));
                AddMenueBarItem(PrabordIcons.IDI_OKOK, VISIBLE, CWKLNG.NOWKT("StatusFuerAlle"), new EventHandler(StatusFuerAlle));
                // Added only in a tab holder, because OnAlleRegisterAnzeigen only acts when the
                // parent is one.
                if (m_Parent is IWkIsTabHolderPage)
                {
                    AddMenueBarItem(PrabordIcons.IDI_DETAILS, VISIBLE, CWKLNG.NOWKT("OnAlleRegisterAnzeigen"), new EventHandler(OnAlleRegisterAnzeigen));
                }
                AddTopButton(LNG.DE(CWKLNG.WKT_(9766)), new WkEventHandler(DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe), true);
                SetHeader();
            }
            else
            {
                AddFiller(AutoID, PlaceNotSpecified, 1);
            }

            // InsertList runs here and sets OffenCount through its out parameter; INTERNALKEY,
            // VE_ENTLADEN_STATUS and TEXT name the columns HtmlListe takes from the table.
            AddWebView(CWKLNG.NOWKT("IDC_ENTLADEN"), BelowPreviousElement, WkElementProperties.CreateSize(1),
                CEntladen.HtmlListe(InsertList(out OffenCount), CWKLNG.NOWKT("INTERNALKEY"), CWKLNG.NOWKT("VE_ENTLADEN_STATUS"), CWKLNG.NOWKT("TEXT")),
                new WkEventHandler(OnClickListItemHTML));

            ResumePageLayout(RootElement);
        }

        private void OnNeu(object sender, EventArgs args)
        {
        }

        /// <summary>
        /// Sets the CAufgaben flag first, so the tab holder sees it when it refreshes.
        /// </summary>
        private void OnAlleRegisterAnzeigen(object sender, EventArgs args)
        {
            if (m_Parent != null && m_Parent is IWkIsTabHolderPage)
            {
                CAufgaben.SetAlleRegisterAnzeigen(true);
                ((IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
            }
        }

        /// <summary>
        /// Opens the status dialog with no VE_ID; it differs from StatusFuerAlle only in a last
        /// argument of false. On OK both the HAENGER and the FAHRZEUG seal pairs are cleared, with
        /// one WriteSetup call each, unlike the single-unit click, which clears one pair chosen by
        /// VE_MW_HG.
        /// </summary>
        private void StatusFuerOffene(object sender, EventArgs args)
        {
            bool bUpdateHaengerPlombe = false;

            CVEStatusAuswahl.ShowDialog(m_GrafikAdapter, this, null, false, bUpdateHaengerPlombe, false, false).DoModalNotBlocking((s, r) =>
            {
                if (r.Status == WkModalDlgResult.OK)
                {
                    CBcSetup.Instance.m_strPlombennummer_Trailer = String.Empty;
                    CBcSetup.Instance.m_strPlombennummer_WABTrailer = String.Empty;

                    string strSQLSet = String.Format(PrabordDB.CWKLNG.NOWKT("SETUP_PLOMBE_WAB_HAENGER = '{0}', SETUP_PLOMBE_HAENGER = '{1}' "),
                                CBcSetup.Instance.m_strPlombennummer_WABTrailer,
                                CBcSetup.Instance.m_strPlombennummer_Trailer
                                );
                    CBcSetup.Instance.WriteSetup(strSQLSet);

                    CBcSetup.Instance.m_strPlombennummer_Fahrzeug = String.Empty;
                    CBcSetup.Instance.m_strPlombennummer_WABFahrzeug = String.Empty;

                    strSQLSet = String.Format(PrabordDB.CWKLNG.NOWKT("SETUP_PLOMBE_WAB_FAHRZEUG = '{0}', SETUP_PLOMBE_FAHRZEUG = '{1}' "),
                                CBcSetup.Instance.m_strPlombennummer_WABFahrzeug,
                                CBcSetup.Instance.m_strPlombennummer_Fahrzeug
                                );
                    CBcSetup.Instance.WriteSetup(strSQLSet);

                    s.ReturnToParent(true);
                    return;
                }

                s.ReturnToParent(false);
                return;
            }
            );
        }


        // Alle offenen Aufgaben mit dem gleichen Status bewirken

        private void StatusFuerAlle(object sender, EventArgs args)
        {
            // Same as StatusFuerOffene except that true is passed as the last argument of
            // CVEStatusAuswahl.ShowDialog.
            bool bUpdateHaengerPlombe = false;

            CVEStatusAuswahl.ShowDialog(m_GrafikAdapter, this, null, false, bUpdateHaengerPlombe, false, true).DoModalNotBlocking((s, r) =>
            {
                if (r.Status == WkModalDlgResult.OK)
                {
                    CBcSetup.Instance.m_strPlombennummer_Trailer = String.Empty;
                    CBcSetup.Instance.m_strPlombennummer_WABTrailer = String.Empty;

                    string strSQLSet = String.Format(PrabordDB.CWKLNG.NOWKT("SETUP_PLOMBE_WAB_HAENGER = '{0}', SETUP_PLOMBE_HAENGER = '{1}' "),
                                CBcSetup.Instance.m_strPlombennummer_WABTrailer,
                                CBcSetup.Instance.m_strPlombennummer_Trailer
                                );
                    CBcSetup.Instance.WriteSetup(strSQLSet);

                    CBcSetup.Instance.m_strPlombennummer_Fahrzeug = String.Empty;
                    CBcSetup.Instance.m_strPlombennummer_WABFahrzeug = String.Empty;

                    strSQLSet = String.Format(PrabordDB.CWKLNG.NOWKT("SETUP_PLOMBE_WAB_FAHRZEUG = '{0}', SETUP_PLOMBE_FAHRZEUG = '{1}' "),
                                CBcSetup.Instance.m_strPlombennummer_WABFahrzeug,
                                CBcSetup.Instance.m_strPlombennummer_Fahrzeug
                                );
                    CBcSetup.Instance.WriteSetup(strSQLSet);

                    s.ReturnToParent(true);
                    return;
                }

                s.ReturnToParent(false);
                return;
            }
            );
        }

        /// <summary>
        /// Calls TourenUtils.SetzeLademittelAusTpAuftraege for the stop, then SetProcessed before
        /// the tab holder refreshes, so IsProcessed already matches this stop then. In a tab holder
        /// the method returns without calling the callback or disposing; standalone it reports Ok
        /// through the callback and disposes.
        /// </summary>
        private void DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe(object sender, EventArgs args)
        {
            TourenUtils.SetzeLademittelAusTpAuftraege(false, m_strTourPosID);
            SetProcessed();
            if (m_Parent != null && m_Parent is IWkIsTabHolderPage)
            {
                ((IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
                return;
            }
            m_iCurrentTmpool_nr = -1;
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            Dispose();
        }

        /// <summary>
        /// Builds a table with five string columns keyed by VE_ID, so each VE_ID may occur only
        /// once among the query rows.
        /// </summary>
        private WkDataTable InsertList(out int iOffen)
        {
            iOffen = 0;
            bool isNotGestell = true;

            List<DB_ENTLADEN_SORT_DATEN> entladenSortDaten = GetEntladenSortDaten(m_strTourPosID, m_eAnzeigeModusListe, ref isNotGestell);

            // TRANSLATE: Sprache aus der INI-Parameter-Datei holen
            string configuredLang = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);

            Lademittel_ToImageConverter Lademittel_ToImageConverter = new Lademittel_ToImageConverter(m_GrafikAdapter);
            WkDataTable formattedTable = new WkDataTable();

            formattedTable.Columns.Add(CWKLNG.NOWKT("VE_ID"), typeof(string));
            formattedTable.Columns.Add(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"), typeof(string));
            formattedTable.Columns.Add(CWKLNG.NOWKT("TEXT"), typeof(string));
            formattedTable.Columns.Add(CWKLNG.NOWKT("INTERNALKEY"), typeof(string));
            formattedTable.Columns.Add(CWKLNG.NOWKT("BEZUG"), typeof(string));


            // Make the ID column the primary key column.
            formattedTable.PrimaryKey = new DataColumn[] { formattedTable.Columns[0] };



            CDbCursorSql curVE = new CDbCursorSql();
            string strBR = CWKLNG.NOWKT("<br/>");
            string strtmpstr;
            foreach (var sortdata in entladenSortDaten)
            {
                // The position argument is ignored by ConvertToString; only the status string
                // chooses the icon.
                int isetting = 0;

                string INTERNAL_KEY = "";
                INTERNAL_KEY = sortdata.strVE_ID;
                strtmpstr = sortdata.strTOURPOS_Name1;
                // Row example: VE_ID "V1" with status 100 gives the check-cross icon tag, a TEXT
                // of the translated status, a <br/> and the goods description, INTERNALKEY "V1",
                // and BEZUG from the name chosen in GetEntladenSortDaten.
                formattedTable.Rows.Add(new object[] { sortdata.strVE_ID,
                                                            Lademittel_ToImageConverter.ConvertToString(isetting, typeof(IWkImage), sortdata.iStatus.ToString()),
                                                            Translate(configuredLang, sortdata.iStatus) + strBR + sortdata.strWBZ,
                                                                INTERNAL_KEY,strtmpstr
                                                            }
                                                            );

                // Only status 0 counts as open; statuses 0, 100 and 0 give iOffen = 2.
                if (sortdata.iStatus == 0)
                {
                    iOffen++;
                }
            }
            return formattedTable;
        }

        /// <summary>
        /// Cached per instance under the key language, colon, status, so each pair is queried at
        /// most once per page. The query prefers the Sprachen text for table 30 in the configured
        /// language and falls back to the VEStatus description. If no row comes back or an
        /// exception is caught, the placeholder stays (status 7 gives "???7???") and is cached as
        /// well, so it is not looked up again on this page.
        /// </summary>
        private string Translate(string configuredLang, int VE_ENTLADEN_STATUS)
        {
            string cacheKey = configuredLang + CWKLNG.NOWKT(":") + VE_ENTLADEN_STATUS.ToString();
            if (TranslateStatus.ContainsKey(cacheKey))
            {
                return (string)TranslateStatus[cacheKey];
            }
            //-----------------------------
            string result = CWKLNG.NOWKT("???") + VE_ENTLADEN_STATUS.ToString() + CWKLNG.NOWKT("???");
            try
            {
                CDbCursorSql curVETang = new CDbCursorSql();
                string strSQLVETang = PrabordDB.CWKLNG.NOWKT("SELECT COALESCE(") +
                    PrabordDB.CWKLNG.NOWKT("(SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=30 AND SPR_SPRACHE='") +
                    EscapeSql(configuredLang) + PrabordDB.CWKLNG.NOWKT("' AND SPR_NUMMER='") + VE_ENTLADEN_STATUS.ToString() + PrabordDB.CWKLNG.NOWKT("'),") +
                    PrabordDB.CWKLNG.NOWKT(" (SELECT VESTAT_BEZEICHNUNG FROM VEStatus WHERE VESTAT_ID=") + VE_ENTLADEN_STATUS.ToString() + PrabordDB.CWKLNG.NOWKT(") ") +
                    PrabordDB.CWKLNG.NOWKT(" ) AS TEXT ");
                curVETang.Open(strSQLVETang);
                if (curVETang.MoveFirst())
                {
                    result = curVETang.GetString(CWKLNG.NOWKT("TEXT"));
                }
                curVETang.Close();
            }
            catch
            {
            }
            // The ContainsKey check above guarantees this Add never meets an existing key.
            TranslateStatus.Add(cacheKey, result);
            return result;
        }

        /// <summary>
        /// Both branches end in Dispose, so the page is closed whether or not a callback was
        /// attached.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            Dispose();
        }

        new private void OnOk(object sender, EventArgs args)
        {
            throw new JalreRio.WkException(LNG.DE(CWKLNG.NOWKT("CEntladenTHM::OnOk ist nicht implementiert!")));
        }

        /// <summary>
        /// Convert always returns the Lademittel icon, whatever its arguments. ConvertToString
        /// returns an img tag pointing to a file under the app's writable home /Drawable, sized
        /// square to PreferredIconSizeWebView.
        /// </summary>
        private class Lademittel_ToImageConverter : IWkTypeConverter
        {
            private IWkGrafik grafikAdapter = null;

            public Lademittel_ToImageConverter(IWkGrafik ga)
            {
                this.grafikAdapter = ga;
            }

            public object Convert(int pos, Type type, String source)
            {
                return grafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_LADEMITTEL);
            }

            public string ConvertToString(int pos, Type type, String source)
            {
                int iSize = JalreRio.WkEnvironment.Instance.PreferredIconSizeWebView;
                // Mapping: null or empty gives IDI_KO_WV; "200" and "100" give
                // IDI_LISTEN_CHECK_KREUZ_WV; "000" or "0" give IDI_LISTEN_CHECK_LEER_WV; any other
                // value gives IDI_KO_WV.
                if (string.IsNullOrEmpty(source))
                {
                    return CWKLNG.NOWKT("<img src='file://") +
                        JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome() +
                        CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(PrabordBasePage.PrabordIcons.IDI_KO_WV)) +
                        CWKLNG.NOWKT("' width='") + iSize.ToString() + CWKLNG.NOWKT("' height='") + iSize.ToString() + CWKLNG.NOWKT("' />");

                }
                if (source == CWKLNG.NOWKT("200"))
                {
                    return CWKLNG.NOWKT("<img src='file://") +
                    JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome() +
                    CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(PrabordBasePage.PrabordIcons.IDI_LISTEN_CHECK_KREUZ_WV)) +
                    CWKLNG.NOWKT("' width='") + iSize.ToString() + CWKLNG.NOWKT("' height='") + iSize.ToString() + CWKLNG.NOWKT("' />");
                }
                if (source == CWKLNG.NOWKT("100"))
                {
                    return CWKLNG.NOWKT("<img src='file://") +
                    JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome() +
                    CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(PrabordBasePage.PrabordIcons.IDI_LISTEN_CHECK_KREUZ_WV)) +
                    CWKLNG.NOWKT("' width='") + iSize.ToString() + CWKLNG.NOWKT("' height='") + iSize.ToString() + CWKLNG.NOWKT("' />");
                }
                if (source == CWKLNG.NOWKT("000") || source == CWKLNG.NOWKT("0"))
                {
                    return CWKLNG.NOWKT("<img src='file://") +
                        JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome() +
                        CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(PrabordBasePage.PrabordIcons.IDI_LISTEN_CHECK_LEER_WV)) +
                        CWKLNG.NOWKT("' width='") + iSize.ToString() + CWKLNG.NOWKT("' height='") + iSize.ToString() + CWKLNG.NOWKT("' />");

                }
                return CWKLNG.NOWKT("<img src='file://") +
                        JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome() +
                        CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(PrabordBasePage.PrabordIcons.IDI_KO_WV)) +
                        CWKLNG.NOWKT("' width='") + iSize.ToString() + CWKLNG.NOWKT("' height='") + iSize.ToString() + CWKLNG.NOWKT("' />");
            }
        }

        /// <summary>
        /// Both interface versions of ReturnToParent map to the single base implementation.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }

        bool IWkTabPage.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }

        void IWkBasicDialog.Dispose()
        {
            Dispose();
        }

        #region DataLookup
        /// <summary>
        /// Doubles single quotes for SQL literals, so a'b becomes a''b; null stays null, which
        /// String.Format inserts as an empty string.
        /// </summary>
        private static string EscapeSql(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        /// <summary>
        /// Selects the units of the unloading stop that have VE_KENNZEICHEN3 = 0. In eAuftragsBezug
        /// mode they are ordered by VE_ORGAUNR descending and then consignor ZIP and name;
        /// otherwise by status ascending, so status-0 units come first, then ZIP, name and VE_ID.
        /// An empty result returns an empty list. The isNotGestell parameter is not read or
        /// written.
        /// </summary>
        private static List<DB_ENTLADEN_SORT_DATEN> GetEntladenSortDaten(string strTourPosID, CEntladen.AnzeigeModusListe eAnzeigeModusListe, ref bool isNotGestell)
        {

            List<DB_ENTLADEN_SORT_DATEN> ret = new List<DB_ENTLADEN_SORT_DATEN>();


            string strSQL = PrabordDB.CWKLNG.NOWKT("SELECT VE_ORGAUNR, VE_BARCODE, VE_ID, VE_ENTLADEN_STATUS, VE_SORTIMENT_ID, VE_ORGAUNR, TOURPOS_LFNR, TOURPOS_NAME1, VE_BARCODE_GESTELL, VE_WAREN_BEZEICHNUNG, ");
            strSQL += CWKLNG.NOWKT(" TOURPOS_KDNR, CONSIGNOR_CUS_ZIP AS VERS_ZIP, CONSIGNOR_CUS_NAME AS VERSENDER, VE_ID_TOURPOS_LADEN FROM Versandeinheit, Tourstation ");
            strSQL += PrabordDB.CWKLNG.NOWKT("WHERE Versandeinheit.VE_ID_TOURPOS_ENTLADEN = Tourstation.TOURPOS_ID ");
            strSQL += string.Format(PrabordDB.CWKLNG.NOWKT("AND VE_ID_TOURPOS_ENTLADEN = '{0}' "), EscapeSql(strTourPosID));
            strSQL += PrabordDB.CWKLNG.NOWKT(" AND VE_KENNZEICHEN3 = 0 ");
            if (eAnzeigeModusListe == CEntladen.AnzeigeModusListe.eAuftragsBezug)  // Auftrag
            {
                strSQL += PrabordDB.CWKLNG.NOWKT(" ORDER BY Versandeinheit.VE_ORGAUNR DESC, Versandeinheit.CONSIGNOR_CUS_ZIP, Versandeinheit.CONSIGNOR_CUS_NAME");
            }
            else
            {
                strSQL += PrabordDB.CWKLNG.NOWKT(" ORDER BY Versandeinheit.VE_ENTLADEN_STATUS ASC, Versandeinheit.CONSIGNOR_CUS_ZIP, Versandeinheit.CONSIGNOR_CUS_NAME, VE_ID ASC");
            }

            bool bNotGestell = true;
            using (CDbCursorSql curVirtualeLadung = new CDbCursorSql())
            {
                curVirtualeLadung.Open(strSQL);

                if (!curVirtualeLadung.MoveFirst())
                {
                    return ret;
                }
                string strtmpstr;
                do
                {
                    string strVE_ID = curVirtualeLadung.GetString(CWKLNG.NOWKT("VE_ID"));
                    string strOrgAuNr = curVirtualeLadung.GetString(CWKLNG.NOWKT("VE_ORGAUNR"));
                    DB_ENTLADEN_SORT_DATEN allvaluesofOrgauNr = new DB_ENTLADEN_SORT_DATEN();
                    allvaluesofOrgauNr.strVE_ID = strVE_ID;
                    allvaluesofOrgauNr.strOrgAuNr = strOrgAuNr;

                    allvaluesofOrgauNr.strBarcode = curVirtualeLadung.GetString(CWKLNG.NOWKT("VE_BARCODE"));

                    allvaluesofOrgauNr.strWBZ = curVirtualeLadung.GetString(CWKLNG.NOWKT("VE_WAREN_BEZEICHNUNG"));

                    // The label first becomes the trimmed VERSENDER column.
                    if (bNotGestell)
                    {
                        allvaluesofOrgauNr.strTOURPOS_Name1 = "";
                        if (allvaluesofOrgauNr.strTOURPOS_Name1.Length > 0)
                        {
                            allvaluesofOrgauNr.strTOURPOS_Name1 += CWKLNG.BL;
                        }
                        allvaluesofOrgauNr.strTOURPOS_Name1 += curVirtualeLadung.GetString(CWKLNG.NOWKT("VERSENDER"));
                        allvaluesofOrgauNr.strTOURPOS_Name1 = allvaluesofOrgauNr.strTOURPOS_Name1.Trim();
                    }

                    // Fallback chain for an empty consignor: the customer name from
                    // TourenUtils.GetKundenName for the current tour and the unit's loading stop,
                    // and if that is empty too, TOURPOS_NAME1 of the joined unloading stop.
                    if (string.IsNullOrEmpty(allvaluesofOrgauNr.strTOURPOS_Name1))
                    {
                        strtmpstr = curVirtualeLadung.GetString(CWKLNG.NOWKT("VE_ID_TOURPOS_LADEN"));
                        string strtPOS = TourenUtils.GetKundenName(CBcSetup.Instance.m_strTourID,
                            strtmpstr
                            );
                        if (string.IsNullOrEmpty(strtPOS))
                        {
                            allvaluesofOrgauNr.strTOURPOS_Name1 = curVirtualeLadung.GetString(CWKLNG.NOWKT("TOURPOS_NAME1"));
                        }
                        else
                        {
                            allvaluesofOrgauNr.strTOURPOS_Name1 = strtPOS;
                        }
                    }

                    allvaluesofOrgauNr.iStatus = curVirtualeLadung.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"));
                    allvaluesofOrgauNr.strSortimentName = "";


                    ret.Add(allvaluesofOrgauNr);
                } while (curVirtualeLadung.MoveNext());
            }

            return ret;
        }
        #endregion DataLookup
    }

}
