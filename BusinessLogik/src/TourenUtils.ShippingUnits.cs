/*
 * Reads shipping-unit rows from the Versandeinheit table, alone or joined with Tourstation, and
 * turns them into remarks, amounts, counts, existence flags and display lists for loading and
 * unloading at a tour stop. Each query is built by string formatting, with every caller-supplied
 * value first passed through EscapeSqlLiteral, then read through a CDbCursorSql walked with
 * MoveFirst and MoveNext. A bLaden flag picks the loading columns and the VE_ID_TOURPOS_LADEN
 * link, or their unloading counterparts. Several results also depend on INI_Ablauf session
 * settings, chiefly the company value under Allgemein/Firma. GetLadenSortDaten and
 * GetEntladenSortDaten ask GestellIstGemischt whether a rack mixes assortments, and if so show a
 * fixed CWKLNG.WKT_ text instead of the assortment name.
 */
using System.Collections;
using System.Collections.Generic;

namespace BusinessLogik
{
	public partial class TourenUtils
	{
		/// <summary>
		/// Doubles each single quote so the value cannot end the quoted SQL literal it is formatted
		/// into; for example O'Neil becomes O''Neil. A null input yields null, which string.Format
		/// then inserts as empty text.
		/// </summary>
		private static string EscapeSqlLiteral(string value)
		{
			return value?.Replace("'", "''");
		}

		/// <summary>
		/// Returns the loading or unloading remark of one unit, but only if that unit is linked to
		/// the stop held in CBcSetup.Instance.m_strTourPosID for the chosen direction; otherwise
		/// the result stays empty.
		/// </summary>
		public static string GetVEBemerkung(string strVEID, bool bLaden)
		{
			string result = "";
			string strStmt;
			string strWhere;
			if (bLaden)
			{
				strStmt = PrabordDB.CWKLNG.NOWKT("SELECT VE_LADEN_BEMERKUNG FROM Versandeinheit ");
				// The second condition ties the lookup to the current setup stop, so a unit
				// belonging to another stop yields no row.
				strWhere = string.Format(PrabordDB.CWKLNG.NOWKT("WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"), EscapeSqlLiteral(strVEID), EscapeSqlLiteral(CBcSetup.Instance.m_strTourPosID));
			}
			else
			{
				strStmt = PrabordDB.CWKLNG.NOWKT("SELECT VE_ENTLADEN_BEMERKUNG FROM Versandeinheit ");
				strWhere = string.Format(PrabordDB.CWKLNG.NOWKT("WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), EscapeSqlLiteral(strVEID), EscapeSqlLiteral(CBcSetup.Instance.m_strTourPosID));
			}
			// The WHERE text begins right after the trailing space of the SELECT text, which keeps
			// the statement well formed.
			strStmt += strWhere;
			CDbCursorSql cDbCursorSql = new CDbCursorSql();
			cDbCursorSql.Open(strStmt);
			if (cDbCursorSql.MoveFirst())
			{
				// The column read must match the one selected above, so the same bLaden test is
				// repeated here.
				if (bLaden)
				{
					result = cDbCursorSql.GetString(PrabordDB.CWKLNG.NOWKT("VE_LADEN_BEMERKUNG"));
				}
				else
				{
					result = cDbCursorSql.GetString(PrabordDB.CWKLNG.NOWKT("VE_ENTLADEN_BEMERKUNG"));
				}
			}
			return result;
		}

		/// <summary>
		/// Both out values are set to zero before the query, so callers get defined amounts even
		/// when the unit has no row.
		/// </summary>
		public static void GetInkassoBetrag(string strVEID, out double dInkassoBetrag, out double dInkassoBetragErhalten)
		{
			dInkassoBetrag = 0.0;
			dInkassoBetragErhalten = 0.0;
			string strStmt = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_INKASSO, VE_INKASSO_ERHALTEN FROM Versandeinheit WHERE VE_ID = '{0}'"), EscapeSqlLiteral(strVEID));
			using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
			{
				cDbCursorSql.Open(strStmt);
				if (!cDbCursorSql.MoveFirst())
				{
					return;
				}
				dInkassoBetrag = cDbCursorSql.GetDouble(PrabordDB.CWKLNG.NOWKT("VE_INKASSO"));
				dInkassoBetragErhalten = cDbCursorSql.GetDouble(PrabordDB.CWKLNG.NOWKT("VE_INKASSO_ERHALTEN"));
			}
		}

		/// <summary>
		/// Returns the loading note of a unit with surrounding whitespace removed, or an empty
		/// string when no row matches.
		/// </summary>
		public static string GetHinweisLaden(string strVEID)
		{
			string strHinweis = "";
			string strStmt = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_HINWEIS_LADEN FROM Versandeinheit WHERE VE_ID = '{0}'"), EscapeSqlLiteral(strVEID));
			using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
			{
				cDbCursorSql.Open(strStmt);
				if (cDbCursorSql.MoveFirst())
				{
					strHinweis = cDbCursorSql.GetString(PrabordDB.CWKLNG.NOWKT("VE_HINWEIS_LADEN"));
				}
			}
			return strHinweis.Trim();
		}

		/// <summary>
		/// Same as GetHinweisLaden, but reads the unloading note column.
		/// </summary>
		public static string GetHinweisEntladen(string strVEID)
		{
			string strHinweis = "";
			string strStmt = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_HINWEIS_ENTLADEN FROM Versandeinheit WHERE VE_ID = '{0}'"), EscapeSqlLiteral(strVEID));
			using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
			{
				cDbCursorSql.Open(strStmt);
				if (cDbCursorSql.MoveFirst())
				{
					strHinweis = cDbCursorSql.GetString(PrabordDB.CWKLNG.NOWKT("VE_HINWEIS_ENTLADEN"));
				}
			}
			return strHinweis.Trim();
		}

		/// <summary>
		/// Decides whether a photo is required for the unit in the given direction. The mode stays
		/// "0" (no photo) when the ID is empty, when the Bilder/FotoFunktionen setting is "0", or
		/// when the unit has no row.
		/// </summary>
		public static bool FotoZuAuftragNotwendig(string strVEID, bool bLaden)
		{
			string strFotoModus = CWKLNG.NOWKT("0");
			if (!string.IsNullOrEmpty(strVEID) && !(WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Bilder"), CWKLNG.NOWKT("FotoFunktionen"), CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("0")))
			{
				string strStmt = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_FOTO_MODUS FROM Versandeinheit WHERE VE_ID = '{0}'"), EscapeSqlLiteral(strVEID));
				using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
				{
					cDbCursorSql.Open(strStmt);
					if (cDbCursorSql.MoveFirst())
					{
						strFotoModus = cDbCursorSql.GetString(PrabordDB.CWKLNG.NOWKT("VE_FOTO_MODUS"));
					}
				}
			}
			// Mode "0" needs no photo; "1" needs one only when loading, "2" only when unloading,
			// and "3" in both directions. For example, mode "2" with bLaden true passes neither
			// test below and returns false.
			if (strFotoModus == CWKLNG.NOWKT("0"))
			{
				return false;
			}
			if ((bLaden && strFotoModus == CWKLNG.NOWKT("1")) || strFotoModus == CWKLNG.NOWKT("3"))
			{
				return true;
			}
			if ((!bLaden && strFotoModus == CWKLNG.NOWKT("2")) || strFotoModus == CWKLNG.NOWKT("3"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// True only when the configured company matches one particular value and at least one unit
		/// loaded or unloaded at the stop has VE_KENNZEICHEN3 = 1. LIMIT 1 stops the database after
		/// the first match.
		/// </summary>
		public static bool WertsendungExists(string strTourPosID)
		{
			if (string.IsNullOrEmpty(strTourPosID))
			{
				return false;
			}
			if (!(WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO")))
			{
				return false;
			}
			string strStmt = string.Format(CWKLNG.NOWKT("SELECT VE_ID FROM Versandeinheit WHERE VE_KENNZEICHEN3 = 1 AND (VE_ID_TOURPOS_ENTLADEN = '{0}' OR VE_ID_TOURPOS_LADEN = '{0}') LIMIT 1"), EscapeSqlLiteral(strTourPosID));
			using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
			{
				cDbCursorSql.Open(strStmt);
				if (cDbCursorSql.MoveFirst())
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// The checks run in a fixed order: empty stop ID, the LademittelLeergut/Dienstleistung
		/// setting being 0, or IstLager reporting true each return false before the database is
		/// read.
		/// </summary>
		public static bool DienstleistungenErfassen(string strTourPosID)
		{
			if (string.IsNullOrEmpty(strTourPosID))
			{
				return false;
			}
			if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("LademittelLeergut"), CWKLNG.NOWKT("Dienstleistung"), 0) == 0)
			{
				return false;
			}
			if (IstLager(strTourPosID))
			{
				return false;
			}
			// For this configured company, services are always captured once the checks above have
			// passed, without looking at the units.
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("OBTANO"))
			{
				return true;
			}
			// The stop may be the loading or the unloading stop. The loop below returns true at
			// the first unit whose VE_KENNZEICHEN3 is 1 and false if none qualifies.
			string strStmt = string.Format(CWKLNG.NOWKT("SELECT VE_KENNZEICHEN3 FROM Versandeinheit WHERE (VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{0}') "), EscapeSqlLiteral(strTourPosID));
			using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
			{
				cDbCursorSql.Open(strStmt);
				if (cDbCursorSql.MoveFirst())
				{
					do
					{
						if (cDbCursorSql.GetInt(CWKLNG.NOWKT("VE_KENNZEICHEN3")) == 1)
						{
							return true;
						}
					}
					while (cDbCursorSql.MoveNext());
				}
			}
			return false;
		}

		/// <summary>
		/// Counts the units of a stop in the chosen direction. SQL COUNT of a column counts only
		/// rows where that status is not NULL, so units with a NULL status are left out. Returns 0
		/// if the cursor yields no row.
		/// </summary>
		public static int GetAnzahlAlleVersandeinheiten(bool bLaden, string strTourposId)
		{
			string strStmt;
			if (bLaden)
			{
				strStmt = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT COUNT(VE_LADEN_STATUS) AS ITEM_COUNT FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}'"), EscapeSqlLiteral(strTourposId));
			}
			else
			{
				strStmt = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT COUNT(VE_ENTLADEN_STATUS) AS ITEM_COUNT FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}'"), EscapeSqlLiteral(strTourposId));
			}
			using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
			{
				cDbCursorSql.Open(strStmt);
				if (!cDbCursorSql.MoveFirst())
				{
					return 0;
				}
				return cDbCursorSql.GetInt(CWKLNG.NOWKT("ITEM_COUNT"));
			}
		}

		/// <summary>
		/// Only row presence matters here: MoveFirst reports whether the stop has any unit as
		/// loading or unloading stop.
		/// </summary>
		public static bool ExistVersandeinheiten(string strTourposId)
		{
			string strStmt = string.Format(CWKLNG.NOWKT("SELECT VE_LADEN_STATUS FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{0}' LIMIT 1"), EscapeSqlLiteral(strTourposId));
			using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
			{
				cDbCursorSql.Open(strStmt);
				return cDbCursorSql.MoveFirst();
			}
		}

		/// <summary>
		/// True when at least one unit has this stop as its unloading stop. The selected column is
		/// irrelevant; only whether a row exists counts.
		/// </summary>
		public static bool ExistEntladeVersandeinheiten(string strTourposId)
		{
			string strStmt = string.Format(CWKLNG.NOWKT("SELECT VE_LADEN_STATUS FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' LIMIT 1"), EscapeSqlLiteral(strTourposId));
			using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
			{
				cDbCursorSql.Open(strStmt);
				return cDbCursorSql.MoveFirst();
			}
		}

		/// <summary>
		/// True when at least one unit has this stop as its loading stop.
		/// </summary>
		public static bool ExistLadeVersandeinheiten(string strTourposId)
		{
			string strStmt = string.Format(CWKLNG.NOWKT("SELECT VE_LADEN_STATUS FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' LIMIT 1"), EscapeSqlLiteral(strTourposId));
			using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
			{
				cDbCursorSql.Open(strStmt);
				return cDbCursorSql.MoveFirst();
			}
		}

		/// <summary>
		/// Counts units still open ('000' or '0' status) at a stop. When aRetouren holds entries
		/// for this same stop, the result is recomputed per unit, counting only units whose
		/// quantity exceeds their recorded returns.
		/// </summary>
		public static int GetAnzahlOffeneVersandeinheiten(bool bLaden, string strTourposId, AUFTRAG_MENGEN_AENDERUNG aRetouren)
		{
			string strStmt;
			if (bLaden)
			{
				// The loading variant joins Tourstation on the unloading stop, so only units whose
				// unloading stop exists there are counted.
				strStmt = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT COUNT(VE_LADEN_STATUS) AS ITEM_COUNT FROM Versandeinheit, Tourstation WHERE Versandeinheit.VE_ID_TOURPOS_ENTLADEN = Tourstation.TOURPOS_ID AND (VE_LADEN_STATUS='000' OR VE_LADEN_STATUS='0') AND VE_ID_TOURPOS_LADEN =  '{0}'"), EscapeSqlLiteral(strTourposId));
			}
			else
			{
				strStmt = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT COUNT(VE_ENTLADEN_STATUS) AS ITEM_COUNT FROM Versandeinheit WHERE (VE_ENTLADEN_STATUS='000' OR VE_ENTLADEN_STATUS='0') AND VE_ID_TOURPOS_ENTLADEN = '{0}'"), EscapeSqlLiteral(strTourposId));
			}
			int iAnzahl = 0;
			using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
			{
				cDbCursorSql.Open(strStmt);
				if (!cDbCursorSql.MoveFirst())
				{
					return 0;
				}
				iAnzahl = cDbCursorSql.GetInt(CWKLNG.NOWKT("ITEM_COUNT"));
				// With no open units the returns are not consulted at all.
				if (iAnzahl == 0)
				{
					return 0;
				}
			}
			// Returns recorded for a different stop, or no returns at all, leave the plain open
			// count unchanged.
			if (aRetouren == null || aRetouren.Count == 0 || aRetouren.TourPosID != strTourposId)
			{
				return iAnzahl;
			}
			if (bLaden)
			{
				// The quantity is VE_PACK_ANZ when VE_ANBRUCH is '1', otherwise VE_GEBINDE_ANZ.
				// This query lists every unit of the stop, not only the open ones, and ORDER BY
				// VE_ID keeps rows of one unit adjacent for the grouping loop.
				strStmt = string.Format(CWKLNG.NOWKT("SELECT VE_ID,(CASE WHEN VE_ANBRUCH='1' THEN  VE_PACK_ANZ ELSE VE_GEBINDE_ANZ END) AS ANZAHL FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' ORDER BY VE_ID"), EscapeSqlLiteral(strTourposId));
			}
			else
			{
				strStmt = string.Format(CWKLNG.NOWKT("SELECT VE_ID,(CASE WHEN VE_ANBRUCH='1' THEN  VE_PACK_ANZ ELSE VE_GEBINDE_ANZ END) AS ANZAHL FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' ORDER BY VE_ID"), EscapeSqlLiteral(strTourposId));
			}
			iAnzahl = 0;
			using (CDbCursorSql cDbCursorSql2 = new CDbCursorSql())
			{
				cDbCursorSql2.Open(strStmt);
				if (!cDbCursorSql2.MoveFirst())
				{
					return 0;
				}
				// Seeding the previous ID with the first row's ID makes the first row fall into
				// the accumulating branch instead of closing an empty group.
				string strVeIdVorher = cDbCursorSql2.GetString(CWKLNG.NOWKT("VE_ID"));
				string strVeId = null;
				int iMenge = 0;
				int iRetouren = 0;
				do
				{
					strVeId = cDbCursorSql2.GetString(CWKLNG.NOWKT("VE_ID"));
					// A continue inside a do-while still runs the MoveNext condition, so rows of
					// the same unit keep adding quantity and returns.
					if (strVeId == strVeIdVorher)
					{
						iMenge += global::JalreRio.WkUtil.ToInt(cDbCursorSql2.GetString(PrabordDB.CWKLNG.NOWKT("ANZAHL")));
						iRetouren += aRetouren.Amount(strVeId);
						continue;
					}
					// On a new ID the finished group is judged, then its totals restart from the
					// current row. For example, unit A with quantity 5 and returns 5 is not
					// counted, while unit B with quantity 3 and returns 1 adds one.
					strVeIdVorher = strVeId;
					if (iMenge > iRetouren)
					{
						iAnzahl++;
					}
					iMenge = global::JalreRio.WkUtil.ToInt(cDbCursorSql2.GetString(PrabordDB.CWKLNG.NOWKT("ANZAHL")));
					iRetouren = aRetouren.Amount(strVeId);
				}
				while (cDbCursorSql2.MoveNext());
				// The last group is never followed by a new ID inside the loop, so it is judged
				// here.
				if (iMenge > iRetouren)
				{
					iAnzahl++;
				}
			}
			return iAnzahl;
		}

		/// <summary>
		/// Same open-status filter and same Tourstation join as the first count in
		/// GetAnzahlOffeneVersandeinheiten, but LIMIT 1 stops at the first open unit.
		/// </summary>
		public static bool ExistOffeneVersandeinheiten(bool bLaden, string strTourposId)
		{
			string strStmt;
			if (bLaden)
			{
				strStmt = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_LADEN_STATUS FROM Versandeinheit, Tourstation WHERE Versandeinheit.VE_ID_TOURPOS_ENTLADEN = Tourstation.TOURPOS_ID AND (VE_LADEN_STATUS='000' OR VE_LADEN_STATUS='0') AND VE_ID_TOURPOS_LADEN =  '{0}' LIMIT 1"), EscapeSqlLiteral(strTourposId));
			}
			else
			{
				strStmt = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ENTLADEN_STATUS FROM Versandeinheit WHERE (VE_ENTLADEN_STATUS='000' OR VE_ENTLADEN_STATUS='0') AND VE_ID_TOURPOS_ENTLADEN = '{0}' LIMIT 1"), EscapeSqlLiteral(strTourposId));
			}
			using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
			{
				cDbCursorSql.Open(strStmt);
				return cDbCursorSql.MoveFirst();
			}
		}

		/// <summary>
		/// Returns each distinct rack barcode used by the stop's units in the chosen direction.
		/// Null or empty barcodes, meaning units not on a rack, are skipped, so the list can be
		/// empty.
		/// </summary>
		public static List<string> GetSammelBarcodes(bool bLaden, string strTourposId)
		{
			List<string> list = new List<string>();
			string strStmt;
			if (bLaden)
			{
				strStmt = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT DISTINCT VE_BARCODE_GESTELL FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' "), EscapeSqlLiteral(strTourposId));
			}
			else
			{
				strStmt = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT DISTINCT VE_BARCODE_GESTELL FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' "), EscapeSqlLiteral(strTourposId));
			}
			using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
			{
				cDbCursorSql.Open(strStmt);
				if (cDbCursorSql.MoveFirst())
				{
					do
					{
						string barcode = cDbCursorSql.GetString(CWKLNG.NOWKT("VE_BARCODE_GESTELL"));
						if (!string.IsNullOrEmpty(barcode))
						{
							list.Add(barcode);
						}
					}
					while (cDbCursorSql.MoveNext());
				}
			}
			return list;
		}

		/// <summary>
		/// Builds the unloading display list for a stop, with one entry per run of consecutive rows
		/// sharing an order number. A unit without an order number uses its own unit ID as the key
		/// instead.
		/// </summary>
		public static List<DB_ENTLADEN_SORT_DATEN> GetEntladenSortDaten(string strTourposId, CEntladen.AnzeigeModusListe eAnzeigeModusListe)
		{
			List<DB_ENTLADEN_SORT_DATEN> list = new List<DB_ENTLADEN_SORT_DATEN>();
			string strStmt = PrabordDB.CWKLNG.NOWKT("SELECT VE_ORGAUNR, VE_BARCODE, VE_ID, VE_ENTLADEN_STATUS, VE_SORTIMENT_ID, VE_ORGAUNR, TOURPOS_LFNR, TOURPOS_NAME1, VE_BARCODE_GESTELL, VE_WAREN_BEZEICHNUNG FROM Versandeinheit, Tourstation ");
			strStmt += PrabordDB.CWKLNG.NOWKT("WHERE Versandeinheit.VE_ID_TOURPOS_ENTLADEN = Tourstation.TOURPOS_ID ");
			strStmt += string.Format(PrabordDB.CWKLNG.NOWKT("AND VE_ID_TOURPOS_ENTLADEN = '{0}' "), EscapeSqlLiteral(strTourposId));
			// Order-related mode sorts by order number, so all units of one order are adjacent and
			// collapse into one entry; other modes sort by status and unit ID.
			if (eAnzeigeModusListe == CEntladen.AnzeigeModusListe.eAuftragsBezug)
			{
				strStmt += PrabordDB.CWKLNG.NOWKT("ORDER BY Versandeinheit.VE_ORGAUNR DESC");
			}
			else
			{
				strStmt += PrabordDB.CWKLNG.NOWKT("ORDER BY Versandeinheit.VE_ENTLADEN_STATUS ASC, VE_ID ASC");
			}
			using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
			{
				cDbCursorSql.Open(strStmt);
				if (cDbCursorSql.MoveFirst())
				{
					// A start key that no real key is expected to equal, so the first row always
					// opens a new entry.
					string strLetzterKey = CWKLNG.NOWKT("___@@@___");
					do
					{
						string strVeId = cDbCursorSql.GetString(CWKLNG.NOWKT("VE_ID"));
						string strOrgAuftragNr = cDbCursorSql.GetString(CWKLNG.NOWKT("VE_ORGAUNR"));
						string strKey = strOrgAuftragNr;
						if (string.IsNullOrEmpty(strKey))
						{
							strKey = strVeId;
						}
						// Only the first row of a run is turned into an entry; later rows with the
						// same key are skipped even if their barcode or status differ.
						if (!(strKey == strLetzterKey))
						{
							strLetzterKey = strKey;
							DB_ENTLADEN_SORT_DATEN dB_ENTLADEN_SORT_DATEN = new DB_ENTLADEN_SORT_DATEN();
							dB_ENTLADEN_SORT_DATEN.strVE_ID = strVeId;
							dB_ENTLADEN_SORT_DATEN.strOrgAuNr = strOrgAuftragNr;
							dB_ENTLADEN_SORT_DATEN.strBarcode = cDbCursorSql.GetString(CWKLNG.NOWKT("VE_BARCODE"));
							dB_ENTLADEN_SORT_DATEN.strWBZ = cDbCursorSql.GetString(CWKLNG.NOWKT("VE_WAREN_BEZEICHNUNG"));
							dB_ENTLADEN_SORT_DATEN.strTOURPOS_Name1 = cDbCursorSql.GetString(CWKLNG.NOWKT("TOURPOS_NAME1"));
							dB_ENTLADEN_SORT_DATEN.iStatus = cDbCursorSql.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"));
							dB_ENTLADEN_SORT_DATEN.strSortimentName = GetSortimentBez(cDbCursorSql.GetString(CWKLNG.NOWKT("VE_SORTIMENT_ID")));
							string suffix;
							// For a mixed rack the assortment name is replaced by a fixed
							// CWKLNG.WKT_ text, and for three configured companies the suffix
							// reported by GestellIstGemischt is appended without trailing spaces.
							if (GestellIstGemischt(cDbCursorSql.GetString(CWKLNG.NOWKT("VE_BARCODE_GESTELL")), out suffix))
							{
								dB_ENTLADEN_SORT_DATEN.strSortimentName = JalreRio.LNG.DE(CWKLNG.WKT_(47346));
								if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO") || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR") || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA"))
								{
									dB_ENTLADEN_SORT_DATEN.strSortimentName += suffix.TrimEnd();
								}
							}
							else
							{
								dB_ENTLADEN_SORT_DATEN.strSortimentName = GetSortimentBez(cDbCursorSql.GetString(CWKLNG.NOWKT("VE_SORTIMENT_ID")));
							}
							if (string.IsNullOrEmpty(strOrgAuftragNr))
							{
								list.Add(dB_ENTLADEN_SORT_DATEN);
							}
							else
							{
								list.Add(dB_ENTLADEN_SORT_DATEN);
							}
						}
					}
					while (cDbCursorSql.MoveNext());
				}
			}
			return list;
		}

		/// <summary>
		/// Reads every unit on the given rack and returns true when any of them has a different
		/// assortment ID than the first row. An empty barcode returns false with an empty suffix.
		/// </summary>
		public static bool GestellIstGemischt(string strBarcodeGestell, out string suffix)
		{
			suffix = string.Empty;
			if (string.IsNullOrEmpty(strBarcodeGestell))
			{
				return false;
			}
			bool result = false;
			string strStmt = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_SORTIMENT_ID FROM Versandeinheit WHERE VE_BARCODE_GESTELL='{0}'"), EscapeSqlLiteral(strBarcodeGestell));
			using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
			{
				int iErsteSortimentId = -1;
				cDbCursorSql.Open(strStmt);
				if (cDbCursorSql.MoveFirst())
				{
					iErsteSortimentId = cDbCursorSql.GetInt(CWKLNG.NOWKT("VE_SORTIMENT_ID"));
					// Each pass first sets " TK" if the first unit's assortment description ends
					// with " TK", then sets CWKLNG.BL if the current row differs. The final suffix
					// therefore depends on the last row. For example, with IDs 1, 2, 1 and a " TK"
					// first description, the result is true with suffix " TK".
					do
					{
						if (GetSortBezFromDb(iErsteSortimentId.ToString()).EndsWith(CWKLNG.NOWKT(" TK")))
						{
							suffix = CWKLNG.NOWKT(" TK");
						}
						if (cDbCursorSql.GetInt(CWKLNG.NOWKT("VE_SORTIMENT_ID")) != iErsteSortimentId)
						{
							result = true;
							suffix = CWKLNG.BL;
						}
					}
					while (cDbCursorSql.MoveNext());
				}
				return result;
			}
		}

		/// <summary>
		/// Builds the loading display list for a stop, with one entry per rack barcode, or per unit
		/// when it has no rack. The sort mode decides whether rows are grouped by customer
		/// sequence, by assortment, or by status.
		/// </summary>
		public static List<DB_LADEN_SORT_DATEN> GetLadenSortDaten(string strTourposId, CLaden.AnzeigeModusListe eAnzeigeModusListe, ref bool isNotGestell)
		{
			List<DB_LADEN_SORT_DATEN> list = new List<DB_LADEN_SORT_DATEN>();
			// The company value is read once before the loop: it decides whether mixed racks get
			// their suffix appended and whether only racks starting with "01" are listed.
			bool bMitTkSuffix = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO") || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR") || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA");
			bool bNurGestelle01 = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SYVEVEL");
			long lStart = JalreRio.WkUtil.CurrentTimeMillis();
			string strStmt = CWKLNG.NOWKT("SELECT VE_BARCODE_GESTELL, VE_BARCODE, VE_ORGAUNR, VE_ID, VE_LADEN_STATUS, VE_SORTIMENT_ID, TOURPOS_LFNR, TOURPOS_NAME1, TOURPOS_NAME2, TOURPOS_KDNR, VE_MW_HG, VE_LADEZONEBEZ, VE_PACK_ART FROM Versandeinheit, Tourstation ");
			strStmt += CWKLNG.NOWKT("WHERE Versandeinheit.VE_ID_TOURPOS_ENTLADEN = Tourstation.TOURPOS_ID ");
			strStmt += string.Format(CWKLNG.NOWKT("AND VE_ID_TOURPOS_LADEN = '{0}' "), EscapeSqlLiteral(strTourposId));
			if (eAnzeigeModusListe == CLaden.AnzeigeModusListe.eKundenbezug)
			{
				strStmt += CWKLNG.NOWKT("ORDER BY Tourstation.TOURPOS_LFNR DESC, VE_BARCODE_GESTELL ASC");
			}
			else if (eAnzeigeModusListe == CLaden.AnzeigeModusListe.eSortimentsBezug)
			{
				strStmt += CWKLNG.NOWKT("ORDER BY Versandeinheit.VE_SORTIMENT_ID DESC, VE_BARCODE_GESTELL ASC");
			}
			else
			{
				strStmt += CWKLNG.NOWKT("ORDER BY Versandeinheit.VE_LADEN_STATUS ASC, VE_ID ASC");
			}
			// Maps each rack barcode already handled to its mixed-rack suffix, or to null when not
			// mixed. This way a rack reached again in a later, non-adjacent row is skipped, and
			// GestellIstGemischt runs only once per rack.
			Hashtable hashtable = new Hashtable();
			using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
			{
				cDbCursorSql.Open(strStmt);
				if (cDbCursorSql.MoveFirst())
				{
					string strLetzterKey = CWKLNG.NOWKT("___@@@___");
					do
					{
						string strVeId = cDbCursorSql.GetString(CWKLNG.NOWKT("VE_ID"));
						string strBarcodeGestell = cDbCursorSql.GetString(CWKLNG.NOWKT("VE_BARCODE_GESTELL"));
						// Consecutive rows are collapsed by rack barcode, or by unit ID for units
						// without a rack.
						if (string.IsNullOrEmpty(strBarcodeGestell))
						{
							isNotGestell = true;
							if (strVeId == strLetzterKey)
							{
								continue;
							}
							strLetzterKey = strVeId;
						}
						else
						{
							if (strBarcodeGestell == strLetzterKey)
							{
								continue;
							}
							strLetzterKey = strBarcodeGestell;
						}
						if (!string.IsNullOrEmpty(strBarcodeGestell))
						{
							if (hashtable.Contains(strBarcodeGestell))
							{
								continue;
							}
							// The return value marks the rack as mixed. Only mixed racks store
							// their suffix, other racks store null.
							bool gemischt = GestellIstGemischt(strBarcodeGestell, out string value);
							hashtable.Add(strBarcodeGestell, gemischt ? value : null);
						}
						DB_LADEN_SORT_DATEN dB_LADEN_SORT_DATEN = new DB_LADEN_SORT_DATEN();
						dB_LADEN_SORT_DATEN.strVE_ID = strVeId;
						dB_LADEN_SORT_DATEN.strVE_BarcodeGestell = strBarcodeGestell;
						dB_LADEN_SORT_DATEN.strBarcode = cDbCursorSql.GetString(CWKLNG.NOWKT("VE_BARCODE"));
						dB_LADEN_SORT_DATEN.strOrgAuNr = cDbCursorSql.GetString(CWKLNG.NOWKT("VE_ORGAUNR"));
						dB_LADEN_SORT_DATEN.strTOURPOS_KdNr = cDbCursorSql.GetString(CWKLNG.NOWKT("TOURPOS_KDNR"));
						dB_LADEN_SORT_DATEN.strTOURPOS_Name1 = cDbCursorSql.GetString(CWKLNG.NOWKT("TOURPOS_NAME1"));
						dB_LADEN_SORT_DATEN.strTOURPOS_Name2 = cDbCursorSql.GetString(CWKLNG.NOWKT("TOURPOS_NAME2"));
						dB_LADEN_SORT_DATEN.iStatus = cDbCursorSql.GetInt(CWKLNG.NOWKT("VE_LADEN_STATUS"));
						dB_LADEN_SORT_DATEN.strMW_HG = cDbCursorSql.GetString(CWKLNG.NOWKT("VE_MW_HG"));
						dB_LADEN_SORT_DATEN.strLadezone = cDbCursorSql.GetString(CWKLNG.NOWKT("VE_LADEZONEBEZ"));
						dB_LADEN_SORT_DATEN.strPackart = cDbCursorSql.GetString(CWKLNG.NOWKT("VE_PACK_ART"));
						// A non-null stored suffix marks a mixed rack, which is shown with the
						// fixed CWKLNG.WKT_ text instead of its assortment name.
						string strSuffix = (string)hashtable[strBarcodeGestell];
						if (strSuffix != null)
						{
							dB_LADEN_SORT_DATEN.strSortimentName = JalreRio.LNG.DE(CWKLNG.WKT_(47346));
							if (bMitTkSuffix)
							{
								dB_LADEN_SORT_DATEN.strSortimentName += strSuffix.TrimEnd();
							}
						}
						else
						{
							dB_LADEN_SORT_DATEN.strSortimentName = GetSortimentBez(cDbCursorSql.GetString(CWKLNG.NOWKT("VE_SORTIMENT_ID")));
						}
						// Units without a rack are always listed. For the company selected in
						// bNurGestelle01, racks whose barcode does not start with "01" are left
						// out, although they were still recorded in the hashtable.
						if (string.IsNullOrEmpty(strBarcodeGestell))
						{
							list.Add(dB_LADEN_SORT_DATEN);
						}
						else if (bNurGestelle01)
						{
							if (strBarcodeGestell.StartsWith(CWKLNG.NOWKT("01")))
							{
								list.Add(dB_LADEN_SORT_DATEN);
							}
						}
						else
						{
							list.Add(dB_LADEN_SORT_DATEN);
						}
					}
					while (cDbCursorSql.MoveNext());
				}
			}
			// Whatever the loop set earlier, the flag ends true only when no entry was collected.
			isNotGestell = list.Count == 0;
			JalreRio.WkUtil.CurrentTimeMillis();
			return list;
		}

		/// <summary>
		/// Parses digits laid out as year(4), month(2), day(2), then optional hour, minute and
		/// second(2 each). An 8-character input yields midnight of that day, 10 characters add the
		/// hour, and so on. Input of 7 characters or fewer returns an unset COleDateTime.
		/// </summary>
		public static global::JalreRio.COleDateTime DatumVonZentraleAufbereiten(string strDatum)
		{
			global::JalreRio.COleDateTime result = new global::JalreRio.COleDateTime();
			if (strDatum.Length > 7)
			{
				int year = global::JalreRio.WkUtil.ToInt(global::JalreRio.StringUtils.Substring(strDatum, 0, 4));
				int month = global::JalreRio.WkUtil.ToInt(global::JalreRio.StringUtils.Substring(strDatum, 4, 2));
				int day = global::JalreRio.WkUtil.ToInt(global::JalreRio.StringUtils.Substring(strDatum, 6, 2));
				int hour = 0;
				int minute = 0;
				int second = 0;
				if (strDatum.Length > 9)
				{
					hour = global::JalreRio.WkUtil.ToInt(global::JalreRio.StringUtils.Substring(strDatum, 8, 2));
				}
				if (strDatum.Length > 11)
				{
					minute = global::JalreRio.WkUtil.ToInt(global::JalreRio.StringUtils.Substring(strDatum, 10, 2));
				}
				if (strDatum.Length > 13)
				{
					second = global::JalreRio.WkUtil.ToInt(global::JalreRio.StringUtils.Substring(strDatum, 12, 2));
				}
				result.SetDateTime(year, month, day, hour, minute, second);
			}
			return result;
		}

		/// <summary>
		/// Splits a tour ID at its first slash into the tour number and a date part. Without a
		/// slash, or with the slash at position 0, both outputs stay empty.
		/// </summary>
		public static void GetTourNrDatum(string strTourID, out string strTourNr, out string strTourDatum)
		{
			strTourNr = "";
			strTourDatum = "";
			int iSlashPos = strTourID.IndexOf(CWKLNG.NOWKT("/"));
			if (iSlashPos > 0)
			{
				strTourNr = strTourID.Substring(0, iSlashPos);
				strTourDatum = global::JalreRio.StringUtils.Substring(strTourID, iSlashPos + 1);
				if (!string.IsNullOrEmpty(strTourDatum))
				{
					// The date part is reformatted as dd.MM.yyyy only if the parsed value passes
					// COleDateTime.IsValid against WkUtil.DATETIME_2002; otherwise the raw text
					// after the slash is kept.
					global::JalreRio.COleDateTime dateTime = DatumVonZentraleAufbereiten(strTourDatum);
					if (global::JalreRio.COleDateTime.IsValid(dateTime, global::JalreRio.WkUtil.DATETIME_2002))
					{
						strTourDatum = dateTime.ToString(CWKLNG.NOWKT("dd.MM.yyyy"));
					}
				}
				// Trailing spaces are trimmed from both parts, so an ID like "123 /…" yields the
				// tour number "123".
				strTourNr = strTourNr.TrimEnd();
				strTourDatum = strTourDatum.TrimEnd();
			}
		}
	}
}
