/*
 * Cuts a fixed section out of scanned codes through two IWkScannerMask implementations:
 * WkScannerNoMask passes every code through, and WkScannerMask removes leading and trailing chars
 * and can require an exact length. Filter signals rejection by returning false, and in that case
 * hands back the input unchanged.
 */
using System;
using JalreRio;

namespace CommonUtilities
{
    public class WkScannerNoMask : IWkScannerMask
    {
        public bool Filter(String scanCode, out String filteredScanCode)
        {
            filteredScanCode = scanCode;
            return true;
        }
    }

    public class WkScannerMask : IWkScannerMask
    {
        // Konstruktor
        public WkScannerMask(Int32 iVorne, Int32 iHinten, Int32 iStellen)
        {
            m_iVorne = iVorne;
            if (iHinten < 0)
            {
                iHinten = 0;
            }
            m_iHinten = iHinten;
            m_iStellen = iStellen;
        }

        private Int32 m_iVorne;
        private Int32 m_iHinten;
        private Int32 m_iStellen;

        public bool Filter(String scanCode, out String filteredScanCode)
        {
            if (String.IsNullOrEmpty(scanCode))
            {
                filteredScanCode = scanCode;
                return false;
            }
            // A negative length, or all three values at 0, accepts the code unchanged.
            if (m_iStellen < 0 || (m_iVorne == 0 && m_iHinten == 0 && m_iStellen == 0))
            {
                filteredScanCode = scanCode;
                return true;
            }

            Int32 pos; // Index, ab wo der Barcode ausgeschnitten wird (von links)
            // A negative leading count starts the cut that many chars from the end: with iVorne -4
            // and a 10-char code, pos is 6.
            if (m_iVorne < 0)
                pos = scanCode.Length + m_iVorne; // Anz.zu löschende Zeichen von rechts negativ einsetzen
            else
                pos = m_iVorne;
            Int32 length = m_iStellen;
            // Length 0 keeps everything between the two cuts: "AB123456XY" with 2, 2, 0 gives
            // "123456". A fixed length plus both cuts must equal the code length, so 2, 2, 6
            // accepts this code and 2, 2, 5 rejects it.
            if (length == 0)
                length = scanCode.Length - pos - m_iHinten;
            else if (length + pos + m_iHinten != scanCode.Length)
            {
                filteredScanCode = scanCode;
                return false;
            }
            filteredScanCode = StringUtils.Substring(scanCode, pos, length);
            return true;
        }
    }
}
