using System;
using Valralix.RemotingUtils;

namespace BusinessLogik
{
    public class AppModus
    {
        public static readonly char m_AutoBCPrefix = '$';
        public static bool m_AutoBCId = false;
        // Sollte der Praubtor vom Lagfunk gelöscht worden sein trotz einer Verbindung liegt der Fehler in der  SA101
        //  Flag wenn dieser Fall zutrifft
        public static bool BcIdDeletedSA101 = false;

        /// <summary>
        /// Reports the AutoBCId flag.
        /// </summary>
        public static bool IstFremdfahrer()
        {
            return m_AutoBCId;
        }


    }

    public class WkPropertyR
    {
        /// <summary>
        /// Lazy creation gives one thread-safe instance built on first access.
        /// </summary>
        private static readonly Lazy<WkPropertyR> lazyInstance = new Lazy<WkPropertyR>(() => new WkPropertyR());

        public static WkPropertyR Instance
        {
            get
            {
                return lazyInstance.Value;         
            }
        }

        // Prevent default (empty) constructor from being used. Use the singleton instance.
        private WkPropertyR()
        {
        }

        public void Save()
        {

        }

        /// <summary>
        /// Context 0 writes the running distance, 1 the manual distance; any other value does
        /// nothing, and LaufendeKM is ignored.
        /// </summary>
        public void Set(int KontextKm, string LaufendeKM, double dKM)
        {
            if (KontextKm == 0 /*AppKontext.LaufendeKM*/)
            {
                // Only update ini IF new value has been set!
                if (CBcSetup.Instance.m_LaufendeKm == dKM)
                    return;

                CBcSetup.Instance.m_LaufendeKm = dKM;
                // Commas are turned into dots so a decimal-comma culture still writes e.g. 1234,5
                // as 1234.5.
                CBcSetup.Instance.WriteSetup(string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_LAUFENDE_KM={0}"), dKM.ToString().Replace(',', '.')));
            }
            else if (KontextKm == 1 /*AppKontext.KmManuell*/)
            {
                // Only update ini IF new value has been set!
                if (CBcSetup.Instance.m_LaufendeKmManuell == dKM)
                    return;

                CBcSetup.Instance.m_LaufendeKmManuell = dKM;
                // This key is written with a space after the equals sign, unlike the
                // running-distance key.
                CBcSetup.Instance.WriteSetup(string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_KM_MANUELL= {0}"), dKM.ToString().Replace(',', '.')));
            }
        }

        /// <summary>
        /// Returns -1.0 for an unknown context; dDefault and LaufendeKM are never used.
        /// </summary>
        public double GetDouble(int KontextKm, string LaufendeKM, double dDefault)
        {
            if (KontextKm == 0 /*AppKontext.LaufendeKM*/)
                return CBcSetup.Instance.m_LaufendeKm;
            else if (KontextKm == 1 /*AppKontext.KmManuell*/)
                return CBcSetup.Instance.m_LaufendeKmManuell;

            return -1.0;
        }
    }
}
