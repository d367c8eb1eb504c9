/*
 * Holds one barcode read: its source, the raw decoded data and label type, and the barcode text
 * with any AIM symbology identifier removed.
 */
using JalreRio;
using CommonUtilities;

namespace PriveVel.Utils
{
    public class WkScanResult : IWkScanResult
    {
        public string Barcode { get; private set; }
        public string DecodedSource { get; private set; }
        public string DecodedData { get; private set; }
        public string DecodedLabelType { get; private set; }
        public char Symbol { get; private set; }
        public bool IsAIM { get; private set; }

        /// <summary>
        /// These are fixed values for every instance.
        /// </summary>
        public int ScannerType
        {
            get { return WkScannerTypes.UNDEFINED; }
        }

        public int RequestCode
        {
            get { return -1; }
        }

        /// <summary>
        /// Replaces the barcode, data and label type, but keeps DecodedSource, Symbol and IsAIM
        /// from construction.
        /// </summary>
        public void SetResult(string strBarcode, string strDecodedData, string strDecodedLabelType)
        {
            Barcode = strBarcode;
            DecodedData = strDecodedData;
            DecodedLabelType = strDecodedLabelType;
        }

        public WkScanResult(string decodedSource, string decodedData, string decodedLabelType)
        {
            DecodedSource = decodedSource;
            DecodedData = decodedData;
            DecodedLabelType = decodedLabelType;
            // An AIM identifier is three characters long, and its second character is kept as
            // Symbol. For example, "]C1ABC" gives Symbol 'C' and Barcode "ABC".
            IsAIM = !string.IsNullOrEmpty(BarcodeSymbology.GetFromAimBarcode(decodedData)?.AimID);
            if (IsAIM)
            {
                Symbol = decodedData[1];
                Barcode = decodedData.Remove(0, 3);
            }
            else
            {
                Barcode = decodedData;
            }
        }

    }
}
