using System.Collections.Generic;

namespace BusinessLogik
{
    /// <summary>
    /// One customer restriction bound to a dialog control; every instance is kept in the static
    /// list.
    /// </summary>
    public class KUNDEN_BESCHRAENKUNGEN
    {
        public static List<KUNDEN_BESCHRAENKUNGEN> m_aListKundenBeschraenkungen = new List<KUNDEN_BESCHRAENKUNGEN>();  //!< komplette Liste der gemachten Beschränkungen

        /// <summary>
        /// Value at load time, kept next to bGesetzt so the initial and current states can be
        /// compared.
        /// </summary>
        public bool    bGesetztInitial = false;   //!< Beschraenkung setzen
        public bool    bGesetzt = false;          //!< Beschraenkung setzen
        public string  strControlID = "";         //!< Controll-ID im Dialog
        public int     iBesNr = -1;               //!< BESCHRAENKUNGS_NR aus KUNDEN_SICHTEN
        public string  strBesName = "";           //!< Beschraenkungsname
    }
}
