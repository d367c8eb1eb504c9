/*
 * Fills a delivery-note print template for one tour position and turns it into printer bytes. The
 * single method first loads the template lines into arZeilen, then gathers every value it needs
 * from the customer, sender, buyer, vehicle and trailer, tank, article cursor, recorded delivery
 * quantities, tour position and INI settings. A first pass over the lines replaces the #...#
 * placeholders in place. A second pass converts each finished line to bytes, appends them to the
 * caller's buffer and also rewrites the line in arZeilen. Most values are fetched once before the
 * first pass. The XE/XF numbers and the tour number and date are fetched again inside the loop.
 */
using System;
using System.Data;
using System.Text;
using JalreRio;
using static CWKLNG;


namespace BusinessLogik
{
    public partial class PrabordPrinterUtils
    {
        #region CAuswahlNeuesZiel_PrintDeliveryNote
        /// <summary>
        /// Returns the byte count written into buffer, or the non-positive value from
        /// ErmittleDateiZeilen when no template lines could be read. arZeilen is both input and
        /// output: it arrives empty or reusable, is filled from the template, has its placeholders
        /// replaced and ends up holding the printer form of each line. dontReplaceIfValEmpty and
        /// valToUpper are passed unchanged to each WkUtil.ReplaceStr call. Placeholders handled
        /// with plain string.Replace do not use these two flags.
        /// </summary>
        public static int CAuswahlNeuesZiel_PrintDeliveryNote(CStringArray arZeilen, byte[] buffer, string strTourID, string strTourPosID, bool dontReplaceIfValEmpty, bool valToUpper)
        {
            // Scratch string reused for several formatted quantities (KG, M3, CBM, LTR, tank
            // capacity) inside the line loop. It is reassigned before each use, so no value
            // carries over between placeholders.
            string strAnzeigeLiefermengeKG;

            // GetPrintTemplateName also yields strAuslegung through its out parameter. The article
            // SQL further down needs that value, so this call must stay ahead of
            // CreateSQLArtikelTranslated.
            int iLength = ErmittleDateiZeilen(GetPrintTemplateName(NOWKT("DeliveryNotePrn_"), strTourID, strTourPosID, out string strAuslegung), arZeilen);
            // With zero or a negative result nothing is filled or rendered, and the caller gets
            // that value back unchanged.
            if (iLength <= 0) return iLength;
            // From here on iLength is the write offset into buffer, so it must start at zero
            // before the second pass appends the first line.
            iLength = 0;

            // Hole Kundendaten + Senderadresse
            DB_KUNDEN_DATEN odbKunde     = DB_KUNDEN_DATEN.GetKundenDaten(strTourID, strTourPosID);
            // GetSenderAdresse fills the object passed to it rather than returning one, so the
            // empty instance must exist first.
            DB_KUNDEN_DATEN odbSender    = new DB_KUNDEN_DATEN(); TourenUtils.GetSenderAdresse(strTourID, strTourPosID, odbSender);
            // sGebiet2 comes back through the out parameter. It is later passed to GetCausale and
            // decides whether #ART_NAME2# is filled.
            string sGebiet2 = ""; DB_KUNDEN_DATEN DB_Rechnungsempfaenger = TourenUtils.GetBuyerAdresse(strTourID, strTourPosID, out sGebiet2);

            // Erzeuge Datum und Uhrzeit
            COleDateTime timeCurrent = COleDateTime.Current();
            // Date and time are taken once, so every line of the same note shows the same
            // timestamp, even if the loop below takes time.
            string strCurrentDate = timeCurrent.ToString(NOWKT("dd.MM.yyyy"));
            string strCurrentTime = timeCurrent.ToString(NOWKT("HH:mm"));
            // Hole FAZ und TRailer
            DB_TOUR_FAZ_TRAILER_DATEN odbFAZTrailer = new DB_TOUR_FAZ_TRAILER_DATEN();
            // Fills odbFAZTrailer in place. The TrimEnd calls that follow strip padding from the
            // stored vehicle and trailer numbers.
            TourenUtils.GetTourFazTrailerDaten(strTourID, odbFAZTrailer);
            odbFAZTrailer.strFazNummer = odbFAZTrailer.strFazNummer.TrimEnd();
            odbFAZTrailer.strTrailerNummer = odbFAZTrailer.strTrailerNummer.TrimEnd();
            // A vehicle set in CBcSetup takes precedence over the one stored for the tour. The
            // trailer check below does the same, and the trailer lookup after it then uses the
            // overriding number.
            if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strFahrzeug))
            {
                odbFAZTrailer.strFazNummer = CBcSetup.Instance.m_strFahrzeug;
            }
            if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTrailer))
            {
                odbFAZTrailer.strTrailerNummer = CBcSetup.Instance.m_strTrailer;
            }
            TRAILER_DATEN odbTrailer = new TRAILER_DATEN();
            // odbTrailer supplies #TRAILER_KENNZEICHEN#. Because it is looked up with the possibly
            // overridden trailer number, it can differ from the tour's stored trailer.
            TourenUtils.GetTrailerDaten(odbFAZTrailer.strTrailerNummer, odbTrailer);

            // TOURPOS_ID Quelle fr XE/XF

            string strTourPosIDQuelle = TourenUtils.GetTourPosIDFromQuelle(strTourID);

            // Hole Adresse des Auftraggebers von XE/XF
            DB_KUNDEN_DATEN odbAuftraggeberAdresse = TourenUtils.GetKundenDaten(strTourID, strTourPosIDQuelle);
            // Hole Adresse des Befrderers
            DB_TOUR_BEFOERDERER_DATEN odbBefoerdererAdresse = DB_TOUR_BEFOERDERER_DATEN.GetBefoerdererDaten(strTourID);

            // The tour type is turned into a string once and reused for #TOUR_TYP# on every line.
            String strTourTyp = String.Format(NOWKT("{0}"), TourenUtils.GetTourTyp(strTourID));

            // The tank is found through the tank ID of this tour position. It may be null, which
            // is why the text and medical fields below start as empty strings.
            DB_TANK_DATEN odbTank = DB_TANK_DATEN.GetTankDaten(TourenUtils.GetTourPosTankID(strTourPosID, strTourID), strTourPosID);

            String strCIG1 = "";
            String strCIG2 = "";
            String strMedCode1 = "";
            String strMedCode2 = "";
            String strMedText1 = "";
            String strMedText2 = "";                                       

            // Only with a tank record are the CIG/CUP and medical code/text placeholders filled.
            // Otherwise they are replaced with empty strings.
            if (odbTank != null)
            {
                strCIG1 = odbTank.strText1;
                strCIG2 = odbTank.strText2;
                strMedCode1 = odbTank.strMedCode1;
                strMedCode2 = odbTank.strMedCode2;
                strMedText1 = odbTank.strMedText1;
                strMedText2 = odbTank.strMedText2;
            }
                   

            // Hole die Tankdaten der Quelle
            DB_TANK_DATEN odbQuelltank = DB_TANK_DATEN.GetTankDaten(odbAuftraggeberAdresse.strTankNr, "");
            // An empty record stands in when no source tank is found, so the #NSIS# replacement in
            // the loop reads an empty field and never a null reference.
            if (odbQuelltank == null)
            {
                odbQuelltank = new DB_TANK_DATEN();
            }
           

            // Remains 0 when the article query returns no row, and #TANK_KAPAZITAET# then prints
            // "0".
            int iTankKapa = 0;


            String strBestellNrZ = "";
            String strArtikelNrZ = "";
            String strArtikelName1Z = "";
            String strArtikelName2Z = "";
            String strArtikelName3Z = "";
            String strArtikelName4Z = "";
            String strArtikelName5Z = "";
            String strGGVS_NrZ = "";
            String strGGVS_Name1Z = "";
            String strGGVS_Name2Z = "";
            String sSenderName = "";
            String sSenderStrasse = "";
            String sSenderPLZ = "";
            String sSenderOrt = "";
            String sSenderGebiet = "";
            int iRestlaufzeit = 0;
            // Both factors default to exactly 1.0. The #LIEFERMENGE_M3# and #LIEFERMENGE_LTR#
            // placeholders are left blank when their factor is still 1.0, so when the query
            // returns no row both print empty.
            double fordDichte = 1.0;
            double fordDichteLtr = 1.0; // Liter/KG

            // Hole die Artikeldaten
            // Vorbedingung: Die Tabellen VORGANG, VORGANG_EINHEIT und VORGANG_EINHEIT_MERKMAL sind mit den
            // aktuellen Zieldaten gefllt
            CDbCursorSql odbCursor = new CDbCursorSql();
            // strAuslegung from the template lookup steers the translated article SQL for this
            // tour position.
            string strSQLArtikelString = CreateSQLArtikelTranslated(strAuslegung, null, strTourPosID);

            odbCursor.Open(strSQLArtikelString);

            // Only the first row of the result is read. With no row, every article, GGVS and
            // invoice-address field keeps its empty or default value.
            if (odbCursor.MoveFirst())
            {
                strBestellNrZ = odbCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_BESTELL_NR"));
                iTankKapa = odbCursor.GetInt(PrabordDB.CWKLNG.NOWKT("VE_TANK_KAPAZITAET"));
                strArtikelNrZ = odbCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NR"));
                // Codes 100 to 104 select which master-data text StammdatenUebersetzung
                // translates. The untranslated column value is passed as the fallback text. Names
                // 4 and 5 are taken raw.
                strArtikelName1Z = ObdemexBasePage.StammdatenUebersetzung(100, strArtikelNrZ, odbCursor.GetString(PrabordDB.CWKLNG.NOWKT("ARTIKEL_NAME_1")));
                strArtikelName2Z = ObdemexBasePage.StammdatenUebersetzung(101, strArtikelNrZ, odbCursor.GetString(PrabordDB.CWKLNG.NOWKT("ARTIKEL_NAME_2")));
                strArtikelName3Z = ObdemexBasePage.StammdatenUebersetzung(102, strArtikelNrZ, odbCursor.GetString(PrabordDB.CWKLNG.NOWKT("ARTIKEL_NAME_3")));
                strArtikelName4Z = odbCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_4"));
                strArtikelName5Z = odbCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_5"));
                strGGVS_NrZ = odbCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_GGVS_NR"));
                strGGVS_Name1Z = ObdemexBasePage.StammdatenUebersetzung(103, strGGVS_NrZ, odbCursor.GetString(PrabordDB.CWKLNG.NOWKT("GGVS_BEZEICHNUNG_1")));
                strGGVS_Name2Z = ObdemexBasePage.StammdatenUebersetzung(104, strGGVS_NrZ, odbCursor.GetString(PrabordDB.CWKLNG.NOWKT("GGVS_BEZEICHNUNG_2")));
                iRestlaufzeit = odbCursor.GetInt(PrabordDB.CWKLNG.NOWKT("VE_RESTLAUFZEIT"));
                // The #RECH_KD_...# placeholders are filled from these article columns, not from
                // the buyer record loaded above.
                sSenderName = odbCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_RKD_NAME")); // Versand Name1 ist im Artikel gefllt
                String sSenderName2 = odbCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_RKD_NAME2"));
                sSenderStrasse = odbCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_RKD_STRASSE"));
                String sSenderLand = odbCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_RKD_LAND"));
                sSenderPLZ = odbCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_RKD_PLZ"));
                sSenderOrt = odbCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_RKD_ORT"));
                // These two factors are only used as flags for the M3 and LTR placeholders. The
                // printed quantities themselves come from odbRuecker.
                fordDichte   = odbCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("VE_FKT_KG_2_CBM"));
                fordDichteLtr = odbCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("VE_FKT_KG_2_LTR"));

                // No column feeds this field, so #RECH_KD_GEBIET# is always replaced with an empty
                // string.
                sSenderGebiet = "";
            }


            // Restlaufzeit
            String strHaltbarkeit = "";
            // A shelf-life date is built only for a positive remaining time and only when tour
            // data exists. Otherwise #HALTBARKEIT# is replaced with an empty string.
            if (iRestlaufzeit > 0)
            {
                TOUR_BEWEGUNGS_DATEN odbTour = CTourBewegungsDaten.Instance.GET_TourDaten(strTourID);
                if (odbTour != null)
                {
                    //Restlaufzeit in Monaten runden !
                    int iMonate = iRestlaufzeit / 30;
                    int iMonat = odbTour.odtProduktionsDatum.GetMonth();
                    int iJahr = odbTour.odtProduktionsDatum.GetYear();
                    int iNeuerMonat = iMonat + iMonate;
                    int iNeuesJahr = iJahr;
                    // Rolls the month into later years. Example: production month 11 plus 13
                    // months (400 days) gives 24. The year becomes year + 2 and the month 24 % 12
                    // = 0. The zero case then sets month 12 and steps back to year + 1.
                    if (iNeuerMonat > 12)
                    {
                        iNeuesJahr = iJahr + (iNeuerMonat / 12);
                        iNeuerMonat = iNeuerMonat % 12;
                        // An exact multiple of 12 would leave month 0, so it becomes December of
                        // the previous year instead.
                        if (iNeuerMonat == 0)
                        {
                            iNeuerMonat = 12;
                            --iNeuesJahr;
                        }
                    }
                    // Prints a two-digit month and the year, for example "03/" followed by the
                    // year.
                    strHaltbarkeit = string.Format(NOWKT("{0:00}/{1}"), iNeuerMonat, iNeuesJahr);
                }
            }

            // Artikel holen
            ARTIKEL_DATA odbArtikel_L = ARTIKEL_DATA.GetArtikelDaten(strArtikelNrZ);
            // An empty article record stands in when the lookup fails, so #ART_TEXT1# and
            // #ART_TEXT2# read empty fields instead of a null reference.
            if (odbArtikel_L == null)
            {
                odbArtikel_L = new ARTIKEL_DATA();
            }
            String strMedTableAic = "";
            // An AIC number is set only when the customer has a medical restriction and the
            // article is one of two specific article numbers. Every other case leaves #AIC_NR#
            // empty.
            if (TourenUtils.ExistMedizinischeBeschraenkung_KUNDE(strTourID, strTourPosID))
            {
                if (strArtikelNrZ == NOWKT("9OXS02"))
                {
                    strMedTableAic = NOWKT("039943");
                }
                else
                {
                    if (strArtikelNrZ == NOWKT("9OXR02"))
                    {
                        strMedTableAic = NOWKT("039944");
                    }
                }
            }

            // Pflichttext 3
            bool bShowText3 = true;
            // The mandatory texts 1 to 3 are hidden only for two specific Firma values, and there
            // only for articles missing from the list below. For any other Firma value bShowText3
            // stays true.
            if ((WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) == NOWKT("PX_ITA_BULK")) ||
                (WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) == NOWKT("SOLBETIX")))
            {
                if (strArtikelNrZ != NOWKT("1CD008") && //Ossigeno liquido
                           strArtikelNrZ != NOWKT("1CD004") && //Aria liquida
                           strArtikelNrZ != NOWKT("1CD028") && //Ossigeno per impianti centralizzati
                           strArtikelNrZ != NOWKT("1CD208") && //Miscela di ossigeno puro
                           strArtikelNrZ != NOWKT("1AR008") && //Miscela di argon
                           strArtikelNrZ != NOWKT("1AR208") && //Miscela di argon e metano
                           strArtikelNrZ != NOWKT("1NP008") && //Miscela di protossido di azoto
                           strArtikelNrZ != NOWKT("1NP028") && //Miscela di protossido di azoto
                           strArtikelNrZ != NOWKT("1NP208") && //Miscela di ossigeno e protossido di azoto
                           strArtikelNrZ != NOWKT("1OX008") && //Ossigeno gassoso
                           strArtikelNrZ != NOWKT("1OX028")) //Ossigeno e protossido di azoto

                {
                    bShowText3 = false;
                }
            }

            // These initial XE/XF display numbers are replaced whenever a template line contains
            // #XE_NUMMER# or #XF_NUMMER#.
            String strXE_XF_AnzeigeNr = TourenUtils.GetXENr(strTourID, false);
            String strXE_XF_F_AnzeigeNr = TourenUtils.GetXFNr(strTourID, strTourPosID, false);
            
            // odbRuecker holds the recorded delivery quantities in KG, CBM and LTR that are
            // printed by the #LIEFERMENGE...# placeholders.
            DB_RUECKERFASSUNG_DATEN odbRuecker = DB_RUECKERFASSUNG_DATEN.GetRueckerfassung(strTourPosID);

            // Transport document number and AT number come from the tour position data. Without
            // that data both placeholders are replaced with empty strings.
            TOURPOS_BEWEGUNGS_DATEN odbTourPos = CTourBewegungsDaten.Instance.GET_TourPosDaten(
              strTourID, strTourPosID);
            String strTransDoc_Nr = "";
            String strTransDoc_ArtikelNr = "";
            if (odbTourPos != null)
            {
                strTransDoc_Nr = odbTourPos.strTDN;
                strTransDoc_ArtikelNr = odbTourPos.strATNr;
            }

            String sBankcode = "";
            // The bank code is taken only when the tank exists and has a fill-level unit set. A
            // tank without that unit leaves #BANK_CODE# empty.
            if ((odbTank != null) && !String.IsNullOrEmpty(odbTank.strFuellstandEinheit))
            {
                String strEinheit = odbTank.strFuellstandEinheit.ToUpper().Substring(0, 1);
                sBankcode = odbTank.strKdRef;
            }

            String strKundenNrKurz;
            {
                // Cuts the customer number at the first '#'. For example "1234#5" becomes "1234".
                // A '#' in position 0 or no '#' keeps the whole number. Trailing blanks are
                // trimmed either way.
                int iPos = odbKunde.strKdNr.IndexOf(NOWKT("#")); if (iPos > 0)
                {
                    strKundenNrKurz = odbKunde.strKdNr.Substring(0, iPos);
                }
                else
                {
                    strKundenNrKurz = odbKunde.strKdNr;
                }
                strKundenNrKurz = strKundenNrKurz.TrimEnd();
            }
            // The causale depends on tour, customer country, full customer number and the buyer
            // area from GetBuyerAdresse.
            string strCausale = TourenUtils.GetCausale(strTourID, odbKunde.strLand, odbKunde.strKdNr, sGebiet2);


            // First pass: every template line runs through the same fixed sequence of
            // replacements. The order matters where one placeholder is handled twice, because the
            // first replacement removes the token the later one would look for.
            for (int l = 0; l < arZeilen.GetSize(); l++)
            {
                string strLine = arZeilen.GetAt(l);

                // #SENDER_...# comes from the tour's sender address, while #RECH_KD_...# below
                // comes from the article query row.
                WkUtil.ReplaceStr(ref strLine, NOWKT("#SENDER_NAME#"), odbSender.strName1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#SENDER_STRASSE#"), odbSender.strStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#SENDER_PLZ#"), odbSender.strPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#SENDER_ORT#"), odbSender.strOrt, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#RECH_KD_NAME#"), sSenderName, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#RECH_KD_STRASSE#"), sSenderStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#RECH_KD_PLZ#"), sSenderPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#RECH_KD_ORT#"), sSenderOrt, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#RECH_KD_GEBIET#"), sSenderGebiet, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strLine, NOWKT("#DATUM#"), strCurrentDate, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#ZEIT#"), strCurrentTime, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#KD_NR#"), odbKunde.strKdNr, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#KD_NR_KURZ#"), strKundenNrKurz, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#CAUSALE#"), strCausale, dontReplaceIfValEmpty, valToUpper);

                // A display number is fetched only when the line contains the token, and it is
                // fetched again for each such line. The value replaces the one from
                // GetXENr/GetXFNr. This plain Replace ignores the empty and upper-case flags.
                if (strLine.IndexOf(NOWKT("#XE_NUMMER#")) != -1)
                {
                    strXE_XF_AnzeigeNr = TourenUtils.Get_XEXFSeqNr_Anzeige(NOWKT("XE"));
                    strLine = strLine.Replace(NOWKT("#XE_NUMMER#"), strXE_XF_AnzeigeNr);
                }
                if (strLine.IndexOf(NOWKT("#XF_NUMMER#")) != -1)
                {
                    strXE_XF_F_AnzeigeNr = TourenUtils.Get_XEXFSeqNr_Anzeige(NOWKT("XF"));
                    strLine = strLine.Replace(NOWKT("#XF_NUMMER#"), strXE_XF_F_AnzeigeNr);
                }

                WkUtil.ReplaceStr(ref strLine, NOWKT("#TRAILER_KENNZEICHEN#"), odbTrailer.strKennzeichen, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#TOUR_FAHRZEUG_NUMMER#"), odbFAZTrailer.strFazNummer, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#TOUR_TRAILER_NUMMER#"), odbFAZTrailer.strTrailerNummer, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#TOUR_TRAILER_KENNZEICHEN#"), odbFAZTrailer.strTrailerKennzeichen, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#TOUR_FAHRZEUG_KENNZEICHEN#"), odbFAZTrailer.strFazKennzeichen, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#FAHRER#"), TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strFahrer), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#BEIFAHRER#"), TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strBeifahrer), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#TRAILER#"), CBcSetup.Instance.m_strTrailer, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#BC_ID#"), CBcSetup.Instance.m_strBCID, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strLine, NOWKT("#KD_NAME#"), odbKunde.strName1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#KD_NAME2#"), odbKunde.strName2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#KD_STRASSE#"), odbKunde.strStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#KD_LAND#"), odbKunde.strLand, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#KD_PLZ#"), odbKunde.strPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#KD_ORT#"), odbKunde.strOrt, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#KD_GEBIET#"), odbKunde.strKdGebiet, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strLine, NOWKT("#BUYER_NAME#"), DB_Rechnungsempfaenger.strName1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#BUYER_STRASSE#"), DB_Rechnungsempfaenger.strStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#BUYER_PLZ#"), DB_Rechnungsempfaenger.strPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#BUYER_ORT#"), DB_Rechnungsempfaenger.strOrt, dontReplaceIfValEmpty, valToUpper);

                // The source name is printed only for two specific article numbers. For any other
                // article the token is removed and left blank.
                if (strLine.IndexOf(NOWKT("#QUELLE_NAME1#")) != -1)
                {
                    if ((strArtikelNrZ == NOWKT("9OXS02")) || (strArtikelNrZ == NOWKT("9OXR02")))
                        strLine = strLine.Replace(NOWKT("#QUELLE_NAME1#"), odbAuftraggeberAdresse.strName1);
                    else
                        strLine = strLine.Replace(NOWKT("#QUELLE_NAME1#"), "");
                }


                WkUtil.ReplaceStr(ref strLine, NOWKT("#QUELLE_NAME2#"), odbAuftraggeberAdresse.strName2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#QUELLE_STRASSE#"), odbAuftraggeberAdresse.strStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#QUELLE_LAND#"), odbAuftraggeberAdresse.strLand, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#QUELLE_PLZ#"), odbAuftraggeberAdresse.strPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#QUELLE_ORT#"), odbAuftraggeberAdresse.strOrt, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#QUELLE_GEBIET#"), odbAuftraggeberAdresse.strKdGebiet, dontReplaceIfValEmpty, valToUpper);

                string strFahrauftragsID, strFahrauftragsDatum;
                // The tour number and date are read once for each template line, because this call
                // sits inside the loop.
                TourenUtils.GetTourNrDatum(strTourID, out strFahrauftragsID, out strFahrauftragsDatum);

                WkUtil.ReplaceStr(ref strLine, NOWKT("#TOUR_ID#"), strFahrauftragsID, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#TOUR_DATUM#"), strFahrauftragsDatum, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#TOUR_TYP#"), strTourTyp, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strLine, NOWKT("#CIG#"), strCIG1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#CUP#"), strCIG2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#BANK_CODE#"), sBankcode, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#MED_CODE1#"), strMedCode1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#MED_CODE2#"), strMedCode2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#MED_TEXT1#"), strMedText1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#MED_TEXT2#"), strMedText2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#NSIS#"), odbQuelltank.strNSIS, dontReplaceIfValEmpty, valToUpper);

                WkUtil.ReplaceStr(ref strLine, NOWKT("#BESTELL_NR#"), strBestellNrZ, dontReplaceIfValEmpty, valToUpper);

                // The KG quantity is truncated, not rounded, by the int cast, so 1234.9 prints as
                // 1234. For three specific Firma values it prints without a unit, and for all
                // others " KG" is appended.
                if (strLine.IndexOf(NOWKT("#LIEFERMENGE#")) != -1)
                {
                    if ((WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) == NOWKT("MESSER")) ||
                        (WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) == NOWKT("TORTARA")) ||
                        (WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) == NOWKT("SWF")))
                    {
                        strAnzeigeLiefermengeKG = String.Format(NOWKT("{0}"), (int)odbRuecker.dLiefermenge_KG);
                    }
                    else
                    {
                        strAnzeigeLiefermengeKG = String.Format(NOWKT("{0} KG"), (int)odbRuecker.dLiefermenge_KG);
                    }
                    strLine = strLine.Replace(NOWKT("#LIEFERMENGE#"), strAnzeigeLiefermengeKG);
                }

                if (strLine.IndexOf(NOWKT("#LIEFERMENGE_M3#")) != -1)
                {
                    strAnzeigeLiefermengeKG = "";
                    // The cubic-metre amount is shown only when the article row gave a KG-to-CBM
                    // factor other than 1.0. The "#.00" format drops a leading zero, so 0.5 prints
                    // ".50" and 12.345 prints "12.35".
                    if (fordDichte != 1.0)
                    {
                        strAnzeigeLiefermengeKG = String.Format(NOWKT("{0:#.00} M3"), odbRuecker.dLiefermenge_CBM);
                    }
                    strLine = strLine.Replace(NOWKT("#LIEFERMENGE_M3#"), strAnzeigeLiefermengeKG);
                }

                if (strLine.IndexOf(NOWKT("#LIEFERMENGE_CBM#")) != -1)
                {
                    // Unlike #LIEFERMENGE_M3#, this placeholder is always filled, whatever the
                    // density factor.
                    strAnzeigeLiefermengeKG = String.Format(NOWKT("{0:#.00} CBM"), odbRuecker.dLiefermenge_CBM);
                    strLine = strLine.Replace(NOWKT("#LIEFERMENGE_CBM#"), strAnzeigeLiefermengeKG);
                }

                if (strLine.IndexOf(NOWKT("#LIEFERMENGE_LTR#")) != -1)
                {
                    strAnzeigeLiefermengeKG = "";
                    // Litres are shown only when the litre factor differs from 1.0, and they are
                    // truncated to a whole number by the int cast.
                    if (fordDichteLtr != 1.0)
                    {
                        strAnzeigeLiefermengeKG = String.Format(NOWKT("{0} LTR"), (int)odbRuecker.dLiefermenge_LTR);
                    }
                    strLine = strLine.Replace(NOWKT("#LIEFERMENGE_LTR#"), strAnzeigeLiefermengeKG);
                }


                WkUtil.ReplaceStr(ref strLine, NOWKT("#TRANSPORT_DOKUMENT_NR#"), strTransDoc_Nr, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#AT_NR#"), strTransDoc_ArtikelNr, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#HALTBARKEIT#"), strHaltbarkeit, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#AIC_NR#"), strMedTableAic, dontReplaceIfValEmpty, valToUpper);

                if (strLine.IndexOf(NOWKT("#TANK_KAPAZITAET#")) != -1)
                {
                    strAnzeigeLiefermengeKG = String.Format(NOWKT("{0}"), iTankKapa);
                    strLine = strLine.Replace(NOWKT("#TANK_KAPAZITAET#"), strAnzeigeLiefermengeKG);
                }
                WkUtil.ReplaceStr(ref strLine, NOWKT("#ART_NR#"), strArtikelNrZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#ART_NAME1#"), strArtikelName1Z, dontReplaceIfValEmpty, valToUpper);
                // #ART_NAME2# is handled only for two specific Firma values. Under those it prints
                // name 2 for one of six listed buyer areas and is blanked for any other area.
                // Under any other Firma value this loop does not replace it.
                if ((WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) == NOWKT("PX_ITA_BULK")) ||
                    (WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) == NOWKT("SOLBETIX")))
                {
                    if (strLine.IndexOf(NOWKT("#ART_NAME2#")) != -1)
                    {
                        if (sGebiet2 == NOWKT("R") ||
                              sGebiet2 == NOWKT("SYLATRO GAS") || sGebiet2 == NOWKT("SYLATRO OPERATIONS") || sGebiet2 == NOWKT("SYLATRO PHARMA") ||
                              sGebiet2 == NOWKT("SYLATRO GEOGAS") || sGebiet2 == NOWKT("SYLATRO SUD"))
                        {
                            strLine = strLine.Replace(NOWKT("#ART_NAME2#"), strArtikelName2Z);
                        }
                        else
                        {
                            strLine = strLine.Replace(NOWKT("#ART_NAME2#"), "");
                        }
                    }
                }
                WkUtil.ReplaceStr(ref strLine, NOWKT("#ART_NAME3#"), strArtikelName3Z, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#ART_NAME4#"), strArtikelName4Z, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#ART_NAME5#"), strArtikelName5Z, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#ART_GGVS_NR#"), strGGVS_NrZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#ART_GGVS_NAME1#"), strGGVS_Name1Z, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#ART_GGVS_NAME2#"), strGGVS_Name2Z, dontReplaceIfValEmpty, valToUpper);

                // Mehrsprachige, Artikelbezogene GGVS-Texte (103,104)
                if (strLine.IndexOf(NOWKT("#ART_GGVS_NAME1_")) != -1)
                {
                    ReplaceGGVS(ref strLine, NOWKT("#ART_GGVS_NAME1_"), 103, strArtikelNrZ);
                }
                if (strLine.IndexOf(NOWKT("#ART_GGVS_NAME2_")) != -1)
                {
                    ReplaceGGVS(ref strLine, NOWKT("#ART_GGVS_NAME2_"), 104, strArtikelNrZ);
                }

                WkUtil.ReplaceStr(ref strLine, NOWKT("#ART_TEXT1#"), odbArtikel_L.strText1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#ART_TEXT2#"), odbArtikel_L.strText2, dontReplaceIfValEmpty, valToUpper);



                // For two article numbers under three Firma values, TEXT1 to TEXT3 are filled from
                // the layout INI here. The bShowText3 block below then finds no tokens left on
                // that line.
                if ((strArtikelNrZ == NOWKT("9018")) ||
                    (strArtikelNrZ == NOWKT("9012")))
                {
                    if ((WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) == NOWKT("MESSER")) ||
                        (WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) == NOWKT("TORTARA")) ||
                        (WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) == NOWKT("SWF")))
                    {
                        WkUtil.ReplaceStr(ref strLine, NOWKT("#TEXT1#"), WkSessionData.Instance.INI_Layout.GetString(NOWKT("Allgemein"), NOWKT("Text1"), ""), dontReplaceIfValEmpty, valToUpper);
                        WkUtil.ReplaceStr(ref strLine, NOWKT("#TEXT2#"), WkSessionData.Instance.INI_Layout.GetString(NOWKT("Allgemein"), NOWKT("Text2"), ""), dontReplaceIfValEmpty, valToUpper);
                        WkUtil.ReplaceStr(ref strLine, NOWKT("#TEXT3#"), WkSessionData.Instance.INI_Layout.GetString(NOWKT("Allgemein"), NOWKT("Text3"), ""), dontReplaceIfValEmpty, valToUpper);
                    }
                }
                // The carrier record is fetched once before the loop, and every one of its address
                // and contact fields has its own placeholder.
                WkUtil.ReplaceStr(ref strLine, NOWKT("#BEFOERDERER_NAME1#"), odbBefoerdererAdresse.strName1, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#BEFOERDERER_NAME2#"), odbBefoerdererAdresse.strName2, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#BEFOERDERER_STRASSE#"), odbBefoerdererAdresse.strStrasse, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#BEFOERDERER_LAND#"), odbBefoerdererAdresse.strLand, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#BEFOERDERER_PLZ#"), odbBefoerdererAdresse.strPLZ, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#BEFOERDERER_ORT#"), odbBefoerdererAdresse.strOrt, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#BEFOERDERER_TEL_NR#"), odbBefoerdererAdresse.strTelefon, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#BEFOERDERER_MOBIL_NR#"), odbBefoerdererAdresse.strMobilTelefon, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#BEFOERDERER_INFO#"), odbBefoerdererAdresse.strInfo, dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#BEFOERDERER_GEBIET#"), odbBefoerdererAdresse.strGebiet, dontReplaceIfValEmpty, valToUpper);

                // Replaces any TEXT1 to TEXT3 tokens still present, either with the layout texts
                // or, when bShowText3 is false, with empty strings. How empty values behave also
                // depends on dontReplaceIfValEmpty inside WkUtil.ReplaceStr.
                if (bShowText3)
                {
                    WkUtil.ReplaceStr(ref strLine, NOWKT("#TEXT1#"), WkSessionData.Instance.INI_Layout.GetString(NOWKT("Allgemein"), NOWKT("Text1"), ""), dontReplaceIfValEmpty, valToUpper);
                    WkUtil.ReplaceStr(ref strLine, NOWKT("#TEXT2#"), WkSessionData.Instance.INI_Layout.GetString(NOWKT("Allgemein"), NOWKT("Text2"), ""), dontReplaceIfValEmpty, valToUpper);
                    WkUtil.ReplaceStr(ref strLine, NOWKT("#TEXT3#"), WkSessionData.Instance.INI_Layout.GetString(NOWKT("Allgemein"), NOWKT("Text3"), ""), dontReplaceIfValEmpty, valToUpper);
                }
                else
                {
                    WkUtil.ReplaceStr(ref strLine, NOWKT("#TEXT1#"), "", dontReplaceIfValEmpty, valToUpper);
                    WkUtil.ReplaceStr(ref strLine, NOWKT("#TEXT2#"), "", dontReplaceIfValEmpty, valToUpper);
                    WkUtil.ReplaceStr(ref strLine, NOWKT("#TEXT3#"), "", dontReplaceIfValEmpty, valToUpper);
                }

                // TEXT4 to TEXT10 always come from the layout INI, whatever the article or Firma
                // value.
                WkUtil.ReplaceStr(ref strLine, NOWKT("#TEXT4#"), WkSessionData.Instance.INI_Layout.GetString(NOWKT("Allgemein"), NOWKT("Text4"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#TEXT5#"), WkSessionData.Instance.INI_Layout.GetString(NOWKT("Allgemein"), NOWKT("Text5"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#TEXT6#"), WkSessionData.Instance.INI_Layout.GetString(NOWKT("Allgemein"), NOWKT("Text6"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#TEXT7#"), WkSessionData.Instance.INI_Layout.GetString(NOWKT("Allgemein"), NOWKT("Text7"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#TEXT8#"), WkSessionData.Instance.INI_Layout.GetString(NOWKT("Allgemein"), NOWKT("Text8"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#TEXT9#"), WkSessionData.Instance.INI_Layout.GetString(NOWKT("Allgemein"), NOWKT("Text9"), ""), dontReplaceIfValEmpty, valToUpper);
                WkUtil.ReplaceStr(ref strLine, NOWKT("#TEXT10#"), WkSessionData.Instance.INI_Layout.GetString(NOWKT("Allgemein"), NOWKT("Text10"), ""), dontReplaceIfValEmpty, valToUpper);

                // The finished line is written back so that the second pass and the caller see the
                // replaced text.
                arZeilen[l] = strLine;
            }


            //
            // Druckaufbereitung
            //
            byte[] buf = new byte[512];
            int iLen;
            for (int l = 0; l < arZeilen.GetSize(); l++)
            {
                string strLine = arZeilen.GetAt(l);

                // Converts the line with the template's encoding into buf and returns the number
                // of bytes produced.
                iLen = GeneriereDruckerZeile(strLine, buf, arZeilen.ENCODING);
                // Appends those bytes to buffer at the running offset. The returned value becomes
                // the offset for the next line and finally the method result.
                iLength = ArrayCopy(buffer, buf, iLen, iLength);

                // The single-argument overload produces the line's printer form as a string, and
                // arZeilen keeps that form for the caller.
                arZeilen[l] = GeneriereDruckerZeile(strLine);
            }

            // Returns the offset after the last appended line. It is 0 when every converted line
            // added nothing.
            return iLength;
        }
        #endregion CAuswahlNeuesZiel_PrintDeliveryNote
    }
}
