/*
 * Shows the open stops of the current tour that take back empties for one manager as a tappable
 * HTML table, and reports the chosen stop to the caller through a modal callback. The constructor
 * stores the manager number, the manager kind and an optional stop to leave out, then builds the
 * page; InsertList runs the joined query, and each row becomes an item whose key is
 * "number::kind::stopID". A tap decodes and splits that key into Nummer, Art and TourPosID, then
 * DialogBeenden reports Ok. DoModalNotBlocking must set the callback before the user acts; without
 * it an error is shown and control returns to the parent. RefreshDialog builds a new instance with
 * the same filter values and the same callback.
 */
using System;
using System.Data;
using System.Text;
using DialogUtilities;
using JalreRio;
using PageBase;
using Interfaces;

namespace BusinessLogik
{
	/// <summary>
	/// Picker for a tour stop that takes back empties for a given manager; returns Nummer, Art and
	/// TourPosID.
	/// </summary>
	public class LeergutAbladeStellen : PrabordBasePage, IWkModalDlg
	{
		public string Nummer { get; private set; }
		public string Art { get; private set; }
		public string TourPosID { get; private set; }
		string m_strVerwalterNummer;
		string m_strVerwalterArt;
		/// <summary>
		/// Optional TOURPOS_ID to leave out of the list; null or empty adds no extra condition to
		/// the query.
		/// </summary>
		string m_strExcludedTp;

		/// <summary>
		/// Separator inside item keys; the parsing skips it with delimIdx + 2, so it must stay two
		/// characters long.
		/// </summary>
		readonly string DelimNrArt = CWKLNG.NOWKT("::");

		private IWkModalDlgEventHandler m_ModalEvent;

		public static LeergutAbladeStellen ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string VerwalterNummer, string VerwalterArt, string strExcludedTp) 
		{
			return new LeergutAbladeStellen(grafikAdapter, parent, VerwalterNummer, VerwalterArt, strExcludedTp);
		}

		/// <summary>
		/// Overload with no stop to leave out; it passes null, so InsertList adds no exclusion
		/// condition.
		/// </summary>
		public static LeergutAbladeStellen ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string VerwalterNummer, string VerwalterArt)
		{
			return ShowDialog(grafikAdapter, parent, VerwalterNummer, VerwalterArt, null);
		}

        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }
		/// <summary>
		/// The filter values are stored before InitializePage because the page runs its query
		/// during construction.
		/// </summary>
		public LeergutAbladeStellen(IWkGrafik grafikAdapter, IWkBasicDialog parent, string VerwalterNummer, string VerwalterArt, string strExcludedTp) : 
			base(700, grafikAdapter, parent, false)
		{
			m_strVerwalterNummer = VerwalterNummer;
			m_strVerwalterArt = VerwalterArt;
			m_strExcludedTp = strExcludedTp;
			InitializePage();
		}

		/// <summary>
		/// The open stops of this tour that take the manager's empties, as an HTML list; a tap
		/// sends "number::kind::stop" to OnClickListItemHTML.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel(string.Empty);
			AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
			AddMenueBarSpace(0.7, 0.5);
			AddMenueBarItem(PrabordIcons.IDI_PHONE_CALL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_TELEFONSUPPORT_12184), new EventHandler(OnDispoAnrufen));
			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
			SetHeader();

			int textsize = WkEnvironment.Instance.PreferredTextSizeWebView;
			WkHtmlTableGenerator htmlGenerator = new WkHtmlTableGenerator(CWKLNG.NOWKT("<html><head><meta charset=\"utf-8\">\r\n"), CWKLNG.NOWKT("</body></html>"), CWKLNG.NOWKT("width='100%' border='0' cellpadding='1' cellspacing='0'"));
			WkHtmlElement mlist = new WkHtmlElement(string.Empty);
			foreach (DataRow row in InsertList().Rows)
			{
				// Example: KD_NR 4711, KD_ART 2 and TOURPOS_ID 15 give the key "4711::2::15",
				// which OnClickListItemHTML splits back into its three parts.
				string itemKey = row[CWKLNG.NOWKT("KD_NR")] + DelimNrArt + row[CWKLNG.NOWKT("KD_ART")] + DelimNrArt + row[CWKLNG.NOWKT("TOURPOS_ID")];
				mlist.Add(MakeItem(textsize, htmlGenerator, itemKey,
					row[CWKLNG.NOWKT("KD_NR")] + CWKLNG.BL + row[CWKLNG.NOWKT("KD_NAME")],
					row[CWKLNG.NOWKT("KD_PLZ")] + CWKLNG.BL + row[CWKLNG.NOWKT("KD_ORT")]));
			}
			AddWebView(CWKLNG.NOWKT("IDC_LEERGUTABLADESTELLEN"), BelowPreviousElement, WkElementProperties.CreateSize(), htmlGenerator.Generate(mlist), new WkEventHandler(OnClickListItemHTML));
			ResumePageLayout(RootElement);
		}

		/// <summary>
		/// Doubles single quotes so values stay inside the quoted SQL literals; null passes through
		/// unchanged.
		/// </summary>
		static string SqlText(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Dials the configured support number unless the tour vehicle has a non-empty remark,
		/// which then replaces it.
		/// </summary>
		public void OnDispoAnrufen(object sender, EventArgs args)
		{
			string strDispoNr = WkSessionData.Instance.INI_Ablauf.GetString(
										CWKLNG.NOWKT("Telefon"),
										CWKLNG.NOWKT("TelefonSupport"),
										String.Empty);

			//Fahrzeugnummer in der Tour
			if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strFahrzeug))
			{
				// The vehicle ID goes through SqlText because it sits inside a quoted literal.
				string strSqlAbstellorteZwispTransp = string.Format(CWKLNG.NOWKT("SELECT FAHRZEUG_BEMERKUNG FROM Fahrzeug WHERE FAHRZEUG_ID = '{0}'"), SqlText(CBcSetup.Instance.m_strFahrzeug));
				using(CDbCursorSql cursor = new CDbCursorSql())
				{
					cursor.Open(strSqlAbstellorteZwispTransp);
					if(cursor.MoveFirst())
					{
						string fahrzBemerkung = cursor.GetString(CWKLNG.NOWKT("FAHRZEUG_BEMERKUNG"));

						if (!String.IsNullOrEmpty(fahrzBemerkung))
						{
							strDispoNr = fahrzBemerkung;
						}
					}
				}
			}

			// Trimmed because the number may come from a free-text remark.
			MobileMain.GetOsAdapter().StartPhone(strDispoNr.Trim());
		}

		/// <summary>
		/// Builds one table row: the first text becomes the upper line and the second text the
		/// lower line, separated by a line break.
		/// </summary>
		private static String MakeItem(int textsize, WkHtmlTableGenerator htmlGenerator,   string itemKey, string LGAS_KD_NR_LGAS_KD_ART, string LGAS_KD_PLZ_LGAS_KD_ORT)
		{
			// #BGCOLOR# and the click tag are placeholders filled by the HTML generator; the key
			// is HTML-encoded.
			string row = CWKLNG.NOWKT("<tr style='text-decoration : none; font-size: " + textsize.ToString() + CWKLNG.NOWKT("pt; background-color: #BGCOLOR#'  #INTERNALCLICK(TR)#>"))
				.Replace(htmlGenerator.ClickHashTag, htmlGenerator.InternalClickUrl)
				.Replace(CWKLNG.NOWKT("#INTERNALKEY#"), WkUtil.ToStringHtmlEncode(itemKey));
											 
			row += String.Concat(CWKLNG.NOWKT("<td>"), LGAS_KD_NR_LGAS_KD_ART, CWKLNG.NOWKT("<br/>") ,
				LGAS_KD_PLZ_LGAS_KD_ORT, 
				CWKLNG.NOWKT("</td></tr>\r\n"));

			return row;
		}

		public void OnClickListItemHTML(object sender, EventArgs args)
		{
			if (args is WkStringArrEventArgs)
			{
				WkStringArrEventArgs eh = (WkStringArrEventArgs)args;

				Nummer = string.Empty;
				Art = string.Empty;

				//Nr::Art::TourPosID
				var itemKey = WkUtil.URLDecode(eh.StrArray[0]);
				if (!string.IsNullOrEmpty(itemKey))
				{
					// Trace for "4711::2::15": delimIdx is 4, so Nummer is "4711" and Art is
					// "2::15"; the second split sets TourPosID to "15" and cuts Art down to "2".
					int delimIdx = itemKey.IndexOf(DelimNrArt);
					Nummer = itemKey.Substring(0, delimIdx);
					Art = itemKey.Substring(delimIdx + 2);
					delimIdx = Art.IndexOf(DelimNrArt);
					TourPosID = Art.Substring(delimIdx + 2);
					Art = Art.Substring(0, delimIdx);
				}

				// Reached even with an empty key, which returns Ok with empty Nummer and Art.
				DialogBeenden(sender, args);
			}
		}

		public override void RefreshDialog()
		{
            // The callback is captured so that the new instance reports to the same handler as
            // this one.
            var modalDlg = this.m_ModalEvent;
            var dialog = LeergutAbladeStellen.ShowDialog(((CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, m_strVerwalterNummer, m_strVerwalterArt, m_strExcludedTp);
            dialog.DoModalNotBlocking(modalDlg);
        }

		private WkDataTable InsertList()
		{
			string strSql;
			
			// TOURPOS_LFNR is read only for the ordering; the KD_* aliases are the column names
			// that InitializePage reads.
			strSql = CWKLNG.NOWKT("SELECT TOURPOS_ID, TOURPOS_LFNR, TOURPOS_KDNR AS KD_NR, TOURPOS_KD_ART AS KD_ART, TOURPOS_NAME1 AS KD_NAME, TOURPOS_PLZ AS KD_PLZ, TOURPOS_ORT AS KD_ORT FROM Leergutabladestellen,Tourstation ");
			// Only open stops (status 0) of the current tour whose customer is listed as a
			// drop-off point for this manager.
			strSql += string.Format(CWKLNG.NOWKT("WHERE TOURPOS_TOURID = '{0}' AND TOURPOS_STATUS = 0 AND TOURPOS_KDNR = LGAS_KD_NR AND TOURPOS_KD_ART = LGAS_KD_ART "), SqlText(CBcSetup.Instance.m_strTourID));
			strSql += string.Format(CWKLNG.NOWKT("AND LGAS_VW_NR = '{0}' AND LGAS_VW_ART = '{1}' "), SqlText(m_strVerwalterNummer), SqlText(m_strVerwalterArt));
			// An optional stop ID, typically the current one, is left out of the list.
			if (!string.IsNullOrEmpty(m_strExcludedTp))
			{
				strSql += string.Format(CWKLNG.NOWKT(" AND TOURPOS_ID <> '{0}' "), SqlText(m_strExcludedTp));
			}			
			// Stops come in tour sequence order, and ties are ordered by drop-off point name.
			strSql += CWKLNG.NOWKT(" ORDER BY TOURPOS_LFNR, LGAS_KD_NAME");


            // The cursor is disposed when the block ends, after ToDataTable has produced the
            // returned table.
            using (var dbCursor = new CDbCursorSql())
            {
                dbCursor.Open(strSql);
                return dbCursor.ToDataTable();
            }
        }

		/// <summary>
		/// The Ok button finishes with Ok without setting Nummer, Art or TourPosID, so they keep
		/// any earlier values, or null if no item was tapped.
		/// </summary>
		public void OnOk(object sender, EventArgs e)
		{
			DialogBeenden(sender, e);
		}

		public void DialogBeenden(object sender, EventArgs e)
		{
			// The keyboard is hidden before returning in both branches.
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Ok);
			}
			// Disposed after the callback or the return to the parent, in both branches.
			this.Dispose();
		}

		/// <summary>
		/// Reports Cancel, leaving Nummer, Art and TourPosID untouched, and then disposes the page.
		/// </summary>
		public override void OnCancel(object sender, EventArgs args)
		{

			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			}
			this.Dispose();
		}

		/// <summary>
		/// The explicit interface implementation forwards to the base page, so IWkModalDlg callers
		/// get the same return behaviour.
		/// </summary>
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return base.ReturnToParent(refreshDialog);
		}
	}
}
