/*
 * Lists the open packages of one tour at one loading point, one HTML row per order and sub-order,
 * and lets the user split a chosen order. LoadData runs a UNION query through LagfunkHandler
 * asynchronously. Its success callback stores the result table and calls RefreshDialog, which
 * opens a fresh instance that is given the table and renders the list. Tapping a row asks for
 * confirmation and calls the split, then clears the table and refreshes, so the next instance
 * reloads. Ok and Cancel report to the handler set by DoModalNotBlocking and then dispose the
 * page.
 */
using System;
using static CWKLNG;
using System.Data;
using System.Linq;
using CommonUtilities;
using Interfaces;
using JalreRio;
using Valralix.RemotingUtils;
using PageBase;

namespace BusinessLogik
{
    /// <summary>
    /// Pickliste wegensplitten
    /// </summary>
    public class TourSplitOrderDialog : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Tour, location and dispatch-mode values are kept so that RefreshDialog can pass them
        /// unchanged to the next instance.
        /// </summary>
        string m_strTourNummer;
        string m_strTourDatum;
        string m_sessionDataStandortNr;
        string m_sessionDataStandortArt;
        /// <summary>
        /// Comma-separated values, each excluded from plau.versandart by getDispatchModeSql; null
        /// or empty adds no filter.
        /// </summary>
        private String m_PliniKeyVersandartenAbhängig__Shuttleauftrag;

        bool bOk;
        /// <summary>
        /// Null means not loaded yet, and the page shows a wait label while a load runs. An empty
        /// table means nothing is open. DoSplit sets it back to null so that the next instance
        /// reloads.
        /// </summary>
        DataTable openOrders;

        /// <summary>
        /// Set only by DoModalNotBlocking; while it is null, Ok and Cancel show an error and return
        /// with ReturnToParent(false).
        /// </summary>
        IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Returns whatever GetSQLAsDataTable returns; the result table arrives later through
        /// OnSuccess. Each of the three handlers may be null, because the wrapping lambdas check
        /// them before invoking.
        /// </summary>
        public static bool LoadData(IWkGrafik gr, string tournummer, string tourdatum,
                                    EventHandler OnSuccess, EventHandler OnFail, EventHandler OnException, string sessionDataStandortNr, string sessionDataStandortArt, String PliniKeyVersandartenAbhängig__Shuttleauftrag)
        {
            // The filter is an SQL fragment, or an empty string, that fills {4} in both halves of
            // the UNION.
            String prmQuery = getDispatchModeSql(PliniKeyVersandartenAbhängig__Shuttleauftrag);
            string query = getOrderListSQL();
            // The trailing arguments follow the placeholder order: {0} tour number, {1} tour date,
            // {2} location number, {3} location kind, {4} dispatch filter.
            return LagfunkHandler.Instance.GetSQLAsDataTable
                    (query,
                    (s1, r1) => { if (OnSuccess != null) OnSuccess(s1, r1); },
                    (s2, r2) => { if (OnFail != null) OnFail(s2, r2); },
                    (s3, r3) => { if (OnException != null) OnException(s3, r3); },
                    EscapeSqlValue(tournummer), EscapeSqlValue(tourdatum), EscapeSqlValue(sessionDataStandortNr), EscapeSqlValue(sessionDataStandortArt), prmQuery);
        }

        /// <summary>
        /// Doubles single quotes so a value cannot end the quoted literal, for example O'Neil
        /// becomes O''Neil; null passes through as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }


        /// <summary>
        /// Passes a null table, so the constructor starts the load itself.
        /// </summary>
        public static TourSplitOrderDialog ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTournummer, string strTourDatum, string sessionDataStandortNr, string sessionDataStandortArt, string PliniKeyVersandartenAbhängig__Shuttleauftrag)
        {
            return new TourSplitOrderDialog(grafikAdapter, parent, strTournummer, strTourDatum, sessionDataStandortNr, sessionDataStandortArt, PliniKeyVersandartenAbhängig__Shuttleauftrag, null);
        }

        /// <summary>
        /// A non-null table skips the query and renders the list straight away.
        /// </summary>
        public static TourSplitOrderDialog ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTournummer, string strTourDatum, string sessionDataStandortNr, string sessionDataStandortArt, string PliniKeyVersandartenAbhängig__Shuttleauftrag, DataTable res)
        {
            return new TourSplitOrderDialog(grafikAdapter, parent, strTournummer, strTourDatum, sessionDataStandortNr, sessionDataStandortArt, PliniKeyVersandartenAbhängig__Shuttleauftrag, res);
        }



        public TourSplitOrderDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTournummer, string strTourDatum, string sessionDataStandortNr, string sessionDataStandortArt, string PliniKeyVersandartenAbhängig__Shuttleauftrag, DataTable res)
            : base(4510, grafikAdapter, parent, true)
        {
            this.openOrders = res;
            m_strTourNummer = strTournummer;
            m_strTourDatum = strTourDatum;
            m_sessionDataStandortNr = sessionDataStandortNr;
            m_sessionDataStandortArt = sessionDataStandortArt;
            m_PliniKeyVersandartenAbhängig__Shuttleauftrag = PliniKeyVersandartenAbhängig__Shuttleauftrag;

            // InitializeData must run before InitializePage. On a fresh load openOrders is still
            // null here, so the page shows the wait label, and the later callback opens a new
            // instance with the data.
            InitializeData();

            InitializePage();
        }


        /// <summary>
        /// Returns at once without blocking; the result reaches the caller later through the stored
        /// handler.
        /// </summary>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }


        /// <summary>
        /// Both halves return the same seven columns from different package tables, exclude two
        /// erl_status values and share the tour and location filters. The ORDER BY keeps the rows
        /// of one order together, and the grouping in InitializePage relies on that.
        /// </summary>
        public static string getOrderListSQL()
        {
            return "SELECT plauvp.au_nr AS AU_NR, plauvp.au_unter_nr AS AU_UNTER_NR, plau.auftr_art AS AU_ART, "
                 + "plvp.vp_lgt_externer_barcode AS VP_EXT, plvp.vp_produktions_barcode AS VP_PROD, plvp.vp_lgt_nve AS VP_NVE, plkd.name AS KD_NAME "
                 + "FROM plauvp INNER JOIN "
                 + "plvp ON plauvp.apnr = plvp.apnr AND plauvp.lfnr = plvp.lfnr AND plauvp.apnr = plvp.apnr AND plauvp.lfnr = plvp.lfnr INNER JOIN "
                 + "plau ON plauvp.au_nr = plau.au_nr AND plauvp.au_unter_nr = plau.au_unter_nr AND plauvp.au_nr = plau.au_nr AND "
                 + "plauvp.au_unter_nr = plau.au_unter_nr INNER JOIN "
                 + "plkd ON plau.entladestelle_nr = plkd.nr AND plau.entladestelle_art = plkd.art "
                 + "WHERE (plauvp.auvp_erl_status <> 270) AND (plau.tour_nr = '{0}') AND (plau.tour_datum = '{1}') AND "
                 + "(plauvp.auvp_erl_status <> 200) AND (plau.beladestelle_nr = '{2}') AND (plau.beladestelle_art = '{3}'){4} "
                 + "UNION ALL "
                 + "SELECT plpsvp.au_nr  AS AU_NR, plpsvp.au_unr AS AU_UNTER_NR, plau.auftr_art AS AU_ART, "
                 + "plvp.vp_lgt_externer_barcode AS VP_EXT, plvp.vp_produktions_barcode AS VP_PROD, plvp.vp_lgt_nve AS VP_NVE, plkd.name  AS KD_NAME "
                 + "FROM plpsvp INNER JOIN "
                 + "plvp ON plpsvp.apnr = plvp.apnr AND plpsvp.lfnr = plvp.lfnr INNER JOIN "
                 + "plau ON plpsvp.au_nr = plau.au_nr AND plpsvp.au_unr = plau.au_unter_nr INNER JOIN "
                 + "plkd ON plau.entladestelle_nr = plkd.nr AND plau.entladestelle_art = plkd.art "
                 + "WHERE (plpsvp.psvp_erl_status <> 270) AND (plau.tour_nr = '{0}') AND (plau.tour_datum = '{1}') AND "
                 + "(plpsvp.psvp_erl_status <> 200) AND (plau.beladestelle_nr = '{2}') AND (plau.beladestelle_art = '{3}'){4} "
                 + "ORDER BY AU_NR, AU_UNTER_NR ";
        }

        /// <summary>
        /// Builds one AND clause per value. Input "3, 7" gives " AND ((plau.versandart &lt;&gt; 3)
        /// AND (plau.versandart &lt;&gt; 7)) ", and "5" gives " AND ((plau.versandart &lt;&gt; 5))
        /// ".
        /// </summary>
        private static string getDispatchModeSql(String plini)
        {
            String prmQuery = "";
            if (String.IsNullOrEmpty(plini))
            {
                return prmQuery;
            }

            String[] strParam = plini.Split(',');
            for (int i = 0; i < strParam.Length; i++)
            {
                if (i == 0)
                    prmQuery += " AND ((plau.versandart <> " + strParam[i].Trim() + ")";
                else
                    prmQuery += " AND (plau.versandart <> " + strParam[i].Trim() + ")";
            }

            if (prmQuery.Length > 0)
            {
                prmQuery += ") ";
            }
            return prmQuery;
        }

        private void InitializeData()
        {
            // A table handed in by RefreshDialog or ShowDialog is used as it is, without another
            // query.
            if (openOrders != null) return;

            TourPosPackagesList tt0 = new TourPosPackagesList();
            tt0.thermoNo = "";

            LoadData(m_GrafikAdapter, m_strTourNummer, m_strTourDatum,
                            (s1, r1) =>
                            {
                                // On success the event args carry the DataTable in Value.Data. The
                                // dialog is rebuilt on the UI thread because the callback may
                                // arrive on another thread.
                                var a1 = (WkRemoteEventArgs)r1;
                                DataTable temp = (DataTable)a1.Value.Data;
                                openOrders = temp;
                                m_GrafikAdapter.RunOnUiThread(() => { RefreshDialog(); });
                            },
                            (s2, r2) => //EventHandler OnFail
                                                    {
                                                        // Both failure paths only show a message; openOrders
                                                        // stays null, so the wait label remains.
                                                        string strFail = "FAIL: " + ((WkRemoteEventArgs)r2).Value.Data?.ToString();
                                                        ShowError("VpeLgt: " + strFail);
                                                    },
                            (s3, r3) => //EventHandler OnException
                                                    {
                                                        string strFail = "Exception: " + ((WkObjectEventArgs)r3).Value?.ToString();
                                                        ShowError("VpeLgt: " + strFail);
                                                    },
                    m_sessionDataStandortNr, m_sessionDataStandortArt, m_PliniKeyVersandartenAbhängig__Shuttleauftrag);
        }



        /// <summary>
        /// Does not redraw this page. It opens a new instance with the same parameters, the current
        /// openOrders and the same modal handler. This page's graphics adapter comes from the
        /// parent, which is cast to CMDEPage.
        /// </summary>
        public override void RefreshDialog()
        {
            IWkModalDlgEventHandler weiter = this.m_ModalEvent;
            TourSplitOrderDialog tsod = new TourSplitOrderDialog(
                ((CMDEPage)this.m_Parent).m_GrafikAdapter, this.m_Parent,
                 m_strTourNummer, m_strTourDatum, m_sessionDataStandortNr, m_sessionDataStandortArt, this.m_PliniKeyVersandartenAbhängig__Shuttleauftrag, openOrders
                 );
            tsod.DoModalNotBlocking(weiter);
        }

        /// <summary>
        /// Draws one of three states: a wait label while openOrders is null, a message when the
        /// table has no rows, or the HTML list.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(LNG.DE(TITEL_AK_25));

            AddTopButton(LNG.DE(TXT8510), new WkEventHandler(OnOk));

            SetHeader();

            m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_OK);
            m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_ROTES_KREUZ);

            TextInputProps(0.6);
            AddFiller(AutoID, BelowPreviousElement);
            AddLabel("IDC_TXT_INFO",
                BelowPreviousElement,
                CMDEPage.Size_WrapContent,
                TXT100 + COLONBL + m_strTourNummer, NullWkEventHandler);
            AddFiller(AutoID, BelowPreviousElement);

            if (openOrders == null)
            {
                AddLabel("IDC_MSG", BelowPreviousElement,
                    CMDEPage.Size_WrapContent,
                    IDC_STAT_32 + " ...",
                     NullWkEventHandler);

                ResumePageLayout(RootElement);
                return;
            }

            // The list icon is exported before the image path below refers to it.
            m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_LISTEN_CHECK_KREUZ_WV);
            m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_OK);

            if (openOrders.Rows.Count == 0)
            {
                AddLabel("IDC_MSG", BelowPreviousElement,
                    CMDEPage.Size_WrapContent,
                    TXT10FD4,
                     NullWkEventHandler);

                ResumePageLayout(RootElement);
                return;
            }

            // Icon and text sizes come from the environment's web-view preferences and are written
            // into every row.
            int iconsize = WkEnvironment.Instance.PreferredIconSizeWebView;
            string textsize = WkEnvironment.Instance.PreferredTextSizeWebView.ToString();

            string tableStyle = @"width='100%' border='0' cellpadding='4' cellspacing='4'";

            WkHtmlTableGenerator html = new WkHtmlTableGenerator(
                @"<html><head><meta charset=""utf-8""><meta http-equiv=""expires"" content=""0"" />" + "\r\n",
                @"</body></html>",
                tableStyle);

            WkHtmlElement body = new WkHtmlElement("");


            // Builds the img tag once, pointing at the exported icon under the writable app home's
            // Drawable folder, and reuses it for every row.
            string image = @"<img src='file://"
                + WkEnvironment.Instance.GetResidentWritableAppHome()
                + @"/Drawable/"
                + m_GrafikAdapter.WkResources.GetResource(PrabordIcons.IDI_LISTEN_CHECK_KREUZ_WV)
                + @"' width='" + iconsize + @"' height='" + iconsize + @"' />";

            // Holds the current group: its id "AU_NR/AU_UNTER_NR", the first row's order number,
            // customer and production barcode, and the external barcodes of all its rows.
            int idx = 0;
            string hb = "<br/>";
            string lastId = "";
            string firstauNr = string.Empty;
            string firstKunde = string.Empty;
            string firstExt = string.Empty;
            string firstProd = string.Empty;


            idx = 0;
            // Runs one pass past the last row. In that pass strID is empty, so it differs from
            // lastId and the final group is written out before the break.
            for (
                idx = 0 ;
                idx <= openOrders.Rows.Count;
                idx++)
            {
                DataRow aRow;
                string strID;
                if (idx<openOrders.Rows.Count)
                {
                    aRow = openOrders.Rows[idx];

                    strID = aRow["AU_NR"].ToString() + "/" + aRow["AU_UNTER_NR"].ToString();
                }
                else
                {
                    aRow = null;
                    strID = String.Empty;
                }

                // When the id changes, the previous group becomes one table row before the next
                // group starts.
                if (strID != lastId)
                {
                    if (lastId.Length > 0)
                    {
                        body.Add("<tr style='text-decoration : none; font-size: " + textsize + "pt; background-color: #BGCOLOR#' >");
                        string strTmp;
                        strTmp = "<td style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:none;' #INTERNALCLICK(TR)#><center>" + image + "</center></td>";
                        strTmp += "<td style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:none;' #INTERNALCLICK(TR)#>"
                            + firstauNr + " - " + firstKunde + hb;
                        strTmp += firstExt;
                        if (!string.IsNullOrEmpty(firstProd))
                        {
                            strTmp += " / " + firstProd;
                        }
                        strTmp += "</td>";
                        // Replaces the generator's click tag with its internal click URL, and
                        // #INTERNALKEY# with "$POS" plus idx. Here idx is the index of the first
                        // row after the group. For example, with rows 0 and 1 in order A/1 and row
                        // 2 in B/0, A gets $POS2 and B gets $POS3.
                        strTmp = strTmp.Replace(html.ClickHashTag, html.InternalClickUrl);
                        strTmp = strTmp.Replace("#INTERNALKEY#", WkUtil.ToStringHtmlEncode("$POS" + idx));
                        body.Add(strTmp);
                        body.Add("</tr>");
                    }

                    // Stops only after the extra pass has written the last group.
                    if (idx == openOrders.Rows.Count)
                    {
                        break;
                    }

                    lastId = strID;
                    firstauNr = aRow["AU_NR"].ToString();
                    firstKunde = aRow["KD_NAME"].ToString();
                    firstExt = aRow["VP_EXT"].ToString();
                    firstProd = aRow["VP_PROD"].ToString();
                }
                else
                {
                    // Same order: external barcodes are joined with ", ". The production barcode
                    // stays the one from the group's first row.
                    firstExt = firstExt + ", " + aRow["VP_EXT"].ToString();
                }
            }

            WkHtmlElement element = html.Generate(body);
            WkElementProperties prop = WkElementProperties.CreateSize(1);

            AddWebView(AutoID, BelowPreviousElement, prop, element, new WkEventHandler(OnClickListItemHTML));

            // The loop breaks with idx equal to the row count, so with 3 rows the label reads
            // "Split. 3 von 3".
            this.m_GrafikAdapter.UpdateText(GetElement("IDC_TXT_INFO"), "Split. " + idx + " von " + openOrders.Rows.Count);

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Ignores clicks that carry no "$POS" key.
        /// </summary>
        private void OnClickListItemHTML(object sender, EventArgs e)
        {
            WkStringArrEventArgs a = (WkStringArrEventArgs)e;
            if (a.StrArray == null)
                return;
            if (a.StrArray.Length == 0)
                return;

            if (!a.StrArray[0].StartsWith("$POS"))
                return;

            // Digits after "$POS" give the row after the group. Subtracting one gives the group's
            // last row, which has the same order number and sub-number: $POS2 selects row 1.
            int aktZeile = WkUtil.ToInt(a.StrArray[0].Substring(4));
            DataRow r = openOrders.Rows[aktZeile - 1];

            String plauNo = r["AU_NR"].ToString();
            String plauSubNo = r["AU_UNTER_NR"].ToString();

            DoSplit(plauNo, plauSubNo);
        }

        private void DoSplit(String plauNo, String plauSubNo)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            string msg = string.Format(TXT6038, plauNo, plauSubNo);
            // The yes branch runs the split under a wait cursor; the no branch does nothing.
            ShowQuestion(msg, (sja, rja) =>
            {
                MobileMain.GetOsAdapter().WaitCursor().Start(LNG.DE("Excec Splitorder") + " .."
                    , 20000, (s1, r2) =>
                    {
                        try
                        {
                            LagfunkHandler.BaseInstance.NichtVerladeneVerpackungenAusAuftragTeilen(
                                                                                                    plauNo,
                                                                                                    plauSubNo);
                            // Clearing the table makes the instance opened by RefreshDialog reload
                            // the list rather than reuse the old rows.
                            openOrders = null;
                            m_GrafikAdapter.RunOnUiThread(() => { RefreshDialog(); });
                        }
                        catch (Exception)
                        {
                        }
                    });
            },
            (snein, rnein) =>
            {
            }
            );
        }


        /// <summary>
        /// With a handler set, reports Ok to it. Without one, shows an error and returns to the
        /// parent. The page is disposed in both cases.
        /// </summary>
        private void OnOk(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("{0}: modal event not set", GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            this.Dispose();
        }

        /// <summary>
        /// Same as OnOk, but reports Cancel.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("{0}: modal event not set", GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            this.Dispose();
        }

        /// <summary>
        /// The explicit interface member forwards to the inherited ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }
}
