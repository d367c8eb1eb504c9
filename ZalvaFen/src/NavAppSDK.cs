/*
 * Lets managed code and Java code share trip-planning callbacks and result constants through JNI.
 * The two invoker classes wrap a Java object that implements Trip$PlanListener or
 * Trip$ProgressListener: a call on the wrapper looks up the Java method on the object's runtime
 * class and invokes it, while the static n_ methods take calls arriving from Java and forward them
 * to the managed implementation. TripPlanResult exposes each Java enum constant as a property that
 * reads a static field through the shared peer members, plus valueOf and values lookups. An
 * invoker holds its class reference from construction until Dispose, and fetches each method ID
 * once, on first call.
 */
using System;

using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp
{
    /// <summary>
    /// Wraps a Java object known only through the PlanListener interface; with DoNotGenerateAcw no
    /// Android callable wrapper is produced for this type, so it can only stand in front of Java
    /// objects that already exist.
    /// </summary>
    [Register ("com/zenmefen/navapp/Trip$PlanListener", DoNotGenerateAcw=true)]
    internal class ITripPlanListenerInvoker : Java.Lang.Object, ITripPlanListener
    {
        /// <summary>
        /// Ties the JNI name Trip$PlanListener to this managed type; the interface class handle,
        /// the hidden peer overrides and the instance check in Validate all come from it.
        /// </summary>
        static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/Trip$PlanListener", typeof (ITripPlanListenerInvoker));

        /// <summary>
        /// Handle of the interface class itself, used only to test whether an object implements it;
        /// it is not the object's concrete class, which class_ref holds.
        /// </summary>
        static IntPtr java_class_ref {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Global reference to the wrapped object's runtime class, created in the constructor and
        /// released in Dispose; method IDs are looked up against it, so calls resolve on the class
        /// that actually implements the interface.
        /// </summary>
        IntPtr class_ref;

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass {
            // Reports the wrapped object's concrete class rather than the interface class held by
            // java_class_ref.
            get { return class_ref; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Maps a raw handle to its managed peer; transfer says whether the caller's reference is
        /// handed over, as with TransferLocalRef, or left with the caller, as with DoNotTransfer.
        /// </summary>
        public static ITripPlanListener GetObject (IntPtr handle, JniHandleOwnership transfer)
        {
            return Java.Lang.Object.GetObject<ITripPlanListener> (handle, transfer);
        }

        /// <summary>
        /// Runs inside the base constructor's argument list, so a handle whose object does not
        /// implement PlanListener throws InvalidCastException before any wrapper state exists; the
        /// message names the object's actual Java class.
        /// </summary>
        static IntPtr Validate (IntPtr handle)
        {
            if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.Trip.PlanListener"));
            return handle;
        }

        /// <summary>
        /// Deletes the global class reference before base disposal and then zeroes it, so a second
        /// Dispose call skips DeleteGlobalRef instead of freeing the same reference twice.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (this.class_ref != IntPtr.Zero)
                JNIEnv.DeleteGlobalRef (this.class_ref);
            this.class_ref = IntPtr.Zero;
            base.Dispose (disposing);
        }

        /// <summary>
        /// GetObjectClass returns a local reference valid only in the current JNI frame, so it is
        /// promoted to a global one for class_ref and the local copy is deleted right away to keep
        /// the local reference table from filling.
        /// </summary>
        public unsafe ITripPlanListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
        {
            IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
            class_ref = JNIEnv.NewGlobalRef (local_ref);
            JNIEnv.DeleteLocalRef (local_ref);
        }
        
        /// <summary>
        /// Shared by all instances; stays null until the getter below first builds it.
        /// </summary>
        static Delegate cb_onTripPlanResult_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanResult_;

        /// <summary>
        /// Builds the delegate around n_OnTripPlanResult... through JNINativeWrapper the first time
        /// it is asked for, and returns that same cached delegate on every later request.
        /// </summary>
        static Delegate GetOnTripPlanResult_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanResult_Handler () {
            if (cb_onTripPlanResult_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanResult_ == null)
                cb_onTripPlanResult_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanResult_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_V (n_OnTripPlanResult_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanResult_));
            return cb_onTripPlanResult_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanResult_;
        }

        /// <summary>
        /// Entry point for Java calls into a managed PlanListener: the Java this and both object
        /// handles are resolved to managed peers with DoNotTransfer, because those references
        /// belong to the calling JNI frame, and the call is then forwarded. A null Java argument
        /// arrives as a zero handle and becomes a null managed argument.
        /// </summary>
        static void n_OnTripPlanResult_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanResult_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            ITripPlanListener __this = Java.Lang.Object.GetObject<ITripPlanListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Zenmefen.Navapp.ITrip p0 = Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITrip> (native_p0, JniHandleOwnership.DoNotTransfer);
            global::Com.Zenmefen.Navapp.TripPlanResult p1 = Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.OnTripPlanResult (p0, p1);
        }

        /// <summary>
        /// Method ID cache, one per wrapper instance; zero means the lookup has not happened yet.
        /// </summary>
        IntPtr id_onTripPlanResult_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanResult_;
        public unsafe void OnTripPlanResult (global::Com.Zenmefen.Navapp.ITrip p0, global::Com.Zenmefen.Navapp.TripPlanResult p1)
        {
            // The signature string must match the Java declaration exactly, a Trip and a
            // Trip$PlanResult in and void out; a mismatch makes GetMethodID fail on the first
            // call, not at construction.
            if (id_onTripPlanResult_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanResult_ == IntPtr.Zero)
                id_onTripPlanResult_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanResult_ = JNIEnv.GetMethodID (class_ref, "onTripPlanResult", "(Lcom/zenmefen/navapp/Trip;Lcom/zenmefen/navapp/Trip$PlanResult;)V");
            // Arguments go in declaration order; a null managed argument becomes a zero handle,
            // which Java receives as null. Each non-null argument is cast to Java.Lang.Object, so
            // it must be a Java-backed peer.
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (p0 == null ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((Java.Lang.Object) p1).Handle);
            JNIEnv.CallVoidMethod  (((Java.Lang.Object) this).Handle, id_onTripPlanResult_Lcom_zenmefen_navapp_Trip_Lcom_zenmefen_navapp_Trip_PlanResult_, __args);
        }
    }

    /// <summary>
    /// Managed view of the Java enum Trip$PlanResult; instances come only from wrapping existing
    /// Java constants through the internal constructor.
    /// </summary>
    [global::Android.Runtime.Register ("com/zenmefen/navapp/Trip$PlanResult", DoNotGenerateAcw=true)]
    public sealed class TripPlanResult : global::Java.Lang.Enum
    {
        /// <summary>
        /// Each constant getter passes StaticFields a key of the form
        /// NAME.Lcom/zenmefen/navapp/Trip$PlanResult; that is, the field name, a dot, then the
        /// field's JNI type.
        /// </summary>
        static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/Trip$PlanResult", typeof (TripPlanResult));
        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/field[@name='DESTINATION_NOT_FOUND']"
        [Register ("DESTINATION_NOT_FOUND")]
        public static global::Com.Zenmefen.Navapp.TripPlanResult DestinationNotFound {
            get {
                // Reads the static field anew on every access and hands the returned local
                // reference to GetObject with TransferLocalRef, so the wrapper takes ownership of
                // it and nothing is left to delete here.
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (_members.StaticFields.GetObjectValue ("DESTINATION_NOT_FOUND.Lcom/zenmefen/navapp/Trip$PlanResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/field[@name='INVALID_CRITERIA']"
        [Register ("INVALID_CRITERIA")]
        public static global::Com.Zenmefen.Navapp.TripPlanResult InvalidCriteria {
            get {
                // The getters from here on repeat that pattern with only the field name changed; a
                // key that matches no Java field fails at its first access rather than when the
                // type loads.
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (_members.StaticFields.GetObjectValue ("INVALID_CRITERIA.Lcom/zenmefen/navapp/Trip$PlanResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/field[@name='INVALID_DESTINATION']"
        [Register ("INVALID_DESTINATION")]
        public static global::Com.Zenmefen.Navapp.TripPlanResult InvalidDestination {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (_members.StaticFields.GetObjectValue ("INVALID_DESTINATION.Lcom/zenmefen/navapp/Trip$PlanResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/field[@name='INVALID_TRACK']"
        [Register ("INVALID_TRACK")]
        public static global::Com.Zenmefen.Navapp.TripPlanResult InvalidTrack {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (_members.StaticFields.GetObjectValue ("INVALID_TRACK.Lcom/zenmefen/navapp/Trip$PlanResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/field[@name='INVALID_WAYPOINT']"
        [Register ("INVALID_WAYPOINT")]
        public static global::Com.Zenmefen.Navapp.TripPlanResult InvalidWaypoint {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (_members.StaticFields.GetObjectValue ("INVALID_WAYPOINT.Lcom/zenmefen/navapp/Trip$PlanResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/field[@name='NO_TRIP_FOUND']"
        [Register ("NO_TRIP_FOUND")]
        public static global::Com.Zenmefen.Navapp.TripPlanResult NoTripFound {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (_members.StaticFields.GetObjectValue ("NO_TRIP_FOUND.Lcom/zenmefen/navapp/Trip$PlanResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/field[@name='NO_TRIP_FOUND_CRITERIA_FAILED']"
        [Register ("NO_TRIP_FOUND_CRITERIA_FAILED")]
        public static global::Com.Zenmefen.Navapp.TripPlanResult NoTripFoundCriteriaFailed {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (_members.StaticFields.GetObjectValue ("NO_TRIP_FOUND_CRITERIA_FAILED.Lcom/zenmefen/navapp/Trip$PlanResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/field[@name='PLAN_OK']"
        [Register ("PLAN_OK")]
        public static global::Com.Zenmefen.Navapp.TripPlanResult PlanOk {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (_members.StaticFields.GetObjectValue ("PLAN_OK.Lcom/zenmefen/navapp/Trip$PlanResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/field[@name='SOURCE_NOT_FOUND']"
        [Register ("SOURCE_NOT_FOUND")]
        public static global::Com.Zenmefen.Navapp.TripPlanResult SourceNotFound {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (_members.StaticFields.GetObjectValue ("SOURCE_NOT_FOUND.Lcom/zenmefen/navapp/Trip$PlanResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/field[@name='TOO_MANY_WAYPOINTS']"
        [Register ("TOO_MANY_WAYPOINTS")]
        public static global::Com.Zenmefen.Navapp.TripPlanResult TooManyWaypoints {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (_members.StaticFields.GetObjectValue ("TOO_MANY_WAYPOINTS.Lcom/zenmefen/navapp/Trip$PlanResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/field[@name='TRIP_CANCELLED']"
        [Register ("TRIP_CANCELLED")]
        public static global::Com.Zenmefen.Navapp.TripPlanResult TripCancelled {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (_members.StaticFields.GetObjectValue ("TRIP_CANCELLED.Lcom/zenmefen/navapp/Trip$PlanResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/field[@name='TRIP_NOT_FOUND']"
        [Register ("TRIP_NOT_FOUND")]
        public static global::Com.Zenmefen.Navapp.TripPlanResult TripNotFound {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (_members.StaticFields.GetObjectValue ("TRIP_NOT_FOUND.Lcom/zenmefen/navapp/Trip$PlanResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/field[@name='TRIP_PLANNING_ABANDONED']"
        [Register ("TRIP_PLANNING_ABANDONED")]
        public static global::Com.Zenmefen.Navapp.TripPlanResult TripPlanningAbandoned {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (_members.StaticFields.GetObjectValue ("TRIP_PLANNING_ABANDONED.Lcom/zenmefen/navapp/Trip$PlanResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/field[@name='TRIP_PLANNING_INTERRUPTED']"
        [Register ("TRIP_PLANNING_INTERRUPTED")]
        public static global::Com.Zenmefen.Navapp.TripPlanResult TripPlanningInterrupted {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (_members.StaticFields.GetObjectValue ("TRIP_PLANNING_INTERRUPTED.Lcom/zenmefen/navapp/Trip$PlanResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/field[@name='UNKNOWN_ERROR']"
        [Register ("UNKNOWN_ERROR")]
        public static global::Com.Zenmefen.Navapp.TripPlanResult UnknownError {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (_members.StaticFields.GetObjectValue ("UNKNOWN_ERROR.Lcom/zenmefen/navapp/Trip$PlanResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Handle of the Trip$PlanResult class taken from the shared peer members; internal, so
        /// other code in this assembly can reach it.
        /// </summary>
        internal static IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass {
            // Unlike the listener invokers, every constant has the same fixed class, so this
            // returns the static class handle and no per-instance reference is kept or disposed.
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Used when a Java handle is wrapped; transfer decides whether the new instance owns
        /// javaReference.
        /// </summary>
        internal TripPlanResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("valueOf", "(Ljava/lang/String;)Lcom/zenmefen/navapp/Trip$PlanResult;", "")]
        public static unsafe global::Com.Zenmefen.Navapp.TripPlanResult ValueOf (string p0)
        {
            // NewString creates a Java string local reference from p0; the finally block deletes
            // it even when the Java call throws.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_p0);
                // Java's enum valueOf matches names exactly and case-sensitively, so "PLAN_OK"
                // yields the PlanOk constant, while a name that matches none makes the Java method
                // throw IllegalArgumentException, which reaches the caller as a managed exception.
                var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/zenmefen/navapp/Trip$PlanResult;", __args);
                // Ownership of the returned local reference passes to the wrapper, so it is not
                // deleted in the finally block.
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripPlanResult> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.PlanResult']/method[@name='values' and count(parameter)=0]"
        [Register ("values", "()[Lcom/zenmefen/navapp/Trip$PlanResult;", "")]
        public static unsafe global::Com.Zenmefen.Navapp.TripPlanResult[] Values ()
        {
            // Calls the parameterless static values() with a null argument pointer and converts
            // the returned Java array into a managed TripPlanResult[], taking ownership of the
            // array's local reference; Java's values() returns a new array in declaration order on
            // each call.
            return (TripPlanResult[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/zenmefen/navapp/Trip$PlanResult;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Zenmefen.Navapp.TripPlanResult));
        }

    }

    /// <summary>
    /// Same wrapping scheme as ITripPlanListenerInvoker, applied to Trip$ProgressListener, which
    /// carries two callbacks, arrival and progress, each with its own cached delegate and method
    /// ID.
    /// </summary>
    [Register ("com/zenmefen/navapp/Trip$ProgressListener", DoNotGenerateAcw=true)]
    internal class ITripProgressListenerInvoker : Java.Lang.Object, ITripProgressListener
    {
        static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/Trip$ProgressListener", typeof (ITripProgressListenerInvoker));

        static IntPtr java_class_ref {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Per-instance global reference to the wrapped object's runtime class; both method lookups
        /// below depend on it being set, so calls made after Dispose find it zeroed.
        /// </summary>
        IntPtr class_ref;

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        public static ITripProgressListener GetObject (IntPtr handle, JniHandleOwnership transfer)
        {
            return Java.Lang.Object.GetObject<ITripProgressListener> (handle, transfer);
        }

        static IntPtr Validate (IntPtr handle)
        {
            // Checked before the base constructor runs; an object that does not implement
            // ProgressListener is rejected with its actual Java class name in the message.
            if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.Trip.ProgressListener"));
            return handle;
        }

        protected override void Dispose (bool disposing)
        {
            // Zeroing after the delete makes repeated Dispose calls harmless for the class
            // reference.
            if (this.class_ref != IntPtr.Zero)
                JNIEnv.DeleteGlobalRef (this.class_ref);
            this.class_ref = IntPtr.Zero;
            base.Dispose (disposing);
        }

        public unsafe ITripProgressListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
        {
            // Same promotion as in the plan listener: local class reference to global, then the
            // local one is freed immediately.
            IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
            class_ref = JNIEnv.NewGlobalRef (local_ref);
            JNIEnv.DeleteLocalRef (local_ref);
        }
        
        static Delegate cb_onTripArrival_Lcom_zenmefen_navapp_Trip_;

        /// <summary>
        /// Lazily builds and caches the arrival delegate; every later request gets the same
        /// instance.
        /// </summary>
        static Delegate GetOnTripArrival_Lcom_zenmefen_navapp_Trip_Handler () {
            if (cb_onTripArrival_Lcom_zenmefen_navapp_Trip_ == null)
                cb_onTripArrival_Lcom_zenmefen_navapp_Trip_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_OnTripArrival_Lcom_zenmefen_navapp_Trip_));
            return cb_onTripArrival_Lcom_zenmefen_navapp_Trip_;
        }

        /// <summary>
        /// Resolves the Java this and the Trip handle without taking ownership of either reference,
        /// then calls the managed OnTripArrival.
        /// </summary>
        static void n_OnTripArrival_Lcom_zenmefen_navapp_Trip_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            ITripProgressListener __this = Java.Lang.Object.GetObject<ITripProgressListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Zenmefen.Navapp.ITrip p0 = Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITrip> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.OnTripArrival (p0);
        }

        IntPtr id_onTripArrival_Lcom_zenmefen_navapp_Trip_;
        public unsafe void OnTripArrival (global::Com.Zenmefen.Navapp.ITrip p0)
        {
            // One Trip argument and a void result, matching "(Lcom/zenmefen/navapp/Trip;)V"; the
            // ID is fetched on the first call only.
            if (id_onTripArrival_Lcom_zenmefen_navapp_Trip_ == IntPtr.Zero)
                id_onTripArrival_Lcom_zenmefen_navapp_Trip_ = JNIEnv.GetMethodID (class_ref, "onTripArrival", "(Lcom/zenmefen/navapp/Trip;)V");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0 == null ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
            JNIEnv.CallVoidMethod  (((Java.Lang.Object) this).Handle, id_onTripArrival_Lcom_zenmefen_navapp_Trip_, __args);
        }

        /// <summary>
        /// Cached progress delegate, shared by all instances and null until first requested.
        /// </summary>
        static Delegate cb_onTripProgress_Lcom_zenmefen_navapp_Trip_JI;

        static Delegate GetOnTripProgress_Lcom_zenmefen_navapp_Trip_JIHandler () {
            if (cb_onTripProgress_Lcom_zenmefen_navapp_Trip_JI == null)
                cb_onTripProgress_Lcom_zenmefen_navapp_Trip_JI = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLJI_V (n_OnTripProgress_Lcom_zenmefen_navapp_Trip_JI));
            return cb_onTripProgress_Lcom_zenmefen_navapp_Trip_JI;
        }

        /// <summary>
        /// p1 and p2 arrive as plain JNI long and int values, so only the Trip handle needs
        /// resolving to a managed peer.
        /// </summary>
        static void n_OnTripProgress_Lcom_zenmefen_navapp_Trip_JI (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, long p1, int p2)
        {
            ITripProgressListener __this = Java.Lang.Object.GetObject<ITripProgressListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Zenmefen.Navapp.ITrip p0 = Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITrip> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.OnTripProgress (p0, p1, p2);
        }

        IntPtr id_onTripProgress_Lcom_zenmefen_navapp_Trip_JI;
        public unsafe void OnTripProgress (global::Com.Zenmefen.Navapp.ITrip p0, long p1, int p2)
        {
            if (id_onTripProgress_Lcom_zenmefen_navapp_Trip_JI == IntPtr.Zero)
                id_onTripProgress_Lcom_zenmefen_navapp_Trip_JI = JNIEnv.GetMethodID (class_ref, "onTripProgress", "(Lcom/zenmefen/navapp/Trip;JI)V");
            JValue* __args = stackalloc JValue [3];
            __args [0] = new JValue (p0 == null ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
            // JValue has separate long and int constructors, so p1 goes out as a 64-bit value and
            // p2 as a 32-bit one, as the signature requires.
            __args [1] = new JValue (p1);
            __args [2] = new JValue (p2);
            JNIEnv.CallVoidMethod  (((Java.Lang.Object) this).Handle, id_onTripProgress_Lcom_zenmefen_navapp_Trip_JI, __args);
        }
    }
}
