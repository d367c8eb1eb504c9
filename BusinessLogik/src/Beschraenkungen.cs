/*
 * Integer codes for restrictions, grouped by number range: fill options are 400 to 402, hose
 * lengths are 410 and 411, and plastic tank is 449.
 */
using JalreRio;
namespace BusinessLogik
{
    public class Beschraenkungen
    {
        public static readonly int  BES_FuelloptionNEIN = 400;
        public static readonly int  BES_FuelloptionJA = 401;
        public static readonly int  BES_FuelloptionGENAU = 402;

        public static readonly int  BES_SchlauchLaengeGT50 = 410;
        public static readonly int  BES_SchlauchLaengeGT70 = 411;

        public static readonly int  BES_PlastikTank = 449;
   }


}
