/*
 * Holds four permission flags for one driver and fills them from the Berechtigungen rows stored
 * under that driver's number. GetBerechtigungenFahrer creates an instance, whose constructor
 * applies the defaults through Clear. It then calls Load, which reads every BES_ID/BES_STATUS pair
 * and passes each one to Set. Set can only move a flag away from its default, so the result
 * depends on the starting state rather than on row order. DeleteBerechtigungenFahrer removes every
 * row for a driver, with the statement run between TR.Begin and TR.End.
 */
using System;

namespace BusinessLogik
{
    public class DB_BERECHTIGUNGEN_FAHRER
    {
        public bool bFahrer;
        public bool bKassier;
        public bool bVorlader;
        public bool bEntlader;

        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        public DB_BERECHTIGUNGEN_FAHRER()
        {
            // The constructor goes through Clear so that a new object and a reset one start from
            // the same defaults.
            Clear();
        }

        /// <summary>
        /// Call this before reusing an instance with Load, because Set never turns a flag back to
        /// its default.
        /// </summary>
        public void Clear()
        {
            // per default ist der aktuelle User im NORMALFALL mal Fahrer
            bFahrer = true;
            bKassier = false;
            bVorlader = false;
            bEntlader = false;
        }

        public static void DeleteBerechtigungenFahrer(string strFahrerID)
        {
            // Single quotes in the ID are doubled so the value stays inside the SQL string
            // literal.
            string sql = string.Format(PrabordDB.CWKLNG.NOWKT("DELETE FROM Berechtigungen WHERE BES_FA_NR = '{0}'"), strFahrerID == null ? null : strFahrerID.Replace("'", "''"));
            using (CDbCursorSql aCursor = new CDbCursorSql())
            {
                TR.Begin();
                aCursor.SQLExecute(sql);
                TR.End();
            }
        }
        /// <summary>
        /// Liest alle Berechtigungen die ein Fahrer haben kann aus der Datenbank
        /// </summary>
        public static DB_BERECHTIGUNGEN_FAHRER GetBerechtigungenFahrer(string strFahrerID)
        {
            DB_BERECHTIGUNGEN_FAHRER aBerechtigungen = new DB_BERECHTIGUNGEN_FAHRER();
            // A null or empty ID skips the database entirely and returns the defaults: driver
            // true, every other role false.
            if (!string.IsNullOrEmpty(strFahrerID))
            {
                aBerechtigungen.Load(strFahrerID);
            }

            return aBerechtigungen;
        }

        /// <summary>
        /// Liest alle Berechtigungen die ein Fahrer haben kann aus der Datenbank
        /// </summary>
        public void Load(string strFahrerID)
        {
            if (string.IsNullOrEmpty(strFahrerID))
            {
                return;
            }
            string sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT BES_ID, BES_STATUS FROM Berechtigungen WHERE BES_FA_NR = '{0}'"), strFahrerID.Replace("'", "''"));
            using (CDbCursorSql aCursor = new CDbCursorSql())
            {
                aCursor.Open(sql);
                // When the driver has no rows, the defaults from Clear stay in place.
                if (aCursor.MoveFirst())
                {
                    do
                    {
                        int iBesID = aCursor.GetInt(PrabordDB.CWKLNG.NOWKT("BES_ID"));
                        int iBesGesetzt = aCursor.GetInt(PrabordDB.CWKLNG.NOWKT("BES_STATUS"));
                        Set(iBesID, iBesGesetzt);
                    }
                    while (aCursor.MoveNext());
                }
            }
        }
     
        /// <summary>
        /// Only four ID/status combinations change anything: 246 with status 0 clears bFahrer, and
        /// 247, 248 or 249 with status 1 set the matching role. Any other pair, for example 247
        /// with status 0, is ignored. Repeated rows therefore have no further effect.
        /// </summary>
        public void Set(int iBesID, int iBesGesetzt)
        {
            if (iBesID == 246 && iBesGesetzt == 0)
            {
                bFahrer = false;
            }

            if (iBesID == 247 && iBesGesetzt == 1)
            {
                bKassier = true;
            }

            if (iBesID == 248 && iBesGesetzt == 1)
            {
                bVorlader = true;
            }

            if (iBesID == 249 && iBesGesetzt == 1)
            {
                bEntlader = true;
            }
        }

    } // class DB_BERECHTIGUNGEN_FAHRER 

} // namespace BusinessLogik
