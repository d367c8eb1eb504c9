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
                cursor.SQLExecute(string.Format(CWKLNG.NOWKT("UPDATE Tourstation SET TOURPOS_KDNR = '{0}', TOURPOS_KD_ART = '{1}', TOURPOS_NAME1 = '{2}', TOURPOS_STRASSE = '{3}', TOURPOS_PLZ = '{4}', TOURPOS_ORT = '{5}', TOURPOS_TANK_ID = '{6}' WHERE TOURPOS_ID = '{7}' AND TOURPOS_TOURID = '{8}'"),
                    CTourstopErfassen.Sql(tank.strKdNr), CTourstopErfassen.Sql(tank.strKdArt), CTourstopErfassen.Sql(tank.strName), CTourstopErfassen.Sql(tank.strStrasse), CTourstopErfassen.Sql(tank.strPLZ), CTourstopErfassen.Sql(tank.strOrt), CTourstopErfassen.Sql(tank.strTankNr), CTourstopErfassen.Sql(m_strTourPosID), CTourstopErfassen.Sql(m_strTourID)));
            }
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart102(tank.strKdNr, tank.strKdArt, tank.strName, "", tank.strStrasse, tank.strOrt, tank.strPLZ, "", "", "", "");
        }

    }
}
