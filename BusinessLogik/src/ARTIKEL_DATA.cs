/*
 * Loads one article master record from the Artikel table into a plain field holder.
 * GetArtikelDaten creates the holder with its defaults and asks Load to fill it. Load builds a
 * SELECT on ARTIKEL_ID, reads the first matching row through a CDbCursorSql and copies each column
 * into the target object's fields. When the article number is empty or no row matches, the caller
 * still gets an object, holding only the constructor defaults.
 */
using WkDbInterface;

namespace BusinessLogik
{
    using CWKLNG = PrabordDB.CWKLNG;

    public class ARTIKEL_DATA
    {
        public string strArtikelNummer;
        public string strArtikelName1;
        public string strArtikelName2;
        public string strArtikelName3;
        public string strArtikelName4;
        public string strArtikelName5;
        public string strGGVSNummer;
        public string strGGVSBezeichnung1;
        public string strGGVSBezeichnung2;
        public string strChargenPflicht;
        public int iRestlaufzeitTage;
        public double dFktKG2CBM;
        public double dFktKG2LTR;
        public string strText1;
        public string strText2;
        /// <summary>
        /// iLeergut is filled from the ARTIKEL_TYP column.
        /// </summary>
        public int iLeergut;
        public int iGebinde;        
        public double dPreis;
        public double dUST;
        public int iAnbruch;

        /// <summary>
        /// The conversion factors start at 1.0, so an unloaded article passes kilogram values
        /// through unchanged instead of zeroing them. All strings stay null.
        /// </summary>
        public ARTIKEL_DATA()
        {            
            iRestlaufzeitTage = 0;
            dFktKG2CBM = 1.0;
            dFktKG2LTR = 1.0;
        }

        /// <summary>
        /// Never returns null. For a null or empty number, or an unknown article, the result
        /// carries only the constructor defaults, so the return value alone does not show whether a
        /// record was found.
        /// </summary>
        public static ARTIKEL_DATA GetArtikelDaten(string strArtikelNr)
        {
            ARTIKEL_DATA aARTIKEL_DATA = new ARTIKEL_DATA();

            if (!string.IsNullOrEmpty(strArtikelNr))
                aARTIKEL_DATA.Load(strArtikelNr, aARTIKEL_DATA);                

            return aARTIKEL_DATA;
        }        
        /// <summary>
        /// Writes into aDBArtikelDaten, which need not be this instance; GetArtikelDaten passes the
        /// new object as both. Returns false and leaves the target untouched on an empty number or
        /// when no row matches.
        /// </summary>
        public bool Load(string strArtikelNr, ARTIKEL_DATA aDBArtikelDaten)
        {
            if (string.IsNullOrEmpty(strArtikelNr))
                return false;

            // Single quotes are doubled so the value stays inside the SQL literal, e.g. 12'A
            // becomes 12''A.
            string strSql = string.Format(CWKLNG.NOWKT("SELECT * FROM Artikel WHERE ARTIKEL_ID = '{0}'"), strArtikelNr.Replace("'", "''"));

            using(CDbCursorSql aOleDbRows = new CDbCursorSql())
            {
                aOleDbRows.Open(strSql);

                // Only the first matching row is read. Returning here still disposes the cursor
                // through the using block.
                if(!aOleDbRows.MoveFirst())
                    return false;

                aDBArtikelDaten.strArtikelNummer = aOleDbRows.GetString(CWKLNG.NOWKT("ARTIKEL_ID"));
                aDBArtikelDaten.strArtikelName1 = aOleDbRows.GetString(CWKLNG.NOWKT("ARTIKEL_NAME_1"));
                aDBArtikelDaten.strArtikelName2 = aOleDbRows.GetString(CWKLNG.NOWKT("ARTIKEL_NAME_2"));
                aDBArtikelDaten.strArtikelName3 = aOleDbRows.GetString(CWKLNG.NOWKT("ARTIKEL_NAME_3"));
                aDBArtikelDaten.strArtikelName4 = aOleDbRows.GetString(CWKLNG.NOWKT("ARTIKEL_NAME_4"));
                aDBArtikelDaten.strArtikelName5 = aOleDbRows.GetString(CWKLNG.NOWKT("ARTIKEL_NAME_5"));
                aDBArtikelDaten.strGGVSNummer = aOleDbRows.GetString(CWKLNG.NOWKT("ARTIKEL_GGVS_NR"));
                aDBArtikelDaten.strGGVSBezeichnung1 = aOleDbRows.GetString(CWKLNG.NOWKT("ARTIKEL_GGVS_BEZEICHNUNG_1"));
                aDBArtikelDaten.strGGVSBezeichnung2 = aOleDbRows.GetString(CWKLNG.NOWKT("ARTIKEL_GGVS_BEZEICHNUNG_2"));
                aDBArtikelDaten.strChargenPflicht = aOleDbRows.GetString(CWKLNG.NOWKT("ARTIKEL_KZ_CHARGENPFLICHT"));
                aDBArtikelDaten.dFktKG2CBM = aOleDbRows.GetDouble(CWKLNG.NOWKT("ARTIKEL_FKT_KG_2_CBM"));
                aDBArtikelDaten.dFktKG2LTR = aOleDbRows.GetDouble(CWKLNG.NOWKT("ARTIKEL_FKT_KG_2_LTR"));
                aDBArtikelDaten.iRestlaufzeitTage = aOleDbRows.GetInt(CWKLNG.NOWKT("ARTIKEL_RESTLAUFZEIT"));
                aDBArtikelDaten.strText1 = aOleDbRows.GetString(CWKLNG.NOWKT("ARTIKEL_TEXT1"));
                aDBArtikelDaten.strText2 = aOleDbRows.GetString(CWKLNG.NOWKT("ARTIKEL_TEXT2"));
                aDBArtikelDaten.iLeergut = aOleDbRows.GetInt(CWKLNG.NOWKT("ARTIKEL_TYP"));
                aDBArtikelDaten.iGebinde = aOleDbRows.GetInt(CWKLNG.NOWKT("ARTIKEL_GEBINDE"));
                aDBArtikelDaten.dPreis = aOleDbRows.GetDouble(CWKLNG.NOWKT("ARTIKEL_PREIS"));
                aDBArtikelDaten.dUST = aOleDbRows.GetDouble(CWKLNG.NOWKT("ARTIKEL_UST"));
                aDBArtikelDaten.iAnbruch = aOleDbRows.GetInt(CWKLNG.NOWKT("ARTIKEL_ANBRUCH"));
            }

            return true;
        }

    }
}
