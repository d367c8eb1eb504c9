using Android.Runtime;
using System.Collections.Generic;
using Com.Zenmefen.Navapp.Internals;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Routeable.ListListener']"
    [global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/Routeable$ListListener", "", "Com.Zenmefen.Navapp.Compatibility.Apilevel1.IRouteableListListenerInvoker")]
    public interface IRouteableListListener : global::Com.Zenmefen.Navapp.Internals.ICallback 
    {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Routeable.ListListener']/method[@name='onRoutable' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;? extends com.zenmefen.navapp.compatibility.apilevel1.Routeable&gt;']]"
        [global::Android.Runtime.Register ("onRoutable", "(Ljava/util/List;)V", "GetOnRoutable_Ljava_util_List_Handler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.IRouteableListListenerInvoker, ZalvaFen")]
        void OnRoutable (IList<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.IRouteable> p0);
    }

    // Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Routeable.Listener']"
    [global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/Routeable$Listener", "", "Com.Zenmefen.Navapp.Compatibility.Apilevel1.IRouteableListenerInvoker")]
    public interface IRouteableListener : global::Com.Zenmefen.Navapp.Internals.ICallback 
    {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Routeable.Listener']/method[@name='onRoutable' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.compatibility.apilevel1.Routeable']]"
        [global::Android.Runtime.Register ("onRoutable", "(Lcom/zenmefen/navapp/compatibility/apilevel1/Routeable;)V", "GetOnRoutable_Lcom_zenmefen_navapp_compatibility_apilevel1_Routeable_Handler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.IRouteableListenerInvoker, ZalvaFen")]
        void OnRoutable (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.IRouteable p0);
    }
}
