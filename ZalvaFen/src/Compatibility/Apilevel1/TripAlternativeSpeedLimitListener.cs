using Com.Zenmefen.Navapp.Compatibility.Apilevel1;
using Android.OS;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Trip.AlternativeSpeedLimitListener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/Trip$AlternativeSpeedLimitListener", "", "Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripAlternativeSpeedLimitListenerInvoker")]
	public partial interface ITripAlternativeSpeedLimitListener : global::Com.Zenmefen.Navapp.Internals.ICallback
	{
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Trip.AlternativeSpeedLimitListener']/method[@name='onTripSpeedLimitResult' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.compatibility.apilevel1.Trip.SpeedLimitResult']]"
		[global::Android.Runtime.Register ("onTripSpeedLimitResult", "(Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$SpeedLimitResult;)V", "GetOnTripSpeedLimitResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_SpeedLimitResult_Handler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripAlternativeSpeedLimitListenerInvoker, ZalvaFen")]
		void OnTripSpeedLimitResult(global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripSpeedLimitResult p0);
	}
}
