#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='LocationManager']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/LocationManager", "", "Com.Zenmefen.Navapp.ILocationManagerInvoker")]
	public interface ILocationManager : global::Android.Runtime.IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='LocationManager']/method[@name='displayLocation' and count(parameter)=3 and parameter[1][@type='com.zenmefen.navapp.Routeable'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='com.zenmefen.navapp.LocationManager.DisplayLocationListener']]"
		[global::Android.Runtime.Register ("displayLocation", "(Lcom/zenmefen/navapp/Routeable;Ljava/lang/String;Lcom/zenmefen/navapp/LocationManager$DisplayLocationListener;)V", "GetDisplayLocation_Lcom_zenmefen_navapp_Routeable_Ljava_lang_String_Lcom_zenmefen_navapp_LocationManager_DisplayLocationListener_Handler:Com.Zenmefen.Navapp.ILocationManagerInvoker, ZalvaFen")]
		void DisplayLocation (global::Com.Zenmefen.Navapp.IRouteable p0, string p1, global::Com.Zenmefen.Navapp.ILocationManagerDisplayLocationListener p2);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='LocationManager']/method[@name='getCurrentLocation' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.Routeable.Listener']]"
		[global::Android.Runtime.Register ("getCurrentLocation", "(Lcom/zenmefen/navapp/Routeable$Listener;)V", "GetGetCurrentLocation_Lcom_zenmefen_navapp_Routeable_Listener_Handler:Com.Zenmefen.Navapp.ILocationManagerInvoker, ZalvaFen")]
		void GetCurrentLocation (global::Com.Zenmefen.Navapp.IRouteableListener p0);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='LocationManager']/method[@name='registerCurrentLocationListener' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.Routeable.Listener']]"
		[global::Android.Runtime.Register ("registerCurrentLocationListener", "(Lcom/zenmefen/navapp/Routeable$Listener;)V", "GetRegisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_Handler:Com.Zenmefen.Navapp.ILocationManagerInvoker, ZalvaFen")]
		void RegisterCurrentLocationListener (global::Com.Zenmefen.Navapp.IRouteableListener p0);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='LocationManager']/method[@name='unregisterCurrentLocationListener' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.Routeable.Listener']]"
		[global::Android.Runtime.Register ("unregisterCurrentLocationListener", "(Lcom/zenmefen/navapp/Routeable$Listener;)V", "GetUnregisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_Handler:Com.Zenmefen.Navapp.ILocationManagerInvoker, ZalvaFen")]
		void UnregisterCurrentLocationListener (global::Com.Zenmefen.Navapp.IRouteableListener p0);
		
	}
}
#pragma warning restore 1591
