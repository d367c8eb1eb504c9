/*
 * Shows, for one tour stop, the units to unload and to load, plus scanned value-shipment barcodes,
 * as one tappable HTML icon list, and counts how many entries are still open. InitializePage calls
 * InsertListEntladen and InsertListLaden. These read units through SQL cursors, group units that
 * share a Gestell barcode into one row, take status text from the cached Translate lookup and take
 * status icons from the nested converters. A tap is routed by the prefix of the row key, either to
 * a status dialog or to deleting a scanned barcode. The done button and Finished decide from the
 * open counts, the totals and a static confirmation whether the stop may end. RefreshDialog and
 * SelectThis replace the page with a new instance, so only the static fields and the database
 * carry state across a rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using JalreRio;

namespace BusinessLogik
{
    public partial class CWertsendungenTAB : ObdemexBasePage, Interfaces.IWkModalDlg, Interfaces.IWkProcTabPage, Interfaces.IWkTabPage, Interfaces.IWkBasicDialog
    {
        /// <summary>
        /// Count of distinct open unloading entries, meaning single units or Gestell barcodes with
        /// status 0. InitializePage fills it through the out parameter of InsertListEntladen, and
        /// Finished reads it.
        /// </summary>
        private int OffenEntladen = 0;
        /// <summary>
        /// Count of distinct open loading entries, filled through the out parameter of
        /// InsertListLaden. This count covers units only and never includes value-shipment rows.
        /// </summary>
        private int OffenLaden = 0;
        /// <summary>
        /// Number of rows in the loading table, including the red value-shipment rows. Any value
        /// above zero means that finishing needs the CWertsendungenBest confirmation, unless
        /// ZuEntladenGesamt and this are both zero.
        /// </summary>
        private int ZuLadenGesamt = 0;
        /// <summary>
        /// Number of rows in the unloading table, open and non-open together. Finished and the done
        /// button both treat it like ZuLadenGesamt.
        /// </summary>
        private int ZuEntladenGesamt = 0;
        /// <summary>
        /// Nothing in this class assigns it, so it keeps the enum's default value.
        /// GetEntladenSortDaten uses it only to choose its ORDER BY clause.
        /// </summary>
        private CEntladen.AnzeigeModusListe m_eAnzeigeModusListe;
        /// <summary>
        /// Chooses both the in-memory sort in GetLadenSortDaten and how InsertListLaden builds the
        /// BEZUG text and the barcode line of each loading row.
        /// </summary>
        private CLaden.AnzeigeModusListe m_eAnzeigeModusListeLaden = CLaden.AnzeigeModusListe.eKundenbezug;

        private Interfaces.IWkModalDlgEventHandler m_ModalEvent = null;
        /// <summary>
        /// Per-instance cache for Translate, keyed "language:status". Each status text is queried
        /// at most once per page instance, and failed lookups are cached too.
        /// </summary>
        private Hashtable TranslateStatus = new Hashtable(); //zur Zwischenspeicherung
        private bool m_bShowOnly = false;
        private string m_strTourPosID = null;
        /// <summary>
        /// Static, so it outlives the instance recreated by RefreshDialog and SelectThis. Once a
        /// worker confirms in CWertsendungenBest, it holds that tour position, and Finished and the
        /// done button then treat this stop as confirmed.
        /// </summary>
        private static string m_strTourPosBestWertsendung = null;
        /// <summary>
        /// Set from the confirming dialog's MitarbeiterNummer at the same moment as
        /// m_strTourPosBestWertsendung. It is public and static, so it can still be read after this
        /// page is disposed.
        /// </summary>
        public static string m_strZutrittskarteMitarbeiterRFID = null;
        //
        public static CWertsendungenTAB ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string tabName, bool showOnly, string strTourPosID)
        {
            // Factory used by RefreshDialog and by callers; they chain DoModalNotBlocking to
            // attach the handler that receives the page's result.
            return new CWertsendungenTAB(grafikAdapter, parent, tabName, showOnly, strTourPosID);
        }
        public string TabName { get; private set; }
        /// <summary>
        /// The whole page is built inside the constructor through InitializePage, so TabName,
        /// m_bShowOnly and m_strTourPosID must be set before that call, as they are here.
        /// </summary>
        public CWertsendungenTAB(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string tabName, bool showOnly, string strTourPosID) : base(0, grafikAdapter, parent, false)
        {
            TabName = tabName;
            m_bShowOnly = showOnly;
            m_strTourPosID = strTourPosID;
            InitializePage();
        }

        /// <summary>
        /// Stores the handler that DialogBeenden and OnCancel invoke, and returns this for
        /// chaining. Without a handler, and outside a tab holder, those methods show an error and
        /// return to the parent instead of reporting a result.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// The units to unload and to load at this stop in one icon list (a tap sends the row's
        /// key to OnClickListItemHTML), the done button and the toolbar for a new entry and for
        /// all tabs.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(TabName);
            AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            // In show-only mode the done button, the header and the new-entry item are left out,
            // and OnClickListItemHTML ignores taps, so the page can only be viewed and left.
            if (!m_bShowOnly)
            {
                AddTopButton(LNG.DE(CWKLNG.WKT_(9766)), new WkEventHandler(DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe), true);
                SetHeader();
                AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_NEU, VISIBLE, CWKLNG.NOWKT("OnNeu"), new EventHandler(OnNeu));
            }
            AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_DETAILS, VISIBLE, CWKLNG.NOWKT("OnAlleRegisterAnzeigen"), new EventHandler(OnAlleRegisterAnzeigen));

            // Unloading is read before loading, so unloading rows come first in the combined list.
            // Both calls also set the four counters that Finished and the done button rely on.
            WkDataTable dtEntladen = InsertListEntladen(out OffenEntladen, out ZuEntladenGesamt);
            WkDataTable dtLaden = InsertListLaden(out OffenLaden, out ZuLadenGesamt);
            // The two source tables name their status column differently, so their rows are copied
            // into one three-column table. Its STATUS cell holds the icon img tag produced by the
            // converters, not a status number.
            WkDataTable dt = new WkDataTable();
            dt.Columns.Add(CWKLNG.NOWKT("INTERNALKEY"), typeof(string));
            dt.Columns.Add(CWKLNG.NOWKT("STATUS"), typeof(string));
            dt.Columns.Add(CWKLNG.NOWKT("TEXT"), typeof(string));
            foreach (DataRow row in dtEntladen.Rows)
                dt.Rows.Add(row[CWKLNG.NOWKT("INTERNALKEY")], row[CWKLNG.NOWKT("VE_ENTLADEN_STATUS")], row[CWKLNG.NOWKT("TEXT")]);
            foreach (DataRow row in dtLaden.Rows)
                dt.Rows.Add(row[CWKLNG.NOWKT("INTERNALKEY")], row[CWKLNG.NOWKT("VE_LADEN_STATUS")], row[CWKLNG.NOWKT("TEXT")]);

            // INTERNALKEY is the value handed to OnClickListItemHTML on a tap. Its prefix (E:,
            // EG:, L:, LG: or U:) decides whether a tap opens the status dialog for unloading or
            // loading, or asks to delete a value-shipment barcode.
            Interfaces.IWkListAdapter<DataRow> rows = CreateDataRowList(dt, new WkEventHandler(OnClickListItemHTML), new string[] { CWKLNG.NOWKT("INTERNALKEY") });
            AddIconListView(CWKLNG.NOWKT("IDC_WERTSENDUNGEN"), BelowPreviousElement, Interfaces.WkElementProperties.CreateSize(), new Interfaces.WkElementContent(TabName), rows,
                new WkEventHandler(OnClickListItemHTML), CWKLNG.NOWKT("INTERNALKEY"), CWKLNG.NOWKT("STATUS"), CWKLNG.NOWKT("TEXT"));
            // Layout is resumed only after every element has been added, so the page is laid out
            // once with its final content.
            ResumePageLayout(RootElement);

            // Scans reach OnProcessScanning, which acts only while this page is in the foreground.
            AddScanListener(OnProcessScanning);
        }
        /// <summary>
        /// Explicit interface member that forwards to the base class, so IWkModalDlg and IWkTabPage
        /// both end in the same base return logic.
        /// </summary>
        bool Interfaces.IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }

        /// <summary>
        /// True when nothing is open in either direction and either both tables are empty or this
        /// tour position has been confirmed. Example: OffenEntladen 0, OffenLaden 0, ZuLadenGesamt
        /// 2 gives false until m_strTourPosBestWertsendung equals m_strTourPosID.
        /// </summary>
        public bool Finished()
        {
            return (OffenEntladen <= 0) && (OffenLaden <= 0) 
                && ((ZuLadenGesamt <= 0 && ZuEntladenGesamt <= 0) || m_strTourPosID == m_strTourPosBestWertsendung);
        }
        private void OnAlleRegisterAnzeigen(object sender, EventArgs args)
        {
            // Only a tab holder parent can show all tabs; with any other parent, or none, this
            // menu item does nothing.
            if (m_Parent != null && m_Parent is Interfaces.IWkIsTabHolderPage)
            {
                CAufgaben.SetAlleRegisterAnzeigen(true);
                ((Interfaces.IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
            }
        }

        /// <summary>
        /// Unit or Gestell id taken from the last tapped key. The U: delete question reads this
        /// field when the user answers, not when the question is shown.
        /// </summary>
        private string selected_VE_ID;

        public void OnClickListItemHTML(object sender, EventArgs args)
        {
            // Show-only pages ignore taps entirely, so no status can be changed from them.
            if(m_bShowOnly)
            {
                return;
            }

            if(args is JalreRio.WkStringArrEventArgs)
            {
                // The key arrives URL-encoded in the first array element. A key that decodes to
                // empty is ignored.
                string selected_key = WkUtil.URLDecode(((JalreRio.WkStringArrEventArgs)args).StrArray[0]);
                if(string.IsNullOrEmpty(selected_key))
                {
                    return;
                }

                bool bSwitchToLaden = true;
                bool bIsVerteilzentrumGestell = false;
                // A value of -1 (no colon) or 0 (a colon first) both fall into the first branch,
                // where the whole key becomes the id and the status dialog opens for loading as a
                // single unit.
                int nDelimiter = selected_key.IndexOf(':');
                //
                if(nDelimiter <=0)
                {
                    selected_VE_ID = selected_key;
                }
                else
                {
                    // The id is the text after the first colon. Example: "EG:ABC" gives id "ABC",
                    // unloading, Gestell; "L:42" gives id "42", loading, single unit. A key with a
                    // colon but none of the known prefixes keeps the loading default.
                    selected_VE_ID = selected_key.Substring(nDelimiter + 1);
                    if(selected_key.StartsWith(CWKLNG.NOWKT("E")))
                    {
                        bSwitchToLaden = false;
                        if(selected_key.StartsWith(CWKLNG.NOWKT("EG:")))
                        {
                            bIsVerteilzentrumGestell = true;
                        }
                    }
                    else if(selected_key.StartsWith(CWKLNG.NOWKT("L")))
                    {
                        bSwitchToLaden = true;
                        if(selected_key.StartsWith(CWKLNG.NOWKT("LG:")))
                        {
                            bIsVerteilzentrumGestell = true;
                        }
                    }
                    else if(selected_key.StartsWith(CWKLNG.NOWKT("U:")))
                    {
                        // U: rows are scanned value-shipment barcodes. Instead of the status
                        // dialog, the user is asked whether to delete the barcode. On yes it is
                        // removed from the tour movement data for this tour and stop and the page
                        // is rebuilt; on no nothing changes.
                        bSwitchToLaden = true;

                        ShowQuestion(string.Format(CWKLNG.WKT_(97657), selected_VE_ID)
                                                                 , (s, r) => {
                                                                     // The field is copied when the answer arrives, so
                                                                     // the id used is whatever selected_VE_ID holds at
                                                                     // that moment.
                                                                     string strVE_ID = selected_VE_ID;
                                                                     CTourBewegungsDaten.Instance.DeleteBarcode(CBcSetup.Instance.m_strTourID, m_strTourPosID, CWertsendungBarcodes.OEPAG_WERTSENDUNG, strVE_ID);
                                                                     RefreshDialog();
                                                                 }
                                                                 , (s, r) => {
                                                                     return;
                                                                 });
                        return;
                    }
                }

                // The status dialog receives the id, the direction and whether the id is a Gestell
                // barcode. On OK it returns with a refresh so the list shows the new status;
                // otherwise it returns without one.
                CVEStatusAuswahl.ShowDialog(m_GrafikAdapter
                    , this
                    , selected_VE_ID
                    , bSwitchToLaden
                    , bIsVerteilzentrumGestell
                    , false
                    , false).DoModalNotBlocking((s1, r1) => {
                        if(((Interfaces.WkModalDlgResult)r1).Status == Interfaces.WkModalDlgResult.OK)
                        {
                            s1.ReturnToParent(true);
                        }
                        else
                        {
                            s1.ReturnToParent(false);
                        }
                    });
            }
        }

        /// <summary>
        /// Rebuilds by creating a new instance with the same tab name, mode and tour position,
        /// hands it the current result handler, then disposes this one. Statics and the database
        /// are the only state the new page sees.
        /// </summary>
        public override void RefreshDialog()
        {
            Interfaces.IWkModalDlgEventHandler ModalEvent = m_ModalEvent;
            CWertsendungenTAB.ShowDialog(((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, TabName, m_bShowOnly, m_strTourPosID).DoModalNotBlocking(ModalEvent);
            Dispose();
            return;
        }
        public void OnUnselectTabpage()
        {
        }
        public void OnSelectTabpage()
        {
        }
        //
        public PageBase.WkBasicDialog SelectThis()
        {
            // Swaps this page for a freshly built one inside the tab holder and returns the new
            // page, so the selected tab shows current data. With any other parent, this page is
            // returned unchanged.
            if (m_Parent is Interfaces.IWkIsTabHolderPage)
            {
                Interfaces.IWkModalDlgEventHandler modalEvent = m_ModalEvent;
                CWertsendungenTAB dlg = new CWertsendungenTAB(((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, TabName, m_bShowOnly, m_strTourPosID);
                dlg.DoModalNotBlocking(modalEvent);
                ((Interfaces.IWkIsTabHolderPage)m_Parent).Tabholder.Select((Interfaces.IWkTabPage)this, (Interfaces.IWkTabPage)dlg);
                return dlg;
            }
            // should not come here
            return this;
        }


        /// <summary>
        /// Re-lays out the tab holder page, which redraws its tab bar. Outside a tab holder nothing
        /// happens.
        /// </summary>
        public void RecreateTabActionBar()
        {
            if (m_Parent is Interfaces.IWkIsTabHolderPage)
            {
                ((Interfaces.IWkIsTabHolderPage)m_Parent).Tabholder.ResumePageLayout();
            }
        }


        /// <summary>
        /// Empty override, so the base class builds no action bar for this tab.
        /// </summary>
        public override void SetActionBar(string dlgtitel)
        {
        }
        /// <summary>
        /// Opens the dialog for a new entry. Whatever its result, it returns to this page with a
        /// refresh, so the list is read again.
        /// </summary>
        private void OnNeu(object sender, EventArgs args)
        {
            CWertsendungNeu.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking((s, r) => {
                s.ReturnToParent(true);
            });
        }

        /// <summary>
        /// Incremented for each open unit that sits on a Gestell in either list. InsertListLaden
        /// resets it to zero at its start.
        /// </summary>
        private int indexDerLetztenOffenenVE = 0;
        /// <summary>
        /// Done button. A stop that is already confirmed, or whose tables are both empty, is ended
        /// directly. Otherwise CWertsendungenBest shows both totals, and the stop ends only on OK
        /// with a non-empty MitarbeiterName; any other outcome returns to this page without change.
        /// </summary>
        private void DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe(object sender, EventArgs args)
        {
            if (m_strTourPosID == m_strTourPosBestWertsendung || (ZuLadenGesamt <= 0 && ZuEntladenGesamt <= 0))
            {
                DialogBeenden();
            }
            else
            {
                CWertsendungenBest.ShowDialog(m_GrafikAdapter, this, ZuLadenGesamt, ZuEntladenGesamt).DoModalNotBlocking((s, r) => {
                    CWertsendungenBest dlg = (CWertsendungenBest)s;
                    if (((Interfaces.WkModalDlgResult)r).Status == Interfaces.WkModalDlgResult.OK)
                    {
                        if (String.IsNullOrEmpty(dlg.MitarbeiterName))
                        {
                            dlg.ReturnToParent(false);
                        }
                        else
                        {
                            // Recording the confirmation in statics lets Finished and the done
                            // button accept this stop even after the page is rebuilt.
                            m_strTourPosBestWertsendung = m_strTourPosID;
                            m_strZutrittskarteMitarbeiterRFID = dlg.MitarbeiterNummer;
                            DialogBeenden();
                        }
                    }
                    else
                    {
                        dlg.ReturnToParent(false);
                    }
                });
            }
        }

        /// <summary>
        /// Ends the page. Inside a tab holder it asks the holder to refresh. Otherwise it reports
        /// OK through the stored handler, or shows an error and returns to the parent when no
        /// handler was set. The page is disposed in every branch.
        /// </summary>
        private void DialogBeenden()
        {
            if ((m_Parent != null) && (m_Parent is Interfaces.IWkIsTabHolderPage))
            {
                ((Interfaces.IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
            }
            else if (m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(global::CWKLNG.WKT_(74182), new object[] { this.GetType().Name }));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent.Invoke(this, Interfaces.WkModalDlgResult.Ok);
            }
            Dispose();
        }
        /// <summary>
        /// Reads all units loaded at the given tour position that have VE_KENNZEICHEN3 = 1. The
        /// join uses the unloading tour position, so the TOURPOS names and customer number describe
        /// where each unit will be unloaded. Rows come back in database order, and
        /// GetLadenSortDaten sorts them.
        /// </summary>
        public static List<DB_LADEN_SORT_DATEN> GetLadenSortDaten1(string strTourposId, CLaden.AnzeigeModusListe eAnzeigeModusListe)
        {
            List<DB_LADEN_SORT_DATEN> result = new List<DB_LADEN_SORT_DATEN>();

            string strSQL = CWKLNG.NOWKT("SELECT VE_ID, VE_LADEN_STATUS, VE_WAREN_BEZEICHNUNG, VE_BARCODE_GESTELL, VE_BARCODE, VE_ORGAUNR, VE_SORTIMENT_ID, TOURPOS_LFNR, TOURPOS_NAME1, TOURPOS_NAME2, TOURPOS_KDNR FROM Versandeinheit, Tourstation ");
            strSQL += CWKLNG.NOWKT(" WHERE Versandeinheit.VE_ID_TOURPOS_ENTLADEN = Tourstation.TOURPOS_ID ");
            // Single quotes are doubled because the id is placed directly in the SQL text. With a
            // null id, String.Format inserts an empty string.
            strSQL += String.Format(CWKLNG.NOWKT("AND VE_ID_TOURPOS_LADEN = '{0}' "), strTourposId?.Replace("'", "''"));

            //DRIVER LadeVersEinheiten()-> WHERE KENNZEICHEN3=1
            strSQL += PrabordDB.CWKLNG.NOWKT(" AND VE_KENNZEICHEN3 = 1 ");

            string strVE_BarcodeGestell;

            using (CDbCursorSql Cursor = new CDbCursorSql())
            {
                Cursor.Open(strSQL);
                // When the query returns no rows, an empty list is returned.
                if (Cursor.MoveFirst())
                {
                    do
                    {
                        string strVE_ID = Cursor.GetString(CWKLNG.NOWKT("VE_ID"));
                        strVE_BarcodeGestell = Cursor.GetString(CWKLNG.NOWKT("VE_BARCODE_GESTELL"));
                        DB_LADEN_SORT_DATEN sortItem = new DB_LADEN_SORT_DATEN();
                        sortItem.strVE_ID = strVE_ID;
                        sortItem.strVE_BarcodeGestell = strVE_BarcodeGestell;
                        sortItem.strBarcode = Cursor.GetString(CWKLNG.NOWKT("VE_BARCODE"));
                        sortItem.strWBZ = Cursor.GetString(CWKLNG.NOWKT("VE_WAREN_BEZEICHNUNG"));
                        sortItem.strTOURPOS_KdNr = Cursor.GetString(CWKLNG.NOWKT("TOURPOS_KDNR"));
                        sortItem.strTOURPOS_Name1 = Cursor.GetString(CWKLNG.NOWKT("TOURPOS_NAME1"));
                        sortItem.strTOURPOS_Name2 = Cursor.GetString(CWKLNG.NOWKT("TOURPOS_NAME2"));
                        sortItem.iStatus = Cursor.GetInt(CWKLNG.NOWKT("VE_LADEN_STATUS"));
                        result.Add(sortItem);

                    } while (Cursor.MoveNext());
                }
            }

            return result;
        }
        /// <summary>
        /// Takes the rows of GetLadenSortDaten1 and sorts them in memory according to the display
        /// mode. A mode other than the two handled here leaves database order.
        /// </summary>
        private static List<DB_LADEN_SORT_DATEN> GetLadenSortDaten(string strTourposId, CLaden.AnzeigeModusListe eAnzeigeModusListe, ref bool isNotGestell)
        {
            List<DB_LADEN_SORT_DATEN> result = GetLadenSortDaten1(strTourposId, eAnzeigeModusListe);

            // Sortierung
            if (eAnzeigeModusListe == CLaden.AnzeigeModusListe.eKundenbezug)
            {
                result.Sort(delegate(DB_LADEN_SORT_DATEN x, DB_LADEN_SORT_DATEN y)
                {
                    int tmp = 0;
                    // The first sort key is status: units with status 0 sort before all others,
                    // while two open or two non-open units tie and go on to the next keys.
                    // Example: x status 0 and y status 100 give -1, so x comes first.
                    if ((x.iStatus != 0) && (y.iStatus != 0) || x.iStatus.Equals(0) && y.iStatus.Equals(0))
                        tmp = 0;
                    else if (x.iStatus.Equals(0))
                        tmp = -1;
                    else
                        tmp =  1;

                    if (tmp != 0)
                        return tmp;

                    // Next comes the customer number. Only when x has none are Name1 and then
                    // Name2 compared instead. Each string step is skipped when x's value is null.
                    if(x.strTOURPOS_KdNr != null)
                    {
                        tmp = x.strTOURPOS_KdNr.CompareTo(y.strTOURPOS_KdNr);
                        if (tmp != 0)
                            return tmp;
                    }
                    else
                    {
                        if(x.strTOURPOS_Name1 != null)
                        {
                            tmp = x.strTOURPOS_Name1.CompareTo(y.strTOURPOS_Name1); 
                            if (tmp != 0)
                                return tmp;
                        }
                        if(x.strTOURPOS_Name2 != null)
                        {
                            tmp = x.strTOURPOS_Name2.CompareTo(y.strTOURPOS_Name2); 
                            if (tmp != 0)
                                return tmp;
                        }
                    }

                    // Then come the Gestell barcode, the unit barcode and finally VE_ID, so the
                    // units of one Gestell sit next to each other within a customer.
                    if(x.strVE_BarcodeGestell != null)
                    {
                        tmp = x.strVE_BarcodeGestell.CompareTo(y.strVE_BarcodeGestell);
                        if (tmp != 0) 
                            return tmp;
                    }

                    if(x.strBarcode != null)
                    {
                        tmp = x.strBarcode.CompareTo(y.strBarcode); 
                        if (tmp != 0) 
                            return tmp;
                    }

                    return x.strVE_ID.CompareTo(y.strVE_ID);
                });
            }
            if (eAnzeigeModusListe == CLaden.AnzeigeModusListe.eSortimentsBezug)
            {
                // Assortment mode uses the same open-first rule, then assortment name, Gestell
                // barcode, barcode and VE_ID.
                result.Sort(delegate(DB_LADEN_SORT_DATEN x, DB_LADEN_SORT_DATEN y)
                {
                    int tmp = 0;
                    if ((x.iStatus != 0) && (y.iStatus != 0) || x.iStatus.Equals(0) && y.iStatus.Equals(0))
                        tmp = 0;
                    else if (x.iStatus.Equals(0))
                        tmp = -1;
                    else
                        tmp = 1;

                    if (tmp != 0)
                        return tmp;

                    tmp = x.strSortimentName.CompareTo(y.strSortimentName);
                    if (tmp != 0)
                        return tmp;

                    tmp = x.strVE_BarcodeGestell.CompareTo(y.strVE_BarcodeGestell);
                    if (tmp != 0)
                        return tmp;

                    tmp = x.strBarcode.CompareTo(y.strBarcode);
                    if (tmp != 0)
                        return tmp;

                    return x.strVE_ID.CompareTo(y.strVE_ID);
                });
            }

            return result;
        }
        /// <summary>
        /// Builds the loading table. Units without a Gestell get one row each. Units on a Gestell
        /// are grouped: open ones into one row per Gestell barcode in teTable, the rest into
        /// teTable_L, and each later unit only appends its barcode line to the existing row.
        /// Scanned value-shipment barcodes are then added as red U: rows.
        /// </summary>
        private JalreRio.WkDataTable InsertListLaden(out int anzahlOffen, out int anzahlGesamt)
        {
            anzahlGesamt = 0;
            indexDerLetztenOffenenVE = 0;
            anzahlOffen = 0;
            bool isNotGestell = false;
            List<DB_LADEN_SORT_DATEN> listLaden = GetLadenSortDaten(m_strTourPosID, m_eAnzeigeModusListeLaden, ref isNotGestell);

            // Language key for Translate, read from the layout INI; CWKLNG.STANDARD is used when
            // the entry is missing.
            string ConfiguredLang = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);


            VE_STATUS_ToImageConverterWebView cvtr = new VE_STATUS_ToImageConverterWebView(m_GrafikAdapter);
            // create data table
            JalreRio.WkDataTable teTable = new JalreRio.WkDataTable();
            // The column order here is VE_ID, status, TEXT, BEZUG, INTERNALKEY. Every positional
            // Rows.Add and the row[0] to row[4] assignments below follow this order.
            teTable.Columns.Add(CWKLNG.NOWKT("VE_ID"), typeof(System.String));                  //entlad. Zeile: VE_ID, ladende Zeile: unused
            teTable.Columns.Add(CWKLNG.NOWKT("VE_LADEN_STATUS"), typeof(System.String));        //die Bilder eingemerged werden in der Liste;
            teTable.Columns.Add(CWKLNG.NOWKT("TEXT"), typeof(System.String));                    // HTML-String pro Zeile
            teTable.Columns.Add(CWKLNG.NOWKT("BEZUG"), typeof(System.String));                   // Tour- oder Kundenname der Zeile
            teTable.Columns.Add(CWKLNG.NOWKT("INTERNALKEY"), typeof(System.String));
            // VE_ID is the primary key, so its values must be unique in the table. Select by VE_ID
            // finds an existing Gestell row, and Merge later matches rows by this key.
            teTable.PrimaryKey = new DataColumn[] { teTable.Columns[0] };

            // Clone copies the schema only, so teTable_L starts empty. It collects non-open
            // Gestell rows so that they follow the open ones after Merge.
            JalreRio.WkDataTable teTable_L = (JalreRio.WkDataTable)teTable.Clone();

            // Distinct ids of open entries. A single unit counts by its VE_ID; a Gestell counts
            // once by its barcode, however many open units it carries.
            HashSet<string> offeneEVe = new HashSet<string>();  //collect all information about opened VE;

            string htmlBreak = CWKLNG.NOWKT("<br/>");
            string htmlBoldStart = CWKLNG.NOWKT("<b>");
            string htmlBoldEnd = CWKLNG.NOWKT("</b>");
            string htmlOnlySpacer = CWKLNG.NOWKT(" &nbsp; ");

            string anzeigeBezug;
            string txt;

            // Position argument passed to the converter for each unit row; the converters shown
            // here do not read it.
            int image_rec_ctr = 0;
            string strKNKZ = string.Empty;
            string key = string.Empty;

            foreach (DB_LADEN_SORT_DATEN vidata in listLaden)
            {	// create column entries
                // BEZUG text. Customer mode uses Name1, then Name2 after CWKLNG.SLASH, then the
                // customer number on a new line, with a fixed text when all are empty. Assortment
                // mode uses the assortment name. Any other mode uses one fixed text.
                if (m_eAnzeigeModusListeLaden == CLaden.AnzeigeModusListe.eKundenbezug)
                    {	// Kunden
                        anzeigeBezug = vidata.strTOURPOS_Name1;
                        if (!string.IsNullOrEmpty(vidata.strTOURPOS_Name2))
                        {
                            anzeigeBezug += CWKLNG.SLASH + vidata.strTOURPOS_Name2;
                        }
                        if (!string.IsNullOrEmpty(vidata.strTOURPOS_KdNr))
                        {
                            anzeigeBezug += htmlBreak + vidata.strTOURPOS_KdNr;
                        }
                        if(string.IsNullOrEmpty(anzeigeBezug))
                            anzeigeBezug = LNG.DE(CWKLNG.WKT_(97186)); /* Ohne Ladestelle */
                    }
                    else if (m_eAnzeigeModusListeLaden == CLaden.AnzeigeModusListe.eSortimentsBezug)
                    {	// Sortimente 
                        anzeigeBezug = vidata.strSortimentName;
                        if(string.IsNullOrEmpty(anzeigeBezug))
                            anzeigeBezug = LNG.DE(CWKLNG.WKT_(97187)); /* ohne Sortiment */
                    }
                    else
                    {
                        anzeigeBezug = CWKLNG.WKT_(83285);
                    }
                    // strKNKZ is the barcode line appended under a Gestell row. It is filled only
                    // in customer mode and only when the unit has a barcode.
                    if(m_eAnzeigeModusListeLaden == CLaden.AnzeigeModusListe.eKundenbezug && !string.IsNullOrEmpty(vidata.strBarcode))
                    {
                        strKNKZ = vidata.strBarcode + CWKLNG.BL;
                    }
                    else
                        strKNKZ = string.Empty;

                    string strVE_BarcodeGestell = vidata.strVE_BarcodeGestell;
                    // Gestell units get the key LG: plus the Gestell barcode, so a tap opens the
                    // status dialog for the whole Gestell. Single units get L: plus their VE_ID.
                    if(!String.IsNullOrEmpty(strVE_BarcodeGestell))
                    {
                        key = CWKLNG.NOWKT("LG:") + strVE_BarcodeGestell; //key=LG:123vvvvss
                    }
                    else
                    {
                        key = CWKLNG.NOWKT("L:") + vidata.strVE_ID; //key=L:22334333
                    }

                    if(String.IsNullOrEmpty(strVE_BarcodeGestell))
                    {
                        teTable.Rows.Add(vidata.strVE_ID, cvtr.ConvertToString(image_rec_ctr, typeof(Interfaces.IWkImage), vidata.iStatus.ToString())
                            , Translate(ConfiguredLang, vidata.iStatus) + htmlBreak + htmlBoldStart + vidata.strBarcode + htmlBoldEnd
                            , anzeigeBezug, key);
                        if (vidata.iStatus == 0)
                        {   // Anzahl offene VE
                            if(!offeneEVe.Contains(vidata.strVE_ID))
                                offeneEVe.Add(vidata.strVE_ID);
                        }
                        ++image_rec_ctr;
                    }
                    else
                    {
                        int nVE_LADEN_STATUS = vidata.iStatus;
                        txt = Translate(ConfiguredLang, nVE_LADEN_STATUS);
                    

                        if(!string.IsNullOrEmpty(strKNKZ))
                        {
                            txt += (htmlBreak + htmlBoldStart + strVE_BarcodeGestell + htmlBoldEnd) + htmlBreak + htmlOnlySpacer + strKNKZ;
                        }
                        else
                        {
                            txt += htmlBreak + htmlBoldStart + strVE_BarcodeGestell + htmlBoldEnd;
                        }
                        if(nVE_LADEN_STATUS == 0)
                        {
                            // Anzahl offene VE
                            if(!offeneEVe.Contains(strVE_BarcodeGestell)) 
                                offeneEVe.Add(strVE_BarcodeGestell);

                            // Only the first open unit of a Gestell creates a row; each later one
                            // appends a line with its barcode to that row's TEXT. Example: three
                            // open units on Gestell G in customer mode give one row with the
                            // status, G in bold, then three barcode lines.
                            DataRow[] resultRows = teTable.Select(CWKLNG.NOWKT("VE_ID='") + strVE_BarcodeGestell + CWKLNG.NOWKT("'"));
                            if(resultRows == null || resultRows.Length == 0)
                            {
                                teTable.Rows.Add(strVE_BarcodeGestell, cvtr.ConvertToString(image_rec_ctr, typeof(Interfaces.IWkImage), nVE_LADEN_STATUS.ToString())
                                    , txt, anzeigeBezug, key);
                            }
                            else // weiter mergen
                            {
                            	DataRow row = resultRows[0];
						        string column = CWKLNG.NOWKT("TEXT");
                                row[column] = row[column].ToString() + htmlBreak + htmlOnlySpacer + strKNKZ;
                            }
                            indexDerLetztenOffenenVE++;
                        }
                        else
                        {
                            // Non-open Gestell units are grouped the same way, but in teTable_L.
                            DataRow[] resultRows = teTable_L.Select(CWKLNG.NOWKT("VE_ID='") + strVE_BarcodeGestell + CWKLNG.NOWKT("'"));
                            if(resultRows == null || resultRows.Length == 0)
                            {
                                teTable_L.Rows.Add(strVE_BarcodeGestell, cvtr.ConvertToString(image_rec_ctr, typeof(Interfaces.IWkImage), nVE_LADEN_STATUS.ToString())
                                    , txt, anzeigeBezug, key);
                            }
                            else // weiter mergen
                            {
                            	DataRow row = resultRows[0];
						        string column = CWKLNG.NOWKT("TEXT");
                                row[column] = row[column].ToString() + htmlBreak + htmlOnlySpacer + strKNKZ;
                            }
                        }
                        image_rec_ctr++;
                    }
            }
            // Counted before the value-shipment rows are added, so anzahlOffen covers units and
            // Gestelle only.
            anzahlOffen = offeneEVe.Count;
            // Rows of teTable_L are added after the open rows. A row whose VE_ID already exists in
            // teTable is merged into that row by the primary key instead of being added again.
            teTable.Merge(teTable_L);

            // Every value-shipment row shows the icon for the configured default loading status,
            // not a stored status of its own.
            string imgLgeld = CBcSetup.Instance.m_nVEStatLadenDefault.ToString();

            // Wertsendung
            TOURVE_BEWEGUNGS_DATEN[] tourVEDaten = CTourBewegungsDaten.Instance.GET_TourVEDaten(CBcSetup.Instance.m_strTourID, m_strTourPosID, CWertsendungBarcodes.OEPAG_WERTSENDUNG);
            // Each scanned value-shipment barcode recorded for this tour and stop becomes a red
            // row. Its BEZUG is built from the customer of the barcode's own delivery position,
            // using one customer object that GetKundenDaten refills for every barcode.
            DB_KUNDEN_DATEN kundenDaten = new DB_KUNDEN_DATEN();
            foreach (TOURVE_BEWEGUNGS_DATEN tourVEDatenItem in tourVEDaten)
            {
                foreach (TOURVE_SCANBARCODE itemTourBarcodes in tourVEDatenItem.m_aTourVEBarcodes)
                {
                    TourenUtils.GetKundenDaten(itemTourBarcodes.strTourID, itemTourBarcodes.strLSPosID, kundenDaten);
                    anzeigeBezug = kundenDaten.strName1;
                    if (!string.IsNullOrEmpty(kundenDaten.strName2))
                    {
                        anzeigeBezug += CWKLNG.SLASH + kundenDaten.strName2;
                    }
                    if (!string.IsNullOrEmpty(kundenDaten.strKdNr))
                    {
                        anzeigeBezug += htmlBreak + kundenDaten.strKdNr;
                    }
                    if (string.IsNullOrEmpty(anzeigeBezug))
                        anzeigeBezug = LNG.DE(CWKLNG.WKT_(97186)); /* Ohne Ladestelle */

                    key = CWKLNG.NOWKT("U:") + itemTourBarcodes.strBarcode;
                    // A value-shipment row is inserted directly before the first row with the same
                    // BEZUG text, which groups it with that customer's units. With no match it is
                    // appended at the end. Single quotes in the name are doubled for the Select
                    // filter.
                    DataRow[] resultRows = teTable.Select(CWKLNG.NOWKT("BEZUG='") + anzeigeBezug.Replace("'", "''") + CWKLNG.NOWKT("'"));
                    if (resultRows == null || resultRows.Length == 0)
                    {
                        teTable.Rows.Add(itemTourBarcodes.strBarcode, cvtr.ConvertToString(image_rec_ctr, typeof(Interfaces.IWkImage), imgLgeld)
                            , CWKLNG.NOWKT("<font color='red'>") + itemTourBarcodes.strBarcode + CWKLNG.NOWKT("</font>"), anzeigeBezug, key);
                    }
                    else
                    {
                        DataRow row = teTable.NewRow();
                        row[0] = itemTourBarcodes.strBarcode;
                        row[1] = cvtr.ConvertToString(image_rec_ctr, typeof(Interfaces.IWkImage), imgLgeld);
                        row[2] = CWKLNG.NOWKT("<font color='red'>") + itemTourBarcodes.strBarcode + CWKLNG.NOWKT("</font>");
                        row[3] = anzeigeBezug;
                        row[4] = key;
                        int index = teTable.Rows.IndexOf(resultRows[0]);
                        teTable.Rows.InsertAt(row, index);
                    }
                }
            }

             // The total counts unit rows, Gestell rows and value-shipment rows alike; Finished
             // and the done button use it.
             anzahlGesamt = teTable.Rows.Count;
             return teTable;
        }

        /// <summary>
        /// Acts only while this page is in the foreground. A barcode rejected by the scanner mask
        /// filter plays the fail sound and shows an error, including the filter's message when it
        /// gave one. Closing the error rebuilds the page.
        /// </summary>
        private void OnProcessScanning(CommonUtilities.IWkScanResult scanResult)
        {
            if (scanResult == null || !IamForeground())
                return;
            string strError;
            if (!WkScannerMaskFactory.Create().Filter(scanResult.Barcode, out strError))
            {
                ObdemexBasePage.GetSoundGenerator_SoundFail(100);
                string strError2;
                if (string.IsNullOrEmpty(strError))
                    strError2 = JalreRio.LNG.DE(CWKLNG.WKT_(73040));
                else
                    strError2 = JalreRio.LNG.DE(CWKLNG.WKT_(73041)) + CWKLNG.COLONBL + strError;
                ShowError(strError2, (s, r) => {
                    RefreshDialog();
                });
            }
        }

        /// <summary>
        /// Builds the unloading table the same way as InsertListLaden: single units get one row
        /// each, and Gestell units are grouped with open ones first. Every row gets the same BEZUG,
        /// the customer name of this stop, read once before the loop.
        /// </summary>
        private JalreRio.WkDataTable InsertListEntladen(out int iOffen, out int anzahlGesamt)
        {
            anzahlGesamt = 0;
            iOffen = 0;
            bool isNotGestell = true;

            List<DB_ENTLADEN_SORT_DATEN> listEntladen = GetEntladenSortDaten(m_strTourPosID, m_eAnzeigeModusListe, ref isNotGestell);

            string ConfiguredLang = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);

            Wertsendung_ToImageConverter cvtr = new Wertsendung_ToImageConverter(m_GrafikAdapter);
            // create data table
            JalreRio.WkDataTable teTable = new JalreRio.WkDataTable();
            // This column order differs from the loading table: INTERNALKEY comes before BEZUG,
            // and the positional Rows.Add calls below follow that order. InitializePage reads both
            // tables by column name.
            teTable.Columns.Add(CWKLNG.NOWKT("VE_ID"), typeof(System.String));                  //entlad. Zeile: VE_ID, ladende Zeile: unused
            teTable.Columns.Add(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"), typeof(System.String));        //die Bilder eingemerged werden in der Liste;
            teTable.Columns.Add(CWKLNG.NOWKT("TEXT"), typeof(System.String));                    // HTML-String pro Zeile
            teTable.Columns.Add(CWKLNG.NOWKT("INTERNALKEY"), typeof(System.String));
            teTable.Columns.Add(CWKLNG.NOWKT("BEZUG"), typeof(System.String));                   // Tour- oder Kundenname der Zeile
            teTable.PrimaryKey = new DataColumn[] { teTable.Columns[0] };

            JalreRio.WkDataTable teTable_N = (JalreRio.WkDataTable)teTable.Clone();
            HashSet<string> offeneEVe = new HashSet<string>();  //collect all information about opened VE;

            CDbCursorSql ptCursor = new CDbCursorSql();

            string txt = CWKLNG.NOWKT("<br/>");
            string txt90 = CWKLNG.NOWKT("<b>");
            string txt91 = CWKLNG.NOWKT("</b>");
            string txt92 = CWKLNG.NOWKT(" &nbsp; ");

            string strKNKZ;
            string bezug;           /* Tour- oder Kundenname */

            bezug = TourenUtils.GetKundenName(CBcSetup.Instance.m_strTourID, m_strTourPosID);

            foreach (DB_ENTLADEN_SORT_DATEN vidata in listEntladen)
            {
                // Reset for every unit, so the converter always receives 0;
                // Wertsendung_ToImageConverter does not read it.
                int image_rec_ctr = 0;
                string key = "";
                string strVE_BarcodeGestell = vidata.strVE_BarcodeGestell;
                if(!string.IsNullOrEmpty(strVE_BarcodeGestell))
                {
                    // The E: and EG: prefixes tell OnClickListItemHTML to open the status dialog
                    // for unloading, EG: also marking the id as a Gestell barcode.
                    key = CWKLNG.NOWKT("EG:") + strVE_BarcodeGestell;    //key=EG:123vvvvss
                }
                else
                {
                    key = CWKLNG.NOWKT("E:") + vidata.strVE_ID; //key=E:22334333
                }

                strKNKZ = vidata.strBarcode + CWKLNG.BL;
                if(String.IsNullOrEmpty(strVE_BarcodeGestell))
                {
                    // Unlike loading rows, the barcode line of a single unloading unit is not
                    // bold.
                    teTable.Rows.Add(vidata.strVE_ID, cvtr.ConvertToString(image_rec_ctr, typeof(Interfaces.IWkImage), vidata.iStatus.ToString())
                        , Translate(ConfiguredLang, vidata.iStatus) + txt + vidata.strBarcode, key, bezug);
                    if (vidata.iStatus == 0)
                    {   // Anzahl offene VE
                        if(!offeneEVe.Contains(vidata.strVE_ID))
                            offeneEVe.Add(vidata.strVE_ID);
                    }
                    ++image_rec_ctr;
                }
                else
                {
                    int nVE_ENTLADEN_STATUS = vidata.iStatus;
                    string imgD = Translate(ConfiguredLang, nVE_ENTLADEN_STATUS);
                    if(!string.IsNullOrEmpty(strKNKZ))
                    {
                        imgD += txt + txt90 + strVE_BarcodeGestell + txt91 + txt + txt92 + strKNKZ;
                    }
                    else
                    {
                        imgD += txt + txt90 + strVE_BarcodeGestell + txt91;
                    }
                    if(nVE_ENTLADEN_STATUS == 0)
                    {	// Anzahl offene VE

                        if(!offeneEVe.Contains(strVE_BarcodeGestell))
                            offeneEVe.Add(strVE_BarcodeGestell);

                        // Open Gestell units share one row in teTable, and each later unit appends
                        // its barcode line to that row.
                        DataRow[] resultRows = teTable.Select(CWKLNG.NOWKT("VE_ID='") + strVE_BarcodeGestell + CWKLNG.NOWKT("'"));
                        if (resultRows == null || resultRows.Length == 0)
                        {   //neue Zeile
                            teTable.Rows.Add(strVE_BarcodeGestell, cvtr.ConvertToString(image_rec_ctr, typeof(Interfaces.IWkImage), nVE_ENTLADEN_STATUS.ToString())
                                , imgD, key, bezug);
                        }
                        else // weiter mergen
                        {
                        	DataRow row = resultRows[0];
					        string column = CWKLNG.NOWKT("TEXT");
                            row[column] = row[column].ToString() + txt + txt92 + strKNKZ;
                        }
                        indexDerLetztenOffenenVE++;
                    }
                    else
                    {	// geschlossene

                        // Non-open Gestell units are grouped in teTable_N, which Merge appends
                        // after the open rows.
                        DataRow[] resultRows = teTable_N.Select(CWKLNG.NOWKT("VE_ID='") + strVE_BarcodeGestell + CWKLNG.NOWKT("'"));
                        if (resultRows == null || resultRows.Length == 0)
                        {   //neue Zeile
                            teTable_N.Rows.Add(strVE_BarcodeGestell, cvtr.ConvertToString(image_rec_ctr, typeof(Interfaces.IWkImage), nVE_ENTLADEN_STATUS.ToString())
                                , imgD, key, bezug);
                        }
                        else // weiter mergen
                        {
                        	DataRow row = resultRows[0];
						    string column = CWKLNG.NOWKT("TEXT");
						    row[column] = row[column].ToString() +  txt + txt92 + strKNKZ;
                        }
                    }
                    image_rec_ctr++;
                }
            }

            // Counted before the merge, from the distinct open ids collected in the loop.
            iOffen = offeneEVe.Count;
            teTable.Merge(teTable_N);

            anzahlGesamt = teTable.Rows.Count;
			return teTable;
        }

        /// <summary>
        /// Returns the display text for a status in the configured language. The query takes the
        /// Sprachen entry with SPR_TABELLEN_ID 30 when it exists, otherwise the VEStatus
        /// description. Example: language "EN" and status 100 use the cache key "EN:100".
        /// </summary>
        private string Translate(string configuredLang, int VE_ENTLADEN_STATUS)
        {
            string seperator = CWKLNG.NOWKT(":"); // for easy add some more than the Kundensprache (Expand to two-dim Array

            string key = configuredLang + seperator + VE_ENTLADEN_STATUS.ToString();
            if (TranslateStatus.ContainsKey(key))
                return (string)TranslateStatus[key];

            // Fallback text used when no row comes back or the query throws: the status number
            // between question marks, so 100 gives "???100???".
            string strDefaultTxt = CWKLNG.NOWKT("???") + VE_ENTLADEN_STATUS.ToString() + CWKLNG.NOWKT("???");

            // World-wide Functionaloty
            try
            {
                CDbCursorSql cursor = new CDbCursorSql();
                string strSQL = 
                      PrabordDB.CWKLNG.NOWKT("SELECT COALESCE(")
                    + PrabordDB.CWKLNG.NOWKT("(SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=30 AND SPR_SPRACHE='") + configuredLang?.Replace("'", "''") + PrabordDB.CWKLNG.NOWKT("' AND SPR_NUMMER='") + VE_ENTLADEN_STATUS.ToString() + PrabordDB.CWKLNG.NOWKT("'),") 
                    + PrabordDB.CWKLNG.NOWKT(" (SELECT VESTAT_BEZEICHNUNG FROM VEStatus WHERE VESTAT_ID=") + VE_ENTLADEN_STATUS.ToString() + PrabordDB.CWKLNG.NOWKT(") ")
                    + PrabordDB.CWKLNG.NOWKT(" ) AS TEXT ");
                cursor.Open(strSQL);
                if (cursor.MoveFirst())
                    strDefaultTxt = cursor.GetString(CWKLNG.NOWKT("TEXT"));

                cursor.Close();
            }
            catch { }// raw table spielt dann

            // The result, fallback included, is cached, so a failed lookup is not retried on this
            // page instance.
            TranslateStatus.Add(key, strDefaultTxt);

            return strDefaultTxt;
        }
        /// <summary>
        /// Reads the units unloaded at the given tour position that have VE_KENNZEICHEN3 = 1.
        /// Sorting happens in SQL: by order number descending in eAuftragsBezug mode, otherwise by
        /// unloading status ascending, then by Gestell barcode and barcode in both.
        /// </summary>
        private static List<DB_ENTLADEN_SORT_DATEN> GetEntladenSortDaten(string strTourPosID, CEntladen.AnzeigeModusListe eAnzeigeModusListe, ref bool isNotGestell)
        {
            List<DB_ENTLADEN_SORT_DATEN> result = new List<DB_ENTLADEN_SORT_DATEN>();

            string strSQL = PrabordDB.CWKLNG.NOWKT("SELECT VE_ORGAUNR, VE_BARCODE, VE_ID, VE_ENTLADEN_STATUS, VE_SORTIMENT_ID, VE_ORGAUNR, TOURPOS_LFNR, TOURPOS_NAME1, VE_BARCODE_GESTELL, VE_WAREN_BEZEICHNUNG FROM Versandeinheit, Tourstation ");
            strSQL += PrabordDB.CWKLNG.NOWKT("WHERE Versandeinheit.VE_ID_TOURPOS_ENTLADEN = Tourstation.TOURPOS_ID ");
            strSQL += string.Format(PrabordDB.CWKLNG.NOWKT("AND VE_ID_TOURPOS_ENTLADEN = '{0}' "), strTourPosID?.Replace("'", "''"));

            //DRIVER LadeVersEinheiten()-> WHERE KENNZEICHEN3=1
            strSQL += PrabordDB.CWKLNG.NOWKT(" AND VE_KENNZEICHEN3 = 1 ");

            if (eAnzeigeModusListe == CEntladen.AnzeigeModusListe.eAuftragsBezug)
            {
                strSQL += PrabordDB.CWKLNG.NOWKT(" ORDER BY Versandeinheit.VE_ORGAUNR DESC, VE_BARCODE_GESTELL,VE_BARCODE");
            }
            else
            {
                strSQL += PrabordDB.CWKLNG.NOWKT(" ORDER BY Versandeinheit.VE_ENTLADEN_STATUS ASC, VE_BARCODE_GESTELL,VE_BARCODE");
            }

            using (CDbCursorSql Cursor = new CDbCursorSql())
            {
                Cursor.Open(strSQL);
                // Returning inside the using block still disposes the cursor.
                if (!Cursor.MoveFirst())
                    return result;
                do
                {
                    string strVE_ID = Cursor.GetString(CWKLNG.NOWKT("VE_ID"));
                    string strOrgaUnr = Cursor.GetString(CWKLNG.NOWKT("VE_ORGAUNR"));

                    DB_ENTLADEN_SORT_DATEN sortItem = new DB_ENTLADEN_SORT_DATEN();
                    sortItem.strVE_ID = strVE_ID;
                    sortItem.strOrgAuNr = strOrgaUnr;
                    sortItem.strBarcode = Cursor.GetString(CWKLNG.NOWKT("VE_BARCODE"));
                    sortItem.strWBZ = Cursor.GetString(CWKLNG.NOWKT("VE_WAREN_BEZEICHNUNG"));
                    sortItem.strTOURPOS_Name1 = Cursor.GetString(CWKLNG.NOWKT("TOURPOS_NAME1"));
                    sortItem.iStatus = Cursor.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"));
                    // No assortment name is read for unloading, so it is set to empty.
                    sortItem.strSortimentName = "";
                    sortItem.strVE_BarcodeGestell = Cursor.GetString(CWKLNG.NOWKT("VE_BARCODE_GESTELL"));
                    result.Add(sortItem);

                } while (Cursor.MoveNext());
            }

		    return result;
        }

        /// <summary>
        /// Cancel path. It reports Cancel through the stored handler, or shows an error and returns
        /// to the parent when no handler was set. The page is disposed either way.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(global::CWKLNG.WKT_(74182), new object[] { this.GetType().Name }));
                ReturnToParent(false);
            }
            else
                m_ModalEvent.Invoke(this, Interfaces.WkModalDlgResult.Cancel);

            Dispose();
        }

        private void OnOk(object sender, EventArgs args)
        {
            throw new WkException(LNG.DE(CWKLNG.NOWKT("CWertsendungenTAB::OnOk ist nicht implementiert!")));
        }

        /// <summary>
        /// Turns a status string into an HTML img tag that points to a drawable under the writable
        /// app home, sized by PreferredIconSizeWebView. "200" and "100" map to the check-cross
        /// icon, "0" and "000" to the empty check, and anything else, including empty, to the KO
        /// icon.
        /// </summary>
        public class VE_STATUS_ToImageConverterWebView : Interfaces.IWkTypeConverter
        {
            private Interfaces.IWkGrafik grafikAdapter;
            public int posActTourPosition { get; private set; }

            public VE_STATUS_ToImageConverterWebView(Interfaces.IWkGrafik ga)
            {
                grafikAdapter = ga;
            }

            public string ConvertToString(int pos, Type type, string source)
            {
                int iconSize = WkEnvironment.Instance.PreferredIconSizeWebView;
                if (String.IsNullOrEmpty(source))
                {
                    return CWKLNG.NOWKT("<img src='file://") + JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome() 
                        + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_KO_WV)
                        + "' width='") + iconSize.ToString() + CWKLNG.NOWKT("' height='") + iconSize.ToString() + CWKLNG.NOWKT("' />");
                }
                else if (source == CWKLNG.NOWKT("200"))
                {
                    return CWKLNG.NOWKT("<img src='file://") + JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome() 
                        + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_LISTEN_CHECK_KREUZ_WV) 
                        + "' width='") + iconSize.ToString() + CWKLNG.NOWKT("' height='") + iconSize.ToString() + CWKLNG.NOWKT("' />");
                }
                else if (source == CWKLNG.NOWKT("100"))
                {
                    return CWKLNG.NOWKT("<img src='file://") + JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome()
                        + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_LISTEN_CHECK_KREUZ_WV)
                        + "' width='") + iconSize.ToString() + CWKLNG.NOWKT("' height='") + iconSize.ToString() + CWKLNG.NOWKT("' />");
                }
                else if (source == CWKLNG.NOWKT("000") || source == CWKLNG.NOWKT("0"))
                {
                    return CWKLNG.NOWKT("<img src='file://") + JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome()
                        + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_LISTEN_CHECK_LEER_WV)
                        + "' width='") + iconSize.ToString() + CWKLNG.NOWKT("' height='") + iconSize.ToString() + CWKLNG.NOWKT("' />");
                }

                return CWKLNG.NOWKT("<img src='file://") + JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome()
                        + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_KO_WV)
                        + "' width='") + iconSize.ToString() + CWKLNG.NOWKT("' height='") + iconSize.ToString() + CWKLNG.NOWKT("' />");
            }
            /// <summary>
            /// Same mapping as ConvertToString, but returns the image object from the graphics
            /// adapter instead of an HTML tag.
            /// </summary>
            public object Convert(int pos, Type type, string source)
            {
                if (String.IsNullOrEmpty(source))
                {
                    return grafikAdapter.GetImage(ObdemexIcons.IDI_KO);
                }
                else if (source == CWKLNG.NOWKT("200"))
                {
                    return grafikAdapter.GetImage(ObdemexIcons.IDI_LISTEN_CHECK_KREUZ);
                }
                else if (source == CWKLNG.NOWKT("100"))
                {
                    return grafikAdapter.GetImage(ObdemexIcons.IDI_LISTEN_CHECK_KREUZ);
                }
                else if (source == CWKLNG.NOWKT("000") || source == CWKLNG.NOWKT("0"))
                {
                    return grafikAdapter.GetImage(ObdemexIcons.IDI_LISTEN_CHECK_LEER);
                }
                return grafikAdapter.GetImage(ObdemexIcons.IDI_KO);
            }
        }

        /// <summary>
        /// Converter for the unloading rows. Its HTML mapping matches
        /// VE_STATUS_ToImageConverterWebView, while Convert returns the Lademittel image for every
        /// input.
        /// </summary>
        class Wertsendung_ToImageConverter : Interfaces.IWkTypeConverter
        {
            private Interfaces.IWkGrafik grafikAdapter;
            public Wertsendung_ToImageConverter(Interfaces.IWkGrafik ga)
            {
                grafikAdapter = ga;
            }
            public object Convert(int pos, Type type, string source)
            {
                return grafikAdapter.GetImage(ObdemexIcons.IDI_LADEMITTEL);
            }
            public string ConvertToString(int pos, Type type, string source)
            {
                int iconSize = WkEnvironment.Instance.PreferredIconSizeWebView;
                if (String.IsNullOrEmpty(source))
                {
                    return CWKLNG.NOWKT("<img src='file://") + JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome() 
                        + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_KO_WV)
                        + "' width='") + iconSize.ToString() + CWKLNG.NOWKT("' height='") + iconSize.ToString() + CWKLNG.NOWKT("' />");
                }
                else if (source == CWKLNG.NOWKT("200"))
                {
                    return CWKLNG.NOWKT("<img src='file://") + JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome() 
                        + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_LISTEN_CHECK_KREUZ_WV) 
                        + "' width='") + iconSize.ToString() + CWKLNG.NOWKT("' height='") + iconSize.ToString() + CWKLNG.NOWKT("' />");
                }
                else if (source == CWKLNG.NOWKT("100"))
                {
                    return CWKLNG.NOWKT("<img src='file://") + JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome()
                        + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_LISTEN_CHECK_KREUZ_WV)
                        + "' width='") + iconSize.ToString() + CWKLNG.NOWKT("' height='") + iconSize.ToString() + CWKLNG.NOWKT("' />");
                }
                else if (source == CWKLNG.NOWKT("000") || source == CWKLNG.NOWKT("0"))
                {
                    return CWKLNG.NOWKT("<img src='file://") + JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome()
                        + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_LISTEN_CHECK_LEER_WV)
                        + "' width='") + iconSize.ToString() + CWKLNG.NOWKT("' height='") + iconSize.ToString() + CWKLNG.NOWKT("' />");
                }
                return CWKLNG.NOWKT("<img src='file://") + JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome()
                        + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_KO_WV)
                        + "' width='") + iconSize.ToString() + CWKLNG.NOWKT("' height='") + iconSize.ToString() + CWKLNG.NOWKT("' />");
            }
        }

        /// <summary>
        /// Explicit tab-page member that forwards to the same base return logic as the IWkModalDlg
        /// member.
        /// </summary>
        bool Interfaces.IWkTabPage.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }

        /// <summary>
        /// Routes the interface's Dispose to this page's own Dispose.
        /// </summary>
        void Interfaces.IWkBasicDialog.Dispose()
        {
            Dispose();
        }
    }
}
