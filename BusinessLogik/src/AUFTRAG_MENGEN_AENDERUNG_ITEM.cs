/*
 * Holds one change line with its unit ID, article number, strGestell, packing fields, quantity,
 * status and iAnbruch, all set in the constructor. Afterwards only quantity and status can change,
 * through AddMenge and SetMenge. VEID joins the unit ID and sequence number, StatusBezeichnung
 * looks up the status text in the database on every read, and Bezeichnung falls back to the
 * article number.
 */
using System;


namespace BusinessLogik
{
    public class AUFTRAG_MENGEN_AENDERUNG_ITEM
    {
        public static readonly string SEP = CWKLNG.NOWKT("|");

        public string strVEID { get; private set; }
        public string strArtNr { get; private set; }
        public string strBezeichnung { get; private set; }
        public string strGestell { get; private set; }
        public string gebEinheit { get; private set; }
        public int gebWert { get; private set; }
        public string packArt { get; private set; }
        public string strLeergutArtNrGebindeeinheit { get; private set; }
        public string strLeergutArtNrEinheitimGebinde { get; private set; }

        public int iLfNr { get; private set; }
        public int iMenge { get; private set; }
        public string MengenEinheit { get; private set; }
        public int iStatus { get; private set; }
        public int iAnbruch { get; private set; }

        private int iItemID;

        public override string ToString()
        {
            // Puts CWKLNG.BL before each part: unit ID, article number, strGestell, quantity and
            // sequence number.
            return CWKLNG.BL + strVEID + CWKLNG.BL + strArtNr + CWKLNG.BL + strGestell + CWKLNG.BL + iMenge.ToString() + CWKLNG.BL + iLfNr.ToString();
        }

        /// <summary>
        /// Parameters are assigned by name, and their order differs from the property order:
        /// strVersandeinheitID fills strVEID, and the two empty-goods parameters come in the
        /// reverse order of their properties. Nothing is validated, so nulls are stored as given.
        /// </summary>
        public AUFTRAG_MENGEN_AENDERUNG_ITEM(int iItemID, string strBezeichnung, int iMenge, string strMengenEinheit, int iStatus, string strVersandeinheitID, string strArtNr, string strGestell, int iLfNr, string gebEinheit, int  gebWert, string packArt, string strLeergutArtNrEinheitimGebinde, string strLeergutArtNrGebindeeinheit, int iAnbruch)
        {
            this.strBezeichnung = strBezeichnung;
            this.iMenge = iMenge;
            this.MengenEinheit = strMengenEinheit;
            this.iStatus = iStatus;
            this.strVEID = strVersandeinheitID;
            this.strArtNr = strArtNr;
            this.strGestell = strGestell;
            this.iLfNr = iLfNr;
            this.gebEinheit = gebEinheit;
            this.gebWert = gebWert;
            this.packArt = packArt;
            this.strLeergutArtNrEinheitimGebinde = strLeergutArtNrEinheitimGebinde;
            this.strLeergutArtNrGebindeeinheit = strLeergutArtNrGebindeeinheit;
            this.iAnbruch = iAnbruch;
            this.iItemID = iItemID;
        }

        /// <summary>
        /// For example, strVEID "A1" with iLfNr 3 gives "A1", then SEP, then "3".
        /// </summary>
        public string VEID { get { return strVEID + SEP + iLfNr.ToString(); } }

        public string StatusBezeichnung
        {
            get
            {
                // The using block disposes the cursor even when the return inside it runs.
                using (CDbCursorSql oC = new CDbCursorSql())
                {
                    oC.Open(String.Format(
                        PrabordDB.CWKLNG.NOWKT("SELECT VESTAT_BEZEICHNUNG FROM VEStatus WHERE VESTAT_ID = {0}"), this.iStatus));

                    // If no VEStatus row matches iStatus, control falls through to the
                    // empty-string return.
                    if (oC.MoveFirst())
                    {
                        return oC.GetString(PrabordDB.CWKLNG.NOWKT("VESTAT_BEZEICHNUNG"));
                    }
                }
                return "";
            }
        }

        public string Bezeichnung
        {
            get
            {
                // A null or empty description gives the article number instead, so "" with
                // strArtNr "4711" yields "4711".
                if (String.IsNullOrEmpty(this.strBezeichnung))
                {
                    return strArtNr;
                }
                return strBezeichnung;
            }
        }

        public int AddMenge(int iAnz)
        {
            // A negative iAnz lowers the quantity, and there is no check on the result's range.
            this.iMenge = this.iMenge + iAnz;
            return iMenge;
        }

          public int SetMenge(int iMenge, int iStatus)
        {
            // Quantity and status are replaced together, and the new quantity is returned.
            this.iMenge = iMenge;   
            this.iStatus =iStatus;     
            return iMenge;
        }

    }
}
