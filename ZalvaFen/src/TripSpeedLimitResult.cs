/*
 * Exposes the Java enum Trip$SpeedLimitResult to managed code. Each of its five constants is
 * fetched from the Java class's static field at the moment its property is read, and valueOf and
 * values call the corresponding static Java methods, all through one shared peer members object.
 * Instances are only ever wrappers around existing Java constants; the internal constructor is the
 * one way they are made.
 */
using System;

using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp
{
    [global::Android.Runtime.Register ("com/zenmefen/navapp/Trip$SpeedLimitResult", DoNotGenerateAcw=true)]
    public sealed class TripSpeedLimitResult : global::Java.Lang.Enum
    {
        /// <summary>
        /// Binds the JNI name Trip$SpeedLimitResult to this type; field keys below take the form
        /// NAME.Lcom/zenmefen/navapp/Trip$SpeedLimitResult; so the field name and its JNI type must
        /// both match the Java class.
        /// </summary>
        static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/Trip$SpeedLimitResult", typeof (TripSpeedLimitResult));
        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.SpeedLimitResult']/field[@name='INVALID_URI']"
        [Register ("INVALID_URI")]
        public static global::Com.Zenmefen.Navapp.TripSpeedLimitResult InvalidUri {
            get {
                // Each read asks Java for the field again; the local reference it returns is
                // handed to GetObject with TransferLocalRef, so the wrapper owns it and no delete
                // is needed.
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripSpeedLimitResult> (_members.StaticFields.GetObjectValue ("INVALID_URI.Lcom/zenmefen/navapp/Trip$SpeedLimitResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.SpeedLimitResult']/field[@name='NO_ACTIVE_TRIP']"
        [Register ("NO_ACTIVE_TRIP")]
        public static global::Com.Zenmefen.Navapp.TripSpeedLimitResult NoActiveTrip {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripSpeedLimitResult> (_members.StaticFields.GetObjectValue ("NO_ACTIVE_TRIP.Lcom/zenmefen/navapp/Trip$SpeedLimitResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.SpeedLimitResult']/field[@name='OUT_OF_RANGE']"
        [Register ("OUT_OF_RANGE")]
        public static global::Com.Zenmefen.Navapp.TripSpeedLimitResult OutOfRange {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripSpeedLimitResult> (_members.StaticFields.GetObjectValue ("OUT_OF_RANGE.Lcom/zenmefen/navapp/Trip$SpeedLimitResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.SpeedLimitResult']/field[@name='SPEED_LIMIT_CLEARED']"
        [Register ("SPEED_LIMIT_CLEARED")]
        public static global::Com.Zenmefen.Navapp.TripSpeedLimitResult SpeedLimitCleared {
            get {
                // Same read pattern as above with only the field name changed; a misspelled key
                // fails at the first access, not when the type loads.
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripSpeedLimitResult> (_members.StaticFields.GetObjectValue ("SPEED_LIMIT_CLEARED.Lcom/zenmefen/navapp/Trip$SpeedLimitResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.SpeedLimitResult']/field[@name='SPEED_LIMIT_SET']"
        [Register ("SPEED_LIMIT_SET")]
        public static global::Com.Zenmefen.Navapp.TripSpeedLimitResult SpeedLimitSet {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripSpeedLimitResult> (_members.StaticFields.GetObjectValue ("SPEED_LIMIT_SET.Lcom/zenmefen/navapp/Trip$SpeedLimitResult;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Class handle taken from the peer members, internal so code elsewhere in this assembly
        /// can use it.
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
            // All constants have this one class, so the static handle serves as the threshold
            // class and nothing per-instance is held.
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java constant; transfer decides whether this instance owns
        /// javaReference.
        /// </summary>
        internal TripSpeedLimitResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.SpeedLimitResult']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("valueOf", "(Ljava/lang/String;)Lcom/zenmefen/navapp/Trip$SpeedLimitResult;", "")]
        public static unsafe global::Com.Zenmefen.Navapp.TripSpeedLimitResult ValueOf (string p0)
        {
            // Creates a Java string local reference from p0; the finally block deletes it even if
            // the call throws.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_p0);
                // Java matches the name exactly and case-sensitively, so "SPEED_LIMIT_SET" yields
                // SpeedLimitSet, while an unmatched name makes the Java method throw
                // IllegalArgumentException, which the caller sees as a managed exception.
                var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/zenmefen/navapp/Trip$SpeedLimitResult;", __args);
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripSpeedLimitResult> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Trip.SpeedLimitResult']/method[@name='values' and count(parameter)=0]"
        [Register ("values", "()[Lcom/zenmefen/navapp/Trip$SpeedLimitResult;", "")]
        public static unsafe global::Com.Zenmefen.Navapp.TripSpeedLimitResult[] Values ()
        {
            // Calls values() with a null argument pointer and converts the returned Java array
            // into a managed TripSpeedLimitResult[] in declaration order, taking ownership of the
            // array's local reference.
            return (TripSpeedLimitResult[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/zenmefen/navapp/Trip$SpeedLimitResult;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Zenmefen.Navapp.TripSpeedLimitResult));
        }

    }
}
