/*
 * Holds the customer and station fields of one tour position row from the Tourstation table and
 * fills them by query. GetKundenDaten rejects empty keys, creates an instance whose constructor
 * sets every field to an empty string or zero, and calls Load. Load builds the filter from the
 * selector, reads only the first matching row and copies its columns into the fields. When no row
 * matches, the defaults stay, so callers get an object either way and cannot tell the two cases
 * apart by a null check.
 */
using System;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Datenstruktur mit Kundendaten für eine Station
    /// </summary>
    public class DB_KUNDEN_DATEN
    {
        /// <summary>
        /// Filled from TOURPOS_KDNR in Load; like the other fields, it keeps its constructor
        /// default when no row matches.
        /// </summary>
        public string strKdNr;
        public string strKdArt;
        /// <summary>
        /// Load assigns nothing here; the TOURPOS_KD_GEBIET column goes to strKdGebiet, so this
        /// field keeps its constructor value of an empty string.
        /// </summary>
        public string strGebiet;
        public string strName1;
        public string strName2;
        public string strStrasse;
        public string strLand;
        public string strPLZ;
        public string strOrt;
        public string strOrtsZusatz;
        public string strTelefon;
        public string strMobilTelefon;
        public string strAnsprech1;
        public string strAnsprech2;
        public string strKdGebiet;
        public string strRFID;
        public string strTankNr;
        /// <summary>
        /// The int fields are read with GetInt from the matching TOURPOS_ columns, for example
        /// TOURPOS_SOLL_PAUSE, and stay 0 when no row is found.
        /// </summary>
        public int iSollPause;
        public int iFahrPause1;
        public int iFahrPause2;
        public int iBehaelterDruck;
        public string strSteuerNr;
        public string strUmsatzSteuerID;
        public string strSteuerCodeAbrechnung;
        public string strSteuerCodeRechnung;
        public string strBetriebsCode;
        public string strStaatsCode;
        public int iFeiertagsBelieferung;
        public int iPositionstyp;

        /// <summary>
        /// Returns null without touching the database when either the tour ID or the selector is
        /// null or empty. Otherwise it always returns a new instance, even when Load matches no
        /// row, and passes the selector to Load unchanged as its type argument.
        /// </summary>
        public static DB_KUNDEN_DATEN GetKundenDaten(string strTourID, string strTypOrTourPos)
        {
            if (string.IsNullOrEmpty(strTourID) || string.IsNullOrEmpty(strTypOrTourPos))
                return null;

            DB_KUNDEN_DATEN dbd = new DB_KUNDEN_DATEN();
            dbd.Load(strTourID, strTypOrTourPos);
            return dbd;
        }

        /// <summary>
        /// Gives every field a non-null start value before Load runs, so an instance whose query
        /// found nothing still has empty strings and zeros.
        /// </summary>
        public DB_KUNDEN_DATEN()
        {
            strKdNr = "";
            strKdArt = "";
            strGebiet = "";
            strName1 = "";
            strName2 = "";
            strStrasse = "";
            strLand = "";
            strPLZ = "";
            strOrt = "";
            strOrtsZusatz = "";
            strTelefon = "";
            strMobilTelefon = "";
            strAnsprech1 = "";
            strAnsprech2 = "";
            strKdGebiet = "";
            strRFID = "";
            strTankNr = "";
            iSollPause = 0;
            iFahrPause1 = 0;
            iFahrPause2 = 0;
            iBehaelterDruck = 0;
            strSteuerNr = "";
            strUmsatzSteuerID = "";
            strSteuerCodeAbrechnung = "";
            strSteuerCodeRechnung = "";
            strBetriebsCode = "";
            strStaatsCode = "";
            iFeiertagsBelieferung = 0;
            iPositionstyp = 0;
        }

        public void Load(string strTourID, string strTyp)
        {
            // The using block disposes the cursor on every exit, including when Open throws.
            using (CDbCursorSql p = new CDbCursorSql())
            {
            // Single quotes in the tour ID are doubled before it is placed between quotes, e.g.
            // A'B becomes A''B, and a null ID is treated as empty.
            string strSQLText = String.Format(CWKLNG.NOWKT("SELECT * FROM Tourstation WHERE TOURPOS_TOURID = '{0}'"), (strTourID ?? "").Replace("'", "''"));

            // The selector chooses the extra condition: Q also requires customer type Q with a
            // status other than 4, S picks running number 0, Z picks running number 99, and any
            // other value is taken as a TOURPOS_ID.
            if (strTyp == CWKLNG.NOWKT("Q"))
            {
                strSQLText = strSQLText + CWKLNG.NOWKT(" AND TOURPOS_KD_ART = 'Q' AND TOURPOS_STATUS <> 4");
            }
            else if (strTyp == CWKLNG.NOWKT("S"))
            {
                strSQLText = strSQLText + CWKLNG.NOWKT(" AND TOURPOS_LFNR = 0");
            }
            else if (strTyp == CWKLNG.NOWKT("Z"))
            {
                strSQLText = strSQLText + CWKLNG.NOWKT(" AND TOURPOS_LFNR = 99");
            }
            else
            {
                // The selector is quoted the same way as the tour ID, so a selector of P'1 is sent
                // as P''1.
                string strRest = String.Format(CWKLNG.NOWKT(" AND TOURPOS_ID = '{0}'"), (strTyp ?? "").Replace("'", "''"));
                strSQLText = strSQLText + strRest;
            }
            p.Open(strSQLText);
            // Only the first row is read. If several rows match, which one comes first is left to
            // the database, since the query has no ORDER BY.
            if (p.MoveFirst())
            {
                this.strKdNr = p.GetString(CWKLNG.NOWKT("TOURPOS_KDNR"));
                this.strKdArt = p.GetString(CWKLNG.NOWKT("TOURPOS_KD_ART"));
                this.strName1 = p.GetString(CWKLNG.NOWKT("TOURPOS_NAME1"));
                this.strName2 = p.GetString(CWKLNG.NOWKT("TOURPOS_NAME2"));
                this.strStrasse = p.GetString(CWKLNG.NOWKT("TOURPOS_STRASSE"));
                this.strLand = p.GetString(CWKLNG.NOWKT("TOURPOS_LAND"));
                this.strPLZ = p.GetString(CWKLNG.NOWKT("TOURPOS_PLZ"));
                this.strOrt = p.GetString(CWKLNG.NOWKT("TOURPOS_ORT"));
                this.strOrtsZusatz = p.GetString(CWKLNG.NOWKT("TOURPOS_ORTS_ZUSATZ"));
                this.strTelefon = p.GetString(CWKLNG.NOWKT("TOURPOS_TELEFON"));
                this.strMobilTelefon = p.GetString(CWKLNG.NOWKT("TOURPOS_MOBILTELEFON"));
                this.strAnsprech1 = p.GetString(CWKLNG.NOWKT("TOURPOS_ANSPRECH1"));
                this.strAnsprech2 = p.GetString(CWKLNG.NOWKT("TOURPOS_ANSPRECH2"));
                this.strKdGebiet = p.GetString(CWKLNG.NOWKT("TOURPOS_KD_GEBIET"));
                this.strRFID = p.GetString(CWKLNG.NOWKT("TOURPOS_RFID"));
                this.strTankNr = p.GetString(CWKLNG.NOWKT("TOURPOS_TANK_ID"));
                this.iSollPause = p.GetInt(CWKLNG.NOWKT("TOURPOS_SOLL_PAUSE"));
                this.iFahrPause1 = p.GetInt(CWKLNG.NOWKT("TOURPOS_FAHR_PAUSE_1"));
                this.iFahrPause2 = p.GetInt(CWKLNG.NOWKT("TOURPOS_FAHR_PAUSE_2"));
                this.iBehaelterDruck = p.GetInt(CWKLNG.NOWKT("TOURPOS_BEHAELTER_DRUCK"));
                this.strSteuerNr = p.GetString(CWKLNG.NOWKT("TOURPOS_STEUER_NUMMER"));
                this.strUmsatzSteuerID = p.GetString(CWKLNG.NOWKT("TOURPOS_UMSATZ_STEUER_ID"));
                this.strSteuerCodeAbrechnung = p.GetString(CWKLNG.NOWKT("TOURPOS_STEUER_CODE_ABRECHNUNG"));
                this.strSteuerCodeRechnung = p.GetString(CWKLNG.NOWKT("TOURPOS_STEUER_CODE_RECHNUNG"));
                this.strBetriebsCode = p.GetString(CWKLNG.NOWKT("TOURPOS_BETRIEBS_CODE"));
                this.strStaatsCode = p.GetString(CWKLNG.NOWKT("TOURPOS_STAATS_CODE"));
                this.iFeiertagsBelieferung = p.GetInt(CWKLNG.NOWKT("TOURPOS_FEIERTAGS_BELIEFERUNG"));
                this.iPositionstyp = p.GetInt(CWKLNG.NOWKT("TOURPOS_POSITIONS_TYP"));
            }
            }
        }
    }
}
