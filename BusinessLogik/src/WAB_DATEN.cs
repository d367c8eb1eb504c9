
namespace BusinessLogik
{
    /// <summary>
    /// Swap body data: number, description and the own-or-external flag, which defaults to 0.
    /// </summary>
    public class WAB_DATEN
    {
        #region Member

        public string strNummer;
        public string strBezeichnung;
        public int iEigenFremd;

        #endregion

        #region Methoden
        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        public WAB_DATEN()
        {
            iEigenFremd = 0;
        }
        #endregion Methoden
    } // class WAB_DATEN 
}
// namespace BusinessLogik
