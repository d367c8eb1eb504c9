/*
 * Shows the shipping units loaded at one tour stop as a tappable web-view list. From it the user
 * can open a unit, add a new load order for another stop of the same tour, or mark the stop's
 * loading task as done. The constructor stores its arguments and calls InitializePage, which gets
 * its rows from InsertList; InsertList reads them through GetLadenSortDaten and GetLadenSortDaten1
 * and renders status text and icons with Translate and Lademittel_ToImageConverter. The new-order
 * path chains several non-blocking dialogs whose callbacks end in NeuenAuftragAnlegen. A static
 * tour-stop ID shared by all instances records which stop was completed, and Finished combines it
 * with the open-row count from the last list build.
 */
using System;
using Interfaces;
using PageBase;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using JalreRio;
using static BusinessLogik.CLaden;

namespace BusinessLogik
{
	/// <summary>
	/// A page that also acts as a modal dialog and as a tab page. Callers either use ShowDialog and
	/// chain DoModalNotBlocking, or a tab holder swaps instances through SelectThis. A refresh
	/// builds a new instance rather than updating this one.
	/// </summary>
	public  class CLadenTHM: ObdemexBasePage, IWkModalDlg, IWkProcTabPage, IWkTabPage, IWkBasicDialog
	{
		/// <summary>
		/// Number of rows with load status 0 found by the last InsertList call. It is set once per
		/// InitializePage and read by Finished.
		/// </summary>
		private int OffenCount;
		private TourRessourcenHandler ressourcenIst;
		/// <summary>
		/// Only constructs the page, which lays itself out in the constructor. The result handler
		/// is attached afterwards by chaining DoModalNotBlocking, as RefreshDialog does.
		/// </summary>
		public static CLadenTHM ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tabName, bool showOnly, string strTourPosID, TourRessourcenHandler ressourcen)
		{
			CLadenTHM dlg = new CLadenTHM(
				  grafikAdapter, parent, tabName, showOnly, strTourPosID, ressourcen);
			return dlg;
		}
		public string TabName { get; private set; }
		/// <summary>
		/// Result callback set by DoModalNotBlocking. OnCancel and the done button invoke it, and
		/// RefreshDialog and SelectThis pass it on to the replacement page; when it is null, both
		/// handlers show an error and return to the parent instead.
		/// </summary>
		private IWkModalDlgEventHandler m_ModalEvent;
		private CLaden.AnzeigeModusListe m_eAnzeigeModusListe = CLaden.AnzeigeModusListe.eKundenbezug;
		private bool bShowEmpfaenger = true;
		/// <summary>
		/// -1 when no pool number is current. It is passed to CLadeMittelBearbStd when an order is
		/// created and set back to -1 after the task is done.
		/// </summary>
		private int m_iCurrentTmpool_nr = -1;
		/// <summary>
		/// Static, so it is shared by every instance: only one tour stop at a time counts as
		/// processed, and marking another stop replaces it.
		/// </summary>
		private static string m_strProcessedTourposID = null;

		/// <returns>Ob die Seite fertig ist, dh der Bezirk schon geladen wurde</returns>
		public static bool IsProcessed(string strTourPosID)
		{
			// Plain string equality. While nothing is marked the field is null, so only a null
			// argument matches.
			return m_strProcessedTourposID == strTourPosID;
		}
		public static void ClearProcessedTourposID()
		{
			m_strProcessedTourposID = null;
		}

		void SetProcessed()
		{
			m_strProcessedTourposID = m_strTourPosID;
		}

		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			// Stores the callback and returns at once; the page was already built by the
			// constructor, so nothing waits here.
			m_ModalEvent = weiter;
			return this;
		}

		private bool m_bShowOnly;
		private string m_strTourPosID;
		public CLadenTHM(IWkGrafik grafikAdapter,
						  IWkBasicDialog parent,
						  string tabName,
						  bool showOnly,
						  string strTourPosID,
						  TourRessourcenHandler ressourcen)
			: base(0, grafikAdapter, parent, false)
		{
			TabName = tabName;
			ressourcenIst = ressourcen;
			m_bShowOnly = showOnly;
			m_strTourPosID = strTourPosID;
			// Layout runs inside the constructor, so every field read by InitializePage and
			// InsertList must be assigned before this call.
			InitializePage();
		}

		/// <summary>
		/// The load carrier list IDC_LADEN as a web view (a tap sends the unit id to
		/// OnClickListItemHTML), the done button and the menu for a new order and for all tabs.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel(TabName);

			AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
			AddMenueBarSpace(0.2, 0.1);
			// Read-only pages get no done button, no header and no new-order item, and
			// OnClickListItemHTML ignores taps on them.
			if (!m_bShowOnly)
			{
				AddTopButton(LNG.DE(CWKLNG.WKT_(9766)), new WkEventHandler(DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe), true);
				SetHeader();
				AddMenueBarItem(PrabordIcons.IDI_NEU, VISIBLE, CWKLNG.NOWKT("OnNeuerAuftrag"), new EventHandler(OnNeuerAuftrag));
			}
			AddMenueBarItem(PrabordIcons.IDI_DETAILS, VISIBLE, CWKLNG.NOWKT("OnAlleRegisterAnzeigen"), new EventHandler(OnAlleRegisterAnzeigen));

			int iOffen;
			// InsertList also reports how many units are still open; Finished relies on this
			// count.
			WkDataTable dt = InsertList(out iOffen);
			OffenCount = iOffen;
			// VE_ID is the value sent with a tap; OnClickListItemHTML reads it back as the first
			// string of the event args.
			IWkListAdapter<DataRow> rows = CreateDataRowList(dt, new WkEventHandler(OnClickListItemHTML), new string[] { CWKLNG.NOWKT("VE_ID") });
			AddIconListView(CWKLNG.NOWKT("IDC_LADEN"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(TabName), rows,
				new WkEventHandler(OnClickListItemHTML), CWKLNG.NOWKT("VE_ID"), CWKLNG.NOWKT("VE_LADEN_STATUS"), CWKLNG.NOWKT("TEXT"));

			ResumePageLayout(RootElement);
		}

		public bool Finished()
		{
			// True only when this stop was marked processed and the last list build found no unit
			// with status 0. For example, a processed stop with two open units still gives false.
			return IsProcessed(m_strTourPosID) && !(OffenCount > 0);
		}

		#region BCHandler


		/// <summary>
		/// Cache for Translate, keyed by language, ':' and status number. It lives as long as this
		/// page instance.
		/// </summary>
		Hashtable TranslateStatus = new Hashtable();



		public void OnClickListItemHTML(object sender, EventArgs args)
		{
			if (m_bShowOnly) { return; }

			// VE aus Liste ausgewählt
			if (args is WkStringArrEventArgs)
			{
				// The value arrives URL-encoded. An empty ID ends the handler without opening any
				// dialog.
				string strVE_ID = WkUtil.URLDecode(((WkStringArrEventArgs)args).StrArray[0]);
				if (string.IsNullOrEmpty(strVE_ID)) { return; }

				selected_VE_ID = strVE_ID;

				string strSortiment = string.Empty;
				string strSortimentBez = string.Empty;
				string strEmpfaenger = string.Empty;

				// Reads the unit's resource code, which is turned into a display name for the
				// follow-up dialog.
				string strSql = string.Format(CWKLNG.NOWKT("SELECT VE_MW_HG, VE_WAREN_BEZEICHNUNG, VE_ID_TOURPOS_ENTLADEN FROM Versandeinheit WHERE VE_ID='{0}'"), PrabordDB.SqlEscape(strVE_ID));

				using (CDbCursorSql csql = new CDbCursorSql())
				{
					csql.Open(strSql);
					if (csql.MoveFirst())
					{
						strSortimentBez = TourRessourcenHandler.GetRessourcenBezeichung(csql.GetInt(CWKLNG.NOWKT("VE_MW_HG")));
						strEmpfaenger = csql.GetString(CWKLNG.NOWKT("VE_WAREN_BEZEICHNUNG"));
						string VE_TOURPOS_ID_entladen = csql.GetString(CWKLNG.NOWKT("VE_ID_TOURPOS_ENTLADEN"));
					}
				}

				strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ID FROM Versandeinheit WHERE VE_LADEN_STATUS != 0 AND VE_ID_TOURPOS_LADEN = '{0}'"), PrabordDB.SqlEscape(CBcSetup.Instance.m_strTourPosID));
				using (CDbCursorSql csql = new CDbCursorSql())
				{
					csql.Open(strSql);
					csql.MoveFirst();
				}


				// Cancel returns without a refresh; any other result passes refreshDialog = true
				// to ReturnToParent.
				CLademittel_2Dlg.ShowDialog(m_GrafikAdapter, this, false, strVE_ID, strSortimentBez).DoModalNotBlocking((s, r) =>
				{
					if (r.Status == WkModalDlgResult.CANCEL)
					{
						s.ReturnToParent(false);
					}
					else
					{
						var dlg = (CLademittel_2Dlg)s;
						s.ReturnToParent(true);
					}
				});
			}
		}

		public override void RefreshDialog()
		{
			IWkModalDlgEventHandler ev = m_ModalEvent;
			// Builds a fresh page with the same arguments and hands it the stored callback, so the
			// list is read again from the database. The cast requires the parent to be a CMDEPage.
			ShowDialog(((CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, TabName, m_bShowOnly, m_strTourPosID, ressourcenIst)
				.DoModalNotBlocking(ev);
		}


		#endregion


		#region Menu

		private string selected_VE_ID;

		#region TabPage

		public void OnUnselectTabpage()
		{
		}

		public void OnSelectTabpage()
		{
		}

		/// <summary>
		/// Inside a tab holder, a new instance replaces this one in the holder and is returned.
		/// With any other parent, this page is returned unchanged.
		/// </summary>
		public WkBasicDialog SelectThis()
		{
			if (m_Parent is IWkIsTabHolderPage)
			{
				IWkModalDlgEventHandler ev = m_ModalEvent;
				CLadenTHM newPage1 = new CLadenTHM(((WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, TabName, m_bShowOnly, m_strTourPosID, ressourcenIst);
				newPage1.DoModalNotBlocking(ev);
				((IWkIsTabHolderPage)m_Parent).Tabholder.Select(this, newPage1);
				return newPage1;
			}
			else
			{
				return this;
			}
		}

		public void RecreateTabActionBar()
		{
			if (m_Parent is IWkIsTabHolderPage)
			{
				((IWkIsTabHolderPage)m_Parent).Tabholder.ResumePageLayout();
			}
		}


		#endregion

		public override void SetActionBar(string dlgtitel)
		{
		}

		private void OnAlleRegisterAnzeigen(Object sender, EventArgs args)
		{
			if (m_Parent != null)
			{
				if (m_Parent is IWkIsTabHolderPage)
				{
					// Sets the shared flag to show all tabs, then lets the tab holder rebuild.
					// Without a tab-holder parent nothing happens.
					CAufgaben.SetAlleRegisterAnzeigen(true);
					((IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
				}
			}
		}


		/// <summary>
		/// Runs a chain of non-blocking dialogs: pick a load carrier type, find the target stop,
		/// enter the amount, confirm, then write the order. Each branch ends the chain with
		/// ReturnToParent on the first dialog, passing true only after cancel there or after a
		/// written order.
		/// </summary>
		private void OnNeuerAuftrag(Object sender, EventArgs args)
		{
			CAuswahlLademittelTHM.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) =>
			{
				if (r.Status == WkModalDlgResult.CANCEL)
				{
					s.ReturnToParent(true);
					return;
				}
				else
				{
					CAuswahlLademittelTHM dlg = (CAuswahlLademittelTHM)s;
					int iLMID = WkUtil.ToInt(dlg.selected_LM_ID);

					// Only load carrier IDs 1 to 10 are accepted. The ID later becomes part of the
					// column name VE_TM_<id> in NeuenAuftragAnlegen. For example, 12 shows an
					// error and rebuilds this page.
					if (iLMID > 10 || iLMID < 1)
					{
						ShowError(LNG.DE(CWKLNG.WKT_(97276), iLMID));
						RefreshDialog();
						return;
					}

					string strKunde = dlg.Kunde;
					string strRessource = dlg.Ressource;
					string strSortiment = dlg.Sortiment;
					// Sub-ID for the new unit's ID: the selected sort position as text, or "U"
					// when the dialog reports a negative position.
					string strCbSortimentSelectedItemPosition = CWKLNG.NOWKT("U");
					if (dlg.SortimentItemPosition >= 0)
					{
						strCbSortimentSelectedItemPosition = dlg.SortimentItemPosition.ToString();
					}
					string strZielTourposId = null;

					string strTourPosIDNeu = CBcSetup.Instance.m_strTourPosID;

					string strKdNrNeu, strKdArtNeu;
					TourenUtils.GetKundenNummerUndArt(strTourPosIDNeu, out strKdNrNeu, out strKdArtNeu);

					// Looks for another stop of the same tour whose Name1 equals the chosen
					// customer and whose status is 0, 2 or 6. With several matches, the one with
					// the lowest TOURPOS_LFNR wins.
					string strsql = string.Format(
						CWKLNG.NOWKT(
							CWKLNG.NOWKT(
								"SELECT TOURPOS_ID,TOURPOS_KDNR,TOURPOS_KD_ART FROM Tourstation " +
								"WHERE TOURPOS_NAME1 = '{0}' " +
								"AND TOURPOS_TOURID = '{1}' " +
								"AND TOURPOS_ID != '{2}' " +
								"AND (TOURPOS_STATUS = 0 OR TOURPOS_STATUS = 2 OR TOURPOS_STATUS = 6) " +
								"ORDER BY TOURPOS_LFNR")),
						PrabordDB.SqlEscape(strKunde),
						PrabordDB.SqlEscape(CBcSetup.Instance.m_strTourID),
						PrabordDB.SqlEscape(strTourPosIDNeu));
					using (CDbCursorSql csql = new CDbCursorSql())
					{
						csql.Open(strsql);
						if (csql.MoveFirst())
						{
							strZielTourposId = csql.GetString(CWKLNG.NOWKT("TOURPOS_ID"));
						}
					}
					// No matching stop ends the chain without an order and without a refresh.
					if (strZielTourposId == null)
					{
						s.ReturnToParent(false);
						return;
					}

					CLadeMittelBearbStd.ShowDialog(m_GrafikAdapter, dlg, iLMID, m_iCurrentTmpool_nr, null, true).DoModalNotBlocking((IWkModalDlg s1, WkModalDlgResult r1) =>
					{
						if (r1.Status == WkModalDlgResult.CANCEL)
						{
							s.ReturnToParent(false);
						}
						else
						{
							int[] iArray = (int[])r1.Value;
							// The amount to load is the second element of the int array returned
							// by the edit dialog. Zero or a negative value ends the chain without
							// writing anything.
							int zuLaden = iArray[1];

							if (zuLaden <= 0)
							{
								s.ReturnToParent(false);
								return;
							}



							// The question lists sort, amount times carrier name, customer and
							// resource. Only the OK button writes the order.
							ShowQuestion(CWKLNG.WKT_(2116) +
										CWKLNG.CRLF +
										CWKLNG.WKT_(10152) + CWKLNG.COLONBL + strSortiment +
										CWKLNG.CRLF +
										CWKLNG.WKT_(97184) + CWKLNG.COLONBL + zuLaden +
										CWKLNG.NOWKT(" * ") + TourenUtils.GetLademittelBezeichnung(iLMID) +
										CWKLNG.CRLF +
										CWKLNG.WKT_(5815) + CWKLNG.COLONBL + strKunde +
										CWKLNG.CRLF +
										CWKLNG.WKT_(66674) + CWKLNG.COLONBL + strRessource,
										CWKLNG.WKT_(146), CWKLNG.WKT_(145),
										(object si, EventArgs ri) =>  // Button OK
										{
											NeuenAuftragAnlegen(strKdNrNeu, strKdArtNeu, strTourPosIDNeu, strZielTourposId, strSortiment,
															strCbSortimentSelectedItemPosition, iLMID, zuLaden, strRessource);
											// The order is already written when this message
											// appears; closing it returns with a refresh.
											ShowInformation(CWKLNG.WKT_(97185), (object s2, EventArgs r2) =>
											{
												s.ReturnToParent(true);
											});
										},
										(object s2, EventArgs r2) => // Button Abbruch
										{
											s.ReturnToParent(false);
										});
						} //  r1.Status
					});
				}
			});
		}

		/// <summary>
		/// Legt neuen Auftrag in der DB an.
		/// </summary>
		private void NeuenAuftragAnlegen(string strKdNrNeu,
										 string strKdArtNeu,
										 string strTourPosIDNeu,
										 string strZielTourPosID,
										 string strSortiment,
										 string strAuSubId,
										 int iLMID,
										 int iAnz,
										 string strRessource)
		{
			// The new unit's ID is "A", the target stop ID with '/' and '-' turned into '_' and
			// blanks removed, then "_", the sort position and "/0". Example: target "T1/4-2" with
			// position "3" gives "AT1_4_2_3/0". The caller only passes a target stop ID that was
			// found, so it is not null.
			string strVE_ID = CWKLNG.NOWKT("A") + strZielTourPosID.Replace('/', '_').Replace('-', '_').Replace(CWKLNG.BL, "").Trim() + CWKLNG.NOWKT("_") + strAuSubId + CWKLNG.NOWKT("/0");
			// Record 135 links the new unit with the order's stop, the configured current stop and
			// the target stop; vzSatznr is fixed to 0.
			int vzSatznr = 0;
			PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart135(strKdNrNeu, strKdArtNeu, strVE_ID, strTourPosIDNeu, CBcSetup.Instance.m_strTourPosID, strZielTourPosID, vzSatznr);

			// Fields of the record-30 body. Apart from the sender ID (the new unit ID) and
			// KUNDEN_ID (the sort), all are empty or zero.
			string DAT_MELDE_ABSENDER_ID = strVE_ID;
			string SATZART = "";
			int STATUS = 0;
			string KUNDEN_ID = strSortiment;
			string EINLADUNG_INTERN_ID = "";
			double AP_HOEHE = 0;
			double AP_BREITE = 0;
			double AP_TIEFE = 0;
			string AP_STATUS = "";
			string AP_BESCHREIBUNG1 = "";
			string AP_BESCHREIBUNG2 = "";
			string LM_ID = "";
			double LM_HOEHE = 0;
			string KUNDENZEICHEN = "";
			string VERLADE_SCHLUESSEL = "";
			string VORGANG = "";
			string RUFNUMMER = "";
			string EMPFAENGER_NAME = "";
			string EMPFAENGER_PLZ = "";
			string EMPFAENGER_ORT = "";
			int KZ = 0;
			string BUCHSTABE1 = "";
			int KOM = 0;
			string HGCODE = "";
			string BESONDERHEITEN = "";
			double GEWICHT = 0;
			double HOEHE = 0;
			double BREITE = 0;
			int LOESCH_INTERN_ID = 0;
			int FEHLER_ID = 0;
			string FUNKTION_ID = "";
			string LAGER_ID = "";

			// 36 tab-separated fields in a fixed positional order. Double values have ',' replaced
			// by '.', so under a culture with comma decimals 0.5 is written as "0.5", not "0,5".
			string strBodyText = string.Format(CWKLNG.NOWKT("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t{13}\t{14}\t{15}\t{16}\t{17}\t{18}\t{19}\t{20}\t{21}\t{22}\t{23}\t{24}\t{25}\t{26}\t{27}\t{28}\t{29}\t{30}\t{31}\t{32}\t{33}\t{34}\t{35}"),
						   CBcSetup.Instance.m_strBCID,
						   strVE_ID,
						   CBcSetup.Instance.m_strTourPosID,
						   strZielTourPosID,
						   DAT_MELDE_ABSENDER_ID,
						   STATUS,
						   SATZART,
						   KUNDEN_ID,
						   EINLADUNG_INTERN_ID,
						   AP_HOEHE.ToString().Replace(',', '.'),
						   AP_BREITE.ToString().Replace(',', '.'),
						   AP_TIEFE.ToString().Replace(',', '.'),
						   AP_STATUS,
						   AP_BESCHREIBUNG1,
						   AP_BESCHREIBUNG2,
						   LM_ID,
						   LM_HOEHE.ToString().Replace(',', '.'),
						   KUNDENZEICHEN,
						   VERLADE_SCHLUESSEL,
						   VORGANG,
						   RUFNUMMER,
						   EMPFAENGER_NAME,
						   KZ,
						   EMPFAENGER_PLZ,
						   EMPFAENGER_ORT,
						   KOM,
						   BUCHSTABE1,
						   GEWICHT.ToString().Replace(',', '.'),   // AP Gewicht
						   HOEHE.ToString().Replace(',', '.'),
						   BREITE.ToString().Replace(',', '.'),
						   LOESCH_INTERN_ID,
						   FEHLER_ID,
						   HGCODE,
						   BESONDERHEITEN,
						   FUNKTION_ID,
						   LAGER_ID);


			// Satzart 30
			PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(30, strBodyText, '\t');

			// The UPDATE matches by the new VE_ID, so it only changes a row if one with that ID
			// exists after message 30 was processed. It sets the configured default load status,
			// the amount in column VE_TM_<iLMID> and the resource code; for example, iLMID 3 with
			// 5 units sets VE_TM_3 = 5.
			int iRessBarCode = TourRessourcenHandler.RessourcenKennzeichen(strRessource);
			string sql = string.Format(PrabordDB.CWKLNG.NOWKT("UPDATE Versandeinheit SET VE_LADEN_STATUS = {0}, VE_TM_{1}={2}, VE_MW_HG={3} "),
						   CBcSetup.Instance.m_nVEStatLadenDefault, iLMID, iAnz, iRessBarCode);
			sql += string.Format(PrabordDB.CWKLNG.NOWKT("WHERE VE_ID = '{0}'"), PrabordDB.SqlEscape(strVE_ID));

			using (CDbCursorSql csql = new CDbCursorSql())
			{
				csql.SQLExecute(sql);
			}
		} // NeuenAuftragAnlegen


		private void DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe(object sender, EventArgs args)
		{
			// The stop is marked processed before any refresh, so a rebuilt tab holder already
			// sees it as done. In a tab holder only the holder is refreshed and this page stays
			// alive; otherwise the result goes through the callback and the page disposes itself.
			TourenUtils.SetzeLademittelAusTpAuftraege(true, m_strTourPosID);
			SetProcessed();

			if (m_Parent != null)
			{
				if (m_Parent is IWkIsTabHolderPage)
				{
					((IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
					return;
				}
			}


			m_iCurrentTmpool_nr = -1;

			if (m_ModalEvent != null)
			{
				m_ModalEvent(this, WkModalDlgResult.Ok);
			}
			else
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
				ReturnToParent(false);
			}
			Dispose();
		}
		#endregion
		#region Liste

		WkDataTable InsertList(out int iOffen)
		{
			// Fills the list table from the sorted unit data. Columns: VE_ID, an HTML image tag
			// for the status, the translated status plus "<br/>" plus the goods description, the
			// unit ID again as INTERNALKEY, and a reference text as BEZUG. iOffen counts rows with
			// status 0.
			iOffen = 0;
			bool IsNotGestell = true;
			List<DB_LADEN_SORT_DATEN> sorted = GetLadenSortDaten(m_strTourPosID, m_eAnzeigeModusListe, ref IsNotGestell);
			// Language from the layout INI (section Allgemein, key Language), defaulting to
			// CWKLNG.STANDARD. It selects the status translations.
			string configuredLang = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);
			Lademittel_ToImageConverter lademittel_ToImageConverter = new Lademittel_ToImageConverter(m_GrafikAdapter);
			WkDataTable dt = new WkDataTable();
			dt.Columns.Add(CWKLNG.NOWKT("VE_ID"), typeof(string));
			dt.Columns.Add(CWKLNG.NOWKT("VE_LADEN_STATUS"), typeof(string));
			dt.Columns.Add(CWKLNG.NOWKT("TEXT"), typeof(string));
			dt.Columns.Add(CWKLNG.NOWKT("INTERNALKEY"), typeof(string));
			dt.Columns.Add(CWKLNG.NOWKT("BEZUG"), typeof(string));
			// With VE_ID as the primary key, two rows with the same ID cannot both be added.
			// GetLadenSortDaten1 already drops repeats that directly follow each other.
			dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };

			HashSet<string> hashset = new HashSet<string>();


			CDbCursorSql csql2 = new CDbCursorSql();
			string com = CWKLNG.NOWKT("<br/>");

			string bezug;

			foreach (DB_LADEN_SORT_DATEN l in sorted)
			{
				var imageColNr = 0;
				// Customer mode: customer number, a CWKLNG.BL separator, Name1 and, when present,
				// CWKLNG.SLASH plus Name2. For example, number 4711 with names Meier and Nord
				// gives 4711, BL, Meier, SLASH, Nord. If everything is empty, a fixed text is
				// used.
				if (m_eAnzeigeModusListe == AnzeigeModusListe.eKundenbezug)
				{
					bezug = l.strTOURPOS_Name1;
					if (!String.IsNullOrEmpty(l.strTOURPOS_Name2))
					{
						bezug += CWKLNG.SLASH + l.strTOURPOS_Name2;
					}
					if (!String.IsNullOrEmpty(l.strTOURPOS_KdNr))
					{
						bezug = l.strTOURPOS_KdNr + CWKLNG.BL + bezug;
					}

					if (String.IsNullOrEmpty(bezug)) bezug = LNG.DE(CWKLNG.WKT_(97186));
				}

				else if (m_eAnzeigeModusListe == AnzeigeModusListe.eSortimentsBezug)
				{
					bezug = l.strSortimentName;

					if (String.IsNullOrEmpty(bezug)) bezug = LNG.DE(CWKLNG.WKT_(97187));
				}
				else
				{
					bezug = CWKLNG.WKT_(83285);
				}

				var doSwitch = (m_eAnzeigeModusListe == AnzeigeModusListe.eKundenbezug) && (!String.IsNullOrEmpty(l.strSortimentName));
				string beforeKunde = doSwitch ? l.strSortimentName + CWKLNG.COLONBL : "";

				string barcode_or_gestell_for_key = "";
				barcode_or_gestell_for_key = l.strVE_ID;
				// The status icon comes from iStatus as text, and TEXT joins the translated status
				// and the goods description with an HTML line break.
				dt.Rows.Add(new object[] { l.strVE_ID, lademittel_ToImageConverter.ConvertToString(imageColNr, typeof(IWkImage), l.iStatus.ToString()), Translate(configuredLang, l.iStatus) + com +  l.strWBZ, barcode_or_gestell_for_key, bezug });

				if (l.iStatus == 0)
				{
					iOffen++;
					if (!hashset.Contains(l.strVE_ID))
					{
						hashset.Add(l.strVE_ID);
					}
				}
				imageColNr++;
			}
			return dt;
		}


		private string Translate(string configuredLang, int VE_ENTLADEN_STATUS)
		{
			// Results are cached per language and status, including the "???<status>???" fallback
			// used when the query fails or returns no row. Each pair therefore reaches the
			// database at most once per page instance.
			string key = configuredLang + CWKLNG.NOWKT(":") + VE_ENTLADEN_STATUS.ToString();
			if (TranslateStatus.ContainsKey(key)) return (string)TranslateStatus[key];

			string res = CWKLNG.NOWKT("???") + VE_ENTLADEN_STATUS.ToString() + CWKLNG.NOWKT("???");

			try
			{
				CDbCursorSql csql = new CDbCursorSql();
				// COALESCE prefers the text from Sprachen (table id 30) in the configured language
				// and falls back to the VEStatus description.
				string sql = PrabordDB.CWKLNG.NOWKT("SELECT COALESCE(") +
					PrabordDB.CWKLNG.NOWKT("(SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=30 AND SPR_SPRACHE='") + PrabordDB.SqlEscape(configuredLang) + PrabordDB.CWKLNG.NOWKT("' AND SPR_NUMMER='") + VE_ENTLADEN_STATUS.ToString() + PrabordDB.CWKLNG.NOWKT("'),") +
					PrabordDB.CWKLNG.NOWKT(" (SELECT VESTAT_BEZEICHNUNG FROM VEStatus WHERE VESTAT_ID=") + VE_ENTLADEN_STATUS.ToString() + PrabordDB.CWKLNG.NOWKT(") ") +
					PrabordDB.CWKLNG.NOWKT(" ) AS TEXT ");
				csql.Open(sql);

				if (csql.MoveFirst())
				{
					res = csql.GetString(CWKLNG.NOWKT("TEXT"));
				}
				csql.Close();
			}
			catch { }

			TranslateStatus.Add(key, res);
			return res;
		}

		#endregion

		#region Callback

		/// <summary>
		/// Reports Cancel through the callback, or shows an error and returns to the parent when no
		/// callback is set. The page disposes itself in both cases.
		/// </summary>
		public override void OnCancel(Object sender, EventArgs args)
		{
			if (m_ModalEvent != null)
			{
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			}
			else
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
				ReturnToParent(false);
			}
			Dispose();
		}
		private void OnOk(Object sender, EventArgs args)
		{
			throw new WkException(LNG.DE(CWKLNG.NOWKT("CLadenTHM::OnOk ist nicht implementiert!")));
		}

		#endregion


		#region getSortiertenDB

		private List<DB_LADEN_SORT_DATEN> GetLadenSortDaten(string strTourposId, CLaden.AnzeigeModusListe eAnzeigeModusListe, ref bool isNotGestell)
		{
			// While bShowEmpfaenger is true, which is its initial value, the query order is
			// returned unchanged and the sorts below do not run.
			List<DB_LADEN_SORT_DATEN> sorted = GetLadenSortDaten1(strTourposId, eAnzeigeModusListe, ref isNotGestell);
			if (bShowEmpfaenger) return sorted;

			if (eAnzeigeModusListe == AnzeigeModusListe.eKundenbezug)
			{
				// Open units (status 0) come first. Then customer number, or Name1 and Name2 when
				// x has no number, then rack barcode, barcode and VE_ID. The null checks look only
				// at x; a null on y's side is passed to string.CompareTo, which ranks null before
				// any string.
				sorted.Sort(
					(DB_LADEN_SORT_DATEN x, DB_LADEN_SORT_DATEN y) =>
					{
						int r = 0;
						if ((x.iStatus != 0 && y.iStatus != 0) || (x.iStatus == 0 && y.iStatus == 0)) r = 0;
						else if (x.iStatus == 0) r = -1; else r = 1;
						if (r != 0) return r;

						if (x.strTOURPOS_KdNr != null)  // manchmal ist es null
						{
							r = x.strTOURPOS_KdNr.CompareTo(y.strTOURPOS_KdNr);
							if (r != 0) return r;
						}
						else
						{
							// wenn kundennummer null, dann name
							if (x.strTOURPOS_Name1 != null) { r = x.strTOURPOS_Name1.CompareTo(y.strTOURPOS_Name1); if (r != 0) return r; }
							if (x.strTOURPOS_Name2 != null) { r = x.strTOURPOS_Name2.CompareTo(y.strTOURPOS_Name2); if (r != 0) return r; }
						}
						if (x.strVE_BarcodeGestell != null) { r = x.strVE_BarcodeGestell.CompareTo(y.strVE_BarcodeGestell); if (r != 0) return r; }
						if (x.strBarcode != null) { r = x.strBarcode.CompareTo(y.strBarcode); if (r != 0) return r; }
						return x.strVE_ID.CompareTo(y.strVE_ID);
					});
			}

			if (eAnzeigeModusListe == AnzeigeModusListe.eSortimentsBezug)
			{
				// Same open-first rule, then sort name, rack barcode, barcode and VE_ID; here no
				// field is checked for null.
				sorted.Sort(
					(DB_LADEN_SORT_DATEN x, DB_LADEN_SORT_DATEN y) =>
					{
						int r = 0;
						if ((x.iStatus != 0 && y.iStatus != 0) || (x.iStatus == 0 && y.iStatus == 0)) r = 0;
						else if (x.iStatus == 0) r = -1; else r = 1;
						if (r != 0) return r;
						r = x.strSortimentName.CompareTo(y.strSortimentName);
						if (r != 0) return r;
						r = x.strVE_BarcodeGestell.CompareTo(y.strVE_BarcodeGestell);
						if (r != 0) return r;
						r = x.strBarcode.CompareTo(y.strBarcode);
						if (r != 0) return r;
						return x.strVE_ID.CompareTo(y.strVE_ID);
					});
			}

			return sorted;
		}

		public List<DB_LADEN_SORT_DATEN> GetLadenSortDaten1(string strTourposId, CLaden.AnzeigeModusListe eAnzeigeModusListe, ref bool isNotGestell)
		{
			List<DB_LADEN_SORT_DATEN> ladenSortDaten = new List<DB_LADEN_SORT_DATEN>();

			// Joins each unit with the stop where it is unloaded, and keeps units loaded at the
			// given stop that have VE_KENNZEICHEN3 = 0.
			string strSelect = CWKLNG.NOWKT("SELECT VE_ID, VE_LADEN_STATUS, VE_WAREN_BEZEICHNUNG, VE_BARCODE, VE_ORGAUNR, VE_SORTIMENT_ID, TOURPOS_LFNR, TOURPOS_NAME1, TOURPOS_NAME2, ");
			strSelect += CWKLNG.NOWKT(" TOURPOS_KDNR, VE_EMPFAENGER_NAME AS KUNDE, VE_EMPFAENGER_KDNR AS KDNR FROM Versandeinheit, Tourstation ");
			strSelect += CWKLNG.NOWKT(" WHERE Versandeinheit.VE_ID_TOURPOS_ENTLADEN = Tourstation.TOURPOS_ID ");
			strSelect += string.Format(CWKLNG.NOWKT("AND VE_ID_TOURPOS_LADEN = '{0}' "), PrabordDB.SqlEscape(strTourposId));
			strSelect += PrabordDB.CWKLNG.NOWKT(" AND VE_KENNZEICHEN3 = 0 ");

			// Customer mode orders by stop sequence descending, sort mode by sort ID descending,
			// any other mode by load status. Ties are then ordered by customer and rack barcode,
			// or by customer and VE_ID in the last mode.
			if (eAnzeigeModusListe == CLaden.AnzeigeModusListe.eKundenbezug)
			{
				strSelect += CWKLNG.NOWKT("ORDER BY Tourstation.TOURPOS_LFNR DESC, KUNDE ASC, VE_BARCODE_GESTELL ASC");
			}
			else if (eAnzeigeModusListe == CLaden.AnzeigeModusListe.eSortimentsBezug)
			{
				strSelect += CWKLNG.NOWKT("ORDER BY Versandeinheit.VE_SORTIMENT_ID DESC, KUNDE ASC, VE_BARCODE_GESTELL ASC");
			}
			else
			{
				strSelect += CWKLNG.NOWKT("ORDER BY Versandeinheit.VE_LADEN_STATUS ASC, KUNDE ASC, VE_ID ASC");
			}


			Hashtable hashSortimente = new Hashtable();

			using (CDbCursorSql csql = new CDbCursorSql())
			{

				csql.Open(strSelect);
				if (csql.MoveFirst())
				{
					// The sentinel ensures the first row never equals the "previous" ID. A row
					// whose VE_ID equals the one just before it, as the join can return, is
					// skipped; only neighbours are compared, so repeats that are not adjacent are
					// kept.
					string strLastMakedGestellName = CWKLNG.NOWKT("___@@@___");
					do
					{
						string VE_Id = csql.GetString(CWKLNG.NOWKT("VE_ID"));
						string strBarcodeGestell = "";
						isNotGestell = true;
						if (VE_Id != strLastMakedGestellName)
						{
							strLastMakedGestellName = VE_Id;
							DB_LADEN_SORT_DATEN daten = new DB_LADEN_SORT_DATEN();
							daten.strVE_ID = VE_Id;
							daten.strVE_BarcodeGestell = strBarcodeGestell;
							daten.strBarcode = csql.GetString(CWKLNG.NOWKT("VE_BARCODE"));
							daten.strWBZ = csql.GetString(CWKLNG.NOWKT("VE_WAREN_BEZEICHNUNG"));

							// The unit's own receiver number and name take priority; empty values
							// fall back to the stop's number and Name1. Name2 always comes from
							// the stop.
							if (bShowEmpfaenger)
							{
								daten.strTOURPOS_KdNr = csql.GetString(CWKLNG.NOWKT("KDNR")); if (String.IsNullOrEmpty(daten.strTOURPOS_KdNr)) daten.strTOURPOS_KdNr = csql.GetString(CWKLNG.NOWKT("TOURPOS_KDNR"));
								daten.strTOURPOS_Name1 = csql.GetString(CWKLNG.NOWKT("KUNDE")); if (String.IsNullOrEmpty(daten.strTOURPOS_Name1)) daten.strTOURPOS_Name1 = csql.GetString(CWKLNG.NOWKT("TOURPOS_NAME1"));
								daten.strTOURPOS_Name2 = csql.GetString(CWKLNG.NOWKT("TOURPOS_NAME2"));
							}
							else
							{

								daten.strTOURPOS_KdNr = csql.GetString(CWKLNG.NOWKT("TOURPOS_KDNR"));
								daten.strTOURPOS_Name1 = csql.GetString(CWKLNG.NOWKT("TOURPOS_NAME1"));
								daten.strTOURPOS_Name2 = csql.GetString(CWKLNG.NOWKT("TOURPOS_NAME2"));

							}
							daten.iStatus = csql.GetInt(CWKLNG.NOWKT("VE_LADEN_STATUS"));

							// Every row gets the same fixed sort name.
							daten.strSortimentName = CWKLNG.NOWKT("!TODO!");


							ladenSortDaten.Add(daten);
						}
					}
					while (csql.MoveNext());
				}
			}
			return ladenSortDaten;
		}

		#endregion getSortiertenDB



		#region Converter
		/// <summary>
		/// Turns a status string into an HTML image tag for the web view. Convert ignores its
		/// arguments and returns the load-carrier icon.
		/// </summary>
		private class Lademittel_ToImageConverter : IWkTypeConverter
		{
			private IWkGrafik grafikAdapter;

			public Lademittel_ToImageConverter(IWkGrafik ga)
			{
				grafikAdapter = ga;
			}

			public object Convert(int pos, Type type, string source)
			{
				return grafikAdapter.GetImage(ObdemexIcons.IDI_LADEMITTEL);
			}

			public string ConvertToString(int pos, Type type, string source)
			{
				// Every branch builds the same kind of tag: the writable app home, "/Drawable/"
				// and the resource name, with width and height set to the preferred web-view icon
				// size. "100" and "200" get the checked icon, "0" or "000" the empty box, and
				// empty or any other value the KO icon. InsertList passes iStatus.ToString(), so
				// status 0 gives the empty box.
				int targetSize = WkEnvironment.Instance.PreferredIconSizeWebView;
				if (string.IsNullOrEmpty(source)) { return CWKLNG.NOWKT("<img src='file://") + WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_KO_WV) + "' width='") + targetSize + CWKLNG.NOWKT("' height='") + targetSize + CWKLNG.NOWKT("' />"); }
				if (source == CWKLNG.NOWKT("200")) { return CWKLNG.NOWKT("<img src='file://") + WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_LISTEN_CHECK_KREUZ_WV) + "' width='") + targetSize + CWKLNG.NOWKT("' height='") + targetSize + CWKLNG.NOWKT("' />"); }
				if (source == CWKLNG.NOWKT("100")) { return CWKLNG.NOWKT("<img src='file://") + WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_LISTEN_CHECK_KREUZ_WV) + "' width='") + targetSize + CWKLNG.NOWKT("' height='") + targetSize + CWKLNG.NOWKT("' />"); }
				if (source == CWKLNG.NOWKT("000") || source == CWKLNG.NOWKT("0")) { return CWKLNG.NOWKT("<img src='file://") + WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_LISTEN_CHECK_LEER_WV) + "' width='") + targetSize + CWKLNG.NOWKT("' height='") + targetSize + CWKLNG.NOWKT("' />"); }
				return CWKLNG.NOWKT("<img src='file://") + WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Drawable/" + grafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_KO_WV) + "' width='") + targetSize + CWKLNG.NOWKT("' height='") + targetSize + CWKLNG.NOWKT("' />");
			}
		}
		#endregion // Converter

		#region IWkModalDlg Members

		/// <summary>
		/// Both explicit ReturnToParent implementations forward to the base page, so the interfaces
		/// behave the same.
		/// </summary>
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return base.ReturnToParent(refreshDialog);
		}

		#endregion

		#region IWkTabPage Members

		bool IWkTabPage.ReturnToParent(bool refreshDialog)
		{
			return base.ReturnToParent(refreshDialog);
		}

		#endregion

		#region IWkBasicDialog Members

		/// <summary>
		/// Routes the interface's Dispose to the page's own Dispose.
		/// </summary>
		void IWkBasicDialog.Dispose()
		{
			this.Dispose();
		}

		#endregion
	}
}
