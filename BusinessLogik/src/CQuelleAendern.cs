using Interfaces;

namespace BusinessLogik
{
    /// <summary>
    /// Replaces the source of a loading stop by another tank: the tanks are listed as in
    /// CAuswahlQuelleKunde, and the chosen one's customer and address are written to the stop
    /// and reported to the office (Satzart 102).
    /// </summary>
    public class CQuelleAendern : CAuswahlQuelleKunde
    {
        string m_strTourID;
        string m_strTourPosID;

        public static CQuelleAendern ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourID, string strTourPosID)
        {
            return new CQuelleAendern(grafikAdapter, parent, strTourID, strTourPosID);
        }

        public CQuelleAendern(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourID, string strTourPosID)
            : base(grafikAdapter, parent, (int)EAuswahlQuelleKunde.Quelle)
        {
            m_strTourID = strTourID;
            m_strTourPosID = strTourPosID;
        }

        protected override void TankUebernehmen(DB_TANK_DATEN tank)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLExecute(CWKLNG.NOWKT("UPDATE Tourstation SET TOURPOS_KDNR = ?, TOURPOS_KD_ART = ?, TOURPOS_NAME1 = ?, TOURPOS_STRASSE = ?, TOURPOS_PLZ = ?, TOURPOS_ORT = ?, TOURPOS_TANK_ID = ? WHERE TOURPOS_ID = ? AND TOURPOS_TOURID = ?"),
                    tank.strKdNr, tank.strKdArt, tank.strName, tank.strStrasse, tank.strPLZ, tank.strOrt, tank.strTankNr, m_strTourPosID, m_strTourID);
            }
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart102(tank.strKdNr, tank.strKdArt, tank.strName, "", tank.strStrasse, tank.strOrt, tank.strPLZ, "", "", "", "");
        }

    }
}
