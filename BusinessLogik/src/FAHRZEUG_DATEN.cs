/*
 * Holds the data of one truck. The constructor zeroes the weights, volume and shelf-life values
 * and sets strGestellFahrzeug; the other strings stay null and all dimensions stay 0.
 * SetVehicleProfile writes only the truck part of a WkVehicleProfile, so a trailer can fill the
 * same profile independently.
 */
using JalreRio;

namespace BusinessLogik
{
    public class FAHRZEUG_DATEN
    {
        #region Member
        public string strNummer;
        public string strKennzeichen;
        public int iLadegewicht;
        public int iLeergewicht;
        public int iGesamtgewicht;
        public int iEigenFremd;
        public string strGestellFahrzeug;
        public string strStellplatz;
        public string strPlombe;
        public int iProdHaltbarkeit;
        public double dVolumenGeladen;
        public string strTypIntern;
        public int LengthMM;
        public int WidthMM;
        public int HeightMM;
        public int NoOfAxles;
        public string strExtFzNum;
        public string strExtFzNum2;

        #endregion

        #region Methoden
        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        public FAHRZEUG_DATEN()
        {
            iLadegewicht = 0;
            iLeergewicht = 0;
            iGesamtgewicht = 0;
            iEigenFremd = 0;
            strGestellFahrzeug = CWKLNG.NOWKT("0");
            iProdHaltbarkeit = 0;
            dVolumenGeladen = 0;
        }

        /// <summary>
        /// Copies the total weight, not the load or empty weight, along with the millimetre
        /// dimensions and axle count. Dimensions never assigned are passed on as 0. Only Truck
        /// properties are written, so the trailer's values in the same profile are untouched.
        /// </summary>
        public void SetVehicleProfile(WkVehicleProfile profile)
        {
            profile.TruckTotalWeightInKg = iGesamtgewicht;
            profile.TruckLengthMM = LengthMM;
            profile.TruckWidthMM = WidthMM;
            profile.TruckHeightMM = HeightMM;
            profile.TruckNoOfAxles = NoOfAxles;
        }

        #endregion Methoden
    } // class FAHRZEUG_DATEN 
} // namespace BusinessLogik
