/*
 * Drives the unloading page for one tour position. It reads shipping units (table Versandeinheit)
 * from the local database, shows them per unit, per rack or per order number, and sets their
 * unload status by scan or by click. InsertList picks a list builder and sets the open and total
 * counters. OnProcessScanning and the click handlers write the status through TourenUtils and then
 * call RefreshDialog, which builds a new page through ShowDialog and disposes the old one. State
 * that must outlive that rebuild is kept in static fields: recorded quantity changes, the default
 * status, the scroll offset and the last scanned unit. ProcessTAB saves the quantity changes and
 * collects deposit movements for the position.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CommonUtilities;
using Interfaces;
using PageBase;
using PrabordIcons = BusinessLogik.PrabordBasePage.PrabordIcons;
using WkDbInterface;
using JalreRio;
using WkHolder = Interfaces.IWkHolder<string[]>;

namespace BusinessLogik
{
    /// <summary>
    /// Page class for unloading. Several fields are static on purpose, because a status change
    /// replaces the instance rather than updating it. Each rebuild copies only the modal handler,
    /// the display mode and the manual-status flag into the new object.
    /// </summary>
    public class CEntladen : CAbstractWebViewlDlg, IWkModalDlg, IWkProcTabPage, IWkTabPage, IWkBasicDialog
    {
        /// <summary>
        /// Selects the list layout. eStandard shows units or racks. eAuftragsBezug groups units
        /// under their order number through InsertListAuftragsBezug or InsertListAuftragsBezug_2.
        /// </summary>
        public enum AnzeigeModusListe
        {
            eStandard = 0,
            eAuftragsBezug = 1,
        }
        /// <summary>
        /// Per instance. The menu items change it and then call RefreshDialog, which hands the new
        /// value to the replacement page.
        /// </summary>
        AnzeigeModusListe m_eAnzeigeModusListe = AnzeigeModusListe.eStandard;
        /// <summary>
        /// Volume for the fail sound on a bad scan. The constructor overwrites the default of 80
        /// from the Scannen/Lautstaerke entry.
        /// </summary>
        private static int m_LautstaerkeFehlscannung = 80;
        private static long m_lLastTimeInsertListStart = 0;
        /// <summary>
        /// Seconds a scan message box stays open. It is passed to every CWkMessageBox shown from
        /// OnProcessScanning.
        /// </summary>
        private static int m_ScanMsgTimeSek = 2;

        /// <summary>
        /// Static deposit movement list, shared by all instances. ErmittleGeschlepptesLeergut fills
        /// it and GetPfandBewegungsdaten hands it out.
        /// </summary>
        private static readonly CBewegungsdatenContainer<CLeergutBewegungsdatenItem> m_PfandBewegungsdatenContainer = new CBewegungsdatenContainer<CLeergutBewegungsdatenItem>();
        /// <summary>
        /// Barcode column name used by the batch lookups in GetValidBarcodesFromDB and
        /// GetVEIDOfBarcode.
        /// </summary>
        private string BarcodeDBBez = CWKLNG.NOWKT("VE_BARCODE");

        /// <summary>
        /// Status written to a unit on a successful scan and compared against to detect repeat
        /// scans. Static, so a change through OnDefaultStatusSetzen also affects every other open
        /// instance.
        /// </summary>
        private static int m_DefaultStatusEntladen = 0;
        /// <summary>
        /// Read-only mode: no scan listener, no action menu, and clicks on rows are ignored.
        /// </summary>
        private bool m_bShowOnly;
        /// <summary>
        /// Gate for a plain click in OnClickTable when manual delivery status is configured. A
        /// click is accepted only while this is true, and the click clears it.
        /// </summary>
        private bool m_bStatusManuell = false;
        /// <summary>
        /// True when ShowDialog passed an HTML row template. InitializePage then uses
        /// FillListUsingHtmlTemplate instead of InsertList.
        /// </summary>
        private bool m_bUseHtmlTemplate = false;
        /// <summary>
        /// Chooses the detail builders (InsertListEntladen_2, InsertListAuftragsBezug_2) and sends
        /// long clicks to CAuftragPositionen instead of the article screen.
        /// </summary>
        private bool m_bAnzeigeAuftragDetail = false;
        /// <summary>
        /// Value 2 selects the goods, barcode, order and weight layout in GetAuftragDetailSQL. Any
        /// other value gives the barcode layout.
        /// </summary>
        private int m_AnzeigeAuftragDetail = 0;
        /// <summary>
        /// Tour position whose units are listed. Every query in this class filters on it through
        /// VE_ID_TOURPOS_ENTLADEN.
        /// </summary>
        private string m_strTourPosID;
        /// <summary>
        /// When false, a unit that carries a rack barcode cannot be scanned on its own and the scan
        /// is refused with an error.
        /// </summary>
        private bool m_MischpaletteEinzelVerarbeitung = false;
        /// <summary>
        /// Rack barcodes of this position, set by InsertList on the standard path. In
        /// order-reference mode InsertList returns before setting it, so a freshly built page keeps
        /// null and no scan counts as a rack scan.
        /// </summary>
        private List<string> m_hsSammelBarcodes = null;
        /// <summary>
        /// Quantity changes of the current tour position, static so they survive page rebuilds.
        /// Reloaded through GetCreateEntladen whenever its TourPosID no longer matches.
        /// </summary>
        private static AUFTRAG_MENGEN_AENDERUNG m_Retouren = null;
        /// <summary>
        /// Layout language read once per instance and used only to translate pack types in
        /// FormatiereLayoutZeile.
        /// </summary>
        private string m_ConfiguredLang = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);
        /// <summary>
        /// WebView scroll offset taken on a long click. SelectThis applies it to the new page and
        /// resets it. Scans and HTML clicks set it to zero.
        /// </summary>
        private static int ScrollYpx = 0;
        /// <summary>
        /// Static cache for Translate, keyed by "language:status".
        /// </summary>
        private static System.Collections.Hashtable TranslateStatus = new System.Collections.Hashtable();
        /// <summary>
        /// Starts true for each new instance. InsertList sets it false for the native list paths.
        /// It decides between AddWebView and AddListView and how ScrollToElement scrolls.
        /// </summary>
        private bool bUseWebview = true;
        /// <summary>
        /// Only set on the template path. OnClickHtmlTable does nothing while it is null.
        /// </summary>
        private WkSqlQueryKeyContainer m_SqlQueryKeyContainer;
        /// <summary>
        /// Per-build cache of the load type for the packaging placeholder. InsertListEntladen_2
        /// resets it before each list.
        /// </summary>
        private string m_strFormLieferArt = null;
        /// <summary>
        /// Per-build cache of the customer of this position for the customer placeholders. Reset
        /// together with m_strFormLieferArt.
        /// </summary>
        private DB_KUNDEN_DATEN m_aFormDBKunden = null;
        /// <summary>
        /// Unit or rack chosen by the last click or scan. It is used as the title or target of the
        /// status and photo dialogs.
        /// </summary>
        private string selected_VEID;

        /// <summary>
        /// Stores the parameters, reads scan settings from the INI and builds the page. Everything
        /// InitializePage reads must be assigned before its call at the end.
        /// </summary>
        public CEntladen(IWkGrafik grafikAdapter,IWkBasicDialog parent, bool showOnly, string strTourPosID, string htmlTemplate, IWkHtmlGenerator htmlGenerator, WkSqlQueryKeyContainer queryKeyContainer, AnzeigeModusListe eAnzeigeModusListe, int iStatusDefault)
            : base(grafikAdapter,parent,335, htmlTemplate, htmlGenerator, queryKeyContainer,false)
        {         
            // A non-zero MengeAenderungArtikel turns on quantity changes per article. Only then
            // are they loaded here.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("MengeAenderungArtikel"), 0) != 0)
            {
                // m_Retouren is static and is reloaded only when the current tour position
                // changes, so quantity changes survive rebuilds of this page.
                if (m_Retouren == null || m_Retouren.TourPosID != CBcSetup.Instance.m_strTourPosID)
                {
                    // GetCreateEntladen receives the tour and position from CBcSetup, not from
                    // strTourPosID, so the loaded changes follow the globally selected position.
                    m_Retouren = AUFTRAG_MENGEN_AENDERUNG.GetCreateEntladen(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
                }
            }

            // Volume and message time are static. The most recently built instance sets them for
            // all instances.
            m_LautstaerkeFehlscannung = WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Scannen"),CWKLNG.NOWKT("Lautstaerke"), 80);
            // Seconds that scan messages stay visible, default 2.
            m_ScanMsgTimeSek = WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Scannen"),CWKLNG.NOWKT("ScanMsgTime"), 2);

            m_bShowOnly = showOnly;
            m_strTourPosID = strTourPosID;
            // Tab and dialog title from text number 14636.
            TabName = LNG.DE(CWKLNG.WKT_(14636));
            m_bUseHtmlTemplate = !string.IsNullOrEmpty(htmlTemplate);
            m_bAnzeigeAuftragDetail = false;
            m_SqlQueryKeyContainer = queryKeyContainer;
            m_eAnzeigeModusListe = eAnzeigeModusListe;
            // The default unload status is static as well, so OnDefaultStatusSetzen affects every
            // open instance.
            m_DefaultStatusEntladen = iStatusDefault;
            // Starts in manual mode, so the first plain click after a build opens the status
            // dialog even when manual delivery status is configured.
            m_bStatusManuell = true;

            // Builds menus, list and scan listener. It must stay last, because it depends on every
            // field set above.
            InitializePage();
        }

        /// <summary>
        /// Factory for the page. Without a template it calls the constructor directly. With a
        /// template it builds the row HTML, the grouped select, the key generator and the update
        /// statement, and packs them into a WkSqlQueryKeyContainer for OnClickHtmlTable.
        /// </summary>
        public static CEntladen ShowDialog(IWkGrafik grafikAdapter,IWkBasicDialog parent, bool showOnly, string strTourPosID, bool bUseHtmlTemplate, AnzeigeModusListe eAnzeigeModusListe, int iDefaultStatus)
        {

           // iStatusDefault is read from the INI. Both paths pass the caller's iDefaultStatus.
           int iStatusDefault = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"),CWKLNG.NOWKT("STATUS_ENTLADEN"), 100);


            // Plain path: no template, no generator and no key container, so InsertList builds the
            // list.
            if (!bUseHtmlTemplate)
            {
                return new CEntladen(grafikAdapter, parent, showOnly, strTourPosID, null, null, null, eAnzeigeModusListe, iDefaultStatus);
            }

            // Template files live in the TPL folder under the writable app home.
            string path = WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("TPL");
            bool bUseOtfAnzahl = true;
            // Template index used in both file names, e.g. suffix "_0.html" for the row file and
            // "_0.txt" for the query file.
            string strTplIdx = CWKLNG.NOWKT("0");
            WkTemplateFileHandler fileHtml;
            {
                string name = CWKLNG.NOWKT("TPL_AUHTML_");
                string suffix = CWKLNG.NOWKT("_") + strTplIdx + CWKLNG.NOWKT(".html");
                // fileHtml is only read when bUseExtern is false.
                fileHtml = WkTemplateFileHandler.Create(path, bUseOtfAnzahl, name, suffix);
            }
            WkTemplateFileHandler fileSql;
            {
                string name = CWKLNG.NOWKT("TPL_AUSQL_");
                string suffix = CWKLNG.NOWKT("_") + strTplIdx + CWKLNG.NOWKT(".txt");
                fileSql = WkTemplateFileHandler.Create(path, bUseOtfAnzahl, name, suffix);
            }

            // Fixed to true, so both built-in texts below are used instead of the file entries
            // UNLOAD and UNLOAD_SELECT.
            bool bUseExtern = true;
            // Icon and text sizes for the WebView row, taken from the environment.
            int extIconSize = WkEnvironment.Instance.PreferredIconSizeWebView;
            int extSize = WkEnvironment.Instance.PreferredTextSizeWebView;

            // The text before the first CR holds the table attributes and becomes the generator's
            // separator string. The rest is the row. Its placeholders #IMGVEID_STATUS#,
            // #SORTBEZEICHNUNG# and #VETM1_10# match the select columns below.
            string strTemplateHtml = CWKLNG.NOWKT(@"width='100%' border='0' cellpadding='3' cellspacing='3'") + CWKLNG.CR +
                CWKLNG.NOWKT(@"<tr style='text-decoration : none; font-size: ") + extSize.ToString() + CWKLNG.NOWKT(@"pt; background-color: #TOGGLECOLOR#' ") +
                CWKLNG.NOWKT(@" #INTERNALCLICK(TR)#") +
                CWKLNG.NOWKT(@" ><td><img src='file://#EXTSTDAPPROOT#/Drawable/#IMGVEID_STATUS#' width='") + extIconSize.ToString() + CWKLNG.NOWKT(@"' height='") + extIconSize.ToString() + CWKLNG.NOWKT(@"' /></td><td>#SORTBEZEICHNUNG#</td><td>#VETM1_10#</td></tr>");
            // bUseExtern is always true here, so the built-in template is used and the template
            // file is not read.
            if (!bUseExtern)
                strTemplateHtml = fileHtml.GetContent(CWKLNG.NOWKT("UNLOAD"), strTemplateHtml);

            // The first line of the template holds the field separators. The rest is the row
            // template. With no CR at all, the whole text is the template and the separator list
            // is empty.
            int iFirstCr = strTemplateHtml.IndexOf(CWKLNG.CR);
            string strFieldSeparators = "";
            // With the CR at position 0 the separators stay empty, but the template is still
            // trimmed from the CR on.
            if (iFirstCr > 0)
            {
                strFieldSeparators = strTemplateHtml.Substring(0, iFirstCr).Trim();
            }
            if (iFirstCr >= 0)
            {
                // Substring starts at the CR itself, and Trim removes it.
                strTemplateHtml = strTemplateHtml.Substring(iFirstCr).Trim();
            }
            // Generator that turns the row template and the query rows into the HTML table.
            WkHtmlTableGenerator htmlGenerator = new WkHtmlTableGenerator(strFieldSeparators);

            // The first line of the query text lists the key columns for the key generator. The
            // SQL follows after the first CR.
            string strQuerySort = CWKLNG.NOWKT("VE_SORTIMENT_ID") + CWKLNG.CRLF +
                CWKLNG.NOWKT("SELECT VE_SORTIMENT_ID")
                + CWKLNG.NOWKT(",COALESCE((SELECT MAX(SORT_BEZEICHNUNG) FROM Sortimente WHERE SORT_ID=VE_SORTIMENT_ID) , '") + CWKLNG.WKT_(10152) + CWKLNG.NOWKT(": ' || VE_SORTIMENT_ID ) AS SORTBEZEICHNUNG,")
                 + CWKLNG.NOWKT("   (CASE WHEN SUM(VE_TM_1)>0 THEN SUM(VE_TM_1) || ' RB; ' ELSE '' END) ")
                 + CWKLNG.NOWKT("|| (CASE WHEN SUM(VE_TM_2)>0 THEN SUM(VE_TM_2) || ' THERMO; ' ELSE '' END) ")
                 + CWKLNG.NOWKT("|| (CASE WHEN SUM(VE_TM_3)>0 THEN SUM(VE_TM_3) || ' Pal; ' ELSE '' END) ")
                 + CWKLNG.NOWKT("|| (CASE WHEN SUM(VE_TM_4)>0 THEN SUM(VE_TM_4) || ' TM4; ' ELSE '' END) ")
                 + CWKLNG.NOWKT("|| (CASE WHEN SUM(VE_TM_5)>0 THEN SUM(VE_TM_5) || ' TM5; ' ELSE '' END) ")
                 + CWKLNG.NOWKT("|| (CASE WHEN SUM(VE_TM_6)>0 THEN SUM(VE_TM_6) || ' TM6; ' ELSE '' END) ")
                 + CWKLNG.NOWKT("|| (CASE WHEN SUM(VE_TM_7)>0 THEN SUM(VE_TM_7) || ' TM7; ' ELSE '' END) ")
                 + CWKLNG.NOWKT("|| (CASE WHEN SUM(VE_TM_8)>0 THEN SUM(VE_TM_8) || ' TM8; ' ELSE '' END) ")
                 + CWKLNG.NOWKT("|| (CASE WHEN SUM(VE_TM_9)>0 THEN SUM(VE_TM_9) || ' TM9; ' ELSE '' END) ")
                 + CWKLNG.NOWKT("|| (CASE WHEN SUM(VE_TM_10)>0 THEN SUM(VE_TM_10) || ' LG; ' ELSE '' END) ")
                 + CWKLNG.NOWKT(" AS VETM1_10, ")
                 + CWKLNG.NOWKT(" CASE MIN(VE_ENTLADEN_STATUS) ") 
                    + CWKLNG.NOWKT(" WHEN 0 THEN '" + grafikAdapter.WkResources.GetResource(PrabordIcons.IDI_LISTEN_CHECK_LEER_WV) + "' WHEN 100 THEN '" + grafikAdapter.WkResources.GetResource(PrabordIcons.IDI_LISTEN_CHECK_KREUZ_WV) + "' ELSE '" + grafikAdapter.WkResources.GetResource(PrabordIcons.IDI_KO_WV) + "' END AS IMGVEID_STATUS, " )
                 + CWKLNG.NOWKT(" CASE MIN(VE_ENTLADEN_STATUS) ") 
                 + CWKLNG.NOWKT(" WHEN 0 THEN 'white' WHEN 100 THEN 'green' ELSE 'red' END AS STATUSCOLOR ")
                + CWKLNG.NOWKT(" FROM Versandeinheit " + " WHERE VE_ID_TOURPOS_ENTLADEN = '#VE_ID_TOURPOS_ENTLADEN#' ")
                + CWKLNG.NOWKT(" GROUP BY VE_SORTIMENT_ID ")
                + CWKLNG.NOWKT(" ORDER BY VE_SORTIMENT_ID ");
            // The grouped select gives one row per sortiment. VETM1_10 lists each non-zero
            // transport-medium sum, and MIN(VE_ENTLADEN_STATUS) picks the icon and colour: 0 empty
            // box and white, 100 cross icon and green, any other value error icon and red. One
            // open unit keeps the whole group at 0.
            if (!bUseExtern)
                strQuerySort = fileSql.GetContent(CWKLNG.NOWKT("UNLOAD_SELECT"), strQuerySort);

            // WkSqlQueryKeyContainer
            iFirstCr = strQuerySort.IndexOf(CWKLNG.CR);
            string strQuerySortKeys = "";
            if (iFirstCr > 0)
                strQuerySortKeys = strQuerySort.Substring(0, iFirstCr).Trim();
            // The generator encodes a row's keys into the click key and decodes them again in
            // OnClickHtmlTable.
            DefaultKeyGenerator keyGenerator = new DefaultKeyGenerator(CWKLNG.NOWKT("html-laden"), WkUtil.ToTrimmedStringArray(strQuerySortKeys, ','));

            string strQueryDetail;
            // With no CR in the query text, the whole text is the query and the key list stays
            // empty.
            if (iFirstCr < 0)
                strQueryDetail = strQuerySort;
            else
                strQueryDetail = strQuerySort.Substring(iFirstCr).Trim();
            // The tour position is replaced directly in the select. The update keeps its
            // placeholder until OnClickHtmlTable fills it.
            strQueryDetail = strQueryDetail.Replace(CWKLNG.SHARP + CWKLNG.NOWKT("VE_ID_TOURPOS_ENTLADEN") + CWKLNG.SHARP, EscapeSql(strTourPosID));

            // One update sets status, assignment type and time for every unit of a sortiment at
            // this position. #VE_SORTIMENT_ID# is filled by the key container, the others in
            // OnClickHtmlTable.
            string strQueryDetailUpdate = CWKLNG.NOWKT("UPDATE Versandeinheit SET VE_ENTLADEN_STATUS=#VE_ENTLADEN_STATUS#,VE_ZUORDNUNG_ART=#VE_ZUORDNUNG_ART#,VE_ENTLADEN_ZEIT=#VE_ENTLADEN_ZEIT#")
                + CWKLNG.NOWKT(" WHERE VE_SORTIMENT_ID=#VE_SORTIMENT_ID# AND VE_ID_TOURPOS_ENTLADEN = '#VE_ID_TOURPOS_ENTLADEN#'");

            // The update text can be overridden by the UNLOAD_UPDATE entry in the template file.
            strQueryDetailUpdate = fileSql.GetContent(CWKLNG.NOWKT("UNLOAD_UPDATE"), strQueryDetailUpdate);

            // Bundles key generator, select and update. OnClickHtmlTable uses it to build the
            // update for a clicked row.
            WkSqlQueryKeyContainer queryKeyContainer = new WkSqlQueryKeyContainer(keyGenerator, strQueryDetail, strQueryDetailUpdate);

            return new CEntladen(grafikAdapter, parent, showOnly, strTourPosID, strTemplateHtml,
                    htmlGenerator, queryKeyContainer, eAnzeigeModusListe, iDefaultStatus);

        }

        /// <summary>
        /// Gives the static quantity changes, which may be null.
        /// </summary>
        public static AUFTRAG_MENGEN_AENDERUNG GetRetouren()
        {
            return m_Retouren;
        }


        /// <summary>
        /// Writes the quantity changes to the database if any are loaded, and returns them.
        /// </summary>
        public static AUFTRAG_MENGEN_AENDERUNG SaveRetouren()
        {
            if (m_Retouren != null)
            {
                m_Retouren.SaveInDB();
            }
            return m_Retouren;
        }

        /// <summary>
        /// Drops the cached changes. The next constructor or SetRetourenStatusEntladen call loads
        /// them again.
        /// </summary>
        public static void ClearMengenAenderung()
        {
            m_Retouren = null;
        }

        /// <summary>
        /// Records the given status for every unit row of a rack in m_Retouren. Each row must hold
        /// string values in VE_GEBINDE_EINHEIT, VE_PACK_ART, VE_ID and ARTIKEL, since they are cast
        /// directly.
        /// </summary>
        public static void SetRetourenStatusEntladen(string strGestell, DataRow[] dataRows, int iStatusID)
        {
            // A null or empty rack, or no rows, leaves m_Retouren unchanged.
            if (string.IsNullOrEmpty(strGestell) || dataRows == null) return;

            // Same reload rule as in the constructor: a missing list or a list for another
            // position is replaced.
            if (m_Retouren == null || m_Retouren.TourPosID != CBcSetup.Instance.m_strTourPosID)
            {
                m_Retouren = AUFTRAG_MENGEN_AENDERUNG.GetCreateEntladen(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
            }
            
            int iCount;
            foreach (DataRow dr in dataRows)
            {
                // If the container unit differs from the pack type, the container count is
                // recorded with the container unit. Otherwise ANZAHL is used, falling back to the
                // container count when it is 0.
                if ((string)dr[CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")] != (string)dr[CWKLNG.NOWKT("VE_PACK_ART")])
                {
                    m_Retouren.Add(WkUtil.toInt(dr[CWKLNG.NOWKT("VE_GEBINDE_ANZ")]),
                        (string)dr[CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")],
                        iStatusID,
                        (string)dr[CWKLNG.NOWKT("VE_ID")],
                        (string)dr[CWKLNG.NOWKT("ARTIKEL")]);
                }
                else
                {
                    // Example: ANZAHL 0 and VE_GEBINDE_ANZ 6 give 6 with the pack type as unit.
                    // ANZAHL 4 gives 4.
                    iCount = WkUtil.toInt(dr[CWKLNG.NOWKT("ANZAHL")]);
                    if (iCount == 0)
                        iCount = WkUtil.toInt(dr[CWKLNG.NOWKT("VE_GEBINDE_ANZ")]);
                    m_Retouren.Add(iCount, (string)dr[CWKLNG.NOWKT("VE_PACK_ART")], iStatusID,
                        (string)dr[CWKLNG.NOWKT("VE_ID")],
                        (string)dr[CWKLNG.NOWKT("ARTIKEL")]);
                }
            }

        }

        /// <summary>
        /// Static container filled by ErmittleGeschlepptesLeergut, handed out for whoever books the
        /// deposits.
        /// </summary>
        public static CBewegungsdatenContainer<CLeergutBewegungsdatenItem> GetPfandBewegungsdaten()
        {
            return m_PfandBewegungsdatenContainer;
        }

        /// <summary>
        /// Empties the shared deposit container.
        /// </summary>
        public static void ClearPfandBewegungsdaten()
        {
            m_PfandBewegungsdatenContainer.Clear();
        }

        /// <summary>
        /// Title shown in the dialog header and the tab.
        /// </summary>
        public String TabName { get; private set; }
        /// <summary>
        /// Open units, or on the rack paths open racks plus open loose units. Set by the list
        /// builders.
        /// </summary>
        public int offenCount { get; private set; }
        /// <summary>
        /// Total shown after the slash in the counter label.
        /// </summary>
        public int ItemCount { get; private set; }

        /// <summary>
        /// Finished as soon as no open unit or rack remains. A negative count also counts as
        /// finished.
        /// </summary>
        public bool Finished() 
        {
            return offenCount <= 0;
        }


        /// <summary>
        /// Click handler for the template list. It decodes the clicked row's key, asks for a status
        /// and updates every unit of that sortiment at this position.
        /// </summary>
        protected void OnClickHtmlTable(object sender, EventArgs e)
        {
            // Read-only pages ignore clicks.
            if (m_bShowOnly) { return; }
            // An HTML click discards any long-click scroll offset.
            ScrollYpx = 0;
            IWkGrafikElement view = (IWkGrafikElement)sender;
            if (m_SqlQueryKeyContainer == null)
            {
                return;
            }
            // The row key arrives URL-encoded from the WebView and must be decoded before
            // DecodeKey.
            string strKey = Uri.UnescapeDataString(((WkStringArrEventArgs)e).StrArray[0]);
            string strSelectedEntry = LNG.DE(CWKLNG.WKT_(73033));
            // Turns the key back into a data item holding the key column values of the clicked
            // row.
            m_SelectedHtmlItem = m_SqlQueryKeyContainer.KeyGenerator.DecodeKey(strKey);
            string[] keys = m_SqlQueryKeyContainer.KeyGenerator.Keys;
            // The dialog title joins all key values with ", ". Without keys a fixed text is used.
            if (keys != null && keys.Length > 0)
            {
                strSelectedEntry = m_SelectedHtmlItem.GetString(keys[0]);
                for(int i=1;i < keys.Length;i++)
                    strSelectedEntry = strSelectedEntry + CWKLNG.NOWKT(", ") + m_SelectedHtmlItem.GetString(keys[i]);
            }

            // Dialog Status-Auswahl aufrufen
            CVEStatusAuswahl vestatus = CVEStatusAuswahl.ShowDialog(m_GrafikAdapter, this, LNG.DE(CWKLNG.WKT_(10152)) + CWKLNG.COLONBL + strSelectedEntry,false,false,false,false);
            // Non-blocking: the lambda runs when the status dialog closes, after this method has
            // returned.
            vestatus.DoModalNotBlocking((IWkModalDlg sender1, WkModalDlgResult result) =>
            {
                // status nicht gesetzt => zurück
                if (result.Status == WkModalDlgResult.CANCEL)
                {
                    // Cancel returns without refreshing.
                    sender1.ReturnToParent(false);
                    return;
                }
                CVEStatusAuswahl vestatus1 = (CVEStatusAuswahl)sender1;
                // Status gesetzt
                if (result.Status == WkModalDlgResult.OK)
                {
                    // Status chosen in the dialog.
                    int ivestatus = vestatus1.m_iStatusID;
                    // Clicks are recorded as a manual assignment, scans as ZUORD_GESCANNT.
                    int iAnzeigeArt = TOURVE_SCANBARCODE.ZUORD_MANUELL;
                    var args = new List<object>();
                    // GetUpdate fills the key placeholders from the selected item. Whatever it
                    // puts into args is passed to SQLExecute.
                    string SQL_Update_Current = m_SqlQueryKeyContainer.GetUpdate(m_SelectedHtmlItem, args);
                    // Zuordnungsart, time, status and tour position replace their placeholders
                    // before the statement runs. Only the position is escaped.
                    SQL_Update_Current = SQL_Update_Current.Replace(PrabordDB.CWKLNG.NOWKT("#VE_ZUORDNUNG_ART#"), iAnzeigeArt.ToString()).Replace(CWKLNG.NOWKT("#VE_ENTLADEN_ZEIT#"), CWkDbConnection.DATETIME_NOW).
                        Replace(PrabordDB.CWKLNG.NOWKT("#VE_ENTLADEN_STATUS#"), ivestatus.ToString()).Replace(CWKLNG.NOWKT("#VE_ID_TOURPOS_ENTLADEN#"), EscapeSql(this.m_strTourPosID));
                    new CDbCursorSql().SQLExecute(SQL_Update_Current, args.ToArray());
                    // Returning with true lets the parent refresh, so the new status shows.
                    sender1.ReturnToParent(true);
                    return;
                }
            });

        }

        /// <summary>
        /// Row item decoded by the last HTML click. GetUpdate reads its key values.
        /// </summary>
        private IWkDataItem m_SelectedHtmlItem;

        /// <summary>
        /// Handler passed to DoModalNotBlocking. NextTabOrEnd and OnCancel call it, and the
        /// rebuilds hand it to the new instance.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent = null;
        /// <summary>
        /// First unit of the list from InsertListEntladen. Only GetLabelAuftrPackst reads it.
        /// </summary>
        private String ve_id;
        /// <summary>
        /// Row count of the last list, set in InsertList.
        /// </summary>
        private int dtcount=0;

        /// <summary>
        /// Native list view. ScrollToElement uses it only when the WebView is off.
        /// </summary>
        private IWkGrafikElement m_Table;
        /// <summary>
        /// Empty override: this page shows no action bar.
        /// </summary>
        public override void SetActionBar(string dlgtitel)
        {
        }

        /// <summary>
        /// Row adapter behind the native list.
        /// </summary>
        private IWkListAdapter<DataRow> m_Rows = null;
        /// <summary>
        /// True once no unit or rack is open. Set by the list builders.
        /// </summary>
        private bool m_bLadenErledigt = false;
        /// <summary>
        /// Stores the handler and returns at once. Nothing is shown or awaited here.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// The unloading list IDC_ENTLADEN: from the HTML template when one is given, else from
        /// InsertList as a web view (rack rows) or a list, with the done/total counter above it.
        /// The list actions sit in the menu.
        /// </summary>
        public override void InitializePage()
        {
            // Back leaves without a confirmation message.
            EnableBackButtonWithoutMessage();
            SetTitel(TabName);

            // Cancel is always present, in read-only mode as well.
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(ReturnToParentOnClick));
            AddMenueBarSpace(0.2, 0.1);

            // Action items, the done button and the header exist only when editing is allowed.
            if (!m_bShowOnly)
            {
                AddMenueBarItem(PrabordIcons.IDI_DETAILS, VISIBLE, CWKLNG.NOWKT("OnArtikellisteGesamt"), new EventHandler(OnArtikellisteGesamt));
                // The navigation item switches to the other display mode, so it is labelled by the
                // mode not shown.
                if (m_eAnzeigeModusListe == AnzeigeModusListe.eStandard)
                    AddMenueBarItem(PrabordIcons.IDI_NAVIGATION, VISIBLE, CWKLNG.NOWKT("OnAnsichtAuftragsbezug"), new EventHandler(OnAnsichtAuftragsbezug));
                else
                    AddMenueBarItem(PrabordIcons.IDI_NAVIGATION, VISIBLE, CWKLNG.NOWKT("OnAnsichtStandard"), new EventHandler(OnAnsichtStandard));
                AddMenueBarItem(PrabordIcons.IDI_OK, VISIBLE, CWKLNG.NOWKT("OnDefaultStatusSetzen"), new EventHandler(OnDefaultStatusSetzen));
                AddMenueBarItem(PrabordIcons.IDI_CHANGE, VISIBLE, CWKLNG.NOWKT("OnStatusManuell"), new EventHandler(OnStatusManuell));
                AddMenueBarItem(PrabordIcons.IDI_ADD, VISIBLE, CWKLNG.NOWKT("OnAuftragAnfordern"), new EventHandler(OnAuftragAnfordern));
                AddMenueBarItem(PrabordIcons.IDI_PAUSE, VISIBLE, CWKLNG.NOWKT("OnTaetigkeitWechseln"), new EventHandler(OnTaetigkeitWechseln));
                // Cash collection appears only when collection data exists.
                if (CInkassoUebersicht.InkassoVorhanden())
                    AddMenueBarItem(PrabordIcons.IDI_EURO, VISIBLE, CWKLNG.NOWKT("OnInkasso"), new EventHandler(OnInkasso));

                // Finishes this task. DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe refuses
                // while units are open.
                AddTopButton(LNG.DE(CWKLNG.WKT_(9766)), new WkEventHandler(DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe), true);
                SetHeader();
            }
            else
            {
                // Read-only mode gets a filler in place of the header.
                AddFiller(AutoID, PlaceNotSpecified, 1);
            }

            if (m_bUseHtmlTemplate)
            {
                FillListUsingHtmlTemplate(OnClickHtmlTable);
            }
            else
            {
                int indexDerLetztenOffenenVE;
                WkDataTable dt;
                // InsertList sets ItemCount, offenCount and ve_id, which the counter label below
                // reads, so the order matters.
                InsertList(out indexDerLetztenOffenenVE, out dt);

                // Counter label "done/total" with the label from the first unit.
                AddLabel(CWKLNG.NOWKT("IDC_OFFEN"), BelowPreviousElement, Size_WrapContent, textOffenAnz(GetLabelAuftrPackst()), NullWkEventHandler);

                if (bUseWebview)
                {
                    // The first table column serves as row key and TEXT as the only visible cell.
                    AddWebView(CWKLNG.NOWKT("IDC_ENTLADEN"), BelowPreviousElement, WkElementProperties.CreateSize(1), HtmlListe(dt, dt.Columns[0].ColumnName, CWKLNG.NOWKT("TEXT")),
                        new WkEventHandler(OnClickTable, null, OnLongClickTable));
                }
                else
                {
                    // Native list keyed by VE_ID. OnClickTable gets that value from the row tag.
                    m_Rows = CreateDataRowList(dt, new WkEventHandler(OnClickTable, null, OnLongClickTable), new string[] { CWKLNG.NOWKT("VE_ID") });
                    m_Table = AddListView(CWKLNG.NOWKT("IDC_ENTLADEN"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(CWKLNG.NOWKT("Tabellenkopf")), m_Rows);
                }

                // Layout has to finish before scrolling, or the list has no positions yet.
                ResumePageLayout(RootElement);
                // Scrolls to the end of the open part of the list.
                ScrollToElement(indexDerLetztenOffenenVE);
            }

            if (m_bUseHtmlTemplate)
            {
                // Template pages are laid out here, since the branch above handled only the
                // InsertList path.
                ResumePageLayout(RootElement);
            }

            // In a tab holder, OnSelectTabpage and enableScanning add the listener instead, so it
            // is not added twice.
            if (!m_bShowOnly && !(m_Parent is IWkIsTabHolderPage))
            {
                AddScanListener(OnProcessScanning);
            }
        }

        /// <summary>
        /// One clickable HTML row per table row, keyed by the key column (a click hands the key
        /// on as the first string of its WkStringArrEventArgs), one cell per text column.
        /// </summary>
        public static WkHtmlElement HtmlListe(DataTable dt, string strKeyColumn, params string[] textColumns)
        {
            // The table attributes are passed as the generator's separator argument.
            WkHtmlTableGenerator generator = new WkHtmlTableGenerator(CWKLNG.NOWKT("width='100%' border='0' cellspacing='4'"));
            WkHtmlElement body = new WkHtmlElement(string.Empty);
            foreach (DataRow row in dt.Rows)
            {
                string strRow = string.Empty;
                foreach (string strColumn in textColumns)
                {
                    // Every cell carries the click marker, so a tap on any cell reports the row.
                    strRow += CWKLNG.NOWKT("<td #INTERNALCLICK(TR)#>") + WkUtil.ToString(row[strColumn]) + CWKLNG.NOWKT("</td>");
                }
                // The marker becomes the generator's click URL.
                strRow = strRow.Replace(generator.ClickHashTag, generator.InternalClickUrl);
                // Any #INTERNALKEY# left after that replacement becomes the HTML-encoded key of
                // the row.
                strRow = strRow.Replace(CWKLNG.NOWKT("#INTERNALKEY#"), row[strKeyColumn].ToStringHtmlEncode());
                body.Add(CWKLNG.NOWKT("<tr>") + strRow + CWKLNG.NOWKT("</tr>"));
            }
            // The generator wraps the collected rows into the table.
            return generator.Generate(body);
        }

        /// <summary>
        /// Chooses one of several list builders by display mode, Firma setting, target-depot status
        /// and whether rack barcodes exist. It also sets offenCount, ItemCount and
        /// m_bLadenErledigt.
        /// </summary>
        private void InsertList(out int indexDerLetztenOffenenVE, out WkDataTable dt)
        {
            // In this mode m_hsSammelBarcodes is not touched, so a new page keeps it null.
            if (m_eAnzeigeModusListe == AnzeigeModusListe.eAuftragsBezug)
            {
                if (m_bAnzeigeAuftragDetail)
                {
                    // Detail layout: text built from the VE_DETAIL_ZEILE lines.
                    InsertListAuftragsBezug_2(out indexDerLetztenOffenenVE, out dt);
                }
				else
				{
					// Plain layout: status text and barcode per unit.
					InsertListAuftragsBezug(out indexDerLetztenOffenenVE, out dt);
				}
                return;
            }

            // In the quantity-change mode at a target depot, the detailed layout is forced for
            // this and later builds of this instance.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("MengeAenderungArtikel"), 0) != 0
                && TourenUtils.IstZielLager(m_strTourPosID))
            {
                m_bAnzeigeAuftragDetail = true;
            }

            // Rack barcodes are only loaded for positions that are not a target depot. With null
            // or empty, the single-unit path is used.
            List<string> hsSammelBarcodes = null;
            if (!TourenUtils.IstZielLager(m_strTourPosID))
            {
                hsSammelBarcodes = TourenUtils.GetSammelBarcodes(false, m_strTourPosID);
            }
            m_hsSammelBarcodes = hsSammelBarcodes;

            // One Firma value always uses the detail layout without WebView, whatever rack
            // barcodes exist.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CYRIVIK"))
            {
				// Native detail list with no rack rows, whatever racks exist.
				dt = InsertListEntladen_2(m_strTourPosID, out indexDerLetztenOffenenVE);
                bUseWebview = false;
			}
			else if (((null == hsSammelBarcodes) || (0 == hsSammelBarcodes.Count)) &&
                WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("HB"))
            {
                this.bUseWebview = false;

                if (this.m_bAnzeigeAuftragDetail)
                {
                    dt = InsertListEntladen_2(m_strTourPosID, out indexDerLetztenOffenenVE);
                }
                else
                {
                    dt = InsertListEntladen(m_strTourPosID, out indexDerLetztenOffenenVE);
                }
            }
            else
            {
                int anzahlOffeneGestelle;
                // bUseWebview is still at its initial true unless set above, so the rack path
                // normally builds the WebView table.
                if (this.bUseWebview)
                {
                    dt = InsertListEntladenGestellWebView(hsSammelBarcodes, out indexDerLetztenOffenenVE, out anzahlOffeneGestelle);
                }
                else
                {
                    dt = InsertListEntladenGestell(hsSammelBarcodes, out indexDerLetztenOffenenVE, out anzahlOffeneGestelle);
                    
                }
                // On the rack paths, offenCount first holds the open rack count. It is overwritten
                // below whenever there are no rack barcodes.
                offenCount = anzahlOffeneGestelle;
            }

            // dtcount stays 0 when no table was built.
            dtcount = 0;
            if (dt != null)
            {
                dtcount = dt.Rows.Count;
            }

            // Without racks, the totals come from the database. With racks, ItemCount is the
            // number of rows shown, detail rows included.
            if (hsSammelBarcodes == null || hsSammelBarcodes.Count == 0)
            {
                // Total and open counts come from the database. The open count also takes
                // m_Retouren into account.
                ItemCount = TourenUtils.GetAnzahlAlleVersandeinheiten(false, m_strTourPosID);
                offenCount = TourenUtils.GetAnzahlOffeneVersandeinheiten(false, m_strTourPosID, m_Retouren);
            }
            else
            {
                // Example: 3 racks and 2 detail rows give ItemCount 5, while offenCount keeps the
                // open racks plus open loose units from the builder.
                ItemCount = dtcount;
            }
            // m_bLadenErledigt is true only when no open item remains.
            m_bLadenErledigt = (offenCount == 0);
        }

        /// <summary>
        /// Order-reference list: each sort entry without an order number gives one row, and each
        /// entry with one expands to all its units at this position. Open units are added first,
        /// processed ones are collected in tmpVE and appended, and the counters come from the
        /// database.
        /// </summary>
        private void InsertListAuftragsBezug(out int indexDerLetztenOffenenVE, out WkDataTable dtViewVE)
        {
            // Counts only the open rows, so the page can scroll to the end of the open part.
            indexDerLetztenOffenenVE = 0;
            dtViewVE = new WkDataTable();
            // Sort data for this position and mode. Null or empty leaves an empty table with no
            // columns.
            List<DB_ENTLADEN_SORT_DATEN>  dbAufgabenMitAuftragsBezug = TourenUtils.GetEntladenSortDaten(m_strTourPosID, m_eAnzeigeModusListe);
            if (dbAufgabenMitAuftragsBezug == null || dbAufgabenMitAuftragsBezug.Count == 0)
            {
                return;
            }
            string language = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);
            VE_STATUS_ToImageConverter converter = new VE_STATUS_ToImageConverter(m_GrafikAdapter);
            dtViewVE.Columns.Add(CWKLNG.NOWKT("VE_ID"), typeof(string));
            dtViewVE.Columns.Add(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"), typeof(string));
            dtViewVE.Columns.Add(CWKLNG.NOWKT("TEXT"), typeof(string));
            dtViewVE.Columns.Add(CWKLNG.NOWKT("BEZUG"), typeof(string));
            dtViewVE.Columns.Add(CWKLNG.NOWKT("INTERNALKEY"), typeof(string));
            // VE_ID is the primary key, so a unit listed twice makes Rows.Add throw instead of
            // giving two rows.
            dtViewVE.PrimaryKey = new DataColumn[] { dtViewVE.Columns[0] };

            // Clone copies only the columns and key, so the processed rows can be gathered
            // separately and merged after the open ones.
            WkDataTable tmpVE = (WkDataTable)dtViewVE.Clone();

            CDbCursorSql cursor = new CDbCursorSql();
            string sql;
            string br = CWKLNG.NOWKT("<br/>");
            string auftrBez = "";
            foreach (DB_ENTLADEN_SORT_DATEN dsd in dbAufgabenMitAuftragsBezug)
            {
                // imgNum is passed as the converter's position, which ConvertToString does not
                // use.
                int imgNum = 0;
                if (m_eAnzeigeModusListe == AnzeigeModusListe.eAuftragsBezug)
                {
                    // Row caption: text number 5844 followed by the order number.
                    auftrBez = CWKLNG.WKT_(5844) + CWKLNG.BL + dsd.strOrgAuNr;
                }
                string key = dsd.strVE_ID;
                if (string.IsNullOrEmpty(dsd.strOrgAuNr))
                {
                    // Entries without order number show status text and VE_ID. They are not
                    // counted in the open index, whatever their status.
                    dtViewVE.Rows.Add(new object[] { dsd.strVE_ID, converter.ConvertToString(imgNum, typeof(IWkImage), dsd.iStatus.ToString()), Translate(language, dsd.iStatus) + br + dsd.strVE_ID,
                        CWKLNG.WKT_(83285), key
                        });
                    imgNum++;
                }
                else
                {
                    // All units of the order at this position, quoted values escaped.
                    sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ID, VE_BARCODE, VE_ENTLADEN_STATUS FROM Versandeinheit ") +
                        PrabordDB.CWKLNG.NOWKT(" WHERE VE_ORGAUNR = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), EscapeSql(dsd.strOrgAuNr), EscapeSql(m_strTourPosID));
                    cursor.Open(sql);
                    // barcode stays empty here, so each row shows status text and the unit's
                    // barcode.
                    string barcode = "";
                    if (cursor.MoveFirst())
                    {
                        do
                        {
                            string strVE_ID = cursor.GetString(CWKLNG.NOWKT("VE_ID"));
                            string strVE_BARCODE = cursor.GetString(CWKLNG.NOWKT("VE_BARCODE"));
                            int iStatus = cursor.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"));
                            string text = Translate(language, iStatus);
                            if (!string.IsNullOrEmpty(barcode))
                            {
                                text = text + br + barcode + CWKLNG.BL + strVE_BARCODE;
                            }
                            else
                            {
                                text = text + br + strVE_BARCODE;
                            }
                            // Status 0 rows go straight into the result, others wait in tmpVE.
                            if (iStatus == 0)
                            {
                                dtViewVE.Rows.Add(new object[] { strVE_ID, converter.ConvertToString(imgNum, typeof(IWkImage), iStatus.ToString()), text, 
                                    auftrBez, 
                                    strVE_ID 
                                });
                                ++indexDerLetztenOffenenVE;
                            }
                            else
                            {
                                tmpVE.Rows.Add(new object[] { strVE_ID, converter.ConvertToString(imgNum, typeof(IWkImage), iStatus.ToString()), text, 
                                    auftrBez, 
                                    strVE_ID 
                                });
                            }
                            ++imgNum;
                        } while (cursor.MoveNext());
                    }
                    cursor.Close();
                }
            }
            // Merge appends the processed rows after the open rows.
            dtViewVE.Merge(tmpVE);

            // The counters cover all units of the position, not just the rows shown.
            ItemCount = TourenUtils.GetAnzahlAlleVersandeinheiten(false, m_strTourPosID);
            offenCount = TourenUtils.GetAnzahlOffeneVersandeinheiten(false, m_strTourPosID, m_Retouren);
            m_bLadenErledigt = (offenCount == 0);
        }

        /// <summary>
        /// Same as InsertListAuftragsBezug, but each unit's text comes from the six configurable
        /// layout lines. Only when all of them are empty does the row fall back to status text and
        /// barcode.
        /// </summary>
        private void InsertListAuftragsBezug_2(out int indexDerLetztenOffenenVE, out WkDataTable dtViewVE)
        {
            indexDerLetztenOffenenVE = 0;

            // Each line is a template from the AufgabenUebersicht section. An empty INI value
            // switches that line off.
            WkStringBuilderHandler VE_DETAIL_ZEILE1 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("AufgabenUebersicht"), CWKLNG.NOWKT("VE_DETAIL_ZEILE1"), CWKLNG.NOWKT("#Status#")));
            WkStringBuilderHandler VE_DETAIL_ZEILE2 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("AufgabenUebersicht"), CWKLNG.NOWKT("VE_DETAIL_ZEILE2"), CWKLNG.NOWKT("#VEID#")));
            WkStringBuilderHandler VE_DETAIL_ZEILE3 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("AufgabenUebersicht"), CWKLNG.NOWKT("VE_DETAIL_ZEILE3"), CWKLNG.NOWKT("#TM_Bezeichnung_kum#")));
            WkStringBuilderHandler VE_DETAIL_ZEILE4 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("AufgabenUebersicht"), CWKLNG.NOWKT("VE_DETAIL_ZEILE4"), CWKLNG.NOWKT("#KundeName1# #KundeOrt#")));
            WkStringBuilderHandler VE_DETAIL_ZEILE5 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("AufgabenUebersicht"), CWKLNG.NOWKT("VE_DETAIL_ZEILE5"), CWKLNG.NOWKT("#VersenderName# #VersenderOrt#")));
            WkStringBuilderHandler VE_DETAIL_ZEILE6 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("AufgabenUebersicht"), CWKLNG.NOWKT("VE_DETAIL_ZEILE6"), CWKLNG.NOWKT("#EmpfaengerName# #EmpfaengerOrt#")));

            dtViewVE = new WkDataTable();
            List<DB_ENTLADEN_SORT_DATEN> dbAufgabenMitAuftragsBezug = TourenUtils.GetEntladenSortDaten(m_strTourPosID, m_eAnzeigeModusListe);
            if (dbAufgabenMitAuftragsBezug == null || dbAufgabenMitAuftragsBezug.Count == 0)
            {
                return;
            }
            string language = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);
            VE_STATUS_ToImageConverter converter = new VE_STATUS_ToImageConverter(m_GrafikAdapter);
            dtViewVE.Columns.Add(CWKLNG.NOWKT("VE_ID"), typeof(string));
            dtViewVE.Columns.Add(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"), typeof(string));
            dtViewVE.Columns.Add(CWKLNG.NOWKT("TEXT"), typeof(string));
            dtViewVE.Columns.Add(CWKLNG.NOWKT("BEZUG"), typeof(string));
            dtViewVE.Columns.Add(CWKLNG.NOWKT("INTERNALKEY"), typeof(string));
            dtViewVE.PrimaryKey = new DataColumn[] { dtViewVE.Columns[0] };

            WkDataTable tmpVE = (WkDataTable)dtViewVE.Clone();

            CDbCursorSql cursor = new CDbCursorSql();
            string sql;
            string br = CWKLNG.NOWKT("<br/>");
            string auftrBez = "";
            StringBuilder zeilen = new StringBuilder();
            foreach (DB_ENTLADEN_SORT_DATEN dsd in dbAufgabenMitAuftragsBezug)
            {
                int imgNum = 0;
                if (m_eAnzeigeModusListe == AnzeigeModusListe.eAuftragsBezug)
                {
                    auftrBez = CWKLNG.WKT_(5844) + CWKLNG.BL + dsd.strOrgAuNr;
                }
                string key = dsd.strVE_ID;
                if (string.IsNullOrEmpty(dsd.strOrgAuNr))
                {
                    dtViewVE.Rows.Add(new object[] { dsd.strVE_ID, converter.ConvertToString(imgNum, typeof(IWkImage), dsd.iStatus.ToString()), Translate(language, dsd.iStatus) + br + dsd.strVE_ID,
                        CWKLNG.WKT_(83285), key
                        });
                    imgNum++;
                }
                else
                {
                    sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT * FROM Versandeinheit ") +
                        PrabordDB.CWKLNG.NOWKT(" WHERE VE_ORGAUNR = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), EscapeSql(dsd.strOrgAuNr), EscapeSql(m_strTourPosID));
                    // SELECT * supplies every column the layout placeholders may ask for.
                    cursor.Open(sql);

                    foreach (DataRow row in cursor.ToDataTable().Rows)
                    {
                        string strVE_ID = (string)row[CWKLNG.NOWKT("VE_ID")];
                        string strVE_BARCODE = (string)row[CWKLNG.NOWKT("VE_BARCODE")];
                        int iStatus = WkUtil.toInt(row[CWKLNG.NOWKT("VE_ENTLADEN_STATUS")]);

                        // The builder is reused, so it is cleared per unit.
                        zeilen.Clear();

                        // Each formatted line is followed by <br/>. Reset restores the template,
                        // because FormatiereLayoutZeile replaces the placeholders in place.
                        if (!VE_DETAIL_ZEILE1.IsEmpty())
                        {
                            zeilen.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE1, row));
                            zeilen.Append(br);
                            VE_DETAIL_ZEILE1.Reset();
                        }
                        if (!VE_DETAIL_ZEILE2.IsEmpty())
                        {
                            zeilen.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE2, row));
                            zeilen.Append(br);
                            VE_DETAIL_ZEILE2.Reset();
                        }
                        if (!VE_DETAIL_ZEILE3.IsEmpty())
                        {
                            zeilen.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE3, row));
                            zeilen.Append(br);
                            VE_DETAIL_ZEILE3.Reset();
                        }
                        if (!VE_DETAIL_ZEILE4.IsEmpty())
                        {
                            zeilen.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE4, row));
                            zeilen.Append(br);
                            VE_DETAIL_ZEILE4.Reset();
                        }
                        if (!VE_DETAIL_ZEILE5.IsEmpty())
                        {
                            zeilen.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE5, row));
                            zeilen.Append(br);
                            VE_DETAIL_ZEILE5.Reset();
                        }
                        if (!VE_DETAIL_ZEILE6.IsEmpty())
                        {
                            zeilen.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE6, row));
                            zeilen.Append(br);
                            VE_DETAIL_ZEILE6.Reset();
                        }

                        string text;

                        // An empty result means every layout line was switched off.
                        if (zeilen.Length > 0)
                        {
                            text = zeilen.ToString();
                        }
                        else
                        {
                            text = Translate(language, iStatus) + br + strVE_BARCODE;
                        }

                        // Open units go first and are counted, as in InsertListAuftragsBezug.
                        if (iStatus == 0)
                        {
                            dtViewVE.Rows.Add(new object[] { strVE_ID, converter.ConvertToString(imgNum, typeof(IWkImage), iStatus.ToString()), text, 
                                    auftrBez, 
                                    strVE_ID 
                                });
                            ++indexDerLetztenOffenenVE;
                        }
                        else
                        {
                            tmpVE.Rows.Add(new object[] { strVE_ID, converter.ConvertToString(imgNum, typeof(IWkImage), iStatus.ToString()), text, 
                                    auftrBez, 
                                    strVE_ID 
                                });
                        }
                        ++imgNum;
                    }
                    cursor.Close();
                }
            }
            dtViewVE.Merge(tmpVE);

            ItemCount = TourenUtils.GetAnzahlAlleVersandeinheiten(false, m_strTourPosID);
            offenCount = TourenUtils.GetAnzahlOffeneVersandeinheiten(false, m_strTourPosID, m_Retouren);
            m_bLadenErledigt = (offenCount == 0);
        }

        /// <summary>
        /// Builds the counter text, "done/total label". The done count is the difference of
        /// ItemCount and offenCount.
        /// </summary>
        private string textOffenAnz(string auve_label)
        {
            // Shows done/total, e.g. 7 processed of 10 units gives "7/10 label".
            int iErledigt = ItemCount - offenCount;
            StringBuilder sb = new StringBuilder();
            sb.Append(iErledigt);
            sb.Append(CWKLNG.SLASH);
            sb.Append(ItemCount);
            sb.Append(CWKLNG.BL);
            sb.Append(auve_label);
            return sb.ToString();
        }

        /// <summary>
        /// Label after the counter, chosen by the first letter of ve_id. ve_id is set only by the
        /// plain unit lists, so other layouts show an empty label.
        /// </summary>
        private string GetLabelAuftrPackst()
        {
            string labelAuftrPackst = "";
            if (!string.IsNullOrEmpty(ve_id))
            {
                // Label depends on the first letter of the first VE_ID: "A" and "V" each have
                // their own text. Any other letter gives an empty label.
                if (ve_id.StartsWith(CWKLNG.NOWKT("A")))
                {
                    labelAuftrPackst = LNG.DE(CWKLNG.WKT_(9679));
                }
                else if (ve_id.StartsWith(CWKLNG.NOWKT("V")))
                {
                    labelAuftrPackst = LNG.DE(CWKLNG.WKT_(73036));
                }
            }
            return labelAuftrPackst;
        }

        /// <summary>
        /// Scrolls the list and returns the index it used. It is called with a row count from
        /// InitializePage and with the stored pixel offset from SelectThis.
        /// </summary>
        private int ScrollToElement(int indexDerLetztenOffenenVE)
        {
            if (bUseWebview)
            {
                // In the WebView the open-unit index is passed as the Y position.
                IWkScroll view = (IWkScroll)m_GrafikAdapter.GetElement(CWKLNG.NOWKT("IDC_ENTLADEN"));
                // GetElement may find no element, hence the null-conditional call.
                view?.ScrollTo(0, indexDerLetztenOffenenVE);
            }
            else if (m_Table != null)
            {
                // scroll is always false, so only the remembered row and the last scanned VE_ID
                // are cleared.
                bool scroll = false;
                if (m_CurrentRow != null)
                {
                    if (scroll)
                    {
                        m_CurrentRow.ScrollToThisElement(m_Table, 1);
                    }
                    m_CurrentRow = null;
                }
                else if (!string.IsNullOrEmpty(m_LastScannedVE_ID))
                {
                    // Example: index 3 becomes 2, and index 0 becomes -1 and is then clamped to 0.
                    if ((--indexDerLetztenOffenenVE) < 0)
                        indexDerLetztenOffenenVE = 0;

                    if (scroll)
                    {
                        (m_Table as IWkCanScrollTo).ScrollToPosition(indexDerLetztenOffenenVE);
                    }
                    m_LastScannedVE_ID = null;
                }
            }
            return indexDerLetztenOffenenVE;
        }

        /// <summary>
        /// Row of the last native-list click, static so ScrollToElement on a rebuilt page can see
        /// it.
        /// </summary>
        private static IWkTableRowWrapper m_CurrentRow = null;

        /// <summary>
        /// Delegates to RefreshDialog, so it also rebuilds the whole page.
        /// </summary>
        private void RefreshCounterUList()
        {
            RefreshDialog();
        }

        /// <summary>
        /// Removes the scan listener so no scan is handled while a dialog is open.
        /// </summary>
        private void disableScanning()
        {
            this.RemoveScanListener();
        }

        /// <summary>
        /// Relays out the tab holder's action bar first, then listens for scans again unless
        /// read-only.
        /// </summary>
        private void enableScanning()
        {
            RecreateTabActionBar();

            if (!this.m_bShowOnly)
            {
                this.AddScanListener(OnProcessScanning);
            }
        }

        /// <summary>
        /// VE_ID of the last scanned unit, static so the scan follow-up chain and ScrollToElement
        /// can read it after a rebuild.
        /// </summary>
        private static string m_LastScannedVE_ID = null;

        /// <summary>
        /// Runs batch scanning for the unloading task over every valid rack barcode and every open
        /// unit barcode of this position.
        /// </summary>
        private void TestBatchScanning()
        {
            DTO_Aufgabe dto_Aufgabe = new DTO_Aufgabe()
            {
                AufgabenName = CWKLNG.NOWKT("ENTLADEN"),
                StatusAufgabeName = CWKLNG.NOWKT("STATUS_ENTLADEN"),
                StatusAufgabeDefaultValue = 100,
                VE_AUFGABE_STATUS_NAME = CWKLNG.NOWKT("VE_ENTLADEN_STATUS"),
                VE_ID_TOURPOS_AUFGABE_NAME = CWKLNG.NOWKT("VE_ID_TOURPOS_ENTLADEN")
            };

            // Rack barcodes plus barcodes of open units, without duplicates.
            List<string> BarcodesOfRelatedVE = GetValidBarcodes(m_strTourPosID, dto_Aufgabe);
            OnProcessBatchScanning(this, new BatchEventArgs(BarcodesOfRelatedVE, dto_Aufgabe));
        }

        /// <summary>
        /// Merges rack barcodes and open unit barcodes. m_hsSammelBarcodes must not be null, since
        /// List.AddRange throws on null.
        /// </summary>
        private List<string> GetValidBarcodes(string TourPosID, DTO_Aufgabe dto_aufgabe)
        {
            List<string> valid_sammelBarcodes = new List<string>();
            valid_sammelBarcodes.AddRange(m_hsSammelBarcodes);
            valid_sammelBarcodes.AddRange(GetValidBarcodesFromDB(TourPosID, dto_aufgabe));

            // Distinct keeps the first occurrence of each barcode in order.
            return valid_sammelBarcodes.Distinct().ToList();
        }


        /// <summary>
        /// Reads the barcodes of open units of a position. Column and status names come from the
        /// DTO: {2} is the position column and {3} the status column, compared to '0'.
        /// </summary>
        private List<string> GetValidBarcodesFromDB(string TourPosID, DTO_Aufgabe dto_Aufgabe)
        {
            CDbCursorSql cursor = new CDbCursorSql();
            List<string> barcodes = new List<string>();
            // The second SELECT adds order numbers of units with the dummy barcode. Its column
            // takes the name of the first SELECT's column.
            string sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT {0} FROM Versandeinheit WHERE ({2} = '{1}' AND VE_ID <> '' AND {3} = '0') UNION ALL SELECT VE_ORGAUNR FROM Versandeinheit WHERE (VE_BARCODE = '#DUMMY#' AND {2} = '{1}' AND VE_ID <> '' AND {3} = '0')"), BarcodeDBBez, EscapeSql(TourPosID), dto_Aufgabe.VE_ID_TOURPOS_AUFGABE_NAME, dto_Aufgabe.VE_AUFGABE_STATUS_NAME);
            cursor.Open(sql);
            if (cursor.MoveFirst())
            {
                do
                {
                    // Reads the column "VE_BARCODE", which matches the first SELECT only while
                    // BarcodeDBBez holds that name.
                    string strVE_BARCODE = cursor.GetString(CWKLNG.NOWKT("VE_BARCODE"));
                    // Blank barcodes are skipped.
                    if (!string.IsNullOrWhiteSpace(strVE_BARCODE))
                    {
                        barcodes.Add(strVE_BARCODE);
                    }
                } while (cursor.MoveNext());
            }
            return barcodes;
        }

        /// <summary>
        /// Loads VE_ID, barcode and order number of every unit in the table, for any position.
        /// Returns null when the table has no rows.
        /// </summary>
        private static WkDataTable GetBarcodesAndVEID()
        {
            CDbCursorSql cursor = new CDbCursorSql();
            WkDataTable data = null;
            string sql = CWKLNG.NOWKT("SELECT VE_ID,VE_BARCODE,VE_ORGAUNR FROM Versandeinheit");
            cursor.Open(sql);
            if (cursor.MoveFirst())
            {
                data = cursor.ToDataTable();
            }
            cursor.Close();
            return data;
        }

        /// <summary>
        /// Processes each barcode as if scanned, one after another, without the scan checks and
        /// messages of OnProcessScanning.
        /// </summary>
        private void OnProcessBatchScanning(object sender, BatchEventArgs args)
        {
            WkDataTable dt = GetBarcodesAndVEID();
            foreach (string barcode in args.barcodes)
            {
                // The last processed unit remains in m_LastScannedVE_ID after the loop.
                m_LastScannedVE_ID = GetVEIDOfBarcode(dt, barcode);
                ProcessBarcodeScan(barcode, m_LastScannedVE_ID, args.DTO_Aufgabe, m_hsSammelBarcodes);
            }
        }

        private void ProcessBarcodeScan(string barcode, string ve_id, DTO_Aufgabe dtoAufgabe, List<string> sammelBarcodes)
        {
            // A rack barcode sets every unit on the rack. A rack that is not found throws
            // BarcodeException, which is ignored here.
            if ((sammelBarcodes != null) && sammelBarcodes.Contains(barcode))
            {
                try
                {
                    StatusSetzenSammelBarcode(barcode);
                }
                catch (BarcodeException)
                {
                }
            }
            else
            {
                // A VE_ID that is itself listed as a rack barcode is passed on as a rack unit.
                bool bIsammelBarcode = false;
                if ((sammelBarcodes != null) && sammelBarcodes.Contains(ve_id))
                {
                    bIsammelBarcode = true;
                }
                // The status comes from the INI entry named in the DTO. The third argument is true
                // only for the task named "Laden". For the unloading DTO from TestBatchScanning it
                // is false.
                TourenUtils.UpdateVEStatus(ve_id, dtoAufgabe.StatusAufgabe, dtoAufgabe.AufgabenName == CWKLNG.NOWKT("Laden"), TOURVE_SCANBARCODE.ZUORD_GESCANNT, "", bIsammelBarcode);
            }
        }

        /// <summary>
        /// Looks up the VE_ID for a barcode in the preloaded table. Because LIKE is used, * or % in
        /// the barcode act as wildcards.
        /// </summary>
        private string GetVEIDOfBarcode(WkDataTable dt, string barcode)
        {
            dt.PrimaryKey = new DataColumn[1] { dt.Columns[CWKLNG.NOWKT("VE_ID")] };
            // Takes the first match. If no unit has this barcode, indexing [0] throws.
            return dt.Select(string.Format(CWKLNG.NOWKT("{0} LIKE '{1}'"), BarcodeDBBez, barcode?.Replace("'", "''")))[0][CWKLNG.NOWKT("VE_ID")] as string;
        }

        /// <summary>
        /// Shows a wait cursor, opens photo management for selected_VEID and calls OnFotosErstellt
        /// once that dialog closes.
        /// </summary>
        private void DoFotos(EventHandler OnFotosErstellt)
        {
            MobileMain.GetOsAdapter().WaitCursor().Start(CWKLNG.WKT_(77786) + CWKLNG.NOWKT(" ..."), 60, (s, r) =>
            {
                CFotoVerwaltungModal.ShowDialog(m_GrafikAdapter, this, CFotoVerwaltung.FOTO_OBJECT_VE_ID, selected_VEID, 0, true).DoModalNotBlocking(
                    (s1, r1) =>
                    {
                        OnFotosErstellt?.Invoke(null, EventArgs.Empty);
                    });
            });
        }

        /// <summary>
        /// Scan entry point. It normalises the barcode, then either sets every unit of a rack or
        /// checks one unit and sets it to the default status. Every path ends in a dialog or
        /// rebuild that turns scanning back on.
        /// </summary>
        private void OnProcessScanning(IWkScanResult scanResult)
        {
			string barcode;

            // A scan discards any stored long-click scroll offset.
            ScrollYpx = 0;

            // Scans arriving while another page is in front are ignored.
            if (scanResult == null || !IamForeground())
            {
                return;
            }
            // Scanning stays off until a following dialog or RefreshDialog turns it back on, so a
            // second scan cannot overlap this one.
            disableScanning();

            // In this mode all leading zeros are removed, e.g. "000123" becomes "123", and the
            // scanner filter is skipped.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Scannen"), CWKLNG.NOWKT("FuehrendeNullen"), 0) == 1)
            {
				string formatedBarcode = scanResult.Barcode;
				while( null != formatedBarcode && formatedBarcode.StartsWith(CWKLNG.NOWKT("0")) ) formatedBarcode = JalreRio.StringUtils.Substring(formatedBarcode, 1);
                barcode = formatedBarcode;
            }
            else
            {
                IWkScannerMask filter = WkScannerMaskFactory.Create();
                string formatedBarcode;
                // If the filter rejects the code, a fail sound plays and the message shows the
                // filtered text when there is one.
                if (!filter.Filter(scanResult.Barcode, out formatedBarcode))
                {
                    // Fail sound at the configured volume.
                    PrabordBasePage.GetSoundGenerator_SoundFail(m_LautstaerkeFehlscannung);
                    string strMessage;
                    if (string.IsNullOrEmpty(formatedBarcode))
                    {
                        strMessage = LNG.DE(CWKLNG.WKT_(73040));
                    }
                    else
                    {
                        strMessage = LNG.DE(CWKLNG.WKT_(73041)) + CWKLNG.COLONBL + formatedBarcode;
                    }

                    // After the message the page is rebuilt, which turns scanning back on.
                    ShowError(strMessage, (sender, args) => { RefreshDialog(); });
                    return;
                }
                barcode = formatedBarcode;
            }

            // Also reached when stripping zeros leaves nothing, e.g. "000" becomes "".
            if (string.IsNullOrEmpty(barcode))
            {
                ShowError(LNG.DE(CWKLNG.WKT_(73040)), (sender, args) => { RefreshDialog(); });
            }
            else
            {
                // barraw keeps what was scanned for the messages, even when barcode is replaced by
                // a full rack barcode below.
                string barcraw = barcode;

                // A scan counts as a rack barcode if it is in the list as it is.
                bool bIsammelBarcode = ((m_hsSammelBarcodes != null) && m_hsSammelBarcodes.Contains(barcode));
                // For one Firma value, a scan that matches the last five characters of a rack
                // barcode is taken as that rack, e.g. "12345" matches "RACK12345". The typed value
                // is kept in barcraw for messages.
                if (!bIsammelBarcode
                    && WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("ROMA")
                    && m_hsSammelBarcodes != null)
                {
                    int nLen;
                    string barOriginal;
                    foreach(var barSammel in m_hsSammelBarcodes)
                    {
                        barOriginal = barSammel.ToString();
                        nLen = barOriginal.Length - 5;
                        if( JalreRio.StringUtils.Substring(barOriginal,  nLen) == barcode ) {
                            barcraw = barcode;
                            barcode = barOriginal;
                            bIsammelBarcode = true;
                            break;
                        }
                    }

                }


                // Rack path. StatusSetzenSammelBarcode throws BarcodeException when no unit of
                // this position carries the rack barcode.
                if(bIsammelBarcode)
				{
					try
					{
						// False means every unit on the rack already had the default status. The
						// yellow message then offers manual status selection.
						if (StatusSetzenSammelBarcode(barcode))
						{
                            // Success: OK sound, then a rebuild that shows the new statuses.
                            MobileMain.GetOsAdapter().GetSoundGenerator().SoundOk(80);
                            RefreshDialog();
                        }
						else
						{
							// Auswahlmaske anzeigen
							WkElementProperties wep = WkElementProperties.CreateSize(1.0, 0.6);
							// Yellow box for an already handled rack.
							wep.SetTextSize(32);
							string strMessage = null;
							// With LieferStatusManuell = 0 an extra hint text is shown. With the
							// default 1 there is none.
							if (WkSessionData.Instance.INI_Ablauf.GetInt("Tour-/Tourpositionsmerkmale", "LieferStatusManuell", 1) == 0)
							{
								strMessage = CWKLNG.WKT_(93672);
							}
							wep.SetBgColor(m_GrafikAdapter.GetColor(255, 255, 64, 255));
							// The extra button (text 37551) leads to manual status selection for
							// the rack.
							CWkMessageBox vestatus1 = CWkMessageBox.ShowDialog(m_GrafikAdapter, this, m_ScanMsgTimeSek, "", LNG.DE(CWKLNG.WKT_(79968), 
								barcode, LNG.DE(CWKLNG.WKT_(5409))),
								strMessage, MessageBoxBtn.MB_OK, LNG.DE(CWKLNG.WKT_(37551)), "", null, wep);

							// Closing without the extra button only rebuilds the page.
							vestatus1.DoModalNotBlocking((IWkModalDlg sender, WkModalDlgResult result) =>
							{
								if (!((CWkMessageBox)sender).ExtrabuttonClicked)
								{
                                    RefreshDialog();
									return;
								}

								// Extrabutton gedrückt
								bool bStatusFuerAlle = true;
								// bStatusFuerAlle is true here, so the chosen status applies to
								// the whole rack. The title is the last selected unit or, without
								// one, the rack barcode.
								CVEStatusAuswahl statusAuswahl1 = CVEStatusAuswahl.ShowDialog(m_GrafikAdapter, this,
									(string.IsNullOrEmpty(selected_VEID) ? barcode : selected_VEID),false,bStatusFuerAlle,false,false);
								statusAuswahl1.DoModalNotBlocking((IWkModalDlg sender1, WkModalDlgResult result1) =>
								{
									if (result1.Status != WkModalDlgResult.OK)
									{
										// Cancel in the status dialog closes the message box
										// without a refresh.
										sender.ReturnToParent(false);
										return;
									}
                                    RefreshDialog();
								});
							});
						}
					}
					catch (BarcodeException ex)
					{
                        // Unknown rack: red box with the exception text.
                        PrabordBasePage.GetSoundGenerator_SoundFail(m_LautstaerkeFehlscannung);
						WkElementProperties wep = WkElementProperties.CreateSize(1.0, 0.8);
						wep.SetTextSize(32);
						wep.SetBgColor(m_GrafikAdapter.GetColor(255, 70, 70, 255));
						CWkMessageBox.ShowDialog(m_GrafikAdapter, this, m_ScanMsgTimeSek, "", CWKLNG.CR + ex.Message, MessageBoxBtn.MB_OK,
							LNG.DE(CWKLNG.WKT_(37551)), "", null, wep).DoModalNotBlocking(
							(sender, args) => { RefreshDialog(); }
						);
					}
				}
				else
				{
					// Single unit path. The barcode may match units of any position, so matches
					// are filtered below.
					CDbCursorSql cursor = new CDbCursorSql();
					string sql;
					// Single quotes are doubled before the barcode goes into SQL.
					string sqlBarcode = barcode.Replace("'", "''");
					// One Firma value looks the scan up by pack type. All others use barcode, SSCC
					// or production barcode, and every variant also matches order numbers of
					// dummy-barcode units.
					if("RENSAVIA" == WkSessionData.Instance.INI_Ablauf.GetString("Allgemein","Firma",CWKLNG.NOWKT("VALRALIX") ) )
						sql = string.Format(PrabordDB.CWKLNG.NOWKT(@"SELECT VE_ID,VE_ID_TOURPOS_ENTLADEN,VE_ENTLADEN_STATUS, VE_BARCODE_GESTELL FROM Versandeinheit WHERE VE_PACK_ART='{0}'") +
						PrabordDB.CWKLNG.NOWKT(" OR (VE_BARCODE='#DUMMY#' AND  VE_ORGAUNR='{0}')"), sqlBarcode);
					else
						sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ID,VE_ID_TOURPOS_ENTLADEN,VE_ENTLADEN_STATUS, VE_BARCODE_GESTELL FROM Versandeinheit WHERE VE_BARCODE='{0}'") + 
							PrabordDB.CWKLNG.NOWKT(" OR VE_BARCODE_NVE_SSCC='{0}' OR VE_BARCODE_PRODUKTION='{0}'") +
						PrabordDB.CWKLNG.NOWKT(" OR (VE_BARCODE='#DUMMY#' AND  VE_ORGAUNR='{0}')"), sqlBarcode);

					// Every variant returns VE_ID, position, status and rack barcode for the
					// checks below.
					cursor.Open(sql);
					// No unit anywhere has this barcode: red box, then a rebuild.
					if (!cursor.MoveFirst())
					{
                        PrabordBasePage.GetSoundGenerator_SoundFail(m_LautstaerkeFehlscannung);
						string message = CWKLNG.CR + LNG.DE(CWKLNG.WKT_(84270), barcraw);
						WkElementProperties wep = WkElementProperties.CreateSize(1.0, 0.8);
						wep.SetTextSize(32);
						wep.SetBgColor(m_GrafikAdapter.GetColor(255, 70, 70, 255));
						CWkMessageBox.ShowDialog(m_GrafikAdapter, this, m_ScanMsgTimeSek, "", message, MessageBoxBtn.MB_OK,
							LNG.DE(CWKLNG.WKT_(37551)), "", null, wep).DoModalNotBlocking(
							(sender, args) => { RefreshDialog(); }
						);
						return;
					}

					string language = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);

					bool barcodeIstInAufgabeEnthalten = false;
					// The barcode may exist in other positions. Only a row for the current
					// position is accepted, and the cursor stays on that row.
					do
					{
						if (cursor.GetString(CWKLNG.NOWKT("VE_ID_TOURPOS_ENTLADEN")) == m_strTourPosID)
						{
							barcodeIstInAufgabeEnthalten = true;
							break;
						}
					}
					while (cursor.MoveNext());

					// The barcode exists, but only in other positions.
					if (!barcodeIstInAufgabeEnthalten)
					{
                        PrabordBasePage.GetSoundGenerator_SoundFail(m_LautstaerkeFehlscannung);
						string message = CWKLNG.CR + LNG.DE(CWKLNG.WKT_(84878), barcraw);
						WkElementProperties wep = WkElementProperties.CreateSize(1.0, 0.8);
						wep.SetTextSize(32);
						wep.SetBgColor(m_GrafikAdapter.GetColor(255, 70, 70, 255));
						CWkMessageBox.ShowDialog(m_GrafikAdapter, this, m_ScanMsgTimeSek, "", message, MessageBoxBtn.MB_OK,
							LNG.DE(CWKLNG.WKT_(37551)), "", null, wep).DoModalNotBlocking(
							(sender, args) => { RefreshDialog(); }
						);
						return;
					}

					// Units that belong to a rack cannot be set one by one unless single
					// processing of mixed pallets is on.
					if (!m_MischpaletteEinzelVerarbeitung && !string.IsNullOrEmpty(cursor.GetString(CWKLNG.NOWKT("VE_BARCODE_GESTELL"))))
					{
						// Error text 99022 and 99023. Scanning is turned back on without a
						// rebuild.
						ShowError(CWKLNG.WKT_(99022) + CWKLNG.CRLF + CWKLNG.WKT_(99023), (s, r) => enableScanning());
						return;
					}

					// From here on the status, photo and follow-up steps all use this unit.
					m_LastScannedVE_ID = cursor.GetString(CWKLNG.NOWKT("VE_ID"));
					// A matched row with an empty VE_ID only gives the fail sound.
					if(string.IsNullOrEmpty(m_LastScannedVE_ID))
					{
                        PrabordBasePage.GetSoundGenerator_SoundFail(m_LautstaerkeFehlscannung);
						enableScanning();
						return;
					}

					// Scanned units are marked with the scan assignment type.
					int iZuordnungArt = TOURVE_SCANBARCODE.ZUORD_GESCANNT;

					// Status of the matched row of this position.
					int iStatus = cursor.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"));
					// A unit already at the default status gets a warning. The extra button still
					// allows a different status.
					if (iStatus == m_DefaultStatusEntladen)
					{
                        PrabordBasePage.GetSoundGenerator_SoundFail(m_LautstaerkeFehlscannung);
						// Message with the scanned barcode and the translated default status.
						string message = CWKLNG.CR + LNG.DE(CWKLNG.WKT_(73044), barcraw, Translate(language, m_DefaultStatusEntladen));

						WkElementProperties wep = WkElementProperties.CreateSize(1.0, 0.58);
						wep.SetTextSize(32);
						wep.SetBgColor(m_GrafikAdapter.GetColor(255, 255, 64, 255));
						string strMessage = null;
						if (WkSessionData.Instance.INI_Ablauf.GetInt("Tour-/Tourpositionsmerkmale", "LieferStatusManuell", 1) == 0)
						{
							strMessage = CWKLNG.WKT_(93672);
						}
						// Cancel button plus the extra button for choosing another status.
						CWkMessageBox.ShowDialog(m_GrafikAdapter, this, m_ScanMsgTimeSek, "", message, strMessage, MessageBoxBtn.MB_CANCEL, "", LNG.DE(CWKLNG.WKT_(37551)), null, wep).DoModalNotBlocking(
							(sender, args) =>
							{
								if (!((CWkMessageBox)sender).ExtrabuttonClicked)
								{
                                    RefreshDialog();
									return;
								}

								// Extrabutton gedrückt
								bool bStatusFuerAlle = false;
								// Marks the status dialog as rack mode when the previous selection
								// is a rack barcode.
								bool bIsammelBarcode2 = false;
								// selected_VEID still holds the previous selection here. It is set
								// to the scanned unit only on the next line.
								if (m_hsSammelBarcodes != null && m_hsSammelBarcodes.Contains(selected_VEID))
								{
									bIsammelBarcode2 = true;
								}
								selected_VEID = m_LastScannedVE_ID;
								// Single-unit dialog: both bIsammelBarcode2 and bStatusFuerAlle
								// may hold, and bStatusFuerAlle is false here.
								CVEStatusAuswahl statusAuswahl1 = CVEStatusAuswahl.ShowDialog(m_GrafikAdapter, this, selected_VEID, false, bIsammelBarcode2, false, bStatusFuerAlle);
								statusAuswahl1.DoModalNotBlocking((sender1, result) =>
								{
									if (result.Status != WkModalDlgResult.OK)
									{
										sender.ReturnToParent(false);
										return;
									}
                                    RefreshDialog();
								});
							});
					}
					else if (iStatus != 0)
					{
                        PrabordBasePage.GetSoundGenerator_SoundFail(m_LautstaerkeFehlscannung);
						string message = CWKLNG.CR + LNG.DE(CWKLNG.WKT_(73044), barcraw, Translate(language, iStatus));

						WkElementProperties wep = WkElementProperties.CreateSize(1.0, 0.6);
						wep.SetTextSize(36);
						wep.SetBgColor(m_GrafikAdapter.GetColor(255, 255, 64, 255));
						string strMessage = null;
						if (WkSessionData.Instance.INI_Ablauf.GetInt("Tour-/Tourpositionsmerkmale", "LieferStatusManuell", 1) == 0)
						{
							strMessage = CWKLNG.WKT_(93672);
						}
						CWkMessageBox.ShowDialog(m_GrafikAdapter, this, m_ScanMsgTimeSek, "", message, strMessage, MessageBoxBtn.MB_CANCEL, "", LNG.DE(CWKLNG.WKT_(37551)), null, wep).DoModalNotBlocking(
							(sender, args) =>
							{
								if (!((CWkMessageBox)sender).ExtrabuttonClicked)
								{
                                    RefreshDialog();
									return;
								}

								// Extrabutton gedrückt
								bool bStatusFuerAlle = false;
								// Same rule as above: the rack flag comes from the previous
								// selection.
								bool bIsammelBarcode2 = false;
								if (m_hsSammelBarcodes != null && m_hsSammelBarcodes.Contains(selected_VEID))
								{
									bIsammelBarcode2 = true;
								}
								selected_VEID = m_LastScannedVE_ID;
								CVEStatusAuswahl statusAuswahl1 = CVEStatusAuswahl.ShowDialog(m_GrafikAdapter, this, selected_VEID, false, bIsammelBarcode2, false, bStatusFuerAlle);
								statusAuswahl1.DoModalNotBlocking((sender1, result) =>
								{
									if (result.Status != WkModalDlgResult.OK)
									{
										sender.ReturnToParent(false);
										return;
									}
                                    RefreshDialog();
								});
							});
					}
					else
					{
						// The photo check and the photos use the scanned unit.
						if (TourenUtils.FotoZuAuftragNotwendig(m_LastScannedVE_ID, false))
						{
							// Wait cursor with a 60-second limit while the photo dialog opens.
							MobileMain.GetOsAdapter().WaitCursor().Start(CWKLNG.WKT_(77786) + CWKLNG.NOWKT(" ..."), 60, ((s,r) =>
							{
								CFotoVerwaltungModal.ShowDialog(m_GrafikAdapter, this, CFotoVerwaltung.FOTO_OBJECT_VE_ID, m_LastScannedVE_ID, 0, true).DoModalNotBlocking(
									(s1, r1) =>
									{
										// The status is written only after the photo dialog
										// closes.
										TourenUtils.UpdateVEStatus(m_LastScannedVE_ID, m_DefaultStatusEntladen, false, iZuordnungArt, "", false);
										ScanningEnde_BorcodeAufnehmen();
									}
								);
							}));
						}
						else
						{
							// No photo needed: set the status now and continue with the follow-up
							// steps.
							TourenUtils.UpdateVEStatus(m_LastScannedVE_ID, m_DefaultStatusEntladen, false, iZuordnungArt, "", false);
							ScanningEnde_BorcodeAufnehmen();
						}
					}
				}
            }
        }

        /// <summary>
        /// Test hook that runs OnProcessScanning with a fixed barcode.
        /// </summary>
        private void OnProcessScanningTEST(object sender, EventArgs args)
        {
            WkScanResult scanResult = new WkScanResult();

            scanResult.SetResult(CWKLNG.NOWKT("112388303"), "", "");
            OnProcessScanning(scanResult);
        }


        /// <summary>
        /// First follow-up after a single scan. It asks for extra barcodes when the STATUS_ENTLADEN
        /// status calls for it, then goes on to the tracker number and finally ScanningEnde.
        /// </summary>
        private void ScanningEnde_BorcodeAufnehmen()
        {
            if (!string.IsNullOrEmpty(m_LastScannedVE_ID))
            {
                // Barcode capture and tracker number entry follow in a fixed order, each only if
                // the unload status requires it.
                if (CBarcodes.BorcodeAufnehmen(
                    WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"),CWKLNG.NOWKT("STATUS_ENTLADEN"), 100)
                    , m_LastScannedVE_ID, false))
                {
                    // Notice text 99874 before the barcode capture dialog.
                    ShowError(LNG.DE(CWKLNG.WKT_(99874)));
                    // The tracker step runs when the capture dialog closes, however it closed.
                    CBarcodes.ShowDialog(m_GrafikAdapter, this, m_LastScannedVE_ID).DoModalNotBlocking((IWkModalDlg sender, WkModalDlgResult result) => { this.ScanningEnde_TrackernummerEingeben(); });
                    return;
                }
            }
            ScanningEnde_TrackernummerEingeben();
        }

        /// <summary>
        /// Second follow-up: asks for a tracker number when the status requires it, otherwise ends
        /// the scan.
        /// </summary>
        private void ScanningEnde_TrackernummerEingeben()
        {
            int iStatus = WkSessionData.Instance.INI_Ablauf.GetInt("Aktionen", CWKLNG.NOWKT("STATUS_ENTLADEN"), 100);
            if (CBarcodes.TrackernummerEingeben(iStatus, m_LastScannedVE_ID, false))
            {
                // bScanningEnde true makes the tracker dialog call ScanningEnde after saving,
                // keeping the chain going.
                EingabeTrackernummer(m_LastScannedVE_ID, true);
                return;
            }


            ScanningEnde();
        }

        /// <summary>
        /// Ends a scan by rebuilding the page. Both branches end in RefreshDialog, since
        /// RefreshCounterUList only calls it.
        /// </summary>
        private void ScanningEnde()
        {
            // With open units and a native table, only the counter list is refreshed. Otherwise
            // the whole page is rebuilt.
            if (TourenUtils.GetAnzahlOffeneVersandeinheiten(false, m_strTourPosID, m_Retouren) > 0
                && !bUseWebview)
                RefreshCounterUList();
            else
                RefreshDialog();
        }

        /// <summary>
        /// Sets every unit of this position on the given rack to the default status. Returns true
        /// if at least one unit changed, throws BarcodeException if the rack has no unit here.
        /// </summary>
        private bool StatusSetzenSammelBarcode(string strSammelBarcode)
        {
            string sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ID, VE_ENTLADEN_STATUS FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' AND VE_BARCODE_GESTELL = '{1}'"), EscapeSql(m_strTourPosID), EscapeSql(strSammelBarcode));
            CDbCursorSql cursor = new CDbCursorSql();
            cursor.Open(sql);
            // Message text 73042 followed by the rack barcode.
            if (!cursor.MoveFirst())
            {
                throw new BarcodeException(LNG.DE(CWKLNG.WKT_(73042)) + CWKLNG.CR + CWKLNG.CR + strSammelBarcode);
            }
            // Rack scans are recorded as scanned, like single scans.
            int iAnzeigeArt = TOURVE_SCANBARCODE.ZUORD_GESCANNT;
            bool barcodeIstInAufgabeEnthalten = false;

            do
            {
                // Units already at the default status are skipped, so a second scan of the same
                // rack changes nothing and returns false.
                if (cursor.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS")) != m_DefaultStatusEntladen)
                {
                    TourenUtils.UpdateVEStatus(cursor.GetString(CWKLNG.NOWKT("VE_ID")), m_DefaultStatusEntladen, false, iAnzeigeArt, "", false);
                    barcodeIstInAufgabeEnthalten = true;
                }
            } while (cursor.MoveNext());
            return barcodeIstInAufgabeEnthalten;
        }

        public override void RefreshDialog()
        {
            // In a tab holder the replacement goes into the holder's slot. Otherwise it is shown
            // as a new modal page.
            if (m_Parent is IWkIsTabHolderPage)
            {
                // SelectThis builds a new instance and puts it in place of this page in the tab
                // holder. Modal handler and manual-status flag are copied over before this
                // instance is disposed.
                CEntladen tabfolder = (CEntladen)SelectThis();
                tabfolder.m_ModalEvent = m_ModalEvent;
                tabfolder.m_bStatusManuell = m_bStatusManuell;
                // InitializePage adds no scan listener inside a tab holder, so the new page turns
                // scanning on here.
                tabfolder.enableScanning();
            }
            else
            {
                IWkModalDlgEventHandler modal = m_ModalEvent;
                // Outside a tab holder the page is rebuilt through ShowDialog with the current
                // default status. The captured modal handler is handed on so the caller is still
                // notified.
                ShowDialog(((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, m_bShowOnly, m_strTourPosID, m_bUseHtmlTemplate, m_eAnzeigeModusListe, m_DefaultStatusEntladen).DoModalNotBlocking(modal);
            }


            // Dispose runs after the replacement exists. Code after RefreshDialog must not use
            // this instance.
            this.Dispose();

            // Asks the environment to collect memory after the old page is disposed.
            WkEnvironment.Instance.Collect(1);
        }

        /// <summary>
        /// Shows the two info texts for this position, only when GetVKSTInfo finds them.
        /// </summary>
        protected void ShowVKSTInfo(object sender, EventArgs args)
        {
            string strVKSTInfo1, strVKSTInfo2;
            if (TourenUtils.GetVKSTInfo(m_strTourPosID, out strVKSTInfo1, out strVKSTInfo2))
            {
                CVKSTInfo.ShowDialog(m_GrafikAdapter, this, strVKSTInfo1, strVKSTInfo2, "", (IWkModalDlg s, WkModalDlgResult r) => { s.ReturnToParent(true); });
            }
        }

        /// <summary>
        /// Leaving the tab stops scan handling for this page.
        /// </summary>
        public void OnUnselectTabpage()
        {
            this.RemoveScanListener();
        }

        /// <summary>
        /// Entering the tab starts scan handling unless read-only.
        /// </summary>
        public void OnSelectTabpage()
        {
            if (!m_bShowOnly)
            {
                this.AddScanListener(OnProcessScanning);
            }
        }

        /// <summary>
        /// Rebuilds the page for a tab holder and swaps it in through Tabholder.Select. Outside a
        /// tab holder it returns this unchanged.
        /// </summary>
        public WkBasicDialog SelectThis()
        {
            if (m_Parent is IWkIsTabHolderPage)
            {
                IWkModalDlgEventHandler modal = m_ModalEvent;
                // ScrollYpx is static, so the scroll position taken on a long click survives the
                // rebuild. It is reset to zero once it has been applied.
                CEntladen tabfolder = ShowDialog(((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, m_bShowOnly, m_strTourPosID, m_bUseHtmlTemplate, m_eAnzeigeModusListe, m_DefaultStatusEntladen);

                if (ScrollYpx > 0)
                {
                    // With a positive offset, the new WebView is scrolled back to where the long
                    // click happened.
                    tabfolder.ScrollToElement(ScrollYpx);
                }
                ScrollYpx = 0;

                tabfolder.m_bStatusManuell = m_bStatusManuell;
                // The new page reports to the same caller as the old one.
                tabfolder.DoModalNotBlocking(modal);

                ((IWkIsTabHolderPage)m_Parent).Tabholder.Select(this, tabfolder);
                // RefreshDialog casts this result to CEntladen, so it must stay a CEntladen.
                return tabfolder;
            }

            return this;
        }


        /// <summary>
        /// Relays out the tab holder so its action bar matches the current tab. Outside a tab
        /// holder it does nothing.
        /// </summary>
        public void RecreateTabActionBar()
        {
            if (m_Parent is IWkIsTabHolderPage)
            {
                (m_Parent as IWkIsTabHolderPage).Tabholder.ResumePageLayout();
            }
        }

        /// <summary>
        /// Native detail list: open units first, then processed ones, each with an image status and
        /// text from the six layout lines. Only the open ones count toward the open index.
        /// </summary>
        private WkDataTable InsertListEntladen_2(string strTourPosID, out int indexDerLetztenOffenenVE)
        {
            indexDerLetztenOffenenVE = 0;


            // Same layout entries as InsertListAuftragsBezug_2. An empty entry switches its line
            // off.
            WkStringBuilderHandler VE_DETAIL_ZEILE1 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("AufgabenUebersicht"), CWKLNG.NOWKT("VE_DETAIL_ZEILE1"), CWKLNG.NOWKT("#Status#")));
            WkStringBuilderHandler VE_DETAIL_ZEILE2 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("AufgabenUebersicht"), CWKLNG.NOWKT("VE_DETAIL_ZEILE2"), CWKLNG.NOWKT("#VEID#")));
            WkStringBuilderHandler VE_DETAIL_ZEILE3 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("AufgabenUebersicht"), CWKLNG.NOWKT("VE_DETAIL_ZEILE3"), CWKLNG.NOWKT("#TM_Bezeichnung_kum#")));
            WkStringBuilderHandler VE_DETAIL_ZEILE4 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("AufgabenUebersicht"), CWKLNG.NOWKT("VE_DETAIL_ZEILE4"), CWKLNG.NOWKT("#KundeName1# #KundeOrt#")));
            WkStringBuilderHandler VE_DETAIL_ZEILE5 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("AufgabenUebersicht"), CWKLNG.NOWKT("VE_DETAIL_ZEILE5"), CWKLNG.NOWKT("#VersenderName# #VersenderOrt#")));
            WkStringBuilderHandler VE_DETAIL_ZEILE6 = new WkStringBuilderHandler(WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("AufgabenUebersicht"), CWKLNG.NOWKT("VE_DETAIL_ZEILE6"), CWKLNG.NOWKT("#EmpfaengerName# #EmpfaengerOrt#")));

            // Starts without columns. Each Merge below brings in the columns of its part.
            WkDataTable dt = new WkDataTable();

            // Per-row text builder, cleared before each unit.
            StringBuilder dsl = new StringBuilder();

            // offene VE
            WkDataTable  tblVerbl_ve_uebers = GetVersandeinheiten(true);
            // Reset per build so the load type and customer data are looked up again for this
            // list.
            m_strFormLieferArt = null;
            m_aFormDBKunden = null;
            // GetVersandeinheiten returns an empty table instead of null when nothing matches, so
            // an empty part adds no rows.
            if (tblVerbl_ve_uebers != null)
			{
                WkDataTable ordered = new WkDataTable();
                ordered.Columns.Add(CWKLNG.NOWKT("VE_ID"), typeof(string));
                ordered.Columns.Add(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"), typeof(IWkImage));
                ordered.Columns.Add(CWKLNG.NOWKT("TEXT"), typeof(string));
                VE_STATUS_ToImageConverter converter = new VE_STATUS_ToImageConverter(m_GrafikAdapter);
                foreach (DataRow dr in tblVerbl_ve_uebers.Rows)
                {
                    dsl.Clear();

                    if (!VE_DETAIL_ZEILE1.IsEmpty())
                    {
                        // Only the builder's text is appended. The CRLF added by
                        // FormatiereLayoutZeile separates the lines.
                        dsl.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE1, dr).Data);
                        VE_DETAIL_ZEILE1.Reset();
                    }
                    if (!VE_DETAIL_ZEILE2.IsEmpty())
                    {
                        dsl.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE2, dr).Data);
                        VE_DETAIL_ZEILE2.Reset();
                    }
                    if (!VE_DETAIL_ZEILE3.IsEmpty())
                    {
                        dsl.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE3, dr).Data);
                        VE_DETAIL_ZEILE3.Reset();
                    }
                    if (!VE_DETAIL_ZEILE4.IsEmpty())
                    {
                        dsl.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE4, dr).Data);
                        VE_DETAIL_ZEILE4.Reset();
                    }

                    if (!VE_DETAIL_ZEILE5.IsEmpty())
                    {
                        dsl.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE5, dr).Data);
                        VE_DETAIL_ZEILE5.Reset();
                    }
                    if (!VE_DETAIL_ZEILE6.IsEmpty())
                    {
                        dsl.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE6, dr).Data);
                        VE_DETAIL_ZEILE6.Reset();
                    }

                    // Open units come first. Each adds one to the open index.
                    ordered.Rows.Add(new object[] { dr[CWKLNG.NOWKT("VE_ID")], converter.Convert(0, typeof(IWkImage), (string)dr[CWKLNG.NOWKT("VE_ENTLADEN_STATUS")]), dsl.ToString().Trim() });

                    indexDerLetztenOffenenVE++;
                }

                // The open rows are merged into dt first.
                dt.Merge(ordered);
            }

            // bearbeitete VE
            WkDataTable tblVerbl_ve_uebers2 = GetVersandeinheiten(false);
            if (tblVerbl_ve_uebers2 != null)
            {
                WkDataTable ordered = new WkDataTable();
                ordered.Columns.Add(CWKLNG.NOWKT("VE_ID"), typeof(string));
                ordered.Columns.Add(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"), typeof(IWkImage));
                ordered.Columns.Add(CWKLNG.NOWKT("TEXT"), typeof(string));
                VE_STATUS_ToImageConverter converter = new VE_STATUS_ToImageConverter(m_GrafikAdapter);
                foreach (DataRow dr in tblVerbl_ve_uebers2.Rows)
                {
                    dsl.Clear();

                    if (!VE_DETAIL_ZEILE1.IsEmpty())
                    {
                        dsl.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE1, dr).Data);
                        VE_DETAIL_ZEILE1.Reset();
                    }
                    if (!VE_DETAIL_ZEILE2.IsEmpty())
                    {
                        dsl.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE2, dr).Data);
                        VE_DETAIL_ZEILE2.Reset();
                    }
                    if (!VE_DETAIL_ZEILE3.IsEmpty())
                    {
                        dsl.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE3, dr).Data);
                        VE_DETAIL_ZEILE3.Reset();
                    }
                    if (!VE_DETAIL_ZEILE4.IsEmpty())
                    {
                        dsl.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE4, dr).Data);
                        VE_DETAIL_ZEILE4.Reset();
                    }

                    if (!VE_DETAIL_ZEILE5.IsEmpty())
                    {
                        dsl.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE5, dr).Data);
                        VE_DETAIL_ZEILE5.Reset();
                    }
                    if (!VE_DETAIL_ZEILE6.IsEmpty())
                    {
                        dsl.Append(FormatiereLayoutZeile(VE_DETAIL_ZEILE6, dr).Data);
                        VE_DETAIL_ZEILE6.Reset();
                    }

                    ordered.Rows.Add(new object[] { dr[CWKLNG.NOWKT("VE_ID")], converter.Convert(0, typeof(IWkImage), (string)dr[CWKLNG.NOWKT("VE_ENTLADEN_STATUS")]), dsl.ToString().Trim() });
                }

                // Appended after the open rows.
                dt.Merge(ordered);
            }

            return dt;
        }


        /// <summary>
        /// Loads all columns of this position's units, open or processed. With no match it returns
        /// an empty table without columns.
        /// </summary>
        private WkDataTable GetVersandeinheiten(bool bStatusOffen)
        {
            CDbCursorSql cursor = new CDbCursorSql();
            string sql = string.Format(CWKLNG.NOWKT(@"SELECT * FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' "), EscapeSql(m_strTourPosID));
            if (bStatusOffen)
            {
                // Open units are ordered by tour position. Processed units are ordered newest
                // first by unload time.
                sql += PrabordDB.CWKLNG.NOWKT("AND VE_ENTLADEN_STATUS=0 ORDER BY VE_ID_TOURPOS_ENTLADEN DESC");
            }
            else
            {
                sql += PrabordDB.CWKLNG.NOWKT("AND VE_ENTLADEN_STATUS!=0 ORDER BY VE_ENTLADEN_ZEIT DESC");
            }
            cursor.Open(sql);

            WkDataTable tblVerbl_ve_uebers = null;

            if (cursor.MoveFirst())
            {
                tblVerbl_ve_uebers = cursor.ToDataTable();
            }
            else
            {
                // SQL-Abfrage war ohne Ergebnis
                return new WkDataTable();
            }
            cursor.Close();

            return tblVerbl_ve_uebers;
        }


        /// <summary>
        /// Replaces the placeholders in one layout line using data from the row. Each handler is
        /// changed in place and must be Reset by the caller before the next row.
        /// </summary>
        private WkStringBuilderHandler FormatiereLayoutZeile(WkStringBuilderHandler strFormatZeile, DataRow dr)
        {
            string strTmp;

            // VE_ID drives the lookups of summed quantities and the #VEID# placeholder.
            string strVEID = WkUtil.ToString(dr[CWKLNG.NOWKT("VE_ID")]);

            // Each placeholder is checked first, so database lookups run only for lines that use
            // them.
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#TM_Bezeichnung_kum#")))
            {
                // Set summed packaging and amount of VE
                string strTM_Bezeichnung_kum;
                if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA"))
                {
                    // Leergutrücknahme?
                    if (string.IsNullOrEmpty(m_strFormLieferArt))
                    {
                        // Looked up once per build. A missing value becomes "0", so the lookup is
                        // not repeated for the next row.
                        m_strFormLieferArt = TourenUtils.GetRueckerfassungEinheit(m_strTourPosID);
                        if (string.IsNullOrEmpty(m_strFormLieferArt))
                            m_strFormLieferArt = CWKLNG.NOWKT("0");
                    }
                    // For one Firma value, load type 2 or 3 shows the weight in kg instead of the
                    // packaging summary.
                    if (m_strFormLieferArt == CWKLNG.NOWKT("2") ||
                        m_strFormLieferArt == CWKLNG.NOWKT("3"))
                    {
                        strTM_Bezeichnung_kum = TourenUtils.GetSumAuPosGewicht(m_strTourPosID, strVEID) + CWKLNG.BL + CWKLNG.NOWKT("kg");
                    }
                    else
                    {
                        strTM_Bezeichnung_kum = TourenUtils.GetSumAuPosPackBez(false, m_strTourPosID, strVEID);
                    }
                }
                else
                {
                    strTM_Bezeichnung_kum = TourenUtils.GetSumAuPosPackBez(false, m_strTourPosID, strVEID);
                }
                // Replace works on the handler's text in place and returns it.
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#TM_Bezeichnung_kum#"), strTM_Bezeichnung_kum);
            }


            if (strFormatZeile.Contains(CWKLNG.NOWKT("#TM_Anzahl_kum#")))
            {
                // Summed pack count of the unit's order positions.
                int anz = TourenUtils.GetSumAuPosPackAnz(false, m_strTourPosID, strVEID);
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#TM_Anzahl_kum#"), anz.ToString());
            }

            if (strFormatZeile.Contains(CWKLNG.NOWKT("#KundeName1#")) ||
                strFormatZeile.Contains(CWKLNG.NOWKT("#KundeName2#" )) ||
                strFormatZeile.Contains(CWKLNG.NOWKT("#KundeOrt#" )))
            {
                // Customer data is loaded once per list build. All rows of one position share the
                // same customer.
                if (m_aFormDBKunden == null)
                    m_aFormDBKunden = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, m_strTourPosID);
                if (strFormatZeile.Contains(CWKLNG.NOWKT("#KundeName1#")))
                    strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#KundeName1#"), m_aFormDBKunden.strName1);
                if (strFormatZeile.Contains(CWKLNG.NOWKT("#KundeName2#")))
                    strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#KundeName2#"), m_aFormDBKunden.strName2);
                if (strFormatZeile.Contains(CWKLNG.NOWKT("#KundeOrt#")))
                    strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#KundeOrt#"), m_aFormDBKunden.strOrt);
            }


            if (strFormatZeile.Contains(CWKLNG.NOWKT("#VEID#")))
            {
                strTmp = strVEID;
                // VE IDs starting with "V" show the barcode instead. A slash goes after the first
                // letter, e.g. "V12345" becomes "V/12345".
                if (strTmp.StartsWith(CWKLNG.NOWKT("V")))
                    strTmp = CWKLNG.NOWKT("V") + WkUtil.ToString(dr[CWKLNG.NOWKT("VE_BARCODE")]);
                // Single-letter values get no slash. "A9" becomes "A/9".
                if (strTmp.Length > 1)
                {
                    if (strTmp.StartsWith(CWKLNG.NOWKT("A")) || strTmp.StartsWith(CWKLNG.NOWKT("V")))
                        strTmp = strTmp.Insert(1, CWKLNG.NOWKT("/"));
                }
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#VEID#"), strTmp);
            }

            // status der Versandeinheit
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#Status#")))
            {
                // Status number translated through TourenUtils.GetStatusBez, not through
                // Translate.
                int iStatus = WkUtil.toInt(dr[CWKLNG.NOWKT("VE_ENTLADEN_STATUS")]);
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#Status#"), TourenUtils.GetStatusBez(iStatus));
            }


            // The following placeholders each copy one column of the row. The row's table must
            // have that column, or the DataRow indexer throws.
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#Gewicht#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#Gewicht#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_GEWICHT")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#Volumen#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#Volumen#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_VOLUMEN")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#Warenbez#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#Warenbez#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_WAREN_BEZEICHNUNG")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#ArtNr#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#ArtNr#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_ARTIKEL_NR")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#Lademeter#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#Lademeter#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_LADEMETER")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#LsNr#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#LsNr#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_LSNR")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#OrgAuNr#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#OrgAuNr#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_ORGAUNR")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#Barcode#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#Barcode#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_BARCODE")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#PackAnz#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#PackAnz#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_PACK_ANZ")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#PackArt#")))
            {
                // For one Firma value, the pack type is translated into the configured language.
                if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("COOP@HOME"))
                {
                    string name_art = WkUtil.ToString(dr[CWKLNG.NOWKT("VE_PACK_ART")]);
                    strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#PackArt#"), TourenUtils.TranslateLademittel(m_ConfiguredLang, name_art));
                }
                else
                {
                    strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#PackArt#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_PACK_ART")]));
                }
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#ArtikelName1#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#ArtikelName1#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_ARTIKEL_NAME_1")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#Produkt#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#Produkt#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_PRODUKT")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#Zeichen#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#Zeichen#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_ZEICHEN_NR")]));
            }
            // Consignor fields are taken from the CONSIGNOR_CUS columns of the unit, the number
            // from RECEIVER_CUS_NR.
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#VersenderNummer#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#VersenderNummer#"), WkUtil.ToString(dr[CWKLNG.NOWKT("RECEIVER_CUS_NR")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#VersenderName#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#VersenderName#"), WkUtil.ToString(dr[CWKLNG.NOWKT("CONSIGNOR_CUS_NAME")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#VersenderName2#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#VersenderName2#"), WkUtil.ToString(dr[CWKLNG.NOWKT("CONSIGNOR_CUS_NAME2")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#VersenderStrasse#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#VersenderStrasse#"), WkUtil.ToString(dr[CWKLNG.NOWKT("CONSIGNOR_CUS_STREET")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#VersenderLkd#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#VersenderLkd#"), WkUtil.ToString(dr[CWKLNG.NOWKT("CONSIGNOR_CUS_COUNTRY")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#VersenderPlz#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#VersenderPlz#"), WkUtil.ToString(dr[CWKLNG.NOWKT("CONSIGNOR_CUS_ZIP")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#VersenderOrt#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#VersenderOrt#"), WkUtil.ToString(dr[CWKLNG.NOWKT("CONSIGNOR_CUS_CITY")]));
            }


            // Recipient fields are taken from the VE_EMPFAENGER columns of the unit.
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#EmpfaengerNummer#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#EmpfaengerNummer#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_EMPFAENGER_KDNR")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#EmpfaengerName#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#EmpfaengerName#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_EMPFAENGER_NAME")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#EmpfaengerName2#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#EmpfaengerName2#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_EMPFAENGER_NAME2")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#EmpfaengerStrasse#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#EmpfaengerStrasse#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_EMPFAENGER_STRASSE")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#EmpfaengerLkd#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#EmpfaengerLkd#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_EMPFAENGER_LAND")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#EmpfaengerPlz#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#EmpfaengerPlz#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_EMPFAENGER_PLZ")]));
            }
            if (strFormatZeile.Contains(CWKLNG.NOWKT("#EmpfaengerOrt#")))
            {
                strFormatZeile = strFormatZeile.Replace(CWKLNG.NOWKT("#EmpfaengerOrt#"), WkUtil.ToString(dr[CWKLNG.NOWKT("VE_EMPFAENGER_ORT")]));
            }


            // A non-empty line ends with CRLF, so the lines appended one after another appear as
            // separate lines.
            if (strFormatZeile.Data.Length > 0)
            {
                strFormatZeile.Data.Append(CWKLNG.CRLF);
            }

            return strFormatZeile;
        }

        /// <summary>
        /// Doubles single quotes for SQL string literals, e.g. A'B becomes A''B. null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        public static string Translate(string configuredLang, int VE_ENTLADEN_STATUS)
        {
            // translate status to language
            string key = configuredLang + CWKLNG.NOWKT(":") + VE_ENTLADEN_STATUS.ToString();
            // Results are cached per language and status in a static table, including the
            // "???status???" fallback when the lookup fails.
            if (TranslateStatus.ContainsKey(key))
            {
                return (string)(TranslateStatus[key]);
            }

            // Fallback text, e.g. status 100 gives "???100???" when the lookup fails or finds
            // nothing.
            string text = CWKLNG.NOWKT("???") + VE_ENTLADEN_STATUS.ToString() + CWKLNG.NOWKT("???");
            try
            {
                CDbCursorSql cursor = new CDbCursorSql();
                // COALESCE takes the text of table 30 in the Sprachen table for this language and
                // falls back to the VEStatus description.
                string sql = PrabordDB.CWKLNG.NOWKT("SELECT COALESCE(") +
                    PrabordDB.CWKLNG.NOWKT("(SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=30 AND SPR_SPRACHE='") +
                    EscapeSql(configuredLang) + PrabordDB.CWKLNG.NOWKT("' AND SPR_NUMMER='") + VE_ENTLADEN_STATUS.ToString() +
                    PrabordDB.CWKLNG.NOWKT("'),") +
                    PrabordDB.CWKLNG.NOWKT(" (SELECT VESTAT_BEZEICHNUNG FROM VEStatus WHERE VESTAT_ID=") +
                    VE_ENTLADEN_STATUS.ToString() + PrabordDB.CWKLNG.NOWKT(") ") +
                    PrabordDB.CWKLNG.NOWKT(" ) AS TEXT ");
                cursor.Open(sql);
                if (cursor.MoveFirst())
                {
                    text = cursor.GetString(CWKLNG.NOWKT("TEXT"));
                }
                cursor.Close();
            }
            catch
            {
                // ignore
            }

            // store key
            TranslateStatus.Add(key, text);

            return text;
        }

        /// <summary>
        /// Maps a status given as a string to a picture. ConvertToString gives an HTML img tag for
        /// WebView rows, and Convert gives an image for native lists. Neither uses pos or type.
        /// </summary>
        public class VE_STATUS_ToImageConverter : IWkTypeConverter
        {
            /// <summary>
            /// Source of the icon file names and images.
            /// </summary>
            private IWkGrafik grafikAdapter;
            public VE_STATUS_ToImageConverter(IWkGrafik ga)
            {
                grafikAdapter = ga;
            }
            /// <summary>
            /// Gives an HTML image tag for a status. 100 and 200 show the check icon, "0" or "000"
            /// the empty box, and empty or any other value the error icon.
            /// </summary>
            public string ConvertToString(int pos, Type type, string source)
            {
                // Icon size for the WebView, applied to width and height.
                int extIconSize = WkEnvironment.Instance.PreferredIconSizeWebView;

                if (string.IsNullOrEmpty(source))
                {
                    return CWKLNG.NOWKT("<img src='file://") + WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(PrabordIcons.IDI_KO_WV) + "' width='") + extIconSize.ToString()
                        + CWKLNG.NOWKT("' height='") + extIconSize.ToString() + CWKLNG.NOWKT("' />");
                }

                if (source == CWKLNG.NOWKT("200"))
                {
                    return CWKLNG.NOWKT("<img src='file://") + WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(PrabordIcons.IDI_LISTEN_CHECK_KREUZ_WV) + "' width='") + extIconSize.ToString()
                        + CWKLNG.NOWKT("' height='") + extIconSize.ToString() + CWKLNG.NOWKT("' />");
                }

                if (source == CWKLNG.NOWKT("100"))
                {
                    return CWKLNG.NOWKT("<img src='file://") + WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(PrabordIcons.IDI_LISTEN_CHECK_KREUZ_WV) + "' width='") + extIconSize.ToString()
                        + CWKLNG.NOWKT("' height='") + extIconSize.ToString() + CWKLNG.NOWKT("' />");
                }

                if (source == CWKLNG.NOWKT("000") || source == CWKLNG.NOWKT("0"))
                {
                    return CWKLNG.NOWKT("<img src='file://") + WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(PrabordIcons.IDI_LISTEN_CHECK_LEER_WV) + "' width='") + extIconSize.ToString()
                        + CWKLNG.NOWKT("' height='") + extIconSize.ToString() + CWKLNG.NOWKT("' />");
                }

                return CWKLNG.NOWKT("<img src='file://") + WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(PrabordIcons.IDI_KO_WV) + "' width='") + extIconSize.ToString()
                                        + CWKLNG.NOWKT("' height='") + extIconSize.ToString() + CWKLNG.NOWKT("' />");
            }

            /// <summary>
            /// Same mapping as ConvertToString, returning images for native list cells.
            /// </summary>
            public object Convert(int pos, Type type, string source)
            {
                if (string.IsNullOrEmpty(source))
                {
                    return grafikAdapter.GetImage(PrabordIcons.IDI_KO);
                }

                if (source == CWKLNG.NOWKT("200"))
                {
                    return grafikAdapter.GetImage(PrabordIcons.IDI_LISTEN_CHECK_KREUZ);
                }

                if (source == CWKLNG.NOWKT("100"))
                {
                    return grafikAdapter.GetImage(PrabordIcons.IDI_LISTEN_CHECK_KREUZ);
                }

                if (source == CWKLNG.NOWKT("000") || source == CWKLNG.NOWKT("0"))
                {
                    return grafikAdapter.GetImage(PrabordIcons.IDI_LISTEN_CHECK_LEER);
                }

                // Only the native converter knows -1 and shows the return icon for it.
                if (source == CWKLNG.NOWKT("-1"))
                {
                    return grafikAdapter.GetImage(PrabordIcons.IDI_RETOURE);
                }

                return grafikAdapter.GetImage(PrabordIcons.IDI_KO);
            }
        }

        /// <summary>
        /// WebView rack list. One row per rack with its status, detail rows for recorded quantity
        /// changes, then one row per unit without a rack. Open rack rows come first. Returns the
        /// open row index and the count of open racks plus open loose units.
        /// </summary>
        private WkDataTable InsertListEntladenGestellWebView(List<string> hsSammelBarcodes, out int indexDerLetztenOffenenVE, out int anzahlOffeneGestelle)
        {
            string strSprache = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);
            string br = CWKLNG.NOWKT("<br/>");

            // Read but not used by this method.
            string strKeepStatus = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("LadenEntladenListeLayout"), CWKLNG.NOWKT("AUVE_TABELLE"), CWKLNG.NOWKT("VEID"));

            // For three Firma values, order numbers are left out and a mixed rack also shows its
            // sortiment text.
            bool showMergedLeergut = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO")
                || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR")
                || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA");

            indexDerLetztenOffenenVE = 0;

            VE_STATUS_ToImageConverter converter = new VE_STATUS_ToImageConverter(m_GrafikAdapter);
            WkDataTable ordered = new WkDataTable();
            ordered.Columns.Add(CWKLNG.NOWKT("VE_ID"), typeof(string));
            ordered.Columns.Add(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"), typeof(string));
            ordered.Columns.Add(CWKLNG.NOWKT("TEXT"), typeof(string));
            ordered.Columns.Add(CWKLNG.NOWKT("INTERNALKEY"), typeof(string));
            ordered.Columns.Add(CWKLNG.NOWKT("EXTRATXT"), typeof(string));
            // Rows are keyed by rack barcode or detail key, so detail rows can be found again with
            // Select and extended.
            ordered.PrimaryKey = new DataColumn[] { ordered.Columns[0] };


            // Collects rows of racks that are done, merged after the open ones.
            WkDataTable tmp = (WkDataTable)ordered.Clone();

            CDbCursorSql cursor = new CDbCursorSql();
            anzahlOffeneGestelle = 0;

            string sql;

            // Each open rack is counted once, however many rows it gets.
            HashSet<string> AnzahlGestelle = new HashSet<string>();

            // Mixed-rack lookups are cached per rack barcode for the duration of this call.
            System.Collections.Hashtable hsGestellIstGemischt = new System.Collections.Hashtable();
            // Stays true only if no rack is open. It decides where the loose units go at the end.
            bool bAlleImGestellErledigt = true;

            // Passed as position to the converter, which does not use it.
            int zaehlerOrderZaehler = 0;

            // Initial label status from STATUS_LADEN, default 200, compared with the loading
            // status below.
            int iinitialEtikettenstatus = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_LADEN"), 200);
            string anbruchLabel = string.Empty;
            // For one Firma value, every rack row carries text 18431 in EXTRATXT.
            if(WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("HB"))
            {
				// <br> for the WebView, newline otherwise.
				anbruchLabel = (bUseWebview ? CWKLNG.NOWKT("<br>") : CWKLNG.NOWKT("\n")) + CWKLNG.WKT_(18431);
			}

			// Each rack barcode gives one aggregate row: MIN(status) is 0 as long as any unit on
			// the rack is still open.
			foreach (string sammelBarcode in hsSammelBarcodes)
            {
                // ANZAHL uses the container count where the pack count is 0. Example: a unit with
                // pack 0 and containers 4 plus a unit with pack 6 give 10.
                sql = CWKLNG.NOWKT("SELECT MIN(VE_ENTLADEN_STATUS) AS STATUS, MIN(VE_ORGAUNR) AS ORGAUNR, MAX(VE_LADEN_STATUS) AS LADEN_STATUS,SUM(CASE WHEN VE_PACK_ANZ=0 THEN  VE_GEBINDE_ANZ ELSE VE_PACK_ANZ END) AS ANZAHL, VE_ANBRUCH AS ANBRUCH, VE_SORTIMENT_ID AS SORTIMENT ");

                sql += string.Format(CWKLNG.NOWKT(" FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), EscapeSql(sammelBarcode), EscapeSql(m_strTourPosID));

                cursor.Open(sql);
                if (cursor.MoveFirst())
                {
                    do
                    {
                        int current_status = cursor.GetInt(CWKLNG.NOWKT("STATUS"));
                        int loaded_status = cursor.GetInt(CWKLNG.NOWKT("LADEN_STATUS"));
                        int anzahl = cursor.GetInt(CWKLNG.NOWKT("ANZAHL"));
                        int anbruch = cursor.GetInt(CWKLNG.NOWKT("ANBRUCH"));

                        string auftragsnummern = string.Empty;
                        // The first order number of the rack is shown on a new line.
                        if(!showMergedLeergut)
                        {
                            auftragsnummern = cursor.GetString(CWKLNG.NOWKT("ORGAUNR"));
                            if (!string.IsNullOrEmpty(auftragsnummern))
                            {
                                auftragsnummern = br + auftragsnummern;
                            }
                        }

                        string gestellIstGemischtOderSortimentsbezeichung;
                        // The mixed-rack lookup is cached per rack barcode, so TourenUtils is
                        // asked only once for each rack.
                        if (hsGestellIstGemischt.ContainsKey(sammelBarcode))
                        {
                            gestellIstGemischtOderSortimentsbezeichung = (string)hsGestellIstGemischt[sammelBarcode];
                        }
                        else
                        {
                            // Only a mixed rack keeps its suffix; any other rack shows its sortiment.
                            if (!TourenUtils.GestellIstGemischt(sammelBarcode, out gestellIstGemischtOderSortimentsbezeichung))
                                gestellIstGemischtOderSortimentsbezeichung = string.Empty;
                            hsGestellIstGemischt.Add(sammelBarcode, gestellIstGemischtOderSortimentsbezeichung);
                        }
                        string text;
                        // A mixed rack shows text 47346, any other rack its sortiment name.
                        if (gestellIstGemischtOderSortimentsbezeichung.Length > 0)
                        {
                            text = LNG.DE(CWKLNG.WKT_(47346));
                            if(showMergedLeergut)
                            {
                                text += gestellIstGemischtOderSortimentsbezeichung.TrimEnd();
                            }
                        }
                        else
                        {
                            text = TourenUtils.GetSortimentBez(cursor.GetString(CWKLNG.NOWKT("SORTIMENT")));
                        }

                        // A line break is added only after a non-empty text, so the rack barcode
                        // starts a new line.
                        if (!string.IsNullOrEmpty(text))
                        {
                            text += br;
                        }

                        // Clicking a rack row passes the rack barcode as key.
                        string key = sammelBarcode;

                        // Quantity changes recorded for this rack decide the layout. With none
                        // there is one row. If their total is below the rack count, the rack stays
                        // open and gets detail rows. If it covers the count, only detail rows
                        // whose status differs are shown.
                        AUFTRAG_MENGEN_AENDERUNG retourenGestell = m_Retouren?.FilterGestell(sammelBarcode);

                        // No quantity changes for this rack: one row, open or done.
                        if (retourenGestell == null || retourenGestell.Count == 0)
                        {
                            if (current_status == 0)
                            {
                                // A HashSet counts each open rack only once.
                                if (!AnzahlGestelle.Contains(sammelBarcode))
                                {
                                    AnzahlGestelle.Add(sammelBarcode);
                                }

                                string statusZusatz;
                                // If the loading status differs from the initial label status
                                // (STATUS_LADEN, default 200), both statuses are shown, e.g.
                                // "loading text - open text".
                                if (loaded_status != iinitialEtikettenstatus)
                                {
                                    statusZusatz = Translate(strSprache, loaded_status) + CWKLNG.NOWKT(" - ") + Translate(strSprache, current_status);
                                }
                                else
                                {
                                    statusZusatz = Translate(strSprache, current_status);
                                }

                                ordered.Rows.Add(new object[] { sammelBarcode,
                                        converter.ConvertToString(zaehlerOrderZaehler, typeof(IWkImage), current_status.ToString()),
                                        statusZusatz + br + text + sammelBarcode + auftragsnummern,
                                        key,
                                        anbruchLabel
                                        });
                                // Each open rack row moves the end of the open part down by one.
                                ++indexDerLetztenOffenenVE;
                                bAlleImGestellErledigt = false;
                            }
                            else
                            {
                                // A done rack is not counted as open.
                                tmp.Rows.Add(new object[] { sammelBarcode,
                                            converter.ConvertToString(zaehlerOrderZaehler, typeof(IWkImage), current_status.ToString()),
                                            Translate(strSprache, current_status) + br + text + sammelBarcode + auftragsnummern,
                                            key,
                                            anbruchLabel
                                            });
                            }
                        }
                        else if (retourenGestell.Amount() < anzahl)
                        {
                            // noch einige offen
                            if (current_status == 0)
                            {
                                // Quantities below the rack count and the rack still open.
                                if (!AnzahlGestelle.Contains(sammelBarcode))
                                {
                                    AnzahlGestelle.Add(sammelBarcode);
                                }
                                ordered.Rows.Add(new object[] { sammelBarcode,
                                        converter.ConvertToString(zaehlerOrderZaehler, typeof(IWkImage), current_status.ToString()),
                                        Translate(strSprache, current_status) + br + text + sammelBarcode,
                                        key,
                                        anbruchLabel
                                        });
                                // The rack row and each new detail row count toward the open
                                // index.
                                ++indexDerLetztenOffenenVE;
                                #region Details der einzelnen VE im GS auswerten
                                foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM retourenDetail in retourenGestell.Daten)
                                {
                                    string bezeichnungDetail = TourenUtils.GetSortimentBezVersandeinheit(retourenDetail.strVEID);
                                    // Detail keys have the form "rack§§status", so all changes
                                    // with the same status are merged into one row. OnClickTable
                                    // splits the key at "§§".
                                    string keyDetail = sammelBarcode + CWKLNG.NOWKT("§§")
                                        + retourenDetail.iStatus;

                                    // The key is put unescaped into a DataTable filter expression.
                                    // A quote in a rack barcode would break the expression.
                                    var dt = ordered.Select(CWKLNG.NOWKT("VE_ID='") + keyDetail + CWKLNG.NOWKT("'"));
                                    if (dt != null && dt.Length > 0)
                                    {
                                        DataRow detail = dt[0];
                                        string bez = CWKLNG.NOWKT("TEXT");
                                        detail[bez] = detail[bez]?.ToString()
                                            + br
                                            + WkIsoMasseinheit.ConvertFormatKGM(retourenDetail.iMenge, retourenDetail.MengenEinheit)
                                            + CWKLNG.BL
                                            + WkIsoMasseinheit.IsoToText(retourenDetail.MengenEinheit)
                                            + CWKLNG.BL
                                            + retourenDetail.Bezeichnung;
                                    }
                                    else
                                    {
                                        // The detail key is both row key and click key.
                                        ordered.Rows.Add(keyDetail,
                                            converter.ConvertToString(zaehlerOrderZaehler, typeof(IWkImage), retourenDetail.iStatus.ToString()),
                                            Translate(strSprache, retourenDetail.iStatus) + br + bezeichnungDetail + sammelBarcode + br
                                            + WkIsoMasseinheit.ConvertFormatKGMPackArt(retourenDetail.iMenge, retourenDetail.MengenEinheit, retourenDetail.gebEinheit)
                                            + CWKLNG.BL
                                            + WkIsoMasseinheit.IsoToText(retourenDetail.MengenEinheit)
                                            + CWKLNG.BL
                                            + retourenDetail.Bezeichnung,
                                            keyDetail,
                                            anbruchLabel);
                                        indexDerLetztenOffenenVE++;
                                    }
                                }
                                #endregion
                                // An open rack blocks moving the loose units to the front.
                                bAlleImGestellErledigt = false;
                            }
                            else
                            {
                                // The rack is done but quantities are still short. The rack row
                                // and its differing details go to the done part, yet are still
                                // added to the open index.
                                tmp.Rows.Add(new object[] { sammelBarcode, converter.ConvertToString(zaehlerOrderZaehler, typeof(IWkImage), current_status.ToString()), Translate(strSprache, current_status) + br + text + sammelBarcode, key, anbruchLabel});
                                ++indexDerLetztenOffenenVE;

                                #region Details der einzelnen VE im GS auswerten
                                foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM retourenDetail in retourenGestell.Daten)
                                {
                                    // Only changes whose status differs from the rack's get a
                                    // detail row.
                                    if (retourenDetail.iStatus != current_status)
                                    {
                                        string bezeichnungDetail = TourenUtils.GetSortimentBezVersandeinheit(retourenDetail.strVEID);
                                        string keyDetail = sammelBarcode + CWKLNG.NOWKT("§§")
                                            + retourenDetail.iStatus;

                                        var dt = tmp.Select(CWKLNG.NOWKT("VE_ID='") + keyDetail + CWKLNG.NOWKT("'"));
                                        if (dt != null && dt.Length > 0)
                                        {
                                            DataRow detail = dt[0];
                                            string bez = CWKLNG.NOWKT("TEXT");
                                            detail[bez] = detail[bez]?.ToString()
                                                + br
                                                + WkIsoMasseinheit.ConvertFormatKGMPackArt(retourenDetail.iMenge, retourenDetail.MengenEinheit, retourenDetail.gebEinheit)
                                                + CWKLNG.BL
                                                + WkIsoMasseinheit.IsoToText(retourenDetail.MengenEinheit)
                                                + CWKLNG.BL
                                                + retourenDetail.Bezeichnung;
                                        }
                                        else
                                        {
                                            tmp.Rows.Add(keyDetail,
                                                converter.ConvertToString(zaehlerOrderZaehler, typeof(IWkImage), retourenDetail.iStatus.ToString()),
                                                Translate(strSprache, retourenDetail.iStatus) + br + bezeichnungDetail + sammelBarcode + br
                                                + WkIsoMasseinheit.ConvertFormatKGMPackArt(retourenDetail.iMenge, retourenDetail.MengenEinheit, retourenDetail.gebEinheit)
                                                + CWKLNG.BL
                                                + WkIsoMasseinheit.IsoToText(retourenDetail.MengenEinheit)
                                                + CWKLNG.BL
                                                + retourenDetail.Bezeichnung,
                                                keyDetail,
                                                anbruchLabel);
                                            indexDerLetztenOffenenVE++;
                                        }
                                    }
                                }
                                #endregion
                            }
                        }
                        else
                        {
                            //erledigt
                            bool bAllgemeinerEintrag = true;

                            foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM retourenDetail in retourenGestell.Daten)
                            {
                                if (retourenDetail.iStatus != current_status)
                                {
                                    // zusätzliche oder andere Einträge vorhanden
                                    string bezeichnungDetail = TourenUtils.GetSortimentBezVersandeinheit(retourenDetail.strVEID);
                                    // Any differing detail replaces the general rack row.
                                    bAllgemeinerEintrag = false;
                                    string keyDetail = sammelBarcode + CWKLNG.NOWKT("§§")
                                        + retourenDetail.iStatus;

                                    DataRow[] tmpRows = tmp.Select(CWKLNG.NOWKT("VE_ID='") + keyDetail + CWKLNG.NOWKT("'"));
                                    if (tmpRows != null && tmpRows.Length > 0)
                                    {
                                        DataRow detail = tmpRows[0];
                                        string bez = CWKLNG.NOWKT("TEXT");
                                        detail[bez] = detail[bez]?.ToString()
                                            + br
                                            + WkIsoMasseinheit.ConvertFormatKGM(retourenDetail.iMenge, retourenDetail.MengenEinheit)
                                            + CWKLNG.BL
                                            + WkIsoMasseinheit.IsoToText(retourenDetail.MengenEinheit)
                                            + CWKLNG.BL
                                            + retourenDetail.Bezeichnung;
                                    }
                                    else
                                    {
                                        tmp.Rows.Add(keyDetail,
                                            converter.ConvertToString(zaehlerOrderZaehler, typeof(IWkImage), retourenDetail.iStatus.ToString()),
                                            Translate(strSprache, retourenDetail.iStatus) + br + text + sammelBarcode + br
                                            + WkIsoMasseinheit.ConvertFormatKGM(retourenDetail.iMenge, retourenDetail.MengenEinheit)
                                            + CWKLNG.BL
                                            + WkIsoMasseinheit.IsoToText(retourenDetail.MengenEinheit)
                                            + CWKLNG.BL
                                            + retourenDetail.Bezeichnung,
                                            keyDetail,
                                            anbruchLabel);
                                        indexDerLetztenOffenenVE++;
                                    }
                                }
                            }

                            // All changes match the rack status, so one plain rack row is enough.
                            if (bAllgemeinerEintrag)
                            {
                                tmp.Rows.Add(new object[] { sammelBarcode, converter.ConvertToString(zaehlerOrderZaehler, typeof(IWkImage), current_status.ToString()), Translate(strSprache, current_status) + br + text + sammelBarcode, key, anbruchLabel
                                });
                            }
                        }

                        // Advances once per summary row.
                        ++zaehlerOrderZaehler;
                    } while (cursor.MoveNext());
                }

                cursor.Close();
            }

            // Loose units are added to this count further down.
            anzahlOffeneGestelle = AnzahlGestelle.Count;

            // Open rack rows come first, then the racks already handled, because Merge appends the
            // tmp rows after the ordered rows.
            ordered.Merge(tmp);

            // VE ohne Gestell
            tmp = (WkDataTable)ordered.Clone();

            // Loose units get an extra text only in the branch for one Firma value below.
            anbruchLabel = string.Empty;

            // Units whose rack barcode is empty. A NULL rack barcode does not equal '' in SQL, so
            // such units are not listed.
            sql = CWKLNG.NOWKT("SELECT VE_ID, VE_BARCODE, VE_ORGAUNR, VE_ENTLADEN_STATUS AS STATUS, VE_SORTIMENT_ID AS SORTIMENT, VE_WAREN_BEZEICHNUNG, VE_GEWICHT ");
            sql += string.Format(CWKLNG.NOWKT(" FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '' AND VE_ID_TOURPOS_ENTLADEN = '{0}' "), EscapeSql(m_strTourPosID));
            // Ascending status within the loose units.
            sql += CWKLNG.NOWKT(" ORDER BY VE_ENTLADEN_STATUS");
            cursor.Open(sql);
            if (cursor.MoveFirst())
            {
                do
                {
                    string strVE_ID = cursor.GetString(CWKLNG.NOWKT("VE_ID"));
                    string strVE_BARCODE = cursor.GetString(CWKLNG.NOWKT("VE_BARCODE"));
                    // Weight, shown only in the branch for one Firma value.
                    double dVE_GEWICHT = cursor.GetDouble(CWKLNG.NOWKT("VE_GEWICHT"));
                    string strVE_WAREN_BEZEICHNUNG = cursor.GetString(CWKLNG.NOWKT("VE_WAREN_BEZEICHNUNG"));
                    string auftragsnummern = string.Empty;
                    if (!showMergedLeergut)
                    {
                        auftragsnummern = cursor.GetString(CWKLNG.NOWKT("VE_ORGAUNR"));
                        if (!string.IsNullOrEmpty(auftragsnummern))
                        {
                            auftragsnummern = br + auftragsnummern;
                        }
                    }
                    
                    // Units without a rack use their barcode as row key and fall back to VE_ID
                    // when the barcode is empty. INTERNALKEY always holds VE_ID.
                    string key = strVE_BARCODE;
                    if (string.IsNullOrEmpty(key)) key = strVE_ID;

                    int current_status = cursor.GetInt(CWKLNG.NOWKT("STATUS"));
                    string bezeichnung = TourenUtils.GetSortimentBez(
                        cursor.GetString(CWKLNG.NOWKT("SORTIMENT"))
                        );
				// One Firma value shows goods description and barcode, with the weight in
				// EXTRATXT.
				if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("HB"))
				{
					anbruchLabel = br + dVE_GEWICHT.ToString() + CWKLNG.NOWKT(" kg");
                    tmp.Rows.Add(new object[] { key
                                , converter.ConvertToString(zaehlerOrderZaehler, typeof(IWkImage), current_status.ToString()),
                                Translate(strSprache, current_status) + br + strVE_WAREN_BEZEICHNUNG + br + strVE_BARCODE + auftragsnummern,
                                strVE_ID,
                                anbruchLabel
                                });
                    ++zaehlerOrderZaehler;
                }
                else
                {
                    tmp.Rows.Add(new object[] { key
                                , converter.ConvertToString(zaehlerOrderZaehler, typeof(IWkImage), current_status.ToString()),
                                Translate(strSprache, current_status) + br + bezeichnung + strVE_BARCODE + auftragsnummern,
                                strVE_ID,
                                string.Empty
                                });
                    ++zaehlerOrderZaehler;
                }
                // Open units without a rack are added to the open-rack count, so
                // anzahlOffeneGestelle counts racks and loose units together.
                if (current_status == 0)
                    {
                        anzahlOffeneGestelle++;
                    }
                } while (cursor.MoveNext());
            }

            cursor.Close();

            // If no rack is still open, the units without a rack go before the rack rows.
            // Otherwise they go after them.
            if (bAlleImGestellErledigt)
            {
                // Loose units first, followed by the rack rows.
                tmp.Merge(ordered);
                return tmp;
            }

            // Racks are still open, so they stay in front of the loose units.
            ordered.Merge(tmp);

            return ordered;
        }
        
        /// <summary>
        /// Native-list variant of the rack list with image statuses and CRLF line breaks. It lists
        /// racks and quantity-change details only, with no loose units, order numbers or sortiment
        /// text.
        /// </summary>
        private WkDataTable InsertListEntladenGestell(List<string> hsSammelBarcodes, out int indexDerLetztenOffenenVE, out int anzahlOffeneGestelle)
        {
            string strSprache = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);

            // Read but not used by this method.
            string strKeepStatus = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("LadenEntladenListeLayout"), CWKLNG.NOWKT("AUVE_TABELLE"), CWKLNG.NOWKT("VEID"));

            indexDerLetztenOffenenVE = 0;

            VE_STATUS_ToImageConverter converter = new VE_STATUS_ToImageConverter(m_GrafikAdapter);
            // No primary key is set here. Select and Merge work on the column values alone.
            WkDataTable ordered = new WkDataTable();
            ordered.Columns.Add(CWKLNG.NOWKT("VE_ID"), typeof(string));
            ordered.Columns.Add(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"), typeof(IWkImage));
            ordered.Columns.Add(CWKLNG.NOWKT("TEXT"), typeof(string));

            WkDataTable tmp = (WkDataTable)ordered.Clone();

            CDbCursorSql cursor = new CDbCursorSql();
            anzahlOffeneGestelle = 0;

            string sql;

            HashSet<string> AnzahlGestelle = new HashSet<string>();

            // Passed as position to the converter, which does not use it.
            int zaehlerOrderZaehler = 0;

            foreach (string sammelBarcode in hsSammelBarcodes)
            {
                // The non-WebView variant sums only VE_PACK_ANZ. The WebView variant uses
                // VE_GEBINDE_ANZ when VE_PACK_ANZ is 0.
                sql = PrabordDB.CWKLNG.NOWKT("SELECT MIN(VE_ENTLADEN_STATUS) AS STATUS, SUM(VE_PACK_ANZ) AS ANZAHL ");

                sql += string.Format(PrabordDB.CWKLNG.NOWKT(" FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), EscapeSql(sammelBarcode), EscapeSql(m_strTourPosID));

                cursor.Open(sql);
                if (cursor.MoveFirst())
                {
                    do
                    {
                        int current_status = cursor.GetInt(CWKLNG.NOWKT("STATUS"));
                        int anzahl = cursor.GetInt(CWKLNG.NOWKT("ANZAHL"));

                        // Quantity changes recorded for this rack, if any.
                        AUFTRAG_MENGEN_AENDERUNG retourenGestell = m_Retouren?.FilterGestell(sammelBarcode);

                        // No quantity changes: the rack row goes to the open or the done part by
                        // its status.
                        if (retourenGestell == null || retourenGestell.Count == 0)
                        {
                            if (current_status == 0)
                            {
                                if (!AnzahlGestelle.Contains(sammelBarcode))
                                {
                                    AnzahlGestelle.Add(sammelBarcode);
                                }

                                // Row text: translated status, line break, rack barcode.
                                ordered.Rows.Add(new object[] { sammelBarcode,
                                        converter.Convert(zaehlerOrderZaehler, typeof(IWkImage), current_status.ToString()),
                                        Translate(strSprache, current_status) + CWKLNG.CRLF + sammelBarcode
                                        });

                                indexDerLetztenOffenenVE++;
                            }
                            else
                            {
                                tmp.Rows.Add(new object[] { sammelBarcode,
                                        converter.Convert(zaehlerOrderZaehler, typeof(IWkImage), current_status.ToString()), 
                                        Translate(strSprache, current_status) + CWKLNG.CRLF + sammelBarcode
                                        });
                            }
                        }
                        else if (retourenGestell.Amount() < anzahl)
                        {

                            // noch einige offen

                            if (current_status == 0)
                            {
                                if (!AnzahlGestelle.Contains(sammelBarcode))
                                {
                                    AnzahlGestelle.Add(sammelBarcode);
                                }

                                ordered.Rows.Add(new object[] { sammelBarcode,
                                        converter.Convert(zaehlerOrderZaehler, typeof(IWkImage), current_status.ToString()), 
                                        Translate(strSprache, current_status) + CWKLNG.CRLF + sammelBarcode
                                        });

                                // The open rack row counts toward the open index. So do its new
                                // detail rows.
                                indexDerLetztenOffenenVE++;

                                #region Details der einzelnen VE im GS auswerten
                                foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM retourenDetail in retourenGestell.Daten)
                                {
                                    string keyDetail = sammelBarcode + CWKLNG.NOWKT("§§")
                                        + retourenDetail.iStatus;

                                    var dt = ordered.Select(CWKLNG.NOWKT("VE_ID='") + keyDetail + CWKLNG.NOWKT("'"));
                                    if (dt != null && dt.Length > 0)
                                    {
                                        DataRow detail = dt[0];
                                        string bez = CWKLNG.NOWKT("TEXT");
                                        // An existing detail row gets a further line: quantity,
                                        // pack type text and name.
                                        detail[bez] = detail[bez]?.ToString()
                                            + CWKLNG.CRLF
                                            + retourenDetail.iMenge
                                            + CWKLNG.BL
                                            + WkIsoMasseinheit.IsoToText(retourenDetail.packArt)
                                            + CWKLNG.BL
                                            + retourenDetail.Bezeichnung;
                                    }
                                    else
                                    {
                                        ordered.Rows.Add(keyDetail,
                                            converter.Convert(zaehlerOrderZaehler, typeof(IWkImage), retourenDetail.iStatus.ToString()),
                                            Translate(strSprache, retourenDetail.iStatus) + CWKLNG.CRLF + sammelBarcode + CWKLNG.CRLF
                                            + WkIsoMasseinheit.ConvertFormatKGMPackArt(retourenDetail.iMenge, retourenDetail.packArt, retourenDetail.gebEinheit)
                                            + CWKLNG.BL
                                            + WkIsoMasseinheit.IsoToText(retourenDetail.packArt)
                                            + CWKLNG.BL
                                            + retourenDetail.Bezeichnung);
                                        indexDerLetztenOffenenVE++;
                                    }
                                }
                                #endregion

                            }
                            else
                            {
                                // The rack is done but quantities are short. The row still counts
                                // toward the open index.
                                tmp.Rows.Add(new object[] { sammelBarcode,
                                    converter.Convert(zaehlerOrderZaehler, typeof(IWkImage), current_status.ToString()), 
                                    Translate(strSprache, current_status) + CWKLNG.CRLF + sammelBarcode
                                    });

                                indexDerLetztenOffenenVE++;

                                #region Details der einzelnen VE im GS auswerten
                                foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM retourenDetail in retourenGestell.Daten)
                                {
                                    if (retourenDetail.iStatus != current_status)
                                    {
                                        string keyDetail = sammelBarcode + CWKLNG.NOWKT("§§") + retourenDetail.iStatus;

                                        var dt = tmp.Select(CWKLNG.NOWKT("VE_ID='") + keyDetail + CWKLNG.NOWKT("'"));
                                        if (dt != null && dt.Length > 0)
                                        {
                                            DataRow detail = dt[0];
                                            string bez = CWKLNG.NOWKT("TEXT");
                                            detail[bez] = detail[bez]?.ToString()
                                                + CWKLNG.CRLF
                                                + retourenDetail.iMenge
                                                + CWKLNG.BL
                                                + WkIsoMasseinheit.IsoToText(retourenDetail.packArt)
                                                + CWKLNG.BL
                                                + retourenDetail.Bezeichnung;
                                        }
                                        else
                                        {
                                            tmp.Rows.Add(keyDetail,
                                                converter.Convert(zaehlerOrderZaehler, typeof(IWkImage), retourenDetail.iStatus.ToString()),
                                                Translate(strSprache, retourenDetail.iStatus) + CWKLNG.CRLF + sammelBarcode + CWKLNG.CRLF
                                                + WkIsoMasseinheit.ConvertFormatKGMPackArt(retourenDetail.iMenge, retourenDetail.packArt, retourenDetail.gebEinheit)
                                                + CWKLNG.BL
                                                + WkIsoMasseinheit.IsoToText(retourenDetail.packArt)
                                                + CWKLNG.BL
                                                + retourenDetail.Bezeichnung);
                                            indexDerLetztenOffenenVE++;
                                        }
                                    }
                                }
                                #endregion
                            }
                        }
                        else
                        {
                            //erledigt
                            foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM retourenDetail in retourenGestell.Daten)
                            {
                                // The rack's quantities are covered. Only differing changes are
                                // listed, and the rack row itself is not added in this case.
                                if (retourenDetail.iStatus != current_status)
                                {
                                    string keyDetail = sammelBarcode + CWKLNG.NOWKT("§§")
                                        + retourenDetail.iStatus;

                                    var dt = tmp.Select(CWKLNG.NOWKT("VE_ID='") + keyDetail + CWKLNG.NOWKT("'"));
                                    if (dt != null && dt.Length > 0)
                                    {
                                        DataRow detail = dt[0];
                                        string bez = CWKLNG.NOWKT("TEXT");
                                        detail[bez] = detail[bez]?.ToString()
                                            + CWKLNG.CRLF
                                            + retourenDetail.iMenge
                                            + CWKLNG.BL
                                            + WkIsoMasseinheit.IsoToText(retourenDetail.packArt)
                                            + CWKLNG.BL
                                            + retourenDetail.Bezeichnung;
                                    }
                                    else
                                    {
                                        tmp.Rows.Add(keyDetail,
                                            converter.Convert(zaehlerOrderZaehler, typeof(IWkImage), retourenDetail.iStatus.ToString()),
                                            Translate(strSprache, retourenDetail.iStatus) + CWKLNG.CRLF + sammelBarcode + CWKLNG.CRLF
                                            + WkIsoMasseinheit.ConvertFormatKGMPackArt(retourenDetail.iMenge, retourenDetail.packArt, retourenDetail.gebEinheit)
                                            + CWKLNG.BL
                                            + WkIsoMasseinheit.IsoToText(retourenDetail.packArt)
                                            + CWKLNG.BL
                                            + retourenDetail.Bezeichnung);
                                        indexDerLetztenOffenenVE++;
                                    }
                                }
                            }
                        }

                        ++zaehlerOrderZaehler;
                    } while (cursor.MoveNext());
                }

                cursor.Close();
            }

            // Only racks are counted, because this variant lists no loose units.
            anzahlOffeneGestelle = AnzahlGestelle.Count;

            // Done racks follow the open ones.
            ordered.Merge(tmp);

            return ordered;
        }

        /// <summary>
        /// Plain native unit list. One query puts open units first and processed units after them.
        /// The first unit's VE_ID is kept for the counter label.
        /// </summary>
        private WkDataTable InsertListEntladen(string strTourPosID, out int indexDerLetztenOffenenVE)
        {
            string strSprache = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);
            // Read but not used by this method.
            string strKeepStatus = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("LadenEntladenListeLayout"), CWKLNG.NOWKT("AUVE_TABELLE"), CWKLNG.NOWKT("VEID"));

            CDbCursorSql cursor = new CDbCursorSql();

            // The status text is taken from the language table first and from VEStatus second.
            // strSprache is inserted into the SQL without escaping.
            string strSelectStatus = PrabordDB.CWKLNG.NOWKT("SELECT VE_ID, VE_ENTLADEN_STATUS,")
                + PrabordDB.CWKLNG.NOWKT(" COALESCE(")
                + PrabordDB.CWKLNG.NOWKT("  (SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=30 AND SPR_SPRACHE='" + strSprache + CWKLNG.NOWKT("' AND VE_ENTLADEN_STATUS=CAST(SPR_NUMMER AS INTEGER) ), "))
                + PrabordDB.CWKLNG.NOWKT("  (SELECT VESTAT_BEZEICHNUNG FROM VEStatus WHERE VESTAT_ID = VE_ENTLADEN_STATUS) ")
                + PrabordDB.CWKLNG.NOWKT(" ) ");
            // Extra text appended to the status text, chosen by the detail mode and the Firma
            // value.
            string strDetail = GetAuftragDetailSQL();

            // Two sub-selects joined with UNION ALL put open units (status 0) before processed
            // units. Each part keeps its own ORDER BY through the derived table.
            string sql = PrabordDB.CWKLNG.NOWKT("SELECT * FROM (");
            sql += strSelectStatus + strDetail;
            sql += PrabordDB.CWKLNG.NOWKT(" AS VEID_STATUS FROM Versandeinheit");
            // The position is escaped, unlike the language name above.
            sql += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE (VE_ID_TOURPOS_ENTLADEN = '{0}') "), EscapeSql(strTourPosID));
            sql += PrabordDB.CWKLNG.NOWKT(" AND VE_ENTLADEN_STATUS=0 ORDER BY VE_ID_TOURPOS_ENTLADEN, VE_ARTIKEL_NR DESC");
            sql += PrabordDB.CWKLNG.NOWKT(") a\n UNION ALL \nSELECT * FROM (");
            sql += strSelectStatus + strDetail;
            sql += PrabordDB.CWKLNG.NOWKT(" AS VEID_STATUS FROM Versandeinheit");
            sql += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE (VE_ID_TOURPOS_ENTLADEN = '{0}') "), EscapeSql(strTourPosID));
            sql += PrabordDB.CWKLNG.NOWKT(" AND VE_ENTLADEN_STATUS!=0 ORDER BY VE_ENTLADEN_ZEIT DESC");
            sql += PrabordDB.CWKLNG.NOWKT(") b");

            // Stays 0 when the position has no units.
            indexDerLetztenOffenenVE = 0;
            cursor.Open(sql);
            WkDataTable dt;
            // The cursor is read twice: once into the table, then again from the start to count
            // the leading open rows. The count stops at the first row that is not 0.
            if (cursor.MoveFirst())
            {
                // ve_id keeps the first unit of the list. GetLabelAuftrPackst reads its first
                // letter.
                ve_id = cursor.GetString(CWKLNG.NOWKT("VE_ID"));
                // The type list asks for an image in the second column, which is the status, and
                // text in VE_ID and VEID_STATUS.
                dt = cursor.ToDataTable(new VE_STATUS_ToImageConverter(m_GrafikAdapter), new Type[] { typeof(string), typeof(IWkImage), typeof(string) });
                // Rewinds the cursor, since ToDataTable has read it to the end.
                cursor.MoveFirst();
                do
                {
                    // Example: statuses 0, 0, 100 give an index of 2.
                    if (cursor.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS")) != 0)
                    {
                        break;
                    }
                    indexDerLetztenOffenenVE++;
                } while (cursor.MoveNext());
            }
            else
            {
                // No rows: an empty table from the same call, and ve_id keeps its previous value.
                dt = cursor.ToDataTable(new VE_STATUS_ToImageConverter(m_GrafikAdapter), new Type[] { typeof(string), typeof(IWkImage), typeof(string) });
            }
            return dt;
        }

        /// <summary>
        /// Returns a SQL fragment that starts with the concat operator and extends the status text
        /// expression. The text literals contain newline characters, so the list shows the parts on
        /// separate lines.
        /// </summary>
        private string GetAuftragDetailSQL()
        {
            string strDetail = string.Empty;
            // Concatenation operator of the current database connection.
            string concat = CWkDbConnection.CONCAT;
            // m_AnzeigeAuftragDetail is set only in its declaration in this class, so this branch
            // depends on that value.
            if (m_AnzeigeAuftragDetail == 2)
            {
                // Example: goods, barcode, order number and weight 12.5 give four lines, the last
                // "order / 12.5".
                strDetail += concat + PrabordDB.CWKLNG.NOWKT(" ' \n ' ") + concat + "VE_WAREN_BEZEICHNUNG "
                    + concat + PrabordDB.CWKLNG.NOWKT(" ' \n ' ") + concat + "VE_BARCODE "
                    + concat + PrabordDB.CWKLNG.NOWKT(" ' \n ' ") + concat + "VE_ORGAUNR"
                    + concat + PrabordDB.CWKLNG.NOWKT(" ' / ' ") + concat + "VE_GEWICHT";
            }
            else
            {
                // Leergut mode 2 appends pack count and article name to the status text, separated
                // by " | " and " * ".
                if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("LademittelLeergut"), CWKLNG.NOWKT("Leergut"), 0) == 2)
                {
                    strDetail += concat + PrabordDB.CWKLNG.NOWKT(" ' | ' ") + concat + "VE_PACK_ANZ "
                        + concat + PrabordDB.CWKLNG.NOWKT(" ' * ' ") + concat + "VE_ARTIKEL_NAME_1";
                }

                // The Firma value decides which barcode-like value follows the status.
                string strFirma = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX"));
                if (strFirma == CWKLNG.NOWKT("RENSAVIA"))
                {
                    strDetail += concat + PrabordDB.CWKLNG.NOWKT(" '\n' ") + concat + PrabordDB.CWKLNG.NOWKT("  COALESCE(VE_PACK_ART,'') ");
                }
                else if (strFirma == CWKLNG.NOWKT("FENROTRA"))
                {
                    // Shows at most the first 10 characters of the barcode, or of the order number
                    // for dummy barcodes.
                    strDetail += concat + PrabordDB.CWKLNG.NOWKT(" '\n' ") + concat + PrabordDB.CWKLNG.NOWKT("SUBSTR((CASE WHEN VE_BARCODE='#DUMMY#' THEN VE_ORGAUNR ELSE VE_BARCODE END), 1, 10) ");
                }
                else
                {
                    // Units with the dummy barcode "#DUMMY#" show their order number instead of
                    // the barcode.
                    strDetail += concat + PrabordDB.CWKLNG.NOWKT(" '\n' ") + concat + PrabordDB.CWKLNG.NOWKT("(CASE WHEN VE_BARCODE='#DUMMY#' THEN VE_ORGAUNR ELSE VE_BARCODE END) ");
                }

                // One Firma value gets two more lines, pack type and delivery note number.
                if (strFirma == CWKLNG.NOWKT("SYVEVEL"))
                {
                    strDetail += concat + PrabordDB.CWKLNG.NOWKT(" '\n' ") + concat + PrabordDB.CWKLNG.NOWKT("  COALESCE(VE_PACK_ART,'') ")
                        + concat + PrabordDB.CWKLNG.NOWKT(" '\n' ") + concat + PrabordDB.CWKLNG.NOWKT("  COALESCE(VE_LSNR,'') ");
                }
            }
            return strDetail;
        }

        /// <summary>
        /// Variant of InsertListEntladen that takes the status text only from VEStatus, without the
        /// language table. The detail is fixed to the barcode or, for dummy barcodes, the order
        /// number.
        /// </summary>
        private WkDataTable InsertListEntladen_ohneUebersetzung(string strTourPosID, out int indexDerLetztenOffenenVE)
        {
            string strKeepStatus = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("LadenEntladenListeLayout"), CWKLNG.NOWKT("AUVE_TABELLE"), CWKLNG.NOWKT("VEID"));

            CDbCursorSql cursor = new CDbCursorSql();

            // The select ends with its own FROM, so the WHERE clauses below attach directly.
            string strSelectStatus = PrabordDB.CWKLNG.NOWKT("SELECT VE_ID, VE_ENTLADEN_STATUS,"
                + CWKLNG.NOWKT(" (SELECT VESTAT_BEZEICHNUNG FROM VEStatus WHERE VESTAT_ID = VE_ENTLADEN_STATUS) ")
                + CWkDbConnection.CONCAT + CWKLNG.NOWKT(" '\n' ") + CWkDbConnection.CONCAT
                + PrabordDB.CWKLNG.NOWKT("(CASE WHEN VE_BARCODE='#DUMMY#' THEN VE_ORGAUNR ELSE VE_BARCODE END) ")
                + CWKLNG.NOWKT(" AS VEID_STATUS FROM Versandeinheit"));

            string sql = PrabordDB.CWKLNG.NOWKT("SELECT * FROM (");
            sql += strSelectStatus;
            sql += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE (VE_ID_TOURPOS_ENTLADEN = '{0}') "), EscapeSql(strTourPosID));
            sql += PrabordDB.CWKLNG.NOWKT(" AND VE_ENTLADEN_STATUS=0 ORDER BY VE_ID_TOURPOS_ENTLADEN DESC");
            sql += PrabordDB.CWKLNG.NOWKT(") a\n UNION ALL \nSELECT * FROM (");
            sql += strSelectStatus;
            sql += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE (VE_ID_TOURPOS_ENTLADEN = '{0}') "), EscapeSql(strTourPosID));
            sql += PrabordDB.CWKLNG.NOWKT(" AND VE_ENTLADEN_STATUS!=0 ORDER BY VE_ENTLADEN_ZEIT DESC");
            sql += PrabordDB.CWKLNG.NOWKT(") b");

            indexDerLetztenOffenenVE = 0;
            cursor.Open(sql);
            WkDataTable dt;
            // Same two passes as InsertListEntladen: load the table, then rewind and count the
            // leading open rows.
            if (cursor.MoveFirst())
            {
                ve_id = cursor.GetString(CWKLNG.NOWKT("VE_ID"));
                dt = cursor.ToDataTable(new VE_STATUS_ToImageConverter(m_GrafikAdapter), new Type[] { typeof(string), typeof(IWkImage), typeof(string) });
                cursor.MoveFirst();
                do
                {
                    if (cursor.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS")) != 0)
                    {
                        break;
                    }
                    indexDerLetztenOffenenVE++;
                } while (cursor.MoveNext());
            }
            else
            {
                dt = cursor.ToDataTable(new VE_STATUS_ToImageConverter(m_GrafikAdapter), new Type[] { typeof(string), typeof(IWkImage), typeof(string) });
            }
            return dt;
        }

        /// <summary>
        /// Click on a list row. It gets the key from the WebView arguments or the native row tag,
        /// applies the manual-status rule and opens the status dialog for the unit or rack.
        /// </summary>
        private void OnClickTable(object sender, EventArgs args)
        {
            // Read-only mode drops the scan listener and ignores the click.
            if (m_bShowOnly)
            {
                this.RemoveScanListener();
                return;
            }

            string strKey = null;
            // WebView clicks pass the key in WkStringArrEventArgs. Native list clicks pass the row
            // wrapper as sender.
            WkStringArrEventArgs strArrArgs = args as WkStringArrEventArgs;
            if (strArrArgs != null)
            {
                if (strArrArgs.StrArray != null && strArrArgs.StrArray.Length > 0)
                {
                    strKey = strArrArgs.StrArray[0];
                }
            }
            else
            {
                if (!(sender is IWkTableRowWrapper))
                {
                    return;
                }
                object tag = ((IWkHasTag)sender).GetTag();
                if (tag == null)
                {
                    return;
                }
                // The tag's first value is the key column given to CreateDataRowList, here VE_ID.
                strKey = ((WkHolder)tag).Value[0];
            }

            if (string.IsNullOrEmpty(strKey))
            {
                return;
            }

            // Keys with "§§" are detail rows. Only the rack part before "§§" is kept as the
            // selected key.
            bool bDetailEintrag = strKey.IndexOf(CWKLNG.NOWKT("§§")) >= 0;
            if (bDetailEintrag)
            {
                strKey = strKey.Substring(0, strKey.IndexOf(CWKLNG.NOWKT("§§")));
            }

            // With manual delivery status on and not at a target depot, a plain click works only
            // once after manual mode was switched on. The flag is then cleared again.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LieferStatusManuell"), 1) == 1
                && !TourenUtils.IstZielLager(m_strTourPosID))
            {
                if (bDetailEintrag)
                {
                    // Detail rows always go to the article screen through the long-click handler.
                    m_bStatusManuell = true;
                    OnLongClickTable(sender, args);
                    return;
                }
                if (!m_bStatusManuell)
                {
                    return;
                }
                m_bStatusManuell = false;
            }

            // The clicked native row is remembered and marked, for ScrollToElement after the
            // rebuild.
            if (sender is IWkTableRowWrapper)
            {
                m_CurrentRow = (IWkTableRowWrapper)sender;
                m_CurrentRow.SetListState();
            }

            selected_VEID = strKey;
            // The per-unit status dialog, not the one for all units.
            HinweisStatusAuswahl(selected_VEID, false);
        }

        /// <summary>
        /// Long click on a row. In detail mode it shows the unit's order positions. Otherwise it
        /// opens the article screen for a rack, with editing allowed only in quantity-change mode
        /// away from a depot.
        /// </summary>
        private void OnLongClickTable(object sender, EventArgs args)
        {
            if (m_bShowOnly)
            {
                return;
            }

            // Keeps the WebView scroll offset so SelectThis can restore it after the rebuild.
            if (sender is IWkScroll)
            {
                ScrollYpx = ((IWkScroll)sender).ScrollY;
            }
            else
            {
                ScrollYpx = 0;
            }

            string strKey = null;
            WkStringArrEventArgs strArrArgs = args as WkStringArrEventArgs;
            if (strArrArgs != null)
            {
                if (strArrArgs.StrArray != null && strArrArgs.StrArray.Length > 0)
                {
                    strKey = strArrArgs.StrArray[0];
                }
            }
            else
            {
                if (!(sender is IWkTableRowWrapper))
                {
                    return;
                }
                object tag = ((IWkHasTag)sender).GetTag();
                if (tag == null)
                {
                    return;
                }
                strKey = ((WkHolder)tag).Value[0];
            }

            if (string.IsNullOrEmpty(strKey))
            {
                return;
            }

            if (m_bAnzeigeAuftragDetail)
            {
                // Nothing opens when the unit has no positions.
                if (CAuftragPositionen.Count(strKey) <= 0)
                {
                    return;
                }
                // Returning with true refreshes the page.
                CAuftragPositionen.ShowDialog(m_GrafikAdapter, this, strKey).DoModalNotBlocking((s, r) => { s.ReturnToParent(true); });
                return;
            }

            // Schlüssel: Gestell§VE§Status
            string strGestell = strKey;
            string strVEID = null;
            string strStatus = null;
            int idx;
            // A long-click key has the form rack§VE§status. Missing parts stay null.
            if ((idx = strGestell.IndexOf(CWKLNG.NOWKT("§"))) >= 0)
            {
                // Example: "G1§V1§100" gives rack G1, unit V1 and status "100". A detail key
                // "G1§§100" gives rack G1, an empty unit and status "100".
                strVEID = JalreRio.StringUtils.Substring(strGestell, idx + 1);
                strGestell = JalreRio.StringUtils.Substring(strGestell, 0, idx);
                if ((idx = strVEID.IndexOf(CWKLNG.NOWKT("§"))) >= 0)
                {
                    strStatus = JalreRio.StringUtils.Substring(strVEID, idx + 1);
                    strVEID = JalreRio.StringUtils.Substring(strVEID, 0, idx);
                }
            }

            // For these Firma values, the article screen opens only in quantity-change mode. For
            // all others, the key must be a known rack barcode.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO")
                || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR")
                || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA"))
            {
                if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("MengeAenderungArtikel"), 0) == 0)
                {
                    return;
                }
            }
            else if (m_hsSammelBarcodes == null || !m_hsSammelBarcodes.Contains(strGestell))
            {
                return;
            }

            // Same reload rule as elsewhere, compared with this page's position.
            if (m_Retouren == null || m_Retouren.TourPosID != m_strTourPosID)
            {
                m_Retouren = AUFTRAG_MENGEN_AENDERUNG.GetCreateEntladen(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
            }

            CArtikelinformation.Context context = CArtikelinformation.Context.Editable;
            // Editing is allowed only in quantity-change mode and not at a depot.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("MengeAenderungArtikel"), 0) == 0
                || TourenUtils.IstLager(m_strTourPosID))
            {
                context = CArtikelinformation.Context.DisplayOnly;
            }

            // Rack, unit and status parsed above are passed on. The changes are edited in
            // m_Retouren.
            CArtikelinformation.ShowDialog(m_GrafikAdapter, this, m_bShowOnly, strGestell, strVEID, WkUtil.ToInt(strStatus), m_Retouren, false, context, false)
                .DoModalNotBlocking((s, r) => { s.ReturnToParent(true); });
        }

        /// <summary>
        /// Opens the article screen for the whole position, with no rack, unit or status filter.
        /// Edit rights follow the same rule as the long click.
        /// </summary>
        private void OnArtikellisteGesamt(object sender, EventArgs args)
        {
            if (m_Retouren == null || m_Retouren.TourPosID != m_strTourPosID)
            {
                m_Retouren = AUFTRAG_MENGEN_AENDERUNG.GetCreateEntladen(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
            }

            CArtikelinformation.Context context = CArtikelinformation.Context.Editable;
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("MengeAenderungArtikel"), 0) == 0
                || TourenUtils.IstLager(m_strTourPosID))
            {
                context = CArtikelinformation.Context.DisplayOnly;
            }

            CArtikelinformation.ShowDialog(m_GrafikAdapter, this, m_bShowOnly, "", "", 0, m_Retouren, false, context, true)
                .DoModalNotBlocking((s, r) => { s.ReturnToParent(true); });
        }

        /// <summary>
        /// The new mode reaches the rebuilt page, because RefreshDialog passes m_eAnzeigeModusListe
        /// to ShowDialog.
        /// </summary>
        private void OnAnsichtStandard(object sender, EventArgs args)
        {
            m_eAnzeigeModusListe = AnzeigeModusListe.eStandard;
            RefreshDialog();
        }

        private void OnAnsichtAuftragsbezug(object sender, EventArgs args)
        {
            m_eAnzeigeModusListe = AnzeigeModusListe.eAuftragsBezug;
            RefreshDialog();
        }

        /// <summary>
        /// Lets the user choose the status that scans write. The page is rebuilt whether or not a
        /// status was taken.
        /// </summary>
        private void OnDefaultStatusSetzen(object sender, EventArgs args)
        {
            CVEStatusAuswahl.ShowDialog(m_GrafikAdapter, this, CVEStatusAuswahl.DefaultStatusVEID, false, false, false, false).DoModalNotBlocking((s, r) =>
            {
                CVEStatusAuswahl statusAuswahl = (CVEStatusAuswahl)s;
                // A status ID of 0 or below keeps the previous default.
                if (statusAuswahl.m_iStatusID > 0)
                {
                    m_DefaultStatusEntladen = statusAuswahl.m_iStatusID;
                }
                RefreshDialog();
            });
        }

        /// <summary>
        /// Opens the status dialog for a unit or rack, first asking a confirmation question when
        /// the configured hint applies. A tracker number prompt runs after the dialog when the
        /// chosen status needs one.
        /// </summary>
        private void HinweisStatusAuswahl(string selected_VEID, bool statusFuerAlle)
        {
            bool bIsammelBarcode = false;
            // Decides whether the dialog treats the key as a rack.
            if (m_hsSammelBarcodes != null && m_hsSammelBarcodes.Contains(selected_VEID))
            {
                bIsammelBarcode = true;
            }

            bool bHinweisAnzeigen = false;
            if (!statusFuerAlle && !string.IsNullOrEmpty(selected_VEID))
            {
                // The first INI entry turns the hint on ("0" means off). The other entries are VE
                // ID prefixes, e.g. "0,A,V" is off, "1,A,V" warns for open units starting with A
                // or V.
                string[] hinweisPraefixe = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("Hinweis_Erledigungsstatus"), CWKLNG.NOWKT("0,A,V")).Split(',');
                // One Firma value never shows the hint. Otherwise it needs an active setting and
                // an open unit (status 0).
                if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("SELNONIA")
                    && hinweisPraefixe != null && hinweisPraefixe.Length > 0
                    && hinweisPraefixe[0] != CWKLNG.NOWKT("0")
                    && TourenUtils.GetVEStatus(selected_VEID, false, bIsammelBarcode) == 0)
                {
                    // The first character of the key is compared with each prefix.
                    string praefix = selected_VEID.Substring(0, 1);
                    for (int i = 1; i < hinweisPraefixe.Length; i++)
                    {
                        if (praefix == hinweisPraefixe[i])
                        {
                            bHinweisAnzeigen = true;
                            break;
                        }
                    }
                }
            }

            IWkModalDlgEventHandler onStatusGewaehlt = (IWkModalDlg s, WkModalDlgResult r) =>
            {
                // A tracker number prompt goes before the OK/Cancel handling when the chosen
                // status requires one.
                if (CBarcodes.TrackernummerEingeben(((CVEStatusAuswahl)s).m_iStatusID, selected_VEID, false))
                {
                    // The tracker dialog returns through its own handler, not through the
                    // OK/Cancel handling below.
                    EingabeTrackernummer(selected_VEID, false);
                    return;
                }
                if (r.Status == WkModalDlgResult.OK)
                {
                    s.ReturnToParent(true);
                    return;
                }
                s.ReturnToParent(false);
            };

            if (!bHinweisAnzeigen)
            {
                CVEStatusAuswahl.ShowDialog(m_GrafikAdapter, this, selected_VEID, false, bIsammelBarcode, false, statusFuerAlle).DoModalNotBlocking(onStatusGewaehlt);
                return;
            }

            // Scanning is off while the question is shown and turned back on for either answer.
            disableScanning();
            ShowQuestion(CWKLNG.WKT_(76579),
                (s1, r1) =>
                {
                    enableScanning();
                    CVEStatusAuswahl.ShowDialog(m_GrafikAdapter, this, selected_VEID, false, bIsammelBarcode, false, statusFuerAlle).DoModalNotBlocking(onStatusGewaehlt);
                },
                (s2, r2) =>
                {
                    enableScanning();
                });
        }

        /// <summary>
        /// Status for open units, without a selected unit. The empty key skips the hint.
        /// </summary>
        private void StatusFuerOffene(object sender, EventArgs args)
        {
            HinweisStatusAuswahl(null, false);
        }

        /// <summary>
        /// As above, but the dialog applies the status to all units.
        /// </summary>
        private void StatusFuerAlle(object sender, EventArgs args)
        {
            HinweisStatusAuswahl(null, true);
        }

        /// <summary>
        /// Explains manual status mode and sets the flag from the answer: OK turns it on, Cancel
        /// off. Both answers return with a refresh.
        /// </summary>
        private void OnStatusManuell(object sender, EventArgs args)
        {
            string strText = CWKLNG.WKT_(82184) + CWKLNG.CRLF + CWKLNG.CRLF;
            strText = strText + CWKLNG.WKT_(82185) + CWKLNG.CRLF + CWKLNG.CRLF;
            strText += CWKLNG.WKT_(82186);
            string strTitel = CWKLNG.WKT_(82187);
            CWkMessageBox.ShowDialog(m_GrafikAdapter, this, 0, "", strText, MessageBoxBtn.MB_OK, null, null, true, strTitel).DoModalNotBlocking((s, r) =>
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
        /// Asks for a tracker number and saves it for the unit with a pack count of 0. With
        /// bScanningEnde the scan chain ends through ScanningEnde instead of returning to the
        /// parent.
        /// </summary>
        public void EingabeTrackernummer(string strVEID, bool bScanningEnde)
        {
            string strText = CWKLNG.CRLF + CWKLNG.WKT_(99873) + CWKLNG.CRLF;
            CTextEingabeTrackerNummer.ShowDialog(m_GrafikAdapter, this, strText, "", 1).DoModalNotBlocking((s, r) =>
            {
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(false);
                    return;
                }
                CTextEingabeTrackerNummer eingabe = (CTextEingabeTrackerNummer)s;
                if (r.Status == WkModalDlgResult.OK)
                {
                    string strTrackernummer = eingabe.m_strText;
                    CTourBewegungsDaten.Instance.SetAnzahlPackart(CBcSetup.Instance.m_strTourID, m_strTourPosID, strVEID, 0, strTrackernummer);
                    if (bScanningEnde)
                    {
                        ScanningEnde();
                        return;
                    }
                    s.ReturnToParent(true);
                }
            });
        }

        /// <summary>
        /// Empty nested class.
        /// </summary>
        public class WkScanResultPlaceholder { }

        /// <summary>
        /// Minimal scan result for the test hook. Request code and scanner type are always 0.
        /// </summary>
        private class WkScanResult : IWkScanResult
        {
            public int RequestCode { get { return 0; } }

            public int ScannerType { get { return 0; } }

            public string DecodedData { get; set; }

            public string DecodedLabelType { get; set; }

            public string Barcode { get; set; }

            public void SetResult(string strBarcode, string strDecodedData, string strDecodedLabelType)
            {
                this.Barcode = strBarcode;
                this.DecodedData = strDecodedData;
                this.DecodedLabelType = strDecodedLabelType;
            }
        }

        /// <summary>
        /// Static finishing step for a tab: saves the recorded quantity changes, then rebuilds the
        /// deposit movements of the position.
        /// </summary>
        public static void ProcessTAB(string strTourPosID)
        {
            if (GetRetouren() != null)
            {
                GetRetouren().SaveInDB();
            }
            ErmittleGeschlepptesLeergut(strTourPosID);
        }

        /// <summary>
        /// Collects deposit movements of units at the default unload status into the static
        /// container. Sale deposits are counted by containers, base deposits by packs for units
        /// without containers.
        /// </summary>
        private static void ErmittleGeschlepptesLeergut(string strTourPosID)
        {
            // Builds the ID of the matching " -2" position by replacing the last three characters
            // of strTourPosID. The string must be at least three characters long, or the Substring
            // length becomes negative.
            string strTourPosIDra = JalreRio.StringUtils.Substring(strTourPosID, 0, strTourPosID.Length - 3) + CWKLNG.NOWKT(" -2");

            // The container is static and shared by all instances, so every run starts from an
            // empty list for this position.
            m_PfandBewegungsdatenContainer.Clear();
            int iGebindeAnz;
            int iPackAnz;
            string strVE_LEERGUT_VERKAUF;
            string strVE_LEERGUT_BASIS;
            CLeergutBewegungsdatenItem lbd;
            // VAT rate of the current row. Each new item takes the rate of the row that created
            // it.
            double dUSt = -1;

            string sql = PrabordDB.CWKLNG.NOWKT("SELECT VE_ID,VE_ARTIKEL_NR,VE_ENTLADEN_STATUS,VE_LEERGUT_VERKAUF,VE_LEERGUT_BASIS,VE_GEBINDE_ANZ,VE_PACK_ANZ,VE_UST, ");
            // GESAMTSTORNO is 0 for rows already at the default unload status and 1 for every
            // other row. The m_Retouren loop at the end of this method filters on it.
            sql += string.Format(PrabordDB.CWKLNG.NOWKT(" (CASE WHEN VE_ENTLADEN_STATUS = {0} THEN 0 ELSE 1 END) AS GESAMTSTORNO "), m_DefaultStatusEntladen);
            sql += string.Format(PrabordDB.CWKLNG.NOWKT(" FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}'"), EscapeSql(strTourPosID));

            WkDataTable tbl;
            using (CDbCursorSql vesCursor = new CDbCursorSql())
            {
                vesCursor.Open(sql);
                tbl = vesCursor.ToDataTable();
            }
            dUSt = -1;
            foreach(DataRow dr in tbl.Rows)
            {
                // Read for every row, before the status check.
                dUSt = WkUtil.ToDouble(dr[CWKLNG.NOWKT("VE_UST")]);
                // Deposit movements come only from units at the default unload status. Units at
                // any other status add nothing here.
                if (WkUtil.toInt(dr[CWKLNG.NOWKT("VE_ENTLADEN_STATUS")]) == m_DefaultStatusEntladen)
                {
                    strVE_LEERGUT_VERKAUF = WkUtil.ToString(dr[CWKLNG.NOWKT("VE_LEERGUT_VERKAUF")]);
                    if (!string.IsNullOrEmpty(strVE_LEERGUT_VERKAUF))
                    {
                        iGebindeAnz = WkUtil.toInt(dr[CWKLNG.NOWKT("VE_GEBINDE_ANZ")]);
                        // A unit with a sale deposit article and a container count of zero adds
                        // nothing. Repeated articles for the same position are summed into one
                        // item through AddPackAnz.
                        if (iGebindeAnz != 0)
                        {
                            lbd = null;
                            foreach (CLeergutBewegungsdatenItem lbdTst in m_PfandBewegungsdatenContainer)
                            {
                                if (lbdTst.strArtikelNummer == strVE_LEERGUT_VERKAUF && lbdTst.strPosIDEntladen == strTourPosID)
                                {
                                    lbd = lbdTst;
                                    break;
                                }
                            }
                            if (lbd == null)
                            {
                                // New sale-deposit item of type "P", counted in containers.
                                lbd = new CLeergutBewegungsdatenItem(CWKLNG.NOWKT("P"), strVE_LEERGUT_VERKAUF, null, strTourPosID, iGebindeAnz, dUSt
                                    , null, null, null, null, null, 0d);
                                m_PfandBewegungsdatenContainer.Add(lbd);
                            }
                            else
                            {
                                lbd.AddPackAnz(iGebindeAnz);
                            }
                        }
                    }


                    iGebindeAnz = WkUtil.toInt(dr[CWKLNG.NOWKT("VE_GEBINDE_ANZ")]);
                    // The base deposit is looked at only when the container count is zero or
                    // negative. A unit with containers is counted only through its sale deposit
                    // article above.
                    if (iGebindeAnz <= 0)
                    {
                        strVE_LEERGUT_BASIS = WkUtil.ToString(dr[CWKLNG.NOWKT("VE_LEERGUT_BASIS")]);
                        if (!string.IsNullOrEmpty(strVE_LEERGUT_BASIS))
                        {
                            iPackAnz = WkUtil.toInt(dr[CWKLNG.NOWKT("VE_PACK_ANZ")]);
                            if (iPackAnz != 0)
                            {
                                lbd = null;
                                foreach (CLeergutBewegungsdatenItem lbdTst in m_PfandBewegungsdatenContainer)
                                {
                                    // Base-deposit items are also keyed on the VAT rate. One
                                    // article at two rates gives two items. A repeat with the same
                                    // key adds to the pack count.
                                    if (lbdTst.strArtikelNummer == strVE_LEERGUT_BASIS && lbdTst.strPosIDEntladen == strTourPosID && lbdTst.dUSt == dUSt)
                                    {
                                        lbd = lbdTst;
                                        break;
                                    }
                                }
                                if (lbd == null)
                                {
                                    // New base-deposit item of type "P", counted in packs, with an
                                    // empty second article field.
                                    lbd = new CLeergutBewegungsdatenItem(CWKLNG.NOWKT("P"), strVE_LEERGUT_BASIS, "", strTourPosID, iPackAnz, dUSt
                                        , null, null, null, null, null, 0d);
                                    m_PfandBewegungsdatenContainer.Add(lbd);
                                }
                                else
                                {
                                    lbd.AddPackAnz(iPackAnz);
                                }
                            }
                        }
                    }
                }
            }

            // Without quantity changes the method ends here.
            if (m_Retouren == null)
                return; 
            foreach(AUFTRAG_MENGEN_AENDERUNG_ITEM amai in m_Retouren.Daten)
			{
                var rs = tbl.Select(string.Format(CWKLNG.NOWKT("VE_ID = '{0}' AND GESAMTSTORNO=1"), EscapeSql(amai.strVEID)));
                if (rs != null && rs.Length > 0)
				{
                    continue;
				}
			}

        }

        /// <summary>
        /// Requests an order for this position when a connection exists. Otherwise it shows text
        /// 73104.
        /// </summary>
        private void OnAuftragAnfordern(object sender, EventArgs e)
        {
            int iConnectionStatus = WkVerbindungsStatus.GetCurrentStatus();
            // Status 0 and values from 8 up count as no connection.
            if (iConnectionStatus == WkVerbindungsStatus.EInstanzState.InitState || iConnectionStatus >= WkVerbindungsStatus.EInstanzState.Disconnect)
            {
                ShowInformation(LNG.DE(CWKLNG.WKT_(73104)));
                return;
            }
            // The request dialog is opened on the parent, not on this page.
            CAuftragAnfordern.AuftragAnfordern(m_GrafikAdapter, m_Parent, m_strTourPosID);
        }

        private void DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe(object sender, EventArgs args)
        {
            // The stop can only be finished when no unit is open. Cash collection, if present,
            // comes before the next tab.
            if (TourenUtils.GetAnzahlOffeneVersandeinheiten(false, m_strTourPosID, m_Retouren) > 0)
            {
                ShowInformation(LNG.DE(CWKLNG.WKT_(73047)));
                return;
            }

            if (CInkassoUebersicht.InkassoVorhanden())
            {
                InkassoUebersicht(false);
                return;
            }

            // With nothing open and no cash collection, the page moves on directly.
            NextTabOrEnd();
        }

        /// <summary>
        /// Lets the user change the current activity. Only a different activity is stored, in
        /// thread data, session, setup table and as message 211, plus message 215 when a remark was
        /// given.
        /// </summary>
        private void OnTaetigkeitWechseln(object sender, EventArgs args)
        {
            CAktionAuswahl aktion = CAktionAuswahl.ShowDialog(m_GrafikAdapter, this, true);
            aktion.DoModalNotBlocking((sender1, result) =>
            {
                CAktionAuswahl aktion1 = (CAktionAuswahl)sender1;
                // Aktion selected
                if (result.Status == WkModalDlgResult.OK)
                {
                    int iNewActivity = aktion1.selected_AKTION_ID;
                    // update aktion
                    if (ThreadData.Instance.m_nCurActivity != iNewActivity)
                    {
                        // lokale aktion
                        ThreadData.Instance.m_nCurActivity = iNewActivity;

                        // globale Aktion
                        WkSessionData.Instance.Set_VEHICLE_STATE(iNewActivity);
                        // Any activity change also clears the driving state.
                        CWkFahren.Instance.SetDrivingState(false);

                        // auch in der Datenbank sichern...
                        CBcSetup.Instance.WriteSetup(string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_AKTION = {0}"), iNewActivity));

                        // ...und Infokanal
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);

                        // Bemerkung geschrieben
                        if (aktion1.m_bMitBemerkung)
                        {
                            string strKommentar = aktion1.m_strKommentar;
                            // A missing remark is sent as an empty string.
                            if (strKommentar == null)
                                strKommentar = "";
                            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart215(iNewActivity, strKommentar);
                        }
                    }
                }

                // The dialog always returns with a refresh, whether or not the activity changed.
                sender1.ReturnToParent(true);
            });
        }

        /// <summary>
        /// Opened from the menu, the collection dialog returns to this page afterwards.
        /// </summary>
        private void OnInkasso(object sender, EventArgs args)
        {
            InkassoUebersicht(true);
        }

        /// <summary>
        /// Shows cash collection and writes the received amounts. From the menu it returns to this
        /// page, from the done button it continues with NextTabOrEnd.
        /// </summary>
        private void InkassoUebersicht(bool bCallFromMenueBar)
        {
            int indexDerLetztenOffenenVE;
            // Cash collection always uses the plain single-unit list, whatever layout is shown.
            WkDataTable dt = InsertListEntladen(m_strTourPosID, out indexDerLetztenOffenenVE);
            CInkassoUebersicht inkasso = CInkassoUebersicht.ShowDialog(m_GrafikAdapter, this, dt);
            inkasso.DoModalNotBlocking((sender, result) =>
            {
                // Any result other than OK returns without writing.
                if (result.Status != WkModalDlgResult.OK)
                {
                    sender.ReturnToParent(true);
                    return;
                }

                CInkassoUebersicht view = (CInkassoUebersicht)(sender);
                // Inkasso selected
                if (result.Status == WkModalDlgResult.OK)
                {
                    // Each received amount is written to its unit.
                    foreach (INKASSO_DATA inkasso_daten in view.m_aInkassoDaten)
                    {
                        string strVEID = inkasso_daten.strVEID;
                        double dInkassoErhalten = inkasso_daten.dInkassoErhalten;

                        // Wert in VE schreiben
                        TourenUtils.UpdateVEInkassoErhalten(strVEID, dInkassoErhalten, m_strTourPosID);
                    }

                    if (bCallFromMenueBar)
                    {
                        sender.ReturnToParent(true);
                    }
                    else
                    {
                        NextTabOrEnd();
                    }
                }
            });
        }

        /// <summary>
        /// Leaves the page after the task is done. In a tab holder the holder advances, otherwise
        /// the stored handler is called with Ok and the page is disposed.
        /// </summary>
        private void NextTabOrEnd()
        {
            this.RemoveScanListener();

            // In a tab holder, the holder moves on and this page is not disposed here.
            if (m_Parent != null && m_Parent is IWkIsTabHolderPage)
            {
                ((IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
                return;
            }
            else if (m_ModalEvent == null)
            {
                // Without a handler, an error naming this class is shown and the page returns to
                // its parent.
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                base.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            this.Dispose();
        }

        /// <summary>
        /// Cancel path: stops scanning, reports Cancel to the stored handler and disposes the page.
        /// Read-only pages just return to the parent.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            this.RemoveScanListener();

            if (m_bShowOnly)
            {
                base.ReturnToParent(false);
                return;
            }

            if (m_ModalEvent == null)
            {
                // Same missing-handler message as in NextTabOrEnd.
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                base.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }

            this.Dispose();
        }

        /// <summary>
        /// Both interfaces declare ReturnToParent. Each explicit implementation forwards to the
        /// base dialog.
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
        /// Interface Dispose forwards to the class's Dispose.
        /// </summary>
        void IWkBasicDialog.Dispose()
        {
            this.Dispose();
        }

        /// <summary>
        /// Describes a task for batch scanning: its name, the INI key and default of its status,
        /// and the column names for status and position.
        /// </summary>
        private class DTO_Aufgabe
        {
            public string AufgabenName { get; set; }
            public string StatusAufgabeName { get; set; }
            public Int32 StatusAufgabeDefaultValue { get; set; }
            public string VE_ID_TOURPOS_AUFGABE_NAME { get; set; }

            /// <summary>
            /// Null until StatusAufgabe is first read.
            /// </summary>
            private Int32? statusAufgabe;
            /// <summary>
            /// Read from the INI on first access, then kept for the life of the object.
            /// </summary>
            public Int32 StatusAufgabe
            {
                get
                {
                    if (!statusAufgabe.HasValue)
                    {
                        statusAufgabe = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), StatusAufgabeName, StatusAufgabeDefaultValue);
                    }
                    return statusAufgabe.Value;
                }
                private set
                {
                    statusAufgabe = value;
                }
            }
            /// <summary>
            /// Status column name, used in GetValidBarcodesFromDB.
            /// </summary>
            public string VE_AUFGABE_STATUS_NAME;
        }

        /// <summary>
        /// Carries the barcodes and the task descriptor into OnProcessBatchScanning.
        /// </summary>
        private class BatchEventArgs : EventArgs
        {
            public List<string> barcodes { get; private set; }
            public DTO_Aufgabe DTO_Aufgabe { get; private set; }
            public BatchEventArgs(List<string> Barcodes, DTO_Aufgabe dto_Aufgabe)
            {
                this.barcodes = Barcodes;
                this.DTO_Aufgabe = dto_Aufgabe;
            }
        }

        /// <summary>
        /// Thrown by StatusSetzenSammelBarcode for a rack without units at this position.
        /// OnProcessScanning shows its message, ProcessBarcodeScan ignores it.
        /// </summary>
        private class BarcodeException : Exception
        {
            public BarcodeException(string message) : base(message)
            { }
        }
    }
}
