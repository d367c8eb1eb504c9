using Android.Runtime;
using Com.Zenmefen.Navapp.Internals;

namespace Com.Zenmefen.Navapp
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Trip.ProgressListener']"
    [global::Android.Runtime.Register ("com/zenmefen/navapp/Trip$ProgressListener", "", "Com.Zenmefen.Navapp.ITripProgressListenerInvoker")]
    public interface ITripProgressListener : global::Com.Zenmefen.Navapp.Internals.ICallback 
    {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Trip.ProgressListener']/method[@name='onTripArrival' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.Trip']]"
        [global::Android.Runtime.Register ("onTripArrival", "(Lcom/zenmefen/navapp/Trip;)V", "GetOnTripArrival_Lcom_zenmefen_navapp_Trip_Handler:Com.Zenmefen.Navapp.ITripProgressListenerInvoker, ZalvaFen")]
        void OnTripArrival (global::Com.Zenmefen.Navapp.ITrip p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Trip.ProgressListener']/method[@name='onTripProgress' and count(parameter)=3 and parameter[1][@type='com.zenmefen.navapp.Trip'] and parameter[2][@type='long'] and parameter[3][@type='int']]"
        [global::Android.Runtime.Register ("onTripProgress", "(Lcom/zenmefen/navapp/Trip;JI)V", "GetOnTripProgress_Lcom_zenmefen_navapp_Trip_JIHandler:Com.Zenmefen.Navapp.ITripProgressListenerInvoker, ZalvaFen")]
        void OnTripProgress (global::Com.Zenmefen.Navapp.ITrip p0, long p1, int p2);
    }
}
