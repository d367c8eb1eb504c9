using System;
using JalreRio;
using WkGrafik;
using WkBase;
using PageBase;
using Controls;
using PrabordDB;

namespace BusinessLogik
{
    public class AKTION_SZ_DATA
    {
        /// <summary>
        /// Activity id, as used for the current activity elsewhere.
        /// </summary>
        public Int32    iAktionID;
        public String   strBezeichnung;
        /// <summary>
        /// Duration in minutes.
        /// </summary>
        public Int32    iMinuten; 
    }
}
