using Com.Zenmefen.Navapp.Compatibility.Apilevel1;
using Android.OS;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Trip.PlanListener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/Trip$PlanListener", "", "Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripPlanListenerInvoker")]
	public partial interface ITripPlanListener : global::Com.Zenmefen.Navapp.Internals.ICallback {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Trip.PlanListener']/method[@name='onTripPlanResult' and count(parameter)=2 and parameter[1][@type='com.zenmefen.navapp.compatibility.apilevel1.Trip'] and parameter[2][@type='com.zenmefen.navapp.compatibility.apilevel1.Trip.PlanResult']]"
		[global::Android.Runtime.Register ("onTripPlanResult", "(Lcom/zenmefen/navapp/compatibility/apilevel1/Trip;Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult;)V", "GetOnTripPlanResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_PlanResult_Handler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripPlanListenerInvoker, ZalvaFen")]
		void OnTripPlanResult (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITrip p0, global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult p1);
	}
}
