/*
 * Two plain data holders with public fields and default values set in their constructors.
 * VE_LADEMITTEL_DATA starts with iLMID -1, zero counts and bNeuEingefuegt false, while its strings
 * stay null. VE_LMB_DATA starts with iLMID 0, and iTmpool_nr, not set in the constructor, takes
 * the int default 0.
 */
using System;
using JalreRio;

namespace BusinessLogik
{
    //---------------------------------------------------------------------------
    //
    //  VE_LADEMITTEL_DATA - 
    //
    public class VE_LADEMITTEL_DATA
    {
        public int iLMID;
        public string strBezeichnung;
        public int iLaden;
        public int iEntladen;
        public string strKurzBezeichnung;
        public Int32 iKontoSaldo;
        public bool bNeuEingefuegt;
        public string strIconname;

        public VE_LADEMITTEL_DATA()
        {
            iLMID = -1;
            iLaden = 0;
            iEntladen = 0;
            iKontoSaldo = 0;
            bNeuEingefuegt = false;
        }
    }  // VE_LADEMITTEL_DATA


    //---------------------------------------------
    //
    //  VE_LMB_DATA 
    //
    //
    public class VE_LMB_DATA
    {
        public int iLMID;
        public int iLaden;
        public int iEntladen;
        public int iTmpool_nr;
        public int iAllesLoeschen;

        public VE_LMB_DATA()
        {
            iLMID = 0;
            iLaden = 0;
            iEntladen = 0;
            iAllesLoeschen = 0;
        }
    } // VE_LMB_DATA



}
