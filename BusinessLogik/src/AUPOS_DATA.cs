/*
 * Plain holder for one position's mark, package count and type, goods text, weight, volume and
 * loading metres.
 */
namespace BusinessLogik
{
    public class AUPOS_DATA
    {
        public string strZeichen;
        public int iPackAnz;
        public string strPackArt;
        public string strWarenBez;        
        public double dGewicht ;
        public double dVolumen ;
        public double dLademeter ;

        public AUPOS_DATA()
        {
        }
    }
}
