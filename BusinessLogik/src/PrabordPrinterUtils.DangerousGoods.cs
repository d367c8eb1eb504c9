/*
 * Replaces each placeholder in a print line with translated text, using a three-character code
 * taken from the placeholder and the message processing's translation.
 */
using System;
using JalreRio;

namespace BusinessLogik
{
    public partial class PrabordPrinterUtils
    {
        /// <summary>
        /// Es werden die Platzhalter durch die passenden Texte ersetzt
        /// </summary>
        private static void ReplaceGGVS(ref string strZeile, String strHashTag, int iTabellenID, String strGGVSNr)
        {
            int iStart;
            int iEnd;
            string strFeldname, strGGVS;

            // Repeats until the line holds no further occurrence of the tag.
            while (true)
            {
                iStart = strZeile.IndexOf(strHashTag);
                if (iStart == -1)
                    break;

                iEnd = strZeile.IndexOf(CWKLNG.NOWKT("#"), iStart + 1);

                strFeldname = strZeile.Substring(iStart, iEnd - iStart + 1);
                // The code is the three characters before the field's closing marker, so a
                // 10-character field yields indices 6 to 8.
                strGGVS = strFeldname.Substring(strFeldname.Length - 4, 3);

                strGGVS = PrabordDB.Instance.m_Nachrichtenverarbeitung.Translate(iTabellenID, strGGVS, strGGVSNr);

                WkUtil.ReplaceStr(ref strZeile, strFeldname, strGGVS, false, PrabordPrinterHandler.m_ValToUpper);
            }
        }
    }
}
