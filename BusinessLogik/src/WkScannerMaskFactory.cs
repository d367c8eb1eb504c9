using System;
using CommonUtilities;

namespace BusinessLogik
{
	/// <summary>
	/// Zusätzliche  Scannerschutzeinstellungen 
	/// </summary>
	public class WkScannerMaskFactory
	{
		private static IWkScannerMask scannerfilter ;
		

		/// <summary>
		/// Liefert eine Scannermaske auf Grund der Wkini Wkconvert.ini->Scannen->ScanMask
		/// </summary>
		/// <returns></returns>
        public static IWkScannerMask Create()
        {
            // The default 0,0,0 is used when the setting is missing.
            return Create(WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Scannen"), CWKLNG.NOWKT("ScanMask"), CWKLNG.NOWKT("0,0,0")).Split(',')); 
        }

		/// <summary>
		/// Erzeugt eine Instanz des Scanmaskenobjektes. 
		/// </summary>
		/// <param name="scanmaskpar">parameter mit dem String .split(',');</param>
		/// <returns></returns>
		public static IWkScannerMask Create(string[] scanmaskpar)
		{
            // A no-mask filter is the result whenever fewer than three values are given.
            scannerfilter = new WkScannerNoMask();

            lock (scannerfilter)
            {
                if (scanmaskpar == null || scanmaskpar.Length < 3)
                    return scannerfilter;

                // The order is fixed: minimum length, then hours, then minutes; values are read
                // through WkUtil.ToInt.
                int minlength = JalreRio.WkUtil.ToInt(scanmaskpar[0]);
                int minushour = JalreRio.WkUtil.ToInt(scanmaskpar[1]);
                int minustmin = JalreRio.WkUtil.ToInt(scanmaskpar[2]);

                scannerfilter = new WkScannerMask(minlength, minushour, minustmin);
                return scannerfilter;
            }
        }
	}
}
