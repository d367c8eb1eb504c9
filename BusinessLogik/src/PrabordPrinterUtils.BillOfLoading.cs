/*
 * Fills a bill-of-loading print template for one tour position and converts it into printer bytes.
 * First it loads the template lines, then it gathers every value it needs once: sender, vehicle
 * and trailer, customer, tank, article, dates and carrier data. A single pass over the lines then
 * swaps each #…# placeholder for its value and writes the line back into arZeilen. A second pass
 * turns each finished line into printer bytes, appends them to buffer and replaces the line with
 * its printer form. The return value is the number of bytes written, or the template loader's
 * result when that result is zero or negative.
 */
using System;
using System.Text;
using JalreRio;

namespace BusinessLogik
{
    public partial class PrabordPrinterUtils
    {
        /// <summary>
        /// Public entry point. It forwards to the full overload with dontReplaceIfValEmpty set to
        /// false and the upper-case switch taken from PrabordPrinterHandler.m_ValToUpper, so
        /// callers cannot change either setting.
        /// </summary>
        public static int CAuswahlNeuesZiel_PrintBillOfLoading(CStringArray arZeilen, byte[] buffer, string m_strTourID, string m_strTourPosID)
        {
            return CAuswahlNeuesZiel_PrintBillOfLoading(arZeilen, buffer, m_strTourID, m_strTourPosID, false, PrabordPrinterHandler.m_ValToUpper);
        }

        /// <summary>
        /// Returns the byte count placed in buffer, or the non-positive result of the template
        /// load. arZeilen is both input and output: it receives the template lines and ends up
        /// holding the printer-ready form of each line.
        /// </summary>
        private static int CAuswahlNeuesZiel_PrintBillOfLoading(CStringArray arZeilen, byte[] buffer, string strTourID,
            string strTourPosID, bool dontReplaceIfValEmpty, bool valToUpper)
        {
            string sKomplettmenge;
            // GetPrintTemplateName builds the template name from the prefix plus the tour and
            // position, and also returns sKomplettmenge, which later shapes the article query.
            // ErmittleDateiZeilen loads that template's lines into arZeilen.
            int rc = ErmittleDateiZeilen(GetPrintTemplateName(CWKLNG.NOWKT("BillOfLoadingPrn_"), strTourID, strTourPosID, out sKomplettmenge), arZeilen);
            if (rc <= 0)
                return rc;
            // From here on rc serves as the write offset into buffer, so the positive result of
            // the template load is dropped.
            rc = 0;

            DB_KUNDEN_DATEN senderAdresse = new DB_KUNDEN_DATEN();
            TourenUtils.GetSenderAdresse(strTourID, strTourPosID, senderAdresse);

            // The date and time are taken once, so every line that uses #DATUM# or #ZEIT# shows
            // the same moment.
            COleDateTime curDate = COleDateTime.Current();
            string strDat = curDate.ToString(CWKLNG.NOWKT("dd.MM.yyyy"));
            string strZeit = curDate.ToString(CWKLNG.NOWKT("HH:mm"));


            DB_TOUR_FAZ_TRAILER_DATEN tourFAZ = new DB_TOUR_FAZ_TRAILER_DATEN();
            TourenUtils.GetTourFazTrailerDaten(strTourID, tourFAZ);
            // The number fields are trimmed on the right before use. A setup value that is not
            // empty then replaces the tour's own number.
            tourFAZ.strFazNummer = tourFAZ.strFazNummer.TrimEnd();
            tourFAZ.strTrailerNummer = tourFAZ.strTrailerNummer.TrimEnd();

            //if die Fahrzeug nummer von BCSetup dann FAZ Varible benutzen
            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrzeug))
                tourFAZ.strFazNummer = CBcSetup.Instance.m_strFahrzeug;
            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTrailer))
                tourFAZ.strTrailerNummer = CBcSetup.Instance.m_strTrailer;

            TRAILER_DATEN trailerDaten = new TRAILER_DATEN();
            // The trailer lookup uses the number after the setup override. For example, a setup
            // trailer "T7" wins over the tour's trailer.
            TourenUtils.GetTrailerDaten(tourFAZ.strTrailerNummer, trailerDaten);

            FAHRZEUG_DATEN fahrzeugDaten = new FAHRZEUG_DATEN();
            // The vehicle data is looked up by the setup's vehicle number, not by
            // tourFAZ.strFazNummer.
            TourenUtils.GetFahrzeugDaten(CBcSetup.Instance.m_strFahrzeug, fahrzeugDaten);

            // kundeDaten is the customer of this tour position. It feeds every #QUELLE_*
            // placeholder.
            DB_KUNDEN_DATEN kundeDaten = TourenUtils.GetKundenDaten(strTourID, strTourPosID);


            // The tank ID comes from the tour position. The four medium codes and texts stay empty
            // when no tank record is found.
            DB_TANK_DATEN tankKundeDaten = DB_TANK_DATEN.GetTankDaten(TourenUtils.GetTourPosTankID(strTourPosID, strTourID),
                strTourPosID);
            var strMedCode1 = "";
            var strMedCode2 = "";
            var strMedText1 = "";
            var strMedText2 = "";
            if (tankKundeDaten != null)
            {
                var s1 = tankKundeDaten.strText1;
                var s2 = tankKundeDaten.strText2;
                strMedCode1 = tankKundeDaten.strMedCode1;
                strMedCode2 = tankKundeDaten.strMedCode2;
                strMedText1 = tankKundeDaten.strMedText1;
                strMedText2 = tankKundeDaten.strMedText2;
            }


            // This finds the source position of the tour and its customer. Only that customer's
            // tank number is used, to read the tank whose strNSIS fills #NSIS#.
            var swhere = TourenUtils.GetTourPosIDFromQuelle(strTourID);
            DB_KUNDEN_DATEN quelleKundeDaten = DB_KUNDEN_DATEN.GetKundenDaten(strTourID, swhere);
            // Missing records are replaced by empty objects, so the later field reads need no null
            // checks.
            if (quelleKundeDaten == null)
                quelleKundeDaten = new DB_KUNDEN_DATEN();
            DB_TANK_DATEN kundenTank = DB_TANK_DATEN.GetTankDaten(quelleKundeDaten.strTankNr, "");

            if (kundenTank == null)
                kundenTank = new DB_TANK_DATEN();

            // These defaults survive when the article query returns no row. Text placeholders then
            // get empty strings and #TANK_KAPAZITAET# gets "0".
            int iTankKapazitaet = 0;
            string strArtNr = "";
            string strArtName1 = "";
            string strArtName2 = "";
            string strArtName3 = "";
            string strArtName4 = "";
            string strArtName5 = "";
            string strGgvsNr = "";
            string strGgvsName1 = "";
            string strGgvsName2 = "";
            string sRestlaufzeit = "";
            int iRestlaufzeit = 0;
            string strOrgaNr = "";

            CDbCursorSql dbArtikelUebersetzung = new CDbCursorSql();

            // The query depends on sKomplettmenge from the template name and on the tour position.
            string strSQL = CreateSQLArtikelTranslated(sKomplettmenge, strTourPosID);

            dbArtikelUebersetzung.Open(strSQL);
            // Only the first row is read, even if the query returns more.
            if (dbArtikelUebersetzung.MoveFirst())
            {
                string strBestNr = dbArtikelUebersetzung.GetString(PrabordDB.CWKLNG.NOWKT("VE_BESTELL_NR"));
                iTankKapazitaet = dbArtikelUebersetzung.GetInt(PrabordDB.CWKLNG.NOWKT("VE_TANK_KAPAZITAET"));
                strArtNr = dbArtikelUebersetzung.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NR"));
                // Article names 1 to 3 and both dangerous-goods texts go through
                // StammdatenUebersetzung, keyed by the codes 100 to 104 and the article or
                // dangerous-goods number. Names 4 and 5 are taken from the row as they are.
                strArtName1 = PrabordBasePage.StammdatenUebersetzung(100, strArtNr, dbArtikelUebersetzung.GetString(
                    PrabordDB.CWKLNG.NOWKT("ARTIKEL_NAME_1")));
                strArtName2 = PrabordBasePage.StammdatenUebersetzung(101, strArtNr, dbArtikelUebersetzung.GetString(
                    PrabordDB.CWKLNG.NOWKT("ARTIKEL_NAME_2")));
                strArtName3 = PrabordBasePage.StammdatenUebersetzung(102, strArtNr, dbArtikelUebersetzung.GetString(
                    PrabordDB.CWKLNG.NOWKT("ARTIKEL_NAME_3")));
                strArtName4 = dbArtikelUebersetzung.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_4"));
                strArtName5 = dbArtikelUebersetzung.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_5"));
                strGgvsNr = dbArtikelUebersetzung.GetString(PrabordDB.CWKLNG.NOWKT("VE_GGVS_NR"));
                strGgvsName1 = PrabordBasePage.StammdatenUebersetzung(103, strGgvsNr, dbArtikelUebersetzung.GetString(
                    PrabordDB.CWKLNG.NOWKT("GGVS_BEZEICHNUNG_1")));
                strGgvsName2 = PrabordBasePage.StammdatenUebersetzung(104, strGgvsNr, dbArtikelUebersetzung.GetString(
                    PrabordDB.CWKLNG.NOWKT("GGVS_BEZEICHNUNG_2")));
                iRestlaufzeit = dbArtikelUebersetzung.GetInt(PrabordDB.CWKLNG.NOWKT("VE_RESTLAUFZEIT"));
                strOrgaNr = dbArtikelUebersetzung.GetString(PrabordDB.CWKLNG.NOWKT("VE_ORGAUNR"));
            }

            // The article master record is needed only for strChargenPflicht in the #SUKL_CODE#
            // branch. An empty record makes that test fail.
            ARTIKEL_DATA artikelDaten = ARTIKEL_DATA.GetArtikelDaten(strArtNr);
            if (artikelDaten == null)
                artikelDaten = new ARTIKEL_DATA();

            TOUR_BEWEGUNGS_DATEN ptTourDaten = CTourBewegungsDaten.Instance.GET_TourDaten(strTourID);

            var strTempHaltbarkeit = "";
            // The expiry month is formed only when tour data exists and the remaining term is
            // positive. The term is divided by 30 using integer division and added to the
            // production month. For example, a term of 365 gives 12, and production month 5
            // becomes month 17, which is more than 12.
            if (ptTourDaten != null && iRestlaufzeit > 0)
            {
                int iAnzJahre = iRestlaufzeit / 30;

                int iTempMonat = ptTourDaten.odtProduktionsDatum.GetMonth();
                int iTempJahr = ptTourDaten.odtProduktionsDatum.GetYear();

                int iMonat = iTempMonat + iAnzJahre;
                int iJahr = iTempJahr;
                if (iMonat > 12)
                {
                    // Overflow handling, with year Y as the production year. Month 17 gives year
                    // Y+1 and month 5. Month 24 gives year Y+2 and month 0, and the zero branch
                    // turns that into month 12 of Y+1.
                    iJahr = iTempJahr + iMonat / 12;
                    iMonat = iMonat % 12;
                    if (iMonat == 0)
                    {
                        iMonat = 12;
                        --iJahr;
                    }
                }
                // D2 pads the month to two digits, so month 5 prints as "05/" followed by the
                // year.
                strTempHaltbarkeit = string.Format(CWKLNG.NOWKT("{0:D2}/{1}"), iMonat, iJahr);
            }
            var holdingTime = "";
            if (ptTourDaten != null)
            {
                // The production date is moved forward by the vehicle's iProdHaltbarkeit, counted
                // in days of 24 × 60 minutes. For example, 3 days gives 4320 minutes. The text
                // stays empty when there is no tour data.
                COleDateTime TempProd = ptTourDaten.odtProduktionsDatum;
                TempProd.AddMinutes(fahrzeugDaten.iProdHaltbarkeit * 24 * 60);
                string strTempDate = TempProd.ToString(CWKLNG.NOWKT("dd.MM.yyyy"));

                holdingTime = string.Format(CWKLNG.NOWKT("tempo di tenuta – holding time  {0}"), strTempDate);
            }

            // These are the two article numbers that select the AIC values. An INI value of "9" at
            // position 2 of the GasRueckerfassen key swaps in the other pair.
            string strArtNrMED = CWKLNG.NOWKT("9OXS02");
            string strArtNrORI = CWKLNG.NOWKT("9OXR02");

            if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"),
                    CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("9"))
            {
                strArtNrMED = CWKLNG.NOWKT("9OX01MED");
                strArtNrORI = CWKLNG.NOWKT("9OX01ORI");
            }
            // xrNr and titoLareAIC are filled only when the article matches one of the two
            // numbers. For any other article both stay empty.
            var xrNr = "";
            if (strArtNr == strArtNrMED)
                xrNr = CWKLNG.NOWKT("038943");
            else if (strArtNr == strArtNrORI)
                xrNr = CWKLNG.NOWKT("038944");

            var titoLareAIC = "";
            if (strArtNr == strArtNrMED)
                titoLareAIC = string.Format(CWKLNG.NOWKT("SOLBETIX SPA {0}"), xrNr);
            if (strArtNr == strArtNrORI)
                titoLareAIC = string.Format(CWKLNG.NOWKT("SYLATRO SPA {0}"), xrNr);

            // strSeq is reassigned inside the loop before #XE_NUMMER# is replaced. Each line that
            // holds this placeholder calls Get_XEXFSeqNr_Anzeige again.
            string strSeq = TourenUtils.GetXENr(strTourID, false);

            // The return-entry data is read once. It supplies the fill levels, the delivered
            // quantity and their unit.
            DB_RUECKERFASSUNG_DATEN ptRueckerfassung = DB_RUECKERFASSUNG_DATEN.GetRueckerfassung(strTourPosID);

            // The transport document number and the AT number default to empty when there is no
            // position data.
            TOURPOS_BEWEGUNGS_DATEN ptTourPosDaten = CTourBewegungsDaten.Instance.GET_TourPosDaten(strTourID, strTourPosID);
            var strTDN = "";
            var strATNr = "";
            if (ptTourPosDaten != null)
            {
                strTDN = ptTourPosDaten.strTDN;
                strATNr = ptTourPosDaten.strATNr;
            }

            // The carrier data is read once per print. It fills every #BEFOERDERER_* placeholder.
            DB_TOUR_BEFOERDERER_DATEN ptBefoerdererDaten = DB_TOUR_BEFOERDERER_DATEN.GetBefoerdererDaten(strTourID);

            for (int i = 0; i < arZeilen.GetSize(); i++)
            {
                string strZeile = arZeilen.GetAt(i);
                // The production date is kept in its own variable, so strDat keeps today's date
                // for every #DATUM# on this line and on all following lines.
                if (strZeile.IndexOf(CWKLNG.NOWKT("#PROD_DATUM#")) != -1)
                {
                    // Today's date is the fallback. The production date is used only when it is
                    // valid and its raw value is greater than zero.
                    string strProdDat = strDat;
                    if (ptTourDaten != null &&
                        COleDateTime.IsValid(ptTourDaten.odtProduktionsDatum, DateTime.MinValue) &&
                        ptTourDaten.odtProduktionsDatum.m_dt > 0)
                        strProdDat = ptTourDaten.odtProduktionsDatum.ToString(CWKLNG.NOWKT("dd.MM.yyyy"));

                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#PROD_DATUM#"), strProdDat);
                }

                // The loading date is likewise kept in its own variable, so a #DATUM# after this
                // point still prints today's date.
                if (strZeile.IndexOf(CWKLNG.NOWKT("#VERLADEDATUM#")) != -1)
                {
                    // The same rule holds for the loading date: it must be valid and above zero,
                    // otherwise today's date is printed.
                    string strVerladeDat = strDat;
                    if (ptTourDaten != null &&
                        COleDateTime.IsValid(ptTourDaten.odtVerladeDatum, DateTime.MinValue) &&
                        ptTourDaten.odtVerladeDatum.m_dt > 0)
                        strVerladeDat = ptTourDaten.odtVerladeDatum.ToString(CWKLNG.NOWKT("dd.MM.yyyy"));

                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#VERLADEDATUM#"), strVerladeDat);
                }


                // Each ReplaceStr call receives both flags, so the empty-value and upper-case
                // handling is the same for every placeholder it handles. The direct Replace calls
                // in this loop do not receive these flags.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#SUPPLY_DEL_NR#"), strOrgaNr, dontReplaceIfValEmpty,
                    valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#SENDER_NAME#"),
                    senderAdresse.strName1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#SENDER_STRASSE#"),
                    senderAdresse.strStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#SENDER_PLZ#"),
                    senderAdresse.strPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#SENDER_ORT#"),
                    senderAdresse.strOrt, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#DATUM#"),
                    strDat, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ZEIT#"),
                    strZeit, dontReplaceIfValEmpty, valToUpper);
                if (strZeile.IndexOf(CWKLNG.NOWKT("#XE_NUMMER#")) != -1)
                {
                    strSeq = TourenUtils.Get_XEXFSeqNr_Anzeige(CWKLNG.NOWKT("XE"));
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#XE_NUMMER#"), strSeq);
                }

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TRAILER_KENNZEICHEN#"),
                    trailerDaten.strKennzeichen, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_FAHRZEUG_NUMMER#"),
                    tourFAZ.strFazNummer, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_TRAILER_NUMMER#"),
                    tourFAZ.strTrailerNummer, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_TRAILER_KENNZEICHEN#"),
                    tourFAZ.strTrailerKennzeichen, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_FAHRZEUG_KENNZEICHEN#"),
                    tourFAZ.strFazKennzeichen, dontReplaceIfValEmpty, valToUpper);

                // The driver and co-driver names come from the person records named in the setup,
                // not from the tour.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#FAHRER#"),
                    TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strFahrer, false), dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEIFAHRER#"),
                    TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strBeifahrer, false), dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TRAILER#"),
                    CBcSetup.Instance.m_strTrailer, dontReplaceIfValEmpty, valToUpper);

                string strNr, strDatum;
                // The tour number and tour date are looked up again for each template line.
                TourenUtils.GetTourNrDatum(strTourID, out strNr, out strDatum);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_ID#"),
                    strNr, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_DATUM#"),
                    strDatum, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BC_ID#"),
                    CBcSetup.Instance.m_strBCID, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_NAME1#"),
                    kundeDaten.strName1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_NAME2#"),
                    kundeDaten.strName2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_STRASSE#"),
                    kundeDaten.strStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_LAND#"),
                    kundeDaten.strLand, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_PLZ#"),
                    kundeDaten.strPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_ORT#"),
                    kundeDaten.strOrt, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_GEBIET#"),
                    kundeDaten.strKdGebiet, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#MED_CODE1#"),
                    strMedCode1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#MED_CODE2#"),
                    strMedCode2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#MED_TEXT1#"),
                    strMedText1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#MED_TEXT2#"),
                    strMedText2, dontReplaceIfValEmpty, valToUpper);
                // #NSIS# comes from the source customer's tank, not from the tank of this
                // position.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#NSIS#"),
                    kundenTank.strNSIS, dontReplaceIfValEmpty, valToUpper);
                if (strZeile.IndexOf(CWKLNG.NOWKT("#FUELLSTAND_DAVOR#")) != -1)
                {
                    // The value is cast to int, which cuts off the fraction. For example, 1234.9
                    // with unit "kg" prints as "1234 kg". The same cast is applied to the quantity
                    // and the level after delivery.
                    var strLN = string.Format(CWKLNG.NOWKT("{0} {1}"), (int)ptRueckerfassung.dTankFuellstandDavor,
                        ptRueckerfassung.strEinheit);
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#FUELLSTAND_DAVOR#"), strLN);
                }

                if (strZeile.IndexOf(CWKLNG.NOWKT("#MENGE_GETANKT#")) != -1)
                {
                    var strLN = string.Format(CWKLNG.NOWKT("{0} {1}"), (int)ptRueckerfassung.dLiefermenge,
                        ptRueckerfassung.strEinheit);
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#MENGE_GETANKT#"), strLN);
                }

                if (strZeile.IndexOf(CWKLNG.NOWKT("#FUELLSTAND_DANACH#")) != -1)
                {
                    var strLN = string.Format(CWKLNG.NOWKT("{0} {1}"), (int)ptRueckerfassung.dTankFuellstandDanach,
                        ptRueckerfassung.strEinheit);
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#FUELLSTAND_DANACH#"), strLN);
                }

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TRANSPORT_DOKUMENT_NR#"),
                    strTDN, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#AT_NR#"),
                    strATNr, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#HALTBARKEIT#"),
                    strTempHaltbarkeit, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#HOLDING_TIME#"),
                    holdingTime, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#AIC_NR#"),
                    xrNr, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TITOLARE_AIC#"),
                    titoLareAIC, dontReplaceIfValEmpty, valToUpper);
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TANK_KAPAZITAET#")) != -1)
                {
                    // The capacity prints as a plain integer from the article query, or "0" when
                    // no row was found.
                    var strLN = string.Format(CWKLNG.NOWKT("{0}"), iTankKapazitaet);
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#TANK_KAPAZITAET#"), strLN);
                }

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_NR#"),
                    strArtNr, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_NAME1#"),
                    strArtName1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_NAME2#"),
                    strArtName2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_NAME3#"),
                    strArtName3, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_NAME4#"),
                    strArtName4, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_NAME5#"),
                    strArtName5, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_GGVS_NR#"),
                    strGgvsNr, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_GGVS_NAME1#"),
                    strGgvsName1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_GGVS_NAME2#"),
                    strGgvsName2, dontReplaceIfValEmpty, valToUpper);

                // A line that holds a placeholder starting with this prefix, but not the exact
                // plain name replaced just above, is handed to ReplaceGGVS. It receives code 103
                // or 104 and the article number.
                if (strZeile.IndexOf(CWKLNG.NOWKT("#ART_GGVS_NAME1_")) != -1)
                    ReplaceGGVS(ref strZeile, CWKLNG.NOWKT("#ART_GGVS_NAME1_"), 103, strArtNr);
                if (strZeile.IndexOf(CWKLNG.NOWKT("#ART_GGVS_NAME2_")) != -1)
                    ReplaceGGVS(ref strZeile, CWKLNG.NOWKT("#ART_GGVS_NAME2_"), 104, strArtNr);


                // For articles "9018" and "9012" only, and only when the INI Firma value equals
                // one of the three listed names, #TEXT1# to #TEXT3# are filled here. The generic
                // replacements below read the same INI keys.
                if (strArtNr == CWKLNG.NOWKT("9018") || strArtNr == CWKLNG.NOWKT("9012"))
                {
                    if (WkSessionData.Instance.INI_Ablauf.GetString(
                        CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX"))
                        == CWKLNG.NOWKT("MESSER")
                        || WkSessionData.Instance.INI_Ablauf.GetString(
                        CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX"))
                        == CWKLNG.NOWKT("TORTARA") || WkSessionData.Instance.INI_Ablauf.GetString(
                        CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX"))
                        == CWKLNG.NOWKT("VALBEMEX"))
                    {
                        WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT1#"),
                            WkSessionData.Instance.INI_Layout.GetString(
                            CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text1"), CWKLNG.NOWKT("")), dontReplaceIfValEmpty, valToUpper);
                        WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT2#"),
                            WkSessionData.Instance.INI_Layout.GetString(
                            CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text2"), CWKLNG.NOWKT("")), dontReplaceIfValEmpty, valToUpper);
                        WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT3#"),
                            WkSessionData.Instance.INI_Layout.GetString(
                            CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text3"), CWKLNG.NOWKT("")), dontReplaceIfValEmpty, valToUpper);
                    }
                }

                // The carrier fields are read without a null check on ptBefoerdererDaten.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_NAME1#"),
                    ptBefoerdererDaten.strName1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_NAME2#"),
                    ptBefoerdererDaten.strName2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_STRASSE#"),
                    ptBefoerdererDaten.strStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_LAND#"),
                    ptBefoerdererDaten.strLand, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_PLZ#"),
                    ptBefoerdererDaten.strPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_ORT#"),
                    ptBefoerdererDaten.strOrt, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_TEL_NR#"),
                    ptBefoerdererDaten.strTelefon, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_MOBIL_NR#"),
                    ptBefoerdererDaten.strMobilTelefon, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_INFO#"),
                    ptBefoerdererDaten.strInfo, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_GEBIET#"),
                    ptBefoerdererDaten.strGebiet, dontReplaceIfValEmpty, valToUpper);

                // #TEXT1# to #TEXT10# take free texts from the Allgemein section of the layout
                // INI, with an empty string as the default.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT1#"),
                    WkSessionData.Instance.INI_Layout.GetString(
                    CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text1"), CWKLNG.NOWKT("")), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT2#"),
                    WkSessionData.Instance.INI_Layout.GetString(
                    CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text2"), CWKLNG.NOWKT("")), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT3#"),
                    WkSessionData.Instance.INI_Layout.GetString(
                    CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text3"), CWKLNG.NOWKT("")), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT4#"),
                    WkSessionData.Instance.INI_Layout.GetString(
                        CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text4"), CWKLNG.NOWKT("")), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT5#"),
                    WkSessionData.Instance.INI_Layout.GetString(
                        CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text5"), CWKLNG.NOWKT("")), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT6#"),
                    WkSessionData.Instance.INI_Layout.GetString(
                        CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text6"), CWKLNG.NOWKT("")), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT7#"),
                    WkSessionData.Instance.INI_Layout.GetString(
                        CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text7"), CWKLNG.NOWKT("")), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT8#"),
                    WkSessionData.Instance.INI_Layout.GetString(
                        CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text8"), CWKLNG.NOWKT("")), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT9#"),
                    WkSessionData.Instance.INI_Layout.GetString(
                        CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text9"), CWKLNG.NOWKT("")), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT10#"),
                    WkSessionData.Instance.INI_Layout.GetString(
                        CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text10"), CWKLNG.NOWKT("")), dontReplaceIfValEmpty, valToUpper);

                if (strZeile.IndexOf(CWKLNG.NOWKT("#SUKL_CODE#")) != -1)
                {
                    var strLblLN = "";
                    // The stand place prints only when the whole GasRueckerfassen value, read as
                    // an integer, is 9 and the article needs batch tracking ("1"). In every other
                    // case the placeholder is removed, leaving an empty string.
                    if (WkSessionData.Instance.INI_Ablauf.GetInt(
                            CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"))
                        == 9 && artikelDaten.strChargenPflicht == CWKLNG.NOWKT("1"))
                        strLblLN = fahrzeugDaten.strStellplatz;

                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#SUKL_CODE#"), strLblLN);
                }

                // The finished line is written back, so the second pass works on fully replaced
                // text.
                arZeilen[i] = strZeile;
            }

            // One 512-byte scratch array is reused for every line. GeneriereDruckerZeile fills it
            // and returns how many of its bytes are valid.
            byte[] iCharByteArray = new byte[512];
            for (int i = 0; i < arZeilen.GetSize(); ++i)
            {
                string s = arZeilen.GetAt(i);
                int add = GeneriereDruckerZeile(s, iCharByteArray, arZeilen.ENCODING);
                // ArrayCopy is given the current offset rc and returns the new one, so the lines
                // are packed one after another in buffer. The final rc is the total byte count.
                rc = ArrayCopy(buffer, iCharByteArray, add, rc);

                // The bytes were built from s first. Only then is the array entry replaced by the
                // string form of the printer line.
                arZeilen[i] = GeneriereDruckerZeile(s);
            }
            return rc;
        }
    }
}
