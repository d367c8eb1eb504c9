using Android.Runtime;
using Com.Zenmefen.Navapp.Internals;

namespace Com.Zenmefen.Navapp
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Trip.Listener']"
    [global::Android.Runtime.Register ("com/zenmefen/navapp/Trip$Listener", "", "Com.Zenmefen.Navapp.ITripListenerInvoker")]
    public interface ITripListener : global::Com.Zenmefen.Navapp.Internals.ICallback
    {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Trip.Listener']/method[@name='onTripActive' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.Trip']]"
        [global::Android.Runtime.Register ("onTripActive", "(Lcom/zenmefen/navapp/Trip;)V", "GetOnTripActive_Lcom_zenmefen_navapp_Trip_Handler:Com.Zenmefen.Navapp.ITripListenerInvoker, ZalvaFen")]
        void OnTripActive (global::Com.Zenmefen.Navapp.ITrip p0);
    }
}
