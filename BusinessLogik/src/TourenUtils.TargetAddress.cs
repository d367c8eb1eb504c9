/*
 * Builds a multi-line display text for one tour stop. It reads the stop's row from the Tourstation
 * table and adds tank data and the weight and volume of a shipping unit. It formats the two time
 * windows and the planned arrival and departure as HH:mm, then fills up to eight layout lines from
 * the "Kundenschaltflaeche" INI section through FormatiereLayoutKdZeile. The one-argument overload
 * delegates to the two-argument one. FormatiereLayoutAnfahrtstelle separately builds a short text
 * from a label chosen by position type, plus postal code and town.
 */
using System;
using System.Text;
using System.Data;
using JalreRio;
using System.Data.SqlTypes;
using System.IO.Compression;

using BusinessLogik;

namespace BusinessLogik
{
	public partial class TourenUtils
	{		
		/// <summary>
		/// Returns the full eight-line text, exactly as calling the two-argument overload with
		/// nurAdresse set to false.
		/// </summary>
		public static string GetTargetAdress(string strTourPosID)
		{
			return GetTargetAdress(strTourPosID, false);
		}

		/// <summary>
		/// Returns the WKT_(73435) text unchanged when no Tourstation row matches the ID. Otherwise
		/// it returns three lines when nurAdresse is true and eight lines when it is false, joined
		/// with '\n'.
		/// </summary>
		public static string GetTargetAdress(string strTourPosID, bool nurAdresse)
		{

			// This default survives only when the query finds no row.
			string strAdresse = JalreRio.LNG.DE(CWKLNG.WKT_(73435));

			// A null ID becomes empty, and each single quote is doubled so the value fits inside
			// the quoted SQL literal, e.g. O'Neil becomes O''Neil; every query built below uses
			// this escaped copy.
			string strTourPosIDSql = (strTourPosID ?? "").Replace("'", "''");

			bool bFound = false;
			CDbCursorSql cs = new CDbCursorSql();
			// The column list is built in three pieces, each ending in a space so the concatenated
			// tokens stay separated before the FROM/WHERE clause is appended.
			string cmd = PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_KDNR, TOURPOS_KD_ART, TOURPOS_KD_GEBIET, TOURPOS_NAME1, TOURPOS_NAME2, TOURPOS_STRASSE, TOURPOS_LAND, TOURPOS_PLZ, TOURPOS_ORT, TOURPOS_TELEFON, " ); 
			cmd += PrabordDB.CWKLNG.NOWKT("TOURPOS_MOBILTELEFON, TOURPOS_ANSPRECH1, TOURPOS_ANSPRECH2, TOURPOS_BEMERKUNG1, TOURPOS_BEMERKUNG2, TOURPOS_LADEBEMERKUNG, " );
			cmd += PrabordDB.CWKLNG.NOWKT("TOURPOS_ANKUNFT_PLAN, TOURPOS_ABFAHRT_PLAN, TOURPOS_TERMIN_VON, TOURPOS_TERMIN_BIS, TOURPOS_TERMIN_VON2, TOURPOS_TERMIN_BIS2, TOURPOS_KD_KLASSIFIZIERUNG " );
			cmd += String.Format(PrabordDB.CWKLNG.NOWKT("FROM Tourstation WHERE TOURPOS_ID = '{0}'"), strTourPosIDSql);

			cs.Open(cmd);
			// Only the first matching row is read; any further rows are ignored.
			if (cs.MoveFirst())
			{
				string kunden_id = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_KDNR"));
				string kundenart = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_KD_ART"));

				string name1 = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_NAME1"));
				string name2 = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_NAME2"));
				string strasse = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_STRASSE"));
				string land = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_LAND"));
				string plz = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_PLZ"));
				string ort = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_ORT"));
				string telefon = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_TELEFON"));
				string mobiltelefon = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_MOBILTELEFON"));
				string strAnsprech1 = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_ANSPRECH1"));
				string strAnsprech2 = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_ANSPRECH2"));
				string strBemerkung = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_BEMERKUNG1"));
				string strBemerkung2 = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_BEMERKUNG2"));
				string strLadebemerkung = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_LADEBEMERKUNG"));

				COleDateTime tAnkunft = cs.GetDateTime(PrabordDB.CWKLNG.NOWKT("TOURPOS_ANKUNFT_PLAN"));
				COleDateTime tZeitFensterAbVon = cs.GetDateTime(PrabordDB.CWKLNG.NOWKT("TOURPOS_TERMIN_VON"));
				COleDateTime tZeitFensterAbBis = cs.GetDateTime(PrabordDB.CWKLNG.NOWKT("TOURPOS_TERMIN_BIS"));
				COleDateTime tZeitFensterLdVon = cs.GetDateTime(PrabordDB.CWKLNG.NOWKT("TOURPOS_TERMIN_VON2"));
				COleDateTime tZeitFensterLdBis = cs.GetDateTime(PrabordDB.CWKLNG.NOWKT("TOURPOS_TERMIN_BIS2"));

				string strKdKlassifizierung = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_KD_KLASSIFIZIERUNG"));

				COleDateTime tAbfahrt = cs.GetDateTime(PrabordDB.CWKLNG.NOWKT("TOURPOS_ABFAHRT_PLAN"));
				string strKdGebiet = cs.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_KD_GEBIET"));

				bFound = true;

				// Tank data is looked up through the position's tank ID within the current tour
				// taken from CBcSetup. A null result is replaced by a default object so the
				// product and capacity reads further down do not dereference null.
				DB_TANK_DATEN stTankDaten = DB_TANK_DATEN.GetTankDaten(TourenUtils.GetTourPosTankID(strTourPosID, CBcSetup.Instance.m_strTourID), strTourPosID);
				if (stTankDaten == null)
					stTankDaten = new DB_TANK_DATEN();

				double dGewicht = 0.0;
				double dVolumen = 0.0;
				string strRueckerfassungEinheit = "";
				// Only the first shipping unit whose unload position is this stop is read; with no
				// match, weight and volume stay 0.0 and the unit text stays empty.
				CDbCursorSql csVe = new CDbCursorSql();
				string cmdVe = string.Format(PrabordDB.CWKLNG.NOWKT ("SELECT VE_GEWICHT, VE_VOLUMEN, VE_RUECKERFASSUNG_EINHEIT FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' "), strTourPosIDSql);

				csVe.Open(cmdVe);
				if (csVe.MoveFirst())
				{
					dGewicht = csVe.GetDouble(PrabordDB.CWKLNG.NOWKT("VE_GEWICHT"));
					dVolumen = csVe.GetDouble(PrabordDB.CWKLNG.NOWKT("VE_VOLUMEN"));
					strRueckerfassungEinheit = csVe.GetString(PrabordDB.CWKLNG.NOWKT("VE_RUECKERFASSUNG_EINHEIT"));
				}

				string strZeitfenster1 = "";
				string strZeitfenster2 = "";


				int nHour1 = tZeitFensterAbVon.GetHour();
				int nMinute1 = tZeitFensterAbVon.GetMinute();
				int nHour2 = tZeitFensterAbBis.GetHour();
				int nMinute2 = tZeitFensterAbBis.GetMinute();

				// Only hour and minute are compared, so the date part is ignored. The window is
				// shown unless both ends are exactly 00:00: 08:05 to 00:00 gives "08:05-00:00",
				// while 00:00 to 00:00 leaves it empty.
				if (nHour1 != 0 || nMinute1 != 0 || nHour2 != 0 || nMinute2 != 0)
				{
					strZeitfenster1 = String.Format(CWKLNG.NOWKT("{0:D2}:{1:D2}-"), nHour1, nMinute1);
					strZeitfenster1 += String.Format(CWKLNG.NOWKT("{0:D2}:{1:D2}"), nHour2, nMinute2);
				}

				// The same rule is applied to the second window, reusing the four variables.
				nHour1 = tZeitFensterLdVon.GetHour();
				nMinute1 = tZeitFensterLdVon.GetMinute();
				nHour2 = tZeitFensterLdBis.GetHour();
				nMinute2 = tZeitFensterLdBis.GetMinute();

				if (nHour1 != 0 || nMinute1 != 0 || nHour2 != 0 || nMinute2 != 0)
				{
					strZeitfenster2 = String.Format(CWKLNG.NOWKT("{0:D2}:{1:D2}-"), nHour1, nMinute1);
					strZeitfenster2 += String.Format(CWKLNG.NOWKT("{0:D2}:{1:D2}"), nHour2, nMinute2);
				}
				
				string strAnkunftPlan;
				// The planned arrival is printed as HH:mm only when IsValid accepts it against
				// WkUtil.DATETIME_2002; otherwise the field stays empty.
				if (JalreRio.COleDateTime.IsValid(tAnkunft, WkUtil.DATETIME_2002))
				{
					int nAnkunftHour = tAnkunft.GetHour();
					int nAnkunftMinute = tAnkunft.GetMinute();
					strAnkunftPlan = String.Format(CWKLNG.NOWKT("{0:D2}:{1:D2}"), nAnkunftHour, nAnkunftMinute);
				}
				else
				{
					strAnkunftPlan = "";
				}

				string strAbfahrtPlan;
				// The same validity check applies to the planned departure.
				if (JalreRio.COleDateTime.IsValid(tAbfahrt, WkUtil.DATETIME_2002))
				{
					int nAbfahrtHour = tAbfahrt.GetHour();
					int nAbfahrtMinute = tAbfahrt.GetMinute();
					strAbfahrtPlan = String.Format(CWKLNG.NOWKT("{0:D2}:{1:D2}"), nAbfahrtHour, nAbfahrtMinute);
				}
				else
				{
					strAbfahrtPlan = "";
				}

				// This object collects every value that FormatiereLayoutKdZeile can draw on when
				// filling a layout line.
				KUNDEN_DATEN stKundenDaten = new KUNDEN_DATEN();
				stKundenDaten.strKdNr = kunden_id;
				stKundenDaten.strKdArt = kundenart;
				stKundenDaten.strGebiet = strKdGebiet;
				stKundenDaten.strName1 = name1;
				stKundenDaten.strName2 = name2;
				stKundenDaten.strStrasse = strasse;
				stKundenDaten.strLand = land;
				stKundenDaten.strPLZ = plz;
				stKundenDaten.strOrt = ort;
				stKundenDaten.strTelefon = telefon;
				stKundenDaten.strMobilTelefon = mobiltelefon;
				stKundenDaten.strAnsprech1 = strAnsprech1;
				stKundenDaten.strAnsprech2 = strAnsprech2;
				stKundenDaten.strBemerkung1 = strBemerkung;
				stKundenDaten.strBemerkung2 = strBemerkung2;
				stKundenDaten.strAnkunftPlan = strAnkunftPlan;
				stKundenDaten.strAbfahrtPlan = strAbfahrtPlan;
				stKundenDaten.strZeitfenster1 = strZeitfenster1;
				stKundenDaten.strZeitfenster2 = strZeitfenster2;
				stKundenDaten.strLadebemerkung = strLadebemerkung;
				stKundenDaten.strKdKlassifizierung = strKdKlassifizierung;

				// Product and capacity come from the tank data, which may be the default object
				// when no tank was found.
				stKundenDaten.strProdukt = stTankDaten.strProdukt;
				stKundenDaten.strProduktNR = stTankDaten.strProduktNR;
				stKundenDaten.iKapazitaet = stTankDaten.iKapazitaet;

				stKundenDaten.dGewicht = dGewicht;
				stKundenDaten.dVolumen = dVolumen;
				stKundenDaten.strRueckerfassungEinheit = strRueckerfassungEinheit;


				// The IstLager result is passed to each formatting call together with the ID.
				bool bIstLager = IstLager(strTourPosID);

				string strLayoutZeile1 = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Kundenschaltflaeche"), CWKLNG.NOWKT("KD_DETAIL_ZEILE1"), CWKLNG.NOWKT("#Name1#"));
				string strLayoutZeile2 = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Kundenschaltflaeche"), CWKLNG.NOWKT("KD_DETAIL_ZEILE2"), CWKLNG.NOWKT("#Strasse#"));
				string strLayoutZeile3 = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Kundenschaltflaeche"), CWKLNG.NOWKT("KD_DETAIL_ZEILE3"), CWKLNG.NOWKT("#Land# #Plz# #Ort#"));

				string strLayoutZeile4 = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Kundenschaltflaeche"), CWKLNG.NOWKT("KD_DETAIL_ZEILE4"), CWKLNG.NOWKT("Tel.:#Telefon#"));
				string strLayoutZeile5 = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Kundenschaltflaeche"), CWKLNG.NOWKT("KD_DETAIL_ZEILE5"), CWKLNG.NOWKT("#Zeitfenster1# / #Zeitfenster2#"));

				string strLayoutZeile6 = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Kundenschaltflaeche"), CWKLNG.NOWKT("KD_DETAIL_ZEILE6"), CWKLNG.NOWKT("Sollankunft:#AnkunftPlan#"));
				string strLayoutZeile7 = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Kundenschaltflaeche"), CWKLNG.NOWKT("KD_DETAIL_ZEILE7"), "");
				string strLayoutZeile8 = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Kundenschaltflaeche"), CWKLNG.NOWKT("KD_DETAIL_ZEILE8"), "");

				// Every template is formatted with the same data object, so a change to
				// stKundenDaten affects all eight lines.
				string Zeile1 = FormatiereLayoutKdZeile(strLayoutZeile1, stKundenDaten, bIstLager, strTourPosID);
				string Zeile2 = FormatiereLayoutKdZeile(strLayoutZeile2, stKundenDaten, bIstLager, strTourPosID);
				string Zeile3 = FormatiereLayoutKdZeile(strLayoutZeile3, stKundenDaten, bIstLager, strTourPosID);
				string Zeile4 = FormatiereLayoutKdZeile(strLayoutZeile4, stKundenDaten, bIstLager, strTourPosID);
				string Zeile5 = FormatiereLayoutKdZeile(strLayoutZeile5, stKundenDaten, bIstLager, strTourPosID);
				string Zeile6 = FormatiereLayoutKdZeile(strLayoutZeile6, stKundenDaten, bIstLager, strTourPosID);
				string Zeile7 = FormatiereLayoutKdZeile(strLayoutZeile7, stKundenDaten, bIstLager, strTourPosID);
				string Zeile8 = FormatiereLayoutKdZeile(strLayoutZeile8, stKundenDaten, bIstLager, strTourPosID);

				if (nurAdresse)
				{
					strAdresse = String.Format(CWKLNG.NOWKT("{0}\n{1}\n{2}"), Zeile1, Zeile2, Zeile3);
				}
				else
				{
					strAdresse = String.Format(CWKLNG.NOWKT("{0}\n{1}\n{2}\n{3}\n{4}\n{5}\n{6}\n{7}"), Zeile1, Zeile2, Zeile3, Zeile4, Zeile5, Zeile6, Zeile7, Zeile8);
				}
			}

			return strAdresse;
		}

		/// <summary>
		/// Starts from the generic label WKT_(91092) and replaces it when iPositionstyp equals one
		/// of three BasePartCodes values. The postal code and town are then appended after a blank
		/// line.
		/// </summary>
		public static string FormatiereLayoutAnfahrtstelle(KUNDEN_DATEN aKdDaten, string strTourPosID)
		{
			string strName = "";

			strName = CWKLNG.WKT_(91092);
			if (aKdDaten.iPositionstyp == (int)BasePartCodes.TEILCODE_KUNDENETIKETT_ANF)
				strName = CWKLNG.WKT_(20485);
			else if (aKdDaten.iPositionstyp == (int)BasePartCodes.TEILCODE_LIEFERNETIKETT_ANF)
				strName = CWKLNG.WKT_(8811);
			else if (aKdDaten.iPositionstyp == (int)BasePartCodes.TEILCODE_ABHOLNETIKETT_ANF)
				strName=CWKLNG.WKT_(29755);
			// The label always ends with CWKLNG.CR. A second CR is added only when postal code or
			// town is non-empty, so a stop without location text yields just the label and one CR.
			strName += CWKLNG.CR;

			if (!string.IsNullOrEmpty (aKdDaten.strPLZ) || !string.IsNullOrEmpty (aKdDaten.strOrt))
				strName += CWKLNG.CR;
			// The postal code and its BL2 separator are added only when present, so a town alone
			// has no leading separator. Ort is appended as is; concatenating a null adds nothing.
			// Example: PLZ "12345" and Ort "Berg" give label, CR, CR, "12345" + BL2 + "Berg".
			if (!string.IsNullOrEmpty (aKdDaten.strPLZ))
				strName += aKdDaten.strPLZ + CWKLNG.BL2;
			strName += aKdDaten.strOrt;

			return strName;
		}
	}
}
