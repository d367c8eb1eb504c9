/*
 * Keeps the quantity changes recorded for one tour position in memory and mirrors them into the
 * MengenBewegungsdaten and MengenBewegungsItem tables. GetCreateLaden or GetCreateEntladen first
 * finds or inserts the header row for tour, position and direction, then loads its item rows, each
 * of which is enriched from the Versandeinheit table. Callers then add, merge, update or remove
 * items in the list and finally call SaveInDB, which replaces all stored item rows of the header
 * with the list. New items take sequence numbers from a counter that counts down below every
 * stored item number. The Filter methods return read-only copies that share the same item objects
 * with this instance.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace BusinessLogik
{

	public class AUFTRAG_MENGEN_AENDERUNG
	{
		#region private members
		/// <summary>
		/// Shared item list; most lookup and mutation methods lock on this list object, but the
		/// filters, SortedArray, Count, Daten and Entries read it without the lock.
		/// </summary>
		List<AUFTRAG_MENGEN_AENDERUNG_ITEM> m_aMengenAenderungDaten = new List<AUFTRAG_MENGEN_AENDERUNG_ITEM>();
		/// <summary>
		/// Database ID of the header row; it stays -1 in the filter copies, which never write
		/// because they are read-only.
		/// </summary>
		private int m_BewegId = -1;
		/// <summary>
		/// Direction flag: 0 for unloading and 1 for loading, as passed by the two factory methods;
		/// -1 in filter copies. Add uses it to pick the tour position column in the Versandeinheit
		/// query.
		/// </summary>
		private int m_Laden = -1;
		/// <summary>
		/// Counter for new item sequence numbers; it is read and then decremented, so numbers are
		/// handed out downwards, e.g. 999, 998, 997.
		/// </summary>
		private int m_LfNr = 999; // Default-Lfnr ein "hohe Zahl": 999
		/// <summary>
		/// Set only on filter copies and checked only by SaveInDB, so a copy can never overwrite
		/// the stored items.
		/// </summary>
		private bool IsReadonly;
		#endregion

		#region public members
		

		/// <summary>
		/// Create a new MengenAenderung for a TourPos 
		/// </summary>
		/// <param name="strTourID"></param>
		/// <param name="strTourPosID"></param>
		/// <param name="iLfNr"></param>
		private AUFTRAG_MENGEN_AENDERUNG(string strTourID, string strTourPosID, int iLfNr)
		{
			// Filter copies pass the parent's current counter here, so numbers they would hand out
			// continue from the parent's position.
			m_LfNr = iLfNr;
			TourID = strTourID;
			TourPosID = strTourPosID;
		}

		
		
		/// <summary>
		/// Direction 0 selects the header row used for unloading; see GetCreate for the lookup,
		/// insert and load sequence.
		/// </summary>
		public static AUFTRAG_MENGEN_AENDERUNG GetCreateEntladen(string strTourID, string strTourPosID)
		{
            return GetCreate(strTourID, strTourPosID, 0);
		}

		/// <summary>
		/// Lädt bzw erzeugt einen MengenÄnderung mit zusätzlicher Info vom Typ laden.
		/// </summary>
		/// <param name="strTourID"></param>
		/// <param name="strTourPosID"></param>
		/// <returns></returns>
		public static AUFTRAG_MENGEN_AENDERUNG GetCreateLaden(string strTourID, string strTourPosID)
		{
            return GetCreate(strTourID, strTourPosID, 1);
		}
		
		/// <summary>
		/// Returns null for a missing tour or position ID. With no header row yet, it inserts one
		/// with sequence number 999 and reads back the generated ID; that fresh header has no
		/// items, so LoadItems is skipped. Otherwise it takes ID and sequence number from the
		/// stored row and loads the items.
		/// </summary>
		private static AUFTRAG_MENGEN_AENDERUNG GetCreate(string strTourID, string strTourPosID, int iLaden)
		{
			if (string.IsNullOrEmpty(strTourID) || string.IsNullOrEmpty(strTourPosID))
				return null;
			// Both IDs go through EscapeSql because they are placed inside quoted SQL literals.
			string strSQL = string.Format(CWKLNG.NOWKT("SELECT MENGENBEWEG_ID, MENGENBEWEG_LFNR FROM MengenBewegungsdaten WHERE MENGENBEWEG_TOURID='{0}' AND MENGENBEWEG_TOURPOSID='{1}' AND MENGENBEWEG_LADEN={2}"), EscapeSql(strTourID), EscapeSql(strTourPosID), iLaden);

			// The constructor receives the position ID twice, and the next two lines then set
			// TourID and TourPosID explicitly to the values passed in.
			AUFTRAG_MENGEN_AENDERUNG aMengenAenderung = new AUFTRAG_MENGEN_AENDERUNG(strTourPosID, strTourPosID, 999);
			aMengenAenderung.TourID = strTourID;
			aMengenAenderung.TourPosID = strTourPosID;
			aMengenAenderung.m_Laden = iLaden;
			// Every SQL statement of this class is logged only when the cash-payer flag is set.
			if (CAufgaben.m_IstBarzahler)
				TourenUtils.WriteBarzahlerLog("AUFTRAG_MENGEN_AENDERUNG.GetCreate " + strSQL);
			
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.Open(strSQL);
				if (!cursor.MoveFirst())
				{
					strSQL = string.Format(CWKLNG.NOWKT("INSERT INTO MengenBewegungsdaten (MENGENBEWEG_TOURID, MENGENBEWEG_TOURPOSID, MENGENBEWEG_LFNR, MENGENBEWEG_LADEN) VALUES ('{0}','{1}', {2}, {3})"), EscapeSql(strTourID), EscapeSql(strTourPosID), aMengenAenderung.m_LfNr, aMengenAenderung.m_Laden);
					if (CAufgaben.m_IstBarzahler)
						TourenUtils.WriteBarzahlerLog("- AUFTRAG_MENGEN_AENDERUNG.GetCreate " + strSQL);
					cursor.SQLExecute(strSQL);

					// neu erzeugten Satz lesen
					strSQL = string.Format(CWKLNG.NOWKT("SELECT MENGENBEWEG_ID FROM MengenBewegungsdaten WHERE MENGENBEWEG_TOURID='{0}' AND MENGENBEWEG_TOURPOSID='{1}' AND MENGENBEWEG_LFNR={2} AND MENGENBEWEG_LADEN={3}"), EscapeSql(strTourID), EscapeSql(strTourPosID), aMengenAenderung.m_LfNr, aMengenAenderung.m_Laden);
					// The new header is read back by tour, position, sequence number 999 and
					// direction, because the INSERT does not return the generated ID.
					cursor.Open(strSQL);
					if (cursor.MoveFirst())
					{
						aMengenAenderung.m_BewegId = cursor.GetInt(CWKLNG.NOWKT("MENGENBEWEG_ID"));
					}
					else
					{
                        // Reached only if the row just inserted cannot be selected again; the
                        // message contains the position ID and the sequence number.
                        throw new JalreRio.WkException(global::CWKLNG.NOWKT("MengenBewegungsdaten: Item not found! ") + strTourPosID + global::CWKLNG.BL + aMengenAenderung.m_LfNr.ToString());
                    }
					return aMengenAenderung;
				}
				else
				{
					aMengenAenderung.m_BewegId = cursor.GetInt(CWKLNG.NOWKT("MENGENBEWEG_ID"));
					// The stored LfNr replaces 999; LoadItems then moves the counter below the
					// LfNr of every stored item, so new entries never repeat one.
					aMengenAenderung.m_LfNr = cursor.GetInt(CWKLNG.NOWKT("MENGENBEWEG_LFNR"));
					if (CAufgaben.m_IstBarzahler)
						TourenUtils.WriteBarzahlerLog("- AUFTRAG_MENGEN_AENDERUNG.GetCreate m_BewegId=" + aMengenAenderung.m_BewegId.ToString() + "  m_LfNr=" + aMengenAenderung.m_LfNr.ToString());
					
				}
			}

			// Loading runs only after m_BewegId and m_LfNr are set, because the item query filters
			// on the header ID and the counter is adjusted from the stored value.
			aMengenAenderung.LoadItems();
			return aMengenAenderung;
		}

		/// <summary>
		/// Verdoppelt Hochkommas, damit ein Wert sicher in einem SQL-String-Literal steht.
		/// </summary>
		/// <param name="strValue"></param>
		/// <returns></returns>
		private static string EscapeSql(string strValue)
		{
			// Null stays null, so string.Format would put an empty literal into the statement.
			if (strValue == null)
				return null;
			return strValue.Replace("'", "''");
		}

		/// <summary>
		/// Writes the list by first deleting every item row of the header and then inserting one
		/// row per list entry. With an empty list, the delete still runs, so all stored items of
		/// the header are removed. A read-only filter copy returns before touching the database.
		/// </summary>
		public void SaveInDB()
		{
			if (IsReadonly)
				return;

			string strSQL = string.Format(CWKLNG.NOWKT("DELETE FROM MengenBewegungsItem WHERE MENGENITEM_BEWEG_ID={0}"), m_BewegId);
			if (CAufgaben.m_IstBarzahler)
				TourenUtils.WriteBarzahlerLog(GetType().Name + ".SaveInDB " + strSQL);
			
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.SQLExecute(strSQL);
			}
			// The null check cannot trigger for the initialised list; the Count check ends the
			// method after the delete.
			if (m_aMengenAenderungDaten == null || m_aMengenAenderungDaten.Count == 0)
				return;

			{
				foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in m_aMengenAenderungDaten)
				{
					strSQL = CWKLNG.NOWKT("INSERT INTO MengenBewegungsItem (MENGENITEM_BEWEG_ID, MENGENITEM_VEID, MENGENITEM_STATUS, MENGENITEM_EINHEIT, ");
					strSQL += CWKLNG.NOWKT("MENGENITEM_MENGE,MENGENITEM_ARTID, MENGENITEM_LFNR) VALUES (");
					// Text values are escaped, and numbers are formatted into the statement
					// directly; the item's own sequence number is stored, so it survives a reload.
					strSQL += string.Format(CWKLNG.NOWKT("{0},'{1}',{2},'{3}',{4},'{5}',{6})"), m_BewegId, EscapeSql(item.strVEID), item.iStatus, EscapeSql(item.MengenEinheit), item.iMenge, EscapeSql(item.strArtNr), item.iLfNr);

					if (CAufgaben.m_IstBarzahler)
						TourenUtils.WriteBarzahlerLog(GetType().Name + ".SaveInDB " + strSQL);
					
					using (CDbCursorSql cursor = new CDbCursorSql())
					{
						cursor.SQLExecute(strSQL);
					}
				}
			}

		}

		

		/// <summary>
		/// Ermittelt die DB-ITEM-ID zum Bewegungsstzattz
		/// </summary>
		/// <param name="iBewegId"></param>
		/// <remarks>Wird benötigt, damit nicht jeder Datensatz insertet und geupdatet wird.</remarks>
		/// <returns></returns>
		private int GetMengenItemID(int iBewegId, string strVEID, int iStatus, string strMengenEinheit)
		{
			// Looks up the first item row with matching header, Versandeinheit, status and unit,
			// and returns -1 if there is none.
			string strSQL = string.Format(CWKLNG.NOWKT("SELECT MENGENITEM_ID FROM MengenBewegungsItem WHERE MENGENITEM_BEWEG_ID={0} AND MENGENITEM_VEID='{1}' AND MENGENITEM_STATUS={2} AND MENGENITEM_EINHEIT='{3}'"), iBewegId, EscapeSql(strVEID), iStatus, EscapeSql(strMengenEinheit));
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.Open(strSQL);
				if (!cursor.MoveFirst())
					return -1;
				return cursor.GetInt(CWKLNG.NOWKT("MENGENITEM_ID"));
			}
		}

		

		/// <summary>
		/// Clears the list and reads every item row of the header. While reading, the counter is
		/// pushed below each stored sequence number: with a counter of 999 and rows numbered 999
		/// and 997, it becomes 998 and then 996. The returned count includes rows that Add then
		/// drops for lack of a Versandeinheit row.
		/// </summary>
		private int LoadItems()
		{
			int iCount = 0;
			m_aMengenAenderungDaten.Clear();
			string strSQL = CWKLNG.NOWKT("SELECT MENGENITEM_ID, MENGENITEM_BEWEG_ID, MENGENITEM_LFNR, MENGENITEM_STATUS, MENGENITEM_MENGE, MENGENITEM_EINHEIT, MENGENITEM_VEID, MENGENITEM_ARTID FROM MengenBewegungsItem ");
			strSQL += string.Format(CWKLNG.NOWKT(" WHERE MENGENITEM_BEWEG_ID={0}"), m_BewegId);
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.Open(strSQL);
				if (!cursor.MoveFirst())
					return iCount;
				do
				{
					int iItemID = cursor.GetInt(CWKLNG.NOWKT("MENGENITEM_ID"));
					int iMenge = cursor.GetInt(CWKLNG.NOWKT("MENGENITEM_MENGE"));
					int iBewegId = cursor.GetInt(CWKLNG.NOWKT("MENGENITEM_BEWEG_ID"));
					string strMengenEinheit = cursor.GetString(CWKLNG.NOWKT("MENGENITEM_EINHEIT"));
					int iStatus = cursor.GetInt(CWKLNG.NOWKT("MENGENITEM_STATUS"));
					int iLfNr = cursor.GetInt(CWKLNG.NOWKT("MENGENITEM_LFNR"));
					// Lowering the counter here, before any new item is added, keeps numbers that
					// Add hands out later distinct from the loaded ones.
					if (iLfNr <= m_LfNr)
						m_LfNr = iLfNr - 1;
					string strVersandeinheitID = cursor.GetString(CWKLNG.NOWKT("MENGENITEM_VEID"));
					string strArtNr = cursor.GetString(CWKLNG.NOWKT("MENGENITEM_ARTID"));
					iCount++;
					Add(iItemID, iMenge, strMengenEinheit, iStatus, iLfNr, strVersandeinheitID, strArtNr);
				}
				while (cursor.MoveNext());
			}
			return iCount;
		}

		/// <summary>
		/// Builds an item from a stored row plus the Versandeinheit data and appends it unchecked.
		/// If no Versandeinheit row matches the ID and this tour position in the direction's
		/// column, the item is silently not added.
		/// </summary>
		private void Add(int iItemID, int iMenge, string strMengenEinheit, int iStatus, int iLfNr, string strVersandeinheitID, string strArtNr)
		{
			// Weitere Information besorgen
			string strSQL = string.Format(CWKLNG.NOWKT("SELECT VE_ANBRUCH,VE_LEERGUT_VERKAUF,VE_LEERGUT_BASIS,VE_PACK_ART,VE_GEBINDE_WERT,VE_GEBINDE_EINHEIT,VE_BARCODE_GESTELL,VE_WAREN_BEZEICHNUNG FROM Versandeinheit WHERE VE_ID='{0}'"), EscapeSql(strVersandeinheitID));
			// Only a positive flag selects the loading column; 0 and the -1 of filter copies
			// select the unloading column.
			if (m_Laden > 0)
				strSQL += string.Format(CWKLNG.NOWKT(" AND VE_ID_TOURPOS_LADEN='{0}'"), EscapeSql(TourPosID));
			else
				strSQL += string.Format(CWKLNG.NOWKT(" AND VE_ID_TOURPOS_ENTLADEN='{0}'"), EscapeSql(TourPosID));
			
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.Open(strSQL);
				if (!cursor.MoveFirst())
					return;
				string warenBez = cursor.GetString(CWKLNG.NOWKT("VE_WAREN_BEZEICHNUNG"));
				string gestell = cursor.GetString(CWKLNG.NOWKT("VE_BARCODE_GESTELL"));
				string gebEinheit = cursor.GetString(CWKLNG.NOWKT("VE_GEBINDE_EINHEIT"));
				int gebWert = cursor.GetInt(CWKLNG.NOWKT("VE_GEBINDE_WERT"));
				string packArt = cursor.GetString(CWKLNG.NOWKT("VE_PACK_ART"));
				string basisAmountID = cursor.GetString(CWKLNG.NOWKT("VE_LEERGUT_BASIS"));
				string saleAmountID = cursor.GetString(CWKLNG.NOWKT("VE_LEERGUT_VERKAUF"));
				int anbruch = cursor.GetInt(CWKLNG.NOWKT("VE_ANBRUCH"));
				AUFTRAG_MENGEN_AENDERUNG_ITEM entry = new AUFTRAG_MENGEN_AENDERUNG_ITEM(iItemID, warenBez, iMenge, strMengenEinheit, iStatus, strVersandeinheitID, strArtNr, 
					gestell, iLfNr, gebEinheit, gebWert, packArt, basisAmountID, saleAmountID, anbruch);
				Add(entry);
			}
		}

		/// <summary>
		/// Fügt eine Mengenänderung hinzu. Gibt es schon einen Eintrag mit gleicher Versandeinheit, Status und Einheit, wird die Menge addiert.
		/// </summary>
		/// <param name="iMenge">Mengen Änderung</param>
		/// <param name="strMengenEinheit">Einheit</param>
		/// <param name="iStatus">Status</param>
		/// <param name="strVersandeinheitID">Eindeutige Versandeinheiten ID</param>
		/// <param name="strArtNr">Artikelnummer</param>
		public void Add(int iMenge, string strMengenEinheit, int iStatus, string strVersandeinheitID, string strArtNr)
		{
			// Any suffix after the last separator is cut off, so an ID written with its sequence
			// number merges with the plain ID.
			if (string.IsNullOrEmpty(strVersandeinheitID))
				return;
			int index;
			if ((index = strVersandeinheitID.LastIndexOf(AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP)) >= 0)
				strVersandeinheitID = strVersandeinheitID.Substring(0, index);
			lock (m_aMengenAenderungDaten)
			{
				foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten)
				{
					// Merge key is Versandeinheit, status and unit; a match only has its quantity
					// changed through AddMenge, and its sequence number stays as it is.
					if (strVersandeinheitID.Equals(aenderung.strVEID) && aenderung.iStatus == iStatus && aenderung.MengenEinheit == strMengenEinheit)
					{
						aenderung.AddMenge(iMenge);
						return;
					}
				}
				// A new item gets ID -1, marking it as not yet stored, and the current counter
				// value, which is then decremented. The counter is decremented even when the
				// Versandeinheit lookup in the called Add finds no row and nothing is added.
				Add(-1, iMenge, strMengenEinheit, iStatus, m_LfNr--, strVersandeinheitID, strArtNr);
			}
		}

		/// <summary>
		/// Prüft, ob die Mengenänderung zur aktuellen TourPos gehört.
		/// </summary>
		/// <param name="aTatsaechlichAngenommen"></param>
		/// <returns></returns>
		public static bool ExistsMengenAenderung(AUFTRAG_MENGEN_AENDERUNG aTatsaechlichAngenommen)
		{
			// Compares with the tour position held in the global setup instance; a null argument
			// gives false.
			return aTatsaechlichAngenommen != null && aTatsaechlichAngenommen.TourPosID == CBcSetup.Instance.m_strTourPosID;
		}

		/// <summary>
		/// Prüft, ob die Mengenänderung zur aktuellen TourPos gehört und die Versandeinheit enthält.
		/// </summary>
		/// <param name="aTatsaechlichAngenommen"></param>
		/// <param name="strVEID"></param>
		/// <returns></returns>
		public static bool ExistsStrVEID(AUFTRAG_MENGEN_AENDERUNG aTatsaechlichAngenommen, string strVEID)
		{
			if (!ExistsMengenAenderung(aTatsaechlichAngenommen))
				return false;
			// Exists ignores any separator suffix, so this matches on the Versandeinheit alone.
			return aTatsaechlichAngenommen.Exists(strVEID);
		}

		private void Add(AUFTRAG_MENGEN_AENDERUNG_ITEM item)
		{
			// Appends the same object without copying or merging; the filter copies use this, so
			// they share items with the list they were made from.
			m_aMengenAenderungDaten.Add(item);
		}

		#endregion

		/// <summary>
		/// Fügt einen MengenÄnderungsdatensatz in der Liste aller geänderter Daten ein. Wichtig für saveChanges.
		/// 
		/// </summary>
		/// <param name="strGestell">Eindeutige Gestellnummer</param>
		/// <param name="strVersandeinheitID">Eindeutige Versandeinheiten ID</param>
		/// <param name="artNr">Artikelnummer</param>
		/// <param name="artBez">Artikelbezeichnung</param>
		/// <param name="iMenge">Mengen Änderung</param>
		/// <param name="strMengenEinheit">Einheit</param>
		/// <param name="gebWert">Gebindewert</param>
		/// <param name="gebEinheit">Gebindeeinheit</param>
		/// <param name="packArt">Packungsart</param>
		/// <param name="iStatus">Status </param>
		/// <param name="strLeergutArtNrGebindeeinheit">Verkauf-Leergutsartikel</param>
		/// <param name="strLeergutArtNrEinheitimGebinde">Basis-Leergutsartikel</param>
		/// <param name="iAnbruch">Ist Anbruch</param>
		private void Add(string strGestell, string strVersandeinheitID, string artNr, string artBez, int iMenge, string strMengenEinheit, int gebWert, string gebEinheit, string packArt, int iStatus, string strLeergutArtNrGebindeeinheit, string strLeergutArtNrEinheitimGebinde, int iAnbruch)
		{
			// Same merge rule as the public Add, but the item is built from the given values
			// without a database query, so it is added even if no Versandeinheit row exists.
			if (string.IsNullOrEmpty(strVersandeinheitID))
				return;
			int index;
			if ((index = strVersandeinheitID.LastIndexOf(AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP)) >= 0)
				strVersandeinheitID = strVersandeinheitID.Substring(0, index);
			lock (m_aMengenAenderungDaten)
			{
				foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten)
				{
					if (strVersandeinheitID.Equals(aenderung.strVEID) && aenderung.iStatus == iStatus && aenderung.MengenEinheit == strMengenEinheit)
					{
						aenderung.AddMenge(iMenge);
						return;
					}
				}
				// The basis empty-goods article is passed in the item's basis position and the
				// sale one after it, in the same order as the Versandeinheit-based Add uses.
				AUFTRAG_MENGEN_AENDERUNG_ITEM entry = new AUFTRAG_MENGEN_AENDERUNG_ITEM(-1, artBez, iMenge, strMengenEinheit, iStatus, strVersandeinheitID, artNr, strGestell, m_LfNr--, gebEinheit, gebWert, packArt, strLeergutArtNrEinheitimGebinde, strLeergutArtNrGebindeeinheit, iAnbruch);
				Add(entry);
			}
		}

		/// <summary>
		/// Dekrementiert die LfNr um die Menge. Wird die negativ, wird der Eintrag gelöscht.
		/// </summary>
		/// <param name="strVersandeinheitID"></param>
		/// <param name="iMenge"></param>
		public void AddLfnr(string strVersandeinheitID, int iMenge)
		{
			// The ID is expected as Versandeinheit, separator and sequence number; without a
			// separator the sequence number is 0, and an ID that starts with the separator is
			// ignored. Only the first item matching both parts is changed, and it is removed if
			// its quantity becomes exactly 0.
			if (string.IsNullOrEmpty(strVersandeinheitID))
				return;
			int index;
			int iLfNr = 0;
			if ((index = strVersandeinheitID.LastIndexOf(AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP)) >= 0)
			{
				if (index == 0)
					return;
				// The text after the separator is trimmed and turned into the sequence number,
				// e.g. ID, separator and 5 gives sequence number 5.
				iLfNr = JalreRio.WkUtil.ToInt(JalreRio.StringUtils.Substring(strVersandeinheitID, index + 1).Trim());
				strVersandeinheitID = strVersandeinheitID.Substring(0, index);
			}
			lock (m_aMengenAenderungDaten)
			{
				foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten)
				{
					if (strVersandeinheitID.Equals(aenderung.strVEID) && aenderung.iLfNr == iLfNr)
					{
						aenderung.AddMenge(iMenge);
						if (aenderung.iMenge == 0)
							m_aMengenAenderungDaten.Remove(aenderung);
						return;
					}
				}
				return;
			}
		}

		/// <summary>
		/// Kopiert alle Items mit der Versandeinheit und geht mengenmäßig als Vorschlag rein. Somit kann man auch Delta erhalten.
		/// </summary>
		/// <param name="strVersandeinheitID"></param>
		/// <param name="iMenge"></param>
		/// <param name="iStatus"></param>
		public void Update(string strVersandeinheitID, int iMenge, int iStatus)
		{
			// Finds the item by Versandeinheit and sequence number with the same parsing as
			// AddLfnr, sets quantity and status through SetMenge, and moves the item to the end of
			// the list; nothing happens if no item matches.
			if (string.IsNullOrEmpty(strVersandeinheitID))
				return;
			int index;
			int iLfNr = 0;
			if ((index = strVersandeinheitID.LastIndexOf(AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP)) >= 0)
			{
				if (index == 0)
					return;
				iLfNr = JalreRio.WkUtil.ToInt(JalreRio.StringUtils.Substring(strVersandeinheitID, index + 1).Trim());
				strVersandeinheitID = strVersandeinheitID.Substring(0, index);
			}
			lock (m_aMengenAenderungDaten)
			{
				AUFTRAG_MENGEN_AENDERUNG_ITEM newEntry = null;
				// The loop runs over a copy, so the item can be removed from the live list inside
				// it.
				foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten.ToArray())
				{
					if (strVersandeinheitID.Equals(aenderung.strVEID) && aenderung.iLfNr == iLfNr)
					{
						newEntry = aenderung;
						m_aMengenAenderungDaten.Remove(aenderung);
						break;
					}
				}
				if (newEntry == null)
					return;
				newEntry.SetMenge(iMenge, iStatus);
				// Re-adding changes only the position of the item in the list; SortedArray orders
				// by ID and pack type, not by this position.
				m_aMengenAenderungDaten.Add(newEntry);
			}
		}

		/// <summary>
		/// Prüft ob eine Versandeinheit mit ID vorhanden ist.
		/// </summary>
		/// <param name="strVersandeinheitID">Eindeutige Versandeinheiten ID</param>
		/// <returns></returns>
		public bool Exists(string strVersandeinheitID)
		{
			// Matches on the Versandeinheit alone, after cutting off any separator suffix,
			// regardless of status, unit or sequence number.
			if (string.IsNullOrEmpty(strVersandeinheitID))
				return false;
			int index;
			if ((index = strVersandeinheitID.LastIndexOf(AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP)) >= 0)
				strVersandeinheitID = strVersandeinheitID.Substring(0, index);
			lock (m_aMengenAenderungDaten)
			{
				foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten)
				{
					if (strVersandeinheitID.Equals(aenderung.strVEID))
						return true;
				}
			}
			return false;
		}



		/// <summary>
		/// The separator suffix is cut off and ignored; the sequence number comes from the second
		/// argument instead.
		/// </summary>
		public bool Exists(string strVersandeinheitID, int lfnr)
		{
			if (string.IsNullOrEmpty(strVersandeinheitID))
				return false;
			int index;
			if ((index = strVersandeinheitID.LastIndexOf(AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP)) >= 0)
				strVersandeinheitID = strVersandeinheitID.Substring(0, index);
			lock (m_aMengenAenderungDaten)
			{
				foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten)
				{
					if (strVersandeinheitID.Equals(aenderung.strVEID) && aenderung.iLfNr == lfnr)
						return true;
				}
			}
			return false;
		}



		/// <summary>
		/// Prüft ob eine Versandeinheitsdatensatz mit LfNr vorhanden ist.
		/// </summary>
		/// <param name="strVersandeinheitId">Eindeutige Versandeinheiten Id mit LfNr</param>
		/// <param name="packArt">PackArt</param>
		/// <returns></returns>
		public bool ExistsLfnr(string strVersandeinheitId, string packArt)
		{
			// Needs both a non-empty Versandeinheit and a separator suffix, otherwise false. An
			// empty or null pack type matches any item; a given one must equal the item's pack
			// type.
			if (string.IsNullOrEmpty(strVersandeinheitId))
				return false;
			int index;
			if ((index = strVersandeinheitId.LastIndexOf(AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP)) <= 0)
				return false;
			string strVersandeinheitID = strVersandeinheitId.Substring(0, index);
			int iLfNr = JalreRio.WkUtil.ToInt(JalreRio.StringUtils.Substring(strVersandeinheitId, index + 1).Trim());
			lock (m_aMengenAenderungDaten)
			{
				foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten)
				{
					if (string.IsNullOrEmpty(packArt) || (packArt == aenderung.packArt))
					{
						if (strVersandeinheitID.Equals(aenderung.strVEID) && aenderung.iLfNr == iLfNr)
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Holt mit der VersandeinheitId den Eintrag.
		/// </summary>
		/// <param name="strVersandeinheitId">Eindeutige Versandeinheiten Id</param>
		/// <returns></returns>
		public AUFTRAG_MENGEN_AENDERUNG_ITEM Get(string strVersandeinheitId)
		{
			// Returns null when the ID has no separator suffix, so a plain Versandeinheit ID never
			// finds an item here.
			if (string.IsNullOrEmpty(strVersandeinheitId))
				return null;
			int index;
			string strVersandeinheitID;
			if ((index = strVersandeinheitId.LastIndexOf(AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP)) >= 0)
				strVersandeinheitID = strVersandeinheitId.Substring(0, index);
			else
				return null;
			int iLfNr = JalreRio.WkUtil.ToInt(JalreRio.StringUtils.Substring(strVersandeinheitId, index + 1).Trim());
			lock (m_aMengenAenderungDaten)
			{
				foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten)
				{
					if (strVersandeinheitID.Equals(aenderung.strVEID) && aenderung.iLfNr == iLfNr)
						return aenderung;
				}
			}
			return null;
		}

		/// <summary>
		/// Checks the rack number on every item, with no ID parsing.
		/// </summary>
		public bool ExistsGestell(string strGestell)
		{
			if (string.IsNullOrEmpty(strGestell))
				return false;
			lock (m_aMengenAenderungDaten)
			{
				foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten)
				{
					if (strGestell.Equals(aenderung.strGestell))
						return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Löscht ein konkreter Eintrag mit Priority.
		/// </summary>
		/// <param name="strVersandeinheitId"></param>
		/// <returns>true: der Eintrag wurde gelöscht, false: war nicht vorhanden.</returns>
		public bool DeleteLfnr(string strVersandeinheitId)
		{
			// Unlike Delete, this removes the stored row at once, by sequence number and header
			// ID, before removing the first matching item from the list.
			if (string.IsNullOrEmpty(strVersandeinheitId))
				return false;
			int index;
			if ((index = strVersandeinheitId.LastIndexOf(AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP)) <= 0)
				return false;
			string strVersandeinheitID = strVersandeinheitId.Substring(0, index);
			int iLfNr = JalreRio.WkUtil.ToInt(JalreRio.StringUtils.Substring(strVersandeinheitId, index + 1).Trim());
			lock (m_aMengenAenderungDaten)
			{
				foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten)
				{
					if (strVersandeinheitID.Equals(aenderung.strVEID) && aenderung.iLfNr == iLfNr)
					{
						// löschung bewegungsitem
						string delstr = String.Format(CWKLNG.NOWKT("DELETE FROM MengenBewegungsItem WHERE MENGENITEM_LFNR={0} AND MENGENITEM_BEWEG_ID={1}"), aenderung.iLfNr, m_BewegId);
						using (CDbCursorSql delcursor = new CDbCursorSql())
						{
							delcursor.SQLExecute(delstr);
						}

						m_aMengenAenderungDaten.Remove(aenderung);
						return true;
					}
						
				}
			}
			return false;
		}

		/// <summary>
		/// Löscht alle Infos, mit der VEID übereinstimmen.
		/// </summary>
		/// <param name="strVersandeinheitId">Eindeutige Versandeinheiten ID</param>
		/// <returns>true: der Eintrag wurde gelöscht, false: war nicht vorhanden.</returns>
		public bool Delete(string strVersandeinheitId)
		{
			// Removes every item of the Versandeinheit from the list only; the stored rows
			// disappear on the next SaveInDB. An ID that begins with the separator is compared
			// unchanged.
			if (string.IsNullOrEmpty(strVersandeinheitId))
				return false;
			int index;
			string strVersandeinheitID = strVersandeinheitId;
			if ((index = strVersandeinheitId.LastIndexOf(AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP)) > 0)
				strVersandeinheitID = strVersandeinheitId.Substring(0, index);
			bool bExists = false;
			lock (m_aMengenAenderungDaten)
			{
				// The loop runs over a copy because matches are removed from the live list while
				// it continues.
				foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten.ToArray())
				{
					if (strVersandeinheitID.Equals(aenderung.strVEID))
					{
						m_aMengenAenderungDaten.Remove(aenderung);
						bExists = true;
					}
				}
			}
			return bExists;
		}

		#region accessors
		/// <summary>
		/// Einfache Menge für eine Versandeinheit ohne Status. Sollte es für Gebinde ungleich Einzelstück, wird es umgerechnet.
		/// </summary>
		/// <param name="strVersandeinheitID">Eindeutige Versandeinheiten ID</param>
		/// <returns>Summe als int</returns>
		public int Amount(string strVersandeinheitID)
		{
			// Sums the quantities of all items of the Versandeinheit, converting where the item's
			// unit equals its container unit: 3 in a container unit with container value 12 counts
			// as 36, while 5 in another unit counts as 5.
			if (string.IsNullOrEmpty(strVersandeinheitID))
				return 0;
			int index;
			if ((index = strVersandeinheitID.LastIndexOf(AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP)) >= 0)
				strVersandeinheitID = strVersandeinheitID.Substring(0, index);
			int iMenge = 0;
			lock (m_aMengenAenderungDaten)
			{
				int x;
				foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten)
				{
					x = 0;
					if (strVersandeinheitID.Equals(aenderung.strVEID))
					{
						if (!string.IsNullOrEmpty(aenderung.MengenEinheit) && aenderung.MengenEinheit == aenderung.gebEinheit)
						{
							x = aenderung.iMenge * aenderung.gebWert;
						}
						else
						{
							x = aenderung.iMenge;
						}
						iMenge += x;
					}
				}
			}
			return iMenge;
		}

		/// <summary>
		/// Liefert die Gesamte Menge mit umgerchenet. 
		/// </summary>
		/// <returns></returns>
		public int Amount()
		{
			// Sums the converted quantities of all items; without an empty check on the unit, an
			// item whose unit and container unit are both null or both empty is also multiplied by
			// its container value.
			int iMenge = 0;
			lock (m_aMengenAenderungDaten)
			{
				foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten)
				{
					if (aenderung.MengenEinheit == aenderung.gebEinheit)
					{
						iMenge += aenderung.iMenge * aenderung.gebWert;
					}
					else
					{
						iMenge += aenderung.iMenge;
					}
				}
			}
			return iMenge;
		}

		/// <summary>
		/// Returns a read-only copy holding the matching items, or null when none match. IDs
		/// recognised by IsGeneratedByWriteSA30 are split at the last '-', and items whose
		/// Versandeinheit starts with the front part and whose sequence number equals the rest are
		/// taken; any other ID has its separator suffix cut off and must match exactly.
		/// </summary>
		public AUFTRAG_MENGEN_AENDERUNG FilterVEID(string strVersandeinheitID)
		{
			if (string.IsNullOrEmpty(strVersandeinheitID))
				return null;
			int index;
			AUFTRAG_MENGEN_AENDERUNG filtered = null;
			if (TourenUtils.IsGeneratedByWriteSA30(strVersandeinheitID))
			{
				if ((index = strVersandeinheitID.LastIndexOf('-')) < 0)
					return filtered;
				// The part after the last '-' is converted without trimming, unlike the separator
				// parsing elsewhere.
				int iLfNr = JalreRio.WkUtil.ToInt(strVersandeinheitID.Substring(index + 1));
				strVersandeinheitID = strVersandeinheitID.Substring(0, index);
				foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten)
				{
					if (aenderung.strVEID.StartsWith(strVersandeinheitID) && aenderung.iLfNr == iLfNr)
					{
						if (filtered == null)
						{
                            // The copy is created only at the first match, which is why the method
                            // can return null.
                            filtered = new AUFTRAG_MENGEN_AENDERUNG(TourID, TourPosID, m_LfNr);
							filtered.IsReadonly = true;
						}
						filtered.Add(aenderung);
					}
				}
				return filtered;
			}
			if ((index = strVersandeinheitID.LastIndexOf(AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP)) >= 0)
				strVersandeinheitID = strVersandeinheitID.Substring(0, index);
			foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten)
			{
				if (strVersandeinheitID.Equals(aenderung.strVEID))
				{
					if (filtered == null)
					{
                        filtered = new AUFTRAG_MENGEN_AENDERUNG(TourID, TourPosID, m_LfNr);
						filtered.IsReadonly = true;
					}
					filtered.Add(aenderung);
				}
			}
			return filtered;
		}

		/// <summary>
		/// Filtert alle Einträge mit der GestellID.
		/// </summary>
		/// <param name="strGestell">Eindeutige gestell ID</param>
		/// <returns>Liefert aus MengenÄnderungsdaten ein Ergebnis</returns>
		public AUFTRAG_MENGEN_AENDERUNG FilterGestell(string strGestell)
		{
			if (string.IsNullOrEmpty(strGestell))
				return null;
            // The copy is created before the loop, so this returns an empty copy instead of null
            // when no rack number matches; the items remain shared with this instance.
            AUFTRAG_MENGEN_AENDERUNG filtered = new AUFTRAG_MENGEN_AENDERUNG(TourID, TourPosID, m_LfNr);
			filtered.IsReadonly = true;
			foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten)
			{
				if (strGestell.Equals(aenderung.strGestell))
				{
					filtered.Add(aenderung);
				}
			}
			return filtered;
		}

		/// <summary>
		/// Liefert aus MengenÄnderungsdaten ein Ergebnis, gefiltert nach Artikelnummer.
		/// </summary>
		/// <param name="strArtNr">Eindeutige Artikelnummer</param>
		/// <returns></returns>
		public AUFTRAG_MENGEN_AENDERUNG FilterArtNr(string strArtNr)
		{
			if (string.IsNullOrEmpty(strArtNr))
				return null;
            // Like FilterGestell, this gives an empty copy rather than null when no article number
            // matches.
            AUFTRAG_MENGEN_AENDERUNG filtered = new AUFTRAG_MENGEN_AENDERUNG(TourID, TourPosID, m_LfNr);
			filtered.IsReadonly = true;
			foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aenderung in m_aMengenAenderungDaten)
			{
				if (strArtNr.Equals(aenderung.strArtNr))
				{
					filtered.Add(aenderung);
				}
			}
			return filtered;
		}

		/// <summary>
		/// Liefert alle VEID in sortierter Reihenfolge für alle Einträge mit Menge != 0.
		/// </summary>
		/// <returns></returns>
		public List<string> GetVersandeinheiten()
		{
			// Taken from the sorted copy, so the IDs come in ascending order; each appears once,
			// and IDs whose items all have quantity 0 are left out.
			List<string> list = new List<string>();
			foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in SortedArray)
			{
				if (item.iMenge != 0 && !list.Contains(item.strVEID))
					list.Add(item.strVEID);
			}
			return list;
		}

        /// <summary>
        /// Hands out the live list itself, so changes through it bypass the lock and the merge
        /// rules of Add.
        /// </summary>
        public List<AUFTRAG_MENGEN_AENDERUNG_ITEM> Daten
        {
			get { return m_aMengenAenderungDaten; }
        }

		public int Count
		{
			get { return m_aMengenAenderungDaten.Count; }
		}

		/// <summary>
		/// Returns the same live list as Daten.
		/// </summary>
		public List<AUFTRAG_MENGEN_AENDERUNG_ITEM> Entries
		{
			get { return m_aMengenAenderungDaten; }
		}

		/// <summary>
		/// Liefert ein existierendes Feld nach  VEID und Pack-Art sortiert.
		/// </summary>
		public AUFTRAG_MENGEN_AENDERUNG_ITEM[] SortedArray
		{
			get
			{
				// The items are copied into a new array before sorting, so the list order stays as
				// it is.
				AUFTRAG_MENGEN_AENDERUNG_ITEM[] entries = new AUFTRAG_MENGEN_AENDERUNG_ITEM[m_aMengenAenderungDaten.Count];
				for (int i = 0; i < entries.Length; i++)
					entries[i] = m_aMengenAenderungDaten[i];
				Comparer comparer = new Comparer();
                Array.Sort(entries, comparer);
				return entries;
			}
		}

		/// <summary>
		/// Reading the property has a side effect: each read returns the current counter and lowers
		/// it by one, so two reads give e.g. 996 and then 995.
		/// </summary>
		public int NextLfNr
		{
			get
			{
				return m_LfNr--;
			}
		}

		public string TourID { get; private set; }

		public string TourPosID { get; private set; }

		/// <summary>
		/// Sorts by Versandeinheit ascending and, for equal IDs, by pack type descending, since x
		/// and y are swapped in the second compare.
		/// </summary>
		private class Comparer : IComparer<AUFTRAG_MENGEN_AENDERUNG_ITEM>
		{
			public Comparer()
			{
			}
			public int Compare(AUFTRAG_MENGEN_AENDERUNG_ITEM x, AUFTRAG_MENGEN_AENDERUNG_ITEM y)
			{
				int index;
				if ((index = string.Compare(x.strVEID, y.strVEID)) != 0)
					return index;
				return string.Compare(y.packArt, x.packArt);
			}
		}
		#endregion
	}
}
