#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Routeable.ListListener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/Routeable$ListListener", "", "Com.Zenmefen.Navapp.IRouteableListListenerInvoker")]
	public interface IRouteableListListener : global::Com.Zenmefen.Navapp.Internals.ICallback {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Routeable.ListListener']/method[@name='onRoutable' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.zenmefen.navapp.Routeable&gt;']]"
		[global::Android.Runtime.Register ("onRoutable", "(Ljava/util/List;)V", "GetOnRoutable_Ljava_util_List_Handler:Com.Zenmefen.Navapp.IRouteableListListenerInvoker, ZalvaFen")]
		void OnRoutable (global::System.Collections.Generic.IList<global::Com.Zenmefen.Navapp.IRouteable> p0);
		
	}
}
#pragma warning restore 1591
