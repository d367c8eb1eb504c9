using Android.Runtime;
using Com.Zenmefen.Navapp.Internals;

namespace Com.Zenmefen.Navapp
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Trip.PlanListener']"
    [global::Android.Runtime.Register ("com/zenmefen/navapp/Trip$PlanListener", "", "Com.Zenmefen.Navapp.ITripPlanListenerInvoker")]
    public interface ITripPlanListener : global::Com.Zenmefen.Navapp.Internals.ICallback
    {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Trip.PlanListener']/method[@name='onTripPlanResult' and count(parameter)=2 and parameter[1][@type='com.zenmefen.navapp.Trip'] and parameter[2][@type='com.zenmefen.navapp.Trip.PlanResult']]"
        [global::Android.Runtime.Register ("onTripPlanResult", "(Lcom/zenmefen/navapp/Trip;Lcom/zenmefen/navapp/Trip$PlanResult;)V", "GetOnTripPlanResult_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanResult_Handler:Com.Zenmefen.Navapp.ITripPlanListenerInvoker, ZalvaFen")]
        void OnTripPlanResult (global::Com.Zenmefen.Navapp.ITrip p0, TripPlanResult p1);
    }
}
