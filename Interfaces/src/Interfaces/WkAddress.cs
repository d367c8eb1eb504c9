/*
 * Holds an address with two coordinate pairs and formats it as one delimited line. The constructor
 * fills only currentXcoord and currentYcoord, so xcoord and ycoord, which the formatter prints,
 * stay 0 until they are assigned directly.
 */
using System;

namespace Interfaces
{
    public class WkAddress
    {
        public double   xcoord;
        public double   ycoord;
        public double   currentXcoord;
        public double   currentYcoord;
        public string   City;
        public string   Street;
        public string   HouseNo;
        public string   Country;
        public string   Postcode;
        public string   PhoneNo;
        public string   Name;

        public WkAddress(double longitude, double latitude) : base()
        {
            currentXcoord = longitude;  //  経度
            currentYcoord = latitude;   //  緯度
        }

        /// <summary>
        /// Prefixes delim to each non-empty field but joins HouseNo and City with CWKLNG.BL, then
        /// always appends delim, CWKLNG.BRB, ycoord, CWKLNG.COLON, xcoord and CWKLNG.BRE, and
        /// finally strips the first delim and trims. Example with delim ",", Street "Main", HouseNo
        /// "5" and everything else empty: ",Main" + BL + "5" + "," + the coordinate block becomes
        /// "Main" + BL + "5,..." after the cut. The double.ToString calls use the current culture,
        /// so the decimal separator may equal the default "," delim.
        /// </summary>
        public string ToString( string delim )
        {
            if (delim == null) delim = CWKLNG.NOWKT(",");
            string  retStr    = "";
                
            if (string.IsNullOrEmpty(Name) == false)
                retStr = retStr + delim + Name;
            if (string.IsNullOrEmpty(Street) == false)
                retStr = retStr + delim + Street;
            if (string.IsNullOrEmpty(HouseNo) == false)
                retStr = retStr + CWKLNG.BL + HouseNo;
            if (string.IsNullOrEmpty(Postcode) == false)
                retStr = retStr + delim + Postcode;
            if (string.IsNullOrEmpty(City) == false)
                retStr = retStr + CWKLNG.BL + City;
            if (string.IsNullOrEmpty(PhoneNo) == false)
                retStr = retStr + delim + PhoneNo;

            retStr = retStr + delim + CWKLNG.BRB+ ycoord.ToString()+CWKLNG.COLON+xcoord.ToString()+CWKLNG.BRE;

            if (retStr.Length >= delim.Length)
                retStr = retStr.Substring(delim.Length);

            return retStr.Trim();
        }
        public override string ToString ()
        {
           return ToString(CWKLNG.NOWKT(","));
        }         
    }
}
