/*
 * Holds the outcome of a text recognition as an IWkScanResult that reports scanner type UNDEFINED
 * and request code -1. The constructor fills source, data and label type, while Barcode stays null
 * until SetResult, which can later replace data and label type but never DecodedSource.
 */
using System;
using System.Text.RegularExpressions;
using CommonUtilities;
using JalreRio;

namespace WkBase
{
    public class WkOCRResult : IWkScanResult
    {
        public String Barcode { get; private set; }
        public String DecodedSource { get; private set; }
        public String DecodedData { get; private set; }
        public string DecodedLabelType { get; private set; }

        public char Symbol { get; private set; }
        public char Modifier { get; private set; }
        public bool IsAIM { get; private set; }
        private static readonly Regex AIMPattern = new Regex("[A-IK-PR-TXZ]");
        public string SenderIDC { get; private set; }
        public int ScannerType { get { return WkScannerTypes.UNDEFINED; } }
        public int RequestCode { get { return -1; } }

        public void SetResult(string strBarcode, string strDecodedData, string strDecodedLabelType)
        {
            Barcode = strBarcode;
            DecodedData = strDecodedData;
            DecodedLabelType = strDecodedLabelType;
        }

        public WkOCRResult(String decodedSource, String decodedData, String decodedLabelType, String senderIDC = null)
        {
            DecodedSource = decodedSource;
            DecodedData = decodedData;
            DecodedLabelType = decodedLabelType;

            // Null when the caller leaves out the optional argument.
            SenderIDC = senderIDC;
        }
    }
}
