/*
 * Lists the current tour's receipts in an HTML web view and opens CBeleg for a tapped row or a new
 * receipt. InsertList queries the Belege table for the tour, and InitializePage turns each row
 * into a clickable table row keyed by the URL-encoded receipt id. OnClickListItemHTML decodes that
 * key to open the detail page. When a detail page reports OK, RefreshDialog builds a fresh
 * overview under the same parent and hands it the stored handler. SendeBelegeAnZentrale is static
 * and separate from the page: it passes each receipt of a tour to WriteSatzart450.
 */
using System;
using System.Text;
using Interfaces;
using JalreRio;
using PageBase;

namespace BusinessLogik
{
    /// <summary>
    /// Implements IWkModalDlg so it can be chained with DoModalNotBlocking and called back from
    /// nested dialogs.
    /// </summary>
    public class CBelegeUebersicht : ObdemexBasePage, IWkModalDlg
    {
        /*********************************************************************
         *  Member belegen
         ********************************************************************/
        IWkModalDlgEventHandler m_ModalEvent; //!< handler to call on OK or cancel

        /*********************************************************************
         *  Konstruktoren etc.
         ********************************************************************/

        public static CBelegeUebersicht ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            // Only constructs the page; the caller chains DoModalNotBlocking to receive OK or
            // cancel.
            return new CBelegeUebersicht(grafikAdapter, parent);
        }

        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            // Kept until OnOk or OnCancel, and passed on to any fresh overview built by
            // RefreshDialog.
            this.m_ModalEvent = weiter;
            return this;
        }

        /*********************************************************************
         *  Methoden
         ********************************************************************/

        public CBelegeUebersicht(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(700, grafikAdapter, parent, false) 
        {
            // Nothing is loaded here; the list data is read while InitializePage runs.
            InitializeData();
            InitializePage();
        }

        void InitializeData() { }

        /// <summary>
        /// The receipts of the tour as an HTML list keyed by receipt id (OnClickListItemHTML), with
        /// "new" in the menu.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(LNG.MSG_INF_BEL_CAPTION.WKT);

            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            AddMenueBarItem(PrabordIcons.IDI_ADD, VISIBLE, string.Empty, new EventHandler(OnNeu));
            AddMenueBarSpace(0.2, 0.1);
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();

            WkHtmlTableGenerator generator = new WkHtmlTableGenerator(LNG.NOWKT("width='100%' border='0' cellspacing='4'"));
            WkHtmlElement body = new WkHtmlElement(string.Empty);
            // Each receipt becomes one row: the category on the left, and amount plus currency
            // right-aligned on the right.
            foreach (System.Data.DataRow row in ((System.Data.DataTable)InsertList()).Rows)
            {
                string strRow = LNG.NOWKT("<td #INTERNALCLICK(TR)#>") + WkUtil.ToString(row[LNG.NOWKT("BELEG_KATEGORIE")]) + LNG.NOWKT("</td>")
                    + LNG.NOWKT("<td #INTERNALCLICK(TR)#><div align='right'>") + WkUtil.ToString(row[LNG.NOWKT("BELEG_BETRAG")]) + CWKLNG.BL + WkUtil.ToString(row[LNG.NOWKT("BELEG_WAEHRUNG")]) + LNG.NOWKT("</div></td>");
                // Replaces each click tag with the generator's internal click URL, which makes
                // both cells react to a tap.
                strRow = strRow.Replace(generator.ClickHashTag, generator.InternalClickUrl);
                // #INTERNALKEY# is not in the literal row text, so it can only come from the click
                // URL inserted above; this step must stay after that one.
                strRow = strRow.Replace(LNG.NOWKT("#INTERNALKEY#"), WkUtil.URLEncode(WkUtil.ToString(row[LNG.NOWKT("BELEG_ID")])));
                body.Add(LNG.NOWKT("<tr>") + strRow + LNG.NOWKT("</tr>"));
            }
            // Taps on the generated rows arrive in OnClickListItemHTML.
            AddWebView(LNG.NOWKT("IDC_LISTE"), BelowPreviousElement, WkElementProperties.CreateSize(1), generator.Generate(body), new WkEventHandler(OnClickListItemHTML));

            ResumePageLayout(RootElement);
        }

        public void OnClickListItemHTML(Object sender, EventArgs args)
        {
            // Argument types other than WkStringArrEventArgs are ignored.
            if (args is WkStringArrEventArgs)
            {
                // The first element is the key encoded in InitializePage; decoding it restores the
                // receipt id.
                string str = WkUtil.URLDecode(((WkStringArrEventArgs)args).StrArray[0]);

                CBeleg.ShowDialog(m_GrafikAdapter, this, str).DoModalNotBlocking(
                   (IWkModalDlg s, WkModalDlgResult r) =>
                   {
                       if (r.Status == WkModalDlgResult.CANCEL)
                       {
                           // On cancel the detail page returns with a refresh request.
                           s.ReturnToParent(true);
                           return;
                       }
                       CBeleg dlg = (CBeleg)s;
                       if (r.Status == WkModalDlgResult.OK)
                       {
                           // OK rebuilds the overview with current data; the detail page's delete
                           // path also ends in OK, so deletions show up as well.
                           RefreshDialog();
                       }
                       return;
                   }
               );
            }
        }

        public override void RefreshDialog()
        {
            // The handler is copied first and then handed to the new overview, so the original
            // caller still gets the final result.
            var evt = m_ModalEvent;
            // The new page is created under this page's parent, so it stands in for this overview
            // instead of nesting inside it.
            CBelegeUebersicht.ShowDialog(((CMDEPage)m_Parent).m_GrafikAdapter, m_Parent).DoModalNotBlocking(evt);

        }

        private void OnNeu(Object sender, EventArgs args)
        {
            // An empty id opens CBeleg for a new receipt, which it inserts on OK.
            CBeleg.ShowDialog(m_GrafikAdapter, this, "").DoModalNotBlocking(
                   (IWkModalDlg s, WkModalDlgResult r) =>
                   {
                        // Parent-Aufruf, wir haben einen Dialog im Dialog
                        // zurück zum ParentDialog wenn der ChildDialog abgeschlossen ist.
                        if (r.Status == WkModalDlgResult.CANCEL)
                       {
                           s.ReturnToParent(true);
                           return;
                       }
                       CBeleg dlg = (CBeleg)s;
                       if (r.Status == WkModalDlgResult.OK)
                       {
                           RefreshDialog();
                       }
                       return;
                   }
               );
        }
        

        // Datentabelle der Belege holen
        JalreRio.WkDataTable InsertList()
        {
            JalreRio.WkDataTable dt = new JalreRio.WkDataTable();

            CDbCursorSql oCursor = new CDbCursorSql();

            string strSQL = LNG.NOWKT("SELECT BELEG_ID, BELEG_LEISTUNGS_DATUM, BELEG_KATEGORIE, BELEG_BETRAG, BELEG_WAEHRUNG, BELEG_MENGE FROM Belege");
            // Sorting by currency groups the rows by currency. Within a currency, ids share the
            // tour prefix followed by the yyyyMMddHHmmss date, so receipts created in CBeleg
            // appear in date order.
            string strWhere = String.Format( LNG.NOWKT(" WHERE BELEG_TOUR_ID = '{0}' ORDER BY BELEG_WAEHRUNG, BELEG_ID"), CBeleg.SqlText(CBcSetup.Instance.m_strTourID));
            strSQL += strWhere;
            // SQL senden
            oCursor.Open(strSQL);

            // in DataTable übertragen
            dt = oCursor.ToDataTable();
            return dt;
        }


        public void OnOk(object sender, System.EventArgs e)
        {
            this.m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            // Same pattern as in CBeleg: report to the handler if there is one, otherwise show an
            // error and return.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Keine Reaktion auf {0} definiert.", this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            Dispose();
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Keine Reaktion auf {0} definiert.", this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }

            Dispose();
        }

        /// <summary>
        /// Static, so it can run without an open page; it reads the tour's receipts directly from
        /// the table.
        /// </summary>
        public static void SendeBelegeAnZentrale(string strTourID)
        {
            CDbCursorSql oCursor = new CDbCursorSql();

            string strSQL = String.Format(LNG.SQL("SELECT * FROM Belege WHERE BELEG_TOUR_ID = '{0}'"), CBeleg.SqlText(strTourID));

            oCursor.Open(strSQL);

            // A tour without receipts writes nothing.
            if( !oCursor.MoveFirst() )
            {
                return;
            }

            // do-while handles the row MoveFirst positioned on before advancing.
            do
            {
                COleDateTime odtLeistungsDatum = oCursor.GetDateTime( LNG.NOWKT("BELEG_LEISTUNGS_DATUM") );
                double dBetrag = oCursor.GetDouble( LNG.NOWKT("BELEG_BETRAG") );
                string strWaehrung = oCursor.GetString( LNG.NOWKT("BELEG_WAEHRUNG") );
                string strKategorie = oCursor.GetString( LNG.NOWKT("BELEG_KATEGORIE") );
                int iKategorieID = oCursor.GetInt( LNG.NOWKT("BELEG_KATEGORIE_ID") );
                // The remark is passed on as stored, that is, in the encoded form CBeleg.OnOk
                // wrote.
                string strBemerkung = oCursor.GetString( LNG.NOWKT("BELEG_BEMERKUNG") );

                double dMenge = oCursor.GetDouble(LNG.NOWKT("BELEG_MENGE"));

                // One call per receipt row, with the tour id passed in by the caller.
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart450(strTourID,
                                                                             odtLeistungsDatum,
                                                                             iKategorieID,
                                                                             strKategorie,
                                                                             dBetrag,
                                                                             strWaehrung,
                                                                             strBemerkung,
                                                                             dMenge);
            } while( oCursor.MoveNext() );
        }

        /// <summary>
        /// Forwards to the base page's ReturnToParent for callbacks that hold this page as
        /// IWkModalDlg.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }
}
