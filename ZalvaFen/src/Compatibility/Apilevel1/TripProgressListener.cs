using Com.Zenmefen.Navapp.Compatibility.Apilevel1;
using Android.OS;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Trip.ProgressListener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/Trip$ProgressListener", "", "Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripProgressListenerInvoker")]
	public partial interface ITripProgressListener : global::Com.Zenmefen.Navapp.Internals.ICallback {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Trip.ProgressListener']/method[@name='onTripArrival' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.compatibility.apilevel1.Trip']]"
		[global::Android.Runtime.Register ("onTripArrival", "(Lcom/zenmefen/navapp/compatibility/apilevel1/Trip;)V", "GetOnTripArrival_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_Handler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripProgressListenerInvoker, ZalvaFen")]
		void OnTripArrival (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITrip p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Trip.ProgressListener']/method[@name='onTripProgress' and count(parameter)=3 and parameter[1][@type='com.zenmefen.navapp.compatibility.apilevel1.Trip'] and parameter[2][@type='long'] and parameter[3][@type='int']]"
		[global::Android.Runtime.Register ("onTripProgress", "(Lcom/zenmefen/navapp/compatibility/apilevel1/Trip;JI)V", "GetOnTripProgress_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_JIHandler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripProgressListenerInvoker, ZalvaFen")]
		void OnTripProgress (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITrip p0, long p1, int p2);
	}
}
