/*
 * Subclasses report connectivity as an int code and can switch Wi-Fi on or off, and
 * ConnectedStatusDesc turns that code into a fixed label.
 */
namespace Interfaces
{
    public abstract class WkAnalyseInternet
    {
        public const int NOT_CONNECTED       = 0;
        public const int CONNECTED_MOBILE    = 1;
        public const int CONNECTED_WIFI      = 2;
        public const int CONNECTED_WIMAX     = 4;
        public const int CONNECTED_ETHERNET  = 8;

        public abstract int ConnectedStatus();
        public abstract void SetWifiEnabled(bool enabled);

        /// <summary>
        /// The switch matches only exact single codes, so any other value, such as 3 even though
        /// the codes are powers of two, gets the NOT CONNECTED label.
        /// </summary>
        public string ConnectedStatusDesc()
        {
            switch (ConnectedStatus())
            {
                case CONNECTED_MOBILE:
                    return CWKLNG.NOWKT("MOBILE"); 
                case CONNECTED_WIFI:
                    return CWKLNG.NOWKT("WIFI"); 
                case CONNECTED_WIMAX:
                    return CWKLNG.NOWKT("WIMAX"); 
                case CONNECTED_ETHERNET:
                    return CWKLNG.NOWKT("ETHERNET"); 
                default:
                    return CWKLNG.NOWKT("NOT CONNECTED"); 
            }
        }
    }
}
