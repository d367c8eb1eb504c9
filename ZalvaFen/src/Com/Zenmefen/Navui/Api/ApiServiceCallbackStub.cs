/*
 * Lets managed code both implement and call a Java binder callback interface whose four callbacks
 * are InternalReply, OnError, OnException and Reply. ApiServiceCallbackStub is an abstract Android
 * Binder, and a subclass supplies those four callbacks. When Java invokes one, the handler name in
 * its Register attribute points to a static Get...Handler method, which builds and caches a
 * delegate to a static n_ method; that method finds the managed peer for the Java object, wraps
 * the arguments and calls the managed override. Calls in the other direction, such as AsBinder,
 * OnTransact and every Proxy method, go through a static JniPeerMembers table that invokes the
 * Java method named by a "name.signature" string. The nested Proxy is wired to its own Java class
 * the same two ways, but it forwards each callback to Java instead of leaving it abstract.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navui.Api {

    /// <summary>
    /// DoNotGenerateAcw = true binds this class to the existing Java class named here instead of
    /// having a new Java wrapper class made for it, so that Java class must exist at run time with
    /// every method named in the Register attributes below.
    /// </summary>
    [Register ("com/zenmefen/navui/api/IApiServiceCallback$Stub", DoNotGenerateAcw = true)]
    public abstract class ApiServiceCallbackStub : Android.OS.Binder, IApiServiceCallback {

        /// <summary>
        /// Member lookups are keyed by "name.signature" strings, for example
        /// "reply.(Lcom/zenmefen/navui/api/ApiMessage;)V". Each string must match both the Register
        /// signature and the Java method.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navui/api/IApiServiceCallback$Stub", typeof (ApiServiceCallbackStub));

        /// <summary>
        /// Each field caches the delegate that one Get...Handler method builds; it stays null until
        /// that method first runs, and later Java-to-managed calls reuse it.
        /// </summary>
        static Delegate cb_asBinder;
        static Delegate cb_onTransact_ILandroid_os_Parcel_Landroid_os_Parcel_I;
        static Delegate cb_internalReply_ILcom_zenmefen_navui_api_ApiMessage_;
        static Delegate cb_onError_II;
        static Delegate cb_onException_ILcom_zenmefen_navui_api_ApiException_;
        static Delegate cb_reply_Lcom_zenmefen_navui_api_ApiMessage_;

        /// <summary>
        /// Raw JNI handle of the Java class, read from the same peer table that resolves all member
        /// lookups.
        /// </summary>
        internal static IntPtr class_ref {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        [EditorBrowsable (EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        [EditorBrowsable (EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        [EditorBrowsable (EditorBrowsableState.Never)]
        protected override Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps a Java object that already exists; transfer tells the base class whether this peer
        /// takes ownership of javaReference.
        /// </summary>
        protected ApiServiceCallbackStub (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        [Register (".ctor", "()V", "")]
        public unsafe ApiServiceCallbackStub ()
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A nonzero Handle means a Java object is already attached to this peer, so creating
            // another one would leave two Java objects for a single managed instance.
            if (Handle != IntPtr.Zero)
                return;

            // The three steps must run in this order: StartCreateInstance allocates the Java
            // object for GetType(), the runtime type, and not for this base class; SetHandle binds
            // it to this peer and takes over the local reference; only then does
            // FinishCreateInstance run the Java "()V" constructor, so a callback made during
            // construction already finds this managed peer.
            JniObjectReference reference = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
            SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
        }

        /// <summary>
        /// A subclass supplies this callback and the three below; Java calls reach them through the
        /// n_ method named by each handler in the Register attribute.
        /// </summary>
        [Register ("internalReply", "(ILcom/zenmefen/navui/api/ApiMessage;)V", "GetInternalReply_ILcom_zenmefen_navui_api_ApiMessage_Handler")]
        public abstract void InternalReply (int p0, ApiMessage p1);

        [Register ("onError", "(II)V", "GetOnError_IIHandler")]
        public abstract void OnError (int p0, int p1);

        [Register ("onException", "(ILcom/zenmefen/navui/api/ApiException;)V", "GetOnException_ILcom_zenmefen_navui_api_ApiException_Handler")]
        public abstract void OnException (int p0, ApiException p1);

        [Register ("reply", "(Lcom/zenmefen/navui/api/ApiMessage;)V", "GetReply_Lcom_zenmefen_navui_api_ApiMessage_Handler")]
        public abstract void Reply (ApiMessage p0);

        /// <summary>
        /// On the first call it wraps n_AsBinder with JNINativeWrapper.CreateDelegate and stores
        /// the result; every later call returns the stored delegate. Each Get...Handler method
        /// below follows the same pattern with its own field.
        /// </summary>
        static Delegate GetAsBinderHandler ()
        {
            if (cb_asBinder == null)
                cb_asBinder = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_AsBinder));
            return cb_asBinder;
        }

        /// <summary>
        /// Entry point for Java calls to asBinder. DoNotTransfer finds the peer without taking
        /// ownership of the caller's reference, and ToLocalJniHandle turns the managed result into
        /// a local reference that is handed back to Java.
        /// </summary>
        static IntPtr n_AsBinder (IntPtr jnienv, IntPtr native__this)
        {
            var self = Java.Lang.Object.GetObject<ApiServiceCallbackStub> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (self.AsBinder ());
        }

        [Register ("asBinder", "()Landroid/os/IBinder;", "GetAsBinderHandler")]
        public virtual unsafe Android.OS.IBinder AsBinder ()
        {
            // TransferLocalRef lets the wrapper returned by GetObject take over the local
            // reference that the Java call produced, so that reference is not used again after
            // this line.
            JniObjectReference result = _members.InstanceMethods.InvokeVirtualObjectMethod ("asBinder.()Landroid/os/IBinder;", this, null);
            return Java.Lang.Object.GetObject<Android.OS.IBinder> (result.Handle, JniHandleOwnership.TransferLocalRef);
        }

        [Register ("asInterface", "(Landroid/os/IBinder;)Lcom/zenmefen/navui/api/IApiServiceCallback;", "")]
        public static unsafe IApiServiceCallback AsInterface (Android.OS.IBinder p0)
        {
            // Static call to the Java asInterface, with a null binder passed as IntPtr.Zero; the
            // result is whatever wrapper GetObject finds or creates for the returned object.
            try {
                JniArgumentValue* args = stackalloc JniArgumentValue [1];
                args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
                JniObjectReference result = _members.StaticMethods.InvokeObjectMethod ("asInterface.(Landroid/os/IBinder;)Lcom/zenmefen/navui/api/IApiServiceCallback;", args);
                return Java.Lang.Object.GetObject<IApiServiceCallback> (result.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                // KeepAlive holds p0 until the Java call has returned, so the collector cannot
                // finalize it and release the handle stored in args while Java is still reading
                // it.
                GC.KeepAlive (p0);
            }
        }

        static Delegate GetOnTransact_ILandroid_os_Parcel_Landroid_os_Parcel_IHandler ()
        {
            if (cb_onTransact_ILandroid_os_Parcel_Landroid_os_Parcel_I == null)
                cb_onTransact_ILandroid_os_Parcel_Landroid_os_Parcel_I = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPILLI_Z (n_OnTransact_ILandroid_os_Parcel_Landroid_os_Parcel_I));
            return cb_onTransact_ILandroid_os_Parcel_Landroid_os_Parcel_I;
        }

        /// <summary>
        /// Java's onTransact entry point. It resolves the peer and both Parcel wrappers without
        /// taking ownership, then dispatches to the virtual OnTransact so that a subclass override
        /// sees each transaction; the boolean result goes back to Java unchanged.
        /// </summary>
        static bool n_OnTransact_ILandroid_os_Parcel_Landroid_os_Parcel_I (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1, IntPtr native_p2, int p3)
        {
            var self = Java.Lang.Object.GetObject<ApiServiceCallbackStub> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var data = Java.Lang.Object.GetObject<Android.OS.Parcel> (native_p1, JniHandleOwnership.DoNotTransfer);
            var reply = Java.Lang.Object.GetObject<Android.OS.Parcel> (native_p2, JniHandleOwnership.DoNotTransfer);
            return self.OnTransact (p0, data, reply, p3);
        }

        /// <summary>
        /// Without an override, the call is passed to the Java onTransact with its four arguments
        /// in the same order as Binder.onTransact: the two ints unchanged and any null Parcel sent
        /// as IntPtr.Zero.
        /// </summary>
        [Register ("onTransact", "(ILandroid/os/Parcel;Landroid/os/Parcel;I)Z", "GetOnTransact_ILandroid_os_Parcel_Landroid_os_Parcel_IHandler")]
        public virtual unsafe bool OnTransact (int p0, Android.OS.Parcel p1, Android.OS.Parcel p2, int p3)
        {
            try {
                JniArgumentValue* args = stackalloc JniArgumentValue [4];
                args [0] = new JniArgumentValue (p0);
                args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : p1.Handle);
                args [2] = new JniArgumentValue (p2 == null ? IntPtr.Zero : p2.Handle);
                args [3] = new JniArgumentValue (p3);
                return _members.InstanceMethods.InvokeVirtualBooleanMethod ("onTransact.(ILandroid/os/Parcel;Landroid/os/Parcel;I)Z", this, args);
            } finally {
                // Both parcels are kept alive until the Java call returns, for the same reason as
                // in AsInterface.
                GC.KeepAlive (p1);
                GC.KeepAlive (p2);
            }
        }

        static Delegate GetInternalReply_ILcom_zenmefen_navui_api_ApiMessage_Handler ()
        {
            if (cb_internalReply_ILcom_zenmefen_navui_api_ApiMessage_ == null)
                cb_internalReply_ILcom_zenmefen_navui_api_ApiMessage_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPIL_V (n_InternalReply_ILcom_zenmefen_navui_api_ApiMessage_));
            return cb_internalReply_ILcom_zenmefen_navui_api_ApiMessage_;
        }

        /// <summary>
        /// The int goes through unchanged, and the ApiMessage reference is wrapped without taking
        /// ownership, because the Java caller still owns it.
        /// </summary>
        static void n_InternalReply_ILcom_zenmefen_navui_api_ApiMessage_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            var self = Java.Lang.Object.GetObject<ApiServiceCallbackStub> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var message = Java.Lang.Object.GetObject<ApiMessage> (native_p1, JniHandleOwnership.DoNotTransfer);
            self.InternalReply (p0, message);
        }

        static Delegate GetOnError_IIHandler ()
        {
            if (cb_onError_II == null)
                cb_onError_II = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPII_V (n_OnError_II));
            return cb_onError_II;
        }

        /// <summary>
        /// Both arguments are plain ints, so only the peer has to be resolved before the abstract
        /// OnError runs.
        /// </summary>
        static void n_OnError_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
        {
            var self = Java.Lang.Object.GetObject<ApiServiceCallbackStub> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.OnError (p0, p1);
        }

        static Delegate GetOnException_ILcom_zenmefen_navui_api_ApiException_Handler ()
        {
            if (cb_onException_ILcom_zenmefen_navui_api_ApiException_ == null)
                cb_onException_ILcom_zenmefen_navui_api_ApiException_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPIL_V (n_OnException_ILcom_zenmefen_navui_api_ApiException_));
            return cb_onException_ILcom_zenmefen_navui_api_ApiException_;
        }

        /// <summary>
        /// The ApiException reference is wrapped the same way as the messages, and the int is
        /// passed through as is.
        /// </summary>
        static void n_OnException_ILcom_zenmefen_navui_api_ApiException_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            var self = Java.Lang.Object.GetObject<ApiServiceCallbackStub> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var exception = Java.Lang.Object.GetObject<ApiException> (native_p1, JniHandleOwnership.DoNotTransfer);
            self.OnException (p0, exception);
        }

        static Delegate GetReply_Lcom_zenmefen_navui_api_ApiMessage_Handler ()
        {
            if (cb_reply_Lcom_zenmefen_navui_api_ApiMessage_ == null)
                cb_reply_Lcom_zenmefen_navui_api_ApiMessage_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_Reply_Lcom_zenmefen_navui_api_ApiMessage_));
            return cb_reply_Lcom_zenmefen_navui_api_ApiMessage_;
        }

        /// <summary>
        /// Reply takes a single object argument and no int, which matches the "(L...;)V" signature
        /// in its Register attribute.
        /// </summary>
        static void n_Reply_Lcom_zenmefen_navui_api_ApiMessage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var self = Java.Lang.Object.GetObject<ApiServiceCallbackStub> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var message = Java.Lang.Object.GetObject<ApiMessage> (native_p0, JniHandleOwnership.DoNotTransfer);
            self.Reply (message);
        }

        /// <summary>
        /// Unlike the stub, Proxy derives from Java.Lang.Object rather than Binder, and it
        /// implements every callback by calling the Java method, so it can be used without being
        /// subclassed.
        /// </summary>
        [Register ("com/zenmefen/navui/api/IApiServiceCallback$Stub$Proxy", DoNotGenerateAcw = true)]
        public class Proxy : Java.Lang.Object, IApiServiceCallback {

            /// <summary>
            /// Separate table for the Java proxy class; its "name.signature" keys resolve against
            /// that class and not against the outer stub's class.
            /// </summary>
            static readonly JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navui/api/IApiServiceCallback$Stub$Proxy", typeof (Proxy));

            /// <summary>
            /// The same lazy delegate caches as the outer class, plus one for
            /// getInterfaceDescriptor, which only the proxy exposes.
            /// </summary>
            static Delegate cb_getInterfaceDescriptor;
            static Delegate cb_asBinder;
            static Delegate cb_internalReply_ILcom_zenmefen_navui_api_ApiMessage_;
            static Delegate cb_onError_II;
            static Delegate cb_onException_ILcom_zenmefen_navui_api_ApiException_;
            static Delegate cb_reply_Lcom_zenmefen_navui_api_ApiMessage_;

            internal static IntPtr class_ref {
                get { return _members.JniPeerType.PeerReference.Handle; }
            }

            [DebuggerBrowsable (DebuggerBrowsableState.Never)]
            [EditorBrowsable (EditorBrowsableState.Never)]
            public override JniPeerMembers JniPeerMembers {
                get { return _members; }
            }

            [DebuggerBrowsable (DebuggerBrowsableState.Never)]
            [EditorBrowsable (EditorBrowsableState.Never)]
            protected override IntPtr ThresholdClass {
                get { return _members.JniPeerType.PeerReference.Handle; }
            }

            [DebuggerBrowsable (DebuggerBrowsableState.Never)]
            [EditorBrowsable (EditorBrowsableState.Never)]
            protected override Type ThresholdType {
                get { return _members.ManagedPeerType; }
            }

            /// <summary>
            /// This is the only constructor, and it takes an existing reference, so every Proxy
            /// wraps a Java object that already exists.
            /// </summary>
            protected Proxy (IntPtr javaReference, JniHandleOwnership transfer)
                : base (javaReference, transfer)
            {
            }

            static Delegate GetGetInterfaceDescriptorHandler ()
            {
                if (cb_getInterfaceDescriptor == null)
                    cb_getInterfaceDescriptor = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetInterfaceDescriptor));
                return cb_getInterfaceDescriptor;
            }

            static IntPtr n_GetInterfaceDescriptor (IntPtr jnienv, IntPtr native__this)
            {
                var self = Java.Lang.Object.GetObject<Proxy> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                // NewString copies the managed descriptor into a new Java string and returns it to
                // the caller as a local reference.
                return JNIEnv.NewString (self.InterfaceDescriptor);
            }

            public virtual unsafe string InterfaceDescriptor {
                [Register ("getInterfaceDescriptor", "()Ljava/lang/String;", "GetGetInterfaceDescriptorHandler")]
                get {
                    // GetString converts the returned Java string into a managed string, and
                    // TransferLocalRef lets it release the local reference afterwards.
                    JniObjectReference result = _members.InstanceMethods.InvokeVirtualObjectMethod ("getInterfaceDescriptor.()Ljava/lang/String;", this, null);
                    return JNIEnv.GetString (result.Handle, JniHandleOwnership.TransferLocalRef);
                }
            }

            static Delegate GetAsBinderHandler ()
            {
                if (cb_asBinder == null)
                    cb_asBinder = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_AsBinder));
                return cb_asBinder;
            }

            static IntPtr n_AsBinder (IntPtr jnienv, IntPtr native__this)
            {
                var self = Java.Lang.Object.GetObject<Proxy> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                // The result of the managed AsBinder becomes a new local reference for the Java
                // caller, as in the stub's n_AsBinder.
                return JNIEnv.ToLocalJniHandle (self.AsBinder ());
            }

            [Register ("asBinder", "()Landroid/os/IBinder;", "GetAsBinderHandler")]
            public virtual unsafe Android.OS.IBinder AsBinder ()
            {
                JniObjectReference result = _members.InstanceMethods.InvokeVirtualObjectMethod ("asBinder.()Landroid/os/IBinder;", this, null);
                return Java.Lang.Object.GetObject<Android.OS.IBinder> (result.Handle, JniHandleOwnership.TransferLocalRef);
            }

            static Delegate GetInternalReply_ILcom_zenmefen_navui_api_ApiMessage_Handler ()
            {
                if (cb_internalReply_ILcom_zenmefen_navui_api_ApiMessage_ == null)
                    cb_internalReply_ILcom_zenmefen_navui_api_ApiMessage_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPIL_V (n_InternalReply_ILcom_zenmefen_navui_api_ApiMessage_));
                return cb_internalReply_ILcom_zenmefen_navui_api_ApiMessage_;
            }

            static void n_InternalReply_ILcom_zenmefen_navui_api_ApiMessage_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
            {
                var self = Java.Lang.Object.GetObject<Proxy> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                var message = Java.Lang.Object.GetObject<ApiMessage> (native_p1, JniHandleOwnership.DoNotTransfer);
                // Calls the virtual InternalReply, so a Proxy subclass override is used when there
                // is one.
                self.InternalReply (p0, message);
            }

            [Register ("internalReply", "(ILcom/zenmefen/navui/api/ApiMessage;)V", "GetInternalReply_ILcom_zenmefen_navui_api_ApiMessage_Handler")]
            public virtual unsafe void InternalReply (int p0, ApiMessage p1)
            {
                try {
                    JniArgumentValue* args = stackalloc JniArgumentValue [2];
                    args [0] = new JniArgumentValue (p0);
                    // A null message is sent as IntPtr.Zero; otherwise the wrapper's Handle is
                    // passed and stays valid because of the KeepAlive below.
                    args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : p1.Handle);
                    _members.InstanceMethods.InvokeVirtualVoidMethod ("internalReply.(ILcom/zenmefen/navui/api/ApiMessage;)V", this, args);
                } finally {
                    GC.KeepAlive (p1);
                }
            }

            static Delegate GetOnError_IIHandler ()
            {
                if (cb_onError_II == null)
                    cb_onError_II = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPII_V (n_OnError_II));
                return cb_onError_II;
            }

            static void n_OnError_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
            {
                var self = Java.Lang.Object.GetObject<Proxy> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                self.OnError (p0, p1);
            }

            [Register ("onError", "(II)V", "GetOnError_IIHandler")]
            public virtual unsafe void OnError (int p0, int p1)
            {
                // No try/finally is needed here, because both arguments are ints and no managed
                // object holds a handle that Java is reading.
                JniArgumentValue* args = stackalloc JniArgumentValue [2];
                args [0] = new JniArgumentValue (p0);
                args [1] = new JniArgumentValue (p1);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("onError.(II)V", this, args);
            }

            static Delegate GetOnException_ILcom_zenmefen_navui_api_ApiException_Handler ()
            {
                if (cb_onException_ILcom_zenmefen_navui_api_ApiException_ == null)
                    cb_onException_ILcom_zenmefen_navui_api_ApiException_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPIL_V (n_OnException_ILcom_zenmefen_navui_api_ApiException_));
                return cb_onException_ILcom_zenmefen_navui_api_ApiException_;
            }

            static void n_OnException_ILcom_zenmefen_navui_api_ApiException_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
            {
                var self = Java.Lang.Object.GetObject<Proxy> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                var exception = Java.Lang.Object.GetObject<ApiException> (native_p1, JniHandleOwnership.DoNotTransfer);
                self.OnException (p0, exception);
            }

            [Register ("onException", "(ILcom/zenmefen/navui/api/ApiException;)V", "GetOnException_ILcom_zenmefen_navui_api_ApiException_Handler")]
            public virtual unsafe void OnException (int p0, ApiException p1)
            {
                try {
                    JniArgumentValue* args = stackalloc JniArgumentValue [2];
                    args [0] = new JniArgumentValue (p0);
                    // A null exception is sent as IntPtr.Zero, so Java receives null for it.
                    args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : p1.Handle);
                    _members.InstanceMethods.InvokeVirtualVoidMethod ("onException.(ILcom/zenmefen/navui/api/ApiException;)V", this, args);
                } finally {
                    // Keeps p1 reachable until the Java call has returned, so its handle stays
                    // valid during the call.
                    GC.KeepAlive (p1);
                }
            }

            static Delegate GetReply_Lcom_zenmefen_navui_api_ApiMessage_Handler ()
            {
                if (cb_reply_Lcom_zenmefen_navui_api_ApiMessage_ == null)
                    cb_reply_Lcom_zenmefen_navui_api_ApiMessage_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_Reply_Lcom_zenmefen_navui_api_ApiMessage_));
                return cb_reply_Lcom_zenmefen_navui_api_ApiMessage_;
            }

            static void n_Reply_Lcom_zenmefen_navui_api_ApiMessage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
            {
                var self = Java.Lang.Object.GetObject<Proxy> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                var message = Java.Lang.Object.GetObject<ApiMessage> (native_p0, JniHandleOwnership.DoNotTransfer);
                self.Reply (message);
            }

            [Register ("reply", "(Lcom/zenmefen/navui/api/ApiMessage;)V", "GetReply_Lcom_zenmefen_navui_api_ApiMessage_Handler")]
            public virtual unsafe void Reply (ApiMessage p0)
            {
                try {
                    JniArgumentValue* args = stackalloc JniArgumentValue [1];
                    // The single message argument is sent as its handle, or as IntPtr.Zero when it
                    // is null.
                    args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : p0.Handle);
                    _members.InstanceMethods.InvokeVirtualVoidMethod ("reply.(Lcom/zenmefen/navui/api/ApiMessage;)V", this, args);
                } finally {
                    // As in the other forwarding methods, this keeps the argument alive for as
                    // long as Java holds its handle.
                    GC.KeepAlive (p0);
                }
            }
        }
    }
}
