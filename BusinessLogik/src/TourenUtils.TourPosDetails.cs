/*
 * Static helpers of TourenUtils that read tour, tour-position, shipping-unit, location, article
 * and vehicle records from the local SQL database. Almost every lookup opens a CDbCursorSql in a
 * using block and builds its query with string.Format, passing each value through SqlText. It then
 * reads only the first row, or returns a default of 0, "" or null when no row matches. A few
 * helpers read the same "GasRueckerfassen" setting to pick hard-coded sender addresses or
 * tour-position icons. The mileage helpers keep manual and automatic km values in separate
 * ResidentParameters contexts, and GetSystemInfo assembles a multi-line about text from settings,
 * the OS adapter and the database.
 */
using System;

using WkBase;
using JalreRio;


namespace BusinessLogik
{
    public partial class TourenUtils
    {
    //----------------------------------------------------------------------------------------------
    public static bool AktiveTourAbbrechen()
    {
        // Cancels the tour whose ID is held in the CBcSetup singleton by passing it to
        // TourAbbrechen, and returns that call's result unchanged.
        return TourAbbrechen( CBcSetup.Instance.m_strTourID);
    }
    //----------------------------------------------------------------------------------------------
    //---- statische Schnittstellenfunktionen -----------------------------------
    //
    //----------------------------------------------------------------------------------------------
    public static void GetTrackingKennz(string strTourPosID, bool bLaden, ref int iKennzBarcodeAufnahme, ref int iKennzTracking)
    {
        // Both outputs are reset first, so a tour position with no matching shipping unit leaves
        // them at 0 rather than at the caller's previous values.
        iKennzBarcodeAufnahme = 0;
        iKennzTracking = 0;

        using (CDbCursorSql dbCursor = new CDbCursorSql())
        {
            string strSqlQuery;
            // bLaden chooses the foreign-key column: true matches shipping units whose loading
            // tour position is strTourPosID, false matches those whose unloading tour position is
            // it.
            if (bLaden)
                strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_KENNZ_BARCODE_AUFNAHME, VE_KENNZ_TRACKING FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' "), SqlText(strTourPosID));
            else
                strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_KENNZ_BARCODE_AUFNAHME, VE_KENNZ_TRACKING FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' "), SqlText(strTourPosID));

            dbCursor.Open(strSqlQuery);
            // Only the first row is read, so if several shipping units share the tour position,
            // the flags come from whichever row the cursor delivers first.
            if (dbCursor.MoveFirst())
            {
                iKennzBarcodeAufnahme = dbCursor.GetInt(PrabordDB.CWKLNG.NOWKT("VE_KENNZ_BARCODE_AUFNAHME"));
                iKennzTracking = dbCursor.GetInt(PrabordDB.CWKLNG.NOWKT("VE_KENNZ_TRACKING"));
            }
        }//end-using
    }
    //----------------------------------------------------------------------------------------------
    public static int GetStatusVorgeladen(string strVEID, string strTourPosID)
    {
        // Stays 0 when no shipping unit matches both the unit ID and the loading tour position.
        int iStatus = 0;

        using (CDbCursorSql dbCursor = new CDbCursorSql())
        {
            // Only the loading column is checked, so a unit linked to strTourPosID solely as its
            // unloading position yields 0.
            string strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_STATUS_VORGELADEN FROM Versandeinheit WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}' "), SqlText(strVEID), SqlText(strTourPosID));
            dbCursor.Open(strSqlQuery);
            if (dbCursor.MoveFirst())
            {
                iStatus = dbCursor.GetInt(PrabordDB.CWKLNG.NOWKT("VE_STATUS_VORGELADEN"));
            }
        }//end-using
        return iStatus;
    }
    //----------------------------------------------------------------------------------------------
    public static string GetFirstOrderID(string strTourPosID, bool bLaden)
    {
        // Returned as "" when no shipping unit is linked to the tour position.
        string strVEID = "";

        using (CDbCursorSql dbCursor = new CDbCursorSql())
        {
            // The query is built from a fixed prefix plus a condition picked by bLaden, as in
            // GetTrackingKennz. With no ORDER BY, "first" is whichever row the cursor returns
            // first.
            string strSqlQuery = PrabordDB.CWKLNG.NOWKT("SELECT VE_ID FROM Versandeinheit WHERE ");
            string strSqlQueryPos;
            if (bLaden)
                strSqlQueryPos = string.Format(PrabordDB.CWKLNG.NOWKT("VE_ID_TOURPOS_LADEN = '{0}' "), SqlText(strTourPosID));
            else
                strSqlQueryPos = string.Format(PrabordDB.CWKLNG.NOWKT("VE_ID_TOURPOS_ENTLADEN = '{0}' "), SqlText(strTourPosID));

            strSqlQuery += strSqlQueryPos ;

            dbCursor.Open(strSqlQuery);
            if (dbCursor.MoveFirst())
                strVEID = dbCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_ID"));
        }//end-using
        return strVEID;
    }
    //----------------------------------------------------------------------------------------------
    public static string GetTourIDIntern(string strTourID)
    {
        // Reads the internal tour ID from the tour header. The result is "" when the tour ID has
        // no header row.
        string strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOUR_ID_INTERN FROM Tourkopf WHERE TOUR_ID = '{0}'"), SqlText(strTourID));

        string strTourIDIntern = "";
        using (CDbCursorSql dbCursor = new CDbCursorSql())
        {
            dbCursor.Open(strSqlQuery);
            if (dbCursor.MoveFirst())
            {
                strTourIDIntern = dbCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_ID_INTERN"));
            }
        }
        return strTourIDIntern;
    }
    //----------------------------------------------------------------------------------------------
    public static string GetQuelleNrLetzteTour(string strTourID)
    {
        // Same pattern as GetTourIDIntern, for the source number of the last tour, with "" as the
        // default.
        string strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOUR_QUELLE_NR_LETZTE_TOUR FROM Tourkopf WHERE TOUR_ID = '{0}'"), SqlText(strTourID));

        string strTour = "";
        using (CDbCursorSql dbCursor = new CDbCursorSql())
        {
            dbCursor.Open(strSqlQuery);
            if (dbCursor.MoveFirst())
            {
                strTour = dbCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_QUELLE_NR_LETZTE_TOUR"));
            }
        }
        return strTour;
    }
    //----------------------------------------------------------------------------------------------
    public static string GetTourSender(string strTourID)
    {
        // Stays "" when the tour has no header row. GetSenderAdresse relies on this through its
        // empty-string guard.
        string strSender = "";
        using (CDbCursorSql dbCursor = new CDbCursorSql())
        {
            string strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOUR_SENDER FROM Tourkopf WHERE TOUR_ID  = '{0}'"), SqlText(strTourID));
            dbCursor.Open(strSqlQuery);
            if (dbCursor.MoveFirst())
            {
                strSender = dbCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_SENDER"));
                // Trailing blanks are cut and the value is upper-cased, so callers can compare it
                // against upper-case codes. For example, "hu  " becomes "HU".
                strSender = strSender.TrimEnd().ToUpper();
            }
        }
        return strSender;
    }
    //----------------------------------------------------------------------------------------------
    public static void GetSenderAdresse(string strTourID, string strTourPosID, DB_KUNDEN_DATEN aDBKundenDaten)
    {
        // Field position 2 of the "GasRueckerfassen" setting chooses the matching mode: "9"
        // compares the whole sender code, and any other value compares only its first letter. In
        // both modes an unknown sender leaves aDBKundenDaten untouched, so the caller's existing
        // name, street, postcode and city stay as they were.
        if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("9"))
        {
            string strSender = GetTourSender(strTourID);

            // In the hydrogen flow the tour's own sender is ignored and SOLBETIX is forced.
            if (WASSERSTOFF_Ablauf())
                strSender = CWKLNG.NOWKT("SOLBETIX");

            // Exact, case-sensitive comparison against the trimmed, upper-cased sender from
            // GetTourSender. Only these four codes fill the address.
            if (strSender == CWKLNG.NOWKT("SOLBETIX"))
            {
                aDBKundenDaten.strName1 = CWKLNG.NOWKT("Gas Esempio S.p.A");
                aDBKundenDaten.strStrasse = CWKLNG.NOWKT("Via Esempio.1");
                aDBKundenDaten.strPLZ = CWKLNG.NOWKT("00100");
                aDBKundenDaten.strOrt = CWKLNG.NOWKT("Città Esempio");
            }
            else if (strSender == CWKLNG.NOWKT("CZ"))
            {
                aDBKundenDaten.strName1 = CWKLNG.NOWKT("Plyn Vzor spol. s r.o.");
                aDBKundenDaten.strStrasse = CWKLNG.NOWKT("Vzorová 1/1a");
                aDBKundenDaten.strPLZ = CWKLNG.NOWKT("100 00");
                aDBKundenDaten.strOrt = CWKLNG.NOWKT("Vzorové Město 1");
            }
            else if (strSender == CWKLNG.NOWKT("HU"))
            {
                aDBKundenDaten.strName1 = CWKLNG.NOWKT("Minta Gáz Kft.");
                aDBKundenDaten.strStrasse = CWKLNG.NOWKT("Minta u. 1.");
                aDBKundenDaten.strPLZ = CWKLNG.NOWKT("1000");
                aDBKundenDaten.strOrt = CWKLNG.NOWKT("Mintaváros");
            }
            else if (strSender == CWKLNG.NOWKT("RO"))
            {
                aDBKundenDaten.strName1 = CWKLNG.NOWKT("EXEMPLU GAZ SRL");
                aDBKundenDaten.strStrasse = CWKLNG.NOWKT("Strada Exemplu 1, sector 1");
                aDBKundenDaten.strPLZ = CWKLNG.NOWKT("000000");
                aDBKundenDaten.strOrt = CWKLNG.NOWKT("Oras Exemplu");
            }
        }
        else
        {
            // First-letter mode, used for every setting value other than "9".
            string strSender = GetTourSender(strTourID);
            // The empty check prevents Substring(0, 1) from throwing when the tour has no header
            // row or an empty sender.
            if (!string.IsNullOrEmpty(strSender))
            {
                // Only the first character decides. For example, "RXY" is reduced to "R" and takes
                // the second address block, which "O" shares.
                strSender = strSender.Substring(0, 1);
                if (strSender == CWKLNG.NOWKT("S"))
                {
                    aDBKundenDaten.strName1 = CWKLNG.NOWKT("GAS ESEMPIO S.P.A");
                    aDBKundenDaten.strStrasse = CWKLNG.NOWKT("Via Esempio 1");
                    aDBKundenDaten.strPLZ = CWKLNG.NOWKT("00100");
                    aDBKundenDaten.strOrt = CWKLNG.NOWKT("Città Esempio (XX)");
                }
                else if ((strSender == CWKLNG.NOWKT("R")) || (strSender == CWKLNG.NOWKT("O")))
                {
                    aDBKundenDaten.strName1 = CWKLNG.NOWKT("ALFA ESEMPIO S.R.L.");
                    aDBKundenDaten.strStrasse = CWKLNG.NOWKT("Via Esempio 2");
                    aDBKundenDaten.strPLZ = CWKLNG.NOWKT("00200");
                    aDBKundenDaten.strOrt = CWKLNG.NOWKT("Borgo Esempio (YY)");
                }
                else if (strSender == CWKLNG.NOWKT("M"))
                {
                    aDBKundenDaten.strName1 = CWKLNG.NOWKT("BETA ESEMPIO S.R.L.");
                    aDBKundenDaten.strStrasse = CWKLNG.NOWKT("Via Esempio 2");
                    aDBKundenDaten.strPLZ = CWKLNG.NOWKT("00200");
                    aDBKundenDaten.strOrt = CWKLNG.NOWKT("Borgo Esempio (YY)");
                }
            }
        }
    }
    //----------------------------------------------------------------------------------------------
    public static string GetTourPosIDFromQuelle(string strTourID)
    {
        // Stays "" when the tour has no matching positions, or when none of them has movement
        // data.
        string strTourPosID = "";

        using (CDbCursorSql dbCursor = new CDbCursorSql())
        {
            // Candidates are the tour's positions with status 5 and kind 'Q', listed from the
            // highest running number down.
            string strDefQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = '{0}'"), SqlText(strTourID));
            strDefQuery += PrabordDB.CWKLNG.NOWKT(" AND TOURPOS_STATUS = 5 AND TOURPOS_KD_ART = 'Q' ORDER BY TOURPOS_LFNR DESC");
            dbCursor.Open(strDefQuery);

            // Holds the latest departure found so far. Until a valid time is held, the next
            // position with movement data is accepted regardless of its own time.
            var odtKundeAbfahrtZeit = new JalreRio.COleDateTime();
            if (dbCursor.MoveFirst())
            {
                do
                {
                    var strQTourPosID = dbCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_ID"));

                    // Positions for which CTourBewegungsDaten returns null are skipped entirely.
                    var ptrBB = CTourBewegungsDaten.Instance.GET_TourPosDaten(strTourID, strQTourPosID);
                    if (ptrBB != null)
                    {
                        // While no valid departure is held, the candidate replaces the choice even
                        // if its own departure is invalid. A later candidate with a valid time can
                        // still take over on the next pass.
                        if (!JalreRio.COleDateTime.IsValid(odtKundeAbfahrtZeit, DateTime.MinValue))
                        {
                            odtKundeAbfahrtZeit = ptrBB.odtKundeAbfahrt;
                            strTourPosID = strQTourPosID;
                        }
                        else if (JalreRio.COleDateTime.IsValid(ptrBB.odtKundeAbfahrt, DateTime.MinValue))
                        {
                            // Strictly greater, so on equal departure times the earlier row, which
                            // has the higher running number, is kept. For example, rows 3 (10:00)
                            // and 2 (11:00) are read in that order and the result is row 2.
                            if (ptrBB.odtKundeAbfahrt.GetDateTime() > odtKundeAbfahrtZeit.GetDateTime())
                            {
                                odtKundeAbfahrtZeit = ptrBB.odtKundeAbfahrt;
                                strTourPosID = strQTourPosID;
                            }
                        }
                    }
                } while (dbCursor.MoveNext());
            }
        }//end-using
        return strTourPosID;
    }
    //----------------------------------------------------------------------------------------------
    public static string GetStandortBez(string standortNr, string standortTyp)
    {
        // Looks up the location name by number and type. It returns null when no row matches,
        // unlike GetArtikelEinheit, which returns "".
        using (CDbCursorSql aCursor = new CDbCursorSql())
        {
            // Suche nach dem zugehoerigen Datensatz in der Stelplatzdatenbank
            string sqlQuery = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT STP_STANDORT_BEZ FROM Stellplatz WHERE STP_STANDORT_NR='{0}' AND STP_STANDORT_TYP='{1}'"), SqlText(standortNr), SqlText(standortTyp));
            aCursor.SQLQuery(sqlQuery);
            // Wert zurueckgeben
            if (aCursor.MoveFirst() == false) return null;
            return aCursor.GetString(CWKLNG.NOWKT("STP_STANDORT_BEZ"));
        }
    }
    //----------------------------------------------------------------------------------------------
    public static string GetStandortBez(string standortNr)
    {
        // Same lookup without the type filter. If a number exists under several types, the name
        // comes from the first row returned.
        using (CDbCursorSql aCursor = new CDbCursorSql())
        {
            // Suche nach dem zugehoerigen Datensatz in der Stelplatzdatenbank
            string sqlQuery = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT STP_STANDORT_BEZ FROM Stellplatz WHERE STP_STANDORT_NR='{0}'"), SqlText(standortNr));
            aCursor.SQLQuery(sqlQuery);
            // Wert zurueckgeben
            if (aCursor.MoveFirst() == false) return null;
            return aCursor.GetString(CWKLNG.NOWKT("STP_STANDORT_BEZ"));
        }
    }
    //----------------------------------------------------------------------------------------------
    public static string GetArtikelEinheit(string strArtikelNummer)
    {
        // Returns the unit of the article, or "" when the article ID is not found.
        using (CDbCursorSql aCursor = new CDbCursorSql())
        {
            // Suche nach dem zugehoerigen Datensatz in der Artikeldatenbank
            string sqlQuery = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT ARTIKEL_EINHEIT FROM Artikel WHERE ARTIKEL_ID = '{0}'"), SqlText(strArtikelNummer));
            aCursor.SQLQuery(sqlQuery);

            if (aCursor.MoveFirst() == false)
                return "";

            // Wert zurueckgeben
            return aCursor.GetString(CWKLNG.NOWKT("ARTIKEL_EINHEIT"));
        }
    }
    //----------------------------------------------------------------------------------------------
    public static bool Fahren() 
    {
        // Reports the driving state held by the CWkFahren singleton; no database access is
        // involved.
        return CWkFahren.Instance.VehicleIsActuallyDriving; 
    }
    //----------------------------------------------------------------------------------------------
    public static int AnzNachrichtenausgang()
    {
        // Counts all rows in Nachrichtenausgang. The result is 0 if the count query returns no
        // row.
        using (CDbCursorSql curSql = new CDbCursorSql())
        {
            string strSqlQuery = PrabordDB.CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Nachrichtenausgang");
            curSql.Open(strSqlQuery);

            if (!curSql.MoveFirst())
                return 0;

            int iAnz = curSql.GetInt(PrabordDB.CWKLNG.NOWKT("ANZ"));
            // The cursor is closed explicitly before returning; the using block still disposes it
            // afterwards.
            curSql.Close();

            return iAnz;
        }
    }
    //--------------------------------------------------------------------------------------------------
    public static string GetSystemInfo()
    {
        // Stays "" if the sqlite_version() query returns no row, so the Sqlite line then ends
        // after its label.
        string sqlite_version = "";
        using (CDbCursorSql cursor = new CDbCursorSql())
        {
            cursor.SQLQuery("SELECT sqlite_version() AS VER");
            if (cursor.MoveFirst())
                sqlite_version = cursor.GetString("VER");
        }

        // Starts the about text with the BC ID and the server name. Lines are joined with
        // CWKLNG.CR, except that the server name follows a literal "\n" and indentation.
        string strAbout =
        CWKLNG.NOWKT("BC-ID:  ") +
        WkSessionData.Instance.INI_Prausr.GetString("Allgemein", "BC_ID", "") + CWKLNG.CR +
            LNG.DE("Matchcode", new object[0]) + ":\n    " +
            WkSessionData.Instance.INI_Kommunikation.GetString("Server", "servername", "");

        // The keystore line is added only when the configured server name begins with "https:".
        if (WkSessionData.Instance.INI_Kommunikation.GetString("Server", "servername", "").StartsWith("https:"))
            strAbout += CWKLNG.CR + CWKLNG.NOWKT("Keystore") + ":  " + WkSessionData.Instance.INI_Kommunikation.GetString("Auth", "KeyStore", "");

        string strAppVersion = MobileMain.GetOsAdapter().GetVersionName();
        // A version name beginning with "0.0" loses those three characters and is trimmed. For
        // example, "0.0 5.2" becomes "5.2"; a null name is left as it is.
        if ((strAppVersion != null) && (strAppVersion.StartsWith("0.0")))
            strAppVersion = strAppVersion.Substring(3).Trim();

        strAbout +=
             CWKLNG.CR + LNG.DE("Port", new object[0]) + ":  " +
             WkSessionData.Instance.INI_Kommunikation.GetInt("Server", "serverport", 0).ToString() +

             CWKLNG.CR + LNG.DE("Mandantenbezeichnung", new object[0]) + ":  " +
             WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "") +

             CWKLNG.CR + CWKLNG.NOWKT("ObdeMex ") + LNG.DE("Version", new object[0]) + ": " + strAppVersion +
             CWKLNG.CR + CWKLNG.NOWKT("Version-Code:") + MobileMain.GetOsAdapter().GetVersionCode().ToString() +
             CWKLNG.CR + CWKLNG.NOWKT("Sqlite ") + LNG.DE("Version", new object[0]) + ":  " + sqlite_version +

             CWKLNG.CR + LNG.DE("Verkehrsart", new object[0]) + ":  " + (AppModus.IstFremdfahrer() ? LNG._("Fremdfahrer") : LNG._("Werkfahrer"));

        // The matchcode line is appended only when the "Customer" section holds a non-empty
        // matchcode.
        string strMatchcode = WkSessionData.Instance.INI_Kommunikation.GetString("Customer", "Matchcode", string.Empty);

        if (strMatchcode.Length > 0)
            strAbout += CWKLNG.CR + LNG.DE("Matchcode" + ":  " + strMatchcode);

        // The server version line appears only once PrabordService reports a value above 0.
        if (PrabordService.Instance.ServerVersion > 0)
        {
            strAbout += CWKLNG.CR + LNG.DE("Fleetserver Version") + ": " + PrabordService.Instance.ServerVersion.ToString();
        }

        // Negative ignition states add no line. 0 adds the "interrupted" text, and any positive
        // value adds the "on" text.
        int ignition = DeviceHardware.GetIgnitionState();
        if (ignition >= 0)
        {
            if (ignition == 0)
                strAbout += CWKLNG.CR + LNG.DE("Zündung unterbrochen");
            else
                strAbout += CWKLNG.CR + LNG.DE("Zündung an");
        }

        // The application folder is always the last entry, placed on its own line after the label.
        strAbout += CWKLNG.CR + LNG.DE("ApplicationFolder") + CWKLNG.COLONBL + CWKLNG.CR + WkEnvironment.Instance.GetResidentWritableAppHome();

        return strAbout;
    }
    //----------------------------------------------------------------------------------------------
    public static void SetKmManuell(double dLaufendeKM)
    {
        // The manual km value is written under the manual context and saved at once, separately
        // from the automatic value kept by SetLaufendeKmIntoFlashStorage.
        WkSessionData.Instance.ResidentParameters.Set(KM_KONTEXT_MANUELL, CWKLNG.NOWKT("LaufendeKM"), dLaufendeKM);
        WkSessionData.Instance.ResidentParameters.Save();
    }
    //----------------------------------------------------------------------------------------------
    public static double GetKmManuell()
    {
        // Returns 0 when no manual km value has been stored yet.
        return WkSessionData.Instance.ResidentParameters.GetDouble(KM_KONTEXT_MANUELL, CWKLNG.NOWKT("LaufendeKM"), 0d);
    }
    //----------------------------------------------------------------------------------------------
    public static void SetLaufendeKm(double dLaufendeKM)
    {
        // Every call is logged, including values that the check below then rejects.
        if (dLaufendeKM == 1.0)
           WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("SetLaufendeKm: 1.0"));
        else
           WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("SetLaufendeKm ") + dLaufendeKM.ToString());

        // Values below 1, including 0 and negatives, are ignored after logging. For example, 0.5
        // is logged and nothing else happens.
        if (dLaufendeKM < 1)
            return;

        // The odometer in CWkFahren is updated before the value is persisted. The persisting call
        // may still skip the write if the value is unchanged.
        CWkFahren.Instance.SetOdometerFromThreadData(dLaufendeKM);
        SetLaufendeKmIntoFlashStorage(dLaufendeKM);
    }
    //----------------------------------------------------------------------------------------------
    public static double GetLaufendeKm ()
    {
        // Reads the automatically stored km value, with 0 as the default; it is independent of
        // GetKmManuell.
        return WkSessionData.Instance.ResidentParameters.GetDouble(KM_KONTEXT_AUTO, CWKLNG.NOWKT("LaufendeKM"), 0d);
    }
    //----------------------------------------------------------------------------------------------
    public static void SetLaufendeKmIntoFlashStorage(double dLaufendeKM)
    {
        // The write and Save are skipped when the value equals the last one written, or is 0. For
        // example, calling with 1234.5 twice writes only once.
        if ((m_dLastLaufendeKM == dLaufendeKM) || (dLaufendeKM == 0))
            return;

        // The remembered value is updated before the save, so a repeat of the same value is
        // skipped from then on.
        m_dLastLaufendeKM = dLaufendeKM;

        WkSessionData.Instance.ResidentParameters.Set(KM_KONTEXT_AUTO, CWKLNG.NOWKT("LaufendeKM"), dLaufendeKM);
        WkSessionData.Instance.ResidentParameters.Save();
    }
    //----------------------------------------------------------------------------------------------
    public static bool GetKundenNummerUndArt(string strTourPosID, out string strKdNr, out string strKdArt)
    {
        // The out parameters are set before any early return, so they are "" whenever the method
        // returns false.
        strKdNr = "";
        strKdArt = "";

        // Returns false for a null or empty ID, and also when no tour position matches. True means
        // both values were read.
        if (string.IsNullOrEmpty(strTourPosID))
            return false;

        string strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_KDNR,TOURPOS_KD_ART FROM Tourstation WHERE TOURPOS_ID='{0}'"), SqlText(strTourPosID));

        using (CDbCursorSql dbCursor = new CDbCursorSql())
        {
            dbCursor.Open(strSqlQuery);
            if (!dbCursor.MoveFirst())
                return false;

            strKdNr = dbCursor.GetString(CWKLNG.NOWKT("TOURPOS_KDNR"));
            strKdArt = dbCursor.GetString(CWKLNG.NOWKT("TOURPOS_KD_ART"));
        }
        return true;
    }
    //----------------------------------------------------------------------------------------------
    public static bool GetTourPosBemerkung(string strTourPosID, out string strTourPosBemerkung1, out string strTourPosBemerkung2)
    {
        // Same contract as GetKundenNummerUndArt: both remarks are "" whenever false is returned.
        strTourPosBemerkung1 = "";
        strTourPosBemerkung2 = "";

        if (string.IsNullOrEmpty(strTourPosID))
            return false;

        string strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_BEMERKUNG1, TOURPOS_BEMERKUNG2 FROM Tourstation WHERE TOURPOS_ID='{0}'"), SqlText(strTourPosID));

        using (CDbCursorSql dbCursor = new CDbCursorSql())
        {
            dbCursor.Open(strSqlQuery);
            if (!dbCursor.MoveFirst())
                return false;

            strTourPosBemerkung1 = dbCursor.GetString(CWKLNG.NOWKT("TOURPOS_BEMERKUNG1"));
            strTourPosBemerkung2 = dbCursor.GetString(CWKLNG.NOWKT("TOURPOS_BEMERKUNG2"));
        }
        return true;
    }
    //----------------------------------------------------------------------------------------------
    public static int GetTourposPositionType(string strTourPosID)
    {
        // Returns 0 for an empty ID, for a missing row, and whenever the whole "GasRueckerfassen"
        // value read as an integer is not 10. GetTourPosImage instead reads field position 2 of
        // that setting.
        int iPositionType = 0;
        if (string.IsNullOrEmpty(strTourPosID) == false)
        {
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
            {
                string strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_POSITIONS_TYP FROM Tourstation WHERE TOURPOS_ID='{0}'"), SqlText(strTourPosID));

                using (CDbCursorSql dbCursor = new CDbCursorSql())
                {
                    dbCursor.Open(strSqlQuery);
                    if (!dbCursor.MoveFirst())
                        return iPositionType;

                    iPositionType = dbCursor.GetInt(CWKLNG.NOWKT("TOURPOS_POSITIONS_TYP"));
                }
            }
        }
        return iPositionType;
    }
    //----------------------------------------------------------------------------------------------
    public static string GetTourPosImage(string strKdArt, int iPositionstyp)
    {
        // Returns null unless field position 2 of "GasRueckerfassen" converts to 10, so callers
        // must handle a missing image.
        if (WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0"))) != 10)
            return null;

        // Position types 7 and 8 keep the empty icon whatever the customer kind is.
        string imgVwIconRes = ObdemexBasePage.ObdemexIcons.IDI_LEER;
        if (iPositionstyp != 7 && iPositionstyp != 8)
        {
            // The customer icon is the default. The checks below replace it for kinds "Q", "L" and
            // "A", and any other kind keeps it.
            imgVwIconRes = ObdemexBasePage.ObdemexIcons.IDI_GAS_KUNDE;
            if (strKdArt == CWKLNG.NOWKT("Q")) imgVwIconRes = ObdemexBasePage.ObdemexIcons.IDI_GAS_QUELLE;
            if (strKdArt == CWKLNG.NOWKT("L")) imgVwIconRes = ObdemexBasePage.ObdemexIcons.IDI_GAS_STANDORT;
            if (strKdArt == CWKLNG.NOWKT("A")) imgVwIconRes = ObdemexBasePage.ObdemexIcons.IDI_SERVICE;
        }

        return imgVwIconRes;
    }
    //----------------------------------------------------------------------------------------------
    public static int TourpositionStellPlatzAnz(string strTourPosID, int iTyp)
    {
        // Returns 0 for an empty ID, for an unknown tour position, or when no count row is
        // returned.
        if (string.IsNullOrEmpty(strTourPosID))
            return 0;

        string strKdNr, strKdArt;

        if (!GetKundenNummerUndArt(strTourPosID, out strKdNr, out strKdArt))
            return 0;

        // Counts location slots whose location number and type equal the tour position's customer
        // number and customer kind from GetKundenNummerUndArt.
        string strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT COUNT(STP_ID) AS ANZ FROM Stellplatz WHERE STP_STANDORT_NR='{0}' AND STP_STANDORT_TYP='{1}'"), SqlText(strKdNr), SqlText(strKdArt));

        using (CDbCursorSql dbCursor = new CDbCursorSql())
        {
            dbCursor.Open(strSqlQuery);
            if (!dbCursor.MoveFirst())
                return 0;

            return dbCursor.GetInt(CWKLNG.NOWKT("ANZ"));
        }
    }
    //----------------------------------------------------------------------------------------------
    public static bool TourpositionHatWABFahrzeugStellPlaetze(string strTourPosID)
    {
        // True when TourpositionStellPlatzAnz finds at least one slot; the three wrappers below
        // test the count in the same way.
        return (TourpositionStellPlatzAnz(strTourPosID, 2) > 0);
    }
    //----------------------------------------------------------------------------------------------
    public static bool TourpositionHatWABTrailerStellPlaetze(string strTourPosID)
    {
        return (TourpositionStellPlatzAnz(strTourPosID, 5) > 0);
    }
    //----------------------------------------------------------------------------------------------
    public static bool TourpositionHatFahrzeugStellPlaetze(string strTourPosID)
    {
        return (TourpositionStellPlatzAnz(strTourPosID, 0) > 0);
    }
    //----------------------------------------------------------------------------------------------
    public static bool TourpositionHatTrailerStellPlaetze(string strTourPosID)
    {
        return (TourpositionStellPlatzAnz(strTourPosID, 1) > 0);
    }
    //----------------------------------------------------------------------------------------------
    public static string GetKennzeichen(string fahrzeugID)
    {
        // A null or empty ID is returned unchanged, so the caller gets back exactly what it
        // passed.
        if (string.IsNullOrEmpty(fahrzeugID))
            return fahrzeugID;

        string strKennzeichen;

        // Type codes are tried in the order 0, 1, 2 and then 5, and the first non-empty result
        // wins. For example, an ID found only among trailers yields the trailer plate. If all four
        // fail, the last call's "" is returned.
        strKennzeichen = GetKennzeichen(fahrzeugID, 0);
        if (!string.IsNullOrEmpty(strKennzeichen))
            return strKennzeichen;

        strKennzeichen = GetKennzeichen(fahrzeugID, 1);
        if (!string.IsNullOrEmpty(strKennzeichen))
            return strKennzeichen;

        strKennzeichen = GetKennzeichen(fahrzeugID, 2);
        if (!string.IsNullOrEmpty(strKennzeichen))
            return strKennzeichen;

        return GetKennzeichen(fahrzeugID, 5);
    }
    //----------------------------------------------------------------------------------------------
    public static string GetKennzeichen(string fahrzeugID, int m_FzTyp)
    {
        if (string.IsNullOrEmpty(fahrzeugID))
            return fahrzeugID;

        using (CDbCursorSql dbCursor = new CDbCursorSql())
        {
            string strSqlQuery;

            // Types 5 and 2 read from Wechselbruecke, type 1 from Trailer, and every other value
            // from Fahrzeug.
            if (m_FzTyp == 5)
                strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT WAB_BEZEICHNUNG FROM Wechselbruecke WHERE WAB_ID='{0}'"), SqlText(fahrzeugID));
            else if (m_FzTyp == 2)
                strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT WAB_BEZEICHNUNG FROM Wechselbruecke WHERE WAB_ID='{0}'"), SqlText(fahrzeugID));
            else if (m_FzTyp == 1)
                strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TRAILER_KENNZEICHEN FROM Trailer WHERE TRAILER_ID='{0}'"), SqlText(fahrzeugID));
            else
                strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT FAHRZEUG_KENNZEICHEN FROM Fahrzeug WHERE FAHRZEUG_ID='{0}'"), SqlText(fahrzeugID));

            dbCursor.Open(strSqlQuery);
            // An unknown ID gives "", which the overload above treats as "try the next type".
            if (!dbCursor.MoveFirst())
               return "";

            // The column read must match the table chosen above; otherwise GetString would ask for
            // a column the query did not select.
            if (m_FzTyp == 5)
                return dbCursor.GetString(CWKLNG.NOWKT("WAB_BEZEICHNUNG"));
            else if (m_FzTyp == 2)
                return dbCursor.GetString(CWKLNG.NOWKT("WAB_BEZEICHNUNG"));
            else if (m_FzTyp == 1)
                return dbCursor.GetString(CWKLNG.NOWKT("TRAILER_KENNZEICHEN"));

            return dbCursor.GetString(CWKLNG.NOWKT("FAHRZEUG_KENNZEICHEN"));
        }
    }
    //----------------------------------------------------------------------------------------------
    public static string GetFahrzeugID(string kennzeichen, int m_FzTyp)
    {
        // The reverse of GetKennzeichen, using the same mapping from type code to table. There is
        // no empty-input check, so an empty plate is simply looked up.
        using (CDbCursorSql dbCursor = new CDbCursorSql())
        {
            string strSqlQuery;

            if (m_FzTyp == 5)
                strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT WAB_ID FROM Wechselbruecke WHERE WAB_BEZEICHNUNG='{0}'"), SqlText(kennzeichen));
            else if (m_FzTyp == 2)
                strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT WAB_ID FROM Wechselbruecke WHERE WAB_BEZEICHNUNG='{0}'"), SqlText(kennzeichen));
            else if (m_FzTyp == 1)
                strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TRAILER_ID FROM Trailer WHERE TRAILER_KENNZEICHEN='{0}'"), SqlText(kennzeichen));
            else
                strSqlQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT FAHRZEUG_ID FROM Fahrzeug WHERE FAHRZEUG_KENNZEICHEN='{0}'"), SqlText(kennzeichen));

            dbCursor.Open(strSqlQuery);
            // Returns "" when no record has the given plate or name.
            if (!dbCursor.MoveFirst())
                return "";

            if (m_FzTyp == 5)
                return dbCursor.GetString(CWKLNG.NOWKT("WAB_ID"));
            else if (m_FzTyp == 2)
                return dbCursor.GetString(CWKLNG.NOWKT("WAB_ID"));
            else if (m_FzTyp == 1)
                return dbCursor.GetString(CWKLNG.NOWKT("TRAILER_ID"));

            return dbCursor.GetString(CWKLNG.NOWKT("FAHRZEUG_ID"));
        }
    }
    //----------------------------------------------------------------------------------------------
    private static string SqlText(string strWert)
    {
        // Doubles each single quote so the value stays inside the quoted SQL literal it is
        // formatted into. For example, O'Neil becomes O''Neil. Null is passed through as null.
        return (strWert == null) ? null : strWert.Replace("'", "''");
    }
    //------------------------------------------------------------------------------
  }
}
