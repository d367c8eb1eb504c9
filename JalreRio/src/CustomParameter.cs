/*
 * Keeps nine process-wide UI style strings (font, custom view, action bar, tab and button colours)
 * in static fields behind read-only properties, and cleans up scanner input in WkBarcode. Values
 * arrive through two SetParameter overloads, one reading section "CI" of a WkProperty and one
 * reading a "Name=value;Name=value" string; each overwrites only the names it finds, so earlier
 * values survive. ClearParameter blanks all nine. WkBarcode strips line endings and bracket
 * wrapping from a scan, then removes its three-character AIM prefix, returning null when no AIM ID
 * is found.
 */
using System;


namespace JalreRio
{
    public class CustomParameter
    {
        /// <summary>
        /// Every field starts as null, but ClearParameter sets empty strings, so an unconfigured
        /// value may read as either.
        /// </summary>
        private static string _DefaultFont = null;
        private static string _CustomView = null;
        private static string _ActionBarButtonColor = null;
        private static string _ActionBarColor = null;
        private static string _TABColor = null;
        private static string _TABColorEmphasized = null;
        private static string _ButtonColor = null;
        private static string _ButtonColorEmphasized = null;
        private static string _ButtonColorPressed = null;


        public static string DefaultFont
        {
            get { return _DefaultFont; }
        }
        public static string CustomView
        {
            get { return _CustomView; }
        }
        public static string ActionBarButtonColor
        {
            get { return _ActionBarButtonColor; }
        }
        public static string ActionBarColor
        {
            get { return _ActionBarColor; }
        }
        public static string TABColor
        {
            get { return _TABColor; }
        }
        public static string TABColorEmphasized
        {
            get { return _TABColorEmphasized; }
        }
        public static string ButtonColor
        {
            get { return _ButtonColor; }
        }
        public static string ButtonColorEmphasized
        {
            get { return _ButtonColorEmphasized; }
        }
        public static string ButtonColorPressed
        {
            get { return _ButtonColorPressed; }
        }


        /// <summary>
        /// A key is written only when ContainsKey finds it in the section, so an absent key keeps
        /// its current value instead of taking the "" default given to GetString; a null argument
        /// changes nothing.
        /// </summary>
        public static void SetParameter(WkProperty aParam)
        {
            if (aParam == null)
            {
                return;
            }
            string section = "CI";
            if (aParam.ContainsKey(section, CWKLNG.NOWKT("TABColor")))
            {
                _TABColor = aParam.GetString(section, "TABColor", "");
            }
            if (aParam.ContainsKey(section, CWKLNG.NOWKT("TABColorEmphasized")))
            {
                _TABColorEmphasized = aParam.GetString(section, "TABColorEmphasized", "");
            }
            if (aParam.ContainsKey(section, CWKLNG.NOWKT("CustomView")))
            {
                _CustomView = aParam.GetString(section, "CustomView", "");
            }
            if (aParam.ContainsKey(section, CWKLNG.NOWKT("ActionBarButtonColor")))
            {
                _ActionBarButtonColor = aParam.GetString(section, "ActionBarButtonColor", "");
            }
            if (aParam.ContainsKey(section, CWKLNG.NOWKT("ActionBarColor")))
            {
                _ActionBarColor = aParam.GetString(section, "ActionBarColor", "");
            }
            if (aParam.ContainsKey(section, CWKLNG.NOWKT("ButtonColor")))
            {
                _ButtonColor = aParam.GetString(section, "ButtonColor", "");
            }
            if (aParam.ContainsKey(section, CWKLNG.NOWKT("ButtonColorEmphasized")))
            {
                _ButtonColorEmphasized = aParam.GetString(section, "ButtonColorEmphasized", "");
            }
            if (aParam.ContainsKey(section, CWKLNG.NOWKT("ButtonColorPressed")))
            {
                _ButtonColorPressed = aParam.GetString(section, "ButtonColorPressed", "");
            }
            if (aParam.ContainsKey(section, CWKLNG.NOWKT("DefaultFont")))
            {
                _DefaultFont = aParam.GetString(section, "DefaultFont", "");
            }
        }

        /// <summary>
        /// Example: "ButtonColor=#FF0000;DefaultFont=Arial" sets _ButtonColor to "#FF0000" and
        /// _DefaultFont to "Arial". Names match case-sensitively together with the '=', so
        /// "TABColor=" never catches a "TABColorEmphasized=" piece; unknown or empty pieces are
        /// skipped, and a repeated name keeps the later value.
        /// </summary>
        public static void SetParameter(string strParam)
        {
            if (string.IsNullOrEmpty(strParam))
            {
                return;
            }
            string[] arr = strParam.Split(';');
            foreach (string a in arr)
            {
                if (GetParameter(a, "TABColor", ref _TABColor))
                {
                }
                else if (GetParameter(a, "TABColorEmphasized", ref _TABColorEmphasized))
                {
                }
                else if (GetParameter(a, "CustomView", ref _CustomView))
                {
                }
                else if (GetParameter(a, "ActionBarButtonColor", ref _ActionBarButtonColor))
                {
                }
                else if (GetParameter(a, "ActionBarColor", ref _ActionBarColor))
                {
                }
                else if (GetParameter(a, "ButtonColor", ref _ButtonColor))
                {
                }
                else if (GetParameter(a, "ButtonColorEmphasized", ref _ButtonColorEmphasized))
                {
                }
                else if (GetParameter(a, "ButtonColorPressed", ref _ButtonColorPressed))
                {
                }
                else if (GetParameter(a, "DefaultFont", ref _DefaultFont))
                {
                }
            }
        }

        public static void ClearParameter()
        {
            _CustomView = string.Empty;
            _ActionBarButtonColor = string.Empty;
            _ActionBarColor = string.Empty;
            _TABColor = string.Empty;
            _TABColorEmphasized = string.Empty;
            _ButtonColor = string.Empty;
            _ButtonColorEmphasized = string.Empty;
            _ButtonColorPressed = string.Empty;
            _DefaultFont = string.Empty;
        }

        /// <summary>
        /// Returns false and leaves val untouched for null, empty or non-matching input; otherwise
        /// val takes the text from index parameter.Length + 1, e.g. "DefaultFont=Arial" with
        /// "DefaultFont" (11 chars) gives "Arial" from index 12.
        /// </summary>
        private static bool GetParameter(string input, string parameter, ref string val)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            if (!input.StartsWith(parameter + "="))
            {
                return false;
            }
            val = StringUtils.Substring(input, parameter.Length + 1);
            return true;
        }
    }

    public class WkBarcode
    {
        /// <param name="barcode">der KomplettString, der barcode der der Aufrufer uebergibt</param>
        /// <param name="prefix">Praefix, Default ist ]</param>
        /// <param name="suffix">Suffix, Default ist [</param>
        /// <returns>barcode ohne Aim-ID</returns>
        public static string ProcessInput(string barcode, string prefix = @"]", string suffix = @"[")
        {
            return ProcessScannerValralix(barcode);
        }

        /// <summary>
        /// Returns null for null or empty input and whenever the symbology lookup gives no AIM ID.
        /// </summary>
        public static string ProcessScannerValralix(string barcode)
        {
            if (string.IsNullOrEmpty(barcode))
            {
                return null;
            }
            // Trim removes every repeat of the character from both ends. Testing '\n' first
            // handles "...\r\n": once '\n' is gone the string ends in '\r' and the next test
            // strips it, so "]C1ABC\r\n" becomes "]C1ABC".
            if (barcode.EndsWith(CWKLNG.NOWKT("\n")))
            {
                barcode = barcode.Trim('\n');
            }
            if (barcode.EndsWith(CWKLNG.NOWKT("\r")))
            {
                barcode = barcode.Trim('\r');
            }
            // All leading '[' are removed; trailing ']' only when the scan also ends with
            // CWKLNG.BEE, otherwise the barcode becomes null.
            if (barcode.StartsWith(CWKLNG.BEB))
            {
                barcode = barcode.TrimStart('[');
                if (barcode.EndsWith(CWKLNG.BEE))
                {
                    barcode = barcode.TrimEnd(']');
                }
                else
                {
                    barcode = null;
                }
            }
            // Remove(0, 3) drops the AIM prefix of ']' plus two characters, e.g. "]C1ABC" becomes
            // "ABC".
            if (!string.IsNullOrEmpty(BarcodeSymbology.GetFromAimBarcode(barcode)?.AimID))
            {
                barcode = barcode.Remove(0, 3);
            }
            else
            {
                return null;
            }
            return barcode;
        }
    }
}
