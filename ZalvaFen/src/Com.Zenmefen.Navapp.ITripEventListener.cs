#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripEvent.Listener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/TripEvent$Listener", "", "Com.Zenmefen.Navapp.ITripEventListenerInvoker")]
	public interface ITripEventListener : global::Com.Zenmefen.Navapp.Internals.ICallback {
		
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripEvent.Listener']/method[@name='onAllEventsRemoved' and count(parameter)=0]"
		[global::Android.Runtime.Register ("onAllEventsRemoved", "()V", "GetOnAllEventsRemovedHandler:Com.Zenmefen.Navapp.ITripEventListenerInvoker, ZalvaFen")]
		void OnAllEventsRemoved ();
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripEvent.Listener']/method[@name='onEventRemoved' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.TripEvent']]"
		[global::Android.Runtime.Register ("onEventRemoved", "(Lcom/zenmefen/navapp/TripEvent;)V", "GetOnEventRemoved_Lcom_zenmefen_navapp_TripEvent_Handler:Com.Zenmefen.Navapp.ITripEventListenerInvoker, ZalvaFen")]
		void OnEventRemoved (global::Com.Zenmefen.Navapp.ITripEvent p0);
		
	}
}
#pragma warning restore 1591
