/*
 * Managed wrapper for the Java enum nested in Trip as SpeedLimitResult, the name after the $ in
 * Register. It derives from Java.Lang.Enum and is sealed. No constants are declared here, so
 * values arrive only as wrapped Java references. DoNotGenerateAcw prevents a Java callable wrapper
 * from being built for it.
 */
using System;

using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1
{
    [global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/Trip$SpeedLimitResult", DoNotGenerateAcw=true)]
    public sealed class TripSpeedLimitResult : global::Java.Lang.Enum
    {
        /// <summary>
        /// The $ path is JNI's form for a nested class, so the class lookup needs the name exactly
        /// as written.
        /// </summary>
        static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/compatibility/apilevel1/Trip$SpeedLimitResult", typeof (TripSpeedLimitResult));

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
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Internal, so only this assembly or the runtime wraps Java enum references into this
        /// type; transfer sets who owns the handle.
        /// </summary>
        internal TripSpeedLimitResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }
    }
}
