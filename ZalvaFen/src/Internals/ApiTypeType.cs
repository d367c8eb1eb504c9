/*
 * Managed peer for the Java enum nested inside ApiType as Type, with the "$" marking the nested
 * class in its JNI name. It declares no constants or methods of its own, so instances only arise
 * from Java references passed to the internal constructor.
 */
using System;

using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp.Internals
{
    [global::Android.Runtime.Register ("com/zenmefen/navapp/internals/ApiType$Type", DoNotGenerateAcw=true)]
    public sealed class ApiTypeType : global::Java.Lang.Enum
    {
        static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/internals/ApiType$Type", typeof (ApiTypeType));

        /// <summary>
        /// Unlike the invoker classes, this class reference comes from the static peer members
        /// rather than a per-instance lookup. It is shared by all instances, and this type has
        /// nothing to release in Dispose.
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
            // Uses the same static class as class_ref, since an enum peer always wraps exactly
            // this Java type.
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// The constructor is internal, so only this assembly can wrap an existing handle. The
        /// transfer argument tells the base how to handle ownership of the reference it is given.
        /// </summary>
        internal ApiTypeType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }
    }
}
