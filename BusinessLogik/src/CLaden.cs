/*
 * Shows the loading list for one tour position: the shipping units (Versandeinheiten) still to be
 * loaded and those already done. The list is built from one of several builders, chosen by INI
 * settings and the configured Firma, and shown as a native list, an icon web view or an HTML
 * template table. Scans, taps and quantity entries set a unit's loading status through
 * TourenUtils.UpdateVEStatus, and a rack (Gestell) barcode updates every unit in that rack.
 * Partial quantities are kept in the static m_TatsaechlichAngenommen and appear as extra rows
 * keyed VE_ID§§status. The page is never updated in place: RefreshDialog builds a new CLaden
 * through ShowDialog and disposes the old one, so state that must survive lives in static fields
 * or is copied across. Scanning is switched off once a foreground scan arrives and stays off until
 * a rebuild or enableScanning turns it back on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommonUtilities;
using Interfaces;
using WkDbInterface;
using JalreRio;


namespace BusinessLogik
{
    /*****************************
     * Versandeinheitsübersichten:
     * - Laden.cs
     *****************************/

    /// <summary>
    /// Anzeige noch ausstehender Positionen bzw. noch zu ladender VE's
    /// </summary>
	public class CLaden : CAbstractWebViewlDlg, IWkModalDlg, IWkProcTabPage, IWkTabPage, IWkBasicDialog
    {
        /// <summary>
        /// Grouping of the list. eKundenbezug groups by customer and eSortimentsBezug by
        /// assortment; each of these two has its own sort in GetLadenSortDaten and its own BEZUG
        /// text in InsertListLadenGestellWebView. eOhneBezug keeps TourenUtils' order and labels
        /// every row with the collective-list text.
        /// </summary>
        public enum AnzeigeModusListe
        {
            eOhneBezug,
            eKundenbezug,
            eSortimentsBezug
        }

        /// <summary>
        /// Starts as customer grouping. InsertList resets it to eOhneBezug whenever it builds a
        /// non-rack list, so a view chosen from the toolbar only holds for rack lists.
        /// </summary>
        private AnzeigeModusListe m_eAnzeigeModusListe = AnzeigeModusListe.eKundenbezug;

        /// <summary>
        /// Static, so every instance, the static helpers (SetzeStatus, ProcessTAB,
        /// SaveGeplRetoureVorhWare) and the rebuilt pages share one set of partial quantity
        /// changes. The constructor and ProcessMengeEingabe reload it when it belongs to another
        /// tour position. The list builders and the open-unit counts read it to split units into
        /// remainder rows and change rows.
        /// </summary>
        private static AUFTRAG_MENGEN_AENDERUNG m_TatsaechlichAngenommen;
        /// <summary>
        /// Volume passed to every fail sound in this page. Each constructor overwrites it from INI
        /// Scannen/Lautstaerke, with 80 as the default.
        /// </summary>
        private static int m_LautstaerkeFehlscannung = 80;
        /// <summary>
        /// Display time passed to the timed red and yellow scan message boxes. Each constructor
        /// reloads it from INI Scannen/ScanMsgTime, with 2 as the default.
        /// </summary>
        private static int m_ScanMsgTimeSek = 2;

        /// <summary>
        /// Shared empty-goods movement container. Within this class it is only handed out by
        /// GetPfandBewegungsdaten and emptied by ClearPfandBewegungsdaten.
        /// </summary>
        private static readonly CBewegungsdatenContainer<CLeergutBewegungsdatenItem> m_PfandBewegungsdatenContainer = new CBewegungsdatenContainer<CLeergutBewegungsdatenItem>();
        static long m_lLastTimeInsertListStart = 0;

        /// <summary>
        /// Vertical pixel offset saved by a long click, so that SelectThis can scroll the rebuilt
        /// tab back to it. Each scan, each normal click and each restore in SelectThis reset it to
        /// 0.
        /// </summary>
        private static int ScrollYpx = 0;

        /// <summary>
        /// Column name treated as the barcode column: it is the selected column in
        /// GetValidBarcodesFromDB and the filter column in GetVEIDOfBarcode.
        /// </summary>
        private String BarcodeDBBez = LNG.NOWKT("VE_BARCODE");
        /// <summary>
        /// Set only in HTML template mode. When it is null, OnClickHtmlTable returns at once, so
        /// native and web view lists never run the grouped UPDATE.
        /// </summary>
        WkSqlQueryKeyContainer m_SqlQueryKeyContainer = null;
        /// <summary>
        /// Row item decoded from the clicked HTML row key. It is kept in a field so that the status
        /// dialog callback can still fill the key placeholders of the UPDATE after the dialog
        /// closes.
        /// </summary>
        IWkDataItem m_SelectedHtmlItem;

        /// <summary>
        /// Read-only mode: no done button, no header, no order request, no scan listener, and
        /// clicks and long clicks do nothing.
        /// </summary>
        bool m_bShowOnly;
        /// <summary>
        /// Used by OnClickTable in the start depot when INI LadeStatusManuell is 1. When true, the
        /// next tap opens the status selection and clears the flag; while false, taps only open the
        /// article information. The constructor sets it true, and RefreshDialog and SelectThis copy
        /// the current value into the replacement page.
        /// </summary>
        bool m_bStatusManuell;
        /// <summary>
        /// Loading-block state set by the block listener and by MessageVerladungGesperrt. While
        /// true, scans are ignored, taps show the block message, and RefreshDialog does not
        /// re-enable scanning.
        /// </summary>
        bool m_bVerladungGesperrt;
        /// <summary>
        /// True exactly when the constructor received a non-empty HTML template, which ShowDialog
        /// supplies only in template mode.
        /// </summary>
        bool m_bUseHtmlTemplate;
        /// <summary>
        /// When true, InsertListLaden_2 builds the list from the INI layout lines and a long click
        /// opens the order positions. The constructor sets it false.
        /// </summary>
        bool m_bAnzeigeAuftragDetail;
        /// <summary>
        /// The value 2 selects the detail column set (description, barcode, order number / weight)
        /// in GetAuftragDetailSQL. Any other value uses the per-Firma columns.
        /// </summary>
        int m_AnzeigeAuftragDetail;
        string m_strTourPosID;
        /// <summary>
        /// When false, a scan of a unit that belongs to a rack is refused with a message; the rack
        /// barcode must be scanned instead.
        /// </summary>
        bool m_MischpaletteEinzelVerarbeitung;
        /// <summary>
        /// Rack barcodes of this tour position, loaded in InitializePage. A scanned barcode found
        /// in this list sets every unit of that rack. A VE_ID found in it sets the rack flag on
        /// UpdateVEStatus.
        /// </summary>
        List<string> m_hsSammelBarcodes;
        /// <summary>
        /// Scroll target set by the list builders. The flat lists count the open rows at the top of
        /// the list; the rack builders count each rack or change row they add with the index
        /// increment. ScrollToElement uses it after layout.
        /// </summary>
        int indexDerLetztenOffenenVE;
        /// <summary>
        /// Loading-block code of the tour position. Only values of 0 or more create the block label
        /// and its connection listener, and MessageVerladungGesperrt asks its release question only
        /// when it is 0.
        /// </summary>
        int m_iLadesperre;
        /// <summary>
        /// Set by InsertList for the grouping and quantity-change layouts. It must be set before
        /// InitializePage chooses between the icon list view and the plain list view, and it also
        /// decides how ScrollToElement scrolls.
        /// </summary>
        bool bUseWebview;
        /// <summary>
        /// Static row from the last native click. ScrollToElement clears it on the next build
        /// without scrolling to it.
        /// </summary>
        static IWkTableRowWrapper m_CurrentRow;
        /// <summary>
        /// Static VE_ID of the unit being scanned. The finish chain (missing barcodes, tracker
        /// number, photos) reads it from its callbacks, and ScrollToElement clears it.
        /// </summary>
        static string m_LastScannedVE_ID;
        /// <summary>
        /// VE_ID of the last tapped row, with any §§ suffix removed; DoFotos opens the photo dialog
        /// for it.
        /// </summary>
        string selected_VEID;

        /// <summary>
        /// Returns the shared quantity changes, which are null until the constructor or a quantity
        /// entry creates them.
        /// </summary>
        public static AUFTRAG_MENGEN_AENDERUNG GetGeplRetoureVorhWare()
        {
            return m_TatsaechlichAngenommen;
        }
        /// <summary>
        /// Writes the pending changes to the database when there are any, and returns the set, or
        /// null when there is none.
        /// </summary>
        public static AUFTRAG_MENGEN_AENDERUNG SaveGeplRetoureVorhWare()
        {
            if (m_TatsaechlichAngenommen != null)
            {
                m_TatsaechlichAngenommen.SaveInDB();
            }
            return m_TatsaechlichAngenommen;
        }
        /// <summary>
        /// Drops the shared changes. The next constructor with MengeAenderungArtikel set then
        /// reloads them from the database.
        /// </summary>
        public static void ClearMengenAenderung()
        {
            m_TatsaechlichAngenommen = null;
        }
        public static CBewegungsdatenContainer<CLeergutBewegungsdatenItem> GetPfandBewegungsdaten()
        {
            return m_PfandBewegungsdatenContainer;
        }
        public static void ClearPfandBewegungsdaten()
        {
            m_PfandBewegungsdatenContainer.Clear();
        }
        /// <summary>
        /// Factory used by RefreshDialog and SelectThis. With bUseHtmlTemplate it builds the row
        /// markup, the key columns, a grouped SELECT and a group UPDATE, and always uses customer
        /// grouping whatever mode is passed. Otherwise it only forwards the mode to the constructor
        /// with no template or query container.
        /// </summary>
        public static CLaden ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool showOnly, string strTourPosID,
            bool bUseHtmlTemplate, AnzeigeModusListe eAnzeigeModusListe)
        {
            if (bUseHtmlTemplate)
            {
                // Template files live in the TPL folder under the writable app home. The two
                // handlers below look up named sections there using the given prefix and suffix
                // pair with index 0.
                string strTemplateDir =
                    WkEnvironment.Instance.GetResidentWritableAppHome() + LNG.NOWKT("/") + LNG.NOWKT("TPL");
                bool requireResource = true;
                string index = LNG.NOWKT("0");

                string prefix = LNG.NOWKT("TPL_AUHTML_");
                string suffix = LNG.NOWKT("_") + index + LNG.NOWKT(".html");
                WkTemplateFileHandler hAuHtml = WkTemplateFileHandler.Create(strTemplateDir, requireResource, prefix, suffix);

                prefix = LNG.NOWKT("TPL_AUSQL_");
                suffix = LNG.NOWKT("_") + index + LNG.NOWKT(".txt");
                WkTemplateFileHandler hAuSql = WkTemplateFileHandler.Create(strTemplateDir, requireResource, prefix, suffix);
                // While bHardcoded is true, the markup and the SELECT below are used exactly as
                // written here. Only the UPDATE at the end is passed through hAuSql.GetContent,
                // with the built string as its fallback.
                bool bHardcoded = true;

                var iconSize = WkEnvironment.Instance.PreferredIconSizeWebView;
                var textSize = WkEnvironment.Instance.PreferredTextSizeWebView;

                // Template format: everything before the first CR holds the table attributes and
                // becomes the key string for the HTML generator; the rest is the row markup.
                // #NAME# placeholders match SELECT columns, #INTERNALCLICK(TR)# makes a row
                // clickable, and #TOGGLECOLOR# alternates the row colour.
                string strHtmlTemplate = LNG.NOWKT("width='100%' border='0' cellpadding='3' cellspacing='3'") +
                                         LNG.CRLF +
                                         LNG.NOWKT("<tr style='text-decoration : none; font-size: 16pt; background-color: #TOGGLECOLOR#' ") +
                                         LNG.NOWKT(" #INTERNALCLICK(TR)#") +
                                         LNG.NOWKT(" ><td border='1'>#MWHG# #TOURPOS_LFNR#</td><td border='1'>#VE_TOR# #ROW_NR#</td><td border='1'>#VE_LADEZONEBEZ#</td></tr>\n" +
                                                   "<tr style='text-decoration : none; font-size: 18pt; background-color: #TOGGLECOLOR#' ") +
                                         LNG.NOWKT(" #INTERNALCLICK(TR)#") +
                                         LNG.NOWKT(" ><td border='1'><img src='file://#EXTSTDAPPROOT#/Drawable/#IMGVEID_STATUS#' width='40' height='40' /></td><td border='1' colspan='2'>#TP_KDNR#: #VETM1_10#</td></tr>");

                if (!bHardcoded)
                {
                    strHtmlTemplate = hAuHtml.GetContent(LNG.NOWKT("LOAD"), strHtmlTemplate);
                }
                // Splits at the first CR. When p > 0 the text before it becomes the header. When p
                // == 0 the header stays empty and the template is kept. When p < 0 both stay as
                // they are. For example, "attrs\r\n<tr>…" gives p = 5, keys "attrs", and after
                // Trim the template "<tr>…".
                int p = strHtmlTemplate.IndexOf(LNG.CR);
                string strHtmlKeys = "";
                if (p > 0)
                {
                    strHtmlKeys = strHtmlTemplate.Substring(0, p).Trim();
                }
                if (p >= 0)
                {
                    strHtmlTemplate = strHtmlTemplate.Substring(p).Trim();
                }

                WkHtmlTableGenerator htmlGenerator = new WkHtmlTableGenerator(strHtmlKeys);

                // Same two-part format: the first line lists the key columns of each row, the rest
                // is the SELECT. Units are grouped by gate, MW/HG flag, loading zone, row and stop
                // number. Each TM column sum is rounded up and given at least 1 when it is
                // positive: a sum of 1.2 gives CAST(2.199) = 2, so "2 RB; ", and 0.3 gives
                // CAST(1.299) = 1. MIN(VE_LADEN_STATUS) decides the icon, so a single open unit
                // shows the whole group as open.
                string strSelectKeys = LNG.NOWKT("VE_TOR, VE_MW_HG, VE_LADEZONEBEZ, TOURPOS_LFNR, TP_KDNR, ROW_NR") +
                                       LNG.CRLF +
                                       LNG.NOWKT("SELECT VE_TOR, VE_MW_HG, VE_LADEZONEBEZ, TOURPOS_LFNR, MAX(TOURPOS_KDNR) AS TP_KDNR, ROW_NR,") +
                                       LNG.NOWKT("\r\nCASE VE_MW_HG ") +
                                       LNG.NOWKT(" WHEN 2 THEN 'HG' ELSE 'MW' END AS MWHG, ") +
                                       LNG.CRLF +
                                       LNG.NOWKT("   (CASE WHEN SUM(VE_TM_1) >0 THEN MAX((CASE WHEN SUM(VE_TM_1) >0 THEN 1 ELSE 0 END), CAST ((SUM(VE_TM_1) +0.999) AS INTEGER)) || ' RB; ' ELSE '' END) ") +
                                       LNG.NOWKT("|| (CASE WHEN SUM(VE_TM_2) >0 THEN MAX((CASE WHEN SUM(VE_TM_2) >0 THEN 1 ELSE 0 END), CAST ((SUM(VE_TM_2) +0.999) AS INTEGER)) || ' THERMO; ' ELSE '' END) ") +
                                       LNG.NOWKT("|| (CASE WHEN SUM(VE_TM_3) >0 THEN MAX((CASE WHEN SUM(VE_TM_3) >0 THEN 1 ELSE 0 END), CAST ((SUM(VE_TM_3) +0.999) AS INTEGER)) || ' Pal; ' ELSE '' END) ") +
                                       LNG.NOWKT("|| (CASE WHEN SUM(VE_TM_4) >0 THEN MAX((CASE WHEN SUM(VE_TM_4) >0 THEN 1 ELSE 0 END), CAST ((SUM(VE_TM_4) +0.999) AS INTEGER)) || ' TM4; ' ELSE '' END) ") +
                                       LNG.NOWKT("|| (CASE WHEN SUM(VE_TM_5) >0 THEN MAX((CASE WHEN SUM(VE_TM_5) >0 THEN 1 ELSE 0 END), CAST ((SUM(VE_TM_5) +0.999) AS INTEGER)) || ' TM5; ' ELSE '' END) ") +
                                       LNG.NOWKT("|| (CASE WHEN SUM(VE_TM_6) >0 THEN MAX((CASE WHEN SUM(VE_TM_6) >0 THEN 1 ELSE 0 END), CAST ((SUM(VE_TM_6) +0.999) AS INTEGER)) || ' TM6; ' ELSE '' END) ") +
                                       LNG.NOWKT("|| (CASE WHEN SUM(VE_TM_7) >0 THEN MAX((CASE WHEN SUM(VE_TM_7) >0 THEN 1 ELSE 0 END), CAST ((SUM(VE_TM_7) +0.999) AS INTEGER)) || ' TM7; ' ELSE '' END) ") +
                                       LNG.NOWKT("|| (CASE WHEN SUM(VE_TM_8) >0 THEN MAX((CASE WHEN SUM(VE_TM_8) >0 THEN 1 ELSE 0 END), CAST ((SUM(VE_TM_8) +0.999) AS INTEGER)) || ' TM8; ' ELSE '' END) ") +
                                       LNG.NOWKT("|| (CASE WHEN SUM(VE_TM_9) >0 THEN MAX((CASE WHEN SUM(VE_TM_9) >0 THEN 1 ELSE 0 END), CAST ((SUM(VE_TM_9) +0.999) AS INTEGER)) || ' TM9; ' ELSE '' END) ") +
                                       LNG.NOWKT("|| (CASE WHEN SUM(VE_TM_10)>0 THEN MAX((CASE WHEN SUM(VE_TM_10)>0 THEN 1 ELSE 0 END), CAST ((SUM(VE_TM_10)+0.999) AS INTEGER)) || ' LG; ' ELSE '' END) ") +
                                       LNG.NOWKT(" AS VETM1_10, ") +
                                       LNG.NOWKT("\r\nCASE MIN(VE_LADEN_STATUS) ") +
                                       LNG.NOWKT(" WHEN 0 THEN '" + grafikAdapter.WkResources.GetResource(PrabordBasePage.PrabordIcons.IDI_LISTEN_CHECK_LEER_WV) +
                                                                "' WHEN 200 THEN '" + grafikAdapter.WkResources.GetResource(PrabordBasePage.PrabordIcons.IDI_LISTEN_CHECK_KREUZ_WV) +
                                                                "' ELSE '" + grafikAdapter.WkResources.GetResource(PrabordBasePage.PrabordIcons.IDI_KO_WV) + "' END AS IMGVEID_STATUS, ") +
                                       LNG.NOWKT("\r\nCASE MIN(VE_LADEN_STATUS) ") +
                                       LNG.NOWKT(" WHEN 0 THEN 'white' WHEN 200 THEN 'green' ELSE 'red' END AS STATUSCOLOR ") +
                                       LNG.NOWKT("\r\nFROM Versandeinheit ") +
                                       LNG.NOWKT(" INNER JOIN Tourstation ON Versandeinheit.VE_ID_TOURPOS_ENTLADEN = Tourstation.TOURPOS_ID ") +
                                       LNG.NOWKT(" WHERE Versandeinheit.VE_ID_TOURPOS_LADEN = '#VE_ID_TOURPOS_LADEN#' ") +
                                       LNG.NOWKT(" GROUP BY Versandeinheit.VE_TOR, Versandeinheit.VE_MW_HG, Versandeinheit.VE_LADEZONEBEZ, Versandeinheit.ROW_NR,") +
                                       LNG.NOWKT(" Tourstation.TOURPOS_LFNR ") +
                                       LNG.NOWKT(" ORDER BY Versandeinheit.VE_MW_HG, Tourstation.TOURPOS_LFNR DESC, Versandeinheit.VE_TOR");
                if (!bHardcoded)
                {
                    strSelectKeys = hAuSql.GetContent(LNG.NOWKT("LOAD_SELECT"), strSelectKeys);
                }
                // Splits the SELECT text like the markup above. When there is no CR, strSetKeys
                // stays empty and the whole text is the query.
                p = strSelectKeys.IndexOf(LNG.CR);
                string strSetKeys = "";
                if (p > 0)
                {
                    strSetKeys = strSelectKeys.Substring(0, p).Trim();
                }

                // The generator turns the values of these key columns into the string that each
                // HTML row sends back when clicked. DecodeKey in OnClickHtmlTable turns that
                // string back into an item.
                DefaultKeyGenerator keyGenerator = new DefaultKeyGenerator(LNG.NOWKT("html-laden"),
                    WkUtil.ToTrimmedStringArray(strSetKeys, ','));


                string strSelect;
                if (p < 0)
                {
                    strSelect = strSelectKeys;
                }
                else
                {
                    strSelect = strSelectKeys.Substring(p).Trim();
                }
                // Inserts the tour position into the WHERE literal; the grouped query has no other
                // parameters.
                strSelect = strSelect.Replace(LNG.SHARP + LNG.NOWKT("VE_ID_TOURPOS_LADEN") + LNG.SHARP, strTourPosID);

                // Updates every unit of one clicked group: it matches the group columns, and the
                // stop through a subquery on TOURPOS_LFNR. The status, assignment type and time
                // placeholders are filled in OnClickHtmlTable, and the key placeholders by the
                // container's GetUpdate.
                string strPrimaryKeyUpdate = LNG.NOWKT("UPDATE Versandeinheit SET VE_LADEN_STATUS=#VE_LADEN_STATUS#,VE_ZUORDNUNG_ART=#VE_ZUORDNUNG_ART#,VE_LADEN_ZEIT=#VE_LADEN_ZEIT# ") +
                                             LNG.NOWKT(" WHERE VE_TOR='#VE_TOR#' AND VE_MW_HG='#VE_MW_HG#' AND VE_LADEZONEBEZ='#VE_LADEZONEBEZ#' AND ROW_NR='#ROW_NR#' ") +
                                             LNG.NOWKT(" AND VE_ID_TOURPOS_ENTLADEN IN (SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_LFNR=#TOURPOS_LFNR#)");
                strPrimaryKeyUpdate = hAuSql.GetContent(LNG.NOWKT("LOAD_UPDATE"), strPrimaryKeyUpdate);

                return new CLaden(grafikAdapter, parent, showOnly, strTourPosID, strHtmlTemplate, htmlGenerator,
                    new WkSqlQueryKeyContainer(keyGenerator, strSelect, strPrimaryKeyUpdate), 
                    AnzeigeModusListe.eKundenbezug);
            }
            // Non-template mode: no markup, generator or query container, so InitializePage takes
            // the InsertList path with the requested grouping.
            return new CLaden(grafikAdapter, parent, showOnly, strTourPosID, null, null, null, eAnzeigeModusListe);
        }
        /// <summary>
        /// True once InsertList has counted no open units or racks. offenCount only changes when
        /// the list is rebuilt.
        /// </summary>
        public bool Finished()
        {
            return offenCount <= 0;
        }
        /// <summary>
        /// Click on an HTML group row. It decodes the row key, shows the group's key values as the
        /// label of a status dialog, and on OK writes the chosen status to every unit of the group
        /// with manual assignment and the current time. Show-only mode and non-template lists
        /// ignore the click.
        /// </summary>
        protected void OnClickHtmlTable(object sender, EventArgs e)
        {
            if (m_bShowOnly) return;
            IWkGrafikElement table = (IWkGrafikElement) sender;
            if (m_SqlQueryKeyContainer == null) return;
            // The first string of the event is the URL-escaped key written by the key generator.
            string strKey = Uri.UnescapeDataString(((WkStringArrEventArgs) e).StrArray[0]);

            m_SelectedHtmlItem = m_SqlQueryKeyContainer.KeyGenerator.DecodeKey(strKey);

            // Fallback label, used when the generator has no key columns.
            string strRow = LNG.DE(LNG.WKT_(73033));
            string[] strVerderungsKeys = m_SqlQueryKeyContainer.KeyGenerator.Keys;
            if (strVerderungsKeys != null && strVerderungsKeys.Length > 0)
            {
                // Joins the key values with ", ". With keys VE_TOR, VE_MW_HG and values 3, 1, the
                // label reads "3, 1".
                strRow = m_SelectedHtmlItem.GetString(strVerderungsKeys[0]);
                for (int i = 1; i < strVerderungsKeys.Length; i++)
                {
                    strRow += LNG.NOWKT(", ") + m_SelectedHtmlItem.GetString(strVerderungsKeys[i]);
                }
            }

            bool bStatusFuerAlle = false;
            CVEStatusAuswahl.ShowDialog(m_GrafikAdapter, this, LNG.DE("Artikel") + LNG.COLONBL + strRow, true, bStatusFuerAlle, false, false)
                .DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
                {
                    // Cancel returns without a refresh. OK runs the UPDATE and returns with a
                    // refresh, so the rebuilt table shows the new group icon.
                    if (r.Status == WkModalDlgResult.CANCEL)
                    {
                        s.ReturnToParent(false);
                        return;
                    }
                    CVEStatusAuswahl dlg = (CVEStatusAuswahl) s;
                    if (r.Status == WkModalDlgResult.OK)
                    {
                        int iStatus = dlg.m_iStatusID;
                        int iZuordnungArt = TOURVE_SCANBARCODE.ZUORD_MANUELL;

                        var args = new List<object>();
                        // GetUpdate fills the key placeholders from the decoded item and collects
                        // parameters in args. The three remaining placeholders are replaced by
                        // plain text and the statement runs with those arguments.
                        string update = m_SqlQueryKeyContainer.GetUpdate(m_SelectedHtmlItem, args);
                        update = update.Replace(LNG.NOWKT("#VE_ZUORDNUNG_ART#"), iZuordnungArt.ToString())
                            .Replace(LNG.NOWKT("#VE_LADEN_ZEIT#"), 
                            CWkDbConnection.DATETIME_NOW)
                            .Replace(LNG.NOWKT("#VE_LADEN_STATUS#"), iStatus.ToString());

                        CDbCursorSql h = new CDbCursorSql();
                        h.SQLExecute(update, args.ToArray());

                        s.ReturnToParent(true);
                    }
                });
        }



		/// <summary>
		/// The base dialog receives the template, generator and query container. The body prepares
		/// the shared quantity changes, reads the scan settings, stores the arguments and builds
		/// the page last.
		/// </summary>
		public CLaden(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool showOnly, string strTourPosID, string htmlTemplate,
            IWkHtmlGenerator htmlGenerator, WkSqlQueryKeyContainer queryKeyContainer, AnzeigeModusListe eAnzeigeModusListe) : base(grafikAdapter, parent, 330, htmlTemplate, htmlGenerator, queryKeyContainer, false)
        {

            // When quantity changes per article are enabled, the shared change set must belong to
            // the current setup tour position. It is reloaded from the database only when it is
            // missing or was made for another tour position, so changes kept across a rebuild
            // survive.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(LNG.NOWKT("Tour-/Tourpositionsmerkmale"), 
                    LNG.NOWKT("MengeAenderungArtikel"), 0) != 0)
            {
                // When we arrive here after another dialog has been closed and this dialog is shown again,
                // we must use the loaded data from the DB
                if (m_TatsaechlichAngenommen == null || m_TatsaechlichAngenommen.TourPosID != CBcSetup.Instance.m_strTourPosID)
                {
                    // Load from DB
                    m_TatsaechlichAngenommen = AUFTRAG_MENGEN_AENDERUNG.GetCreateLaden(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
                }
                // Otherwise use the amounts before the dialog has been left
            }

            // Read again for every instance, so a rebuilt page picks up changed scan settings.
            m_LautstaerkeFehlscannung = WkSessionData.Instance.INI_System.GetInt(LNG.NOWKT("Scannen"),
                                                                                 LNG.NOWKT("Lautstaerke"), 80);
            m_ScanMsgTimeSek = WkSessionData.Instance.INI_System.GetInt(LNG.NOWKT("Scannen"),
                                                                        LNG.NOWKT("ScanMsgTime"), 2);
            // All fields used by InitializePage are set before it runs, because it builds the
            // list, the toolbar and the scan listener from them.
            m_bShowOnly = showOnly;
            m_strTourPosID = strTourPosID;
            TabName = LNG.DE("Laden");
            m_bUseHtmlTemplate = !string.IsNullOrEmpty(htmlTemplate);
            m_bAnzeigeAuftragDetail = false;
            m_SqlQueryKeyContainer = queryKeyContainer;
            m_eAnzeigeModusListe = eAnzeigeModusListe;
            m_bStatusManuell = true;
            InitializePage();
        }

        /// <summary>
        /// Text für die Tabseite der Ladeliste.
        /// </summary>
        public string TabName { get; private set; }
        /// <summary>
        /// Count of running Versandeinheiten
        /// </summary>
        public int offenCount { get; private set; }

        /// <summary>
        /// Total used by textOffenAnz: the number of sort entries in the rack lists, or all units
        /// of the tour position in the flat lists.
        /// </summary>
        public int ItemCount { get; private set; } // gesamt anzahl in der liste

        #region IWkModalDlg Members
        /// <summary>
        /// Stores the callback that Done and Cancel report to and returns this page. RefreshDialog
        /// and SelectThis pass the same callback to the replacement page, so the original caller
        /// still gets the result.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
		    m_ModalEvent = weiter;
            return this;
        }

        #endregion

        /// <summary>
        /// Parent callback. It must be set before Done or Cancel runs, otherwise they show an error
        /// and return to the parent without a result.
        /// </summary>
        IWkModalDlgEventHandler m_ModalEvent;
        /// <summary>
        /// Row count of the table last built by InsertList, or 0 when there is no table.
        /// </summary>
        int dtcount;
        IWkGrafikElement m_Table = null;
        IWkListAdapter<DataRow> m_Rows = null;
        /// <summary>
        /// True when InsertList found no open units or racks.
        /// </summary>
        bool m_bLadenErledigt = false;
        /// <summary>
        /// First VE_ID of the list. Only the flat and planned-return builders set it;
        /// GetLabelAuftrPackst chooses the list caption from its first letter.
        /// </summary>
        string m_ErsteVeIDinDerListe = null;

        /// <summary>
        /// Adds the block label once per tour position with a block code of 0 or more. It calls the
        /// listener once right away so the label gets its first text, then registers the listener
        /// with the connection scheduler for later changes. It returns early when the scheduler
        /// already holds this listener.
        /// </summary>
        void SetLadesperreLabel()
        {
            if (m_iLadesperre >= 0)
            {
                // Already attached?
                if (WkScheduler<WkVerbindungsStatus>.Instance.Contains(VerbindusgstatusListener))
                {
                    return;
                }
                WkElementProperties prop = WkElementProperties.CreateSize(1d);
                prop.SetTextColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Red));
                prop.SetTextSize(14);
                prop.SetFontStyle(LNG.NOWKT("Bold"));
                // The label's initial text is replaced by the first listener call just below.
                AddLabel(LNG.NOWKT("IDC_TEXT_LADESPERRE"), BelowPreviousElement, prop, "init text", NullWkEventHandler);

                VerbindusgstatusListener(null);
                WkScheduler<WkVerbindungsStatus>.Instance.AddListener(VerbindusgstatusListener);
            }
        }

        /// <summary>
        /// Decides from the block code whether loading is allowed. In the allowed branch it clears
        /// the block, re-enables scanning and turns the label dark green. In the blocked branch it
        /// sets the block, removes scanning, shortens the ping time and shows the reason in red.
        /// Calls are ignored once the page instance is invalid.
        /// </summary>
        void VerbindusgstatusListener(WkVerbindungsStatus status)
        {
            if (InstanceIsInvalid) return;
            
            CAktionenZiel.VerarbeiteLadesperre(null, m_iLadesperre,
                delegate(object s, EventArgs r)
                {
                    m_bVerladungGesperrt = false;
                    enableScanning();
                    // If the page has been rebuilt without the label, only the block flag and the
                    // scanning state change.
                    if (!ExistsElement(LNG.NOWKT("IDC_TEXT_LADESPERRE")))
                    {
                        return;
                    }
                    // Label writes are posted to the UI thread, and any error from them is
                    // swallowed so the state change above still stands.
                    m_GrafikAdapter.RunOnUiThread(() =>
                    {
                        // Thread-safety
                        try
                        {
                            IWkHasText wkTextElement = (IWkHasText) GetElement(LNG.NOWKT("IDC_TEXT_LADESPERRE"));
                            wkTextElement.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkGreen));
                            wkTextElement.Text = LNG.DE("Verladung möglich");
                        }
                        catch {}
                    });
                },
                delegate(object s, EventArgs r)
                {
                    if (InstanceIsInvalid) return;
                    
                    // The blocked branch changes nothing unless the label exists, so a page
                    // without a block label stays unblocked.
                    if (!ExistsElement(LNG.NOWKT("IDC_TEXT_LADESPERRE"))) return;
                    
                    m_bVerladungGesperrt = true;
                    disableScanning();
                    // Sets the service ping time to 15 while blocked. DieseAufgabeErledigt later
                    // restores the INI Server/pingtime value, which defaults to 120.
                    PrabordService.Instance.SetNewPingTime(15);
                    string strMsg = string.Empty;
                    try
                    {
                        // The reason is the first string of the event arguments. Any cast or index
                        // error leaves the empty message.
                        strMsg = ((WkStringArrEventArgs)r).StrArray[0];
                    }
                    catch{}

                    m_GrafikAdapter.RunOnUiThread(() =>
                    {
                        // A null message is replaced by a fixed text; any other message is trimmed
                        // before it is shown.
                        if (strMsg == null)
                        {
                            strMsg = "Test null";
                        }
                        else
                        {
                            strMsg = strMsg.Trim();
                        }
                        // Thread-safety
                        try
                        {
                            IWkHasText wkTextElement = (IWkHasText) GetElement(LNG.NOWKT("IDC_TEXT_LADESPERRE"));
                            wkTextElement.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Red));
                            wkTextElement.Text = strMsg;
                        }
                        catch {}
                    });
                });
        }


        /// <summary>
        /// The loading list IDC_LADEN (a web view for the rack and quantity-change layouts, a
        /// list of units otherwise, or the HTML template list), the loading-block line, the
        /// views of the list in the toolbar and the done button; scans go to OnProcessScanning.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(TabName);

            // The rack barcodes and the block code must be loaded before the toolbar, the list and
            // the label are built, because the scan and click paths read them.
            m_hsSammelBarcodes = TourenUtils.GetSammelBarcodes(true, m_strTourPosID);
            m_iLadesperre = TourenUtils.GetTourposSperrKenzeichen(CBcSetup.Instance.m_strTourID, m_strTourPosID);

            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(LNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            // The done button, the header and the order request button exist only in edit mode.
            if (!m_bShowOnly)
            {
                AddTopButton(LNG.DE(LNG.WKT_(9766)), new WkEventHandler(DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe), true);
                SetHeader();
                AddMenueBarItem(PrabordIcons.IDI_NEU, VISIBLE, CWKLNG.NOWKT("OnAuftragAnfordern"), new EventHandler(OnAuftragAnfordern));
            }
            AddMenueBarItem(PrabordIcons.IDI_KUNDE, VISIBLE, CWKLNG.NOWKT("OnAnsichtKundenbezug"), new EventHandler(OnAnsichtKundenbezug));
            // The assortment view button appears only when at least one unit of the tour position
            // has an assortment id above 0.
            if (ExistsSortimente())
            {
                AddMenueBarItem(PrabordIcons.IDI_SORT_ASC, VISIBLE, CWKLNG.NOWKT("OnAnsichtSortimentsbezug"), new EventHandler(OnAnsichtSortimentsbezug));
            }
            AddMenueBarItem(PrabordIcons.IDI_LADEN, VISIBLE, CWKLNG.NOWKT("OnAnsichtOhnesbezug"), new EventHandler(OnAnsichtOhnesbezug));

            // Added before the list so that, with BelowPreviousElement, the block line sits above
            // it.
            SetLadesperreLabel();

            if (m_bUseHtmlTemplate)
            {
                FillListUsingHtmlTemplate(OnClickHtmlTable);
            }
            else
            {
                // InsertList sets bUseWebview, so it must run before the view type is chosen
                // below.
                WkDataTable dt = InsertList();
                WkEventHandler evh = new WkEventHandler(OnClickTable, null, OnLongClickTable);
                // Each row is keyed by its VE_ID; the click handlers get that key, or a virtual §§
                // key, from the event or the row tag.
                m_Rows = CreateDataRowList(dt, evh, new string[] { LNG.NOWKT("VE_ID") });
                if (bUseWebview)
                {
                    // The icon list reads the columns VE_ID, VE_LADEN_STATUS (an img tag in web
                    // view tables) and TEXT from the built table.
                    m_Table = AddIconListView(LNG.NOWKT("IDC_LADEN"), BelowPreviousElement, WkElementProperties.CreateSize(),
                        new WkElementContent(GetLabelAuftrPackst()), m_Rows, evh, LNG.NOWKT("VE_ID"), LNG.NOWKT("VE_LADEN_STATUS"), LNG.NOWKT("TEXT"));
                }
                else
                {
                    m_Table = AddListView(LNG.NOWKT("IDC_LADEN"), BelowPreviousElement, WkElementProperties.CreateSize(),
                        new WkElementContent(GetLabelAuftrPackst()), m_Rows);
                }
            }

            // Layout must be done before scrolling, so that the list element exists when
            // ScrollToElement looks it up.
            ResumePageLayout(RootElement);

            if (!m_bUseHtmlTemplate)
            {
                // Scrolls to the open-row count. In the web view that count is used directly as
                // the y position.
                ScrollToElement(indexDerLetztenOffenenVE);
            }
            // A blocked page gets no scan listener here; the block listener or the release
            // question adds it later through enableScanning.
            if (!m_bShowOnly && !m_bVerladungGesperrt)
            {
                AddScanListener(OnProcessScanning);
            }
        }

        /// <summary>
        /// Only the visible tab listens for scans: leaving the tab removes the listener, and
        /// selecting it again in edit mode adds it back.
        /// </summary>
        public void OnUnselectTabpage()
        {
            RemoveScanListener();
        }

        public void OnSelectTabpage()
        {
            if (!m_bShowOnly)
            {
                AddScanListener(OnProcessScanning);
            }
        }

        /// <summary>
        /// Returns true as soon as one unit of the setup tour position has an assortment id above
        /// 0. The cursor is disposed by the using block on both exits.
        /// </summary>
        private bool ExistsSortimente()
        {
            string strQuery =
                string.Format(LNG.NOWKT("SELECT VE_SORTIMENT_ID FROM Versandeinheit" +
                                        " WHERE VE_ID_TOURPOS_LADEN = '{0}' AND VE_SORTIMENT_ID>0"),
                    CBcSetup.Instance.m_strTourPosID);

            using (CDbCursorSql db = new CDbCursorSql())
            {
                db.Open(strQuery);
                if (db.MoveFirst())
                {
                    return true;
                }
            }
            return false;
        }



        /// <summary>
        /// Each view button only sets the grouping and rebuilds. RefreshDialog creates a new page
        /// through ShowDialog and SelectThis with the new mode.
        /// </summary>
        public void OnAnsichtKundenbezug(object sender, EventArgs args)
        {
            m_eAnzeigeModusListe = AnzeigeModusListe.eKundenbezug;
            RefreshDialog();
        }
        public void OnAnsichtSortimentsbezug(object sender, EventArgs args)
        {
            m_eAnzeigeModusListe = AnzeigeModusListe.eSortimentsBezug;
            RefreshDialog();
        }
        public void OnAnsichtOhnesbezug(object sender, EventArgs args)
        {
            m_eAnzeigeModusListe = AnzeigeModusListe.eOhneBezug;
            RefreshDialog();
        }
        /// <summary>
        /// Chooses the list builder. With INI LadedialogGruppierung = 1, or one configured Firma
        /// value, it always uses the rack web view. Otherwise the quantity-change setting loads the
        /// sort data and switches to the web view. Non-rack lists use the planned-return web view
        /// for three Firma values, or the flat lists when no web view is set. Rack lists use the
        /// web view or the native rack list. Each branch sets dtcount, ItemCount and offenCount.
        /// </summary>
        WkDataTable InsertList()
        {
            WkDataTable dt = new WkDataTable();
            List<DB_LADEN_SORT_DATEN> lstLadenSortDaten = null;
            if (WkSessionData.Instance.INI_Ablauf.GetInt(LNG.NOWKT("Tour-/Tourpositionsmerkmale"), 
                    LNG.NOWKT("LadedialogGruppierung"), 0) == 1
                || WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("CYRIVIK"))
            {
                bUseWebview = true;
                bool isNotGestell = false;
                // TourenUtils sets isNotGestell through the reference, but this branch ignores it
                // and always builds the rack web view.
                lstLadenSortDaten = GetLadenSortDaten(m_strTourPosID, m_eAnzeigeModusListe, ref isNotGestell);

                int anzahlOffeneGestelle;
                dt = InsertListLadenGestellWebView(lstLadenSortDaten, out anzahlOffeneGestelle);
                // Counts distinct open racks plus open single units, not open units.
                offenCount = anzahlOffeneGestelle;

                dtcount = 0;
                if (dt != null)
                {
                    dtcount = dt.Rows.Count;
                }

                ItemCount = lstLadenSortDaten.Count;
            }
            else
            {
                // The first assumption is "no racks"; only the quantity-change branch asks
                // TourenUtils whether racks exist.
                bool isNotGestell = true;
                if (WkSessionData.Instance.INI_Ablauf.GetInt(LNG.NOWKT("Tour-/Tourpositionsmerkmale"), 
                        LNG.NOWKT("MengeAenderungArtikel"), 0) != 0)
                {
                    bUseWebview = true;
                    isNotGestell = false;
                    lstLadenSortDaten = GetLadenSortDaten(m_strTourPosID, m_eAnzeigeModusListe, ref isNotGestell);
                }
                if (WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("LANRIRIO") 
                    || WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("DALMEDOR")
                    || WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("CALMEVIA"))
                {
                    // For these three Firma values racks are shown only in the start depot; at any
                    // other stop the list is handled as non-rack, whatever the sort data reported.
                    if (!TourenUtils.IstStartLager(m_strTourPosID)) // kann nur im Start Lager vorkommen
                    {
                        isNotGestell = true;
                    }
                }
                if (isNotGestell)
                {
                    // Non-rack lists have no grouping, so the mode is reset; a view picked in the
                    // toolbar is overwritten here on every rebuild.
                    m_eAnzeigeModusListe = AnzeigeModusListe.eOhneBezug;
                    if (WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("LANRIRIO")
                        || WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("DALMEDOR")
                        || WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("CALMEVIA"))
                    {
                        dt = InsertListLadenGeplRetoureWebView(m_strTourPosID);
                    }
                    else if (!bUseWebview)
                    {
                        if (m_bAnzeigeAuftragDetail)
                        {
                            dt = InsertListLaden_2(m_strTourPosID);
                        }
                        else
                        {
                            dt = InsertListLaden(m_strTourPosID);
                        }
                    }
                    dtcount = 0;
                    if (dt != null)
                    {
                        dtcount = dt.Rows.Count;
                    }

                    // Flat lists count units in the database. The open count also takes the shared
                    // quantity changes into account.
                    ItemCount = TourenUtils.GetAnzahlAlleVersandeinheiten(true, m_strTourPosID);
                    offenCount = TourenUtils.GetAnzahlOffeneVersandeinheiten(true, m_strTourPosID, m_TatsaechlichAngenommen);
                }
                else
                {
                    int anzahlOffeneGestelle;
                    if (bUseWebview)
                    {
                        dt = InsertListLadenGestellWebView(lstLadenSortDaten, out anzahlOffeneGestelle);
                    }
                    else
                    {
                        dt = InsertListLadenGestell(lstLadenSortDaten, out anzahlOffeneGestelle);
                    }
                    offenCount = anzahlOffeneGestelle;

                    dtcount = 0;
                    if (dt != null)
                    {
                        dtcount = dt.Rows.Count;
                    }

                    ItemCount = lstLadenSortDaten.Count;
                }
            }
            // Marks loading as done when nothing is open, using the count from whichever branch
            // ran.
            m_bLadenErledigt = (offenCount == 0);
            // Rewinds the table so that CreateDataRowList starts at the first row.
            dt.MoveFirst();
            return dt;
        }

        /// <summary>
        /// Gets the sort data from TourenUtils, which also sets isNotGestell, then sorts it for
        /// customer or assortment grouping; eOhneBezug keeps the order from TourenUtils. In both
        /// sorts, open entries (status 0) come first.
        /// </summary>
        private static List<DB_LADEN_SORT_DATEN> GetLadenSortDaten(string strTourposId, AnzeigeModusListe eAnzeigeModusListe, ref bool isNotGestell)
        {
            List<DB_LADEN_SORT_DATEN> retList = TourenUtils.GetLadenSortDaten(strTourposId, eAnzeigeModusListe, ref isNotGestell);
            if (eAnzeigeModusListe ==  AnzeigeModusListe.eKundenbezug)
            {
                retList.Sort((x, y) =>
                {
                    // Offene Aufträge nach oben
                    int compVal = (x.iStatus != 0 && y.iStatus != 0) || (x.iStatus == 0 && y.iStatus == 0)
                        ? 0
                        : x.iStatus == 0 ? -1 : 1;
                    if (compVal != 0)
                    {
                        return compVal;
                    }

                    // The customer number decides when x has one; a non-null string compares
                    // greater than null, so "123" against null gives 1. When x has no number,
                    // Name1 and then Name2 decide instead.
                    if (x.strTOURPOS_KdNr != null)
                    {
                        compVal = x.strTOURPOS_KdNr.CompareTo(y.strTOURPOS_KdNr);
                        if (compVal != 0)
                        {
                            return compVal;
                        }
                    }
                    else
                    {
                        if (x.strTOURPOS_Name1 != null)
                        {
                            compVal = x.strTOURPOS_Name1.CompareTo(y.strTOURPOS_Name1);
                            if (compVal != 0)
                            {
                                return compVal;
                            }
                        }

                        if (x.strTOURPOS_Name2 != null)
                        {
                            compVal = x.strTOURPOS_Name2.CompareTo(y.strTOURPOS_Name2);
                            if (compVal != 0)
                            {
                                return compVal;
                            }
                        }
                    }

                    // Then the rack barcode, the unit barcode and VE_ID break the remaining ties
                    // in that order, so entries of one rack stay together.
                    if (x.strVE_BarcodeGestell != null)
                    {
                        compVal = x.strVE_BarcodeGestell.CompareTo(y.strVE_BarcodeGestell);
                        if (compVal != 0)
                        {
                            return compVal;
                        }
                    }

                    if (x.strBarcode != null)
                    {
                        compVal = x.strBarcode.CompareTo(y.strBarcode);
                        if (compVal != 0)
                        {
                            return compVal;
                        }
                    }

                    return x.strVE_ID.CompareTo(y.strVE_ID);
                });
            }

            if (eAnzeigeModusListe ==  AnzeigeModusListe.eSortimentsBezug)
            {
                retList.Sort((x, y) =>
                {
                    // Offene Aufträge nach oben
                    int compVal = (x.iStatus != 0 && y.iStatus != 0) || (x.iStatus == 0 && y.iStatus == 0)
                        ? 0
                        : x.iStatus == 0 ? -1 : 1;
                    if (compVal != 0)
                    {
                        return compVal;
                    }

                    // Assortment grouping orders by assortment name, then customer number, rack
                    // barcode, barcode and VE_ID.
                    compVal = x.strSortimentName.CompareTo(y.strSortimentName);
                    if (compVal != 0)
                    {
                        return compVal;
                    }

                    compVal = x.strTOURPOS_KdNr.CompareTo(y.strTOURPOS_KdNr);
                    if (compVal != 0)
                    {
                        return compVal;
                    }

                    compVal = x.strVE_BarcodeGestell.CompareTo(y.strVE_BarcodeGestell);
                    if (compVal != 0)
                    {
                        return compVal;
                    }

                    compVal = x.strBarcode.CompareTo(y.strBarcode);
                    if (compVal != 0)
                    {
                        return compVal;
                    }

                    return x.strVE_ID.CompareTo(y.strVE_ID);
                });
            }
            return retList;
        }

        /// <summary>
        /// Counter text "done/total caption". With ItemCount 10 and offenCount 3 it gives "7", a
        /// slash, "10", a blank and the caption.
        /// </summary>
        private string textOffenAnz(string auve_label)
		{
		    int currentVE = ItemCount - offenCount;
            return currentVE + LNG.SLASH + ItemCount + LNG.BL + auve_label;
		}

		/// <summary>
		/// Chooses the list caption from the first VE_ID's prefix: "A" gives the parcel caption,
		/// "V" the packaging caption, anything else an empty caption. The rack builders leave
		/// m_ErsteVeIDinDerListe null, so their lists have no caption.
		/// </summary>
		private string GetLabelAuftrPackst()
		{
			string auve_label = "";
		    if (!string.IsNullOrEmpty(m_ErsteVeIDinDerListe))
		    {
                if (m_ErsteVeIDinDerListe.StartsWith(LNG.NOWKT("A")))
                {
                    auve_label = LNG.DE("Packstücke");
                }
                else if (m_ErsteVeIDinDerListe.StartsWith(LNG.NOWKT("V")))
                {
                    auve_label = LNG.DE("Verpackungen");
                }
		    }
            
            return auve_label;
		}

		/// <summary>
		/// In the web view the value is used directly as the y position. SelectThis passes the
		/// saved pixel offset, and InitializePage passes the open-row count. In the native list
		/// bHighlight is false, so nothing scrolls: the method only clears the remembered row, or
		/// lowers the index by one (not below 0) and clears the last scanned id.
		/// </summary>
		private int ScrollToElement(int indexDerLetztenOffenenVE)
		{
            if (bUseWebview)
            {
                IWkScroll webView = (IWkScroll)m_GrafikAdapter.GetElement(LNG.NOWKT("IDC_LADEN"));
                if (webView != null)
                {
                    webView.ScrollTo(0, indexDerLetztenOffenenVE);
                }
                return indexDerLetztenOffenenVE;
            }

		    bool bHighlight = false;
            if (m_CurrentRow != null)
            {
                if (bHighlight)
                {
                    m_CurrentRow.ScrollToThisElement(m_Table, 1);
                }
                m_CurrentRow = null;
            }
            else if(!string.IsNullOrEmpty(m_LastScannedVE_ID))
            {
                // Example: index 3 becomes 2, and index 0 becomes -1 and is clamped back to 0.
                indexDerLetztenOffenenVE--;
                if (indexDerLetztenOffenenVE < 0)
                {
                    indexDerLetztenOffenenVE = 0;
                }
                if (bHighlight)
                {
                    ((IWkCanScrollTo)m_Table).ScrollToPosition(indexDerLetztenOffenenVE);
                }
                m_LastScannedVE_ID = null;
            }
		    return indexDerLetztenOffenenVE;
		}

		/// <summary>
		/// Only rebuilds the page, so counter and list always change together.
		/// </summary>
		private void RefreshCounterUList()
		{
			RefreshDialog();
		}

		private void disableScanning()
		{
			RemoveScanListener();
		}

		/// <summary>
		/// Shows the tab action bar again before adding the scan listener; show-only pages never
		/// get a listener. The block flag is not checked here, so callers must check it first.
		/// </summary>
		private void enableScanning()
		{
            RecreateTabActionBar();
            if (!m_bShowOnly)
            {
                AddScanListener(OnProcessScanning);
            }
		}

        /// <summary>
        /// Test code to show batch scanning.
        /// </summary>
        private void TestBatchScanning()
        {
            // Describes the loading task for the batch path: the status column VE_LADEN_STATUS,
            // the tour position column VE_ID_TOURPOS_LADEN, and INI Aktionen/STATUS_LADEN with 200
            // as the default target status.
            DTO_Aufgabe dtoAufgabe = new DTO_Aufgabe
            {
                AufgabenName = LNG.NOWKT("LADEN"),
                StatusAufgabeName = LNG.NOWKT("STATUS_LADEN"),
                StatusAufgabeDefaultValue = 200,
                VE_AUFGABE_STATUS_NAME = LNG.NOWKT("VE_LADEN_STATUS"),
                VE_ID_TOURPOS_AUFGABE_NAME = LNG.NOWKT("VE_ID_TOURPOS_LADEN")
            };

            // Collects every rack barcode plus the barcodes of all open units, then feeds them to
            // the batch handler as if they had been scanned.
            List<string> scannedBarcodes = GetValidBarcodes(this.m_strTourPosID, dtoAufgabe);

            OnProcessBatchScanning(this, new BatchEventArgs(scannedBarcodes, dtoAufgabe));
        }

        /// <summary>
        /// Rack barcodes come first, then the database barcodes; Distinct keeps the first
        /// occurrence of each. m_hsSammelBarcodes must already be loaded by InitializePage.
        /// </summary>
        private List<string> GetValidBarcodes(string TourPosID, DTO_Aufgabe dto_aufgabe)
        {
            List<string> barcodes = new List<string>();

            barcodes.AddRange(m_hsSammelBarcodes);

            barcodes.AddRange(GetValidBarcodesFromDB(TourPosID, dto_aufgabe));

            return barcodes.Distinct().ToList();


        }
        private List<string> GetValidBarcodesFromDB(string TourPosID, DTO_Aufgabe dto_Aufgabe)
        {
            CDbCursorSql dbSql = new CDbCursorSql();
            List<string> barcodes = new List<string>();

            // {0} is the barcode column, {1} the tour position, {2} the tour position column and
            // {3} the status column. Only units with a non-empty VE_ID and status '0' are
            // returned. Units whose barcode is the #DUMMY# marker contribute their VE_ORGAUNR
            // instead. With UNION ALL the result column keeps the first SELECT's name, which is
            // why both parts are read as VE_BARCODE.
            string strQuery =
                string.Format(
                    PrabordDB.CWKLNG.NOWKT("SELECT {0} " +
                                 "FROM Versandeinheit WHERE " +
                                 "({2} = '{1}' AND VE_ID <> '' AND {3} = '0') " +
                                 "UNION ALL " +
                                 "SELECT VE_ORGAUNR " +
                                 "FROM Versandeinheit " +
                                 "WHERE (VE_BARCODE = '#DUMMY#' " +
                                 "AND {2} = '{1}' " +
                                 "AND VE_ID <> '' " +
                                 "AND {3} = '0')"), 
                        BarcodeDBBez, TourPosID, dto_Aufgabe.VE_ID_TOURPOS_AUFGABE_NAME, dto_Aufgabe.VE_AUFGABE_STATUS_NAME
                        );
            dbSql.Open(strQuery);
            if (dbSql.MoveFirst())
            {
                do
                {
                    string barcode = dbSql.GetString(LNG.NOWKT("VE_BARCODE"));
                    // Blank barcodes are skipped, so a unit without a barcode or order number adds
                    // nothing.
                    if (!string.IsNullOrWhiteSpace(barcode))
                    {
                        barcodes.Add(barcode);
                    }

                } while (dbSql.MoveNext());
            }

            return barcodes;
        }

        /// <summary>
        /// Loads VE_ID, barcode and order number of every unit in the table, with no tour position
        /// filter; it returns null when the table is empty.
        /// </summary>
        private static WkDataTable GetBarcodesAndVEID()
        {
            CDbCursorSql dbSql = new CDbCursorSql();
            WkDataTable dt = null;

            string strQuery = LNG.NOWKT("SELECT VE_ID,VE_BARCODE,VE_ORGAUNR FROM Versandeinheit");
            dbSql.Open(strQuery);
            if (dbSql.MoveFirst())
            {
                dt = dbSql.ToDataTable();
            }

            dbSql.Close();
            return dt;
        }


        /// <summary>
        /// listening event from IWkBatchScanner
        /// </summary>
        /// <param name="sender">ScanToCarCode</param>
        /// <param name="args">Object to keep data given by the sender.</param>
        private void OnProcessBatchScanning(object sender, BatchEventArgs args)
        {
            // The lookup table is loaded once per batch, not once per barcode.
            WkDataTable dt = GetBarcodesAndVEID();

            foreach (string barcode in args.barcodes)
            {
                // Each barcode's VE_ID becomes the last scanned unit before it is processed, as in
                // a single scan.
                m_LastScannedVE_ID = GetVEIDOfBarcode(dt, barcode);
                ProcessBarcodeScan(barcode, m_LastScannedVE_ID, args.DTO_Aufgabe, m_hsSammelBarcodes);
            }

        }

        /// <summary>
        /// Task description for the batch path: the task name, the INI key and default for its
        /// target status, and the names of its status and tour position columns.
        /// </summary>
        private class DTO_Aufgabe
        {
            public string AufgabenName { get; set; }
            public string StatusAufgabeName { get; set; }
            public string VE_AUFGABE_STATUS_NAME;
            public int StatusAufgabeDefaultValue { get; set; }
            public string VE_ID_TOURPOS_AUFGABE_NAME { get; set; }

            private int? statusAufgabe = null;

            /// <summary>
            /// Reads the target status from INI Aktionen on first use and caches it. For example,
            /// with STATUS_LADEN unset and the default 200, every later call returns 200 without
            /// reading the INI again.
            /// </summary>
            public int StatusAufgabe
            { 
                get
                {
                    if (!statusAufgabe.HasValue)
                    {
                        statusAufgabe = WkSessionData.Instance.INI_Ablauf.GetInt(LNG.NOWKT("Aktionen"), StatusAufgabeName, StatusAufgabeDefaultValue);
                    }
                    return statusAufgabe.Value;
                }
                private set { statusAufgabe = value; }
            }
        }
        /// <summary>
        /// Carries the barcodes of one batch and their task description to OnProcessBatchScanning.
        /// </summary>
        private class BatchEventArgs : EventArgs
        {
            public List<string> barcodes { get; private set; }
            public DTO_Aufgabe DTO_Aufgabe { get; private set; }
            public BatchEventArgs(List<string> Barcodes, DTO_Aufgabe dto_Aufgabe)
            {
                barcodes = Barcodes;
                DTO_Aufgabe = dto_Aufgabe;
            }
        }
        /// <summary>
        /// Carries a user-facing rack error. The single-scan path shows its message; the batch path
        /// ignores it.
        /// </summary>
        private class BarcodeException : Exception
        {
            public BarcodeException(string message)
                : base(message)
            {

            }
        }
        /// <summary>
        /// A rack barcode updates all units of that rack, and its errors are ignored so the batch
        /// goes on. Any other barcode updates its VE_ID with the task's target status and the
        /// scanned assignment type, with the rack flag set when the VE_ID itself is in the rack
        /// list. The third argument is true when the task name equals "Laden".
        /// </summary>
        private void ProcessBarcodeScan(string barcode, string ve_id, DTO_Aufgabe dtoAufgabe, List<string> sammelBarcodes)
        {
            if (sammelBarcodes != null && sammelBarcodes.Contains(barcode))
            {
                try
                {
                    StatusSetzenSammelBarcode(barcode);
                }
                catch (BarcodeException)
                {
                }
                return;
            }

            bool bSammelbarcode = false;
            if (sammelBarcodes != null && sammelBarcodes.Contains(ve_id))
            {
                bSammelbarcode = true;
            }

            TourenUtils.UpdateVEStatus(ve_id, dtoAufgabe.StatusAufgabe,
                dtoAufgabe.AufgabenName == LNG.NOWKT("Laden"), TOURVE_SCANBARCODE.ZUORD_GESCANNT,
                "", bSammelbarcode);
        }

        /// <summary>
        /// Makes VE_ID the primary key, then selects rows whose barcode column matches the barcode
        /// with its quotes doubled, and returns the VE_ID of the first match.
        /// </summary>
        private string GetVEIDOfBarcode(WkDataTable dt, string barcode)
        {
            DataColumn[] keys = new DataColumn[1];
            keys[0] = dt.Columns[LNG.NOWKT("VE_ID")];
            dt.PrimaryKey = keys;
            DataRow[] dr = dt.Select(string.Format(LNG.NOWKT("{0} LIKE '{1}'"), BarcodeDBBez, SqlText(barcode)));
            return dr[0][LNG.NOWKT("VE_ID")] as string;
        }

        /// <summary>
        /// Shows a wait cursor, then the photo dialog for the last tapped unit. The callback runs
        /// when the dialog closes, whatever its result.
        /// </summary>
        private void DoFotos(EventHandler OnFotosErstellt)
        {
            MobileMain.GetOsAdapter().WaitCursor().Start(LNG.DE("Fotos erstellen") + LNG.NOWKT(" ..."), 60,
                delegate(object s, EventArgs r)
                {
                    CFotoVerwaltungModal.ShowDialog(m_GrafikAdapter, this, CFotoVerwaltung.FOTO_OBJECT_VE_ID,
                        selected_VEID, 0, true)
                        .DoModalNotBlocking(delegate(IWkModalDlg s1, WkModalDlgResult r1)
                        {
                            if (OnFotosErstellt != null)
                            {
                                OnFotosErstellt(null, EventArgs.Empty);
                            }
                        });
                }
            );
        }

        protected void OnProcessScanning(CommonUtilities.IWkScanResult scanResult)
        {
            // Set as initial
            ScrollYpx = 0;
            // Scans that arrive while another page is in front are dropped without changing the
            // scanning state.
            if (scanResult == null || !IamForeground())
            {
                return;
            }
            // Scanning is removed before any check, so that no second scan arrives while this
            // scan's dialogs are open. Every later exit must turn it back on, either through
            // RefreshDialog (the new page adds a listener) or through enableScanning. A blocked
            // page stays silent until the block listener releases it.
            disableScanning();
            if (m_bVerladungGesperrt) return;

            string strBarcode;
            // With INI FuehrendeNullen = 1, leading zeros are stripped and the scanner mask is
            // skipped: "000123" becomes "123", and "000" becomes "" and then fails the empty check
            // below.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(LNG.NOWKT("Scannen"), LNG.NOWKT("FuehrendeNullen"), 0) == 1)
            {
                strBarcode = scanResult.Barcode;
                while (strBarcode != null && strBarcode.StartsWith("0"))
                {
                    strBarcode = JalreRio.StringUtils.Substring(strBarcode, 1);
                }
            }
            else if (!WkScannerMaskFactory.Create().Filter(scanResult.Barcode, out strBarcode))
            {
                PrabordBasePage.GetSoundGenerator_SoundFail(m_LautstaerkeFehlscannung);
                string strMsg;
                if (string.IsNullOrEmpty(strBarcode))
                {
                    strMsg = LNG.DE("Angegebener Barcode ungültig!");
                }
                else
                {
                    strMsg = LNG.DE("Ungültiger Scann!") + LNG.COLONBL + strBarcode;
                }
                ShowError(strMsg,
                    delegate(object s, EventArgs r)
                    {
                        RefreshDialog();
                    });
                return;
            }

            // prüfe gültigkeit des Barcodes
            if (string.IsNullOrEmpty(strBarcode))
            {
                // Meldung Barcode ungültig
                ShowError(LNG.DE("Angegebener Barcode ungültig!"),
                    delegate(object s, EventArgs r)
                    {
                        RefreshDialog();
                    });
                return;
            }

            // A rack barcode sets every unit of the rack, plays the OK sound and rebuilds the
            // page. If no unit exists or all units are already loaded, a red timed box shows the
            // reason and the page is rebuilt after it.
            if (m_hsSammelBarcodes != null && m_hsSammelBarcodes.Contains(strBarcode))
            {
                try
                {
                    StatusSetzenSammelBarcode(strBarcode);
                    MobileMain.GetOsAdapter().GetSoundGenerator().SoundOk(80);
                    RefreshDialog();
                }
                catch (BarcodeException bEx)
                {
                    PrabordBasePage.GetSoundGenerator_SoundFail(m_LautstaerkeFehlscannung);
                    WkElementProperties wkProp_ = WkElementProperties.CreateSize(1d, 0.8);
                    wkProp_.SetTextSize(32);
                    wkProp_.SetBgColor(m_GrafikAdapter.GetColor(255, 70, 70, 255));
                    CWkMessageBox.ShowDialog(m_GrafikAdapter, this, m_ScanMsgTimeSek, "",
                                                 LNG.CR + bEx.Message, MessageBoxBtn.MB_OK,
                                                 LNG.DE("OK"),
                                                 "",
                                                 null, wkProp_)
                        .DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
                        {
                            RefreshDialog();
                        });
                }
                return;
            }
            CDbCursorSql db = new CDbCursorSql();
            // Quotes are doubled so the barcode can sit inside the SQL literals below.
            string strBarcodeSql = strBarcode.Replace("'", "''");
            string strQuery;
            // One Firma value searches VE_PACK_ART, plus the order number of #DUMMY# units. All
            // others search the barcode, the NVE/SSCC and production barcodes, plus the order
            // number of #DUMMY# units. The tour position is not filtered here, so the next checks
            // can tell "unknown barcode" apart from "unit of another tour position".
            if (WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("RENSAVIA"))
            {
                strQuery =
                    string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ID,VE_ID_TOURPOS_LADEN,VE_LADEN_STATUS, VE_BARCODE_GESTELL FROM Versandeinheit WHERE VE_PACK_ART='{0}'") +
                                                       PrabordDB.CWKLNG.NOWKT(" OR (VE_BARCODE='#DUMMY#' AND  VE_ORGAUNR='{0}')"),
                        strBarcodeSql);
            }
            else
            {
                strQuery =
                    string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ID,VE_ID_TOURPOS_LADEN,VE_LADEN_STATUS, VE_BARCODE_GESTELL FROM Versandeinheit WHERE VE_BARCODE='{0}'") +
                                                       PrabordDB.CWKLNG.NOWKT(" OR VE_BARCODE_NVE_SSCC='{0}' OR VE_BARCODE_PRODUKTION='{0}'") + 
                                                       PrabordDB.CWKLNG.NOWKT(" OR (VE_BARCODE='#DUMMY#' AND  VE_ORGAUNR='{0}')"),
                        strBarcodeSql);
            }
		
            db.Open(strQuery);
            // No match anywhere: fail sound and a red timed box, then a rebuild.
            if (!db.MoveFirst())
            {
                PrabordBasePage.GetSoundGenerator_SoundFail(m_LautstaerkeFehlscannung);
                string strMsg = LNG.CR + LNG.DE("{0}" + LNG.CR +
                                                "ist nicht zur Entladung vorgemerkt!", 
                                                strBarcode);
                WkElementProperties wkProp = WkElementProperties.CreateSize(1d, 0.8);
                wkProp.SetTextSize(32);
                wkProp.SetBgColor(m_GrafikAdapter.GetColor(255, 70, 70, 255));

                CWkMessageBox.ShowDialog(m_GrafikAdapter, this, m_ScanMsgTimeSek, "", strMsg, MessageBoxBtn.MB_OK,
                                         LNG.DE("OK"),
                                         "",
                                         null,
                                         wkProp)
                    .DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
                    {
                        RefreshDialog();
                    });
                return;
            }
            // Walks the matches and stops at the first one that belongs to this tour position. The
            // cursor stays on that row, so the VE_ID, the status and the rack barcode read below
            // come from it.
            bool found = false;
            do
            {
                if (db.GetString(LNG.NOWKT("VE_ID_TOURPOS_LADEN")) == m_strTourPosID)
                {
                    found = true;
                    break;
                }
            } while (db.MoveNext());


            // The barcode exists but only for other tour positions: same red box, with a different
            // message.
            if (!found)
            {
                PrabordBasePage.GetSoundGenerator_SoundFail(m_LautstaerkeFehlscannung);
                string strMsg = LNG.CR + LNG.DE("{0}" + LNG.CR +
                                                "ist nicht zu dieser Tour, mit dieser Ladestelle entladen zu vorgemerkt!", 
                                                strBarcode);

                WkElementProperties wkProp = WkElementProperties.CreateSize(1d, 0.8);
                wkProp.SetTextSize(32);
                wkProp.SetBgColor(m_GrafikAdapter.GetColor(255, 70, 70, 255));

                CWkMessageBox.ShowDialog(m_GrafikAdapter, this, m_ScanMsgTimeSek, "", strMsg,
                                         MessageBoxBtn.MB_OK,
                                         LNG.DE("OK"),
                                         "",
                                         null,
                                         wkProp)
                    .DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
                    {
                        RefreshDialog();
                    });
                return;
            }

            // Unless single processing of mixed pallets is enabled, a unit inside a rack cannot be
            // scanned on its own; the rack barcode must be used. Scanning is re-enabled without a
            // rebuild.
            if (!m_MischpaletteEinzelVerarbeitung)
            {
                string strBarcodeNVE = db.GetString(LNG.NOWKT("VE_BARCODE_GESTELL"));
                if (!string.IsNullOrEmpty(strBarcodeNVE))
                {
                    ShowError(
                        LNG.DE("Der Scan befindet sich im Gestell.") + LNG.CRLF +
                        LNG.DE("Gestellinhalt über gescannte Nve verarbeiten."),
                        (o, e) => enableScanning()
                        );
                    return;
                }
            }
            m_LastScannedVE_ID = db.GetString(LNG.NOWKT("VE_ID"));
            // A row without a VE_ID only turns scanning back on.
            if (string.IsNullOrEmpty(m_LastScannedVE_ID))
            {
                enableScanning();
                return;
            }
            int iZuordnungArt = TOURVE_SCANBARCODE.ZUORD_GESCANNT;

            // Target status from INI Aktionen/STATUS_LADEN, 200 by default. It is compared with
            // the unit's current status below.
            int iStatusLaden = WkSessionData.Instance.INI_Ablauf.GetInt(LNG.NOWKT("Aktionen"),
                                                                          LNG.NOWKT("STATUS_LADEN"), 200);
            int iVeStatus = db.GetInt(LNG.NOWKT("VE_LADEN_STATUS"));
            // A unit already at the target status gets a yellow timed box and a rebuild; nothing
            // is written.
            if (iVeStatus == iStatusLaden)
            {
                PrabordBasePage.GetSoundGenerator_SoundFail(m_LautstaerkeFehlscannung);
                string strMsg = LNG.CR + LNG.DE("{0}" + LNG.CR + "ist bereits als {1} gescannt.", strBarcode,
                    LNG.DE("Geladen"));
                WkElementProperties wkProp = WkElementProperties.CreateSize(1d, 0.8);
                wkProp.SetTextSize(32);
                wkProp.SetBgColor(m_GrafikAdapter.GetColor(255, 255, 64, 255));

                CWkMessageBox.ShowDialog(m_GrafikAdapter, this, m_ScanMsgTimeSek, "", strMsg, MessageBoxBtn.MB_OK,
                    LNG.DE("OK"),
                    "",
                    null,
                    wkProp)
                    .DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
                        {
                            RefreshDialog();
                        });
                return;
            }
		    // Any other non-zero status, for example 100, asks a yes/no question with no timeout.
		    // Yes writes the target status and continues the finish chain without the rack flag;
		    // No only rebuilds.
		    if (iVeStatus != 0)
		    {
		        PrabordBasePage.GetSoundGenerator_SoundFail(m_LautstaerkeFehlscannung);
                string strMsg = LNG.DE("{0}", strBarcode) + LNG.CR + LNG.CR +
                                LNG.DE("ist bereits als {0} gescannt.", LNG.DE("Geladen"));

                WkElementProperties wkProp = WkElementProperties.CreateSize(1d, 0.8);
                wkProp.SetTextSize(36);
                wkProp.SetBgColor(m_GrafikAdapter.GetColor(255, 255, 64, 255));

                CWkMessageBox.ShowDialog(m_GrafikAdapter, this, 0, "", strMsg, MessageBoxBtn.MB_OKCANCEL, LNG.DE("Ja"),
                    LNG.DE("Nein"),
                    null,
                    wkProp)
                    .DoModalNotBlocking(
                        delegate(IWkModalDlg s, WkModalDlgResult r)
                        {
                            if (r.Status == WkModalDlgResult.OK)
                            {
                                TourenUtils.UpdateVEStatus(m_LastScannedVE_ID, iStatusLaden, true, iZuordnungArt, "", false);
                                ScanningEnde_BorcodeAufnehmen();
                            }
                            else
                            {
                                RefreshDialog();
                            }
                        });
                return;
            }

            // The rack flag is set when the scanned VE_ID itself is one of the rack barcodes.
            bool bSammelbarcode = false;
            if (m_hsSammelBarcodes != null && m_hsSammelBarcodes.Contains(m_LastScannedVE_ID))
            {
                bSammelbarcode = true;
            }
            // When a photo is required, the wait cursor and the photo dialog come first. The
            // status is written and the finish chain runs when the dialog closes, whatever its
            // result.
            if (TourenUtils.FotoZuAuftragNotwendig(m_LastScannedVE_ID, true))
            {
                MobileMain.GetOsAdapter().WaitCursor().Start(LNG.DE("Fotos erstellen") + LNG.NOWKT(" ..."), 60,
                    delegate(object s, EventArgs r)
                    {
                        CFotoVerwaltungModal.ShowDialog(m_GrafikAdapter, this, CFotoVerwaltung.FOTO_OBJECT_VE_ID,
                            m_LastScannedVE_ID, 0, true)
                            .DoModalNotBlocking(delegate(IWkModalDlg s1, WkModalDlgResult r1)
                            {
                                TourenUtils.UpdateVEStatus(m_LastScannedVE_ID, iStatusLaden, true, iZuordnungArt, "", bSammelbarcode);
                                ScanningEnde_BorcodeAufnehmen();
                            });
                    }
                );
            }
            else
            {
                TourenUtils.UpdateVEStatus(m_LastScannedVE_ID, iStatusLaden, true, iZuordnungArt, "", bSammelbarcode);
                ScanningEnde_BorcodeAufnehmen();
            }
        }

        /// <summary>
        /// First step of the finish chain, then the tracker number step, then ScanningEnde. Each
        /// step continues from the previous dialog's callback, so the order holds even though the
        /// dialogs do not block. When CBarcodes reports missing barcodes for the loading status, a
        /// message and the barcode dialog come first.
        /// </summary>
        private void ScanningEnde_BorcodeAufnehmen()
        {
            if (!string.IsNullOrEmpty(m_LastScannedVE_ID) && CBarcodes.BorcodeAufnehmen(
                WkSessionData.Instance.INI_Ablauf.GetInt(LNG.NOWKT("Aktionen"), LNG.NOWKT("STATUS_LADEN"), 200),
                m_LastScannedVE_ID,
                true))
            {
                ShowError(LNG.DE("Ein oder mehrere Barcodes wurden nicht erfasst!"));
                CBarcodes.ShowDialog(m_GrafikAdapter, this, m_LastScannedVE_ID)
                    .DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
                        {
                            ScanningEnde_TrackernummerEingeben();
                        });
                return;
            }
            ScanningEnde_TrackernummerEingeben();
        }

        /// <summary>
        /// Second step: when the loading status needs a tracker number, the entry dialog runs and
        /// then calls ScanningEnde itself; otherwise the chain goes straight on.
        /// </summary>
        private void ScanningEnde_TrackernummerEingeben()
        {
            if (CBarcodes.TrackernummerEingeben(
                    WkSessionData.Instance.INI_Ablauf.GetInt(LNG.NOWKT("Aktionen"), LNG.NOWKT("STATUS_LADEN"), 200),
                    m_LastScannedVE_ID, true))
            {
                EingabeTrackernummer(m_LastScannedVE_ID, true);
                return;
            }
            ScanningEnde();
        }

        /// <summary>
        /// Last step: while open units remain (counting the shared quantity changes), the page is
        /// rebuilt and scanning is turned back on; when none remain it is only rebuilt.
        /// </summary>
        private void ScanningEnde()
        {
            if (TourenUtils.GetAnzahlOffeneVersandeinheiten(true, m_strTourPosID, m_TatsaechlichAngenommen) > 0)
            {
                RefreshCounterUList();
                enableScanning();
            }
            else
            {
                RefreshDialog();
            }
        }

        /// <summary>
        /// Makes a value safe for a SQL literal: null becomes empty and each quote is doubled, so
        /// O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Selects the units of this tour position with the given rack barcode and throws when
        /// there are none. For each unit not yet at the target status, UpdateVEStatus is called
        /// with the rack barcode and the rack flag set. When every unit already had the target
        /// status, it throws so the caller can tell the user.
        /// </summary>
        private void StatusSetzenSammelBarcode(string strSammelBarcode)
        {
            string strQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ID, VE_LADEN_STATUS FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' AND VE_BARCODE_GESTELL = '{1}'"), SqlText(m_strTourPosID), SqlText(strSammelBarcode));
            CDbCursorSql db = new CDbCursorSql();
            db.Open(strQuery);
            if (!db.MoveFirst())
            {
                throw new BarcodeException(LNG.DE("Kein Packstück im Gestell!") + LNG.CR + LNG.CR + strSammelBarcode);
            }

            int iZuordnungArt = TOURVE_SCANBARCODE.ZUORD_GESCANNT;


            int iStatusLaden = WkSessionData.Instance.INI_Ablauf.GetInt(LNG.NOWKT("Aktionen"), LNG.NOWKT("STATUS_LADEN"), 200);
            bool atLeastOne = false;
            do
            {
                if (db.GetInt(LNG.NOWKT("VE_LADEN_STATUS")) != iStatusLaden)
                {
                    string strVEID = db.GetString(LNG.NOWKT("VE_ID"));
                    TourenUtils.UpdateVEStatus(strSammelBarcode, iStatusLaden, true, iZuordnungArt, "", true);
                    atLeastOne = true;
                }
            } while (db.MoveNext());

            if (!atLeastOne)
            {
                throw new BarcodeException(LNG.DE("Alle Packstücke im Gestell {0} wurden bereits als {1} gescannt!",
                    strSammelBarcode, LNG.DE("Geladen")));
            }
        }

        /// <summary>
        /// erstellt den Dialog für die VKST-Info
        /// </summary>
        protected void ShowVKSTInfo(object sender, EventArgs args)
        {
            string strVKSTInfo1;
            string strVKSTInfo2;
            // The dialog opens only when TourenUtils returns information for this tour position;
            // the callback returns with a refresh.
            if (TourenUtils.GetVKSTInfo(m_strTourPosID, out strVKSTInfo1, out strVKSTInfo2))
            {
                // erstellt den Dialog
                CVKSTInfo.ShowDialog(m_GrafikAdapter, this, strVKSTInfo1, strVKSTInfo2, string.Empty,
                    delegate(IWkModalDlg s, WkModalDlgResult r)
                    {
                        s.ReturnToParent(true);
                    }
                    );
            }
        }

        /// <summary>
        /// Anzeigeaktualisierung für die Listen
        /// </summary>
        public override void RefreshDialog()
        {
            
            // With a tab parent, SelectThis builds and selects a replacement page. The callback,
            // the manual-status flag and the block flag are copied over, and scanning is enabled
            // there unless it is blocked. Without a tab parent, a new modal page is shown with the
            // same arguments and callback. Either way this instance is disposed and a collection
            // is requested, so callers must not use it afterwards.
            if (m_Parent is IWkIsTabHolderPage)
            {
                CLaden tab = (CLaden) SelectThis();
			    tab.m_ModalEvent = m_ModalEvent;
                tab.m_bStatusManuell = this.m_bStatusManuell;
                tab.m_bVerladungGesperrt = this.m_bVerladungGesperrt;
                if (!tab.m_bVerladungGesperrt)
                {
                    tab.enableScanning();
                }
            }
            else
            {
                IWkModalDlgEventHandler evt = m_ModalEvent;
                string s = this.m_strTourPosID;
                ShowDialog(((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, m_bShowOnly, s, m_bUseHtmlTemplate, m_eAnzeigeModusListe)
                    .DoModalNotBlocking(evt);
            }
            this.Dispose();
            WkEnvironment.Instance.Collect(1);
		}

        /// <summary>
        /// With a tab parent it builds a new page with the current grouping, scrolls it to the
        /// saved long-click offset, clears that offset, copies the manual-status flag, attaches the
        /// callback and swaps the tabs. It returns the new page. Without a tab parent it returns
        /// this page unchanged.
        /// </summary>
        public PageBase.WkBasicDialog SelectThis()
        {
            if (m_Parent is IWkIsTabHolderPage)
            {
                // Schon vorhandene TabSeite holen
                IWkModalDlgEventHandler evt = m_ModalEvent;
                string strTourPosition = this.m_strTourPosID;
                CLaden tabSeite = ShowDialog(((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, m_bShowOnly, strTourPosition, m_bUseHtmlTemplate, m_eAnzeigeModusListe);
                if (ScrollYpx > 0)
                {
                    // restore last saved position
                    tabSeite.ScrollToElement(ScrollYpx);
                }
                ScrollYpx = 0;
                tabSeite.m_bStatusManuell = this.m_bStatusManuell;
                tabSeite.DoModalNotBlocking(evt);
                ((IWkIsTabHolderPage)m_Parent).Tabholder.Select(this, tabSeite);
                return tabSeite;
            }
            return this;
        }

        /// <summary>
        /// Only a tab parent with a tab holder has an action bar to show again.
        /// </summary>
        public void RecreateTabActionBar()
        {
            if (!(m_Parent is IWkIsTabHolderPage) || ((IWkIsTabHolderPage)m_Parent).Tabholder == null) return;
            
            if (m_Parent is IWkIsTabHolderPage)
            {
                // show ActionBarContent
                ((IWkIsTabHolderPage)m_Parent).Tabholder.ResumePageLayout();
            }
        }

        /// <summary>
        /// Empty override: this page sets no action bar title of its own.
        /// </summary>
        public override void SetActionBar(string dlgtitel)
        {
        }

        WkDataTable InsertListLaden_2(string strTourPosID)
        {
            // Builds the detail list: open units (ordered by stop number, descending) and then
            // done units (by load time, newest first). TEXT is made from up to six INI layout
            // lines. The handlers are changed in place by FormatiereLayoutZeile, so each one is
            // reset after use to get the template back for the next row. Only open rows raise the
            // scroll index.
            indexDerLetztenOffenenVE = 0;
            WkStringBuilderHandler sbVEDetailZeile1 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(
                LNG.NOWKT("AufgabenUebersicht"), LNG.NOWKT("VE_DETAIL_ZEILE1"), LNG.NOWKT("#Status#")));
            WkStringBuilderHandler sbVEDetailZeile2 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(
                LNG.NOWKT("AufgabenUebersicht"), LNG.NOWKT("VE_DETAIL_ZEILE2"), LNG.NOWKT("#VEID#")));
            WkStringBuilderHandler sbVEDetailZeile3 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(
                LNG.NOWKT("AufgabenUebersicht"), LNG.NOWKT("VE_DETAIL_ZEILE3"), LNG.NOWKT("#TM_Bezeichnung_kum#")));
            WkStringBuilderHandler sbVEDetailZeile4 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(
                LNG.NOWKT("AufgabenUebersicht"), LNG.NOWKT("VE_DETAIL_ZEILE4"), LNG.NOWKT("#KundeName1# #KundeOrt#")));
            WkStringBuilderHandler sbVEDetailZeile5 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(
                LNG.NOWKT("AufgabenUebersicht"), LNG.NOWKT("VE_DETAIL_ZEILE5"), LNG.NOWKT("#VersenderName# #VersenderOrt#")));
            WkStringBuilderHandler sbVEDetailZeile6 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(
                LNG.NOWKT("AufgabenUebersicht"), LNG.NOWKT("VE_DETAIL_ZEILE6"), LNG.NOWKT("#EmpfaengerName# #EmpfaengerOrt#")));
            WkDataTable dtAll = new WkDataTable();
            var sbZiel = new System.Text.StringBuilder();

            WkDataTable dtOffen = GetVersandeinheiten(true);
            // Clears the cached delivery type so that FormatiereLayoutZeile reads it again once
            // during this build.
            m_strFormLieferArt = null;

            if (dtOffen != null)
            {
                WkDataTable dtResultOffen = new WkDataTable();
                dtResultOffen.Columns.Add(LNG.NOWKT("VE_ID"), typeof(string));
                dtResultOffen.Columns.Add(LNG.NOWKT("VE_LADEN_STATUS"), typeof(IWkImage));
                dtResultOffen.Columns.Add(LNG.NOWKT("TEXT"), typeof(string));

                CEntladen.VE_STATUS_ToImageConverter toImage =
                    new CEntladen.VE_STATUS_ToImageConverter(m_GrafikAdapter);
                foreach (DataRow dr in dtOffen.Rows)
                {
                    sbZiel.Clear();
                    // A line configured as empty is skipped, so that line adds no text.
                    if (!sbVEDetailZeile1.IsEmpty())
                    {
                        sbZiel.Append(FormatiereLayoutZeile(sbVEDetailZeile1, dr).Data);
                        sbVEDetailZeile1.Reset();
                    }
                    if (!sbVEDetailZeile2.IsEmpty())
                    {
                        sbZiel.Append(FormatiereLayoutZeile(sbVEDetailZeile2, dr).Data);
                        sbVEDetailZeile2.Reset();
                    }
                    if (!sbVEDetailZeile3.IsEmpty())
                    {
                        sbZiel.Append(FormatiereLayoutZeile(sbVEDetailZeile3, dr).Data);
                        sbVEDetailZeile3.Reset();
                    }
                    if (!sbVEDetailZeile4.IsEmpty())
                    {
                        sbZiel.Append(FormatiereLayoutZeile(sbVEDetailZeile4, dr).Data);
                        sbVEDetailZeile4.Reset();
                    }
                    if (!sbVEDetailZeile5.IsEmpty())
                    {
                        sbZiel.Append(FormatiereLayoutZeile(sbVEDetailZeile5, dr).Data);
                        sbVEDetailZeile5.Reset();
                    }
                    if (!sbVEDetailZeile6.IsEmpty())
                    {
                        sbZiel.Append(FormatiereLayoutZeile(sbVEDetailZeile6, dr).Data);
                        sbVEDetailZeile6.Reset();
                    }

                    dtResultOffen.Rows.Add(new object[]
                    {
                        dr[LNG.NOWKT("VE_ID")],
                        toImage.Convert(0, typeof (IWkImage), (string) dr[LNG.NOWKT("VE_LADEN_STATUS")]),
                        WkEnvironment.Instance.IsXForm ? sbZiel.ToString()  : (sbZiel.ToString()).Trim()
                    });
                    indexDerLetztenOffenenVE++;
                }
                // Merge appends the open rows first and the done rows after them, so open units
                // stay at the top.
                dtAll.Merge(dtResultOffen);
            }

            WkDataTable dtErledigt = GetVersandeinheiten(false);
            if (dtErledigt != null)
            {
                WkDataTable dtResultErledigt = new WkDataTable();
                dtResultErledigt.Columns.Add(LNG.NOWKT("VE_ID"), typeof(string));
                dtResultErledigt.Columns.Add(LNG.NOWKT("VE_LADEN_STATUS"), typeof(IWkImage));
                dtResultErledigt.Columns.Add(LNG.NOWKT("TEXT"), typeof(string));

                CEntladen.VE_STATUS_ToImageConverter toImage =
                    new CEntladen.VE_STATUS_ToImageConverter(m_GrafikAdapter);
                foreach (DataRow dr in dtErledigt.Rows)
                {
                    sbZiel.Clear();
                    if(!sbVEDetailZeile1.IsEmpty())
                    {
                        sbZiel.Append(FormatiereLayoutZeile(sbVEDetailZeile1, dr).Data);
                        sbVEDetailZeile1.Reset();
                    }
                    if(!sbVEDetailZeile2.IsEmpty())
                    {
                        sbZiel.Append(FormatiereLayoutZeile(sbVEDetailZeile2, dr).Data);
                        sbVEDetailZeile2.Reset();
                    }
                    if(!sbVEDetailZeile3.IsEmpty())
                    {
                        sbZiel.Append(FormatiereLayoutZeile(sbVEDetailZeile3, dr).Data);
                        sbVEDetailZeile3.Reset();
                    }
                    if(!sbVEDetailZeile4.IsEmpty())
                    {
                        sbZiel.Append(FormatiereLayoutZeile(sbVEDetailZeile4, dr).Data);
                        sbVEDetailZeile4.Reset();
                    }
                    if(!sbVEDetailZeile5.IsEmpty())
                    {
                        sbZiel.Append(FormatiereLayoutZeile(sbVEDetailZeile5, dr).Data);
                        sbVEDetailZeile5.Reset();
                    }
                    if(!sbVEDetailZeile6.IsEmpty())
                    {
                        sbZiel.Append(FormatiereLayoutZeile(sbVEDetailZeile6, dr).Data);
                        sbVEDetailZeile6.Reset();
                    }

                    dtResultErledigt.Rows.Add(new object[]
                    {
                        dr[LNG.NOWKT("VE_ID")],
                        toImage.Convert(0, typeof (IWkImage), (string) dr[LNG.NOWKT("VE_LADEN_STATUS")]),
                        WkEnvironment.Instance.IsXForm ? sbZiel.ToString()  : (sbZiel.ToString()).Trim()
                    });
                }
                dtAll.Merge(dtResultErledigt);
            }
            return dtAll;
        }

        /// <summary>
        /// Returns all columns of this tour position's units, either the open ones (status 0,
        /// ordered by stop number descending) or the others (by load time, newest first). It
        /// returns null when there are no rows.
        /// </summary>
        WkDataTable GetVersandeinheiten(bool bStatusOffen)
        {
            CDbCursorSql db = new CDbCursorSql();

            string strQuery = string.Format(LNG.NOWKT("SELECT * FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' "), m_strTourPosID);
            if (bStatusOffen)
            {
                strQuery += PrabordDB.CWKLNG.NOWKT("AND VE_LADEN_STATUS=0 ORDER BY (SELECT TOURPOS_LFNR FROM Tourstation WHERE VE_ID_TOURPOS_ENTLADEN=TOURPOS_ID LIMIT 1) DESC");
            }
            else
            {
                strQuery += PrabordDB.CWKLNG.NOWKT("AND VE_LADEN_STATUS!=0 ORDER BY VE_LADEN_ZEIT DESC");
            }

            db.Open(strQuery);
            WkDataTable dt = null;
            if (db.MoveFirst())
            {
                dt = db.ToDataTable();
            }

            db.Close();
            return dt;
        }

        string m_strFormLieferArt;
        /// <summary>
        /// Replaces each placeholder found in the layout line with a value from the row or from
        /// TourenUtils. Each placeholder is checked first so that the database lookups run only
        /// when needed. A non-empty result gets a CRLF, so the joined lines stack.
        /// </summary>
        WkStringBuilderHandler FormatiereLayoutZeile(WkStringBuilderHandler strFormatZeile, DataRow dr)
        {
            string VE_ID = WkUtil.ToString(dr[LNG.NOWKT("VE_ID")]);
            // For one Firma value the delivery type is read once per build and cached, with "0"
            // when empty. Types "2" and "3" show the summed position weight in kg; every other
            // case shows the summed pack description.
            if (strFormatZeile.Contains(LNG.NOWKT("#TM_Bezeichnung_kum#")))
            {
                string strTP_Gewicht;
                if (WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("CALRILIA"))
                {
                    if (string.IsNullOrEmpty(m_strFormLieferArt))
                    {
                        m_strFormLieferArt = TourenUtils.GetRueckerfassungEinheit(m_strTourPosID);
                        if (string.IsNullOrEmpty(m_strFormLieferArt))
                        {
                            m_strFormLieferArt = LNG.NOWKT("0");
                        }
                    }
                    if (m_strFormLieferArt == LNG.NOWKT("2") || m_strFormLieferArt == LNG.NOWKT("3"))
                    {
                        strTP_Gewicht = TourenUtils.GetSumAuPosGewicht(m_strTourPosID, VE_ID) + LNG.BL + LNG.NOWKT("kg");
                    }
                    else
                    {
                        strTP_Gewicht = TourenUtils.GetSumAuPosPackBez(true, m_strTourPosID, VE_ID);
                    }
                }
                else
                {
                    strTP_Gewicht = TourenUtils.GetSumAuPosPackBez(true, m_strTourPosID, VE_ID);
                }
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#TM_Bezeichnung_kum#"), strTP_Gewicht);
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#TM_Anzahl_kum#")))
            {
                int iTP_Anzahl = TourenUtils.GetSumAuPosPackAnz(true, m_strTourPosID, VE_ID);
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#TM_Anzahl_kum#"), iTP_Anzahl.ToString());
            }
            // Customer data is loaded once per line when any of the three customer placeholders is
            // present.
            if (strFormatZeile.Contains(LNG.NOWKT("#KundeName1#")) || strFormatZeile.Contains(LNG.NOWKT("#KundeName2#")) || strFormatZeile.Contains(LNG.NOWKT("#KundeOrt#")))
            {
                DB_KUNDEN_DATEN td = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID,
                    WkUtil.ToString(dr[LNG.NOWKT("VE_ID_TOURPOS_ENTLADEN")]));
                if (strFormatZeile.Contains(LNG.NOWKT("#KundeName1#")))
                {
                    strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#KundeName1#"), td.strName1);
                }
                if (strFormatZeile.Contains(LNG.NOWKT("#KundeName2#")))
                {
                    strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#KundeName2#"), td.strName2);
                }
                if (strFormatZeile.Contains(LNG.NOWKT("#KundeOrt#")))
                {
                    strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#KundeOrt#"), td.strOrt);
                }
            }
            // Formats the id: a "V" id becomes "V" plus the barcode, then a slash is put after an
            // A or V prefix. "A12345" becomes "A/12345", and "V…" with barcode "987" becomes
            // "V/987". A one-letter id stays as it is.
            if (strFormatZeile.Contains(LNG.NOWKT("#VEID#")))
            {
                if (VE_ID.StartsWith(LNG.NOWKT("V")))
                {
                    VE_ID = LNG.NOWKT("V") + WkUtil.ToString(dr[LNG.NOWKT("VE_BARCODE")]);
                }
                if (VE_ID.Length > 1)
                {
                    if (VE_ID.StartsWith(LNG.NOWKT("A")) || VE_ID.StartsWith(LNG.NOWKT("V")))
                    {
                        VE_ID = VE_ID.Insert(1, LNG.NOWKT("/"));
                    }
                }
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#VEID#"), VE_ID);
            }
            // Replaces the numeric loading status with its name from TourenUtils.
            if (strFormatZeile.Contains(LNG.NOWKT("#Status#")))
            {
                int iActiveStatus = WkUtil.toInt(dr[LNG.NOWKT("VE_LADEN_STATUS")]);
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#Status#"), TourenUtils.GetStatusBez(iActiveStatus));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#Gewicht#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#Gewicht#"), WkUtil.ToString(dr[LNG.NOWKT("VE_GEWICHT")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#Volumen#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#Volumen#"), WkUtil.ToString(dr[LNG.NOWKT("VE_VOLUMEN")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#Warenbez#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#Warenbez#"), VE_ID = WkUtil.ToString(dr[LNG.NOWKT("VE_WAREN_BEZEICHNUNG")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#Lademeter#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#Lademeter#"), WkUtil.ToString(dr[LNG.NOWKT("VE_LADEMETER")]));
            }

            if (strFormatZeile.Contains(LNG.NOWKT("#LsNr#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#LsNr#"), WkUtil.ToString(dr[LNG.NOWKT("VE_LSNR")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#OrgAuNr#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#OrgAuNr#"), WkUtil.ToString(dr[LNG.NOWKT("VE_ORGAUNR")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#Barcode#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#Barcode#"), WkUtil.ToString(dr[LNG.NOWKT("VE_BARCODE")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#PackAnz#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#PackAnz#"), WkUtil.ToString(dr[LNG.NOWKT("VE_PACK_ANZ")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#PackArt#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#PackArt#"), WkUtil.ToString(dr[LNG.NOWKT("VE_PACK_ART")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#ArtikelName1#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#ArtikelName1#"), WkUtil.ToString(dr[LNG.NOWKT("VE_ARTIKEL_NAME_1")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#Produkt#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#Produkt#"), WkUtil.ToString(dr[LNG.NOWKT("VE_PRODUKT")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#Zeichen#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#Zeichen#"), WkUtil.ToString(dr[LNG.NOWKT("VE_ZEICHEN_NR")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#VersenderNummer#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#VersenderNummer#"), WkUtil.ToString(dr[LNG.NOWKT("RECEIVER_CUS_NR")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#VersenderName#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#VersenderName#"), WkUtil.ToString(dr[LNG.NOWKT("CONSIGNOR_CUS_NAME")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#VersenderName2#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#VersenderName2#"), WkUtil.ToString(dr[LNG.NOWKT("CONSIGNOR_CUS_NAME2")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#VersenderStrasse#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#VersenderStrasse#"), WkUtil.ToString(dr[LNG.NOWKT("CONSIGNOR_CUS_STREET")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#VersenderLkd#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#VersenderLkd#"), WkUtil.ToString(dr[LNG.NOWKT("CONSIGNOR_CUS_COUNTRY")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#VersenderPlz#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#VersenderPlz#"), WkUtil.ToString(dr[LNG.NOWKT("CONSIGNOR_CUS_ZIP")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#VersenderOrt#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#VersenderOrt#"), WkUtil.ToString(dr[LNG.NOWKT("CONSIGNOR_CUS_CITY")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#EmpfaengerNummer#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#EmpfaengerNummer#"), WkUtil.ToString(dr[LNG.NOWKT("VE_EMPFAENGER_KDNR")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#EmpfaengerName#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#EmpfaengerName#"), WkUtil.ToString(dr[LNG.NOWKT("VE_EMPFAENGER_NAME")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#EmpfaengerName2#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#EmpfaengerName2#"), WkUtil.ToString(dr[LNG.NOWKT("VE_EMPFAENGER_NAME2")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#EmpfaengerStrasse#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#EmpfaengerStrasse#"), WkUtil.ToString(dr[LNG.NOWKT("VE_EMPFAENGER_STRASSE")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#EmpfaengerLkd#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#EmpfaengerLkd#"), WkUtil.ToString(dr[LNG.NOWKT("VE_EMPFAENGER_LAND")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#EmpfaengerPlz#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#EmpfaengerPlz#"), WkUtil.ToString(dr[LNG.NOWKT("VE_EMPFAENGER_PLZ")]));
            }
            if (strFormatZeile.Contains(LNG.NOWKT("#EmpfaengerOrt#")))
            {
                strFormatZeile = strFormatZeile.Replace(LNG.NOWKT("#EmpfaengerOrt#"), WkUtil.ToString(dr[LNG.NOWKT("VE_EMPFAENGER_ORT")]));
            }

            // Only a non-empty line gets the separator, so empty templates add nothing.
            if (strFormatZeile.Data.Length > 0)
            {
                strFormatZeile.Data.Append(LNG.CRLF);
            }
            return strFormatZeile;
        }

        /// <summary>
        /// Runs two subqueries joined with UNION ALL: a holds the open units, ordered by unloading
        /// stop descending, and b the done units, newest first, so open rows lead. The third column
        /// is the status name (language entry, else the VEStatus name) with the detail columns from
        /// GetAuftragDetailSQL appended, aliased VEID_STATUS. The loop then counts the leading open
        /// rows for scrolling.
        /// </summary>
        WkDataTable InsertListLaden(string strTourPosID)
        {
            string strValralixLanguage = WkSessionData.Instance.INI_Layout.GetString(LNG.NOWKT("Allgemein"),
                LNG.NOWKT("Language"), LNG.STANDARD);

            string AUVE_Tabelle = WkSessionData.Instance.INI_Layout.GetString(
                LNG.NOWKT("LadenEntladenListeLayout"),
                LNG.NOWKT("AUVE_TABELLE"), LNG.NOWKT("VEID"));
            CDbCursorSql db = new CDbCursorSql();

            string strQuery = PrabordDB.CWKLNG.NOWKT("SELECT * FROM (");
            strQuery += PrabordDB.CWKLNG.NOWKT("SELECT VE_ID, VE_LADEN_STATUS,") +
                        PrabordDB.CWKLNG.NOWKT(" COALESCE(") +
                        PrabordDB.CWKLNG.NOWKT("  (SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=30 AND SPR_SPRACHE='" + strValralixLanguage + "' AND VE_LADEN_STATUS=CAST(SPR_NUMMER AS INTEGER) ), ") +
                        PrabordDB.CWKLNG.NOWKT("  (SELECT VESTAT_BEZEICHNUNG FROM VEStatus WHERE VESTAT_ID = VE_LADEN_STATUS) ") +
                        PrabordDB.CWKLNG.NOWKT(" ) ");

            // Spaltenwerte zusammenbauen
            string strSQL = GetAuftragDetailSQL();

            // The detail tail starts with the concatenation operator, so it extends the status
            // expression inside the same column.
            strQuery += strSQL;

            strQuery += PrabordDB.CWKLNG.NOWKT(" AS VEID_STATUS FROM Versandeinheit");
            strQuery += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE (VE_ID_TOURPOS_LADEN = '{0}') "), strTourPosID);
            strQuery += string.Format(PrabordDB.CWKLNG.NOWKT(" AND VE_LADEN_STATUS=0 ORDER BY VE_ID_TOURPOS_ENTLADEN DESC"));

            // The subquery aliases a and b wrap the SELECTs so that each part keeps its own ORDER
            // BY.
            strQuery += PrabordDB.CWKLNG.NOWKT(") a\n UNION ALL \n");

            strQuery += PrabordDB.CWKLNG.NOWKT("SELECT * FROM (");
            strQuery += PrabordDB.CWKLNG.NOWKT("SELECT VE_ID, VE_LADEN_STATUS,") +
                        PrabordDB.CWKLNG.NOWKT(" COALESCE(") +
                        PrabordDB.CWKLNG.NOWKT("  (SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=30 AND SPR_SPRACHE='" + strValralixLanguage  + "' AND VE_LADEN_STATUS=CAST(SPR_NUMMER AS INTEGER) ), ") +
                        PrabordDB.CWKLNG.NOWKT("  (SELECT VESTAT_BEZEICHNUNG FROM VEStatus WHERE VESTAT_ID = VE_LADEN_STATUS) ") +
                        PrabordDB.CWKLNG.NOWKT(" ) ");
            strQuery += strSQL;
            strQuery += PrabordDB.CWKLNG.NOWKT(" AS VEID_STATUS FROM Versandeinheit");
            strQuery += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE (VE_ID_TOURPOS_LADEN = '{0}') "), strTourPosID);
            strQuery += string.Format(PrabordDB.CWKLNG.NOWKT(" AND VE_LADEN_STATUS!=0 ORDER BY VE_LADEN_ZEIT DESC"));
            strQuery += PrabordDB.CWKLNG.NOWKT(") b");

            db.Open(strQuery);
		    // Reset before counting, so an empty result scrolls to 0.
		    indexDerLetztenOffenenVE = 0;
            if (db.MoveFirst())
            {
                m_ErsteVeIDinDerListe = db.GetString(LNG.NOWKT("VE_ID"));
                WkDataTable dt =
                    db.ToDataTable(new VE_STATUS_ToImageConverterWebView(m_GrafikAdapter),
                        typeof (string), typeof (IWkImage), typeof (string));
                // Rewinds the cursor after ToDataTable so that the count starts at the first row.
                db.MoveFirst();
                // Counts rows until the first non-zero status: statuses 0, 0, 0, 200 give 3.
                do
                {
                    if (db.GetInt(LNG.NOWKT("VE_LADEN_STATUS")) != 0)
                    {
                        break;
                    }
                    indexDerLetztenOffenenVE++;
                } while (db.MoveNext());

                return dt;
            }

            // An empty result still gives a table with the same three column types.
            return db.ToDataTable(new VE_STATUS_ToImageConverterWebView(m_GrafikAdapter),
                typeof(string), typeof(IWkImage), typeof(string));
        }

        /// <summary>
        /// Builds the SQL appended to the status text. Each part starts with
        /// CWkDbConnection.CONCAT, and the C# "\n" puts a real line break inside the SQL literal.
        /// For example, status "open" plus barcode 4711 shows as two lines. #DUMMY# units show
        /// their order number instead of a barcode.
        /// </summary>
        string GetAuftragDetailSQL()
        {
            string strSQL = string.Empty;

            if (m_AnzeigeAuftragDetail == 2)
            {
                // Detail mode 2 gives three more lines: description, barcode, then order number "
                // / " weight.
                strSQL += CWkDbConnection.CONCAT +
                PrabordDB.CWKLNG.NOWKT(" ' \n ' ") +
                /*01*/ CWkDbConnection.CONCAT + "VE_WAREN_BEZEICHNUNG " +
                /*02*/ CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT(" ' \n ' ") +
                /*03*/ CWkDbConnection.CONCAT + "VE_BARCODE " +
                /*04*/ CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT(" ' \n ' ") +
                /*05*/ CWkDbConnection.CONCAT + "VE_ORGAUNR" + CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT(" ' / ' ") +
                /*06*/ CWkDbConnection.CONCAT + "VE_GEWICHT";
            }
            else
            {
                // Firma-specific columns: pack type and delivery note; or assortment name (or
                // "-"), MW/HG and loading zone followed by the barcode; or only the first 10
                // characters of the barcode; otherwise just the barcode.
                if (WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("RENSAVIA"))
                {
                    strSQL += CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT(" '\n' ") +
                              CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT("  COALESCE(VE_PACK_ART,'') ") +
                              CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT(" '\n' ") +
                              CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT("  COALESCE(VE_LSNR,'') ");
                }
                else if (WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("COOP-RETAIL"))
                {
                    //VE_MW_HG, VE_LADEZONEBEZ
                    strSQL += CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT(" '\n' ") +
                              CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT("  COALESCE((SELECT SORT_BEZEICHNUNG FROM Sortimente WHERE SORT_ID=VE_SORTIMENT_ID), '-') ") +
                              CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT("', '") +
                              CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT("  CASE VE_MW_HG WHEN 2 THEN 'HG' ELSE 'MW' END ") +
                              CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT("', '") +
                              CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT("  COALESCE(VE_LADEZONEBEZ,'') ") +
                              CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT(" '\n' ") +
                              CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT("(CASE WHEN VE_BARCODE='#DUMMY#' THEN VE_ORGAUNR ELSE VE_BARCODE END) ");
                }
                else if (WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("FENROTRA"))
                {
                    strSQL += CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT(" '\n' ") +
                              CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT("SUBSTR((CASE WHEN VE_BARCODE='#DUMMY#' THEN VE_ORGAUNR ELSE VE_BARCODE END), 1, 10) ");
                }
                else
                {
                    strSQL += CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT(" '\n' ") +
                              CWkDbConnection.CONCAT + PrabordDB.CWKLNG.NOWKT("(CASE WHEN VE_BARCODE='#DUMMY#' THEN VE_ORGAUNR ELSE VE_BARCODE END) ");
                }
            }
            return strSQL;
        }

        /// <summary>
        /// Same query as InsertListLaden without the detail tail, but adds the quantity columns
        /// used below to split units by the shared quantity changes. Rows are built by hand with
        /// image status icons and CRLF text. Ids starting with "PL" are skipped entirely.
        /// </summary>
        WkDataTable InsertListLadenGeplRetoure(string strTourPosID)
        {
            string strValralixLanguage = WkSessionData.Instance.INI_Layout.GetString(LNG.NOWKT("Allgemein"),
                LNG.NOWKT("Language"), LNG.STANDARD);

            string AUVE_Tabelle = WkSessionData.Instance.INI_Layout.GetString(
                LNG.NOWKT("LadenEntladenListeLayout") ,
                LNG.NOWKT("AUVE_TABELLE") ,  LNG.NOWKT("VEID"));
            CDbCursorSql db = new CDbCursorSql();

            string strQuery = PrabordDB.CWKLNG.NOWKT("SELECT * FROM (");
            strQuery += PrabordDB.CWKLNG.NOWKT("SELECT VE_ID, VE_LADEN_STATUS,VE_PACK_ANZ,VE_GEBINDE_ANZ,VE_WAREN_BEZEICHNUNG,VE_PACK_ART,VE_GEBINDE_EINHEIT,VE_ARTIKEL_NR,VE_ANBRUCH,VE_SPERRKZ,") +
                        PrabordDB.CWKLNG.NOWKT(" COALESCE(") +
                        PrabordDB.CWKLNG.NOWKT("  (SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=30 AND SPR_SPRACHE='" + strValralixLanguage + "' AND VE_LADEN_STATUS=CAST(SPR_NUMMER AS INTEGER) ), ") +
                        PrabordDB.CWKLNG.NOWKT("  (SELECT VESTAT_BEZEICHNUNG FROM VEStatus WHERE VESTAT_ID = VE_LADEN_STATUS) ") +
                        PrabordDB.CWKLNG.NOWKT(" ) ");
            strQuery += PrabordDB.CWKLNG.NOWKT(" AS VEID_STATUS FROM Versandeinheit");
            strQuery += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE (VE_ID_TOURPOS_LADEN = '{0}') "), strTourPosID);
            strQuery += string.Format(PrabordDB.CWKLNG.NOWKT(" AND VE_LADEN_STATUS=0 ORDER BY VE_ID_TOURPOS_ENTLADEN DESC"));

            strQuery += PrabordDB.CWKLNG.NOWKT(") a\n UNION ALL \n");

            strQuery += PrabordDB.CWKLNG.NOWKT("SELECT * FROM (");
            strQuery += PrabordDB.CWKLNG.NOWKT("SELECT VE_ID, VE_LADEN_STATUS,VE_PACK_ANZ,VE_GEBINDE_ANZ,VE_WAREN_BEZEICHNUNG,VE_PACK_ART,VE_GEBINDE_EINHEIT,VE_ARTIKEL_NR,VE_ANBRUCH,VE_SPERRKZ,") +
                        PrabordDB.CWKLNG.NOWKT(" COALESCE(") +
                        PrabordDB.CWKLNG.NOWKT("  (SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=30 AND SPR_SPRACHE='" + strValralixLanguage + "' AND VE_LADEN_STATUS=CAST(SPR_NUMMER AS INTEGER) ), ") +
                        PrabordDB.CWKLNG.NOWKT("  (SELECT VESTAT_BEZEICHNUNG FROM VEStatus WHERE VESTAT_ID = VE_LADEN_STATUS) ") +
                        PrabordDB.CWKLNG.NOWKT(" ) ");
            strQuery += PrabordDB.CWKLNG.NOWKT(" AS VEID_STATUS FROM Versandeinheit");
            strQuery += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE (VE_ID_TOURPOS_LADEN = '{0}') "), strTourPosID);
            strQuery += string.Format(PrabordDB.CWKLNG.NOWKT(" AND VE_LADEN_STATUS!=0 ORDER BY VE_LADEN_ZEIT DESC"));
            strQuery += PrabordDB.CWKLNG.NOWKT(") b");

            WkDataTable dt = new WkDataTable();
            dt.Columns.Add(LNG.NOWKT("VE_ID"), typeof(string));
            dt.Columns.Add(LNG.NOWKT("VE_LADEN_STATUS"), typeof(IWkImage));
            dt.Columns.Add(LNG.NOWKT("VEID_STATUS"), typeof(string));
            db.Open(strQuery);
            indexDerLetztenOffenenVE = 0;
            if (db.MoveFirst())
            {
                m_ErsteVeIDinDerListe = db.GetString(LNG.NOWKT("VE_ID"));
                CEntladen.VE_STATUS_ToImageConverter toImage = new CEntladen.VE_STATUS_ToImageConverter(m_GrafikAdapter);

                AUFTRAG_MENGEN_AENDERUNG anderung = null;
                int iRow = 0;
                do
                {
                    // Counts every open row returned; the open rows come first in the query.
                    if (db.GetInt(LNG.NOWKT("VE_LADEN_STATUS")) == 0)
                    {
                        indexDerLetztenOffenenVE++;
                    }
                    string strRetoureBarcode = "";
                    // Adds the seal-return hint when the unit's block flag VE_SPERRKZ is 1 and its
                    // status equals the setup's default loading status.
                    if (db.GetInt(LNG.NOWKT("VE_SPERRKZ")) == 1 && db.GetInt(LNG.NOWKT("VE_LADEN_STATUS")) == CBcSetup.Instance.m_nVEStatLadenDefault)
                    {
                        strRetoureBarcode = LNG.BL2 + LNG.BRB + LNG.DE("Plombe Retoure verlangt") + LNG.BRE;
                    }

                    string strPackNr = db.GetString(LNG.NOWKT("VE_ID"));
                    if (!strPackNr.StartsWith(LNG.NOWKT("PL")))
                    {
                        // Packstücke oder Verpackungen
                        int mengeAngenommen;
                        // The accepted amount is the sum of the recorded changes for this unit, or
                        // 0 when there are none.
                        if (m_TatsaechlichAngenommen == null)
                        {
                            mengeAngenommen = 0;
                        }
                        else
                        {
                            anderung = m_TatsaechlichAngenommen.FilterVEID(strPackNr);
                            if (anderung != null)
                            {
                                mengeAngenommen = anderung.Amount();
                            }
                            else
                            {
                                mengeAngenommen = 0;
                            }
                        }
                        // Without a broken package (Anbruch) the delivered amount is counted in
                        // bundles (Gebinde) rather than pieces.
                        int mengeGeliefert = db.GetInt(LNG.NOWKT("VE_PACK_ANZ"));
                        int mengeGeliefertGebinde = db.GetInt(LNG.NOWKT("VE_GEBINDE_ANZ"));
                        bool anbruch = db.GetInt(LNG.NOWKT("VE_ANBRUCH")) != 0;
                        if (!anbruch) // Kein Anbruch
                        {
                            mengeGeliefert = mengeGeliefertGebinde;
                        }
                        // More delivered than accepted: when something is accepted, one row shows
                        // the remainder and one row per change item shows its part. For example,
                        // 10 bundles with 4 accepted give a row for 6 bundles plus a row
                        // "A100§§<status>" for 4. With nothing accepted there is one row with the
                        // full bundle count, or with the piece count when there are no bundles.
                        if (mengeGeliefert > mengeAngenommen)
                        {
                            // Zugänge durch Retoure, können nur bei unvollständiger Anlieferung vorkommen
                            if (mengeAngenommen > 0)
                            {
                                // Anbruch
                                if (anbruch)
                                {
                                    dt.Rows.Add(new object[]
                                    {
                                        strPackNr,
                                        toImage.Convert(iRow,typeof(IWkImage), db.GetString(LNG.NOWKT("VE_LADEN_STATUS"))),
                                        db.GetString(LNG.NOWKT("VEID_STATUS")) + strRetoureBarcode + LNG.CRLF
                                        + (db.GetInt(LNG.NOWKT("VE_PACK_ANZ")) - mengeAngenommen) + LNG.BL
                                        + WkIsoMasseinheit.IsoToText(db.GetString(LNG.NOWKT("VE_PACK_ART"))) + LNG.BL
                                        + db.GetString(LNG.NOWKT("VE_ARTIKEL_NR")) + LNG.CR
                                        + db.GetString(LNG.NOWKT("VE_WAREN_BEZEICHNUNG"))
                                    });
                                }
                                else
                                {
                                    dt.Rows.Add(new object[]
                                    {
                                        strPackNr,
                                        toImage.Convert(iRow,typeof(IWkImage), db.GetString(LNG.NOWKT("VE_LADEN_STATUS"))),
                                        db.GetString(LNG.NOWKT("VEID_STATUS")) + strRetoureBarcode + LNG.CRLF
                                        + (db.GetInt(LNG.NOWKT("VE_GEBINDE_ANZ")) - mengeAngenommen) + LNG.BL
                                        + WkIsoMasseinheit.IsoToText(db.GetString(LNG.NOWKT("VE_GEBINDE_EINHEIT"))) + LNG.BL
                                        + db.GetString(LNG.NOWKT("VE_ARTIKEL_NR")) + LNG.CR
                                        + db.GetString(LNG.NOWKT("VE_WAREN_BEZEICHNUNG"))
                                    });
                                }
                                // Change items with an amount of 0 get no row. The virtual id
                                // joins the unit id and the item status with §§.
                                foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in anderung.Daten)
                                {
                                    if (item.iMenge > 0)
                                    {
                                        // new row
                                        string strVirtualId = strPackNr + LNG.NOWKT("§§")
                                        + item.iStatus;

                                        dt.Rows.Add(new object[]
                                        {
                                            strVirtualId,
                                            toImage.Convert(iRow,typeof(IWkImage), item.iStatus.ToString()),
                                            Translate(strValralixLanguage, item.iStatus) + LNG.CRLF
                                            + item.iMenge + LNG.BL
                                            + WkIsoMasseinheit.IsoToText(item.packArt) + LNG.BL
                                            + item.strArtNr + LNG.CR
                                            + item.Bezeichnung
                                        });
                                    }
                                }
                            }
                            else if (db.GetInt(LNG.NOWKT("VE_GEBINDE_ANZ")) > 0)
                            {
                                // Erfassung nur in Gebindeeinheiten
                                dt.Rows.Add(new object[]
                                {
                                    strPackNr,
                                    toImage.Convert(iRow,typeof(IWkImage), db.GetString(LNG.NOWKT("VE_LADEN_STATUS"))),
                                    db.GetString(LNG.NOWKT("VEID_STATUS")) + strRetoureBarcode + LNG.CRLF
                                    + db.GetString(LNG.NOWKT("VE_GEBINDE_ANZ")) + LNG.BL
                                    + WkIsoMasseinheit.IsoToText(db.GetString(LNG.NOWKT("VE_GEBINDE_EINHEIT"))) + LNG.BL
                                    + db.GetString(LNG.NOWKT("VE_ARTIKEL_NR")) + LNG.CR
                                    + db.GetString(LNG.NOWKT("VE_WAREN_BEZEICHNUNG"))
                                });
                            }
                            else
                            {
                                // Pro Stk oder alle Anderen Fälle
                                dt.Rows.Add(new object[]
                                {
                                    strPackNr,
                                    toImage.Convert(iRow,typeof(IWkImage), db.GetString(LNG.NOWKT("VE_LADEN_STATUS"))),
                                    db.GetString(LNG.NOWKT("VEID_STATUS")) + strRetoureBarcode + LNG.CRLF
                                    + db.GetString(LNG.NOWKT("VE_PACK_ANZ")) + LNG.BL
                                    + WkIsoMasseinheit.IsoToText(db.GetString(LNG.NOWKT("VE_PACK_ART"))) + LNG.BL
                                    + db.GetString(LNG.NOWKT("VE_ARTIKEL_NR")) + LNG.CR
                                    + db.GetString(LNG.NOWKT("VE_WAREN_BEZEICHNUNG"))
                                });
                            }
                        }
                        else if (anderung != null && anderung.Daten != null)
                        {
                            // When everything delivered is accepted, only the change rows appear,
                            // without a row for the unit itself.
                            foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in anderung.Daten)
                            {
                                if (item.iMenge > 0)
                                {
                                    // new row
                                    string strVirtualId = strPackNr + LNG.NOWKT("§§")
                                    + item.iStatus;

                                    dt.Rows.Add(new object[]
                                    {
                                        strVirtualId,
                                        toImage.Convert(iRow,typeof(IWkImage), item.iStatus.ToString()),
                                        Translate(strValralixLanguage, item.iStatus) + LNG.CRLF
                                        + item.iMenge + LNG.BL
                                        + WkIsoMasseinheit.IsoToText(item.packArt) + LNG.BL
                                        + item.strArtNr + LNG.CR
                                        + item.Bezeichnung
                                    });
                                }
                            }
                        }
                        // Counts only non-"PL" rows and is passed to the converter as the
                        // position.
                        iRow++;
                    }
                } while (db.MoveNext());
            }
            return dt;
        }

        /// <summary>
        /// Web view version of the planned-return list. The rules are the same as
        /// InsertListLadenGeplRetoure, but the status column is an img tag string, lines are
        /// separated with &lt;br/&gt;, amounts are formatted through the KGM converters, and a
        /// fourth column INTERNALKEY repeats the row id. VE_ID is the primary key, so every real or
        /// virtual row must have a different id or Rows.Add throws.
        /// </summary>
        WkDataTable InsertListLadenGeplRetoureWebView(string strTourPosID)
        {
            string strValralixLanguage = WkSessionData.Instance.INI_Layout.GetString(LNG.NOWKT("Allgemein"),
                LNG.NOWKT("Language"), LNG.STANDARD);

            string AUVE_Tabelle = WkSessionData.Instance.INI_Layout.GetString(
                LNG.NOWKT("LadenEntladenListeLayout"),
                LNG.NOWKT("AUVE_TABELLE"), LNG.NOWKT("VEID"));
            CDbCursorSql db = new CDbCursorSql();

            string strQuery = PrabordDB.CWKLNG.NOWKT("SELECT * FROM (");
            strQuery += PrabordDB.CWKLNG.NOWKT("SELECT VE_ID, VE_LADEN_STATUS,VE_PACK_ANZ,VE_GEBINDE_ANZ,VE_WAREN_BEZEICHNUNG,VE_PACK_ART,VE_GEBINDE_EINHEIT,VE_ARTIKEL_NR,VE_ANBRUCH,VE_SPERRKZ,") +
                        PrabordDB.CWKLNG.NOWKT(" COALESCE(") +
                        PrabordDB.CWKLNG.NOWKT("  (SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=30 AND SPR_SPRACHE='" + strValralixLanguage + "' AND VE_LADEN_STATUS=CAST(SPR_NUMMER AS INTEGER) ), ") +
                        PrabordDB.CWKLNG.NOWKT("  (SELECT VESTAT_BEZEICHNUNG FROM VEStatus WHERE VESTAT_ID = VE_LADEN_STATUS) ") +
                        PrabordDB.CWKLNG.NOWKT(" ) ");
            strQuery += PrabordDB.CWKLNG.NOWKT(" AS VEID_STATUS FROM Versandeinheit");
            strQuery += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE (VE_ID_TOURPOS_LADEN = '{0}') "), strTourPosID);
            strQuery += string.Format(PrabordDB.CWKLNG.NOWKT(" AND VE_LADEN_STATUS=0 ORDER BY VE_ID_TOURPOS_ENTLADEN DESC"));

            strQuery += PrabordDB.CWKLNG.NOWKT(") a\n UNION ALL \n");

            strQuery += PrabordDB.CWKLNG.NOWKT("SELECT * FROM (");
            strQuery += PrabordDB.CWKLNG.NOWKT("SELECT VE_ID, VE_LADEN_STATUS,VE_PACK_ANZ,VE_GEBINDE_ANZ,VE_WAREN_BEZEICHNUNG,VE_PACK_ART,VE_GEBINDE_EINHEIT,VE_ARTIKEL_NR,VE_ANBRUCH,VE_SPERRKZ,") +
                        PrabordDB.CWKLNG.NOWKT(" COALESCE(") +
                        PrabordDB.CWKLNG.NOWKT("  (SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=30 AND SPR_SPRACHE='" + strValralixLanguage + "' AND VE_LADEN_STATUS=CAST(SPR_NUMMER AS INTEGER) ), ") +
                        PrabordDB.CWKLNG.NOWKT("  (SELECT VESTAT_BEZEICHNUNG FROM VEStatus WHERE VESTAT_ID = VE_LADEN_STATUS) ") +
                        PrabordDB.CWKLNG.NOWKT(" ) ");
            strQuery += PrabordDB.CWKLNG.NOWKT(" AS VEID_STATUS FROM Versandeinheit");
            strQuery += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE (VE_ID_TOURPOS_LADEN = '{0}') "), strTourPosID);
            strQuery += string.Format(PrabordDB.CWKLNG.NOWKT(" AND VE_LADEN_STATUS!=0 ORDER BY VE_LADEN_ZEIT DESC"));
            strQuery += PrabordDB.CWKLNG.NOWKT(") b");

            VE_STATUS_ToImageConverterWebView toImage = new VE_STATUS_ToImageConverterWebView(m_GrafikAdapter);
            WkDataTable dt = new WkDataTable();
            dt.Columns.Add(LNG.NOWKT("VE_ID"), typeof(string));
            dt.Columns.Add(LNG.NOWKT("VE_LADEN_STATUS"), typeof(string));
            dt.Columns.Add(LNG.NOWKT("TEXT"), typeof(string));
            dt.Columns.Add(LNG.NOWKT("INTERNALKEY"), typeof(string));
            dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
            db.Open(strQuery);

            indexDerLetztenOffenenVE = 0;
            if (db.MoveFirst())
            {
                m_ErsteVeIDinDerListe = db.GetString(LNG.NOWKT("VE_ID"));
                AUFTRAG_MENGEN_AENDERUNG anderung = null;
                int iRow = 0;
                do
                {
                    if (db.GetInt(LNG.NOWKT("VE_LADEN_STATUS")) == 0)
                    {
                        indexDerLetztenOffenenVE++;
                    }
                    string strRetoureBarcode = "";
                    int iSperrkz = db.GetInt(LNG.NOWKT("VE_SPERRKZ"));
                    // The block flag is kept, because each change row below checks it again
                    // against its own status.
                    if (iSperrkz == 1 && db.GetInt(LNG.NOWKT("VE_LADEN_STATUS")) == CBcSetup.Instance.m_nVEStatLadenDefault)
                    {
                        strRetoureBarcode = LNG.BL2 + LNG.BRB + LNG.DE("Plombe Retoure verlangt") + LNG.BRE;
                    }

                    string strPackNr = db.GetString(LNG.NOWKT("VE_ID"));
                    if (!strPackNr.StartsWith(LNG.NOWKT("PL")))
                    {
                        // Packstücke oder Verpackungen
                        int mengeAngenommen;
                        if (m_TatsaechlichAngenommen == null)
                        {
                            mengeAngenommen = 0;
                        }
                        else
                        {
                            anderung = m_TatsaechlichAngenommen.FilterVEID(strPackNr);
                            if (anderung != null)
                            {
                                mengeAngenommen = anderung.Amount();
                            }
                            else
                            {
                                mengeAngenommen = 0;
                            }
                        }
                        int mengeGeliefert = db.GetInt(LNG.NOWKT("VE_PACK_ANZ"));
                        int mengeGeliefertGebinde = db.GetInt(LNG.NOWKT("VE_GEBINDE_ANZ"));
                        bool anbruch = db.GetInt(LNG.NOWKT("VE_ANBRUCH")) != 0;
                        if (!anbruch) // Kein Anbruch
                        {
                            mengeGeliefert = mengeGeliefertGebinde;
                        }
                        if (mengeGeliefert > mengeAngenommen)
                        {
                            // Zugänge durch Retoure, können nur bei unvollständiger Anlieferung vorkommen
                            if (mengeAngenommen > 0)
                            {
                                // Anbruch
                                if (anbruch)
                                {
                                    dt.Rows.Add(new object[]
                                    {
                                        strPackNr,
                                        toImage.ConvertToString(iRow, typeof(IWkImage), db.GetString(LNG.NOWKT("VE_LADEN_STATUS"))),
                                        db.GetString(LNG.NOWKT("VEID_STATUS")) + strRetoureBarcode + LNG.NOWKT("<br/>")
                                        + WkIsoMasseinheit.ConvertFormatKGMPackArt(db.GetInt(LNG.NOWKT("VE_PACK_ANZ")) - mengeAngenommen,
                                            db.GetString(LNG.NOWKT("VE_PACK_ART")), db.GetString(LNG.NOWKT("VE_GEBINDE_EINHEIT")))
                                        + LNG.BL + WkIsoMasseinheit.IsoToText(db.GetString(LNG.NOWKT("VE_PACK_ART"))) + LNG.NOWKT("<br/>")
                                        + db.GetString(LNG.NOWKT("VE_ARTIKEL_NR")) + LNG.BL
                                        + db.GetString(LNG.NOWKT("VE_WAREN_BEZEICHNUNG")),
                                        strPackNr
                                    });
                                }
                                else
                                {
                                    dt.Rows.Add(new object[]
                                    {
                                        strPackNr,
                                        toImage.ConvertToString(iRow, typeof(IWkImage), db.GetString(LNG.NOWKT("VE_LADEN_STATUS"))),
                                        db.GetString(LNG.NOWKT("VEID_STATUS")) + strRetoureBarcode + LNG.NOWKT("<br/>")
                                        + WkIsoMasseinheit.ConvertFormatKGM(db.GetInt(LNG.NOWKT("VE_GEBINDE_ANZ")) - mengeAngenommen,
                                        db.GetString(LNG.NOWKT("VE_GEBINDE_EINHEIT")))
                                        + LNG.BL + WkIsoMasseinheit.IsoToText(db.GetString(LNG.NOWKT("VE_GEBINDE_EINHEIT"))) + LNG.NOWKT("<br/>")
                                        + db.GetString(LNG.NOWKT("VE_ARTIKEL_NR")) + LNG.BL
                                        + db.GetString(LNG.NOWKT("VE_WAREN_BEZEICHNUNG")),
                                        strPackNr
                                    });
                                }
                                foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in anderung.Daten)
                                {
                                    if (item.iMenge > 0)
                                    {
                                        // new row
                                        strRetoureBarcode = "";
                                        // Each change row gets its own seal hint when its status
                                        // equals the default loading status.
                                        if (iSperrkz == 1 && item.iStatus == CBcSetup.Instance.m_nVEStatLadenDefault)
                                        {
                                            strRetoureBarcode = LNG.BL2 + LNG.BRB + LNG.DE("Plombe Retoure verlangt") + LNG.BRE;
                                        }

                                        // The virtual id here is VE_ID§§status§§unit, for example
                                        // "A100§§<status>§§<unit>". OnLongClickTable splits it at
                                        // each §§ to get the unit and the change status.
                                        string strVirtualId = strPackNr + LNG.NOWKT("§§") +
                                                              item.iStatus.ToString() + LNG.NOWKT("§§") + item.MengenEinheit;
                                       
                                        dt.Rows.Add(new object[]
                                        {
                                            strVirtualId,
                                            toImage.ConvertToString(iRow, typeof(IWkImage), item.iStatus.ToString()),
                                            Translate(strValralixLanguage, item.iStatus) + strRetoureBarcode + LNG.NOWKT("<br/>")
                                            + WkIsoMasseinheit.ConvertFormatKGMPackArt(item.iMenge, item.packArt, item.gebEinheit)
                                            + LNG.BL + WkIsoMasseinheit.IsoToText(item.MengenEinheit) + LNG.NOWKT("<br/>")
                                            + item.strArtNr + LNG.BL
                                            + item.Bezeichnung,
                                            strVirtualId
                                        });
                                    }
                                }
                            }
                            else if (db.GetInt(LNG.NOWKT("VE_GEBINDE_ANZ")) > 0)
                            {
                                // Erfassung nur in Gebindeeinheiten
                                dt.Rows.Add(new object[]
                                {
                                    strPackNr,
                                    toImage.ConvertToString(iRow, typeof(IWkImage), db.GetString(LNG.NOWKT("VE_LADEN_STATUS"))),
                                    db.GetString(LNG.NOWKT("VEID_STATUS")) + strRetoureBarcode + LNG.NOWKT("<br/>")
                                    + WkIsoMasseinheit.ConvertFormatKGM(db.GetInt(LNG.NOWKT("VE_GEBINDE_ANZ")),
                                        db.GetString(LNG.NOWKT("VE_GEBINDE_EINHEIT"))) + LNG.BL
                                        + WkIsoMasseinheit.IsoToText(db.GetString(LNG.NOWKT("VE_GEBINDE_EINHEIT"))) + LNG.NOWKT("<br/>")
                                        + db.GetString(LNG.NOWKT("VE_ARTIKEL_NR")) + LNG.BL
                                        + db.GetString(LNG.NOWKT("VE_WAREN_BEZEICHNUNG")),
                                    strPackNr
                                });
                            }
                            else
                            {
                                // Pro Stk oder alle Anderen Fälle
                                dt.Rows.Add(new object[]
                                {
                                    strPackNr,
                                    toImage.ConvertToString(iRow, typeof(IWkImage), db.GetString(LNG.NOWKT("VE_LADEN_STATUS"))),
                                    db.GetString(LNG.NOWKT("VEID_STATUS")) + strRetoureBarcode + LNG.NOWKT("<br/>")
                                    + WkIsoMasseinheit.ConvertFormatKGMPackArt(db.GetInt(LNG.NOWKT("VE_PACK_ANZ")),
                                        db.GetString(LNG.NOWKT("VE_PACK_ART")),
                                        db.GetString(LNG.NOWKT("VE_GEBINDE_EINHEIT")))
                                        + LNG.BL + WkIsoMasseinheit.IsoToText(db.GetString(LNG.NOWKT("VE_PACK_ART"))) + LNG.NOWKT("<br/>")
                                        + db.GetString(LNG.NOWKT("VE_ARTIKEL_NR")) + LNG.BL
                                        + db.GetString(LNG.NOWKT("VE_WAREN_BEZEICHNUNG")),
                                    strPackNr
                                });
                            }
                        }
                        else if (anderung != null && anderung.Daten != null)
                        {
                            foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in anderung.Daten)
                            {
                                if (item.iMenge > 0)
                                {
                                    // In this branch the third part of the id is the display text
                                    // of the item's pack type.
                                    string strVirtualId = strPackNr + LNG.NOWKT("§§") +
                                                          item.iStatus.ToString() + LNG.NOWKT("§§") + WkIsoMasseinheit.IsoToText(item.packArt);

                                    dt.Rows.Add(new object[]
                                    {
                                        strVirtualId,
                                        toImage.ConvertToString(iRow, typeof(IWkImage), item.iStatus.ToString()),
                                        Translate(strValralixLanguage, item.iStatus) + LNG.NOWKT("<br/>")
                                        + WkIsoMasseinheit.ConvertFormatKGMPackArt(item.iMenge, item.packArt, item.gebEinheit)
                                        + LNG.BL + WkIsoMasseinheit.IsoToText(item.packArt) + LNG.NOWKT("<br/>")
                                        + item.strArtNr + LNG.BL
                                        + item.Bezeichnung,
                                        strVirtualId
                                    });
                                }
                            }
                        }
                        iRow++;
                    }
                } while (db.MoveNext());
            }
            return dt;
        }

        /// <summary>
        /// Looks up the status name for a language and caches it under
        /// "&lt;language&gt;:&lt;status&gt;", for example "&lt;language&gt;:200". On a cache miss
        /// it reads the language text, falls back to the VEStatus name, and keeps
        /// "???&lt;status&gt;???" when the query fails or finds nothing. The placeholder is cached
        /// too, so later database changes are not seen by this page.
        /// </summary>
        private string Translate(string configuredLang, int VE_ENTLADEN_STATUS)
        {
            string strKey = configuredLang + LNG.NOWKT(":") + VE_ENTLADEN_STATUS;
            if (TranslateStatus.ContainsKey(strKey))
            {
                return (string)TranslateStatus[strKey];
            }
            string strResult = LNG.NOWKT("???") + VE_ENTLADEN_STATUS + LNG.NOWKT("???");
            try
            {
                CDbCursorSql db = new CDbCursorSql();
                string strQuery = PrabordDB.CWKLNG.NOWKT("SELECT COALESCE(") +
                            PrabordDB.CWKLNG.NOWKT("(SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=30 AND SPR_SPRACHE='" + configuredLang + "' AND SPR_NUMMER='" + VE_ENTLADEN_STATUS + "'),") +
                            PrabordDB.CWKLNG.NOWKT(" (SELECT VESTAT_BEZEICHNUNG FROM VEStatus WHERE VESTAT_ID=" + VE_ENTLADEN_STATUS + ") ") +
                            PrabordDB.CWKLNG.NOWKT(" ) AS TEXT ");
                db.Open(strQuery);
                if (db.MoveFirst())
                {
                    strResult = db.GetString(LNG.NOWKT("TEXT"));
                }
                db.Close();
            }
            catch { }
            TranslateStatus.Add(strKey, strResult);
            return strResult;
        }

        /// <summary>
        /// The cache belongs to one page; a rebuilt page starts with an empty one.
        /// </summary>
        private System.Collections.Hashtable TranslateStatus = new System.Collections.Hashtable();

        /// <summary>
        /// Builds the grouped web view list from the sort data. A single unit gives one row. A rack
        /// gives one row per aggregate query, split further by the shared quantity changes. Open
        /// rows go to dt and done rows to dtLetzten, which is appended at the end so open entries
        /// lead. BEZUG carries the group label and INTERNALKEY the rack barcode or VE_ID. The out
        /// value counts distinct open racks plus open single units.
        /// </summary>
        WkDataTable InsertListLadenGestellWebView(List<DB_LADEN_SORT_DATEN> lstLadenSortDaten, out int anzahlOffeneGestelle)
        {
            string strValralixLanguage = WkSessionData.Instance.INI_Layout.GetString(LNG.NOWKT("Allgemein"),
                LNG.NOWKT("Language"), LNG.STANDARD);

            string AUVE_Tabelle = WkSessionData.Instance.INI_Layout.GetString(
                LNG.NOWKT("LadenEntladenListeLayout"),
                LNG.NOWKT("AUVE_TABELLE"), LNG.NOWKT("VEID"));

            VE_STATUS_ToImageConverterWebView toImage =
                new VE_STATUS_ToImageConverterWebView(m_GrafikAdapter);
            WkDataTable dt = new WkDataTable();
            dt.Columns.Add(LNG.NOWKT("VE_ID"), typeof(string));
            dt.Columns.Add(LNG.NOWKT("VE_LADEN_STATUS"), typeof(string));
            dt.Columns.Add(LNG.NOWKT("TEXT"), typeof(string));
            dt.Columns.Add(LNG.NOWKT("BEZUG"), typeof(string));
            dt.Columns.Add(LNG.NOWKT("INTERNALKEY"), typeof(string));
            dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
            WkDataTable dtLetzten = (WkDataTable) dt.Clone();

            indexDerLetztenOffenenVE = 0;
            anzahlOffeneGestelle = 0;
            HashSet<string> offeneGestelle = new HashSet<string>();
            CDbCursorSql dbSql = new CDbCursorSql();
            string strQuery;

            string lineFeed = LNG.NOWKT("<br/>");

            foreach (DB_LADEN_SORT_DATEN ladenSortDaten in lstLadenSortDaten)
            {
                // Reset for every entry, so each entry's first row gets converter position 0.
                int iRow = 0;

                string strBezug;
                // Group label by mode. Customer mode gives Name1, then "/Name2", then a line break
                // and the customer number, or a "no name" text. Assortment mode gives the
                // assortment name or a "no assortment" text. Otherwise it is the collective-list
                // text.
                if (m_eAnzeigeModusListe == AnzeigeModusListe.eKundenbezug)
                {
                    strBezug = ladenSortDaten.strTOURPOS_Name1;
                    if (!string.IsNullOrEmpty(ladenSortDaten.strTOURPOS_Name2))
                    {
                        strBezug += LNG.SLASH + ladenSortDaten.strTOURPOS_Name2;
                    }
                    if (!string.IsNullOrEmpty(ladenSortDaten.strTOURPOS_KdNr))
                    {
                        strBezug += lineFeed + ladenSortDaten.strTOURPOS_KdNr;
                    }
                    if (string.IsNullOrEmpty(strBezug))
                    {
                        strBezug = LNG.DE("Ohne Name");
                    }
                }
                else if(m_eAnzeigeModusListe == AnzeigeModusListe.eSortimentsBezug)
                {
                    strBezug = ladenSortDaten.strSortimentName;
                    if (string.IsNullOrEmpty(strBezug))
                    {
                        strBezug = LNG.DE("Ohne Sortiment");
                    }
                }
                else
                {
                    // Keine Bezug
                    strBezug = LNG.WKT_(83285); // Sammelliste
                }

                // The assortment prefix is added only to rack rows in customer mode.
                string strSortiment = "";
                if (m_eAnzeigeModusListe == AnzeigeModusListe.eKundenbezug)
                {
                    if (!string.IsNullOrEmpty(ladenSortDaten.strSortimentName))
                    {
                        strSortiment = ladenSortDaten.strSortimentName + LNG.COLONBL;
                    }
                }

                // The click key is the rack barcode when there is one, otherwise the unit's VE_ID.
                string strBarcode = "";
                string strVE_BarcodeGestell =  ladenSortDaten.strVE_BarcodeGestell;
                if (!string.IsNullOrEmpty(strVE_BarcodeGestell))
                {
                    strBarcode = strVE_BarcodeGestell;
                }
                else
                {
                    strBarcode = ladenSortDaten.strVE_ID;
                }

                string strZusatzInfo = "";

                if (string.IsNullOrEmpty(strVE_BarcodeGestell)) // kein Gestell
                {
                    // For one Firma value the second line shows the assortment and MW or HG, then
                    // the loading zone: assortment "A", flag "2" and zone "Z3" give "A, HG, Z3".
                    // The barcode comes next.
                    if (WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("COOP-RETAIL"))
                    {
                        //VE_MW_HG, VE_LADEZONEBEZ
                        string strZeile2 = LNG.NOWKT("MW");
                        if (ladenSortDaten.strMW_HG == LNG.NOWKT("2")) // 1=MW, 2=HG
                        {
                            strZeile2 = LNG.NOWKT("HG");
                        }
                        strZeile2 += LNG.NOWKT(", ") + ladenSortDaten.strLadezone;

                        strZeile2 = ladenSortDaten.strSortimentName+LNG.NOWKT(", ") +strZeile2;

                        dt.Rows.Add(new object[]
                        {
                            ladenSortDaten.strVE_ID, 
                            toImage.ConvertToString(iRow, typeof(IWkImage), ladenSortDaten.iStatus.ToString()),
                            Translate(strValralixLanguage, ladenSortDaten.iStatus)+lineFeed+strZeile2+lineFeed+ladenSortDaten.strBarcode,
                            strBezug,
                            strBarcode
                        });
                    }
                    else
                    {
                        // Every other Firma except three adds the original order number as an
                        // extra line when one exists.
                        if (WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) != LNG.NOWKT("LANRIRIO") 
                            && WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) != LNG.NOWKT("DALMEDOR")
                            && WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) != LNG.NOWKT("CALMEVIA")
                            && !string.IsNullOrEmpty(ladenSortDaten.strOrgAuNr))
                        {
                            strZusatzInfo = lineFeed + ladenSortDaten.strOrgAuNr;
                        }
                        string strZeile2 = Translate(strValralixLanguage, ladenSortDaten.iStatus)+lineFeed+ladenSortDaten.strBarcode+strZusatzInfo;
                        // One Firma value also shows the translated load carrier of the unit's
                        // pack type.
                        if (WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("COOP@HOME"))
                        {
                            if (!string.IsNullOrEmpty(ladenSortDaten.strPackart))
                            {
                                // Paletten-/Ladungsträgerart
                                strZeile2 += lineFeed + TourenUtils.TranslateLademittel(strValralixLanguage, ladenSortDaten.strPackart);
                            }
                        }
                        dt.Rows.Add(new object[]
                        {
                            ladenSortDaten.strVE_ID, 
                            toImage.ConvertToString(iRow, typeof(IWkImage), ladenSortDaten.iStatus.ToString()),
                            strZeile2,
                            strBezug,
                            strBarcode
                        });
                    }
                    // An open single unit counts once by its VE_ID in the open set.
                    if (ladenSortDaten.iStatus == 0 && !offeneGestelle.Contains(ladenSortDaten.strVE_ID))
                    {
                        offeneGestelle.Add(ladenSortDaten.strVE_ID);
                    }
                    iRow++;
                }
                else // Gestell
                {
                    // An aggregate without GROUP BY always returns one row per rack: the lowest
                    // id, lowest status and lowest order number, and the total piece count. With
                    // unit statuses 200, 0, 200 the MIN is 0, so the whole rack shows as open.
                    strQuery =
                        string.Format(PrabordDB.CWKLNG.NOWKT("SELECT MIN(VE_ID) AS VEID, MIN(VE_LADEN_STATUS) AS STATUS, MIN(VE_ORGAUNR) AS ORGAUNR, SUM(VE_PACK_ANZ) AS ANZAHL ") +
                                      PrabordDB.CWKLNG.NOWKT(" FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"),
                                      SqlText(strVE_BarcodeGestell), SqlText(m_strTourPosID));

                    dbSql.Open(strQuery);
                    if (dbSql.MoveFirst())
                    {
                        do
                        {
                            int iStatus = dbSql.GetInt(LNG.NOWKT("STATUS"));
                            int iAnzahl = dbSql.GetInt(LNG.NOWKT("ANZAHL"));

                            // The rack's order number is shown for every Firma except the same
                            // three values.
                            if (WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) != LNG.NOWKT("LANRIRIO") 
                                && WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) != LNG.NOWKT("DALMEDOR")
                                && WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) != LNG.NOWKT("CALMEVIA"))
                            {
                                strZusatzInfo = dbSql.GetString(LNG.NOWKT("ORGAUNR"));
                                if(!string.IsNullOrEmpty(strZusatzInfo))
                                {
                                    strZusatzInfo = lineFeed + strZusatzInfo;
                                }
                            }

                            AUFTRAG_MENGEN_AENDERUNG gestellAenderung;
                            if (m_TatsaechlichAngenommen == null)
                            {
                                gestellAenderung = null;
                            }
                            else
                            {
                                gestellAenderung = m_TatsaechlichAngenommen.FilterGestell(strVE_BarcodeGestell);
                            }
                            // Without changes the rack is one row. Assortment mode puts the
                            // customer number in front of it, and customer mode the assortment
                            // name. Open racks go to dt and are counted; the others go to
                            // dtLetzten.
                            if (gestellAenderung == null || gestellAenderung.Count == 0)
                            {
                                string strZeile2 = Translate(strValralixLanguage, iStatus);
                                strZeile2 += lineFeed;
                                if (m_eAnzeigeModusListe == AnzeigeModusListe.eSortimentsBezug)
                                {
                                    if (!string.IsNullOrEmpty(ladenSortDaten.strTOURPOS_KdNr))
                                    {
                                        strZeile2 += ladenSortDaten.strTOURPOS_KdNr + LNG.COLONBL;
                                    }
                                }
                                if (!string.IsNullOrEmpty(strSortiment))
                                {
                                    strZeile2 += strSortiment + LNG.BL;
                                }
                                strZeile2 += strVE_BarcodeGestell;

                                if (iStatus == 0)
                                {
                                    if (!offeneGestelle.Contains(strVE_BarcodeGestell))
                                    {
                                        offeneGestelle.Add(strVE_BarcodeGestell);
                                    }

                                    dt.Rows.Add(new object[]
                                    {
                                        strVE_BarcodeGestell, 
                                        toImage.ConvertToString(iRow, typeof(IWkImage), iStatus.ToString()),
                                        strZeile2 + strZusatzInfo,
                                        strBezug,
                                        strBarcode
                                    });
                                    indexDerLetztenOffenenVE++;
                                }
                                else
                                {
                                    dtLetzten.Rows.Add(new object[]
                                    {
                                        strVE_BarcodeGestell, 
                                        toImage.ConvertToString(iRow, typeof(IWkImage), iStatus.ToString()),
                                        strZeile2 + strZusatzInfo,
                                        strBezug,
                                        strBarcode
                                    });
                                }
                            }
                            else
                            {
                                // Teiländerungen
                                if (gestellAenderung.Amount() < iAnzahl)
                                {
                                    if (iStatus == 0)
                                    {
                                        if (!offeneGestelle.Contains(strVE_BarcodeGestell))
                                        {
                                            offeneGestelle.Add(strVE_BarcodeGestell);
                                        }

                                        dt.Rows.Add(new object[]
                                        {
                                            strVE_BarcodeGestell, 
                                            toImage.ConvertToString(iRow, typeof(IWkImage), iStatus.ToString()),
                                            Translate(strValralixLanguage, iStatus),
                                            strBezug,
                                            strBarcode
                                        });
                                        indexDerLetztenOffenenVE++;
                                        foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in gestellAenderung.Daten)
                                        {
                                            string strVirtualId = strVE_BarcodeGestell + LNG.NOWKT("§§")
                                            + item.iStatus;
                                            DataRow[] drs = dt.Select(LNG.NOWKT("VE_ID='") + strVirtualId + LNG.NOWKT("'"));
                                            if (drs != null && drs.Length != 0)
                                            {
                                                DataRow dr = drs[0];
                                                string cName = LNG.NOWKT("TEXT");
                                                dr[cName] = dr[cName] + lineFeed
                                                    + item.iMenge + LNG.BL
                                                    + WkIsoMasseinheit.IsoToText(item.packArt) + LNG.BL
                                                    + item.Bezeichnung;
                                            }
                                            else
                                            {
                                                dt.Rows.Add(new object[]
                                                {
                                                    strVirtualId,
                                                    toImage.ConvertToString(iRow, typeof(IWkImage), item.iStatus.ToString()),
                                                    Translate(strValralixLanguage, item.iStatus)
                                                    + lineFeed + strVE_BarcodeGestell + lineFeed
                                                    + item.iMenge + LNG.BL
                                                    + WkIsoMasseinheit.IsoToText(item.packArt) + LNG.BL
                                                    + item.Bezeichnung
                                                });
                                                indexDerLetztenOffenenVE++;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // For a done rack the rack row goes to the done table, and
                                        // change items with the rack's own status get no extra
                                        // row. The scroll index counts these rows too.
                                        dtLetzten.Rows.Add(new object[]
                                        {
                                            strVE_BarcodeGestell, 
                                            toImage.ConvertToString(iRow, typeof(IWkImage), iStatus.ToString()),
                                            Translate(strValralixLanguage, iStatus),
                                            strBezug,
                                            strBarcode
                                        });
                                        indexDerLetztenOffenenVE++;
                                        foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in gestellAenderung.Daten)
                                        {
                                            if (item.iStatus != iStatus)
                                            {
                                                string strVirtualId = strVE_BarcodeGestell + LNG.NOWKT("§§")
                                                + item.iStatus;
                                                DataRow[] drs = dtLetzten.Select(LNG.NOWKT("VE_ID='") + strVirtualId + LNG.NOWKT("'"));
                                                if (drs != null && drs.Length != 0)
                                                {
                                                    DataRow dr = drs[0];
                                                    string cName = LNG.NOWKT("TEXT");
                                                    dr[cName] = dr[cName] + lineFeed
                                                    + item.iMenge + LNG.BL
                                                    + WkIsoMasseinheit.IsoToText(item.packArt) + LNG.BL
                                                    + item.Bezeichnung;
                                                }
                                                else
                                                {
                                                    dtLetzten.Rows.Add(new object[]
                                                    {
                                                        strVirtualId,
                                                        toImage.ConvertToString(iRow, typeof(IWkImage), item.iStatus.ToString()),
                                                        Translate(strValralixLanguage, item.iStatus)
                                                        + lineFeed + strVE_BarcodeGestell + lineFeed
                                                        + item.iMenge + LNG.BL
                                                        + WkIsoMasseinheit.IsoToText(item.packArt) + LNG.BL
                                                        + item.Bezeichnung
                                                    });
                                                    indexDerLetztenOffenenVE++;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The changes cover the whole rack: no rack row is added, only
                                    // virtual rows for statuses other than the rack's.
                                    foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in gestellAenderung.Daten)
                                    {
                                        if (item.iStatus != iStatus)
                                        {
                                            string strVirtualId = strVE_BarcodeGestell + LNG.NOWKT("§§")
                                            + item.iStatus;
                                            DataRow[] drs = dtLetzten.Select(LNG.NOWKT("VE_ID='") + strVirtualId + LNG.NOWKT("'"));
                                            if (drs != null && drs.Length != 0)
                                            {
                                                DataRow dr = drs[0];
                                                string cName = LNG.NOWKT("TEXT");
                                                dr[cName] = dr[cName] + lineFeed
                                                + item.iMenge + LNG.BL
                                                + WkIsoMasseinheit.IsoToText(item.packArt) + LNG.BL
                                                + item.Bezeichnung;
                                            }
                                            else
                                            {
                                                dtLetzten.Rows.Add(new object[]
                                                {
                                                    strVirtualId,
                                                    toImage.ConvertToString(iRow, typeof(IWkImage), item.iStatus.ToString()),
                                                    Translate(strValralixLanguage, item.iStatus)
                                                    + lineFeed + strVE_BarcodeGestell + lineFeed
                                                    + item.iMenge + LNG.BL
                                                    + WkIsoMasseinheit.IsoToText(item.packArt) + LNG.BL
                                                    + item.Bezeichnung
                                                });
                                                indexDerLetztenOffenenVE++;
                                            }
                                        }
                                    }
                                }
                            }
                            iRow++;
                        } while (dbSql.MoveNext());
                    }
                    dbSql.Close();

                }
            }
            // The count uses the set, so a rack listed under several entries counts once.
            anzahlOffeneGestelle = offeneGestelle.Count;
            // The done rows come after the open rows of dt.
            dt.Merge(dtLetzten);
            return dt;
        }

        /// <summary>
        /// Native version of the rack list. It has three columns with image icons, CRLF text, no
        /// primary key and no separate BEZUG column; the group label is the last text line instead.
        /// The split by status and by quantity changes follows InsertListLadenGestellWebView.
        /// </summary>
        WkDataTable InsertListLadenGestell(List<DB_LADEN_SORT_DATEN> lstLadenSortDaten, out int anzahlOffeneGestelle)
        {
            string strValralixLanguage = WkSessionData.Instance.INI_Layout.GetString(LNG.NOWKT("Allgemein"),
                LNG.NOWKT("Language"), LNG.STANDARD);

            string AUVE_Tabelle = WkSessionData.Instance.INI_Layout.GetString(
                LNG.NOWKT("LadenEntladenListeLayout"),
                LNG.NOWKT("AUVE_TABELLE"), LNG.NOWKT("VEID"));

            CEntladen.VE_STATUS_ToImageConverter toImage = new CEntladen.VE_STATUS_ToImageConverter(m_GrafikAdapter);
            WkDataTable dt = new WkDataTable();
            dt.Columns.Add(LNG.NOWKT("VE_ID"), typeof(string));
            dt.Columns.Add(LNG.NOWKT("VE_LADEN_STATUS"), typeof(IWkImage));
            dt.Columns.Add(LNG.NOWKT("TEXT"), typeof(string));
            WkDataTable dtLetzten = (WkDataTable) dt.Clone();

            indexDerLetztenOffenenVE = 0;
            anzahlOffeneGestelle = 0;
            HashSet<string> offeneGestelle = new HashSet<string>();
            CDbCursorSql dbSql = new CDbCursorSql();
            string strQuery;

            foreach (DB_LADEN_SORT_DATEN ladenSortDaten in lstLadenSortDaten)
            {
                int iRow = 0;

                // eOhneBezug keeps the collective-list text; customer mode uses Name1, with
                // "/Name2" added when set; assortment mode uses the assortment name.
                string strBezug = LNG.WKT_(83285); // Sammelliste
                if(m_eAnzeigeModusListe == AnzeigeModusListe.eKundenbezug)
                {
                    strBezug = ladenSortDaten.strTOURPOS_Name1;
                    if (!string.IsNullOrEmpty(ladenSortDaten.strTOURPOS_Name2))
                    {
                        strBezug += LNG.SLASH + ladenSortDaten.strTOURPOS_Name2;
                    }
                }
                else if(m_eAnzeigeModusListe == AnzeigeModusListe.eSortimentsBezug)
                {
                    strBezug = ladenSortDaten.strSortimentName;
                }
                
                if (string.IsNullOrEmpty(ladenSortDaten.strVE_BarcodeGestell)) // kein Gestell
                {
                    dt.Rows.Add(new object[]
                    {
                        ladenSortDaten.strVE_ID, 
                        toImage.Convert(iRow, typeof(IWkImage), ladenSortDaten.iStatus.ToString()),
                        Translate(strValralixLanguage, ladenSortDaten.iStatus)+LNG.CRLF+ladenSortDaten.strBarcode+LNG.CRLF+strBezug
                    });
                    if (ladenSortDaten.iStatus == 0 && !offeneGestelle.Contains(ladenSortDaten.strVE_ID))
                    {
                        offeneGestelle.Add(ladenSortDaten.strVE_ID);
                    }
                    iRow++;
                }
                else // Gestell
                {
                    // The same rack aggregate, without the order number.
                    strQuery =
                        string.Format(PrabordDB.CWKLNG.NOWKT("SELECT MIN(VE_ID) AS VEID, MIN(VE_LADEN_STATUS) AS STATUS, SUM(VE_PACK_ANZ) AS ANZAHL ") +
                                      PrabordDB.CWKLNG.NOWKT(" FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"),
                                      SqlText(ladenSortDaten.strVE_BarcodeGestell), SqlText(m_strTourPosID));
                    dbSql.Open(strQuery);
                    if (dbSql.MoveFirst())
                    {
                        do
                        {
                            // The rack barcode is used as the row id, so a click on a rack row
                            // passes the rack barcode to the status dialog.
                            string strVE_ID = ladenSortDaten.strVE_BarcodeGestell;
                            int iStatus = dbSql.GetInt(LNG.NOWKT("STATUS"));
                            int iAnzahl = dbSql.GetInt(LNG.NOWKT("ANZAHL"));

                            AUFTRAG_MENGEN_AENDERUNG gestellAenderung;
                            if (m_TatsaechlichAngenommen == null)
                            {
                                gestellAenderung = null;
                            }
                            else
                            {
                                gestellAenderung = m_TatsaechlichAngenommen.FilterGestell(strVE_ID);
                            }
                            if (gestellAenderung == null || gestellAenderung.Count == 0)
                            {
                                if (iStatus == 0)
                                {
                                    if (!offeneGestelle.Contains(strVE_ID))
                                    {
                                        offeneGestelle.Add(strVE_ID);
                                    }

                                    dt.Rows.Add(new object[]
                                    {
                                        strVE_ID, 
                                        toImage.Convert(iRow, typeof(IWkImage), iStatus.ToString()),
                                        Translate(strValralixLanguage, iStatus) + LNG.CRLF
                                        + strVE_ID + LNG.CRLF + strBezug
                                    });
                                    indexDerLetztenOffenenVE++;
                                }
                                else
                                {
                                    dtLetzten.Rows.Add(new object[]
                                    {
                                        strVE_ID, 
                                        toImage.Convert(iRow, typeof(IWkImage), iStatus.ToString()),
                                        Translate(strValralixLanguage, iStatus) + LNG.CRLF
                                        + strVE_ID + LNG.CRLF + strBezug
                                    });
                                }
                            }
                            else
                            {
                                // Teiländerungen
                                if (gestellAenderung.Amount() < iAnzahl)
                                {
                                    if (iStatus == 0)
                                    {
                                        if (!offeneGestelle.Contains(strVE_ID))
                                        {
                                            offeneGestelle.Add(strVE_ID);
                                        }

                                        dt.Rows.Add(new object[]
                                        {
                                            strVE_ID, 
                                            toImage.Convert(iRow, typeof(IWkImage), iStatus.ToString()),
                                            Translate(strValralixLanguage, iStatus) + LNG.CRLF
                                            + strVE_ID + LNG.CRLF + strBezug
                                        });
                                        indexDerLetztenOffenenVE++;
                                        foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in gestellAenderung.Daten)
                                        {
                                            string strVirtualId = strVE_ID + LNG.NOWKT("§§")
                                            + item.iStatus;
                                            DataRow[] drs = dt.Select(LNG.NOWKT("VE_ID='") + strVirtualId + LNG.NOWKT("'"));
                                            if (drs != null && drs.Length != 0)
                                            {
                                                DataRow dr = drs[0];
                                                string cName = LNG.NOWKT("TEXT");
                                                dr[cName] = dr[cName] + LNG.CRLF
                                                    + item.iMenge + LNG.BL
                                                    + WkIsoMasseinheit.IsoToText(item.packArt) + LNG.BL
                                                    + item.Bezeichnung;
                                            }
                                            else
                                            {
                                                dt.Rows.Add(new object[]
                                                {
                                                    strVirtualId,
                                                    toImage.Convert(iRow, typeof(IWkImage), item.iStatus.ToString()),
                                                    Translate(strValralixLanguage, item.iStatus)
                                                    + LNG.CRLF + strVE_ID + LNG.CRLF
                                                    + item.iMenge + LNG.BL
                                                    + WkIsoMasseinheit.IsoToText(item.packArt) + LNG.BL
                                                    + item.Bezeichnung
                                                });
                                                indexDerLetztenOffenenVE++;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        dtLetzten.Rows.Add(new object[]
                                        {
                                            strVE_ID, 
                                            toImage.Convert(iRow, typeof(IWkImage), iStatus.ToString()),
                                            Translate(strValralixLanguage, iStatus) + LNG.CRLF
                                            + strVE_ID + LNG.CRLF + strBezug
                                        });
                                        indexDerLetztenOffenenVE++;
                                        foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in gestellAenderung.Daten)
                                        {
                                            if (item.iStatus != iStatus)
                                            {
                                                string strVirtualId = strVE_ID + LNG.NOWKT("§§")
                                                    + item.iStatus;
                                                DataRow[] drs = dtLetzten.Select(LNG.NOWKT("VE_ID='") + strVirtualId + LNG.NOWKT("'"));
                                                if (drs != null && drs.Length != 0)
                                                {
                                                    DataRow dr = drs[0];
                                                    string cName = LNG.NOWKT("TEXT");
                                                    dr[cName] = dr[cName] + LNG.CRLF
                                                        + item.iMenge + LNG.BL
                                                        + WkIsoMasseinheit.IsoToText(item.packArt) + LNG.BL
                                                        + item.Bezeichnung;
                                                }
                                                else
                                                {
                                                    dtLetzten.Rows.Add(new object[]
                                                    {
                                                        strVirtualId,
                                                        toImage.Convert(iRow, typeof(IWkImage), item.iStatus.ToString()),
                                                        Translate(strValralixLanguage, item.iStatus)
                                                        + LNG.CRLF + strVE_ID + LNG.CRLF
                                                        + item.iMenge + LNG.BL
                                                        + WkIsoMasseinheit.IsoToText(item.packArt) + LNG.BL
                                                        + item.Bezeichnung
                                                    });
                                                    indexDerLetztenOffenenVE++;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in gestellAenderung.Daten)
                                    {
                                        if (item.iStatus != iStatus)
                                        {
                                            string strVirtualId = strVE_ID + LNG.NOWKT("§§")
                                                + item.iStatus;
                                            DataRow[] drs = dtLetzten.Select(LNG.NOWKT("VE_ID='") + strVirtualId + LNG.NOWKT("'"));
                                            if (drs != null && drs.Length != 0)
                                            {
                                                DataRow dr = drs[0];
                                                string cName = LNG.NOWKT("TEXT");
                                                dr[cName] = dr[cName] + LNG.CRLF
                                                    + item.iMenge + LNG.BL
                                                    + WkIsoMasseinheit.IsoToText(item.packArt) + LNG.BL
                                                    + item.Bezeichnung;
                                            }
                                            else
                                            {
                                                dtLetzten.Rows.Add(new object[]
                                                {
                                                    strVirtualId,
                                                    toImage.Convert(iRow, typeof(IWkImage), item.iStatus.ToString()),
                                                    Translate(strValralixLanguage, item.iStatus)
                                                    + LNG.CRLF + strVE_ID + LNG.CRLF
                                                    + item.iMenge + LNG.BL
                                                    + WkIsoMasseinheit.IsoToText(item.packArt) + LNG.BL
                                                    + item.Bezeichnung
                                                });
                                                indexDerLetztenOffenenVE++;
                                            }
                                        }
                                    }
                                }
                            }
                            iRow++;
                        } while (dbSql.MoveNext());
                    }
                    dbSql.Close();

                }        
            }
            // Counts distinct open racks and open single units, as in the web view version.
            anzahlOffeneGestelle = offeneGestelle.Count;
            dt.Merge(dtLetzten);
            return dt;
        }

		private void MessageVerladungGesperrt()
		{
			// When the block code is 0 and the communication status is 3, the user may release
			// loading: confirming clears the block, enables scanning and turns the label green.
			// Otherwise a ping record is written, but only while the outbox count is below 1, and
			// the block message is shown.
			int iStatus = CAktionenZiel.ErmittleKommunikationsstatus();
			if( m_iLadesperre == 0 && iStatus == 3 )
			{
				// Verladung muss freigegeben werden. Nachfrage!
				string strMeldung = LNG.DE("Eine Verbindung mit der Zentrale ist zur Zeit nicht möglich!");
				strMeldung += LNG.BL+ LNG.DE("Möchten Sie trotzdem verladen?");
                ShowQuestion(strMeldung,
					delegate(object s1, EventArgs r1)
						{
							m_bVerladungGesperrt = false;
							enableScanning();
							if (!ExistsElement(LNG.NOWKT("IDC_TEXT_LADESPERRE")))
							{
								return;
							}
							
							m_GrafikAdapter.RunOnUiThread(() =>
								{
									// Thread-safety
									try
									{
										IWkHasText wkTextElement = (IWkHasText) GetElement(LNG.NOWKT("IDC_TEXT_LADESPERRE"));
										wkTextElement.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkGreen));
										wkTextElement.Text = LNG.DE("Verladung freigegeben");
									}
									catch {}
								});
						},
					delegate(object s2, EventArgs r2)
						{
							return;
						}
					);
					
			}
			else
			{
				if (TourenUtils.AnzNachrichtenausgang() < 1)
				{
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart911(Nachrichtenverarbeitung.PRABORD_STATUS_SYSTEM_PING);
				}
				ShowInformation(LNG.DE("Die Verladung ist zur Zeit gesperrt!"));
			}
		}

		/// <summary>
		/// Tap on a native row or a web view item. Show-only removes scanning. A blocked page shows
		/// the block message. In the start depot with INI LadeStatusManuell = 1 the manual-status
		/// flag decides between article information and status selection. After that the tapped id
		/// opens the status dialog.
		/// </summary>
		private void OnClickTable(object sender, EventArgs args)
		{
            ScrollYpx = 0;
            if (m_bShowOnly)
            {
                RemoveScanListener();
                return;
            }

			if( m_bVerladungGesperrt )
			{
				MessageVerladungGesperrt();
				return;
			}


			// The first tap after the flag was set opens the status selection and clears the flag;
			// later taps open the read-only article information, and only for units that have
			// order positions.
			if (WkSessionData.Instance.INI_Ablauf.GetInt(LNG.NOWKT("Tour-/Tourpositionsmerkmale"),
				LNG.NOWKT("LadeStatusManuell"), 1)==1 && TourenUtils.IstStartLager(m_strTourPosID))  // Manuelle StatusSetzung nur im Startlager
			{
                if (!m_bStatusManuell)
				{
					if (args == null || !(args is WkStringArrEventArgs))
					{
						return;
					}
					if (((WkStringArrEventArgs)args).StrArray == null || ((WkStringArrEventArgs)args).StrArray.Length == 0)
					{
						return;
					}
					string strVEID = ((WkStringArrEventArgs)args).StrArray[0];

					if (CAuftragPositionen.Count(strVEID) <= 0)
					{
						return;
					}

                    CArtikelinformation.Context eContext = CArtikelinformation.Context.DisplayOnly;
                    CArtikelinformation.ShowDialog(m_GrafikAdapter, this, true, strVEID, string.Empty, 0, null, true, eContext, false)
                        .DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
						{
							s.ReturnToParent(true);
						}
						);
					return;
				}
				m_bStatusManuell = false;
			}



			// Scan einer Barcode-Nummer. Auf Status testen.
			if (args != null && args is WkStringArrEventArgs && ((WkStringArrEventArgs) args).StrArray != null &&
				((WkStringArrEventArgs) args).StrArray.Length > 0)
			{
				// Web view taps bring the id in the event. A change row is mapped to its unit by
				// cutting at the first §§, so "A100§§200" becomes "A100".
				selected_VEID = ((WkStringArrEventArgs)args).StrArray[0];
				int iPos;
				if ((iPos = selected_VEID.IndexOf(LNG.NOWKT("§§"))) >= 0)
				{
					// Anderungsdatensatz
					selected_VEID = JalreRio.StringUtils.Substring(selected_VEID, 0, iPos);
				}

				if (!string.IsNullOrEmpty(selected_VEID))
				{
					HinweisStatusAuswahl(selected_VEID, false);
				}
				return;
			}

			// In the native list the id comes from the row tag. Taps on change rows are ignored
			// there rather than mapped.
			if (!(sender is IWkTableRowWrapper))
			{
				return;
			}
			{
				// Aus dem Tag (Versandeinheitsid) holen
				object value = ((IWkHasTag)sender).GetTag();
				if (value != null)
				{
					selected_VEID = ((IWkHolder<string[]>)value).Value[0];
					if (selected_VEID.IndexOf(LNG.NOWKT("§§")) >= 0)
					{
						// Änderungsdatensatz
						return;
					}
				}
			}
		    // The tapped row is remembered and marked; ScrollToElement clears it on the next
		    // build.
		    m_CurrentRow = (IWkTableRowWrapper) sender;

			m_CurrentRow .SetListState();

			HinweisStatusAuswahl(selected_VEID, false);
        }

        /// <summary>
        /// Long press: the quantity entry for a unit, or the order positions or article information
        /// depending on the mode. It is ignored in show-only mode and for one Firma value. The
        /// scroll offset is saved first so that the rebuilt tab can return to it.
        /// </summary>
        private void OnLongClickTable(object sender, EventArgs args)
        {
            if (m_bShowOnly) return;

            if (WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("HB"))
            {
				return;
			}

            if (sender is IWkScroll)
            {
                ScrollYpx = ((IWkScroll) sender).ScrollY;
            }
            else
            {
                ScrollYpx = 0;
            }
            // The local id hides the field of the same name, so a long press leaves the id used by
            // DoFotos unchanged.
            string selected_VEID = null;
			if (args !=null && args is WkStringArrEventArgs)
			{
				if(((WkStringArrEventArgs)args).StrArray != null && ((WkStringArrEventArgs)args).StrArray.Length > 0)
				{
					selected_VEID = ((WkStringArrEventArgs)args).StrArray[0];
				}
			}
			else
			{
	            if (!(sender is IWkTableRowWrapper))
	            {
					return;
	            }
	            object value = ((IWkHasTag) sender).GetTag();
	            if (value == null) // ohne VE_ID
	            {
					return;
	            }
	            selected_VEID = ((IWkHolder<string[]>)value).Value[0];
			}
            if(string.IsNullOrEmpty(selected_VEID))
            {
				return;
            }

            // In detail mode a long press shows the order positions, and only when the unit has
            // any.
            if(m_bAnzeigeAuftragDetail)
            {
				if(CAuftragPositionen.Count(selected_VEID)<=0)
                {
                    return;
                }

			 	CAuftragPositionen.ShowDialog(m_GrafikAdapter, this, selected_VEID)
					.DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
						{
							s.ReturnToParent(true);
						}
					);
				return;
            }

            // In a depot a long press gives only article information, and only when quantity
            // changes per article are enabled; otherwise it does nothing.
            if (TourenUtils.IstLager(m_strTourPosID))
            {
                if (WkSessionData.Instance.INI_Ablauf.GetInt(LNG.NOWKT("Tour-/Tourpositionsmerkmale"), LNG.NOWKT("MengeAenderungArtikel"), 0) == 0)
				{
					return;
                }
                CArtikelinformation.Context eContext = CArtikelinformation.Context.DisplayOnly;
                CArtikelinformation.ShowDialog(m_GrafikAdapter, this, true, selected_VEID, string.Empty, 0, null, true, eContext, false)
                        .DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
                        {
                            s.ReturnToParent(true);
                        }
                        );
				return;
            }

            string strAenderungId = null;
            int iPos;
            // Splits a change id: "A100§§<status>§§<unit>" gives the unit "A100" and the change
            // status, without the unit part.
            if ((iPos = selected_VEID.IndexOf(LNG.NOWKT("§§"))) >= 0)
            {
                // Anderungsdatensatz
                strAenderungId = JalreRio.StringUtils.Substring(selected_VEID, iPos + 2);
                selected_VEID = JalreRio.StringUtils.Substring(selected_VEID, 0, iPos);
                if ((iPos = strAenderungId.IndexOf(LNG.NOWKT("§§"))) >= 0)
                {
                    strAenderungId = JalreRio.StringUtils.Substring(strAenderungId, 0, iPos);
                }
            }

            int iEingabeMenge = 1;
			int iAnbruch;
			string strGestell;
            string strLeergutArtNrVerkauf;
            string strLeergutArtNrGebindeeinheit;
            string strArtNr = null;
            string artBez = null;

			// Reads the unit of the setup tour position, with the quantity, bundle, pack type and
			// empty-goods columns used for the entry dialogs.
			using (CDbCursorSql db = new CDbCursorSql())
			{
				string strQuery = string.Format(
				PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEBINDE_WERT AS GEBINDE, VE_ANBRUCH AS ANBRUCH, VE_LADEN_STATUS AS STATUS, VE_ID, VE_BARCODE_GESTELL, VE_GEBINDE_WERT, VE_GEBINDE_EINHEIT, VE_GEBINDE_ANZ, VE_PACK_ART, VE_LEERGUT_VERKAUF, VE_LEERGUT_BASIS, VE_BESTPFLICHTIG FROM Versandeinheit WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"),
				SqlText(selected_VEID),
				SqlText(CBcSetup.Instance.m_strTourPosID));
				db.Open(strQuery);
                WkDataTable dtTourVE = db.ToDataTable();

                strLeergutArtNrVerkauf = (string) dtTourVE.Rows[0][LNG.NOWKT("VE_LEERGUT_VERKAUF")];
                strLeergutArtNrGebindeeinheit = (string) dtTourVE.Rows[0][LNG.NOWKT("VE_LEERGUT_BASIS")];
                string strGebinde = ((dtTourVE.Rows[0][LNG.NOWKT("VE_GEBINDE_ANZ")]).ToString());
                int iGebindeEinheit = WkUtil.ToInt((dtTourVE.Rows[0][LNG.NOWKT("GEBINDE")]).ToString());
                iAnbruch = WkUtil.ToInt((dtTourVE.Rows[0][LNG.NOWKT("ANBRUCH")]).ToString());
                strGestell = (dtTourVE.Rows[0][LNG.NOWKT("VE_BARCODE_GESTELL")]).ToString();
                strArtNr = (dtTourVE.Rows[0][LNG.NOWKT("ARTIKEL")]).ToString();
                artBez = (dtTourVE.Rows[0][LNG.NOWKT("BEZEICHNUNG")]).ToString();
                string strEinheit = (dtTourVE.Rows[0][LNG.NOWKT("VE_GEBINDE_EINHEIT")]).ToString();
                string strPackArt = (dtTourVE.Rows[0][LNG.NOWKT("VE_PACK_ART")]).ToString();
                string strMenge = (dtTourVE.Rows[0][LNG.NOWKT("ANZAHL")]).ToString();
                int iMenge2 = 0;
                // Without Anbruch the quantity and unit switch to the bundle count and bundle
                // unit. With Anbruch and a bundle size above 0, the second amount is the number of
                // whole bundles: 24 pieces in bundles of 6 give 4.
                if (iAnbruch == 0)
                {
                    strPackArt = strEinheit;
                    strMenge = strGebinde;
                }
                else if (iGebindeEinheit > 0)
                {
                    iMenge2 = WkUtil.ToInt(strMenge) / iGebindeEinheit;
                }

				string strMeldung = LNG.DE(LNG.WKT_(85853));
                strMeldung += LNG.CRLF + LNG.DE("Artikelnummer");
                strMeldung += LNG.COLONBL + ((dtTourVE.Rows[0][LNG.NOWKT("ARTIKEL")]) ?? "").ToString() + LNG.CRLF;
				strMeldung += LNG.DE("Artikelbezeichnung");
				strMeldung += LNG.COLONBL + ((dtTourVE.Rows[0][LNG.NOWKT("BEZEICHNUNG")]) ?? "").ToString() + LNG.CRLF;

				// Eingabe noch vorhandene Menge
				string title = LNG.DE(LNG.WKT_(80565));
                // KGM amounts are stored in thousandths: 2500 is shown as 2.5, and
                // ProcessMengeEingabe multiplies the entered sum by 1000 again.
                if (WkIsoMasseinheit.IsKGM(strPackArt))
                {
                    strMeldung += LNG.DE("Menge")
                                  + LNG.COLONBL + WkIsoMasseinheit.ConvertFormatKGMPackArt(WkUtil.ToInt(strMenge), strPackArt, strEinheit)
                                  + LNG.BL +
                                  WkIsoMasseinheit.IsoToText(strPackArt);
                    CMengeEingabeKGM.ShowDialog(m_GrafikAdapter, this, title, strMeldung,
                                                WkUtil.ToInt(strMenge) / 1000d, 0,
                                                WkIsoMasseinheit.IsoToText(strPackArt))
                        .DoModalNotBlocking(ProcessMengeEingabe(selected_VEID, strMenge, strPackArt, iMenge2, strEinheit, strLeergutArtNrVerkauf, strLeergutArtNrGebindeeinheit,
                                        iGebindeEinheit, iAnbruch, strGestell,
                            strArtNr, artBez));
                }
                else
                {
                    // The count dialog shows the current amount with its unit and the second
                    // amount with the bundle unit, starting from an entry of 1.
                    CMengeEingabe.ShowDialog(m_GrafikAdapter, this, title, strMeldung, strMenge, 0, false, false, false,
                                             iEingabeMenge, WkIsoMasseinheit.IsoToText(strPackArt), iMenge2,
                                             WkIsoMasseinheit.IsoToText(strEinheit))
                        .DoModalNotBlocking(ProcessMengeEingabe(selected_VEID, strMenge, strPackArt, iMenge2, strEinheit, strLeergutArtNrVerkauf, strLeergutArtNrGebindeeinheit,
                                        iGebindeEinheit, iAnbruch,strGestell,
                            strArtNr, artBez));
                }
			}
        }

        /// <summary>
        /// Builds the callback for the quantity dialogs. It captures the unit, the original amount,
        /// the units, the bundle size and the rack. It reads the entered amounts, checks them
        /// against the original, replaces this unit's recorded changes and writes the status
        /// through SetzeStatus, asking for goods-receipt documentation first when the amount is not
        /// 0.
        /// </summary>
        private IWkModalDlgEventHandler ProcessMengeEingabe(
            string strSelectedVEID, string menge, string strMengenEinheit, int menge2, string strMengenEinheit2,
                string strLeergutArtNrGebindeeinheit, string strLeergutArtNrEinheitimGebinde, int iGebinde, int iAnbruch, string strGestell,
            string strArtNr, string artBez)
        {
            return delegate(IWkModalDlg s, WkModalDlgResult r)
                       {
                           if (r.Status != WkModalDlgResult.OK)
                           {
                               s.ReturnToParent(true);
                               return;
                           }
                           int retourMenge = 0;
                           int retourMenge2 = 0;
                           if (s is CMengeEingabe)
                           {
                               CMengeEingabe d = (CMengeEingabe)s;
                               retourMenge = WkUtil.ToInt(d.m_strMenge);
                               retourMenge2 = WkUtil.ToInt(d.m_strMenge2);
                           }
                           if (s is CMengeEingabeKGM)
                           {
                               CMengeEingabeKGM d = (CMengeEingabeKGM)s;
                               // The KGM dialog returns kilograms; the decimal part beyond
                               // thousandths is cut off, so 2.5 becomes 2500.
                               retourMenge = (int)(d.Summe * 1000);
                           }
                           //Menge überprüfen
                           int iTotalAmount = retourMenge + (iGebinde * retourMenge2);
                           // Checked only when the unit has a second amount: a total of 30 against
                           // an original of 24 shows the message and stops without changes.
                           if (menge2 > 0 && iTotalAmount > WkUtil.toInt(menge))
                           {
                               ShowInformation(
                                   string.Format(LNG.WKT_(84236),
                                                 (iTotalAmount + LNG.BL + WkIsoMasseinheit.IsoToText(strMengenEinheit)),
                                                 (menge + LNG.BL + WkIsoMasseinheit.IsoToText(strMengenEinheit)))
                                   +

                                   LNG.BL + LNG.WKT_(84237)
                               );
                               s.ReturnToParent(true);
                               return;
                           }

                           // Änderungsdatensatz anlegen
                           if (m_TatsaechlichAngenommen == null || m_TatsaechlichAngenommen.TourPosID != m_strTourPosID)
                           {
                               m_TatsaechlichAngenommen = AUFTRAG_MENGEN_AENDERUNG.GetCreateLaden(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
                           }
                           else
                           {
                               m_TatsaechlichAngenommen.Delete(strSelectedVEID);
                           }

                           int iSperrKz = 0;
                           // A total of 0 skips the documentation dialog and writes the status
                           // with block flag 0.
                           if (iTotalAmount == 0)
                           {
                               SetzeStatus(strSelectedVEID, menge, strMengenEinheit, strMengenEinheit2, iAnbruch, strArtNr,
                                           retourMenge, retourMenge2, iTotalAmount, iSperrKz);
                               s.ReturnToParent(true);
                               return;
                           }
                           // Bestellung vorhanden, nachfragen
                           CDokumentationWareneingang.ShowDialog(m_GrafikAdapter, this, strSelectedVEID)
                               .DoModalNotBlocking(delegate(IWkModalDlg s1, WkModalDlgResult r1)
                                                       {
                                                           // Closing the documentation dialog leaves the old
                                                           // entries removed and writes no status.
                                                           if (r1.Status == WkModalDlgResult.CANCEL) // x-Button clicked
                                                           {
                                                               s1.ReturnToParent(true);
                                                               return;
                                                           }

                                                           CDokumentationWareneingang d2 = (CDokumentationWareneingang)s1;

                                                           if (r1.Status == WkModalDlgResult.OK)
                                                           {
                                                               // Consent writes block flag 0 and refusal writes 1;
                                                               // that value becomes the unit's block flag in
                                                               // UpdateVEStatus.
                                                               if (d2.m_bZustimmung)
                                                               {
                                                                   SetzeStatus(strSelectedVEID, menge, strMengenEinheit, strMengenEinheit2, iAnbruch, strArtNr,
                                                                               retourMenge, retourMenge2, iTotalAmount, 0);
                                                                   s1.ReturnToParent(true);
                                                               }
                                                               else
                                                               {
                                                                   SetzeStatus(strSelectedVEID, menge, strMengenEinheit, strMengenEinheit2, iAnbruch, strArtNr,
                                                                               retourMenge, retourMenge2, iTotalAmount, 1);
                                                                   s1.ReturnToParent(true);
                                                               }
                                                           }
                                                       }
                               );
                       };
        }

        // Vorgang die Eingaben abzuschliessen
        private static void SetzeStatus(string strSelectedVEID, string menge, string strMengenEinheit, string strMengenEinheit2,
            int iAnbruch, string strArtNr, int retourMenge, int retourMenge2, int iTotalAmount, int iSperrKz)
        {
            // When the total equals the original, the whole unit gets the loading status.
            // Otherwise the accepted parts are recorded in the shared set under the loading status
            // (the second amount only for Anbruch units), and the unit gets the "goods not
            // present" status. For example, 7 of 10 bundles records 7, and the returns list then
            // shows a remainder row of 3. A total of 0 records nothing.
            int iStatusLaden = WkSessionData.Instance.INI_Ablauf.GetInt(LNG.NOWKT("Aktionen"),
                LNG.NOWKT("STATUS_LADEN"), 200);
            int iStatusRetourware = TourenUtils.LadestatusWareNichtVorhanden();
            int iZuordnungArt = TOURVE_SCANBARCODE.ZUORD_MANUELL;
            //Alles Quittiert: 
            if (iTotalAmount == WkUtil.toInt(menge)) // beides identisch                    
            {
                TourenUtils.UpdateVEStatus(strSelectedVEID, iStatusLaden, true, iZuordnungArt,
                    "", false, iSperrKz);
            }
            else
            {
                if (iAnbruch == 0)
                {
                    if (retourMenge > 0)
                    {
                        m_TatsaechlichAngenommen.Add(retourMenge, strMengenEinheit, iStatusLaden,
                            strSelectedVEID, strArtNr);
                    }
                }
                else
                {
                    if (retourMenge > 0)
                    {
                        m_TatsaechlichAngenommen.Add(retourMenge, strMengenEinheit, iStatusLaden,
                            strSelectedVEID, strArtNr);
                    }
                    if (retourMenge2 > 0)
                    {
                        m_TatsaechlichAngenommen.Add(retourMenge2, strMengenEinheit2, iStatusLaden,
                            strSelectedVEID, strArtNr);
                    }
                }
                TourenUtils.UpdateVEStatus(strSelectedVEID, iStatusRetourware, true, iZuordnungArt,
                    "", false, iSperrKz);
            }
        }

        #region  --- StatusAuswahlHinweis

        private void HinweisStatusAuswahl(string selected_VEID, bool statusFuerAlle)
        {
            // A blocked page never opens the status dialog; it shows the block message instead.
            if (m_bVerladungGesperrt)
            {
                MessageVerladungGesperrt();
                return;
            }


            bool bSammelbarcode = false;
            // The rack flag is set when the id passed in is one of the rack barcodes.
            if (m_hsSammelBarcodes != null && m_hsSammelBarcodes.Contains(selected_VEID))
            {
                bSammelbarcode = true;
            }

            CVEStatusAuswahl.ShowDialog(m_GrafikAdapter, this, selected_VEID, true, bSammelbarcode, false, statusFuerAlle)
                .DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
                                        {
                                            if (r.Status == WkModalDlgResult.OK)
                                            {
                                                // For three Firma values a new status removes this
                                                // unit's recorded quantity changes, so the list
                                                // shows it whole again.
                                                if (WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("LANRIRIO") 
                                                    || WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("DALMEDOR")
                                                    || WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT("Allgemein"), LNG.NOWKT("Firma"), LNG.NOWKT("VALRALIX")) == LNG.NOWKT("CALMEVIA"))
                                                {
                                                    // Vorhandene Änderung löschen
                                                    if (m_TatsaechlichAngenommen != null)
                                                    {
                                                        m_TatsaechlichAngenommen.Delete(selected_VEID);
                                                    }
                                                }

                                                // When the chosen status needs a tracker number, the
                                                // entry dialog takes over and returns to the parent
                                                // itself.
                                                if (CBarcodes.TrackernummerEingeben(((CVEStatusAuswahl)s).m_iStatusID, selected_VEID, true))
                                                {
                                                    EingabeTrackernummer(selected_VEID, false);
                                                    return;
                                                }
                                                s.ReturnToParent(true);
                                            }
                                            else
                                            {
                                                s.ReturnToParent(true);
                                            }

                                        }
                );
        }

        /// <summary>
        /// Passes a null id, so the status dialog applies to the open units; the variant below
        /// passes true to apply it to all units.
        /// </summary>
        private void StatusFuerOffene(object sender, EventArgs args)
        {
            HinweisStatusAuswahl(null, false);
        }

        private void StatusFuerAlle(object sender, EventArgs args)
        {
            HinweisStatusAuswahl(null, true);
        }

        /// <summary>
        /// erstellt den Dialog für Status Manuell
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void StatusManuell(object sender, EventArgs args)
        {
            // Explains the manual status mode. OK sets the manual-status flag, so the next tap
            // opens the status selection; CANCEL clears it. Both return with a refresh.
            string strMeldung = LNG.DE("Nach der Barcoderfassung wird die Statusauswahl angezeigt!") + LNG.CRLF + LNG.CRLF;
            strMeldung += LNG.DE("Für Artikel-Info, langen Druck auf die Artikelzeile ausüben!") + LNG.CRLF + LNG.CRLF;
            strMeldung += LNG.DE("Zur Wiederholung der Frage diese Option bitte jedes mal ausführen!");

            string strButtonText = LNG.DE("Statusauswahl ausblenden");
            CWkMessageBox.ShowDialog(m_GrafikAdapter, this, 0, "", strMeldung, MessageBoxBtn.MB_OK,
                                     (WkElementProperties)null,
                                     (WkElementProperties)null,
                                     true, strButtonText)
                .DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
                {
                    if (r.Status == WkModalDlgResult.OK)
                    {
                        m_bStatusManuell = true;
                        s.ReturnToParent(true);
                        return;
                    }
                    if (r.Status == WkModalDlgResult.CANCEL)
                    {
                        m_bStatusManuell = false;
                        s.ReturnToParent(true);
                    }
                });
        }

		/// <summary>
		/// Stores the entered tracker text for the unit with count 0. From the scan path it then
		/// runs ScanningEnde, which rebuilds; from the tap path it returns with a refresh. Closing
		/// the dialog returns without a refresh and stores nothing.
		/// </summary>
		public void EingabeTrackernummer(string strVEID, bool bScanningEnde)
		{
			string strPrompt = LNG.CRLF + LNG.WKT_(99873) + LNG.CRLF;

			CTextEingabeTrackerNummer.ShowDialog(m_GrafikAdapter, this, strPrompt, "", 1)
				.DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
										{
											if (r.Status == WkModalDlgResult.CANCEL) // x-Button clicked
											{
												s.ReturnToParent(false);
												return;
											}

											CTextEingabeTrackerNummer d = (CTextEingabeTrackerNummer)s;
											if (r.Status == WkModalDlgResult.OK)
											{
												string strText = d.m_strText;
												CTourBewegungsDaten.Instance.SetAnzahlPackart(
													CBcSetup.Instance.m_strTourID,
													m_strTourPosID,
													strVEID,
													0,  // Anzahl
													strText);
												if (bScanningEnde)
												{
													ScanningEnde();
												}
												else
												{
													s.ReturnToParent(true);
												}

											}
										}
				);
		}

        #endregion

        /// <summary>
        /// Writes the shared quantity changes to the database when any exist.
        /// </summary>
        public static void ProcessTAB(String strTourPosID)
        {
            if (m_TatsaechlichAngenommen != null)
            {
                m_TatsaechlichAngenommen.SaveInDB();
            }
        }

		/// <summary>
		/// Auftragsanforderung
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnAuftragAnfordern(object sender, EventArgs e)
		{
			// Refuses when the connection status is unknown, or at or beyond the status for data
			// without a central connection (it compares the numeric order of the enum); otherwise
			// it starts the order request for this tour position.
			int iVerbindungsStatus = WkVerbindungsStatus.GetCurrentStatus();
			if (iVerbindungsStatus == (int)WkVerbindungsStatus.StatusType.Unknown ||
				iVerbindungsStatus >= (int)WkVerbindungsStatus.StatusType.DatenVorhandenKeineZentralverbindung)
			{
				ShowInformation(LNG.DE("Es besteht keine aktive Verbindung zur Zentrale!\n" +
				                "Die angeforderten Daten können nicht abgerufen werden."));
				return;
			}
			CAuftragAnfordern.AuftragAnfordern(m_GrafikAdapter, m_Parent, m_strTourPosID);
		}

        /// <summary>
        /// Done button. It refuses while TourenUtils counts open units (with the shared changes).
        /// Otherwise it restores the configured ping time and removes scanning. A tab parent
        /// refreshes the tab holder, and this page is not disposed. A modal parent gets Ok through
        /// the stored callback, or an error and a plain return when none was set, and the page is
        /// then disposed.
        /// </summary>
        private void DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe(object sender, EventArgs args)
        {
            if (TourenUtils.GetAnzahlOffeneVersandeinheiten(true, m_strTourPosID,m_TatsaechlichAngenommen) > 0)
            {
                ShowInformation(LNG.DE("Bitte alle Gestelle ausbuchen." + LNG.CR + " Oder das komplette Gestell mit Extra-button(+) ausbuchen."));
                return;
            }
            int ipingtime = WkSessionData.Instance.INI_Kommunikation.GetInt(LNG.NOWKT("Server"), LNG.NOWKT("pingtime"), 120);
            PrabordService.Instance.SetNewPingTime(ipingtime);
            RemoveScanListener();

            if (m_Parent != null && m_Parent is IWkIsTabHolderPage)
            {
                ((IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
				return;
			}
			if (m_ModalEvent == null)
			{
                ShowError(LNG.DE("Die Ursprungsseite {0} wurde nicht angegeben!", GetType().Name));
                ReturnToParent(false);
			}
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            Dispose();
        }

		/// <summary>
		/// Cancel removes scanning first. A show-only page just returns. Otherwise the callback
		/// gets Cancel, or an error is shown when none was set, and the page is disposed.
		/// </summary>
		public override void OnCancel(object sender, EventArgs args)
		{
			RemoveScanListener();

            if (m_bShowOnly)
            {
                ReturnToParent(false);
                return;
            }
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Die Ursprungsseite {0} wurde nicht angegeben!", GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            Dispose();
        }

		/// <summary>
		/// Modal returns go through this class's ReturnToParent, while tab returns call the base
		/// implementation directly.
		/// </summary>
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
            return ReturnToParent(refreshDialog);
		}

	    bool IWkTabPage.ReturnToParent(bool refreshDialog)
	    {
	        return base.ReturnToParent(refreshDialog);
	    }

        void IWkBasicDialog.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Turns a loading status string into web view img tags, or into images through Convert. An
        /// empty or unknown value gives the KO icon, "200" or "100" the checked icon, and "0" or
        /// "000" the empty box. The match is exact text, so "0200" gives KO.
        /// </summary>
        public class VE_STATUS_ToImageConverterWebView : IWkTypeConverter
        {
            private IWkGrafik grafikAdapter;

            public int posActTourPosition { get; private set; }

            public VE_STATUS_ToImageConverterWebView(IWkGrafik ga)
            {
                grafikAdapter = ga;
            }

            /// <summary>
            /// Builds a file URL to the icon under Drawable in the writable app home, square at the
            /// given size.
            /// </summary>
            private static string ImgTag(object resource, int iconSize)
            {
                return LNG.NOWKT("<img src='file://") + WkEnvironment.Instance.GetResidentWritableAppHome()
                       + LNG.NOWKT("/Drawable/") + resource + LNG.NOWKT("' width='") + iconSize
                       + LNG.NOWKT("' height='") + iconSize + LNG.NOWKT("' />");
            }

            public string ConvertToString(int pos, Type type, string source)
            {
                // The icon size is read from the environment for every row.
                int iconSize = WkEnvironment.Instance.PreferredIconSizeWebView;
                if (string.IsNullOrEmpty(source))
                {
                    return ImgTag(grafikAdapter.WkResources.GetResource(PrabordBasePage.PrabordIcons.IDI_KO_WV), iconSize);
                }
                if (source == LNG.NOWKT("200") || source == LNG.NOWKT("100"))
                {
                    return ImgTag(grafikAdapter.WkResources.GetResource(PrabordBasePage.PrabordIcons.IDI_LISTEN_CHECK_KREUZ_WV), iconSize);
                }
                if (source == LNG.NOWKT("000") || source == LNG.NOWKT("0"))
                {
                    return ImgTag(grafikAdapter.WkResources.GetResource(PrabordBasePage.PrabordIcons.IDI_LISTEN_CHECK_LEER_WV), iconSize);
                }
                return ImgTag(grafikAdapter.WkResources.GetResource(PrabordBasePage.PrabordIcons.IDI_KO_WV), iconSize);
            }

            public object Convert(int pos, Type type, string source)
            {
                if (string.IsNullOrEmpty(source))
                {
                    return grafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_KO);
                }
                if (source == LNG.NOWKT("200") || source == LNG.NOWKT("100"))
                {
                    return grafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_LISTEN_CHECK_KREUZ);
                }
                if (source == LNG.NOWKT("000") || source == LNG.NOWKT("0"))
                {
                    return grafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_LISTEN_CHECK_LEER);
                }
                return grafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_KO);
            }
        }

        /// <summary>
        /// Image-only mapping for native lists: empty or unknown gives the cross, "200" or "100"
        /// the checkmark, "0" or "000" the not-done icon. The list builders in this class use
        /// CEntladen's converter of the same name for their native tables.
        /// </summary>
        public class VE_STATUS_ToImageConverter : IWkTypeConverter
        {
            private IWkGrafik grafikAdapter;

            public VE_STATUS_ToImageConverter(IWkGrafik ga)
            {
                grafikAdapter = ga;
            }

            public object Convert(int pos, Type type, string source)
            {
                if (string.IsNullOrEmpty(source))
                {
                    return grafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_CHOOSER_SETTINGS_CROSS);
                }
                if (source == LNG.NOWKT("200") || source == LNG.NOWKT("100"))
                {
                    return grafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_CHOOSER_SETTINGS_CHECKMARK);
                }
                if (source == LNG.NOWKT("000") || source == LNG.NOWKT("0"))
                {
                    return grafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_CHOOSER_SETTINGS_NOT_DONE);
                }
                return grafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_CHOOSER_SETTINGS_CROSS);
            }
        }
    }
}
