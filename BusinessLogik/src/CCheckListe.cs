using System;
using System.Collections.Generic;
using System.IO;

namespace BusinessLogik
{
	/// <summary>
	/// One instance is one rendered page. Rebuilds replace the instance but keep the same
	/// m_aCheckDaten list and m_ModalEvent handler. State that must survive a redraw therefore
	/// belongs in that list, in the fields RefreshDialog copies, or in the statics.
	/// </summary>
	public class CCheckListe : PrabordBasePage, Interfaces.IWkModalDlg, Interfaces.IWkProcTabPage
	{
		/// <summary>
		/// Title shown in the page header. Finished, the task buttons, the task handlers and
		/// CheckDaten compare it with two localized tab titles; a name matching neither makes
		/// Finished return true.
		/// </summary>
		public string TabName { get; private set; }
		/// <summary>
		/// Set by the task handlers when the tabTitleMaengel tab is left. It is static, so every
		/// instance shares it and it survives the page being rebuilt; only Clear resets it.
		/// </summary>
		public static bool IsProcessedMaengel  { get; private set; } = false;
		public static bool IsProcessedBestaende { get; private set; } = false;
		
		/// <summary>
		/// Resets both tab flags. It has to run before a new round of tabs, otherwise Finished
		/// would still report tabs as done from the previous round.
		/// </summary>
		public static void Clear()
		{
			IsProcessedMaengel = false;
			IsProcessedBestaende = false;
		}
		
		/// <summary>
		/// When true, the static Satzart writers stage their records in m_aListCheckSatzarten
		/// instead of passing them to m_Nachrichtenverarbeitung at once.
		/// </summary>
		public static bool ParentIsTabHolderPage { get; private set; }

		/// <summary>
		/// Reports whether this tab may count as done. The two known tabs answer from their static
		/// flags; a page with any other tab name always counts as finished.
		/// </summary>
		public bool Finished()
		{
			if (TabName == CWKLNG.WKT_(97272)) // tabPageBackend -> tabTitleMaengel 
			{
				return IsProcessedMaengel;
			}
			else if (TabName == CWKLNG.WKT_(33571)) // tabPageBackend -> tabTitleBestaende
			{
				return IsProcessedBestaende;
			}
			else
			{
				return true;
			}
		}
		
		/// <summary>
		/// Asks the enclosing tab holder to lay out its pages again. Outside a tab holder nothing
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
		/// Inside a tab holder the holder owns the action bar, so the base action bar is not built.
		/// Standalone pages get the normal one.
		/// </summary>
		public override void SetActionBar(string dlgtitel)
		{
			if (m_Parent is Interfaces.IWkIsTabHolderPage)
			{
				return;
			}
			
			base.SetActionBar(dlgtitel);
		}

		/// <summary>
		/// Nothing needs to happen on tab switches: the state lives in the static flags and in the
		/// shared check list, which the next rebuild picks up.
		/// </summary>
		public void OnUnselectTabpage()
		{
		}
	
		public void OnSelectTabpage()
		{
		}

		/// <summary>
		/// In a tab holder a fresh page is built from this page's state and swapped in through
		/// Tabholder.Select, because the page content is only laid out in the constructor. The old
		/// modal handler is carried over, so completion still reaches the same caller. Outside a
		/// tab holder the page itself is returned unchanged.
		/// </summary>
		public PageBase.WkBasicDialog SelectThis()
		{
			if (m_Parent is Interfaces.IWkIsTabHolderPage)
			{
				// Captured before the new page exists, so it can be handed to the new page before
				// that page is selected.
				Interfaces.IWkModalDlgEventHandler weiter = m_ModalEvent;
				// The new page receives the same list object, so answers survive the swap. Since
				// that list is not empty, the constructor redraws it from memory instead of
				// reading the database.
				CCheckListe newTabPage = new CCheckListe(
					((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter, 
					m_Parent, 
					m_iCheckTyp, 
					m_aCheckDaten,
					m_strKontextDaten,
					m_bEnableBackButton,
					TabName,
					m_bShowOnly);
				newTabPage.DoModalNotBlocking(weiter);
				((Interfaces.IWkIsTabHolderPage)m_Parent).Tabholder.Select(this, newTabPage);
				return newTabPage;
			}

			return this;
		}

		/// <summary>
		/// Handler of the extra button that only the tabTitleMaengel tab gets. It marks that tab
		/// processed without validating or saving any check, then moves on.
		/// </summary>
		private void DieseAufgabeNichtsZuTun_GeheZuNaechstenOffeneAufgabe(object sender, EventArgs args)
		{	
			if (TabName == CWKLNG.WKT_(97272)) // tabPageBackend -> tabTitleMaengel 
			{
				IsProcessedMaengel = true;
			}
			GeheZuNaechstemOffeneTAB();
		}

		/// <summary>
		/// Handler of the completion button inside a tab holder. Validation comes first, so nothing
		/// is stored for an incomplete list. The DB snapshot and the Satzart records follow, and
		/// only then the tab flag, so Finished reports true only after the data was written.
		/// </summary>
		private void DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe(object sender, EventArgs args)
		{
			// CheckDaten shows its own message for the first open check that blocks, so returning
			// here just keeps the user on the tab.
			if(!CheckDaten())
			{
				return;
			}
			
			CheckDataSaveToDB();
			// null means no vulnerability table, so the closing summary record carries empty
			// values.
			DatenAnZentraleMelden(null);
			
			if (TabName == CWKLNG.WKT_(97272)) // tabPageBackend -> tabTitleMaengel 
			{
				IsProcessedMaengel = true;
			}
			else if (TabName == CWKLNG.WKT_(33571)) // tabPageBackend -> tabTitleBestaende
			{
				IsProcessedBestaende = true;
			}
			GeheZuNaechstemOffeneTAB();
		}

		/// <summary>
		/// Inside a tab holder the holder decides which tab comes next. Standalone pages finish
		/// with an Ok result and dispose themselves. When no handler was set through
		/// DoModalNotBlocking, they show an error and return to the parent instead.
		/// </summary>
		private void GeheZuNaechstemOffeneTAB()
		{
			if (m_Parent!= null && m_Parent is Interfaces.IWkIsTabHolderPage)
			{
				((Interfaces.IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
			}
			else
			{
				if (m_ModalEvent == null)
				{
					ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
					ReturnToParent(false);
				}
				else
				{
					m_ModalEvent((Interfaces.IWkModalDlg)this, Interfaces.WkModalDlgResult.Ok);
				}
				
				// Dispose follows the handler call, so the handler still receives a live page.
				Dispose();
			}
		}

        #region CheckData
		
		#region Daten im DS
		/// <summary>
		/// Dependency
		/// </summary>
		public static void CheckDataUpdateVorbelegtenWert(string strCheckName, string strWert)
		{
			// Sets the preset value of every Checks row whose name equals strCheckName. Both
			// values go through SqlEscape before being placed between quotes. InsertListChecks
			// shows a non-empty preset in place of any stored input.
			using (CDbCursorSql dbCursor = new CDbCursorSql())
			{
				string strSQL = string.Format(PrabordDB.CWKLNG.NOWKT("UPDATE Checks SET CHECK_VORBELEGUNG_WERT = '{0}'"), PrabordDB.SqlEscape(strWert));
				strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE CHECK_NAME = '{0}'"), PrabordDB.SqlEscape(strCheckName));
				dbCursor.SQLExecute(strSQL);
			}
		}

		/// <summary>
		/// Same update keyed by CHECK_ID, using bound parameters. CheckDataSaveToDB calls it for
		/// each check, so every saved input becomes the preset that the next load starts from.
		/// </summary>
		private static void CheckDataUpdateVorbelegtenWertByID(int iCheckID, string strWert)
		{
			using (CDbCursorSql dbCursor = new CDbCursorSql())
			{
				dbCursor.SQLExecute(PrabordDB.CWKLNG.NOWKT("UPDATE Checks SET CHECK_VORBELEGUNG_WERT = ? WHERE CHECK_ID = ?"), strWert, iCheckID);
			}
		}

		/// <summary>
		/// Clears the preset of every check of every type. The next InsertListChecks then falls
		/// back to the stored CheckListeStatus input, or to the placeholder.
		/// </summary>
		public static void CheckDataDeleteVorbelegteWerte()
		{
			using (CDbCursorSql dbCursor = new CDbCursorSql())
			{
				string strSQL = PrabordDB.CWKLNG.NOWKT("UPDATE Checks SET CHECK_VORBELEGUNG_WERT = ''");
				dbCursor.SQLExecute(strSQL);
			}
		}
		
		/// <summary>
		/// liest aus Datenbank relvante Checkdaten fuer Pruefung Dependency
		/// </summary>
		public static bool CheckDataLoadFromToDB(int iCheckID, out CHECK_DATA aData)
		{
			// Assigned first because an out parameter must be set on every path, including the
			// early false return; callers then get a default-filled object.
			aData = new CHECK_DATA();
			
			using (CDbCursorSql dbCursor = new CDbCursorSql())
			{
				// The ID is formatted straight into the SQL text; as an int it can only contribute
				// digits and a sign.
				string strSQL = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT * FROM CheckListeStatus WHERE CHECKLIST_STATUS_CHECK_ID = {0}"), iCheckID);
				dbCursor.Open(strSQL);
				
				// No stored row returns false, and InsertListChecks then applies its own defaults.
				// If several rows share the ID, only the first one is read.
				if (!dbCursor.MoveFirst())
				{
					return false;
				}
				
				// In InsertListChecks the stored position replaces the position of the entry being
				// built.
				aData.iPos = dbCursor.GetInt(PrabordDB.CWKLNG.NOWKT("CHECKLIST_STATUS_POSITION"));
				aData.strEingabe = dbCursor.GetValue(PrabordDB.CWKLNG.NOWKT("CHECKLIST_STATUS_EINGABE"));
				aData.iBestaetigungJA_NEIN = dbCursor.GetInt(PrabordDB.CWKLNG.NOWKT("CHECKLIST_STATUS_JA_NEIN"));
				aData.iSelectedItemPosition = dbCursor.GetInt(PrabordDB.CWKLNG.NOWKT("CHECKLIST_STATUS_COMBO_SEL_ITEM_POS"));
				aData.odtDatumZeit = dbCursor.GetDateTime(PrabordDB.CWKLNG.NOWKT("CHECK_DATEN_DATUM_ZEIT"));
				
				int iEnabled = dbCursor.GetInt(PrabordDB.CWKLNG.NOWKT("CHECKLIST_STATUS_ENABLED"));
				int iErledigt = dbCursor.GetInt(PrabordDB.CWKLNG.NOWKT("CHECKLIST_STATUS_ERLEDIGT"));
				
				// Both flags are true only for exactly 1; 0, negative or any other value reads as
				// false.
				aData.bEnabled = false;
				
				if (iEnabled == 1)
				{
					aData.bEnabled = true;
				}
				
				aData.bErledigt = false;
				if (iErledigt == 1)
				{
					aData.bErledigt = true;
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Writes a full snapshot. CheckDataRemoveFromDB empties CheckListeStatus first, so
		/// afterwards the table holds only this page's checks. Each check then gets one INSERT
		/// inside its own TR.Begin/TR.End pair, and its input is copied into the Checks preset.
		/// Text goes through SqlEscape, the date is wrapped in CWKLNG.HYQ, and the flags are stored
		/// as 1 or 0, as CheckDataLoadFromToDB expects.
		/// </summary>
		private void CheckDataSaveToDB()
		{
			// Without this delete, rows from an earlier save would remain, and
			// CheckDataLoadFromToDB reads only the first row per check ID.
			CheckDataRemoveFromDB();
			
			using (CDbCursorSql dbCursor = new CDbCursorSql())
			{
				foreach(CHECK_DATA aData in m_aCheckDaten)
				{
					// The columns are the same ones CheckDataLoadFromToDB reads back: check ID,
					// position, input, answer, combobox position, date and both flags.
					string strSQL = PrabordDB.CWKLNG.NOWKT("INSERT INTO CheckListeStatus (CHECKLIST_STATUS_CHECK_ID, CHECKLIST_STATUS_POSITION, CHECKLIST_STATUS_EINGABE,CHECKLIST_STATUS_JA_NEIN, CHECKLIST_STATUS_COMBO_SEL_ITEM_POS, CHECK_DATEN_DATUM_ZEIT, CHECKLIST_STATUS_ENABLED, CHECKLIST_STATUS_ERLEDIGT)");
					string strSQL2 = string.Format(PrabordDB.CWKLNG.NOWKT(" VALUES ({0},{1},'{2}',{3},{4},{5},{6},{7})"), 
					                               aData.iCheckID,
					                               aData.iPos,
					                               PrabordDB.SqlEscape(aData.strEingabe),
					                               aData.iBestaetigungJA_NEIN,
					                               aData.iSelectedItemPosition,
					                               CWKLNG.HYQ + aData.odtDatumZeit.ToSqlDateTime() + CWKLNG.HYQ,
					                               aData.bEnabled?1:0,
					                               aData.bErledigt?1:0);
					
					strSQL += strSQL2;
					TR.Begin();
					dbCursor.SQLExecute(strSQL);
					TR.End();
					
					// A non-empty preset wins over stored input on the next load, so the value
					// saved here is what the user sees again.
					CheckDataUpdateVorbelegtenWertByID(aData.iCheckID, aData.strEingabe);
				}
			}
		}
		
		/// <summary>
		/// The DELETE has no WHERE clause, so it removes the rows of every check type, not only
		/// those of the current list.
		/// </summary>
		public static void CheckDataRemoveFromDB()
		{
			using (CDbCursorSql dbCursor = new CDbCursorSql())
			{
				string strSQL = CWKLNG.NOWKT("DELETE FROM CheckListeStatus");
				dbCursor.SQLExecute(strSQL);
			}
		}
		#endregion
        
		#region Daten verarbeiten 
		
		#region Satzartenaufbereitung
		
		/// <summary>
		/// Finds the index of a staged record. An iCheckID of -1 returns -1 without searching. Any
		/// staged 105 entry matches a 105 request whatever its check ID; other record types need
		/// both Satzart and check ID to match. Example: entries [(400,7),(401,7)] and request
		/// (401,7) give 1, while request (401,8) gives -1.
		/// </summary>
		public static int CheckListe_ExistSatzart(int iSatzart, int iCheckID)
		{
			if (iCheckID == -1)
			{
				return -1;
			}
			
			int iPos = -1;
			
			// Linear search in list order; the first match wins.
			for (int i = 0; i < m_aListCheckSatzarten.Count; i++)
			{
				CHECK_SATZARTEN aCheck = m_aListCheckSatzarten[i];

				if ((iSatzart == 105) && (aCheck.iSatzart == 105))
				{
					return i;
				}
				
				if ((iSatzart == aCheck.iSatzart) && (iCheckID == aCheck.iCheckID) )
				{
					return i;
				}
			}
			
			return iPos;
		}
		
		/// <summary>
		/// Tour-Bemerkung
		/// </summary>
		public static void CheckListe_WriteSatzart105(int iVerbrauchteSekunden, int iAnzahlVersuche, int iTestBestanden, string strTourID, 
		                                              int iDatenTyp, int iFreigabeStatus, JalreRio.COleDateTime odtZeitpunktFreigabe, 
		                                              string strFreigabeName, string strFreigabeBemerkung, int iChecklisteID)
		{
			// With ParentIsTabHolderPage set, the ten values are joined with "_!_" into one staged
			// string, in the order CheckListe_SendeSatzartenAnZentrale splits them back. Otherwise
			// the record goes straight to m_Nachrichtenverarbeitung. Example: (30, 1, 0, "T1", 1,
			// 0, invalid time, "N", "B", 4) is staged as "30_!_1_!_0_!_T1_!_1_!_0_!__!_N_!_B_!_4",
			// ten fields with an empty seventh.
			if (ParentIsTabHolderPage)
			{
				// Emtpy string senden ...
				string strZeitpunktFreigabe = "";

				// A time that fails IsValid against DATETIME_2002 is staged as an empty field.
				if (JalreRio.COleDateTime.IsValid(odtZeitpunktFreigabe, JalreRio.WkUtil.DATETIME_2002))
				{
					strZeitpunktFreigabe = odtZeitpunktFreigabe.ToDateTimeString();
				}
				
				CHECK_SATZARTEN aCheck = null;
				
				// Satz 105 ist generisch (kann in ein TAB vorkommen oder auch nicht ...)
				int iPos = CheckListe_ExistSatzart(105, -1);
				
				if (iPos != -1)
				{
					aCheck = m_aListCheckSatzarten[iPos];
				}
				else
				{
					aCheck = new CHECK_SATZARTEN();
				}
				
				// The key fields are set on reused and new entries alike. A reused entry's data
				// string is replaced completely, not merged.
				aCheck.iSatzart = 105;
				aCheck.iCheckID = -1;
				aCheck.strDaten = iVerbrauchteSekunden.ToString() + CWKLNG.NOWKT("_!_") + 
				                  iAnzahlVersuche.ToString() + CWKLNG.NOWKT("_!_") + 
				                  iTestBestanden.ToString() + CWKLNG.NOWKT("_!_") + strTourID + CWKLNG.NOWKT("_!_") + 
					              iDatenTyp.ToString() + CWKLNG.NOWKT("_!_") + 
					              iFreigabeStatus.ToString() + CWKLNG.NOWKT("_!_") + 
					              strZeitpunktFreigabe + CWKLNG.NOWKT("_!_") + 
					              strFreigabeName+ CWKLNG.NOWKT("_!_") + 
					              strFreigabeBemerkung + CWKLNG.NOWKT("_!_") + 
					              iChecklisteID.ToString();
					
				// Only new entries are added. A reused entry is already in the list and was
				// updated in place through its reference.
				if (iPos == -1)
				{
					m_aListCheckSatzarten.Add(aCheck);
				}
				
				return;
			}
			
			// On the direct path the driver number comes from CBcSetup here. The replay reads it
			// the same way, so the staged string does not carry it.
			PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart105(CBcSetup.Instance.m_strFahrer, iVerbrauchteSekunden, iAnzahlVersuche, iTestBestanden, strTourID, 
			                                                             iDatenTyp, iFreigabeStatus, odtZeitpunktFreigabe, strFreigabeName, strFreigabeBemerkung, iChecklisteID);
		}
		
		/// <summary>
		/// Fremde Pruefliste folgende Satzart kommt immer 1 x nur pro Frgbe "import_create_399_400" 
		/// </summary>
		public static void CheckListe_WriteSatzart400(int iCheckID, int iCheckErgebnis, string strText, string strTourID, string strTourPosID)
		{
			// The staged form has five fields: check ID, result, text, tour ID and tour position
			// ID. For a check ID other than -1, a later write replaces the staged 400 entry of the
			// same check instead of adding a second one.
			if (ParentIsTabHolderPage)
			{
				CHECK_SATZARTEN aCheck = null;
				
				int iPos = CheckListe_ExistSatzart(400, iCheckID);
				
				if (iPos != -1)
				{
					aCheck = m_aListCheckSatzarten[iPos];
				}
				else
				{
					aCheck = new CHECK_SATZARTEN();
				}
				
				aCheck.iSatzart = 400;
				aCheck.iCheckID = iCheckID;
				// Fields must not contain "_!_". The replay splits on that separator, and an extra
				// occurrence would shift every later field.
				aCheck.strDaten = iCheckID.ToString() + CWKLNG.NOWKT("_!_") + iCheckErgebnis.ToString() + CWKLNG.NOWKT("_!_") + strText + CWKLNG.NOWKT("_!_") + strTourID + CWKLNG.NOWKT("_!_") + strTourPosID;

				if (iPos == -1)
				{
					m_aListCheckSatzarten.Add(aCheck);
				}
				
				return;
			}
			
			PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart400(iCheckID, iCheckErgebnis, strText, strTourID, strTourPosID);
		}
		
		/// <summary>
		/// Eigene Pruefliste folgende Satzart kommt immer 1 x nur pro Frgbe "import_create_399_400_401" 
		/// </summary>
		public static void CheckListe_WriteSatzart401(int iCheckID, int iCheckErgebnis, string strText, int iObjektTyp, string strObjektKey,
		                                              int iChecklistenID, string strIndex, string strErgebnis, string strKommentar)
		{
			// Nine staged fields in call order. On replay the fifth field, strObjektKey, is also
			// read as an activity number.
			if (ParentIsTabHolderPage)
			{
				CHECK_SATZARTEN aCheck = null;
				
				int iPos = CheckListe_ExistSatzart(401, iCheckID);
				
				if (iPos != -1)
				{
					aCheck = m_aListCheckSatzarten[iPos];
				}
				else
				{
					aCheck = new CHECK_SATZARTEN();
				}

				aCheck.iSatzart = 401;
				aCheck.iCheckID = iCheckID;
				aCheck.strDaten = iCheckID.ToString() + CWKLNG.NOWKT("_!_") + iCheckErgebnis.ToString() + CWKLNG.NOWKT("_!_") + strText + CWKLNG.NOWKT("_!_") + 
				                  iObjektTyp.ToString() + CWKLNG.NOWKT("_!_") + strObjektKey + CWKLNG.NOWKT("_!_") + iChecklistenID.ToString() + CWKLNG.NOWKT("_!_") +
				                      strIndex + CWKLNG.NOWKT("_!_") + strErgebnis + CWKLNG.NOWKT("_!_") + strKommentar;

				if (iPos == -1)
				{
					m_aListCheckSatzarten.Add(aCheck);
				}
				return;
			}
			
			PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart401(iCheckID, iCheckErgebnis, strText, iObjektTyp, strObjektKey, iChecklistenID, strIndex, strErgebnis, strKommentar);
		}
		
		public static void CheckListe_WriteSatzart500(string strObjektID, int iObjektTyp, string strObjektInfo, string strFoto, string strDateiTyp)
		{
			if (ParentIsTabHolderPage)
			{
				CHECK_SATZARTEN aCheck = null;
				
				// The object ID is parsed to an int only to key the staged entry. The original
				// string is what gets staged and sent.
				int iCheckID = JalreRio.WkUtil.ToInt(strObjektID);
				
				int iPos = CheckListe_ExistSatzart(500, iCheckID);
				
				if (iPos != -1)
				{
					aCheck = m_aListCheckSatzarten[iPos];
				}
				else
				{
					aCheck = new CHECK_SATZARTEN();
				}
				
				aCheck.iSatzart = 500;
				aCheck.iCheckID = iCheckID;

				// Five fields: object ID, object type, object info, photo data and file type. The
				// replay needs at least five parts.
				aCheck.strDaten = strObjektID + CWKLNG.NOWKT("_!_") + iObjektTyp.ToString() + CWKLNG.NOWKT("_!_") + strObjektInfo + 
				                  CWKLNG.NOWKT("_!_") + strFoto + CWKLNG.NOWKT("_!_")  + strDateiTyp;

				if (iPos == -1)
				{
					m_aListCheckSatzarten.Add(aCheck);
				}
				
				return;
			}
			
			PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart500(strObjektID, iObjektTyp, strObjektInfo, strFoto, strDateiTyp);
		}
		
		/// <summary>
		/// Replays every staged record in list order through m_Nachrichtenverarbeitung. Each string
		/// is split on "_!_" and numeric fields are converted with WkUtil.ToInt. An entry with
		/// fewer fields than its type needs (10, 5, 9 or 5) ends the whole replay, so entries after
		/// it are not sent in that call. The list is not cleared here.
		/// </summary>
		public static void CheckListe_SendeSatzartenAnZentrale()
		{
			for(int i = 0; i < m_aListCheckSatzarten.Count; i++)
			{
				CHECK_SATZARTEN aCheck = m_aListCheckSatzarten[i];
				if (aCheck.iSatzart == 105)
				{
					// StringSplitOptions.None keeps empty fields, so an empty release time or text
					// still holds its position.
					string[] strdata = aCheck.strDaten.Split(new string[] {CWKLNG.NOWKT("_!_")}, StringSplitOptions.None);
					if (strdata.Length < 10)
					{
						return;
					}
					
					int iVerbrauchteSekunden = JalreRio.WkUtil.ToInt(strdata[0]);
					int iAnzahlVersuche = JalreRio.WkUtil.ToInt(strdata[1]);
					int iTestBestanden = JalreRio.WkUtil.ToInt(strdata[2]);
					string strTourID = strdata[3];
                    int iDatenTyp = JalreRio.WkUtil.ToInt(strdata[4]);
					int iFreigabeStatus = JalreRio.WkUtil.ToInt(strdata[5]);
					JalreRio.COleDateTime odtZeitpunktFreigabe = JalreRio.COleDateTime.FromDateTimeString(strdata[6]);
					string strFreigabeName = strdata[7];
					string strFreigabeBemerkung = strdata[8];
					int iChecklisteID = JalreRio.WkUtil.ToInt(strdata[9]);
					
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart105(CBcSetup.Instance.m_strFahrer, 
					                                                             iVerbrauchteSekunden, 
					                                                             iAnzahlVersuche, 
					                                                             iTestBestanden, 
					                                                             strTourID,
					                                                             iDatenTyp,
					                                                             iFreigabeStatus, 
					                                                             odtZeitpunktFreigabe, 
					                                                             strFreigabeName, 
					                                                             strFreigabeBemerkung,
					                                                             iChecklisteID);
				}
				else if (aCheck.iSatzart == 400)
				{
					string[] strdata = aCheck.strDaten.Split(new string[] {CWKLNG.NOWKT("_!_")}, StringSplitOptions.None);
					if (strdata.Length < 5)
					{
						return;
					}
					
					int iCheckID = JalreRio.WkUtil.ToInt(strdata[0]);
					int iCheckErgebnis = JalreRio.WkUtil.ToInt(strdata[1]);
					string strText = strdata[2];
					string strTourID = strdata[3];
					string strTourPosID = strdata[4];
					
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart400(iCheckID, 
					                                                             iCheckErgebnis,
					                                                             strText,
					                                                             strTourID,
					                                                             strTourPosID);
				}
				else if (aCheck.iSatzart == 401)
				{
					string[] strdata = aCheck.strDaten.Split(new string[] { CWKLNG.NOWKT("_!_") }, StringSplitOptions.None);
					if (strdata.Length < 9)
					{
						return;
					}
					
					int iCheckID = JalreRio.WkUtil.ToInt(strdata[0]);
					int iCheckErgebnis = JalreRio.WkUtil.ToInt(strdata[1]);
					string strText = strdata[2];
					int iObjektTyp = JalreRio.WkUtil.ToInt(strdata[3]);
					string strObjektKey = strdata[4];
					int iChecklistenID = JalreRio.WkUtil.ToInt(strdata[5]);
					string strIndex = strdata[6];
					string strErgebnis = strdata[7];
					string strKommentar = strdata[8];
					
					// The object key of a 401 record is read as an activity number. When it
					// differs from the current activity, the activity and vehicle state are
					// switched and a 211 record is written first, so the 401 follows the matching
					// activity change. Example: with current activity 12, key "15" sends 211 and
					// then 401, while key "12" sends only the 401.
					int iActivity = JalreRio.WkUtil.ToInt(strObjektKey);
					if (ThreadData.Instance.m_nCurActivity != iActivity)
					{
						ThreadData.Instance.m_nCurActivity = iActivity;
						WkSessionData.Instance.Set_VEHICLE_STATE(iActivity);
						PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
					}

					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart401(iCheckID, iCheckErgebnis, strText,
					                                                             iObjektTyp, strObjektKey, iChecklistenID,
					                                                             strIndex, strErgebnis, strKommentar);
				}
				else if (aCheck.iSatzart == 500)
				{
					string[] strdata = aCheck.strDaten.Split(new string[] { CWKLNG.NOWKT("_!_") }, StringSplitOptions.None);
					if (strdata.Length < 5)
					{
						return;
					}
					
					string strObjektID = strdata[0];
					int iObjektTyp = JalreRio.WkUtil.ToInt(strdata[1]);
					string strObjektInfo = strdata[2];
					string strFoto = strdata[3];
					string strDateiTyp = strdata[4];
					
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart500(strObjektID, 
					                                                             iObjektTyp, 
					                                                             strObjektInfo,
					                                                             strFoto, 
					                                                             strDateiTyp);
				}
			}
		}
		#endregion
        
		#endregion
        
        #endregion
        
		/// <summary>
		/// Check types matched against CHECK_TYP in the Checks table. DatenAnZentraleMelden,
		/// OnFotoverwaltung and OnUnterschrift use them to choose object type and key (10, 9 or
		/// 90); any other value is handled as an activity checklist.
		/// </summary>
		public static readonly int CHECKLISTE_TOUR_START = 1;
		public static readonly int CHECKLISTE_TOUR_ENDE = 2;
		public static readonly int CHECKLISTE_TOURPOS_BEGINN = 3;
		public static readonly int CHECKLISTE_VORLADER = 4;
		public static readonly int CHECKLISTE_ENTLADER = 5;
		
		/// <summary>
		/// Staging area for Satzart records while ParentIsTabHolderPage is true. It is static and
		/// shared by every page, filled by the CheckListe_WriteSatzart* methods and replayed by
		/// CheckListe_SendeSatzartenAnZentrale.
		/// </summary>
		public static List<CHECK_SATZARTEN> m_aListCheckSatzarten = new List<CHECK_SATZARTEN>();
		
		/// <summary>
		/// Decides whether a checklist of the given type is shown. The filters run in this order:
		/// tour position exclusions, role checks for the loader types, the comma-separated Deaktiv
		/// list of the Checklisten section, and finally whether Checks holds at least one row of
		/// this type. For types outside the five constants only the row count decides.
		/// </summary>
		public static bool ShowCheckListe(int iCheckTyp)
		{
			// Tour position checklists are skipped at the start depot, at the target depot and for
			// one configured Firma value.
			if (iCheckTyp == CHECKLISTE_TOURPOS_BEGINN)
			{
				/// nicht starten bei 
				if (TourenUtils.IstStartLager(CBcSetup.Instance.m_strTourPosID))
				{
					return false;
				}
				
				if (TourenUtils.IstZielLager(CBcSetup.Instance.m_strTourPosID))
				{
					return false;
				}
				
				if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("TORTARA"))
				{
					return false;
				}
			}
			
			// Loader checklists need a matching role: type 4 only with role 1, type 5 only with
			// role 2.
			if ((iCheckTyp == CHECKLISTE_VORLADER) && (CBcSetup.Instance.m_iRolle != 1))
			{
				return false;			
			}

			if ((iCheckTyp == CHECKLISTE_ENTLADER) && (CBcSetup.Instance.m_iRolle != 2))
			{
				return false;			
			}
			
			// Only the five known types can be switched off through the INI; activity checklists
			// are never looked up in the Deaktiv list.
			if ((iCheckTyp == CHECKLISTE_TOUR_START) || (iCheckTyp == CHECKLISTE_TOUR_ENDE) || (iCheckTyp == CHECKLISTE_TOURPOS_BEGINN) || (iCheckTyp == CHECKLISTE_VORLADER) || (iCheckTyp == CHECKLISTE_ENTLADER))
			{
				/// Ausnahmen aus Ini
				string strDeakTypes = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("Deaktiv"), CWKLNG.NOWKT(""));
				if (!string.IsNullOrEmpty(strDeakTypes))
				{
					// Example: Deaktiv set to "1,3" hides the tour start and tour position
					// checklists, while tour end (2) still shows.
					string[] aDeakTypen = strDeakTypes.Split(new char[] { ',' });
					if ((aDeakTypen != null) && (aDeakTypen.Length > 0))
					{
						for (int i = 0; i < aDeakTypen.Length; i++)
						{
							int iDenCheckTyp = JalreRio.WkUtil.ToInt(aDeakTypen[i]);
							if (iCheckTyp == iDenCheckTyp)
							{
								return false;
							}
						}
					}
				}
			}
			
			// A type that gets this far shows only if at least one check of that type is
			// configured. No row leaves the count at 0 and returns false.
			CDbCursorSql dbCursor = new CDbCursorSql();
			
			string strSQL = string.Format(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Checks WHERE CHECK_TYP = {0}"), iCheckTyp);
			
			dbCursor.SQLQuery(strSQL);
			
			int iAnzahlChecks = 0;
			
			if (dbCursor.MoveFirst())
			{
				iAnzahlChecks = dbCursor.GetInt(CWKLNG.NOWKT("ANZ"));
			}
			
			if (iAnzahlChecks > 0)
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Starts the checklist attached to an activity. Only if ShowCheckListe agrees is the
		/// vehicle switched to that activity (state plus a 211 record) before the page is built.
		/// </summary>
		public static void ChecklisteZurTaetigkeit(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strTaetigkeitFreieCheckliste, bool bEnableBackButton)
		{
			// WkUtil.ToInt turns the activity string into a number, and GetAktionCheckListenID
			// maps that number to the check type used for every later lookup.
			int iPrabordTaetigkeit = JalreRio.WkUtil.ToInt(strTaetigkeitFreieCheckliste);
			
			int iCheckTyp = TourenUtils.GetAktionCheckListenID(iPrabordTaetigkeit);
			
			if (ShowCheckListe(iCheckTyp))
			{
				// Kept so the handler can switch back to the activity that was current before the
				// checklist opened.
				int iLastActivity = ThreadData.Instance.m_nCurActivity;
				ThreadData.Instance.m_nCurActivity = iPrabordTaetigkeit;
				WkSessionData.Instance.Set_VEHICLE_STATE(iPrabordTaetigkeit);
				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
				
				// Passed to DoModalNotBlocking, so it runs for Ok as well as Cancel. In both cases
				// the previous activity and vehicle state are restored, a 211 record is written
				// and the page returns to its parent.
				Interfaces.IWkModalDlgEventHandler onCancel = (s, r) =>
				{
					ThreadData.Instance.m_nCurActivity = iLastActivity;
					WkSessionData.Instance.Set_VEHICLE_STATE(iLastActivity);
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
					s.ReturnToParent(false);
					return;
				};

				// The page is built inside ShowDialog; the handler becomes its completion
				// callback.
				ShowDialog(grafikAdapter, parent, iCheckTyp, strTaetigkeitFreieCheckliste, bEnableBackButton).DoModalNotBlocking(onCancel);
			}
		}

		/// <summary>
		/// Both overloads start with an empty CHECK_DATA list, which makes InsertListChecks load
		/// the checks from the database. The page is fully built when this returns, but the caller
		/// still has to attach a handler through DoModalNotBlocking.
		/// </summary>
		public static CCheckListe ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, int iCheckTyp, string strKontextDaten, bool bEnableBackButton, string tabName, bool bShowOnly)
		{
			return new CCheckListe(grafikAdapter, parent, iCheckTyp, new List<CHECK_DATA>(), strKontextDaten, bEnableBackButton, tabName, bShowOnly);
		}

		/// <summary>
		/// Standalone variant: empty tab name and an editable page.
		/// </summary>
		public static CCheckListe ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, int iCheckTyp, string strKontextDaten, bool bEnableBackButton)
		{
			return new CCheckListe(grafikAdapter, parent, iCheckTyp, new List<CHECK_DATA>(), strKontextDaten, bEnableBackButton, "", false);
		}
		
        /// <summary>
        /// Only stores the result handler; the constructor has already built the page. It has to be
        /// called before the user can finish, otherwise DialogBeendenOK and OnCancel show an error
        /// and return to the parent instead.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
        	m_ModalEvent = weiter;
        	return this;
		}
        
        /// <summary>
        /// Show-only pages draw the checks without buttons, and every input handler as well as
        /// UpdateCheckData returns at once.
        /// </summary>
        bool m_bShowOnly;
        bool m_bEnableBackButton;
		/// <summary>
		/// CHECK_TYP of this list. It also decides the object type and key of the records and
		/// photos.
		/// </summary>
		int m_iCheckTyp;
		/// <summary>
		/// For activity checklists this is the activity string. It becomes the object key for type
		/// 90 and is compared with the Taetigkeit_1 and Taetigkeit_2 INI values in OnOk.
		/// </summary>
		string m_strKontextDaten;

		/// <summary>
		/// Result handler set through DoModalNotBlocking and carried to every rebuilt page; it is
		/// called with Ok or Cancel when the page finishes.
		/// </summary>
		Interfaces.IWkModalDlgEventHandler m_ModalEvent;

		/// <summary>
		/// Photos gathered by the photo dialog of OnFotoverwaltung_SatzAufbauAlt.
		/// DatenAnZentraleMelden sends them as 500 records and clears the list, but only while
		/// m_bSatzAufbauNeu is false.
		/// </summary>
		public List<PHOTO_DATA> FotoDataList;

		// Satzartenaufbau
		
		// false = alter Satzaufbau mit import_create (bev. Freigabe Version 249h3)
		// true = Satzaufbau 398, 399, 400, 401, 402, 500 (minimal Freigabe Version 249h4)
		bool m_bSatzAufbauNeu = true;
		
		/// <summary>
		/// Stays -1 until FreigabeTestNichtBestanden stores 1 or 0 from the question. It is sent in
		/// the 105 record and passed to the supervisor dialog.
		/// </summary>
		public int m_iFreigabeStatus = -1;
        
		/// <summary>
		/// Text styles built in InitializePage: section heading, check name, right-hand answer
		/// controls and description.
		/// </summary>
		Interfaces.WkElementProperties m_propsAbschnitt;
		Interfaces.WkElementProperties m_propsKurzbezeichnung;
		Interfaces.WkElementProperties m_propsKurzbezeichnungCtrl;
		Interfaces.WkElementProperties m_propsBeschreibung;
		
		Interfaces.WkElementProperties m_propsEingabeBemerkung;

		/// <summary>
		/// Placeholder for "no input". Text mode shows it, XForms strips it, and PruefeDatenLaenge
		/// treats it as empty. OnBemerkungenErfassen appends it to type-1 remarks so
		/// UpdateCheckData can tell remark text from an answer code.
		/// </summary>
		string KEINE_BEMERKUNG = CWKLNG.NOWKT("[...]");
		
		/// <summary>
		/// The checks of this list. The same list object is handed to every rebuilt page, so
		/// answers survive RefreshDialog. An empty list makes InsertListChecks load from the
		/// database.
		/// </summary>
		List<BusinessLogik.CHECK_DATA> m_aCheckDaten;
		
		/// <summary>
		/// Stores the state before InitializePage runs, because building the page already reads the
		/// list, tab name and show-only flag.
		/// </summary>
		public CCheckListe(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, int iCheckTyp, List<CHECK_DATA> aCheckDaten, string strKontextDaten, bool bEnableBackButton, string tabName, bool bShowOnly)
			: base(320, grafikAdapter, parent, true)
		{
			m_iCheckTyp = iCheckTyp;
			m_strKontextDaten = strKontextDaten;
			m_aCheckDaten = aCheckDaten;
			m_bEnableBackButton = bEnableBackButton;
			TabName = tabName;
			m_bShowOnly = bShowOnly;

			InitializePage();
		}

		/// <summary>
		/// Styles for the Create* helpers, the buttons (OK alone, or the two task buttons inside a
		/// tab holder) and the checks themselves, which InsertListChecks lays out.
		/// </summary>
		public override void InitializePage()
		{
			if (m_bEnableBackButton)
			{
				EnableBackButtonWithoutMessage();
			}
			else
			{
				DisableBackButton();
			}
			SetDefaultOrientationMode();

			SetTitel(TabName);

			// Size factors for the layout: 1 for headings, 0.6 for names, descriptions and inputs,
			// 0.2 for the answer controls.
			m_propsAbschnitt = Interfaces.WkElementProperties.CreateSize(1);
			m_propsAbschnitt.SetFontStyle(CWKLNG.NOWKT("Bold"));
			m_propsAbschnitt.SetTextSize(JalreRio.WkEnvironment.Instance.PreferredTextSizeLarge);

			m_propsKurzbezeichnung = Interfaces.WkElementProperties.CreateSize(0.6);
			m_propsKurzbezeichnung.SetTextSize(JalreRio.WkEnvironment.Instance.PreferredTextSize);

			m_propsKurzbezeichnungCtrl = Interfaces.WkElementProperties.CreateSize(0.2);
			m_propsKurzbezeichnungCtrl.SetTextSize(JalreRio.WkEnvironment.Instance.PreferredTextSize);

			m_propsBeschreibung = Interfaces.WkElementProperties.CreateSize(0.6);
			m_propsBeschreibung.SetTextSize(JalreRio.WkEnvironment.Instance.PreferredTextSizeSmall);

			m_propsEingabeBemerkung = EditTextProps(0.6);

			// Inside a tab holder only the tabTitleMaengel tab gets the skip handler, while every
			// tab gets the completion handler. Standalone pages bind their single button to OnOk.
			// Show-only pages get a filler instead of buttons and no header.
			if (!m_bShowOnly)
			{
				if (m_Parent is Interfaces.IWkIsTabHolderPage)
				{
					if (TabName == CWKLNG.WKT_(97272)) // tabPageBackend -> tabTitleMaengel
					{
						AddTopButton(JalreRio.LNG.DE(CWKLNG.WKT_(146)), new JalreRio.WkEventHandler(DieseAufgabeNichtsZuTun_GeheZuNaechstenOffeneAufgabe));
					}
					AddTopButton(JalreRio.LNG.DE(CWKLNG.WKT_(9766)), new JalreRio.WkEventHandler(DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe), true);
				}
				else
				{
					AddTopButton(JalreRio.LNG.DE(CWKLNG.WKT_(282)), new JalreRio.WkEventHandler(OnOk), true);
				}
				SetHeader();
			}
			else
			{
				AddFiller(AutoID, PlaceNotSpecified, 1);
			}

			// Layout resumes only after every check element has been added.
			InsertListChecks();

			ResumePageLayout(RootElement);
		}
		
		/// <summary>
		/// Maps a control name back to its check. Names are built as
		/// "&lt;CheckID&gt;_&lt;suffix&gt;_&lt;pos&gt;", so the part before the first underscore is
		/// the check ID: "57_JA_3" gives 57. The name must contain an underscore, because IndexOf
		/// would return -1 and Substring(0, -1) throws. Returns the first check with that ID, or
		/// null.
		/// </summary>
		private CHECK_DATA GetCheckData_FromCtrlID(string strCtrlID)
		{
			int iPos = strCtrlID.IndexOf('_');
			int iCheckID = JalreRio.WkUtil.ToInt(strCtrlID.Substring(0, iPos));
			
			foreach(CHECK_DATA aData in m_aCheckDaten)
			{
				if (aData.iCheckID == iCheckID)
				{
					return aData;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Decides whether an input counts as a real value. Null, empty and the placeholder do not.
		/// A limit of 0 or less lets any length pass, and a longer value shows a hint and is
		/// rejected. Example: with limit 5, "123456" shows the hint and returns false, while
		/// "12345" returns true.
		/// </summary>
		private bool PruefeDatenLaenge(int iMaxLength, string strValue)
		{
			if (string.IsNullOrEmpty(strValue))
			{
				return false;
			}
			
			if (strValue == KEINE_BEMERKUNG)
			{
				return false;
			}
			
			if (iMaxLength <= 0)
			{
				return true;
			}
    		
			if (strValue.Length > iMaxLength)
			{
				ShowMessageBoxHinweis(JalreRio.LNG.DE(CWKLNG.WKT_(11125)), 
				                      JalreRio.LNG.DE(CWKLNG.WKT_(90550)),
				                      JalreRio.LNG.DE(CWKLNG.WKT_(22799)), 
				                      null);
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Turns a stored remark into one display line. Each CWKLNG.CR becomes " | ", and text
		/// longer than 200 characters is cut to 200 plus "  ...". Example: a 250-character remark
		/// is shown as 205 characters.
		/// </summary>
		private string GetBemerkungAnzeige(string strBemerkung)
		{
			strBemerkung = strBemerkung.Replace(CWKLNG.CR, CWKLNG.NOWKT(" | "));
			
			int iMaxChar = 200;
			if (strBemerkung.Length > iMaxChar)
			{
				strBemerkung = strBemerkung.Substring(0, iMaxChar);
				strBemerkung += CWKLNG.NOWKT("  ...");
			}
			
			return strBemerkung;
		}
		
		/// <summary>
		/// Re-evaluates the dependency of every check and re-applies its enabled state and styles
		/// in place, without rebuilding the page. Each check's stored iPos is used to address its
		/// controls, so iPos must equal the position the controls were named with. Type 8 has no
		/// enable step.
		/// </summary>
		private void CheckAllDependency()
		{
			foreach(CHECK_DATA aCheckData in m_aCheckDaten)
			{
				// A single pass in list order. An Enable step may set bErledigt, and checks later
				// in the list that depend on that check see the new value in the same pass.
				bool bEnabled = CheckDependency(aCheckData, aCheckData.iPos);
				
				if ((aCheckData.iDatentyp == 1) || (aCheckData.iDatentyp == 2)) // Ja-Nein | Ja-Nein-NichtErforderlich
				{
					EnableCheckTyp_JaNein(aCheckData, aCheckData.iPos, bEnabled);
				}
				else if (aCheckData.iDatentyp == 3) // nummerischer Wert ( bis zum konfigurierten String-Length nach Eingabe, in Eingabe unlimited )
				{
					EnableCheckTyp_Nummerisch(aCheckData, aCheckData.iPos, bEnabled);		
				}
				else if (aCheckData.iDatentyp == 4) // Text ( bis zum konfigurierten String-Length nach Eingabe, in Eingabe unlimited )
				{
					EnableCheckTyp_Text(aCheckData, aCheckData.iPos, bEnabled);
				}
				else if (aCheckData.iDatentyp == 5) // Foto
				{
					EnableCheckTyp_Foto(aCheckData, aCheckData.iPos, bEnabled);
				}
				else if (aCheckData.iDatentyp == 6) // PDF
				{
					EnableCheckTyp_PDF(aCheckData, aCheckData.iPos, bEnabled);				
				}
				else if (aCheckData.iDatentyp == 7) // Unterschrift
				{
					EnableCheckTyp_Unterschrift(aCheckData, aCheckData.iPos, bEnabled);
				}
				else if (aCheckData.iDatentyp == 9) // DatumUhrzeit
				{
					EnableCheckTyp_DatumUhrzeit(aCheckData, aCheckData.iPos, bEnabled);
				}
				else if (aCheckData.iDatentyp == 10) // Combobox
				{
					EnableCheckTyp_Combobox(aCheckData, aCheckData.iPos, bEnabled);
				}
			}
		}
		
		/// <summary>
		/// Returns whether a check may be answered. A check without a dependency value is always
		/// enabled, and so is one whose dependency ID matches no check in the list. Otherwise only
		/// the first check with that ID is examined, and the final break ends the loop after it.
		/// </summary>
		private bool CheckDependency(CHECK_DATA aCheckData, int iPos)
		{
			bool bEnabled = true;
			
			// kein Dependency vorhanden
			if (string.IsNullOrEmpty(aCheckData.strDependencyCheckValue))
			{
				return bEnabled;
			}

			// Dependency erfuellt?
			foreach(CHECK_DATA c in m_aCheckDaten)
			{
				if (c.iCheckID == aCheckData.iDependencyCheckID)
				{
					// Yes/no target: if the target has no dependency value of its own, it only has
					// to be done. Otherwise this check's value "0", "1" or "2" must equal the
					// target's answer. Example: this check requires "1" and the target answered
					// Nein (0), so it is disabled. A required value other than these three leaves
					// it enabled.
					if ((c.iDatentyp == 1) || (c.iDatentyp == 2)) // Ja-Nein | Ja-Nein-NichtErforderlich
					{
						if (string.IsNullOrEmpty(c.strDependencyCheckValue))
						{
							// hat in Checkliste keinen Dependency-Wert (wird vorher getestet, und danach ggf. disabled)
							if (c.bErledigt)
							{
								// dieser Check hat ein Wert, und bereits beantwortet...somit test auf disabled (is nich:-) (weiter unten)
							}
							else
							{
								// prüf Check ist nicht beantwortet ... somit test auf disabled
								bEnabled = false;
								break;
							}
						}
						else
						{
							if ((aCheckData.strDependencyCheckValue == CWKLNG.NOWKT("0")) && (c.iBestaetigungJA_NEIN != 0))
							{
								bEnabled = false;
								break;
							}
							else if ((aCheckData.strDependencyCheckValue == CWKLNG.NOWKT("1")) && (c.iBestaetigungJA_NEIN != 1))
							{
								bEnabled = false;
								break;
							}
							else if ((aCheckData.strDependencyCheckValue == CWKLNG.NOWKT("2")) && (c.iBestaetigungJA_NEIN != 2))
							{
								bEnabled = false;
								break;
							}
						}
					}
					else if (c.iDatentyp == 3) // nummerischer Wert
					{
						// Numeric and text targets follow the same done rule when they have no
						// value of their own. Otherwise the comparison is an exact, case-sensitive
						// string match, so "5" and "05" differ.
						if (string.IsNullOrEmpty(c.strDependencyCheckValue))
						{
							// hat in Checkliste keinen Dependency-Wert (wird vorher getestet, und danach ggf. disabled)
							if (c.bErledigt)
							{
								// dieser Check hat ein Wert, und bereits beantwortet...somit test auf disabled (is nich:-) (weiter unten)
							}
							else
							{
								// prüf Check ist nicht beantwortet ... somit test auf disabled
								bEnabled = false;
								break;
							}
						}
						else
						{
							// For numeric and text targets this check's required dependency
							// value is compared with the target's input.
							if (aCheckData.strDependencyCheckValue != c.strEingabe)
							{
								bEnabled = false;
								break;
							}
						}
					}
					else if (c.iDatentyp == 4) // Text
					{
						if (string.IsNullOrEmpty(c.strDependencyCheckValue))
						{
							// hat in Checkliste keinen Dependency-Wert (wird vorher getestet, und danach ggf. disabled)
							if (c.bErledigt)
							{
								// dieser Check hat ein Wert, und bereits beantwortet...somit test auf disabled (is nich:-) (weiter unten)
							}
							else
							{
								// prüf Check ist nicht beantwortet ... somit test auf disabled
								bEnabled = false;
								break;
							}
						}
						else
						{
							if (aCheckData.strDependencyCheckValue != c.strEingabe)
							{
								bEnabled = false;
								break;
							}
						}
					}
					else if (c.iDatentyp == 5) // Foto
					{
						// For photo, PDF, signature, info, date and combobox targets only
						// completion counts; such a target with its own dependency value never
						// disables this check.
						if (string.IsNullOrEmpty(c.strDependencyCheckValue))
						{
							// hat in Checkliste keinen Dependency-Wert (wird vorher getestet, und danach ggf. disabled)
							if (c.bErledigt)
							{
								// dieser Check hat ein Wert, und bereits beantwortet...somit test auf disabled (is nich:-) (weiter unten)
							}
							else
							{
								// prüf Check ist nicht beantwortet ... somit test auf disabled
								bEnabled = false;
								break;
							}
						}
					}
					else if (c.iDatentyp == 6) // PDF
					{
						if (string.IsNullOrEmpty(c.strDependencyCheckValue))
						{
							// hat in Checkliste keinen Dependency-Wert (wird vorher getestet, und danach ggf. disabled)
							if (c.bErledigt)
							{
								// dieser Check hat ein Wert, und bereits beantwortet...somit test auf disabled (is nich:-) (weiter unten)
							}
							else
							{
								// prüf Check ist nicht beantwortet ... somit test auf disabled
								bEnabled = false;
								break;
							}
						}
					}
					else if (c.iDatentyp == 7) // Unterschrift
					{
						if (string.IsNullOrEmpty(c.strDependencyCheckValue))
						{
							// hat in Checkliste keinen Dependency-Wert (wird vorher getestet, und danach ggf. disabled)
							if (c.bErledigt)
							{
								// dieser Check hat ein Wert, und bereits beantwortet...somit test auf disabled (is nich:-) (weiter unten)
							}
							else
							{
								// prüf Check ist nicht beantwortet ... somit test auf disabled
								bEnabled = false;
								break;
							}
						}
					}
					else if (c.iDatentyp == 8) // Info
					{
						if (string.IsNullOrEmpty(c.strDependencyCheckValue))
						{
							// hat in Checkliste keinen Dependency-Wert (wird vorher getestet, und danach ggf. disabled)
							if (c.bErledigt)
							{
								// dieser Check hat ein Wert, und bereits beantwortet...somit test auf disabled (is nich:-) (weiter unten)
							}
							else
							{
								// prüf Check ist nicht beantwortet ... somit test auf disabled
								bEnabled = false;
								break;
							}
						}
					}
					else if (c.iDatentyp == 9) // DatumUhrzeit
					{
						if (string.IsNullOrEmpty(c.strDependencyCheckValue))
						{
							// hat in Checkliste keinen Dependency-Wert (wird vorher getestet, und danach ggf. disabled)
							if (c.bErledigt)
							{
								// dieser Check hat ein Wert, und bereits beantwortet...somit test auf disabled (is nich:-) (weiter unten)
							}
							else
							{
								// prüf Check ist nicht beantwortet ... somit test auf disabled
								bEnabled = false;
								break;
							}
						}
					}					
					else if (c.iDatentyp == 10) // Combobox
					{
						if (string.IsNullOrEmpty(c.strDependencyCheckValue))
						{
							// hat in Checkliste keinen Dependency-Wert (wird vorher getestet, und danach ggf. disabled)
							if (c.bErledigt)
							{
								// dieser Check hat ein Wert, und bereits beantwortet...somit test auf disabled (is nich:-) (weiter unten)
							}
							else
							{
								// prüf Check ist nicht beantwortet ... somit test auf disabled
								bEnabled = false;
								break;
							}
						}
					}
					break;
				}
			}			
			return bEnabled;
		}
        
		#region CreateControls
		/// <summary>
		/// Draws the list title once, centered and in italic dark gray, with text size 20 in
		/// portrait and 40 otherwise.
		/// </summary>
		private void CreateCheckListeName(string strCheckListeName)
		{
			Interfaces.WkElementProperties iconGroup = Interfaces.WkElementProperties.Create(
			    m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkGray),
			    null);
			
			iconGroup.SetFontStyle(CWKLNG.NOWKT("Italic"));
			
			if (JalreRio.WkEnvironment.Instance.OrientationPortrait())
			{
				iconGroup.SetTextSize(20);
			}
			else
			{
				iconGroup.SetTextSize(40);
			}

			AddLabel(AutoID, 
			         BelowPreviousElement +
			         /* MAINLAYOUT */ Place_at(Locate.CenterHorizontal, CWKLNG.NOWKT("MAINLAYOUT")),
			         iconGroup,
			         strCheckListeName,
			         NullWkEventHandler);
		}

		/// <summary>
		/// Lays out a yes/no check: optional group heading between lines, name label, answer
		/// controls, description and, for type 1, the remark line. Type-1 names open the remark
		/// dialog, type-2 names have no handler. It ends with the dependency state, because the
		/// Enable step looks up all these controls by name.
		/// </summary>
		private void CreateCheckTyp_JaNein(CHECK_DATA aCheckData, int iPos)
		{
			if (!string.IsNullOrEmpty(aCheckData.strGruppenName))
			{
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
				
				AddLabel(aCheckData.iCheckID + "_GRP_" + iPos, 
				         BelowPreviousElement,
				         m_propsAbschnitt,
				         aCheckData.strGruppenName,
				         NullWkEventHandler);
				
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}
			
			// Unselected images. The Nein control uses the KO image and the Ja control the cross
			// image, the same pairs SetJaNeinStyleXForms swaps between.
			string strImageUnselectJa = PrabordIcons.IDI_KO_UNSELECTED;
			string strImageUnselectNochNichtJa = PrabordIcons.IDI_LISTEN_CHECK_KREUZ_UNSELECTED;
			
			Interfaces.IWkGrafikElement anker = null;

			if (aCheckData.iDatentyp == 1) // Ja-Nein + Bemerkungen
			{
				anker = AddLabel(aCheckData.iCheckID + "_" + iPos, 
				                 BelowPreviousElement,
				                 m_propsKurzbezeichnung,
				                 aCheckData.strCheckName, 
				                 new JalreRio.WkEventHandler(OnBemerkungenErfassen));
			}
			else // (aCheckData.iDatentyp == 2) // Ja-Nein-NichtErforderlich (ohne Bemerkungen)
			{
				anker = AddLabel(aCheckData.iCheckID + "_" + iPos, 
				                 BelowPreviousElement,
				                 m_propsKurzbezeichnung,
				                 aCheckData.strCheckName, 
				                 NullWkEventHandler);
			}
			string strTextJa = CWKLNG.BEB + CWKLNG.WKT_(145) + CWKLNG.BEE; // \ja ...
			string strTextNein = CWKLNG.BEB + CWKLNG.WKT_(146) + CWKLNG.BEE; // \nein ...
            string strTextNichtErforderlich = CWKLNG.BEB + CWKLNG.NOWKT("NA") + CWKLNG.BEE;

            // Optional checks get a third choice, NA (answer 2); mandatory checks offer only Ja
            // and Nein.
            if (!aCheckData.bKennzMussfeld)
            {
                // Tab holder: Ja sits on the name's row, Nein and NA are stacked below it, all
                // right-aligned. NA becomes the anchor, so the description goes below the last
                // choice.
                if (m_Parent is Interfaces.IWkIsTabHolderPage)
                {                
	           		AddLabelOrDrawable(aCheckData.iCheckID + "_JA_" + iPos,
                                   LocateSameAsPreviousElement +
                                   Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")),
                                   m_propsKurzbezeichnungCtrl,
                                   strTextJa,
                                   strImageUnselectNochNichtJa,
                                   new JalreRio.WkEventHandler(OnJa));

                    AddLabelOrDrawable(aCheckData.iCheckID + "_NEIN_" + iPos,
                                   BelowPreviousElement +
                                   Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")),
                                   m_propsKurzbezeichnungCtrl,
                                   strTextNein,
                                   strImageUnselectJa,
                                   new JalreRio.WkEventHandler(OnNein));

                    anker = AddLabel(aCheckData.iCheckID + "_NICHT_ERFORDERLICH_" + iPos,
                                   BelowPreviousElement +
                                   Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")),
                                   m_propsKurzbezeichnungCtrl,
                                   strTextNichtErforderlich,
                                   new JalreRio.WkEventHandler(OnNichtErforderlich));	                
				}
                else if (JalreRio.WkEnvironment.Instance.IsXForm)
                {
                	// XForms: icons in one row, placed right to left, with NA at the right edge,
                	// Nein left of it and Ja left of Nein. The row rule is captured while the name
                	// label is the previous element, so every icon uses the name's row.
                	Interfaces.LayoutRuleList layJaNein = LocateSameAsPreviousElement;
                	
                	AddLabel(aCheckData.iCheckID + "_NICHT_ERFORDERLICH_" + iPos,
				                 LocateSameAsPreviousElement + 
				                 Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")),
				                 m_propsKurzbezeichnungCtrl,
				                 strTextNichtErforderlich,
				                 new JalreRio.WkEventHandler(OnNichtErforderlich));
                	
                    AddLabelOrDrawable(aCheckData.iCheckID + "_NEIN_" + iPos,
				                       layJaNein +
				                       Place_at(Locate.LeftOf, aCheckData.iCheckID + "_NICHT_ERFORDERLICH_" + iPos),
				                       m_propsKurzbezeichnungCtrl,
				                       strTextNein,
				                       strImageUnselectJa,
				                       new JalreRio.WkEventHandler(OnNein));

                    AddLabelOrDrawable(aCheckData.iCheckID + "_JA_" + iPos,
                                   layJaNein +
                                   Place_at(Locate.LeftOf, aCheckData.iCheckID + "_NEIN_" + iPos),
                                   m_propsKurzbezeichnungCtrl,
                                   strTextJa,
                                   strImageUnselectNochNichtJa,
                                   new JalreRio.WkEventHandler(OnJa));                	                
                }
                else
                {           
                	// Text mode: the three labels sit on the same right-aligned spot, so their
                	// texts are built to cover each other. Ja carries Ja, Nein and NA, Nein
                	// carries Nein and NA, and NA is its own label, all joined by CWKLNG.BL2. Each
                	// label keeps its own click handler.
                	strTextNein = strTextNein + CWKLNG.BL2 + strTextNichtErforderlich;
                	strTextJa = strTextJa + CWKLNG.BL2 + strTextNein;
	           		AddLabelOrDrawable(aCheckData.iCheckID + "_JA_" + iPos,
                                   LocateSameAsPreviousElement +
                                   Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")),
                                   m_propsKurzbezeichnungCtrl,
                                   strTextJa,
                                   strImageUnselectNochNichtJa,
                                   new JalreRio.WkEventHandler(OnJa));

                    AddLabelOrDrawable(aCheckData.iCheckID + "_NEIN_" + iPos,
                                   LocateSameAsPreviousElement +
                                   Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")),
                                   m_propsKurzbezeichnungCtrl,
                                   strTextNein,
                                   strImageUnselectJa,
                                   new JalreRio.WkEventHandler(OnNein));

                    AddLabel(aCheckData.iCheckID + "_NICHT_ERFORDERLICH_" + iPos,
                                   LocateSameAsPreviousElement +
                                   Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")),
                                   m_propsKurzbezeichnungCtrl,
                                   strTextNichtErforderlich,
                                   new JalreRio.WkEventHandler(OnNichtErforderlich));	                
                }
            }            
            else
            {
                // Mandatory variant of the same three layouts without the NA control; in the tab
                // holder the Nein control becomes the anchor.
                if (m_Parent is Interfaces.IWkIsTabHolderPage)
                {
	           		AddLabelOrDrawable(aCheckData.iCheckID + "_JA_" + iPos,
                                   LocateSameAsPreviousElement +
                                   Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")),
                                   m_propsKurzbezeichnungCtrl,
                                   strTextJa,
                                   strImageUnselectNochNichtJa,
                                   new JalreRio.WkEventHandler(OnJa));

                    anker = AddLabelOrDrawable(aCheckData.iCheckID + "_NEIN_" + iPos,
                                   BelowPreviousElement +
                                   Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")),
                                   m_propsKurzbezeichnungCtrl,
                                   strTextNein,
                                   strImageUnselectJa,
                                   new JalreRio.WkEventHandler(OnNein));                	
                }
                else if (JalreRio.WkEnvironment.Instance.IsXForm)
                {
                	Interfaces.LayoutRuleList layJaNein = LocateSameAsPreviousElement;
                	// The Nein name is kept so Ja can be placed left of it.
                	string strID = aCheckData.iCheckID + "_NEIN_" + iPos;
                	
                    AddLabelOrDrawable(aCheckData.iCheckID + "_NEIN_" + iPos,
				                       layJaNein +
				                       Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")),
				                       m_propsKurzbezeichnungCtrl,
				                       strTextNein,
				                       strImageUnselectJa,
				                       new JalreRio.WkEventHandler(OnNein));

                    AddLabelOrDrawable(aCheckData.iCheckID + "_JA_" + iPos,
                                   layJaNein +
                                   Place_at(Locate.LeftOf, strID),
                                   m_propsKurzbezeichnungCtrl,
                                   strTextJa,
                                   strImageUnselectNochNichtJa,
                                   new JalreRio.WkEventHandler(OnJa));
                }
                else
                {
                	strTextJa = strTextJa + CWKLNG.BL2 + strTextNein;
	           		AddLabelOrDrawable(aCheckData.iCheckID + "_JA_" + iPos,
                                   LocateSameAsPreviousElement +
                                   Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")),
                                   m_propsKurzbezeichnungCtrl,
                                   strTextJa,
                                   strImageUnselectNochNichtJa,
                                   new JalreRio.WkEventHandler(OnJa));

                    AddLabelOrDrawable(aCheckData.iCheckID + "_NEIN_" + iPos,
                                   LocateSameAsPreviousElement +
                                   Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")),
                                   m_propsKurzbezeichnungCtrl,
                                   strTextNein,
                                   strImageUnselectJa,
                                   new JalreRio.WkEventHandler(OnNein));                	                
                }
            }

			// In XForms the description follows both the anchor and the previous element; in text
			// mode only the anchor counts.
			if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
			{
				Interfaces.LayoutRuleList lay = JalreRio.WkEnvironment.Instance.IsXForm ? 
				                                 Place_at(Locate.Below, anker) + 
				                                 BelowPreviousElement : 
				                                 Place_at(Locate.Below, anker);
				
				AddLabel(aCheckData.iCheckID + "_BES_" + iPos,
				         lay,
				         m_propsBeschreibung,
		                 aCheckData.strCheckBeschreibung,
		                 NullWkEventHandler);
			}

			// Type 1 adds a remark line. XForms shows a comment icon with the remark next to it
			// and the placeholder removed. Text mode shows the remark label itself as the tap
			// target, with the placeholder visible.
			if (aCheckData.iDatentyp == 1)  // Ja-Nein + Bemerkungen
			{
				string strBemerkung = GetBemerkungAnzeige(aCheckData.strEingabe);

				if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
				{
					if (JalreRio.WkEnvironment.Instance.IsXForm)
					{
						Interfaces.WkElementProperties size = Interfaces.WkElementProperties.CreateSizePx(
							JalreRio.WkEnvironment.Instance.PreferredIconSize, 
							JalreRio.WkEnvironment.Instance.PreferredIconSize);
						
						AddDrawable(aCheckData.iCheckID + "_BOOL_IMG_BEM_" + iPos,
						            BelowPreviousElement,
						            size,
						            PrabordIcons.IDI_COMMENT,
						            new JalreRio.WkEventHandler(OnBemerkungenErfassen));
						
						strBemerkung = strBemerkung.Replace(KEINE_BEMERKUNG, string.Empty).Trim();
					}
					
					AddLabel(aCheckData.iCheckID + "_BOOL_BEM_" + iPos,
					         JalreRio.WkEnvironment.Instance.IsXForm ? LocateRightOfPreviousElement : BelowPreviousElement,
					         m_propsEingabeBemerkung,
					         strBemerkung,
					         new JalreRio.WkEventHandler(OnBemerkungenErfassen));
				}
				else if (JalreRio.WkEnvironment.Instance.IsXForm)
				{
					Interfaces.WkElementProperties size = Interfaces.WkElementProperties.CreateSizePx(
						JalreRio.WkEnvironment.Instance.PreferredIconSize, 
						JalreRio.WkEnvironment.Instance.PreferredIconSize);
					
					AddDrawable(aCheckData.iCheckID + "_BOOL_IMG_BEM_" + iPos,
						        Place_at(Locate.Below, anker) + BelowPreviousElement,
						        size,
						        PrabordIcons.IDI_COMMENT,
						        new JalreRio.WkEventHandler(OnBemerkungenErfassen));
				
					// Without a description in XForms the remark label has no tap handler; only
					// the icon opens the remark dialog.
					AddLabel(aCheckData.iCheckID + "_BOOL_BEM_" + iPos,
					         LocateRightOfPreviousElement,
					         m_propsEingabeBemerkung,
					         strBemerkung.Replace(KEINE_BEMERKUNG, string.Empty).Trim(),
					         NullWkEventHandler);
				}
				else 
				{
					AddLabel(aCheckData.iCheckID + "_BOOL_BEM_" + iPos,
					         Place_at(Locate.Below, anker),
					         m_propsEingabeBemerkung,
					         strBemerkung,
					         new JalreRio.WkEventHandler(OnBemerkungenErfassen));
				}
				
				// A separator line closes the type-1 block.
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			} // if bemerkung
			else
			{
				// Abstand 'unter' geht vom 'anker' aus
				if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
				{
					AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
				}
				else
				{
					AddLine(AutoID, Place_at(Locate.Below, anker), NullWkEventHandler);
				}
			}
			 
			bool bEnabled = CheckDependency(aCheckData, iPos);
            EnableCheckTyp_JaNein(aCheckData, iPos, bEnabled);
		}

	    /// <summary>
	    /// In XForms this creates a square icon of PreferredIconSize, ignoring text and size;
	    /// otherwise a text label, ignoring the image. Either way the element is returned, so
	    /// callers can use it as an anchor.
	    /// </summary>
	    private Interfaces.IWkGrafikElement AddLabelOrDrawable(string name, Interfaces.LayoutRuleList layoutRules, Interfaces.WkElementProperties size, string text,
	                                                           string imageName,
	                                                           JalreRio.WkEventHandler onclick)
	    {
	    	if (JalreRio.WkEnvironment.Instance.IsXForm)
	    	{
	    		int iIconSize = JalreRio.WkEnvironment.Instance.PreferredIconSize;

    			Interfaces.WkElementProperties bs = Interfaces.WkElementProperties.CreatePx(
    			   						       iIconSize,
	    			  					       iIconSize);

	    		return AddDrawable(name, 
	        	                   layoutRules,
	        		               bs, 
	        		               imageName, 
	        		               onclick);
	    	}
	    	return AddLabel(name, 
                        layoutRules, 
                        size, 
                        text, 
                        onclick);
	    } 

        /// <summary>
        /// Text mode highlights the chosen answer: Ja in green bold, Nein in red bold, unchosen
        /// ones in dark gray regular. Font style is only set on labels that implement
        /// IWkHasFontStyle. Both labels must exist, since the GetElement results are cast and used
        /// directly.
        /// </summary>
        private void SetJaNeinStyle(CHECK_DATA aCheckData, int iPos, bool isJaSelected, bool isNeinSelected)
        {
	    	if (JalreRio.WkEnvironment.Instance.IsXForm)
	    	{   
	    	    SetJaNeinStyleXForms(aCheckData, iPos, isJaSelected, isNeinSelected);
	    	    return;
            }
            
	    	Interfaces.IWkHasText JaLabel = (Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" +(CWKLNG.NOWKT("JA"))+ "_" + iPos);
	        Interfaces.IWkHasText NeinLabel = (Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" +(CWKLNG.NOWKT("NEIN"))+ "_" + iPos);
	        
            if (isJaSelected)
            {
	        	JaLabel.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Green));
	        	Interfaces.IWkHasFontStyle fs = JaLabel as Interfaces.IWkHasFontStyle;
	        	if (fs != null)
	        	{
	        		fs.SetFontStyle(CWKLNG.NOWKT("Bold"));
	        	}
	        }
            else
            {
	        	JaLabel.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkGray));
	        	Interfaces.IWkHasFontStyle fs = JaLabel as Interfaces.IWkHasFontStyle;
	        	if (fs != null)
	        	{
	        		fs.SetFontStyle(CWKLNG.NOWKT("Regular"));
	        	}
            }
	        
            if (isNeinSelected)
            {
	        	NeinLabel.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Red));
	        	Interfaces.IWkHasFontStyle fs = NeinLabel as Interfaces.IWkHasFontStyle;
	        	if (fs != null)
	        	{
	        		fs.SetFontStyle(CWKLNG.NOWKT("Bold"));
	        	}
	        }
            else
            {
	        	NeinLabel.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkGray));
	        	Interfaces.IWkHasFontStyle fs = NeinLabel as Interfaces.IWkHasFontStyle;
	        	if (fs != null)
	        	{
	        		fs.SetFontStyle(CWKLNG.NOWKT("Regular"));
	        	}
            }
        }

	    /// <summary>
	    /// XForms variant: each icon is switched between its selected and unselected image file.
	    /// </summary>
	    private void SetJaNeinStyleXForms(CHECK_DATA aCheckData, int iPos, bool isJaSelected, bool isNeinSelected)
	    {
	    	Interfaces.IWkImage imageJa = (Interfaces.IWkImage) GetElement(aCheckData.iCheckID + "_JA_" + iPos);
	    	Interfaces.IWkImage imageNein = (Interfaces.IWkImage) GetElement(aCheckData.iCheckID + "_NEIN_" + iPos);
	        
	    	if (isJaSelected)
	    	{
	    		imageJa.LoadImageFromFile(PrabordIcons.IDI_LISTEN_CHECK_KREUZ);
	    	}
	    	else
	    	{
	    		imageJa.LoadImageFromFile(PrabordIcons.IDI_LISTEN_CHECK_KREUZ_UNSELECTED);
	    	}
	    	
	    	if (isNeinSelected)
	    	{
	    		imageNein.LoadImageFromFile(PrabordIcons.IDI_KO);
	    	}
	    	else
	    	{
	    		imageNein.LoadImageFromFile(PrabordIcons.IDI_KO_UNSELECTED);
	    	}  	
	    }
	    
	    /// <summary>
	    /// Applies the dependency result to a yes/no check and records it in bEnabled. When
	    /// enabled, an existing answer marks the check done, except type 1 with an empty or
	    /// placeholder remark, which stays open. Disabled checks are marked done, so CheckDaten
	    /// never blocks on a check the user cannot reach.
	    /// </summary>
	    private void EnableCheckTyp_JaNein(CHECK_DATA aCheckData, int iPos, bool bEnable)
	    {
	    	aCheckData.bEnabled = bEnable;
	    	
	    	if (bEnable)
	    	{
	    		if (!aCheckData.bErledigt && (aCheckData.iBestaetigungJA_NEIN != -1))
	    		{
		    		// jetzt nachträglich duch 'Eingabedependency2' freigeschaltet
		    		// sollte 'unten' das Label entfernen .. wenn man in der Checkliste ein NEIN, mit ein Checkpunkt bantwortet
		    		if ((aCheckData.iDatentyp == 1) && (string.IsNullOrEmpty(aCheckData.strEingabe) || (aCheckData.strEingabe == KEINE_BEMERKUNG)))
		    		{
    		
		    		}
		    		else
		    		{
		    			aCheckData.bErledigt = true;
		    		}
		    	}
	    		
	    		GetElement(aCheckData.iCheckID + "_" + iPos).SetEnabled(bEnable);
	        	
	    		// Selection vorhanden ... 
				Interfaces.IWkColor skColor = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Black);
	        	((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + iPos)).SetTextcolor(skColor);
	        	
	        	GetElement(aCheckData.iCheckID + "_" + CWKLNG.NOWKT("JA") + "_" + iPos).SetEnabled(bEnable);
	        	GetElement(aCheckData.iCheckID + "_" + CWKLNG.NOWKT("NEIN") + "_" + iPos).SetEnabled(bEnable);
	        	
	        	if (!aCheckData.bKennzMussfeld)
	        	{
	        		GetElement(aCheckData.iCheckID + "_" + CWKLNG.NOWKT("NICHT_ERFORDERLICH") + "_" + iPos).SetEnabled(bEnable);
	        	}
	        	
	        	// ... und falls was selektiert ist, Style setzen
	        	
	        	if (aCheckData.iBestaetigungJA_NEIN == 1)
	        	{
		        	// Answer codes are 1 Ja, 0 Nein, 2 NA and -1 none. For 1 and 0 the NA label
		        	// gets the normal option color. For 2 it gets the selected option color, and
		        	// neither Ja nor Nein is highlighted.
		        	SetJaNeinStyle(aCheckData, iPos, true, false);
		        	
		        	if (!aCheckData.bKennzMussfeld)
		        	{
		        		Interfaces.IWkHasText label = (Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + CWKLNG.NOWKT("NICHT_ERFORDERLICH") + "_" + iPos);
		        		label.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray));
		        		label.SetTextColorKey(m_GrafikAdapter.WkResources.OptionColorKey);
		        	}
	        	} 
	        	else if (aCheckData.iBestaetigungJA_NEIN == 0)
	        	{
		        	SetJaNeinStyle(aCheckData, iPos, false, true);
		        		
		        	if (!aCheckData.bKennzMussfeld)
		        	{
		        		Interfaces.IWkHasText label = (Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + CWKLNG.NOWKT("NICHT_ERFORDERLICH") + "_" + iPos);
		        		label.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray));
		        		label.SetTextColorKey(m_GrafikAdapter.WkResources.OptionColorKey);
		        	}
	        	}
	            else if (aCheckData.iBestaetigungJA_NEIN == 2)
	            {
		        	SetJaNeinStyle(aCheckData, iPos, false, false);
		        		
		        	if (!aCheckData.bKennzMussfeld)
		        	{
		        		Interfaces.IWkHasText label = (Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + CWKLNG.NOWKT("NICHT_ERFORDERLICH") + "_" + iPos);
		        		label.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Blue));
		        		label.SetTextColorKey(m_GrafikAdapter.WkResources.OptionSelectedColorKey);
		        	}
	            }
	            else
	        	{
		        	SetJaNeinStyle(aCheckData, iPos, false, false);

		        	if (!aCheckData.bKennzMussfeld)
		        	{
		        		Interfaces.IWkHasText label = (Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + CWKLNG.NOWKT("NICHT_ERFORDERLICH") + "_" + iPos);
		        		label.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray));
		        		label.SetTextColorKey(m_GrafikAdapter.WkResources.OptionColorKey);
		        	}
	        	}	        	
	        		        	
	        	// mit Beschreibung zu enablen
	        	if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
	        	{
					Interfaces.IWkColor skKBeschreibung = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Black);
	        		GetElement(aCheckData.iCheckID + "_BES_" + iPos).SetEnabled(bEnable);
	        		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_BES_" + iPos)).SetTextcolor(skKBeschreibung);
	        	}
	        	
	        	// mit Bemerkungsabfrage
	        	if (aCheckData.iDatentyp == 1)
	        	{	
					Interfaces.IWkColor skBemerkung = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkBlue);
					GetElement(aCheckData.iCheckID + "_BOOL_BEM_" + iPos).SetEnabled(bEnable);
					((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_BOOL_BEM_" + iPos)).SetTextcolor(skBemerkung);
	        	}
	    	}
	
	    	// Disabled: name, answers, description and remark are grayed and disabled, and the
	    	// check is marked done.
	    	if (!bEnable)
	    	{
				Interfaces.IWkColor skKLabel = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray);

				aCheckData.bErledigt = true;
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + iPos)).SetTextcolor(skKLabel);
	        	GetElement(aCheckData.iCheckID + "_" + iPos).SetEnabled(bEnable);

	        	Interfaces.IWkHasText labelJa = (Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + CWKLNG.NOWKT("JA") + "_" + iPos);
	        	labelJa.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray));
	        	labelJa.SetTextColorKey(m_GrafikAdapter.WkResources.TextDarkColorKey);
	        	Interfaces.IWkHasText labelNein = (Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + CWKLNG.NOWKT("NEIN") + "_" + iPos);
	        	labelNein.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray));
	        	labelNein.SetTextColorKey(m_GrafikAdapter.WkResources.TextDarkColorKey);
	        	
	        	if (!aCheckData.bKennzMussfeld)
	        	{
	        		Interfaces.IWkHasText label = (Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + CWKLNG.NOWKT("NICHT_ERFORDERLICH") + "_" + iPos);
		        	label.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray));
		        	label.SetTextColorKey(m_GrafikAdapter.WkResources.TextDarkColorKey);
	        	}
	        	
	        	GetElement(aCheckData.iCheckID + "_" + CWKLNG.NOWKT("JA") + "_" + iPos).SetEnabled(bEnable);
	        	GetElement(aCheckData.iCheckID + "_" + CWKLNG.NOWKT("NEIN") + "_" + iPos).SetEnabled(bEnable);
	        	
	        	if (!aCheckData.bKennzMussfeld)
	        	{
	        		GetElement(aCheckData.iCheckID + "_" + CWKLNG.NOWKT("NICHT_ERFORDERLICH") + "_" + iPos).SetEnabled(bEnable);
	        	}
	        	
	        	// mit Beschreibung
	        	if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
	        	{
		        	((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_BES_" + iPos)).SetTextcolor(skKLabel);
		        	GetElement(aCheckData.iCheckID + "_BES_" + iPos).SetEnabled(bEnable);
	        	}
	        	
	        	// mit Bemerkungsabfrage
	        	if (aCheckData.iDatentyp == 1)
	        	{	
		        	((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_BOOL_BEM_" + iPos)).SetTextcolor(skKLabel);
		        	GetElement(aCheckData.iCheckID + "_BOOL_BEM_" + iPos).SetEnabled(bEnable);
	        	}
	    	}	    	
	    }

		/// <summary>
		/// Lays out a numeric check; the name and the value both open the amount dialog. In XForms
		/// a comment icon comes before the value and the placeholder is hidden. If the value is
		/// then empty, the closing line goes below the icon instead of below an empty label.
		/// </summary>
		private void CreateCheckTyp_Nummerisch(CHECK_DATA aCheckData, int iPos)
		{
			if (!string.IsNullOrEmpty(aCheckData.strGruppenName))
			{
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
				AddLabel(aCheckData.iCheckID + "_GRP_" + iPos, 
				         BelowPreviousElement,
				         m_propsAbschnitt,
				         aCheckData.strGruppenName,
				         NullWkEventHandler);
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}

			Interfaces.IWkGrafikElement anker = AddLabel(aCheckData.iCheckID + "_" + iPos, 
				                  BelowPreviousElement,
				                  m_propsKurzbezeichnung,
				                  aCheckData.strCheckName, 
				                  new JalreRio.WkEventHandler(OnMengeErfassen));
			
			if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
			{
				AddLabel(aCheckData.iCheckID + "_BES_" + iPos,
				         Place_at(Locate.Below, anker),
				         m_propsBeschreibung,
				         aCheckData.strCheckBeschreibung,
				         NullWkEventHandler);
			}
			
			Interfaces.LayoutRuleList layBelow = BelowPreviousElement;
			string eingabe = aCheckData.strEingabe;
			
			if (JalreRio.WkEnvironment.Instance.IsXForm)
			{
				int iIconSize = JalreRio.WkEnvironment.Instance.PreferredIconSize;

    			Interfaces.WkElementProperties bs = Interfaces.WkElementProperties.CreatePx(
    			   						       iIconSize,
	    			  					       iIconSize);

	    		AddDrawable(aCheckData.iCheckID + "_IMG_NUM_" + iPos,
	        	                   BelowPreviousElement,
	        		               bs, 
	        		               PrabordIcons.IDI_COMMENT, 
	        		               new JalreRio.WkEventHandler(OnMengeErfassen));

	        	
	        	eingabe = eingabe.Replace(KEINE_BEMERKUNG, string.Empty).Trim();
	        	layBelow = LocateRightOfPreviousElement;
			}

			AddLabel(aCheckData.iCheckID + "_NUM_" + iPos, 
					 layBelow,
			         m_propsEingabeBemerkung,
	                 eingabe,
	                 new JalreRio.WkEventHandler(OnMengeErfassen));
	                 
	        AddLine(AutoID, 
	                JalreRio.WkEnvironment.Instance.IsXForm && string.IsNullOrEmpty(eingabe) ? 
	                	Place_at(Locate.Below, aCheckData.iCheckID + "_IMG_NUM_" + iPos) : 
	                	BelowPreviousElement, 
	                NullWkEventHandler); 
	         
			bool bEnabled = CheckDependency(aCheckData, iPos);
            EnableCheckTyp_Nummerisch(aCheckData, iPos, bEnabled);
		}
		
	   	/// <summary>
	   	/// Enabled: a valid stored value (see PruefeDatenLaenge) marks the check done, and name,
	   	/// value and description get normal colors. Disabled: everything is grayed and the check is
	   	/// marked done.
	   	/// </summary>
	   	private void EnableCheckTyp_Nummerisch(CHECK_DATA aCheckData, int iPos, bool bEnable)
	   	{
			aCheckData.bEnabled = bEnable;
			
			if (bEnable)
			{
				Interfaces.IWkColor skLabel = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Black);
				Interfaces.IWkColor skEingabe = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkBlue);

				if (!aCheckData.bErledigt && PruefeDatenLaenge(aCheckData.iDatenlaenge, aCheckData.strEingabe))
				{
					aCheckData.bErledigt = true;
				}
 
				GetElement(aCheckData.iCheckID + "_" + iPos).SetEnabled(bEnable);
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + iPos)).SetTextcolor(skLabel);
	        	GetElement(aCheckData.iCheckID + "_NUM_" + iPos).SetEnabled(bEnable);	       
	        	((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_NUM_" + iPos)).SetTextcolor(skEingabe);	        	
				
	        	if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
	        	{
	        		GetElement(aCheckData.iCheckID + "_BES_" + iPos).SetEnabled(bEnable);
	        		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_BES_" + iPos)).SetTextcolor(skLabel);
	        	}
			}
	    	
	    	if (!bEnable)
	    	{
				Interfaces.IWkColor sk = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray);

				aCheckData.bErledigt = true;
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + iPos)).SetTextcolor(sk);
	        	GetElement(aCheckData.iCheckID + "_" + iPos).SetEnabled(bEnable);

	        	((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_NUM_" + iPos)).SetTextcolor(sk);
	        	GetElement(aCheckData.iCheckID + "_NUM_" + iPos).SetEnabled(bEnable);	        	
	        	
	        	if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
	        	{
	        		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_BES_" + iPos)).SetTextcolor(sk);
	        		GetElement(aCheckData.iCheckID + "_BES_" + iPos).SetEnabled(bEnable);
				}
	    	}
	    } 
	   	
		/// <summary>
		/// Text check with the same layout scheme as the numeric one. The stored text is shortened
		/// for display by GetBemerkungAnzeige, and every part opens the remark dialog.
		/// </summary>
		private void CreateCheckTyp_Text(CHECK_DATA aCheckData, int iPos)
		{
			if (!string.IsNullOrEmpty(aCheckData.strGruppenName))
			{
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
				AddLabel(aCheckData.iCheckID + "_GRP_" + iPos, 
				         BelowPreviousElement,
				         m_propsAbschnitt,
				         aCheckData.strGruppenName,
				         NullWkEventHandler);
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}
			
			Interfaces.IWkGrafikElement anker = AddLabel(aCheckData.iCheckID + "_" + iPos, 
				                  BelowPreviousElement,
				                  m_propsKurzbezeichnung,
				                  aCheckData.strCheckName, 
				                  new JalreRio.WkEventHandler(OnBemerkungenErfassen));
			
			if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
			{
				AddLabel(aCheckData.iCheckID + "_BES_" + iPos,
				         Place_at(Locate.Below, anker),
				         m_propsBeschreibung,
				         aCheckData.strCheckBeschreibung,
				         NullWkEventHandler);
			}
            
           	string strBemerkung = GetBemerkungAnzeige(aCheckData.strEingabe);

			Interfaces.LayoutRuleList layBelow = BelowPreviousElement;
			
			if (JalreRio.WkEnvironment.Instance.IsXForm)
			{
			   	AddDrawable(aCheckData.iCheckID + "_IMG_BEM_" + iPos, 
	        	            BelowPreviousElement,
	        		        DefaultIconSize, 
	        		        PrabordIcons.IDI_COMMENT, 
	        		        new JalreRio.WkEventHandler(OnBemerkungenErfassen));
			   	
				strBemerkung = strBemerkung.Replace(KEINE_BEMERKUNG, string.Empty).Trim();
				layBelow = LocateRightOfPreviousElement;
			}

		   	AddLabel(aCheckData.iCheckID + "_TXT_BEM_" + iPos, 
				     layBelow,
			         m_propsEingabeBemerkung,
	                 strBemerkung,
	                 new JalreRio.WkEventHandler(OnBemerkungenErfassen));
	                 
	       	AddLine(AutoID, 
	                JalreRio.WkEnvironment.Instance.IsXForm && string.IsNullOrEmpty(strBemerkung) ? 
	                	Place_at(Locate.Below, aCheckData.iCheckID + "_IMG_BEM_" + iPos) : 
	                	BelowPreviousElement, 
	                NullWkEventHandler); 
			
			bool bEnabled = CheckDependency(aCheckData, iPos);
            EnableCheckTyp_Text(aCheckData, iPos, bEnabled);
		} 
		   	
	   	/// <summary>
	   	/// Same rules as the numeric enable step, applied to the _TXT_BEM_ label.
	   	/// </summary>
	   	private void EnableCheckTyp_Text(CHECK_DATA aCheckData, int iPos, bool bEnable)
	   	{
			aCheckData.bEnabled = bEnable;

			if (bEnable)
			{
				Interfaces.IWkColor skLabel = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Black);
				Interfaces.IWkColor skEingabe = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkBlue);

				if (!aCheckData.bErledigt && PruefeDatenLaenge(aCheckData.iDatenlaenge, aCheckData.strEingabe))
				{
					aCheckData.bErledigt = true;
				}
 
				GetElement(aCheckData.iCheckID + "_" + iPos).SetEnabled(bEnable);
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + iPos)).SetTextcolor(skLabel);
	        	
	        	if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
	        	{
	        		GetElement(aCheckData.iCheckID + "_BES_" + iPos).SetEnabled(bEnable);
	        		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_BES_" + iPos)).SetTextcolor(skLabel);
	        	}

	        	GetElement(aCheckData.iCheckID + "_TXT_BEM_" + iPos).SetEnabled(bEnable);	       
	        	((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_TXT_BEM_" + iPos)).SetTextcolor(skEingabe);	        	
			}
	    	
	    	if (!bEnable)
	    	{
				Interfaces.IWkColor skEnabled = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray);

				aCheckData.bErledigt = true;
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + iPos)).SetTextcolor(skEnabled);
	        	GetElement(aCheckData.iCheckID + "_" + iPos).SetEnabled(bEnable);
	        	
	        	if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
	        	{
	        		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_BES_" + iPos)).SetTextcolor(skEnabled);
	        		GetElement(aCheckData.iCheckID + "_BES_" + iPos).SetEnabled(bEnable);
	        	}

	        	((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_TXT_BEM_" + iPos)).SetTextcolor(skEnabled);	        	
	        	GetElement(aCheckData.iCheckID + "_TXT_BEM_" + iPos).SetEnabled(bEnable);
	    	}
	    }

		/// <summary>
		/// PDF check: the name ends with "&gt;" and a right-aligned label shows the done text only
		/// if the check is already done. EnableCheckTyp_PDF reads that label back, so a non-empty
		/// label is what marks the check done there.
		/// </summary>
		private void CreateCheckTyp_PDFInfo(CHECK_DATA aCheckData, int iPos)
		{
			if (!string.IsNullOrEmpty(aCheckData.strGruppenName))
			{
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
				AddLabel(aCheckData.iCheckID + "_GRP_" + iPos, 
				         BelowPreviousElement,
				         m_propsAbschnitt,
				         aCheckData.strGruppenName,
				         NullWkEventHandler);
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}
			
			Interfaces.IWkGrafikElement anker = AddLabel(aCheckData.iCheckID + "_" + iPos, 
				                  BelowPreviousElement,
				                  m_propsKurzbezeichnung,
				                  aCheckData.strCheckName + CWKLNG.BL2 + CWKLNG.NOWKT(">"), 
				                  new JalreRio.WkEventHandler(OnPDFINfo));
			
			string strErledigt = "";
			
			if (aCheckData.bErledigt)
			{
				strErledigt = CWKLNG.WKT_(13351); /* erledigt*/
			}
			
			AddLabel(aCheckData.iCheckID + "_PDF_ERLEDIGT_" + iPos,
					 LocateSameAsPreviousElement +
			         Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")), 
			         m_propsKurzbezeichnungCtrl,
			         strErledigt,
			         new JalreRio.WkEventHandler(OnPDFINfo));
			
			if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
			{
				AddLabel(aCheckData.iCheckID + "_BES_" + iPos,
				         Place_at(Locate.Below, anker),
				         m_propsBeschreibung,
				         aCheckData.strCheckBeschreibung,
				         NullWkEventHandler);
			}
			
			if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
			{
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}
			else
			{
				AddLine(AutoID, Place_at(Locate.Below, anker), NullWkEventHandler);
			}

			bool bEnabled = CheckDependency(aCheckData, iPos);
            EnableCheckTyp_PDF(aCheckData, iPos, bEnabled);
		}
		   	
	   	/// <summary>
	   	/// Done state comes from the label text rather than from stored input, because PDF checks
	   	/// keep no input.
	   	/// </summary>
	   	private void EnableCheckTyp_PDF(CHECK_DATA aCheckData, int iPos, bool bEnable)
	   	{
			aCheckData.bEnabled = bEnable;

			if (bEnable)
			{
				Interfaces.IWkColor skLabel = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Black);
				Interfaces.IWkColor skErledigt = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkBlue);

				if (!aCheckData.bErledigt && !string.IsNullOrEmpty(((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_PDF_ERLEDIGT_" + iPos)).Text))
				{
					aCheckData.bErledigt = true;
				}

				GetElement(aCheckData.iCheckID + "_" + iPos).SetEnabled(bEnable);
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + iPos)).SetTextcolor(skLabel);
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_PDF_ERLEDIGT_" + iPos)).SetTextcolor(skErledigt);
	        	
	        	if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
	        	{
	        		GetElement(aCheckData.iCheckID + "_BES_" + iPos).SetEnabled(bEnable);
	        		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_BES_" + iPos)).SetTextcolor(skLabel);
	        	}
			}
	    	
	    	if (!bEnable)
	    	{
				Interfaces.IWkColor skDisabled = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray);

				aCheckData.bErledigt = true;
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + iPos)).SetTextcolor(skDisabled);
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_PDF_ERLEDIGT_" + iPos)).SetTextcolor(skDisabled);
	        	GetElement(aCheckData.iCheckID + "_" + iPos).SetEnabled(bEnable);
	        	
	        	if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
	        	{
	        		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_BES_" + iPos)).SetTextcolor(skDisabled);
	        		GetElement(aCheckData.iCheckID + "_BES_" + iPos).SetEnabled(bEnable);
	        	}
	    	}
	    }

		/// <summary>
		/// Photo check with the same layout as the PDF check; every part opens photo management.
		/// </summary>
		private void CreateCheckTyp_Foto(CHECK_DATA aCheckData, int iPos)
		{
			if (!string.IsNullOrEmpty(aCheckData.strGruppenName))
			{
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
				AddLabel(aCheckData.iCheckID + "_GRP_" + iPos, 
				         BelowPreviousElement,
				         m_propsAbschnitt,
				         aCheckData.strGruppenName,
				         NullWkEventHandler);
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}
			
			Interfaces.IWkGrafikElement anker = AddLabel(aCheckData.iCheckID + "_" + iPos, 
				                  BelowPreviousElement,
				                  m_propsKurzbezeichnung,
				                  aCheckData.strCheckName + CWKLNG.BL2 + CWKLNG.NOWKT(">"), 
				                  new JalreRio.WkEventHandler(OnFotoverwaltung));
			
			string strErledigt = "";
			
			if (aCheckData.bErledigt)
			{
				strErledigt = CWKLNG.WKT_(13351); /* erledigt*/
			}
			
			AddLabel(aCheckData.iCheckID + "_FOTO_ERLEDIGT_" + iPos,
					 LocateSameAsPreviousElement +
			         Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")), 
			         m_propsKurzbezeichnungCtrl,
			         strErledigt,
			         new JalreRio.WkEventHandler(OnFotoverwaltung));
			
			if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
			{	
				AddLabel(aCheckData.iCheckID + "_BES_" + iPos,
				         Place_at(Locate.Below, anker),
				         m_propsBeschreibung,
				         aCheckData.strCheckBeschreibung,
				         NullWkEventHandler);
			}
			
			if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
			{
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}
			else
			{
				AddLine(AutoID, Place_at(Locate.Below, anker), NullWkEventHandler);
			}

			bool bEnabled = CheckDependency(aCheckData, iPos);
            EnableCheckTyp_Foto(aCheckData, iPos, bEnabled);
		}
		   	
	   	/// <summary>
	   	/// Photo variant of the PDF enable step, reading the _FOTO_ERLEDIGT_ label.
	   	/// </summary>
	   	private void EnableCheckTyp_Foto(CHECK_DATA aCheckData, int iPos, bool bEnable)
	   	{
			aCheckData.bEnabled = bEnable;

			if (bEnable)
			{
				Interfaces.IWkColor skLabel = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Black);
				Interfaces.IWkColor skErledigt = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkBlue);

				if (!aCheckData.bErledigt && !string.IsNullOrEmpty(((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_FOTO_ERLEDIGT_" + iPos)).Text))
				{
					aCheckData.bErledigt = true;
				}

				GetElement(aCheckData.iCheckID + "_" + iPos).SetEnabled(bEnable);
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + iPos)).SetTextcolor(skLabel);
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_FOTO_ERLEDIGT_" + iPos)).SetTextcolor(skErledigt);
	        	
	        	if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
	        	{
	        		GetElement(aCheckData.iCheckID + "_BES_" + iPos).SetEnabled(bEnable);
	        		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_BES_" + iPos)).SetTextcolor(skLabel);
	        	}
			}
	    	
	    	if (!bEnable)
	    	{
				Interfaces.IWkColor skDisabled = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray);

				aCheckData.bErledigt = true;
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + iPos)).SetTextcolor(skDisabled);
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_FOTO_ERLEDIGT_" + iPos)).SetTextcolor(skDisabled);
	        	GetElement(aCheckData.iCheckID + "_" + iPos).SetEnabled(bEnable);
	        	
	        	if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
	        	{
	        		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_BES_" + iPos)).SetTextcolor(skDisabled);
	        		GetElement(aCheckData.iCheckID + "_BES_" + iPos).SetEnabled(bEnable);
	        	}
	    	}
	    } 
	   	
		/// <summary>
		/// Signature check with the same layout as the PDF check; every part opens the signature
		/// dialog.
		/// </summary>
		private void CreateCheckTyp_Unterschrift(CHECK_DATA aCheckData, int iPos)
		{
			if (!string.IsNullOrEmpty(aCheckData.strGruppenName))
			{
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
				AddLabel(aCheckData.iCheckID + "_GRP_" + iPos, 
				         BelowPreviousElement,
				         m_propsAbschnitt,
				         aCheckData.strGruppenName,
				         NullWkEventHandler);
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}
			 
			Interfaces.IWkGrafikElement anker = AddLabel(aCheckData.iCheckID + "_" + iPos, 
				                  BelowPreviousElement,
				                  m_propsKurzbezeichnung,
				                  aCheckData.strCheckName + CWKLNG.BL2 + CWKLNG.NOWKT(">"), 
				                  new JalreRio.WkEventHandler(OnUnterschrift));
			
			string strErledigt = "";
			if (aCheckData.bErledigt)
			{
				strErledigt = CWKLNG.WKT_(13351); /* erledigt*/
			}
			
			AddLabel(aCheckData.iCheckID + "_UNTERSCHRIFT_ERLEDIGT_" + iPos,
					 LocateSameAsPreviousElement +
			         Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")), 
			         m_propsKurzbezeichnungCtrl,
			         strErledigt,
			         new JalreRio.WkEventHandler(OnUnterschrift));
			
			if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
			{
				AddLabel(aCheckData.iCheckID + "_BES_" + iPos,
				         Place_at(Locate.Below, anker),
				         m_propsBeschreibung,
				         aCheckData.strCheckBeschreibung,
				         NullWkEventHandler);
			}
			
			if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
			{
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}
			else
			{
				AddLine(AutoID, Place_at(Locate.Below, anker), NullWkEventHandler);
			}

			bool bEnabled = CheckDependency(aCheckData, iPos);
            EnableCheckTyp_Unterschrift(aCheckData, iPos, bEnabled);
		}
		   	
	   	/// <summary>
	   	/// Signature variant of the PDF enable step, reading the _UNTERSCHRIFT_ERLEDIGT_ label.
	   	/// </summary>
	   	private void EnableCheckTyp_Unterschrift(CHECK_DATA aCheckData, int iPos, bool bEnable)
	   	{
			aCheckData.bEnabled = bEnable;

			if (bEnable)
			{
				Interfaces.IWkColor skLabel = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Black);
				Interfaces.IWkColor skErledigt = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkBlue);

				if (!aCheckData.bErledigt && !string.IsNullOrEmpty(((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_UNTERSCHRIFT_ERLEDIGT_" + iPos)).Text))
				{
					aCheckData.bErledigt = true;
				}

				GetElement(aCheckData.iCheckID + "_" + iPos).SetEnabled(bEnable);
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + iPos)).SetTextcolor(skLabel);
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_UNTERSCHRIFT_ERLEDIGT_" + iPos)).SetTextcolor(skErledigt);
	        	
	        	if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
	        	{
	        		GetElement(aCheckData.iCheckID + "_BES_" + iPos).SetEnabled(bEnable);
	        		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_BES_" + iPos)).SetTextcolor(skLabel);
	        	}
			}
	    	
	    	if (!bEnable)
	    	{
				Interfaces.IWkColor skDisabled = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray);

				aCheckData.bErledigt = true;
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + iPos)).SetTextcolor(skDisabled);
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_UNTERSCHRIFT_ERLEDIGT_" + iPos)).SetTextcolor(skDisabled);
	        	GetElement(aCheckData.iCheckID + "_" + iPos).SetEnabled(bEnable);
	        	
	        	if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
	        	{
	        		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_BES_" + iPos)).SetTextcolor(skDisabled);
	        		GetElement(aCheckData.iCheckID + "_BES_" + iPos).SetEnabled(bEnable);
	        	}
	    	}
	    }

		/// <summary>
		/// Info check (type 8): name and description only, with no handler and no enable step. It
		/// starts done in InsertListChecks, and CheckAllDependency skips it.
		/// </summary>
		private void CreateCheckTyp_InfoFeld(CHECK_DATA aCheckData, int iPos)
		{
			if (!string.IsNullOrEmpty(aCheckData.strGruppenName))
			{
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
				AddLabel(aCheckData.iCheckID + "_GRP_" + iPos, 
				         BelowPreviousElement,
				         m_propsAbschnitt,
				         aCheckData.strGruppenName,
				         NullWkEventHandler);
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}
			
			Interfaces.IWkGrafikElement anker = AddLabel(aCheckData.iCheckID + "_" + iPos, 
				                  BelowPreviousElement,
				                  m_propsKurzbezeichnung,
				                  aCheckData.strCheckName, 
				                  NullWkEventHandler);
			
			if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
			{
				AddLabel(aCheckData.iCheckID + "_BES_" + iPos,
				         Place_at(Locate.Below, anker),
				         m_propsBeschreibung,
				         aCheckData.strCheckBeschreibung,
				         NullWkEventHandler);
			}
			
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
		}
		
		/// <summary>
		/// Date check: the stored string is shown under the name, and the name, the value and the
		/// XForms icon open the date dialog.
		/// </summary>
		private void CreateCheckTyp_DatumUhrzeit(CHECK_DATA aCheckData, int iPos)
		{
			if (!string.IsNullOrEmpty(aCheckData.strGruppenName))
			{
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
				AddLabel(aCheckData.iCheckID + "_GRP_" + iPos, 
				         BelowPreviousElement,
				         m_propsAbschnitt,
				         aCheckData.strGruppenName,
				         NullWkEventHandler);
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}
			
			Interfaces.IWkGrafikElement anker = AddLabel(aCheckData.iCheckID + "_" + iPos, 
				                  BelowPreviousElement,
				                  m_propsKurzbezeichnung,
				                  aCheckData.strCheckName, 
				                  new JalreRio.WkEventHandler(OnDatumUhrzeit));
			
			if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
			{
				AddLabel(aCheckData.iCheckID + "_BES_" + iPos,
				         Place_at(Locate.Below, anker),
				         m_propsBeschreibung,
				         aCheckData.strCheckBeschreibung,
				         NullWkEventHandler);
			}
            
           	string strBemerkung = GetBemerkungAnzeige(aCheckData.strEingabe);

			Interfaces.LayoutRuleList layBelow = BelowPreviousElement;
			
			if (JalreRio.WkEnvironment.Instance.IsXForm)
			{
			   	AddDrawable(aCheckData.iCheckID + "_IMG_DATUM_ZEIT_" + iPos, 
	        	            BelowPreviousElement,
	        		        DefaultIconSize, 
	        		        PrabordIcons.IDI_COMMENT, 
	        		        new JalreRio.WkEventHandler(OnDatumUhrzeit));
			   	
				strBemerkung = strBemerkung.Replace(KEINE_BEMERKUNG, string.Empty).Trim();
				layBelow = LocateRightOfPreviousElement;
			}

		   	AddLabel(aCheckData.iCheckID + "_TXT_DATUM_ZEIT_" + iPos, 
				     layBelow,
			         m_propsEingabeBemerkung,
	                 strBemerkung,
	                 new JalreRio.WkEventHandler(OnDatumUhrzeit));
	                 
	       	AddLine(AutoID, 
	                JalreRio.WkEnvironment.Instance.IsXForm && string.IsNullOrEmpty(strBemerkung) ? 
	                	Place_at(Locate.Below, aCheckData.iCheckID + "_IMG_DATUM_ZEIT_" + iPos) : 
	                	BelowPreviousElement, 
	                NullWkEventHandler); 
	        				
			bool bEnabled = CheckDependency(aCheckData, iPos);
            EnableCheckTyp_DatumUhrzeit(aCheckData, iPos, bEnabled);
		} 
		
	   	/// <summary>
	   	/// Same scheme as the text enable step. The stored date string goes through
	   	/// PruefeDatenLaenge, so a length limit below its length keeps the check open.
	   	/// </summary>
	   	private void EnableCheckTyp_DatumUhrzeit(CHECK_DATA aCheckData, int iPos, bool bEnable)
	   	{
			aCheckData.bEnabled = bEnable;

			if (bEnable)
			{
				Interfaces.IWkColor skLabel = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Black);
				Interfaces.IWkColor skEingabe = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkBlue);

				if (!aCheckData.bErledigt && PruefeDatenLaenge(aCheckData.iDatenlaenge, aCheckData.strEingabe))
				{
					aCheckData.bErledigt = true;
				}
 
				GetElement(aCheckData.iCheckID + "_" + iPos).SetEnabled(bEnable);
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + iPos)).SetTextcolor(skLabel);
	        	
	        	if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
	        	{
	        		GetElement(aCheckData.iCheckID + "_BES_" + iPos).SetEnabled(bEnable);
	        		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_BES_" + iPos)).SetTextcolor(skLabel);
	        	}

	        	GetElement(aCheckData.iCheckID + "_TXT_DATUM_ZEIT_" + iPos).SetEnabled(bEnable);	       
	        	((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_TXT_DATUM_ZEIT_" + iPos)).SetTextcolor(skEingabe);	        	
			}
	    	
	    	if (!bEnable)
	    	{
				Interfaces.IWkColor skDisabled = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray);

				aCheckData.bErledigt = true;
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + iPos)).SetTextcolor(skDisabled);
	        	GetElement(aCheckData.iCheckID + "_" + iPos).SetEnabled(bEnable);
	        	
	        	if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
	        	{
	        		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_BES_" + iPos)).SetTextcolor(skDisabled);
	        		GetElement(aCheckData.iCheckID + "_BES_" + iPos).SetEnabled(bEnable);
	        	}

	        	((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_TXT_DATUM_ZEIT_" + iPos)).SetTextcolor(skDisabled);	        	
	        	GetElement(aCheckData.iCheckID + "_TXT_DATUM_ZEIT_" + iPos).SetEnabled(bEnable);
	    	}
	    } 
	   	
		/// <summary>
		/// Combobox check: the description is not shown as text but used as the item source, with
		/// "|" turned into ",". Example: "Low|Mid|High" becomes "Low,Mid,High". The saved item
		/// position is selected again, so a rebuild shows the earlier choice. With an empty
		/// description no combobox is created.
		/// </summary>
		private void CreateCheckTyp_Combobox(CHECK_DATA aCheckData, int iPos)
		{
			if (!string.IsNullOrEmpty(aCheckData.strGruppenName))
			{
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
				AddLabel(aCheckData.iCheckID + "_GRP_" + iPos, 
				         BelowPreviousElement,
				         m_propsAbschnitt,
				         aCheckData.strGruppenName,
				         NullWkEventHandler);
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}
			
			Interfaces.IWkGrafikElement anker = AddLabel(aCheckData.iCheckID + "_" + iPos, 
				                  BelowPreviousElement,
				                  m_propsKurzbezeichnung,
				                  aCheckData.strCheckName,
				                  NullWkEventHandler);
			
			if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
			{
				string strSouce = aCheckData.strCheckBeschreibung;
				
				strSouce = strSouce.Replace(CWKLNG.NOWKT("|"), CWKLNG.NOWKT(","));
				
				AddComboBox(aCheckData.iCheckID + "_COMBO_" + iPos,
				            LocateSameAsPreviousElement +
			         		Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")),
				            m_propsKurzbezeichnungCtrl,
				            strSouce,
				            new JalreRio.WkEventHandler(OnCombobox));
				
				((Interfaces.IWkSetSelection)GetElement(aCheckData.iCheckID + "_COMBO_" + iPos)).SetSelection(aCheckData.iSelectedItemPosition);
			}
			
			if (!string.IsNullOrEmpty(aCheckData.strCheckBeschreibung))
			{
				AddLine(AutoID, Place_at(Locate.Below, anker), NullWkEventHandler);
			}
			else
			{
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}

			bool bEnabled = CheckDependency(aCheckData, iPos);
            EnableCheckTyp_Combobox(aCheckData, iPos, bEnabled);
		} 
		
	   	/// <summary>
	   	/// Enabled: a stored item text that is not empty, not the placeholder and within the limit
	   	/// marks the check done. Disabled: grayed and marked done.
	   	/// </summary>
	   	private void EnableCheckTyp_Combobox(CHECK_DATA aCheckData, int iPos, bool bEnable)
	   	{
			aCheckData.bEnabled = bEnable;

			if (bEnable)
			{
				Interfaces.IWkColor skLabel = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Black);
				Interfaces.IWkColor skCombobox = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkBlue);

				if (!aCheckData.bErledigt && PruefeDatenLaenge(aCheckData.iDatenlaenge, aCheckData.strEingabe))
				{
					aCheckData.bErledigt = true;
				}
				
				GetElement(aCheckData.iCheckID + "_" + iPos).SetEnabled(bEnable);
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + iPos)).SetTextcolor(skLabel);
	        	GetElement(aCheckData.iCheckID + "_COMBO_" + iPos).SetEnabled(bEnable);	        	
	        	((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_COMBO_" + iPos)).SetTextcolor(skCombobox);		
			}
	    	
	    	if (!bEnable)
	    	{
				Interfaces.IWkColor skEnabled = JalreRio.WkEnvironment.Instance.IsXForm ? null : m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray);

				aCheckData.bErledigt = true;
	    		((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_" + iPos)).SetTextcolor(skEnabled);
	        	GetElement(aCheckData.iCheckID + "_" + iPos).SetEnabled(bEnable);
	        	((Interfaces.IWkHasText)GetElement(aCheckData.iCheckID + "_COMBO_" + iPos)).SetTextcolor(skEnabled);	        	
	        	GetElement(aCheckData.iCheckID + "_COMBO_" + iPos).SetEnabled(bEnable);		
	    	}
	    }	    
		#endregion
        
		#region EventHandling
		/// <summary>
		/// Answer codes sent to UpdateCheckData are Ja 1, Nein 0 and NA 2; the sender's name
		/// supplies the check ID.
		/// </summary>
		protected void OnJa(object sender, EventArgs args)
		{
			UpdateCheckData(((Interfaces.IWkGrafikElement)sender).Name, CWKLNG.NOWKT("1"));
		}

		protected void OnNein(object sender, EventArgs args)
		{
			UpdateCheckData(((Interfaces.IWkGrafikElement)sender).Name, CWKLNG.NOWKT("0"));
		}
        
		protected void OnNichtErforderlich(object sender, EventArgs args)
		{
	    	UpdateCheckData(((Interfaces.IWkGrafikElement)sender).Name, CWKLNG.NOWKT("2"));
		}
        
		/// <summary>
		/// Opens the amount dialog with the current value, showing the placeholder as empty. Cancel
		/// rebuilds the page. Ok sends the entry; an empty entry goes out as the placeholder, which
		/// PruefeDatenLaenge rejects, so the check keeps its earlier value.
		/// </summary>
		public void OnMengeErfassen(object sender, EventArgs args)
		{
			if (m_bShowOnly)
			{
				return;			
			}
			
			string strEingabe = "";
			
			CHECK_DATA aCheckData = GetCheckData_FromCtrlID(((Interfaces.IWkGrafikElement)sender).Name);
			
			if (aCheckData != null)
			{
				strEingabe = aCheckData.strEingabe;
			}
			
			if (strEingabe == KEINE_BEMERKUNG)
			{
				strEingabe = "";
			}

            string strThema = CWKLNG.WKT_(5810); // Menge
            string strTitle = CWKLNG.WKT_(74981); // Mengeneingabe

			Interfaces.IWkModalDlgEventHandler weiter = delegate(Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r)
			{
				if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
				{
					RefreshDialog();
					return;
				}
				
				// The cast relies on the dialog passed back being the amount dialog opened below.
				CMengeEingabe dlg = (CMengeEingabe)s;
				
				if (r.Status == Interfaces.WkModalDlgResult.OK)
				{
					strEingabe = dlg.m_strMenge;
					
					if (string.IsNullOrEmpty(strEingabe))
					{
						strEingabe = KEINE_BEMERKUNG;
					}
					
					UpdateCheckData(((Interfaces.IWkGrafikElement)sender).Name, strEingabe);
				}
			};
			
			CMengeEingabe.ShowDialog(m_GrafikAdapter, this, strThema, strTitle, strEingabe, 0.6, false, true, false).DoModalNotBlocking(weiter);
		}
		
		/// <summary>
		/// Opens the text dialog for type-1 remarks and type-4 text checks; Cancel rebuilds the
		/// page.
		/// </summary>
		public void OnBemerkungenErfassen(object sender, EventArgs args)
		{			
			if (m_bShowOnly)
			{
				return;			
			}
			
			string strBemerkung = "";
			
			CHECK_DATA aCheckData = GetCheckData_FromCtrlID(((Interfaces.IWkGrafikElement)sender).Name);	
			
			if (aCheckData != null)
			{
				strBemerkung = aCheckData.strEingabe;
			}
			
			if (strBemerkung == KEINE_BEMERKUNG)
			{
				strBemerkung = "";
			}

            string strTitle = CWKLNG.WKT_(73727); // Anmerkung

			Interfaces.IWkModalDlgEventHandler weiter = delegate(Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r)
			{
				if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
				{
					RefreshDialog();
					return;
				}
				
				CTextEingabe dlg = (CTextEingabe)s;
				
				if (r.Status == Interfaces.WkModalDlgResult.OK)
				{
					strBemerkung = dlg.m_strText;
					
					// An empty entry becomes the placeholder. For type 1 a non-empty entry gets
					// the placeholder appended, so UpdateCheckData cannot take it for an answer
					// code, and it is stripped again there. Example: the remark "1" goes out as
					// "1" plus placeholder, is stored as "1", and the Ja/Nein answer stays as it
					// was.
					if (string.IsNullOrEmpty(strBemerkung))
					{
						strBemerkung = KEINE_BEMERKUNG;
					}
					else if (aCheckData.iDatentyp == 1)
					{
						strBemerkung += KEINE_BEMERKUNG;
					}

					UpdateCheckData(((Interfaces.IWkGrafikElement)sender).Name, strBemerkung);
				}
			};
			
			CTextEingabe.ShowDialog(m_GrafikAdapter, this, strTitle, strBemerkung, 10).DoModalNotBlocking(weiter);
		}

	    /// <summary>
	    /// Opens the first file that GetStammAttachments returns for this check ID, taken from the
	    /// attachment directory; with no file nothing happens. Closing the viewer with any result
	    /// sends "1", which marks the check done.
	    /// </summary>
	    public void OnPDFINfo(object sender, EventArgs args)
	    {
	    	if (m_bShowOnly)
			{
				return;			
			}
	    	
			CHECK_DATA aCheckData = GetCheckData_FromCtrlID(((Interfaces.IWkGrafikElement)sender).Name);	
			
			if (aCheckData == null)
			{
				return;
			}
			
			JalreRio.CStringArray strPDFArray = new JalreRio.CStringArray();
			
			PrabordDB.Instance.m_Nachrichtenverarbeitung.GetStammAttachments(72, aCheckData.iCheckID.ToString(), strPDFArray);
			
			if (strPDFArray.GetCount() == 0)
			{
				return;
			}

			string strFile = strPDFArray.GetAt(0);
			
			string strPDFFile = ((BusinessImplEnvironment)JalreRio.WkEnvironment.Instance).GetAttachmentDir() + strFile;

			Interfaces.IWkModalDlgEventHandler weiter = delegate(Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r)
			{				
				UpdateCheckData(((Interfaces.IWkGrafikElement)sender).Name, CWKLNG.NOWKT("1"));
			};

			CWebViewer.ShowDialog(m_GrafikAdapter, this, strPDFFile, strFile).DoModalNotBlocking(weiter);			
	    }
	    
	    /// <summary>
	    /// Opens photo management under a wait cursor. The object info is "10;&lt;tour ID&gt;" for
	    /// tour and loader lists and "9;&lt;tour position ID&gt;" for tour position lists. Other
	    /// lists use "90;&lt;context&gt;" with the activity object type. On Ok the number of
	    /// checked photos is sent, and more than 0 marks the check done.
	    /// </summary>
	    public void OnFotoverwaltung(object sender, EventArgs args)
	    {
	    	if (m_bShowOnly)
			{
				return;			
			}
	    	
	    	string strCtrlID = ((Interfaces.IWkGrafikElement)sender).Name;
			CHECK_DATA aCheckData = GetCheckData_FromCtrlID(strCtrlID);	
			
			if (aCheckData == null)
			{
				return;
			}
			
			string strCheckID = aCheckData.iCheckID.ToString();
		                               
			int iFotoObjectType = CFotoVerwaltung.FOTO_OBJECT_CHECK_PRUEFERGEBNIS;
			string strFotoObjektInfo = "";
			
			if ((m_iCheckTyp == CHECKLISTE_TOUR_START) || (m_iCheckTyp == CHECKLISTE_TOUR_ENDE))
			{
				strFotoObjektInfo = "10" + ";" + CBcSetup.Instance.m_strTourID;
			}
			else if (m_iCheckTyp == CHECKLISTE_TOURPOS_BEGINN)
			{
				strFotoObjektInfo = "9" + ";" + CBcSetup.Instance.m_strTourPosID;
			}
			else if ((m_iCheckTyp == CHECKLISTE_VORLADER) || (m_iCheckTyp == CHECKLISTE_ENTLADER))
			{
				strFotoObjektInfo = "10" + ";" + CBcSetup.Instance.m_strTourID;
			}
			else
			{
				strFotoObjektInfo = "90" + ";" + m_strKontextDaten;
				iFotoObjectType = CFotoVerwaltung.FOTO_OBJECT_CHECK_TAETIGKEIT;
			}

			MobileMain.GetOsAdapter().WaitCursor().Start(JalreRio.LNG.DE(CWKLNG.WKT_(77786)) + CWKLNG.NOWKT(" ..."), 
				60, 
				   (s, r) =>
				   {
				   	CFotoVerwaltungModal.ShowDialog(m_GrafikAdapter, this, iFotoObjectType, strFotoObjektInfo, strCheckID, 0, true).DoModalNotBlocking(delegate(Interfaces.IWkModalDlg s1, Interfaces.WkModalDlgResult r1)
					{
						if (r1.Status == Interfaces.WkModalDlgResult.CANCEL)
						{
							RefreshDialog();
							return;
						}
						
						CFotoVerwaltungModal dlg = (CFotoVerwaltungModal)s1;
						
						if (r1.Status == Interfaces.WkModalDlgResult.OK)
						{
							int iAnzahl = dlg.NumberOfCheckedFotos();
							
							string strEingabeFotoAnzahl = iAnzahl.ToString();
							
							UpdateCheckData(strCtrlID, strEingabeFotoAnzahl);
						}
					});
				   });			
	    }

	    /// <summary>
	    /// Signature capture. On Ok two records are written before the check is marked done: a 401
	    /// with result 1 for this check, and a 500 carrying the signature data with file type
	    /// "WVG". Both go through the staging methods, so inside a tab holder they wait in
	    /// m_aListCheckSatzarten.
	    /// </summary>
	    public void OnUnterschrift(object sender, EventArgs args)
	    {
	    	if (m_bShowOnly)
			{
				return;			
			}
	    	
	    	string strCtrlID = ((Interfaces.IWkGrafikElement)sender).Name;
			CHECK_DATA aCheckData = GetCheckData_FromCtrlID(strCtrlID);	
			
			if (aCheckData == null)
			{
				return;
			}

			int iCheckObjektTyp = -1;
			string strCheckObjektKey = "";

			if ((m_iCheckTyp == CHECKLISTE_TOUR_START) || (m_iCheckTyp == CHECKLISTE_TOUR_ENDE))
			{
				iCheckObjektTyp = 10;
				strCheckObjektKey = CBcSetup.Instance.m_strTourID;
			}
			else if (m_iCheckTyp == CHECKLISTE_TOURPOS_BEGINN)
			{
				iCheckObjektTyp = 9;
				strCheckObjektKey = CBcSetup.Instance.m_strTourPosID;
			}
			else if ((m_iCheckTyp == CHECKLISTE_VORLADER) || (m_iCheckTyp == CHECKLISTE_ENTLADER))
			{
				iCheckObjektTyp = 10;
				strCheckObjektKey = CBcSetup.Instance.m_strTourID;
			}
			else
			{
				iCheckObjektTyp = 90;
				strCheckObjektKey = m_strKontextDaten;
			}
			   
           	string strDateTimeNowDate = JalreRio.COleDateTime.Current().ToString(CWKLNG.NOWKT("ddMMyyyy"));
           	string strDateTimeNowTime = JalreRio.COleDateTime.Current().ToString(CWKLNG.NOWKT("HHmmss"));
		
			string strDateiTyp = CWKLNG.NOWKT("WVG");

			string strTitle = CWKLNG.WKT_(91112); // Unterschrift abzeichnen
			
			Interfaces.IWkModalDlgEventHandler weiter = delegate(Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r)
			{
				if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
				{
					RefreshDialog();
					return;
				}
				
				CUnterschriftBasic dlg = (CUnterschriftBasic)s;
				
				if (r.Status == Interfaces.WkModalDlgResult.OK)
				{				
					// m_iCheckTyp goes into the checklist ID field of the 401 record.
					CheckListe_WriteSatzart401(aCheckData.iCheckID, 1, CWKLNG.NOWKT(""), iCheckObjektTyp, strCheckObjektKey, 
					                           m_iCheckTyp, CWKLNG.NOWKT(""), CWKLNG.NOWKT(""), CWKLNG.NOWKT(""));
					                           
					int iFotoObjektTyp = CFotoVerwaltung.FOTO_OBJECT_CHECK_PRUEFERGEBNIS;
					if (iCheckObjektTyp == 90)
					{
						iFotoObjektTyp = CFotoVerwaltung.FOTO_OBJECT_CHECK_TAETIGKEIT;
					}
					
					string strObjektID = aCheckData.iCheckID.ToString();

					string strFoto = dlg.Unterschrift;

					CheckListe_WriteSatzart500(strObjektID, 
					                           iFotoObjektTyp, 
					                           strCheckObjektKey, 
					                           strFoto, 
					                           strDateiTyp);
					
					UpdateCheckData(strCtrlID, CWKLNG.NOWKT("1"));
				}
			};
			
			CUnterschriftBasic.ShowDialog(m_GrafikAdapter, this, CWKLNG.NOWKT(""), CWKLNG.NOWKT(""), strTitle).DoModalNotBlocking(weiter);			
	    }
	    
		/// <summary>
		/// Date entry preset to the current time. On Ok a valid date is stored in odtDatumZeit,
		/// which CalculateVulnerability reads, and shown as "dd.MM.yyyy (HH:mm)", 18 characters. An
		/// invalid date sends an empty string, which leaves the check unchanged. A length limit
		/// under 18 rejects every date.
		/// </summary>
		public void OnDatumUhrzeit(object sender, EventArgs args)
		{
			if (m_bShowOnly)
			{
				return;			
			}
			
			string strCtrlID = ((Interfaces.IWkGrafikElement)sender).Name;

            string strTitle = CWKLNG.WKT_(40582); // Datum/Uhrzeit
            
           	JalreRio.COleDateTime dtmParam = JalreRio.COleDateTime.Current();

			Interfaces.IWkModalDlgEventHandler weiter = delegate(Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r)
			{
				if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
				{
					RefreshDialog();
					return;
				}
				
				CDatumEingabe dlg = (CDatumEingabe)s;
				
				if (r.Status == Interfaces.WkModalDlgResult.OK)
				{
					dtmParam = dlg.m_odtDatum;

					string strEingabeDatum = "";
		
					if (JalreRio.COleDateTime.IsValid(dtmParam, JalreRio.WkUtil.DATETIME_2002))
					{
						strEingabeDatum = dtmParam.ToDateTimeString();
						
						strEingabeDatum = dtmParam.ToString(CWKLNG.NOWKT("dd.MM.yyyy (HH:mm)"));

						CHECK_DATA aCheckData = GetCheckData_FromCtrlID(strCtrlID);
						if (aCheckData != null)
						{
							aCheckData.odtDatumZeit = dtmParam;
						}
					}
				
					UpdateCheckData(strCtrlID, strEingabeDatum);
				}
			};
			
			CDatumEingabe.ShowDialog(m_GrafikAdapter, this, strTitle, dtmParam, true).DoModalNotBlocking(weiter);
		} 
		
		/// <summary>
		/// Sends the visible text of the combobox; UpdateCheckData reads the item position from the
		/// same control.
		/// </summary>
		public void OnCombobox(object sender, EventArgs args)
		{
			if (m_bShowOnly)
			{
				return;			
			}

			string strCtrlID = ((Interfaces.IWkGrafikElement)sender).Name;
			
			CHECK_DATA aCheckData = GetCheckData_FromCtrlID(strCtrlID);
			
			if (aCheckData == null)
			{
				return;
			}
			
			string strSelectedItem = ((Interfaces.IWkHasText)GetElement(strCtrlID)).Text;
			
			UpdateCheckData(strCtrlID, strSelectedItem);
		}
		#endregion
		
		#region Handle
		/// <summary>
		/// Builds the check controls and returns how many checks were drawn. With an empty list the
		/// checks of m_iCheckTyp are read from Checks, ordered by sequence, group and name, and
		/// added to the list as they are drawn. With a filled list, as after RefreshDialog, the
		/// existing entries are drawn again without touching the database.
		/// </summary>
		private int InsertListChecks()
		{
			// Starts at the list count, which is 0 on this branch; it becomes the position part of
			// each control name.
			int iPos = m_aCheckDaten.Count;
			
			if (iPos == 0)
			{
				CDbCursorSql dbCursor = new CDbCursorSql();
				string strSQL = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT * FROM Checks WHERE CHECK_TYP = {0} ORDER BY CHECK_REIHENFOLGE, CHECK_GRUPPEN_NAME, CHECK_NAME ASC"), m_iCheckTyp);
				dbCursor.Open(strSQL);
				
				if (!dbCursor.MoveFirst())
				{
					// No configured check: nothing is drawn and the list stays empty.
					return 0;
				}
				
				// Customer data of the current tour position, read once and used for every
				// placeholder in the list.
				KUNDEN_DATEN aKdDaten = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);				
				string strGruppenNameTemp = "";
				
				CHECK_DATA aCheckData = null;
				do
				{
					aCheckData = new CHECK_DATA();
					
					aCheckData.iPos = iPos;
					aCheckData.iCheckID = dbCursor.GetInt(PrabordDB.CWKLNG.NOWKT("CHECK_ID"));
					// Names, description, group and list name are first translated master data;
					// then placeholders such as #KdNr# are filled from the customer data.
					aCheckData.strCheckName = StammdatenUebersetzung((int)WkStammes.Checks, aCheckData.iCheckID.ToString(), dbCursor.GetString(PrabordDB.CWKLNG.NOWKT("CHECK_NAME")));
					aCheckData.strCheckBeschreibung = StammdatenUebersetzung((int)WkStammes.CheckBeschreibung, aCheckData.iCheckID.ToString(), dbCursor.GetString(PrabordDB.CWKLNG.NOWKT("CHECK_BESCHREIBUNG")));
					aCheckData.strGruppenName = StammdatenUebersetzung(72, aCheckData.iCheckID.ToString(), dbCursor.GetString(PrabordDB.CWKLNG.NOWKT("CHECK_GRUPPEN_NAME")));
					aCheckData.strCheckListeName = StammdatenUebersetzung(73, aCheckData.iCheckID.ToString(), dbCursor.GetString(PrabordDB.CWKLNG.NOWKT("CHECK_NAME_CHECKLISTE")));
					
					aCheckData.strCheckListeName = ErsetzePlatzhalterInZeile(aCheckData.strCheckListeName, aKdDaten, CBcSetup.Instance.m_strTourPosID);
					aCheckData.strCheckName = ErsetzePlatzhalterInZeile(aCheckData.strCheckName, aKdDaten, CBcSetup.Instance.m_strTourPosID);
					aCheckData.strCheckBeschreibung = ErsetzePlatzhalterInZeile(aCheckData.strCheckBeschreibung, aKdDaten, CBcSetup.Instance.m_strTourPosID);
					aCheckData.strGruppenName = ErsetzePlatzhalterInZeile(aCheckData.strGruppenName, aKdDaten, CBcSetup.Instance.m_strTourPosID);
					
					// Consecutive checks with the same group name keep it only on the first, so
					// the heading is drawn once per run of equal groups. Example: groups A, A, B,
					// A give the headings A, B, A.
					if (aCheckData.strGruppenName == strGruppenNameTemp)
					{
						aCheckData.strGruppenName = "";
					}
					else
					{
						strGruppenNameTemp = aCheckData.strGruppenName;
					}
					
					aCheckData.iDatentyp = dbCursor.GetInt(PrabordDB.CWKLNG.NOWKT("CHECK_DATEN_TYP"));
					aCheckData.iDatenlaenge = dbCursor.GetInt(PrabordDB.CWKLNG.NOWKT("CHECK_DATEN_LAENGE"));
					aCheckData.iReihenfolge = dbCursor.GetInt(PrabordDB.CWKLNG.NOWKT("CHECK_REIHENFOLGE"));
					aCheckData.iDependencyCheckID = dbCursor.GetInt(PrabordDB.CWKLNG.NOWKT("CHECK_DEPENDENCY_ID"));
					aCheckData.strDependencyCheckValue = dbCursor.GetString(PrabordDB.CWKLNG.NOWKT("CHECK_DEPENDENCY_VALUE"));
					
					int iKennzMussfeld = dbCursor.GetInt(PrabordDB.CWKLNG.NOWKT("CHECK_KENNZ_MUSSFELD"));
					string strVorbelegungsWert = dbCursor.GetString(PrabordDB.CWKLNG.NOWKT("CHECK_VORBELEGUNG_WERT"));

                    // Mandatory unless the column holds 0.
                    aCheckData.bKennzMussfeld = true;

                    if (iKennzMussfeld == 0)
                    {
                        aCheckData.bKennzMussfeld = false;
                    }
                    
					aCheckData.strEingabe = strVorbelegungsWert;
					
					// Empty input is stored as the placeholder.
					if (string.IsNullOrEmpty(aCheckData.strEingabe))
					{
						aCheckData.strEingabe = KEINE_BEMERKUNG;
					}
					
					CHECK_DATA aData;
					
					// Versuch, Daten aus DB holen
					if (CheckDataLoadFromToDB(aCheckData.iCheckID, out aData))
					{
						// Stored state restores the answers of an earlier save, but a non-empty
						// preset from Checks still wins over the stored input text.
						if (string.IsNullOrEmpty(strVorbelegungsWert))
						{
							aCheckData.strEingabe = aData.strEingabe;
						}

						aCheckData.iPos = aData.iPos;
						
						aCheckData.iBestaetigungJA_NEIN = aData.iBestaetigungJA_NEIN;
						aCheckData.iSelectedItemPosition = aData.iSelectedItemPosition;
						aCheckData.odtDatumZeit = aData.odtDatumZeit;
						aCheckData.bEnabled = aData.bEnabled;
						aCheckData.bErledigt = aData.bErledigt;
					}
					else
					{
						// defaults
						aCheckData.iBestaetigungJA_NEIN = -1;
						// Unanswered defaults: answer -1, first combobox item and an invalid date.
						// Info checks (type 8) start done because they take no input.
						aCheckData.iSelectedItemPosition = 0;	
						aCheckData.odtDatumZeit = new JalreRio.COleDateTime();
						JalreRio.COleDateTime.SetStatusInvalid(aCheckData.odtDatumZeit);
						aCheckData.bEnabled = true;
						aCheckData.bErledigt = false;
						
						if (aCheckData.iDatentyp == 8)
						{
							aCheckData.bErledigt = true;
						}
					}
					
					// hinzufügen
					m_aCheckDaten.Add(aCheckData);

					// anzeigen
					if (iPos == 0)
					{
						// The list name of the first check serves as the title of the whole list.
						CreateCheckListeName(aCheckData.strCheckListeName);
					}

					if ((aCheckData.iDatentyp == 1) || (aCheckData.iDatentyp == 2)) // Ja-Nein | Ja-Nein-NichtErforderlich
					{
						CreateCheckTyp_JaNein(aCheckData, iPos);
					}
					else if (aCheckData.iDatentyp == 3) // nummerischer Wert ( bis zum konfigurierten String-Length nach Eingabe, in Eingabe unlimited )
					{
						CreateCheckTyp_Nummerisch(aCheckData, iPos);
					}
					else if (aCheckData.iDatentyp == 4) // Text ( bis zum konfigurierten String-Length nach Eingabe, in Eingabe unlimited )
					{
						CreateCheckTyp_Text(aCheckData, iPos);
					}
					else if (aCheckData.iDatentyp == 5) // Foto
					{
						CreateCheckTyp_Foto(aCheckData, iPos);
					}
					else if (aCheckData.iDatentyp == 6) // PDF
					{
						CreateCheckTyp_PDFInfo(aCheckData, iPos);
					}
					else if (aCheckData.iDatentyp == 7) // Unterschrift
					{
						CreateCheckTyp_Unterschrift(aCheckData, iPos);
					}
					else if (aCheckData.iDatentyp == 8) // InfoFeld / Stich- / Schlagwort
					{
						CreateCheckTyp_InfoFeld(aCheckData, iPos);
					}
					else if (aCheckData.iDatentyp == 9) // DatumUhrzeit
					{
						CreateCheckTyp_DatumUhrzeit(aCheckData, iPos);
					}
					else if (aCheckData.iDatentyp == 10) // Combobox
					{
						CreateCheckTyp_Combobox(aCheckData, iPos);
					}
					 
					iPos++;
				}
				while (dbCursor.MoveNext());

				return iPos;
			}
			else
			{
				// Rebuild path: positions restart at 0, the same numbering the controls had on the
				// first draw.
				iPos = 0;
				foreach(CHECK_DATA aCheckData in m_aCheckDaten)
				{	
					if (iPos == 0)
					{
						CreateCheckListeName(aCheckData.strCheckListeName);
					}
					
					if ((aCheckData.iDatentyp == 1) || (aCheckData.iDatentyp == 2)) // Ja-Nein | Ja-Nein-NichtErforderlich
					{
						CreateCheckTyp_JaNein(aCheckData, iPos);
					}
					else if (aCheckData.iDatentyp == 6) // PDF
					{
						CreateCheckTyp_PDFInfo(aCheckData, iPos);
					}
					else if (aCheckData.iDatentyp == 5) // Foto
					{
						CreateCheckTyp_Foto(aCheckData, iPos);
					}
					else if (aCheckData.iDatentyp == 3) // nummerischer Wert ( bis zum konfigurierten String-Length nach Eingabe, in Eingabe unlimited )
					{
						CreateCheckTyp_Nummerisch(aCheckData, iPos);
					}
					else if (aCheckData.iDatentyp == 4) // Text ( bis zum konfigurierten String-Length nach Eingabe, in Eingabe unlimited )
					{
						CreateCheckTyp_Text(aCheckData, iPos);
					}
					else if (aCheckData.iDatentyp == 7) // Unterschrift
					{
						CreateCheckTyp_Unterschrift(aCheckData, iPos);
					}
					else if (aCheckData.iDatentyp == 8) // InfoFeld / Stich- / Schlagwort
					{
						CreateCheckTyp_InfoFeld(aCheckData, iPos);
					}
					else if (aCheckData.iDatentyp == 9) // DatumUhrzeit
					{
						CreateCheckTyp_DatumUhrzeit(aCheckData, iPos);
					}
					else if (aCheckData.iDatentyp == 10) // Combobox
					{
						CreateCheckTyp_Combobox(aCheckData, iPos);
					}
					
					iPos++;
				}
			}
			
			return iPos;
		}
		
		/// <summary>
		/// Central update for every input. Yes/no answers set the answer, mark the check done and
		/// re-run all dependencies in place. Combobox changes do the same with the selected
		/// position and text. Every other change stores the value if it is valid and rebuilds the
		/// page through RefreshDialog, so the labels show the new text.
		/// </summary>
		private void UpdateCheckData(string strCtrlID, string strValue)
		{
			if (m_bShowOnly)
			{
				return;
			}
			
			CHECK_DATA aCheckData = GetCheckData_FromCtrlID(strCtrlID);

			if (aCheckData == null)
			{
				return;
			}
			
			if (aCheckData.iDatentyp == 1) // Ja-Nein + Bemerkungen
			{	
				// Type 1 receives both answer codes and remark text; only the exact strings "0",
				// "1" and "2" count as answers.
				if ((strValue == CWKLNG.NOWKT("0")) || (strValue == CWKLNG.NOWKT("1")) || (strValue == CWKLNG.NOWKT("2")))
				{
					aCheckData.iBestaetigungJA_NEIN = JalreRio.WkUtil.ToInt(strValue);
					aCheckData.bErledigt = true;

                    UpdateCheckBOOL(strCtrlID, aCheckData);					
					return;
				}
				else
				{
					strValue = strValue.Replace(KEINE_BEMERKUNG, string.Empty).Trim();
		
					aCheckData.strEingabe = strValue;
					
					// A remark completes the check only if an answer already exists.
					if (aCheckData.iBestaetigungJA_NEIN != -1)
					{
						aCheckData.bErledigt = true;
					}
				}
			}
			else if (aCheckData.iDatentyp == 2) // Ja-Nein-NichtErforderlich (ohne Bemerkungen)
			{
				// Type 2 has no remark, so every value is read as an answer code through ToInt.
				aCheckData.iBestaetigungJA_NEIN = JalreRio.WkUtil.ToInt(strValue);
				aCheckData.bErledigt = true;

                UpdateCheckBOOL(strCtrlID, aCheckData);
				return;
			}
			else if (aCheckData.iDatentyp == 3) // nummerischer Wert ( bis zum konfigurierten String-Length nach Eingabe, in Eingabe unlimited )
			{
				if (PruefeDatenLaenge(aCheckData.iDatenlaenge, strValue))
				{
					aCheckData.strEingabe = strValue;
					aCheckData.bErledigt = true;
				}
			}
			else if (aCheckData.iDatentyp == 4) // Text ( bis zum konfigurierten String-Length nach Eingabe, in Eingabe unlimited )
			{
				if (PruefeDatenLaenge(aCheckData.iDatenlaenge, strValue))
				{
					aCheckData.strEingabe = strValue;
					aCheckData.bErledigt = true;
				}
			}
			else if (aCheckData.iDatentyp == 5) // Foto
			{				
				// A photo check is done once at least one photo is checked; a later count of 0
				// does not undo it.
				if (JalreRio.WkUtil.ToInt(strValue) > 0)
				{
					aCheckData.bErledigt = true;
				}
			}
			else if (aCheckData.iDatentyp == 6) // PDF
			{				
				if (strValue == CWKLNG.NOWKT("1"))
				{
					aCheckData.bErledigt = true;
				}
			}
			else if (aCheckData.iDatentyp == 7) // Unterschrift
			{
				if (strValue == CWKLNG.NOWKT("1"))
				{
					aCheckData.bErledigt = true;
				}
			}
			else if (aCheckData.iDatentyp == 8) // InfoFeld / Stich- / Schlagwort (wird immer erledigt!)
			{
				aCheckData.bErledigt = true;
			}
			else if (aCheckData.iDatentyp == 9) // DatumUhrzeit
			{				
				if (PruefeDatenLaenge(aCheckData.iDatenlaenge, strValue))
				{
					aCheckData.strEingabe = strValue;
					aCheckData.bErledigt = true;
				}
			}
			else if (aCheckData.iDatentyp == 10) // Combobox
			{
				// The position is read from the control, the text from the value passed in.
				aCheckData.iSelectedItemPosition = ((Interfaces.IWkSetSelection)GetElement(strCtrlID)).SelectedItemPosition;
				aCheckData.strEingabe = strValue;
				aCheckData.bErledigt = true;

                UpdateCheckCOMBO(strCtrlID, aCheckData);
				return;
			}

			RefreshDialog();
		}

        /// <summary>
        /// Both hooks re-run all dependencies in place instead of rebuilding the page.
        /// </summary>
        private void UpdateCheckBOOL(string strCtrlID, CHECK_DATA aCheckData)
        {
            CheckAllDependency();
        }

        private void UpdateCheckCOMBO(string strCtrlID, CHECK_DATA aCheckData)
        {
            CheckAllDependency();
        }

        /// <summary>
        /// Rebuilds the page from the same check list. In a tab holder SelectThis builds and
        /// selects the replacement, and the state is copied onto it. Otherwise a new page is
        /// created with the parent's graphics adapter, given the handler, and this page is
        /// disposed.
        /// </summary>
        public override void RefreshDialog()
		{
			if (m_Parent is Interfaces.IWkIsTabHolderPage)
			{
				CCheckListe newTabPage = (CCheckListe)SelectThis();
				// After these assignments the new page has the same handler, list, type, context,
				// flags and tab name as this one.
				newTabPage.m_ModalEvent = m_ModalEvent;
				newTabPage.m_bShowOnly = m_bShowOnly;
				newTabPage.m_iCheckTyp = m_iCheckTyp;
				newTabPage.m_aCheckDaten = m_aCheckDaten;
				newTabPage.m_strKontextDaten = m_strKontextDaten;
				newTabPage.m_bEnableBackButton = m_bEnableBackButton;
				newTabPage.TabName = TabName;
			}
			else
			{
				(new CCheckListe(((PageBase.CMDEPage)(m_Parent)).m_GrafikAdapter, m_Parent, m_iCheckTyp, m_aCheckDaten, m_strKontextDaten, m_bEnableBackButton, TabName, m_bShowOnly)).m_ModalEvent = m_ModalEvent;
				// The old page is disposed only after the new one exists; the shared list lives on
				// through the new page.
				Dispose();
			}
		}
		#endregion
		
		#region Vulnerability
		
		/// <summary>
		/// Computes the release evaluation from the first five checks, which must be in this order:
		/// start of execution, end of execution, start of the route drive, the throttle combobox
		/// and arrival at unloading. Any invalid date, an empty combobox or a negative interval
		/// returns an empty table with strError set. bTestOk stays true only for the green release.
		/// </summary>
		private JalreRio.WkDataTable CalculateVulnerability(out string strError, out bool bTestOk)
		{			
			strError = "";
			bTestOk = true;
			
			JalreRio.WkDataTable dtTemp = new JalreRio.WkDataTable();

			double dFaktor1_6Stunden = 0.5;
			double dFaktor4_6Stunden = 0.3;
			double dFaktor1_4Stunden = 0.1;
			double dFaktorMotorenAbstellen = 0.5;
			double dFaktormitMotorhalt = 0.3;
			double dFaktorohneMotorhalt = 0.1;
			
			string strErlaeuterung1 = CWKLNG.WKT_(91296);
			string strErlaeuterung2 = CWKLNG.WKT_(24420);
			string strErlaeuterung3 = CWKLNG.WKT_(91297);
			
			double dFreigabeZeit = 16;
			double dMindestEntladezeit = 14;
			double dMaxMotorstandzeit = 12;
			double dMinDurchfahrtzeit = 11;
			
			string strFreigabeGruen = CWKLNG.WKT_(91298).ToUpper();
			string strTestPunkteRot = CWKLNG.WKT_(91299).ToUpper() + CWKLNG.NOWKT(" - ");
			strTestPunkteRot += CWKLNG.WKT_(91300);
			string strFreigabeRot = CWKLNG.WKT_(91299).ToUpper() + CWKLNG.NOWKT(" - ");
			strFreigabeRot += CWKLNG.WKT_(91301);
			string strVulnerabilityNichtMitgerechnet = CWKLNG.WKT_(91382);
			string strZeitWarnung = CWKLNG.WKT_(91302).ToUpper();
			
			// Entries 0 to 4 are read by index, so the list must hold at least five checks.
			JalreRio.COleDateTime odtStartDurchfuehrung = m_aCheckDaten[0].odtDatumZeit;
			
			if (!JalreRio.COleDateTime.IsValid(odtStartDurchfuehrung, JalreRio.WkUtil.DATETIME_2002))
			{
				strError = CWKLNG.WKT_(6135) +  CWKLNG.COLONBL + m_aCheckDaten[0].strCheckName;
				return dtTemp;
			}
			
			JalreRio.COleDateTime odtEndeDurchfuehrung = m_aCheckDaten[1].odtDatumZeit;
			
			if (!JalreRio.COleDateTime.IsValid(odtEndeDurchfuehrung, JalreRio.WkUtil.DATETIME_2002))
			{
				strError = CWKLNG.WKT_(6135) +  CWKLNG.COLONBL  + m_aCheckDaten[1].strCheckName;
				return dtTemp;
			}
			
			JalreRio.COleDateTime odtStartStreckenfahrt = m_aCheckDaten[2].odtDatumZeit;
			
			if (!JalreRio.COleDateTime.IsValid(odtStartStreckenfahrt, JalreRio.WkUtil.DATETIME_2002))
			{
				strError = CWKLNG.WKT_(6135) +  CWKLNG.COLONBL  + m_aCheckDaten[2].strCheckName;
				return dtTemp;
			}
			
			// The combobox entry must have a text; its item position selects the throttle factor.
			if (string.IsNullOrEmpty(m_aCheckDaten[3].strEingabe.Trim().ToUpper()))
			{
				strError = CWKLNG.WKT_(6135) +  CWKLNG.COLONBL  + m_aCheckDaten[3].strCheckName;
				return dtTemp;
			}
			
			int iMotordrosseltyp = m_aCheckDaten[3].iSelectedItemPosition;

			JalreRio.COleDateTime odtAnkunftEntladung = m_aCheckDaten[4].odtDatumZeit;
			
			if (!JalreRio.COleDateTime.IsValid(odtAnkunftEntladung, JalreRio.WkUtil.DATETIME_2002))
			{
				strError = CWKLNG.WKT_(6135) +  CWKLNG.COLONBL  + m_aCheckDaten[4].strCheckName;
				return dtTemp;
			}
			
			JalreRio.COleDateTime odtJetzt;
			
			odtJetzt = JalreRio.COleDateTime.Current();
			
			if (!JalreRio.COleDateTime.IsValid(odtJetzt, JalreRio.WkUtil.DATETIME_2002))
			{
				strError = CWKLNG.WKT_(6135) +  CWKLNG.COLONBL  + CWKLNG.WKT_(6690); // Ortszeit
				return dtTemp;
			}
			
            /// Dauer vom Start der Durchfuehrung bis zur Ankunft an der Entladestelle
            TimeSpan ts = (odtAnkunftEntladung.GetDateTime() - odtStartDurchfuehrung.GetDateTime());
			double dTotalHoursDauer = ts.TotalHours;
			
			/// Ende der Durchfuehrung bis Start der Streckenfahrt
			ts = (odtStartStreckenfahrt.GetDateTime() - odtEndeDurchfuehrung.GetDateTime());
			double dTotalHoursDauerBerechnungStrecke = ts.TotalHours;
			
			/// Start der Streckenfahrt bis Ankunft an der Entladestelle
			ts = (odtAnkunftEntladung.GetDateTime() - odtStartStreckenfahrt.GetDateTime());
			double dTotalHoursStreckenfahrt = ts.TotalHours;
			
			/// Wartezeit aktuelle Zeit - Ankunftszeit
			ts = (odtJetzt.GetDateTime() - odtAnkunftEntladung.GetDateTime());
			double dWarteZeit = ts.TotalHours;
			
			// Four intervals in hours: total duration (start to arrival), gap (end of execution to
			// route start), route drive (route start to arrival) and waiting time (arrival to
			// now). Any negative interval means the entered times are out of order.
			if ((dTotalHoursDauer < 0) || (dTotalHoursDauerBerechnungStrecke < 0) || (dTotalHoursStreckenfahrt < 0) || (dWarteZeit < 0))
			{
				strError = CWKLNG.WKT_(91381); // Zeiten sind nicht korrekt
				return dtTemp;
			}
			
			double dVulnerabilityBasis = 0;
			
			// Base factor from the gap: over 6 hours 0.5, 4 to 6 hours 0.3, under 4 hours 0.1.
			if (dTotalHoursDauerBerechnungStrecke > 6)
			{
				dVulnerabilityBasis = dFaktor1_6Stunden;
			}
			
			if ((dTotalHoursDauerBerechnungStrecke >= 4) && (dTotalHoursDauerBerechnungStrecke <= 6))
			{
				dVulnerabilityBasis = dFaktor4_6Stunden;
			}

			if (dTotalHoursDauerBerechnungStrecke < 4)
			{
				dVulnerabilityBasis = dFaktor1_4Stunden;
			}

			double dVulnerabilityRausetellerzeit = 0;
			// Throttle factor from the combobox position: 0 gives 0.5, 1 gives 0.3, 2 gives 0.1,
			// any other position 0.
			if (iMotordrosseltyp == 0)
			{
				dVulnerabilityRausetellerzeit = dFaktorMotorenAbstellen;
			}
			
			if (iMotordrosseltyp == 1)
			{
				dVulnerabilityRausetellerzeit = dFaktormitMotorhalt;
			}
			
			if (iMotordrosseltyp == 2)
			{
				dVulnerabilityRausetellerzeit = dFaktorohneMotorhalt;
			}
			
			double dFaktor_FahrerVulnerability = dVulnerabilityBasis + dVulnerabilityRausetellerzeit;

			// Remaining time is 16 hours minus the route drive, kept between 0 and 14.
			double dVulnerabilityDurchfahrtsdauer = dFreigabeZeit - dTotalHoursStreckenfahrt;
			
			if (dVulnerabilityDurchfahrtsdauer <= 0)
			{
				dVulnerabilityDurchfahrtsdauer = 0;
			}
			else if (dVulnerabilityDurchfahrtsdauer >= dMindestEntladezeit)
			{
				dVulnerabilityDurchfahrtsdauer = dMindestEntladezeit;
			}
			
			JalreRio.COleDateTime dtFreigabeZeit = new JalreRio.COleDateTime();
			JalreRio.COleDateTime.SetStatusInvalid(dtFreigabeZeit);
			if (dTotalHoursDauer >= dMinDurchfahrtzeit)
			{
				// Release time is arrival plus the whole hours of the remaining time; the int cast
				// drops fractions, so 4.7 hours adds 4.
				TimeSpan odtLength = new TimeSpan((int)(dVulnerabilityDurchfahrtsdauer), 0, 0); // Stunden, Minuten, Sekunden
				dtFreigabeZeit = new JalreRio.COleDateTime(odtAnkunftEntladung.GetDateTime() + odtLength);
			}

			double dVulnerabilitystunden = 0;
			// Hours count only if the total duration is at least 11. They are remaining time minus
			// waiting time, capped at 12, times the combined factor. Example: gap 5 h (0.3) and
			// position 0 (0.5) give factor 0.8; a route drive of 12 h leaves 4; total 19 h and
			// waiting 1 h give (4 - 1) * 0.8 = 2.4 hours.
			if (dTotalHoursDauer >= dMinDurchfahrtzeit)
			{				
				if (dVulnerabilityDurchfahrtsdauer - dWarteZeit >= dMaxMotorstandzeit)
				{
						dVulnerabilitystunden = dMaxMotorstandzeit * dFaktor_FahrerVulnerability;
				}
				else
				{
						dVulnerabilitystunden = (dVulnerabilityDurchfahrtsdauer - dWarteZeit) * dFaktor_FahrerVulnerability;
				}
			}
			
			// Waiting longer than the remaining time makes the hours negative, which is reported
			// as wrong times.
			if (dVulnerabilitystunden < 0)
			{
				strError = CWKLNG.WKT_(91381); // Zeiten sind nicht korrekt
				return dtTemp;
			}
				
			double dAbmahnFakto = 0;
			if (dVulnerabilitystunden == 0)
			{
                dAbmahnFakto = 0;
            }
			else
			{
				// Hours divided by 12, rounded to one decimal: 2.4 / 12 = 0.2.
				dAbmahnFakto = dVulnerabilitystunden / dMaxMotorstandzeit;
				dAbmahnFakto = Math.Round(dAbmahnFakto, 1);
			}
            
			string strTestErgebnis = "";
			
			// Zero hours means not counted. A factor of at least 0.3 + 0.5 is the green release,
			// below 0.3 + 0.3 is the red release, and in between is red by test points. The
			// example factor 0.2 is a red release, so bTestOk is false.
			if (dVulnerabilitystunden == 0)
			{
				strTestErgebnis = strVulnerabilityNichtMitgerechnet;
				bTestOk = false;
			}
			else if(dAbmahnFakto >= (dFaktor4_6Stunden + dFaktorMotorenAbstellen))
			{
				strTestErgebnis = strFreigabeGruen;
			}
			else if(dAbmahnFakto < (dFaktor4_6Stunden + dFaktormitMotorhalt))
			{
				strTestErgebnis = strFreigabeRot;
				bTestOk = false;
			}
			else
			{
				strTestErgebnis = strTestPunkteRot;
				bTestOk = false;
			}
			
			string strWarnung = "";
			
			// Warns when the total duration exceeds 35 hours, whatever the result.
			if (dTotalHoursDauer > 35)
			{
				strWarnung = strZeitWarnung;
			}
			
			// Row order matters: DatenAnZentraleMelden reads column 1 of rows 0 to 3 by index.
			dtTemp.Columns.Add(CWKLNG.NOWKT("Text"),typeof(System.String));
			dtTemp.Columns.Add(CWKLNG.NOWKT("Wert"),typeof(System.String));
			
			// Hours are shown as hh:mm by adding them to DateTime(0), so 2.4 hours gives 02:24.
			// They stay below 24 because they are capped at 12 times a factor of at most 1.0.
			DateTime dtTest = new DateTime(0);
			dtTest = dtTest.AddHours(dVulnerabilitystunden);
			
			string strValue = string.Format(CWKLNG.NOWKT("{0:D2}:{1:D2}"), dtTest.Hour, dtTest.Minute);
			dtTemp.Rows.Add(new object[] {CWKLNG.WKT_(91310), strValue} );
			
			// One decimal with a dot whatever the culture, for example "0.2".
			strValue = dAbmahnFakto.ToString(CWKLNG.NOWKT("F1")).Replace(',', '.');
			dtTemp.Rows.Add(new object[] {CWKLNG.WKT_(91293), strValue} );
			
			dtTemp.Rows.Add(new object[] {CWKLNG.WKT_(16295), strTestErgebnis} );
			
			dtTemp.Rows.Add(new object[] {CWKLNG.WKT_(11202), strWarnung} );
			
			return dtTemp;
		}
		
		#endregion
		
		/// <summary>
		/// Photo flow for the old record format. It only opens when m_bSatzAufbauNeu is false and
		/// the Bilder/FotoFunktionen INI value is "1". It shows the photo dialog for the last check
		/// of the list under a wait cursor and fills a new FotoDataList, which
		/// DatenAnZentraleMelden later sends as 500 records.
		/// </summary>
		public void OnFotoverwaltung_SatzAufbauAlt(object sender, EventArgs args)
		{
			if (m_bSatzAufbauNeu)
			{
				return;
			}
			
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Bilder"), CWKLNG.NOWKT("FotoFunktionen"), CWKLNG.NOWKT("0")) != CWKLNG.NOWKT("1"))
			{
				return;
			}
			
			int iAnzahl = m_aCheckDaten.Count;
			// Photos are tied to the last check's ID, so the list must not be empty.
			int iLastCheckID = m_aCheckDaten[iAnzahl - 1].iCheckID;
			
			MobileMain.GetOsAdapter().WaitCursor().Start(JalreRio.LNG.DE(CWKLNG.WKT_(77786)) + CWKLNG.NOWKT(" ..."), 
				60, 
				   (s, r) =>
				   {
					FotoDataList = new List<PHOTO_DATA>();
					
					m_GrafikAdapter.RunOnUiThreadSync(() =>
					{
					     CFotoVerwaltung.ShowDialog(this.m_GrafikAdapter, this, CFotoVerwaltung.FOTO_OBJECT_CHECK_ID, iLastCheckID.ToString(), FotoDataList);
					});
				   });							
		}

		/// <summary>
		/// Validation before saving. With a non-zero BrennTreibstoffe value, the tabTitleMaengel
		/// tab passes unchecked. Otherwise the first open check that blocks shows a message with
		/// its group, name and description, and false is returned. Since &amp;&amp; binds tighter
		/// than ||, an open mandatory check blocks whatever its type, and an unanswered yes/no
		/// check blocks even when optional.
		/// </summary>
		private bool CheckDaten()
		{
			if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("BrennTreibstoffe"), 0) != 0)
			{
				if (TabName == CWKLNG.WKT_(97272)) // tabPageBackend -> tabTitleMaengel
				{
					// Mäkel im Gefahrgutsachen akzeptieren ... kann sein, dass diese unvollständig ist!!!
					return true;
				}
			}
			
			foreach(CHECK_DATA aData in m_aCheckDaten)
			{
				if (!aData.bErledigt)
				{
					if (aData.bKennzMussfeld || ((aData.iDatentyp == 1) || (aData.iDatentyp == 2)) && (aData.iBestaetigungJA_NEIN == -1))
					{
						string strInfo = CWKLNG.WKT_(77836); // Bestätigung nicht abgegeben
						strInfo += CWKLNG.CRLF;
						strInfo += CWKLNG.CRLF;
						strInfo += aData.strGruppenName;
						strInfo += CWKLNG.CRLF;
						strInfo += aData.strCheckName;
						strInfo += CWKLNG.CRLF;
						strInfo += aData.strCheckBeschreibung;
                        this.ShowInformation(strInfo, delegate (object s, EventArgs r) { return;});
						return false;
					}
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Sendet Satzart an Zentrale
		/// speichert Checkmeldungen als Satzarten im Speicher
		/// schliesst das Fenster
		/// </summary>
		public void OnOk(object sender, EventArgs e)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			
			if (!CheckDaten())
			{
				return;
			}

			JalreRio.WkDataTable dtVulnerabilityResult;

			// Gas mode 10 with the Taetigkeit_1 activity: the vulnerability result is computed and
			// shown first. Records are sent only after the table dialog closes; then the page
			// either starts the failed-release flow or closes with Ok. An empty table means an
			// error, which is shown while the page stays open.
			if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
			{	
				string strCheckTaetigkeitAnkommen = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("Taetigkeit_1"), CWKLNG.NOWKT("0"));
				
				if (m_strKontextDaten == strCheckTaetigkeitAnkommen)
				{
					string strError = "";
					
					bool bVulnerabilityTestOK = true;
					dtVulnerabilityResult = CalculateVulnerability(out strError, out bVulnerabilityTestOK);
					
					if (dtVulnerabilityResult.Rows.Count <= 0)
					{
						ShowError(strError);
						return;
					}

                    CAnzeigeDataTable.ShowDialog(m_GrafikAdapter, m_Parent, JalreRio.LNG.DE(CWKLNG.WKT_(16295)), m_aCheckDaten[0].strCheckListeName, dtVulnerabilityResult).DoModalNotBlocking(delegate(Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r)
					{
						// Records are sent with the table, so the summary record carries its four
						// values.
						DatenAnZentraleMelden(dtVulnerabilityResult);
							
						if (!bVulnerabilityTestOK)
						{
							FreigabeTestNichtBestanden();
						}
						else
						{
							DialogBeendenOK();
						}	
					});
                    return;			
				}
			}
			
			// Gas mode 10 with the Taetigkeit_2 activity: release needs every yes/no answer to be
			// Nein (0). Example: answers 0, 0, 1 fail. The records are still sent before the
			// failed-release flow starts.
			if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
			{
				string strCheckTaetigkeitAnkommen = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("Taetigkeit_2"), CWKLNG.NOWKT("0"));
				
				if (m_strKontextDaten == strCheckTaetigkeitAnkommen)
				{
					bool bFreigabe = true;
					foreach(CHECK_DATA aCheckData in m_aCheckDaten)
					{
						if ((aCheckData.iDatentyp == 1) || (aCheckData.iDatentyp == 2)) // Ja-Nein | Ja-Nein-NichtErforderlich
						{
							if (aCheckData.iBestaetigungJA_NEIN != 0)
							{
								bFreigabe = false;
							}
						}
					}
					
					if (!bFreigabe)
					{
						DatenAnZentraleMelden(null);
						FreigabeTestNichtBestanden();
						return;
					}
				}
			}
			
			/// Daten an Zentrale melden			
			DatenAnZentraleMelden(null);
			
			/// Freigabe (ok, schliessen)
			DialogBeendenOK();
		}

        /// <summary>
        /// Turns done checks into records. Each done check sends result 1, or its answer for yes/no
        /// types, plus its input text, with the placeholder cleared for yes/no types. Object type
        /// and key: 10 with tour ID for tour and loader lists, 9 with tour position ID for tour
        /// position lists, 90 with the context otherwise. Photo checks are skipped. The new format
        /// writes 401, the old one 400 and then the collected photos as 500.
        /// </summary>
        private void DatenAnZentraleMelden(JalreRio.WkDataTable dtVulnerabilityResult)
        {
			// These stay -1 and empty when no check is done, and go unchanged into the closing
			// summary record.
			int iTableNr = -1;
			string strParam1 = "";
			
			foreach(CHECK_DATA aCheckData in m_aCheckDaten)
			{
				if (aCheckData.bErledigt)
				{
					int iJaNein = 1;
					
					if ((aCheckData.iDatentyp == 1) || (aCheckData.iDatentyp == 2)) // Ja-Nein | Ja-Nein-NichtErforderlich
					{
						iJaNein = aCheckData.iBestaetigungJA_NEIN;
							
						if (aCheckData.strEingabe == KEINE_BEMERKUNG)
						{
							aCheckData.strEingabe = "";
						}
					}

			        if ((m_iCheckTyp == CHECKLISTE_TOUR_START) || (m_iCheckTyp == CHECKLISTE_TOUR_ENDE))
					{
			        	iTableNr = 10;
			        	strParam1 = CBcSetup.Instance.m_strTourID;
				    }
					else if (m_iCheckTyp == CHECKLISTE_TOURPOS_BEGINN)
					{
						iTableNr = 9;
						strParam1 = CBcSetup.Instance.m_strTourPosID;
					}
					else if ((m_iCheckTyp == CHECKLISTE_VORLADER) || (m_iCheckTyp == CHECKLISTE_ENTLADER))
					{
						iTableNr = 10;
						strParam1 = CBcSetup.Instance.m_strTourID;
					}
					else
					{
						iTableNr = 90;
                        strParam1 = m_strKontextDaten;
					}

                    if (aCheckData.iDatentyp != 5)
					{
                        if (m_bSatzAufbauNeu)
						{
                            CheckListe_WriteSatzart401(aCheckData.iCheckID, iJaNein, aCheckData.strEingabe,
                                                       iTableNr, strParam1, m_iCheckTyp, CWKLNG.NOWKT(""), CWKLNG.NOWKT(""), CWKLNG.NOWKT(""));
                        }
                        else
                        {
                            string tourPosID = CWKLNG.NOWKT("");
                            if (m_iCheckTyp == CHECKLISTE_TOURPOS_BEGINN)
                            {
                                tourPosID = CBcSetup.Instance.m_strTourPosID;
                            }
                            CheckListe_WriteSatzart400(aCheckData.iCheckID, iJaNein, aCheckData.strEingabe, CBcSetup.Instance.m_strTourID, tourPosID);
                        }
					}
				}
			}
			
			if (!m_bSatzAufbauNeu && FotoDataList != null)
			{
				foreach (PHOTO_DATA aData in FotoDataList)
				{
					CheckListe_WriteSatzart500(aData.m_strObjektID, aData.m_iObjektTyp, aData.strObjektInfo, aData.strFileName, aData.strWildcardExt);
				}
				
				FotoDataList.Clear();
			}					
			
			string strGebuehrgrenzeluaftztimer = "";
			string strNormaldauermitzusatzfaktor = "";
			string strStahlflascheruhender = "";
			string strStandzeitambestimmungsort = "";
			
			// The summary carries the four vulnerability values only in gas mode 10 with a table
			// of at least four rows; otherwise those fields are empty.
			if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), 
			                                             CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
			{	
				if ((dtVulnerabilityResult != null) && dtVulnerabilityResult.Rows.Count >= 4)
				{
					strGebuehrgrenzeluaftztimer = dtVulnerabilityResult.Rows[0][1].ToString();
					strNormaldauermitzusatzfaktor = dtVulnerabilityResult.Rows[1][1].ToString();
					strStahlflascheruhender = dtVulnerabilityResult.Rows[2][1].ToString();
					strStandzeitambestimmungsort = dtVulnerabilityResult.Rows[3][1].ToString();
				}
			}		
			
			/// Satzaufbau 401 wie üblich
			if (m_bSatzAufbauNeu)
			{	
				// Summary 401 with check ID -1 and result 0. The first value travels as text, the
				// other three in the index, result and comment fields.
				CheckListe_WriteSatzart401(-1, 0, strGebuehrgrenzeluaftztimer, iTableNr, strParam1, m_iCheckTyp, 
				                           strNormaldauermitzusatzfaktor, strStahlflascheruhender, strStandzeitambestimmungsort);
			}
        }
        
        /// <summary>
        /// Failed release: shows the failure with its own text for the Taetigkeit_1 activity and
        /// asks a question. Either answer stores 1 or 0 in m_iFreigabeStatus and continues with the
        /// supervisor entry.
        /// </summary>
        public void FreigabeTestNichtBestanden()
        {			
			string strInfo = CWKLNG.WKT_(94352); // Freigabe-test nicht bestanden

			string strCheckTaetigkeitAnkommen = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("Taetigkeit_1"), CWKLNG.NOWKT("0"));
			
			if (m_strKontextDaten == strCheckTaetigkeitAnkommen)
			{
				strInfo = CWKLNG.WKT_(94353);
			}
			
			strInfo = strInfo + CWKLNG.CRLF + CWKLNG.CRLF;
			strInfo = strInfo + CWKLNG.WKT_(93999) + CWKLNG.CRLF + CWKLNG.CRLF;

			ShowQuestion(strInfo, 
				delegate (object s1, EventArgs r1)
				{
					m_iFreigabeStatus = 1;
					EingabeNameSupervisor();
				},
				delegate (object s2, EventArgs r2)
				{
					m_iFreigabeStatus = 0;
					EingabeNameSupervisor();
				});
		}
		
		/// <summary>
		/// Supervisor entry. Ok writes a 105 record and closes the page with Ok; any other result
		/// goes back to the question, so the flow repeats until the supervisor dialog ends with Ok.
		/// </summary>
		public void EingabeNameSupervisor()
		{
			Interfaces.IWkModalDlgEventHandler weiter = delegate(Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r)
			{
				CEingabeSupervisor dlg = (CEingabeSupervisor)s;
				
				if (r.Status == Interfaces.WkModalDlgResult.OK)
				{
					JalreRio.COleDateTime odtZeitpunktFreigabe = JalreRio.COleDateTime.Current();
					
					// Record values: -1 seconds, 1 attempt, test 0 and data type 1, followed by
					// the status, the current time, the supervisor name and comment, and the list
					// type as checklist ID.
					CheckListe_WriteSatzart105(-1, 1, 0, CBcSetup.Instance.m_strTourID, 1, m_iFreigabeStatus, 
					                           odtZeitpunktFreigabe, dlg.m_strName, dlg.m_strKommentar, m_iCheckTyp);
					
					DialogBeendenOK();
				}
				else
				{
					FreigabeTestNichtBestanden();
				}
			}; 
			
			CEingabeSupervisor.ShowDialog(m_GrafikAdapter, this, m_iFreigabeStatus).DoModalNotBlocking(weiter);
		}

		/// <summary>
		/// Normal completion: calls the handler with Ok, or, with no handler, shows an error and
		/// returns to the parent. The page is disposed either way.
		/// </summary>
		private void DialogBeendenOK()
		{
			if (m_ModalEvent == null)
			{
				ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent((Interfaces.IWkModalDlg)this, Interfaces.WkModalDlgResult.Ok);
			}
			
			Dispose();			
		}
		
		/// <summary>
		/// Mirrors DialogBeendenOK with a Cancel result; nothing is saved or sent.
		/// </summary>
		public override void OnCancel(object sender, EventArgs args)
		{
			if (m_ModalEvent == null)
			{
				ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent((Interfaces.IWkModalDlg)this, Interfaces.WkModalDlgResult.Cancel);
			}
			Dispose();
		}

		/// <summary>
		/// Fills placeholders of the form #Name# in a master-data text with values of the current
		/// driver, the customer data and the tour position. Each placeholder is looked up only when
		/// present, so texts without it cause no lookup of movement data, delivery numbers or cash
		/// sums. Unknown placeholders stay unchanged.
		/// </summary>
		private string ErsetzePlatzhalterInZeile(string strZeile, KUNDEN_DATEN aKdDaten, string strTourPosID)
		{
			string strTmpZeile = strZeile;
			
			JalreRio.COleDateTime odtZeitheute = JalreRio.COleDateTime.Current();
			
			// #Lieferdatum# shows today's date as dd.MM.yy, not a stored delivery date.
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Lieferdatum#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Lieferdatum#"), JalreRio.COleDateTime.Current().ToString(CWKLNG.NOWKT("dd.MM.yy")));
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#FahrerName#")) != -1))
			{
				// #FahrerName# and #FahrerNr# both come from the driver number in CBcSetup.
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#FahrerName#"), TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strFahrer, false));
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#FahrerNr#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#FahrerNr#"), CBcSetup.Instance.m_strFahrer);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#KdNr#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#KdNr#"), aKdDaten.strKdNr);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Name1#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Name1#"), aKdDaten.strName1);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Name2#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Name2#"), aKdDaten.strName2);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Strasse#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Strasse#"), aKdDaten.strStrasse);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Land#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Land#"), aKdDaten.strLand);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Plz#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Plz#"), aKdDaten.strPLZ);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Ort#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Ort#"), aKdDaten.strOrt);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#OrtsZusatz#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#OrtsZusatz#"), aKdDaten.strOrtsZusatz);
			}

			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Gebiet#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Gebiet#"), aKdDaten.strGebiet);
			}

			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Telefon#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Telefon#"), aKdDaten.strTelefon);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Mobiltelefon#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Mobiltelefon#"), aKdDaten.strMobilTelefon);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Ansprechpartner1#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Ansprechpartner1#"), aKdDaten.strAnsprech1);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Ansprechpartner2#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Ansprechpartner2#"), aKdDaten.strAnsprech2);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Bemerkung1#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Bemerkung1#"), aKdDaten.strBemerkung1);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Bemerkung2#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Bemerkung2#"), aKdDaten.strBemerkung2);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#AnkunftPlan#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#AnkunftPlan#"), aKdDaten.strAnkunftPlan);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#AbfahrtPlan#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#AbfahrtPlan#"), aKdDaten.strAbfahrtPlan);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#AnkunftIst#")) != -1))
			{
				string strAnkunftIst = "";
				TOURPOS_BEWEGUNGS_DATEN aTourPosBewegungsDaten = CTourBewegungsDaten.Instance.GET_TourPosDaten(CBcSetup.Instance.m_strTourID, strTourPosID);
				// Actual arrival and departure are shown as HH:mm, or as empty text when no
				// movement data or no valid time exists.
				if (aTourPosBewegungsDaten != null && JalreRio.COleDateTime.IsValid(aTourPosBewegungsDaten.odtKundeAnkunft, JalreRio.WkUtil.DATETIME_2002))
				{
					strAnkunftIst = aTourPosBewegungsDaten.odtKundeAnkunft.ToString(CWKLNG.NOWKT("HH:mm"));
				}
	
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#AnkunftIst#"), strAnkunftIst);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#AbfahrtIst#")) != -1))
			{
				string strAbfahrtIst = "";
				TOURPOS_BEWEGUNGS_DATEN aTourPosBewegungsDaten = CTourBewegungsDaten.Instance.GET_TourPosDaten(CBcSetup.Instance.m_strTourID, strTourPosID);
				if (aTourPosBewegungsDaten != null && JalreRio.COleDateTime.IsValid(aTourPosBewegungsDaten.odtKundeAbfahrt, JalreRio.WkUtil.DATETIME_2002))
				{
					strAbfahrtIst = aTourPosBewegungsDaten.odtKundeAbfahrt.ToString(CWKLNG.NOWKT("HH:mm"));
				}
	
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#AbfahrtIst#"), strAbfahrtIst);

			}

			string strZeitfenster1 = "";
			string strZeitfenster2 = "";
			// Time windows become empty text for one configured Firma value and the customer's
			// windows for every other.
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("SOLVONOR"))
			{
				strZeitfenster1 = aKdDaten.strZeitfenster1;
				strZeitfenster2 = aKdDaten.strZeitfenster2;
			}

			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Zeitfenster1#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Zeitfenster1#"), strZeitfenster1);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Zeitfenster2#")) != -1))
			{				
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Zeitfenster2#"), strZeitfenster2);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Ladebemerkung#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Ladebemerkung#"), aKdDaten.strLadebemerkung);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#ABCKlasse#")) != -1))
			{	
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#ABCKlasse#"), aKdDaten.strKdKlassifizierung);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#ProduktNr#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#ProduktNr#"), aKdDaten.strProduktNR);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#ProduktName#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#ProduktName#"), aKdDaten.strProdukt);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#TankNr#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#TankNr#"), aKdDaten.strTankNr);
			}
				
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#KennzLiefermengeFix#")) != -1))
			{
				string strKennzLiefermengeFix = "";
				
				// For customer type "Q" the fixed-quantity text is empty. Otherwise the values 0
				// and 1 select two texts, and any other value leaves it empty.
				if (aKdDaten.strKdArt != CWKLNG.NOWKT("Q"))
				{
					int iKennzLiefermengeFix = TourenUtils.GetKennzLiefermengeFix(strTourPosID);
					if (iKennzLiefermengeFix == 0)
					{
						strKennzLiefermengeFix = CWKLNG.WKT_(91908);
					}
		
					if (iKennzLiefermengeFix == 1)
					{
						strKennzLiefermengeFix = CWKLNG.WKT_(91909);
					}
				}
				
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#KennzLiefermengeFix#"), strKennzLiefermengeFix);
			}
				
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Kapazitaet#")) != -1))
			{
				// Numbers use the current culture's formatting; F2 gives two decimals, so 12.5
				// becomes "12.50" or "12,50".
				string strKapazitaet = string.Format(CWKLNG.NOWKT("{0}"), aKdDaten.iKapazitaet);
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Kapazitaet#"), strKapazitaet);
			}
			
			// LEERGUT
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Einheit#")) != -1))
			{
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Einheit#"), aKdDaten.strRueckerfassungEinheit);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Gewicht#")) != -1))
			{
				string strGewicht = string.Format(CWKLNG.NOWKT("{0:F2}"), aKdDaten.dGewicht);
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Gewicht#"), strGewicht);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Volumen#")) != -1))
			{
				string strVolumen = string.Format(CWKLNG.NOWKT("{0:F2}"), aKdDaten.dVolumen);
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Volumen#"), strVolumen);
			}
			
			if ((strTmpZeile.IndexOf(CWKLNG.NOWKT("#Bestellmenge#")) != -1))
			{
				string strBestellmenge = "";
				
				// Weight for KG and volume for every other unit, both with two decimals and the
				// unit appended.
				if (aKdDaten.strRueckerfassungEinheit == CWKLNG.NOWKT("KG"))
				{
					strBestellmenge = string.Format(CWKLNG.NOWKT("{0:F2} {1}"), aKdDaten.dGewicht, aKdDaten.strRueckerfassungEinheit);
				}
				else if ((aKdDaten.strRueckerfassungEinheit == CWKLNG.NOWKT("CBM")) || (aKdDaten.strRueckerfassungEinheit == CWKLNG.NOWKT("M3")))
				{
					strBestellmenge = string.Format(CWKLNG.NOWKT("{0:F2} {1}"), aKdDaten.dVolumen, aKdDaten.strRueckerfassungEinheit);
				}
				else
				{
					strBestellmenge = string.Format(CWKLNG.NOWKT("{0:F2} {1}"), aKdDaten.dVolumen, aKdDaten.strRueckerfassungEinheit);
				}
				
				strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Bestellmenge#"), strBestellmenge);
			}
			
			if (strTmpZeile.IndexOf(CWKLNG.NOWKT("#LSNR_ALLE#")) != -1)
			{
				// Delivery numbers: under one GasRueckerfassen position value and Firma setting,
				// customer type "Q" empties the whole line. Gas mode 3 uses the single number from
				// GetXFNr. Otherwise all numbers of the tour position are joined with commas, so
				// "A1" and "B2" give "A1,B2".
				bool bLieferscheinNummern = true;
				
				if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0")) != CWKLNG.NOWKT("0"))
				{
					if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("TORTARA"))
					{
						if (aKdDaten.strKdArt == CWKLNG.NOWKT("Q"))
						{
							strTmpZeile = "";
							bLieferscheinNummern = false;
						}
					}
				}
				
				if (bLieferscheinNummern)
				{
					JalreRio.CStringArray strLSNrs = new JalreRio.CStringArray();
					if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 3)
					{
						string strFSNr = strTourPosID;
						string strLSNr = TourenUtils.GetXFNr(CBcSetup.Instance.m_strTourID, strFSNr, false);
						strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#LSNR_ALLE#"), strLSNr);
					}
					else
					{
						TourenUtils.GetAllLSNrFromTourPos(strTourPosID, strLSNrs);
					
						string strLSNrTmp = "";
						for (int i = 0; i < strLSNrs.Count; i++)
						{
							string strLSNr = strLSNrs.GetAt(i);
							strLSNrTmp += strLSNr;
							strLSNrTmp += (CWKLNG.NOWKT(","));
						}
					
						// TrimEnd removes the trailing comma; with no numbers the placeholder
						// becomes empty.
						strLSNrTmp = strLSNrTmp.TrimEnd(',');
	
						strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#LSNR_ALLE#"), strLSNrTmp);
					}
				}
			}
			
			// Number of delivery numbers of the tour position.
			if (strTmpZeile.IndexOf(CWKLNG.NOWKT("#ANZ_LSNR#")) != -1)
			{
				JalreRio.CStringArray strLSNrs = new JalreRio.CStringArray();
				TourenUtils.GetAllLSNrFromTourPos(strTourPosID, strLSNrs);
				string strAnzLsNr = string.Format(CWKLNG.NOWKT("{0}"), strLSNrs.Count);
                strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#ANZ_LSNR#"), strAnzLsNr);
			}
			
			// Both cash sums come from one GetSumInkasso call and use the default double ToString.
			if (strTmpZeile.IndexOf(CWKLNG.NOWKT("#Inkassobertrag#")) != -1 || 
			    strTmpZeile.IndexOf(CWKLNG.NOWKT("#Inkasso_erhalten#")) != -1)
			{
				double dSumme = 0;
				double dSummeOK = 0;
				TourenUtils.GetSumInkasso(strTourPosID, CBcSetup.Instance.m_strTourID, out dSumme, out dSummeOK);
				
				if (strTmpZeile.IndexOf(CWKLNG.NOWKT("#Inkassobertrag#")) != -1)
				{
					strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Inkassobertrag#"), dSumme.ToString());
				}
				
				if (strTmpZeile.IndexOf(CWKLNG.NOWKT("#Inkasso_erhalten#")) != -1)
				{				
					strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#Inkasso_erhalten#"), dSummeOK.ToString());
				}
			}
			
			// Special delivery texts come only for one configured Firma value. The two info
			// strings are joined, passed through DecodeString and split on '|' into 9 parts, and
			// part 8 is searched for two fixed phrases. Without that data both placeholders become
			// empty.
			if (strTmpZeile.IndexOf(CWKLNG.NOWKT("#AnlieferungNurMotorwagen#")) != -1 || 
			    strTmpZeile.IndexOf(CWKLNG.NOWKT("#SchluesselTourposition#")) != -1)
			{
				bool bInkVKST = false;
				
				if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
				{
					string strVKSTInfo1 = "";
					string strVKSTInfo2 = "";
					TourenUtils.GetVKSTInfo(strTourPosID, out strVKSTInfo1, out strVKSTInfo2);

					string strInkInfo = JalreRio.WkUtil.DecodeString(strVKSTInfo1 + strVKSTInfo2);

					JalreRio.CStringArray aInkInfo = new JalreRio.CStringArray();
					
					TourenUtils.DatenAufbereiten(strInkInfo, aInkInfo, 9, '|');
					
					if (aInkInfo.Count > 0)
					{
						if ((aInkInfo.Count > 0) && (!string.IsNullOrEmpty(aInkInfo.GetAt(8))))
						{
							string strSonder = aInkInfo.GetAt(8);
							bInkVKST = true;

							if (strTmpZeile.IndexOf(CWKLNG.NOWKT("#AnlieferungNurMotorwagen#")) != -1)
							{
								if (strSonder.IndexOf(CWKLNG.NOWKT("Anlieferung nur Motorwagen")) > -1)
								{
									strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#AnlieferungNurMotorwagen#"), CWKLNG.WKT_(22304));
								}
								else
								{
									strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#AnlieferungNurMotorwagen#"), CWKLNG.NOWKT(""));
								}
							}

							if (strTmpZeile.IndexOf(CWKLNG.NOWKT("#SchluesselTourposition#")) != -1)
							{
								if (strSonder.IndexOf(CWKLNG.NOWKT("Schlüssel VKST")) > -1)
								{
									strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#SchluesselTourposition#"), CWKLNG.WKT_(12102));
								}
								else
								{
									strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#SchluesselTourposition#"), CWKLNG.NOWKT(""));
								}
							}
						}
					}
				}

				if (!bInkVKST)
				{
					if (strTmpZeile.IndexOf(CWKLNG.NOWKT("#AnlieferungNurMotorwagen#")) != -1)
					{
						strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#AnlieferungNurMotorwagen#"), CWKLNG.NOWKT(""));
					}
	                
					if (strTmpZeile.IndexOf(CWKLNG.NOWKT("#SchluesselTourposition#")) != -1)
					{
						strTmpZeile = strTmpZeile.Replace(CWKLNG.NOWKT("#SchluesselTourposition#"), CWKLNG.NOWKT(""));
					}
				}
			}

			return strTmpZeile;
		}		
	}
}
