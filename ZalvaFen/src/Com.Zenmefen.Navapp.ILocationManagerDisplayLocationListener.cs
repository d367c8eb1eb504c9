#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='LocationManager.DisplayLocationListener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/LocationManager$DisplayLocationListener", "", "Com.Zenmefen.Navapp.ILocationManagerDisplayLocationListenerInvoker")]
	public interface ILocationManagerDisplayLocationListener : global::Com.Zenmefen.Navapp.Internals.ICallback {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='LocationManager.DisplayLocationListener']/method[@name='onDisplayLocationResult' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.LocationManager.DisplayLocationResult']]"
		[global::Android.Runtime.Register ("onDisplayLocationResult", "(Lcom/zenmefen/navapp/LocationManager$DisplayLocationResult;)V", "GetOnDisplayLocationResult_Lcom_zenmefen_navapp_LocationManager_DisplayLocationResult_Handler:Com.Zenmefen.Navapp.ILocationManagerDisplayLocationListenerInvoker, ZalvaFen")]
		void OnDisplayLocationResult (global::Com.Zenmefen.Navapp.LocationManagerDisplayLocationResult p0);
		
	}
}
#pragma warning restore 1591
