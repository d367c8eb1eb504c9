/*
 * Lists the load carrier movements booked for one tour stop, lets the user edit or add carriers,
 * and decides when the stop's carrier step counts as done. Building the page first writes proposed
 * movements from the pack types and counts of the order positions. It then reads the list, either
 * per stop or as per-carrier stock and reload figures for the whole tour. Taps and the new-carrier
 * menu open CLadeMittelBearbStd and write its two returned numbers back through TourenUtils. The
 * static IsProcessed flag and the static pool number are shared by all instances, so a rebuilt
 * copy of the page sees values set by earlier ones; completion either refreshes the owning tab
 * holder or reports through the callback stored by DoModalNotBlocking.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using JalreRio;
using Interfaces;
using WkDbInterface;

namespace BusinessLogik
{
    public class CLademittel_2 : PrabordBasePage, Interfaces.IWkModalDlg, Interfaces.IWkProcTabPage, Interfaces.IWkTabPage, Interfaces.IWkBasicDialog
    {
        //*************************************************
        //  Members
        //*************************************************
        static public bool IsProcessed { get; private set; } = false;

        /// <summary>
        /// Callback set by DoModalNotBlocking. OnCancel and the done handler report their result
        /// through it, and RefreshDialog and SelectThis hand it to the replacement page so the
        /// caller still receives the final answer.
        /// </summary>
        private Interfaces.IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Static, so a pool chosen in one instance carries over to the next page built, for this
        /// stop or another; -1 means no pool chosen. List taps, OnNeu and the edit callback set it,
        /// and it is reset to -1 only when the done handler completes without a tab holder.
        /// </summary>
        private static int m_iCurrentTmpool_nr = -1;

        /// <summary>
        /// When true the page only displays: no done button, header or new-carrier entry is added,
        /// and list taps are ignored.
        /// </summary>
        private bool m_bShowOnly;
        /// <summary>
        /// Tour stop whose movements are shown and written; it is passed through SqlText wherever
        /// it enters SQL text.
        /// </summary>
        private String m_strTourPosID;

        //*************************************************
        //  Construction
        //*************************************************
        static public CLademittel_2 ShowDialog(Interfaces.IWkGrafik grafikAdapter,
                                             Interfaces.IWkBasicDialog parent,
                                             String tabName,
                                             bool showOnly,
                                             String strTourPosID)
        {
            // Only constructs the page. The caller must still call DoModalNotBlocking so that
            // cancel and completion have a callback to report to.
            return new CLademittel_2(grafikAdapter, parent, tabName, showOnly, strTourPosID);
        }

        /// <summary>
        /// Also used as the page title and as the list's content label.
        /// </summary>
        public String TabName { get; private set; }

        //*************************************************
        //  Public Methods
        //*************************************************
        static public new void Clear()
        {
            // Resets the flag shared by all instances; Finished then reports false until the done
            // handler or a saved new carrier sets it again.
            IsProcessed = false;
        }

        public new PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
            // Stores the callback only. The page was already built in the constructor, so the call
            // returns at once without waiting for the user.
            m_ModalEvent = weiter;
            return this;
        }

        //*************************************************
        //  Private Methods
        //*************************************************
        int selected_LM_ID = -1;

        //*************************************************
        //  Construction
        //*************************************************
        public CLademittel_2(Interfaces.IWkGrafik grafikAdapter,
                             Interfaces.IWkBasicDialog parent,
                             String tabName,
                             bool showOnly,
                             String strTourPosID)
            : base(411, grafikAdapter, parent, false)
        {
            // The tab name, show-only flag and stop ID must be set before InitializePage, which
            // reads all three.
            TabName = tabName;

            m_bShowOnly = showOnly;
            m_strTourPosID = strTourPosID;

            InitializePage();
        }

        //*************************************************
        //  Public Methods
        //*************************************************
        public bool Finished()
        {
            // Reads the static flag, so the result reflects whichever instance last set it, not
            // only this page.
            return IsProcessed;
        }

        /// <summary>
        /// The load carriers booked at this stop as a web view IDC_LADEMITTEL (a tap sends LM_ID
        /// to OnClickListItemHTML), the done button and the menu entry for a new carrier.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(TabName);

            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(global::CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            // In show-only mode the done button, header and new-carrier entry are left out, so the
            // page offers only cancel.
            if (!m_bShowOnly)
            {
                AddTopButton(LNG.DE(global::CWKLNG.WKT_(9766)), new WkEventHandler(DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe), true);
                SetHeader();
                AddMenueBarItem(PrabordIcons.IDI_LADEMITTEL, VISIBLE, global::CWKLNG.NOWKT("OnNeu"), new EventHandler(OnNeu));
            }

            // Runs before InsertList so that proposed movements it writes already appear in the
            // list. Every rebuild through RefreshDialog or SelectThis runs it again, but it only
            // writes for carriers that have no loaded or unloaded quantity yet.
            GeneriereVorschlag_LMBuchungen();
            WkDataTable dt = InsertList();
            // Each row passes its LM_ID to OnClickListItemHTML, which parses it as a carrier ID
            // optionally followed by "|" and a pool number.
            Interfaces.IWkListAdapter<DataRow> rows = CreateDataRowList(dt, new WkEventHandler(OnClickListItemHTML), new string[] { "LM_ID" });
            // Column 1 is taken by index because its name differs between the two tables
            // InsertList returns. The per-stop query puts the concatenated number and description
            // there, while the built table puts LM_BEZEICHNUNG there.
            AddIconListView("IDC_LADEMITTEL", BelowPreviousElement, Interfaces.WkElementProperties.CreateSize(), new Interfaces.WkElementContent(TabName), rows,
                new WkEventHandler(OnClickListItemHTML), "LM_ID", dt.Columns[1].ColumnName, "LMB_ANZ_GELADEN");

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Type converter that returns the load carrier icon for every value, ignoring the
        /// position, type and source it is given.
        /// </summary>
        private class Lademittel_ToImageConverter : Interfaces.IWkTypeConverter
        {
            private Interfaces.IWkGrafik grafikAdapter;

            public Lademittel_ToImageConverter(Interfaces.IWkGrafik ga)
            {
                this.grafikAdapter = ga;
            }

            public object Convert(int pos, Type type, string source)
            {
                return this.grafikAdapter.GetImage(PrabordIcons.IDI_LADEMITTEL);
            }
        }

        public void OnClickListItemHTML(object sender, EventArgs args)
        {
            // Show-only pages ignore taps, so no edit dialog opens and nothing is written.
            if (m_bShowOnly)
                return;

            if (args is WkStringArrEventArgs)
            {
                // The tapped value arrives URL-encoded as the first array element. For example,
                // "12|3" gives carrier 12 and pool 3, while "12" gives carrier 12 and leaves the
                // pool at -1.
                string LmInfo = WkUtil.URLDecode(((WkStringArrEventArgs)args).StrArray[0]);

                // Hat die Lademittelid Informationen zur Tmpool_nr mitbekommen?
                int pos = LmInfo.IndexOf("|");
                int iTmpoolNr = -1;

                // pos > 0 needs at least one character before the separator; a value starting with
                // "|" goes to the else branch and is converted whole.
                if (pos > 0)
                {
                    // Information liegt vor
                    selected_LM_ID = WkUtil.ToInt(LmInfo.Substring(0, pos));
                    iTmpoolNr = WkUtil.ToInt(LmInfo.Substring(pos + 1));
                }
                else
                {
                    // Information liegt nicht vor
                    selected_LM_ID = WkUtil.ToInt(LmInfo);
                }

                // Tmpool ermitteln
                CDbCursorSql dbCursor = new CDbCursorSql();
                // The stop ID is quoted through SqlText; the carrier ID is an int and is inserted
                // unquoted.
                string sql = String.Format("SELECT LMB_TMPOOL_NR FROM Lademittelbewegungen WHERE LMB_LM_ID = {0} AND LMB_TOURPOS_ID = '{1}'", selected_LM_ID, SqlText(m_strTourPosID));

                // Tmpool übernehmen, sofern ein TmPool übergeben wurde 
                if (iTmpoolNr >= 0)
                {
                    // The query runs only when a pool came with the tap, narrowed to that pool,
                    // and a matching row copies the pool into the static field. Without a pool, or
                    // with no matching row, the field keeps whatever an earlier tap or OnNeu left
                    // there, and that value goes to the edit dialog below.
                    sql += String.Format("  AND LMB_TMPOOL_NR= {0}", iTmpoolNr);
                    dbCursor.Open(sql);
                    if (dbCursor.MoveFirst())
                    {
                        m_iCurrentTmpool_nr = dbCursor.GetInt("LMB_TMPOOL_NR");
                    }
                }



                CLadeMittelBearbStd bearbeitungDialog = CLadeMittelBearbStd.ShowDialog(m_GrafikAdapter, this, selected_LM_ID, m_iCurrentTmpool_nr, m_strTourPosID);
                bearbeitungDialog.DoModalNotBlocking(
                    (s1, r1) =>
                    {
                        if (r1.Status == WkModalDlgResult.OK)
                        {
                            // On OK the dialog's value is cast to an int array, and elements 0 and
                            // 1 are written in that order with this stop, the carrier and the
                            // current pool.
                            int[] values = (int[])r1.Value;
                            TourenUtils.UpdateInsertLademittelBeweg(m_strTourPosID, selected_LM_ID, m_iCurrentTmpool_nr,
                                values[0], values[1], 1);
                        }
                        // Runs for every status, so a cancel also returns to this page with a
                        // refresh, which rereads the list.
                        s1.ReturnToParent(true);
                    }
                );
            }
        }



        public override void RefreshDialog()
        {
            // Captures the callback before building the replacement so the caller's handler moves
            // to the new page. The new page uses the parent's graphics adapter, not this page's.
            Interfaces.IWkModalDlgEventHandler weiter = m_ModalEvent;

            // The replacement gets the same tab name, mode and stop, so its constructor reruns the
            // proposal and list steps against current data.
            CLademittel_2 Dialog = CLademittel_2.ShowDialog((m_Parent as PageBase.WkBasicDialog).m_GrafikAdapter, m_Parent, this.TabName, m_bShowOnly, m_strTourPosID);
            Dialog.DoModalNotBlocking(weiter);
        }

        public void OnUnselectTabpage()
        {
        }

        public void OnSelectTabpage()
        {
        }

        public PageBase.WkBasicDialog SelectThis()
        {
            // A fresh page is built and swapped in through Tabholder.Select only inside a tab
            // holder; otherwise the existing page is returned unchanged.
            if (m_Parent is Interfaces.IWkIsTabHolderPage)
            {
                Interfaces.IWkModalDlgEventHandler weiter = m_ModalEvent;

                CLademittel_2 Page = new CLademittel_2((m_Parent as PageBase.WkBasicDialog).m_GrafikAdapter, m_Parent, TabName, m_bShowOnly, m_strTourPosID);
                Page.DoModalNotBlocking(weiter);

                (m_Parent as Interfaces.IWkIsTabHolderPage).Tabholder.Select(this, Page);

                return Page;
            }

            return this;
        }

        public void RecreateTabActionBar()
        {
            // Rebuilding the action bar means re-laying-out the holding tab page; without a
            // tab-holder parent nothing happens.
            if (m_Parent is Interfaces.IWkIsTabHolderPage)
            {
                (m_Parent as Interfaces.IWkIsTabHolderPage).Tabholder.ResumePageLayout();
            }
        }

        /// <summary>
        /// Left empty, so no action bar is set up through this override for the page.
        /// </summary>
        public override void SetActionBar(String dlgtitel)
        {
        }

        /// <summary>
        /// Both explicit ReturnToParent implementations and the explicit Dispose forward to the
        /// base class, so every interface route ends in the same base behaviour.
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
            base.Dispose();
        }

        #region Event Listeners

        //*******************************************************************
        //* OnNeu
        //*******************************************************************
        private void OnNeu(object sender, EventArgs args)
        {
            // A pool is preselected only when exactly one pool is linked through TmPoolTmKonto to
            // an account used by some carrier. With zero or several pools, the static field keeps
            // its earlier value, which may be -1.
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                string strSQL = String.Format("SELECT TMPOOL_NR FROM TransportmittelPool WHERE TMPOOL_NR IN (SELECT TMPOOL_NR FROM TmPoolTmKonto WHERE TMKONTO IN (SELECT LM_TMKONTO FROM Lademittel))");
                cursor.Open(strSQL);
                if (cursor.Count() == 1)
                {
                    if (cursor.MoveFirst())
                    {
                        m_iCurrentTmpool_nr = cursor.GetInt("TMPOOL_NR");
                    }
                }
            }

            // Cancel returns to this page with a refresh. On OK, the selection dialog's pool
            // replaces the stored one, and a carrier ID above -1 opens the edit dialog for it; any
            // other status, or OK without a carrier, does nothing further here.
            CAuswahlLademittel_2.ShowDialog(m_GrafikAdapter, this, m_iCurrentTmpool_nr).DoModalNotBlocking((s, r) =>
            {
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(true);
                    return;
                }

                CAuswahlLademittel_2 dlg = (CAuswahlLademittel_2)s;
                if (r.Status == WkModalDlgResult.OK)
                {
                    m_iCurrentTmpool_nr = dlg.PoolNr;
                    int iLMID = WkUtil.ToInt(dlg.selected_LM_ID);
                    if (iLMID > -1)
                    {
                        NeuesLademittelBearbeiten(iLMID);
                    }
                }
            });
        }

        /**
         * NeuesLademittelBearbeiten
         */
        public void NeuesLademittelBearbeiten(int iLMID)
        {
            // Opens the edit dialog for a carrier chosen in OnNeu. On OK it writes the entered
            // quantities, reusing the pool of an existing movement when the stop already has one
            // for this carrier.
            CLadeMittelBearbStd.ShowDialog(m_GrafikAdapter, this, iLMID, m_iCurrentTmpool_nr, m_strTourPosID)
                .DoModalNotBlocking((s1, r1) =>
                {
                    // Pool used for writing, where a stored -1 becomes 0. For example, stored -1
                    // gives 0 and stored 4 stays 4.
                    int iTmpool_nr = m_iCurrentTmpool_nr < 0 ? 0 : m_iCurrentTmpool_nr;
                    if (r1.Status == WkModalDlgResult.OK)
                    {
                        // Set on OK before any write, so the shared flag is true even when no row
                        // ends up being written.
                        IsProcessed = true;
                        int[] values = (int[])r1.Value;

                        //Prüfen, ob diese Entladebewegung schon einmal für dieses Lademittel aus der Datenbank angelegt wurde 'und somit insert oder update ausgeführt werden muss
                        String sql = String.Format("SELECT LMB_TMPOOL_NR FROM Lademittelbewegungen WHERE LMB_LM_ID = {0} AND LMB_TOURPOS_ID = '{1}'", iLMID, SqlText(m_strTourPosID));
                        using (CDbCursorSql dbCursor = new CDbCursorSql())
                        {
                            dbCursor.Open(sql);
                            // An existing movement is always updated and marked as manually
                            // created under its own pool, even when both quantities are zero.
                            if (dbCursor.MoveFirst())
                            {
                                iTmpool_nr = dbCursor.GetInt("LMB_TMPOOL_NR");
                                TourenUtils.UpdateInsertLademittelBeweg(m_strTourPosID, iLMID, iTmpool_nr, values[0], values[1], 1);
                                TourenUtils.SetLademittelBewegManuellAngelegt(m_strTourPosID, iLMID, iTmpool_nr);
                            }
                            else
                            {
                                // A new movement is created only when at least one quantity is
                                // positive, so entering 0 and 0 writes nothing.
                                if (values[0] > 0 || values[1] > 0)
                                {
                                    TourenUtils.UpdateInsertLademittelBeweg(m_strTourPosID, iLMID, iTmpool_nr, values[0], values[1], 1); 
                                    TourenUtils.SetLademittelBewegManuellAngelegt(m_strTourPosID, iLMID, iTmpool_nr);
                                }
                            }
                        }
                    }

                    // Returns with a refresh on every status. The pool is copied back only when
                    // one was stored: stored 4 with an existing row in pool 3 leaves 3, while
                    // stored -1 stays -1 even if a row in pool 3 was found.
                    s1.ReturnToParent(true);
                    if (m_iCurrentTmpool_nr >= 0)
                        m_iCurrentTmpool_nr = iTmpool_nr;
                }
            )
            ;
        }

        //*******************************************************************
        //* DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe
        //*******************************************************************
        private void DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe(object sender, EventArgs args)
        {
            // One configured Firma value is handled first. When the overall yellow sum from
            // LMBSummeGeladenEntladen is zero or less, a question is shown, and confirming inside
            // a tab holder marks the step processed and refreshes the holder. The method returns
            // in either case, so normal completion below is not reached for that value while the
            // sum is not positive.
            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "SOLVONOR")
            {
                int iLKQuantityYellow = 0;
                int iLKQuantityRed = 0;
                // This overload takes no stop ID, unlike the call further down, which sums for
                // this stop only.
                TourenUtils.LMBSummeGeladenEntladen(out iLKQuantityYellow, out iLKQuantityRed);
                if (iLKQuantityYellow <= 0)
                {
                    m_GrafikAdapter.GetKbdManager().HideSoftKbd();

                    ShowQuestion(global::CWKLNG.WKT_(80636),
                                 (s1, r1) =>
                                 {
                                     if (m_Parent != null && m_Parent is Interfaces.IWkIsTabHolderPage)
                                     {
                                         IsProcessed = true;
                                         (m_Parent as Interfaces.IWkIsTabHolderPage).RefreshTabhholder(this);
                                     }
                                 },
                                 (s2, r2) =>
                                 {
                                 });
                    return;
                }
            }

            // Runs only while nothing is marked processed, for three Firma values, and only at a
            // start depot. It has the same ask-then-return shape as the block above but sums for
            // this stop.
            if (!IsProcessed)
            {
                if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "LANRIRIO" ||
                    WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "DALMEDOR" ||
                    WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "CALMEVIA")
                {
                    if (TourenUtils.IstStartLager(m_strTourPosID))
                    {
                        int iLKQuantityYellow = 0;
                        int iLKQuantityRed = 0;

                        TourenUtils.LMBSummeGeladenEntladen(m_strTourPosID, out iLKQuantityYellow, out iLKQuantityRed);

                        if (iLKQuantityYellow <= 0)
                        {
                            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

                            // The question is two text lines joined with CRLF, and each line
                            // chooses between two texts by a further Firma comparison.
                            ShowQuestion(
                                ((WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "CALRILIA") ? LNG.DE(global::CWKLNG.WKT_(100949)) : LNG.DE(global::CWKLNG.WKT_(95974))) + global::CWKLNG.CRLF +
                                ((WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "CALRILIA") ? LNG.DE(global::CWKLNG.WKT_(100950)) : LNG.DE(global::CWKLNG.WKT_(95975))),
                                (s1, r1) =>
                                {
                                    if (m_Parent != null && m_Parent is Interfaces.IWkIsTabHolderPage)
                                    {
                                        IsProcessed = true;
                                        (m_Parent as Interfaces.IWkIsTabHolderPage).RefreshTabhholder(this);
                                    }
                                },
                                (s2, r2) =>
                                {
                                });
                            // Returning here keeps the page open; the step completes only when the
                            // question is confirmed inside a tab holder.
                            return;
                        }
                    }
                }
            }

            // für Calriliatest ist die Behandlung critisch, dort wird auf der endgültigen Ladeseite das Kommissionieren gestartet
            // hier wird später der Repackauftrag erzeugt. Es werden schon Pakete verladen, bevor der Repackauftrag existiert

            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") != "CALRILIA")
            {
                // For every Firma value except the one compared above, reaching this point marks
                // the step done.
                IsProcessed = true;
            }
            else
            {
                using (CDbCursorSql dbCursor = new CDbCursorSql())
                {
                    // For that remaining value, the step counts as done only when the stop has no
                    // unprocessed movement (flag null or 0) for carriers 1 to 99 whose account
                    // keeping is not 'N', the same carrier filter InsertList uses. For example,
                    // two such rows with flag 0 give ANZ 2, so an error is shown and the page
                    // stays open.
                    dbCursor.Open(String.Format("SELECT COUNT(*) AS ANZ FROM Lademittel, Lademittelbewegungen WHERE LMB_LM_ID = LM_ID AND LM_ID >= 1 AND LM_ID <= 99 AND LM_KONTOFUEHRUNG<>'N' AND (LMB_KZ_BEARBEITET ISNULL OR LMB_KZ_BEARBEITET=0) AND LMB_TOURPOS_ID = '{0}'", SqlText(m_strTourPosID)));
                    dbCursor.MoveFirst();
                    IsProcessed = dbCursor.GetInt("ANZ") == 0;
                }

                if (!IsProcessed)
                {
                    ShowError(LNG.DE(global::CWKLNG.WKT_(100951)));
                    return;
                }
            }
            // Inside a tab holder, the holder is refreshed and the page stays alive. Standalone,
            // the stored pool is reset, the result is reported and the page is disposed.
            if (m_Parent != null &&
                 m_Parent is Interfaces.IWkIsTabHolderPage)
            {
                (m_Parent as Interfaces.IWkIsTabHolderPage).RefreshTabhholder(this);
            }
            else
            {
                m_iCurrentTmpool_nr = -1;

                // Without a callback, the page shows an error naming its own type and returns to
                // the parent without refresh; with one, it reports Ok. The page is disposed in
                // both cases.
                if (m_ModalEvent == null)
                {
                    ShowError(LNG.DE(global::CWKLNG.WKT_(74182), GetType().Name));
                    ReturnToParent(false);
                }
                else
                {
                    m_ModalEvent(this, Interfaces.WkModalDlgResult.Ok);
                }
                Dispose();
            }
        }

        //*******************************************************************
        //* InsertList
        //*******************************************************************
        private WkDataTable InsertList()
        {
            // Returns the list rows in one of two shapes. The per-stop query is used away from a
            // target depot and, for two Firma values, at target depots too; otherwise a table is
            // built from the whole tour's totals. The depot test uses the global setup's stop ID,
            // while the per-stop query uses this page's.
            WkDataTable ret_val = null;
            if (!TourenUtils.IstZielLager(CBcSetup.Instance.m_strTourPosID) ||
                WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "CALRILIA" ||
                WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "RENVIVO")
            {
                CDbCursorSql dbCursor = new CDbCursorSql();
                // Concatenates LM_ORGNR, a newline only when LM_ORGNR is not empty, and
                // LM_BEZEICHNUNG into the second column, so a carrier without an org number shows
                // only its description. Rows are ordered by pool name, then description, then
                // larger loaded and unloaded counts first.
                String sql = PrabordDB.CWKLNG.NOWKT("SELECT LM_ID, LM_ORGNR ") +
                             CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT(" (CASE WHEN LM_ORGNR!='' THEN '\n' ELSE '' END) ") + CWkDbConnection.CONCAT + 
                             PrabordDB.CWKLNG.NOWKT(" LM_BEZEICHNUNG, LMB_ANZ_ENTLADEN, LMB_ANZ_GELADEN, LMB_TMPOOL_NR, (SELECT TMPOOL_BEZEICHNUNG FROM TransportmittelPool WHERE LMB_TMPOOL_NR=TMPOOL_NR) AS TMPOOL_BEZEICHNUNG, LMB_KZ_BEARBEITET, LMB_KZ_MANUELL_ANGELEGT ") +
                             String.Format(PrabordDB.CWKLNG.NOWKT(" FROM Lademittel, Lademittelbewegungen WHERE LMB_LM_ID = LM_ID AND LMB_TOURPOS_ID = '{0}' AND LM_ID >= 1 AND LM_ID <= 99 AND LM_KONTOFUEHRUNG<>'N' ORDER BY TMPOOL_BEZEICHNUNG ASC, LM_BEZEICHNUNG ASC, LMB_ANZ_GELADEN DESC, LMB_ANZ_ENTLADEN DESC"), SqlText(m_strTourPosID));

                dbCursor.Open(sql);

                ret_val = dbCursor.ToDataTable();
            }           
            else
            {
                // Uses the column names of the per-stop query, so LM_ID and LMB_ANZ_GELADEN, which
                // the list refers to by name, resolve in both shapes.
                ret_val = new WkDataTable();
                ret_val.Columns.Add("LM_ID", typeof(int));
                ret_val.Columns.Add("LM_BEZEICHNUNG", typeof(string));
                ret_val.Columns.Add("LMB_ANZ_ENTLADEN", typeof(int));
                ret_val.Columns.Add("LMB_ANZ_GELADEN", typeof(int));
                ret_val.Columns.Add("LMB_TMPOOL_NR", typeof(int));
                ret_val.Columns.Add("TMPOOL_BEZEICHNUNG", typeof(string));
                ret_val.Columns.Add("LMB_KZ_BEARBEITET", typeof(int));
                ret_val.Columns.Add("LMB_KZ_MANUELL_ANGELEGT", typeof(int));

                // Sums all movements of the whole tour per carrier, joined through Tourstation on
                // the tour ID from the global setup.
                String sql = PrabordDB.CWKLNG.NOWKT("SELECT LM_ID, LM_KURZ_BEZEICHNUNG, LM_BEZEICHNUNG, SUM(LMB_ANZ_GELADEN) AS SUM_GELADEN, SUM(LMB_ANZ_ENTLADEN) AS SUM_ENTLADEN");
                sql += PrabordDB.CWKLNG.NOWKT(" FROM Lademittelbewegungen, Lademittel, Tourstation ");
                string strFilterTourenID = String.Format(PrabordDB.CWKLNG.NOWKT(" WHERE (LMB_TOURPOS_ID = TOURPOS_ID) AND (LMB_LM_ID = LM_ID) AND (TOURPOS_TOURID = '{0}')"), SqlText(CBcSetup.Instance.m_strTourID));
                sql += strFilterTourenID;
                sql += PrabordDB.CWKLNG.NOWKT(" GROUP BY LM_ID,LM_BEZEICHNUNG ORDER BY LM_BEZEICHNUNG");

                using (CDbCursorSql dbCursor = new CDbCursorSql())
                {
                    dbCursor.Open(sql);

                    if (dbCursor.MoveFirst())
                    {
                        do
                        {
                            int iLMID = dbCursor.GetInt("LM_ID");
                            String strKurzBezeichnung = dbCursor.GetString("LM_KURZ_BEZEICHNUNG");
                            String strBezeichnung = dbCursor.GetString("LM_BEZEICHNUNG");
                            int iLaden = dbCursor.GetInt("SUM_GELADEN");
                            int iEntladen = dbCursor.GetInt("SUM_ENTLADEN");

                            VE_LADEMITTEL_DATA VELademittelData = new VE_LADEMITTEL_DATA();
                            VELademittelData.iLMID = iLMID;
                            VELademittelData.strBezeichnung = strBezeichnung;
                            VELademittelData.iLaden = iLaden;
                            VELademittelData.iEntladen = iEntladen;
                            VELademittelData.strKurzBezeichnung = strKurzBezeichnung;
                                                   

                            int zl_bestand_gleis = 0;
                            int zl_bestand_rueck_gleis = 0;
                            TourenUtils.GetLademittelBestandZiellager(VELademittelData.iLMID, out zl_bestand_gleis, out zl_bestand_rueck_gleis);
                            // Target depot stock is the first out value minus the second, floored
                            // at zero. For example, 5 and 7 give -2, stored as 0, while 9 and 4
                            // give 5.
                            int zl_bestand = zl_bestand_gleis - zl_bestand_rueck_gleis;
                            if (zl_bestand < 0)
                            {
                                zl_bestand = 0;
                            }

                            // The quantity to load is this stop's LMB_ANZ_ENTLADEN for the
                            // carrier, or 0 when the stop has no movement for it.
                            int zu_zuladende_mge = GetLademittelZuLaden(VELademittelData.iLMID, CBcSetup.Instance.m_strTourPosID);

                            // Carriers with neither stock nor a quantity to load are left out. The
                            // seven values fill the first seven columns: stock goes into
                            // LMB_ANZ_ENTLADEN, the quantity into LMB_ANZ_GELADEN, then pool 0, an
                            // empty pool name and processed flag 1, while LMB_KZ_MANUELL_ANGELEGT
                            // gets the column default.
                            if (zl_bestand > 0 || zu_zuladende_mge > 0)
                                ret_val.Rows.Add(new Object[] { VELademittelData.iLMID, VELademittelData.strBezeichnung, zl_bestand, zu_zuladende_mge, 0, "", 1});
                        } while (dbCursor.MoveNext());
                    }
                }
            }

            // An optional comma-separated layout setting reorders the rows by LM_ID through
            // SortKeys; with no setting, the query or build order stays.
            String strSortierung = WkSessionData.Instance.INI_Layout.GetString("SortierungListe", "SortLademittelListe", "");

            if (!String.IsNullOrEmpty(strSortierung))
            {
                string[] c = strSortierung.Split(',');
                return ret_val.SortKeys("LM_ID", c);
            }

            return ret_val;
        }

        /// <summary>
        /// Returns true at the first order position of any VE at this stop, loaded or unloaded
        /// here, whose pack type converts to iLMID; the breaks at both loop levels stop after that
        /// hit. An empty VE list gives false.
        /// </summary>
        private bool AuftragZuLademittelVorhanden(int iLMID)
        {
            bool bret_val = false;
            CStringArray arrVEIDs = new CStringArray();
            TourenUtils.GetAllVEIDFromTourPos(m_strTourPosID, arrVEIDs);

            for (int pos = 0; pos < arrVEIDs.Count; pos++)
            {
                String strVEID = arrVEIDs.GetAt(pos);

                String sql = String.Format("SELECT AUPOS_PACK_ART FROM Auftragsposition WHERE (AUPOS_ID_TOURPOS_LADEN = '{0}' OR AUPOS_ID_TOURPOS_ENTLADEN = '{1}') AND AUPOS_AUID = '{2}'",
                                            SqlText(m_strTourPosID), SqlText(m_strTourPosID), SqlText(strVEID));
                using (CDbCursorSql dbCursor = new CDbCursorSql())
                {
                    dbCursor.Open(sql);

                    if (dbCursor.MoveFirst())
                    {
                        do
                        {
                            int AuPos = WkUtil.ToInt((dbCursor.GetString("AUPOS_PACK_ART")));

                            if (AuPos == iLMID)
                            {
                                bret_val = true;
                                break;
                            }
                        }
                        while (dbCursor.MoveNext());
                    }
                }
                if (bret_val)
                {
                    break;
                }
            }

            return bret_val;
        }

        //Solls-Lademittelbuchungen an Hand importiertem Mengen und außerdem "PackArt" eingetragenem Lademittel erzeugen
        private void GeneriereVorschlag_LMBuchungen()
        {
            //ermittle zu besuchende VEs
            CStringArray arrVEIDs = new CStringArray();
            // Collects proposed quantities per carrier over all VEs of the stop in dTableSollLaden
            // as ID, loaded and unloaded. It then writes a movement only for carriers that have
            // none yet.
            TourenUtils.GetAllVEIDFromTourPos(m_strTourPosID, arrVEIDs);

            // Reused for every query: GetSumAuPosPackArtPackAnz empties it first and then fills it
            // with "packtype;sum" strings.
            CStringArray arrPackArtPackAnz = new CStringArray();

            WkDataTable dTableSollLaden = new WkDataTable();
            dTableSollLaden = new WkDataTable();
            dTableSollLaden.Columns.Add("LademittelID", typeof(int));
            dTableSollLaden.Columns.Add("AnzLaden", typeof(int));
            dTableSollLaden.Columns.Add("AnzEntladen", typeof(int));

            String strVEID = "";
            int iTrennzeichen = 0;
            for (int pos = 0; pos < arrVEIDs.Count; pos++)
            {
                strVEID = arrVEIDs.GetAt(pos);

                // First pass covers positions unloaded at this stop and sums them into column 2
                // (AnzEntladen). For example, lines "7;4" from two VEs add up to 8 for carrier 7.
                GetSumAuPosPackArtPackAnz(false, m_strTourPosID, strVEID, arrPackArtPackAnz);
                foreach (String zeile in arrPackArtPackAnz)
                {
                    iTrennzeichen = zeile.IndexOf(";");
                    // A separator index above 0 skips lines without a separator and lines whose
                    // pack type part is empty.
                    if (iTrennzeichen > 0)
                    {
                        string strTempLM_ID = zeile.Substring(0, iTrennzeichen).Trim();
                        int iSumPackAnz = WkUtil.ToInt(zeile.Substring(iTrennzeichen + 1).Trim());

                        //FilterBilden für schon zugfügte Lademittelbewegungen
                        if (!String.IsNullOrEmpty(strTempLM_ID))
                        {
                            int iLM_ID = WkUtil.ToInt(strTempLM_ID);
                            bool bNewRowNeeded = false;
                            foreach (DataRow drTemp in dTableSollLaden.Rows)
                            {
                                if (WkUtil.toInt(drTemp[0]) == iLM_ID)
                                {
                                    // Despite its name, this flag marks that an existing row for
                                    // the carrier was found and increased; a new row is appended
                                    // only when none matched.
                                    bNewRowNeeded = true;
                                    int iAnzLaden = WkUtil.toInt(drTemp[2]);
                                    drTemp[2] = iAnzLaden + iSumPackAnz;
                                }
                            }

                            if (!bNewRowNeeded)
                            {
                                DataRow drNew = dTableSollLaden.NewRow();

                                drNew[0] = iLM_ID;
                                drNew[1] = 0;
                                drNew[2] = iSumPackAnz;
                                dTableSollLaden.Rows.Add(drNew);
                            }
                        }
                    }
                }

                // Second pass covers positions loaded at this stop and sums them into column 1
                // (AnzLaden); a carrier seen only here gets 0 unloaded.
                GetSumAuPosPackArtPackAnz(true, m_strTourPosID, strVEID, arrPackArtPackAnz);
                foreach (String zeile in arrPackArtPackAnz)
                {
                    iTrennzeichen = zeile.IndexOf(";");
                    if (iTrennzeichen > 0)
                    {
                        string strTempLM_ID = zeile.Substring(0, iTrennzeichen).Trim();
                        int iSumPackAnz = WkUtil.ToInt(zeile.Substring(iTrennzeichen + 1).Trim());

                        //FilterBilden für schon zugfügte Lademittelbewegungen
                        if (!String.IsNullOrEmpty(strTempLM_ID))
                        {
                            int iLM_ID = WkUtil.ToInt(strTempLM_ID);
                            bool bNewRowNeeded = false;
                            foreach (DataRow drTemp in dTableSollLaden.Rows)
                            {
                                if (WkUtil.toInt(drTemp[0]) == iLM_ID)
                                {
                                    bNewRowNeeded = true;
                                    int iAnzLaden = WkUtil.toInt(drTemp[1]);
                                    drTemp[1] = iAnzLaden + iSumPackAnz;
                                }
                            }

                            if (!bNewRowNeeded)
                            {
                                DataRow drNew = dTableSollLaden.NewRow();
                                drNew[0] = iLM_ID;
                                drNew[1] = iSumPackAnz;
                                drNew[2] = 0;
                                dTableSollLaden.Rows.Add(drNew);
                            }
                        }
                    }
                }
            }

            foreach (DataRow drTemp in dTableSollLaden.Rows)
            {
                int iLMID = WkUtil.toInt(drTemp[0]);
                int iMengeGeladen, iMengeEntladen;

                // Existing quantities for the carrier at this stop decide the outcome: any
                // positive loaded or unloaded amount leaves the stored movement untouched, so
                // earlier edits survive page rebuilds.
                TourenUtils.GetLademittelBewegAbZu(m_strTourPosID, iLMID, out iMengeGeladen, out iMengeEntladen);

                if (iMengeGeladen <= 0 && iMengeEntladen <= 0)
                {
                    // Written with pool 0 and a last argument of 0, whereas the edit callbacks
                    // pass 1. Column 2 (unloaded) is passed before column 1 (loaded).
                    TourenUtils.UpdateInsertLademittelBeweg(m_strTourPosID, iLMID, 0, WkUtil.toInt(drTemp[2]), WkUtil.toInt(drTemp[1]), 0);
                }
            }                       
        }

        /**
         * GetSumAuPosPackArtPackAnz
         */
        private void GetSumAuPosPackArtPackAnz(bool bLaden, String strTourPosID, String strVEID, CStringArray arrPackArtPackAnz)
        {
            // Clears the output first, so an empty stop or VE ID leaves it empty instead of
            // keeping the previous VE's lines.
            arrPackArtPackAnz.RemoveAll();
            if (String.IsNullOrEmpty(strTourPosID) || String.IsNullOrEmpty(strVEID))
                return;

            String sql;
            // bLaden picks which stop column is matched: true matches the loading stop and false
            // the unloading stop. The VE filter and grouping by pack type are shared by both.
            if (bLaden)
            {
                sql = String.Format("SELECT SUM(AUPOS_PACK_ANZ) AS SUM_AUPOS_PACK_ANZ, AUPOS_PACK_ART FROM Auftragsposition WHERE AUPOS_ID_TOURPOS_LADEN = '{0}' ",
                                            SqlText(strTourPosID));
            }
            else
            {
                sql = String.Format("SELECT SUM(AUPOS_PACK_ANZ) AS SUM_AUPOS_PACK_ANZ, AUPOS_PACK_ART FROM Auftragsposition WHERE AUPOS_ID_TOURPOS_ENTLADEN = '{0}' ",
                                            SqlText(strTourPosID));
            }
            String strAuf2 = String.Format("AND AUPOS_AUID = '{0}' GROUP BY AUPOS_PACK_ART", SqlText(strVEID));
            sql += strAuf2;

            using (CDbCursorSql dbCursor = new CDbCursorSql())
            {
                dbCursor.Open(sql);

                if (dbCursor.MoveFirst())
                {
                    do
                    {
                        int AuPosPackAnz = dbCursor.GetInt("SUM_AUPOS_PACK_ANZ");
                        // Each line is the pack type text, a semicolon and the summed count, for
                        // example "7;12"; callers split it at the first semicolon.
                        String strPackArtPackAnz = dbCursor.GetString("AUPOS_PACK_ART") + ";" + AuPosPackAnz.ToString();
                        arrPackArtPackAnz.Add(strPackArtPackAnz);

                    } while (dbCursor.MoveNext());
                }
            }
        }


        /// <summary>
        /// Returns LMB_ANZ_ENTLADEN of the first movement for the carrier at the given stop, or 0
        /// when there is none.
        /// </summary>
        private int GetLademittelZuLaden(int iLMID, String strTourPosID)
        {
            int iRet = 0;

            String sql = PrabordDB.CWKLNG.NOWKT("SELECT LMB_ANZ_ENTLADEN FROM Lademittelbewegungen ");
            sql += String.Format(PrabordDB.CWKLNG.NOWKT("WHERE LMB_LM_ID = {0} AND LMB_TOURPOS_ID = '{1}'"), iLMID, SqlText(strTourPosID));

            using (CDbCursorSql dbCursor = new CDbCursorSql())
            {
                dbCursor.Open(sql);
                if (dbCursor.MoveFirst())
                    iRet = dbCursor.GetInt("LMB_ANZ_ENTLADEN");
            }

            return iRet;
        }

        //*******************************************************************
        //* SqlText
        //*******************************************************************
        private static String SqlText(String strValue)
        {
            // Doubles single quotes so the value can sit inside '...' in SQL text; for example,
            // "A'B" becomes "A''B", and null stays null.
            return strValue == null ? null : strValue.Replace("'", "''");
        }


        //*******************************************************************
        //* OnCancel
        //*******************************************************************
        public override void OnCancel(object sender, EventArgs args)
        {
            // Reports Cancel to the stored callback. Without a callback, it shows an error naming
            // the page type and returns to the parent without refresh. The page is disposed in
            // both cases.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(global::CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Cancel);
            }

            Dispose();
        }

        //*******************************************************************
        //* OnOk
        //*******************************************************************
        private void OnOk(object sender, EventArgs args)
        {
            throw new WkException(LNG.DE("CLademittel_2::OnOk ist nicht implementiert!"));
        }
        #endregion
    }
}
