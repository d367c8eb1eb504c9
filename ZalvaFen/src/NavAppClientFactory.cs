/*
 * Binds a Java static factory class so managed code can call its make method through JNI.
 * DoNotGenerateAcw marks it as a binding of an existing Java class, so no Java wrapper is
 * generated for it. One static JniPeerMembers, built from the Java class name, supplies the class
 * handle and managed type that the threshold overrides give the base Java.Lang.Object. Make packs
 * its two arguments into a stack-allocated JNI argument array, invokes the static method by name
 * and signature, and wraps the returned reference as an INavAppClient.
 */
using System;

using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp
{
    [global::Android.Runtime.Register ("com/zenmefen/navapp/NavAppClient$Factory", DoNotGenerateAcw=true)]
    public sealed class NavAppClientFactory : global::Java.Lang.Object
    {
        static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/NavAppClient$Factory", typeof (NavAppClientFactory));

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
        /// Activation constructor: wraps an existing Java object, and transfer tells whether this
        /// wrapper takes over the handle.
        /// </summary>
        internal NavAppClientFactory (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [Register ("make", "(Landroid/content/Context;Lcom/zenmefen/navapp/ErrorCallback;)Lcom/zenmefen/navapp/NavAppClient;", "")]
        public static unsafe global::Com.Zenmefen.Navapp.INavAppClient Make (global::Android.Content.Context p0, global::Com.Zenmefen.Navapp.IErrorCallback p1)
        {
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                // A null argument goes to Java as a null reference; otherwise the cast requires an
                // object derived from Java.Lang.Object, or it throws InvalidCastException.
                __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                __args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
                var __rm = _members.StaticMethods.InvokeObjectMethod ("make.(Landroid/content/Context;Lcom/zenmefen/navapp/ErrorCallback;)Lcom/zenmefen/navapp/NavAppClient;", __args);
                // TransferLocalRef hands the returned local reference to the wrapper; a null Java
                // result gives null.
                return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.INavAppClient> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                // Keeps both arguments reachable until the Java call has returned, so a collection
                // cannot release their handles mid-call.
                global::System.GC.KeepAlive (p0);
                global::System.GC.KeepAlive (p1);
            }
        }
    }
}
