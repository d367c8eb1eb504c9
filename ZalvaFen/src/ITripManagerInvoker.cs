/*
 * Lets managed code use a Java object that implements com.zenmefen.navapp.TripManager as an
 * ITripManager, and lets Java calls on that interface reach a managed implementation. The
 * constructor first checks the handle's Java type, then keeps a global reference to the object's
 * concrete class. Each outgoing call looks up its Java method ID against that class on first use
 * and caches it in a per-instance field. It then packs the arguments into a stack-allocated JValue
 * array and calls JNIEnv.CallVoidMethod; strings and lists become temporary local references that
 * are freed after the call returns. Incoming calls go through static handler getters whose cached
 * delegates wrap n_ methods; these turn borrowed handles into managed wrappers and then call the
 * interface method.
 */
using Android.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Com.Zenmefen.Navapp
{
	/// <summary>
	/// Managed proxy for a Java object that implements com.zenmefen.navapp.TripManager. Each Java
	/// method has three parts here: a lazily built static delegate for calls from Java into managed
	/// code, a static n_ thunk that unwraps JNI handles, and an instance method that calls the Java
	/// method through JNI.
	/// </summary>
	[global::Android.Runtime.Register ("com/zenmefen/navapp/TripManager", DoNotGenerateAcw=true)]
	internal class ITripManagerInvoker : global::Java.Lang.Object, global::Com.Zenmefen.Navapp.ITripManager {
		/// <summary>
		/// Shared by every instance: it binds the JNI type name com/zenmefen/navapp/TripManager to
		/// this managed type. Its peer type supplies the interface class handle that Validate tests
		/// against and the managed type that ThresholdType reports.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/TripManager", typeof (ITripManagerInvoker));

		/// <summary>
		/// Global reference to the runtime class of the wrapped Java object, not to the TripManager
		/// interface itself. Every GetMethodID call below resolves against it, so it has to be
		/// non-zero from the end of the constructor until Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed ITripManager for a raw handle, going through the runtime's lookup
		/// rather than always building a new invoker. The transfer value says whether the caller's
		/// reference passes to the wrapper or stays with the caller.
		/// </summary>
		public static ITripManager GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (handle, transfer);
		}

		/// <summary>
		/// Handle of the TripManager interface class as held by the shared _members table. Because
		/// it is static, Validate can read it before any instance exists.
		/// </summary>
		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the base class the shared member table, so base-class JNI work for this proxy is
		/// keyed to the TripManager type.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Exposes the concrete class captured in the constructor to the base class; it reads
		/// IntPtr.Zero once Dispose has run.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Reports the managed type the shared peer table was built for, which is this invoker
		/// type.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Runs inside the base-constructor argument list, so a handle whose object does not
		/// implement TripManager is rejected before the base class takes the handle or any invoker
		/// state exists. The exception message names the object's actual Java class next to the
		/// expected interface name.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.TripManager"));
			// Returns the handle unchanged, which lets the check sit inline in the base(...)
			// initializer.
			return handle;
		}

		/// <summary>
		/// Releases the global class reference owned by this instance, then lets the base class do
		/// its own disposal.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// The zero check lets Dispose run more than once: on a repeated call class_ref is
			// already zero, so the same global reference is not deleted twice.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs first through the base initializer. The body runs only when it passes, and
		/// by then Handle is set for the class lookup below.
		/// </summary>
		public ITripManagerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference to the object's actual class, which is
			// valid only within the current JNI frame.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			// Promoted to a global reference because class_ref is read by later calls and by
			// Dispose, long after this constructor's frame has ended.
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			// The local reference is dropped at once, since the global one now keeps the class
			// reachable.
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Static, so one delegate serves every instance; it stays null until the handler for
		/// cancelTrip is first requested.
		/// </summary>
		static Delegate cb_cancelTrip_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanListener_;
		/// <summary>
		/// Builds the delegate on first request and returns the cached one afterwards. The cast
		/// selects _JniMarshal_PPLL_V, which matches the n_ method's parameter list: two IntPtr for
		/// the JNI environment and the receiver, one IntPtr per object argument, and a void return.
		/// </summary>
		static Delegate GetCancelTrip_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanListener_Handler ()
		{
			if (cb_cancelTrip_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanListener_ == null)
				cb_cancelTrip_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_CancelTrip_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanListener_);
			return cb_cancelTrip_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanListener_;
		}

		/// <summary>
		/// Entry point when Java calls cancelTrip on an object backed by a managed implementation.
		/// Each raw handle is wrapped with DoNotTransfer, because the references belong to the
		/// calling Java frame and the wrappers must not release them.
		/// </summary>
		static void n_CancelTrip_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			// The receiver is resolved with the overload that also takes jnienv; the argument
			// handles use the plain overload.
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITrip p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITrip> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripPlanListener p1 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripPlanListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			// Dispatch goes through the ITripManager interface, so whichever managed type owns
			// native__this receives the call.
			__this.CancelTrip (p0, p1);
		}

		/// <summary>
		/// Per-instance cache of the Java method ID, where IntPtr.Zero means it has not been looked
		/// up yet. It is an instance field because the lookup uses this instance's own class_ref,
		/// which can differ between wrapped objects.
		/// </summary>
		IntPtr id_cancelTrip_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanListener_;
		/// <summary>
		/// Calls cancelTrip on the wrapped Java object. The descriptor ends in V, so the Java
		/// method returns void and this call has no result to hand back.
		/// </summary>
		public unsafe void CancelTrip (global::Com.Zenmefen.Navapp.ITrip p0, global::Com.Zenmefen.Navapp.ITripPlanListener p1)
		{
			// Only the first call on each instance pays for GetMethodID; later calls reuse the
			// cached ID. The descriptor lists Trip and then Trip$PlanListener, with $ marking a
			// nested Java type, and it must match the Java declaration exactly for the lookup to
			// succeed.
			if (id_cancelTrip_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanListener_ == IntPtr.Zero)
				id_cancelTrip_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanListener_ = JNIEnv.GetMethodID (class_ref, "cancelTrip", "(Lcom/zenmefen/navapp/Trip;Lcom/zenmefen/navapp/Trip$PlanListener;)V");
			// The two-slot buffer lives only for this call and holds one JValue per Java
			// parameter, in descriptor order.
			JValue* __args = stackalloc JValue [2];
			// A null argument becomes IntPtr.Zero, which Java receives as null. Otherwise the cast
			// to Java.Lang.Object reads the JNI handle, and an ITrip implemented by a class that
			// does not derive from Java.Lang.Object makes this cast throw InvalidCastException.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			// Handle is the wrapped TripManager object, so the method runs on it with the two
			// slots as its arguments.
			JNIEnv.CallVoidMethod (Handle, id_cancelTrip_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanListener_, __args);
		}

		/// <summary>
		/// Handler cache for clearAlternativeSpeedLimit. Its delegate shape, PPL_V, has a single
		/// reference argument after the environment and the receiver.
		/// </summary>
		static Delegate cb_clearAlternativeSpeedLimit_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_;
		static Delegate GetClearAlternativeSpeedLimit_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_Handler ()
		{
			if (cb_clearAlternativeSpeedLimit_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_ == null)
				cb_clearAlternativeSpeedLimit_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_ClearAlternativeSpeedLimit_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_);
			return cb_clearAlternativeSpeedLimit_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_;
		}

		/// <summary>
		/// Java-to-managed path for clearAlternativeSpeedLimit. The listener handle is only
		/// borrowed by its wrapper, so the wrapper does not release it.
		/// </summary>
		static void n_ClearAlternativeSpeedLimit_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripAlternativeSpeedLimitListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripAlternativeSpeedLimitListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ClearAlternativeSpeedLimit (p0);
		}

		IntPtr id_clearAlternativeSpeedLimit_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_;
		/// <summary>
		/// Forwards to the Java clearAlternativeSpeedLimit method with one listener argument, using
		/// the same ID cache and null-to-zero mapping as CancelTrip.
		/// </summary>
		public unsafe void ClearAlternativeSpeedLimit (global::Com.Zenmefen.Navapp.ITripAlternativeSpeedLimitListener p0)
		{
			if (id_clearAlternativeSpeedLimit_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_ == IntPtr.Zero)
				id_clearAlternativeSpeedLimit_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_ = JNIEnv.GetMethodID (class_ref, "clearAlternativeSpeedLimit", "(Lcom/zenmefen/navapp/Trip$AlternativeSpeedLimitListener;)V");
			// One slot suffices because the descriptor
			// (Lcom/zenmefen/navapp/Trip$AlternativeSpeedLimitListener;)V declares exactly one
			// parameter.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_clearAlternativeSpeedLimit_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_, __args);
		}

		/// <summary>
		/// Static handler cache for getActiveTrip, created on demand and then shared by every
		/// instance.
		/// </summary>
		static Delegate cb_getActiveTrip_Lcom_zenmefen_navapp_Trip_Listener_;
		static Delegate GetGetActiveTrip_Lcom_zenmefen_navapp_Trip_Listener_Handler ()
		{
			if (cb_getActiveTrip_Lcom_zenmefen_navapp_Trip_Listener_ == null)
				cb_getActiveTrip_Lcom_zenmefen_navapp_Trip_Listener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_GetActiveTrip_Lcom_zenmefen_navapp_Trip_Listener_);
			return cb_getActiveTrip_Lcom_zenmefen_navapp_Trip_Listener_;
		}

		/// <summary>
		/// Unwraps the receiver and the Trip$Listener handle, then calls GetActiveTrip on the
		/// managed implementation.
		/// </summary>
		static void n_GetActiveTrip_Lcom_zenmefen_navapp_Trip_Listener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.GetActiveTrip (p0);
		}

		IntPtr id_getActiveTrip_Lcom_zenmefen_navapp_Trip_Listener_;
		/// <summary>
		/// Despite its getter-style name, the Java method is void and takes only a listener, so
		/// this method returns nothing itself and just passes the listener's handle to Java.
		/// </summary>
		public unsafe void GetActiveTrip (global::Com.Zenmefen.Navapp.ITripListener p0)
		{
			// Method IDs are not shared between instances: another invoker wrapping an object of a
			// different class does this lookup again against its own class_ref.
			if (id_getActiveTrip_Lcom_zenmefen_navapp_Trip_Listener_ == IntPtr.Zero)
				id_getActiveTrip_Lcom_zenmefen_navapp_Trip_Listener_ = JNIEnv.GetMethodID (class_ref, "getActiveTrip", "(Lcom/zenmefen/navapp/Trip$Listener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_getActiveTrip_Lcom_zenmefen_navapp_Trip_Listener_, __args);
		}

		/// <summary>
		/// Handler cache for getDestination; PPLL_V covers its two reference arguments.
		/// </summary>
		static Delegate cb_getDestination_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Listener_;
		static Delegate GetGetDestination_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Listener_Handler ()
		{
			if (cb_getDestination_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Listener_ == null)
				cb_getDestination_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Listener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_GetDestination_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Listener_);
			return cb_getDestination_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Listener_;
		}

		/// <summary>
		/// Arguments are wrapped in descriptor order: p0 as ITrip, then p1 as IRouteableListener.
		/// </summary>
		static void n_GetDestination_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Listener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITrip p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITrip> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.IRouteableListener p1 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.GetDestination (p0, p1);
		}

		IntPtr id_getDestination_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Listener_;
		/// <summary>
		/// Calls getDestination with a Trip and a listener. As the descriptor shows, the listener
		/// type is nested in Routeable, not in Trip.
		/// </summary>
		public unsafe void GetDestination (global::Com.Zenmefen.Navapp.ITrip p0, global::Com.Zenmefen.Navapp.IRouteableListener p1)
		{
			if (id_getDestination_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Listener_ == IntPtr.Zero)
				id_getDestination_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Listener_ = JNIEnv.GetMethodID (class_ref, "getDestination", "(Lcom/zenmefen/navapp/Trip;Lcom/zenmefen/navapp/Routeable$Listener;)V");
			// JNI matches arguments by position only, so slot 0 must hold the Trip and slot 1 the
			// Routeable$Listener.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod (Handle, id_getDestination_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Listener_, __args);
		}

		/// <summary>
		/// Handler cache for getWaypointEta; PPLLL_V accounts for its three reference arguments.
		/// </summary>
		static Delegate cb_getWaypointEta_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_EtaListener_;
		static Delegate GetGetWaypointEta_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_EtaListener_Handler ()
		{
			if (cb_getWaypointEta_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_EtaListener_ == null)
				cb_getWaypointEta_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_EtaListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_V) n_GetWaypointEta_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_EtaListener_);
			return cb_getWaypointEta_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_EtaListener_;
		}

		/// <summary>
		/// Wraps three borrowed handles in turn (the Trip, the Routeable and the Trip$EtaListener)
		/// and passes them to GetWaypointEta in that order.
		/// </summary>
		static void n_GetWaypointEta_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_EtaListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITrip p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITrip> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.IRouteable p1 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteable> (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripEtaListener p2 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripEtaListener> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.GetWaypointEta (p0, p1, p2);
		}

		IntPtr id_getWaypointEta_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_EtaListener_;
		/// <summary>
		/// Calls getWaypointEta with three reference arguments, each converted independently. For
		/// example, (trip, null, listener) fills the slots with the trip's handle, IntPtr.Zero and
		/// the listener's handle.
		/// </summary>
		public unsafe void GetWaypointEta (global::Com.Zenmefen.Navapp.ITrip p0, global::Com.Zenmefen.Navapp.IRouteable p1, global::Com.Zenmefen.Navapp.ITripEtaListener p2)
		{
			if (id_getWaypointEta_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_EtaListener_ == IntPtr.Zero)
				id_getWaypointEta_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_EtaListener_ = JNIEnv.GetMethodID (class_ref, "getWaypointEta", "(Lcom/zenmefen/navapp/Trip;Lcom/zenmefen/navapp/Routeable;Lcom/zenmefen/navapp/Trip$EtaListener;)V");
			// Three slots, one for each parameter in the descriptor.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			__args [2] = new JValue (p2 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
			JNIEnv.CallVoidMethod (Handle, id_getWaypointEta_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_EtaListener_, __args);
		}

		/// <summary>
		/// Handler cache for getWaypoints, with two reference arguments.
		/// </summary>
		static Delegate cb_getWaypoints_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_WaypointsListListener_;
		static Delegate GetGetWaypoints_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_WaypointsListListener_Handler ()
		{
			if (cb_getWaypoints_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_WaypointsListListener_ == null)
				cb_getWaypoints_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_WaypointsListListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_GetWaypoints_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_WaypointsListListener_);
			return cb_getWaypoints_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_WaypointsListListener_;
		}

		/// <summary>
		/// Wraps the Trip and the Trip$WaypointsListListener handles without taking ownership and
		/// forwards them to GetWaypoints.
		/// </summary>
		static void n_GetWaypoints_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_WaypointsListListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITrip p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITrip> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripWaypointsListListener p1 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripWaypointsListListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.GetWaypoints (p0, p1);
		}

		IntPtr id_getWaypoints_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_WaypointsListListener_;
		/// <summary>
		/// Calls getWaypoints with a Trip and a Trip$WaypointsListListener. The Java method is
		/// void, so no waypoint data comes back through this call.
		/// </summary>
		public unsafe void GetWaypoints (global::Com.Zenmefen.Navapp.ITrip p0, global::Com.Zenmefen.Navapp.ITripWaypointsListListener p1)
		{
			// Looked up by name and descriptor together, so the ID refers to this exact
			// two-argument form.
			if (id_getWaypoints_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_WaypointsListListener_ == IntPtr.Zero)
				id_getWaypoints_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_WaypointsListListener_ = JNIEnv.GetMethodID (class_ref, "getWaypoints", "(Lcom/zenmefen/navapp/Trip;Lcom/zenmefen/navapp/Trip$WaypointsListListener;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod (Handle, id_getWaypoints_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_WaypointsListListener_, __args);
		}

		/// <summary>
		/// First of four planTrip overloads. Each overload has its own delegate cache, n_ method,
		/// ID field and descriptor, because JNI tells overloads apart only by descriptor.
		/// </summary>
		static Delegate cb_planTrip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_PlanListener_;
		static Delegate GetPlanTrip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_PlanListener_Handler ()
		{
			if (cb_planTrip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_PlanListener_ == null)
				cb_planTrip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_PlanListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_PlanTrip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_PlanListener_);
			return cb_planTrip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_PlanListener_;
		}

		/// <summary>
		/// Wraps the Routeable and the plan listener, then lets overload resolution on PlanTrip
		/// pick the two-argument form.
		/// </summary>
		static void n_PlanTrip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_PlanListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.IRouteable p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteable> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripPlanListener p1 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripPlanListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.PlanTrip (p0, p1);
		}

		/// <summary>
		/// Kept apart from the other planTrip ID fields, because GetMethodID resolves name plus
		/// descriptor and each overload has a different ID.
		/// </summary>
		IntPtr id_planTrip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_PlanListener_;
		/// <summary>
		/// Calls planTrip(Routeable, Trip$PlanListener) on the wrapped object; both arguments are
		/// passed by handle.
		/// </summary>
		public unsafe void PlanTrip (global::Com.Zenmefen.Navapp.IRouteable p0, global::Com.Zenmefen.Navapp.ITripPlanListener p1)
		{
			if (id_planTrip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_PlanListener_ == IntPtr.Zero)
				id_planTrip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_PlanListener_ = JNIEnv.GetMethodID (class_ref, "planTrip", "(Lcom/zenmefen/navapp/Routeable;Lcom/zenmefen/navapp/Trip$PlanListener;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod (Handle, id_planTrip_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Trip_PlanListener_, __args);
		}

		/// <summary>
		/// Handler cache for planTrip(Routeable, List, Trip$PlanListener).
		/// </summary>
		static Delegate cb_planTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lcom_zenmefen_navapp_Trip_PlanListener_;
#pragma warning disable 0169
		/// <summary>
		/// Wraps the three-argument n_ method with PPLLL_V, the same shape as getWaypointEta,
		/// because the shape depends only on how many references are passed and not on their types.
		/// </summary>
		static Delegate GetPlanTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lcom_zenmefen_navapp_Trip_PlanListener_Handler ()
		{
			if (cb_planTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lcom_zenmefen_navapp_Trip_PlanListener_ == null)
				cb_planTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lcom_zenmefen_navapp_Trip_PlanListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_V) n_PlanTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lcom_zenmefen_navapp_Trip_PlanListener_);
			return cb_planTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lcom_zenmefen_navapp_Trip_PlanListener_;
		}

		/// <summary>
		/// The Routeable and the listener are wrapped with GetObject. The java.util.List handle
		/// instead goes through JavaList&lt;IRouteable&gt;.FromJniHandle, which presents it as an
		/// IList&lt;IRouteable&gt; and, like the others, borrows it with DoNotTransfer.
		/// </summary>
		static void n_PlanTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lcom_zenmefen_navapp_Trip_PlanListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.IRouteable p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteable> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<global::Com.Zenmefen.Navapp.IRouteable> p1 = global::Android.Runtime.JavaList<global::Com.Zenmefen.Navapp.IRouteable>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripPlanListener p2 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripPlanListener> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.PlanTrip (p0, p1, p2);
		}
#pragma warning restore 0169

		IntPtr id_planTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lcom_zenmefen_navapp_Trip_PlanListener_;
		/// <summary>
		/// Calls the list overload of planTrip. A managed IList has no Java handle to read
		/// directly, so it is converted before the argument buffer is filled.
		/// </summary>
		public unsafe void PlanTrip (global::Com.Zenmefen.Navapp.IRouteable p0, global::System.Collections.Generic.IList<global::Com.Zenmefen.Navapp.IRouteable> p1, global::Com.Zenmefen.Navapp.ITripPlanListener p2)
		{
			if (id_planTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lcom_zenmefen_navapp_Trip_PlanListener_ == IntPtr.Zero)
				id_planTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lcom_zenmefen_navapp_Trip_PlanListener_ = JNIEnv.GetMethodID (class_ref, "planTrip", "(Lcom/zenmefen/navapp/Routeable;Ljava/util/List;Lcom/zenmefen/navapp/Trip$PlanListener;)V");
			// ToLocalJniHandle turns p1 into a local JNI reference for a java.util.List. This
			// method owns that reference and frees it after the call.
			IntPtr native_p1 = global::Android.Runtime.JavaList<global::Com.Zenmefen.Navapp.IRouteable>.ToLocalJniHandle (p1);
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			// The converted handle is stored as it is, in slot 1 between the Routeable and the
			// listener.
			__args [1] = new JValue (native_p1);
			__args [2] = new JValue (p2 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
			JNIEnv.CallVoidMethod (Handle, id_planTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lcom_zenmefen_navapp_Trip_PlanListener_, __args);
			// Freed only after CallVoidMethod returns, because Java uses the list during the call.
			// Freeing it here keeps repeated calls from filling the local reference table.
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Handler cache for the planTrip overload that adds a JSONObject; its PPLLLL_V shape has
		/// four reference arguments.
		/// </summary>
		static Delegate cb_planTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_;
#pragma warning disable 0169
		static Delegate GetPlanTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_Handler ()
		{
			if (cb_planTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_ == null)
				cb_planTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLLL_V) n_PlanTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_);
			return cb_planTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_;
		}

		/// <summary>
		/// Four borrowed handles: the Routeable, the List through JavaList, the JSONObject wrapped
		/// as Org.Json.JSONObject, and the plan listener.
		/// </summary>
		static void n_PlanTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.IRouteable p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteable> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<global::Com.Zenmefen.Navapp.IRouteable> p1 = global::Android.Runtime.JavaList<global::Com.Zenmefen.Navapp.IRouteable>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONObject p2 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p2, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripPlanListener p3 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripPlanListener> (native_p3, JniHandleOwnership.DoNotTransfer);
			__this.PlanTrip (p0, p1, p2, p3);
		}
#pragma warning restore 0169

		IntPtr id_planTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_;
		/// <summary>
		/// Calls planTrip(Routeable, List, JSONObject, Trip$PlanListener). The JSONObject is an
		/// ordinary Java object and goes by handle with the usual null check, while the list needs
		/// a temporary reference.
		/// </summary>
		public unsafe void PlanTrip (global::Com.Zenmefen.Navapp.IRouteable p0, global::System.Collections.Generic.IList<global::Com.Zenmefen.Navapp.IRouteable> p1, global::Org.Json.JSONObject p2, global::Com.Zenmefen.Navapp.ITripPlanListener p3)
		{
			if (id_planTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_ == IntPtr.Zero)
				id_planTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_ = JNIEnv.GetMethodID (class_ref, "planTrip", "(Lcom/zenmefen/navapp/Routeable;Ljava/util/List;Lorg/json/JSONObject;Lcom/zenmefen/navapp/Trip$PlanListener;)V");
			// Same list conversion as the three-argument overload; the local reference lasts from
			// here until the DeleteLocalRef after the call.
			IntPtr native_p1 = global::Android.Runtime.JavaList<global::Com.Zenmefen.Navapp.IRouteable>.ToLocalJniHandle (p1);
			// Four slots in descriptor order. For example, PlanTrip(start, stops, opts, listener)
			// fills slot 0 with start's handle, 1 with native_p1, 2 with opts's handle and 3 with
			// listener's handle.
			JValue* __args = stackalloc JValue [4];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (native_p1);
			__args [2] = new JValue (p2 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
			__args [3] = new JValue (p3 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p3).Handle);
			JNIEnv.CallVoidMethod (Handle, id_planTrip_Lcom_zenmefen_navapp_Routeable_Ljava_util_List_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_, __args);
			// Releases the list reference once Java has returned; no other argument here was newly
			// created, so nothing else is freed.
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Handler cache for planTrip(Track, JSONObject, Trip$PlanListener). It has the same
		/// PPLLL_V shape as the list overload even though the argument types differ.
		/// </summary>
		static Delegate cb_planTrip_Lcom_zenmefen_navapp_Track_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_;
		static Delegate GetPlanTrip_Lcom_zenmefen_navapp_Track_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_Handler ()
		{
			if (cb_planTrip_Lcom_zenmefen_navapp_Track_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_ == null)
				cb_planTrip_Lcom_zenmefen_navapp_Track_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_V) n_PlanTrip_Lcom_zenmefen_navapp_Track_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_);
			return cb_planTrip_Lcom_zenmefen_navapp_Track_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_;
		}

		/// <summary>
		/// Wraps the Track, the JSONObject and the listener as borrowed references, and C# overload
		/// resolution on the ITrack type routes the call to the matching PlanTrip.
		/// </summary>
		static void n_PlanTrip_Lcom_zenmefen_navapp_Track_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITrack p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITrack> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONObject p1 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripPlanListener p2 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripPlanListener> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.PlanTrip (p0, p1, p2);
		}

		IntPtr id_planTrip_Lcom_zenmefen_navapp_Track_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_;
		/// <summary>
		/// Overload that starts with a Track instead of a Routeable. No list is involved, so all
		/// three arguments go by handle and nothing needs freeing afterwards.
		/// </summary>
		public unsafe void PlanTrip (global::Com.Zenmefen.Navapp.ITrack p0, global::Org.Json.JSONObject p1, global::Com.Zenmefen.Navapp.ITripPlanListener p2)
		{
			// The descriptor starts with Lcom/zenmefen/navapp/Track; which is what separates this
			// ID from the Routeable-based overloads.
			if (id_planTrip_Lcom_zenmefen_navapp_Track_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_ == IntPtr.Zero)
				id_planTrip_Lcom_zenmefen_navapp_Track_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_ = JNIEnv.GetMethodID (class_ref, "planTrip", "(Lcom/zenmefen/navapp/Track;Lorg/json/JSONObject;Lcom/zenmefen/navapp/Trip$PlanListener;)V");
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			__args [2] = new JValue (p2 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
			JNIEnv.CallVoidMethod (Handle, id_planTrip_Lcom_zenmefen_navapp_Track_Lorg_json_JSONObject_Lcom_zenmefen_navapp_Trip_PlanListener_, __args);
		}

		/// <summary>
		/// Handler cache for registerTripListener, with one reference argument.
		/// </summary>
		static Delegate cb_registerTripListener_Lcom_zenmefen_navapp_Trip_Listener_;
		static Delegate GetRegisterTripListener_Lcom_zenmefen_navapp_Trip_Listener_Handler ()
		{
			if (cb_registerTripListener_Lcom_zenmefen_navapp_Trip_Listener_ == null)
				cb_registerTripListener_Lcom_zenmefen_navapp_Trip_Listener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_RegisterTripListener_Lcom_zenmefen_navapp_Trip_Listener_);
			return cb_registerTripListener_Lcom_zenmefen_navapp_Trip_Listener_;
		}

		/// <summary>
		/// Forwards a Java registerTripListener call to the managed RegisterTripListener with the
		/// listener wrapped but not owned.
		/// </summary>
		static void n_RegisterTripListener_Lcom_zenmefen_navapp_Trip_Listener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RegisterTripListener (p0);
		}

		IntPtr id_registerTripListener_Lcom_zenmefen_navapp_Trip_Listener_;
		/// <summary>
		/// Passes the listener's handle to registerTripListener; a null listener reaches Java as
		/// null.
		/// </summary>
		public unsafe void RegisterTripListener (global::Com.Zenmefen.Navapp.ITripListener p0)
		{
			if (id_registerTripListener_Lcom_zenmefen_navapp_Trip_Listener_ == IntPtr.Zero)
				id_registerTripListener_Lcom_zenmefen_navapp_Trip_Listener_ = JNIEnv.GetMethodID (class_ref, "registerTripListener", "(Lcom/zenmefen/navapp/Trip$Listener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_registerTripListener_Lcom_zenmefen_navapp_Trip_Listener_, __args);
		}

		/// <summary>
		/// Handler cache for registerTripProgressListener.
		/// </summary>
		static Delegate cb_registerTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_;
		static Delegate GetRegisterTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_Handler ()
		{
			if (cb_registerTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_ == null)
				cb_registerTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_RegisterTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_);
			return cb_registerTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_;
		}

		/// <summary>
		/// Wraps the Trip$ProgressListener handle and calls RegisterTripProgressListener on the
		/// managed implementation.
		/// </summary>
		static void n_RegisterTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripProgressListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripProgressListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RegisterTripProgressListener (p0);
		}

		IntPtr id_registerTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_;
		/// <summary>
		/// Calls registerTripProgressListener with one Trip$ProgressListener argument passed by
		/// handle.
		/// </summary>
		public unsafe void RegisterTripProgressListener (global::Com.Zenmefen.Navapp.ITripProgressListener p0)
		{
			if (id_registerTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_ == IntPtr.Zero)
				id_registerTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_ = JNIEnv.GetMethodID (class_ref, "registerTripProgressListener", "(Lcom/zenmefen/navapp/Trip$ProgressListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_registerTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_, __args);
		}

		/// <summary>
		/// Handler cache for registerWaypointsArrivalListener.
		/// </summary>
		static Delegate cb_registerWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_;
		static Delegate GetRegisterWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_Handler ()
		{
			if (cb_registerWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_ == null)
				cb_registerWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_RegisterWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_);
			return cb_registerWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_;
		}

		/// <summary>
		/// Wraps the listener as ITripInfoListener, the same type used by the ETA-change
		/// registration, and forwards it.
		/// </summary>
		static void n_RegisterWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripInfoListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripInfoListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RegisterWaypointsArrivalListener (p0);
		}

		IntPtr id_registerWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_;
		/// <summary>
		/// Calls registerWaypointsArrivalListener with a single Trip$InfoListener. Unlike the
		/// ETA-change registration, no Trip argument is passed.
		/// </summary>
		public unsafe void RegisterWaypointsArrivalListener (global::Com.Zenmefen.Navapp.ITripInfoListener p0)
		{
			if (id_registerWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_ == IntPtr.Zero)
				id_registerWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_ = JNIEnv.GetMethodID (class_ref, "registerWaypointsArrivalListener", "(Lcom/zenmefen/navapp/Trip$InfoListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_registerWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_, __args);
		}

		/// <summary>
		/// Handler cache for registerWaypointsEtaChangeListener; PPLL_V covers the Trip and the
		/// listener.
		/// </summary>
		static Delegate cb_registerWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_InfoListener_;
		static Delegate GetRegisterWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_InfoListener_Handler ()
		{
			if (cb_registerWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_InfoListener_ == null)
				cb_registerWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_InfoListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_RegisterWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_InfoListener_);
			return cb_registerWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_InfoListener_;
		}

		/// <summary>
		/// Wraps the Trip and the Trip$InfoListener handles in order and calls
		/// RegisterWaypointsEtaChangeListener.
		/// </summary>
		static void n_RegisterWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_InfoListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITrip p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITrip> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripInfoListener p1 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripInfoListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.RegisterWaypointsEtaChangeListener (p0, p1);
		}

		IntPtr id_registerWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_InfoListener_;
		/// <summary>
		/// Calls registerWaypointsEtaChangeListener with a Trip and a Trip$InfoListener. The
		/// matching unregister method below takes only the listener.
		/// </summary>
		public unsafe void RegisterWaypointsEtaChangeListener (global::Com.Zenmefen.Navapp.ITrip p0, global::Com.Zenmefen.Navapp.ITripInfoListener p1)
		{
			if (id_registerWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_InfoListener_ == IntPtr.Zero)
				id_registerWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_InfoListener_ = JNIEnv.GetMethodID (class_ref, "registerWaypointsEtaChangeListener", "(Lcom/zenmefen/navapp/Trip;Lcom/zenmefen/navapp/Trip$InfoListener;)V");
			// Two slots: the Trip in slot 0 and the listener in slot 1, as the descriptor orders
			// them.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod (Handle, id_registerWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_InfoListener_, __args);
		}

		static Delegate cb_setAlternativeSpeedLimit_ILjava_lang_String_Lcom_zenmefen_navapp_Trip_SpeedShieldShape_Lcom_zenmefen_navapp_Trip_SpeedShieldLuminance_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_;
		static Delegate GetSetAlternativeSpeedLimit_ILjava_lang_String_Lcom_zenmefen_navapp_Trip_SpeedShieldShape_Lcom_zenmefen_navapp_Trip_SpeedShieldLuminance_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_Handler ()
		{
			if (cb_setAlternativeSpeedLimit_ILjava_lang_String_Lcom_zenmefen_navapp_Trip_SpeedShieldShape_Lcom_zenmefen_navapp_Trip_SpeedShieldLuminance_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_ == null)
				cb_setAlternativeSpeedLimit_ILjava_lang_String_Lcom_zenmefen_navapp_Trip_SpeedShieldShape_Lcom_zenmefen_navapp_Trip_SpeedShieldLuminance_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPILLLL_V) n_SetAlternativeSpeedLimit_ILjava_lang_String_Lcom_zenmefen_navapp_Trip_SpeedShieldShape_Lcom_zenmefen_navapp_Trip_SpeedShieldLuminance_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_);
			return cb_setAlternativeSpeedLimit_ILjava_lang_String_Lcom_zenmefen_navapp_Trip_SpeedShieldShape_Lcom_zenmefen_navapp_Trip_SpeedShieldLuminance_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_;
		}

		/// <summary>
		/// The int arrives as a plain value and needs no conversion. The String handle is copied
		/// into a managed string, and the shape and luminance handles are wrapped as the
		/// TripSpeedShieldShape and TripSpeedShieldLuminance classes rather than as interfaces.
		/// </summary>
		static void n_SetAlternativeSpeedLimit_ILjava_lang_String_Lcom_zenmefen_navapp_Trip_SpeedShieldShape_Lcom_zenmefen_navapp_Trip_SpeedShieldLuminance_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3, IntPtr native_p4)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// With DoNotTransfer the Java string reference stays with the caller; GetString only
			// reads its characters into a managed string.
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.TripSpeedShieldShape p2 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripSpeedShieldShape> (native_p2, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.TripSpeedShieldLuminance p3 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripSpeedShieldLuminance> (native_p3, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripAlternativeSpeedLimitListener p4 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripAlternativeSpeedLimitListener> (native_p4, JniHandleOwnership.DoNotTransfer);
			__this.SetAlternativeSpeedLimit (p0, p1, p2, p3, p4);
		}

		IntPtr id_setAlternativeSpeedLimit_ILjava_lang_String_Lcom_zenmefen_navapp_Trip_SpeedShieldShape_Lcom_zenmefen_navapp_Trip_SpeedShieldLuminance_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_;
		/// <summary>
		/// Calls setAlternativeSpeedLimit with an int, a string, a shape and a luminance object,
		/// and a listener, in that descriptor order.
		/// </summary>
		public unsafe void SetAlternativeSpeedLimit (int p0, string p1, global::Com.Zenmefen.Navapp.TripSpeedShieldShape p2, global::Com.Zenmefen.Navapp.TripSpeedShieldLuminance p3, global::Com.Zenmefen.Navapp.ITripAlternativeSpeedLimitListener p4)
		{
			if (id_setAlternativeSpeedLimit_ILjava_lang_String_Lcom_zenmefen_navapp_Trip_SpeedShieldShape_Lcom_zenmefen_navapp_Trip_SpeedShieldLuminance_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_ == IntPtr.Zero)
				id_setAlternativeSpeedLimit_ILjava_lang_String_Lcom_zenmefen_navapp_Trip_SpeedShieldShape_Lcom_zenmefen_navapp_Trip_SpeedShieldLuminance_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_ = JNIEnv.GetMethodID (class_ref, "setAlternativeSpeedLimit", "(ILjava/lang/String;Lcom/zenmefen/navapp/Trip$SpeedShieldShape;Lcom/zenmefen/navapp/Trip$SpeedShieldLuminance;Lcom/zenmefen/navapp/Trip$AlternativeSpeedLimitListener;)V");
			// NewString creates a Java string from p1 and returns a local reference owned by this
			// method, which is freed after the call.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [5];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			// Shape and luminance are Java objects, so they go by handle like the listener, and
			// null maps to IntPtr.Zero.
			__args [2] = new JValue (p2 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
			__args [3] = new JValue (p3 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p3).Handle);
			__args [4] = new JValue (p4 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p4).Handle);
			JNIEnv.CallVoidMethod (Handle, id_setAlternativeSpeedLimit_ILjava_lang_String_Lcom_zenmefen_navapp_Trip_SpeedShieldShape_Lcom_zenmefen_navapp_Trip_SpeedShieldLuminance_Lcom_zenmefen_navapp_Trip_AlternativeSpeedLimitListener_, __args);
			// Frees the string reference only after Java has returned, so the string stays valid
			// for the whole call.
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Handler cache for unregisterTripListener.
		/// </summary>
		static Delegate cb_unregisterTripListener_Lcom_zenmefen_navapp_Trip_Listener_;
		static Delegate GetUnregisterTripListener_Lcom_zenmefen_navapp_Trip_Listener_Handler ()
		{
			if (cb_unregisterTripListener_Lcom_zenmefen_navapp_Trip_Listener_ == null)
				cb_unregisterTripListener_Lcom_zenmefen_navapp_Trip_Listener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_UnregisterTripListener_Lcom_zenmefen_navapp_Trip_Listener_);
			return cb_unregisterTripListener_Lcom_zenmefen_navapp_Trip_Listener_;
		}

		/// <summary>
		/// Wraps the Trip$Listener handle and calls UnregisterTripListener on the managed
		/// implementation.
		/// </summary>
		static void n_UnregisterTripListener_Lcom_zenmefen_navapp_Trip_Listener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.UnregisterTripListener (p0);
		}

		IntPtr id_unregisterTripListener_Lcom_zenmefen_navapp_Trip_Listener_;
		/// <summary>
		/// Calls unregisterTripListener. It takes the same Trip$Listener type as
		/// RegisterTripListener and GetActiveTrip.
		/// </summary>
		public unsafe void UnregisterTripListener (global::Com.Zenmefen.Navapp.ITripListener p0)
		{
			if (id_unregisterTripListener_Lcom_zenmefen_navapp_Trip_Listener_ == IntPtr.Zero)
				id_unregisterTripListener_Lcom_zenmefen_navapp_Trip_Listener_ = JNIEnv.GetMethodID (class_ref, "unregisterTripListener", "(Lcom/zenmefen/navapp/Trip$Listener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_unregisterTripListener_Lcom_zenmefen_navapp_Trip_Listener_, __args);
		}

		/// <summary>
		/// Handler cache for unregisterTripProgressListener.
		/// </summary>
		static Delegate cb_unregisterTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_;
		static Delegate GetUnregisterTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_Handler ()
		{
			if (cb_unregisterTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_ == null)
				cb_unregisterTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_UnregisterTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_);
			return cb_unregisterTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_;
		}

		/// <summary>
		/// Forwards the Java call to UnregisterTripProgressListener with the listener borrowed, not
		/// owned.
		/// </summary>
		static void n_UnregisterTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripProgressListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripProgressListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.UnregisterTripProgressListener (p0);
		}

		IntPtr id_unregisterTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_;
		/// <summary>
		/// Calls unregisterTripProgressListener with the Trip$ProgressListener handle; it mirrors
		/// RegisterTripProgressListener in its argument type and count.
		/// </summary>
		public unsafe void UnregisterTripProgressListener (global::Com.Zenmefen.Navapp.ITripProgressListener p0)
		{
			if (id_unregisterTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_ == IntPtr.Zero)
				id_unregisterTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_ = JNIEnv.GetMethodID (class_ref, "unregisterTripProgressListener", "(Lcom/zenmefen/navapp/Trip$ProgressListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_unregisterTripProgressListener_Lcom_zenmefen_navapp_Trip_ProgressListener_, __args);
		}

		/// <summary>
		/// Handler cache for unregisterWaypointsArrivalListener.
		/// </summary>
		static Delegate cb_unregisterWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_;
		static Delegate GetUnregisterWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_Handler ()
		{
			if (cb_unregisterWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_ == null)
				cb_unregisterWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_UnregisterWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_);
			return cb_unregisterWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_;
		}

		/// <summary>
		/// Wraps the Trip$InfoListener handle and calls UnregisterWaypointsArrivalListener.
		/// </summary>
		static void n_UnregisterWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripInfoListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripInfoListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.UnregisterWaypointsArrivalListener (p0);
		}

		IntPtr id_unregisterWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_;
		/// <summary>
		/// Calls unregisterWaypointsArrivalListener with one Trip$InfoListener, the same argument
		/// list as the arrival registration.
		/// </summary>
		public unsafe void UnregisterWaypointsArrivalListener (global::Com.Zenmefen.Navapp.ITripInfoListener p0)
		{
			if (id_unregisterWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_ == IntPtr.Zero)
				id_unregisterWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_ = JNIEnv.GetMethodID (class_ref, "unregisterWaypointsArrivalListener", "(Lcom/zenmefen/navapp/Trip$InfoListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_unregisterWaypointsArrivalListener_Lcom_zenmefen_navapp_Trip_InfoListener_, __args);
		}

		/// <summary>
		/// Handler cache for unregisterWaypointsEtaChangeListener; PPL_V has one reference
		/// argument, against two for the matching registration.
		/// </summary>
		static Delegate cb_unregisterWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_InfoListener_;
		static Delegate GetUnregisterWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_InfoListener_Handler ()
		{
			if (cb_unregisterWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_InfoListener_ == null)
				cb_unregisterWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_InfoListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_UnregisterWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_InfoListener_);
			return cb_unregisterWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_InfoListener_;
		}

		/// <summary>
		/// Wraps only the listener handle, since this Java method has no Trip parameter.
		/// </summary>
		static void n_UnregisterWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_InfoListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.ITripManager __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripInfoListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripInfoListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.UnregisterWaypointsEtaChangeListener (p0);
		}

		IntPtr id_unregisterWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_InfoListener_;
		/// <summary>
		/// Calls unregisterWaypointsEtaChangeListener. Unlike RegisterWaypointsEtaChangeListener,
		/// which takes a Trip and a listener, this Java method takes only the listener.
		/// </summary>
		public unsafe void UnregisterWaypointsEtaChangeListener (global::Com.Zenmefen.Navapp.ITripInfoListener p0)
		{
			if (id_unregisterWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_InfoListener_ == IntPtr.Zero)
				id_unregisterWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_InfoListener_ = JNIEnv.GetMethodID (class_ref, "unregisterWaypointsEtaChangeListener", "(Lcom/zenmefen/navapp/Trip$InfoListener;)V");
			// One slot, matching the single Trip$InfoListener parameter in the descriptor.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_unregisterWaypointsEtaChangeListener_Lcom_zenmefen_navapp_Trip_InfoListener_, __args);
		}

	}
}
