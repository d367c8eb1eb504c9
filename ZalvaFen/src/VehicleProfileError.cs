/*
 * Exposes a Java enum class to managed code as an empty Java.Lang.Enum subclass. The static
 * JniPeerMembers, built from the Java class name, provides the class handle and managed type the
 * overrides return; with no constants declared, values reach managed code only as wrappers made by
 * the JNI constructor.
 */
using System;

using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp
{
    [global::Android.Runtime.Register ("com/zenmefen/navapp/VehicleProfile$Error", DoNotGenerateAcw=true)]
    public sealed class VehicleProfileError : global::Java.Lang.Enum
    {
        static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/VehicleProfile$Error", typeof (VehicleProfileError));

        /// <summary>
        /// The Java class reference from the shared members, identical to what ThresholdClass
        /// returns.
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
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java enum value; transfer states whether ownership of javaReference
        /// moves to this wrapper.
        /// </summary>
        internal VehicleProfileError (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }
    }
}
