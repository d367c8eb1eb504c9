/*
 * Exposes the Java enum Trip$RequestError to managed code: its two constants are read on demand
 * from the Java class's static fields, and valueOf and values call the matching static Java
 * methods through the shared peer members. No managed field caches a constant; only the peer
 * members are static state.
 */
using System;

using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp
{
    [global::Android.Runtime.Register ("com/zenmefen/navapp/Trip$RequestError", DoNotGenerateAcw=true)]
    public sealed class TripRequestError : global::Java.Lang.Enum
    {
        /// <summary>
        /// Binds the JNI name Trip$RequestError to this type; every field read and static call
        /// below goes through it.
        /// </summary>
        static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/Trip$RequestError", typeof (TripRequestError));


        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.RequestError']/field[@name='ROUTEABLE_NOT_FOUND']"
        [Register ("ROUTEABLE_NOT_FOUND")]
        public static global::Com.Zenmefen.Navapp.TripRequestError RouteableNotFound {
            get {
                // Re-reads the static field on each access; TransferLocalRef gives the returned
                // local reference to the wrapper, so nothing is deleted here.
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripRequestError> (_members.StaticFields.GetObjectValue ("ROUTEABLE_NOT_FOUND.Lcom/zenmefen/navapp/Trip$RequestError;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.RequestError']/field[@name='TRIP_NOT_FOUND']"
        [Register ("TRIP_NOT_FOUND")]
        public static global::Com.Zenmefen.Navapp.TripRequestError TripNotFound {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripRequestError> (_members.StaticFields.GetObjectValue ("TRIP_NOT_FOUND.Lcom/zenmefen/navapp/Trip$RequestError;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Class handle taken from the peer members, exposed internally for other code in this
        /// assembly.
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
            // Enum constants share one fixed class, so the static handle is returned and no
            // per-instance reference exists to dispose.
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        internal TripRequestError (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.RequestError']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("valueOf", "(Ljava/lang/String;)Lcom/zenmefen/navapp/Trip$RequestError;", "")]
        public static unsafe global::Com.Zenmefen.Navapp.TripRequestError ValueOf (string p0)
        {
            // The Java string made from p0 is a local reference that the finally block frees
            // whether or not valueOf succeeds.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_p0);
                // Exact, case-sensitive name match: "TRIP_NOT_FOUND" yields TripNotFound, and any
                // other name makes Java throw IllegalArgumentException, seen here as a managed
                // exception.
                var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/zenmefen/navapp/Trip$RequestError;", __args);
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripRequestError> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.RequestError']/method[@name='values' and count(parameter)=0]"
        [Register ("values", "()[Lcom/zenmefen/navapp/Trip$RequestError;", "")]
        public static unsafe global::Com.Zenmefen.Navapp.TripRequestError[] Values ()
        {
            // Invokes values() with no arguments and converts the resulting Java array into a
            // managed TripRequestError[], in declaration order.
            return (TripRequestError[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/zenmefen/navapp/Trip$RequestError;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Zenmefen.Navapp.TripRequestError));
        }

    }
}
