/*
 * Reads the Versandeinheit rows that belong to one loading tour position through a database
 * cursor, exposing the current row's columns as public fields, and emits message type 30 records
 * for shipping units. Create builds and opens the query, then loads the first row. Next and GetAt
 * move the cursor and reload every field, and Close or Dispose release it. Each Load also rebuilds
 * the resource handler that the RessourcenTyp and RessourcenNummer properties read. WriteSA30
 * builds one tab-separated message, hands it to message processing and then updates the unit's
 * status.
 */
using System;
using System.Text;
using JalreRio;

namespace BusinessLogik
{
    using CWKLNG = PrabordDB.CWKLNG;

    /// <summary>
    /// Klasse dient zum ermitteln Versandeinheit
    /// </summary>
    public class VE_LADEN_DATA : IDisposable
    {
        /// <summary>
        /// Cursor owned by this instance. Only Create assigns it, and Close sets it back to null.
        /// Once it is null, Next and GetAt throw and Load returns false.
        /// </summary>
        private CDbCursorSql aOleDbSql;
        /// <summary>
        /// Replaced on every successful Load. It stays null for an instance that was only
        /// constructed, so the resource properties return their fallback values.
        /// </summary>
        private TourRessourcenHandler ressourcenIst;

        /// <summary>
        /// These public fields hold the columns of the row under the cursor and are overwritten by
        /// each Load. An instance built only by the constructor keeps the defaults set there.
        /// </summary>
        public string strVEID = null;
        public string strZeichen = null; // Frachtset
        public int iStatusEntladen = 0;
        public int iStatusLaden = 0;
        public double dSumGewicht;
        public double dSumVolumen;
        public double dLademeter;
        public string strEntladenBem = null;
        public string strLadenBem = null;
        public COleDateTime odtZeitEntl; 	
        public COleDateTime odtZeitLaden; 

        public string strBarcode = "";
        public string strStatusKommentar = null;
        public string strLSNr = null;
        public string strOrgAuNr = null;
        public string strWarenBez = null;
        public int iStatusVorgeladen = 0;
        public double dLiefermenge = 0;
        public double dLiefermengeKG = 0;
        public double dLiefermengeCBM = 0;
        public double dLiefermengeLTR = 0;
        public string strEinheit = null;
        public string strProdukt = null;
        public string strFuellstandEinheit = null;
        public int iTankkapazitaet = 0;
        public double dFaktorMessuhrFuellstand = 0;
        public double dFaktorMengeFuellstand = 0;
        public double dProzentUebertankung = 0;
        public int iTankfuellstandProzent = 0;
        public int iDruckVorBetankung = 0;
        public int iDruckNachBetankung = 0;
        public double dFuellstandProzentVorBetankung = 0;
        public int iFeiertagBelieferung = 0;
        public int iNotbelieferung = 0;
        public int iZuordnungArt = 0;
        public string strBemerkung1 = null;
        public string strBemerkung2 = null;
        public string strBemerkung3 = null;
        public string strBemerkung4 = null;
        public string strBemerkung5 = null;
        public string strArtikelNummer = null;
        public string strArtikelName1 = null;
        public string strArtikelName2 = null;
        public string strArtikelName3 = null;
        public string strArtikelName4 = null;
        public string strArtikelName5 = null;
        public string strGGVSNummer = null;
        public string strGGVSBezeichnung1 = null;
        public string strGGVSBezeichnung2 = null;
        public string strBarcodeGestell = null;
        public string strBestellNr = null;
        /// <summary>
        /// Both conversion factors default to 1 here and in the constructor. Load replaces them
        /// with the stored column values.
        /// </summary>
        public double dFktKG2CBM = 1;
        public double dFktKG2LTR = 1;
        public int iRestlaufzeitTage = 0;
        public string strRechKdName = null;
        public string strRechKdName2 = null;
        public string strRechKdStrasse = null;
        public string strRechKdLand = null;
        public string strRechKdPLZ = null;
        public string strRechKdOrt = null;
        public string strRechKdGebiet = null;
        public double dTM1 = 0;
        public double dTM2 = 0;
        public double dTM3 = 0;
        public double dTM4 = 0;
        public double dTM5 = 0;
        public double dTM6 = 0;
        public double dTM7 = 0;
        public double dTM8 = 0;
        public double dTM9 = 0;
        public double dTM10 = 0;
        public string strTourPosEntladen = null;
        public string strPackArt = null;
        public int iPackAnz = 0;
        public int iSperrKz = 0;
        public int iGebindeAnz = 0;
        public string strGebEinheit = "";
        /// <summary>
        /// Stays -1 until Load reads VE_TOUR_RESSOURCE_TYP.
        /// </summary>
        public int iRessourceTyp = -1;
        public string strRessourceNr = "";
        public int iMwHg = 0;

        /// <summary>
        /// Liefert eine VE für eine Tourposition
        /// </summary>
        /// <returns>null=Fehler; sonst neue Instanz</returns>
        public static VE_LADEN_DATA Create(string strTourPosID)
        {
            // When a row is found, this cursor is handed to the returned instance. The caller must
            // Close or Dispose that instance to release it.
            CDbCursorSql oleDbSql = new CDbCursorSql();

            String sqlCommand = CWKLNG.NOWKT("SELECT * FROM Versandeinheit ");

            // Single quotes are doubled so the id stays one SQL string literal, and a null id
            // becomes an empty literal. For example, O'K becomes 'O''K'.
            String sContStringP = string.Format(CWKLNG.NOWKT(" WHERE (VE_ID_TOURPOS_LADEN = '{0}') "), (strTourPosID ?? "").Replace("'", "''"));
            sqlCommand += sContStringP;
            // The delivery note filter is added only when the ini value equals "2" and the setup
            // holds a non-empty filter. That value is escaped the same way as the tour position
            // id.
            if (TourenUtils.GetIniValueLSNrErfassen() == global::CWKLNG.NOWKT("2") && !string.IsNullOrEmpty(CBcSetup.Instance.m_strFilterLSNR) )
            {
                sContStringP = string.Format(CWKLNG.NOWKT(" AND (VE_LSNR = '{0}')"), CBcSetup.Instance.m_strFilterLSNR.Replace("'", "''"));
                sqlCommand += sContStringP;
            }
            // Descending order by unloading position is added only when the configured firm equals
            // one of two specific values. The third argument is the value used when the key is
            // missing. Otherwise the query leaves the row order unspecified.
            if (WkSessionData.Instance.INI_Ablauf.GetString(global::CWKLNG.NOWKT("Allgemein"), global::CWKLNG.NOWKT("Firma"), global::CWKLNG.NOWKT("VALRALIX")) == global::CWKLNG.NOWKT("BELVINO") || WkSessionData.Instance.INI_Ablauf.GetString(global::CWKLNG.NOWKT("Allgemein"), global::CWKLNG.NOWKT("Firma"), global::CWKLNG.NOWKT("VALRALIX")) == global::CWKLNG.NOWKT("CALRILIA") )
            {
                sqlCommand += CWKLNG.NOWKT(" ORDER BY VE_ID_TOURPOS_ENTLADEN DESC ");
            }
            oleDbSql.Open(sqlCommand);
            // An empty result gives null, the same value the summary documents for errors.
            if (!oleDbSql.MoveFirst())
                return null;

            VE_LADEN_DATA cVE = new VE_LADEN_DATA();
            cVE.aOleDbSql = oleDbSql;

            // Fills the fields from the first row. The result of Load is not checked, because the
            // cursor was just set.
            cVE.Load();

            return cVE;
        }

        /// <summary>
        /// Geht zur nächsten Zeile und liest sie ein
        /// </summary>
        /// <returns></returns>
        public bool Next()
        {
            // Throws when the instance was not made by Create or has already been closed.
            if (aOleDbSql == null)
                throw new WkException(LNG.DE(global::CWKLNG.WKT_(73429)));

            // At the end of the result, the fields keep the values of the last row that was
            // loaded.
            if (!aOleDbSql.MoveNext())
                return false; // eof
            return Load();
        }


        /// <summary>
        /// Positions the cursor at index i, as the cursor class interprets it, and reloads all
        /// fields from that row. When positioning fails it returns false and leaves the fields
        /// unchanged.
        /// </summary>
        public bool GetAt(int i)
        {
            if (aOleDbSql == null)
                throw new WkException(LNG.DE(global::CWKLNG.WKT_(73429)));

            if (!aOleDbSql.MoveToPosition(i))
                return false; // eof
            return Load();
        }

        /// <summary>
        /// Can be called more than once. After the first call the cursor is null and later calls
        /// return at once.
        /// </summary>
        public void Close()
        {
            if (aOleDbSql == null)
                return;

            aOleDbSql.Close();
            aOleDbSql = null;
        }

        /// <summary>
        /// Dispose only delegates to Close, so a disposed instance behaves like a closed one.
        /// </summary>
        public void Dispose()
        {
            this.Close();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Schreibt Versandeinheit
        /// möglichst immer mit WriteSA30(strPosIDLaden, strPosIDEntladen, iPackAnz, strPackArt, strMengeneinheit, iStatusVorgeladen, lfDPBestellIndex);verwenden
        /// </summary>
        public static void WriteSA30(string strArtikelNummer, string strArtikelName, string strDummyAuNr, string strPosIDLaden, string strPosIDEntladen, int iStatusVorgeladen, int iPackAnz, string strPackArt,  string gebEinheit, string strMengeneinheit, int iSperrKz, int iZuordnungArt, string strStatusKommentar, string strBarcodeGestell)
        {
            // dGebLA carries the container quantity sent as field 39, and it stays 0 in the last
            // branch. In the first two branches the count moves into dGebLA and the pack count
            // becomes 1. For example, iPackAnz 5 with strMengeneinheit equal to gebEinheit gives
            // dGebLA 5 and iPackAnz 1.
            double dGebLA = 0;
            string strEmpty = "";

            if (gebEinheit == WkIsoMasseinheit.KGM)
            {
                dGebLA = WkIsoMasseinheit.ConvertKGM(iPackAnz, gebEinheit);
                iPackAnz = 1;
            }
            else if (strMengeneinheit == gebEinheit)
            {                    
                dGebLA = iPackAnz;
                iPackAnz = 1;
            }
            else
            {
                gebEinheit = strPackArt;
            }

            // Field positions in the record are fixed by the tab count, so adding or removing a
            // tab shifts every later field. Arguments 0 to 37 fill the first tab-separated fields
            // in order. Argument 38 (the rack barcode) and arguments 39 and 40 follow after runs
            // of empty fields. The article number is sent twice, as fields 8 and 36. The comma in
            // dGebLA is replaced with a dot, so 2,5 under a comma culture is sent as 2.5.
            string strmsg = string.Format(global::CWKLNG.NOWKT("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t{13}\t{14}\t{15}\t{16}\t{17}\t{18}\t{19}\t{20}\t{21}\t{22}\t{23}\t{24}\t{25}\t{26}\t{27}\t{28}\t{29}\t{30}\t{31}\t{32}\t{33}\t{34}\t{35}\t{36}\t{37}") +
            global::CWKLNG.NOWKT("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t{38}\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t{39}\t{40}"),
                CBcSetup.Instance.m_strBCID, strDummyAuNr, strPosIDLaden, strPosIDEntladen, "", iPackAnz, strPackArt, strEmpty, strArtikelNummer, 0, global::CWKLNG.NOWKT("0"), global::CWKLNG.NOWKT("0"), strEmpty, strEmpty, strEmpty, strEmpty, global::CWKLNG.NOWKT("0"),
                strEmpty, strEmpty, strEmpty, strEmpty, strEmpty, iStatusVorgeladen, strEmpty, strEmpty, 0, global::CWKLNG.NOWKT("0"),
                global::CWKLNG.NOWKT("0"), global::CWKLNG.NOWKT("0"), global::CWKLNG.NOWKT("0"), global::CWKLNG.NOWKT("0"), 0,
                strEmpty, strEmpty, strEmpty, strEmpty, strArtikelNummer, strArtikelName, strBarcodeGestell, dGebLA.ToString().Replace(',', '.'), strMengeneinheit);
            // The record is processed as message type 30, with tab as the field separator.
            PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(30, strmsg, '\t');

            // The status update is keyed by the same dummy order number that was written into the
            // message.
            TourenUtils.UpdateVEStatus(strDummyAuNr, iStatusVorgeladen, true, iZuordnungArt, strStatusKommentar, false, iSperrKz);

        }

        /// <summary>
        /// Instance overload that supplies the article number, first article name, assignment kind
        /// and status comment from the loaded row. It calls the static overload with those values.
        /// </summary>
        public void WriteSA30(string strPosIDLaden, string strPosIDEntladen, int iPackAnz, string strPackArt, string gebEinheit, string strMengeneinheit, int iStatusVorgeladen, int lfNr, int iSperrKz, string strBarcodeGestell)
        {
            //Dummyauftragsnummer
            string strDummyAuNr = StringUtils.Substring(this.strVEID, 0, this.strVEID.LastIndexOf('-') + 1) + lfNr.ToString();

            WriteSA30(strArtikelNummer, strArtikelName1, strDummyAuNr, strPosIDLaden, strPosIDEntladen, iStatusVorgeladen, iPackAnz, strPackArt, gebEinheit, strMengeneinheit, iSperrKz, iZuordnungArt, strStatusKommentar, strBarcodeGestell);
        }

        /// <summary>
        /// Returns false only when no cursor is open. Otherwise it copies every column of the
        /// current row into the fields and returns true.
        /// </summary>
        private bool Load()
        {
            if (aOleDbSql == null)
                return false;
            
            // A fresh handler is loaded from setup for every row, so the resource properties
            // reflect the setup at the time of the last Load.
            ressourcenIst = new TourRessourcenHandler();
            ressourcenIst.LoadIstFromSetUp();

            strVEID = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ID"));
            strZeichen = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ZEICHEN_NR"));
            strBarcode = aOleDbSql.GetString(CWKLNG.NOWKT("VE_BARCODE"));
            dSumGewicht = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_GEWICHT"));
            dSumVolumen = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_VOLUMEN"));
            dLademeter = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_LADEMETER"));
            this.iStatusLaden = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_LADEN_STATUS"));
            this.strLadenBem = aOleDbSql.GetString(CWKLNG.NOWKT("VE_LADEN_BEMERKUNG"));
            // The cursor's date value is cast to COleDateTime. The same cast is used for the
            // unloading time below.
            odtZeitLaden = (COleDateTime)aOleDbSql.GetDateTime(CWKLNG.NOWKT("VE_LADEN_ZEIT"));
            this.iStatusEntladen = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"));
            this.strEntladenBem = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ENTLADEN_BEMERKUNG"));
            odtZeitEntl = (COleDateTime)aOleDbSql.GetDateTime(CWKLNG.NOWKT("VE_ENTLADEN_ZEIT"));
            strStatusKommentar = aOleDbSql.GetString(CWKLNG.NOWKT("VE_STATUS_KOMMENTAR"));

            strLSNr = aOleDbSql.GetString(CWKLNG.NOWKT("VE_LSNR"));
            strOrgAuNr = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ORGAUNR"));
            strWarenBez = aOleDbSql.GetString(CWKLNG.NOWKT("VE_WAREN_BEZEICHNUNG"));
            iStatusVorgeladen = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_STATUS_VORGELADEN"));
            strEinheit = aOleDbSql.GetString(CWKLNG.NOWKT("VE_RUECKERFASSUNG_EINHEIT"));
            strProdukt = aOleDbSql.GetString(CWKLNG.NOWKT("VE_PRODUKT"));
            iTankkapazitaet = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_TANK_KAPAZITAET"));
            iFeiertagBelieferung = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_TANK_FEIERTAG_BELIEFERUNG"));
            iNotbelieferung = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_TANK_NOT_BELIEFERUNG"));
            strFuellstandEinheit = aOleDbSql.GetString(CWKLNG.NOWKT("VE_TANK_FUELLSTAND_EINHEIT"));
            dFaktorMessuhrFuellstand = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TANK_FKT_MESSUHR_FUELLSTAND"));
            dFaktorMengeFuellstand = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TANK_FKT_MENGE_FUELLSTAND"));
            dProzentUebertankung = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TANK_PROZENT_UEBERTANKUNG"));
            strBemerkung1 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_MAIL1"));
            strBemerkung2 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_MAIL2"));
            strBemerkung3 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_MAIL3"));
            strBemerkung4 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_MAIL4"));
            strBemerkung5 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_MAIL5"));
            this.iZuordnungArt = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_ZUORDNUNG_ART"));
            strArtikelNummer = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR"));
            strArtikelName1 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_1"));
            strArtikelName2 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_2"));
            strArtikelName3 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_3"));
            strArtikelName4 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_4"));
            strArtikelName5 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_5"));
            strGGVSNummer = aOleDbSql.GetString(CWKLNG.NOWKT("VE_GGVS_NR"));
            strGGVSBezeichnung1 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_GGVS_BEZEICHNUNG_1"));
            strGGVSBezeichnung2 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_GGVS_BEZEICHNUNG_2"));
            strBarcodeGestell = aOleDbSql.GetString(CWKLNG.NOWKT("VE_BARCODE_GESTELL"));
            strBestellNr = aOleDbSql.GetString(CWKLNG.NOWKT("VE_BESTELL_NR")); 					 	// Bestellnummer
            dFktKG2CBM = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_FKT_KG_2_CBM")); 							// Faktor Umrechnung KG=>CBM
            dFktKG2LTR = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_FKT_KG_2_LTR")); 							// Faktor Umrechnung KG=>LTR
            iRestlaufzeitTage = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_RESTLAUFZEIT"));// Haltbarkeit in Tagen
            strRechKdName = aOleDbSql.GetString(CWKLNG.NOWKT("VE_RKD_NAME")); 							// Name für Rechnungsempfänger
            strRechKdName2 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_RKD_NAME2")); 						// Name2 für Rechnungsempfänger
            strRechKdStrasse = aOleDbSql.GetString(CWKLNG.NOWKT("VE_RKD_STRASSE")); 					// Strasse Rechnungsempfänger
            strRechKdLand = aOleDbSql.GetString(CWKLNG.NOWKT("VE_RKD_LAND")); 							// Landkennzeichen Rechnungsempfänger
            strRechKdPLZ = aOleDbSql.GetString(CWKLNG.NOWKT("VE_RKD_PLZ")); 							// PLZ Rechnungsempfänger
            strRechKdOrt = aOleDbSql.GetString(CWKLNG.NOWKT("VE_RKD_ORT")); 						// Ort Rechnungsempfänger
            dTM1 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_1")); 										// Temperatur im Transportmittelfach 1
            dTM2 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_2")); 										// Temperatur im Transportmittelfach 2
            dTM3 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_3")); 										// Temperatur im Transportmittelfach 3
            dTM4 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_4")); 										// Temperatur im Transportmittelfach 4
            dTM5 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_5")); 										// Temperatur im Transportmittelfach 5
            dTM6 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_6")); 										// Temperatur im Transportmittelfach 6
            dTM7 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_7")); 										// Temperatur im Transportmittelfach 7
            dTM8 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_8")); 										// Temperatur im Transportmittelfach 8
            dTM9 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_9")); 										// Temperatur im Transportmittelfach 9
            dTM10 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_10")); 										// Temperatur im Transportmittelfach 10
            strTourPosEntladen = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ID_TOURPOS_ENTLADEN")); 			// Tourposition Entladen
            iSperrKz = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_SPERRKZ")); 									// Sperrkennzeichen Artikel
            strPackArt = aOleDbSql.GetString(CWKLNG.NOWKT("VE_PACK_ART")); 							// Packart
            // The pack count is read as an integer into the double dLiefermenge.
            dLiefermenge = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_PACK_ANZ")); 								// Anzahl in Packart (=Liefermenge)
            this.iGebindeAnz = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_GEBINDE_ANZ")); 							// Anzahl in Gebinde
            strGebEinheit = aOleDbSql.GetString(CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")); 						// Gebindeeinheit

            // When the pack count is 0 and the container count is positive, the delivery quantity
            // falls back to the container count. For example, VE_PACK_ANZ 0 and VE_GEBINDE_ANZ 12
            // give dLiefermenge 12.
            if ((dLiefermenge == 0) && (this.iGebindeAnz > 0))
            {
                dLiefermenge = this.iGebindeAnz;
            }

            // These three columns feed the resource fields. iMwHg is the key the resource
            // properties pass to the handler.
            this.iRessourceTyp = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_TOUR_RESSOURCE_TYP"));
            this.strRessourceNr = aOleDbSql.GetString(CWKLNG.NOWKT("VE_TOUR_RESSOURCE_NR"));
            this.iMwHg = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_MW_HG"));
            return true;
        }

        /// <summary>
        /// Resets the same defaults that the field initializers already set, including the factors
        /// of 1 and the resource type of -1. Both date fields start as default COleDateTime values.
        /// </summary>
        public VE_LADEN_DATA()
        {
            strBarcode = "";
            dLiefermenge = 0;
            dLiefermengeKG = 0;
            dLiefermengeCBM = 0;
            dLiefermengeLTR = 0;
            iTankkapazitaet = 0;
            dFaktorMessuhrFuellstand = 0;
            dFaktorMengeFuellstand = 0;
            dProzentUebertankung = 0;
            iTankfuellstandProzent = 0;
            iDruckVorBetankung = 0;
            iDruckNachBetankung = 0;
            dFuellstandProzentVorBetankung = 0;
            iFeiertagBelieferung = 0;
            iNotbelieferung = 0;
            iZuordnungArt = 0;
            dFktKG2CBM = 1;
            dFktKG2LTR = 1;
            iRestlaufzeitTage = 0;
            dTM1 = 0;
            dTM2 = 0;
            dTM3 = 0;
            dTM4 = 0;
            dTM5 = 0;
            dTM6 = 0;
            dTM7 = 0;
            dTM8 = 0;
            dTM9 = 0;
            dTM10 = 0;
            odtZeitEntl = new COleDateTime();
            odtZeitLaden = new COleDateTime();
            this.iSperrKz = 0;
            this.strGebEinheit = "";

            this.iRessourceTyp = -1;
            this.strRessourceNr = "";            
        }

        /// <summary>
        /// Joins the ten compartment temperatures in order, separated by ';', with no separator
        /// after the tenth. The delim argument does not affect the result. With dTM1 = 4.7 and all
        /// others 0, the result is "4;-1;-1;-1;-1;-1;-1;-1;-1;-1".
        /// </summary>
        public string GetStrTHM(string delim)
        {
            StringBuilder strBdr = new StringBuilder();
            Append(dTM1, strBdr, true);
            Append(dTM2, strBdr, true);
            Append(dTM3, strBdr, true);
            Append(dTM4, strBdr, true);
            Append(dTM5, strBdr, true);
            Append(dTM6, strBdr, true);
            Append(dTM7, strBdr, true);
            Append(dTM8, strBdr, true);
            Append(dTM9, strBdr, true);
            Append(dTM10, strBdr, false);

            return strBdr.ToString();
        }

        private void Append(double dTM, StringBuilder b, bool withDelim)
        {
            // Exactly 0 becomes -1, and any other value is truncated toward zero by the int cast.
            // So 4.7 gives 4, -2.9 gives -2, and 0.5 gives 0, which keeps 0 distinct from the -1
            // that marks an unset value.
            int tmp = (int)((dTM == 0) ? (-1) : dTM);
            b.Append(tmp.ToString());
            if (withDelim)
            {
                b.Append(';');
            }
        }

        /// <summary>
        /// Returns 0 until a row has been loaded. After that, the handler maps the row's iMwHg to a
        /// type.
        /// </summary>
        public int RessourcenTyp
        {
            get
            {
                if (this.ressourcenIst == null)
                {
                    return 0;
                }
                return this.ressourcenIst.GetRessourcenTyp(this.iMwHg);
            }
        }

        /// <summary>
        /// Returns an empty string until a row has been loaded. After that, it resolves the type
        /// from iMwHg and asks the handler for the number that belongs to that type.
        /// </summary>
        public string RessourcenNummer
        {
            get
            {
                if (this.ressourcenIst == null)
                {
                    return string.Empty;
                }
                return this.ressourcenIst.GetRessourcenNummer(this.ressourcenIst.GetRessourcenTyp(this.iMwHg));
            }
        }


    }


}
