/*
 * Loads one tank's master record from the Tank table into public fields. GetTankDaten returns null
 * for an empty tank number; otherwise it returns a new instance filled by Load. Load first chooses
 * the lookup key. It uses a composite TK_ID built from the tour position's customer number and
 * type, or the tank number itself when that already has the composite shape, or else a plain
 * TK_TANKNR match. It reads only the newest row by validity and ignores it when expired, unless
 * the customer type is Q. For types Q and L, it replaces the product fields with those of the
 * shipping unit linked to the tour position.
 */
using System;
using System.Text;

namespace BusinessLogik
{
    /// <summary>
    /// This contains all database information corresponding to a tank-ID
    /// </summary>
    public class DB_TANK_DATEN
    {
        public string strTankNr;
        public string strKdNr;
        public string strKdArt;
        public string strName;
        public string strStrasse;
        public string strLand;
        public string strPLZ;
        public string strOrt;
        public string strRueckerfassungEinheit;
        public string strFuellstandEinheit;
        public string strProdukt;
        public string strProduktNR;
        public string strText1;
        public string strText2;
        public string strMedCode1;
        public string strMedCode2;
        public string strMedText1;
        public string strMedText2;
        public string strNSIS;
        public int iKapazitaet;
        public int iOptimierungsGruppe;
        public string strSender;
        public string strGebiet;
        /// <summary>
        /// Takes TK_GUELTIG_BIS from the accepted row. It keeps its default value when no row is
        /// found or the row is rejected as expired.
        /// </summary>
        public JalreRio.COleDateTime odtGueltigBis;
        public double dFktMessuhrFuellstand;
        public double dFktMengeFuellstand;
        public double dProzentUebertankung;
        public string strKdRef;
        public int iKennzWasserstoff;
        public double dDruck;

        public static DB_TANK_DATEN GetTankDaten(string strTankNr, string strTourPosID)
        {
            // Unlike the constructor path, this returns null rather than an empty object, so
            // callers must check for null before using the result.
            if (string.IsNullOrEmpty(strTankNr))
            {
                return null;
            }
            DB_TANK_DATEN aTank = new DB_TANK_DATEN();
            aTank.Load(strTankNr, strTourPosID);
            return aTank;
        }

        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        public DB_TANK_DATEN()
        {
            // Every field starts as an empty string or zero. Callers see exactly these values when
            // Load finds no row or rejects an expired one.
            iKapazitaet = 0;
            iOptimierungsGruppe = 0;
            odtGueltigBis = new JalreRio.COleDateTime();
            strTankNr = "";
            strKdNr = "";
            strKdArt = "";
            strName = "";
            strStrasse = "";
            strLand = "";
            strPLZ = "";
            strOrt = "";
            strRueckerfassungEinheit = "";
            strFuellstandEinheit = "";
            strProdukt = "";
            strProduktNR = "";
            strText1 = "";
            strText2 = "";
            strMedCode1 = "";
            strMedCode2 = "";
            strMedText1 = "";
            strMedText2 = "";
            strNSIS = "";
            strSender = "";
            strGebiet = "";

            dFktMessuhrFuellstand = 0;
            dFktMengeFuellstand = 0;
            dProzentUebertankung = 0;
            strKdRef = "";
            iKennzWasserstoff = 0;
            dDruck = 0;
        }

        /// <summary>
        /// Sets all internal data associated to the tankID
        /// </summary>
        public void Load(string strTankNr, string strTourPosID)
        {
            // An empty tank number leaves all fields at their current values.
            if (string.IsNullOrEmpty(strTankNr))
            {
                return;
            }

            string orgKey = "";

            string strKundenNr = "";
            string strKundenArt = "";

            // Customer number and type are looked up from the tour position. An empty customer
            // number means the composite key cannot be built from them.
            TourenUtils.GetKundenNummerUndArt(strTourPosID, out strKundenNr, out strKundenArt);

            if (!string.IsNullOrEmpty(strKundenNr))
            {
                // The key combines customer number, type and tank number with '/' and '#'. For
                // example, customer 123 of type K with tank T1 gives a key shaped like 123/K#T1.
                orgKey = string.Format(CWKLNG.NOWKT("{0}/{1}#{2}"), strKundenNr, strKundenArt, strTankNr);
            }
            else
            {
                // Without a customer number, the tank number is used as TK_ID only if it already
                // looks composite. A '/' must appear after the first character and before the last
                // '#'. For "123/K#T1", the '/' is at index 3 and the '#' at index 5, so it is
                // accepted. "T1" has neither character, and "/K#T1" has '/' at index 0, so both
                // fall back to TK_TANKNR.
                int index = strTankNr.IndexOf('/');
                int indexHash = strTankNr.LastIndexOf('#');
                if (index > 0 && indexHash > 0 && index < indexHash)
                {
                    orgKey = strTankNr;
                }
            }
            
            using (CDbCursorSql aCursor = new CDbCursorSql())
            {
                string sql;

                // An empty key means the query matches by tank number; otherwise it matches the
                // composite TK_ID.
                if (string.IsNullOrEmpty(orgKey))
                {
                    sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT * FROM Tank WHERE TK_TANKNR = '{0}' ORDER BY TK_GUELTIG_BIS DESC"), strTankNr.Replace("'", "''"));
                }
                else
                {
                    sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT * FROM Tank WHERE TK_ID = '{0}' ORDER BY TK_GUELTIG_BIS DESC"), orgKey.Replace("'", "''"));
                }
            
                aCursor.Open(sql);
                int result = 0;
                // Because rows are ordered by TK_GUELTIG_BIS descending, only the latest validity
                // row is examined. Older rows are never used, even when the latest one is expired.
                if (aCursor.MoveFirst())
                {
                    // Type Q is exempt from the expiry check. For any other type, a validity end
                    // earlier than now sets result to 1 and the fields stay empty. For example, a
                    // type K tank valid until yesterday is rejected, while a type Q tank with the
                    // same date is loaded.
                    if (!(aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_KDART")) == CWKLNG.NOWKT("Q")))
                    {
                        if (aCursor.GetDateTime(PrabordDB.CWKLNG.NOWKT("TK_GUELTIG_BIS")).GetDateTime()<JalreRio.COleDateTime.Current().GetDateTime())
                        {
                            result = 1;
                        }
                    }
                    if (result == 0)
                    {
                        this.strTankNr = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_TANKNR"));
                        this.strKdNr = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_KDNR"));
                        this.strKdArt = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_KDART"));
                        this.strName = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_NAME"));
                        this.strStrasse = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_STRASSE"));
                        this.strPLZ = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_ZIPCODE"));
                        this.strOrt = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_ORT"));
                        this.strRueckerfassungEinheit = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_RUECKERFASSUNG_EINHEIT"));
                        this.strProdukt = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_PRODUKT"));

                        this.iKapazitaet = aCursor.GetInt(PrabordDB.CWKLNG.NOWKT("TK_KAPAZITAET"));

                        this.strFuellstandEinheit = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_FUELLSTAND_EINHEIT"));
                        this.strLand = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_LAND"));
                        this.strProduktNR = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_PRODUKT_NR"));
                        this.strText1 = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_TEXT1"));
                        this.strText2 = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_TEXT2"));
                        this.strMedCode1 = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_MED_CODE_1"));
                        this.strMedCode2 = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_MED_CODE_2"));
                        this.strMedText1 = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_MED_TEXT_1"));
                        this.strMedText2 = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_MED_TEXT_2"));
                        this.strNSIS = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_NSIS"));

                        this.iOptimierungsGruppe = aCursor.GetInt(PrabordDB.CWKLNG.NOWKT("TK_OPTIMIERUNGS_GRUPPE"));
                        this.odtGueltigBis = aCursor.GetDateTime(PrabordDB.CWKLNG.NOWKT("TK_GUELTIG_BIS"));
 
                        this.dFktMessuhrFuellstand = aCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("TK_FKT_MESSUHR_FUELLSTAND"));
                        this.dFktMengeFuellstand = aCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("TK_FKT_MENGE_FUELLSTAND"));
                        this.dProzentUebertankung = aCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("TK_PROZENT_UEBERTANKUNG"));

                        this.strSender = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_SENDER"));
                        this.strGebiet = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_GEBIET"));
                        this.strKdRef = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("TK_KDREF"));
                        this.iKennzWasserstoff = aCursor.GetInt(PrabordDB.CWKLNG.NOWKT("TK_KZ_WASSERSTOFF"));
                        this.dDruck = aCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("TK_DRUCK"));
                    }
                }
            }

            // The check uses the strKdArt just loaded. On a fresh object whose row was missing or
            // expired it is still empty, so the product override does not run.
            if (this.strKdArt == CWKLNG.NOWKT("Q") || this.strKdArt == CWKLNG.NOWKT("L"))
            {
                if (!string.IsNullOrEmpty(strTourPosID))
                {
                    using (CDbCursorSql aCursor = new CDbCursorSql())
                    {
                        // The same tour position ID is compared with both the loading and the
                        // unloading position column. If several shipping units match, the first
                        // returned row wins.
                        string sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_PRODUKT, VE_WAREN_BEZEICHNUNG FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}'"), strTourPosID.Replace("'", "''"), strTourPosID.Replace("'", "''"));
                        aCursor.Open(sql);
                        if (!aCursor.MoveFirst())
                        {
                            // With no matching shipping unit, the product fields from the Tank row
                            // are kept.
                            return;
                        }
                        // The goods description replaces strProdukt, and VE_PRODUKT replaces
                        // strProduktNR.
                        this.strProdukt = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_WAREN_BEZEICHNUNG"));
                        this.strProduktNR = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_PRODUKT"));
                    }
                }
            }
        }
    } // class DB_TANK_DATEN 

} // namespace BusinessLogik
