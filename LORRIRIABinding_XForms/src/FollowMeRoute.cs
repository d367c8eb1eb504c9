/*
 * Binds the Java class de/velviren/android/lorriria/FollowMeRoute as a C# peer whose static
 * members each make one JNI call to the static Java method of the same name. Two int properties
 * call Java getters on every access. The methods take ints, strings, a listener or an FmrStopMode
 * object. All of them return the Java int unchanged, except RegisterListener, which returns
 * nothing. Strings travel as local references freed in finally blocks, and object arguments travel
 * as handles kept alive until the call returns. No order is enforced between the start, pause,
 * continue and stop calls.
 */
using System;
using Android.Runtime;
using DE.Velviren.Android.Lorriria.Enums;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria
{
    // Metadata.xml XPath class reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='FollowMeRoute']"
    [global::Android.Runtime.Register("de/velviren/android/lorriria/FollowMeRoute", DoNotGenerateAcw = true)]
    public sealed class FollowMeRoute : global::Java.Lang.Object
    {
        /// <summary>
        /// Member cache for this Java class. Every __id below is resolved through it: the text
        /// before the dot names the Java method and the rest gives its JNI signature.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers("de/velviren/android/lorriria/FollowMeRoute", typeof(FollowMeRoute));

        /// <summary>
        /// JNI class handle taken from the cache, for code in this assembly that needs a jclass.
        /// </summary>
        internal static new IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Points the inherited Java.Lang.Object machinery at this class's cache instead of the
        /// base class's.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// Class handle and managed type the base uses to tell an exact FollowMeRoute from a
        /// managed subclass. Because the class is sealed, every instance is exact.
        /// </summary>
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
        /// The runtime uses this signature when it needs a managed peer for a Java object it
        /// already holds. transfer says who owns the passed reference.
        /// </summary>
        internal FollowMeRoute(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='FollowMeRoute']/constructor[@name='FollowMeRoute' and count(parameter)=0]"
        [global::Android.Runtime.Register(".ctor", "()V", "")]
        public unsafe FollowMeRoute() : base(IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
        {
            // Skips creation when the peer already has a handle, which happens when the Java
            // object exists before this body runs.
            if (Handle != IntPtr.Zero)
                return;

            // StartCreateInstance, SetHandle and FinishCreateInstance must run in this order, so
            // that the peer owns the new local reference before creation is completed for the ()V
            // constructor.
            global::Java.Interop.JniObjectReference reference = _members.InstanceMethods.StartCreateInstance("()V", this.GetType(), null);
            SetHandle(reference.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }

        /// <summary>
        /// Read afresh from Java on every access. Store the value yourself if a stable snapshot is
        /// needed.
        /// </summary>
        public static unsafe int FollowMeEvents
        {
            [global::Android.Runtime.Register("getFollowMeEvents", "()I", "")]
            get
            {
                const string __id = "getFollowMeEvents.()I";
                return _members.StaticMethods.InvokeInt32Method(__id, null);
            }
        }

        /// <summary>
        /// Despite the name, this is an int and not a file path or name; the Java getter's
        /// signature is ()I.
        /// </summary>
        public static unsafe int FollowMeRouteFile
        {
            [global::Android.Runtime.Register("getFollowMeRouteFile", "()I", "")]
            get
            {
                const string __id = "getFollowMeRouteFile.()I";
                return _members.StaticMethods.InvokeInt32Method(__id, null);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='FollowMeRoute']/method[@name='addFollowMeEventToRecord' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [global::Android.Runtime.Register("addFollowMeEventToRecord", "(Ljava/lang/String;)I", "")]
        public static unsafe int AddFollowMeEventToRecord(string? p0)
        {
            // Local reference for the string. The finally below deletes it even if the Java call
            // throws, so repeated calls do not accumulate references.
            IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString(p0);
            try
            {
                // A single argument slot, matching the one String in the signature.
                global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[1];
                __args[0] = new global::Java.Interop.JniArgumentValue(native_p0);
                const string __id = "addFollowMeEventToRecord.(Ljava/lang/String;)I";
                return _members.StaticMethods.InvokeInt32Method(__id, __args);
            }
            finally
            {
                global::Android.Runtime.JNIEnv.DeleteLocalRef(native_p0);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='FollowMeRoute']/method[@name='continueFollowGpsPath' and count(parameter)=0]"
        [global::Android.Runtime.Register("continueFollowGpsPath", "()I", "")]
        public static unsafe int ContinueFollowGpsPath()
        {
            // No arguments, so null is passed in place of an argument pointer.
            const string __id = "continueFollowGpsPath.()I";
            return _members.StaticMethods.InvokeInt32Method(__id, null);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='FollowMeRoute']/method[@name='followMeStartAt' and count(parameter)=1 and parameter[1][@type='int']]"
        [global::Android.Runtime.Register("followMeStartAt", "(I)I", "")]
        public static unsafe int FollowMeStartAt(int p0)
        {
            // The int goes to Java as is; no range check is made here.
            global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[1];
            __args[0] = new global::Java.Interop.JniArgumentValue(p0);
            const string __id = "followMeStartAt.(I)I";
            return _members.StaticMethods.InvokeInt32Method(__id, __args);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='FollowMeRoute']/method[@name='getFollowMeEventAt' and count(parameter)=1 and parameter[1][@type='int']]"
        [global::Android.Runtime.Register("getFollowMeEventAt", "(I)I", "")]
        public static unsafe int GetFollowMeEventAt(int p0)
        {
            // Same single-int pattern as FollowMeStartAt. The result is an int, not an event
            // object, whatever the name suggests.
            global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[1];
            __args[0] = new global::Java.Interop.JniArgumentValue(p0);
            const string __id = "getFollowMeEventAt.(I)I";
            return _members.StaticMethods.InvokeInt32Method(__id, __args);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='FollowMeRoute']/method[@name='isFollowMeRoutePaused' and count(parameter)=0]"
        [global::Android.Runtime.Register("isFollowMeRoutePaused", "()I", "")]
        public static unsafe int IsFollowMeRoutePaused()
        {
            const string __id = "isFollowMeRoutePaused.()I";
            return _members.StaticMethods.InvokeInt32Method(__id, null);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='FollowMeRoute']/method[@name='pauseFollowGpsPath' and count(parameter)=0]"
        [global::Android.Runtime.Register("pauseFollowGpsPath", "()I", "")]
        public static unsafe int PauseFollowGpsPath()
        {
            const string __id = "pauseFollowGpsPath.()I";
            return _members.StaticMethods.InvokeInt32Method(__id, null);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='FollowMeRoute']/method[@name='registerListener' and count(parameter)=1 and parameter[1][@type='de.velviren.android.lorriria.FollowMeRouteListener']]"
        [global::Android.Runtime.Register("registerListener", "(Lde/velviren/android/lorriria/FollowMeRouteListener;)V", "")]
        public static unsafe void RegisterListener(global::DE.Velviren.Android.Lorriria.IFollowMeRouteListener? p0)
        {
            try
            {
                global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[1];
                // Null becomes a Java null. Any other listener must derive from Java.Lang.Object,
                // or the cast throws InvalidCastException before the Java call.
                __args[0] = new global::Java.Interop.JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                const string __id = "registerListener.(Lde/velviren/android/lorriria/FollowMeRouteListener;)V";
                _members.StaticMethods.InvokeVoidMethod(__id, __args);
            }
            finally
            {
                // Holds the listener reachable until the Java call has returned, so a collection
                // cannot release the handle passed above during the call.
                global::System.GC.KeepAlive(p0);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='FollowMeRoute']/method[@name='setStopMode' and count(parameter)=1 and parameter[1][@type='de.velviren.android.lorriria.enums.FmrStopMode']]"
        [global::Android.Runtime.Register("setStopMode", "(Lde/velviren/android/lorriria/enums/FmrStopMode;)I", "")]
        public static unsafe int SetStopMode(global::DE.Velviren.Android.Lorriria.Enums.FmrStopMode? p0)
        {
            try
            {
                global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[1];
                // FmrStopMode is passed as a Java object handle, not a number, so a null value is
                // sent as a Java null rather than as any particular mode.
                __args[0] = new global::Java.Interop.JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                const string __id = "setStopMode.(Lde/velviren/android/lorriria/enums/FmrStopMode;)I";
                return _members.StaticMethods.InvokeInt32Method(__id, __args);
            }
            finally
            {
                // Keeps the mode object alive until the call returns, for the same reason as the
                // listener above.
                global::System.GC.KeepAlive(p0);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='FollowMeRoute']/method[@name='startFollowGpsPath' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [global::Android.Runtime.Register("startFollowGpsPath", "(Ljava/lang/String;)I", "")]
        public static unsafe int StartFollowGpsPath(string? p0)
        {
            // Same string handling as AddFollowMeEventToRecord: one local reference, freed in
            // finally.
            IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString(p0);
            try
            {
                global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[1];
                __args[0] = new global::Java.Interop.JniArgumentValue(native_p0);
                const string __id = "startFollowGpsPath.(Ljava/lang/String;)I";
                return _members.StaticMethods.InvokeInt32Method(__id, __args);
            }
            finally
            {
                global::Android.Runtime.JNIEnv.DeleteLocalRef(native_p0);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='FollowMeRoute']/method[@name='startFollowMeSimulation' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [global::Android.Runtime.Register("startFollowMeSimulation", "(Ljava/lang/String;)I", "")]
        public static unsafe int StartFollowMeSimulation(string? p0)
        {
            IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString(p0);
            try
            {
                global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[1];
                __args[0] = new global::Java.Interop.JniArgumentValue(native_p0);
                const string __id = "startFollowMeSimulation.(Ljava/lang/String;)I";
                return _members.StaticMethods.InvokeInt32Method(__id, __args);
            }
            finally
            {
                global::Android.Runtime.JNIEnv.DeleteLocalRef(native_p0);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='FollowMeRoute']/method[@name='stopFollowGpsPath' and count(parameter)=0]"
        [global::Android.Runtime.Register("stopFollowGpsPath", "()I", "")]
        public static unsafe int StopFollowGpsPath()
        {
            const string __id = "stopFollowGpsPath.()I";
            return _members.StaticMethods.InvokeInt32Method(__id, null);
        }
    }
}
