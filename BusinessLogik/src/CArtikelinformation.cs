/*
 * Shows the articles of one shipping unit, or of all units on a rack, for the current tour
 * position as a searchable, clickable HTML list, and lets the user record, change or delete
 * returns against them. The constructor stores its arguments and builds the page at once. The
 * configured company variant picks one of three pairs of list builder and HTML generator, plus the
 * click handler that fits the chosen table's columns. The search, click and menu handlers share
 * the list table m_ArtInfoListe, the cached header m_strHeader and the return collection
 * m_Retouren handed in by the caller. Clicks open quantity and reason dialogs whose non-blocking
 * callbacks write to m_Retouren or set unit status through TourenUtils. OnOk, OnOkEmptyList and
 * OnCancel end the page: each reports to the handler stored by DoModalNotBlocking and then
 * disposes the page.
 */
using System;
using System.Text;
using System.Data;

using JalreRio;
using Interfaces;
using PageBase;

namespace BusinessLogik
{
	/// <summary>
	/// Implements IWkModalDlg so the page can run blocking through DoModal or non-blocking through
	/// DoModalNotBlocking. Quantity and reason dialogs opened from it call back through that
	/// interface.
	/// </summary>
	public class CArtikelinformation : PrabordBasePage, IWkModalDlg
	{
		/// <summary>
		/// DisplayOnly forces m_bShowOnly to true in the constructor and makes both click handlers
		/// ignore list clicks. Editable leaves m_bShowOnly as the caller passed it.
		/// </summary>
		public enum Context
		{
			DisplayOnly = 0,
			Editable = 1
		}

		/// <summary>
		/// Rack barcode. When it is empty, the title, the selection in OnGesamtstorno and the
		/// status updates fall back to the single unit in m_strVEID.
		/// </summary>
		private string							m_strGestell;
		/// <summary>
		/// Unit ID. When set, each list builder queries this one unit instead of the rack, except
		/// InsertList when unloading with m_bArtikellisteGesamt.
		/// </summary>
		private string							m_strVEID;

		private bool							m_bShowOnly;
		/// <summary>
		/// Zero means the normal unit list. A nonzero value switches the list builders to listing
		/// return entries, matched against a return status or a running number depending on the
		/// builder and direction. It also makes a click in OnClickListItemHTML cancel a return
		/// entry.
		/// </summary>
		private int								m_iRetourenLfNrOrReasonID;
		/// <summary>
		/// True for loading, false for unloading. It picks the LADEN or ENTLADEN status and tour
		/// position columns in each query, and the status defaults used when confirming.
		/// </summary>
		private bool							m_bLaden;
		/// <summary>
		/// Read only by InsertList when unloading. It then lists every unit of the tour position,
		/// whether or not a unit ID or rack was given.
		/// </summary>
		private bool							m_bArtikellisteGesamt;
		/// <summary>
		/// Set from the monitor format setting. GenerateHTML1 uses it to choose the seven-column
		/// layout, and InsertList1 uses it to decide whether return rows get the article number.
		/// </summary>
		private bool							m_bLandscape;

		/// <summary>
		/// Result handler stored by DoModalNotBlocking and copied to the replacement page by
		/// RefreshDialog. When it is null, OnOk, OnOkEmptyList and OnCancel show an error and
		/// return to the parent instead of reporting a result.
		/// </summary>
		private IWkModalDlgEventHandler			m_ModalEvent;
		private Context							m_Context;
		/// <summary>
		/// Return collection from the caller. The list builders read it, and the click and menu
		/// handlers add, adjust and delete entries in it.
		/// </summary>
		private AUFTRAG_MENGEN_AENDERUNG		m_Retouren;

		/// <summary>
		/// Web view that holds the list; OnTextChanged replaces its whole HTML on each search.
		/// </summary>
		private IWkHasHtml						m_WebViewListe;

		/// <summary>
		/// Created in InitializePage before any list is generated. The generators use its click
		/// placeholder and internal click URL and wrap the rows into a table.
		/// </summary>
		private WkHtmlTableGenerator			htmlGenerator;

		/// <summary>
		/// Header rows built by whichever generator runs first. It is never reset, so a layout
		/// change needs a new page, which RefreshDialog creates.
		/// </summary>
		private string							m_strHeader;

		/// <summary>
		/// Table from the chosen list builder. Searches filter it and clicks look up rows in it by
		/// VE_ID. Its row count at build time also decides which OK handler is attached.
		/// </summary>
		private WkDataTable                     m_ArtInfoListe = null;

		/// <summary>
		/// Only constructs the page, which is built inside the constructor. Showing it and waiting
		/// for a result are left to DoModal or DoModalNotBlocking on the returned object.
		/// </summary>
		public static CArtikelinformation ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool showOnly, string strGestell, string strVEID, int iRetourenLfNrOrReasonID, AUFTRAG_MENGEN_AENDERUNG aRetouren, bool bLaden, Context context, bool bArtikellisteGesamt)
		{
			return new CArtikelinformation(grafikAdapter, parent, showOnly, strGestell, strVEID, iRetourenLfNrOrReasonID, aRetouren, bLaden, context, bArtikellisteGesamt);
		}

		public CArtikelinformation(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool showOnly, string strGestell, string strVEID, int iRetourenLfNrOrReasonID, AUFTRAG_MENGEN_AENDERUNG aRetouren, bool bLaden, Context context, bool bArtikellisteGesamt)
			: base(370, grafikAdapter, parent, false)
		{
			m_bLaden = bLaden;
			m_bShowOnly = showOnly;

			// The context is stored before the override below, so DisplayOnly wins over a false
			// showOnly argument.
			m_Context = context;

			// im Kontext "Display" nur Anzeige
			if (m_Context == Context.DisplayOnly)
				m_bShowOnly = true;

			m_strVEID = strVEID;
			m_strGestell = strGestell;
			m_iRetourenLfNrOrReasonID = iRetourenLfNrOrReasonID;
			m_Retouren = aRetouren;
			m_bArtikellisteGesamt = bArtikellisteGesamt;

			// Monitor format 2 or 4 counts as landscape. Any other value, including the default 1
			// used when the setting is missing, gives portrait.
			int iDisplayNr = WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Display"), CWKLNG.NOWKT("MonitorFormat"), 1);
			m_bLandscape = ((iDisplayNr == 2) || (iDisplayNr == 4));

            // When CAufgaben.m_IstBarzahler is set, opening the page is logged with the class name
            // and the rack barcode.
            if (CAufgaben.m_IstBarzahler)
            {
                TourenUtils.WriteBarzahlerLog(this.GetType().Name + " " + strGestell);
            }


            // InitializePage runs last because it reads every field set above, including
            // m_bShowOnly after the DisplayOnly override.
            InitializePage();
		}

		/// <summary>
		/// The search field (OnTextChanged) above the article list of the unit or rack as an HTML
		/// list; the list and its click handler follow the company variant. Unless the page only
		/// shows, the menu offers deleting the returns and cancelling the whole unit.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			// The rack barcode is the title when given; otherwise the unit ID is.
			SetTitel(string.IsNullOrEmpty(m_strGestell) ? m_strVEID : m_strGestell);

			// The generator must exist before any GenerateHTML variant runs, since each one reads
			// its placeholder and URL.
			htmlGenerator = new WkHtmlTableGenerator(CWKLNG.NOWKT("width='100%' border='0' cellspacing='4'"));

			// The company setting defaults to a value outside the compared ones, so a missing
			// entry selects the last branch.
			string strFirma = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX"));
			WkHtmlElement html;
			EventHandler onClickListItem;
			// Three variant values use InsertList with GenerateHTML and OnClickListItemHTML, one
			// other value uses InsertList2 with GenerateHTML2, and every other value uses
			// InsertList1 with GenerateHTML1. The last two share OnClickListItemHTML1.
			// OnTextChanged repeats this choice, so both places must stay in step with the table
			// columns each builder selects.
			if (strFirma == CWKLNG.NOWKT("LANRIRIO") || strFirma == CWKLNG.NOWKT("DALMEDOR") || strFirma == CWKLNG.NOWKT("CALMEVIA"))
			{
				m_ArtInfoListe = InsertList();
				html = GenerateHTML(m_ArtInfoListe.Select());
				onClickListItem = OnClickListItemHTML;
			}
			else if (strFirma == CWKLNG.NOWKT("HB"))
			{
				m_ArtInfoListe = InsertList2();
				html = GenerateHTML2(m_ArtInfoListe.Select());
				onClickListItem = OnClickListItemHTML1;
			}
			else
			{
				m_ArtInfoListe = InsertList1();
				html = GenerateHTML1(m_ArtInfoListe.Select());
				onClickListItem = OnClickListItemHTML1;
			}

			AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
			AddMenueBarSpace(0.2, 0.1);
			if (!m_bShowOnly)
			{
				AddMenueBarItem(PrabordIcons.IDI_DELETE, CMDEPage.VISIBLE, string.Empty, new EventHandler(OnRetourenLoeschen));
				AddMenueBarSpace(0.2, 0.1);
				AddMenueBarItem(PrabordIcons.IDI_RETOURE, CMDEPage.VISIBLE, string.Empty, new EventHandler(OnGesamtstorno));
				AddMenueBarSpace(0.2, 0.1);
			}
			// The OK handler is fixed from the row count at build time. An empty list gets
			// OnOkEmptyList, which reports Cancel; a filled list gets OnOk, which sets the rack's
			// units to the OK status and reports Ok.
			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(m_ArtInfoListe.Rows.Count == 0 ? new EventHandler(OnOkEmptyList) : new EventHandler(OnOk)), true);
			SetHeader();

			// The edit box handler pairs wt, which hides the soft keyboard, with OnTextChanged,
			// which filters the list.
			AddEditBox(CWKLNG.NOWKT("IDC_ARTIKEL_FILTER"), BelowPreviousElement, EditTextProps(1), string.Empty, new WkEventHandler(wt, OnTextChanged));
			m_WebViewListe = (IWkHasHtml)AddWebView(CWKLNG.NOWKT("IDC_ARTIKEL_LISTE"), BelowPreviousElement, WkElementProperties.CreateSize(1), html, new WkEventHandler(onClickListItem));

			ResumePageLayout(RootElement);
		}

		// blocked
		public WkModalDlgResult DoModal()
		{
			// Shows the page and blocks; the page is disposed before the result is handed back.
			WkModalDlgResult result = this.ShowDialog();

			Dispose();

			return result;
		}

		/// <summary>
		/// Only stores the handler and returns the page itself. OnOk, OnOkEmptyList or OnCancel
		/// later call the handler.
		/// </summary>
		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;

			return this;
		}

		/// <summary>
		/// Doubles single quotes so values can sit inside quoted SQL and DataTable filter literals;
		/// null stays null.
		/// </summary>
		private static string SqlEscape(string strValue)
		{
			return strValue?.Replace("'", "''");
		}

		private WkHtmlElement GenerateHTML(DataRow[] dataRows)
		{
            // The list font is the preferred web view size scaled by 0.6 / 0.75 = 0.8, e.g. 20
            // gives 16 pt.
            int iSize = (int)(WkEnvironment.Instance.PreferredTextSizeWebView * 0.6 / 0.75);

            bool bSinglePackHasTooBigSize = false;

            // This first pass decides the header layout: if any row with the preference flag set
            // has a target count above 1, an extra sixth column is added for every row.
            foreach (DataRow dr in dataRows)
            {
                // The columns are read by position in InsertList's column order. Index 4 is
                // ANBRUCH and index 3 is GEBINDE, so the flag means a nonzero ANBRUCH and the
                // count checked is the GEBINDE value.
                bool bPutPreferablyKGMPCE = WkUtil.toInt(dr[4]) != 0;

                int iAnzahlSoll = WkUtil.toInt(dr[3]);

                if (WkIsoMasseinheit.IsKGM(WkUtil.ToString(dr[9])))
                {
                    // Weight-based rows have their count cleared in the source row, so later
                    // passes and the search see the cleared value too.
                    dr[3] = "";
                }

                if ((iAnzahlSoll > 1) & (bPutPreferablyKGMPCE))
                {
                    bSinglePackHasTooBigSize = true;
                }
            }

            // The header is built once and kept for the life of the page, so the column layout
            // chosen by the first search stays for later searches.
            if (string.IsNullOrEmpty(m_strHeader))
            {
                m_strHeader = CWKLNG.NOWKT("<tr style='text-decoration : none; color: #800000; font-size: " + iSize + CWKLNG.NOWKT("pt;'>"));

                m_strHeader += CWKLNG.NOWKT("<td><b>") + LNG.DE(CWKLNG.WKT_(9641)) + CWKLNG.NOWKT("</b></td><td><b>") + CWKLNG.WKT_(5800) + CWKLNG.NOWKT("</b></td><td><b>")
                            + CWKLNG.NOWKT("</b></td><td><b>");

                // The extra layout adds a sixth heading and a six-wide separator. Otherwise the
                // header has five headings with a five-wide separator.
                if (bSinglePackHasTooBigSize)
                {
                    m_strHeader += LNG.DE(CWKLNG.WKT_(99255)) + CWKLNG.NOWKT("</b></td><td><b>") + LNG.DE(CWKLNG.WKT_(20464)) + CWKLNG.NOWKT("</b></td><td><b>")
                                   + LNG.DE(CWKLNG.WKT_(99256)) + CWKLNG.NOWKT("</b></td></tr>");

                    m_strHeader += CWKLNG.NOWKT("<tr><td colspan='6'><hr /></td></tr>");
                }
                else
                {
                    m_strHeader += LNG.DE(CWKLNG.WKT_(99255)) + CWKLNG.NOWKT("</b></td><td><b>") + LNG.DE(CWKLNG.WKT_(20464)) + CWKLNG.NOWKT("</b></td></tr>");

                    m_strHeader += CWKLNG.NOWKT("<tr><td colspan='5'><hr /></td></tr>");
                }
            }

			WkHtmlElement html = new WkHtmlElement(m_strHeader);

			// An empty or null selection still returns the header, so a search with no matches
			// shows the headings over an empty table.
			if(dataRows == null || dataRows.Length == 0)
			{	
				return htmlGenerator.Generate(html, null);
			}

			foreach(DataRow dataRow in dataRows)
			{
				// By InsertList's column order, index 2 is ANZAHL, 5 is STATUS, 6 is VE_ID, 9 is
				// VE_GEBINDE_EINHEIT, 10 is VE_GEBINDE_ANZ and 11 is VE_PACK_ART. Index 3 is
				// GEBINDE, which the first pass may already have cleared to an empty string.
				string strArt = WkUtil.ToString(dataRow[0]);
				string strBezeichnung = WkUtil.ToString(dataRow[1]);
				string strAnzahl = WkUtil.ToString(dataRow[3]);
                int iAnzahl = WkUtil.toInt(strAnzahl);
                int iStatus = WkUtil.ToInt(WkUtil.ToString(dataRow[5]));
                string strVEID = WkUtil.ToString(dataRow[6]);
                string gebinde = WkUtil.ToString(dataRow[9]);
                int iAnbruch = WkUtil.ToInt(WkUtil.ToString(dataRow[10]));
                int anzahlsoll = WkUtil.ToInt(WkUtil.ToString(dataRow[2]));
                // The default shown amount is the ANZAHL value as a plain integer with the
                // VE_PACK_ART unit text. The branches below replace both with a value formatted in
                // the pack unit.
                string sAnzahlUmformatiert = anzahlsoll.ToString();

                string sISo = WkUtil.ToString(dataRow[11]);

                string strMengenEinheit = WkIsoMasseinheit.IsoToText(sISo);

                bool bPutPreferablyKGMPCE = WkUtil.toInt(dataRow[4]) != 0;

				if (bPutPreferablyKGMPCE == false)
				{
                    // Without the preference flag, a zero ANBRUCH is replaced by the target count
                    // so the formatted amount is not zero.
                    if ((anzahlsoll > 0) && (iAnbruch == 0))
					{
						iAnbruch = anzahlsoll;
					}

					strAnzahl = "";
				}

				// When loading and TourenUtils.IstStartLager is true for the current tour
				// position, or when a row has no flag, the VE_GEBINDE_ANZ value, adjusted above,
				// is formatted in the pack unit. Flagged rows depend on whether the unit has a
				// return.
				if (m_bLaden && TourenUtils.IstStartLager(CBcSetup.Instance.m_strTourPosID))
				{
					sISo = gebinde;
					sAnzahlUmformatiert = WkIsoMasseinheit.ConvertFormatKGM(iAnbruch, sISo);
					strMengenEinheit = WkIsoMasseinheit.IsoToText(gebinde);
				}
				else if (bPutPreferablyKGMPCE == false)
				{
					sISo = gebinde;
					sAnzahlUmformatiert = WkIsoMasseinheit.ConvertFormatKGM(iAnbruch, sISo);
					strMengenEinheit = WkIsoMasseinheit.IsoToText(gebinde);
				}
				else
				{
					// For flagged rows the returns come from CLaden or CEntladen, chosen by
					// direction, not from m_Retouren. A positive amount for this unit's ID counts
					// as a return, and a null collection counts as none.
					bool bIstRetoure = false;

					AUFTRAG_MENGEN_AENDERUNG retouren;

					if (m_bLaden)
					{
						retouren = CLaden.GetGeplRetoureVorhWare();
					}
					else
					{
						retouren = CEntladen.GetRetouren();
					}

					int iMenge = 0;
					
					if (retouren != null)
					{
						iMenge = retouren.Amount(strVEID);
					}

					if (iMenge > 0)
					{
						bIstRetoure = true;
					}

					// With no return, VE_GEBINDE_ANZ is formatted in the pack unit from
					// VE_GEBINDE_EINHEIT.
					if (bIstRetoure == false)
					{
						sISo = WkUtil.ToString(dataRow[9]);

						sAnzahlUmformatiert = WkIsoMasseinheit.ConvertFormatKGM(iAnbruch, sISo);

						strMengenEinheit = WkIsoMasseinheit.IsoToText(gebinde);
					}
					else
					{
						// With a return and a weight-based pack unit, the ANZAHL value is
						// formatted in that unit instead.
						if (WkIsoMasseinheit.IsKGM(gebinde))
						{
							sAnzahlUmformatiert = WkIsoMasseinheit.ConvertFormatKGM(anzahlsoll, gebinde);

							sISo = gebinde;

							strMengenEinheit = WkIsoMasseinheit.IsoToText(gebinde);
						}
						else if ((iAnzahl > 0) && ((anzahlsoll % iAnzahl) == 0))
						{
							sAnzahlUmformatiert = (anzahlsoll / iAnzahl).ToString();
							
							sISo = gebinde;

							strMengenEinheit = WkIsoMasseinheit.IsoToText(gebinde);
						}
					}
				}

                // Status text is added only when unloading: for a status above zero, a line break
                // and the TourenUtils.GetStatusBez text follow the description.
                if ((iStatus > 0) && (m_bLaden == false))
                {
                    strBezeichnung += CWKLNG.NOWKT("<br>") + TourenUtils.GetStatusBez(iStatus);
                }

                // The row tag carries placeholders. The click hash tag is replaced first by the
                // generator's internal click URL, and then #INTERNALKEY# by the HTML-encoded
                // VE_ID. The key placeholder is not in the literal tag, so the key is only
                // inserted where the URL brings that placeholder in, and the order of the two
                // replacements matters. The click handlers URL-decode this key to find the row.
                string strTR = CWKLNG.NOWKT("<tr style='text-decoration : none; font-size: " + iSize + CWKLNG.NOWKT("pt; background-color: #BGCOLOR#'  #INTERNALCLICK(TR)#>"));
                strTR = strTR.Replace(htmlGenerator.ClickHashTag, htmlGenerator.InternalClickUrl);
                strTR = strTR.Replace(CWKLNG.NOWKT("#INTERNALKEY#"), WkUtil.ToStringHtmlEncode(strVEID));

                html.Add(strTR);

                if (bSinglePackHasTooBigSize)
                {
                    // The extra column shows the single count only when the displayed unit is the
                    // pack unit itself.
                    if (sISo != gebinde)
                    {
                        // When the shown unit is not the pack unit, the sixth cell is left empty.
                        string cols = String.Format(CWKLNG.NOWKT("<td><b>{0}</b></td><td><b>{1}</b></td><td><font color='red'>{2}</font></td><td>{3}</td><td>{4}</td><td>{5}</td></tr>"), strArt, strBezeichnung, bPutPreferablyKGMPCE ? CWKLNG.NOWKT("?!") : "", sAnzahlUmformatiert, strMengenEinheit, "");

                        html.Add(cols);
                    }
                    else
                    {
                        // Here the sixth cell shows strAnzahl, which is the GEBINDE value for
                        // flagged rows and empty for rows without the flag.
                        string cols = String.Format(CWKLNG.NOWKT("<td><b>{0}</b></td><td><b>{1}</b></td><td><font color='red'>{2}</font></td><td>{3}</td><td>{4}</td><td>{5}</td></tr>"), strArt, strBezeichnung, bPutPreferablyKGMPCE ? CWKLNG.NOWKT("?!") : "", sAnzahlUmformatiert, strMengenEinheit, strAnzahl);

                        html.Add(cols);
                    }
                }
                else
                {
                    // In every layout the third cell shows a red ?! marker on flagged rows and
                    // stays empty otherwise.
                    string cols = String.Format(CWKLNG.NOWKT("<td><b>{0}</b></td><td><b>{1}</b></td><td><font color='red'>{2}</font></td><td>{3}</td><td>{4}</td></tr>"), strArt, strBezeichnung, bPutPreferablyKGMPCE ? CWKLNG.NOWKT("?!") : "", sAnzahlUmformatiert, strMengenEinheit);

                    html.Add(cols);
                }

                string strZeileAbstand = string.Empty;

                // A blank spacer row follows each article row.
                if (bSinglePackHasTooBigSize)
                {
                    strZeileAbstand = CWKLNG.NOWKT("<tr><td colspan=5>&nbsp;</td></tr>");
                }
                else
                {
                    strZeileAbstand = CWKLNG.NOWKT("<tr><td colspan=4>&nbsp;</td></tr>");
                }

                html.Add(strZeileAbstand);
            }

            return htmlGenerator.Generate(html, null);
		}

        private WkHtmlElement GenerateHTML1(DataRow[] dataRows)
        {
            int iSize = (int)(WkEnvironment.Instance.PreferredTextSizeWebView * 0.6 / 0.75);

            int iZaehler = 0;

            // 0 = normal wie bisher !!
            // 1 = ein Block pro ARTIKEL !!
            int iAbstandStyleCalmevia = 1;

            // Landscape builds a seven-column header that matches the seven cells written per row
            // below. Portrait spreads the same fields over three four-column rows per article.
            if (m_bLandscape == true)
            {

                if (string.IsNullOrEmpty(m_strHeader))
                {
                    m_strHeader = CWKLNG.NOWKT("<tr style='text-decoration : none; color: #800000; font-size: " + iSize + CWKLNG.NOWKT("pt;'>"));

                    m_strHeader += CWKLNG.NOWKT("<td><b>") + LNG.DE(CWKLNG.WKT_(27924)) + CWKLNG.NOWKT("</b></td><td><b>") + LNG.DE(CWKLNG.WKT_(6228)) + CWKLNG.NOWKT("</b></td><td><b>") + LNG.DE(CWKLNG.WKT_(13537)) + CWKLNG.NOWKT("</b></td><td><b>") + LNG.DE(CWKLNG.WKT_(5810)) + CWKLNG.NOWKT("</b></td><td><b>")
                                 + LNG.DE(CWKLNG.WKT_(35362)) + CWKLNG.NOWKT("</b></td><td><b>") + LNG.DE(CWKLNG.WKT_(83276)) + CWKLNG.NOWKT("</b></td><td><b>") + LNG.DE(CWKLNG.WKT_(84080)) + CWKLNG.NOWKT("</b></td></tr>");

                    m_strHeader += CWKLNG.NOWKT("<tr><td colspan='7'><hr /></td></tr>");
                }
            }
            else    //Hochformatig
            {
                if (string.IsNullOrEmpty(m_strHeader))
                {
                    if (iAbstandStyleCalmevia == 0)
                    {
                        m_strHeader = CWKLNG.NOWKT("<tr style='text-decoration : none; color: #800000; font-size: ") + iSize + CWKLNG.NOWKT("pt;'>")
                                                   + CWKLNG.NOWKT("<td><b>") + LNG.DE(CWKLNG.WKT_(27924)) + CWKLNG.NOWKT("</b></td><td><b>") + LNG.DE(CWKLNG.WKT_(6228)) + CWKLNG.NOWKT("</b></td><td><b>")
                                                   + LNG.DE(CWKLNG.WKT_(5810)) + CWKLNG.NOWKT("</b></td><td><b>") + LNG.DE(CWKLNG.WKT_(84080)) + CWKLNG.NOWKT("</b></td></tr>");

                        m_strHeader += CWKLNG.NOWKT("<tr style='text-decoration : none; color: #800000; font-size: ") + iSize + CWKLNG.NOWKT("pt;'>")
                                                   + CWKLNG.NOWKT("<td colspan='3'><b>") + LNG.DE(CWKLNG.WKT_(13537)) + CWKLNG.NOWKT("</b></td><td><b>") + LNG.DE(CWKLNG.WKT_(35362)) + CWKLNG.NOWKT("</b></td></tr>");

                        m_strHeader += CWKLNG.NOWKT("<tr style='text-decoration : none; color: #800000; font-size: ") + iSize + CWKLNG.NOWKT("pt;'>")
                                                   + CWKLNG.NOWKT("<td colspan='4'><b>") + LNG.DE(CWKLNG.WKT_(83276)) + CWKLNG.NOWKT("</b></td></tr>");

                        m_strHeader += CWKLNG.NOWKT("<tr><td colspan='4'><hr /></td></tr>");
                    }

					if (iAbstandStyleCalmevia == 1)
                    {
                        m_strHeader = CWKLNG.NOWKT("<tr style='text-decoration : none; color: #800000; font-size: ") + iSize + CWKLNG.NOWKT("pt;'>")
                                      + CWKLNG.NOWKT("<td><b>") + LNG.DE(CWKLNG.WKT_(27924)) + CWKLNG.NOWKT("</b></td><td><b>") + LNG.DE(CWKLNG.WKT_(5810)) + CWKLNG.NOWKT("</b></td><td><b>") + LNG.DE(CWKLNG.WKT_(35362)) + CWKLNG.NOWKT("</b></td><td><b>") + LNG.DE(CWKLNG.WKT_(84080)) + CWKLNG.NOWKT("</b></td></tr>");
                     
                        m_strHeader += CWKLNG.NOWKT("<tr style='text-decoration : none; color: #800000; font-size: ") + iSize + CWKLNG.NOWKT("pt;'>")
                                                   + CWKLNG.NOWKT("<td><b>") + LNG.DE(CWKLNG.WKT_(6228)) + CWKLNG.NOWKT("</b></td><td colspan='3'><b>") + LNG.DE(CWKLNG.WKT_(13537)) + CWKLNG.NOWKT("</b></td></tr>");

                        m_strHeader += CWKLNG.NOWKT("<tr style='text-decoration : none; color: #800000; font-size: ") + iSize + CWKLNG.NOWKT("pt;'>")
                                                   + CWKLNG.NOWKT("<td colspan='4'><b>") + LNG.DE(CWKLNG.WKT_(83276)) + CWKLNG.NOWKT("</b></td></tr>");

                        m_strHeader += CWKLNG.NOWKT("<tr><td colspan='4'><hr /></td></tr>");
                    }
                }
            }

            WkHtmlElement html = new WkHtmlElement(m_strHeader);

            if (dataRows == null || dataRows.Length == 0)
            {
                return htmlGenerator.Generate(html, null);
            }

            foreach (DataRow dataRow in dataRows)
            {
                iZaehler++;

                // Columns are read by name here, so this generator needs the ANZAHL_SOLL, RETOURE,
                // RETOURE_REASON and VE_ZEICHEN_NR columns that InsertList1 selects.
                string strArt = WkUtil.ToString(dataRow[CWKLNG.NOWKT("ARTIKEL")]);
                string strBezeichnung = WkUtil.ToString(dataRow[CWKLNG.NOWKT("BEZEICHNUNG")]);
                string strVEZeichenNr = WkUtil.ToString(dataRow[CWKLNG.NOWKT("VE_ZEICHEN_NR")]);
                string strAnzahl = WkUtil.ToString(dataRow[CWKLNG.NOWKT("ANZAHL")]);
                string strAnzahlSoll = WkUtil.ToString(dataRow[CWKLNG.NOWKT("ANZAHL_SOLL")]);
                string strGebinde = WkUtil.ToString(dataRow[CWKLNG.NOWKT("GEBINDE")]);
                int iStatus = WkUtil.ToInt(WkUtil.ToString(dataRow[CWKLNG.NOWKT("STATUS")]));
                string strVEID = WkUtil.ToString(dataRow[CWKLNG.NOWKT("VE_ID")]);
                string strReason;
                // The reason text is shown only for a positive status. InsertList1 fills it on the
                // rows it adds for return entries.
                if (iStatus > 0)
                    strReason = WkUtil.ToString(dataRow[CWKLNG.NOWKT("RETOURE_REASON")]);
                else strReason = "";
                string strRetoure = WkUtil.ToString(dataRow[CWKLNG.NOWKT("RETOURE")]);
                string strDiff = "";

                // The difference is the target minus the returned amount, e.g. 10 - 3 = 7; it
                // stays empty when no target is known.
                if (!string.IsNullOrEmpty(strAnzahlSoll))
                {
                    strDiff = (WkUtil.ToInt(strAnzahlSoll) - WkUtil.ToInt(strRetoure)).ToString();
                }

                // All rows of one portrait block reuse the same tag, so a click anywhere in the
                // block reports the same VE_ID.
                string strTR = CWKLNG.NOWKT("<tr style='text-decoration : none; font-size: " + iSize + CWKLNG.NOWKT("pt; background-color: #BGCOLOR#'  #INTERNALCLICK(TR)#>"));
                strTR = strTR.Replace(htmlGenerator.ClickHashTag, htmlGenerator.InternalClickUrl);
                strTR = strTR.Replace(CWKLNG.NOWKT("#INTERNALKEY#"), WkUtil.ToStringHtmlEncode(strVEID));

                // Landscape writes one table row per entry and closes it with a rule across all
                // seven columns.
                if (m_bLandscape == true)
                {

                    html.Add(strTR);

                    string cols = String.Format(CWKLNG.NOWKT("<td><b>{0}</b></td><td><b>{1}</b></td><td>{2}</td><td><b>{3}</b></td><td>{4}</td><td>{5}</td><td>{6}</td></tr>"), strVEZeichenNr, strArt, strBezeichnung, strAnzahlSoll, strRetoure, strReason, strDiff);

                    html.Add(cols);

                    string strZeileAbstand = CWKLNG.NOWKT("<tr><td colspan='7'><hr /></td></tr>");

                    html.Add(strZeileAbstand);

                }

                else //Hochformatig
                {
                    if (iAbstandStyleCalmevia == 0)
                    {
                        html.Add(strTR);

                        string cols = String.Format(CWKLNG.NOWKT("<td><b>{0}</b></td><td><b>{1}</b></td><td><b>{2}</b></td><td><b>{3}</b></td>"), strVEZeichenNr, strArt, strAnzahlSoll, strDiff);

                        html.Add(cols);

                        html.Add(strTR);

                        cols = String.Format(CWKLNG.NOWKT("<td colspan='3'><b>{0}</b></td><td style='text-decoration : none; color: red;' ><b>{1}</b></td>"), strBezeichnung, strRetoure);

                        html.Add(cols);

                        html.Add(strTR);

                        cols = String.Format(CWKLNG.NOWKT("<td colspan='4' style='text-decoration : none; color: red;'><b>{0}</b></td>"), strReason);

                        html.Add(cols);
                    }

                    // The portrait block shows the unit number, target, red return count and
                    // difference in the first row, then article and description, then the red
                    // reason. A rule closes the block.
                    if (iAbstandStyleCalmevia == 1)
                    {
                        html.Add(strTR);

                        string cols = String.Format(CWKLNG.NOWKT("<td><b>{0}</b></td><td><b>{1}</b></td><td style='text-decoration : none; color: red;' ><b>{2}</b></td><td><b>{3}</b></td>"), strVEZeichenNr, strAnzahlSoll, strRetoure, strDiff);

                        html.Add(cols);

                        html.Add(strTR);

                        cols = String.Format(CWKLNG.NOWKT("<td><b>{0}</b></td><td colspan='3'><b>{1}</b></td>"), strArt, strBezeichnung);

                        html.Add(cols);

                        html.Add(strTR);

                        cols = String.Format(CWKLNG.NOWKT("<td colspan='4' style='text-decoration : none; color: red;'><b>{0}</b></td>"), strReason);

                        html.Add(cols);
                    }

                    string strZeileAbstand = CWKLNG.NOWKT("<tr><td colspan='4'><hr /></td></tr>");

                    html.Add(strZeileAbstand);

                }

            }

            return htmlGenerator.Generate(html, null);
        }

        private WkHtmlElement GenerateHTML2(DataRow[] dataRows)
        {
            // This layout shows only the description and amount of each row.
            int iSize = (int)(WkEnvironment.Instance.PreferredTextSizeWebView * 0.6 / 0.75);

            if (string.IsNullOrEmpty(m_strHeader))
            {

                m_strHeader = CWKLNG.NOWKT("<tr style='text-decoration : none; color: #800000; font-size: " + iSize + CWKLNG.NOWKT("pt; padding-top: 15pt;'>"));

                m_strHeader += CWKLNG.NOWKT("<td><b>") + CWKLNG.WKT_(5800) + CWKLNG.NOWKT("</b></td><td><b>") + CWKLNG.WKT_(6174) + CWKLNG.NOWKT("</b></td><td><b>");
            }

            WkHtmlElement html = new WkHtmlElement(m_strHeader);

            if (dataRows == null || dataRows.Length == 0)
            {
                return htmlGenerator.Generate(html, null);
            }

            foreach (DataRow dataRow in dataRows)
            {
                // By InsertList2's column order, index 3 is GEWICHT, 4 is STATUS and 5 is VE_ID,
                // so the second cell shows the weight as a double.
                string strBezeichnung = WkUtil.ToString(dataRow[1]);
                double iAnzahl = WkUtil.ToDouble(dataRow[3]);
                int iStatus = WkUtil.toInt(dataRow[4]);
                string strvereid = WkUtil.ToString(dataRow[5]);

                if (iStatus > 0 && m_bLaden == false)
                {
                    strBezeichnung += CWKLNG.NOWKT("<br>") + TourenUtils.GetStatusBez(iStatus);
                }

                string strTR = CWKLNG.NOWKT("<tr style='text-decoration : none; font-size: ") + iSize + CWKLNG.NOWKT("pt; background-color: #BGCOLOR#'  #INTERNALCLICK(TR)#>");
                strTR = strTR.Replace(htmlGenerator.ClickHashTag, htmlGenerator.InternalClickUrl);
                strTR = strTR.Replace(CWKLNG.NOWKT("#INTERNALKEY#"), WkUtil.ToStringHtmlEncode(strvereid));

                html.Add(strTR);

                // String.Format renders the double with the current culture's number format.
                string cols = String.Format(CWKLNG.NOWKT("<td><b>{0}</b></td><td><b>{1}</b></td></tr>"), strBezeichnung, iAnzahl);

                html.Add(cols);
            }

            return htmlGenerator.Generate(html, null);
        }

        /// <summary>
        /// Opens a new page with the same arguments and hands over the result handler so the caller
        /// still gets the final result, then releases this one.
        /// </summary>
        public override void RefreshDialog()
		{
			// The new page builds its list from the current m_Retouren, so entries just changed
			// show up, and it starts with an empty m_strHeader. The parent's graphics adapter and
			// all the original arguments are passed on.
			CArtikelinformation dlg = new CArtikelinformation(((WkBasicDialog)base.m_Parent).m_GrafikAdapter, base.m_Parent, m_bShowOnly, m_strGestell, m_strVEID, m_iRetourenLfNrOrReasonID, m_Retouren, m_bLaden, m_Context, m_bArtikellisteGesamt);
			dlg.m_ModalEvent = m_ModalEvent;

			// Only the old page is disposed here.
			Dispose();
		}


		private WkDataTable InsertList()
		{
			CDbCursorSql dbc = new CDbCursorSql();

			string SQLString;
			// Every query string selects the same fifteen columns in the same order. GenerateHTML
			// reads them by index, so changing the column list means changing those indices too.
			// The loading queries use the LADEN status and tour position columns.
			if (!string.IsNullOrEmpty(m_strVEID))
			{
				if (m_bLaden == false)
				{
					// When unloading with m_bArtikellisteGesamt, the unit ID is ignored and every
					// unit unloaded at this tour position is listed.
					if (m_bArtikellisteGesamt)
					{
						SQLString = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEBINDE_WERT AS GEBINDE, VE_ANBRUCH AS ANBRUCH, VE_ENTLADEN_STATUS AS STATUS, VE_ID, VE_BARCODE_GESTELL, VE_GEBINDE_WERT, VE_GEBINDE_EINHEIT, VE_GEBINDE_ANZ, VE_PACK_ART, VE_LEERGUT_VERKAUF, VE_LEERGUT_BASIS, VE_ZEICHEN_NR FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}'"), SqlEscape(CBcSetup.Instance.m_strTourPosID));
					}
					else
					{
						SQLString = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEBINDE_WERT AS GEBINDE, VE_ANBRUCH AS ANBRUCH, VE_ENTLADEN_STATUS AS STATUS, VE_ID, VE_BARCODE_GESTELL, VE_GEBINDE_WERT, VE_GEBINDE_EINHEIT, VE_GEBINDE_ANZ, VE_PACK_ART, VE_LEERGUT_VERKAUF, VE_LEERGUT_BASIS, VE_ZEICHEN_NR FROM Versandeinheit WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlEscape(m_strVEID), SqlEscape(CBcSetup.Instance.m_strTourPosID));
					}
				}
				else
				{
					SQLString = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEBINDE_WERT AS GEBINDE, VE_ANBRUCH AS ANBRUCH, VE_LADEN_STATUS AS STATUS, VE_ID, VE_BARCODE_GESTELL, VE_GEBINDE_WERT, VE_GEBINDE_EINHEIT, VE_GEBINDE_ANZ, VE_PACK_ART, VE_LEERGUT_VERKAUF, VE_LEERGUT_BASIS, VE_ZEICHEN_NR FROM Versandeinheit WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"), SqlEscape(m_strVEID), SqlEscape(CBcSetup.Instance.m_strTourPosID));
				}
			}
			else if (m_bLaden == false)
			{
				// Without a unit ID, the same whole-tour query applies when the flag is set;
				// otherwise units are matched by rack barcode.
				if (m_bArtikellisteGesamt)
				{
					SQLString = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEBINDE_WERT AS GEBINDE, VE_ANBRUCH AS ANBRUCH, VE_ENTLADEN_STATUS AS STATUS, VE_ID, VE_BARCODE_GESTELL, VE_GEBINDE_WERT, VE_GEBINDE_EINHEIT, VE_GEBINDE_ANZ, VE_PACK_ART, VE_LEERGUT_VERKAUF, VE_LEERGUT_BASIS, VE_ZEICHEN_NR FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}'"), SqlEscape(CBcSetup.Instance.m_strTourPosID));
				}
				else
				{
					SQLString = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEBINDE_WERT AS GEBINDE, VE_ANBRUCH AS ANBRUCH, VE_ENTLADEN_STATUS AS STATUS, VE_ID, VE_BARCODE_GESTELL, VE_GEBINDE_WERT, VE_GEBINDE_EINHEIT, VE_GEBINDE_ANZ, VE_PACK_ART, VE_LEERGUT_VERKAUF, VE_LEERGUT_BASIS, VE_ZEICHEN_NR FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlEscape(m_strGestell), SqlEscape(CBcSetup.Instance.m_strTourPosID));
				}
			}
			else
			{
				SQLString = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEBINDE_WERT AS GEBINDE, VE_ANBRUCH AS ANBRUCH, VE_LADEN_STATUS AS STATUS, VE_ID, VE_BARCODE_GESTELL, VE_GEBINDE_WERT, VE_GEBINDE_EINHEIT, VE_GEBINDE_ANZ, VE_PACK_ART, VE_LEERGUT_VERKAUF, VE_LEERGUT_BASIS, VE_ZEICHEN_NR FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"), SqlEscape(m_strGestell), SqlEscape(CBcSetup.Instance.m_strTourPosID));
			}

			dbc.Open(SQLString);

			// The query result is read into a table, and the return logic below edits and filters
			// its rows.
			WkDataTable allPacks = dbc.ToDataTable();

			// Without recorded returns and without a filter number the raw query result is shown
			// unchanged.
			if ((m_Retouren == null || m_Retouren.Count == 0) && (m_iRetourenLfNrOrReasonID == 0))
			{
				return allPacks;
			}

			// Clone copies only the column layout, so rows are added back one at a time with
			// ImportRow or NewRow.
			WkDataTable returnTable = (WkDataTable)allPacks.Clone();

			// nur den Datensatz mit der entsprechenden VE anzeigen
			if ((!string.IsNullOrEmpty(m_strVEID)) || (m_iRetourenLfNrOrReasonID == 0))
			{
				// VE-Liste
				foreach (DataRow dr in allPacks.Rows)
				{
					// The check is repeated inside the loop because the outer condition also lets
					// a nonzero number through when a unit ID is set.
					if (m_iRetourenLfNrOrReasonID == 0)
					{
						// Units with no recorded return are copied as they are; units with returns
						// show only what is left after subtracting the returns.
						if (!m_Retouren.Exists((string)dr[CWKLNG.NOWKT("VE_ID")]))
						{
							returnTable.ImportRow(dr);
						}
						else
						{
							// ANBRUCH is turned into an integer string before the compare, so only
							// a value that reads as 0 selects the packaging case.
							string strAnbruch = WkUtil.ToInt(dr[CWKLNG.NOWKT("ANBRUCH")].ToString()).ToString();

							int icountDaten = m_Retouren.Amount((string)dr[CWKLNG.NOWKT("VE_ID")]);
							// iPackSoll starts as the ANZAHL value and is replaced by
							// VE_GEBINDE_ANZ for packaging articles.
							int iPackSoll = WkUtil.toInt(dr[CWKLNG.NOWKT("ANZAHL")]);

							// For packaging articles the remainder is taken from the pack count
							// column, otherwise from the single amount column.
							if (strAnbruch == "0")	//Verpackungsartikel
							{
								icountDaten = m_Retouren.Amount((string)dr[CWKLNG.NOWKT("VE_ID")]);
								iPackSoll = WkUtil.toInt(dr[CWKLNG.NOWKT("VE_GEBINDE_ANZ")]);

								// A unit whose full amount has been returned is left out of the
								// list rather than shown with zero or a negative amount.
								if (iPackSoll > icountDaten)
								{
									dr[CWKLNG.NOWKT("VE_GEBINDE_ANZ")] = (iPackSoll - icountDaten).ToString();
									returnTable.ImportRow(dr);
								}
							}
							else
							{
								icountDaten = m_Retouren.Amount((string)dr[CWKLNG.NOWKT("VE_ID")]);
								// For other articles, ANZAHL is reduced the same way. For example,
								// ANZAHL 10 with 3 returned is listed as 7; with 10 returned, the
								// unit is left out, since 10 is not greater than 10.
								if (iPackSoll > icountDaten)
								{
									dr[CWKLNG.NOWKT("ANZAHL")] = (WkUtil.toInt(dr[CWKLNG.NOWKT("ANZAHL")]) - icountDaten).ToString();
									returnTable.ImportRow(dr);
								}
							}
						}
					}
					else // die Retouren dieser VE-ID anzeigen, die noch nicht storniert sind
					{
						// FilterVEID is given the page's unit ID, not the row's, so this lists the
						// return entries of the requested unit.
						AUFTRAG_MENGEN_AENDERUNG m_ListeDerVE = m_Retouren.FilterVEID(m_strVEID);
						if (m_ListeDerVE == null)
							return returnTable;

						foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in m_ListeDerVE.SortedArray)
						{
							// When loading the number is matched against the return status, when
							// unloading against the running number of the return entry.
							if (m_bLaden)
							{
								// Only positive numbers are compared, so a negative number lists
								// every entry of the unit.
								if (m_iRetourenLfNrOrReasonID > 0)
								{
									if (m_iRetourenLfNrOrReasonID != item.iStatus)
										continue;
								}
							}
							else
							{
								if (m_iRetourenLfNrOrReasonID > 0)
								{
									if (m_iRetourenLfNrOrReasonID != item.iLfNr)
										continue;
								}
							}
								

							// Return rows take article, amount, status, unit ID, rack, pack type
							// and the two empty-goods numbers from the return entry. Description,
							// GEBINDE, ANBRUCH and pack unit come from the database row. Other
							// columns keep their defaults. ANZAHL holds the returned amount, so
							// GenerateHTML shows that amount.
							DataRow returnRow = returnTable.NewRow();

							returnRow[CWKLNG.NOWKT("ARTIKEL")] = item.strArtNr;
							returnRow[CWKLNG.NOWKT("BEZEICHNUNG")] = dr[CWKLNG.NOWKT("BEZEICHNUNG")];
							returnRow[CWKLNG.NOWKT("ANZAHL")] = item.iMenge;
							returnRow[CWKLNG.NOWKT("STATUS")] = item.iStatus;
							returnRow[CWKLNG.NOWKT("VE_ID")] = item.VEID;

                            returnRow[CWKLNG.NOWKT("VE_BARCODE_GESTELL")] = item.strGestell;
                            returnRow[CWKLNG.NOWKT("GEBINDE")] = dr[CWKLNG.NOWKT("GEBINDE")];
                            returnRow[CWKLNG.NOWKT("ANBRUCH")] = dr[CWKLNG.NOWKT("ANBRUCH")];
                            returnRow[CWKLNG.NOWKT("VE_PACK_ART")] = item.packArt;
                            returnRow[CWKLNG.NOWKT("VE_LEERGUT_VERKAUF")] = item.strLeergutArtNrGebindeeinheit;
                            returnRow[CWKLNG.NOWKT("VE_LEERGUT_BASIS")] = item.strLeergutArtNrEinheitimGebinde;
                            returnRow[CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")] = dr[CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")];

                            returnTable.Rows.Add(returnRow);
						}
						// This return ends the loop after the first database row; the return
						// entries are built from that row's description and pack data.
						return returnTable;
					}
				}
			}
			// gesamte VE-Liste zugeordneter VEs (von einem Gestell)
			else
			{
				// With no unit ID and a nonzero number, each rack unit that has returns lists
				// those of its return entries whose status equals the number, in the order of
				// m_Retouren.Daten.
				foreach (DataRow dr in allPacks.Rows)
				{
					if (m_Retouren.Exists((string)dr[CWKLNG.NOWKT("VE_ID")]))
					{
						foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in m_Retouren.Daten)
						{
							if ((m_iRetourenLfNrOrReasonID == item.iStatus) &&
								(item.strVEID == (string)dr[CWKLNG.NOWKT("VE_ID")]))
							{
								DataRow returnRow = returnTable.NewRow();

								returnRow[CWKLNG.NOWKT("ARTIKEL")] = item.strArtNr;
								returnRow[CWKLNG.NOWKT("BEZEICHNUNG")] = dr[CWKLNG.NOWKT("BEZEICHNUNG")];
								returnRow[CWKLNG.NOWKT("ANZAHL")] = item.iMenge;
								returnRow[CWKLNG.NOWKT("STATUS")] = item.iStatus;
								returnRow[CWKLNG.NOWKT("VE_ID")] = item.VEID;

                                returnRow[CWKLNG.NOWKT("VE_BARCODE_GESTELL")] = item.strGestell;
                                returnRow[CWKLNG.NOWKT("GEBINDE")] = dr[CWKLNG.NOWKT("GEBINDE")];
                                returnRow[CWKLNG.NOWKT("ANBRUCH")] = dr[CWKLNG.NOWKT("ANBRUCH")];
                                // Here VE_PACK_ART takes item.MengenEinheit, while the unit branch
                                // above uses item.packArt.
                                returnRow[CWKLNG.NOWKT("VE_PACK_ART")] = item.MengenEinheit;
                                returnRow[CWKLNG.NOWKT("VE_LEERGUT_VERKAUF")] = item.strLeergutArtNrGebindeeinheit;
                                returnRow[CWKLNG.NOWKT("VE_LEERGUT_BASIS")] = item.strLeergutArtNrEinheitimGebinde;
                                returnRow[CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")] = dr[CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")];

								returnTable.Rows.Add(returnRow);
							}
						}
					}
				}
			}

			return returnTable;
		}

		private WkDataTable InsertList1()
		{
			CDbCursorSql dbc = new CDbCursorSql();

			string SQLString;
			// This makes the same unit-or-rack and direction choice as InsertList, without the
			// whole-tour option. Empty RETOURE and RETOURE_REASON columns are selected so counts
			// and reasons can be written into the table. ANZAHL_SOLL repeats VE_PACK_ANZ and is
			// never reduced, so it keeps the target.
			if (!string.IsNullOrEmpty(m_strVEID))
			{
				if (m_bLaden == false)
				{
					SQLString = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEBINDE_WERT AS GEBINDE, VE_ENTLADEN_STATUS AS STATUS,VE_ID, VE_PACK_ART AS PACK_ART, VE_PACK_ANZ AS ANZAHL_SOLL, '' AS RETOURE, '' AS RETOURE_REASON,VE_ZEICHEN_NR FROM Versandeinheit WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlEscape(m_strVEID), SqlEscape(CBcSetup.Instance.m_strTourPosID));
				}
				else
				{
					SQLString = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEBINDE_WERT AS GEBINDE, VE_LADEN_STATUS AS STATUS,VE_ID, VE_PACK_ART AS PACK_ART, VE_PACK_ANZ AS ANZAHL_SOLL, '' AS RETOURE, '' AS RETOURE_REASON,VE_ZEICHEN_NR FROM Versandeinheit WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"), SqlEscape(m_strVEID), SqlEscape(CBcSetup.Instance.m_strTourPosID));
				}
			}
			else if (m_bLaden == false)
			{
				SQLString = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEBINDE_WERT AS GEBINDE, VE_ENTLADEN_STATUS AS STATUS,VE_ID, VE_PACK_ART AS PACK_ART, VE_PACK_ANZ AS ANZAHL_SOLL, '' AS RETOURE, '' AS RETOURE_REASON,VE_ZEICHEN_NR FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlEscape(m_strGestell), SqlEscape(CBcSetup.Instance.m_strTourPosID));
			}
			else
			{
				SQLString = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEBINDE_WERT AS GEBINDE, VE_LADEN_STATUS AS STATUS,VE_ID, VE_PACK_ART AS PACK_ART, VE_PACK_ANZ AS ANZAHL_SOLL, '' AS RETOURE, '' AS RETOURE_REASON,VE_ZEICHEN_NR FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"), SqlEscape(m_strGestell), SqlEscape(CBcSetup.Instance.m_strTourPosID));
			}

			dbc.Open(SQLString);

			WkDataTable allPacks = dbc.ToDataTable();

			// Unlike InsertList, the number does not matter here: with no returns the raw rows are
			// shown even in return-entry mode.
			if ((m_Retouren == null || m_Retouren.Count == 0))
			{
				return allPacks;
			}

			WkDataTable returnTable = (WkDataTable)allPacks.Clone();

			// Retoureliste
			foreach (DataRow dr in allPacks.Rows)
			{
				// Each row takes one of three paths. In normal mode, a unit without returns is
				// copied. In normal mode, a unit with returns gets its count and reduced amount,
				// followed by one row per return entry. In return-entry mode, entries are listed
				// and the method stops.
				if ((m_iRetourenLfNrOrReasonID == 0) &&
					(m_Retouren.Exists((string)dr[CWKLNG.NOWKT("VE_ID")]) == false))
				{
					returnTable.ImportRow(dr);
				}
				else if (m_iRetourenLfNrOrReasonID == 0)
				{
					int icountDaten = m_Retouren.Amount((string)dr[CWKLNG.NOWKT("VE_ID")]);

					if (icountDaten > 0)
					{
						dr[CWKLNG.NOWKT("RETOURE")] = icountDaten.ToString();
					}

					// The return count column is filled before the remainder check, and the unit
					// row stays in the list as long as the returns do not exceed the amount, so a
					// fully returned unit shows with zero.
					if (WkUtil.toInt(dr[CWKLNG.NOWKT("ANZAHL")]) >= icountDaten)
					{
						dr[CWKLNG.NOWKT("ANZAHL")] = (WkUtil.toInt(dr[CWKLNG.NOWKT("ANZAHL")]) - icountDaten).ToString();

						returnTable.ImportRow(dr);
					}

					// Each return entry of the unit becomes its own row after the unit row. It
					// carries the amount in RETOURE and the reason text, and ANZAHL_SOLL is left
					// unset, so GenerateHTML1 shows no target or difference for it.
					AUFTRAG_MENGEN_AENDERUNG m_ListeDerVE = m_Retouren.FilterVEID((string)dr[CWKLNG.NOWKT("VE_ID")]);
					if (m_ListeDerVE != null)
					{
						foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in m_ListeDerVE.Daten)
						{
							DataRow returnRow = returnTable.NewRow();

							returnRow[CWKLNG.NOWKT("RETOURE")] = item.iMenge.ToString();

							returnRow[CWKLNG.NOWKT("BEZEICHNUNG")] = dr[CWKLNG.NOWKT("BEZEICHNUNG")];
							//hier wird nicht angezeigt darum erst gar nicht in die tabelle packen
							if (!m_bLandscape)
							{
								returnRow[CWKLNG.NOWKT("ARTIKEL")] = dr[CWKLNG.NOWKT("ARTIKEL")];
							}

							returnRow[CWKLNG.NOWKT("RETOURE_REASON")] = item.StatusBezeichnung;
							// The status is stored as text here. GenerateHTML1 parses it back and
							// shows the reason only when it is positive.
							returnRow[CWKLNG.NOWKT("STATUS")] = item.iStatus.ToString();
							returnRow[CWKLNG.NOWKT("VE_ID")] = item.VEID;

							returnTable.Rows.Add(returnRow);
						}
					}
				}
				else // die Retouren dieser VE-ID anzeigen, die noch nicht storniert sind
				{
					// Entries come from all of m_Retouren, not filtered by unit. Description,
					// GEBINDE and PACK_ART are taken from the current database row.
					foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in m_Retouren.Daten)
					{
						// A zero or negative number lists every return entry; a positive one lists
						// only the entry with that running number.
						if ((m_iRetourenLfNrOrReasonID <= 0) || (m_iRetourenLfNrOrReasonID == item.iLfNr))
						{
							DataRow returnRow = returnTable.NewRow();

							returnRow[CWKLNG.NOWKT("ARTIKEL")] = item.strArtNr;
							returnRow[CWKLNG.NOWKT("BEZEICHNUNG")] = dr[CWKLNG.NOWKT("BEZEICHNUNG")];
							returnRow[CWKLNG.NOWKT("GEBINDE")] = dr[CWKLNG.NOWKT("GEBINDE")];
							returnRow[CWKLNG.NOWKT("STATUS")] = item.iStatus;
							returnRow[CWKLNG.NOWKT("VE_ID")] = item.VEID;
							returnRow[CWKLNG.NOWKT("RETOURE")] = item.iMenge;
							returnRow[CWKLNG.NOWKT("RETOURE_REASON")] = item.StatusBezeichnung;
							returnRow[CWKLNG.NOWKT("PACK_ART")] = dr[CWKLNG.NOWKT("PACK_ART")];

							returnTable.Rows.Add(returnRow);
						}
					}
					// Like the other list builder, this returns after the first database row, so
					// the rows come from that row only.
					return returnTable;
				}
			}

			return returnTable;
        }

        private WkDataTable InsertList2()
        {
            CDbCursorSql dbc = new CDbCursorSql();

            string SQLString;
            // The same unit-or-rack and direction queries with six columns, including GEWICHT,
            // which GenerateHTML2 reads by index.
            if (!string.IsNullOrEmpty(m_strVEID))
            {
                if (m_bLaden == false)
                {
                    SQLString = String.Format(CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEWICHT AS GEWICHT, VE_ENTLADEN_STATUS AS STATUS, VE_ID FROM Versandeinheit WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlEscape(m_strVEID), SqlEscape(CBcSetup.Instance.m_strTourPosID));
                }
                else
                {
                    SQLString = String.Format(CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEWICHT AS GEWICHT, VE_LADEN_STATUS AS STATUS, VE_ID FROM Versandeinheit WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"), SqlEscape(m_strVEID), SqlEscape(CBcSetup.Instance.m_strTourPosID));
                }
            }
            else if (m_bLaden == false)
            {
                SQLString = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEWICHT AS GEWICHT, VE_ENTLADEN_STATUS AS STATUS, VE_ID FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlEscape(m_strGestell), SqlEscape(CBcSetup.Instance.m_strTourPosID));
            }
            else
            {
                SQLString = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEWICHT AS GEWICHT, VE_LADEN_STATUS AS STATUS, VE_ID FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"), SqlEscape(m_strGestell), SqlEscape(CBcSetup.Instance.m_strTourPosID));
            }

            dbc.Open(SQLString);

            // This list variant shows the raw rows without taking recorded returns into account.
            return dbc.ToDataTable();
        }

		public void OnTextChanged(object sender, EventArgs args)
		{
			// sender is cast to IWkTextWatcher, whose s holds the current search text.
			IWkTextWatcher watcher = (IWkTextWatcher)sender;

			// Nothing happens before the page is built or when the list is empty, so an empty list
			// keeps its header-only view.
			if ((m_ArtInfoListe != null) && (m_ArtInfoListe.Rows.Count > 0) && (m_WebViewListe != null))
			{
				// Makes the LIKE search on article number and description ignore case.
				m_ArtInfoListe.CaseSensitive = false;
				
				DataRow[] dataRows;
				
				if (!string.IsNullOrEmpty(watcher.s))
				{
					// The search text is escaped before it goes into the Select filter, so a quote
					// in it does not end the literal. A match on either the article number or the
					// description keeps the row.
					dataRows = m_ArtInfoListe.Select(CWKLNG.NOWKT("ARTIKEL like '%") + SqlEscape(watcher.s) + CWKLNG.NOWKT("%' OR BEZEICHNUNG like '%") + SqlEscape(watcher.s) + CWKLNG.NOWKT("%'"));
				}
				else
				{
					dataRows = m_ArtInfoListe.Select();
				}

				WkHtmlElement html = new WkHtmlElement("");

                //Bug 8879
                if ((WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO"))
                    ||  (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR"))
                    || (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA"))) 
                {
                    // The company value is read again here and must pick the same generator as
                    // InitializePage, because each generator expects the columns of its own list
                    // builder.
                    html = GenerateHTML(dataRows);
                }
                else if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("HB"))
                {
                    html = GenerateHTML2(dataRows);
                }
                else
                {
                    html = GenerateHTML1(dataRows);
                }

                // The whole web view content is replaced by the regenerated HTML string.
                m_WebViewListe.SetHtml(html.ToHtmlString());
			}
		}

		public void OnClickListItemHTML(object sender, EventArgs args)
		{
			// In display-only mode the list ignores clicks, so no returns can be entered.
			if(m_bShowOnly || m_Context == Context.DisplayOnly)
				return;

			// args is cast directly, so this handler expects WkStringArrEventArgs whose first
			// string is the URL-encoded key from the row tag.
			WkStringArrEventArgs wkStringArrEventArgs = (WkStringArrEventArgs)args;

			string strVEID = WkUtil.URLDecode(wkStringArrEventArgs.StrArray[0]);

			if(string.IsNullOrEmpty(strVEID))
				return;

			// Turning off case sensitivity makes the VE_ID match ignore letter case.
			m_ArtInfoListe.CaseSensitive = false;
			DataRow[] dataRows = m_ArtInfoListe.Select(CWKLNG.NOWKT("VE_ID = '") + SqlEscape(strVEID) + CWKLNG.NOWKT("'"));
			string strArt = string.Empty;

			if(dataRows != null && dataRows.Length > 0)
			{
				// strArt stays empty when no row matches the key; the confirmation text below then
				// shows no article.
				strArt = dataRows[0][CWKLNG.NOWKT("ARTIKEL")].ToString();
			}

            // Only IDs with a "|" after the first character count as individual return entries;
            // plain unit IDs cannot be cancelled from the return list.
            bool bDup = strVEID.IndexOf(CWKLNG.NOWKT("|")) > 0;

			// Stornierung aus Retourenliste
			if (m_iRetourenLfNrOrReasonID != 0)
			{
				if (bDup == false)
					return;

				ShowQuestion(LNG.DE(CWKLNG.WKT_(91241), strArt), delegate(object s1, EventArgs r1)
				{
					m_Retouren.DeleteLfnr(strVEID);

					RefreshDialog();
				},
				delegate(object s2, EventArgs r2)
				{
				});

				return;
			}
			
        //Ende Bug 8879

			// im Kontext "Display" erfolgt kein "ClickListItem"
			if (dataRows == null || dataRows.Length == 0)
				return;

			// Reads VE_GEBINDE_EINHEIT, VE_GEBINDE_ANZ and ANBRUCH, which only InsertList selects,
			// so this handler only fits the InsertList table.
			string strAnzahl = dataRows[0][CWKLNG.NOWKT("ANZAHL")].ToString();
			int iMengeErfasst = 0;
			string strBezeichnung = dataRows[0][CWKLNG.NOWKT("BEZEICHNUNG")].ToString();

			string vegebeh = dataRows[0][CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")].ToString();
			string sAnzahlBruchteil = dataRows[0][CWKLNG.NOWKT("VE_GEBINDE_ANZ")].ToString();

			// Minimum amount passed to the piece dialog.
			int iMinMenge = 1;

			string sReqMengenEinheit = null;
			string sReqMenge2Einheit = null;
					
			// Default prompt with article and description. The variant branch below replaces it
			// with a direction-specific heading.
			string strText = CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(9641)) + CWKLNG.COLONBL + dataRows[0][CWKLNG.NOWKT("ARTIKEL")]?.ToString() + CWKLNG.BL + dataRows[0][CWKLNG.NOWKT("BEZEICHNUNG")]?.ToString() + CWKLNG.CRLF + CWKLNG.CRLF
								   + LNG.DE(CWKLNG.WKT_(83274)) + CWKLNG.COLON;

			int iGebinde = WkUtil.ToInt(dataRows[0][CWKLNG.NOWKT("GEBINDE")].ToString());
			int iAnbruch = WkUtil.ToInt(dataRows[0][CWKLNG.NOWKT("ANBRUCH")].ToString());

			if ((WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO"))
				|| (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR"))
				|| (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA")))
			{
				sReqMengenEinheit = vegebeh;

				// A zero ANBRUCH marks a packaging article: the prompt then uses the pack count
				// column and the pack unit instead of the single amount.
				if (iAnbruch == 0)
				{
					strAnzahl = sAnzahlBruchteil;
				}
				else
				{
					// When ANBRUCH is nonzero, the single amount stays and its unit becomes
					// VE_PACK_ART.
					sReqMengenEinheit = dataRows[0][CWKLNG.NOWKT("VE_PACK_ART")].ToString();
				}

				// The heading text depends on the direction; article and description follow on
				// their own lines.
				if (m_bLaden == true)
				{
					strText = LNG.DE(CWKLNG.WKT_(80564));
				}
				else
				{
					strText = LNG.DE(CWKLNG.WKT_(85853));
				}

				strText += CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(6228)) + CWKLNG.COLONBL + dataRows[0][CWKLNG.NOWKT("ARTIKEL")]?.ToString() + CWKLNG.CRLF;

				strText += LNG.DE(CWKLNG.WKT_(6229)) + CWKLNG.COLONBL + dataRows[0][CWKLNG.NOWKT("BEZEICHNUNG")]?.ToString() + CWKLNG.CRLF;

            }

			// The pack unit comes from TourenUtils by unit ID, not from the table row.
			string sGebEinheit = TourenUtils.GetGebindeEinheit(strVEID);

			// Pack details are only shown for a positive pack size, which also keeps the division
			// and modulo below from dividing by zero.
			if (iGebinde > 0)
			{
				if (string.IsNullOrEmpty(sGebEinheit))
				{
					// Without a stored unit the pack unit falls back to PCE so the text and dialog
					// always have a unit.
					sGebEinheit = CWKLNG.NOWKT("PCE");
				}

				if (iAnbruch == 0)
				{
					if (!string.IsNullOrEmpty(sAnzahlBruchteil))
					{
						strText += LNG.DE(CWKLNG.WKT_(5810)) + CWKLNG.COLONBL;

						// Packaging articles show the VE_GEBINDE_ANZ value formatted in the pack
						// unit.
						strText += WkIsoMasseinheit.ConvertFormatKGM(WkUtil.ToDouble(sAnzahlBruchteil), sGebEinheit) + CWKLNG.BL + WkIsoMasseinheit.IsoToText(sGebEinheit);

					}

				}
				else
				{
					sReqMenge2Einheit = sGebEinheit;

					// Whole packs are the stored count divided by the pack size with integer
					// division; the remainder is shown separately below, e.g. 27 with a pack size
					// of 12 gives 2 packs plus 3.
					iMengeErfasst = WkUtil.ToInt(strAnzahl) / iGebinde;

					strText += LNG.DE(CWKLNG.WKT_(5810)) + CWKLNG.COLONBL;

					if (iMengeErfasst > 0)
					{
						// Whole packs are shown in the pack unit. For units that are not
						// weight-based, the pack size and the requested unit follow in brackets,
						// with a fixed text when no requested unit is set.
						strText += WkIsoMasseinheit.ConvertFormatKGM(iMengeErfasst, sGebEinheit) + CWKLNG.BL + WkIsoMasseinheit.IsoToText(sGebEinheit);

						if (!WkIsoMasseinheit.IsKGM(sGebEinheit))
						{
							strText += CWKLNG.NOWKT("  (") + LNG.DE(CWKLNG.WKT_(82158)) + CWKLNG.COLONBL + iGebinde.ToString() + CWKLNG.BL + (string.IsNullOrEmpty(sReqMengenEinheit) ? CWKLNG.WKT_(26919) : WkIsoMasseinheit.IsoToText(sReqMengenEinheit)) + CWKLNG.NOWKT(")");
						}
					}

					if ((WkUtil.ToInt(strAnzahl) % iGebinde) != 0)
					{
						strText += CWKLNG.BL + (iMengeErfasst > 0 ? CWKLNG.WKT_(30729) : "") + CWKLNG.BL + (WkUtil.ToInt(strAnzahl) % iGebinde).ToString() + CWKLNG.BL
									+ (string.IsNullOrEmpty(sReqMengenEinheit) ? CWKLNG.WKT_(26919) : WkIsoMasseinheit.IsoToText(sReqMengenEinheit));
					}
				}
			}

			// Weight units get the decimal weight dialog; all others get the piece dialog, with a
			// second pack field when a pack unit is set.
			if (WkIsoMasseinheit.IsKGM(sGebEinheit))
			{
				// Weight-based units are stored in thousandths, so the dialog gets the amount
				// divided by 1000, e.g. 2500 is shown as 2.5.
				CMengeEingabeKGM frm = CMengeEingabeKGM.ShowDialog(this.m_GrafikAdapter, this, LNG.DE(CWKLNG.WKT_(80565)), strText, WkUtil.ToInt(strAnzahl) / 1000.0, 0, WkIsoMasseinheit.IsoToText(sGebEinheit));

				frm.DoModalNotBlocking(ProcessMengeEingabe(strVEID, strAnzahl, iMengeErfasst, strArt, strBezeichnung, vegebeh, sReqMengenEinheit, iGebinde, iAnbruch));
			}
			else
			{
				// The piece dialog starts at the listed amount with a minimum of 1. The second
				// field starts at iMengeErfasst with the pack unit, and that unit is only set when
				// ANBRUCH is nonzero and the pack size is positive.
				CMengeEingabe frm = CMengeEingabe.ShowDialog(this.m_GrafikAdapter, this, LNG.DE(CWKLNG.WKT_(80565)), strText, strAnzahl, 0, false, false, false
															, (double)iMinMenge
															, WkIsoMasseinheit.IsoToText(sReqMengenEinheit)
															, iMengeErfasst
															, WkIsoMasseinheit.IsoToText(sReqMenge2Einheit));

				frm.DoModalNotBlocking(ProcessMengeEingabe(strVEID, strAnzahl, iMengeErfasst, strArt, strBezeichnung, vegebeh, sReqMengenEinheit, iGebinde, iAnbruch));
			}
		}

		/// <summary>
		/// Builds the handler that runs after a quantity dialog closes; the arguments are captured
		/// by the delegate, so they keep the values from the click, not from any later refresh.
		/// </summary>
		private IWkModalDlgEventHandler ProcessMengeEingabe(string strVEID, string menge, int menge2, string strArtNr, string artBez, string gebEinheit, string strMengenEinheit, int iGebinde, int iAnbruch)
		{
			return new IWkModalDlgEventHandler(delegate (IWkModalDlg s, WkModalDlgResult r)
			{
				// Any result other than OK returns to the parent with refresh and records nothing.
				if (r.Status != WkModalDlgResult.OK)
				{
					s.ReturnToParent(true);
					return;
				}

				int retourMenge = 0;

				int retourMenge2 = 0;

				// The piece dialog gives a single field and a pack field. The weight dialog gives
				// only a single amount, leaving retourMenge2 at 0.
				if (s is CMengeEingabe)
				{
					CMengeEingabe dialog = (CMengeEingabe)s;

					retourMenge = WkUtil.ToInt(dialog.m_strMenge);

					retourMenge2 = WkUtil.ToInt(dialog.m_strMenge2);
				}

				if (s is CMengeEingabeKGM)
				{
					CMengeEingabeKGM dialog = (CMengeEingabeKGM)s;

					// The weight dialog returns a decimal total, which is stored in thousandths,
					// e.g. 1.25 becomes 1250; the cast drops any fraction below one thousandth.
					retourMenge = (int)(dialog.Summe * 1000.0);
				}

				// Total returned quantity in base units is the single-unit amount plus whole packs
				// times pack size, e.g. 3 units plus 2 packs of 12 gives 3 + 24 = 27.
				int mengekg = retourMenge + (iGebinde * retourMenge2);

				// The bound check runs only when the click showed a pack count (menge2 > 0);
				// without packs the amount entered is not compared with the listed amount.
				if ((menge2 > 0) && (mengekg > WkUtil.toInt(menge)))
				{
					this.ShowInformation(string.Format(CWKLNG.WKT_(84236), mengekg.ToString() + CWKLNG.BL + WkIsoMasseinheit.IsoToText(strMengenEinheit), menge + CWKLNG.BL + WkIsoMasseinheit.IsoToText(strMengenEinheit)) + CWKLNG.BL + CWKLNG.WKT_(84237));

					s.ReturnToParent(true);

					return;
				}

				string strPackArt = null;
				// If a return entry already exists under this key, it is edited instead of a new
				// one being added.
				if (m_Retouren.ExistsLfnr(strVEID, strPackArt))
				{
					// VE enhält die Daten: Versandeinheiten nur komplett für die Retoure speichern
					if (retourMenge == 0)
					{
						// Entering zero removes the entry and closes the page through OnCancel,
						// which reports Cancel to the result handler.
						m_Retouren.DeleteLfnr(strVEID);

						OnCancel(this, EventArgs.Empty);
						return;
					}

					// The stored entry is shifted by the difference between the listed and the
					// newly entered amount, e.g. listed 10 and entered 4 adds -6.
					int iMenge = -((WkUtil.ToInt(menge) - retourMenge));

					m_Retouren.AddLfnr(strVEID, iMenge);

					OnCancel(this, EventArgs.Empty);
				}
				else
				{
					if (retourMenge > 0 || retourMenge2 > 0)
					{
						// When unloading in return-entry mode, a key with no existing entry is
						// still shifted by the difference through AddLfnr, and the page closes.
						if (!m_bLaden && m_iRetourenLfNrOrReasonID > 0)
						{
							int iMenge = -((WkUtil.ToInt(menge) - retourMenge));

							{
								m_Retouren.AddLfnr(strVEID, iMenge);
							}

							OnCancel(this, EventArgs.Empty);

							return;
						}

						// The unit row must still be in the list here; an empty selection would
						// throw at the index below.
						DataRow[] dataRows = m_ArtInfoListe.Select(CWKLNG.NOWKT("VE_ID = '") + SqlEscape(strVEID) + CWKLNG.NOWKT("'"));
						string strBarcodeGestell = (string)dataRows[0][CWKLNG.NOWKT("VE_BARCODE_GESTELL")];

						string packArt = (string)dataRows[0][CWKLNG.NOWKT("VE_PACK_ART")];

						// The OK status defaults to 200 when the setting is missing; the
						// missing-goods status comes from TourenUtils.
						int iStatusOk = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_LADEN"), 200);
						int iStatusFehler = TourenUtils.LadestatusWareNichtVorhanden();

						// Status changes made here use the ZUORD_MANUELL assignment.
						int iZuord = TOURVE_SCANBARCODE.ZUORD_MANUELL;

						if (m_bLaden)
						{
							// Only a return of exactly the listed amount sets the whole unit or
							// rack to the OK load status; any smaller amount is recorded as
							// partial returns and marks the unit, or its rack, with the
							// missing-goods status.
							if (mengekg == WkUtil.toInt(menge))
							{
								// die gesamte VE wird zurückgegeben
								if (string.IsNullOrEmpty(strBarcodeGestell))
								{
									TourenUtils.UpdateVEStatus(strVEID, iStatusOk, m_bLaden, iZuord, "", false);
								}
								else
								{
									TourenUtils.UpdateVEStatus(strBarcodeGestell, iStatusOk, m_bLaden, iZuord, "", true);
								}

								// A full return closes this page through its own ReturnToParent.
								// The partial path below returns from the quantity dialog instead.
								ReturnToParent(true);
							}
							else
							{
								// nur ein Teil der VE wird zurückgegeben
								if (iAnbruch == 0)
								{
									if (retourMenge > 0)
									{
										m_Retouren.Add(retourMenge, packArt, iStatusOk, strVEID, strArtNr);
									}
								}
								else
								{
									if (retourMenge > 0)
									{
										m_Retouren.Add(retourMenge, packArt, iStatusOk, strVEID, strArtNr);
									}

									if (retourMenge2 > 0)
									{
										m_Retouren.Add(retourMenge2, gebEinheit, iStatusOk, strVEID, strArtNr);
									}
								}

                                // Without a rack barcode the unit itself gets the status,
                                // otherwise the rack.
                                if (string.IsNullOrEmpty(strBarcodeGestell))
                                {
                                    TourenUtils.UpdateVEStatus(strVEID, iStatusFehler, m_bLaden, iZuord, "", false);
                                }
                                else
                                {
                                    TourenUtils.UpdateVEStatus(strBarcodeGestell, iStatusFehler, m_bLaden, iZuord, "", true);
                                }

                                s.ReturnToParent(true);
							}
						}
						else
						{
							// Unloading always asks for a return reason first; nothing is recorded
							// if that dialog is not confirmed with OK.
							CRetourenGrund.ShowDialog(this.m_GrafikAdapter, this, strVEID, m_bLaden).DoModalNotBlocking(delegate (IWkModalDlg s1, WkModalDlgResult r1)
							{
								if (r1.Status == WkModalDlgResult.OK)
								{
									// The reason dialog's StatusID becomes the status of the new
									// entries. The split by packaging article is the same as in
									// the loading branch.
									CRetourenGrund dialog = (CRetourenGrund)s1;

									if (iAnbruch == 0)
									{
										if (retourMenge > 0)
										{
											m_Retouren.Add(retourMenge, packArt, dialog.StatusID, strVEID, strArtNr);
										}
									}
									else
									{
										if (retourMenge > 0)
										{
											m_Retouren.Add(retourMenge, packArt, dialog.StatusID, strVEID, strArtNr);
										}

										if (retourMenge2 > 0)
										{
											m_Retouren.Add(retourMenge2, gebEinheit, dialog.StatusID, strVEID, strArtNr);
										}
									}

									s1.ReturnToParent(true);
								}
								else
								{
									s1.ReturnToParent(true);
								}
							});
						}
					}
					else
					{
						// Zero in both fields records nothing and returns to the parent.
						s.ReturnToParent(true);
					}
				}
			});
		}


		public void OnClickListItemHTML1(object sender, EventArgs args)
		{
			// Unlike OnClickListItemHTML, only the DisplayOnly context blocks clicks here;
			// m_bShowOnly alone does not.
			if (m_Context == Context.DisplayOnly)
				return;

			// Event arguments of any other type are ignored.
			if ((args) is WkStringArrEventArgs)
			{

				WkStringArrEventArgs wkStringArrEventArgs = (WkStringArrEventArgs)args;

				string strVEID = WkUtil.URLDecode(wkStringArrEventArgs.StrArray[0]);

				if (string.IsNullOrEmpty(strVEID))
					return;

				// This variant always asks for a plain quantity and stores returns without a pack
				// unit.
				m_ArtInfoListe.CaseSensitive = false;
				DataRow[] dataRows = m_ArtInfoListe.Select(CWKLNG.NOWKT("VE_ID = '") + SqlEscape(strVEID) + CWKLNG.NOWKT("'"));

				// im Kontext "Display" erfolgt kein "ClickListItem"
				if (dataRows == null || dataRows.Length == 0)
					return;

				string strAnzahl = dataRows[0][CWKLNG.NOWKT("ANZAHL")].ToString();

				// Return rows have no amount of their own, so their return count is offered
				// instead.
				if (string.IsNullOrEmpty(strAnzahl))
				{
					strAnzahl = dataRows[0][CWKLNG.NOWKT("RETOURE")].ToString();
				}

				string strArt = dataRows[0][CWKLNG.NOWKT("ARTIKEL")].ToString();

				// The prompt shows article and description, and the dialog starts at the listed
				// amount or the return count.
				CMengeEingabe.ShowDialog(this.m_GrafikAdapter, this, LNG.DE(CWKLNG.WKT_(80565)), CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(9641)) + CWKLNG.COLONBL + dataRows[0][CWKLNG.NOWKT("ARTIKEL")]?.ToString() + CWKLNG.BL + dataRows[0][CWKLNG.NOWKT("BEZEICHNUNG")]?.ToString() + CWKLNG.CRLF + CWKLNG.CRLF
								 + LNG.DE(CWKLNG.WKT_(83274)) + CWKLNG.COLON, strAnzahl, 0, false, false).DoModalNotBlocking(new IWkModalDlgEventHandler(delegate (IWkModalDlg s, WkModalDlgResult r)
							 {
								 if (r.Status != WkModalDlgResult.OK)
								 {
									 s.ReturnToParent(true);
									 return;
								 }

								 CMengeEingabe dialog = (CMengeEingabe)s;

								 string strPackArt = null;
								 // Edits follow the same rule as ProcessMengeEingabe: zero deletes
								 // the entry, and any other amount shifts it by entered minus
								 // listed. For example, listed 5 and entered 2 adds -3.
								 if (m_Retouren.ExistsLfnr(strVEID, strPackArt))
								 {
									 // hier nicht mit true retour sondern exit
									 if (WkUtil.ToInt(dialog.m_strMenge) == 0)
									 {
										 m_Retouren.DeleteLfnr(strVEID);

										 OnCancel(this, EventArgs.Empty);
										 return;
									 }

									 int iMenge = -(WkUtil.ToInt(strAnzahl) - WkUtil.ToInt(dialog.m_strMenge));

									 m_Retouren.AddLfnr(strVEID, iMenge);

									 OnCancel(this, EventArgs.Empty);
								 }
								 else
								 {
									 int retourMenge = WkUtil.ToInt(dialog.m_strMenge);

									 if (retourMenge > 0)
									 {
										 // In return-entry mode, a key with no existing entry is
										 // shifted by the difference in both directions, since no
										 // direction check is made here.
										 if (m_iRetourenLfNrOrReasonID > 0)
										 {
											 int iMenge = -(WkUtil.ToInt(strAnzahl) - WkUtil.ToInt(dialog.m_strMenge));

											 {
												 m_Retouren.AddLfnr(strVEID, iMenge);
											 }

											 OnCancel(this, EventArgs.Empty);

											 return;
										 }

										 // Otherwise a reason is asked for, with loading passed as
										 // false. On OK, one entry with an empty pack unit and the
										 // reason's StatusID is added.
										 CRetourenGrund.ShowDialog(this.m_GrafikAdapter, this, strVEID, false).DoModalNotBlocking(new IWkModalDlgEventHandler(delegate (IWkModalDlg s1, WkModalDlgResult r1)
										 {
											 if (r1.Status == WkModalDlgResult.OK)
											 {
												 CRetourenGrund dialog1 = (CRetourenGrund)s1;

												 m_Retouren.Add(retourMenge, "", dialog1.StatusID, strVEID, strArt);

												 s1.ReturnToParent(true);
											 }
											 else
											 {
												 s1.ReturnToParent(true);
											 }
										 }));
									 }
									 else
									 {
										 s.ReturnToParent(true);
									 }
								 }
							 }));
			}
			return;
		}

		private void OnRetourenLoeschen(object sender, EventArgs args)
		{
			// Clearing only runs when the list has rows; after confirming, every return entry of
			// the listed units is removed and the page is rebuilt.
			if(m_ArtInfoListe == null || m_ArtInfoListe.Count() == 0)
				return;

			ShowQuestion(LNG.DE(CWKLNG.WKT_(91242)), delegate(object s1, EventArgs r1)
			{
				//Antwort lautet JA
				foreach (DataRow dataRow in m_ArtInfoListe.Rows)
				{
					// The keys passed to DeleteLfnr are the VE_ID values of the listed rows, which
					// in return-entry mode are the entries' own IDs.
					string strVEID = (string)dataRow[CWKLNG.NOWKT("VE_ID")];

					m_Retouren.DeleteLfnr(strVEID);
				}
				RefreshDialog();
			},
			delegate(object s2, EventArgs r2)
			{
                //Antwort lautet NEIN
            });
		}

		// Gesamtstorno der Gesamtmenge eines Gestells bzw. einer VE
		private void OnGesamtstorno(object sender, EventArgs args)
		{
			DataRow[] dataRows;

			// Without a rack the single unit is cancelled, otherwise all units of the rack.
			if (string.IsNullOrEmpty(m_strGestell))
			{
				dataRows = m_ArtInfoListe.Select(CWKLNG.NOWKT("VE_ID = '") + SqlEscape(m_strVEID) + CWKLNG.NOWKT("'"));
			}
			else
			{
				dataRows = m_ArtInfoListe.Select(CWKLNG.NOWKT("VE_BARCODE_GESTELL = '") + SqlEscape(m_strGestell) + CWKLNG.NOWKT("'"));
			}

			if(dataRows == null || dataRows.Length == 0)
				return;

			// The reason dialog gets the article number of the first matching row.
			CRetourenGrund.ShowDialog(this.m_GrafikAdapter, this, WkUtil.ToString(dataRows[0][CWKLNG.NOWKT("ARTIKEL")]), m_bLaden).DoModalNotBlocking(new IWkModalDlgEventHandler(delegate(IWkModalDlg s, WkModalDlgResult r)
			{
				if(r.Status == WkModalDlgResult.OK)
				{
					CRetourenGrund dialog = (CRetourenGrund)s;

					int iZuord = TOURVE_SCANBARCODE.ZUORD_MANUELL;

					// Setzen des Status für die Gesamtmenge
					if (m_bLaden)
					{
						// eine einzelne VE wird storniert
						if (string.IsNullOrEmpty(m_strGestell))
						{
							// For a single unit when loading, its return entries are removed
							// through Delete before its status is set to the chosen reason.
							m_Retouren.Delete(m_strVEID);
							TourenUtils.UpdateVEStatus(m_strVEID, dialog.StatusID, m_bLaden, iZuord, "", false);
						}
						// alle VEs eines Gestells stornieren
						else
						{
							// For a rack, the status is set through the rack barcode with the rack
							// flag, and return entries are not touched.
							TourenUtils.UpdateVEStatus(m_strGestell, dialog.StatusID, m_bLaden, iZuord, "", true);
						}
					}
					// Entladen
					else
					{
						// alle VEs eines Gestells stornieren
						CEntladen.SetRetourenStatusEntladen(string.IsNullOrEmpty(m_strGestell) ? m_strVEID : m_strGestell, dataRows, dialog.StatusID);

						// After CEntladen records the reason for the selected rows, the unit or
						// rack gets the unloading OK status, 100 unless configured otherwise.
						int iStatusEntladenOk = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_ENTLADEN"), 100);

						TourenUtils.UpdateVEStatus(string.IsNullOrEmpty(m_strGestell) ? m_strVEID : m_strGestell, iStatusEntladenOk, m_bLaden, iZuord, "", !string.IsNullOrEmpty(m_strGestell), 0);
					}
				}

				// The page closes whether or not a reason was chosen.
				OnCancel(this, EventArgs.Empty);
			}));
		}

		private void OnOk(object sender, EventArgs args)
		{
			CDbCursorSql dbc = new CDbCursorSql();

			string SQLString;

			// Confirming sets every unit of the rack for this tour position to the configured OK
			// status, 200 for loading and 100 for unloading unless set otherwise.
			if (m_bLaden == false)
			{
				SQLString = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ID,VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEBINDE_WERT AS GEBINDE, VE_ANBRUCH AS ANBRUCH, VE_ENTLADEN_STATUS AS STATUS FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}' "), SqlEscape(m_strGestell), SqlEscape(CBcSetup.Instance.m_strTourPosID));
			}
			else
			{
				SQLString = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ID,VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEBINDE_WERT AS GEBINDE, VE_ANBRUCH AS ANBRUCH, VE_LADEN_STATUS AS STATUS FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}' "), SqlEscape(m_strGestell), SqlEscape(CBcSetup.Instance.m_strTourPosID));

			}

			dbc.Open(SQLString);

			// Each unit from the query gets the status in turn; an empty result goes straight to
			// reporting.
			if (dbc.MoveFirst())
			{
				int iZuord = TOURVE_SCANBARCODE.ZUORD_MANUELL;

				int iStatus;

				if (m_bLaden)
				{
					iStatus = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_LADEN"), 200);
				}
				else
				{
					iStatus = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_ENTLADEN"), 100);
				}

				do
				{
					TourenUtils.UpdateVEStatus(dbc.GetString(CWKLNG.NOWKT("VE_ID")), iStatus, m_bLaden, iZuord, "", false);

				} while (dbc.MoveNext());
			}

            // Unnötige Rückgabe an Menüpunkte vermeiden.
            if (m_ModalEvent == null)
            {
                // Without a result handler, an error with the class name is shown and the page
                // returns to the parent without refresh.
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                // With a handler, Ok is reported before the page is disposed.
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            Dispose();
        }

        public void OnOkEmptyList(object sender, EventArgs args)
        {
            // Only unloading with a rack barcode changes a status here; loading or a single unit
            // only reports the result.
            int iStatusEntladenOk = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_ENTLADEN"), 100);

            if (!m_bLaden)
            {
                if (!string.IsNullOrEmpty(m_strGestell))
                {
                    int iZuordOk = TOURVE_SCANBARCODE.ZUORD_MANUELL;
                    // A zero return number sets the rack back to unloaded OK, otherwise its status
                    // is reset to 0.
                    if (m_iRetourenLfNrOrReasonID == 0)//Bei Verkaufsware den Status wieder auf entladen OK setzen
                    {
                        TourenUtils.UpdateVEStatus(m_strGestell, iStatusEntladenOk, m_bLaden, iZuordOk, "", true);
                    }
                    else
                    {
                        TourenUtils.UpdateVEStatus(m_strGestell, 0, m_bLaden, iZuordOk, "", true);
                    }
                }
            }

            // Unnötige Rückgabe an Menüpunkte vermeiden.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                // Cancel is reported even after the rack status has been set.
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }

            Dispose();
        }

        /// <summary>
        /// Besides the menu, the quantity callbacks call this to close the page after editing
        /// return entries.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
		{
            // Unnötige Rückgabe an Menüpunkte vermeiden.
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

		#region IWkModalDlg Members

		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			// The explicit interface member forwards to the base class, so dialogs that call
			// ReturnToParent through IWkModalDlg reach the page's base behaviour.
			return base.ReturnToParent(refreshDialog);
		}

		#endregion

		/// <summary>
		/// Hides the on-screen keyboard.
		/// </summary>
		private void wt(object s, EventArgs r)
		{
			this.m_GrafikAdapter.GetKbdManager().HideSoftKbd();
		}

	}
}
