/*
 * Fills a printer template with data for one tour and encodes the result into printer bytes for a
 * summary printout. PrintSummaryINTERN first reads the template lines into arZeilen. It then
 * gathers the data it needs: sender, vehicle, trailer, source customer, carrier, shipping unit,
 * quantities and fill levels. Next it replaces the #...# placeholders line by line, and finally
 * encodes each line into the caller's buffer. GetKundenZeileFormatiert builds the one-line text
 * that stands in for a #TOUR_POSn# placeholder. DRUCK_Abholschein only picks a template by prefix
 * and hands off to an overload. Most values come from shared singletons: CBcSetup.Instance,
 * CTourBewegungsDaten.Instance and the INI data in WkSessionData.Instance.
 */
using System;
using System.Data;
using System.Text;
using JalreRio;

namespace BusinessLogik
{
    public partial class PrabordPrinterUtils
    {
        /// <summary>
        /// Returns a value of 0 or less from ErmittleDateiZeilen unchanged, returns 0 for a
        /// template without lines, and otherwise returns the value left by the last ArrayCopy call.
        /// arZeilen is both input and output: afterwards each entry holds the string overload's
        /// result of GeneriereDruckerZeile. dontReplaceIfValEmpty and valToUpper reach every
        /// WkUtil.ReplaceStr call except the #TPID# one. Placeholders replaced with string.Replace
        /// ignore both flags.
        /// </summary>
        static int PrintSummaryINTERN(CStringArray arZeilen, string templateFile, byte[] buffer,
            string strTourID, bool dontReplaceIfValEmpty, bool valToUpper)
        {
            string strHelp;
            // Only a result above 0 continues, so a failed or empty template read stops here
            // before any database access.
            int retVal = ErmittleDateiZeilen(templateFile, arZeilen);
            if (retVal <= 0)
            {
                return retVal;
            }
            // From here on retVal is the value threaded through ArrayCopy in the output loop,
            // starting at 0.
            retVal = 0;
            // Guards against a template that loaded but produced no lines.
            if (arZeilen.Count==0)
            {
                return 0;
            }

            DB_KUNDEN_DATEN senderDaten = new DB_KUNDEN_DATEN();
            // The sender address is looked up with the tour position configured in CBcSetup, not
            // with a position from this tour's own list.
            TourenUtils.GetSenderAdresse(strTourID, CBcSetup.Instance.m_strTourPosID, senderDaten);

            DB_TOUR_FAZ_TRAILER_DATEN tourFazTrailerDaten = new DB_TOUR_FAZ_TRAILER_DATEN();
            TourenUtils.GetTourFazTrailerDaten(strTourID, tourFazTrailerDaten);
            // Trailing blanks are cut before the numbers are printed or used as lookup keys below.
            tourFazTrailerDaten.strFazNummer = tourFazTrailerDaten.strFazNummer.TrimEnd();
            tourFazTrailerDaten.strTrailerNummer = tourFazTrailerDaten.strTrailerNummer.TrimEnd();

            // Non-empty vehicle and trailer numbers from CBcSetup override the ones stored with
            // the tour. This has to happen before GetFahrzeugDaten and GetTrailerDaten, so that
            // those lookups and the #TOUR_FAHRZEUG_NUMMER# and #TOUR_TRAILER_NUMMER# fields use
            // the override.
            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrzeug))
            {
                tourFazTrailerDaten.strFazNummer = CBcSetup.Instance.m_strFahrzeug;
            }
            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTrailer))
            {
                tourFazTrailerDaten.strTrailerNummer = CBcSetup.Instance.m_strTrailer;
            }

            // Vehicle data is only used for #SUKL_CODE#, and trailer data only for
            // #TRAILER_KENNZEICHEN#.
            FAHRZEUG_DATEN fazDaten = new FAHRZEUG_DATEN();
            TourenUtils.GetFahrzeugDaten(tourFazTrailerDaten.strFazNummer, fazDaten);
            TRAILER_DATEN trailerDaten = new TRAILER_DATEN();
            TourenUtils.GetTrailerDaten(tourFazTrailerDaten.strTrailerNummer, trailerDaten);

            // The source tour position drives the customer, return-entry, shipping-unit and TDN
            // lookups. If the tour has none, the first ID from GetTourPosIDs with flags true,
            // false, false is taken. If that list is empty too, the ID stays null or empty.
            string strTourPosIDFromQuelle = TourenUtils.GetTourPosIDFromQuelle(strTourID);
            if (string.IsNullOrEmpty(strTourPosIDFromQuelle))
            {
                CStringArray tmp = new CStringArray();
                PrabordDB.Instance.m_Nachrichtenverarbeitung.GetTourPosIDs(strTourID, tmp, true, false, false);
                if (tmp.GetSize() > 0)
                {
                    strTourPosIDFromQuelle = tmp.GetAt(0);
                }
            }

            DB_KUNDEN_DATEN daten = DB_KUNDEN_DATEN.GetKundenDaten(strTourID, strTourPosIDFromQuelle);
            string strXENr = TourenUtils.GetXENr(strTourID, false);
            int xeGetankt = 0;

            // The loaded quantity sum is cast to int, so a sum such as 1234.9 is truncated to 1234
            // before it is printed or used in the #MENGE_REST# calculation.
            xeGetankt = (int)CTourBewegungsDaten.Instance.GET_SumLademengeQuelleZurTour(strTourID);
            // The dispensed total is taken for the tour and the position configured in CBcSetup,
            // and is subtracted in #MENGE_REST#.
            int iAbgetankt = TourenUtils.GetSumAbgetankteMenge(strTourID, CBcSetup.Instance.m_strTourPosID);

            DB_RUECKERFASSUNG_DATEN datenRueckerfassung = DB_RUECKERFASSUNG_DATEN.GetRueckerfassung(strTourPosIDFromQuelle);
            // tourDaten may be null; every placeholder below that reads it checks for that first.
            // Carrier data from the next line fills the #BEFOERDERER_...# placeholders.
            TOUR_BEWEGUNGS_DATEN tourDaten = CTourBewegungsDaten.Instance.GET_TourDaten(strTourID);
            DB_TOUR_BEFOERDERER_DATEN daten2 = DB_TOUR_BEFOERDERER_DATEN.GetBefoerdererDaten(strTourID);

            CStringArray arTPIDs = new CStringArray();
            // The full position list is read with flags false, false, false. Indexes 0 to 14
            // correspond to #TOUR_POS1# to #TOUR_POS15#.
            PrabordDB.Instance.m_Nachrichtenverarbeitung.GetTourPosIDs(strTourID, arTPIDs, false, false, false);

            string strArtikelnr = "";
            string strWarenBez = "";
            string strProdukt = "";
            double kg2cbm = 0.0, kg2ltr = 0.0;
            string strOrgaUnr = "";
            int iRestlaufz = 0;

            CDbCursorSql cursor = new CDbCursorSql();
            // A null ID becomes an empty string, and single quotes are doubled so the ID can sit
            // inside the quoted SQL literals.
            string strTourPosIDSql = (strTourPosIDFromQuelle ?? "").Replace("'", "''");
            string sql = string.Format(
                PrabordDB.CWKLNG.NOWKT
                ("SELECT VE_ARTIKEL_NR, VE_PRODUKT, VE_WAREN_BEZEICHNUNG, VE_FKT_KG_2_CBM, VE_FKT_KG_2_LTR, VE_ORGAUNR,VE_RESTLAUFZEIT FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}'"),
                strTourPosIDSql,
                strTourPosIDSql);
            cursor.Open(sql);
            // Only the first matching shipping unit is read. If none matches, the article number,
            // names and factors keep their empty or zero defaults.
            if (cursor.MoveFirst())
            {
                strArtikelnr = cursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NR"));
                strWarenBez = cursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_WAREN_BEZEICHNUNG"));
                strProdukt = cursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_PRODUKT"));
                kg2cbm = cursor.GetDouble(PrabordDB.CWKLNG.NOWKT("VE_FKT_KG_2_CBM"));
                kg2ltr = cursor.GetDouble(PrabordDB.CWKLNG.NOWKT("VE_FKT_KG_2_LTR"));
                strOrgaUnr = cursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_ORGAUNR"));
                iRestlaufz = cursor.GetInt(PrabordDB.CWKLNG.NOWKT("VE_RESTLAUFZEIT"));
            }

            // GetArtikelDaten may return null, and an empty ARTIKEL_DATA then takes its place.
            // This lets the #SUKL_CODE# check read strChargenPflicht without a null test.
            ARTIKEL_DATA artikel = new ARTIKEL_DATA();
            artikel = ARTIKEL_DATA.GetArtikelDaten(strArtikelnr);
            if (artikel == null)
            {
                artikel = new ARTIKEL_DATA();
            }
            string strTDN;
            string strATNr;
            // Supplies the values for #TRANSPORT_DOKUMENT_NR# and #AT_NR#.
            CRueckerfassung.GetTDN_ATNr(strTourID, strTourPosIDFromQuelle, out strTDN, out strATNr);

            // Date and time are read once before the loop, so every line of one printout shows the
            // same moment.
            COleDateTime dtAktuellesDatum = COleDateTime.Current();
            string strDatum = dtAktuellesDatum.ToString(CWKLNG.NOWKT("dd.MM.yyyy"));
            string strZeit = dtAktuellesDatum.ToString(CWKLNG.NOWKT("HH:mm"));

            // Each line is checked against every placeholder independently, so one line may
            // combine several of them.
            for (int iZeile = 0; iZeile < arZeilen.GetSize(); iZeile++)
            {
                string strZeile = arZeilen.GetAt(iZeile);

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#DATUM#"), strDatum, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ZEIT#"), strZeit, dontReplaceIfValEmpty, valToUpper);

                // The production and loading dates use string.Replace. They become empty when
                // tourDaten is null or the date fails IsValid, whatever dontReplaceIfValEmpty
                // says, and they are never upper-cased.
                if (strZeile.IndexOf(CWKLNG.NOWKT("#PROD_DATUM#")) != -1)
                {
                    string strProdDatum = "";
                    if (tourDaten != null && COleDateTime.IsValid(tourDaten.odtProduktionsDatum, DateTime.MinValue))
                    {
                        strProdDatum = tourDaten.odtProduktionsDatum.ToString(CWKLNG.NOWKT("dd.MM.yyyy"));
                    }
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#PROD_DATUM#"), strProdDatum);
                }

                if (strZeile.IndexOf(CWKLNG.NOWKT("#VERLADEDATUM#")) != -1)
                {
                    string strVerlDatum = "";
                    if (tourDaten != null && COleDateTime.IsValid(tourDaten.odtVerladeDatum, DateTime.MinValue))
                    {
                        strVerlDatum = tourDaten.odtVerladeDatum.ToString(CWKLNG.NOWKT("dd.MM.yyyy"));
                    }
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#VERLADEDATUM#"), strVerlDatum);
                }
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#SUPPLY_DEL_NR#"), strOrgaUnr, dontReplaceIfValEmpty, valToUpper);

                // #SENDER_...# uses the sender of the configured position, while #QUELLE_...#
                // below uses the customer of the source position.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#SENDER_NAME#"), senderDaten.strName1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#SENDER_STRASSE#"), senderDaten.strStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#SENDER_PLZ#"), senderDaten.strPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#SENDER_ORT#"), senderDaten.strOrt, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BC_ID#"), CBcSetup.Instance.m_strBCID, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_NR#"), strTourID, dontReplaceIfValEmpty, valToUpper);

                string strAnlauID, timestamp;
                // Tour number and date are fetched again for every template line, not once before
                // the loop.
                TourenUtils.GetTourNrDatum(strTourID, out strAnlauID, out timestamp);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_ID#"), strAnlauID, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_DATUM#"), timestamp, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TRAILER_KENNZEICHEN#"), trailerDaten.strKennzeichen, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_FAHRZEUG_NUMMER#"), tourFazTrailerDaten.strFazNummer, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_TRAILER_NUMMER#"), tourFazTrailerDaten.strTrailerNummer, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_TRAILER_KENNZEICHEN#"), tourFazTrailerDaten.strTrailerKennzeichen, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_FAHRZEUG_KENNZEICHEN#"), tourFazTrailerDaten.strFazKennzeichen, dontReplaceIfValEmpty, valToUpper);

                // Driver and co-driver names come from the person IDs in CBcSetup, not from the
                // tour record.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#FAHRER#"), TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strFahrer, false), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEIFAHRER#"), TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strBeifahrer, false), dontReplaceIfValEmpty, valToUpper);
                // #TRAILER# shows the CBcSetup trailer as it is, which may be empty.
                // #TOUR_TRAILER_NUMMER# instead falls back to the tour's own trailer.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TRAILER#"), CBcSetup.Instance.m_strTrailer, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#PRODUKT_NAME#"), strWarenBez, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#PRODUKT_NR#"), strProdukt, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_NAME1#"), daten.strName1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_NAME2#"), daten.strName2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_STRASSE#"), daten.strStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_LAND#"), daten.strLand, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_PLZ#"), daten.strPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_ORT#"), daten.strOrt, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_GEBIET#"), daten.strKdGebiet, dontReplaceIfValEmpty, valToUpper);
			

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TRANSPORT_DOKUMENT_NR#"), strTDN, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#AT_NR#"), strATNr, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_NAME1#"), daten2.strName1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_NAME2#"), daten2.strName2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_STRASSE#"), daten2.strStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_LAND#"), daten2.strLand, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_PLZ#"), daten2.strPLZ, dontReplaceIfValEmpty,
                                 valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_ORT#"), daten2.strOrt, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_TEL_NR#"), daten2.strTelefon, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_MOBIL_NR#"), daten2.strMobilTelefon, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_INFO#"), daten2.strInfo, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_GEBIET#"), daten2.strGebiet, dontReplaceIfValEmpty, valToUpper);

                // Get_XEXFSeqNr_Anzeige runs only for a line containing #XE_NUMMER#, and its
                // result replaces the value read from GetXENr earlier. A template with this
                // placeholder on two lines calls it twice.
                if (strZeile.IndexOf(CWKLNG.NOWKT("#XE_NUMMER#")) != -1)
                {
                    strXENr = TourenUtils.Get_XEXFSeqNr_Anzeige(CWKLNG.NOWKT("XE"));
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#XE_NUMMER#"), strXENr);
                }

                

                // Prints the truncated loaded sum, a space, and the unit of the source position.
                // For example, 1234 with unit l gives "1234 l".
                if (strZeile.IndexOf(CWKLNG.NOWKT("#MENGE_GETANKT#")) != -1)
                {
                    string strEinheit = TourenUtils.GetRueckerfassungEinheit(strTourPosIDFromQuelle);
                    strHelp = string.Format(CWKLNG.NOWKT("{0} {1}"),
                                   xeGetankt, strEinheit);
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#MENGE_GETANKT#"),
                                   strHelp);
                }

                // The fill level after return entry is truncated to int and followed by the unit
                // stored in the same return-entry record.
                if (strZeile.IndexOf(CWKLNG.NOWKT("#FUELLSTAND_DANACH#")) != -1)
                {
                    strHelp = string.Format(CWKLNG.NOWKT("{0} {1}"),
                                   (int)datenRueckerfassung.dTankFuellstandDanach, datenRueckerfassung.strEinheit);
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#FUELLSTAND_DANACH#"),
                                   strHelp);
                }

                if (strZeile.IndexOf(CWKLNG.NOWKT("#KM_STAND_TOURSTART#")) != -1)
                {
                    strHelp = "";
                    if (tourDaten != null)
                    {
                        strHelp = string.Format(CWKLNG.NOWKT("{0}"),
                                       (int)tourDaten.dKmTourStart);
                    }
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#KM_STAND_TOURSTART#"),
                                   strHelp);
                }

                // The end reading is printed only when above 0, so a tour without a recorded end
                // reading shows an empty field instead of 0.
                if (strZeile.IndexOf(CWKLNG.NOWKT("#KM_STAND_TOURENDE#")) != -1)
                {
                    strHelp = "";
                    if (tourDaten != null && tourDaten.dKmTourEnde > 0.0)
                    {
                        strHelp = string.Format(CWKLNG.NOWKT("{0}"), (int)tourDaten.dKmTourEnde);
                    }
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#KM_STAND_TOURENDE#"), strHelp);
                }

                // Distance is end minus start, truncated: start 10500.4 and end 10620.9 give
                // 120.5, which prints as 120. While the end reading is still 0, the difference is
                // negative and the field stays empty.
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_KILOMETER#")) != -1)
                {
                    strHelp = "";
                    if (tourDaten != null)
                    {
                        double dKm = tourDaten.dKmTourEnde - tourDaten.dKmTourStart;
                        if (dKm > 0.0)
                        {
                            strHelp = string.Format(CWKLNG.NOWKT("{0}"), (int)dKm);
                        }
                    }
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#TOUR_KILOMETER#"), strHelp);
                }


                // Remaining quantity is start fill level plus loaded minus dispensed, clamped at
                // 0. For example, 500 + 1200 - 1800 = -100, which prints as 0 followed by the
                // unit. Without tour data, the placeholder becomes the fixed text 200 if the Firma
                // entry in section Allgemein of INI_Ablauf equals one of three listed names;
                // otherwise it becomes empty.
                if (strZeile.IndexOf(CWKLNG.NOWKT("#MENGE_REST#")) != -1)
                {
                    if (tourDaten != null)
                    {
                        int anz = tourDaten.iTankFuellstandTourStart + xeGetankt - iAbgetankt;
                        if (anz < 0)
                        {
                            anz = 0;
                        }
                        strHelp = string.Format(CWKLNG.NOWKT("{0} {1}"),
                                       anz, datenRueckerfassung.strEinheit);
                        strZeile = strZeile.Replace(CWKLNG.NOWKT("#MENGE_REST#"), strHelp);
                    }
                    else
                    {
                        if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("MESSER") ||
                            WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("TORTARA") ||
                            WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SWF")
                            )
                        {
                            strZeile = strZeile.Replace(CWKLNG.NOWKT("#MENGE_REST#"), CWKLNG.NOWKT("200"));
                        }
                        else
                        {
                            strZeile = strZeile.Replace(CWKLNG.NOWKT("#MENGE_REST#"), "");
                        }
                    }
                }

                // strFoundTourPosID is reset to null for every line. It ends up as the ID of the
                // highest-numbered #TOUR_POSn# placeholder in this line that has a matching entry
                // in arTPIDs. #TPID# is therefore filled only on lines that reference a position.
                string strFoundTourPosID = null;
                string strTourKunde1 = "";
                string strTourKunde2 = "";
                string strTourKunde3 = "";
                string strTourKunde4 = "";
                string strTourKunde5 = "";
                string strTourKunde6 = "";
                string strTourKunde7 = "";
                string strTourKunde8 = "";
                string strTourKunde9 = "";
                string strTourKunde10 = "";
                // A position text is built only when its placeholder is in the line and the list
                // has enough entries. For example, #TOUR_POS3# on a tour with two positions keeps
                // an empty text.
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_POS1#")) != -1
                    && arTPIDs.GetSize() > 0)
                {
                    strFoundTourPosID = arTPIDs.GetAt(0);
                    strTourKunde1 = GetKundenZeileFormatiert(strTourID, strFoundTourPosID);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_POS2#")) != -1
                    && arTPIDs.GetSize() > 1)
                {
                    strFoundTourPosID = arTPIDs.GetAt(1);
                    strTourKunde2 = GetKundenZeileFormatiert(strTourID, strFoundTourPosID);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_POS3#")) != -1
                    && arTPIDs.GetSize() > 2)
                {
                    strFoundTourPosID = arTPIDs.GetAt(2);
                    strTourKunde3 = GetKundenZeileFormatiert(strTourID, strFoundTourPosID);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_POS4#")) != -1
                    && arTPIDs.GetSize() > 3)
                {
                    strFoundTourPosID = arTPIDs.GetAt(3);
                    strTourKunde4 = GetKundenZeileFormatiert(strTourID, strFoundTourPosID);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_POS5#")) != -1
                    && arTPIDs.GetSize() > 4)
                {
                    strFoundTourPosID = arTPIDs.GetAt(4);
                    strTourKunde5 = GetKundenZeileFormatiert(strTourID, strFoundTourPosID);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_POS6#")) != -1
                    && arTPIDs.GetSize() > 5)
                {
                    strFoundTourPosID = arTPIDs.GetAt(5);
                    strTourKunde6 = GetKundenZeileFormatiert(strTourID, strFoundTourPosID);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_POS7#")) != -1
                    && arTPIDs.GetSize() > 6)
                {
                    strFoundTourPosID = arTPIDs.GetAt(6);
                    strTourKunde7 = GetKundenZeileFormatiert(strTourID, strFoundTourPosID);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_POS8#")) != -1
                    && arTPIDs.GetSize() > 7)
                {
                    strFoundTourPosID = arTPIDs.GetAt(7);
                    strTourKunde8 = GetKundenZeileFormatiert(strTourID, strFoundTourPosID);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_POS9#")) != -1
                    && arTPIDs.GetSize() > 8)
                {
                    strFoundTourPosID = arTPIDs.GetAt(8);
                    strTourKunde9 = GetKundenZeileFormatiert(strTourID, strFoundTourPosID);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_POS10#")) != -1
                    && arTPIDs.GetSize() > 9)
                {
                    strFoundTourPosID = arTPIDs.GetAt(9);
                    strTourKunde10 = GetKundenZeileFormatiert(strTourID, strFoundTourPosID);
                }
                // For #TOUR_POS11# to #TOUR_POS15# the ID still selects the #TPID# value. The
                // replacements further down cover only #TOUR_POS1# to #TOUR_POS10#.
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_POS11#")) != -1
                    && arTPIDs.GetSize() > 10)
                {
                    strFoundTourPosID = arTPIDs.GetAt(10);
                    GetKundenZeileFormatiert(strTourID, strFoundTourPosID);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_POS12#")) != -1
                    && arTPIDs.GetSize() > 11)
                {
                    strFoundTourPosID = arTPIDs.GetAt(11);
                    GetKundenZeileFormatiert(strTourID, strFoundTourPosID);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_POS13#")) != -1
                    && arTPIDs.GetSize() > 12)
                {
                    strFoundTourPosID = arTPIDs.GetAt(12);
                    GetKundenZeileFormatiert(strTourID, strFoundTourPosID);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_POS14#")) != -1
                    && arTPIDs.GetSize() > 13)
                {
                    strFoundTourPosID = arTPIDs.GetAt(13);
                    GetKundenZeileFormatiert(strTourID, strFoundTourPosID);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_POS15#")) != -1
                    && arTPIDs.GetSize() > 14)
                {
                    strFoundTourPosID = arTPIDs.GetAt(14);
                    GetKundenZeileFormatiert(strTourID, strFoundTourPosID);
                }
                // The checks above must see the #TOUR_POSn# placeholders before they are replaced
                // below. The chosen ID is passed through CleanForFile and replaced with both
                // ReplaceStr flags false, whatever the caller asked for.
                if (strFoundTourPosID != null)
                {
                    WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TPID#"), TourenUtils.CleanForFile(strFoundTourPosID), false, false);
                }

                // Positions without an entry pass an empty text here. What happens to their
                // placeholder then depends on how ReplaceStr treats an empty value under the
                // caller's flags.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_POS1#"), strTourKunde1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_POS2#"), strTourKunde2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_POS3#"), strTourKunde3, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_POS4#"), strTourKunde4, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_POS5#"), strTourKunde5, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_POS6#"), strTourKunde6, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_POS7#"), strTourKunde7, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_POS8#"), strTourKunde8, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_POS9#"), strTourKunde9, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_POS10#"), strTourKunde10, dontReplaceIfValEmpty, valToUpper);

                // Free texts Text1 to Text10 come from section Allgemein of INI_Layout and default
                // to empty.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT1#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text1"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT2#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text2"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT3#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text3"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT4#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text4"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT5#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text5"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT6#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text6"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT7#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text7"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT8#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text8"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT9#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text9"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT10#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text10"), ""), dontReplaceIfValEmpty, valToUpper);

                // The vehicle's strStellplatz is printed only when both conditions hold. First,
                // the GetIniValueFromPos value for GasRueckerfassen (arguments 2 and 0, default 0)
                // must equal 9. Second, the article's strChargenPflicht must equal 1. In every
                // other case the placeholder becomes empty.
                if (strZeile.IndexOf(CWKLNG.NOWKT("#SUKL_CODE#")) != -1)
                {
                    string strSuklCode = "";
                    if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"),
                                                     CWKLNG.NOWKT("GasRueckerfassen"), 2, 0,
                                                     CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("9") &&
                        artikel.strChargenPflicht == CWKLNG.NOWKT("1"))
                    {
                        strSuklCode = fazDaten.strStellplatz;
                    }
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#SUKL_CODE#"),
                                   strSuklCode);
                }
                // Writes the filled line back so the second loop encodes the replaced text.
                arZeilen[iZeile] = strZeile;
            }

            // One 512-byte array is reused for every line. GeneriereDruckerZeile fills it using
            // the encoding of arZeilen, and its return value goes to ArrayCopy together with the
            // current retVal.
            byte[] zeile = new byte[512];
            for (int iZeile = 0; iZeile < arZeilen.GetSize(); iZeile++)
            {
                string strZeile = arZeilen.GetAt(iZeile);
                int iCopyPos = GeneriereDruckerZeile(strZeile, zeile, arZeilen.ENCODING);
                retVal = ArrayCopy(buffer, zeile, iCopyPos, retVal);

                // After encoding, the entry is replaced by the string overload's result. The
                // caller thus gets each line in printer form both in buffer and in arZeilen.
                arZeilen[iZeile] = GeneriereDruckerZeile(strZeile);
            }
            return retVal;
        }

        /// <summary>
        /// Builds "arrival date - name - delivered quantity - XF number" for one tour position.
        /// When there is no tour position data, date and XF number stay empty. The quantity is the
        /// return-entry dLiefermenge truncated to int, so 250.8 prints as 250.
        /// </summary>
        public static string GetKundenZeileFormatiert(string strTourID, string strTourPosID)
        {
            string strTourKunde = "";
            string strAnkunfstDatum = "";
            string strXFNr = "";
            string strArtikel = "";
            TOURPOS_BEWEGUNGS_DATEN tourPosDaten = CTourBewegungsDaten.Instance.GET_TourPosDaten(strTourID, strTourPosID);
            if (tourPosDaten != null)
            {
                if (tourPosDaten.odtKundeAnkunft != null)
                {
                    strAnkunfstDatum = tourPosDaten.odtKundeAnkunft.ToString(CWKLNG.NOWKT("dd.MM.yyyy"));
                }
                strXFNr = tourPosDaten.strXFNr;
                // Only the last five characters of a longer XF number are kept, so "1234567"
                // becomes "34567". Shorter or empty values stay unchanged.
                if (!string.IsNullOrEmpty(strXFNr) && strXFNr.Length > 5)
                {
                    strXFNr = strXFNr.Substring(strXFNr.Length - 5);
                }
                strArtikel = tourPosDaten.strTDN;
            }
            DB_KUNDEN_DATEN daten = TourenUtils.GetKundenDaten(strTourID, strTourPosID);
            DB_RUECKERFASSUNG_DATEN datenRueckerfassung = DB_RUECKERFASSUNG_DATEN.GetRueckerfassung(strTourPosID);
            strTourKunde = string.Format(CWKLNG.NOWKT("{0} - {1:-14} - {2} - {3}"),
                strAnkunfstDatum, daten.strName1, (int)datenRueckerfassung.dLiefermenge, strXFNr);
            return strTourKunde;
        }

        /// <summary>
        /// Picks the pickup template for tour and position using the AbholscheinPrn_ prefix and
        /// calls the overload that takes a template path. It passes dontReplaceIfValEmpty as true
        /// and valToUpper from PrabordPrinterHandler.m_ValToUpper. The short name returned by
        /// GetPrintTemplateName is not passed on.
        /// </summary>
        public static int DRUCK_Abholschein(CStringArray arZeilen, byte[] buffer,
            string strTourID, string strTourPosID, CStringArray strArrAbholungenBarcodes)
        {
            string strShortName;
            string templateFile = GetPrintTemplateName(CWKLNG.NOWKT("AbholscheinPrn_"),
                strTourID, strTourPosID, out strShortName);
            return DRUCK_Abholschein(arZeilen, templateFile, buffer, strTourID, strTourPosID, strArrAbholungenBarcodes,
                true, PrabordPrinterHandler.m_ValToUpper);
        }
    }
}
