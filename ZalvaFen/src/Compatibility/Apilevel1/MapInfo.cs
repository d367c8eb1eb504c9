using Android.Runtime;
using Org.Json;
using Com.Zenmefen.Navapp.Internals;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='MapInfo']"
    [global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/MapInfo", "", "Com.Zenmefen.Navapp.Compatibility.Apilevel1.IMapInfoInvoker")]
    public interface IMapInfo : global::Com.Zenmefen.Navapp.Internals.IData {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='MapInfo']/method[@name='getMapInfo' and count(parameter)=0]"
        global::Org.Json.JSONObject MapInfo {
            // The getter binds to Java getMapInfo(), which returns a JSONObject. This interface is
            // in the apilevel1 compatibility namespace, separate from Com.Zenmefen.Navapp.
            [global::Android.Runtime.Register ("getMapInfo", "()Lorg/json/JSONObject;", "GetGetMapInfoHandler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.IMapInfoInvoker, ZalvaFen")]
            get;
        }
    }
}
