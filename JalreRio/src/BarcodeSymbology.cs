using System.Collections.Generic;

namespace JalreRio
{
    /// <summary>
    /// The symbology named by the AIM identifier (ISO/IEC 15424) at the start of a scanned code:
    /// "]" + symbology character + modifier, e.g. "]C1" for GS1-128.
    /// </summary>
    public class BarcodeSymbology
    {
        private static readonly Dictionary<char, string> m_Symbologies = new Dictionary<char, string>
        {
            { 'A', "Code 39" }, { 'C', "Code 128" }, { 'E', "EAN/UPC" }, { 'F', "Codabar" },
            { 'G', "Code 93" }, { 'I', "Interleaved 2 of 5" }, { 'L', "PDF417" }, { 'M', "MSI" },
            { 'P', "Plessey" }, { 'Q', "QR Code" }, { 'U', "MaxiCode" }, { 'X', "Other" },
            { 'd', "Data Matrix" }, { 'e', "GS1 DataBar" }, { 'z', "Aztec" },
        };

        /// <summary>The three characters of the AIM identifier.</summary>
        public string AimID { get; private set; }
        public string Symbology { get; private set; }

        /// <summary>Null when barcode does not start with a known AIM identifier.</summary>
        public static BarcodeSymbology GetFromAimBarcode(string barcode)
        {
            string name;
            if (barcode == null || barcode.Length < 3 || barcode[0] != ']' || !m_Symbologies.TryGetValue(barcode[1], out name))
                return null;
            return new BarcodeSymbology { AimID = barcode.Substring(0, 3), Symbology = name };
        }
    }
}
