/*
 * Presents a Java MapInfo object to C# as an IData with one read-only JSON property.
 */
#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='MapInfo']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/MapInfo", "", "Com.Zenmefen.Navapp.IMapInfoInvoker")]
	public interface IMapInfo : global::Com.Zenmefen.Navapp.Internals.IData {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='MapInfo']/method[@name='getMapInfo' and count(parameter)=0]"
		global::Org.Json.JSONObject MapInfo {
			// Maps the getter to the Java method getMapInfo, which takes no arguments and returns
			// an org.json.JSONObject.
			[global::Android.Runtime.Register ("getMapInfo", "()Lorg/json/JSONObject;", "GetGetMapInfoHandler:Com.Zenmefen.Navapp.IMapInfoInvoker, ZalvaFen")]
			get;
		}
	}
}
#pragma warning restore 1591
