#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='MapInfo.Listener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/MapInfo$Listener", "", "Com.Zenmefen.Navapp.IMapInfoListenerInvoker")]
	public interface IMapInfoListener : global::Com.Zenmefen.Navapp.Internals.ICallback {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='MapInfo.Listener']/method[@name='onMapInfo' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.MapInfo']]"
		[global::Android.Runtime.Register ("onMapInfo", "(Lcom/zenmefen/navapp/MapInfo;)V", "GetOnMapInfo_Lcom_zenmefen_navapp_MapInfo_Handler:Com.Zenmefen.Navapp.IMapInfoListenerInvoker, ZalvaFen")]
		void OnMapInfo (global::Com.Zenmefen.Navapp.IMapInfo p0);
		
	}
}
#pragma warning restore 1591
