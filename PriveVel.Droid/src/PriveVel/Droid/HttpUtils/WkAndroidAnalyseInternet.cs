/*
 * Reports which network transports are connected as a bit mask and turns Wi-Fi on or off, using
 * Android system services obtained through the shared WkActivity instance. ConnectedStatus asks
 * the connectivity service about each transport type in turn and ORs a distinct bit for every
 * connected one, so callers test individual bits rather than compare the whole value.
 */
using Android.Content;
using Android.Net;
using Interfaces;

namespace PriveVel.Droid.HttpUtils
{
    public class WkAndroidAnalyseInternet : WkAnalyseInternet
    {
        public override void SetWifiEnabled(bool enabled)
        {
            Android.Net.Wifi.WifiManager wf = (Android.Net.Wifi.WifiManager)WkActivity.Instance.GetSystemService(Context.WifiService);
            wf.SetWifiEnabled(enabled);
        }
        public override int ConnectedStatus()
        {
            ConnectivityManager connMgr = (ConnectivityManager)WkActivity.Instance.GetSystemService(Context.ConnectivityService);
            // Bits are 1 for mobile, 2 for Wi-Fi, 4 for WiMAX and 8 for Ethernet. With mobile and
            // Wi-Fi both up the result is 1|2 = 3, and with nothing connected, or no connectivity
            // service, it is 0.
            int conType = 0;
            if (connMgr == null)
            {
                return conType;
            }

            NetworkInfo networkInfo = connMgr.GetNetworkInfo(ConnectivityType.Mobile);
            if (networkInfo != null && networkInfo.IsConnected)
            {
                conType = conType | 1;
            }

            networkInfo = connMgr.GetNetworkInfo(ConnectivityType.Wifi);
            if (networkInfo != null && networkInfo.IsConnected)
            {
                conType = conType | 2;
            }

            networkInfo = connMgr.GetNetworkInfo(ConnectivityType.Wimax);
            if (networkInfo != null && networkInfo.IsConnected)
            {
                conType = conType | 4;
            }

            networkInfo = connMgr.GetNetworkInfo(ConnectivityType.Ethernet);
            if (networkInfo != null && networkInfo.IsConnected)
            {
                conType = conType | 8;
            }

            return conType;
        }
    }
}
