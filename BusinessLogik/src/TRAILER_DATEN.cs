/*
 * Holds the data of one trailer, with the same shape as the truck data minus the parking,
 * shelf-life and external number fields. Dimensions and axle count default to 0 and are copied as
 * they are.
 */
using JalreRio;

namespace BusinessLogik
{
    public class TRAILER_DATEN
    {
        #region Member

        public string strNummer;
        public string strKennzeichen;
        public int iLadegewicht;
        public int iLeergewicht;
        public int iGesamtgewicht;
        public int iEigenFremd;
        public string strGestellFahrzeug;
        public string strPlombe;
        public double dVolumenGeladen;

        public int LengthMM;
        public int WidthMM;
        public int HeightMM;
        public int NoOfAxles;

        #endregion

        #region Methoden
        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        public TRAILER_DATEN()
        {
            iLadegewicht = 0;
            iLeergewicht = 0;
            iGesamtgewicht = 0;
            iEigenFremd = 0;
            strGestellFahrzeug = CWKLNG.NOWKT("0");
            dVolumenGeladen = 0;
        }

        /// <summary>
        /// Writes only the Trailer properties, using total weight rather than load or empty weight.
        /// Truck and trailer can therefore fill one profile in either order without overwriting
        /// each other.
        /// </summary>
        public void SetVehicleProfile(WkVehicleProfile profile)
        {
            profile.TrailerTotalWeightInKg = iGesamtgewicht;
            profile.TrailerLengthMM = LengthMM;
            profile.TrailerWidthMM = WidthMM;
            profile.TrailerHeightMM = HeightMM;
            profile.TrailerNoOfAxles = NoOfAxles;
        }

        #endregion Methoden
    } // class TRAILER_DATEN 
} // namespace BusinessLogik
