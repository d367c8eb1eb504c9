/*
 * Plain data holder pairing an action id with its description text and a minute count.
 */
using System;
using JalreRio;
using WkBase;
using PageBase;

namespace BusinessLogik
{
    public class AKTION_SZ_DATA
    {
        public Int32    iAktionID;
        public String   strBezeichnung;
        public Int32    iMinuten; 
    }
}
