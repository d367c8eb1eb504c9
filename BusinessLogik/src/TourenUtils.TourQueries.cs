/*
 * Static query and formatting helpers for tours, reading the tables Tourkopf, Tourstation,
 * Versandeinheit, Lademittel and Rueckerfassung through CDbCursorSql. Every query is built with
 * string.Format, with values passed through SqlEscape, and runs in a using block; when MoveFirst
 * finds no row, the method returns its default value. CAlleTouren_FormatiereLayoutZeile fills
 * #...# placeholders in a layout line and calls several of the counting and summing helpers below.
 * The other methods count tours and stations, write a punctuality evaluation into an IWkReport,
 * list load carriers and sum dispensed quantities. Shared inputs are the session crew, the current
 * tour and the last finished tour in CBcSetup.Instance, plus INI flags from
 * WkSessionData.Instance.INI_Ablauf.
 */
using System;
using JalreRio;
using WkBase;


namespace BusinessLogik
{
    /// <summary>
    /// TourenUtils short summary.
    /// </summary>
    public partial class TourenUtils
    {/// <summary>	
        /// CAlleTouren_FormatiereLayoutZeile summary.
        /// </summary>
		public static string CAlleTouren_FormatiereLayoutZeile(string strZeile, ALLE_TOUREN_DATA pData)
		{
			// Scratch result reused by several placeholder blocks; each block sets it again before
			// use, so no value leaks from one placeholder to the next.
			string strRes = null;
			// Every block checks IndexOf first, so the database lookups run only when their
			// placeholder occurs in the line; a null strZeile throws at the first IndexOf.
			string strZeile1 = strZeile;

			//4
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#Fahrer#")) != -1)
			{
				// Driver and co-driver come from the session setup in CBcSetup, not from pData, so
				// the line shows the logged-in crew.
				strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#Fahrer#"), GetPersonNameVorname(CBcSetup.Instance.m_strFahrer, false));
			}
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#Beifahrer#")) != -1)
			{
				strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#Beifahrer#"), GetPersonNameVorname(CBcSetup.Instance.m_strBeifahrer, false));
			}
			//5
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#Fahrzeug_Nr#")) != -1)
			{
				DB_TOUR_FAZ_TRAILER_DATEN pTourFazTrailerDaten = new DB_TOUR_FAZ_TRAILER_DATEN();
				// Vehicle and trailer data are loaded into a fresh object here and loaded again in
				// the #Trailer# block, so each placeholder works independently.
				GetTourFazTrailerDaten(pData.strTourID, pTourFazTrailerDaten);

				// With GasRueckerfassen equal to 10, the number fields strFazNummer and
				// strTrailerNummer are used and may be swapped; any other value uses the plate
				// fields strFazKennzeichen and strTrailerKennzeichen.
				if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
				{
					string kennzeichen = pTourFazTrailerDaten.strFazNummer;
					string nummer = pTourFazTrailerDaten.strTrailerNummer;
					// Both alternatives reduce to "trailer number is non-empty", and in that case
					// the two values are swapped. Example: FazNummer "A", TrailerNummer "B" gives
					// #Fahrzeug_Nr# = "B", and the #Trailer# block gives "A".
					if ((!string.IsNullOrEmpty(kennzeichen) && !string.IsNullOrEmpty(nummer)) ||
						(string.IsNullOrEmpty(kennzeichen) && !string.IsNullOrEmpty(nummer))
					   )
					{
						kennzeichen = pTourFazTrailerDaten.strTrailerNummer;
						nummer = pTourFazTrailerDaten.strFazNummer;
					}
					else if (!string.IsNullOrEmpty(kennzeichen) && string.IsNullOrEmpty(nummer))
					{
						FAHRZEUG_DATEN pFahrzeugDaten = new FAHRZEUG_DATEN();
						// Only the vehicle number is set: if the vehicle lookup succeeds and
						// strGestellFahrzeug is "0", the vehicle slot is emptied and the number
						// moves to the trailer slot. Example: FazNummer "A", no trailer, flag "0"
						// gives #Fahrzeug_Nr# = "" and #Trailer# = "A".
						if (GetFahrzeugDaten(kennzeichen, pFahrzeugDaten) && pFahrzeugDaten.strGestellFahrzeug == "0")
						{
							kennzeichen = "";
							nummer = pTourFazTrailerDaten.strFazNummer;
						}
					}

					// Only kennzeichen is inserted here; when both numbers are empty, the
					// placeholder becomes empty.
					strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#Fahrzeug_Nr#"), kennzeichen);
				}
				else
				{
					strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#Fahrzeug_Nr#"), pTourFazTrailerDaten.strFazKennzeichen);
				}
			}
			//6
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#Trailer#")) != -1)
			{
				DB_TOUR_FAZ_TRAILER_DATEN pTourFazTrailerDaten = new DB_TOUR_FAZ_TRAILER_DATEN();
				GetTourFazTrailerDaten(pData.strTourID, pTourFazTrailerDaten);

				if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
				{
					string kennzeichen = pTourFazTrailerDaten.strFazNummer;
					string nummer = pTourFazTrailerDaten.strTrailerNummer;
					if ((!string.IsNullOrEmpty(kennzeichen) && !string.IsNullOrEmpty(nummer)) ||
						(string.IsNullOrEmpty(kennzeichen) && !string.IsNullOrEmpty(nummer))
					   )
					{
						kennzeichen = pTourFazTrailerDaten.strTrailerNummer;
						nummer = pTourFazTrailerDaten.strFazNummer;
					}
					else if (!string.IsNullOrEmpty(kennzeichen) && string.IsNullOrEmpty(nummer))
					{
						FAHRZEUG_DATEN pFahrzeugDaten = new FAHRZEUG_DATEN();
						if (GetFahrzeugDaten(kennzeichen, pFahrzeugDaten) && pFahrzeugDaten.strGestellFahrzeug == "0")
						{
							kennzeichen = "";
							nummer = pTourFazTrailerDaten.strFazNummer;
						}
					}

					// Same decision as the #Fahrzeug_Nr# block, but this one inserts nummer, so
					// the two placeholders always come from one consistent choice.
					strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#Trailer#"), nummer);
				}
				else
				{
					strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#Trailer#"), pTourFazTrailerDaten.strTrailerKennzeichen);
				}
			}
			//7
			string strTourNr;
			string strTourDatum;
			// Tour number and date are fetched every time, even when neither #TourNr# nor
			// #TourDatum# appears in the line.
			GetTourNrDatum(pData.strTourID, out strTourNr, out strTourDatum);
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#TourNr#")) != -1)
			{
				strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#TourNr#"), strTourNr);
			}
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#TourDatum#")) != -1)
			{
				strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#TourDatum#"), strTourDatum);
			}
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#TourBezeichnung#")) != -1)
			{
				strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#TourBezeichnung#"), pData.strTourBezeichnung);
			}
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#TourBemerkung#")) != -1)
			{
				strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#TourBemerkung#"), pData.strTourBemerkung);
			}
			//12   ANZ TOUR POSITIONEN
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#AnzTourPos#")) != -1)
			{
				// Counts stations through GetAnzTourPositionen, so stations with LFNR ≤ 0 or 99
				// are not included.
				int iAnz = GetAnzTourPositionen(pData.strTourID);
				strRes = iAnz.ToString();
				strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#AnzTourPos#"), strRes);
			}
			//13
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#SollKilometer#")) != -1)
			{
				strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#SollKilometer#"), pData.iSollKilometer.ToString());
			}
			//15
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#TourBeginnPlan#")) != -1)
			{
				// A plan time that fails COleDateTime.IsValid against WkUtil.DATETIME_2002 is
				// replaced by an empty string instead of being formatted.
				if (COleDateTime.IsValid(pData.odtTourBeginnPlan, WkUtil.DATETIME_2002))
				{
					strRes = pData.odtTourBeginnPlan.ToString(CWKLNG.NOWKT("dd.MM.yyyy (HH:mm)"));
				}
				else
				{
					strRes = "";
				}

				strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#TourBeginnPlan#"), strRes);
			}
			//16
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#TourEndePlan#")) != -1)
			{
				if (COleDateTime.IsValid(pData.odtTourEndePlan, WkUtil.DATETIME_2002))
				{
					strRes = pData.odtTourEndePlan.ToString(CWKLNG.NOWKT("dd.MM.yyyy (HH:mm)"));
				}
				else
				{
					strRes = "";
				}

				strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#TourEndePlan#"), strRes);
			}
			//29
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#TourBeginnIst#")) != -1)
			{
				strRes = "";
				var strTourID = pData.strTourID;
				TOUR_BEWEGUNGS_DATEN pTourBewegungsDaten_tmp = null;
				// Actual start and end come from CTourBewegungsDaten.Instance, not from pData; a
				// missing record or an invalid time yields an empty string.
				pTourBewegungsDaten_tmp = CTourBewegungsDaten.Instance.GET_TourDaten(strTourID);
				if (pTourBewegungsDaten_tmp != null)
				{
					if (COleDateTime.IsValid(pTourBewegungsDaten_tmp.odtDateTimeTourStart, WkUtil.DATETIME_2002))
					{
						strRes = pTourBewegungsDaten_tmp.odtDateTimeTourStart.ToString(CWKLNG.NOWKT("dd.MM.yyyy (HH:mm)"));
					}
				}
				strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#TourBeginnIst#"), strRes);
			}
			//30
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#TourEndeIst#")) != -1)
			{
				strRes = "";
				var strTourID = pData.strTourID;
				TOUR_BEWEGUNGS_DATEN pTourBewegungsDaten_tmp = null;
				pTourBewegungsDaten_tmp = CTourBewegungsDaten.Instance.GET_TourDaten(strTourID);
				if (pTourBewegungsDaten_tmp != null)
				{
					if (COleDateTime.IsValid(pTourBewegungsDaten_tmp.odtDateTimeTourEnde, WkUtil.DATETIME_2002))
					{
						strRes = pTourBewegungsDaten_tmp.odtDateTimeTourEnde.ToString(CWKLNG.NOWKT("dd.MM.yyyy (HH:mm)"));
					}
				}
				strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#TourEndeIst#"), strRes);
			}
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#MengeVerfuegbar#")) != -1)
			{
				string strVerf = "";
				// Uses CBcSetup.Instance.m_strTourID, the current session tour, not
				// pData.strTourID. Available = tank level at tour start + sum loaded from sources
				// − dispensed sum; for example 5000 + 2000 − 3200 = 3800. The source sum is
				// truncated by the int cast.
				TOUR_BEWEGUNGS_DATEN pTourBewegungsDaten_tmp = CTourBewegungsDaten.Instance.GET_TourDaten(CBcSetup.Instance.m_strTourID);
				if (pTourBewegungsDaten_tmp != null)
				{
					int iTankFuellstandTourStart = pTourBewegungsDaten_tmp.iTankFuellstandTourStart;
					int iSumAbgetankt = GetSumAbgetankteMenge(CBcSetup.Instance.m_strTourID);
					int SumLademengeQuelleZurTour = (int)CTourBewegungsDaten.Instance.GET_SumLademengeQuelleZurTour(CBcSetup.Instance.m_strTourID);
					int iVerfuegbar = iTankFuellstandTourStart + SumLademengeQuelleZurTour - iSumAbgetankt;
					strVerf = string.Format(CWKLNG.NOWKT("{0}"), iVerfuegbar);
				}
				strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#MengeVerfuegbar#"), strVerf);
			}
			// Produktdaten
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#ProduktNr#")) != -1)
			{//24
				strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#ProduktNr#"), pData.strProduktNr);
			}
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#ProduktName#")) != -1)
			{//25
				strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#ProduktName#"), pData.strProduktName);
			}
			if (strZeile1.IndexOf(CWKLNG.NOWKT("#ProdukteMitMengen#")) != -1)
			{
				string strProdukteMitMengen = "";
				// Groups the shipping units whose loading station ID starts with "<tourID>/" and
				// that have an empty VE_ID_TOURPOS_ENTLADEN or VE_KENNZEICHEN3 '6', and sums
				// VE_VOLUMEN per article number.
				string strSQL = CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR, VE_ARTIKEL_NAME_1, SUM(VE_VOLUMEN) AS SUM_VOLUMEN FROM Versandeinheit WHERE ");
				strSQL += string.Format(CWKLNG.NOWKT(" VE_ID_TOURPOS_LADEN LIKE '{0}/%' AND (VE_ID_TOURPOS_ENTLADEN = '' OR VE_KENNZEICHEN3 = '6') "), SqlEscape(pData.strTourID));
				strSQL += CWKLNG.NOWKT("GROUP BY VE_ARTIKEL_NR ORDER BY VE_ARTIKEL_NR");

				using (CDbCursorSql pCSV_Ziel = new CDbCursorSql())
				{
					pCSV_Ziel.Open(strSQL);
					if (pCSV_Ziel.MoveFirst())
					{
						do
						{
							string strArtNr = pCSV_Ziel.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR"));
							// Rows with an empty article number add nothing to the text.
							if (!string.IsNullOrEmpty(strArtNr))
							{
								string strBez = pCSV_Ziel.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_1"));
								string strMenge = pCSV_Ziel.GetDouble(CWKLNG.NOWKT("SUM_VOLUMEN")).ToString();
								string strEinheit = CWKLNG.NOWKT("L");
								// The article name passes through StammdatenUebersetzung with key
								// 100 and the article number before it is printed.
								strBez = PrabordBasePage.StammdatenUebersetzung(100, strArtNr, strBez);
								// Each entry has the form "Name (Menge L);", for example "Diesel
								// (1200 L);". The unit is the fixed literal "L", and the quantity
								// uses the default double ToString.
								strProdukteMitMengen = strProdukteMitMengen + strBez + CWKLNG.NOWKT(" (") + strMenge + " " + strEinheit + CWKLNG.NOWKT(");");

								// The same fixed run of spaces follows every entry, including the
								// last one.
								strProdukteMitMengen += "                                                                      ";
							}
						} while (pCSV_Ziel.MoveNext());
					}
				}

				strZeile1 = strZeile1.Replace(CWKLNG.NOWKT("#ProdukteMitMengen#"), strProdukteMitMengen);
			}

			// Placeholders not handled above stay unchanged in the returned line.
			return strZeile1;
		}

		public static int Tourauswertung(string strTourID, int iTourauswertung, IWkReport aReport)
		{
			// Only evaluation type 1 (punctuality) is implemented; any other value adds nothing to
			// the report. Every path returns 0.
			if (iTourauswertung == 1)
			{
				return TourauswertungPuenktlichkeit(strTourID, aReport);
			}
			return 0;
		}


		public static int TourauswertungPuenktlichkeit(string strTourID, IWkReport aReport)
		{

			int cntTooLate = 0;
			int cntTooEarly = 0;
			int cntOnTime = 0;
			// Only stations with TOURPOS_STATUS = 5 are evaluated, in order of actual arrival.
			string strSQL = string.Format(CWKLNG.NOWKT("SELECT TOURPOS_ID,TOURPOS_ANKUNFT,TOURPOS_TERMIN_VON,TOURPOS_TERMIN_BIS,TOURPOS_TERMIN_VON2,TOURPOS_TERMIN_BIS2,TOURPOS_ANKUNFT_PLAN,TOURPOS_ABFAHRT_PLAN FROM Tourstation WHERE TOURPOS_TOURID='{0}' AND TOURPOS_STATUS = 5 ORDER BY TOURPOS_ANKUNFT"), SqlEscape(strTourID));
			using (CDbCursorSql pListe = new CDbCursorSql())
			{
				pListe.Open(strSQL);
				if (!pListe.MoveFirst())
				{
					return 0;
				}
				do
				{
					string strTourPosID = pListe.GetString(CWKLNG.NOWKT("TOURPOS_ID"));
					if (IstLager(strTourPosID))
					{
						// In a do-while, continue jumps to the MoveNext condition, so warehouse
						// stations are skipped without ending the loop.
						continue;
					}
					COleDateTime odtPlan = pListe.GetDateTime(CWKLNG.NOWKT("TOURPOS_ANKUNFT_PLAN"));
					COleDateTime odtPlanAbfahrt = pListe.GetDateTime(CWKLNG.NOWKT("TOURPOS_ABFAHRT_PLAN"));

					COleDateTime b1 = pListe.GetDateTime(CWKLNG.NOWKT("TOURPOS_TERMIN_VON"));
					COleDateTime b2 = pListe.GetDateTime(CWKLNG.NOWKT("TOURPOS_TERMIN_VON2"));
					COleDateTime e1 = pListe.GetDateTime(CWKLNG.NOWKT("TOURPOS_TERMIN_BIS"));
					COleDateTime e2 = pListe.GetDateTime(CWKLNG.NOWKT("TOURPOS_TERMIN_BIS2"));

					COleDateTime o = pListe.GetDateTime(CWKLNG.NOWKT("TOURPOS_ANKUNFT"));
					// Only the first time window (TERMIN_VON/TERMIN_BIS) decides the outcome; the
					// second window and the planned times appear only in the log line. The
					// counting below treats a negative result as early, a positive result as late
					// and zero as on time.
					int iRes = COleDateTime.InTimeRange(o, b1, e1);

					WkEnvironment.Instance.Logger.log("**PKT " + strTourPosID + " res=" + iRes + " Ankunft=" + o.ToDateTimeString() + "" +
													  "  v1=" + b1.ToDateTimeString() + " b1=" + e1.ToDateTimeString() +
													  "  v2=" + b2.ToDateTimeString() + " b2=" + e2.ToDateTimeString() +
													  "  pv=" + odtPlan.ToDateTimeString() + " pb=" + odtPlanAbfahrt.ToDateTimeString()
					                                 );

					if (iRes < 0)
					{
						cntTooEarly++;
					}
					else if (iRes > 0)
					{
						cntTooLate++;
					}
					else
					{
						cntOnTime++;
					}
				} while (pListe.MoveNext());
			}
			// The total counts only non-warehouse stations with status 5; when there are none, no
			// headline is written.
			int iTourPosAnz = cntTooLate + cntTooEarly + cntOnTime;
			if (iTourPosAnz == 0)
			{
				return 0;
			}
			// The headline and the item lines use localized text IDs. Each item line receives its
			// count and the total, for example 3 of 4. Categories with a count of 0 are left out.
			aReport.AddHeadline(LNG.DE(CWKLNG.WKT_(97179), Array.Empty<object>()));
			if (cntOnTime > 0)
			{
				aReport.AddItem(string.Format(CWKLNG.WKT_(97180), cntOnTime, iTourPosAnz));
			}
			if (cntTooLate > 0)
			{
				aReport.AddItem(string.Format(CWKLNG.WKT_(97181), cntTooLate, iTourPosAnz));
			}
			if (cntTooEarly > 0)
			{
				aReport.AddItem(string.Format(CWKLNG.WKT_(97182), cntTooEarly, iTourPosAnz));
			}
			return 0;
		}

		public static int ExistTourTeilweise()
		{
			int iRes = 0;
			// Counts tours with status -1 and TOUR_AKTIV = 0; returns 0 if the query yields no
			// row.
			string strSQL = CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Tourkopf WHERE TOUR_STATUS = -1 AND TOUR_AKTIV = 0");
			using (CDbCursorSql pListe = new CDbCursorSql())
			{
				pListe.Open(strSQL);
				if (!pListe.MoveFirst())
					return iRes;

				iRes = pListe.GetInt(CWKLNG.NOWKT("ANZ"));
			}
			return iRes;
		}
		/// <summary>
		/// ExistTour summary.
		/// - Anzahl der offenen aktiven Touren.
		/// </summary>
		public static int ExistTour()
		{
			int iRes = 0;

			// Counts active tours with status -1 or 0. The filter below starts with "AND" and
			// relies on the trailing space of this string.
			string strSQL = CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Tourkopf WHERE (TOUR_STATUS = -1 OR TOUR_STATUS = 0) AND TOUR_AKTIV = 1 ");
			// With FahrerPrüfungTourannahme = 1, the count is limited to tours with neither driver
			// nor co-driver set, or where either stored number equals the session driver or
			// co-driver.
			if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahrerPrüfungTourannahme"), 0) == 1)
			{
				// Placeholders {2} and {3} receive the same values as {0} and {1}, so this
				// produces the same SQL as ExistOffeneTour.
				string strTourListWhere = string.Format(CWKLNG.NOWKT("AND ( (TOUR_FAHRER_NR = '' AND TOUR_BEIFAHRER_NR = '') OR (TOUR_FAHRER_NR <> '' AND (TOUR_FAHRER_NR = '{0}' OR TOUR_FAHRER_NR = '{1}')) OR (TOUR_BEIFAHRER_NR <> '' AND (TOUR_BEIFAHRER_NR = '{2}' OR TOUR_BEIFAHRER_NR = '{3}')) )"), SqlEscape(CBcSetup.Instance.m_strFahrer), SqlEscape(CBcSetup.Instance.m_strBeifahrer), SqlEscape(CBcSetup.Instance.m_strFahrer), SqlEscape(CBcSetup.Instance.m_strBeifahrer));
				strSQL += strTourListWhere;
			}
			using (CDbCursorSql pListe = new CDbCursorSql())
			{
				pListe.Open(strSQL);
				if (!pListe.MoveFirst())
					return iRes;

				iRes = pListe.GetInt(CWKLNG.NOWKT("ANZ"));
			}

			return iRes;

		}

		public static int ExistOffeneTour()
		{
			int iRes = 0;
			string strSQL = CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Tourkopf WHERE (TOUR_STATUS = -1 OR TOUR_STATUS = 0) AND TOUR_AKTIV = 1 ");
			if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahrerPrüfungTourannahme"), 0) == 1)
			{
				// Reuses {0} and {1} for the co-driver test. The full statement is identical to
				// ExistTour(), so both methods return the same count.
				string strTourListWhere = string.Format(CWKLNG.NOWKT("AND ( (TOUR_FAHRER_NR = '' AND TOUR_BEIFAHRER_NR = '') OR (TOUR_FAHRER_NR <> '' AND (TOUR_FAHRER_NR = '{0}' OR TOUR_FAHRER_NR = '{1}')) OR (TOUR_BEIFAHRER_NR <> '' AND (TOUR_BEIFAHRER_NR = '{0}' OR TOUR_BEIFAHRER_NR = '{1}')) )"), SqlEscape(CBcSetup.Instance.m_strFahrer), SqlEscape(CBcSetup.Instance.m_strBeifahrer));
				strSQL += strTourListWhere;
			}
			using (CDbCursorSql pListe = new CDbCursorSql())
			{
				pListe.Open(strSQL);
				if (!pListe.MoveFirst())
					return iRes;

				iRes = pListe.GetInt(CWKLNG.NOWKT("ANZ"));
			}
			return iRes;
		}
		/// <summary>
		/// ExistTour summary.
		/// - TOUR_AKTIV der Tour, -1 wenn die Tour nicht vorhanden ist.
		/// </summary>
		public static int ExistTour(string strTourID)
		{
			// Returns -1 when no tour with this ID exists; otherwise it returns the stored
			// TOUR_AKTIV value.
			int iRes = -1;
			string strSQL = string.Format(CWKLNG.NOWKT("SELECT TOUR_AKTIV FROM Tourkopf WHERE TOUR_ID = '{0}'"), SqlEscape(strTourID));
			using (CDbCursorSql pListe = new CDbCursorSql())
			{
				pListe.Open(strSQL);
				if (!pListe.MoveFirst())
					return iRes;

				iRes = pListe.GetInt(CWKLNG.NOWKT("TOUR_AKTIV"));
			}
			return iRes;
		}

		/// <summary>
		/// IsLastDoneTourID summary.
		/// </summary>
		public static bool IsLastDoneTourId(string strTourId, int iRolle)
		{
			// A different tour ID never matches. Roles ≤ 0 on both sides count as equal (for
			// example 0 and -1); otherwise the roles must be exactly equal. Example: iRolle 0 with
			// last role 2 gives false.
			if (CBcSetup.Instance.m_strLastDoneTourID != strTourId)
			{
				return false;
			}
			if (iRolle <= 0 && CBcSetup.Instance.m_iLastDoneRolle <= 0)
			{
				return true;
			}
			if (CBcSetup.Instance.m_iLastDoneRolle != iRolle)
			{
				return false;
			}
			return true;
		}


		/// <summary>
		/// GetAnzTourPositionen summary.
		/// Anzahl aller nutzbaren Tourstationen ==> IGNORIERE -2,-1 und 99
		/// </summary>
		public static int GetAnzTourPositionen(string strTourID)
		{
			int iAnz = 0;
			// LFNR must be greater than 0 and not 99, so LFNR 0 is excluded as well as -2, -1 and
			// 99.
			string strSQL = string.Format(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Tourstation WHERE TOURPOS_TOURID = '{0}' AND TOURPOS_LFNR > 0 AND TOURPOS_LFNR <> 99"), SqlEscape(strTourID));
			using (CDbCursorSql pListe = new CDbCursorSql())
			{
				pListe.Open(strSQL);
				if (!pListe.MoveFirst())
				{
					return iAnz;
				}
				iAnz = pListe.GetInt(CWKLNG.NOWKT("ANZ"));
			}
			return iAnz;
		}


		/// <summary>
		/// GetAnzTourPositionenNichtErledigt summary.
		/// </summary>
		public static int GetAnzTourPositionenNichtErledigt(string strTourID)
		{
			int iAnz = 0;
			// Counts every station of the tour whose status is neither 4 nor 5, including LFNR -2,
			// -1 and 99, unlike GetAnzTourPositionen.
			string strSQL = string.Format(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Tourstation WHERE TOURPOS_STATUS != 4 AND TOURPOS_STATUS != 5 AND TOURPOS_TOURID = '{0}' "), SqlEscape(strTourID));
			using (CDbCursorSql pListe = new CDbCursorSql())
			{
				pListe.Open(strSQL);
				if (!pListe.MoveFirst())
				{
					return iAnz;
				}
				iAnz = pListe.GetInt(CWKLNG.NOWKT("ANZ"));
			}
			return iAnz;
		}

		/// <summary>
		/// TourPosErledigt summary.
		/// </summary>
		public static int GetAnzTourPositionenErledigt_OBRIVEX(string strTourID, bool bStorniert)
		{
			int iAnz = 0;
			// The trailing "AND" here and the leading space of strSQL2 join into one condition.
			// Only ERLED_STATUS 5 is counted, or 4 and 5 when bStorniert is true.
			string strSQL = string.Format(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Tourstation WHERE TOURPOS_TOURID = '{0}' AND"), SqlEscape(strTourID));
			string strSQL2 = CWKLNG.NOWKT(" TOURPOS_ERLED_STATUS = 5");
			if (bStorniert)
			{
				strSQL2 = CWKLNG.NOWKT(" (TOURPOS_ERLED_STATUS = 4 OR TOURPOS_ERLED_STATUS = 5)");
			}
			strSQL += strSQL2;
			using (CDbCursorSql pListe = new CDbCursorSql())
			{
				pListe.Open(strSQL);
				if (!pListe.MoveFirst())
				{
					return iAnz;
				}
				iAnz = pListe.GetInt(CWKLNG.NOWKT("ANZ"));
			}
			return iAnz;


		}

		/// <summary>
		/// ExistLeereTour summary.
		/// </summary>
		public static bool ExistLeereTour()
		{
			bool bRes = false;
			// Returns true at the first active status -1 tour that has no counted stations, which
			// costs one extra query per tour; with no such tours the result is false.
			string strSQL = CWKLNG.NOWKT("SELECT TOUR_ID FROM Tourkopf WHERE TOUR_STATUS = -1 AND TOUR_AKTIV = 1");
			using (CDbCursorSql pListe = new CDbCursorSql())
			{
				pListe.Open(strSQL);
				if (!pListe.MoveFirst())
				{
					return bRes;
				}
				do
				{
					string strTourID = pListe.GetString(CWKLNG.NOWKT("TOUR_ID"));
					if (GetAnzTourPositionen(strTourID) == 0)
					{
						bRes = true;
						return bRes;
					}
				} while (pListe.MoveNext());


			}
			return bRes;
		}


		/// <summary>
		/// ExistTourPos summary.
		/// </summary>
		public static bool ExistTourPos(string strTourPosID)
		{
			// True when at least one station row has this ID.
			bool bRes = true;

			string strSQL = string.Format(CWKLNG.NOWKT("SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_ID = '{0}'"), SqlEscape(strTourPosID));
			using (CDbCursorSql pListe = new CDbCursorSql())
			{
				pListe.Open(strSQL);
				if (!pListe.MoveFirst())
				{
					bRes = false;
				}

			}
			return bRes;
		}

		/// <summary>
		/// StringListeLademittelDerTour summary.
		/// </summary>
		public static string StringListeLademittelDerTour(string strTourID, string format = null)
		{
			// Stays null, not empty, when there are no rows or every count is 0, so callers must
			// handle null.
			string strRes = null;
			if (string.IsNullOrEmpty(format))
			{
				// The default format yields one line per carrier, for example "Name 12\n": {0} is
				// the description and {1} the count.
				format = CWKLNG.NOWKT("{0} {1}\n");
			}
			string strSQL = CWKLNG.NOWKT("SELECT SUM(LMB_ANZ_GELADEN) AS LMB_ANZ, LM_BEZEICHNUNG, ");
			strSQL += CWKLNG.NOWKT(" SUM(LMB_ANZ_GELADEN) AS ANZGEL, SUM(LMB_ANZ_ENTLADEN) AS ANZENT");
			strSQL += CWKLNG.NOWKT(" FROM Lademittelbewegungen, Lademittel, Tourstation ");
			// Movements at the tour's "/ -2" and "/ -1" station IDs (with a space before the
			// number) are excluded only when the station kind is 'L'.
			string strSQL2 = string.Format(CWKLNG.NOWKT(" WHERE (LMB_TOURPOS_ID = TOURPOS_ID AND ((LMB_TOURPOS_ID != '{0}/ -2' AND LMB_TOURPOS_ID != '{0}/ -1') OR TOURPOS_KD_ART != 'L')) AND (LMB_LM_ID = LM_ID) AND (TOURPOS_TOURID = '{0}')"), SqlEscape(strTourID));

			strSQL += strSQL2;
			strSQL += CWKLNG.NOWKT(" GROUP BY LM_ID,LM_BEZEICHNUNG ORDER BY LM_BEZEICHNUNG");

			using (CDbCursorSql pListe = new CDbCursorSql())
			{
				pListe.Open(strSQL);
				if (!pListe.MoveFirst())
				{
					return strRes;
				}
				do
				{
					int iAnz;
					// Only the loaded sum per carrier decides; carriers with 0 loaded are left
					// out.
					iAnz = pListe.GetInt(CWKLNG.NOWKT("LMB_ANZ"));
					if (iAnz != 0)
					{
						if (strRes == null)
						{
							strRes = string.Format(format, pListe.GetString(CWKLNG.NOWKT("LM_BEZEICHNUNG")), iAnz.ToString());
						}
						else
						{
							strRes += string.Format(format, pListe.GetString(CWKLNG.NOWKT("LM_BEZEICHNUNG")), iAnz.ToString());
						}
					}
				} while (pListe.MoveNext());
			}
			return strRes;
		}


		public static string GetTourOnlyOpenID()
		{
			string strRes = "";
			// Takes the first active tour with status -1, 0, 6 or 8. With no ORDER BY, the
			// database row order decides which tour is returned when several match. Returns an
			// empty string when none matches.
			string strSQL = CWKLNG.NOWKT("SELECT TOUR_ID, TOUR_KZ_REIHENFOLGE, TOUR_KZ_EINGABE_KM_STAND FROM Tourkopf WHERE TOUR_STATUS IN (-1,0,6,8) AND TOUR_AKTIV = 1");

			using (CDbCursorSql pListe = new CDbCursorSql())
			{
				pListe.Open(strSQL);
				if (!pListe.MoveFirst())
				{
					return strRes;
				}
				strRes = pListe.GetString(CWKLNG.NOWKT("TOUR_ID"));
			}
			return strRes;
		}
		public static WkDataItemDictionary<WkDataItemDictionary<string>> GetTourDataItemDictionary()
		{
			var res = new WkDataItemDictionary<WkDataItemDictionary<string>>();
			WkDataItemDictionary<string> header = new WkDataItemDictionary<string>();
			string tmp;
			string strTourID = "";
			// Uses the same filter as GetTourOnlyOpenID and reads only the first row, so the
			// result has at most one tour. It is empty when no tour matches.
			string strSQL = CWKLNG.NOWKT("SELECT * FROM Tourkopf WHERE TOUR_STATUS IN (-1,0,6,8) AND TOUR_AKTIV = 1");
			using (CDbCursorSql pListe = new CDbCursorSql())
			{
				pListe.Open(strSQL);
				if (!pListe.MoveFirst())
				{
					return res;
				}

				strTourID = pListe.GetString(CWKLNG.NOWKT("TOUR_ID"));
				// Uses GetTourNrTourDatum; the date is reformatted as dd.MM.yyyy for the header.
				GetTourNrTourDatum(strTourID, out var iTourNr, out var TourDatum);
				header.Add(CWKLNG.NOWKT("TOUR_ID"), strTourID);
				header.Add(CWKLNG.NOWKT("TourNr"), iTourNr);
				header.Add(CWKLNG.NOWKT("TourDatum"), WkUtil.toDateTimeNoTimeZone(TourDatum).ToString(CWKLNG.NOWKT("dd.MM.yyyy")));

				tmp = pListe.GetString(CWKLNG.NOWKT("TOUR_KZ_REIHENFOLGE"));
				header.Add(CWKLNG.NOWKT("TOUR_KZ_REIHENFOLGE"), tmp);

				tmp = pListe.GetString(CWKLNG.NOWKT("TOUR_KZ_EINGABE_KM_STAND"));
				header.Add(CWKLNG.NOWKT("TOUR_KZ_EINGABE_KM_STAND"), tmp);

				tmp = pListe.GetString(CWKLNG.NOWKT("TOUR_BEZEICHNUNG"));
				header.Add(CWKLNG.NOWKT("TourBezeichnung"), tmp);

				tmp = pListe.GetString(CWKLNG.NOWKT("TOUR_TOURBEGIN_PLAN"));
				// Plan times are read as strings and converted with WkUtil.toDateTimeNoTimeZone.
				// Each is stored twice: as dd.MM.yy HH:mm and as time only.
				header.Add(CWKLNG.NOWKT("TourBeginnPlan"), WkUtil.toDateTimeNoTimeZone(tmp).ToString(CWKLNG.NOWKT("dd.MM.yy HH:mm")));
				header.Add(CWKLNG.NOWKT("TourBeginnPlanOnlyTime"), WkUtil.toDateTimeNoTimeZone(tmp).ToString(CWKLNG.NOWKT("HH:mm")));

				tmp = pListe.GetString(CWKLNG.NOWKT("TOUR_TOURENDE_PLAN"));
				header.Add(CWKLNG.NOWKT("TourEndePlan"), WkUtil.toDateTimeNoTimeZone(tmp).ToString(CWKLNG.NOWKT("dd.MM.yy HH:mm")));
				header.Add(CWKLNG.NOWKT("TourEndePlanOnlyTime"), WkUtil.toDateTimeNoTimeZone(tmp).ToString(CWKLNG.NOWKT("HH:mm")));

				int itmp = pListe.GetInt(CWKLNG.NOWKT("TOUR_STATUS"));
				header.Add(CWKLNG.NOWKT("TOUR_STATUS"), itmp.ToString());
			}
			//11:Anzahl Tourstationen mit echten Kunden. Ignoriere Wartezeit
			header.Add(CWKLNG.NOWKT("AnzTourPos"), string.Empty);
			using (CDbCursorSql cs = new CDbCursorSql())
			{
				strSQL = string.Format(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Tourstation WHERE TOURPOS_TOURID = '{0}' AND TOURPOS_LFNR > 0 AND TOURPOS_LFNR <> 99"), SqlEscape(strTourID));
				cs.SQLQuery(strSQL);
				if (cs.MoveFirst())
				{
					int itmp = cs.GetInt(CWKLNG.NOWKT("ANZ"));
					header[CWKLNG.NOWKT("AnzTourPos")] = itmp.ToString();
				}
			}
			// Reached only after a tour row was read, so strTourID is set and the outer dictionary
			// has exactly one entry.
			res.Add(strTourID, header);
			return res;
		}
		/// <summary>
		/// GetSumAbgetankteMenge summary.
		/// </summary>
		public static int GetSumAbgetankteMenge(string strTourID, string strTourPosID = "")
		{
			int iRes = 0;
			using (CDbCursorSql pListe = new CDbCursorSql())
			{
				string strSQL = CWKLNG.NOWKT("SELECT SUM(RUECK_LIEFERMENGE) AS SUM_MENGE_ABGETANKT FROM Rueckerfassung, Tourstation ");
				// Sums the dispensed quantity over all stations of the tour except source stations
				// (kind 'Q'); the strTourPosID parameter plays no part in the query.
				string strSQL2 = string.Format(CWKLNG.NOWKT("WHERE (RUECK_TOURID = '{0}') AND (RUECK_TOURPOS_ID = TOURPOS_ID) AND (TOURPOS_KD_ART <> 'Q')"), SqlEscape(strTourID));
				strSQL += strSQL2;
				pListe.Open(strSQL);
				if (!pListe.MoveFirst())
				{
					return iRes;
				}
				double dMenge = pListe.GetDouble(CWKLNG.NOWKT("SUM_MENGE_ABGETANKT"));
				// A sum of zero, a negative sum or a NULL sum read as ≤ 0 returns 0. A positive
				// sum is truncated, so 1234.7 gives 1234.
				if (dMenge > 0.0)
				{
					iRes = (int)dMenge;
				}
			}
			return iRes;
		}


		/// <summary>
		/// GetSumAbgetankteMengeSeitLetzterQuelle summary.
		/// </summary>
		public static int GetSumAbgetankteMengeSeitLetzterQuelle(string strTourID, string strLetzteQuelle_TourPosID)
		{
			int iRes = 0;

			GetTourPosLfNr(CBcSetup.Instance.m_strTourID, strLetzteQuelle_TourPosID);

			using (CDbCursorSql pListe = new CDbCursorSql())
			{
				string strSQL = CWKLNG.NOWKT("SELECT SUM(RUECK_LIEFERMENGE) AS SUM_MENGE_ABGETANKT FROM Rueckerfassung, Tourstation ");
				// Restricted further to records whose RUECK_LETZTE_QUELLE equals the given source
				// station ID.
				string strSQL2 = string.Format(CWKLNG.NOWKT("WHERE (RUECK_TOURID = '{0}') AND (RUECK_TOURPOS_ID = TOURPOS_ID) AND (TOURPOS_KD_ART <> 'Q') AND (RUECK_LETZTE_QUELLE = '{1}')"), SqlEscape(strTourID), SqlEscape(strLetzteQuelle_TourPosID));
				strSQL += strSQL2;
				pListe.Open(strSQL);
				if (!pListe.MoveFirst())
				{
					return iRes;
				}
				// Reads the sum with GetInt, unlike the double read in GetSumAbgetankteMenge.
				iRes = pListe.GetInt(CWKLNG.NOWKT("SUM_MENGE_ABGETANKT"));
			}
			return iRes;
		}



	}
}
