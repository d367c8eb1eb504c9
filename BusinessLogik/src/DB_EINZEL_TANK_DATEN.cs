/*
 * Loads every EinzelTank row for one VEID into a new list, with one object per row linked to its
 * tank master data. GetEinzelTankDaten creates a throwaway instance only to call Load. Load builds
 * fresh objects instead of filling the instance it runs on. Each row's tank number is resolved
 * through DB_TANK_DATEN.GetTankDaten, and both measurement timestamps are marked invalid.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BusinessLogik
{
    public class DB_EINZEL_TANK_DATEN
    {
        public string strVEID;

        public string strTankNr;
        public int iKapazitaetInFuellstandMessungEinheit;
        public string strFuellstandMessungEinheit;
        public int iKapazitaetInINCH;
        public double dFktFuellstand2Inch;
        public string strBehaelterTyp;
        public DB_TANK_DATEN aTank;
        public JalreRio.COleDateTime odtZeitpunktMessungDavor;
        public JalreRio.COleDateTime odtZeitpunktMessungDanach;

        public static List<DB_EINZEL_TANK_DATEN> GetEinzelTankDaten(string strVEID)
        {
            // A null or empty VEID yields an empty list, never null, so callers can iterate
            // without a check.
            if (string.IsNullOrEmpty(strVEID))
            {
                return new List<DB_EINZEL_TANK_DATEN>();
            }
            DB_EINZEL_TANK_DATEN aEinzelTank = new DB_EINZEL_TANK_DATEN();
            // The returned list does not contain aEinzelTank itself; that instance is discarded.
            return aEinzelTank.Load(strVEID);
        }

        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        public DB_EINZEL_TANK_DATEN()
        {
            strVEID = "";
            strTankNr = "";
            iKapazitaetInFuellstandMessungEinheit = 0;
            strFuellstandMessungEinheit = "";
            iKapazitaetInINCH = 0;
            // The factor starts at 1, not 0, so multiplying by it before a row has been loaded
            // leaves a value unchanged instead of zeroing it.
            dFktFuellstand2Inch = 1;
            strBehaelterTyp = "";
            // Load replaces this placeholder with the result of GetTankDaten. That result is null
            // when the row's tank number is empty, so aTank can be null on loaded entries.
            aTank = new DB_TANK_DATEN();
            odtZeitpunktMessungDavor = new JalreRio.COleDateTime();
            odtZeitpunktMessungDanach = new JalreRio.COleDateTime();
        }

        public List<DB_EINZEL_TANK_DATEN> Load(string strVEID)
        {
            List<DB_EINZEL_TANK_DATEN> listEinzelTanks = new List<DB_EINZEL_TANK_DATEN>();
            if (string.IsNullOrEmpty(strVEID))
            {
                return listEinzelTanks;
            }
            using (CDbCursorSql aCursor = new CDbCursorSql())
            {
                // Quotes in the VEID are doubled so the value stays inside the SQL literal.
                string sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT * FROM EinzelTank WHERE EZT_VEID = '{0}'"), strVEID.Replace("'", "''"));
                aCursor.Open(sql);
                if (aCursor.MoveFirst())
                {
                    DB_EINZEL_TANK_DATEN aEinzelTankDaten = null;
                    do
                    {
                        // Each row gets a new object, so list entries never share field values.
                        aEinzelTankDaten = new DB_EINZEL_TANK_DATEN();
                        aEinzelTankDaten.strVEID = strVEID;
                        aEinzelTankDaten.strTankNr = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("EZT_TANKNR"));
                        aEinzelTankDaten.iKapazitaetInFuellstandMessungEinheit = aCursor.GetInt(PrabordDB.CWKLNG.NOWKT("EZT_KAPAZITAET_EINHEIT"));
                        aEinzelTankDaten.strFuellstandMessungEinheit = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("EZT_FUELL_MESSUNG_EINHEIT"));
                        aEinzelTankDaten.iKapazitaetInINCH = aCursor.GetInt(PrabordDB.CWKLNG.NOWKT("EZT_KAPAZITAET_INCH"));
                        aEinzelTankDaten.dFktFuellstand2Inch = aCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("EZT_FKT_FUELLSTAND_2_INCH"));
                        aEinzelTankDaten.strBehaelterTyp = aCursor.GetString(PrabordDB.CWKLNG.NOWKT("EZT_BEHAELTER_TYP"));
                        // An empty tour position ID is passed, so the tank lookup skips its
                        // Versandeinheit query. Product fields come from the Tank row alone.
                        aEinzelTankDaten.aTank = DB_TANK_DATEN.GetTankDaten(aEinzelTankDaten.strTankNr, "");

                        // The two timestamps are not columns of this query. They are explicitly
                        // marked invalid, so they are not mistaken for real measurement times.
                        JalreRio.COleDateTime.SetStatusInvalid(aEinzelTankDaten.odtZeitpunktMessungDavor);
                        JalreRio.COleDateTime.SetStatusInvalid(aEinzelTankDaten.odtZeitpunktMessungDanach);
                        listEinzelTanks.Add(aEinzelTankDaten);
                    }
                    while (aCursor.MoveNext());
                }
            }
            return listEinzelTanks;
        }
    } // class DB_EINZEL_TANK_DATEN 

} // namespace BusinessLogik
