/*
 * Declares the Java TripManager as a C# interface for several groups of operations: planning and
 * cancelling trips; querying the active trip, destination, waypoints and waypoint ETA; registering
 * listeners for trip, progress, waypoint-arrival and ETA-change events; and setting or clearing an
 * alternative speed limit. Every method returns void and takes a listener as its last argument, so
 * results and errors flow back only through that callback.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Com.Zenmefen.Navapp.Internals;
using Org.Json;

namespace Com.Zenmefen.Navapp
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripManager']"
    [global::Android.Runtime.Register ("com/zenmefen/navapp/TripManager", "", "Com.Zenmefen.Navapp.ITripManagerInvoker")]
    public interface ITripManager : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
        /// <summary>
        /// Needs both the trip and the particular IRouteable waypoint, and the ETA is handed to the
        /// ITripEtaListener rather than returned.
        /// </summary>
        [global::Android.Runtime.Register ("getWaypointEta", "(Lcom/zenmefen/navapp/Trip;Lcom/zenmefen/navapp/Routeable;Lcom/zenmefen/navapp/Trip$EtaListener;)V", "GetGetWaypointEta_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_EtaListener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void GetWaypointEta (global::Com.Zenmefen.Navapp.ITrip p0, global::Com.Zenmefen.Navapp.IRouteable p1, global::Com.Zenmefen.Navapp.ITripEtaListener p2);

        /// <summary>
        /// Uses the Com.Zenmefen.Navapp IRouteableListener, not the apilevel1 one, since the
        /// signature names Routeable$Listener in the com/zenmefen/navapp package.
        /// </summary>
        [global::Android.Runtime.Register ("getDestination", "(Lcom/zenmefen/navapp/Trip;Lcom/zenmefen/navapp/Routeable$Listener;)V", "GetGetDestination_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Listener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void GetDestination (global::Com.Zenmefen.Navapp.ITrip p0, global::Com.Zenmefen.Navapp.IRouteableListener p1);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripManager']/method[@name='getActiveTrip' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.Trip.Listener']]"
        [global::Android.Runtime.Register ("getActiveTrip", "(Lcom/zenmefen/navapp/Trip$Listener;)V", "GetGetActiveTrip_Lcom_zenmefen_navapp_Trip_Listener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void GetActiveTrip (global::Com.Zenmefen.Navapp.ITripListener p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripManager']/method[@name='registerTripListener' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.Trip.Listener']]"
        [global::Android.Runtime.Register ("registerTripListener", "(Lcom/zenmefen/navapp/Trip$Listener;)V", "GetRegisterTripListener_Lcom_zenmefen_navapp_Trip_Listener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void RegisterTripListener (global::Com.Zenmefen.Navapp.ITripListener p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripManager']/method[@name='unregisterTripListener' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.Trip.Listener']]"
        [global::Android.Runtime.Register ("unregisterTripListener", "(Lcom/zenmefen/navapp/Trip$Listener;)V", "GetUnregisterTripListener_Lcom_zenmefen_navapp_Trip_Listener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void UnregisterTripListener (global::Com.Zenmefen.Navapp.ITripListener p0);

        /// <summary>
        /// The listener's OnWaypointsResult receives the trip together with a list of IRouteable,
        /// and its OnError receives a TripRequestError.
        /// </summary>
        [global::Android.Runtime.Register ("getWaypoints", "(Lcom/zenmefen/navapp/Trip;Lcom/zenmefen/navapp/Trip$WaypointsListListener;)V", "GetGetWaypoints_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_WaypointsListListener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void GetWaypoints (global::Com.Zenmefen.Navapp.ITrip p0, global::Com.Zenmefen.Navapp.ITripWaypointsListListener p1);

        /// <summary>
        /// Four planTrip overloads share one Java name and are told apart only by their JNI
        /// signatures. This one takes just a destination, and the listener's OnTripPlanResult gets
        /// the trip and a TripPlanResult.
        /// </summary>
        [global::Android.Runtime.Register ("planTrip", "(Lcom/zenmefen/navapp/Routeable;Lcom/zenmefen/navapp/Trip$PlanListener;)V", "GetPlanTrip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_PlanListener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void PlanTrip (global::Com.Zenmefen.Navapp.IRouteable p0, global::Com.Zenmefen.Navapp.ITripPlanListener p1);

        /// <summary>
        /// Adds a list of IRouteable between the destination and the listener. The C# IList is
        /// passed as the java.util.List that the signature declares.
        /// </summary>
        [global::Android.Runtime.Register ("planTrip", "(Lcom/zenmefen/navapp/Routeable;Ljava/util/List;Lcom/zenmefen/navapp/Trip$PlanListener;)V", "GetPlanTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lcom_zenmefen_navapp_Trip_PlanListener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void PlanTrip (global::Com.Zenmefen.Navapp.IRouteable p0, IList<global::Com.Zenmefen.Navapp.IRouteable> p1, global::Com.Zenmefen.Navapp.ITripPlanListener p2);

        /// <summary>
        /// Extends the previous overload with a JSONObject placed after the list and before the
        /// listener.
        /// </summary>
        [global::Android.Runtime.Register ("planTrip", "(Lcom/zenmefen/navapp/Routeable;Ljava/util/List;Lorg/json/JSONObject;Lcom/zenmefen/navapp/Trip$PlanListener;)V", "GetPlanTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void PlanTrip (global::Com.Zenmefen.Navapp.IRouteable p0, IList<global::Com.Zenmefen.Navapp.IRouteable> p1, global::Org.Json.JSONObject p2, global::Com.Zenmefen.Navapp.ITripPlanListener p3);

        /// <summary>
        /// Plans from an ITrack instead of a destination, followed by a JSONObject and the
        /// listener. The connector handler name encodes the full signature, so each overload keeps
        /// its own handler.
        /// </summary>
        [global::Android.Runtime.Register ("planTrip", "(Lcom/zenmefen/navapp/Track;Lorg/json/JSONObject;Lcom/zenmefen/navapp/Trip$PlanListener;)V", "GetPlanTrip_Lcom_zenmefen_navapp_Track_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void PlanTrip (global::Com.Zenmefen.Navapp.ITrack p0, global::Org.Json.JSONObject p1, global::Com.Zenmefen.Navapp.ITripPlanListener p2);

        /// <summary>
        /// Reports through ITripPlanListener, the same listener type that the planning overloads
        /// use.
        /// </summary>
        [global::Android.Runtime.Register ("cancelTrip", "(Lcom/zenmefen/navapp/Trip;Lcom/zenmefen/navapp/Trip$PlanListener;)V", "GetCancelTrip_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanListener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void CancelTrip (global::Com.Zenmefen.Navapp.ITrip p0, global::Com.Zenmefen.Navapp.ITripPlanListener p1);

        /// <summary>
        /// Registration takes only the listener and no trip. ITripInfoListener's OnInfo carries a
        /// trip and a list of IRouteableInfo, and its OnError carries a TripRequestError.
        /// </summary>
        [global::Android.Runtime.Register ("registerWaypointsArrivalListener", "(Lcom/zenmefen/navapp/Trip$InfoListener;)V", "GetRegisterWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void RegisterWaypointsArrivalListener (global::Com.Zenmefen.Navapp.ITripInfoListener p0);

        /// <summary>
        /// Unlike the arrival registration, this one ties the listener to a given trip, which is
        /// passed first.
        /// </summary>
        [global::Android.Runtime.Register ("registerWaypointsEtaChangeListener", "(Lcom/zenmefen/navapp/Trip;Lcom/zenmefen/navapp/Trip$InfoListener;)V", "GetRegisterWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_InfoListener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void RegisterWaypointsEtaChangeListener (global::Com.Zenmefen.Navapp.ITrip p0, global::Com.Zenmefen.Navapp.ITripInfoListener p1);

        /// <summary>
        /// Pairs with RegisterWaypointsArrivalListener and takes the same ITripInfoListener type.
        /// </summary>
        [global::Android.Runtime.Register ("unregisterWaypointsArrivalListener", "(Lcom/zenmefen/navapp/Trip$InfoListener;)V", "GetUnregisterWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void UnregisterWaypointsArrivalListener (global::Com.Zenmefen.Navapp.ITripInfoListener p0);

        /// <summary>
        /// Takes only the listener, even though the matching registration also takes a trip.
        /// </summary>
        [global::Android.Runtime.Register ("unregisterWaypointsEtaChangeListener", "(Lcom/zenmefen/navapp/Trip$InfoListener;)V", "GetUnregisterWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_InfoListener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void UnregisterWaypointsEtaChangeListener (global::Com.Zenmefen.Navapp.ITripInfoListener p0);

        /// <summary>
        /// ITripProgressListener receives OnTripProgress with the trip, a Java long and a Java int,
        /// and receives OnTripArrival with the trip alone.
        /// </summary>
        [global::Android.Runtime.Register ("registerTripProgressListener", "(Lcom/zenmefen/navapp/Trip$ProgressListener;)V", "GetRegisterTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void RegisterTripProgressListener (global::Com.Zenmefen.Navapp.ITripProgressListener p0);

        /// <summary>
        /// Pairs with RegisterTripProgressListener and takes the same listener type.
        /// </summary>
        [global::Android.Runtime.Register ("unregisterTripProgressListener", "(Lcom/zenmefen/navapp/Trip$ProgressListener;)V", "GetUnregisterTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void UnregisterTripProgressListener (global::Com.Zenmefen.Navapp.ITripProgressListener p0);

        /// <summary>
        /// Takes no value besides the listener, whose Java type is
        /// Trip$AlternativeSpeedLimitListener.
        /// </summary>
        [global::Android.Runtime.Register ("clearAlternativeSpeedLimit", "(Lcom/zenmefen/navapp/Trip$AlternativeSpeedLimitListener;)V", "GetClearAlternativeSpeedLimit_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void ClearAlternativeSpeedLimit (global::Com.Zenmefen.Navapp.ITripAlternativeSpeedLimitListener p0);

        /// <summary>
        /// The signature order is int, String, SpeedShieldShape, SpeedShieldLuminance, then the
        /// listener. The C# string maps to java.lang.String, and the shape and luminance types bind
        /// to the Java Trip$SpeedShieldShape and Trip$SpeedShieldLuminance types.
        /// </summary>
        [global::Android.Runtime.Register ("setAlternativeSpeedLimit", "(ILjava/lang/String;Lcom/zenmefen/navapp/Trip$SpeedShieldShape;Lcom/zenmefen/navapp/Trip$SpeedShieldLuminance;Lcom/zenmefen/navapp/Trip$AlternativeSpeedLimitListener;)V", "GetSetAlternativeSpeedLimit_ILjava_lang_String_Lcom_zenmefen_navapp_Trip_SpeedShieldShape_Lcom_zenmefen_navapp_Trip_SpeedShieldLuminance_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_Handler:Com.Zenmefen.Navapp.ITripManagerInvoker, ZalvaFen")]
        void SetAlternativeSpeedLimit (int p0, string p1, global::Com.Zenmefen.Navapp.TripSpeedShieldShape p2, global::Com.Zenmefen.Navapp.TripSpeedShieldLuminance p3, global::Com.Zenmefen.Navapp.ITripAlternativeSpeedLimitListener p4);
    }
}
