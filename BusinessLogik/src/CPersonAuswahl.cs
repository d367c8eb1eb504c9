/*
 * Lets the user pick a person from the Fahrer table and hands the choice back asynchronously. A
 * caller builds the page with ShowDialog and then calls DoModalNotBlocking to register a callback.
 * The callback later gets either an OK result whose Value is a string array of name and person
 * number, or Cancel. A person is chosen by tapping a list row or by scanned text framed by the BEE
 * and BEB markers, while ordinary typing narrows the list by name. A tap can pass through an
 * optional retype prompt and a product permission check before the result is sent.
 */
using System;
using JalreRio;
using Interfaces;

namespace BusinessLogik
{
    public partial class CPersonAuswahl : PrabordBasePage, Interfaces.IWkModalDlg
    {
        /// <summary>
        /// Uses the role stored in CBcSetup as the work group. Nothing is shown or awaited here, so
        /// the caller still has to call DoModalNotBlocking to receive a result.
        /// </summary>
        public static CPersonAuswahl ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string aktuelleFaNr)
        {
            return new CPersonAuswahl(grafikAdapter, parent, aktuelleFaNr, CBcSetup.Instance.m_iRolle);
        }

        public static CPersonAuswahl ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string aktuelleFaNr, int iArbeitsGruppe)
        {
            return new CPersonAuswahl(grafikAdapter, parent, aktuelleFaNr, iArbeitsGruppe);
        }

        /// <summary>
        /// Set only by DoModalNotBlocking or copied by RefreshDialog. While it is null,
        /// DialogBeenden and OnCancel show an error and return to the parent instead of reporting a
        /// result.
        /// </summary>
        private Interfaces.IWkModalDlgEventHandler m_ModalEvent;

        public override void OnDestroy()
        {
            EventLog(string.Format(LNG.DE("Dialog '{0}' wird geschlossen."), GetType().ToString()));
        }

        /// <summary>
        /// Builds a fresh page with the same parent, preselected number and work group, which
        /// reloads the unfiltered list. It carries the callback over so the new page reports to the
        /// same handler.
        /// </summary>
        public override void RefreshDialog()
        {
            CPersonAuswahl obj = new CPersonAuswahl(((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, m_strAktuelleFaNr, m_iArbeitsGruppe);
            obj.m_ModalEvent = m_ModalEvent;
        }

        /// <summary>
        /// Stores the handler and returns at once without waiting. The result arrives later through
        /// DialogBeenden, OnCancel or a completed scan.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public CPersonAuswahl(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string aktuelleFaNr, int iArbeitsGruppe)
                        : base(65, grafikAdapter, parent, false)
        {
            // Both fields must be set before InitializePage runs, since building the page happens
            // inside the constructor.
            m_strAktuelleFaNr = aktuelleFaNr;
            m_iArbeitsGruppe = iArbeitsGruppe;
            InitializePage();
        }

        /// <summary>
        /// The search field IDC_NAME (filters by name or takes a scanned card) above the list of
        /// persons from Fahrer; a tapped row carries FA_NR as its tag.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(LNG.DE(CWKLNG.WKT_(53504)));

            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddEditBox(CWKLNG.NOWKT("IDC_NAME"), BelowPreviousElement, EditTextProps(1), string.Empty, new WkEventHandler(OnHideKeyboard, OnSearchTextChanged));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            // NAME joins surname, a blank and first name, and it is the column the search filter
            // matches against. BILD is selected empty so the converter can fill it with an icon.
            CDbCursorSql crs = new CDbCursorSql();
            crs.SQLQuery(CWKLNG.NOWKT("SELECT FA_NR, FA_NAME ") + WkDbInterface.CWkDbConnection.CONCAT + CWKLNG.NOWKT(" ' ' ") + WkDbInterface.CWkDbConnection.CONCAT
                + CWKLNG.NOWKT(" FA_VORNAME AS NAME, '' AS BILD FROM Fahrer ORDER BY FA_NAME, FA_VORNAME"));
            // Declares the three resulting columns as string, string and image, and the converter
            // supplies the image values.
            m_OriginalData = crs.ToDataTable(new PersonImageConverter(m_GrafikAdapter), typeof(string), typeof(string), typeof(Interfaces.IWkImage));
            crs.Close();

            m_ActualData = new JalreRio.WkArray<System.Data.DataRow>();
            // An empty result gets an empty array, because indexing Rows[0] on a table with no
            // rows would throw.
            if (m_OriginalData.Rows.Count > 0)
                m_ActualData.SetData(m_OriginalData.Rows[0]);
            else
                m_ActualData.SetData(new System.Data.DataRow[0]);

            // Gives each row a tag built from its FA_NR value, which OnClickFahrerListItem reads
            // back as Value[0].
            m_PersonListAdapter = m_GrafikAdapter.CreateDataRowAdapter(m_ActualData, new WkEventHandler(OnClickFahrerListItem), new string[] { CWKLNG.NOWKT("FA_NR") });
            m_PersonListView = AddListView(CWKLNG.NOWKT("IDC_PERSONEN"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(CWKLNG.NOWKT("")), m_PersonListAdapter);

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Filled by a completed scan or a list tap, then read by the retype check and by
        /// DialogBeenden.
        /// </summary>
        public string fa_nr { get; private set; }

        private string m_strAktuelleFaNr;
        private int m_iArbeitsGruppe;

        private Interfaces.IWkListAdapter<System.Data.DataRow> m_PersonListAdapter;
        private Interfaces.IWkGrafikElement m_PersonListView;
        private JalreRio.WkDataTable m_OriginalData;
        private JalreRio.WkArray<System.Data.DataRow> m_ActualData;

        /// <summary>
        /// Holds the last seen search text, so a change from non-empty to empty can be told apart
        /// from an ordinary edit.
        /// </summary>
        private string m_StrTextWatcherBuffer;
        private string fahrerName;

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted SQL or filter literal, for
        /// example O'Neil becomes O''Neil. A null value passes through unchanged.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private void OnSearchTextChanged(object sender, EventArgs args)
        {
            Interfaces.IWkTextWatcher textWatcher = (Interfaces.IWkTextWatcher)sender;
            // Clearing a non-empty field rebuilds the whole dialog through RefreshDialog instead
            // of filtering with an empty pattern.
            if (!(string.IsNullOrEmpty(m_StrTextWatcherBuffer)) && string.IsNullOrEmpty(textWatcher.s))
            {
                RefreshDialog();
                return;
            }
            m_StrTextWatcherBuffer = textWatcher.s;
            // A trailing CR only hides the keyboard, and the list is left unfiltered.
            if (m_StrTextWatcherBuffer.EndsWith(CWKLNG.CR))
            {
                m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                return;
            }
            if (m_StrTextWatcherBuffer.EndsWith(CWKLNG.BEB))
            {
                Interfaces.IWkHasText etText = (Interfaces.IWkHasText)GetElement(CWKLNG.NOWKT("IDC_NAME"));
                // Text that both starts with BEE and ends with BEB counts as a complete scan, and
                // the person number is cut out from behind the first character.
                if (m_StrTextWatcherBuffer.StartsWith(CWKLNG.BEE))
                {
                    m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                    fa_nr = StringUtils.Substring(m_StrTextWatcherBuffer, 1, (m_StrTextWatcherBuffer.Length) - (2));
                    CDbCursorSql crs = new CDbCursorSql();
                    crs.SQLQuery(string.Format(PrabordDB.CWKLNG.NOWKT("SELECT FA_NAME, FA_VORNAME FROM Fahrer WHERE FA_NR='{0}'"), EscapeQuotes(fa_nr)));
                    // When the number is unknown, it is written into the field and no result is
                    // sent, so the dialog stays open.
                    if (crs.MoveFirst() == false)
                    {
                        etText.Text = fa_nr;
                        return;
                    }
                    fahrerName = crs.GetString(CWKLNG.NOWKT("FA_NAME")) + CWKLNG.BL + crs.GetString(CWKLNG.NOWKT("FA_VORNAME"));
                    crs.Close();

                    // A scan reports its result straight away, with neither the retype prompt nor
                    // the permission check that DialogBeenden runs for taps.
                    Interfaces.WkModalDlgResult res = new Interfaces.WkModalDlgResult(Interfaces.WkModalDlgResult.OK);
                    res.Value = new string[] { fahrerName, fa_nr };
                    m_ModalEvent(this, res);
                    Dispose();
                    return;
                }
            }
            else if (m_StrTextWatcherBuffer.StartsWith(CWKLNG.BEE))
            {
                return;
            }
            if (m_OriginalData == null) return;
            if (m_StrTextWatcherBuffer.StartsWith(CWKLNG.BEE))
            {
                m_StrTextWatcherBuffer = StringUtils.Substring(m_StrTextWatcherBuffer, 1);
            }
            // Matching rows are imported into a clone of the loaded table, so m_OriginalData
            // itself stays unchanged for later searches.
            JalreRio.WkDataTable table = (JalreRio.WkDataTable)m_OriginalData.Clone();
            // Matches the text anywhere inside NAME, so typing "mei" keeps a row named "Meier
            // Hans".
            System.Data.DataRow[] tmpData = m_OriginalData.Select(CWKLNG.NOWKT("NAME LIKE '%") + EscapeQuotes(m_StrTextWatcherBuffer) + CWKLNG.NOWKT("%'"));
            table.ImportRowsUnique(tmpData, CWKLNG.NOWKT("FA_NR"));
            int iFilterCount = tmpData.Length;
            if (iFilterCount == 0)
            {
                tmpData = m_OriginalData.Select(CWKLNG.NOWKT("NAME LIKE '%") + EscapeQuotes(m_StrTextWatcherBuffer) + CWKLNG.NOWKT("%'"));
                table.ImportRowsUnique(tmpData, CWKLNG.NOWKT("FA_NR"));
                iFilterCount += tmpData.Length;
            }
            // With no match, a placeholder row with number -1 is shown. Tapping it makes
            // DialogBeenden look up -1 and show the not-registered error unless such a person
            // exists.
            if (iFilterCount == 0)
            {
                table.Rows.Add(new object[] { CWKLNG.NOWKT("-1"), LNG.DE("(Keine Übereinstimmung)") });
            }
            // The view only shows the new rows after the data is swapped, the adapter is notified
            // and the view is invalidated.
            m_ActualData.SetData(table.Rows[0]);
            m_PersonListAdapter.NotifyDataSetHasChanged();
            m_PersonListView.InvalidateThis();
        }

        public void OnClickFahrerListItem(object sender, EventArgs e)
        {
            if (sender is Interfaces.IWkHasTag)
            {
                object v = ((Interfaces.IWkHasTag)sender).GetTag();
                if (v != null)
                {
                    m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                    // Index 0 is FA_NR because the adapter was created with that single tag
                    // column.
                    fa_nr = ((Interfaces.IWkHolder<string[]>)v).Value[0];
                    // A value of 1 makes the user retype the person number before the choice is
                    // accepted. The default of 0 finishes at once.
                    int iModalities = (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahreranmeldungMitSicherheitsabfrage"), 0));
                    if (iModalities == 1)
                    {
                        string title = CWKLNG.WKT_(53504);
                        string faName = TourenUtils.GetPersonNameVorname(fa_nr, false);
                        string message = CWKLNG.WKT_(22063) + CWKLNG.BL + faName + CWKLNG.CRLF + CWKLNG.CRLF + CWKLNG.WKT_(81931);
                        CMengeEingabe.ShowDialog(m_GrafikAdapter, this, title, message, "", 0.6, true, true, true).DoModalNotBlocking(delegate (Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r)
                        {
                            // A matching entry finishes through DialogBeenden. A mismatch or a
                            // cancel closes the prompt and returns to this list, so the user can
                            // try again.
                            CMengeEingabe cSender = (CMengeEingabe)s;
                            if (r.Status == Interfaces.WkModalDlgResult.OK)
                            {
                                // Sicherheitsabfrage ok
                                if (cSender.m_strMenge == fa_nr)
                                {
                                    DialogBeenden(sender, e);
                                }
                                else
                                {
                                    ShowError(LNG.DE("Eingabe war nicht korrekt. Bitte erneut versuchen."));
                                    s.ReturnToParent(false);
                                    return;
                                }
                            }
                            else
                            {
                                s.ReturnToParent(false);
                                return;
                            }
                        });
                    }
                    else
                    {
                        DialogBeenden(sender, e);
                    }
                }
            }
        }

        public void DialogBeenden(object sender, EventArgs e)
        {
            // The permission check runs only when GasRueckerfassen is 11 and the chosen person
            // differs from the current driver. It also needs the tour status to be set and a tour
            // ID to be present.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 11 && CBcSetup.Instance.m_strFahrer != fa_nr && CBcSetup.Instance.m_iTourStatus != (int)CPrabordTour_BASE.TourStatus.UNBESTIMMT && !string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
            {
                if (TourenUtils.PruefeBerechtigungFahrerProdukt(CBcSetup.Instance.m_strTourID, fa_nr) == false)
                {
                    // "Abbruch!" does nothing and leaves this list open. "Anderer Fahrer" needs
                    // the parent to be a CAnmeldung, and it closes that page when it was opened
                    // from CDialogTourenUebersichtActions, otherwise only this dialog.
                    ShowMessageBoxFehler(LNG.DE("Anmeldung blockiert"), LNG.DE("Der/Die Fahrer/in hat keine Gasrückerfassungs-Berechtigung! "), LNG.DE("Abbruch!"),
                        delegate (object s, EventArgs r) { return; }, LNG.DE("Anderer Fahrer"), delegate (object s, EventArgs r)
                        {
                            if (((CAnmeldung)m_Parent).m_Parent is CDialogTourenUebersichtActions)
                            {
                                ((CAnmeldung)m_Parent).ReturnToParent(true);
                            }
                            else
                            {
                                ReturnToParent(true);
                            }
                            return;
                        });
                    return;
                }
            }
            // The name is looked up again here, and an unknown number only shows an error while
            // the dialog stays open.
            CDbCursorSql crs = new CDbCursorSql();
            crs.SQLQuery(string.Format(PrabordDB.CWKLNG.NOWKT("SELECT FA_NAME, FA_VORNAME FROM Fahrer WHERE FA_NR='{0}'"), EscapeQuotes(fa_nr)));
            if (crs.MoveFirst() == false)
            {
                string message = string.Format(LNG.DE("Die FahrerNr. '{0}' ist nicht im System hinterlegt."), fa_nr);
                ShowError(message);
                return;
            }
            fahrerName = crs.GetString(CWKLNG.NOWKT("FA_NAME")) + CWKLNG.BL + crs.GetString(CWKLNG.NOWKT("FA_VORNAME"));
            crs.Close();
            Interfaces.WkModalDlgResult res = new Interfaces.WkModalDlgResult(Interfaces.WkModalDlgResult.OK);
            res.Value = new string[] { fahrerName, fa_nr };
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Dialog wurde über DoModal anstatt DoModalNotBlocking übergeben! ") + GetType().Name);
                ReturnToParent(false);
            }
            else
            {
                m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                m_ModalEvent(this, res);
            }
            // The page is disposed whether or not a handler was registered.
            Dispose();
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Dialog wurde über DoModal anstatt DoModalNotBlocking übergeben! ") + GetType().Name);
                ReturnToParent(false);
            }
            else
            {
                // Sends the shared Cancel result, so the handler gets no person number.
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Cancel);
            }
            Dispose();
        }

        // IWkModalDlg

        bool Interfaces.IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            // Forwards the interface call to the base page's implementation.
            return base.ReturnToParent(refreshDialog);
        }

        /// <summary>
        /// Returns the same driver icon for every cell and ignores position, type and source. It
        /// exists only to fill the BILD column.
        /// </summary>
        private class PersonImageConverter : Interfaces.IWkTypeConverter
        {
            private Interfaces.IWkGrafik grafikAdapter;
            public PersonImageConverter(Interfaces.IWkGrafik ga)
            {
                grafikAdapter = ga;
            }
            public object Convert(int pos, System.Type type, string source)
            {
                return grafikAdapter.GetImage(PrabordIcons.IDI_FAHRER);
            }
        }
        /// <summary>
        /// Registered alongside OnSearchTextChanged on the search field, and it only hides the soft
        /// keyboard.
        /// </summary>
        private void OnHideKeyboard(object s, EventArgs r)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
        }

    }
}
