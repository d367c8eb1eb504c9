/*
 * Bit flags for the kinds of scanner that are available. Values combine with |, and each Contains
 * check tests one bit, either on the wrapped value or on an int passed to the static overload.
 * Example: 5 is INTERNAL | NFC, so ContainsInternal and ContainsNfc are true and ContainsOCR is
 * false.
 */
namespace CommonUtilities
{
    public class WkScannerTypes
    {
        public static readonly int UNDEFINED = 0;
        public static readonly int INTERNAL = 1;
        public static readonly int FOTO = 2;
        public static readonly int NFC = 4;
        public static readonly int OCR = 8;
        int m_ScannerTypes = 0;
        public WkScannerTypes(int scannerType)
        {
            m_ScannerTypes = scannerType;
        }

        /// <summary>
        /// True only when no bit at all is set; a value such as 16 is not undefined even though
        /// every Contains check is false.
        /// </summary>
        public bool IsUndefined()
        {
            return m_ScannerTypes == WkScannerTypes.UNDEFINED;
        }

        public bool ContainsInternal()
        {
            return (m_ScannerTypes & WkScannerTypes.INTERNAL) != 0;
        }

        public bool ContainsNfc()
        {
            return (m_ScannerTypes & WkScannerTypes.NFC) != 0;
        }

        public bool ContainsOCR()
        {
            return (m_ScannerTypes & WkScannerTypes.OCR) != 0;
        }

        public bool ContainsFotoscanning()
        {
            return (m_ScannerTypes & WkScannerTypes.FOTO) != 0;
        }

        public static bool ContainsInternal(int scannertypes)
        {
            return (scannertypes & WkScannerTypes.INTERNAL) != 0;
        }

        public static bool ContainsNfc(int scannertypes)
        {
            return (scannertypes & WkScannerTypes.NFC) != 0;
        }

        public static bool ContainsOCR(int scannertypes)
        {
            return (scannertypes & WkScannerTypes.OCR) != 0;
        }

        public static bool ContainsFotoscanning(int scannertypes)
        {
            return (scannertypes & WkScannerTypes.FOTO) != 0;
        }
    }
}
