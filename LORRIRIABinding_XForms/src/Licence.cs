/*
 * Calls static methods of a Java class over JNI: reading a device ID, setting a device name and
 * registering a listener. Every call goes through one shared JniPeerMembers object, which finds
 * the Java class by its path and each method by a name-and-signature key, and the int results come
 * back unchanged. Objects of this type are made only from existing Java references, because the
 * sole constructor is internal.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria
{
    [global::Android.Runtime.Register("de/velviren/android/lorriria/Licence", DoNotGenerateAcw = true)]
    public sealed class Licence : global::Java.Lang.Object
    {
        /// <summary>
        /// Created once for the Java class path; each member below resolves the class and its
        /// methods through it, so the path must name the Java class exactly.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers("de/velviren/android/lorriria/Licence", typeof(Licence));

        internal static new IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java reference; transfer tells the base class how to own that handle.
        /// </summary>
        internal Licence(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public static unsafe int DeviceID
        {
            [global::Android.Runtime.Register("getDeviceID", "()I", "")]
            get
            {
                // The key joins the Java method name with its JNI signature, here no arguments and
                // an int result, and it must agree with the Register attribute above.
                const string __id = "getDeviceID.()I";
                return _members.StaticMethods.InvokeInt32Method(__id, null);
            }
        }

        [global::Android.Runtime.Register("registerListener", "(Lde/velviren/android/lorriria/LicenceListener;)V", "")]
        public static unsafe void RegisterListener(global::DE.Velviren.Android.Lorriria.ILicenceListener? p0)
        {
            try
            {
                global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[1];
                // A null listener reaches Java as a null reference. Any other listener is cast to
                // Java.Lang.Object to take its handle, so an implementation that is not one throws
                // here.
                __args[0] = new global::Java.Interop.JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                const string __id = "registerListener.(Lde/velviren/android/lorriria/LicenceListener;)V";
                _members.StaticMethods.InvokeVoidMethod(__id, __args);
            }
            finally
            {
                // Keeps the listener reachable until the Java call has returned, so its handle
                // stays valid during the call.
                global::System.GC.KeepAlive(p0);
            }
        }

        [global::Android.Runtime.Register("setDeviceName", "(Ljava/lang/String;)I", "")]
        public static unsafe int SetDeviceName(string? p0)
        {
            // Makes a JNI local reference to a Java copy of the string. The finally block deletes
            // it even if the call throws, so repeated calls do not build up local references.
            IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString(p0);
            try
            {
                global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[1];
                __args[0] = new global::Java.Interop.JniArgumentValue(native_p0);
                const string __id = "setDeviceName.(Ljava/lang/String;)I";
                return _members.StaticMethods.InvokeInt32Method(__id, __args);
            }
            finally
            {
                global::Android.Runtime.JNIEnv.DeleteLocalRef(native_p0);
            }
        }
    }
}
