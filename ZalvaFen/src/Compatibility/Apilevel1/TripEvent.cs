/*
 * Declares the C# side of Java trip-event types: ITripEvent exposes a JSON attribute object and
 * two int values read through Java getters, and three callback interfaces, each extending
 * ICallback, receive those events. ITripEventListListener receives a whole list at once,
 * ITripEventListener reports a single event removed or all events removed, and
 * ITripEventModifyListener reports additions, modifications, single removals, removal of all
 * elements and a modify error carried as TripEventModifyResult. Every member carries a Register
 * attribute that names the Java method, its JNI signature and a handler in an Invoker type, and
 * the Java name and signature strings must match the Java declarations exactly for the member to
 * bind. Nested Java types appear in these strings with a dollar sign, as in
 * TripEvent$ListListener. The list callback's signature "(Ljava/util/List;)V" carries no element
 * type, and the C# side gives the elements as ITripEvent.
 */
using Com.Zenmefen.Navapp.Compatibility.Apilevel1;
using Android.OS;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='TripEvent']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/TripEvent", "", "Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventInvoker")]
	public interface ITripEvent : global::Com.Zenmefen.Navapp.Internals.IData {

		/// <summary>
		/// Attributes is read through getAttributes with signature "()Lorg/json/JSONObject;", which
		/// takes no arguments and returns an org.json JSONObject. Nothing in this interface says
		/// whether the object is always present or which keys it holds, so callers should check for
		/// null and for missing keys before reading values.
		/// </summary>
		global::Org.Json.JSONObject Attributes {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='TripEvent']/method[@name='getAttributes' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getAttributes", "()Lorg/json/JSONObject;", "GetGetAttributesHandler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventInvoker, ZalvaFen")]
			get;
		}

		/// <summary>
		/// Length and Offset are both Java int values with signature "()I", so each arrives as a
		/// 32-bit signed C# int. No range or unit is stated here, and negative values are not
		/// excluded. If code adds the two, the sum can overflow: an Offset of 2,000,000,000 with a
		/// Length of 200,000,000 gives 2,200,000,000, above int.MaxValue of 2,147,483,647, and in
		/// an unchecked context that wraps to a negative number.
		/// </summary>
		int Length {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='TripEvent']/method[@name='getLength' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getLength", "()I", "GetGetLengthHandler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventInvoker, ZalvaFen")]
			get;
		}

		/// <summary>
		/// Like Attributes and Length, Offset has only a getter, so ITripEvent gives C# code no way
		/// to change an event's values through this interface.
		/// </summary>
		int Offset {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='TripEvent']/method[@name='getOffset' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getOffset", "()I", "GetGetOffsetHandler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventInvoker, ZalvaFen")]
			get;
		}

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='TripEvent.ListListener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/TripEvent$ListListener", "", "Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListListenerInvoker")]
	public interface ITripEventListListener : global::Com.Zenmefen.Navapp.Internals.ICallback {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='TripEvent.ListListener']/method[@name='onTripEvent' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.zenmefen.navapp.compatibility.apilevel1.TripEvent&gt;']]"
		[global::Android.Runtime.Register ("onTripEvent", "(Ljava/util/List;)V", "GetOnTripEvent_Ljava_util_List_Handler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListListenerInvoker, ZalvaFen")]
		void OnTripEvent (global::System.Collections.Generic.IList<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent> p0);

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='TripEvent.Listener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/TripEvent$Listener", "", "Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListenerInvoker")]
	public interface ITripEventListener : global::Com.Zenmefen.Navapp.Internals.ICallback {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='TripEvent.Listener']/method[@name='onAllEventsRemoved' and count(parameter)=0]"
		[global::Android.Runtime.Register ("onAllEventsRemoved", "()V", "GetOnAllEventsRemovedHandler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListenerInvoker, ZalvaFen")]
		void OnAllEventsRemoved ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='TripEvent.Listener']/method[@name='onEventRemoved' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.compatibility.apilevel1.TripEvent']]"
		[global::Android.Runtime.Register ("onEventRemoved", "(Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent;)V", "GetOnEventRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_Handler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListenerInvoker, ZalvaFen")]
		void OnEventRemoved (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent p0);

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='TripEvent.ModifyListener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyListener", "", "Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListenerInvoker")]
	public interface ITripEventModifyListener : global::Com.Zenmefen.Navapp.Internals.ICallback {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='TripEvent.ModifyListener']/method[@name='onAllElementsRemoved' and count(parameter)=0]"
		[global::Android.Runtime.Register ("onAllElementsRemoved", "()V", "GetOnAllElementsRemovedHandler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListenerInvoker, ZalvaFen")]
		void OnAllElementsRemoved ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='TripEvent.ModifyListener']/method[@name='onElementAdded' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.compatibility.apilevel1.TripEvent']]"
		[global::Android.Runtime.Register ("onElementAdded", "(Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent;)V", "GetOnElementAdded_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_Handler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListenerInvoker, ZalvaFen")]
		void OnElementAdded (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='TripEvent.ModifyListener']/method[@name='onElementModified' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.compatibility.apilevel1.TripEvent']]"
		[global::Android.Runtime.Register ("onElementModified", "(Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent;)V", "GetOnElementModified_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_Handler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListenerInvoker, ZalvaFen")]
		void OnElementModified (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='TripEvent.ModifyListener']/method[@name='onElementRemoved' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.compatibility.apilevel1.TripEvent']]"
		[global::Android.Runtime.Register ("onElementRemoved", "(Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent;)V", "GetOnElementRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_Handler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListenerInvoker, ZalvaFen")]
		void OnElementRemoved (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='TripEvent.ModifyListener']/method[@name='onModifyError' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.compatibility.apilevel1.TripEvent.ModifyResult']]"
		[global::Android.Runtime.Register ("onModifyError", "(Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyResult;)V", "GetOnModifyError_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ModifyResult_Handler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListenerInvoker, ZalvaFen")]
		void OnModifyError (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult p0);

	}
}
