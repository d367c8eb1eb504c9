/*
 * Fills a delivery-note template for one tour stop and turns it into printer bytes.
 * PrintLieferschein reads the template lines into arZeilen, then gathers everything the note can
 * show: sender, buyer, supplier and carrier addresses, article and hazardous-goods names from a
 * translated article query, the recapture record, tank, vehicle and trailer data, quantities and a
 * shelf-life date. Several branches depend on process INI settings, the configured company value
 * and whether the WASSERSTOFF flow is active. A first loop replaces the #...# placeholders in each
 * line in place. A second loop converts every finished line into printer bytes appended to the
 * caller's buffer and returns the byte count.
 */
using System;
using System.Linq;
using System.Text;



using JalreRio;

namespace BusinessLogik
{
    public partial class PrabordPrinterUtils
    {
        //---------------------------------------------------------------------------
        #region Lieferschein

        /// <summary>
        /// Lieferschein drucken
        /// </summary>
        private static int PrintLieferschein(CStringArray arZeilen, string templateFile, string templateLng, byte[] buffer, string strTourId, string strTourPosId, bool dontReplaceIfValEmpty, bool valToUpper, DTO_GAS aGasDaten)
        {
            // strRet is a scratch value shared by every placeholder that is built by hand in the
            // line loop. Each of those blocks sets it before use, so no value carries over from
            // one placeholder to the next.
            string strRet;
            // iRet has two roles. First it holds the result of reading the template file. Later it
            // becomes the running byte offset into the caller's buffer, which is the final return
            // value.
            int iRet;

            //--------------------------------------
            iRet = PrabordPrinterUtils.ErmittleDateiZeilen(templateFile, arZeilen);
            // A zero or negative line count from reading the template is returned unchanged and
            // nothing is printed.
            if (iRet <= 0)
            {
                return iRet;
            }
            //--------------------------------------------------------
            // Drucken
            iRet = 0;
            // A template with no lines prints nothing and returns 0.
            if (arZeilen.Count == 0)
            {
                return 0;
            }
            //--------------------------------------------------------
            string strTourSender = TourenUtils.GetTourSender(strTourId);

            // senderDB is created empty and filled in place by GetSenderAdresse from the tour and
            // position ids. It is the only source of the four #SENDER_...# placeholders in the
            // loop.
            DB_KUNDEN_DATEN senderDB = new DB_KUNDEN_DATEN();
            TourenUtils.GetSenderAdresse(strTourId, strTourPosId, senderDB);

            // The clock is read once before the loop, so #DATUM# and #ZEIT# show the same moment
            // on every line of the note. Both formats go through NOWKT like the other literal
            // strings here.
            COleDateTime odtNow = COleDateTime.Current();
            string strDatum = odtNow.ToString(PrabordDB.CWKLNG.NOWKT("dd.MM.yyyy"));
            string strZeit = odtNow.ToString(PrabordDB.CWKLNG.NOWKT("HH:mm"));

            // These defaults are what the placeholders print when the article query returns no
            // row: empty texts, a tank capacity of 0 and a remaining runtime of 0. A runtime of 0
            // also keeps the runtime-based shelf-life branch further down from running.
            int iTankKapazitaet = 0;
            string strArtNr = "";
            string strBestellNr = "";
            string strARTName_1 = "";
            string strARTName_2 = "";
            string strARTName_3 = "";
            string strARTName_4 = "";
            string strARTName_5 = "";
            string strGGVSNr = "";
            string strGGVSName1 = "";
            string strGGVSName2 = "";
            string strZeichenNr = "";
            string strLSNr = "";
            string strOrgAuNr = "";
            string strTankFuellStandEinheit = "";
            // The billing-customer values feed the #RECH_KD_...# placeholders and are filled only
            // from the article query's first row.
            string strRKDName = "";
            string strRKDStrasse = "";
            string strRKDPLZ = "";
            string strRKDOrt = "";
            string strRKDGebiet = "";
            // iRestlaufzeit is read as a number of days from the article query and is only used to
            // compute the shelf-life month and year from the production date.
            int iRestlaufzeit = 0;

            // Both factors are only compared with 1.0 further down and are never multiplied with a
            // quantity. They act purely as switches for the kilogram and litre columns.
            double dFKT_KG_2_CBM = 1.0;
            double dFKT_KG_2_LTR = 1.0;
            // The five remark slots feed #LS_BEMERKUNG1# to #LS_BEMERKUNG5# in that order and stay
            // empty unless the mode 11 branch below fills them.
            string strRemarks1 = "";
            string strRemarks2 = "";
            string strRemarks3 = "";
            string strRemarks4 = "";
            string strRemarks5 = "";

            //--------------------------------------------------------
            // Lieferschein-Bemerkungen aus den VKST-Infos
            string strVKSTInfoTeil1;
            // Both halves of the VKST info are out values of GetVKSTInfo. The branch below reads
            // them only when that call returns true.
            string strVKSTInfoTeil2;
            // Remarks come from the VKST info only in process mode 11. In every other mode all
            // five remark placeholders print empty.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 11
                && TourenUtils.GetVKSTInfo(strTourPosId, out strVKSTInfoTeil1, out strVKSTInfoTeil2))
            {
                // The two halves are joined before decoding, so a value that spans the boundary
                // between them is decoded as one string. The decoded text is then split on '|'
                // with a limit of 50 fields, matching the upper bound of the loop below.
                string strVKSTInfo = WkUtil.DecodeString(string.Concat(strVKSTInfoTeil1, strVKSTInfoTeil2));
                CStringArray arVKSTFelder = new CStringArray();
                TourenUtils.DatenAufbereiten(strVKSTInfo, arVKSTFelder, 50, '|');
                // An empty split result skips remark collection entirely, and all five remark
                // slots keep their empty defaults.
                if (arVKSTFelder.Count > 0)
                {
                    CStringArray arBemerkungen = new CStringArray();
                    // Fields 0 and 1 are skipped and at most 48 fields are inspected. Each field
                    // is "type;value", and only type "L" counts as a remark. Collection stops
                    // after the fifth remark, so later L fields are ignored.
                    for (int iFeld = 2; iFeld < 50; iFeld++)
                    {
                        // Each field is split again on ';' into at most two parts. Both parts are
                        // uppercased and trimmed, so a field "l; keep cold " yields type "L" and
                        // value "KEEP COLD". That makes the type test case-insensitive and also
                        // prints the remark in capitals.
                        CStringArray arFeldTeile = new CStringArray();
                        TourenUtils.DatenAufbereiten(arVKSTFelder.GetAt(iFeld), arFeldTeile, 2, ';');
                        string strFeldTyp = arFeldTeile.GetAt(0).ToUpper().Trim();
                        string strFeldWert = arFeldTeile.GetAt(1).ToUpper().Trim();
                        if (strFeldTyp == CWKLNG.NOWKT("L"))
                        {
                            arBemerkungen.Add(strFeldWert);
                            // Stopping at five keeps the list within the five placeholders, so a
                            // sixth "L" field is never read.
                            if (arBemerkungen.Count == 5)
                            {
                                break;
                            }
                        }
                    }
                    // Each remark slot is filled only when that many remarks exist, so missing
                    // slots stay "".
                    if (arBemerkungen.Count > 0)
                    {
                        // GetAt is only called for indexes below Count, so fewer than five remarks
                        // leave the remaining slots at "".
                        strRemarks1 = arBemerkungen.GetAt(0);
                    }
                    if (arBemerkungen.Count > 1)
                    {
                        strRemarks2 = arBemerkungen.GetAt(1);
                    }
                    if (arBemerkungen.Count > 2)
                    {
                        strRemarks3 = arBemerkungen.GetAt(2);
                    }
                    if (arBemerkungen.Count > 3)
                    {
                        strRemarks4 = arBemerkungen.GetAt(3);
                    }
                    if (arBemerkungen.Count > 4)
                    {
                        strRemarks5 = arBemerkungen.GetAt(4);
                    }
                }
            }
            //--------------------------------------------------------

            CDbCursorSql curSql = new CDbCursorSql();
            // Both branches build the same translated article query for templateLng. Only the
            // second argument differs, as described below.
            string strSql;
            // The WASSERSTOFF flow also passes the tour position as the second query argument,
            // while the other flow passes null.
            if (TourenUtils.WASSERSTOFF_Ablauf())
                strSql = CreateSQLArtikelTranslated(templateLng, strTourPosId, strTourPosId);
            else
                strSql = CreateSQLArtikelTranslated(templateLng, null, strTourPosId);
            // The query is opened once, and only its first row is read. Any further rows are
            // ignored.
            curSql.Open(strSql);
            //--------------------------------------------------------
            if (curSql.MoveFirst())
            {
                // The order number, tank capacity and article number come straight from the row.
                // The article number is also the key for the name translations and the later
                // article lookups.
                strBestellNr = curSql.GetString(CWKLNG.NOWKT("VE_BESTELL_NR"));
                iTankKapazitaet = curSql.GetInt(CWKLNG.NOWKT("VE_TANK_KAPAZITAET"));
                strArtNr = curSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR"));

                // Names 1 to 3 go through StammdatenUebersetzung with codes 100 to 102 and the
                // article number, with the stored database text passed along. Names 4 and 5 are
                // printed exactly as stored.
                strARTName_1 = ObdemexBasePage.StammdatenUebersetzung(100, strArtNr, curSql.GetString(CWKLNG.NOWKT("ARTIKEL_NAME_1")));
                strARTName_2 = ObdemexBasePage.StammdatenUebersetzung(101, strArtNr, curSql.GetString(CWKLNG.NOWKT("ARTIKEL_NAME_2")));
                strARTName_3 = ObdemexBasePage.StammdatenUebersetzung(102, strArtNr, curSql.GetString(CWKLNG.NOWKT("ARTIKEL_NAME_3")));
                strARTName_4 = curSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_4"));
                strARTName_5 = curSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_5"));
                // The GGVS number is the key for the two GGVS name translations below, which use
                // codes 103 and 104. ReplaceGGVS later reuses the same two codes.
                strGGVSNr = curSql.GetString(CWKLNG.NOWKT("VE_GGVS_NR"));

                strGGVSName1 = ObdemexBasePage.StammdatenUebersetzung(103, strGGVSNr, curSql.GetString(CWKLNG.NOWKT("GGVS_BEZEICHNUNG_1")));
                strGGVSName2 = ObdemexBasePage.StammdatenUebersetzung(104, strGGVSNr, curSql.GetString(CWKLNG.NOWKT("GGVS_BEZEICHNUNG_2")));

                // The remaining runtime and the billing address fields come from the same row.
                // Without a row they keep their defaults of 0 and "".
                iRestlaufzeit = curSql.GetInt(CWKLNG.NOWKT("VE_RESTLAUFZEIT"));
                strRKDName = curSql.GetString(CWKLNG.NOWKT("VE_RKD_NAME"));
                string strRKDName2 = curSql.GetString(CWKLNG.NOWKT("VE_RKD_NAME2"));
                strRKDStrasse = curSql.GetString(CWKLNG.NOWKT("VE_RKD_STRASSE"));
                string strRKDLand = curSql.GetString(CWKLNG.NOWKT("VE_RKD_LAND"));
                strRKDPLZ = curSql.GetString(CWKLNG.NOWKT("VE_RKD_PLZ"));
                strRKDOrt = curSql.GetString(CWKLNG.NOWKT("VE_RKD_ORT"));
                // The conversion factors are read as doubles. Anything other than exactly 1.0
                // switches on the matching unit column in the non-WASSERSTOFF, default-sender
                // branch.
                dFKT_KG_2_CBM = curSql.GetDouble(CWKLNG.NOWKT("VE_FKT_KG_2_CBM"));
                dFKT_KG_2_LTR = curSql.GetDouble(CWKLNG.NOWKT("VE_FKT_KG_2_LTR"));
                strZeichenNr = curSql.GetString(CWKLNG.NOWKT("VE_ZEICHEN_NR"));
                strLSNr = curSql.GetString(CWKLNG.NOWKT("VE_LSNR"));
                strOrgAuNr = curSql.GetString(CWKLNG.NOWKT("VE_ORGAUNR"));
                // Trimming and uppercasing here lets the unit checks below accept values such as
                // "cbm " or "Ltr" as well as exact capitals.
                strTankFuellStandEinheit = curSql.GetString(CWKLNG.NOWKT("VE_TANK_FUELLSTAND_EINHEIT")).Trim().ToUpper();
                // No query column feeds the billing area, so #RECH_KD_GEBIET# always prints empty,
                // or stays in place when the caller asks not to replace empty values.
                strRKDGebiet = "";
            }
            //--------------------------------------------------------
            DB_RUECKERFASSUNG_DATEN dbRueckerfassung = DB_RUECKERFASSUNG_DATEN.GetRueckerfassung(strTourPosId);

            // When the recapture record has no delivery-note number, the one from the article
            // query is used. This keeps #LSNR# filled.
            if (string.IsNullOrEmpty(dbRueckerfassung.strLSNR))
            {
                dbRueckerfassung.strLSNR = strLSNr;
            }
            //--------------------------------------------------------
            bool bDoKG = false;     // Wird Kilogramm gedruckt 
            bool bDoLTR = false;    // Wird Liter gedruckt

            // These flags gate the optional unit columns. In the WASSERSTOFF flow both are always
            // printed. For this sender, the tank's fill-level unit decides which one is printed.
            // Otherwise a conversion factor other than 1.0 enables its column, and since 1.0 is
            // the default when no article row is found, both stay off in that case.
            if (TourenUtils.WASSERSTOFF_Ablauf())
            {
                bDoKG = true;
                bDoLTR = true;
            }
            else if (strTourSender == CWKLNG.NOWKT("SOLBETIX"))
            {
                // For this sender, a cubic-metre fill-level unit (CBM or M3) enables bDoKG, and
                // bDoKG is what gates the #LIEFERMENGE_M3# figure further down.
                if (strTankFuellStandEinheit == CWKLNG.NOWKT("CBM") || strTankFuellStandEinheit == CWKLNG.NOWKT("M3"))
                {
                    bDoKG = true;
                }
                // LTR or LT as fill-level unit enables the litre column. Any other unit, including
                // an empty one, leaves both columns off for this sender.
                if (strTankFuellStandEinheit == CWKLNG.NOWKT("LTR") || strTankFuellStandEinheit == CWKLNG.NOWKT("LT"))
                {
                    bDoLTR = true;
                }
            }
            else
            {
                // The test is an exact floating-point comparison, so a stored factor of 1.0000001
                // already enables the column, while exactly 1.0 does not.
                if (dFKT_KG_2_CBM != 1.0)
                {
                    bDoKG = true;
                }
                if (dFKT_KG_2_LTR != 1.0)
                {
                    bDoLTR = true;
                }
            }
            //--------------------------------------------------------
            string strFahrer_ = "";
            string strBeifahrer_ = "";

            // GetTourFahrerBeifahrer fills both names through out parameters. Trailing blanks are
            // trimmed before GetPersonNameVorname formats them. These tour-based names feed
            // #TOUR_FAHRER# and #TOUR_BEIFAHRER#, while #FAHRER# and #BEIFAHRER# in the loop use
            // the setup values instead.
            TourenUtils.GetTourFahrerBeifahrer(strTourId, out strFahrer_, out strBeifahrer_);

            strFahrer_ = strFahrer_.TrimEnd();
            strBeifahrer_ = strBeifahrer_.TrimEnd();
            strFahrer_ = TourenUtils.GetPersonNameVorname(strFahrer_, false);
            strBeifahrer_ = TourenUtils.GetPersonNameVorname(strBeifahrer_, false);
            //--------------------------------------------------------
            DB_TOUR_FAZ_TRAILER_DATEN dbTourFazTrailer = new DB_TOUR_FAZ_TRAILER_DATEN();
            // The tour's vehicle and trailer record is filled in place. Its numbers are trimmed so
            // the lookups and the #TOUR_..._NUMMER# placeholders do not carry trailing blanks.
            TourenUtils.GetTourFazTrailerDaten(strTourId, dbTourFazTrailer);

            dbTourFazTrailer.strFazNummer = dbTourFazTrailer.strFazNummer.TrimEnd();
            dbTourFazTrailer.strTrailerNummer = dbTourFazTrailer.strTrailerNummer.TrimEnd();
            //--------------------------------------------------------
            // Bei der Befüllung wurde Fahrzeug, Trailer gewechselt!
            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrzeug))
            {
                dbTourFazTrailer.strFazNummer = CBcSetup.Instance.m_strFahrzeug;
            }
            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTrailer))
            {
                dbTourFazTrailer.strTrailerNummer = CBcSetup.Instance.m_strTrailer;
            }
            //--------------------------------------------------------
            FAHRZEUG_DATEN dtFahrzeug = new FAHRZEUG_DATEN();
            // The vehicle is looked up after the setup override above. When setup holds a vehicle,
            // #FAHRZEUG_KENNZEICHEN# and the SUKL code therefore come from that vehicle rather
            // than the one stored with the tour.
            TourenUtils.GetFahrzeugDaten(dbTourFazTrailer.strFazNummer, dtFahrzeug);
            //--------------------------------------------------------
            TRAILER_DATEN dtTrailer = new TRAILER_DATEN();
            // The trailer lookup also uses the possibly overridden number, so
            // #TRAILER_KENNZEICHEN# follows the setup trailer. #TOUR_TRAILER_KENNZEICHEN#,
            // however, still prints the plate stored in the tour record, because only the trailer
            // number was overwritten.
            TourenUtils.GetTrailerDaten(dbTourFazTrailer.strTrailerNummer, dtTrailer);
            //--------------------------------------------------------
            string strTankId = TourenUtils.GetTourPosTankID(strTourPosId, strTourId);
            DB_TANK_DATEN dbTank = DB_TANK_DATEN.GetTankDaten(strTankId, strTourPosId);
            // A missing tank becomes an empty object, so the #MED_...#, #PRODUKT_...#, #CIG#,
            // #CUP# and #BANK_CODE# placeholders read its default field values instead of
            // dereferencing null.
            if (dbTank == null)
                dbTank = new DB_TANK_DATEN();
            //--------------------------------------------------------
            DB_KUNDEN_DATEN buyerDB = null;
            DB_KUNDEN_DATEN supplierDB = null;
            // In the WASSERSTOFF flow, supplier and buyer are the starting and end stops of the
            // transport, not the current stop. As in the other branch, missing results are
            // replaced by empty objects.
            if (TourenUtils.WASSERSTOFF_Ablauf())
            {
                // Die Tour_Pos_ID des Endpunktes finden
                GAS_WASSERSTOFF_DATEN aWasserstoffData = TourenUtils.GetWasserstoffDaten(CBcSetup.Instance.m_strTourID);
                // The hydrogen data used here is read for the setup's current tour id, while both
                // customer lookups pass the strTourId parameter together with the start and end
                // position ids from that data.
                supplierDB = DB_KUNDEN_DATEN.GetKundenDaten(strTourId, aWasserstoffData.strStartingPointTourPosID);   // Starting point aka. the supplier
                buyerDB = DB_KUNDEN_DATEN.GetKundenDaten(strTourId, aWasserstoffData.strEndPointTourPosID);           // End point aka. the buyer
                if (supplierDB == null)
                    supplierDB = new DB_KUNDEN_DATEN();
                if (buyerDB == null)
                    buyerDB = new DB_KUNDEN_DATEN();
            }
            else
            {
                // Outside the WASSERSTOFF flow, the buyer is the customer of the stop being
                // printed.
                buyerDB = DB_KUNDEN_DATEN.GetKundenDaten(strTourId, strTourPosId);
                if (buyerDB == null)
                    buyerDB = new DB_KUNDEN_DATEN();

                // The source stop of the tour becomes the supplier that fills the #QUELLE_...#
                // placeholders. An empty id triggers the fallback below.
                string strQuellTourPosIDQuelle = TourenUtils.GetTourPosIDFromQuelle(strTourId);
                supplierDB = DB_KUNDEN_DATEN.GetKundenDaten(strTourId, strQuellTourPosIDQuelle);           // Quelle (Lieferant)
                if (supplierDB == null)
                    supplierDB = new DB_KUNDEN_DATEN();
                // Without a source stop in the tour, the supplier number is taken from the last
                // tour's source, while the other supplier fields stay empty.
                if (string.IsNullOrEmpty(strQuellTourPosIDQuelle))
                {
                    supplierDB.strKdNr = TourenUtils.GetQuelleNrLetzteTour(strTourId);
                }
            }
            //--------------------------------------------------------
            DB_TANK_DATEN quellTankDontUse = DB_TANK_DATEN.GetTankDaten(supplierDB.strTankNr, "");
            // This tank record is looked up by the supplier's tank number with an empty position.
            // It is used only for #NSIS#, and a missing record is replaced by an empty one.
            if (quellTankDontUse == null)
                quellTankDontUse = new DB_TANK_DATEN();
            //--------------------------------------------------------
            DB_KUNDEN_DATEN lieferantDB = DB_KUNDEN_DATEN.GetKundenDaten(strTourId, CWKLNG.NOWKT("S"));           // Lieferant
            // The supplier shown in the #L_...# placeholders is the tour's customer entry keyed
            // "S". It is separate from supplierDB, which fills the #QUELLE_...# placeholders.
            if (lieferantDB == null)
                lieferantDB = new DB_KUNDEN_DATEN();
            //--------------------------------------------------------
            DB_TOUR_BEFOERDERER_DATEN befoerdererDB = DB_TOUR_BEFOERDERER_DATEN.GetBefoerdererDaten(strTourId);
            // The carrier record feeds all #BEFOERDERER_...# placeholders and becomes an empty
            // object when none exists for the tour.
            if (befoerdererDB == null)
                befoerdererDB = new DB_TOUR_BEFOERDERER_DATEN();

            //--------------------------------------------------------
            // Artikelnr

            string strARN_MEDICAL = CWKLNG.NOWKT("9OXS02");
            // These two defaults are compared with strArtNr only to choose the approval number and
            // the holder text. They play no other part in the note.
            string strARN_FOOD = CWKLNG.NOWKT("9OXR02");
            // When position 2 of the GasRueckerfassen setting is "9", other article numbers mark
            // the two product kinds. Both the approval number and the holder text depend on which
            // one matches.
            if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, "0") == CWKLNG.NOWKT("9"))
            {
                // GetIniValueFromPos reads a single position of the setting, so this test depends
                // on position 2 only and not on the whole value used in the mode 8 and mode 11
                // checks.
                strARN_MEDICAL = CWKLNG.NOWKT("9OX01MED");
                strARN_FOOD = CWKLNG.NOWKT("9OX01ORI");
            }

            string strAICNr = "";   // Zulassungs Nummer
            // An article matching neither number leaves the approval number and holder text empty.
            if (strArtNr == strARN_MEDICAL)
            {
                // The medical and food articles each get their own fixed approval number. Those
                // numbers print through #AIC_NR#.
                strAICNr = CWKLNG.NOWKT("038943");
            }
            else if (strArtNr == strARN_FOOD)
            {
                strAICNr = CWKLNG.NOWKT("038944");
            }
            // Zulassungs Inhaber
            string strTitolare_AIC = "";
            if (strArtNr == strARN_MEDICAL)
            {
                // The holder text combines a fixed prefix with the approval number chosen above,
                // so the same number appears in both #AIC_NR# and #TITOLARE_AIC#.
                strTitolare_AIC = string.Format(CWKLNG.NOWKT("SOLBETIX SPA {0}"), strAICNr);
            }
            if (strArtNr == strARN_FOOD)
            {
                strTitolare_AIC = string.Format(CWKLNG.NOWKT("SYLATRO SPA {0}"), strAICNr);
            }
            //--------------------------------------------------------
            TOUR_BEWEGUNGS_DATEN dbTourDaten = CTourBewegungsDaten.Instance.GET_TourDaten(strTourId);
            // strHALTBARKEIT stays empty unless one of the two shelf-life branches below sets it.
            // It is then printed as #HALTBARKEIT#.
            string strHALTBARKEIT = "";
            string strTourPosBemerkungTyp = "";
            string strTourPosBemerkungText;
            // The remark type is read only in mode 8. Otherwise #TEXT_TYP# receives an empty
            // string.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 8)  // Lieferschein - #153070
            {
                // GetTourPosBemerkung fills the type and text through out parameters. Only the
                // type reaches a placeholder.
                TourenUtils.GetTourPosBemerkung(strTourPosId, out strTourPosBemerkungTyp, out strTourPosBemerkungText);
            }

            string strResVKST;
            string strResVK;
            // The VKST info is read again here, in every mode and without checking the return
            // value. It is decoded the same way as above and split on '|' with a limit of 3, and
            // only field 1 is used, as the shelf-life text.
            TourenUtils.GetVKSTInfo(strTourPosId, out strResVKST, out strResVK);
            string strVKSTInfoDecoded = WkUtil.DecodeString(string.Concat(strResVKST, strResVK));
            CStringArray oVKSTInfo = new CStringArray();
            TourenUtils.DatenAufbereiten(strVKSTInfoDecoded, oVKSTInfo, 3, '|');
         
            // The company value is read from the process INI with the same default each time. The
            // same three-value test is repeated for #LIEFERMENGE# and the layout texts inside the
            // line loop.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("MESSER")
                || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("TORTARA")
                || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SWF"))
            {
                // For these three configured company values, the shelf life comes from the second
                // '|' field of the VKST info. The batch number is used only when that field is
                // empty.
                strHALTBARKEIT = oVKSTInfo.GetAt(1);

                if (string.IsNullOrEmpty(strHALTBARKEIT) && !string.IsNullOrEmpty(strZeichenNr))
                {
                    // The batch number is read positionally: two year digits, two month digits,
                    // and the last two characters as the day. It needs at least four characters.
                    // Example: "210515" gives year 21 + 2000 + 3 = 2024, month 05 - 1 = 4 and day
                    // 15, so it prints "04/2024".
                    int iYear = WkUtil.ToInt(strZeichenNr.Substring(0, 2)) + 2000 + 3; // 3 Jahre Haltbarkeit
                    int iMonth = WkUtil.ToInt(strZeichenNr.Substring(2, 2)) - 1;
                    int iDay = WkUtil.ToInt(strZeichenNr.Substring(strZeichenNr.Length - 2, 2));

                    // A month of "01" becomes 0 after the minus one. It is moved to December of
                    // the year before, so "230110" yields 12/2025 rather than an invalid month 0.
                    if(iMonth == 0)
                    {
                        iMonth = 12;
                        iYear--;
                    }

                    // Hours, minutes and seconds are zero because only the month and year of this
                    // date are printed.
                    COleDateTime aTime = new COleDateTime(iYear, iMonth, iDay, 0, 0, 0);     // Fuellzeit berechnen
                    // The shelf-life text stays empty when the date built from the batch number is
                    // not valid against WkUtil.DATETIME_2002, for example with a day of 31 in
                    // April.
                    if (COleDateTime.IsValid(aTime, WkUtil.DATETIME_2002))
                    {
                        // D2 pads the month to two digits, so month 4 of 2024 prints as "04/2024".
                        strHALTBARKEIT = string.Format(CWKLNG.NOWKT("{0:D2}/{1}"), aTime.GetMonth(), aTime.GetYear());
                    }
                }
            }
            else if (dbTourDaten != null && iRestlaufzeit > 0)
            {
                // The remaining runtime is counted in days, and whole months are taken as days /
                // 30 with the remainder dropped. Example: 400 days gives 13 months.
                int iMonthAdd = iRestlaufzeit / 30;

                // The production date comes from the tour's movement data, which the else-if
                // condition has already checked for null.
                int iMonth = dbTourDaten.odtProduktionsDatum.GetMonth();
                int iYear = dbTourDaten.odtProduktionsDatum.GetYear();

               

                // The months are added to the production month and any overflow is carried into
                // the year. Example: March 2024 plus 13 months gives 16, so the result is year
                // 2024 + 1 and month 4, printed as "04/2025".
                int iMonth2 = iMonth + iMonthAdd;
                // iYear2 starts at the production year and changes only when the month sum passes
                // 12.
                int iYear2 = iYear;

                if (iMonth2 > 12)
                {
                    iYear2 = iYear + (iMonth2 / 12);
                    iMonth2 = iMonth2 % 12;

                    // An exact multiple of 12 leaves a remainder of 0, which is turned into
                    // December of the year before. Example: month 24 in 2024 gives year 2026,
                    // which becomes 12/2025.
                    if (iMonth2 == 0)
                    {
                        iMonth2 = 12;
                        iYear2 = iYear2 -1;
                    }
                }

                // A result that stays within the same year, such as March plus 5 months, prints as
                // "08/" followed by the production year.
                strHALTBARKEIT = string.Format(CWKLNG.NOWKT("{0:D2}/{1}"), iMonth2, iYear2);
            }

            //--------------------------------------------------------
            string strBuyerInfo = "";
            // GetBuyerAdresse returns the address for the #BUYER_...# placeholders and also fills
            // strBuyerInfo through an out value. strBuyerInfo is passed to GetCausale below.
            DB_KUNDEN_DATEN buyerAdresseDB = TourenUtils.GetBuyerAdresse(strTourId, strTourPosId, out strBuyerInfo);
            //--------------------------------------------------------
            // Kundennummer kurz
            string strKdNrKurz;
            // The short customer number is the part before the first '#'. The test is > 0 rather
            // than >= 0, so a number that starts with '#' is kept whole. Example: "4711#02" gives
            // "4711".
            int iTmp = buyerDB.strKdNr.IndexOf(CWKLNG.NOWKT("#"));
            // IndexOf returns -1 when there is no '#', and that case also falls through to the
            // full number.
            if (iTmp > 0)
            {
                strKdNrKurz = buyerDB.strKdNr.Substring(0, iTmp);
            }
            else
            {
                strKdNrKurz = buyerDB.strKdNr;
            }
            // Trailing blanks are removed in both cases, so "4711 " without a '#' still prints as
            // "4711".
            strKdNrKurz = strKdNrKurz.TrimEnd();
            //--------------------------------------------------------
            string strPRN_Causale = "";
            string strBuyerInfoAdrH2 = "";

            // In the WASSERSTOFF flow, the causale and the #ADR_H2# text come from the hydrogen
            // data for strTourId.
            if (TourenUtils.WASSERSTOFF_Ablauf())
            {
                GAS_WASSERSTOFF_DATEN aWasserstoffdatenTransport = TourenUtils.GetWasserstoffDaten(strTourId);
                strPRN_Causale = aWasserstoffdatenTransport.strPRN_Causale;
                strBuyerInfoAdrH2 = aWasserstoffdatenTransport.strPRN_AdrH2;
            }
            else
            {
                // Otherwise GetCausale derives the causale from the buyer's country, customer
                // number and the buyer info returned above. #ADR_H2# stays empty.
                strPRN_Causale = TourenUtils.GetCausale(strTourId, buyerDB.strLand, buyerDB.strKdNr, strBuyerInfo);
                strBuyerInfoAdrH2 = "";
            }
            //--------------------------------------------------------
            string strTourTyp = string.Format(CWKLNG.NOWKT("{0}"), TourenUtils.GetTourTyp(strTourId));
            //--------------------------------------------------------

            ARTIKEL_DATA aArtikel = ARTIKEL_DATA.GetArtikelDaten(strArtNr);
            // A missing article becomes an empty object. Its texts then print empty, and the SUKL
            // check below never matches its batch obligation.
            if (aArtikel == null)
            {
                aArtikel = new ARTIKEL_DATA();
            }

            //--------------------------------------------------------
            bool bIsTourKomplett = false;
            // bIsTourKomplett can only become true in the branch with passed-in gas data. With
            // stored data the quantity placeholders always print.
            double dMenge_KG = 0.0;
            double dMenge_CBM = 0.0;
            double dMenge_LTR = 0.0;

            // Without passed-in gas data, the quantities come from the stored recapture record. If
            // the tank is connected to others, the summed quantities replace the single-tank
            // values.
            if (aGasDaten == null)
            {
                dMenge_KG = dbRueckerfassung.dLiefermenge;
                dMenge_CBM = dbRueckerfassung.dLiefermenge_CBM;
                dMenge_LTR = dbRueckerfassung.dLiefermenge_LTR;

                // Wenn es verbundene Tanks gibt dann Summen holen
                DB_CONNECTED_TANKS_DATEN aConnectedTanks = new DB_CONNECTED_TANKS_DATEN();
                // The connected-tank lookup runs for the same position and tour. Only bConnected
                // decides whether its sums replace the single-tank quantities read just above.
                aConnectedTanks = TourenUtils.GetConnectedTankDaten(strTourPosId, strTourId);
                if (aConnectedTanks.bConnected)
                {
                    dMenge_KG = aConnectedTanks.dSUMLiefermenge_KG;
                    dMenge_CBM = aConnectedTanks.dSUMLiefermenge_CBM;
                    dMenge_LTR = aConnectedTanks.dSUMLiefermenge_LTR;
                }

            }
            else
            {
                // Wurde der Liefer Lkw genullt
                if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 8  // Lieferschein - #153070
                    && aGasDaten.dMengeKG == 0)
                {
                    // In mode 8 a passed-in KG quantity of exactly 0 marks the tour as complete.
                    // This blanks #LIEFERMENGE#, #LIEFERMENGE_M3# and #LIEFERMENGE_CBM#.
                    bIsTourKomplett = true;
                }

                // The passed-in quantities are taken as they are, even when the tour counts as
                // complete. Any other figures derived from them therefore still see the zero
                // values.
                dMenge_KG = aGasDaten.dMengeKG;
                dMenge_CBM = aGasDaten.dMengeCBM;
                dMenge_LTR = aGasDaten.dMengeLTR;
            }
            //--------------------------------------------------------
            // Transportdokumente (TD) ermitteln
            string strTransportDokumentNr = "";
            string strATNr = "";

            // Both numbers come back through out parameters and are printed as
            // #TRANSPORT_DOKUMENT_NR# and #AT_NR#. They stay empty if the call leaves them unset.
            CRueckerfassung.GetTDN_ATNr(strTourId, strTourPosId, out strTransportDokumentNr, out strATNr); // Der TD-Nummer aus der TourPos ermitteln weil genollt werden
            //--------------------------------------------------------


            // UNTERSUCHE ALLE ZEILEN
            for (int iZeile = 0; iZeile < arZeilen.GetSize(); iZeile++)
            {
                // Each template line is copied out, has all placeholders replaced, and is written
                // back at the end of the loop body. Lines without placeholders pass through
                // unchanged.
                string strZeile = arZeilen.GetAt(iZeile);

                //-------------------------
                // Ersetze alle speziellen Felder in der Zeile

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TPID#"), TourenUtils.CleanForFile(strTourPosId), false, false);
                //-----------------------------------------------------------------------
                // Unterschrift Klarschrift
                string strUnterschriftNameKlarschrift = buyerDB.strAnsprech1;

                // #153070
                if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 8)  // Lieferschein - #153070
                {
                    // In mode 8, Italian buyers sign with the second contact person instead of the
                    // first.
                    if (buyerDB.strLand == CWKLNG.NOWKT("ITA") || buyerDB.strLand == CWKLNG.NOWKT("IT") || buyerDB.strLand == CWKLNG.NOWKT("I"))
                    {
                        strUnterschriftNameKlarschrift = buyerDB.strAnsprech2;
                    }
                }

                // #TPID# above is replaced with both flags false, so it is always replaced and
                // never uppercased. Every other ReplaceStr call passes the caller's
                // dontReplaceIfValEmpty and valToUpper.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#UNTERSCHRIFT_NAME_KLARSCHRIFT#"), strUnterschriftNameKlarschrift, dontReplaceIfValEmpty, valToUpper);
                //-----------------------------------------------------------------------
                // Verladedatum
                if (strZeile.IndexOf(CWKLNG.NOWKT("#VERLADEDATUM#")) != -1)
                {
                    // Unlike the ReplaceStr calls, string.Replace here always removes the
                    // placeholder, even when strRet stays empty.
                    strRet = "";
                    // The loading date is printed only when it is valid. Otherwise the placeholder
                    // is removed.
                    if (dbTourDaten != null && COleDateTime.IsValid(dbTourDaten.odtVerladeDatum, DateTime.MinValue))
                        strRet = dbTourDaten.odtVerladeDatum.ToString(CWKLNG.NOWKT("dd.MM.yyyy"));

                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#VERLADEDATUM#"), strRet);
                }
                // #SUPPLY_DEL_NR# uses the order number from the article query, while #ORG_AUNR#
                // further down prints the one stored in the recapture record.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#SUPPLY_DEL_NR#"), strOrgAuNr, dontReplaceIfValEmpty, valToUpper);

                //-----------------------------------------------------------------------
                // Sender NAME
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#SENDER_NAME#"), senderDB.strName1, dontReplaceIfValEmpty, valToUpper);
                //-----------------------------------------------------------------------
                // Sender STRASSE
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#SENDER_STRASSE#"), senderDB.strStrasse, dontReplaceIfValEmpty, valToUpper);
                //-----------------------------------------------------------------------
                // Sender PLZ
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#SENDER_PLZ#"), senderDB.strPLZ, dontReplaceIfValEmpty, valToUpper);
                //-----------------------------------------------------------------------
                // Sender ORT
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#SENDER_ORT#"), senderDB.strOrt, dontReplaceIfValEmpty, valToUpper);
                //-----------------------------------------------------------------------             
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#RECH_KD_NAME#"), strRKDName, dontReplaceIfValEmpty, valToUpper);
                // All billing placeholders use the article-query values, which stay empty when
                // that query returned no row.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#RECH_KD_STRASSE#"), strRKDStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#RECH_KD_PLZ#"), strRKDPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#RECH_KD_ORT#"), strRKDOrt, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#RECH_KD_GEBIET#"), strRKDGebiet, dontReplaceIfValEmpty, valToUpper);

                //-----------------------------------------------------------------------
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#KD_NR_KURZ#"), strKdNrKurz, dontReplaceIfValEmpty, valToUpper);
                // The causale and #ADR_H2# values were fixed before the loop according to the
                // flow.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#CAUSALE#"), strPRN_Causale, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ADR_H2#"), strBuyerInfoAdrH2, dontReplaceIfValEmpty, valToUpper);
                // #FAHRER# and #BEIFAHRER# format the setup names anew for every line.
                // #TOUR_FAHRER# and #TOUR_BEIFAHRER# use the tour names prepared before the loop.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#FAHRER#"), TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strFahrer, false), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEIFAHRER#"), TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strBeifahrer, false), dontReplaceIfValEmpty, valToUpper);
                //-----------------------------------------------------------------------
                // Buyer
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BUYER_NAME#"), buyerAdresseDB.strName1, dontReplaceIfValEmpty, valToUpper);
                // The #BUYER_...# placeholders use the address from GetBuyerAdresse. The #KD_...#
                // placeholders further down use buyerDB, the customer of the stop.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BUYER_STRASSE#"), buyerAdresseDB.strStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BUYER_PLZ#"), buyerAdresseDB.strPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BUYER_ORT#"), buyerAdresseDB.strOrt, dontReplaceIfValEmpty, valToUpper);
                //-----------------------------------------------------------------------
                // Quelle
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_NAME1#"), supplierDB.strName1, dontReplaceIfValEmpty, valToUpper);
                // In the WASSERSTOFF flow these supplier fields show the transport's starting
                // point. Otherwise they show the tour's source stop or, without one, only the
                // number from the last tour's source.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_NAME2#"), supplierDB.strName2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_STRASSE#"), supplierDB.strStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_LAND#"), supplierDB.strLand, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_PLZ#"), supplierDB.strPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_ORT#"), supplierDB.strOrt, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_GEBIET#"), supplierDB.strKdGebiet, dontReplaceIfValEmpty, valToUpper);
                //-----------------------------------------------------------------------
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_TYP#"), strTourTyp, dontReplaceIfValEmpty, valToUpper);
                // The medical codes and texts come from the tank of this position and print empty
                // for a tank that was not found.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#MED_CODE1#"), dbTank.strMedCode1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#MED_CODE2#"), dbTank.strMedCode2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#MED_TEXT1#"), dbTank.strMedText1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#MED_TEXT2#"), dbTank.strMedText2, dontReplaceIfValEmpty, valToUpper);
                //-----------------------------------------------------------------------
                // Liefermenge
                if (strZeile.IndexOf(CWKLNG.NOWKT("#LIEFERMENGE#")) != -1)
                {
                    // When the tour counts as complete, strRet stays empty and the placeholder is
                    // removed.
                    strRet = "";
                    if (!bIsTourKomplett)
                    {
                        if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("MESSER")
                            || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("TORTARA")
                            || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SWF"))
                        {
                            // The delivered unit chooses which quantity is printed. CBM or M3
                            // selects cubic metres, LTR or ZLF selects litres, and anything else,
                            // including empty, falls back to kilograms. The cast to int drops
                            // decimals, so 1234.9 prints as 1234.
                            string strLieferEinheit = dbRueckerfassung.strEinheit.Trim().ToUpper();
                            // Kilograms are the fallback. For example, a stored unit "m3 " becomes
                            // "M3" after trimming and uppercasing and selects the cubic-metre
                            // quantity instead.
                            int iLiefermenge = (int)dMenge_KG;
                            if (strLieferEinheit == CWKLNG.NOWKT("CBM") || strLieferEinheit == CWKLNG.NOWKT("M3"))
                            {
                                iLiefermenge = (int)dMenge_CBM;
                            }
                            else if (strLieferEinheit == CWKLNG.NOWKT("LTR") || strLieferEinheit == CWKLNG.NOWKT("ZLF"))
                            {
                                iLiefermenge = (int)dMenge_LTR;
                            }
                            // This branch prints the bare number without a unit, unlike the "{0}
                            // KG" format of the other branch.
                            strRet = string.Format(CWKLNG.NOWKT("{0}"), iLiefermenge);
                        }
                        else
                        {
                            // For other companies the quantity is always kilograms, truncated to
                            // an integer, with the unit appended.
                            strRet = string.Format(CWKLNG.NOWKT("{0} KG"), (int)dMenge_KG);
                        }
                    }
                    // string.Replace matches the literal text with both '#' signs. #LIEFERMENGE#
                    // therefore does not touch #LIEFERMENGE_M3#, which is handled separately
                    // below.
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#LIEFERMENGE#"), strRet);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#LIEFERMENGE_M3#")) != -1)
                {
                    strRet = "";
                    // The M3 figure is tied to bDoKG, not to a cubic-metre flag, while the CBM
                    // placeholder below prints whenever the tour is not complete. Templates that
                    // use both can therefore differ.
                    if (bDoKG && !bIsTourKomplett)
                    {
                        // The "#.00" format always shows two decimals but drops a leading zero, so
                        // 0 prints as ".00 M3" and 12.345 prints as "12.35 M3". The decimal
                        // separator follows the current culture.
                        strRet = string.Format(CWKLNG.NOWKT("{0:#.00} M3"), dMenge_CBM);
                    }
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#LIEFERMENGE_M3#"), strRet);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#LIEFERMENGE_CBM#")) != -1)
                {
                    strRet = "";
                    if (!bIsTourKomplett)
                    {
                        // Same format as the M3 figure but with the unit "CBM". It depends only on
                        // whether the tour is complete, not on bDoKG.
                        strRet = string.Format(CWKLNG.NOWKT("{0:#.00} CBM"), dMenge_CBM);
                    }
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#LIEFERMENGE_CBM#"), strRet);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#LIEFERMENGE_LTR#")) != -1)
                {
                    strRet = "";
                    // The litre column ignores bIsTourKomplett and depends only on bDoLTR.
                    if (bDoLTR)
                    {
                        // The litre quantity is truncated to an integer, so 250.9 prints as "250
                        // LTR".
                        strRet = string.Format(CWKLNG.NOWKT("{0} LTR"), (int)dMenge_LTR);
                    }
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#LIEFERMENGE_LTR#"), strRet);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TANK_KAPAZITAET#")) != -1)
                {
                    // The capacity is the integer from the article query and prints as 0 when no
                    // row was found.
                    strRet = string.Format(CWKLNG.NOWKT("{0}"), iTankKapazitaet);
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#TANK_KAPAZITAET#"), strRet);
                }
                //-----------------------------------------------------------------------
                // Artikel-/Layout-Texte
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_TEXT1#"), aArtikel.strText1, dontReplaceIfValEmpty, valToUpper);
                // Both article texts come from the article record and print empty for an article
                // that was not found.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_TEXT2#"), aArtikel.strText2, dontReplaceIfValEmpty, valToUpper);

                if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("MESSER")
                    || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("TORTARA")
                    || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SWF"))
                {
                    // For these two article numbers the layout texts are filled here. Once a
                    // placeholder is replaced it is gone from the line, so the general TEXT1-3
                    // replacement below has nothing left to change.
                    if (strArtNr == CWKLNG.NOWKT("9018") || strArtNr == CWKLNG.NOWKT("9012"))
                    {
                        WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT1#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text1"), ""), dontReplaceIfValEmpty, valToUpper);
                        WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT2#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text2"), ""), dontReplaceIfValEmpty, valToUpper);
                        WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT3#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text3"), ""), dontReplaceIfValEmpty, valToUpper);
                    }
                }

                // The layout texts print by default. Only the company check below can turn them
                // off.
                bool bLayoutTexteDrucken = true;
                if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("PX_ITA_BULK")
                    || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLBETIX"))
                {
                    // For these two company values, TEXT1-3 are filled only for the listed article
                    // numbers. For every other article they are replaced with empty strings, so
                    // the layout texts are suppressed.
                    if (strArtNr != CWKLNG.NOWKT("1CD008") && strArtNr != CWKLNG.NOWKT("1CD004") && strArtNr != CWKLNG.NOWKT("1CD028")
                        && strArtNr != CWKLNG.NOWKT("1CD208") && strArtNr != CWKLNG.NOWKT("1AR008") && strArtNr != CWKLNG.NOWKT("1AR208")
                        && strArtNr != CWKLNG.NOWKT("1NP008") && strArtNr != CWKLNG.NOWKT("1NP028") && strArtNr != CWKLNG.NOWKT("1NP208")
                        && strArtNr != CWKLNG.NOWKT("1OX008") && strArtNr != CWKLNG.NOWKT("1OX028") && strArtNr != CWKLNG.NOWKT("1AR01FD4")
                        && strArtNr != CWKLNG.NOWKT("1CD01HPY") && strArtNr != CWKLNG.NOWKT("1CD01FD2") && strArtNr != CWKLNG.NOWKT("1CD01MBA")
                        && strArtNr != CWKLNG.NOWKT("1CD1FD2") && strArtNr != CWKLNG.NOWKT("1NP01FD1") && strArtNr != CWKLNG.NOWKT("1NP01MBA")
                        && strArtNr != CWKLNG.NOWKT("1NP01PAA") && strArtNr != CWKLNG.NOWKT("1OX01FD3") && strArtNr != CWKLNG.NOWKT("1OX01MBA"))
                    {
                        bLayoutTexteDrucken = false;
                    }
                }

                if (bLayoutTexteDrucken)
                {
                    // For most company values TEXT1 to TEXT3 come from the "Allgemein" section of
                    // the layout INI, with "" as the default.
                    WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT1#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text1"), ""), dontReplaceIfValEmpty, valToUpper);
                    WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT2#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text2"), ""), dontReplaceIfValEmpty, valToUpper);
                    WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT3#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text3"), ""), dontReplaceIfValEmpty, valToUpper);
                }
                else
                {
                    // Empty replacement values are still passed through dontReplaceIfValEmpty.
                    // When that flag is set, the placeholders may remain in the line.
                    WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT1#"), "", dontReplaceIfValEmpty, valToUpper);
                    WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT2#"), "", dontReplaceIfValEmpty, valToUpper);
                    WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT3#"), "", dontReplaceIfValEmpty, valToUpper);
                }
                // TEXT4 to TEXT10 are not filtered by company or article and always come from the
                // layout INI.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT4#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text4"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT5#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text5"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT6#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text6"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT7#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text7"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT8#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text8"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT9#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text9"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT10#"), WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Text10"), ""), dontReplaceIfValEmpty, valToUpper);
                // #TEXT_TYP# prints the remark type read before the loop, which is set only in
                // mode 8.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TEXT_TYP#"), strTourPosBemerkungTyp, dontReplaceIfValEmpty, valToUpper);
                //-----------------------------------------------------------------------
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#DATUM#"), strDatum, dontReplaceIfValEmpty, valToUpper);
                // Both values were formatted once before the loop, so every line shows the same
                // date and time.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ZEIT#"), strZeit, dontReplaceIfValEmpty, valToUpper);

                if (strZeile.IndexOf(CWKLNG.NOWKT("#KD_ANKUNFT#")) != -1)
                {
                    string strKdAnkunft = "";
                    // The arrival data is fetched only for lines that contain the placeholder.
                    TOURPOS_BEWEGUNGS_DATEN dbTourPosAnkunft = CTourBewegungsDaten.Instance.GET_TourPosDaten(strTourId, strTourPosId);
                    // The arrival time is printed only if it is valid and greater than zero, so an
                    // unset timestamp leaves the placeholder empty.
                    if (dbTourPosAnkunft != null && COleDateTime.IsValid(dbTourPosAnkunft.odtKundeAnkunft, DateTime.MinValue) && dbTourPosAnkunft.odtKundeAnkunft.m_dt > 0.0)
                    {
                        // The arrival is printed with both date and time, whereas #VERLADEDATUM#
                        // shows only the date.
                        strKdAnkunft = dbTourPosAnkunft.odtKundeAnkunft.ToString(CWKLNG.NOWKT("dd.MM.yyyy HH:mm"));
                    }
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#KD_ANKUNFT#"), strKdAnkunft);
                }
                //-----------------------------------------------------------------------
                // Kunde
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#KD_NR#"), buyerDB.strKdNr, dontReplaceIfValEmpty, valToUpper);
                // #TANK_NR# prints the tank id derived before the loop, even when no tank data was
                // found for it.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TANK_NR#"), strTankId, dontReplaceIfValEmpty, valToUpper);
                // The #KD_...# placeholders come from buyerDB, which in the WASSERSTOFF flow is
                // the transport's end point rather than the stop being printed.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#KD_NAME#"), buyerDB.strName1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#KD_NAME2#"), buyerDB.strName2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#KD_TELEFON#"), buyerDB.strTelefon, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#KD_MOBIL_TELEFON#"), buyerDB.strMobilTelefon, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#KD_ANSPRECHPERSON#"), buyerDB.strAnsprech1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#KD_ANSPRECHPERSON2#"), buyerDB.strAnsprech2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#KD_STRASSE#"), buyerDB.strStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#KD_LAND#"), buyerDB.strLand, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#KD_PLZ#"), buyerDB.strPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#KD_ORT#"), buyerDB.strOrt, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#KD_GEBIET#"), buyerDB.strKdGebiet, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#KD_UMSATZSTEUER_ID#"), buyerDB.strUmsatzSteuerID, dontReplaceIfValEmpty, valToUpper);
                // Product number and name come from the tank record, not from the article query.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#PRODUKT_NR#"), dbTank.strProduktNR, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#PRODUKT_NAME#"), dbTank.strProdukt, dontReplaceIfValEmpty, valToUpper);
                //-----------------------------------------------------------------------
                // Lieferant
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#L_NAME#"), lieferantDB.strName1, dontReplaceIfValEmpty, valToUpper);
                // The #L_...# placeholders use the customer entry keyed "S" and print empty when
                // none exists.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#L_NAME2#"), lieferantDB.strName2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#L_STRASSE#"), lieferantDB.strStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#L_LAND#"), lieferantDB.strLand, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#L_PLZ#"), lieferantDB.strPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#L_ORT#"), lieferantDB.strOrt, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#L_TELEFON#"), lieferantDB.strTelefon, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#L_MOBIL_TELEFON#"), lieferantDB.strMobilTelefon, dontReplaceIfValEmpty, valToUpper);
                //-----------------------------------------------------------------------
                // Befoerderer
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_NAME1#"), befoerdererDB.strName1, dontReplaceIfValEmpty, valToUpper);
                // All carrier placeholders print empty when the tour has no carrier record.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_NAME2#"), befoerdererDB.strName2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_STRASSE#"), befoerdererDB.strStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_LAND#"), befoerdererDB.strLand, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_PLZ#"), befoerdererDB.strPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_ORT#"), befoerdererDB.strOrt, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_TEL_NR#"), befoerdererDB.strTelefon, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_MOBIL_NR#"), befoerdererDB.strMobilTelefon, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_INFO#"), befoerdererDB.strInfo, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BEFOERDERER_GEBIET#"), befoerdererDB.strGebiet, dontReplaceIfValEmpty, valToUpper);
                //-----------------------------------------------------------------------
                // Tour
                string strTourNrAnzeige;
                string strTourDatum;
                // The tour number and date are looked up again for each template line.
                TourenUtils.GetTourNrDatum(strTourId, out strTourNrAnzeige, out strTourDatum);
                // GetTourNrDatum returns the display form of the tour number for #TOUR_ID#, while
                // #TOUR_NR# further down prints the raw strTourId.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_ID#"), strTourNrAnzeige, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_DATUM#"), strTourDatum, dontReplaceIfValEmpty, valToUpper);
                //-----------------------------------------------------------------------
                // Tankdruck / Fuellstand
                if (strZeile.IndexOf(CWKLNG.NOWKT("#DRUCK_DAVOR#")) != -1)
                {
                    // Pressures and fill levels are truncated to integers, so 12.8 prints as 12.
                    strRet = string.Format(CWKLNG.NOWKT("{0}"), (int)dbRueckerfassung.dTankDruckDavor);
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#DRUCK_DAVOR#"), strRet);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#DRUCK_DANACH#")) != -1)
                {
                    strRet = string.Format(CWKLNG.NOWKT("{0}"), (int)dbRueckerfassung.dTankDruckDanach);
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#DRUCK_DANACH#"), strRet);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#FUELLSTAND_DAVOR#")) != -1)
                {
                    strRet = string.Format(CWKLNG.NOWKT("{0}"), (int)dbRueckerfassung.dTankFuellstandDavor);
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#FUELLSTAND_DAVOR#"), strRet);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#FUELLSTAND_DANACH#")) != -1)
                {
                    strRet = string.Format(CWKLNG.NOWKT("{0}"), (int)dbRueckerfassung.dTankFuellstandDanach);
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#FUELLSTAND_DANACH#"), strRet);
                }
                // #LIEFEREINHEIT# prints the stored unit without the trimming and uppercasing used
                // for choosing the #LIEFERMENGE# quantity.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#LIEFEREINHEIT#"), dbRueckerfassung.strEinheit, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ORG_AUNR#"), dbRueckerfassung.strOrgAuNr, dontReplaceIfValEmpty, valToUpper);
                // #LSNR# uses the recapture number, or the article-query number when that was
                // empty.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#LSNR#"), dbRueckerfassung.strLSNR, dontReplaceIfValEmpty, valToUpper);
                //-----------------------------------------------------------------------
                // Bestellung, Bemerkungen, Artikel
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BESTELL_NR#"), strBestellNr, dontReplaceIfValEmpty, valToUpper);
                // Remarks are non-empty only in mode 11, and they are already uppercase from the
                // collection step.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#LS_BEMERKUNG1#"), strRemarks1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#LS_BEMERKUNG2#"), strRemarks2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#LS_BEMERKUNG3#"), strRemarks3, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#LS_BEMERKUNG4#"), strRemarks4, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#LS_BEMERKUNG5#"), strRemarks5, dontReplaceIfValEmpty, valToUpper);
                // The article number and names come from the first row of the article query.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_NR#"), strArtNr, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_NAME1#"), strARTName_1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_NAME2#"), strARTName_2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_NAME3#"), strARTName_3, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_NAME4#"), strARTName_4, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_NAME5#"), strARTName_5, dontReplaceIfValEmpty, valToUpper);
                // The plain GGVS name placeholders are replaced before the prefix forms below.
                // "#ART_GGVS_NAME1#" does not contain "#ART_GGVS_NAME1_", so the two kinds do not
                // clash.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_GGVS_NR#"), strGGVSNr, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_GGVS_NAME1#"), strGGVSName1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#ART_GGVS_NAME2#"), strGGVSName2, dontReplaceIfValEmpty, valToUpper);

                if (strZeile.IndexOf(CWKLNG.NOWKT("#ART_GGVS_NAME1_")) != -1)
                {
                    // ReplaceGGVS receives the placeholder prefix, the same translation code 103
                    // as GGVS name 1, and the article number as the key, not the GGVS number used
                    // above.
                    ReplaceGGVS(ref strZeile, CWKLNG.NOWKT("#ART_GGVS_NAME1_"), 103, strArtNr);
                }
                if (strZeile.IndexOf(CWKLNG.NOWKT("#ART_GGVS_NAME2_")) != -1)
                {
                    ReplaceGGVS(ref strZeile, CWKLNG.NOWKT("#ART_GGVS_NAME2_"), 104, strArtNr);
                }
                //-----------------------------------------------------------------------
                // XE / XF Nummern
                if (strZeile.IndexOf(CWKLNG.NOWKT("#XE_NUMMER#")) != -1)
                {
                    // The displayed XE sequence number is requested only for lines that contain
                    // the placeholder.
                    string strXE_Nummer = TourenUtils.Get_XEXFSeqNr_Anzeige(CWKLNG.NOWKT("XE"));
                    if (TourenUtils.WASSERSTOFF_Ablauf())
                    {
                        // In the WASSERSTOFF flow the literal "XEXF" is removed from the displayed
                        // sequence number.
                        strXE_Nummer = strXE_Nummer.Replace(CWKLNG.NOWKT("XEXF"), "");
                    }
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#XE_NUMMER#"), strXE_Nummer);
                }

                if (strZeile.IndexOf(CWKLNG.NOWKT("#XF_NUMMER#")) != -1)
                {
                    // The XF number follows the same steps as the XE number, including the removal
                    // of "XEXF" in the WASSERSTOFF flow.
                    string strXF_Nummer = TourenUtils.Get_XEXFSeqNr_Anzeige(CWKLNG.NOWKT("XF"));
                    if (TourenUtils.WASSERSTOFF_Ablauf())
                    {
                        strXF_Nummer = strXF_Nummer.Replace(CWKLNG.NOWKT("XEXF"), "");
                    }
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#XF_NUMMER#"), strXF_Nummer);
                }
                //-----------------------------------------------------------------------
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#NSIS#"), quellTankDontUse.strNSIS, dontReplaceIfValEmpty, valToUpper);
                // #CIG# and #CUP# come from the tank's two text fields and #BANK_CODE# from its
                // customer reference.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#CIG#"), dbTank.strText1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#CUP#"), dbTank.strText2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BANK_CODE#"), dbTank.strKdRef, dontReplaceIfValEmpty, valToUpper);
                // Both approval placeholders print empty for articles that match neither article
                // number.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#AIC_NR#"), strAICNr, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TITOLARE_AIC#"), strTitolare_AIC, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#HALTBARKEIT#"), strHALTBARKEIT, dontReplaceIfValEmpty, valToUpper);
                // #CHARGE# prints the batch number unchanged, the same value the shelf-life
                // fallback parses.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#CHARGE#"), strZeichenNr, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#BC_ID#"), CBcSetup.Instance.m_strBCID, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_NR#"), strTourId, dontReplaceIfValEmpty, valToUpper);
                // #FAHRZEUG_NR# and #TRAILER# print the setup values as they are, so they stay
                // empty when setup holds none. #TOUR_FAHRZEUG_NUMMER# and #TOUR_TRAILER_NUMMER#
                // fall back to the tour's numbers.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#FAHRZEUG_NR#"), CBcSetup.Instance.m_strFahrzeug, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TRAILER#"), CBcSetup.Instance.m_strTrailer, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_FAHRER#"), strFahrer_, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_BEIFAHRER#"), strBeifahrer_, dontReplaceIfValEmpty, valToUpper);
                // The trailer plate comes from the trailer looked up after the override.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TRAILER_KENNZEICHEN#"), dtTrailer.strKennzeichen, dontReplaceIfValEmpty, valToUpper);

                // These numbers are the tour record's values after trimming and after any setup
                // override.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_FAHRZEUG_NUMMER#"), dbTourFazTrailer.strFazNummer, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_TRAILER_NUMMER#"), dbTourFazTrailer.strTrailerNummer, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_TRAILER_KENNZEICHEN#"), dbTourFazTrailer.strTrailerKennzeichen, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TOUR_FAHRZEUG_KENNZEICHEN#"), dbTourFazTrailer.strFazKennzeichen, dontReplaceIfValEmpty, valToUpper);

                // #tour_faz_ladegewicht#
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_FAHRZEUG_LADEGEWICHT#")) != -1)
                {
                    // The tour's load weights are integers and print as plain numbers.
                    strRet = string.Format(CWKLNG.NOWKT("{0}"), dbTourFazTrailer.iFazLadegewicht);
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#TOUR_FAHRZEUG_LADEGEWICHT#"), strRet);
                }
                // #tour_trailer_ladegewicht#
                if (strZeile.IndexOf(CWKLNG.NOWKT("#TOUR_TRAILER_LADEGEWICHT#")) != -1)
                {
                    strRet = string.Format(CWKLNG.NOWKT("{0}"), dbTourFazTrailer.iTrailerLadegewicht);
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#TOUR_TRAILER_LADEGEWICHT#"), strRet);
                }

                if (strZeile.IndexOf(CWKLNG.NOWKT("#FAHRZEUG_KENNZEICHEN#")) != -1)
                {
                    // The vehicle plate comes from the vehicle data looked up after the override.
                    // Here string.Replace removes the placeholder even when the plate is empty.
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#FAHRZEUG_KENNZEICHEN#"), dtFahrzeug.strKennzeichen);
                }
                //-----------------------------------------------------------------------
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#TRANSPORT_DOKUMENT_NR#"), strTransportDokumentNr, dontReplaceIfValEmpty, valToUpper);
                // #AT_NR# is the second value returned with the transport document number.
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#AT_NR#"), strATNr, dontReplaceIfValEmpty, valToUpper);
                //----------------------------------------------------------------
                // KM-Stand Ankunft Kunde

                if (strZeile.IndexOf(CWKLNG.NOWKT("#KM_ANKUNFT#")) != -1)
                {
                    double dKM_Start = 0.0;
                    // The kilometre reading is 0 when no movement data exists for this position.
                    TOURPOS_BEWEGUNGS_DATEN dbTourPosDaten = CTourBewegungsDaten.Instance.GET_TourPosDaten(strTourId, strTourPosId);
                    if (dbTourPosDaten != null)
                    {
                        dKM_Start = dbTourPosDaten.dKmAnkunftKunde;
                    }

                    if (strZeile.IndexOf(CWKLNG.NOWKT("#KM_ANKUNFT#")) != -1)
                    {
                        // The reading is truncated to an integer, so 12345.7 prints as 12345.
                        strRet = string.Format(CWKLNG.NOWKT("{0}"), (int)dKM_Start);
                        strZeile = strZeile.Replace(CWKLNG.NOWKT("#KM_ANKUNFT#"), strRet);
                    }
                }
                //-----------------------------------------------------------------------
                string strTextJa = JalreRio.LNG.DE(CWKLNG.WKT_(401));
                // The yes and no texts are fetched through LNG.DE from fixed text ids on every
                // line, whether or not the line uses them.
                string strTextNein = JalreRio.LNG.DE(CWKLNG.WKT_(72936));
                // # JA # // Feiertag
                if (strZeile.IndexOf(CWKLNG.NOWKT("#FEIERTAG#")) != -1)
                {
                    // bFeiertag defaults to false, so a missing or empty flag prints the "no"
                    // text.
                    bool bFeiertag = false;
                    // Only the exact value "1" counts as yes. Any other value, including empty,
                    // prints the "no" text.
                    if (dbRueckerfassung.strKennzHoliday == CWKLNG.NOWKT("1"))
                    {
                        bFeiertag = true;
                    }

                    if (bFeiertag)
                    {
                        strRet = strTextJa;
                    }
                    else
                    {
                        strRet = strTextNein;
                    }
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#FEIERTAG#"), strRet);
                }
                // # NEIN # // Notlieferung
                if (strZeile.IndexOf(CWKLNG.NOWKT("#NOTBELIEFERUNG#")) != -1)
                {
                    bool bNotBelieferung = false;
                    // The emergency flag follows the same rule as the holiday flag: only "1"
                    // prints the "yes" text.
                    if (dbRueckerfassung.strKennzEmergancy == CWKLNG.NOWKT("1"))
                    {
                        bNotBelieferung = true;
                    }

                    if (bNotBelieferung)
                    {
                        strRet = strTextJa;
                    }
                    else
                    {
                        strRet = strTextNein;
                    }

                    // This flag and the holiday flag are always resolved to one of the two texts
                    // and never left empty.
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#NOTBELIEFERUNG#"), strRet);
                }
                //-----------------------------------------------------------------------
                // Quelle Nummer
                WkUtil.ReplaceStr(ref strZeile, CWKLNG.NOWKT("#QUELLE_NR#"), supplierDB.strKdNr, dontReplaceIfValEmpty, valToUpper);

                //-----------------------------------------------------------------------
                // # Wareneingang # // Zertifikat 1
                if (strZeile.IndexOf(CWKLNG.NOWKT("#ZERTIFIKAT_1#")) != -1)
                {
                    // Both certificate ids come from the tour movement data and print empty when
                    // that data is missing.
                    string strZertifikatID1 = "";
                    if (dbTourDaten != null)
                    {
						strZertifikatID1 = dbTourDaten.strZertifikatID1;
                    }

                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#ZERTIFIKAT_1#"), strZertifikatID1);
                }
                //-----------------------------------------------------------------------
                // # Gültig bis 01.2008 # // Zertifikat 2
                if (strZeile.IndexOf(CWKLNG.NOWKT("#ZERTIFIKAT_2#")) != -1)
                {
                    // Like the first certificate, this value is read only for lines that contain
                    // the placeholder.
                    string strZertifikatID2 = "";

                    if (dbTourDaten != null)
                    {
                        strZertifikatID2 = dbTourDaten.strZertifikatID2;
                    }

                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#ZERTIFIKAT_2#"), strZertifikatID2);
                }
                //-----------------------------------------------------------------------
                // # 1234 # // Sukl Code
                if (strZeile.IndexOf(CWKLNG.NOWKT("#SUKL_CODE#")) != -1)
                {
                    // strSUKLCode stays empty unless both conditions below hold, and the
                    // placeholder is then removed.
                    string strSUKLCode = "";
                    // The SUKL code is printed only in process variant "9" and only for articles
                    // with the batch obligation "1". It is taken from the vehicle's parking-place
                    // field.
                    if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, "0") == CWKLNG.NOWKT("9")  // #003316
                        && aArtikel.strChargenPflicht == CWKLNG.NOWKT("1")
                        )
                    {
                        strSUKLCode = dtFahrzeug.strStellplatz;  // SUKL
                    }
                    strZeile = strZeile.Replace(CWKLNG.NOWKT("#SUKL_CODE#"), strSUKLCode);
                }
                //-----------------------------------------------------------------------
                // ENDE UNTERSUCHE ALLE ZEILEN
                arZeilen[iZeile] = strZeile;    // Selektierte Zeile wieder zurückschreiben
            }

            // Each line is rendered into a 512-byte scratch buffer and appended to the caller's
            // buffer. ArrayCopy returns the new end offset, so iRet grows by the length of each
            // line and is finally returned as the total byte count.
            byte[] arBuffer = new byte[512];
            iRet = 0;
            // This second pass starts only after every line has been filled, so the byte output
            // always sees fully replaced lines.
            for (int iZeile = 0; iZeile < arZeilen.GetSize(); iZeile++)
            {
                string strZeile = arZeilen.GetAt(iZeile);

                // GeneriereDruckerZeile encodes the line into arBuffer using the array's ENCODING
                // and returns the number of bytes written. ArrayCopy then copies that many bytes
                // to buffer at offset iRet.
                int iZeileLength = PrabordPrinterUtils.GeneriereDruckerZeile(strZeile, arBuffer, arZeilen.ENCODING);
                iRet = PrabordPrinterUtils.ArrayCopy(buffer, arBuffer, iZeileLength, iRet);
                // After the bytes are written, the stored line is replaced by its printer form, so
                // the caller's array holds the final lines.
                arZeilen[iZeile] = PrabordPrinterUtils.GeneriereDruckerZeile(strZeile);
            }
            //----------------------
            return iRet;
        }

        #endregion
    }
}
