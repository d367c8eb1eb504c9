using Com.Zenmefen.Navapp.Compatibility.Apilevel1;
using Android.OS;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Trip.Listener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/Trip$Listener", "", "Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripListenerInvoker")]
	public partial interface ITripListener : global::Com.Zenmefen.Navapp.Internals.ICallback {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Trip.Listener']/method[@name='onTripActive' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.compatibility.apilevel1.Trip']]"
		[global::Android.Runtime.Register ("onTripActive", "(Lcom/zenmefen/navapp/compatibility/apilevel1/Trip;)V", "GetOnTripActive_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_Handler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripListenerInvoker, ZalvaFen")]
		void OnTripActive (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITrip p0);

	}
}
