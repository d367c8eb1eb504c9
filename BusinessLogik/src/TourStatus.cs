/*
 * Defines status codes for tours and for tour positions as static integer fields rather than
 * enums, so callers compare plain ints. TourStatus wraps one code and turns it into a localized
 * display text or an icon name. Only six codes have their own text and icon, and all others share
 * a fallback. TourposStatus is a separate numbering whose values overlap those of TourStatus in
 * part, and the conversion methods here do not read it.
 */
using System;
using JalreRio;

namespace BusinessLogik
{

	public class TourStatus
	{
		/// <summary>
		/// Set only through the constructor, so an instance's code cannot change after creation.
		/// Any int is accepted, including values with no named constant.
		/// </summary>
		public int Status { get;  private set; }
        public static readonly int eNICHT_BEARBEITET = -1;
        public static readonly int eAKZEPTIERT = 0;
		public static readonly int eBEGONNEN = 1;
        public static readonly int eFUELLSTAND_QUELLE= 2;
		public static readonly int eWIEDER_AUFGENOMMEN = 3;
        public static readonly int eABGEBROCHEN = 4;
        public static readonly int eBEENDET = 5;
        public static readonly int eVORLADER_START = 6;
        public static readonly int eVORLADER_ENDE=7;
        public static readonly int eENTLADER_START = 8;
        public static readonly int eENTLADER_ENDE = 9;
        public static readonly int eFAHRZEUG_ABGESTELLT = 10;
        public static readonly int eBEGINN_VORBEREITUNGEN_ABGESCHLOSSEN = 11;
        public static readonly int eABGEGEBEN = 12;
        public static readonly int eFORTFUEHREN = 13;
		public static readonly int eWAREGELADEN_FAHRZEUG_ABGESTELLT = 198;
		public static readonly int eWAREGELADEN_FAHRZEUG_TAUSCH = 199;

	    public TourStatus(int status)
		{
			Status = status;
		}

	    /// <summary>
	    /// Compares the code against the constants in turn. Codes such as eFUELLSTAND_QUELLE (2) or
	    /// eFORTFUEHREN (13), and any unnamed value, fall through to the fallback text.
	    /// </summary>
	    public override string ToString()
		{
		if (Status == eNICHT_BEARBEITET)
                return LNG.DE(global::CWKLNG.WKT_(18460));
		else if (Status == eAKZEPTIERT)
                return LNG.DE(global::CWKLNG.WKT_(73430));
		else if  (Status == eBEGONNEN)
                return LNG.DE(global::CWKLNG.WKT_(73431));
		else if  (Status == eWIEDER_AUFGENOMMEN)
                return LNG.DE(global::CWKLNG.WKT_(34232));
		else if  (Status == eABGEBROCHEN)
                return LNG.DE(global::CWKLNG.WKT_(5963));
		else if  (Status == eBEENDET)
                return LNG.DE(global::CWKLNG.WKT_(48906));
            return LNG.DE(global::CWKLNG.WKT_(2320));
        }

        /// <summary>
        /// Static form of the same branches as the instance ToString, for a bare int. A text
        /// changed in one method must be changed in the other to keep them consistent.
        /// </summary>
        public static String ToString(int status)
        {
	        if (status == eNICHT_BEARBEITET)
		        return LNG.DE(global::CWKLNG.WKT_(18460));
	        else if (status == eAKZEPTIERT)
		        return LNG.DE(global::CWKLNG.WKT_(73430));
	        else if  (status == eBEGONNEN)
		        return LNG.DE(global::CWKLNG.WKT_(73431));
	        else if  (status == eWIEDER_AUFGENOMMEN)
		        return LNG.DE(global::CWKLNG.WKT_(34232));
	        else if  (status == eABGEBROCHEN)
		        return LNG.DE(global::CWKLNG.WKT_(5963));
	        else if  (status == eBEENDET)
		        return LNG.DE(global::CWKLNG.WKT_(48906));
	        return LNG.DE(global::CWKLNG.WKT_(2320));
        }

        /// <summary>
        /// Picks an icon name for the same six codes. eBEGONNEN and eWIEDER_AUFGENOMMEN share one
        /// icon, and every other code, such as 6, gets IDI_BLITZ.
        /// </summary>
        public static String ToImgfilename(int status)
        {
	        if (status == eNICHT_BEARBEITET)
		        return ObdemexBasePage.ObdemexIcons.IDI_TOURPOS_OFFEN;
	        else if (status == eAKZEPTIERT)
		        return ObdemexBasePage.ObdemexIcons.IDI_LISTEN_CHECK_KREUZ;
	        else if  (status == eBEGONNEN)
		        return ObdemexBasePage.ObdemexIcons.IDI_TOUREN_NEU;
	        else if  (status == eWIEDER_AUFGENOMMEN)
		        return ObdemexBasePage.ObdemexIcons.IDI_TOUREN_NEU;
	        else if  (status == eABGEBROCHEN)
		        return ObdemexBasePage.ObdemexIcons.IDI_TOURPOS_ABGEBROCHEN;
	        else if  (status == eBEENDET)
		        return ObdemexBasePage.ObdemexIcons.IDI_TOURPOS_BEARBEITET;
	        return ObdemexBasePage.ObdemexIcons.IDI_BLITZ;
        }


   }

    public class TourposStatus
    {
        public static readonly int Offen = 0;
        public static readonly int Begonnen = 1;
        public static readonly int Abgebrochen = 2;
        public static readonly int WiederAufgenommen = 3;
        public static readonly int Storniert = 4;
        public static readonly int Beendet = 5;
        public static readonly int Unterbrochen = 6;
        public static readonly int KUNDE_CHECKIN = 8;
        public static readonly int KUNDE_NICHT_IN_REICHWEITE = 9;

        /// <summary>
        /// These negative values lie outside the 0 to 9 range of the other codes here, so they
        /// cannot collide with them. The numbering above also skips 7.
        /// </summary>
        public static readonly int BegonnenLager = -999;
        public static readonly int BeendetLager = -998;
    }
}
