/*
 * Builds a tour report from three text templates (tour header, one block per tour station, tour
 * end) and fills their #...# placeholders with tour, vehicle, customer, article and quantity data.
 * DRUCK_TourBericht first gathers the tour-wide values once and runs the header template. It then
 * queries the tour's stations in running-number order and emits the whole position template once
 * for each station, and after that runs the end template. Each filled line is appended to
 * arDruckZeilen, and at the end each entry of that array is encoded into printer bytes in buffer
 * and replaced by its display form. Running totals such as the delivered quantity and the mode-8
 * print quantity carry over from station to station, so station order changes the printed
 * quantities.
 */
using System;
using System.Data;
using JalreRio;
using WkBase;

namespace BusinessLogik
{
	public partial class PrabordPrinterUtils {

		/// <summary>
		/// Returns -1 for an empty tour ID, passes through any value of zero or below that
		/// ErmittleDateiZeilen reports for a template, and otherwise returns the value from the
		/// last ArrayCopy call. bDrucker picks the printer or screen variant of each template, and
		/// strLandISO3 picks the country variant. dontReplaceIfValEmpty and valToUpper reach only
		/// the WkUtil.ReplaceStr calls; placeholders handled with string.Replace ignore both flags.
		/// </summary>
		private static int DRUCK_TourBericht(CStringArray arDruckZeilen, byte[] buffer, string strTourID, string strLandISO3, bool bDrucker, bool dontReplaceIfValEmpty, bool valToUpper)
		{
			// Without a tour ID nothing is looked up or added to arDruckZeilen; the method only
			// logs a warning before it returns -1.
			if (string.IsNullOrEmpty(strTourID)) {
				JalreRio.WkEnvironment.Instance.Logger.warn (JalreRio.LNG.DE (CWKLNG.WKT_(79318)) + CWKLNG.CRLF + JalreRio.LNG.DE (CWKLNG.WKT_(79319))); 
				return -1;
			}
			// The clock is read once, so every #DATUM# and #ZEIT# in all three sections shares the
			// same timestamp, unless strDatum is reassigned by the production or loading date
			// branches further down.
			COleDateTime odtJetzt = COleDateTime.Current();
			string strDatum = odtJetzt.ToString (CWKLNG.NOWKT("dd.MM.yyyy"));
			string strZeit = odtJetzt.ToString (CWKLNG.NOWKT("HH:mm"));
			string strInfo;

			COleDateTime odtTourStart;
			COleDateTime odtTourEnde;
			// Start and end come back through out parameters and are checked later with IsValid
			// and m_dt thresholds, because a tour that has not started or ended may return an
			// unset date.
			TourenUtils.GetTourStartTourEnde (strTourID, out odtTourStart, out odtTourEnde);
			// tourDaten can be null, and every later use checks for that. Without movement data
			// the fill levels, certificates and km values print empty, and the remaining quantity
			// falls back to the Firma-dependent text.
			TOUR_BEWEGUNGS_DATEN tourDaten = CTourBewegungsDaten.Instance.GET_TourDaten (strTourID);
			int lGesamtMengeStart = 0;
			// Sum of the quantity loaded at source stations for the whole tour; the cast to int
			// drops any fractional part.
			lGesamtMengeStart = (int)CTourBewegungsDaten.Instance.GET_SumLademengeQuelleZurTour (strTourID);
			int lGesamtMengeEnde = 0;
			// The empty second argument is passed as is. The result is the tour-wide delivered
			// total, which is used for #MENGE_ABGETANKT# and in the header remaining-quantity
			// formulas.
			lGesamtMengeEnde = TourenUtils.GetSumAbgetankteMenge (strTourID, "");
			CStringArray saZeilen = new CStringArray ();
			// The template name prefix switches between the Prn (printer) and Scr (screen)
			// variants. The same switch is repeated for the position and end templates below.
			string strFileExtDrucker = CWKLNG.NOWKT("TourKopfPrn_");
			if (!bDrucker) {
				strFileExtDrucker = CWKLNG.NOWKT("TourKopfScr_");
			}
			string strFileExt = "";
			// GetPrintTemplateName combines the prefix with the country code and returns the
			// extension through strFileExt, which is not read again. A result of zero or below
			// stops the report before any header line is added.
			int nRetVal = ErmittleDateiZeilen (GetPrintTemplateName (strFileExtDrucker, strLandISO3, out strFileExt), saZeilen);
			if (nRetVal <= 0) {
				return nRetVal;
			}

			// Reset so that the value left over from reading the template does not leak into the
			// final byte count, which starts again from zero further down.
			nRetVal = 0;

			string strTourPosID;
			string strTemp;

			// ID of the tour's source station. It decides kdQuelle, and through kdQuelle.strTankNr
			// it decides the tank whose NSIS value every station prints.
			strTourPosID = TourenUtils.GetTourPosIDFromQuelle (strTourID);

			DB_KUNDEN_DATEN kdQuelle;
			DB_KUNDEN_DATEN kdStart;
			DB_KUNDEN_DATEN kdZiel;
			kdQuelle = TourenUtils.GetKundenDaten (strTourID, strTourPosID);
			// "S" and "Z" are passed in place of a station ID to fetch the start and target
			// warehouse data used by the STARTLAGER and ZIELLAGER placeholders.
			kdStart = TourenUtils.GetKundenDaten (strTourID, CWKLNG.NOWKT("S"));
			kdZiel = TourenUtils.GetKundenDaten (strTourID, CWKLNG.NOWKT("Z"));

			string strArtNr;
			string strArtName1;
			string strArtName2;
			string strArtName3;
			string strArtName4;
			string strArtName5;
			// Only strArtNr from this call survives; it is printed for #PRODUKT_NAME#. strArtName1
			// is cleared below and filled again by GetArtikelFromTour.
			TourenUtils.GetProduktFromTour (strTourID, out strArtNr, out strArtName1);
			string strGGVSNr;
			string strGGVSName1;
			string strGGVSName2;
			// GGVS number and names feed the ART_GGVS placeholders and the empty-tank info texts
			// in the header.
			TourenUtils.GetGGSVFromTour (strTourID, out strGGVSNr, out strGGVSName1, out strGGVSName2);
			string strOrgAuNr;
			TourenUtils.GetOrgAuNrFromTour (strTourID, out strOrgAuNr);


			// The names are cleared before the call so that any out value the call leaves empty
			// prints as an empty string.
			string strArtikelID = "";
			strArtName1 = "";
			strArtName2 = "";
			strArtName3 = "";
			strArtName4 = "";
			strArtName5 = "";
			TourenUtils.GetArtikelFromTour (strTourID, out strArtikelID, out strArtName1, out strArtName2, out strArtName3, out strArtName4, out strArtName5);

			// This value is replaced when a header line actually contains #XE_NUMMER#, so the
			// printed XE number comes from the sequence display call inside the loop.
			string strXENummer = TourenUtils.GetXENr (strTourID, false);

			DB_TOUR_BEFOERDERER_DATEN befoerderer = DB_TOUR_BEFOERDERER_DATEN.GetBefoerdererDaten (strTourID);

			// LiefereinheitFAZ
			int iFuellstand = 0;
			string strLiefereinheitFAZ = CWKLNG.NOWKT("KG");
			TourenUtils.GetTourFuellstandEinheit (strTourID, ref iFuellstand, ref strLiefereinheitFAZ);

			string strFahrzeugNummer;
			string strTrailerNummer;
			DB_TOUR_FAZ_TRAILER_DATEN fazTrailerDaten = new DB_TOUR_FAZ_TRAILER_DATEN ();
			// The call fills the passed object in place; the vehicle and trailer numbers, number
			// plates and load weights below are all read from it.
			TourenUtils.GetTourFazTrailerDaten (strTourID, fazTrailerDaten);
			strFahrzeugNummer = fazTrailerDaten.strFazNummer;
			strTrailerNummer = fazTrailerDaten.strTrailerNummer;
			// TrimEnd needs both numbers to be non-null, which relies on GetTourFazTrailerDaten
			// always setting them.
			strFahrzeugNummer = strFahrzeugNummer.TrimEnd ();
			strTrailerNummer = strTrailerNummer.TrimEnd ();

			TRAILER_DATEN trailer = new TRAILER_DATEN ();;
			// Outside the two Firma values named in this test, non-empty vehicle and trailer
			// numbers from CBcSetup replace the tour's own numbers, and the trailer data is looked
			// up by the resulting trailer number. For those two values the tour numbers stay as
			// they are and the trailer lookup always uses the setup trailer.
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("MESSER") && WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("VALBEMEX"))
			{
				// die FAZ und Trailer kommen aus den Tourenparametern
				if (!string.IsNullOrEmpty (CBcSetup.Instance.m_strFahrzeug)) {
					strFahrzeugNummer = CBcSetup.Instance.m_strFahrzeug;
				}
				if (!string.IsNullOrEmpty (CBcSetup.Instance.m_strTrailer)) {
					strTrailerNummer = CBcSetup.Instance.m_strTrailer;
				}
				// Fills trailer in place; its number plate is printed for #TRAILER_KENNZEICHEN#,
				// while #TOUR_TRAILER_KENNZEICHEN# uses the plate from fazTrailerDaten.
				TourenUtils.GetTrailerDaten (strTrailerNummer, trailer);
			}
			else
			{
				TourenUtils.GetTrailerDaten (CBcSetup.Instance.m_strTrailer, trailer);
			}

			string strFahrer;
			string strBeifahrer;
			// Both out values must be non-null for the TrimEnd calls; GetPersonNameVorname then
			// turns each ID into the printed name form.
			TourenUtils.GetTourFahrerBeifahrer (strTourID, out strFahrer, out strBeifahrer);
			strFahrer = strFahrer.TrimEnd ();
			strBeifahrer = strBeifahrer.TrimEnd ();
			strFahrer = TourenUtils.GetPersonNameVorname (strFahrer, false);
			strBeifahrer = TourenUtils.GetPersonNameVorname (strBeifahrer, false);

			// Each header template line is filled on its own and appended once, so a placeholder
			// that appears on two lines is looked up twice for the conditional values.
			for (int nNr = 0; nNr < saZeilen.GetSize (); nNr++)
			{
				string strText = saZeilen [nNr];

				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#DATUM#"), strDatum, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ZEIT#"), strZeit, dontReplaceIfValEmpty, valToUpper);
				// The station count is fetched only when the line uses it, which keeps database
				// calls away from lines that do not need it.
				if (strText.IndexOf (CWKLNG.NOWKT("#ANZ_TOUR_POS#")) != -1) {
					int cur = TourenUtils.GetAnzTourPositionen (strTourID);
					strText = strText.Replace (CWKLNG.NOWKT("#ANZ_TOUR_POS#"), cur.ToString ());
				}
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BC_ID#"), CBcSetup.Instance.m_strBCID, dontReplaceIfValEmpty, valToUpper);
				if (strText.IndexOf (CWKLNG.NOWKT("#XE_NUMMER#")) != -1)
				{
					// Fetched again for each line that contains the placeholder, so two such lines
					// each make their own sequence display call.
					strXENummer = TourenUtils.Get_XEXFSeqNr_Anzeige(CWKLNG.NOWKT("XE"));
					strText = strText.Replace (CWKLNG.NOWKT("#XE_NUMMER#"), strXENummer);
				}
				// Replacing this placeholder reassigns strDatum when a valid production date is
				// set. Every #DATUM# met afterwards, in later header lines, station lines and end
				// lines, then prints that date instead of today's.
				if (strText.IndexOf (CWKLNG.NOWKT("#PROD_DATUM#")) != -1) {
					if (tourDaten != null && COleDateTime.IsValid(tourDaten.odtProduktionsDatum) && tourDaten.odtProduktionsDatum.m_dt > 0) {
						strDatum = tourDaten.odtProduktionsDatum.ToString (CWKLNG.NOWKT("dd.MM.yyyy"));
					}
					strText = strText.Replace (CWKLNG.NOWKT("#PROD_DATUM#"), strDatum);
				}
				// Works like the production date branch: a valid loading date also reassigns
				// strDatum, so whichever of the two branches runs last decides the later #DATUM#
				// value.
				if (strText.IndexOf (CWKLNG.NOWKT("#VERLADEDATUM#")) != -1) {
					if (tourDaten != null && COleDateTime.IsValid(tourDaten.odtVerladeDatum) && tourDaten.odtVerladeDatum.m_dt > 0) {
						strDatum = tourDaten.odtVerladeDatum.ToString (CWKLNG.NOWKT("dd.MM.yyyy"));
					}
					strText = strText.Replace (CWKLNG.NOWKT("#VERLADEDATUM#"), strDatum);
				}
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#TRAILER_KENNZEICHEN#"), trailer.strKennzeichen, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#TOUR_FAHRER#"), strFahrer, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#TOUR_BEIFAHRER#"), strBeifahrer, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#TOUR_FAHRZEUG_NUMMER#"), strFahrzeugNummer, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#TOUR_TRAILER_NUMMER#"), strTrailerNummer, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#TOUR_TRAILER_KENNZEICHEN#"), fazTrailerDaten.strTrailerKennzeichen, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#TOUR_FAHRZEUG_KENNZEICHEN#"), fazTrailerDaten.strFazKennzeichen, dontReplaceIfValEmpty, valToUpper);
				// The vehicle load weight is converted only for the two Firma values in the inner
				// test; all other settings print iFazLadegewicht unchanged.
				if (strText.IndexOf (CWKLNG.NOWKT("#TOUR_FAHRZEUG_LADEGEWICHT#")) != -1)
				{
					int ladegewicht = fazTrailerDaten.iFazLadegewicht;
					if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("MESSER") ||
						WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("VALBEMEX"))
					{
						double dQuellKonv = 1.0;
						double dZielKonv = 1.0;
						using (CDbCursorSql dbFktKg2 = new CDbCursorSql()) {
							// The tour ID is matched as a prefix of either the unloading or the
							// loading station column of Versandeinheit, with single quotes doubled
							// so the ID stays inside the SQL literal.
							string strSQL = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_FKT_KG_2_CBM, VE_FKT_KG_2_LTR FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN LIKE '{0}%' OR VE_ID_TOURPOS_LADEN LIKE '{0}%'"), strTourID.Replace ("'", "''"));
							dbFktKg2.Open (strSQL);
							// Only the first matching row is read. With no row, or with a factor
							// of zero or below, the factor stays at 1.0 and the weight prints
							// unconverted.
							if (dbFktKg2.MoveFirst ()) {
								dQuellKonv = dbFktKg2.GetDouble (PrabordDB.CWKLNG.NOWKT("VE_FKT_KG_2_CBM"));
								dZielKonv = dbFktKg2.GetDouble (PrabordDB.CWKLNG.NOWKT("VE_FKT_KG_2_LTR"));
								if (dQuellKonv <= 0.0)
								{
									dQuellKonv = 1.0;
								}
								if (dZielKonv <= 0.0)
								{
									dZielKonv = 1.0;
								}
							}
						}
						// Example: a load weight of 20000 with unit CBM and VE_FKT_KG_2_CBM 0.5
						// gives (int)(20000 * 0.5) = 10000. LTR and ZLF use the second factor, and
						// any other unit keeps 20000.
						if (strLiefereinheitFAZ == CWKLNG.NOWKT("CBM"))
						{
							ladegewicht = (int)(ladegewicht * dQuellKonv);
						}
						else if (strLiefereinheitFAZ == CWKLNG.NOWKT("LTR") || strLiefereinheitFAZ == CWKLNG.NOWKT("ZLF"))
						{
							ladegewicht = (int)(ladegewicht * dZielKonv);
						}
					}
					strInfo = string.Format (CWKLNG.NOWKT("{0}"), ladegewicht);
					strText = strText.Replace (CWKLNG.NOWKT("#TOUR_FAHRZEUG_LADEGEWICHT#"), strInfo);
				}
				if (strText.IndexOf (CWKLNG.NOWKT("#TOUR_TRAILER_LADEGEWICHT#")) != -1)
				{
					strInfo = string.Format (CWKLNG.NOWKT("{0}"), fazTrailerDaten.iTrailerLadegewicht);
					strText = strText.Replace (CWKLNG.NOWKT("#TOUR_TRAILER_LADEGEWICHT#"), strInfo);
				}
				string nr;
				string dt;
				// Number and date are fetched again for every header line. #TOUR_ID# prints the
				// number from this call, not strTourID itself.
				TourenUtils.GetTourNrDatum (strTourID, out nr, out dt);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#TOUR_ID#"), nr, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#TOUR_DATUM#"), dt, dontReplaceIfValEmpty, valToUpper);
				if (strText.IndexOf (CWKLNG.NOWKT("#TOUR_BEZEICHNUNG#")) != -1)
				{
					// The tour description comes from the message-processing object of PrabordDB,
					// not from TourenUtils like the other tour values.
					string strTourBez = PrabordDB.Instance.m_Nachrichtenverarbeitung.GetTourBez (strTourID);
					strText = strText.Replace (CWKLNG.NOWKT("#TOUR_BEZEICHNUNG#"), strTourBez);
				}
				if (strText.IndexOf (CWKLNG.NOWKT("#BEMERKUNG#")) != -1)
				{
					string strTourBemerkung = TourenUtils.GetTourBemerkung (strTourID);
					strText = strText.Replace (CWKLNG.NOWKT("#BEMERKUNG#"), strTourBemerkung);
				}
				if (strText.IndexOf (CWKLNG.NOWKT("#TOURBEGINN_PLAN#")) != -1)
				{
					string strTourbeginnPlan = "";
					COleDateTime odtTourbeginn = TourenUtils.GetTourBeginnPlan(strTourID);
					// An invalid planned start leaves the placeholder empty. A valid one prints
					// date and time inside parentheses, for example "(03.05.2024 07:30)".
					if (COleDateTime.IsValid(odtTourbeginn))
					{
						strTourbeginnPlan = odtTourbeginn.ToString (CWKLNG.NOWKT("(dd.MM.yyyy HH:mm)"));
					}
					strText = strText.Replace (CWKLNG.NOWKT("#TOURBEGINN_PLAN#"), strTourbeginnPlan);
				}
				// These four placeholders print the current CBcSetup driver, co-driver, vehicle
				// and trailer, while the TOUR_ prefixed ones above print the tour's own
				// assignment.
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#FAHRER#"), TourenUtils.GetPersonNameVorname (CBcSetup.Instance.m_strFahrer, false), dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEIFAHRER#"), TourenUtils.GetPersonNameVorname (CBcSetup.Instance.m_strBeifahrer, false), dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#FAHRZEUG_NR#"), CBcSetup.Instance.m_strFahrzeug, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#TRAILER#"), CBcSetup.Instance.m_strTrailer, dontReplaceIfValEmpty, valToUpper);

				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#PRODUKT_NAME#"), strArtNr, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ART_NR#"), strArtikelID, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ART_NAME1#"), strArtName1, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ART_NAME2#"), strArtName2, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ART_NAME3#"), strArtName3, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ART_NAME4#"), strArtName4, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ART_NAME5#"), strArtName5, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ART_GGVS_NR#"), strGGVSNr, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ART_GGVS_NAME1#"), strGGVSName1, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ART_GGVS_NAME2#"), strGGVSName2, dontReplaceIfValEmpty, valToUpper);
				// The prefix forms are handed to ReplaceGGVS together with code 103 or 104 and the
				// tour article ID; the exact #ART_GGVS_NAME1# and #ART_GGVS_NAME2# forms are
				// already handled by the plain replacements above.
				if (strText.IndexOf (CWKLNG.NOWKT("#ART_GGVS_NAME1_")) != -1)
				{
					ReplaceGGVS (ref strText, CWKLNG.NOWKT("#ART_GGVS_NAME1_"), 103, strArtikelID);
				}
				if (strText.IndexOf (CWKLNG.NOWKT("#ART_GGVS_NAME2_")) != -1)
				{
					ReplaceGGVS (ref strText, CWKLNG.NOWKT("#ART_GGVS_NAME2_"), 104, strArtikelID);
				}
				
				// kdQuelle, kdStart and kdZiel are dereferenced without a null check, so
				// GetKundenDaten must return an object even when the station does not exist.
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#QUELLE_NAME1#"), kdQuelle.strName1, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#QUELLE_NAME2#"), kdQuelle.strName2, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#QUELLE_STRASSE#"), kdQuelle.strStrasse, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#QUELLE_LAND#"), kdQuelle.strLand, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#QUELLE_PLZ#"), kdQuelle.strPLZ, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#QUELLE_ORT#"), kdQuelle.strOrt, dontReplaceIfValEmpty, valToUpper);

				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#STARTLAGER_NAME1#"), kdStart.strName1, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#STARTLAGER_NAME2#"), kdStart.strName2, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#STARTLAGER_STRASSE#"), kdStart.strStrasse, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#STARTLAGER_LAND#"), kdStart.strLand, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#STARTLAGER_PLZ#"), kdStart.strPLZ, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#STARTLAGER_ORT#"), kdStart.strOrt, dontReplaceIfValEmpty, valToUpper);

				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ZIELLAGER_NAME1#"), kdZiel.strName1, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ZIELLAGER_NAME2#"), kdZiel.strName2, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ZIELLAGER_STRASSE#"), kdZiel.strStrasse, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ZIELLAGER_LAND#"), kdZiel.strLand, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ZIELLAGER_PLZ#"), kdZiel.strPLZ, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ZIELLAGER_ORT#"), kdZiel.strOrt, dontReplaceIfValEmpty, valToUpper);

				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_NAME1#"), befoerderer.strName1, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_NAME2#"), befoerderer.strName2, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_STRASSE#"), befoerderer.strStrasse, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_LAND#"), befoerderer.strLand, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_PLZ#"), befoerderer.strPLZ, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_ORT#"), befoerderer.strOrt, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_TEL_NR#"), befoerderer.strTelefon, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_MOBIL_NR#"), befoerderer.strMobilTelefon, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_INFO#"), befoerderer.strInfo, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_GEBIET#"), befoerderer.strGebiet, dontReplaceIfValEmpty, valToUpper);
				// #LIEFEREINHEIT# prints the unit from GetTourFuellstandEinheit here; in the
				// station block the same placeholder prints the unit from the return recording
				// instead.
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#LIEFEREINHEIT#"), strLiefereinheitFAZ, dontReplaceIfValEmpty, valToUpper);

				if (strText.IndexOf (CWKLNG.NOWKT("#FUELLSTAND_TOURSTART#")) != -1)
				{
					if (tourDaten != null)
					{
						strInfo = string.Format (CWKLNG.NOWKT("{0}"), tourDaten.iTankFuellstandTourStart);
						strText = strText.Replace (CWKLNG.NOWKT("#FUELLSTAND_TOURSTART#"), strInfo);
					}
					else {
						strText = strText.Replace (CWKLNG.NOWKT("#FUELLSTAND_TOURSTART#"), "");
					}
				}
				if (strText.IndexOf (CWKLNG.NOWKT("#TOURSTART#")) != -1)
				{
					string strTourstart = "";
					// The tour start is printed only when it is valid and m_dt is positive; the
					// end section uses a stricter threshold for the same placeholder.
					if (COleDateTime.IsValid (odtTourStart) && odtTourStart.m_dt > 0) {
						strTourstart = odtTourStart.ToString (CWKLNG.NOWKT("(dd.MM.yyyy HH:mm)"));
					}
					strText = strText.Replace (CWKLNG.NOWKT("#TOURSTART#"), strTourstart);
				}
				if (strText.IndexOf (CWKLNG.NOWKT("#MENGE_GETANKT#")) != -1)
				{
					strInfo = string.Format (CWKLNG.NOWKT("{0}"), lGesamtMengeStart);
					strText = strText.Replace (CWKLNG.NOWKT("#MENGE_GETANKT#"), strInfo);
				}
				if (strText.IndexOf (CWKLNG.NOWKT("#MENGE_ABGETANKT#")) != -1)
				{
					strInfo = string.Format (CWKLNG.NOWKT("{0}"), lGesamtMengeEnde);
					strText = strText.Replace (CWKLNG.NOWKT("#MENGE_ABGETANKT#"), strInfo);
				}
				if (strText.IndexOf (CWKLNG.NOWKT("#MENGE_REST#")) != -1)
				{
					if (tourDaten != null)
					{
						int restMenge = 0;
						// In mode 8 of GasRueckerfassen the remaining quantity is computed from
						// the last source. Without a source station it is the start fill level
						// minus the total delivered. With one it is the fill level before that
						// source plus the quantity loaded there, minus what was delivered since.
						// Example: 500 + 2000 - 800 = 1700.
						if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 8) {
							string quellTourPosID = TourenUtils.GetTourPosIDFromQuelle (strTourID);
							if (string.IsNullOrEmpty (quellTourPosID)) {
								restMenge = tourDaten.iTankFuellstandTourStart - lGesamtMengeEnde;
							} else {
								TOURPOS_BEWEGUNGS_DATEN tourPosDaten = CTourBewegungsDaten.Instance.GET_TourPosDaten (strTourID, quellTourPosID);
								// tourPosDaten is dereferenced here without a null check, so this
								// path needs movement data for the source station.
								int lVorLetzerQuelleEnde = tourDaten.iTankFuellstandVorLetzerQuelle + (int)tourPosDaten.dLademengeQuelle;
								int lVLQSeitEnde = TourenUtils.GetSumAbgetankteMengeSeitLetzterQuelle (strTourID, quellTourPosID);

								restMenge = lVorLetzerQuelleEnde - lVLQSeitEnde;
							}

							// The result is capped at vehicle plus trailer load weight. Example:
							// 1700 with 1000 + 500 capacity prints 1500.
							int lTankmengeMax = fazTrailerDaten.iFazLadegewicht + fazTrailerDaten.iTrailerLadegewicht;
							if (restMenge > lTankmengeMax) {
								restMenge = lTankmengeMax;
							}
						} else {
							int start = 0;
							// Outside mode 8 the tour start fill level counts only when the tour
							// has at most one source. Example: start 300, loaded 2000, delivered
							// 1500 gives 800, while with two sources the start level is left out
							// and the result is 500.
							if (TourenUtils.GetAnzTourQuellen (strTourID, true) <= 1) {
								start = tourDaten.iTankFuellstandTourStart;
							}
							restMenge = start + lGesamtMengeStart - lGesamtMengeEnde;

							string quellTourPosID = TourenUtils.GetTourPosIDFromQuelle (strTourID);
							TOURPOS_BEWEGUNGS_DATEN tourPosDaten = CTourBewegungsDaten.Instance.GET_TourPosDaten (strTourID, quellTourPosID);
							// The result is raised to what is left of the last source's load.
							// Example: loaded 2000 there and 1000 delivered since gives 1000,
							// which replaces the 800 from the formula above.
							if (tourPosDaten != null && (int)tourPosDaten.dLademengeQuelle > 0) {
								double lastQuelleMengeAbgetankt = TourenUtils.GetSumAbgetankteMengeSeitLetzterQuelle (strTourID, quellTourPosID);
								int quelleRest = (int)tourPosDaten.dLademengeQuelle - (int)lastQuelleMengeAbgetankt;
								if (restMenge < quelleRest) {
									restMenge = quelleRest;
								}
							}
						}

						// Whichever branch ran, a negative result prints as 0.
						if (restMenge < 0) {
							restMenge = 0;
						}
						strInfo = string.Format (CWKLNG.NOWKT("{0}"), restMenge);
						strText = strText.Replace (CWKLNG.NOWKT("#MENGE_REST#"), strInfo);
					}
					else if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("MESSER") ||
						WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("TORTARA") || 
						WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("VALBEMEX"))
					{
						strText = strText.Replace (CWKLNG.NOWKT("#MENGE_REST#"), CWKLNG.NOWKT("200"));
					}
					else
					{
						strText = strText.Replace (CWKLNG.NOWKT("#MENGE_REST#"), "");
					}
				}
				if (strText.IndexOf (CWKLNG.NOWKT("#MENGE_REST_INFO#")) != -1)
				{
					strInfo = "";
					// The empty-tank test always uses start fill level plus loaded minus
					// delivered, not the capped or raised value printed for #MENGE_REST#. A text
					// is chosen only when that sum is zero or below.
					if (tourDaten != null && (tourDaten.iTankFuellstandTourStart + lGesamtMengeStart - lGesamtMengeEnde) <= 0) {
						if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 8)
						{
							// In mode 8 the text is a fixed two-language phrase followed by the
							// tour's GGVS number and names and article names 3 and 4.
							strInfo = string.Format (CWKLNG.NOWKT("Empty tank vehicle, last load / Tomt tankjøretøy, siste last\n{0} / {1} {2}\n{3} {4}"), strGGVSNr, strGGVSName1, strGGVSName2, strArtName3, strArtName4);
						}
						else if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 11)
						{
							FAHRZEUG_DATEN faz = new FAHRZEUG_DATEN();
							TourenUtils.GetFahrzeugDaten (CBcSetup.Instance.m_strFahrzeug, faz);
							// In mode 11 the text depends on the internal type of the vehicle
							// configured in CBcSetup: a tank container gets one wording and every
							// other type the other, each followed by the first GGVS name.
							if (faz.strTypIntern.ToUpper () == CWKLNG.NOWKT("TANKCONTAINER"))
							{
								strInfo = CWKLNG.NOWKT("ÜRES TANKKONTÉNER, UTOLSÓ RAKOMÁNY: ") + strGGVSName1;
							}
							else
							{
								strInfo = CWKLNG.NOWKT("ÜRES TARTÁNYJÁRMU, UTOLSÓ RAKOMÁNY: ") + strGGVSName1;
							}
						}
					}
					strText = strText.Replace (CWKLNG.NOWKT("#MENGE_REST_INFO#"), strInfo);
				}

				if (strText.IndexOf (CWKLNG.NOWKT("#ZERTIFIKAT_1#")) != -1)
				{
					string zert = "";
					if (tourDaten != null)
					{
						// Without movement data both certificate placeholders print empty.
						zert = tourDaten.strZertifikatID1;
					}
					strText = strText.Replace (CWKLNG.NOWKT("#ZERTIFIKAT_1#"), zert);
				}
				if (strText.IndexOf (CWKLNG.NOWKT("#ZERTIFIKAT_2#")) != -1)
				{
					string zert = "";
					if (tourDaten != null)
					{
						zert = tourDaten.strZertifikatID2;
					}
					strText = strText.Replace (CWKLNG.NOWKT("#ZERTIFIKAT_2#"), zert);
				}


				// The header and the end section print the tour-level order number here, while
				// station lines print the number read from that station's Versandeinheit row.
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#SUPPLY_DEL_NR#"), strOrgAuNr, dontReplaceIfValEmpty, valToUpper);

				arDruckZeilen.Add (strText);
			}

			// The station template is loaded only after all header lines have been appended. If it
			// cannot be read, the method returns with the header lines already in arDruckZeilen
			// and nothing copied into buffer.
			CStringArray saZeilenPos = new CStringArray ();
			strFileExtDrucker = CWKLNG.NOWKT("TourPositionPrn_");
			if (!bDrucker) {
				strFileExtDrucker = CWKLNG.NOWKT("TourPositionScr_");
			}
			strFileExt = "";
			nRetVal = ErmittleDateiZeilen (GetPrintTemplateName (strFileExtDrucker, strLandISO3, out strFileExt), saZeilenPos);
			if (nRetVal <= 0) {
				return nRetVal;
			}

			nRetVal = 0;

			CDbCursorSql dbTourPos = new CDbCursorSql ();
			// Stations come back ordered by TOURPOS_LFNR. The running totals below
			// (tpMengeAbgetankt, lGesamtDrucken) depend on that order.
			string strSelect = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_ID, "
				+ "TOURPOS_LFNR, "
				+ "TOURPOS_KDNR, "
				+ "TOURPOS_NAME1, "
				+ "TOURPOS_STRASSE, "
				+ "TOURPOS_LAND, "
				+ "TOURPOS_PLZ, "
				+ "TOURPOS_ORT, "
				+ "TOURPOS_TANK_ID, "
				+ "TOURPOS_STATUS, "
				+ "TOURPOS_KD_ART "
				+ "from Tourstation WHERE TOURPOS_TOURID = '{0}' ORDER BY TOURPOS_LFNR"), strTourID.Replace ("'", "''"));
			dbTourPos.Open (strSelect);
			// lGesamtDrucken is the running mode-8 quantity, set at each source station and
			// reduced at each delivery. tpMengeAbgetankt sums the delivered quantity of every
			// non-source station seen so far, including the current one.
			int lGesamtDrucken = 0;
			int tpMengeAbgetankt = 0;
			if (dbTourPos.MoveFirst ()) {
				do {
					string strTourPosNR = "";
					string sTourPosLfNr = "";
					string strTankNr = "";
					string strTourStat = "";
					string kundenart = "";
					int lTourPosLfNr = 0;
					int iTourPosStat = 0;

					strTourPosNR = dbTourPos.GetString (CWKLNG.NOWKT("TOURPOS_ID"));
					lTourPosLfNr = dbTourPos.GetInt (CWKLNG.NOWKT("TOURPOS_LFNR"));
					strTankNr = dbTourPos.GetString (CWKLNG.NOWKT("TOURPOS_TANK_ID"));
					iTourPosStat = dbTourPos.GetInt (CWKLNG.NOWKT("TOURPOS_STATUS"));
					kundenart = dbTourPos.GetString (CWKLNG.NOWKT("TOURPOS_KD_ART"));


					// Stations whose ID ends, after trimming, in "-1" or "-2" within its last
					// three characters are skipped entirely. For example "4711 -1" gives " -1",
					// which trims to "-1". The ID must be at least three characters long or
					// Substring throws.
					strTemp = strTourPosNR.Substring(strTourPosNR.Length - 3);
					strTemp = strTemp.Trim ();
					if ((strTemp != CWKLNG.NOWKT("-1")) && (strTemp != CWKLNG.NOWKT("-2")))
					{
						sTourPosLfNr = String.Format (PrabordDB.CWKLNG.NOWKT("{0}"), lTourPosLfNr);

						// Status codes other than 0, 2, 4 and 5 leave the status text empty.
						if (iTourPosStat == 0)
						{
							strTourStat = LNG.DE(CWKLNG.WKT_(608)); // offen
						}
						else if (iTourPosStat == 2)
						{
							strTourStat = LNG.DE(CWKLNG.WKT_(77781)); // geplant
						}
						else if (iTourPosStat == 4)
						{
							strTourStat = LNG.DE(CWKLNG.WKT_(5964)); // entladen
						}
						else if (iTourPosStat == 5)
						{
							strTourStat = LNG.DE(CWKLNG.WKT_(5962)); // geladen
						}

						// KUNDEN
						DB_KUNDEN_DATEN kunden = TourenUtils.GetKundenDaten (strTourID, strTourPosNR);
						// tank may be null; the PRODUKT, NSIS, CIG, CUP and BANK_CODE placeholders
						// are then left unreplaced rather than blanked.
						DB_TANK_DATEN tank = DB_TANK_DATEN.GetTankDaten (strTankNr, strTourPosNR);
						// TANK
						DB_TANK_DATEN tankTankZiel = DB_TANK_DATEN.GetTankDaten (kdQuelle.strTankNr, "");
						if (tankTankZiel == null)
						{
							tankTankZiel = new DB_TANK_DATEN ();
						}
						string strBemGG1 = "";
						string strBemGG2 = "";
						TourenUtils.GetGGVSTexte (strTourPosNR, out strBemGG1, out strBemGG2);

						TOURPOS_BEWEGUNGS_DATEN tpBewegungsDaten = CTourBewegungsDaten.Instance.GET_TourPosDaten (strTourID, strTourPosNR);
						COleDateTime odtKundeAnkunft = new COleDateTime ();
						COleDateTime odtKundeAbfahrt = new COleDateTime ();
						// Without movement data the arrival and departure stay default
						// COleDateTime values, which the m_dt > 0 checks below print as empty.
						if (tpBewegungsDaten != null) {
							odtKundeAnkunft = tpBewegungsDaten.odtKundeAnkunft;
							odtKundeAbfahrt = tpBewegungsDaten.odtKundeAbfahrt;
						}

						// Loaded quantity summed up to this station; the station-level remaining
						// quantity and empty-tank test use it in place of the tour-wide load.
						int lKG = (int)CTourBewegungsDaten.Instance.GET_SumLademengeQuelleBisToPos (strTourID, strTourPosNR);

						string strArtikelID1 = "";
						string strArtName1_1 = "";
						string strArtName2_1 = "";
						string strArtName3_1 = "";
						string strArtName4_1 = "";
						string strArtName5_1 = "";
						string strArtGGVSNr_1 = "";
						string strArtGGVSName1_1 = "";
						string strArtGGVSName2_1 = "";
						int iVELadenStatus = 0;
						int iVEEntladenStatus = 0;
						int iRestLaufzeit = 0;
						string strOrgAuNr_1 = "";
						string strZeichenNr = "";
						string strBestellNr = "";

						// Source stations ("Q") add nothing. Every other station adds its
						// delivered quantity before its template lines are filled, so its own
						// delivery already counts in its remaining quantity.
						if (kundenart != CWKLNG.NOWKT("Q")) {
							double totalAbgetankteMenge = TourenUtils.GetToPosAbgetankteMenge(strTourID, strTourPosNR);
							tpMengeAbgetankt += (int)totalAbgetankteMenge;
						}

						{
							strArtikelID1 = "";
							strArtName1_1 = "";
							strArtName2_1 = "";
							strArtName3_1 = "";
							strArtName4_1 = "";
							strArtName5_1 = "";
							strArtGGVSNr_1 = "";
							strArtGGVSName1_1 = "";
							strArtGGVSName2_1 = "";
							iVELadenStatus = 0;
							iVEEntladenStatus = 0;
							iRestLaufzeit = 0;
							strOrgAuNr_1 = "";
							strZeichenNr = "";
							strBestellNr = "";

							using (CDbCursorSql dbArtMenge = new CDbCursorSql ()) {
								// Only the first row of the translated article query is used. With
								// no row every article field stays empty and the three statuses
								// and remaining runtime stay 0.
								strSelect = CreateSQLArtikelTranslated (strLandISO3, strTourPosNR, strTourPosNR);
								dbArtMenge.Open (strSelect);
								if (dbArtMenge.MoveFirst ()) {
									strArtikelID1 = dbArtMenge.GetString (CWKLNG.NOWKT("VE_ARTIKEL_NR"));
									// Names 1 to 3 and both GGVS names go through
									// StammdatenUebersetzung with their code (100 to 104); names 4
									// and 5 are printed as stored.
									strArtName1_1 = PrabordBasePage.StammdatenUebersetzung (100, strArtikelID1, dbArtMenge.GetString (PrabordDB.CWKLNG.NOWKT("ARTIKEL_NAME_1")));
									strArtName2_1 = PrabordBasePage.StammdatenUebersetzung (101, strArtikelID1, dbArtMenge.GetString (PrabordDB.CWKLNG.NOWKT("ARTIKEL_NAME_2")));
									strArtName3_1 = PrabordBasePage.StammdatenUebersetzung (102, strArtikelID1, dbArtMenge.GetString (PrabordDB.CWKLNG.NOWKT("ARTIKEL_NAME_3")));
									strArtName4_1 = dbArtMenge.GetString (PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_4"));
									strArtName5_1 = dbArtMenge.GetString (PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_5"));
									strArtGGVSNr_1 = dbArtMenge.GetString (CWKLNG.NOWKT("VE_GGVS_NR"));
									strArtGGVSName1_1 = PrabordBasePage.StammdatenUebersetzung (103, PrabordDB.CWKLNG.NOWKT("VE_GGVS_NR"), dbArtMenge.GetString (PrabordDB.CWKLNG.NOWKT("GGVS_BEZEICHNUNG_1")));
									strArtGGVSName2_1 = PrabordBasePage.StammdatenUebersetzung (104, PrabordDB.CWKLNG.NOWKT("VE_GGVS_NR"), dbArtMenge.GetString (PrabordDB.CWKLNG.NOWKT("GGVS_BEZEICHNUNG_2")));
									iVELadenStatus = dbArtMenge.GetInt (CWKLNG.NOWKT("VE_LADEN_STATUS"));
									iVEEntladenStatus = dbArtMenge.GetInt (CWKLNG.NOWKT("VE_ENTLADEN_STATUS"));
									iRestLaufzeit = dbArtMenge.GetInt (CWKLNG.NOWKT("VE_RESTLAUFZEIT"));
									strOrgAuNr_1 = dbArtMenge.GetString (CWKLNG.NOWKT("VE_ORGAUNR"));
									strZeichenNr = dbArtMenge.GetString (CWKLNG.NOWKT("VE_ZEICHEN_NR"));
									strBestellNr = dbArtMenge.GetString (CWKLNG.NOWKT("VE_BESTELL_NR"));
								}
							}
						}

						// wir brauchen für jede Position im TourenBericht die Rückgabemenge der letzten Ladung
						DB_RUECKERFASSUNG_DATEN rueckErfassung = DB_RUECKERFASSUNG_DATEN.GetRueckerfassung(strTourPosNR);
						if (rueckErfassung == null)
						{
							rueckErfassung = new DB_RUECKERFASSUNG_DATEN ();
						}
						if (string.IsNullOrEmpty(rueckErfassung.strLSNR))
						{
							rueckErfassung.strLSNR = TourenUtils.GetLSNR(strTourPosNR);
						}
						if (string.IsNullOrEmpty(rueckErfassung.strOrgAuNr))
						{
							rueckErfassung.strOrgAuNr = strOrgAuNr_1;
						}
						string strMED = CWKLNG.NOWKT("9OXS02");
						string strORI = CWKLNG.NOWKT("9OXR02");
						// The pair of article IDs compared below switches to the second pair when
						// GetIniValueFromPos with positions 2 and 0 returns "9". Only an exact
						// match with one of the pair sets the AIC number and holder text; any
						// other article prints both empty.
						if(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("9"))
						{
							strMED = CWKLNG.NOWKT("9OX01MED");
							strORI = CWKLNG.NOWKT("9OX01ORI");
						}
						string strAICNr = "";
						if (strArtikelID1 == strMED)
						{
							strAICNr = CWKLNG.NOWKT("038943");
						}
						else if (strArtikelID1 == strORI)
						{
							strAICNr = CWKLNG.NOWKT("038944");
						}
						string strTitolareAIC = "";
						if (strArtikelID1 == strMED)
						{
							strTitolareAIC = string.Format (CWKLNG.NOWKT("SOLBETIX SPA {0}"), strAICNr);
						}
						if (strArtikelID1 == strORI)
						{
							strTitolareAIC = string.Format (CWKLNG.NOWKT("SYLATRO SPA {0}"), strAICNr);
						}
						string strHaltbarkeit = "";

						string strVKSTInfo1;
						string strVKSTInfo2;
						TourenUtils.GetVKSTInfo(strTourPosNR, out strVKSTInfo1, out strVKSTInfo2);
						// Both halves are joined before decoding and then split on '|' into
						// csVKSTInfo; the shelf-life branch below reads its element at index 1.
						string vkStInfo = WkUtil.DecodeString(strVKSTInfo1 + strVKSTInfo2);
						CStringArray csVKSTInfo = new CStringArray();
						BusinessLogik.TourenUtils.DatenAufbereiten(vkStInfo, csVKSTInfo, 3, '|');
						if ((WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("MESSER") ||
							WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("TORTARA") ||
							WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("VALBEMEX")))
						{
							// For the three Firma values listed here the shelf life comes from
							// that VKST field. Only when that field is empty is it derived from
							// the batch number.
							strHaltbarkeit = csVKSTInfo.GetAt (1);
							if (string.IsNullOrEmpty(strHaltbarkeit) && !string.IsNullOrEmpty (strZeichenNr)) {
								// Example: batch "220415" gives year 22 + 2000 + 3 = 2025, month
								// 04 - 1 = 3 and day 15, which prints "03/2025". Month "01"
								// becomes 0, which turns into month 12 of 2024. The batch number
								// needs at least four characters.
								int iYear = WkUtil.ToInt (strZeichenNr.Substring (0, 2)) + 2000 + 3;
								int iMonth = WkUtil.ToInt (strZeichenNr.Substring (2, 2)) - 1;
								int iDay = WkUtil.ToInt (strZeichenNr.Substring (strZeichenNr.Length - 2, 2));
								if (iMonth == 0) {
									iMonth = 12;
									iYear--;
								}
								COleDateTime odtBelegungsDatum = new COleDateTime (iYear, iMonth, iDay, 0, 0, 0);
								// A date that fails IsValid against DATETIME_2002 leaves the shelf
								// life empty.
								if (JalreRio.COleDateTime.IsValid (odtBelegungsDatum, JalreRio.WkUtil.DATETIME_2002)) {
									strHaltbarkeit = string.Format (CWKLNG.NOWKT("{0:D2}/{1}"), odtBelegungsDatum.GetMonth (), odtBelegungsDatum.GetYear ());
								}
							}
						}
						else if (tourDaten != null && iRestLaufzeit > 0)
						{
							// Other settings derive the shelf life from the remaining runtime and
							// the production month. Example: runtime 300 gives 10 months; July
							// 2024 gives month 17, year 2024 + 1 = 2025, month 5, so "05/2025".
							int restLaufzeitMonat = iRestLaufzeit / 30;
							int iZeichenMonat = tourDaten.odtProduktionsDatum.GetMonth();
							int iZeichenJahr = tourDaten.odtProduktionsDatum.GetYear();
							int iMonat = iZeichenMonat + restLaufzeitMonat;
							int iJahr = iZeichenJahr;
							if (iMonat > 12)
							{
								iJahr = iZeichenJahr + iMonat / 12;
								iMonat = iMonat % 12;
								// When the month is an exact multiple of 12 the modulo gives 0.
								// Example: 24 gives year 2026 and month 0, which is corrected to
								// 12/2025.
								if (iMonat == 0)
								{
									iMonat = 12;
									iJahr--;
								}
							}
							strHaltbarkeit = string.Format (CWKLNG.NOWKT("{0:D2}/{1}"), iMonat, iJahr);

						}
					
						string strTDNr;
						string strATNr;
						CRueckerfassung.GetTDN_ATNr (strTourID, strTourPosNR, out strTDNr, out strATNr);
						// Mode 8 keeps a running quantity. A source station sets it to deposit
						// plus loaded quantity, optionally capped at vehicle plus trailer
						// capacity, and every other station subtracts its delivered quantity.
						// Example: 1000 + 500 at the source, then a delivery of 300, leaves 1200.
						if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 8)
						{
							if (kundenart == CWKLNG.NOWKT("Q"))
							{
								TOURPOS_BEWEGUNGS_DATEN tourPosDaten = CTourBewegungsDaten.Instance.GET_TourPosDaten (strTourID, strTourPosNR);
								int menge = (int)tourPosDaten.dPfand + (int)tourPosDaten.dLademengeQuelle;
								// The cap applies only when GetIniValueFromPos for
								// UebertankungProzent with positions 2 and 1 returns "2".
								if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("UebertankungProzent"), 2, 1, CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("2")) {
									int iTankmengeMax = fazTrailerDaten.iFazLadegewicht + fazTrailerDaten.iTrailerLadegewicht;
									if (menge > iTankmengeMax) {
										menge = iTankmengeMax;
									}
								}
								lGesamtDrucken = menge;
							} else {
								lGesamtDrucken -= (int)rueckErfassung.dLiefermenge;
							}
						}

						// Every line of the station template is filled and appended once for each
						// station that was not skipped, so the report holds one complete block per
						// station.
						for (int nPosNr = 0; nPosNr < saZeilenPos.GetSize (); nPosNr++)
						{
							string strPosText = saZeilenPos [nPosNr];

							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#DATUM#"), strDatum, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#ZEIT#"), strZeit, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#TOURPOS_LFNR#"), sTourPosLfNr, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#TOURPOS_STATUS#"), strTourStat, dontReplaceIfValEmpty, valToUpper);
							// Kunde
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#KD_NR#"), kunden.strKdNr, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#KD_NAME#"), kunden.strName1, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#KD_NAME2#"), kunden.strName2, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#KD_STRASSE#"), kunden.strStrasse, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#KD_LAND#"), kunden.strLand, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#KD_PLZ#"), kunden.strPLZ, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#KD_ORT#"), kunden.strOrt, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#KD_UMSATZSTEUER_ID#"), kunden.strUmsatzSteuerID, dontReplaceIfValEmpty, valToUpper);

							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#TANK_ID#"), strTankNr, dontReplaceIfValEmpty, valToUpper);
							if (tank != null)
							{
								WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#PRODUKT_NAME#"), tank.strProdukt, dontReplaceIfValEmpty, valToUpper);
								WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#PRODUKT_NR#"), tank.strProduktNR, dontReplaceIfValEmpty, valToUpper);
							}

							if ((WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("MESSER") ||
								WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("VALBEMEX")))
							{
								string lsnr = "";
								// For the two Firma values listed above, source stations print an
								// empty delivery note number; other settings print it for all
								// stations.
								if (kundenart != CWKLNG.NOWKT("Q")) {
									lsnr = rueckErfassung.strLSNR;
								}
								WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#LSNR#"), lsnr, dontReplaceIfValEmpty, valToUpper);
							}
							else
							{
								WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#LSNR#"), rueckErfassung.strLSNR, dontReplaceIfValEmpty, valToUpper);
							}

							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#LIEFEREINHEIT#"), rueckErfassung.strEinheit, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#ORG_AUNR#"), rueckErfassung.strOrgAuNr, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#BESTELL_NR#"), strBestellNr, dontReplaceIfValEmpty, valToUpper);
							// The XF number is fetched again for each template line that contains
							// it, and only for non-source stations.
							if (strPosText.IndexOf (CWKLNG.NOWKT("#XF_NUMMER#")) != -1)
							{
								if (kundenart != CWKLNG.NOWKT("Q")) {
									string strXFNummer = TourenUtils.Get_XEXFSeqNr_Anzeige(CWKLNG.NOWKT("XF"));
									strPosText = strPosText.Replace (CWKLNG.NOWKT("#XF_NUMMER#"), strXFNummer);
								} else {
									strPosText = strPosText.Replace (CWKLNG.NOWKT("#XF_NUMMER#"), "");
								}
							}

							if (tank != null)
							{
								WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#NSIS#"), tankTankZiel.strNSIS, dontReplaceIfValEmpty, valToUpper);
								WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#CIG#"), tank.strText1, dontReplaceIfValEmpty, valToUpper);
								WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#CUP#"), tank.strText2, dontReplaceIfValEmpty, valToUpper);
								WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#BANK_CODE#"), tank.strKdRef, dontReplaceIfValEmpty, valToUpper);
							}
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#AIC_NR#"), strAICNr, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#TITOLARE_AIC#"), strTitolareAIC, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#HALTBARKEIT#"), strHaltbarkeit, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#CHARGE#"), strZeichenNr, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#ART_NR#"), strArtikelID1, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#ART_NAME1#"), strArtName1_1, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#ART_NAME2#"), strArtName2_1, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#ART_NAME3#"), strArtName3_1, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#ART_NAME4#"), strArtName4_1, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#ART_NAME5#"), strArtName5_1, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#ART_GGVS_NR#"), strArtGGVSNr_1, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#ART_GGVS_NAME1#"), strArtGGVSName1_1, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#ART_GGVS_NAME2#"), strArtGGVSName2_1, dontReplaceIfValEmpty, valToUpper);
							if (strPosText.IndexOf (CWKLNG.NOWKT("#ART_GGVS_NAME1_")) != -1)
							{
								ReplaceGGVS (ref strPosText, CWKLNG.NOWKT("#ART_GGVS_NAME1_"), 103, strArtikelID1);
							}
							if (strPosText.IndexOf (CWKLNG.NOWKT("#ART_GGVS_NAME2_")) != -1)
							{
								ReplaceGGVS (ref strPosText, CWKLNG.NOWKT("#ART_GGVS_NAME2_"), 104, strArtikelID1);
							}

							if (strPosText.IndexOf (CWKLNG.NOWKT("#LIEFERMENGE#")) != -1)
							{
								// Source stations print the loaded quantity from their movement
								// data (empty if missing); other stations print the recorded
								// delivery quantity, truncated to an integer.
								if (kundenart == CWKLNG.NOWKT("Q"))
								{
									string strLieferMenge = "";
									if (tpBewegungsDaten != null)
									{
										strLieferMenge = string.Format (PrabordDB.CWKLNG.NOWKT("{0}"), (int)tpBewegungsDaten.dLademengeQuelle);
									}
									strPosText = strPosText.Replace (CWKLNG.NOWKT("#LIEFERMENGE#"), strLieferMenge);
								}
								else
								{
									string strLieferMenge = string.Format (PrabordDB.CWKLNG.NOWKT("{0}"), (int)rueckErfassung.dLiefermenge);
									strPosText = strPosText.Replace (CWKLNG.NOWKT("#LIEFERMENGE#"), strLieferMenge);
								}
							}
							if (strPosText.IndexOf (CWKLNG.NOWKT("#LIEFERART#")) != -1)
							{
								if (kundenart == CWKLNG.NOWKT("Q"))
								{
									strTemp = LNG.DE(CWKLNG.WKT_(79320)); // Lademenge
								}
								else
								{
									strTemp = LNG.DE(CWKLNG.WKT_(79321)); // Liefermenge
								}
								strPosText = strPosText.Replace (CWKLNG.NOWKT("#LIEFERART#"), strTemp);
							}
							// Lieferstatus einer Position
							// #LIEFERSTATUS# .. in Abhängigkeit ob Beladung oder Entladung werden die Stati angezeigt.
							if (strPosText.IndexOf (CWKLNG.NOWKT("#LIEFERSTATUS#")) != -1)
							{
								// For a source station the loading status is shown. When
								// GetIniValueFromPos for GasRueckerfassen with positions 2 and 0
								// is not "0", and only the unloading status is set, the default
								// loading status from CBcSetup takes its place.
								if (kundenart == CWKLNG.NOWKT("Q"))
								{
									if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0")) != CWKLNG.NOWKT("0"))
									{
										if (iVELadenStatus == 0 && iVEEntladenStatus != 0)
										{
											iVELadenStatus = CBcSetup.Instance.m_nVEStatLadenDefault;
										}
									}
									// Beladung, immer LadenStatus
									strTemp = TourenUtils.GetStatusBez (iVELadenStatus);
								}
								else if(kundenart == CWKLNG.NOWKT("A")) {
									// Stations of kind "A" print the station status text computed
									// above instead of a Versandeinheit status.
									strTemp = strTourStat;
								}
								else
								{
									// Entladung, wenn Entladestatus gesetzt, wird dieser angezeigt
									if (iVEEntladenStatus != 0)
									{
										strTemp = TourenUtils.GetStatusBez (iVEEntladenStatus);
									}
									else
									{
										strTemp = TourenUtils.GetStatusBez (iVELadenStatus);
									}
								}
								strPosText = strPosText.Replace (CWKLNG.NOWKT("#LIEFERSTATUS#"), strTemp);
							}
							if (strPosText.IndexOf (CWKLNG.NOWKT("#CL#")) != -1)
							{
								// The choice between the two texts depends only on station status
								// 5.
								if (iTourPosStat == 5)
								{
									strTemp = LNG.DE(CWKLNG.WKT_(401));
								}
								else
								{
									strTemp = LNG.DE(CWKLNG.WKT_(72936));
								}
								strPosText = strPosText.Replace (CWKLNG.NOWKT("#CL#"), strTemp);
							}

							if (strPosText.IndexOf (CWKLNG.NOWKT("#DRUCK_DAVOR#")) != -1)
							{
								// Pressures and fill levels from the return recording are
								// truncated to integers, so 2.9 prints as 2.
								strTemp = string.Format (CWKLNG.NOWKT("{0}"), (int)rueckErfassung.dTankDruckDavor);
								strPosText = strPosText.Replace (CWKLNG.NOWKT("#DRUCK_DAVOR#"), strTemp);
							}
							if (strPosText.IndexOf (CWKLNG.NOWKT("#DRUCK_DANACH#")) != -1)
							{
								strTemp = string.Format (CWKLNG.NOWKT("{0}"), (int)rueckErfassung.dTankDruckDanach);
								strPosText = strPosText.Replace (CWKLNG.NOWKT("#DRUCK_DANACH#"), strTemp);
							}
							if (strPosText.IndexOf (CWKLNG.NOWKT("#FUELLSTAND_DAVOR#")) != -1)
							{
								strTemp = string.Format (CWKLNG.NOWKT("{0}"), (int)rueckErfassung.dTankFuellstandDavor);
								strPosText = strPosText.Replace (CWKLNG.NOWKT("#FUELLSTAND_DAVOR#"), strTemp);
							}
							if (strPosText.IndexOf (CWKLNG.NOWKT("#FUELLSTAND_DANACH#")) != -1)
							{
								strTemp = string.Format (CWKLNG.NOWKT("{0}"), (int)rueckErfassung.dTankFuellstandDanach);
								strPosText = strPosText.Replace (CWKLNG.NOWKT("#FUELLSTAND_DANACH#"), strTemp);
							}
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#LS_BEMERKUNG4#"), strBemGG1, dontReplaceIfValEmpty, valToUpper);
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#LS_BEMERKUNG5#"), strBemGG2, dontReplaceIfValEmpty, valToUpper);

							if (strPosText.IndexOf (CWKLNG.NOWKT("#MENGE_REST#")) != -1)
							{
								int restMenge = 0;
								if (tourDaten != null) {
									// Mode 8 prints the running quantity lGesamtDrucken, capped at
									// vehicle plus trailer capacity. Other modes compute start
									// fill level plus loaded-so-far minus delivered-so-far.
									// Example: 300 + 2000 - 800 = 1500.
									if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 8) {
										restMenge = lGesamtDrucken;
										int lTankmengeMax = fazTrailerDaten.iFazLadegewicht + fazTrailerDaten.iTrailerLadegewicht;
										if (restMenge > lTankmengeMax) {
											restMenge = lTankmengeMax;
										}
									} else {
										restMenge = tourDaten.iTankFuellstandTourStart + lKG - tpMengeAbgetankt;
										if (restMenge < 0) {
											restMenge = 0;
										} else if (kundenart == CWKLNG.NOWKT("Q")) {
											if (tpBewegungsDaten != null && restMenge < (int)tpBewegungsDaten.dLademengeQuelle) {
												restMenge = (int)tpBewegungsDaten.dLademengeQuelle;
											}
										} else {
											CStringArray arrayQuelleTourPos = new CStringArray();
											TourenUtils.GetTourPositionenZurTour(strTourID, arrayQuelleTourPos); 
											int quelleTourPosCount = arrayQuelleTourPos.GetCount();
											string lastQuelleTourPosID = "";
											string strTemp1;
											TOURPOS_BEWEGUNGS_DATEN quelleTourPosDaten;

											// The scan stops one entry before the end of the list
											// and remembers the last source station with status 5
											// met before or at the current station. What remains
											// of that source's load then raises restMenge if it is
											// larger.
											for (int tpIndex = 0; tpIndex < quelleTourPosCount - 1; tpIndex++) {
												strTemp = arrayQuelleTourPos.GetAt (tpIndex);
												DB_KUNDEN_DATEN kundenTourPos = DB_KUNDEN_DATEN.GetKundenDaten (strTourID, strTemp);
												if (kundenTourPos != null) {
													int iTourPosStatTemp = TourenUtils.GetTourposStatus(strTourID, strTemp);
													if (kundenTourPos.strKdArt == CWKLNG.NOWKT("Q") && iTourPosStatTemp == 5) {
														lastQuelleTourPosID = strTemp;
													}

													if (strTemp == strTourPosNR) {
														break;
													}
												}
											}

											strTemp1 = lastQuelleTourPosID;
											quelleTourPosDaten = CTourBewegungsDaten.Instance.GET_TourPosDaten (strTourID, strTemp1);
											if (quelleTourPosDaten != null && (int)quelleTourPosDaten.dLademengeQuelle > 0) {
												double quelleMengeAbgetankt = TourenUtils.GetSumAbgetankteMengeSeitLetzterQuelle (strTourID, strTemp1);
												int quelleRest = (int)quelleTourPosDaten.dLademengeQuelle - (int)quelleMengeAbgetankt;
												if (restMenge < quelleRest) {
													restMenge = quelleRest;
												}
											}
										}
									}

									if (restMenge < 0)
									{
										restMenge = 0;
									}
									// In mode 8 any station whose status is not 5 prints 0,
									// whatever was computed above.
									if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 8 && iTourPosStat != 5)
									{
										restMenge = 0;
									}
									strInfo = string.Format (CWKLNG.NOWKT("{0}"), restMenge);
									strPosText = strPosText.Replace (CWKLNG.NOWKT("#MENGE_REST#"), strInfo);
								}
								else if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("MESSER") ||
									WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("TORTARA") || 
									WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("VALBEMEX"))
								{
									strPosText = strPosText.Replace (CWKLNG.NOWKT("#MENGE_REST#"), CWKLNG.NOWKT("200"));
								}
								else
								{
									strPosText = strPosText.Replace (CWKLNG.NOWKT("#MENGE_REST#"), "");
								}
							}
							if (strPosText.IndexOf (CWKLNG.NOWKT("#MENGE_REST_INFO#")) != -1)
							{
								strInfo = "";
								// The station-level empty test uses start fill level plus
								// loaded-so-far minus delivered-so-far, which is the unclamped
								// form of the non-mode-8 formula above.
								if (tourDaten != null && (tourDaten.iTankFuellstandTourStart + lKG - tpMengeAbgetankt) <= 0)
								{
									if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 8)
									{
										// The mode-8 text here lists the station's own article ID
										// and names 1 to 4, unlike the header version, which lists
										// the tour's GGVS data.
										strInfo = string.Format (CWKLNG.NOWKT("Empty tank vehicle, last load / Tomt tankjøretøy, siste last\n{0} / {1} {2}\n{3} {4}"), strArtikelID1, strArtName1_1, strArtName2_1, strArtName3_1, strArtName4_1);
									}
									else if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. K?hltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 11)
									{
										strInfo = CWKLNG.NOWKT("?RES TART?NYJ?RMU, UTOLS? RAKOM?NY");
									}
									else if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 11)
									{
										// As in the header, the wording depends on whether the
										// configured vehicle's internal type is a tank container,
										// and the tour-level first GGVS name is appended.
										FAHRZEUG_DATEN faz = new FAHRZEUG_DATEN();
										TourenUtils.GetFahrzeugDaten (CBcSetup.Instance.m_strFahrzeug, faz);
										if (faz.strTypIntern.ToUpper () == CWKLNG.NOWKT("TANKCONTAINER"))
										{
											strInfo = CWKLNG.NOWKT("ÜRES TANKKONTÉNER, UTOLSÓ RAKOMÁNY: ") + strGGVSName1;
										}
										else
										{
											strInfo = CWKLNG.NOWKT("ÜRES TARTÁNYJÁRMU, UTOLSÓ RAKOMÁNY: ") + strGGVSName1;
										}
									}
									else if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 11)
									{
										strInfo = CWKLNG.NOWKT("ÜRES TARTÁNYJÁRMU, UTOLSÓ RAKOMÁNY");
									}
								}
								strPosText = strPosText.Replace (CWKLNG.NOWKT("#MENGE_REST_INFO#"), strInfo);
							}
							// #KD_ANKUNFT#, #KD_ABFAHRT#
							if (strPosText.IndexOf (CWKLNG.NOWKT("#KD_ANKUNFT#")) != -1)
							{
								string strKdAnkunft = "";
								// Arrival and departure print as date and time without
								// parentheses, and print empty when unset or invalid.
								if (COleDateTime.IsValid (odtKundeAnkunft) && odtKundeAnkunft.m_dt > 0) {
									strKdAnkunft = odtKundeAnkunft.ToString (CWKLNG.NOWKT("dd.MM.yyyy HH:mm"));
								}
								strPosText = strPosText.Replace (CWKLNG.NOWKT("#KD_ANKUNFT#"), strKdAnkunft);
							}
							if (strPosText.IndexOf (CWKLNG.NOWKT("#KD_ABFAHRT#")) != -1)
							{
								string strKdAbfahrt = "";
								if (COleDateTime.IsValid(odtKundeAbfahrt) && odtKundeAbfahrt.m_dt > 0) {
									strKdAbfahrt = odtKundeAbfahrt.ToString (CWKLNG.NOWKT("dd.MM.yyyy HH:mm"));
								}
								strPosText = strPosText.Replace (CWKLNG.NOWKT("#KD_ABFAHRT#"), strKdAbfahrt);
							}
							if ((WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("MESSER")) ||
								(WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("VALBEMEX")))
							{
								string strTransportDokNr = "";
								// For the two Firma values listed above only source stations print
								// the transport document number; other settings print it for every
								// station.
								if (kundenart == CWKLNG.NOWKT("Q"))
								{
									strTransportDokNr = strTDNr;
								}
								WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#TRANSPORT_DOKUMENT_NR#"), strTransportDokNr, dontReplaceIfValEmpty, valToUpper);
							}
							else
							{
								WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#TRANSPORT_DOKUMENT_NR#"), strTDNr, dontReplaceIfValEmpty, valToUpper);
							}
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#AT_NR#"), strATNr, dontReplaceIfValEmpty, valToUpper);
							if (strPosText.IndexOf (CWKLNG.NOWKT("#KM_ANKUNFT#")) != -1)
							{
								double dKmAnkunft = 0.0;
								// Kilometres at arrival are truncated to an integer and print 0
								// when the station has no movement data.
								TOURPOS_BEWEGUNGS_DATEN tourPosDaten = CTourBewegungsDaten.Instance.GET_TourPosDaten (strTourID, strTourPosNR);
								if (tourPosDaten != null)
								{
									dKmAnkunft = tourPosDaten.dKmAnkunftKunde;
								}
								if (strPosText.IndexOf (CWKLNG.NOWKT("#KM_ANKUNFT#")) != -1)
								{
									strInfo = string.Format (CWKLNG.NOWKT("{0}"), (int)dKmAnkunft);
									strPosText = strPosText.Replace (CWKLNG.NOWKT("#KM_ANKUNFT#"), strInfo);
								}
							}
							WkUtil.ReplaceStr (ref strPosText, CWKLNG.NOWKT("#SUPPLY_DEL_NR#"), strOrgAuNr_1, dontReplaceIfValEmpty, valToUpper);
							arDruckZeilen.Add (strPosText);
						}
					}
				} while(dbTourPos.MoveNext ());
			}
			// Ende Positionen

			// Tourende
			CStringArray saZeilenEnd = new CStringArray ();
			// The end template is loaded only after all station lines have been appended. If it
			// fails, the header and station lines stay in arDruckZeilen and buffer is not filled.
			strFileExtDrucker = CWKLNG.NOWKT("TourEndePrn_");
			if (!bDrucker) {
				strFileExtDrucker = CWKLNG.NOWKT("TourEndeScr_");
			}
			strFileExt = "";
			nRetVal = ErmittleDateiZeilen (GetPrintTemplateName (strFileExtDrucker, strLandISO3, out strFileExt), saZeilenEnd);
			if (nRetVal <= 0) {
				return nRetVal;
			}

			nRetVal = 0;

			for (int nNr = 0; nNr < saZeilenEnd.GetSize (); nNr++)
			{
				string strText = saZeilenEnd [nNr];

				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#DATUM#"), strDatum, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ZEIT#"), strZeit, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#TOUR_FAHRER#"), strFahrer, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#TOUR_BEIFAHRER#"), strBeifahrer, dontReplaceIfValEmpty, valToUpper);

				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_NAME1#"), befoerderer.strName1, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_NAME2#"), befoerderer.strName2, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_STRASSE#"), befoerderer.strStrasse, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_LAND#"), befoerderer.strLand, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_PLZ#"), befoerderer.strPLZ, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_ORT#"), befoerderer.strOrt, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_TEL_NR#"), befoerderer.strTelefon, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_MOBIL_NR#"), befoerderer.strMobilTelefon, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_INFO#"), befoerderer.strInfo, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#BEFOERDERER_GEBIET#"), befoerderer.strGebiet, dontReplaceIfValEmpty, valToUpper);

				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ZIELLAGER_NAME1#"), kdZiel.strName1, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ZIELLAGER_NAME2#"), kdZiel.strName2, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ZIELLAGER_STRASSE#"), kdZiel.strStrasse, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ZIELLAGER_LAND#"), kdZiel.strLand, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ZIELLAGER_PLZ#"), kdZiel.strPLZ, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#ZIELLAGER_ORT#"), kdZiel.strOrt, dontReplaceIfValEmpty, valToUpper);
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#LIEFEREINHEIT#"), strLiefereinheitFAZ, dontReplaceIfValEmpty, valToUpper);

				if (strText.IndexOf (CWKLNG.NOWKT("#FUELLSTAND_TOURENDE#")) != -1)
				{
					if (tourDaten != null)
					{
						strInfo = string.Format (CWKLNG.NOWKT("{0}"), tourDaten.iTankFuellstandTourEnde);
						strText = strText.Replace (CWKLNG.NOWKT("#FUELLSTAND_TOURENDE#"), strInfo);
					}
					else {
						strText = strText.Replace (CWKLNG.NOWKT("#FUELLSTAND_TOURENDE#"), "");
					}
				}
				if (strText.IndexOf (CWKLNG.NOWKT("#TOURSTART#")) != -1)
				{
					string strTourstart = "";
					// In the end section the tour start needs m_dt above 40000 to print, a
					// stricter test than the m_dt > 0 check in the header.
					if (COleDateTime.IsValid (odtTourStart) && odtTourStart.m_dt > 40000) {
						strTourstart = odtTourStart.ToString (CWKLNG.NOWKT("(dd.MM.yyyy HH:mm)"));
					}
					strText = strText.Replace (CWKLNG.NOWKT("#TOURSTART#"), strTourstart);
				}
				if (strText.IndexOf (CWKLNG.NOWKT("#TOURENDE#")) != -1)
				{
					// A missing or low end date is replaced by the current time, so a tour still
					// running prints now as its end.
					if (!COleDateTime.IsValid (odtTourEnde) || odtTourEnde.m_dt <= 40000) {
						odtTourEnde = COleDateTime.Current();
					}
					string strTourende = odtTourEnde.ToString (CWKLNG.NOWKT("(dd.MM.yyyy HH:mm)"));
					strText = strText.Replace (CWKLNG.NOWKT("#TOURENDE#"), strTourende);
				}
				if (strText.IndexOf (CWKLNG.NOWKT("#KM_STAND_TOURSTART#")) != -1)
				{
					if (tourDaten != null)
					{
						strInfo = string.Format (CWKLNG.NOWKT("{0}"), (int)tourDaten.dKmTourStart);
						strText = strText.Replace (CWKLNG.NOWKT("#KM_STAND_TOURSTART#"), strInfo);
					}
					else {
						strText = strText.Replace (CWKLNG.NOWKT("#KM_STAND_TOURSTART#"), "");
					}
				}
				if (strText.IndexOf (CWKLNG.NOWKT("#KM_STAND_TOURENDE#")) != -1)
				{
					if (tourDaten != null)
					{
						strInfo = string.Format (CWKLNG.NOWKT("{0}"), (int)tourDaten.dKmTourEnde);
						strText = strText.Replace (CWKLNG.NOWKT("#KM_STAND_TOURENDE#"), strInfo);
					}
					else {
						strText = strText.Replace (CWKLNG.NOWKT("#KM_STAND_TOURENDE#"), "");
					}
				}
				if (strText.IndexOf (CWKLNG.NOWKT("#MAUT_TOURENDE#")) != -1)
				{
					if (tourDaten != null)
					{
						// Toll prints with up to two decimals, e.g. 12.5 gives "12.5" and 12 gives
						// "12", in the current culture's number format.
						strInfo = string.Format (CWKLNG.NOWKT("{0:0.##}"), tourDaten.dMautTourEnde);
						strText = strText.Replace (CWKLNG.NOWKT("#MAUT_TOURENDE#"), strInfo);
					}
					else {
						strText = strText.Replace (CWKLNG.NOWKT("#MAUT_TOURENDE#"), "");
					}
				}
				if (strText.IndexOf (CWKLNG.NOWKT("#KM_TOUR_SUM#")) != -1)
				{
					if (tourDaten != null)
					{
						// Distance is end minus start kilometres with exactly two decimals, e.g.
						// 1234.5 gives "1234.50". Without movement data the placeholder prints
						// empty.
						double km = tourDaten.dKmTourEnde - tourDaten.dKmTourStart;
						strInfo = string.Format (CWKLNG.NOWKT("{0:F2}"), km);
						strText = strText.Replace (CWKLNG.NOWKT("#KM_TOUR_SUM#"), strInfo);
					}
					else {
						strText = strText.Replace (CWKLNG.NOWKT("#KM_TOUR_SUM#"), "");
					}
				}
				WkUtil.ReplaceStr (ref strText, CWKLNG.NOWKT("#SUPPLY_DEL_NR#"), strOrgAuNr, dontReplaceIfValEmpty, valToUpper);
				arDruckZeilen.Add (strText);
			}
			// Ende Tourende

			byte[] abDaten = new byte[512];

			nRetVal = 0;
			// This loop covers every entry in arDruckZeilen, including any lines the caller put
			// there before this call, not only the ones added here.
			for (int i = 0; i < arDruckZeilen.GetSize(); i++) {
				string strText = arDruckZeilen.GetAt (i);
				int bdDaten = GeneriereDruckerZeile (strText, abDaten, arDruckZeilen.ENCODING);
				// Each line's bytes are appended to buffer, and the value ArrayCopy returns
				// becomes the starting position for the next line and the method's final result.
				nRetVal = ArrayCopy (buffer, abDaten, bdDaten, nRetVal);

				// After its bytes are copied, each entry is overwritten with the single-argument
				// GeneriereDruckerZeile form, so the caller gets back converted lines rather than
				// the filled template text.
				arDruckZeilen [i] = GeneriereDruckerZeile(strText);
			}
			return nRetVal;
		}
	}}
