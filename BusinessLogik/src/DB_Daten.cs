/*
 * Holds data for orders, tours, gas deliveries, hydrogen tours, connected tanks, delivery re-entry
 * and navigation waypoints. Three of the classes read a single database row through CDbCursorSql,
 * and each of them has a static factory that creates the instance and then calls Load. The key is
 * formatted straight into the SQL text with single quotes doubled, only the first matching row is
 * read, and a missing row leaves the fields as the constructor set them. The remaining classes
 * only hold values, and their constructors set defaults. In the hydrogen flow, GetRueckerfassung
 * takes its tour position from the hydrogen data of the tour in CBcSetup instead of from its
 * argument.
 */
using System;
using System.Text;

namespace BusinessLogik
{
    /// <summary>
    /// Shipper and receiver address data of one Versandeinheit row. There is no constructor
    /// initialisation, so every field is null until Load finds a row.
    /// </summary>
    public class DB_AUFTRAG_VERSENDER_EMPFAENGER_DATEN
    {
        public string strVersenderNummer;
        public string strVersenderName;
        public string strVersenderName2;
        public string strVersenderStrasse;
        /// <summary>
        /// Filled from CONSIGNOR_CUS_COUNTRY; the receiver counterpart below comes from
        /// VE_EMPFAENGER_LAND.
        /// </summary>
        public string strVersenderLkd;
        public string strVersenderPlz;
        public string strVersenderOrt;

        public string strEmpfaengerNummer;
        public string strEmpfaengerName;
        public string strEmpfaengerName2;
        public string strEmpfaengerStrasse;
        public string strEmpfaengerLkd;
        public string strEmpfaengerPlz;
        public string strEmpfaengerOrt;

        /// <summary>
        /// Returns null for an empty order number. Otherwise it always returns an object, whose
        /// fields stay null when no row is found.
        /// </summary>
        public static DB_AUFTRAG_VERSENDER_EMPFAENGER_DATEN GetVersenderEmpfaengerDaten(string strAuNr)
        {
            if (string.IsNullOrEmpty(strAuNr))
                return null;
            // Load is public and can also be called again on an existing instance, which
            // overwrites the fields only when a row is found.
            DB_AUFTRAG_VERSENDER_EMPFAENGER_DATEN pResult = new DB_AUFTRAG_VERSENDER_EMPFAENGER_DATEN();
            pResult.Load(strAuNr);
            return pResult;
        }

        public DB_AUFTRAG_VERSENDER_EMPFAENGER_DATEN()
        {
        }

        /// <summary>
        /// The shipper number is read from RECEIVER_CUS_NR, while all other shipper fields come
        /// from CONSIGNOR_CUS_*; the key is matched against VE_ID.
        /// </summary>
        public void Load(string strAuNr)
        {
            // The using block disposes the cursor on the early return after MoveFirst as well as
            // on the normal path.
            using (CDbCursorSql pCursor = new CDbCursorSql())
            {
                // Each SQL piece ends with a separator so the concatenation stays valid. The
                // trailing space after VE_EMPFAENGER_ORT keeps it from running into the following
                // FROM keyword.
                string strSELECT = PrabordDB.CWKLNG.NOWKT("SELECT RECEIVER_CUS_NR, CONSIGNOR_CUS_NAME, CONSIGNOR_CUS_NAME2, CONSIGNOR_CUS_STREET, CONSIGNOR_CUS_COUNTRY, CONSIGNOR_CUS_ZIP, CONSIGNOR_CUS_CITY, ");
                strSELECT += PrabordDB.CWKLNG.NOWKT("VE_EMPFAENGER_KDNR, VE_EMPFAENGER_NAME, VE_EMPFAENGER_NAME2, VE_EMPFAENGER_STRASSE, VE_EMPFAENGER_LAND, VE_EMPFAENGER_PLZ, VE_EMPFAENGER_ORT ");
                // Doubling quotes turns a key such as O'1 into 'O''1' inside the literal. A null
                // key becomes an empty literal because Load can be called directly, bypassing the
                // factory's empty check.
                string strFrom = String.Format(PrabordDB.CWKLNG.NOWKT("FROM Versandeinheit WHERE VE_ID = '{0}'"), (strAuNr ?? "").Replace("'", "''"));
                strSELECT += strFrom;
                // Open must run before MoveFirst and GetString, which read from the opened result.
                pCursor.Open(strSELECT);

                // When no row matches, the method returns silently and keeps any values already
                // present.
                if (pCursor.MoveFirst() == false) return;

                // Columns are looked up by name, so the order of these assignments does not depend
                // on the column order in the SELECT.
                strVersenderNummer = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("RECEIVER_CUS_NR"));
                strVersenderName = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("CONSIGNOR_CUS_NAME"));
                strVersenderName2 = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("CONSIGNOR_CUS_NAME2"));
                strVersenderStrasse = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("CONSIGNOR_CUS_STREET"));
                strVersenderLkd = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("CONSIGNOR_CUS_COUNTRY"));
                strVersenderPlz = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("CONSIGNOR_CUS_ZIP"));
                strVersenderOrt = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("CONSIGNOR_CUS_CITY"));

                // The receiver fields all come from the VE_EMPFAENGER_* columns of the same row.
                strEmpfaengerNummer = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_EMPFAENGER_KDNR"));
                strEmpfaengerName = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_EMPFAENGER_NAME"));
                strEmpfaengerName2 = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_EMPFAENGER_NAME2"));
                strEmpfaengerStrasse = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_EMPFAENGER_STRASSE"));
                strEmpfaengerLkd = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_EMPFAENGER_LAND"));
                strEmpfaengerPlz = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_EMPFAENGER_PLZ"));
                strEmpfaengerOrt = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_EMPFAENGER_ORT"));
            }
        }
    }

    /// <summary>
    /// Carrier and forwarder data of one tour, read from the Tourkopf row with the given TOUR_ID.
    /// All fields stay null until a row is found.
    /// </summary>
    public class DB_TOUR_BEFOERDERER_DATEN
    {
        public string strName1;
        public string strName2;
        public string strStrasse;
        public string strLand;
        public string strPLZ;
        public string strOrt;
        public string strTelefon;
        public string strMobilTelefon;
        public string strInfo;
        public string strGebiet;
        public string strSpediteurName;

        /// <summary>
        /// Returns null for an empty tour ID; otherwise it returns an object that stays unfilled
        /// when the tour is missing.
        /// </summary>
        public static DB_TOUR_BEFOERDERER_DATEN GetBefoerdererDaten(string strTourID)
        {
            if (string.IsNullOrEmpty(strTourID))
                return null;
            DB_TOUR_BEFOERDERER_DATEN pResult = new DB_TOUR_BEFOERDERER_DATEN();
            pResult.Load(strTourID);
            return pResult;
        }

        public DB_TOUR_BEFOERDERER_DATEN()
        {
        }

        /// <summary>
        /// Unlike DB_RUECKERFASSUNG_DATEN.Load, this method has no empty-key guard; a null tour ID
        /// is turned into an empty literal and still queried.
        /// </summary>
        public void Load(string strTourID)
        {
            using (CDbCursorSql pCursor = new CDbCursorSql())
            {
                // The trailing space before the appended FROM clause is required for valid SQL.
                string strSELECT = PrabordDB.CWKLNG.NOWKT("SELECT TOUR_NAME1, TOUR_NAME2, TOUR_STRASSE, TOUR_LAND, TOUR_PLZ, TOUR_ORT, TOUR_TELEFON, TOUR_MOBILTELEFON, TOUR_SPEDITEUR_INFO, TOUR_SPEDITEUR_GEBIET, TOUR_SPEDITEUR_NAME ");
                // Single quotes in the tour ID are doubled so that the value stays inside the
                // string literal.
                string strFrom = String.Format(PrabordDB.CWKLNG.NOWKT("FROM Tourkopf WHERE TOUR_ID = '{0}'"), (strTourID ?? "").Replace("'", "''"));
                strSELECT += strFrom;
                pCursor.Open(strSELECT);

                // All carrier fields stay null when the tour head is missing.
                if (pCursor.MoveFirst() == false) return;

                strName1 = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_NAME1"));
                strName2 = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_NAME2"));
                strStrasse = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_STRASSE"));
                strLand = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_LAND"));
                strPLZ = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_PLZ"));
                strOrt = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_ORT"));
                strTelefon = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_TELEFON"));
                strMobilTelefon = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_MOBILTELEFON"));
                // Info, area and forwarder name come from the TOUR_SPEDITEUR_* columns, while the
                // address and phone fields come from the plain TOUR_* columns.
                strInfo = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_SPEDITEUR_INFO"));
                strGebiet = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_SPEDITEUR_GEBIET"));
                strSpediteurName = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_SPEDITEUR_NAME"));
            }
        }
    }

    /// <summary>
    /// Value holder for one gas delivery line. The constructor sets every string to "" and every
    /// number to zero, so readers need no null checks.
    /// </summary>
    public class DTO_GAS
    {
        public string strKdNr;
        public string strTankID;
        public string strNSIS;
        public string strArtikelNr;
        public string strArtikelName1;
        public string strArtikelName2;
        public string strArtikelName3;
        public string strArtikelName4;
        public string strTDN;
        public string strGGVSNummer;
        public string strGGVSBezeichnung1;
        public string strGGVSBezeichnung2;
        public string strLieferantenNr;
        public string strEinheit;
        /// <summary>
        /// Tank capacity, the levels before and after, and the remaining days are whole numbers,
        /// while the delivered quantities below are doubles.
        /// </summary>
        public int iTankKapazitaet;
        public int iTankfuellstandDavor;
        public int iTankfuellstandDanach;
        public int iRestlaufzeitTage;
        /// <summary>
        /// The quantity is held once per unit as separate fields; nothing in this class keeps the
        /// three values consistent with each other.
        /// </summary>
        public double dMengeKG;
        public double dMengeCBM;
        public double dMengeLTR;

        public DTO_GAS()
        {
            strKdNr = "";
            strTankID = "";
            strNSIS = "";
            strArtikelNr = "";
            strArtikelName1 = "";
            strArtikelName2 = "";
            strArtikelName3 = "";
            strArtikelName4 = "";
            strGGVSNummer = "";
            strGGVSBezeichnung1 = "";
            strGGVSBezeichnung2 = "";
            strTDN = "";
            strLieferantenNr = "";
            strEinheit = "";
            iTankKapazitaet = 0;
            iTankfuellstandDavor = 0;
            iTankfuellstandDanach = 0;
            iRestlaufzeitTage = 0;
            dMengeKG = 0.0;
            dMengeCBM = 0.0;
            dMengeLTR = 0.0;
        }
    }

    /// <summary>
    /// Per-tour hydrogen data. GetRueckerfassung uses strStartingPointTourPosID from it in place of
    /// its own argument.
    /// </summary>
    public class GAS_WASSERSTOFF_DATEN
    {
        public string strStartingPointTourPosID;
        public string strEndPointTourPosID;
        public string strStartingPointType;
        public string strEndPointType;
        public string strFuellstandTrailer;
        public int iTourTyp;
        /// <summary>
        /// Values for iTourTyp. The constructor sets -1, which differs from eNONE (0) and marks a
        /// type that has not been set yet.
        /// </summary>
        public static readonly int eNONE = 0;
        /// <summary>
        /// These are static readonly rather than const, so they cannot be used as case labels in a
        /// switch and must be compared with == or if chains.
        /// </summary>
        public static readonly int eSALE = 1;
        public static readonly int eRETURN = 2;
        public static readonly int eTRANSFER = 3;
        public static readonly int ePURCHASE = 4;
        public static readonly int ePURCHASE_SALE = 5;
        public string strPRN_Causale;
        public string strPRN_AdrH2;

        public GAS_WASSERSTOFF_DATEN()
        {
            strStartingPointTourPosID = "";
            strEndPointTourPosID = "";
            strStartingPointType = "";
            strEndPointType = "";
            strFuellstandTrailer = "";
            iTourTyp = -1;
            strPRN_Causale = "";
            strPRN_AdrH2 = "";
        }
    }

    /// <summary>
    /// Totals of delivered quantities over connected tanks; strNextTourPosID is not set by the
    /// constructor and stays null until assigned.
    /// </summary>
    public class DB_CONNECTED_TANKS_DATEN
    {
        /// <summary>
        /// Starts false; the four totals start at 0.0 so they can be accumulated directly with +=.
        /// </summary>
        public bool bConnected;
        public string strNextTourPosID;
        public double dSUMLiefermenge;
        public double dSUMLiefermenge_KG;
        public double dSUMLiefermenge_CBM;
        public double dSUMLiefermenge_LTR;

        public DB_CONNECTED_TANKS_DATEN()
        { 
            bConnected = false;
            dSUMLiefermenge = 0.0;
            dSUMLiefermenge_KG = 0.0;
            dSUMLiefermenge_CBM = 0.0;
            dSUMLiefermenge_LTR = 0.0;
        }
    }

    /// <summary>
    /// Re-entered delivery data of one tour position: tank pressure and level before and after, the
    /// delivered quantity in its own unit and per unit, two flags, and order, delivery note and AT
    /// numbers.
    /// </summary>
    public class DB_RUECKERFASSUNG_DATEN
    {
        public string strKennzHoliday;
        public string strKennzEmergancy;
        public string strFuellstandEinheit;
        public string strEinheit;
        public string strOrgAuNr;
        public string strLSNR;
        public double dTankDruckDavor;
        public double dTankFuellstandDavor;
        public double dLiefermenge;
        public double dTankDruckDanach;
        public double dTankFuellstandDanach;
        public double dTankFuellstandProzentDanach;
        public double dLiefermenge_KG;
        public double dLiefermenge_CBM;
        public double dLiefermenge_LTR;
        public string strATNr;

        /// <summary>
        /// In the hydrogen flow the given tour position is replaced by the starting point of the
        /// current tour, so the argument is ignored there. An empty ID gives an object holding only
        /// default values, never null.
        /// </summary>
        public static DB_RUECKERFASSUNG_DATEN GetRueckerfassung(string strTourPosID)
        {
            DB_RUECKERFASSUNG_DATEN pDaten = new DB_RUECKERFASSUNG_DATEN();
            // The override happens before the emptiness check. An empty argument can therefore
            // still load data in the hydrogen flow, and a non-empty argument yields only defaults
            // there when the starting point ID is "".
            if (TourenUtils.WASSERSTOFF_Ablauf())
            {
                strTourPosID = TourenUtils.GetWasserstoffDaten(CBcSetup.Instance.m_strTourID).strStartingPointTourPosID;
            }
            if (string.IsNullOrEmpty(strTourPosID))
                return pDaten;
            // Load repeats the emptiness check itself because it is public and can be called
            // without this factory.
            pDaten.Load(strTourPosID);
            return pDaten;
        }

        public DB_RUECKERFASSUNG_DATEN()
        {
            dTankDruckDavor = 0.0;
            dTankFuellstandDavor = 0.0;
            dLiefermenge = 0.0;
            dTankDruckDanach = 0.0;
            dTankFuellstandDanach = 0.0;
            dTankFuellstandProzentDanach = 0.0;
            dLiefermenge_KG = 0.0;
            dLiefermenge_CBM = 0.0;
            dLiefermenge_LTR = 0.0;
            strKennzHoliday = "";
            strKennzEmergancy = "";
            strFuellstandEinheit = "";
            strEinheit = "";
            strOrgAuNr = "";
            strLSNR = "";
            strATNr = "";
        }

        /// <summary>
        /// Reads the first matching Rueckerfassung row. If there is none, the zeroes and "" from
        /// the constructor remain.
        /// </summary>
        public void Load(string strTourPosID)
        {
            // Returning here keeps the constructor defaults, the same outcome as a key that
            // matches no row.
            if (string.IsNullOrEmpty(strTourPosID))
                return;
            using (CDbCursorSql pCursor = new CDbCursorSql())
            {
                // SELECT * is safe against column order because every value below is fetched by
                // column name; quotes in the key are doubled.
                string strSELECT = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT * FROM Rueckerfassung WHERE RUECK_TOURPOS_ID = '{0}'"), strTourPosID.Replace("'", "''"));
                pCursor.Open(strSELECT);
                if (pCursor.MoveFirst() == false)
                    return;
                dTankDruckDavor = pCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("RUECK_TANK_DRUCK_DAVOR"));
                dTankFuellstandDavor = pCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("RUECK_TANK_FUELLSTAND_DAVOR"));
                dLiefermenge = pCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("RUECK_LIEFERMENGE"));
                strKennzHoliday = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("RUECK_KENNZ_HOLIDAY"));
                strKennzEmergancy = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("RUECK_KENNZ_EMERGANCY"));
                dTankDruckDanach = pCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("RUECK_TANK_DRUCK_DANACH"));
                dTankFuellstandDanach = pCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("RUECK_TANK_FUELLSTAND_DANACH"));
                // Percentage level after delivery, kept separately from the absolute level, whose
                // unit is in strFuellstandEinheit.
                dTankFuellstandProzentDanach = pCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("RUECK_TANK_FUELLSTAND_PROZENT_DANACH"));
                strFuellstandEinheit = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("RUECK_EINHEIT_FUELLSTAND"));
                // strEinheit is the unit of dLiefermenge (RUECK_EINHEIT_MENGE), not of the tank
                // level.
                strEinheit = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("RUECK_EINHEIT_MENGE"));
                strOrgAuNr = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("RUECK_ORGAUNR"));
                strLSNR = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("RUECK_LSNR"));
                // These per-unit quantities are read independently of dLiefermenge and strEinheit;
                // nothing here converts between them.
                dLiefermenge_KG = pCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("RUECK_LIEFERMENGE_KG"));
                dLiefermenge_CBM = pCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("RUECK_LIEFERMENGE_CBM"));
                dLiefermenge_LTR = pCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("RUECK_LIEFERMENGE_LTR"));
                strATNr = pCursor.GetString(PrabordDB.CWKLNG.NOWKT("RUECK_ATNR"));
            }
        }
    }

    /// <summary>
    /// One coordinate pair tied to two tour position IDs. The IDs are not set by the constructor
    /// and stay null until assigned.
    /// </summary>
    public class NAVI_WEGEPUNKTE
    {
        public string strTourPosIDVon;
        public string strTourPosIDBis;
        public double dLatitude;
        public double dLongitude;
        /// <summary>
        /// Coordinates default to 0,0, so a waypoint that was never set cannot be told apart from a
        /// real position at 0,0.
        /// </summary>
        public NAVI_WEGEPUNKTE()
        {
            dLatitude = 0.0;
            dLongitude = 0.0;
        }
    }
}
