/*
 * Lets managed code call a Java object that implements the com/zenmefen/navapp/VehicleProfile
 * interface through JNI, and lets Java call back into a managed IVehicleProfile. The getters and
 * setters take a Java string as their first argument and handle boolean, double, int, long, String
 * and org.json JSONArray values. On the managed-to-Java path, construction first validates the
 * handle and pins a global reference to the object's concrete class. Each public method then looks
 * up its JNI method ID once and caches it, turns string arguments into local Java strings, calls
 * through JNI, frees those locals and converts the result. On the Java-to-managed path, the static
 * handler getters hand out cached delegates over the n_ methods, which unwrap JNI arguments, call
 * the managed implementation and convert its result back into JNI form. Dispose releases the
 * pinned class reference before the base disposal runs.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp
{
    /// <summary>
    /// Invoker used when a Java object implementing com/zenmefen/navapp/VehicleProfile reaches C#
    /// without a managed peer. Every C# call is forwarded through JNI to that Java object.
    /// DoNotGenerateAcw stops a Java callable wrapper being generated, because the Java side
    /// already exists.
    /// </summary>
    [Register("com/zenmefen/navapp/VehicleProfile", DoNotGenerateAcw=true)]
    internal class IVehicleProfileInvoker : global::Java.Lang.Object, global::Com.Zenmefen.Navapp.IVehicleProfile {
        /// <summary>
        /// Peer-member table keyed by the JNI name of the Java interface. Because it is static,
        /// every invoker instance shares it. It supplies the interface class that Validate checks
        /// against and the managed peer type that ThresholdType reports.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/VehicleProfile", typeof (IVehicleProfileInvoker));

        /// <summary>
        /// Handle of the Java interface class itself, not of any implementing class. Checking
        /// instances against it lets any object whose class implements VehicleProfile pass
        /// Validate.
        /// </summary>
        static IntPtr java_class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Hidden from the debugger and from editor completion, but still read by the
        /// Java.Lang.Object base for member lookups.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            // Returning the shared static table ties every instance to the interface's JNI type
            // rather than to the concrete class of the Java object it wraps.
            get { return _members; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass {
            // This is the concrete runtime class captured in the constructor, not the interface
            // class. It becomes Zero once Dispose has run.
            get { return class_ref; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType {
            // Reports the managed peer type recorded in the shared table, so every instance gives
            // the same answer whatever Java class it wraps.
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Global reference to the concrete Java class of the wrapped object, set in the
        /// constructor and deleted in Dispose. Every method-ID lookup below resolves against it. It
        /// has to be a global reference, because a local one stops being valid once the JNI frame
        /// that created it returns.
        /// </summary>
        IntPtr class_ref;

        /// <summary>
        /// Hides the inherited GetObject so that callers get an IVehicleProfile. The generic
        /// Java.Lang.Object.GetObject reuses a managed peer already registered for the handle, or
        /// creates a new one. The transfer value says whether the caller's reference to the handle
        /// is handed over.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Style", "IDE0060:Remove unused parameter", Justification = "Parameter 'transfer' required by Java.Interop.JniPeerMembers.JniPeerDomain.CreateInstance")]
        public static new IVehicleProfile GetObject (IntPtr handle, JniHandleOwnership transfer)
        {
            return global::Java.Lang.Object.GetObject<Com.Zenmefen.Navapp.IVehicleProfile> (handle, transfer);
        }

        /// <summary>
        /// Runs as the argument to the base constructor, so a handle whose object does not
        /// implement the Java interface throws before the base Object adopts it. For example, a
        /// java.lang.String handle produces "Unable to convert instance of type 'java.lang.String'
        /// to type 'com.zenmefen.navapp.VehicleProfile'." On success the same handle is returned
        /// unchanged.
        /// </summary>
        static IntPtr Validate (IntPtr handle)
        {
            if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                throw new InvalidCastException (String.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.VehicleProfile"));
            return handle;
        }

        /// <summary>
        /// Deletes the per-instance class reference and then defers to the base class. Resetting
        /// the field to Zero means a second Dispose skips the delete, so the same global reference
        /// is never freed twice.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (this.class_ref != IntPtr.Zero)
                JNIEnv.DeleteGlobalRef (this.class_ref);
            this.class_ref = IntPtr.Zero;
            // The base call comes last on both the disposing and the finalizer path, so the
            // wrapped object's handle is released only after the class reference has been dropped.
            base.Dispose (disposing);
        }

        /// <summary>
        /// Validate has already run inside the base call when this body starts, so Handle here
        /// refers to an object known to implement the Java interface.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Style", "IDE0060:Remove unused parameter", Justification = "Parameter 'transfer' required by Java.Interop.JniPeerMembers.JniPeerDomain.CreateInstance")]
        public IVehicleProfileInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
        {
            // GetObjectClass yields a local reference to the object's concrete class, valid only
            // within the current JNI frame.
            IntPtr cls = JNIEnv.GetObjectClass (Handle);
            // Promoting the class to a global reference lets later method-ID lookups, possibly on
            // other threads or in later frames, use it.
            class_ref = JNIEnv.NewGlobalRef (cls);
            // Once the global reference exists the local one is redundant, and freeing it keeps
            // the JNI local-reference table from growing.
            JNIEnv.DeleteLocalRef(cls);
        }

        /// <summary>
        /// Cached delegate for the Java-to-managed path of getAttributeBoolean(String). It is
        /// static, so one delegate serves every instance and every managed implementation.
        /// </summary>
        static Delegate cb_getAttributeBoolean_Ljava_lang_String_;
#pragma warning disable 0169
        /// <summary>
        /// Builds the delegate on the first request and returns the cached one afterwards.
        /// JNINativeWrapper.CreateDelegate wraps the n_ method so that it can be registered as the
        /// JNI native for the Java method. There is no lock, so concurrent first calls may each
        /// build a delegate and the last write wins; both wrap the same method.
        /// </summary>
        static Delegate GetGetAttributeBoolean_Ljava_lang_String_Handler ()
        {
            if (cb_getAttributeBoolean_Ljava_lang_String_ == null)
                cb_getAttributeBoolean_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_GetAttributeBoolean_Ljava_lang_String_);
            return cb_getAttributeBoolean_Ljava_lang_String_;
        }

        /// <summary>
        /// Entry point when Java calls getAttributeBoolean(String) on an object backed by a managed
        /// implementation. The references passed in belong to the calling JNI frame, which is why
        /// every conversion uses DoNotTransfer: the managed side reads them without taking
        /// ownership.
        /// </summary>
        static bool n_GetAttributeBoolean_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            // Finds the managed object behind the Java receiver. The call then goes through the
            // interface, so whichever class implements IVehicleProfile handles it.
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // A bool maps directly onto the JNI boolean return, so no reference has to be created
            // for the result.
            return __this.GetAttributeBoolean (p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method-ID cache where Zero means not yet looked up. It is an instance field because the
        /// ID is resolved against this instance's class_ref.
        /// </summary>
        IntPtr id_getAttributeBoolean_Ljava_lang_String_;
        public unsafe bool GetAttributeBoolean (string p0)
        {
            // The JNI descriptor (Ljava/lang/String;)Z names one String parameter and a boolean
            // result. It has to match the Java method exactly, or the lookup finds no method.
            if (id_getAttributeBoolean_Ljava_lang_String_ == IntPtr.Zero)
                id_getAttributeBoolean_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getAttributeBoolean", "(Ljava/lang/String;)Z");
            // NewString creates a Java string as a local reference that this method owns and must
            // delete.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            // The argument block lives on the stack only for this call, so the call allocates
            // nothing on the managed heap for its arguments.
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (native_p0);
            // Blocks until the Java method returns. The boolean result is copied into __ret before
            // any cleanup happens.
            bool __ret = JNIEnv.CallBooleanMethod  (Handle, id_getAttributeBoolean_Ljava_lang_String_, __args);
            // Deleting the local string after the call keeps repeated calls, for example in a
            // loop, from piling up local references.
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        /// <summary>
        /// Delegate cache for the two-argument boolean overload. The separate field is needed
        /// because each Java signature is registered as its own native.
        /// </summary>
        static Delegate cb_getAttributeBoolean_Ljava_lang_String_Z;
#pragma warning disable 0169
        static Delegate GetGetAttributeBoolean_Ljava_lang_String_ZHandler ()
        {
            if (cb_getAttributeBoolean_Ljava_lang_String_Z == null)
                cb_getAttributeBoolean_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZ_Z) n_GetAttributeBoolean_Ljava_lang_String_Z);
            return cb_getAttributeBoolean_Ljava_lang_String_Z;
        }

        /// <summary>
        /// The boolean second argument arrives as a plain JNI value, so only the string needs
        /// converting before dispatch.
        /// </summary>
        static bool n_GetAttributeBoolean_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            return __this.GetAttributeBoolean (p0, p1);
        }
#pragma warning restore 0169

        /// <summary>
        /// Cached apart from the one-argument overload, because a JNI method ID belongs to one name
        /// and descriptor pair.
        /// </summary>
        IntPtr id_getAttributeBoolean_Ljava_lang_String_Z;
        public unsafe bool GetAttributeBoolean (string p0, bool p1)
        {
            // Descriptor (Ljava/lang/String;Z)Z: a String and a boolean in, a boolean out.
            if (id_getAttributeBoolean_Ljava_lang_String_Z == IntPtr.Zero)
                id_getAttributeBoolean_Ljava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "getAttributeBoolean", "(Ljava/lang/String;Z)Z");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            // Primitives are passed by value and need no reference, so native_p0 is the only thing
            // deleted afterwards.
            __args [1] = new JValue (p1);
            bool __ret = JNIEnv.CallBooleanMethod  (Handle, id_getAttributeBoolean_Ljava_lang_String_Z, __args);
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        static Delegate cb_getAttributeDouble_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetGetAttributeDouble_Ljava_lang_String_Handler ()
        {
            if (cb_getAttributeDouble_Ljava_lang_String_ == null)
                cb_getAttributeDouble_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_D) n_GetAttributeDouble_Ljava_lang_String_);
            return cb_getAttributeDouble_Ljava_lang_String_;
        }

        /// <summary>
        /// Same unwrapping as the boolean callback. The double result goes back to the JVM as a
        /// plain value.
        /// </summary>
        static double n_GetAttributeDouble_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            return __this.GetAttributeDouble (p0);
        }
#pragma warning restore 0169

        IntPtr id_getAttributeDouble_Ljava_lang_String_;
        public unsafe double GetAttributeDouble (string p0)
        {
            // In the descriptor (Ljava/lang/String;)D, D marks a 64-bit double result, which is
            // why CallDoubleMethod is used.
            if (id_getAttributeDouble_Ljava_lang_String_ == IntPtr.Zero)
                id_getAttributeDouble_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getAttributeDouble", "(Ljava/lang/String;)D");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (native_p0);
            double __ret = JNIEnv.CallDoubleMethod  (Handle, id_getAttributeDouble_Ljava_lang_String_, __args);
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        static Delegate cb_getAttributeDouble_Ljava_lang_String_D;
#pragma warning disable 0169
        static Delegate GetGetAttributeDouble_Ljava_lang_String_DHandler ()
        {
            if (cb_getAttributeDouble_Ljava_lang_String_D == null)
                cb_getAttributeDouble_Ljava_lang_String_D = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLD_D) n_GetAttributeDouble_Ljava_lang_String_D);
            return cb_getAttributeDouble_Ljava_lang_String_D;
        }

        /// <summary>
        /// The double second argument is forwarded to the managed implementation as received.
        /// </summary>
        static double n_GetAttributeDouble_Ljava_lang_String_D (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, double p1)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            return __this.GetAttributeDouble (p0, p1);
        }
#pragma warning restore 0169

        IntPtr id_getAttributeDouble_Ljava_lang_String_D;
        public unsafe double GetAttributeDouble (string p0, double p1)
        {
            // Descriptor (Ljava/lang/String;D)D: the double p1 travels as the second JNI argument.
            if (id_getAttributeDouble_Ljava_lang_String_D == IntPtr.Zero)
                id_getAttributeDouble_Ljava_lang_String_D = JNIEnv.GetMethodID (class_ref, "getAttributeDouble", "(Ljava/lang/String;D)D");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            __args [1] = new JValue (p1);
            double __ret = JNIEnv.CallDoubleMethod  (Handle, id_getAttributeDouble_Ljava_lang_String_D, __args);
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        static Delegate cb_getAttributeInt_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetGetAttributeInt_Ljava_lang_String_Handler ()
        {
            if (cb_getAttributeInt_Ljava_lang_String_ == null)
                cb_getAttributeInt_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_I) n_GetAttributeInt_Ljava_lang_String_);
            return cb_getAttributeInt_Ljava_lang_String_;
        }

        /// <summary>
        /// The int result needs no reference conversion on its way back to Java.
        /// </summary>
        static int n_GetAttributeInt_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            return __this.GetAttributeInt (p0);
        }
#pragma warning restore 0169

        IntPtr id_getAttributeInt_Ljava_lang_String_;
        public unsafe int GetAttributeInt (string p0)
        {
            if (id_getAttributeInt_Ljava_lang_String_ == IntPtr.Zero)
                id_getAttributeInt_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getAttributeInt", "(Ljava/lang/String;)I");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (native_p0);
            int __ret = JNIEnv.CallIntMethod  (Handle, id_getAttributeInt_Ljava_lang_String_, __args);
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        static Delegate cb_getAttributeInt_Ljava_lang_String_I;
#pragma warning disable 0169
        static Delegate GetGetAttributeInt_Ljava_lang_String_IHandler ()
        {
            if (cb_getAttributeInt_Ljava_lang_String_I == null)
                cb_getAttributeInt_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_I) n_GetAttributeInt_Ljava_lang_String_I);
            return cb_getAttributeInt_Ljava_lang_String_I;
        }

        static int n_GetAttributeInt_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            return __this.GetAttributeInt (p0, p1);
        }
#pragma warning restore 0169

        IntPtr id_getAttributeInt_Ljava_lang_String_I;
        public unsafe int GetAttributeInt (string p0, int p1)
        {
            // Descriptor (Ljava/lang/String;I)I: p1 is passed by value after the string.
            if (id_getAttributeInt_Ljava_lang_String_I == IntPtr.Zero)
                id_getAttributeInt_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "getAttributeInt", "(Ljava/lang/String;I)I");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            __args [1] = new JValue (p1);
            int __ret = JNIEnv.CallIntMethod  (Handle, id_getAttributeInt_Ljava_lang_String_I, __args);
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        static Delegate cb_getAttributeJSONArray_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetGetAttributeJSONArray_Ljava_lang_String_Handler ()
        {
            if (cb_getAttributeJSONArray_Ljava_lang_String_ == null)
                cb_getAttributeJSONArray_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetAttributeJSONArray_Ljava_lang_String_);
            return cb_getAttributeJSONArray_Ljava_lang_String_;
        }

        /// <summary>
        /// Callback for the JSONArray getter. The managed result is an object, so it has to be
        /// turned back into a JNI reference.
        /// </summary>
        static IntPtr n_GetAttributeJSONArray_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // ToLocalJniHandle turns the managed JSONArray into a new local reference, which the
            // JVM takes as the native method's return value.
            return JNIEnv.ToLocalJniHandle (__this.GetAttributeJSONArray (p0));
        }
#pragma warning restore 0169

        IntPtr id_getAttributeJSONArray_Ljava_lang_String_;
        public unsafe global::Org.Json.JSONArray GetAttributeJSONArray (string p0)
        {
            // The return descriptor Lorg/json/JSONArray; names an object type, so the call goes
            // through CallObjectMethod.
            if (id_getAttributeJSONArray_Ljava_lang_String_ == IntPtr.Zero)
                id_getAttributeJSONArray_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getAttributeJSONArray", "(Ljava/lang/String;)Lorg/json/JSONArray;");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (native_p0);
            // CallObjectMethod returns a local reference. GetObject with TransferLocalRef hands
            // that reference to the resulting wrapper, which is why it is not deleted here.
            global::Org.Json.JSONArray __ret = global::Java.Lang.Object.GetObject<global::Org.Json.JSONArray> (JNIEnv.CallObjectMethod  (Handle, id_getAttributeJSONArray_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        static Delegate cb_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_;
#pragma warning disable 0169
        static Delegate GetGetAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_Handler ()
        {
            if (cb_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ == null)
                cb_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_GetAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_);
            return cb_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_;
        }

        /// <summary>
        /// Callback for the JSONArray overload that takes a second array argument.
        /// </summary>
        static IntPtr n_GetAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // Wraps the incoming array reference without taking ownership, so it stays owned by
            // the calling frame.
            global::Org.Json.JSONArray p1 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONArray> (native_p1, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.GetAttributeJSONArray (p0, p1));
        }
#pragma warning restore 0169

        IntPtr id_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_;
        public unsafe global::Org.Json.JSONArray GetAttributeJSONArray (string p0, global::Org.Json.JSONArray p1)
        {
            // Descriptor (Ljava/lang/String;Lorg/json/JSONArray;)Lorg/json/JSONArray;: a String
            // and an array in, an array out.
            if (id_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ == IntPtr.Zero)
                id_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ = JNIEnv.GetMethodID (class_ref, "getAttributeJSONArray", "(Ljava/lang/String;Lorg/json/JSONArray;)Lorg/json/JSONArray;");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            // A JValue built from the JSONArray carries the wrapper's existing handle. Unlike the
            // string, no new reference is made here, so none is deleted later.
            __args [1] = new JValue (p1);
            // As in the one-argument overload, the returned local reference passes to the new
            // wrapper through TransferLocalRef.
            global::Org.Json.JSONArray __ret = global::Java.Lang.Object.GetObject<global::Org.Json.JSONArray> (JNIEnv.CallObjectMethod  (Handle, id_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_, __args), JniHandleOwnership.TransferLocalRef);
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        static Delegate cb_getAttributeLong_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetGetAttributeLong_Ljava_lang_String_Handler ()
        {
            if (cb_getAttributeLong_Ljava_lang_String_ == null)
                cb_getAttributeLong_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_J) n_GetAttributeLong_Ljava_lang_String_);
            return cb_getAttributeLong_Ljava_lang_String_;
        }

        /// <summary>
        /// The long result is returned to the JVM by value.
        /// </summary>
        static long n_GetAttributeLong_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            return __this.GetAttributeLong (p0);
        }
#pragma warning restore 0169

        IntPtr id_getAttributeLong_Ljava_lang_String_;
        public unsafe long GetAttributeLong (string p0)
        {
            // In (Ljava/lang/String;)J, J is the JNI letter for a 64-bit long, read through
            // CallLongMethod.
            if (id_getAttributeLong_Ljava_lang_String_ == IntPtr.Zero)
                id_getAttributeLong_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getAttributeLong", "(Ljava/lang/String;)J");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (native_p0);
            long __ret = JNIEnv.CallLongMethod  (Handle, id_getAttributeLong_Ljava_lang_String_, __args);
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        static Delegate cb_getAttributeLong_Ljava_lang_String_J;
#pragma warning disable 0169
        static Delegate GetGetAttributeLong_Ljava_lang_String_JHandler ()
        {
            if (cb_getAttributeLong_Ljava_lang_String_J == null)
                cb_getAttributeLong_Ljava_lang_String_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLJ_J) n_GetAttributeLong_Ljava_lang_String_J);
            return cb_getAttributeLong_Ljava_lang_String_J;
        }

        static long n_GetAttributeLong_Ljava_lang_String_J (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, long p1)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            return __this.GetAttributeLong (p0, p1);
        }
#pragma warning restore 0169

        IntPtr id_getAttributeLong_Ljava_lang_String_J;
        public unsafe long GetAttributeLong (string p0, long p1)
        {
            // Descriptor (Ljava/lang/String;J)J: the long p1 follows the string argument.
            if (id_getAttributeLong_Ljava_lang_String_J == IntPtr.Zero)
                id_getAttributeLong_Ljava_lang_String_J = JNIEnv.GetMethodID (class_ref, "getAttributeLong", "(Ljava/lang/String;J)J");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            __args [1] = new JValue (p1);
            long __ret = JNIEnv.CallLongMethod  (Handle, id_getAttributeLong_Ljava_lang_String_J, __args);
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        static Delegate cb_getAttributeString_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetGetAttributeString_Ljava_lang_String_Handler ()
        {
            if (cb_getAttributeString_Ljava_lang_String_ == null)
                cb_getAttributeString_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetAttributeString_Ljava_lang_String_);
            return cb_getAttributeString_Ljava_lang_String_;
        }

        /// <summary>
        /// Callback for the String getter. Both the argument and the result cross the boundary as
        /// Java strings.
        /// </summary>
        static IntPtr n_GetAttributeString_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // NewString builds the Java return value as a local reference, which the JVM takes
            // over when the native method returns.
            return JNIEnv.NewString (__this.GetAttributeString (p0));
        }
#pragma warning restore 0169

        IntPtr id_getAttributeString_Ljava_lang_String_;
        public unsafe string GetAttributeString (string p0)
        {
            if (id_getAttributeString_Ljava_lang_String_ == IntPtr.Zero)
                id_getAttributeString_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getAttributeString", "(Ljava/lang/String;)Ljava/lang/String;");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (native_p0);
            // GetString with TransferLocalRef copies the returned Java string into a managed
            // string and frees the local reference in the same step.
            string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getAttributeString_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        static Delegate cb_getAttributeString_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetGetAttributeString_Ljava_lang_String_Ljava_lang_String_Handler ()
        {
            if (cb_getAttributeString_Ljava_lang_String_Ljava_lang_String_ == null)
                cb_getAttributeString_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_GetAttributeString_Ljava_lang_String_Ljava_lang_String_);
            return cb_getAttributeString_Ljava_lang_String_Ljava_lang_String_;
        }

        /// <summary>
        /// Both string arguments are copied into managed strings before the implementation is
        /// called.
        /// </summary>
        static IntPtr n_GetAttributeString_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetAttributeString (p0, p1));
        }
#pragma warning restore 0169

        IntPtr id_getAttributeString_Ljava_lang_String_Ljava_lang_String_;
        public unsafe string GetAttributeString (string p0, string p1)
        {
            if (id_getAttributeString_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                id_getAttributeString_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getAttributeString", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;");
            // Each managed string gets its own local Java string, and both are owned and deleted
            // by this method.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            __args [1] = new JValue (native_p1);
            // The returned Java string is converted and released just as in the one-argument
            // overload.
            string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getAttributeString_Ljava_lang_String_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
            JNIEnv.DeleteLocalRef (native_p0);
            // Both argument strings are deleted after the call, in the order they were created.
            JNIEnv.DeleteLocalRef (native_p1);
            return __ret;
        }

        static Delegate cb_setAttributeBoolean_Ljava_lang_String_Z;
#pragma warning disable 0169
        static Delegate GetSetAttributeBoolean_Ljava_lang_String_ZHandler ()
        {
            if (cb_setAttributeBoolean_Ljava_lang_String_Z == null)
                cb_setAttributeBoolean_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZ_V) n_SetAttributeBoolean_Ljava_lang_String_Z);
            return cb_setAttributeBoolean_Ljava_lang_String_Z;
        }

        /// <summary>
        /// Void callback: whatever the managed setter does is its only result, and nothing is
        /// returned to the JVM.
        /// </summary>
        static void n_SetAttributeBoolean_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SetAttributeBoolean (p0, p1);
        }
#pragma warning restore 0169

        IntPtr id_setAttributeBoolean_Ljava_lang_String_Z;
        public unsafe void SetAttributeBoolean (string p0, bool p1)
        {
            // The descriptor ends in V for a void method, so CallVoidMethod is used and there is
            // no result to convert.
            if (id_setAttributeBoolean_Ljava_lang_String_Z == IntPtr.Zero)
                id_setAttributeBoolean_Ljava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "setAttributeBoolean", "(Ljava/lang/String;Z)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            __args [1] = new JValue (p1);
            // The call completes before the string is deleted, so the Java method sees a valid
            // argument for its whole run.
            JNIEnv.CallVoidMethod  (Handle, id_setAttributeBoolean_Ljava_lang_String_Z, __args);
            JNIEnv.DeleteLocalRef (native_p0);
        }

        static Delegate cb_setAttributeDouble_Ljava_lang_String_D;
#pragma warning disable 0169
        static Delegate GetSetAttributeDouble_Ljava_lang_String_DHandler ()
        {
            if (cb_setAttributeDouble_Ljava_lang_String_D == null)
                cb_setAttributeDouble_Ljava_lang_String_D = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLD_V) n_SetAttributeDouble_Ljava_lang_String_D);
            return cb_setAttributeDouble_Ljava_lang_String_D;
        }

        /// <summary>
        /// The double value is handed to the managed setter as received.
        /// </summary>
        static void n_SetAttributeDouble_Ljava_lang_String_D (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, double p1)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SetAttributeDouble (p0, p1);
        }
#pragma warning restore 0169

        IntPtr id_setAttributeDouble_Ljava_lang_String_D;
        public unsafe void SetAttributeDouble (string p0, double p1)
        {
            // Descriptor (Ljava/lang/String;D)V: a String and a double in, nothing out.
            if (id_setAttributeDouble_Ljava_lang_String_D == IntPtr.Zero)
                id_setAttributeDouble_Ljava_lang_String_D = JNIEnv.GetMethodID (class_ref, "setAttributeDouble", "(Ljava/lang/String;D)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            __args [1] = new JValue (p1);
            JNIEnv.CallVoidMethod  (Handle, id_setAttributeDouble_Ljava_lang_String_D, __args);
            JNIEnv.DeleteLocalRef (native_p0);
        }

        static Delegate cb_setAttributeInt_Ljava_lang_String_I;
#pragma warning disable 0169
        static Delegate GetSetAttributeInt_Ljava_lang_String_IHandler ()
        {
            if (cb_setAttributeInt_Ljava_lang_String_I == null)
                cb_setAttributeInt_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_SetAttributeInt_Ljava_lang_String_I);
            return cb_setAttributeInt_Ljava_lang_String_I;
        }

        /// <summary>
        /// The int value passes through without any conversion.
        /// </summary>
        static void n_SetAttributeInt_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SetAttributeInt (p0, p1);
        }
#pragma warning restore 0169

        IntPtr id_setAttributeInt_Ljava_lang_String_I;
        public unsafe void SetAttributeInt (string p0, int p1)
        {
            // Descriptor (Ljava/lang/String;I)V selects the int setter among the setAttribute
            // methods.
            if (id_setAttributeInt_Ljava_lang_String_I == IntPtr.Zero)
                id_setAttributeInt_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "setAttributeInt", "(Ljava/lang/String;I)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            __args [1] = new JValue (p1);
            JNIEnv.CallVoidMethod  (Handle, id_setAttributeInt_Ljava_lang_String_I, __args);
            JNIEnv.DeleteLocalRef (native_p0);
        }

        static Delegate cb_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_;
#pragma warning disable 0169
        static Delegate GetSetAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_Handler ()
        {
            if (cb_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ == null)
                cb_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_SetAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_);
            return cb_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_;
        }

        /// <summary>
        /// Both the string and the array are read from references owned by the calling frame, using
        /// DoNotTransfer for each.
        /// </summary>
        static void n_SetAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            global::Org.Json.JSONArray p1 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONArray> (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.SetAttributeJSONArray (p0, p1);
        }
#pragma warning restore 0169

        IntPtr id_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_;
        public unsafe void SetAttributeJSONArray (string p0, global::Org.Json.JSONArray p1)
        {
            // Descriptor (Ljava/lang/String;Lorg/json/JSONArray;)V: the array is passed as an
            // object reference.
            if (id_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ == IntPtr.Zero)
                id_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ = JNIEnv.GetMethodID (class_ref, "setAttributeJSONArray", "(Ljava/lang/String;Lorg/json/JSONArray;)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            // The array argument reuses the wrapper's existing handle, so only native_p0 needs
            // deleting after the call.
            __args [1] = new JValue (p1);
            JNIEnv.CallVoidMethod  (Handle, id_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_, __args);
            JNIEnv.DeleteLocalRef (native_p0);
        }

        static Delegate cb_setAttributeLong_Ljava_lang_String_J;
#pragma warning disable 0169
        static Delegate GetSetAttributeLong_Ljava_lang_String_JHandler ()
        {
            if (cb_setAttributeLong_Ljava_lang_String_J == null)
                cb_setAttributeLong_Ljava_lang_String_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLJ_V) n_SetAttributeLong_Ljava_lang_String_J);
            return cb_setAttributeLong_Ljava_lang_String_J;
        }

        /// <summary>
        /// The long value arrives by value and is forwarded unchanged.
        /// </summary>
        static void n_SetAttributeLong_Ljava_lang_String_J (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, long p1)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SetAttributeLong (p0, p1);
        }
#pragma warning restore 0169

        IntPtr id_setAttributeLong_Ljava_lang_String_J;
        public unsafe void SetAttributeLong (string p0, long p1)
        {
            // Descriptor (Ljava/lang/String;J)V: J marks the long second parameter.
            if (id_setAttributeLong_Ljava_lang_String_J == IntPtr.Zero)
                id_setAttributeLong_Ljava_lang_String_J = JNIEnv.GetMethodID (class_ref, "setAttributeLong", "(Ljava/lang/String;J)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            __args [1] = new JValue (p1);
            JNIEnv.CallVoidMethod  (Handle, id_setAttributeLong_Ljava_lang_String_J, __args);
            JNIEnv.DeleteLocalRef (native_p0);
        }

        static Delegate cb_setAttributeString_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetSetAttributeString_Ljava_lang_String_Ljava_lang_String_Handler ()
        {
            if (cb_setAttributeString_Ljava_lang_String_Ljava_lang_String_ == null)
                cb_setAttributeString_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_SetAttributeString_Ljava_lang_String_Ljava_lang_String_);
            return cb_setAttributeString_Ljava_lang_String_Ljava_lang_String_;
        }

        /// <summary>
        /// Both string arguments are copied into managed strings before the setter runs.
        /// </summary>
        static void n_SetAttributeString_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Zenmefen.Navapp.IVehicleProfile __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.SetAttributeString (p0, p1);
        }
#pragma warning restore 0169

        IntPtr id_setAttributeString_Ljava_lang_String_Ljava_lang_String_;
        public unsafe void SetAttributeString (string p0, string p1)
        {
            // Descriptor (Ljava/lang/String;Ljava/lang/String;)V: two Strings in, nothing out.
            if (id_setAttributeString_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                id_setAttributeString_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setAttributeString", "(Ljava/lang/String;Ljava/lang/String;)V");
            // Two local Java strings are created here, and this method owns and deletes both.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            __args [1] = new JValue (native_p1);
            JNIEnv.CallVoidMethod  (Handle, id_setAttributeString_Ljava_lang_String_Ljava_lang_String_, __args);
            JNIEnv.DeleteLocalRef (native_p0);
            // Deleting the second string as well leaves no local references behind from this call
            // once it has returned.
            JNIEnv.DeleteLocalRef (native_p1);
        }
    }
}
