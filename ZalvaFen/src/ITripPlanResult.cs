/*
 * Declares the C# face of the Java TripEventManager, which adds, lists, modifies and removes trip
 * events and registers listeners for them. Every operation returns void, so outcomes reach the
 * caller only through the listener argument. ITripEventModifyListener receives added, modified,
 * removed and all-removed notices, and OnModifyError receives failures. As an IJavaObject and
 * IJavaPeerable, each instance wraps a Java object reference that Dispose releases.
 */
using System;
using Android.Runtime;
using Org.Json;
using Com.Zenmefen.Navapp;

namespace Com.Zenmefen.Navapp
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripEventManager']"
    [global::Android.Runtime.Register ("com/zenmefen/navapp/TripEventManager", "", "Com.Zenmefen.Navapp.ITripEventManagerInvoker")]
    public interface ITripEventManager : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
        
        /// <summary>
        /// The JNI signature (IILorg/json/JSONObject;…)V fixes the order as two Java ints, then the
        /// JSONObject, then the listener. Reordering the C# parameters without changing the
        /// signature would make the call mismatch.
        /// </summary>
        [global::Android.Runtime.Register ("addEvent", "(IILorg/json/JSONObject;Lcom/zenmefen/navapp/TripEvent$ModifyListener;)V", "GetAddEvent_IILorg_json_JSONObject_Lcom_zenmefen_navapp_TripEvent_ModifyListener_Handler:Com.Zenmefen.Navapp.ITripEventManagerInvoker, ZalvaFen")]
        void AddEvent (int p0, int p1, global::Org.Json.JSONObject p2, global::Com.Zenmefen.Navapp.ITripEventModifyListener p3);
        
        /// <summary>
        /// The event list comes back through the ITripEventListListener, because this method
        /// returns void.
        /// </summary>
        [global::Android.Runtime.Register ("getAllEvents", "(Lcom/zenmefen/navapp/TripEvent$ListListener;)V", "GetGetAllEvents_Lcom_zenmefen_navapp_TripEvent_ListListener_Handler:Com.Zenmefen.Navapp.ITripEventManagerInvoker, ZalvaFen")]
        void GetAllEvents (global::Com.Zenmefen.Navapp.ITripEventListListener p0);
        
        /// <summary>
        /// Takes the existing ITripEvent first, followed by the same int, int, JSONObject and
        /// listener arguments that AddEvent takes.
        /// </summary>
        [global::Android.Runtime.Register ("modifyEvent", "(Lcom/zenmefen/navapp/TripEvent;IILorg/json/JSONObject;Lcom/zenmefen/navapp/TripEvent$ModifyListener;)V", "GetModifyEvent_Lcom_zenmefen_navapp_TripEvent_IILorg_json_JSONObject_Lcom_zenmefen_navapp_TripEvent_ModifyListener_Handler:Com.Zenmefen.Navapp.ITripEventManagerInvoker, ZalvaFen")]
        void ModifyEvent (global::Com.Zenmefen.Navapp.ITripEvent p0, int p1, int p2, global::Org.Json.JSONObject p3, global::Com.Zenmefen.Navapp.ITripEventModifyListener p4);

        /// <summary>
        /// The third Register string names the connector handler in ITripEventManagerInvoker inside
        /// the ZalvaFen assembly. Renaming either one breaks the binding.
        /// </summary>
        [global::Android.Runtime.Register ("registerTripEventListener", "(Lcom/zenmefen/navapp/TripEvent$Listener;)V", "GetRegisterTripEventListener_Lcom_zenmefen_navapp_TripEvent_Listener_Handler:Com.Zenmefen.Navapp.ITripEventManagerInvoker, ZalvaFen")]
        void RegisterTripEventListener (global::Com.Zenmefen.Navapp.ITripEventListener p0);

        /// <summary>
        /// Reports through the same ITripEventModifyListener type, which has an
        /// OnAllElementsRemoved callback besides OnModifyError.
        /// </summary>
        [global::Android.Runtime.Register ("removeAllEvents", "(Lcom/zenmefen/navapp/TripEvent$ModifyListener;)V", "GetRemoveAllEvents_Lcom_zenmefen_navapp_TripEvent_ModifyListener_Handler:Com.Zenmefen.Navapp.ITripEventManagerInvoker, ZalvaFen")]
        void RemoveAllEvents (global::Com.Zenmefen.Navapp.ITripEventModifyListener p0);
        
        /// <summary>
        /// Needs the ITripEvent to remove. The listener's callbacks include OnElementRemoved and
        /// OnModifyError.
        /// </summary>
        [global::Android.Runtime.Register ("removeEvent", "(Lcom/zenmefen/navapp/TripEvent;Lcom/zenmefen/navapp/TripEvent$ModifyListener;)V", "GetRemoveEvent_Lcom_zenmefen_navapp_TripEvent_Lcom_zenmefen_navapp_TripEvent_ModifyListener_Handler:Com.Zenmefen.Navapp.ITripEventManagerInvoker, ZalvaFen")]
        void RemoveEvent (global::Com.Zenmefen.Navapp.ITripEvent p0, global::Com.Zenmefen.Navapp.ITripEventModifyListener p1);

        /// <summary>
        /// Takes the same ITripEventListener type that RegisterTripEventListener takes.
        /// </summary>
        [global::Android.Runtime.Register ("unregisterTripEventListener", "(Lcom/zenmefen/navapp/TripEvent$Listener;)V", "GetUnregisterTripEventListener_Lcom_zenmefen_navapp_TripEvent_Listener_Handler:Com.Zenmefen.Navapp.ITripEventManagerInvoker, ZalvaFen")]
        void UnregisterTripEventListener (global::Com.Zenmefen.Navapp.ITripEventListener p0);
    }
}
