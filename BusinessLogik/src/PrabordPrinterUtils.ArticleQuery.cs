/*
 * Builds SQL text that selects rows of the Versandeinheit table for one or two tour position ids,
 * and also provides a bounded byte copy and a summary print entry point. Every value placed inside
 * a quoted SQL literal passes through EscapeSqlLiteral first. Each SQL fragment goes through
 * PrabordDB.CWKLNG.NOWKT before being joined. With a template language, five name columns are
 * resolved through COALESCE lookups instead of being read directly. Both query variants give those
 * columns the same aliases, so callers read identical column names.
 */
using System;
using WkBase;
using JalreRio;

namespace BusinessLogik {
	public partial class PrabordPrinterUtils {
		/// <summary>
		/// Doubling each single quote keeps the value inside a quoted SQL literal, so it's becomes
		/// it''s. A null input stays null, and both concatenation and String.Format then render it
		/// as empty text.
		/// </summary>
		static string EscapeSqlLiteral(string value) {
			if (value == null)
				return null;
			return value.Replace("'", "''");
		}

		/// <summary>
		/// Passing the same id for loading and unloading means a non-empty id produces the OR
		/// filter, which matches rows where the id appears in either column.
		/// </summary>
		static string CreateSQLArtikelTranslated(string templateLng, string strTourPosId) {
			return CreateSQLArtikelTranslated(templateLng, strTourPosId, strTourPosId);
		}

		static string CreateSQLArtikelTranslated(string templateLng, string strTourPosIdLaden, string strTourPosIdEntladen) {
			string strSQLTranslate;
			bool bTranslate = true;
			// A null or empty language selects the plain query without lookups.
			if (String.IsNullOrEmpty(templateLng)) {
				bTranslate = false;
			}

			// Each translated column falls back in order: first the Sprachen text for its own
			// SPR_TABELLEN_ID (100 to 104) with matching language and article number, then the
			// value from Artikel, then the row's own column.
			if (bTranslate)
				strSQLTranslate = PrabordDB.CWKLNG.NOWKT(
					@"SELECT VE_BESTELL_NR,VE_TANK_KAPAZITAET,VE_ARTIKEL_NR,"
					)
					+ PrabordDB.CWKLNG.NOWKT(
					@" VE_ARTIKEL_NAME_4,VE_ARTIKEL_NAME_5,VE_GGVS_NR,VE_GGVS_BEZEICHNUNG_1,VE_GGVS_BEZEICHNUNG_2,VE_RESTLAUFZEIT,VE_RKD_NAME,VE_RKD_NAME2,"
					)
					+ PrabordDB.CWKLNG.NOWKT(
					@" VE_RKD_STRASSE,VE_RKD_LAND,VE_RKD_PLZ,VE_RKD_ORT,VE_FKT_KG_2_CBM,VE_FKT_KG_2_LTR,VE_ZEICHEN_NR,VE_LSNR,VE_TANK_FUELLSTAND_EINHEIT,"
					)
					+ PrabordDB.CWKLNG.NOWKT(
					@" VE_ENTLADEN_STATUS,VE_LADEN_STATUS, VE_ORGAUNR, "
					)
					+ PrabordDB.CWKLNG.NOWKT(
					@" COALESCE((SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=100 AND SPR_SPRACHE='")
					+ EscapeSqlLiteral(templateLng) + PrabordDB.CWKLNG.NOWKT(@"' AND SPR_NUMMER=VE_ARTIKEL_NR), (SELECT VE_ARTIKEL_NAME_1 FROM Artikel WHERE ARTIKEL_ID = VE_ARTIKEL_NR), VE_ARTIKEL_NAME_1) AS ARTIKEL_NAME_1, "
					)
					+ PrabordDB.CWKLNG.NOWKT(
					@" COALESCE((SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=101 AND SPR_SPRACHE='")
					+ EscapeSqlLiteral(templateLng) + PrabordDB.CWKLNG.NOWKT(@"' AND SPR_NUMMER=VE_ARTIKEL_NR), (SELECT VE_ARTIKEL_NAME_2 FROM Artikel WHERE ARTIKEL_ID = VE_ARTIKEL_NR),VE_ARTIKEL_NAME_2) AS ARTIKEL_NAME_2, "
					)
					+ PrabordDB.CWKLNG.NOWKT(@" COALESCE((SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=102 AND SPR_SPRACHE='")
					+ EscapeSqlLiteral(templateLng) + PrabordDB.CWKLNG.NOWKT(@"' AND SPR_NUMMER=VE_ARTIKEL_NR), (SELECT VE_ARTIKEL_NAME_3 FROM Artikel WHERE ARTIKEL_ID = VE_ARTIKEL_NR),VE_ARTIKEL_NAME_3) AS ARTIKEL_NAME_3, ")
					+ PrabordDB.CWKLNG.NOWKT(@" COALESCE((SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=103 AND SPR_SPRACHE='")
					+ EscapeSqlLiteral(templateLng) + PrabordDB.CWKLNG.NOWKT(@"' AND SPR_NUMMER=VE_ARTIKEL_NR),(SELECT VE_GGVS_BEZEICHNUNG_1 FROM Artikel WHERE ARTIKEL_ID = VE_ARTIKEL_NR), VE_GGVS_BEZEICHNUNG_1) AS GGVS_BEZEICHNUNG_1, ")
					+ PrabordDB.CWKLNG.NOWKT(@" COALESCE((SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=104 AND SPR_SPRACHE='")
					+ EscapeSqlLiteral(templateLng) + PrabordDB.CWKLNG.NOWKT(@"' AND SPR_NUMMER=VE_ARTIKEL_NR),(SELECT VE_GGVS_BEZEICHNUNG_2 FROM Artikel WHERE ARTIKEL_ID = VE_ARTIKEL_NR), VE_GGVS_BEZEICHNUNG_2) AS GGVS_BEZEICHNUNG_2 ");
			else
				strSQLTranslate = PrabordDB.CWKLNG.NOWKT(
					@"SELECT VE_BESTELL_NR,VE_TANK_KAPAZITAET,VE_ARTIKEL_NR,VE_ARTIKEL_NAME_1 AS ARTIKEL_NAME_1,VE_ARTIKEL_NAME_2 AS ARTIKEL_NAME_2,VE_ARTIKEL_NAME_3 AS ARTIKEL_NAME_3,"
					)
					+ PrabordDB.CWKLNG.NOWKT(
					@" VE_ARTIKEL_NAME_4,VE_ARTIKEL_NAME_5,VE_GGVS_NR,VE_GGVS_BEZEICHNUNG_1 AS GGVS_BEZEICHNUNG_1,VE_GGVS_BEZEICHNUNG_2 AS GGVS_BEZEICHNUNG_2,VE_RESTLAUFZEIT,VE_RKD_NAME,VE_RKD_NAME2,"
					)
					+ PrabordDB.CWKLNG.NOWKT(
					@" VE_RKD_STRASSE,VE_RKD_LAND,VE_RKD_PLZ,VE_RKD_ORT,VE_FKT_KG_2_CBM,VE_FKT_KG_2_LTR,VE_ZEICHEN_NR,VE_LSNR,VE_TANK_FUELLSTAND_EINHEIT,"
					)
					+ PrabordDB.CWKLNG.NOWKT(
					@" VE_ENTLADEN_STATUS,VE_LADEN_STATUS, VE_ORGAUNR ");

			// An empty loading id filters on unloading only, and an empty unloading id filters on
			// loading only; otherwise either match counts. With both ids empty, the first branch
			// compares against an empty literal. For example, ("", "7") gives
			// VE_ID_TOURPOS_ENTLADEN = '7'.
			if (String.IsNullOrEmpty(strTourPosIdLaden)) {
				strSQLTranslate += String.Format(PrabordDB.CWKLNG.NOWKT(@" FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' "), EscapeSqlLiteral(strTourPosIdEntladen));
			} else if (String.IsNullOrEmpty(strTourPosIdEntladen)) {
				strSQLTranslate += String.Format(PrabordDB.CWKLNG.NOWKT(@" FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' "), EscapeSqlLiteral(strTourPosIdLaden));
			} else {
				strSQLTranslate += String.Format(PrabordDB.CWKLNG.NOWKT(@" FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}' "), EscapeSqlLiteral(strTourPosIdLaden), EscapeSqlLiteral(strTourPosIdEntladen));
			}

			return strSQLTranslate;
		}

		static int ArrayCopy(byte[] buffer, byte[] cLine, int len, int totalLen) {
			// ist klar, soll wegen dem Debuggen so bleiben....
			if (buffer == null || len == 0)
				return 0;
			// The last buffer byte is never written. With a 10-byte buffer, totalLen 7 and len 5,
			// the total of 12 exceeds 9, so len shrinks to 2 and the method returns 9.
			if (totalLen + len > buffer.Length - 1) {
				// zu gross fuer den Buffer....
				len = buffer.Length - 1 - totalLen;
			}
			Array.Copy(cLine, 0, buffer, totalLen, len);
			totalLen += len;
			return totalLen;
		}

		/// <summary>
		/// Resolves the template name for the "SummaryPrn_" prefix, then passes the lines, buffer,
		/// tour id, false and PrabordPrinterHandler.m_ValToUpper to PrintSummaryINTERN and returns
		/// its result.
		/// </summary>
		public static Int32 DRUCK_Summary(CStringArray arZeilen, byte[] buffer, String strTourID) {
			string templateLNG;
			string printertempl = GetPrintTemplateName(global::CWKLNG.NOWKT("SummaryPrn_"), null, out templateLNG);
			return PrintSummaryINTERN(arZeilen, printertempl, buffer, strTourID, false, PrabordPrinterHandler.m_ValToUpper);
		}
	}
}
