#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='GeoCoder']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/GeoCoder", "", "Com.Zenmefen.Navapp.IGeoCoderInvoker")]
	public interface IGeoCoder : global::Android.Runtime.IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='GeoCoder']/method[@name='getRouteableFromLocation' and count(parameter)=4 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='int'] and parameter[4][@type='com.zenmefen.navapp.Routeable.ListListener']]"
		[global::Android.Runtime.Register ("getRouteableFromLocation", "(DDILcom/zenmefen/navapp/Routeable$ListListener;)V", "GetGetRouteableFromLocation_DDILcom_zenmefen_navapp_Routeable_ListListener_Handler:Com.Zenmefen.Navapp.IGeoCoderInvoker, ZalvaFen")]
		void GetRouteableFromLocation (double p0, double p1, int p2, global::Com.Zenmefen.Navapp.IRouteableListListener p3);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='GeoCoder']/method[@name='getRouteableFromLocationName' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='com.zenmefen.navapp.Routeable.ListListener']]"
		[global::Android.Runtime.Register ("getRouteableFromLocationName", "(Ljava/lang/String;ILcom/zenmefen/navapp/Routeable$ListListener;)V", "GetGetRouteableFromLocationName_Ljava_lang_String_ILcom_zenmefen_navapp_Routeable_ListListener_Handler:Com.Zenmefen.Navapp.IGeoCoderInvoker, ZalvaFen")]
		void GetRouteableFromLocationName (string p0, int p1, global::Com.Zenmefen.Navapp.IRouteableListListener p2);
		
	}
}
#pragma warning restore 1591
