#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripEvent.ListListener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/TripEvent$ListListener", "", "Com.Zenmefen.Navapp.ITripEventListListenerInvoker")]
	public interface ITripEventListListener : global::Com.Zenmefen.Navapp.Internals.ICallback {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripEvent.ListListener']/method[@name='onTripEvent' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.zenmefen.navapp.TripEvent&gt;']]"
		[global::Android.Runtime.Register ("onTripEvent", "(Ljava/util/List;)V", "GetOnTripEvent_Ljava_util_List_Handler:Com.Zenmefen.Navapp.ITripEventListListenerInvoker, ZalvaFen")]
		void OnTripEvent (global::System.Collections.Generic.IList<global::Com.Zenmefen.Navapp.ITripEvent> p0);
		
	}
}
#pragma warning restore 1591
