/*
 * Reads the tour header columns from the current row of a data cursor into a plain holder: id,
 * label, planned begin and end, remark, status, two flags and target kilometers. Load looks up
 * each column by name through CWKLNG.NOWKT and returns a new instance.
 */
using JalreRio;

namespace BusinessLogik
{
	/// <summary>
	/// Header data of one planned tour, read from a tour row.
	/// </summary>
	public class ALLE_TOUREN_DATA
	{
		public string strTourID;
        public string strTourBezeichnung;
        public COleDateTime odtTourBeginnPlan;
        public COleDateTime odtTourEndePlan;
        public string strTourBemerkung;
        /// <summary>
        /// TourStatus.ToString(int) and ToImgfilename turn this code into a label and an icon, and
        /// any code without its own branch there gets the shared fallback.
        /// </summary>
        public int iTourStatus;
        public int nKzReihenfolgeAenderbar;
        public int nKzEingabeKm;
        public int iSollKilometer;
        public string strProduktNr;
        public string strProduktName;

        /// <summary>
        /// Returns null for a null cursor. strProduktNr and strProduktName are not set here and
        /// stay null.
        /// </summary>
        public static ALLE_TOUREN_DATA Load(JalreRio.IWkDataItem aOleDbSql)
        {
            if (aOleDbSql == null)
                return null;


            // Because the object initializer runs before anything is returned, a getter that
            // throws means the caller never receives a partly filled instance.
            return new ALLE_TOUREN_DATA()
            {
                strTourID = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOUR_ID")),
                strTourBezeichnung = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOUR_BEZEICHNUNG")),
                odtTourBeginnPlan = aOleDbSql.GetDateTime(global::CWKLNG.NOWKT("TOUR_TOURBEGIN_PLAN")),
                odtTourEndePlan = aOleDbSql.GetDateTime(global::CWKLNG.NOWKT("TOUR_TOURENDE_PLAN")),
                iTourStatus = aOleDbSql.GetInt(global::CWKLNG.NOWKT("TOUR_STATUS")),
                nKzReihenfolgeAenderbar = aOleDbSql.GetInt(global::CWKLNG.NOWKT("TOUR_KZ_REIHENFOLGE")),
                nKzEingabeKm = aOleDbSql.GetInt(global::CWKLNG.NOWKT("TOUR_KZ_EINGABE_KM_STAND")),
                strTourBemerkung = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOUR_BEMERKUNG")),
                iSollKilometer = aOleDbSql.GetInt(global::CWKLNG.NOWKT("TOUR_SOLL_KM"))
            };

        }
	}
}
