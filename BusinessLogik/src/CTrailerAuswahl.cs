/*
 * Lets the user pick a vehicle, swap body or trailer, depending on the type code, from a list
 * built by InsertList and filtered live as text is typed into the plate field. A row tap, a
 * scanned ID wrapped in BEE/BEB markers, or typing that narrows the list to one match sets the
 * selected ID and plate. OK, scan or Abstellen then reports them to the handler registered through
 * DoModalNotBlocking as { ID, plate }, or both empty for Abstellen. The configured
 * GasRueckerfassen mode (8, 10 or other) changes which rows are loaded, how the filter matches and
 * which value the field shows. Clearing the field rebuilds the whole page through RefreshDialog.
 */
using Interfaces;
using PageBase;
using System;
using System.Data;
namespace BusinessLogik
{
	public class CTrailerAuswahl : PrabordBasePage, IWkModalDlg
	{
		private string m_strVorgabeFZID;
		private int m_iGasRueckerfassung;
		private IWkModalDlgEventHandler m_ModalEvent;
		/// <summary>
		/// This is set only when an actual vehicle ID was given, and it controls whether the
		/// Abstellen menu item starts out visible.
		/// </summary>
		private bool m_bAbstellen;
		private int m_FzTyp;
		private string m_AktuellesFZ;
		private string m_IstFZID;
		/// <summary>
		/// This holds the menu item created for Abstellen. OnClickTable hides it as soon as a row
		/// with a different ID is chosen.
		/// </summary>
		private IWkMenueElement[] m_Abstellen;
		private static IWkTableRowWrapper m_CurrentRow;
		private JalreRio.WkArray<DataRow> m_ActualData;
		private IWkListAdapter<DataRow> m_FazListAdapter;
		private IWkGrafikElement m_FazListView;
		/// <summary>
		/// This is the unfiltered result of InsertList. Each keystroke filters it again into
		/// m_ActualData, which is what the list adapter shows.
		/// </summary>
		private JalreRio.WkDataTable m_OriginalData;
		private string m_FazKennzeichen;
		private string m_StrTextWatcherBuffer;
		public static CTrailerAuswahl ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string vorgabeFZID, string istFZID, int iFzTyp, bool bAbstellen)
		{
			return new CTrailerAuswahl(grafikAdapter, parent, vorgabeFZID, istFZID, iFzTyp, bAbstellen);
		}
		public string m_strSelectedRessourcenID
		{
			get;private set;
		}

		public string m_strSelected_KENNZEICHEN
		{
			get;private set;
		}
		public new WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}
		public CTrailerAuswahl(IWkGrafik grafikAdapter, IWkBasicDialog parent, string vorgabeFZID, string istFZID, int iFzTyp, bool bAbstellen)
            : base(75, grafikAdapter, parent, false)
		{
			m_FzTyp = iFzTyp;

			m_strVorgabeFZID = vorgabeFZID;
			m_strSelectedRessourcenID = vorgabeFZID;

			// When no plate is found, the preset ID itself is shown as the current vehicle.
			m_AktuellesFZ = TourenUtils.GetKennzeichen(vorgabeFZID, m_FzTyp);
			if (string.IsNullOrEmpty(m_AktuellesFZ))
			{
				m_AktuellesFZ = vorgabeFZID;
			}

			m_strSelected_KENNZEICHEN = m_AktuellesFZ;

			// In mode 10 the edit field and the Abstellen label show the actual vehicle ID instead
			// of the preset's plate, while the preset stays the selected result.
			if (WkSessionData.Instance.INI_Ablauf.GetInt(global::CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), global::CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
			{
				m_AktuellesFZ = istFZID;
			}
			m_IstFZID = istFZID;
			if (!string.IsNullOrEmpty(istFZID))
			{
				m_bAbstellen = bAbstellen;
			}
			InitializePage();
		}
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();
			SetTitel(string.Empty);
			m_iGasRueckerfassung = WkSessionData.Instance.INI_Ablauf.GetInt(global::CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), global::CWKLNG.NOWKT("GasRueckerfassen"), 0);

			AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, JalreRio.LNG.DE(global::CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
			AddMenueBarSpace(0.7, 0.5);
			AddMenueBarItem(PrabordIcons.IDI_KEYBOARD, VISIBLE, "", new EventHandler(OnHideKeyboard));
			AddMenueBarSpace(0.7, 0.5);
			// The Abstellen item is labelled with the current vehicle and is shown only when
			// m_bAbstellen was kept by the constructor.
			m_Abstellen = AddMenueBarItem(PrabordIcons.IDI_FAHRER_AB, m_bAbstellen, m_AktuellesFZ, new EventHandler(OnAbstellen));
			AddTopButton(JalreRio.LNG.DE(global::CWKLNG.WKT_(282)), new JalreRio.WkEventHandler(OnOk), true);
			SetHeader();

			AddEditBox(global::CWKLNG.NOWKT("IDC_KENNZEICHEN"), BelowPreviousElement, EditTextProps(1), m_AktuellesFZ, new JalreRio.WkEventHandler(null, OnSearchTextChanged));
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

			m_OriginalData = InsertList();
			m_ActualData = new JalreRio.WkArray<DataRow>();
			if (m_OriginalData.Rows.Count > 0)
				m_ActualData.SetData(m_OriginalData.Rows[0]);
			else
				m_ActualData.SetData(new DataRow[0]);
			// The first column is the key that OnClickTable reads back from the row tag.
			m_FazListAdapter = m_GrafikAdapter.CreateDataRowAdapter(m_ActualData, new JalreRio.WkEventHandler(OnClickTable), new string[] { m_OriginalData.Columns[0].ColumnName });
			m_FazListView = AddListView(global::CWKLNG.NOWKT("IDC_FAHRZEUGE"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(string.Empty), m_FazListAdapter);
			ResumePageLayout(RootElement);
		}
		private void OnClickTable(object sender, EventArgs args)
		{
			if (sender is IWkTableRowWrapper)
			{
				if (m_CurrentRow != null)
				{
					m_CurrentRow.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
				}
				m_CurrentRow = (IWkTableRowWrapper)sender;
				object tagA = m_CurrentRow.GetTag();
				if (tagA != null)
				{
					if (m_strSelectedRessourcenID != ((string[])(tagA as IWkHolder<string[]>).Value)[0])
					{
                        if (m_Abstellen != null && m_Abstellen.Length != 0)
						{
							m_Abstellen[0].Visible(false);
							if (ExistsElement(global::CWKLNG.NOWKT("IDC_ABSTELLEN")))
							{
								GetElement(global::CWKLNG.NOWKT("IDC_ABSTELLEN")).Visible(false);
							}
						}
					}
					m_strSelectedRessourcenID = ((string[])(tagA as IWkHolder<string[]>).Value)[0];
					// When the ID has no plate, the ID itself stands in as the plate.
					m_strSelected_KENNZEICHEN = TourenUtils.GetKennzeichen(m_strSelectedRessourcenID, m_FzTyp);
					m_CurrentRow.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray));
					if (string.IsNullOrEmpty(m_strSelected_KENNZEICHEN))
					{
						m_strSelected_KENNZEICHEN = m_strSelectedRessourcenID;
					}
					// Mode 10 puts the ID into the field and other modes put the plate. Either way
					// the field text changes, which triggers OnSearchTextChanged with that value.
					if (m_iGasRueckerfassung == 10)
			{
						m_GrafikAdapter.UpdateText(GetElement(global::CWKLNG.NOWKT("IDC_KENNZEICHEN")), m_strSelectedRessourcenID);
					}
					else
					{
						m_GrafikAdapter.UpdateText(GetElement(global::CWKLNG.NOWKT("IDC_KENNZEICHEN")), m_strSelected_KENNZEICHEN);
					}
				}
			}
		}
		/// <summary>
		/// This builds the SQL from the type code and mode. Type 5 and 2 read swap bodies. Type 1
		/// reads trailers: in mode 10 it merges frame vehicles (GESTELL 1) with trailers, or, once
		/// a tour trailer exists, adds those vehicles only while the tour status is below 2. In
		/// mode 8 with a carrier name, only that carrier's rows are loaded. Other types read
		/// vehicles, only non-frame ones in mode 10. Quotes in values are doubled for the SQL
		/// literal.
		/// </summary>
		private JalreRio.WkDataTable InsertList()
		{
			DB_TOUR_FAZ_TRAILER_DATEN tourFazTrailerDaten = new DB_TOUR_FAZ_TRAILER_DATEN(); 
			TourenUtils.GetTourFazTrailerDaten(CBcSetup.Instance.m_strTourID, tourFazTrailerDaten);
			string strSpediteurName = "";
            // The carrier name is looked up only in mode 8, so the carrier filters below apply
            // only in that mode.
            if (m_iGasRueckerfassung == 8)
			{
				DB_TOUR_BEFOERDERER_DATEN tourBefDaten = DB_TOUR_BEFOERDERER_DATEN.GetBefoerdererDaten(CBcSetup.Instance.m_strTourID);
				if (tourBefDaten != null)
				{
					strSpediteurName = tourBefDaten.strSpediteurName;
				}
			}
			CDbCursorSql cursor = new CDbCursorSql();
			string Sql;
			if (m_FzTyp == 5)
			{
                Sql = PrabordDB.CWKLNG.NOWKT("SELECT WAB_ID, WAB_BEZEICHNUNG AS KENNZEICHEN, WAB_ID AS NUMMER FROM Wechselbruecke ORDER BY WAB_ID");
			}
			else if (m_FzTyp == 2)
			{
                Sql = PrabordDB.CWKLNG.NOWKT("SELECT WAB_ID, WAB_BEZEICHNUNG AS KENNZEICHEN, WAB_ID AS NUMMER FROM Wechselbruecke ORDER BY WAB_ID");
			}
			else if (m_FzTyp == 1)
			{
				if (m_iGasRueckerfassung == 10)
				{ 
					// When the tour has no trailer number yet, frame vehicles are listed together
					// with trailers and returned immediately, without reaching the shared Open at
					// the end.
					if (string.IsNullOrEmpty(tourFazTrailerDaten.strTrailerNummer))
					{
						Sql = PrabordDB.CWKLNG.NOWKT("SELECT FAHRZEUG_ID AS ID, FAHRZEUG_ID AS NUMMER, FAHRZEUG_KENNZEICHEN AS KENNZEICHEN, '") + global::CWKLNG.WKT_(86895) + PrabordDB.CWKLNG.NOWKT("' AS GESTELL, FAHRZEUG_BEMERKUNG AS BEMERKUNG, FAHRZEUG_TYP_EXTERN AS TYP_EXT, FAHRZEUG_TYP_INTERN AS TYP_INT FROM Fahrzeug ");
						Sql += PrabordDB.CWKLNG.NOWKT("WHERE FAHRZEUG_GESTELL_FAHRZEUG = 1 ORDER BY FAHRZEUG_ID");
						cursor.Open(Sql);
						JalreRio.WkDataTable originalDataFahr = cursor.ToDataTable();
						Sql = PrabordDB.CWKLNG.NOWKT("SELECT TRAILER_ID AS ID, TRAILER_ID AS NUMMER, TRAILER_KENNZEICHEN AS KENNZEICHEN, '") + global::CWKLNG.WKT_(86896) + PrabordDB.CWKLNG.NOWKT("' AS GESTELL, TRAILER_BEMERKUNG AS BEMERKUNG, TRAILER_TYP_EXTERN AS TYP_EXT, TRAILER_TYP_INTERN AS TYP_INT FROM Trailer ");
						Sql += PrabordDB.CWKLNG.NOWKT("WHERE TRAILER_GESTELL_FAHRZEUG = 0 ORDER BY TRAILER_ID");
						cursor.Open(Sql);
						JalreRio.WkDataTable originalDataTrailer = cursor.ToDataTable();
						originalDataFahr.Merge(originalDataTrailer);
						return originalDataFahr;
					}
					Sql = PrabordDB.CWKLNG.NOWKT("SELECT TRAILER_ID AS ID, TRAILER_ID AS NUMMER, TRAILER_KENNZEICHEN AS KENNZEICHEN, '") + global::CWKLNG.WKT_(86896) + PrabordDB.CWKLNG.NOWKT("' AS GESTELL, TRAILER_BEMERKUNG AS BEMERKUNG, TRAILER_TYP_EXTERN, TRAILER_TYP_INTERN FROM Trailer ");
					Sql += PrabordDB.CWKLNG.NOWKT("WHERE TRAILER_GESTELL_FAHRZEUG = 0 ORDER BY TRAILER_ID");
					cursor.Open(Sql);
					JalreRio.WkDataTable originalDataTrailer2 = cursor.ToDataTable();
					// Frame vehicles are added to the trailer list only while the tour status is
					// below 2.
					if(CBcSetup.Instance.m_iTourStatus<2) 
					{
						Sql = PrabordDB.CWKLNG.NOWKT("SELECT FAHRZEUG_ID AS ID, FAHRZEUG_ID AS NUMMER, FAHRZEUG_KENNZEICHEN AS KENNZEICHEN, '") + global::CWKLNG.WKT_(86895) + PrabordDB.CWKLNG.NOWKT("' AS GESTELL, FAHRZEUG_BEMERKUNG AS BEMERKUNG, FAHRZEUG_TYP_INTERN, FAHRZEUG_TYP_EXTERN FROM Fahrzeug ");
						Sql += PrabordDB.CWKLNG.NOWKT("WHERE FAHRZEUG_GESTELL_FAHRZEUG = 1 ORDER BY FAHRZEUG_ID");
						cursor.Open(Sql);
						JalreRio.WkDataTable originalDataFahr2 = cursor.ToDataTable();
						originalDataTrailer2.Merge(originalDataFahr2);
					}
					return originalDataTrailer2;
				}
				else if (m_iGasRueckerfassung == 8 && !string.IsNullOrEmpty(strSpediteurName))
				{
					Sql =
						string.Format(
                            PrabordDB.CWKLNG.NOWKT(
								"SELECT TRAILER_ID AS ID,TRAILER_KENNZEICHEN AS KENNZEICHEN,TRAILER_ID AS NUMMER FROM Trailer WHERE TRAILER_SPEDITEUR_NAME = '{0}' ORDER BY TRAILER_ID"),
							strSpediteurName.Replace("'", "''"));
				}
				else
				{ 
                    Sql = PrabordDB.CWKLNG.NOWKT("SELECT TRAILER_ID AS ID,TRAILER_KENNZEICHEN AS KENNZEICHEN,TRAILER_ID AS NUMMER FROM Trailer ORDER BY TRAILER_ID");
				}
			}
            else if (m_iGasRueckerfassung == 10)
			{
                Sql = PrabordDB.CWKLNG.NOWKT("SELECT FAHRZEUG_ID AS ID, FAHRZEUG_ID AS NUMMER, FAHRZEUG_KENNZEICHEN AS KENNZEICHEN, FAHRZEUG_TYP_EXTERN, FAHRZEUG_TYP_INTERN FROM Fahrzeug ");
                Sql += PrabordDB.CWKLNG.NOWKT("WHERE FAHRZEUG_GESTELL_FAHRZEUG = 0 ORDER BY FAHRZEUG_ID");
			}
			else if (m_iGasRueckerfassung == 8 && !string.IsNullOrEmpty(strSpediteurName))
			{
				Sql =
					string.Format(
                        PrabordDB.CWKLNG.NOWKT(
							"SELECT FAHRZEUG_ID AS ID,FAHRZEUG_KENNZEICHEN AS KENNZEICHEN,FAHRZEUG_ID AS NUMMER FROM Fahrzeug WHERE FAHRZEUG_SPEDITEUR_NAME = '{0}' ORDER BY FAHRZEUG_ID"),
						strSpediteurName.Replace("'", "''"));
			}
			else
			{
                Sql = PrabordDB.CWKLNG.NOWKT("SELECT FAHRZEUG_ID AS ID,FAHRZEUG_KENNZEICHEN AS KENNZEICHEN,FAHRZEUG_ID AS NUMMER FROM Fahrzeug");
				if (WkSessionData.Instance.INI_Ablauf.GetString(global::CWKLNG.NOWKT("Allgemein"), global::CWKLNG.NOWKT("Firma"),
					global::CWKLNG.NOWKT("VALRALIX")) == global::CWKLNG.NOWKT("RENVIVO"))
				{
                    Sql += PrabordDB.CWKLNG.NOWKT(" WHERE FAHRZEUG_EIGEN_FREMD = '0'");
				}

                Sql += PrabordDB.CWKLNG.NOWKT(" ORDER BY FAHRZEUG_ID");
			}
			cursor.Open(Sql);
			return cursor.ToDataTable();
		}
		public string m_Faz_ID
		{
			get;
			private set;
		}
		/// <summary>
		/// This runs on every change of the plate field. An emptied field resets the selection and
		/// rebuilds the page, a trailing CR only hides the keyboard, and a complete scan is
		/// resolved at once. Other text filters the list, and exactly one fresh match submits
		/// through OnOk.
		/// </summary>
		private void OnSearchTextChanged(object sender, EventArgs args)
		{
			IWkTextWatcher watcher = sender as IWkTextWatcher;
			// Going from text to empty clears the selection and the actual vehicle ID.
			// RefreshDialog then rebuilds with an empty istFZID, so the new page keeps
			// m_bAbstellen false and hides the Abstellen item.
			if (!string.IsNullOrEmpty(m_StrTextWatcherBuffer) && string.IsNullOrEmpty(watcher.s))
			{
				m_strSelectedRessourcenID = "";
				m_IstFZID = "";
				RefreshDialog();
				return;
			}
			m_StrTextWatcherBuffer = watcher.s;
			if (m_StrTextWatcherBuffer.EndsWith(global::CWKLNG.CR))
			{
				m_GrafikAdapter.GetKbdManager().HideSoftKbd();
				return;
			}
			else if (m_StrTextWatcherBuffer.EndsWith(global::CWKLNG.BEB))
			{
				IWkHasText txt = (IWkHasText)GetElement(global::CWKLNG.NOWKT("IDC_KENNZEICHEN"));
				// Input wrapped in the BEE/BEB markers is a scan: the ID between them is looked up
				// and, if a plate is found, returned at once as { ID, plate }. An unknown ID is
				// only written back to the field.
				if (m_StrTextWatcherBuffer.StartsWith(global::CWKLNG.BEE))
				{
					try
					{
						m_GrafikAdapter.GetKbdManager().HideSoftKbd();
						// This strips one character at each end, the BEE and BEB markers, so a
						// buffer of length 8 yields the 6 characters from index 1.
						m_Faz_ID = JalreRio.StringUtils.Substring(m_StrTextWatcherBuffer, 1, m_StrTextWatcherBuffer.Length - 2);
						using (CDbCursorSql cursor = new CDbCursorSql())
						{
							cursor.SQLQuery(string.Format(PrabordDB.CWKLNG.NOWKT("SELECT FAHRZEUG_KENNZEICHEN FROM Fahrzeug WHERE FAHRZEUG_ID='{0}'"), m_Faz_ID.Replace("'", "''")));
							if (!cursor.MoveFirst())
							{
								txt.Text = m_Faz_ID;
								return;
							}
							m_FazKennzeichen = cursor.GetString(global::CWKLNG.NOWKT("FAHRZEUG_KENNZEICHEN"));
						}
						m_strSelectedRessourcenID = m_Faz_ID;
						m_strSelected_KENNZEICHEN = m_FazKennzeichen;
						WkModalDlgResult result = new WkModalDlgResult(WkModalDlgResult.OK);
						result.Value = new string[] { m_Faz_ID, m_FazKennzeichen };
						// A found scan closes the dialog right away with { ID, plate }, skipping
						// OnOk and its frame-type check.
						m_ModalEvent(this, result);
						Dispose();
					}
					catch
					{
					}
					return;
				}
			}
			else if (m_StrTextWatcherBuffer.StartsWith(global::CWKLNG.BEE))
			{
				return;
			}
			if (m_OriginalData == null)
			{
				return;
			}
			if (m_StrTextWatcherBuffer.StartsWith(global::CWKLNG.BEE))
			{
				m_StrTextWatcherBuffer = JalreRio.StringUtils.Substring(m_StrTextWatcherBuffer, 1);
			}
			int rowCount = 0;
			JalreRio.WkDataTable newData = (JalreRio.WkDataTable)m_OriginalData.Clone();
			DataRow[] rows;
			// Mode 10 matches the number by prefix only; for example, "12" builds NUMMER LIKE
			// '12%'. Other modes match the text anywhere in the plate or the number.
			if (m_iGasRueckerfassung == 10)
			{
				rows = m_OriginalData.Select(global::CWKLNG.NOWKT("NUMMER LIKE '") + m_StrTextWatcherBuffer.Replace("'", "''") + global::CWKLNG.NOWKT("%'"));
			}
			else
			{
				rows = m_OriginalData.Select(
					global::CWKLNG.NOWKT("KENNZEICHEN LIKE '%") + m_StrTextWatcherBuffer.Replace("'", "''") + global::CWKLNG.NOWKT("%'") + 
					global::CWKLNG.NOWKT(" OR NUMMER LIKE '%") + m_StrTextWatcherBuffer.Replace("'", "''") + global::CWKLNG.NOWKT("%'"));
			}

            newData.ImportRowsUnique(rows, global::CWKLNG.NOWKT("NUMMER"));
            // The count is taken from the matches before ImportRowsUnique drops duplicate NUMMER
            // values.
            rowCount = rows.Length;
			if (rowCount == 0)
			{
				// With no match, one placeholder row with ID -1 and a message text is shown
				// instead of an empty list.
				newData.Rows.Add(new object[] { global::CWKLNG.NOWKT("-1"), JalreRio.LNG.DE(global::CWKLNG.WKT_(73132)) });
			}
			else if (rowCount == 1 && m_StrTextWatcherBuffer != m_strSelected_KENNZEICHEN && m_StrTextWatcherBuffer != m_strSelectedRessourcenID) 
			{
				m_strSelected_KENNZEICHEN = TourenUtils.GetKennzeichen(m_StrTextWatcherBuffer, m_FzTyp);
				if (!string.IsNullOrEmpty(m_strSelected_KENNZEICHEN))
				{
					m_strSelectedRessourcenID = m_StrTextWatcherBuffer;
				}
				else
				{
					m_strSelected_KENNZEICHEN = m_StrTextWatcherBuffer;
					m_strSelectedRessourcenID = TourenUtils.GetFahrzeugID(m_StrTextWatcherBuffer, m_FzTyp);

				}
				if (!string.IsNullOrEmpty(m_strSelectedRessourcenID))
				{
					this.OnOk(sender, args);
					return;
				}
			}
			m_ActualData.SetData(newData.Rows[0]);
			m_FazListAdapter.NotifyDataSetHasChanged();
			m_FazListView.InvalidateThis();
		}
		public override void OnCancel(object sender, EventArgs args)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			if (m_ModalEvent == null)
			{
				ShowError(JalreRio.LNG.DE(global::CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			}
			Dispose();
		}
		public override void RefreshDialog()
		{
			// This rebuilds the page by opening a new instance with the original preset, type and
			// flag but the current m_IstFZID. It passes the result handler on and then disposes
			// this page.
			CTrailerAuswahl trailerAuswahlDlg = new CTrailerAuswahl(((WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, m_strVorgabeFZID, m_IstFZID, m_FzTyp, m_bAbstellen);
			trailerAuswahlDlg.m_ModalEvent = m_ModalEvent;
			Dispose();
		}
		/// <summary>
		/// Abstellen needs a selection, writes a Satzart 211 message and reports OK with the ID and
		/// plate both empty. The caller tells it apart from a normal choice by those empty values.
		/// </summary>
		private void OnAbstellen(object sender, EventArgs args)
		{
			if (string.IsNullOrEmpty(m_strSelectedRessourcenID))
			{
				return;
			}
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
			if (m_ModalEvent == null)
			{
				ShowError(JalreRio.LNG.DE(global::CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
				return;
			}
			m_strSelectedRessourcenID = "";
			m_strSelected_KENNZEICHEN = "";
			WkModalDlgResult result = new WkModalDlgResult(WkModalDlgResult.OK);
			m_ModalEvent(this, result);
			Dispose();
		}
		/// <summary>
		/// This looks the ID up in Fahrzeug first and then in Trailer. It returns that row's
		/// GESTELL value, or -1 when neither table has the ID.
		/// </summary>
		public static int IstGestellFahrzeug(string strFahrzeugNummer)
		{
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				string sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT FAHRZEUG_GESTELL_FAHRZEUG AS GESTELL FROM Fahrzeug WHERE FAHRZEUG_ID  = '{0}'"),
					(strFahrzeugNummer ?? "").Replace("'", "''"));
				cursor.Open(sql);
				if (!cursor.MoveFirst())
				{
					sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TRAILER_GESTELL_FAHRZEUG AS GESTELL FROM Trailer WHERE TRAILER_ID  = '{0}'"),
						(strFahrzeugNummer ?? "").Replace("'", "''"));
					cursor.Open(sql);
					if (!cursor.MoveFirst())
					{
						return -1;
					}
				}
				return cursor.GetInt(PrabordDB.CWKLNG.NOWKT("GESTELL"));
			}
		}
		private void OnOk(object sender, EventArgs args)
		{
			if (string.IsNullOrEmpty(m_strSelectedRessourcenID))
			{
				ShowError(JalreRio.LNG.DE(global::CWKLNG.WKT_(73225)));
				return;
			}
			// The confirmation is needed only when switching from a preset with GESTELL 1 to a
			// choice with GESTELL 0. Any other change, including an ID found in neither table
			// (-1), finishes directly.
			if (!string.IsNullOrEmpty(m_strVorgabeFZID) && m_strSelectedRessourcenID != m_strVorgabeFZID)
			{
				int _Vorgabe = IstGestellFahrzeug(m_strVorgabeFZID);
				int _Aktuell = IstGestellFahrzeug(m_strSelectedRessourcenID);
				if (_Vorgabe == 1 && _Aktuell == 0)
				{
					string strMeldung = JalreRio.LNG.DE("Wollen Sie wirklich den Fahrzeugtyp von Gestell auf Festaufbau ändern?");
					ShowMessageBoxFrage(JalreRio.LNG.DE(global::CWKLNG.WKT_(19711)), strMeldung, JalreRio.LNG.DE(global::CWKLNG.WKT_(401)),
						delegate(object s, EventArgs r)
						{
							// DialogBeenden runs only from this confirm button. The other button
							// closes the question and leaves the dialog open.
							this.DialogBeenden();
						}, JalreRio.LNG.DE(global::CWKLNG.WKT_(72936)), null, null, null);
					return;
				}
			}
			DialogBeenden();
		}
		/// <summary>
		/// This is the common end of OnOk and the confirmation. Without a registered handler it
		/// shows an error and returns to the parent instead of reporting a result.
		/// </summary>
		private void DialogBeenden()
		{
			if (m_ModalEvent == null)
			{
				ShowError(JalreRio.LNG.DE(global::CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
				return;
			}
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			WkModalDlgResult result = new WkModalDlgResult(WkModalDlgResult.OK);

			// The result is { ID, plate }, the same order as the scan path.
			if (string.IsNullOrEmpty(m_strSelected_KENNZEICHEN))
			{
				m_strSelected_KENNZEICHEN = TourenUtils.GetKennzeichen(m_strSelected_KENNZEICHEN, m_FzTyp);
			}
			result.Value = new string[] { m_strSelectedRessourcenID, m_strSelected_KENNZEICHEN };
			m_ModalEvent(this, result);
			Dispose();
		}
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return base.ReturnToParent(refreshDialog);
		}
		private void OnHideKeyboard(object sender, EventArgs args)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
		}
	}
}
