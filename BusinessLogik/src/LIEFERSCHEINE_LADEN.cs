/*
 * Public-field record with two IDs, a product string and barcodes.
 */
using JalreRio;

namespace BusinessLogik
{
    public class LIEFERSCHEINE_LADEN
    {
        public string strLSID;
        public string strLSPosID;
        public string strProdukt;
        public CStringArray strArrBarcodes;
    }
}
