/*
 * Holds one barcode scan and splits an AIM symbology prefix from the payload. The constructor asks
 * BarcodeSymbology whether the decoded data starts with an AIM identifier; if so, the symbol is
 * character 1 and Barcode is the data after the first three characters, otherwise Barcode is the
 * whole data.
 */
using CommonUtilities;
using System.Text.RegularExpressions;

namespace WkAndroidComponents
{
    public class WkScanResult : CommonUtilities.IWkBarcodeScanResult
    {
        public string Barcode { get; private set; }
        public string DecodedSource { get; private set; }
        public string DecodedData { get; private set; }
        public string DecodedLabelType { get; private set; }
        public char Symbol { get; private set; }
        public char Modifier { get; private set; }
        public bool IsAIM { get; private set; }
        public int ScannerType => WkScannerTypes.UNDEFINED;
        public int RequestCode => -1;
        private static readonly Regex AIMPattern = new Regex("[A-IK-PR-TXZ]");

        public void SetResult(string strBarcode, string strDecodedData, string strDecodedLabelType)
        {
            // Overwrites the text fields only; DecodedSource, Symbol and IsAIM keep their
            // constructor values and are not recalculated.
            Barcode = strBarcode;
            DecodedData = strDecodedData;
            DecodedLabelType = strDecodedLabelType;
        }

        public WkScanResult(string decodedSource, string decodedData, string decodedLabelType)
        {
            DecodedSource = decodedSource;
            DecodedData = decodedData;
            DecodedLabelType = decodedLabelType;
            // The null-conditional makes an unrecognized prefix, whether null or an empty AimID,
            // count as not AIM.
            IsAIM = !string.IsNullOrEmpty((JalreRio.BarcodeSymbology.GetFromAimBarcode(decodedData))?.AimID);
            if (IsAIM)
            {
                // Example: data "]C112345" recognized as AIM gives Symbol 'C' and Barcode "12345".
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
