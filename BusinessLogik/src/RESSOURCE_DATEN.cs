/*
 * Reads and writes resource records per tour stop: the TourRessourcen table lists the resources
 * linked to a stop, while TourRessourcenHist keeps one row per tour, stop and resource number.
 * GetTourRessourcen and LoadRessourceAktionenHistory each fill RESSOURCE_DATEN objects from a
 * query and then hand the list to LoadRessourcenStammdaten. That method adds place, iEigenFremd
 * and plate or label from vehicle, trailer or WAB master data. SaveRessourceAktionenHistory writes
 * each object back as an update or an insert into TourRessourcenHist, which CreateTable must have
 * created first. Every string placed into SQL text goes through SqlText.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using JalreRio;
using ds = BusinessLogik.PrabordDB;

namespace BusinessLogik
{
    public class RESSOURCE_DATEN
    {
        /// <summary>Kind of resource (iTyp), as SetRessourceAktion numbers them.</summary>
        public enum Ressource
        {
            Fahrzeug = 0,
            Trailer = 1,
            WABFahrzeug = 2,
            WABTrailer = 5,
        }

        /// <summary>What is done with the resource (iVorgabe): 0 free entry, 1 load up, 2 put down.</summary>
        public enum Vorgabe
        {
            AUFLADEN = 1,
            ABLADEN = 2,
        }

        public enum Kontext
        {
            KONTEXT_ABLAUF = 0,
            KONTEXT_ZUFUHR = 1,
        }

        /// <summary>
        /// Filled only by LoadRessourceAktionenHistory; Save does not use it and finds its row by
        /// tour ID, stop ID and resource number instead.
        /// </summary>
        public int id;
        public string strTourID;
        public string strTourPosID;
        public string strRessourceNr;
        /// <summary>
        /// Compared with RessourceTyp values in LoadRessourcenStammdaten to choose the master data
        /// source; a value matching none of them leaves iEigenFremd and strKennzeichen unchanged.
        /// </summary>
        public int iTyp;
        public string strKennzeichen;
        public string strOrt;
        public int iVorgabe;
        public int iEigenFremd;
        public string strErfassterWert;
        public string strPlombennummer;
        public string strGestellFahrzeug;
        public int iEingabeTyp;
        public string strStellplatz;
        /// <summary>
        /// Written into SQL with a point as decimal separator, see Save.
        /// </summary>
        public double dKmStandManuell;

        /// <summary>
        /// The string fields other than strGestellFahrzeug stay null. SqlText passes null through,
        /// and String.Format writes null as an empty string, so such a field is saved as ''.
        /// </summary>
        public RESSOURCE_DATEN()
        {
            iTyp = 0;
            iVorgabe = 0;
            iEigenFremd = 0;
            strGestellFahrzeug = "0";
            iEingabeTyp = 0;
            dKmStandManuell = 0;
        }

        //
        //  SaveRessourceAktionenHistory
        //
        /// <summary>
        /// Speichert die übergebenen Daten in der Tabelle TourRessourcenHist.
        /// </summary>
        /// <param name="liste">zu speichernde Daten</param>
        public static void SaveRessourceAktionenHistory(List<RESSOURCE_DATEN> liste)
        {
            // A null or empty list writes nothing. Entries are saved one after another, each with
            // its own lookup and write.
            if (null == liste || liste.Count == 0)
                return;

            foreach (RESSOURCE_DATEN rd in liste)
                rd.Save();
        }

        public static List<RESSOURCE_DATEN> LoadRessourceAktionenHistory(string strTourPosID)
        {
            List<RESSOURCE_DATEN> liste = new List<RESSOURCE_DATEN>();

            string strQuery = "SELECT " +
                "TOUR_RESSOURCEHIST_ID," +
                "TOUR_RESSOURCEHIST_TOUR_ID," +
                "TOUR_RESSOURCEHIST_TOURPOSID," +
                "TOUR_RESSOURCEHIST_NR," +
                "TOUR_RESSOURCEHIST_TYP," +
                "TOUR_RESSOURCEHIST_VORGABE," +
                "TOUR_RESSOURCEHIST_ERFASSTER_WERT," +
                "TOUR_RESSOURCEHIST_PLOMBE_NR," +
                "TOUR_RESSOURCEHIST_GESTFZ," +
                "TOUR_RESSOURCEHIST_EINGABETYP," +
                "TOUR_RESSOURCEHIST_STELLPLATZ," +
                "TOUR_RESSOURCEHIST_STRKENNZEICHEN," +
                "TOUR_RESSOURCEHIST_KM_MAN" +
                " FROM " +
                "TourRessourcenHist" +
                " WHERE ";
            // The tour ID comes from CBcSetup.Instance.m_strTourID, not from a parameter, so only
            // the current tour's history for the given stop is returned.
            strQuery += String.Format("TOUR_RESSOURCEHIST_TOUR_ID='{0}' AND TOUR_RESSOURCEHIST_TOURPOSID='{1}'", SqlText(CBcSetup.Instance.m_strTourID), SqlText(strTourPosID));

            using (CDbCursorSql dbCursorTour = new CDbCursorSql())
            {
                dbCursorTour.SQLQuery(strQuery);

                // With no rows the empty list is returned before any master data lookup.
                if (!dbCursorTour.MoveFirst())
                    return liste;

                do
                {
                    RESSOURCE_DATEN rd = new RESSOURCE_DATEN();
                    rd.id = dbCursorTour.GetInt("TOUR_RESSOURCEHIST_ID");
                    rd.strTourID = dbCursorTour.GetString("TOUR_RESSOURCEHIST_TOUR_ID");
                    rd.strTourPosID = dbCursorTour.GetString("TOUR_RESSOURCEHIST_TOURPOSID");
                    rd.strRessourceNr = dbCursorTour.GetString("TOUR_RESSOURCEHIST_NR");
                    rd.iTyp = dbCursorTour.GetInt("TOUR_RESSOURCEHIST_TYP");
                    rd.iVorgabe = dbCursorTour.GetInt("TOUR_RESSOURCEHIST_VORGABE");
                    rd.strErfassterWert = dbCursorTour.GetString("TOUR_RESSOURCEHIST_ERFASSTER_WERT");
                    rd.strPlombennummer = dbCursorTour.GetString("TOUR_RESSOURCEHIST_PLOMBE_NR");
                    rd.strGestellFahrzeug = dbCursorTour.GetString("TOUR_RESSOURCEHIST_GESTFZ");
                    rd.iEingabeTyp = dbCursorTour.GetInt("TOUR_RESSOURCEHIST_EINGABETYP");
                    rd.strStellplatz = dbCursorTour.GetString("TOUR_RESSOURCEHIST_STELLPLATZ");
                    rd.strKennzeichen = dbCursorTour.GetString("TOUR_RESSOURCEHIST_STRKENNZEICHEN");
                    rd.dKmStandManuell = dbCursorTour.GetDouble("TOUR_RESSOURCEHIST_KM_MAN");
                    liste.Add(rd);
                } while (dbCursorTour.MoveNext());
            }

            // Passing -1 still loads place and master data, but skips the fallback to the setup's
            // vehicle, trailer or WAB numbers, which LoadRessourcenStammdaten applies only for
            // iVorgabe 0.
            LoadRessourcenStammdaten(-1, liste);

            return liste;
        }

        //
        //  Save
        //
        private void Save()
        {
            // -1 means no existing row; it stays -1 when the lookup finds nothing and selects the
            // INSERT branch.
            int iID = -1;
            string strQuery = "SELECT TOUR_RESSOURCEHIST_ID FROM TourRessourcenHist WHERE ";
            // A row is identified by tour ID, stop ID and resource number, so saving the same
            // three values again updates instead of adding. If several rows match, only the first
            // one found is updated.
            strQuery += String.Format("TOUR_RESSOURCEHIST_TOUR_ID='{0}' AND TOUR_RESSOURCEHIST_TOURPOSID='{1}' AND TOUR_RESSOURCEHIST_NR='{2}'", SqlText(strTourID), SqlText(strTourPosID), SqlText(strRessourceNr));

            using (CDbCursorSql dbCursorTour = new CDbCursorSql())
            {
                dbCursorTour.SQLQuery(strQuery);

                if (dbCursorTour.MoveFirst())
                {
                    iID = dbCursorTour.GetInt("TOUR_RESSOURCEHIST_ID");
                }

                if (iID >= 0)
                {
                    // The UPDATE rewrites every column, including the three key columns with their
                    // unchanged values.
                    strQuery = "UPDATE TourRessourcenHist SET ";
                    strQuery += String.Format("TOUR_RESSOURCEHIST_TOUR_ID='{0}',  ", SqlText(strTourID));
                    strQuery += String.Format("TOUR_RESSOURCEHIST_TOURPOSID='{0}',  ", SqlText(strTourPosID));
                    strQuery += String.Format("TOUR_RESSOURCEHIST_NR='{0}',  ", SqlText(strRessourceNr));
                    strQuery += String.Format("TOUR_RESSOURCEHIST_TYP={0}, ", iTyp);
                    strQuery += String.Format("TOUR_RESSOURCEHIST_VORGABE={0},  ", iVorgabe);
                    strQuery += String.Format("TOUR_RESSOURCEHIST_ERFASSTER_WERT='{0}',  ", SqlText(strErfassterWert));
                    strQuery += String.Format("TOUR_RESSOURCEHIST_PLOMBE_NR='{0}',  ", SqlText(strPlombennummer));
                    strQuery += String.Format("TOUR_RESSOURCEHIST_GESTFZ='{0}',  ", SqlText(strGestellFahrzeug));
                    strQuery += String.Format("TOUR_RESSOURCEHIST_EINGABETYP={0}, ", iEingabeTyp);
                    strQuery += String.Format("TOUR_RESSOURCEHIST_STELLPLATZ='{0}',  ", SqlText(strStellplatz));
                    strQuery += String.Format("TOUR_RESSOURCEHIST_STRKENNZEICHEN='{0}',  ", SqlText(strKennzeichen));
                    // ToString follows the current culture; under a culture with a comma decimal,
                    // 12,5 becomes "12,5" and is turned into 12.5 so the SQL reads one number, not
                    // two.
                    strQuery += String.Format("TOUR_RESSOURCEHIST_KM_MAN ={0}", dKmStandManuell.ToString().Replace(',', '.'));
                    strQuery += String.Format(" WHERE TOUR_RESSOURCEHIST_ID={0}", iID);
                }
                else
                {
                    // TOUR_RESSOURCEHIST_ID is not in the column list, so the new row's ID is not
                    // taken from the id field.
                    strQuery = "INSERT INTO TourRessourcenHist  (";
                    strQuery += "TOUR_RESSOURCEHIST_TOUR_ID,";
                    strQuery += "TOUR_RESSOURCEHIST_TOURPOSID,  ";
                    strQuery += "TOUR_RESSOURCEHIST_NR,  ";
                    strQuery += "TOUR_RESSOURCEHIST_TYP, ";
                    strQuery += "TOUR_RESSOURCEHIST_VORGABE,  ";
                    strQuery += "TOUR_RESSOURCEHIST_ERFASSTER_WERT,  ";
                    strQuery += "TOUR_RESSOURCEHIST_PLOMBE_NR,  ";
                    strQuery += "TOUR_RESSOURCEHIST_GESTFZ,  ";
                    strQuery += "TOUR_RESSOURCEHIST_EINGABETYP, ";
                    strQuery += "TOUR_RESSOURCEHIST_STELLPLATZ,  ";
                    strQuery += "TOUR_RESSOURCEHIST_STRKENNZEICHEN,  ";
                    strQuery += "TOUR_RESSOURCEHIST_KM_MAN";
                    strQuery += " ) VALUES (";
                    // Placeholders 3, 4, 8 and 11 are unquoted numbers, the rest quoted strings;
                    // their order must match the column list above.
                    strQuery += String.Format("'{0}','{1}','{2}',{3},{4},'{5}','{6}','{7}',{8},'{9}','{10}',{11} )",
                        SqlText(strTourID), SqlText(strTourPosID), SqlText(strRessourceNr), iTyp, iVorgabe, SqlText(strErfassterWert), SqlText(strPlombennummer),
                        SqlText(strGestellFahrzeug), iEingabeTyp, SqlText(strStellplatz), SqlText(strKennzeichen), dKmStandManuell.ToString().Replace(',', '.'));
                }

                // Runs the UPDATE or INSERT on the same cursor that did the lookup.
                dbCursorTour.SQLExecute(strQuery);
            }
        }

        //
        //  CreateTable
        //
        public static void CreateTable()
        {
            string strQuery;

            // IF NOT EXISTS leaves an existing table and its rows as they are, so repeated calls
            // do not fail or clear data.
            strQuery = "CREATE TABLE IF NOT EXISTS TourRessourcenHist  ( ";
            strQuery += "TOUR_RESSOURCEHIST_ID INTEGER PRIMARY KEY, ";
            strQuery += "TOUR_RESSOURCEHIST_TOUR_ID         VARCHAR (20),  ";
            strQuery += "TOUR_RESSOURCEHIST_TOURPOSID       VARCHAR (30),  ";
            strQuery += "TOUR_RESSOURCEHIST_NR              VARCHAR (20),  ";
            strQuery += "TOUR_RESSOURCEHIST_TYP             INTEGER, ";
            strQuery += "TOUR_RESSOURCEHIST_VORGABE         INTEGER,  ";
            strQuery += "TOUR_RESSOURCEHIST_ERFASSTER_WERT  VARCHAR (20),  ";
            strQuery += "TOUR_RESSOURCEHIST_PLOMBE_NR       VARCHAR (20),  ";
            strQuery += "TOUR_RESSOURCEHIST_GESTFZ          VARCHAR (20),  ";
            strQuery += "TOUR_RESSOURCEHIST_EINGABETYP      SMALLINT, ";
            strQuery += "TOUR_RESSOURCEHIST_STELLPLATZ      VARCHAR (20),  ";
            strQuery += "TOUR_RESSOURCEHIST_STRKENNZEICHEN  VARCHAR (20),  ";
            strQuery += "TOUR_RESSOURCEHIST_KM_MAN          FLOAT  ";
            strQuery += " ) ";

            using (CDbCursorSql dbCursor = new CDbCursorSql())
            {
                dbCursor.SQLExecute(strQuery);
                dbCursor.SQLExecute("CREATE INDEX IF NOT EXISTS PK_TOUR_RESSOURCEHIST_ID ON TourRessourcenHist (TOUR_RESSOURCEHIST_ID ASC)");
                // The CREATE above already has this column, so this call matters only for a table
                // that already existed without it; it is given the column type and the default ''.
                dbCursor.AddColIfNotExists("TourRessourcenHist", "TOUR_RESSOURCEHIST_STRKENNZEICHEN", "VARCHAR(20)", "''");
            }
        }

        //
        //  CheckTourResourcenWechsel
        //
        public static void CheckTourResourcenWechsel(string strTourID, string strTourPosID, out int iAnzAufnehmen, out int iAnzAbstellen)
        {
            iAnzAufnehmen = 0;
            iAnzAbstellen = 0;

            // Switch in INI section RessourcenVerwaltung, key RessourcenWechsel, default 0; at 0
            // both counts stay 0 and no query runs.
            if (WkSessionData.Instance.INI_Ablauf.GetInt("RessourcenVerwaltung", "RessourcenWechsel", 0) == 0)
                return;

            using (CDbCursorSql dbCursorTour = new CDbCursorSql())
            {

                String strStatement = ds.CWKLNG.NOWKT("SELECT * FROM TourRessourcen WHERE ");
                // The same stop ID fills both placeholders, matching rows where the stop is on
                // either the AUF or the AB side.
                String strCondition = String.Format(ds.CWKLNG.NOWKT("TOUR_RESSOURCE_TOUR_ID = '{0}' AND (TOUR_RESSOURCE_TOURPOSID_AUF = '{1}' OR TOUR_RESSOURCE_TOURPOSID_AB  = '{2}')"), SqlText(strTourID), SqlText(strTourPosID), SqlText(strTourPosID));
                strStatement = strStatement + strCondition;

                dbCursorTour.Open(strStatement);

                if (dbCursorTour.MoveFirst())
                {
                    do
                    {
                        string strTourPosIDAb = dbCursorTour.GetString(ds.CWKLNG.NOWKT("TOUR_RESSOURCE_TOURPOSID_AB"));
                        string strTourPosIDAuf = dbCursorTour.GetString(ds.CWKLNG.NOWKT("TOUR_RESSOURCE_TOURPOSID_AUF"));
                        string strRessourceNr = dbCursorTour.GetString(ds.CWKLNG.NOWKT("TOUR_RESSOURCE_ERFASSTER_WERT"));

                        // A row whose AB and AUF both equal the stop counts only toward
                        // iAnzAbstellen. Example for stop P1 with rows (AB=P1), (AUF=P1) and
                        // (AB=P1, AUF=P1): iAnzAbstellen 2, iAnzAufnehmen 1.
                        if (strTourPosIDAb == strTourPosID)
                            iAnzAbstellen++;
                        else if (strTourPosIDAuf == strTourPosID)
                            iAnzAufnehmen++;
                    } while (dbCursorTour.MoveNext());
                }
            }
        }

        //
        //  ExistTourRessourcen
        //
        public static bool ExistTourRessourcen(string strTourID, string strTourPosID, int iTyp)
        {
            // Placeholder 2 appears twice so the stop can match on either side. The result is
            // whether at least one row of the tour has type iTyp and that stop.
            string strQuery = string.Format("SELECT TOUR_RESSOURCE_NR FROM TourRessourcen WHERE TOUR_RESSOURCE_TOUR_ID = '{0}' AND TOUR_RESSOURCE_TYP = {1}" + " AND (TOUR_RESSOURCE_TOURPOSID_AUF = '{2}' OR  TOUR_RESSOURCE_TOURPOSID_AB = '{2}')", SqlText(strTourID), iTyp, SqlText(strTourPosID));

            using (CDbCursorSql dbCursorTour = new CDbCursorSql())
            {

                dbCursorTour.Open(strQuery);

                return dbCursorTour.MoveFirst();
            }
        }

        public static void GetTourRessourcen(string strTourID, string strTourPosID, int iVorgabe, List<RESSOURCE_DATEN> aRessourceDaten)
        {
            // The caller's list is cleared and refilled in place instead of a new list being
            // returned.
            aRessourceDaten.Clear();

            RESSOURCE_DATEN rd = null;
            using (CDbCursorSql dbCursorTour = new CDbCursorSql())
            {
                string strStatement = ds.CWKLNG.NOWKT("SELECT * FROM TourRessourcen WHERE ");

                string strCondition = String.Format(ds.CWKLNG.NOWKT("TOUR_RESSOURCE_TOUR_ID = '{0}' AND "), SqlText(strTourID));

                strStatement = strStatement + strCondition;

                // iVorgabe 0 filters on the AB column and 1 on the AUF column; ORDER BY then
                // returns rows by ascending type, e.g. type 0 before type 1.
                if (iVorgabe == 0)
                    strCondition = String.Format(ds.CWKLNG.NOWKT("TOUR_RESSOURCE_TOURPOSID_AB  = '{0}'"), SqlText(strTourPosID));
                else if (iVorgabe == 1)
                    strCondition = String.Format(ds.CWKLNG.NOWKT("TOUR_RESSOURCE_TOURPOSID_AUF  = '{0}'"), SqlText(strTourPosID));

                strStatement = strStatement + strCondition;

                strStatement += ds.CWKLNG.NOWKT(" ORDER BY TOUR_RESSOURCE_TYP");

                dbCursorTour.Open(strStatement);

                if (dbCursorTour.MoveFirst())
                {
                    do
                    {
                        rd = new RESSOURCE_DATEN();

                        string strTourPosIDAB = dbCursorTour.GetString(ds.CWKLNG.NOWKT("TOUR_RESSOURCE_TOURPOSID_AB"));
                        string strTourPosIDAuf = dbCursorTour.GetString(ds.CWKLNG.NOWKT("TOUR_RESSOURCE_TOURPOSID_AUF"));

                        // The stop ID is read from the column the filter used, so for 0 and 1 it
                        // equals the strTourPosID argument.
                        if (iVorgabe == 0)
                            rd.strTourPosID = strTourPosIDAB;
                        else if (iVorgabe == 1)
                            rd.strTourPosID = strTourPosIDAuf;
                        rd.iVorgabe = iVorgabe;

                        rd.strTourID = dbCursorTour.GetString(ds.CWKLNG.NOWKT("TOUR_RESSOURCE_TOUR_ID"));
                        rd.strRessourceNr = dbCursorTour.GetString(ds.CWKLNG.NOWKT("TOUR_RESSOURCE_NR"));
                        rd.iTyp = dbCursorTour.GetInt(ds.CWKLNG.NOWKT("TOUR_RESSOURCE_TYP"));
                        rd.strErfassterWert = dbCursorTour.GetString(ds.CWKLNG.NOWKT("TOUR_RESSOURCE_ERFASSTER_WERT"));
                        rd.strPlombennummer = dbCursorTour.GetString(ds.CWKLNG.NOWKT("TOUR_RESSOURCE_PLOMBE_NR"));

                        aRessourceDaten.Add(rd);
                    } while (dbCursorTour.MoveNext());
                }
            }

            // The same iVorgabe is passed on, so 0 turns on the fallback to the setup's resource
            // numbers for empty entries.
            LoadRessourcenStammdaten(iVorgabe, aRessourceDaten);
        }

        /// <summary>
        /// For each record the place is taken from the customer data of its tour and stop, then a
        /// resource number is chosen and the master data for that type is loaded. Only iEigenFremd,
        /// strOrt and strKennzeichen are changed; strRessourceNr keeps its value.
        /// </summary>
        private static void LoadRessourcenStammdaten(int iVorgabe, List<RESSOURCE_DATEN> aRessourceDaten)
        {
            DB_KUNDEN_DATEN kundenDaten;
            TRAILER_DATEN trailerDaten;
            FAHRZEUG_DATEN fzgDaten;
            WAB_DATEN WabDaten;

            RESSOURCE_DATEN rd;
            for (int i = 0; i < aRessourceDaten.Count; i++)
            {
                rd = aRessourceDaten[i];
                // The loop stops at the first null entry, so entries after it get no master data.
                if (null == rd)
                    break;

                kundenDaten = new DB_KUNDEN_DATEN();
                TourenUtils.GetKundenDaten(rd.strTourID, rd.strTourPosID, kundenDaten);
                rd.strOrt = kundenDaten.strOrt;

                string strRessourceNr = rd.strRessourceNr;
                // Example: strRessourceNr empty and strErfassterWert "T12" means the lookup uses
                // "T12".
                if (string.IsNullOrEmpty(strRessourceNr))
                    strRessourceNr = rd.strErfassterWert;

                if (rd.iTyp == (int)RessourceTyp.Fahrzeug)
                {
                    // Only for iVorgabe 0 with both numbers empty is the setup's current vehicle
                    // looked up instead.
                    if (iVorgabe == 0 && string.IsNullOrEmpty(strRessourceNr))
                        strRessourceNr = CBcSetup.Instance.m_strFahrzeug;
                    fzgDaten = new FAHRZEUG_DATEN();
                    TourenUtils.GetFahrzeugDaten(strRessourceNr, fzgDaten);
                    rd.iEigenFremd = fzgDaten.iEigenFremd;
                    // The plate is overwritten only when master data has one, so a plate loaded
                    // from history stays when the master record has none.
                    if (!string.IsNullOrEmpty(fzgDaten.strKennzeichen))
                        rd.strKennzeichen = fzgDaten.strKennzeichen;
                }
                else if (rd.iTyp == (int)RessourceTyp.Trailer)
                {
                    if (iVorgabe == 0 && string.IsNullOrEmpty(strRessourceNr))
                        strRessourceNr = CBcSetup.Instance.m_strTrailer;
                    trailerDaten = new TRAILER_DATEN();
                    TourenUtils.GetTrailerDaten(strRessourceNr, trailerDaten);
                    rd.iEigenFremd = trailerDaten.iEigenFremd;
                    if (!string.IsNullOrEmpty(trailerDaten.strKennzeichen))
                        rd.strKennzeichen = trailerDaten.strKennzeichen;
                }
                else if ((rd.iTyp == (int)RessourceTyp.WABFzg) || (rd.iTyp == (int)RessourceTyp.WABTrailer))
                {
                    if (iVorgabe == 0 && string.IsNullOrEmpty(strRessourceNr))
                    {
                        if (rd.iTyp == (int)RessourceTyp.WABFzg)
                            strRessourceNr = CBcSetup.Instance.m_strWABFahrzeug;
                        else
                            strRessourceNr = CBcSetup.Instance.m_strWABTrailer;
                    }
                    WabDaten = new WAB_DATEN();
                    TourenUtils.GetWechselbrueckeDaten(strRessourceNr, WabDaten);
                    rd.iEigenFremd = WabDaten.iEigenFremd;
                    // For both WAB types the master data's strBezeichnung is stored in
                    // strKennzeichen.
                    if (!string.IsNullOrEmpty(WabDaten.strBezeichnung))
                        rd.strKennzeichen = WabDaten.strBezeichnung;
                }
            }
        }

        private static string SqlText(string strWert)
        {
            // Doubles each single quote so the value stays inside its SQL literal: A'B becomes
            // A''B. Null is returned unchanged.
            return null == strWert ? strWert : strWert.Replace("'", "''");
        }
    }
}
