/*
 * Reads the Versandeinheit rows assigned to an unloading tour position, exposes the current row as
 * public fields, and writes SA30 messages plus status updates for units. Create runs the query,
 * keeps the open cursor inside the returned object and loads the first row. Next and GetAt move
 * that cursor and reload every field, and Close or Dispose releases it. Each load also rebuilds a
 * TourRessourcenHandler from setup, which RessourcenTyp and RessourcenNummer query with iMwHg.
 * WriteSA30 builds a tab-separated record, hands it to PrabordDB's message processing and then
 * updates the matching Versandeinheit row.
 */
using System;
using System.Data;
using WkDbInterface;
using JalreRio;

namespace BusinessLogik
{
    using CWKLNG = PrabordDB.CWKLNG;

    public class VE_ENTLADEN_DATA : IDisposable
    {
        /// <summary>
        /// This object owns the cursor from Create until Close. A null value means there is no open
        /// result set, and Next and GetAt then throw.
        /// </summary>
        CDbCursorSql aOleDbSql = null;
        /// <summary>
        /// Rebuilt on every Load, so it always belongs to the row most recently loaded.
        /// </summary>
        private TourRessourcenHandler ressourcenIst;

        public string strVEID;
        public string strZeichen;
        public int iStatusEntladen;
        public int iStatusLaden;
        public double dSumGewicht;
        public double dSumVolumen;
        public double dLademeter;
        public string strEntladenBem;
        public string strLadenBem;
        public COleDateTime odtZeitEntl;
        public COleDateTime odtZeitLaden;
        public string strBarcode;
        public string strStatusKommentar;
        public string strLSNr;
        public string strHinweisEntl;

        public double dInkassoErhalten;

        public string strOrgAuNr;
        public string strPackArt;
        public string strWarenBez;
        /// <summary>
        /// Load never sets the three delivery quantities, so they keep the constructor's zeros
        /// unless a caller assigns them.
        /// </summary>
        public double dLiefermengeKG;
        public double dLiefermengeCBM;
        public double dLiefermengeLTR;
        public string strEinheit;
        public string strProdukt;

        public string strFuellstandEinheit;
        public int iTankkapazitaet;
        public double dFaktorMessuhrFuellstand;
        public double dFaktorMengeFuellstand;
        public double dProzentUebertankung;
        /// <summary>
        /// Load never sets the fill percentage, the two pressures or the fill level before
        /// refuelling either, so they also stay at zero until a caller sets them.
        /// </summary>
        public int iTankfuellstandProzent;
        public int iDruckVorBetankung;
        public int iDruckNachBetankung;
        public double dFuellstandProzentVorBetankung;
        public int iFeiertagBelieferung;
        public int iNotbelieferung;
        public int iZuordnungArt;

        public string strBemerkung1;
        public string strBemerkung2;
        public string strBemerkung3;
        public string strBemerkung4;
        public string strBemerkung5;

        public string strArtikelNummer;
        public string strArtikelName1;
        public string strArtikelName2;
        public string strArtikelName3;
        public string strArtikelName4;
        public string strArtikelName5;
        public string strGGVSNummer;
        public string strGGVSBezeichnung1;
        public string strGGVSBezeichnung2;
        public string strBestellNr;
        public double dFktKG2CBM;
        public double dFktKG2LTR;
        public int iRestlaufzeitTage;

        public string strRechKdName;
        public string strRechKdName2;
        public string strRechKdStrasse;
        public string strRechKdLand;
        public string strRechKdPLZ;
        public string strRechKdOrt;
        /// <summary>
        /// Load never reads this field, so it stays null unless a caller assigns it.
        /// </summary>
        public string strRechKdGebiet;
        public string strBarcodeGestell;

        /// <summary>
        /// Ten values read from VE_TM_1 to VE_TM_10; GetStrTHM turns them into a single string.
        /// </summary>
        public double dTM1;
        public double dTM2;
        public double dTM3;
        public double dTM4;
        public double dTM5;
        public double dTM6;
        public double dTM7;
        public double dTM8;
        public double dTM9;
        public double dTM10;

        public int iPackAnz;
        public int iGebindeAnz;
        public string strLeergutVerkauf;
        public string strLeergutBasis;
        public int iSperrKz;
        public int iAnbruch;

        public string strGebEinheit;
        public int iMwHg;

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal. Null stays null,
        /// and string.Format then writes it as empty text, so the condition becomes a comparison
        /// with ''.
        /// </summary>
        private static string SqlText(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        /// <summary>
        /// Returns null and closes the cursor when no row matches. Otherwise the open cursor moves
        /// into the new object with the first row already loaded, and the caller must Close or
        /// Dispose it.
        /// </summary>
        public static VE_ENTLADEN_DATA Create(string strTourPosID)
        {
            CDbCursorSql aOleDbSql = new CDbCursorSql();
            string strSql = CWKLNG.NOWKT("SELECT * FROM Versandeinheit ");
            string strWhere = string.Format(CWKLNG.NOWKT("WHERE (VE_ID_TOURPOS_ENTLADEN = '{0}') "), SqlText(strTourPosID));
            strSql += strWhere;
            aOleDbSql.Open(strSql);
            // The cursor opened above is closed on this path.
            if (!aOleDbSql.MoveFirst())
            {
                aOleDbSql.Close();
                return null;
            }

            VE_ENTLADEN_DATA aDBDelData = new VE_ENTLADEN_DATA();
            // Ownership of the cursor passes here, which is why this method must not close it.
            aDBDelData.aOleDbSql = aOleDbSql;
            aDBDelData.Load();
            return aDBDelData;
        }

        /// <summary>
        /// Uses its own cursor, which the using block disposes on return, so it does not touch any
        /// object's open result set.
        /// </summary>
        public static int GetCount(string strTourPosID)
        {
            using (var aOleDbSql = new CDbCursorSql())
            {
                string strSql = string.Format(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Versandeinheit WHERE (VE_ID_TOURPOS_ENTLADEN = '{0}') "), SqlText(strTourPosID));
                aOleDbSql.Open(strSql);
                return aOleDbSql.GetInt(CWKLNG.NOWKT("ANZ"));
            }
        }

        /// <summary>
        /// Emits one SA30 record for a unit, then marks the Versandeinheit row whose VE_ID equals
        /// strDummyAuNr as unloaded with manual assignment.
        /// </summary>
        public static void WriteSA30(string strArtikelNummer, string strArtikelName, string strDummyAuNr,
                    string strPosIDLaden, string strPosIDEntladen, int iStatusVorgeladen, int iEntladenStatus,
                    double iMenge, string strPackArt, string gebEinheit, string strMengenEinheit, string strBarcodeGestell)
        {
            string strSql;
            string strSperrVon = "";

            int lfPackAnz;
            double lfGebindeAnz;

            // When the quantity unit equals the Gebinde unit, the quantity is the Gebinde count on
            // a single package: 12.5 gives pack count 1 and Gebinde 12.5. Otherwise the quantity
            // is the pack count, truncated to int: 3.7 gives 3 packs and Gebinde 0.
            if (strMengenEinheit == gebEinheit) 
            {
                lfPackAnz = 1;
                lfGebindeAnz = iMenge;
            }
            else
            {
                lfPackAnz = (int)iMenge;
                lfGebindeAnz = 0;
            }

            // The tab counts fix each field's position. Placeholders 0 to 37 fill consecutive
            // fields, then runs of empty fields come before {38} and before {39}, so adding or
            // dropping a tab shifts every later field. The 41 arguments map to the placeholders in
            // order, and strSperrVon fills five fields with empty text. lfGebindeAnz is formatted
            // with the current culture and any comma is swapped for a dot, so 12,5 is sent as
            // 12.5.
            string strText = string.Format(global::CWKLNG.NOWKT("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t{13}\t{14}\t{15}\t{16}\t{17}\t{18}\t{19}\t{20}\t{21}\t{22}\t{23}\t{24}\t{25}\t{26}\t{27}\t{28}\t{29}\t{30}\t{31}\t{32}\t{33}\t{34}\t{35}\t{36}\t{37}")
                                            + global::CWKLNG.NOWKT("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t{38}\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t{39}\t{40}"),
                                CBcSetup.Instance.m_strBCID,
                                strDummyAuNr, //Belegnr.
                                strPosIDLaden, //TourPos_ID_Laden                                
                                strPosIDEntladen, //TourPos_ID_Entladen
                                "", //FilialNR                                
                                lfPackAnz,//Pack_Anz_PACK                            
                                strPackArt,
                                //PackArt
                                "",//Filialnr
                                strArtikelNummer,//Artikelnr
                                0.0,//Menge
                                global::CWKLNG.NOWKT("0"),//Waageart
                                global::CWKLNG.NOWKT("0"),//FaktGewLadung
                                "", //Lot_Batch_MHD
                                "", //Serien_Batchnr
                                "",//Mech_MA_Name_1                            
                                "",//Mech_MA_Name_2    
                                global::CWKLNG.NOWKT("0"),
                                strSperrVon, 
                                strSperrVon, 
                                strSperrVon, 
                                strSperrVon,
                                strSperrVon,
                                iStatusVorgeladen,
                                "", //Pal_Code                   
                                "", //Gebindecode
                                    0,//Status_Entladen
                                    global::CWKLNG.NOWKT("0"),
                                    global::CWKLNG.NOWKT("0"),
                                    global::CWKLNG.NOWKT("0"),
                                    global::CWKLNG.NOWKT("0"),
                                    global::CWKLNG.NOWKT("0"),
                                    0,//AnbrXML 
                                "", //UrAufNr
                                "", //AufStatus 
                                "", //MySpecialColumn 
                                "",
                                strArtikelNummer,
                                strArtikelName,
                                strBarcodeGestell,
                                lfGebindeAnz.ToString().Replace(',','.'),
                                gebEinheit
                   );

            // The message is processed before the database update runs, so a failing update leaves
            // the message already handled.
            PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten((int)NACH_TYP.SA30, strText, '\t');

            // Sets VE_ENTLADEN_STATUS to the passed status and VE_ZUORDNUNG_ART to the manual
            // value, and clears the comment. The unload time comes from
            // CWkDbConnection.DATETIME_NOW, which is joined into the SQL text before formatting.
            strSql = string.Format(CWKLNG.NOWKT("UPDATE Versandeinheit SET VE_ENTLADEN_STATUS = {0}, VE_ZUORDNUNG_ART = {1}, VE_STATUS_KOMMENTAR = '{2}', VE_ENTLADEN_ZEIT = " + CWkDbConnection.DATETIME_NOW),
                                    iEntladenStatus, TOURVE_SCANBARCODE.ZUORD_MANUELL, "");
            // Both keys are escaped. The row is matched on the generated record number together
            // with the unloading tour position.
            strSql += string.Format(
                CWKLNG.NOWKT(" WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"),
                SqlText(strDummyAuNr), SqlText(strPosIDEntladen));

            using (var db = new CDbCursorSql())
            {
                db.SQLExecute(strSql);
            }
        }

        /// <summary>
        /// Builds the record number from this unit's strVEID and the loading position. It then
        /// delegates to the static overload with the loaded article number and the first article
        /// name.
        /// </summary>
        public void WriteSA30(string strPosIDLaden, string strPosIDEntladen, double iPackAnz, 
                                string strPackArt, int iStatusVorgeladen,
                              int iEntladenStatus, int lfNr, 
                              string gebEinheit, string strMengeneinheit, string strBarcodeGestell)
        {
            // The start is the index of the last '/' and the length runs to the last '-'. For
            // strVEID A/123-4 these are 1 and 4, giving /123 with the slash included.
            string auNr = StringUtils.Substring(strVEID, strVEID.LastIndexOf('/'), strVEID.LastIndexOf('-') - strVEID.LastIndexOf('/'));
            // With strPosIDLaden 77 and lfNr 2 this gives PR77/123-2. The static overload then
            // updates the Versandeinheit row whose VE_ID is this value.
            string strAuNr = global::CWKLNG.NOWKT("PR") + strPosIDLaden + auNr + global::CWKLNG.NOWKT("-") + lfNr.ToString();

            WriteSA30(strArtikelNummer, strArtikelName1, strAuNr, strPosIDLaden, strPosIDEntladen, 
                iStatusVorgeladen, iEntladenStatus, iPackAnz, strPackArt, gebEinheit, strMengeneinheit, strBarcodeGestell);
        }

        /// <summary>
        /// Advances the cursor and reloads every field. It returns false at the end of the rows,
        /// and the fields then keep the last row's values.
        /// </summary>
        public bool Next()
        {
            if (aOleDbSql == null)
                throw new WkException(LNG.DE(global::CWKLNG.WKT_(73429))); 

            if (!aOleDbSql.MoveNext())
                return false;

            return Load();
        }

        /// <summary>
        /// Jumps to row i and reloads. If the move fails, the fields keep their previous values.
        /// </summary>
        public bool GetAt(int i)
        {
            if (aOleDbSql == null)
                throw new WkException(LNG.DE(global::CWKLNG.WKT_(73429))); 

            if (!aOleDbSql.MoveToPosition(i))
                return false;
            return Load();
        }

        /// <summary>
        /// A second call returns at once because the field is reset to null. After this, Next and
        /// GetAt throw.
        /// </summary>
        public void Close()
        {
            if (aOleDbSql == null)
                return;
            aOleDbSql.Close();
            aOleDbSql = null;
        }

        /// <summary>
        /// Releases the cursor through Close, so a using block around Create's result frees it.
        /// </summary>
        public void Dispose()
        {
            Close();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Copies the current row into the fields and builds a new TourRessourcenHandler from setup
        /// on every call. It returns false only when there is no cursor.
        /// </summary>
        private bool Load()
        {
            if (aOleDbSql == null)
                return false;

            ressourcenIst = new TourRessourcenHandler();
            ressourcenIst.LoadIstFromSetUp();

            strVEID = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ID"));
            strZeichen = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ZEICHEN_NR"));
            strBarcode = aOleDbSql.GetString(CWKLNG.NOWKT("VE_BARCODE"));
            dSumGewicht = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_GEWICHT"));
            dSumVolumen = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_VOLUMEN"));
            dLademeter = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_LADEMETER"));
            iStatusLaden = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_LADEN_STATUS"));
            strLadenBem = aOleDbSql.GetString(CWKLNG.NOWKT("VE_LADEN_BEMERKUNG"));
            odtZeitLaden = aOleDbSql.GetDateTime(CWKLNG.NOWKT("VE_LADEN_ZEIT"));
            iStatusEntladen = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"));
            strEntladenBem = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ENTLADEN_BEMERKUNG"));
            odtZeitEntl = aOleDbSql.GetDateTime(CWKLNG.NOWKT("VE_ENTLADEN_ZEIT"));
            strStatusKommentar = aOleDbSql.GetString(CWKLNG.NOWKT("VE_STATUS_KOMMENTAR"));
            strLSNr = aOleDbSql.GetString(CWKLNG.NOWKT("VE_LSNR"));
            strOrgAuNr = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ORGAUNR"));

            strHinweisEntl = aOleDbSql.GetString(CWKLNG.NOWKT("VE_HINWEIS_ENTLADEN"));
            strPackArt = aOleDbSql.GetString(CWKLNG.NOWKT("VE_PACK_ART"));
            strWarenBez = aOleDbSql.GetString(CWKLNG.NOWKT("VE_WAREN_BEZEICHNUNG"));

            strEinheit = aOleDbSql.GetString(CWKLNG.NOWKT("VE_RUECKERFASSUNG_EINHEIT"));
            strProdukt = aOleDbSql.GetString(CWKLNG.NOWKT("VE_PRODUKT"));
            //////////////////////////////////////////////////////////////////
            // Tankdaten
            iTankkapazitaet = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_TANK_KAPAZITAET"));
            iFeiertagBelieferung = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_TANK_FEIERTAG_BELIEFERUNG"));
            iNotbelieferung = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_TANK_NOT_BELIEFERUNG"));
            strFuellstandEinheit = aOleDbSql.GetString(CWKLNG.NOWKT("VE_TANK_FUELLSTAND_EINHEIT"));
            dFaktorMessuhrFuellstand = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TANK_FKT_MESSUHR_FUELLSTAND"));
            dFaktorMengeFuellstand = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TANK_FKT_MENGE_FUELLSTAND"));
            dProzentUebertankung = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TANK_PROZENT_UEBERTANKUNG"));
            //////////////////////////////////////////////////////////////////
            // Bemerkungen (MAIL1-5)
            strBemerkung1 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_MAIL1"));
            strBemerkung2 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_MAIL2"));
            strBemerkung3 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_MAIL3"));
            strBemerkung4 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_MAIL4"));
            strBemerkung5 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_MAIL5"));
            //////////////////////////////////////////////////////////////////
            iZuordnungArt = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_ZUORDNUNG_ART"));
            //////////////////////////////////////////////////////////////////
            strArtikelNummer = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR"));
            // Article names 1 to 3 and both GGVS descriptions go through StammdatenUebersetzung,
            // keyed by the article number. Names 4 and 5 and all other columns are stored as read.
            strArtikelName1 = PrabordBasePage.StammdatenUebersetzung((int)NICHTUEBERSETZE.ARTIKEL_NAME_1, aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR")), aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_1")));
            strArtikelName2 = PrabordBasePage.StammdatenUebersetzung((int)NICHTUEBERSETZE.ARTIKEL_NAME_2, aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR")), aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_2")));
            strArtikelName3 = PrabordBasePage.StammdatenUebersetzung((int)NICHTUEBERSETZE.ARTIKEL_NAME_3, aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR")), aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_3")));
            strArtikelName4 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_4"));
            strArtikelName5 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_5"));
            strGGVSNummer = aOleDbSql.GetString(CWKLNG.NOWKT("VE_GGVS_NR"));
            strGGVSBezeichnung1 = PrabordBasePage.StammdatenUebersetzung((int)NICHTUEBERSETZE.ARTIKEL_GGVS_BEZEICHNUNG_1, aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR")), aOleDbSql.GetString(CWKLNG.NOWKT("VE_GGVS_BEZEICHNUNG_1")));
            strGGVSBezeichnung2 = PrabordBasePage.StammdatenUebersetzung((int)NICHTUEBERSETZE.ARTIKEL_GGVS_BEZEICHNUNG_2, aOleDbSql.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR")), aOleDbSql.GetString(CWKLNG.NOWKT("VE_GGVS_BEZEICHNUNG_2")));
            strBestellNr = aOleDbSql.GetString(CWKLNG.NOWKT("VE_BESTELL_NR"));
            dFktKG2CBM = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_FKT_KG_2_CBM"));
            dFktKG2LTR = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_FKT_KG_2_LTR"));
            iRestlaufzeitTage = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_RESTLAUFZEIT"));
            //////////////////////////////////////////////////////////////////
            strRechKdName = aOleDbSql.GetString(CWKLNG.NOWKT("VE_RKD_NAME"));
            strRechKdName2 = aOleDbSql.GetString(CWKLNG.NOWKT("VE_RKD_NAME2"));
            strRechKdStrasse = aOleDbSql.GetString(CWKLNG.NOWKT("VE_RKD_STRASSE"));
            strRechKdLand = aOleDbSql.GetString(CWKLNG.NOWKT("VE_RKD_LAND"));
            strRechKdPLZ = aOleDbSql.GetString(CWKLNG.NOWKT("VE_RKD_PLZ"));
            strRechKdOrt = aOleDbSql.GetString(CWKLNG.NOWKT("VE_RKD_ORT"));            
            dTM1 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_1"));
            dTM2 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_2"));
            dTM3 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_3"));
            dTM4 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_4"));
            dTM5 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_5"));
            dTM6 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_6"));
            dTM7 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_7"));
            dTM8 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_8"));
            dTM9 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_9"));
            dTM10 = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_TM_10"));
            strBarcodeGestell = aOleDbSql.GetString(CWKLNG.NOWKT("VE_BARCODE_GESTELL"));
            //////////////////////////////////////////////////////////////////
            dInkassoErhalten = aOleDbSql.GetDouble(CWKLNG.NOWKT("VE_INKASSO_ERHALTEN"));
            iPackAnz = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_PACK_ANZ"));
            iGebindeAnz = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_GEBINDE_ANZ"));
            strLeergutVerkauf = aOleDbSql.GetString(CWKLNG.NOWKT("VE_LEERGUT_VERKAUF"));
            strLeergutBasis = aOleDbSql.GetString(CWKLNG.NOWKT("VE_LEERGUT_BASIS"));
            iSperrKz = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_SPERRKZ"));
            iAnbruch = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_ANBRUCH"));
            strGebEinheit = aOleDbSql.GetString(CWKLNG.NOWKT("VE_GEBINDE_EINHEIT"));
            iMwHg = aOleDbSql.GetInt(CWKLNG.NOWKT("VE_MW_HG"));

            return true;
        }

        /// <summary>
        /// Private, so instances only come from Create. The factors start at 1.0 and both times
        /// start as new COleDateTime values.
        /// </summary>
        private VE_ENTLADEN_DATA()
        {
            strBarcodeGestell = "";
            dInkassoErhalten = 0.0;
            dLiefermengeKG = 0.0;
            dLiefermengeCBM = 0.0;
            dLiefermengeLTR = 0.0;
            // Tankdaten
            iTankkapazitaet = 0;
            dFaktorMessuhrFuellstand = 0.0;
            dFaktorMengeFuellstand = 0.0;
            dProzentUebertankung = 0.0;
            iTankfuellstandProzent = 0;
            iDruckVorBetankung = 0;
            iDruckNachBetankung = 0;
            dFuellstandProzentVorBetankung = 0.0;
            iFeiertagBelieferung = 0;
            iNotbelieferung = 0;

            iZuordnungArt = 0;

            dFktKG2CBM = 1.0;
            dFktKG2LTR = 1.0;
            iRestlaufzeitTage = 0;

            dTM1 = 0.0;
            dTM2 = 0.0;
            dTM3 = 0.0;
            dTM4 = 0.0;
            dTM5 = 0.0;
            dTM6 = 0.0;
            dTM7 = 0.0;
            dTM8 = 0.0;
            dTM9 = 0.0;
            dTM10 = 0.0;

            iSperrKz = 0;

            odtZeitEntl = new COleDateTime();
            odtZeitLaden = new COleDateTime();

            strGebEinheit = "";
        }

        /// <summary>
        /// Joins dTM1 to dTM10 with ';' and no trailing separator. For example, dTM1 = 3.9 with the
        /// rest 0 gives 3;-1;-1;-1;-1;-1;-1;-1;-1;-1.
        /// </summary>
        public string GetStrTHM(string delim)
        {
            System.Text.StringBuilder aThmStr = new System.Text.StringBuilder();
            Append(dTM1, aThmStr, true);
            Append(dTM2, aThmStr, true);
            Append(dTM3, aThmStr, true);
            Append(dTM4, aThmStr, true);
            Append(dTM5, aThmStr, true);
            Append(dTM6, aThmStr, true);
            Append(dTM7, aThmStr, true);
            Append(dTM8, aThmStr, true);
            Append(dTM9, aThmStr, true);
            Append(dTM10, aThmStr, false);
            return aThmStr.ToString();
        }

        private void Append(double dTM, System.Text.StringBuilder b, bool withDelim)
        {
            // Only an exact 0.0 becomes -1. Any other value is truncated toward zero, so 0.4 gives
            // 0 and -2.7 gives -2.
            int iTran = (dTM == 0.0) ? -1 : (int)dTM;
            b.Append(iTran.ToString());
            if (withDelim)
                b.Append(';');
        }

        /// <summary>
        /// Returns 0 when no handler exists; otherwise the handler maps iMwHg to a resource type.
        /// </summary>
        public int RessourcenTyp
        {
            get
            {
                if (ressourcenIst == null)
                    return 0;

                return ressourcenIst.GetRessourcenTyp(iMwHg);
            }
        }

        /// <summary>
        /// Finds the type the same way as RessourcenTyp, then asks the handler for the number of
        /// that type. Returns empty text when no handler exists.
        /// </summary>
        public string RessourcenNummer
        {
            get
            {
                if (ressourcenIst == null)
                    return string.Empty;

                return ressourcenIst.GetRessourcenNummer(ressourcenIst.GetRessourcenTyp(iMwHg));
            }
        }
    }
}
