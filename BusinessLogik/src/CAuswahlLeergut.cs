/*
 * Shows a page that lets the user pick one article from the Artikel table, narrow the list by
 * typing or scanning, and hand the choice back to the caller. The caller gets an instance from
 * ShowDialog and then calls DoModalNotBlocking to register the handler that the pick, cancel and
 * done paths invoke. The constructor reads the Firma setting and the article type to choose icon
 * grid, HTML table or plain list, and InitializePage then loads rows once through InsertList into
 * m_OriginalData. Search edits filter that table into m_ActualData, which the list adapter and
 * view read. RefreshDialog rebuilds the page as a new instance that carries over the handler and
 * the search text.
 */
using System;
using System.Data;
using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
	/// <summary>
	/// Page class implementing the modal dialog interface; its state lives in instance fields
	/// except m_CurrentRow and m_iSortType, which are static and shared by all instances.
	/// </summary>
	public class CAuswahlLeergut : PrabordBasePage, IWkModalDlg
	{
		#region members

		/// <summary>
		/// Set by DoModalNotBlocking; OnOk, OnCancel and OnFertig call it, and while it is still
		/// null they show an internal error and return to the parent instead.
		/// </summary>
		private IWkModalDlgEventHandler m_ModalEvent = null;

		/// <summary>
		/// Filled from the tapped entry's ARTIKEL_ID just before OnOk runs; OnOk treats null or
		/// empty as no selection.
		/// </summary>
		public string selected_ARTID { get; private set; }

		private string m_strVerwalterNummer;
		private string m_strVerwalterArt;
		private string m_strEntladestellenNummer = string.Empty;
		private string m_strEntladestellenArt = string.Empty;
		private string m_strEntladeTourPosID = string.Empty;

		/// <summary>
		/// Icon grid mode: the query then builds an HTML label with the moved count and an ICON
		/// column that InsertList fills with img markup per row.
		/// </summary>
		private bool m_bDisplayLeergutIcons = false;
		private bool m_bWebView = false;
		/// <summary>
		/// When true the query adds ARTIKEL_PREIS, which InsertList rewrites as fixed two-decimal
		/// text.
		/// </summary>
		private bool m_bDisplayPreis = false;
		/// <summary>
		/// Values 1 and 3 restrict the query to that ARTIKEL_TYP and any other value loads all
		/// types; 3 also turns prices off and skips the quantity prompt in OnFertig.
		/// </summary>
		private int m_iArtikelTyp = 1;

		/// <summary>
		/// Static, so one highlighted row is shared across instances; OnClickTable paints the
		/// previous one white before replacing it.
		/// </summary>
		static IWkTableRowWrapper m_CurrentRow = null;

		/// <summary>
		/// Rows the adapter currently shows; InitializePage and ProcessSearchText both set it
		/// through SetData.
		/// </summary>
		WkArray<DataRow> m_ActualData = null;
		IWkListAdapter<DataRow> m_LeergutListAdapter = null;
		IWkGrafikElement m_LeergutListView = null;
		/// <summary>
		/// Unfiltered query result, loaded once per instance; every search filters from this table,
		/// so typing never queries the database again.
		/// </summary>
		WkDataTable m_OriginalData = null;
		/// <summary>
		/// Holds the last barcode result written into the filter box; an empty input while it is
		/// set makes OnSearchTextChanged rebuild the page.
		/// </summary>
		string m_StrTextWatcherBuffer = null;
		/// <summary>
		/// Quantity parsed from the OnFertig prompt as a double; stays 0 when the prompt is not
		/// shown.
		/// </summary>
		public double Stellplaetze { get; private set; }

		#endregion

		#region public static methods

		/// <summary>
		/// Only constructs the page; the caller must chain DoModalNotBlocking, otherwise each exit
		/// path ends in the internal error message.
		/// </summary>
		public static CAuswahlLeergut ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strVerwalterNummer, string strVerwalterArt, string strEntladestellenNummer, string strEntladestellenArt, string strEntladeTourPosID, bool bDisplayIcons, int iArtikelTyp)
		{
			return new CAuswahlLeergut(grafikAdapter, parent, strVerwalterNummer, strVerwalterArt, strEntladestellenNummer, strEntladestellenArt, strEntladeTourPosID, bDisplayIcons, iArtikelTyp);
		}

		/// <summary>
		/// Stores the handler and returns the page itself, so it can be chained directly after
		/// ShowDialog.
		/// </summary>
		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		#endregion


		#region ctor

		/// <summary>
		/// Dialog ID 440 goes to the base. The mode flags and filter fields are all set before
		/// InitializePage, because the query and the view choice read them.
		/// </summary>
		public CAuswahlLeergut(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strVerwalterNummer, string strVerwalterArt, string strEntladestellenNummer, string strEntladestellenArt, string strEntladeTourPosID, bool bDisplayIcons, int iArtikelTyp) : base(440/*DialogID*/, grafikAdapter, parent, false)
		{
			m_iArtikelTyp = iArtikelTyp;
			m_bDisplayPreis = true;
			// Company CALRILIA or article type 3 switches from the price display to optional
			// pictures. Prices are shown in all other cases.
			if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "CALRILIA" || m_iArtikelTyp == 3)
			{
				m_bDisplayLeergutIcons = bDisplayIcons;
				m_bDisplayPreis = false;
			}
			#region CALRILIA WebView - Leergutsystem
			// For CALRILIA the list is built as an HTML table with the counts already moved at
			// this stop.
			if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "CALRILIA")
			{
				m_bWebView = true;
			}
			#endregion
			if (m_bDisplayLeergutIcons)
			{
				// Exports the placeholder image that InsertList links to for articles without
				// attachments.
				grafikAdapter.ExportImgAttachmentIfNotExists(PrabordIcons.IDI_NO_IMG_AVAIL);
			}
			m_strVerwalterNummer = strVerwalterNummer;
			m_strVerwalterArt = strVerwalterArt;
			m_strEntladestellenNummer = strEntladestellenNummer;
			m_strEntladestellenArt = strEntladestellenArt;
			m_strEntladeTourPosID = strEntladeTourPosID;
			// Must run last, after every field InsertList reads has been assigned.
			InitializePage();
		}

		/// <summary>
		/// The search field IDC_LEERGUT_FILTER above the article list: an icon grid, an HTML table
		/// (webview setting) or a plain list; a tapped entry picks the article.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel("");

			AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
			AddMenueBarSpace(0.2, 0.1);
			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnFertig), true);
			SetHeader();

			// OnSearchTextChanged, attached here, drives all filtering of the list.
			AddEditBox("IDC_LEERGUT_FILTER", BelowPreviousElement, EditTextProps(1), string.Empty, new WkEventHandler(m_NoOpEventHandler, OnSearchTextChanged));
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

			// The only database query of the page; ProcessSearchText returns early while this
			// table is still null.
			m_OriginalData = InsertList();
			m_ActualData = new WkArray<DataRow>();
			// With no rows an empty array is passed, so the adapter starts with zero entries.
			if (m_OriginalData.Rows.Count > 0)
				m_ActualData.SetData(m_OriginalData.Rows[0]);
			else
				m_ActualData.SetData(new DataRow[0]);
			// The adapter is created before the view branch because the icon and plain views take
			// it and GetTableListViewContent reads its rows.
			m_LeergutListAdapter = m_GrafikAdapter.CreateDataRowAdapter(m_ActualData, new WkEventHandler(OnClickTable), new string[] { "ARTIKEL_ID" });

			if (m_bDisplayLeergutIcons)
			{
				// Two icon columns; GetListViewContent starts a new table row every Columns cells.
				WkElementProperties size = WkElementProperties.CreateSizeKeepAspectRatio(1.0, 2.0);
				size.Columns = 2;
				m_LeergutListView = AddIconListView("IDC_LEERGUT_LISTE", BelowPreviousElement, size, new WkElementContent(""), m_LeergutListAdapter, new WkEventHandler(OnClickTable), "ARTIKEL_ID", "ICON", "ARTIKEL_BEZ");
			}
			else if (m_bWebView)
			{
				m_LeergutListView = AddWebView("IDC_LEERGUT_LISTE", BelowPreviousElement, WkElementProperties.CreateSize(1), GetTableListViewContent<DataRow>(), new WkEventHandler(OnClickTable));
			}
			else
			{
				m_LeergutListView = AddListView("IDC_LEERGUT_LISTE", BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(""), m_LeergutListAdapter);
			}

			ResumePageLayout(RootElement);
		}

		#region CALRILIA webview
		/// <summary>
		/// Builds the HTML table from the adapter rows by position: item[0], item[1] and item[2]
		/// are used, so the web view query must keep ARTIKEL_ID, ARTIKEL_BEZ and ANZAHL in that
		/// order.
		/// </summary>
		private WkHtmlElement GetTableListViewContent<T>()
		{
			if (m_LeergutListAdapter != null)
				if (m_LeergutListAdapter.Count > 0)
					if (m_LeergutListAdapter[0] == null)
						throw new WkException("Für Template 'T' ist nur DataRow implementiert.");

			// The adapter's text size wins; 0 falls back to the platform web view size on XForm,
			// otherwise to 12pt.
			int textSize = (m_LeergutListAdapter == null) ? 0 : m_LeergutListAdapter.TextSize;
			if (textSize == 0)
			{
				textSize = ((WkEnvironment.Instance.IsXForm) ? WkEnvironment.Instance.PreferredTextSizeWebView : 12);
			}

			String strHtmlTblParams = "width='100%' border='0' cellspacing='4'";

			WkHtmlTableGenerator generator = new WkHtmlTableGenerator("<html><head><meta charset=\"utf-8\">\r\n", "</body></html>", strHtmlTblParams);

			WkHtmlElement tablecontent = new WkHtmlElement(String.Empty);
			String blockContent;
			int index;
			// The Id column appears only when the Firma setting differs from the value that also
			// turns web view mode on.
			bool bOwnTable = true;
			if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "CALRILIA")
				bOwnTable = false;

			if (m_LeergutListAdapter != null && m_LeergutListAdapter.Count > 0)
			{
				tablecontent.Add("<tr style='text-decoration : none; font-size: " + textSize.ToString() + "pt; background-color: #BGCOLOR#' >");
				if (bOwnTable)
					tablecontent.Add("<th style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:none;color: #800000;'>" + "<div align='left'>" + CWKLNG.WKT_(7636/*Id*/) + "</div>" + "</th>");
				tablecontent.Add("<th style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:none;color: #800000;'>" + "<div align='left'>" + CWKLNG.WKT_(6229/*Bezeichnung*/) + "</div>" + "</th>");
				tablecontent.Add("<th style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:none;color: #800000;'>" + "<div align='right'>" + CWKLNG.WKT_(26919/*Anzahl*/) + "</div>" + "</th>");
				tablecontent.Add("</tr>");

				for (index = 0; index < m_LeergutListAdapter.Count; ++index)
				{
					DataRow item = m_LeergutListAdapter[index];
					tablecontent.Add("<tr style='text-decoration : none; font-size: " + textSize.ToString() + "pt; background-color: #BGCOLOR#' >");
					blockContent = String.Empty;
					if (bOwnTable)
						blockContent += "<td style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:none;padding:" + m_LeergutListAdapter.GetPaddingHtml() + ";' #INTERNALCLICK(TR)#>" + WkUtil.ToString(item[0]) + "</td>";
					blockContent += "<td style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:none;padding:" + m_LeergutListAdapter.GetPaddingHtml() + ";' #INTERNALCLICK(TR)#>" + WkUtil.ToString(item[1]) + "</td>";
					blockContent += "<td style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:none;padding:" + m_LeergutListAdapter.GetPaddingHtml() + ";' #INTERNALCLICK(TR)#>" + "<div align='right'><font color='green'>" + WkUtil.ToString(item[2]) + "</font></div>" + "</td>";
					// Each cell's click tag becomes the generator's internal click URL and the key
					// placeholder becomes the HTML-encoded ARTIKEL_ID, so a tap on any cell
					// reaches OnClickTable's string-argument branch, which URL-decodes it.
					blockContent = blockContent.Replace(generator.ClickHashTag, generator.InternalClickUrl);
					blockContent = blockContent.Replace("#INTERNALKEY#", item[0].ToStringHtmlEncode());
					tablecontent.Add(blockContent);
					tablecontent.Add("</tr>");
				}
			}
			else
			{
				// An empty adapter yields one centred message row and no header.
				tablecontent.Add("<tr><td><center>" + LNG.DE(73106/*Keine Daten vorhanden*/) + "</center></td></tr>");
			}

			return generator.Generate(tablecontent);

		}

		#endregion


		/// <summary>
		/// Two routes lead here: native table rows carry the id in their tag, HTML views pass it as
		/// the first string argument. Both set selected_ARTID and call OnOk; a row whose tag is
		/// null only moves the highlight.
		/// </summary>
		private void OnClickTable(object sender, EventArgs args)
		{
			if (sender is IWkTableRowWrapper)
			{
				if (m_CurrentRow != null)
				{
					m_CurrentRow.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
				}
				m_CurrentRow = (IWkTableRowWrapper)sender;

				object tmp = ((IWkHasTag)sender).GetTag();
				if (tmp != null)
				{
					selected_ARTID = ((IWkHolder<String[]>)tmp).Value[0];
					OnOk(sender, args);
				}
			}
			else
			{
				WkStringArrEventArgs wkArgs = (WkStringArrEventArgs)args;

				selected_ARTID = wkArgs.StrArray[0].URLDecode();

				OnOk(sender, args);
			}

		}

		private static int m_iSortType = -1;

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. A'B
		/// becomes A''B; null stays null.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Builds one SELECT whose columns depend on the mode, appends the shared WHERE and ORDER
		/// BY, runs it, then post-processes rows: icon mode gets img markup, price mode gets
		/// formatted prices. Names come from Sprachen table 100 in the layout language, else
		/// ARTIKEL_NAME_1, else the id.
		/// </summary>
		private WkDataTable InsertList()
		{
			string strLanguage = EscapeSql(WkSessionData.Instance.INI_Layout.GetString("Allgemein", "Language", CWKLNG.STANDARD));
			string whereClause = "";

			// Only types 1 and 3 filter by ARTIKEL_TYP. Other types get a neutral WHERE so the
			// Verwalter filter below can start with AND.
			if (m_iArtikelTyp == 1 || m_iArtikelTyp == 3)
				whereClause = string.Format(" WHERE ARTIKEL_TYP = {0} ", m_iArtikelTyp);
			else
				whereClause = " WHERE 1=1 ";

			if (!string.IsNullOrEmpty(m_strVerwalterNummer))
			{
				// An empty Verwalter number skips this filter entirely; a null or empty Verwalter
				// Art is compared as an empty string.
				whereClause += string.Format(" AND ARTIKEL_VERWALTER_NR ='{0}' AND ARTIKEL_VERWALTER_ART = '{1}' ", EscapeSql(m_strVerwalterNummer), EscapeSql(string.IsNullOrEmpty(m_strVerwalterArt) ? string.Empty : m_strVerwalterArt));
			}

			string strSqlStmt;
			if (m_bDisplayLeergutIcons)
			{
				// The label column is HTML: the green sum of LGB_PACK_ANZ for the current tour
				// position (COALESCE gives 0 when none), the count word, a line break, then the
				// name. ICON starts empty and is filled row by row below.
				strSqlStmt = "SELECT ARTIKEL_ID, '<font color=green>'" + WkDbInterface.CWkDbConnection.CONCAT +
							 string.Format("COALESCE((SELECT SUM(LGB_PACK_ANZ) FROM Leergutbewegungen WHERE LGB_TOURPOS_LADEN = '{0}' AND LGB_ARTIKEL_NR = ARTIKEL_ID), 0) ", EscapeSql(CBcSetup.Instance.m_strTourPosID)) + WkDbInterface.CWkDbConnection.CONCAT +
                             "' " + CWKLNG.WKT_(26919/*Anzahl*/) + "</font><br>'" + WkDbInterface.CWkDbConnection.CONCAT +
							 " COALESCE((SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=100 AND SPR_SPRACHE='" + strLanguage + "' AND SPR_NUMMER=ARTIKEL_ID), ARTIKEL_NAME_1, ARTIKEL_ID)  " +
                             " AS ARTIKEL_BEZ, '' AS ICON FROM Artikel ";

            }
			else
			{
				if (m_bDisplayPreis)
				{
					// ARTIKEL_BEZ is the name, a newline, then the id, so a search also matches
					// text in the id.
					strSqlStmt = "SELECT ARTIKEL_ID, " + 
						" COALESCE((SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=100 AND SPR_SPRACHE='" + strLanguage + "' AND SPR_NUMMER=ARTIKEL_ID), ARTIKEL_NAME_1, ARTIKEL_ID)  " +
						WkDbInterface.CWkDbConnection.CONCAT + " '\n' " + WkDbInterface.CWkDbConnection.CONCAT + " ARTIKEL_ID AS ARTIKEL_BEZ ";

					strSqlStmt += ", ARTIKEL_PREIS ";
				}
				else if (m_bWebView)
				{
					strSqlStmt = "SELECT ARTIKEL_ID, " +
					" COALESCE((SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=100 AND SPR_SPRACHE='" + strLanguage + "' AND SPR_NUMMER=ARTIKEL_ID), ARTIKEL_NAME_1, ARTIKEL_ID)  " +
					" AS ARTIKEL_BEZ ";
				}
				else
				{
					strSqlStmt = "SELECT ARTIKEL_ID," +
						" COALESCE((SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=100 AND SPR_SPRACHE='" + strLanguage + "' AND SPR_NUMMER=ARTIKEL_ID), ARTIKEL_NAME_1, ARTIKEL_ID)  " +
						WkDbInterface.CWkDbConnection.CONCAT + " '\n' " + WkDbInterface.CWkDbConnection.CONCAT + " ARTIKEL_ID AS ARTIKEL_BEZ ";

				}
				#region CALRILIA webview
				// ANZAHL sums packs moved at the current tour position, narrowed to the unloading
				// stop when a stop number is given. Without matching movements SUM yields NULL,
				// whereas the icon query coalesces to 0.
				if (m_bWebView)
				{
					if (!string.IsNullOrEmpty(m_strEntladestellenNummer))
					{
						string strWhere = string.Format(" AND LGB_ENTLADEST_NR ='{0}' AND LGB_ENTLADEST_ART = '{1}' ", EscapeSql(m_strEntladestellenNummer), EscapeSql(string.IsNullOrEmpty(m_strEntladestellenArt) ? string.Empty : m_strEntladestellenArt));
						strSqlStmt += string.Format(", (SELECT SUM(LGB_PACK_ANZ) FROM Leergutbewegungen WHERE LGB_TOURPOS_LADEN = '{0}' AND LGB_ARTIKEL_NR = ARTIKEL_ID " + strWhere + ") AS ANZAHL", EscapeSql(CBcSetup.Instance.m_strTourPosID));
					}
					else
					{
						strSqlStmt += string.Format(", (SELECT SUM(LGB_PACK_ANZ) FROM Leergutbewegungen WHERE LGB_TOURPOS_LADEN = '{0}' AND LGB_ARTIKEL_NR = ARTIKEL_ID) AS ANZAHL", EscapeSql(CBcSetup.Instance.m_strTourPosID));
					}
				}
				#endregion
				strSqlStmt += " FROM Artikel ";
			}

			// The ordering by ARTIKEL_NAME_5, then name, then id fixes the list order that
			// ProcessSearchText keeps for matches.
			strSqlStmt += whereClause + " ORDER BY ARTIKEL_NAME_5 ASC, ARTIKEL_NAME_1 ASC, ARTIKEL_ID ASC";

			using (CDbCursorSql sqlCsr = new CDbCursorSql())
			{
				sqlCsr.Open(strSqlStmt);
				WkDataTable dataTable = sqlCsr.ToDataTable() as WkDataTable;

				if (m_bDisplayLeergutIcons)
				{
					// 68 is the size handed to GetStammAttachments; the img tags themselves use
					// the platform's large icon size.
					int size = 68;
					int iconSizeLarge = WkEnvironment.Instance.PreferredIconSizeLarge;
					string strArtikelId;
					CStringArray imagesFileNames = new CStringArray();

					foreach (DataRow row in dataTable.Rows)
					{
						strArtikelId = WkUtil.ToString(row["ARTIKEL_ID"]);

						// The list is reused for each row, so it has to be cleared before each
						// lookup.
						imagesFileNames.Clear();
						PrabordDB.Instance.m_Nachrichtenverarbeitung.GetStammAttachments(size, strArtikelId, imagesFileNames);

						string imageHtml;
						// Without attachments the local placeholder exported in the constructor is
						// linked; otherwise the first attachment through the web view attachment
						// URL.
						if (imagesFileNames.Count == 0)
						{
							imageHtml = "<img src='file://" +
								(((BusinessImplEnvironment)WkEnvironment.Instance).GetAttachmentDir() + PrabordIcons.IDI_NO_IMG_AVAIL).ToStringHtmlEncode()

								+ "' width='" + iconSizeLarge + "'" + " height='" + iconSizeLarge + "'" + " />";
						}
						else
						{
							imageHtml = "<img src='" +
								(((BusinessImplEnvironment)WkEnvironment.Instance).GetAttachmentUrlWebView() + imagesFileNames.GetAt(0)).ToStringHtmlEncode() + "'" +
								" width='" + iconSizeLarge + "'" + " height='" + iconSizeLarge + "'" + " />";
						}
						row["ICON"] = imageHtml;
					}
				}
				else 
				{
					if (m_bDisplayPreis)
					{
						foreach (DataRow row in dataTable.Rows)
						{
							// Replaces the number with text of width 6 and two decimals, e.g. 2.5
							// becomes "  2.50" with the current culture's separator.
							row["ARTIKEL_PREIS"] = String.Format("{0,6:0.00}", row["ARTIKEL_PREIS"].ToDouble());
						}
					}
				}

				return dataTable;
			}
		}

        /// <summary>
        /// Three cases: emptying the box after a barcode rebuilds the page; input that WkBarcode
        /// recognises replaces the box text and hides the keyboard without filtering here; any
        /// other text filters directly.
        /// </summary>
        private void OnSearchTextChanged(object sender, EventArgs args)
        {
            IWkTextWatcher textWatcher = (IWkTextWatcher)sender;

            if (!string.IsNullOrEmpty(m_StrTextWatcherBuffer)
                && String.IsNullOrEmpty(textWatcher.s))
            {
                m_tws = textWatcher.s;
                RefreshDialog();
                return;
            }

            // Prüfe, ob der aktuell eingegebene String ein Barcode ist
            string barcodeTextKey = null;
            string postAction = null;
            // barcodeTextKey and postAction are passed as null.
            string strBarcodeText = WkBarcode.ProcessInput(textWatcher.s, barcodeTextKey, postAction);

            if (!string.IsNullOrEmpty(strBarcodeText))
            {
                m_StrTextWatcherBuffer = strBarcodeText;
                ((IWkHasText)GetElement("IDC_LEERGUT_FILTER")).Text = m_StrTextWatcherBuffer;

                m_GrafikAdapter.GetKbdManager().HideSoftKbd();

                return;
            }

			// Saved so RefreshDialog can put the same text into the rebuilt page.
			m_tws = textWatcher.s;
			ProcessSearchText(textWatcher.s);
		}

		string m_tws;
		/// <summary>
		/// Filters m_OriginalData with a LIKE on ARTIKEL_BEZ, copies the matches in original order
		/// into a clone of its schema, points the adapter at the result and redraws the view.
		/// </summary>
		private void ProcessSearchText(string tws)
		{
			if (m_OriginalData == null)
				return;


			int totalRows = 0;
			WkDataTable listEntries = (WkDataTable)m_OriginalData.Clone();

			// Quotes are doubled for the DataTable expression; a null or empty search becomes LIKE
			// '%%'.
			DataRow[] foundRows = m_OriginalData.Select("ARTIKEL_BEZ LIKE '%" + (tws ?? string.Empty).Replace("'", "''") + "%'");

			DataRow[] arr = new DataRow[foundRows.Length];
			// Each slot takes the earliest original row that is still among the unused matches and
			// nulls that match, so found rows C,A in a table A,B,C give arr A,C.
			for (int i = 0; i < arr.Length; ++i)
			{
				DataRow row = null;
				for (int j = 0; j < m_OriginalData.Rows.Count; ++j)
				{
					for (int k = 0; k < foundRows.Length; ++k)
					{
						if ((foundRows[k] != null) && (foundRows[k] == m_OriginalData.Rows[j]))
						{
							row = foundRows[k];
							foundRows[k] = null;
							break;
						}
					}

					if (row != null)
						break;
				}

				arr[i] = row;
			}

			listEntries.ImportRowsUnique(arr, "ARTIKEL_ID");
			totalRows += arr.Length;

			// No match adds one row with id -1 and a not-found text, so the list is never empty.
			if (totalRows == 0)
				listEntries.Rows.Add(new object[] { "-1", LNG.DE(73132/*Kein Eintrag gefunden*/) });

			m_ActualData.SetData(listEntries.Rows[0]);

			// HTML-based views are regenerated from the adapter; the adapter and view are then
			// notified in every case.
			if (m_LeergutListView is IWkHasHtml)
			{
				if (m_bDisplayLeergutIcons)
				{
					WkElementProperties size = WkElementProperties.CreateSizeKeepAspectRatio(1.0, 2.0);
					size.Columns = 2;
					WkHtmlElement content = GetIconListViewContent<DataRow>(size, m_LeergutListAdapter, "ARTIKEL_ID", "ICON", "ARTIKEL_BEZ");

					((IWkHasHtml)m_LeergutListView).SetHtml(content.ToHtmlString());
				}
				else 
				{ 
					WkHtmlElement content = GetTableListViewContent<DataRow>();
					((IWkHasHtml)m_LeergutListView).SetHtml(content.ToHtmlString());
				}
			}
			m_LeergutListAdapter.NotifyDataSetHasChanged();
			m_LeergutListView.InvalidateThis();
		}

		/// <summary>
		/// Lays the rows out as a grid of size.Columns cells per row (1 when size is null or
		/// Columns is below 2), each showing icon above label and reporting row[id] when tapped.
		/// With 2 columns and 3 rows, rows open at index 0 and 2 and close after index 1.
		/// </summary>
		new public WkHtmlElement GetListViewContent<T>(WkElementProperties size, IWkListAdapter<T> listAdapter, String id, String icon, String iconlabel)
		{
			if (listAdapter != null)
				if (listAdapter.Count > 0)
					if (!(listAdapter[0] is DataRow))
						throw new WkException("Für Template 'T' ist nur DataRow implementiert.");

			int textSize = (listAdapter == null) ? 0 : listAdapter.TextSize;
			if (textSize == 0)
			{
				// Falls back to 12pt when the adapter is null or reports 0.
				textSize = 12;
			}

			String strHtmlTblParams = "width='100%' border='0' cellpadding='1' cellspacing='0'";

			WkHtmlTableGenerator generator = new WkHtmlTableGenerator("<html><head><meta charset=\"utf-8\">\r\n",
																	  "</body></html>", strHtmlTblParams);

			WkHtmlElement tablecontent = new WkHtmlElement(String.Empty);

			if (listAdapter != null && listAdapter.Count > 0)
			{
				DataRow item;
				int columns = 1;
				if (size != null && size.Columns > 1)
				{
					columns = size.Columns;
				}
				String blockContent = String.Empty;

				for (int index = 0; index < listAdapter.Count; ++index)
				{
					item = listAdapter[index] as DataRow;

					if ((index % columns) == 0)
					{
						tablecontent.Add("<tr style='text-decoration : none; font-size: " + textSize.ToString() + "pt; background-color: #BGCOLOR#' >");
					}
					blockContent = "<td style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:none;' #INTERNALCLICK(TR)#><center>" +
							item[icon]?.ToString()
							+ "<br>" +
							item[iconlabel]?.ToString()
							+ "</center></td>";
					blockContent = blockContent.Replace(generator.ClickHashTag, generator.InternalClickUrl);
					blockContent = blockContent.Replace("#INTERNALKEY#", item[id].ToStringHtmlEncode());
					tablecontent.Add(blockContent);

					if (((index + 1) % columns) == 0)
					{
						tablecontent.Add("</tr>");
					}
				}
			}
			else
			{
				tablecontent.Add("<tr><td><center>" + LNG.DE(73106/*Keine Daten vorhanden*/) + "</center></td></tr>");
			}

			return generator.Generate(tablecontent);

		}

		/// <summary>
		/// With Leergut setting 2, type other than 3 and either no Verwalter number or a tour that
		/// has Verwalter unloading stops, asks for a quantity in 0.5 steps before closing;
		/// otherwise closes at once. Both paths report Cancel, so the quantity travels in
		/// Stellplaetze, not in the status.
		/// </summary>
		public void OnFertig(object sender, EventArgs args)
		{
			bool bUnquotierungLeergut = false;
			if (!string.IsNullOrEmpty(m_strVerwalterNummer))
			{
				bUnquotierungLeergut = TourenUtils.GetCount_VerwalterLeergutabladestellen(CBcSetup.Instance.m_strTourID, m_strVerwalterNummer, m_strVerwalterArt) == 0;
			}
			if (WkSessionData.Instance.INI_Ablauf.GetInt("LademittelLeergut", "Leergut", 0) == 2 && m_iArtikelTyp != 3 && !bUnquotierungLeergut)
			{
				String artikel_id = "40";
				int iPrecision = 0;
				double dEinheiten = 0.5;

				int iMax = 0;
				String strBeladestellenNummer;
				String strBeladestellenArt;
				TourenUtils.GetKundenNummerUndArt(CBcSetup.Instance.m_strTourPosID, out strBeladestellenNummer, out strBeladestellenArt);

				var lsLeergutBewegungsdaten = CLeergut.GetLeergutBewegungsdaten();
				// iMax comes from the first movement matching unloading stop, the current loading
				// stop and Verwalter: Einheiten divided by 0.5, e.g. 3 gives 6; without a match it
				// stays 0.
				foreach (CLeergutBewegungsdatenItem item in lsLeergutBewegungsdaten)
				{
					if ((item.EntladestellenNummer == this.m_strEntladestellenNummer) &&
						(item.EntladestellenArt == this.m_strEntladestellenArt) &&
						(item.BeladestelleNummer == strBeladestellenNummer) &&
						(item.BeladstelleArt == strBeladestellenArt) &&
						(item.VerwalterNummer == this.m_strVerwalterNummer) &&
						(item.VerwalterArt == this.m_strVerwalterArt))
					{
						iMax = (int)(item.Einheiten / dEinheiten);
						break;
					}
				}

				CMengeEingabe.ShowDialog(m_GrafikAdapter, this, LNG.DE(66097/*Bitte Anzahl eingeben*/), "", artikel_id, 0, false, false, false, dEinheiten, "", iPrecision, null, iMax).DoModalNotBlocking(
					delegate (IWkModalDlg s, WkModalDlgResult r)
					{
						// Any result other than OK sends the quantity dialog back to this page,
						// which stays open.
						if (r.Status != WkModalDlgResult.OK)
						{
							s.ReturnToParent(false);
							return;
						}

						CMengeEingabe dlg = (CMengeEingabe)s;

						Stellplaetze = dlg.m_strMenge.ToDouble();

						m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                        if (m_ModalEvent == null)
                        {
                            ShowError(LNG.DE(74182/*Interner Fehler: Der Aufrufer hat kein Klick-Handler hinterlegt*/, this.GetType().Name));
                            ReturnToParent(false);
                            return;
                        }

                        m_ModalEvent(this, WkModalDlgResult.Cancel);
                    });
			}
			else
			{
				m_GrafikAdapter.GetKbdManager().HideSoftKbd();
				if (m_ModalEvent == null)
				{
					ShowError(LNG.DE(74182/*Interner Fehler: Der Aufrufer hat kein Klick-Handler hinterlegt*/, this.GetType().Name));
					ReturnToParent(false);
				}
				else
				{
					m_ModalEvent(this, WkModalDlgResult.Cancel);
				}
				// The page is disposed only after the caller has been notified or the error shown.
				Dispose();
			}

		}

		/// <summary>
		/// Same notification as OnFertig's direct path, reporting Cancel.
		/// </summary>
		public override void OnCancel(object sender, EventArgs args)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(74182/*Interner Fehler: Der Aufrufer hat kein Klick-Handler hinterlegt*/, this.GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			}
		}

		/// <summary>
		/// Constructs a replacement page on the same parent with the same arguments, so
		/// InitializePage reloads the data under the current flags. The handler and last search
		/// text are copied, so the caller still receives the result and the filter shows the
		/// earlier input.
		/// </summary>
		public override void RefreshDialog()
		{
			// Persistenz des alten Zustands (auch des Dialogaufrufers ist damit garantiert):
			IWkModalDlgEventHandler m = m_ModalEvent;

			string strTws = m_tws;
			CAuswahlLeergut saveDlg = new CAuswahlLeergut(((WkBasicDialog)this.m_Parent).m_GrafikAdapter, this.m_Parent, m_strVerwalterNummer, m_strVerwalterArt,m_strEntladestellenNummer,m_strEntladestellenArt,m_strEntladeTourPosID, m_bDisplayLeergutIcons,m_iArtikelTyp);

			saveDlg.m_ModalEvent = m;

			if (!string.IsNullOrEmpty(strTws))
			{
				((IWkHasText)saveDlg.GetElement("IDC_LEERGUT_FILTER")).Text = strTws;
			}
		}

		/// <summary>
		/// The icon flag is cleared before notifying; with no id chosen an error is shown and the
		/// page stays open.
		/// </summary>
		private void OnOk(object sender, EventArgs args)
		{
			m_bDisplayLeergutIcons = false;

			this.m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			if (String.IsNullOrEmpty(selected_ARTID))
			{
				ShowError(LNG.DE(77867/*Kein Artikel ausgewählt*/));
			}
			else
			{
				if (m_ModalEvent == null)
				{
					ShowError(LNG.DE(74182/*Interner Fehler: Der Aufrufer hat kein Klick-Handler hinterlegt*/, this.GetType().Name));
					ReturnToParent(false);
				}
				else
				{
					m_ModalEvent(this, WkModalDlgResult.Ok);
				}
			}
		}

		#endregion

		/// <summary>
		/// Forwards the interface call to the inherited ReturnToParent.
		/// </summary>
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return ReturnToParent(refreshDialog);
		}

		/// <summary>
		/// Flips icon mode and rebuilds the page, which passes the new flag to the constructor.
		/// </summary>
		void xh(object s, EventArgs r)
		{
			m_bDisplayLeergutIcons = ! m_bDisplayLeergutIcons;
			RefreshDialog();
		}
	}
}
