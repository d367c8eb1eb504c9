using Android.Runtime;
using Com.Zenmefen.Navapp.Internals;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='MapInfo.Listener']"
    [global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/MapInfo$Listener", "", "Com.Zenmefen.Navapp.Compatibility.Apilevel1.IMapInfoListenerInvoker")]
    public interface IMapInfoListener : global::Com.Zenmefen.Navapp.Internals.ICallback 
    {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='MapInfo.Listener']/method[@name='onMapInfo' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.compatibility.apilevel1.MapInfo']]"
        [global::Android.Runtime.Register ("onMapInfo", "(Lcom/zenmefen/navapp/compatibility/apilevel1/MapInfo;)V", "GetOnMapInfo_Lcom_zenmefen_navapp_compatibility_apilevel1_MapInfo_Handler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.IMapInfoListenerInvoker, ZalvaFen")]
        void OnMapInfo (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.IMapInfo p0);
    }
}
