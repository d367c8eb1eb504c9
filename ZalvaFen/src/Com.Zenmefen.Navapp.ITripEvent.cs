/*
 * Describes one trip event as JSON attributes plus two integer values, Offset and Length;
 * ITripEventListListener delivers these in lists and ITripEventListener reports when single events
 * are removed.
 */
#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripEvent']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/TripEvent", "", "Com.Zenmefen.Navapp.ITripEventInvoker")]
	public interface ITripEvent : global::Com.Zenmefen.Navapp.Internals.IData {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripEvent']/method[@name='getAttributes' and count(parameter)=0]"
		global::Org.Json.JSONObject Attributes {
			// Returns the event's attributes as an org.json.JSONObject through getAttributes.
			[global::Android.Runtime.Register ("getAttributes", "()Lorg/json/JSONObject;", "GetGetAttributesHandler:Com.Zenmefen.Navapp.ITripEventInvoker, ZalvaFen")]
			get;
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripEvent']/method[@name='getLength' and count(parameter)=0]"
		int Length {
			[global::Android.Runtime.Register ("getLength", "()I", "GetGetLengthHandler:Com.Zenmefen.Navapp.ITripEventInvoker, ZalvaFen")]
			get;
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripEvent']/method[@name='getOffset' and count(parameter)=0]"
		int Offset {
			[global::Android.Runtime.Register ("getOffset", "()I", "GetGetOffsetHandler:Com.Zenmefen.Navapp.ITripEventInvoker, ZalvaFen")]
			get;
		}
	}
}
#pragma warning restore 1591
