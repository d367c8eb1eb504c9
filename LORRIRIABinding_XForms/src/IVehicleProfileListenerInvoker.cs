/*
 * Wraps an existing Java object that implements the vehicle-profile listener, so managed code can
 * call its six methods, and also holds the static entry points through which Java calls a managed
 * implementation. Construction checks that the handle is an instance of the Java interface, then
 * keeps a global reference to the object's own runtime class. Each managed-to-Java method resolves
 * its JNI method ID against that class on first use, packs its arguments into a JValue array and
 * calls the Java method. Each Java-to-managed path pairs a lazily cached static delegate with an
 * n_ method that turns JNI handles back into managed objects before calling the interface method.
 * Dispose releases the class reference.
 */
using Android.Runtime;
using System;
using Java.Interop;
using DE.Velviren.Android.Lorriria.Enums;

namespace DE.Velviren.Android.Lorriria
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='de.velviren.android.lorriria']/interface[@name='VehicleProfileListener']"
    [global::Android.Runtime.Register("de/velviren/android/lorriria/VehicleProfileListener", DoNotGenerateAcw = true)]
    internal class IVehicleProfileListenerInvoker : global::Java.Lang.Object, IVehicleProfileListener, IJavaObject, IDisposable, IJavaPeerable
    {
        /// <summary>
        /// Global reference to the runtime class of the wrapped object, not to the interface;
        /// method IDs are resolved against it, and it stays valid across JNI calls until Dispose
        /// deletes it.
        /// </summary>
        IntPtr class_ref;

        /// <summary>
        /// The Java interface class, taken from _members; Validate tests incoming handles against
        /// it.
        /// </summary>
        static IntPtr java_class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override IntPtr ThresholdClass
        {
            // Reports class_ref, the object's own class, rather than the interface class held in
            // _members.
            get { return class_ref; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override global::System.Type ThresholdType {
            // The managed type recorded in _members, which is this invoker type.
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Hides the base GetObject; it maps a JNI handle to a managed IVehicleProfileListener, and
        /// transfer decides whether the returned object takes over that handle.
        /// </summary>
        public static new IVehicleProfileListener GetObject (IntPtr handle, JniHandleOwnership transfer)
        {
            return global::Java.Lang.Object.GetObject<IVehicleProfileListener> (handle, transfer);
        }

        /// <summary>
        /// Runs inside the base-constructor argument, so a handle of the wrong Java type throws
        /// InvalidCastException before any peer state is set up; the message names the actual Java
        /// class and the expected interface.
        /// </summary>
        static IntPtr Validate (IntPtr handle)
        {
            if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance (handle), "de.velviren.android.lorriria.VehicleProfileListener"));
            return handle;
        }

        /// <summary>
        /// The global class reference is deleted before the base dispose and then zeroed, so a
        /// second Dispose call finds IntPtr.Zero and does not delete the same reference twice.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (this.class_ref != IntPtr.Zero)
                JNIEnv.DeleteGlobalRef (this.class_ref);
            this.class_ref = IntPtr.Zero;
            base.Dispose (disposing);
        }

        public IVehicleProfileListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
        {
            // GetObjectClass yields a local reference that is only valid for the current native
            // frame; it is promoted to a global reference so later calls can use it, and the local
            // one is freed at once so it does not occupy the local reference table.
            IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
            this.class_ref = JNIEnv.NewGlobalRef (local_ref);
            JNIEnv.DeleteLocalRef (local_ref);
        }

        /// <summary>
        /// Static, so one delegate serves every instance, is built only once and stays reachable
        /// for as long as the type is loaded.
        /// </summary>
        static Delegate cb_activateExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_;
#pragma warning disable 0169
        /// <summary>
        /// Creates the delegate on the first call and returns the cached one afterwards; the PPIL_V
        /// shape lines up with the n_ method's parameters: two pointers (JNI environment and this),
        /// an int, an object handle, and a void return.
        /// </summary>
        static Delegate GetActivateExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
        {
            if (cb_activateExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
                cb_activateExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_ActivateExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_);
            return cb_activateExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_;
        }

        /// <summary>
        /// Entry point for calls from Java: the receiver and the ApiError arrive as raw handles and
        /// are mapped to managed objects with DoNotTransfer, so the JNI references stay owned by
        /// the caller and are not released here.
        /// </summary>
        static void n_ActivateExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            global::DE.Velviren.Android.Lorriria.IVehicleProfileListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IVehicleProfileListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The trailing ! only silences nullable warnings and adds no runtime check, so
            // whatever GetObject returns reaches the interface method unchanged.
            global::DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer)!;
            __this.ActivateExtendedVehicleAttributesResult (p0, p1);
        }
#pragma warning restore 0169

        /// <summary>
        /// The method ID is cached per instance and looked up against class_ref on first use. The
        /// signature "(ILde/velviren/android/lorriria/enums/ApiError;)V" must match the Java method
        /// exactly: one int, one ApiError, void return. Any mismatch makes the lookup fail.
        /// </summary>
        IntPtr id_activateExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_;
        public unsafe void ActivateExtendedVehicleAttributesResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            if (id_activateExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
                id_activateExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "activateExtendedVehicleAttributesResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
            // Two slots, one per Java parameter in signature order; stack memory needs no freeing
            // after the call.
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (p0);
            // A null ApiError is sent as IntPtr.Zero, which Java sees as null; no new reference is
            // created here, so nothing has to be deleted after the call.
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            // The call targets this.Handle, the wrapped Java object, not class_ref.
            JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_activateExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
        }

        static Delegate cb_activateVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_;
#pragma warning disable 0169
        /// <summary>
        /// Same pattern as the activateExtendedVehicleAttributesResult pair above, with the same
        /// (int, ApiError) shape and PPIL_V delegate.
        /// </summary>
        static Delegate GetActivateVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
        {
            if (cb_activateVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
                cb_activateVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_ActivateVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_);
            return cb_activateVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_;
        }

        static void n_ActivateVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            global::DE.Velviren.Android.Lorriria.IVehicleProfileListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IVehicleProfileListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            global::DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer)!;
            __this.ActivateVehicleProfileResult (p0, p1);
        }
#pragma warning restore 0169

        IntPtr id_activateVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_;
        /// <summary>
        /// The ID is cached per instance, as in the method above, and resolved against class_ref on
        /// the first call.
        /// </summary>
        public unsafe void ActivateVehicleProfileResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            if (id_activateVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
                id_activateVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "activateVehicleProfileResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (p0);
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_activateVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
        }

        static Delegate cb_getActiveVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_I;
#pragma warning disable 0169
        /// <summary>
        /// Shape PPILI_V reflects the extra trailing int of this callback: two pointers, an int,
        /// the ApiError handle, then another int.
        /// </summary>
        static Delegate GetGetActiveVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_IHandler ()
        {
            if (cb_getActiveVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_I == null)
                cb_getActiveVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPILI_V) n_GetActiveVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_I);
            return cb_getActiveVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_I;
        }

        static void n_GetActiveVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_I (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1, int p2)
        {
            global::DE.Velviren.Android.Lorriria.IVehicleProfileListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IVehicleProfileListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            global::DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer)!;
            __this.GetActiveVehicleProfileResult (p0, p1, p2);
        }
#pragma warning restore 0169

        IntPtr id_getActiveVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_I;
        public unsafe void GetActiveVehicleProfileResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1, int p2)
        {
            if (id_getActiveVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_I == IntPtr.Zero)
                id_getActiveVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_I = JNIEnv.GetMethodID (class_ref, "getActiveVehicleProfileResult", "(ILde/velviren/android/lorriria/enums/ApiError;I)V");
            // Three slots: the first int at index 0, the ApiError handle at 1 and the second int
            // at 2.
            JValue* __args = stackalloc JValue [3];
            __args [0] = new JValue (p0);
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            __args [2] = new JValue (p2);
            JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_getActiveVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_I, __args);
        }

        static Delegate cb_getVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_Ljava_lang_String_Lde_velviren_android_lorriria_enums_VehicleType_IDDDDDILde_velviren_android_lorriria_enums_VehicleLoadTrc_;
#pragma warning disable 0169
        /// <summary>
        /// PPILLLIDDDDDIL_V follows the n_ parameters one letter each: jnienv and this (PP), int p0
        /// (I), handles for ApiError, String and VehicleType (LLL), int p4 (I), the five doubles p5
        /// to p9 (DDDDD), int p10 (I), the VehicleLoadTrc handle (L), then a void return.
        /// </summary>
        static Delegate GetGetVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_Ljava_lang_String_Lde_velviren_android_lorriria_enums_VehicleType_IDDDDDILde_velviren_android_lorriria_enums_VehicleLoadTrc_Handler ()
        {
            if (cb_getVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_Ljava_lang_String_Lde_velviren_android_lorriria_enums_VehicleType_IDDDDDILde_velviren_android_lorriria_enums_VehicleLoadTrc_ == null)
                cb_getVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_Ljava_lang_String_Lde_velviren_android_lorriria_enums_VehicleType_IDDDDDILde_velviren_android_lorriria_enums_VehicleLoadTrc_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPILLLIDDDDDIL_V) n_GetVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_Ljava_lang_String_Lde_velviren_android_lorriria_enums_VehicleType_IDDDDDILde_velviren_android_lorriria_enums_VehicleLoadTrc_);
            return cb_getVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_Ljava_lang_String_Lde_velviren_android_lorriria_enums_VehicleType_IDDDDDILde_velviren_android_lorriria_enums_VehicleLoadTrc_;
        }

        static void n_GetVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_Ljava_lang_String_Lde_velviren_android_lorriria_enums_VehicleType_IDDDDDILde_velviren_android_lorriria_enums_VehicleLoadTrc_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3, int p4, double p5, double p6, double p7, double p8, double p9, int p10, IntPtr native_p11)
        {
            global::DE.Velviren.Android.Lorriria.IVehicleProfileListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IVehicleProfileListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            global::DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer)!;
            // The Java string is copied into a managed string; its handle stays owned by the
            // caller and is not deleted here.
            string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer)!;
            global::DE.Velviren.Android.Lorriria.Enums.VehicleType p3 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleType> (native_p3, JniHandleOwnership.DoNotTransfer)!;
            global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc p11 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc> (native_p11, JniHandleOwnership.DoNotTransfer)!;
            __this.GetVehicleProfileResult (p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11);
        }
#pragma warning restore 0169

        /// <summary>
        /// The signature lists twelve parameters; any change to the Java method's parameters has to
        /// be mirrored here, in the n_ method above and in the twelve argument slots below.
        /// </summary>
        IntPtr id_getVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_Ljava_lang_String_Lde_velviren_android_lorriria_enums_VehicleType_IDDDDDILde_velviren_android_lorriria_enums_VehicleLoadTrc_;
        public unsafe void GetVehicleProfileResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1, string p2, global::DE.Velviren.Android.Lorriria.Enums.VehicleType p3, int p4, double p5, double p6, double p7, double p8, double p9, int p10, global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc p11)
        {
            if (id_getVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_Ljava_lang_String_Lde_velviren_android_lorriria_enums_VehicleType_IDDDDDILde_velviren_android_lorriria_enums_VehicleLoadTrc_ == IntPtr.Zero)
                id_getVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_Ljava_lang_String_Lde_velviren_android_lorriria_enums_VehicleType_IDDDDDILde_velviren_android_lorriria_enums_VehicleLoadTrc_ = JNIEnv.GetMethodID (class_ref, "getVehicleProfileResult", "(ILde/velviren/android/lorriria/enums/ApiError;Ljava/lang/String;Lde/velviren/android/lorriria/enums/VehicleType;IDDDDDILde/velviren/android/lorriria/enums/VehicleLoadTrc;)V");
            // Unlike the other object arguments, the managed string has no Java handle yet, so a
            // new Java string is created, giving a local reference that this method owns.
            IntPtr native_p2 = JNIEnv.NewString (p2);
            // Twelve slots; slot i carries parameter pi, except that slot 2 holds the converted
            // string handle rather than p2 itself.
            JValue* __args = stackalloc JValue [12];
            __args [0] = new JValue (p0);
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            __args [2] = new JValue (native_p2);
            // VehicleType and VehicleLoadTrc are passed like ApiError: their existing handle, or
            // IntPtr.Zero for null.
            __args [3] = new JValue (p3 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p3).Handle);
            __args [4] = new JValue (p4);
            // The five doubles fill slots 5 to 9, matching the DDDDD run in the signature.
            __args [5] = new JValue (p5);
            __args [6] = new JValue (p6);
            __args [7] = new JValue (p7);
            __args [8] = new JValue (p8);
            __args [9] = new JValue (p9);
            __args [10] = new JValue (p10);
            __args [11] = new JValue (p11 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p11).Handle);
            JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_getVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_Ljava_lang_String_Lde_velviren_android_lorriria_enums_VehicleType_IDDDDDILde_velviren_android_lorriria_enums_VehicleLoadTrc_, __args);
            // Freed only after the call, because Java reads the string during it; without this
            // each call would leave one local reference behind.
            JNIEnv.DeleteLocalRef (native_p2);
        }

        /// <summary>
        /// Here the two ints come first and the ApiError last, unlike the other callbacks. The
        /// shape is PPIIL_V and the signature is "(IILde/velviren/android/lorriria/enums/ApiError;)V".
        /// </summary>
        static Delegate cb_getVehicleProfilesCountResult_IILde_velviren_android_lorriria_enums_ApiError_;
#pragma warning disable 0169
        static Delegate GetGetVehicleProfilesCountResult_IILde_velviren_android_lorriria_enums_ApiError_Handler ()
        {
            if (cb_getVehicleProfilesCountResult_IILde_velviren_android_lorriria_enums_ApiError_ == null)
                cb_getVehicleProfilesCountResult_IILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIIL_V) n_GetVehicleProfilesCountResult_IILde_velviren_android_lorriria_enums_ApiError_);
            return cb_getVehicleProfilesCountResult_IILde_velviren_android_lorriria_enums_ApiError_;
        }

        static void n_GetVehicleProfilesCountResult_IILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, int p1, IntPtr native_p2)
        {
            global::DE.Velviren.Android.Lorriria.IVehicleProfileListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IVehicleProfileListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // Here the ApiError is the third argument, so it is p2, not p1, that is converted from
            // a handle.
            global::DE.Velviren.Android.Lorriria.Enums.ApiError p2 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p2, JniHandleOwnership.DoNotTransfer)!;
            __this.GetVehicleProfilesCountResult (p0, p1, p2);
        }
#pragma warning restore 0169

        IntPtr id_getVehicleProfilesCountResult_IILde_velviren_android_lorriria_enums_ApiError_;
        public unsafe void GetVehicleProfilesCountResult (int p0, int p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2)
        {
            if (id_getVehicleProfilesCountResult_IILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
                id_getVehicleProfilesCountResult_IILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "getVehicleProfilesCountResult", "(IILde/velviren/android/lorriria/enums/ApiError;)V");
            JValue* __args = stackalloc JValue [3];
            __args [0] = new JValue (p0);
            __args [1] = new JValue (p1);
            // The ApiError handle goes in the last slot, index 2, rather than index 1 as in the
            // two-argument callbacks.
            __args [2] = new JValue (p2 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
            JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_getVehicleProfilesCountResult_IILde_velviren_android_lorriria_enums_ApiError_, __args);
        }

        static Delegate cb_setExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_;
#pragma warning disable 0169
        /// <summary>
        /// Same (int, ApiError) shape and PPIL_V delegate as the two activate callbacks.
        /// </summary>
        static Delegate GetSetExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
        {
            if (cb_setExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
                cb_setExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_SetExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_);
            return cb_setExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_;
        }

        static void n_SetExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            global::DE.Velviren.Android.Lorriria.IVehicleProfileListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IVehicleProfileListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            global::DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer)!;
            __this.SetExtendedVehicleAttributesResult (p0, p1);
        }
#pragma warning restore 0169

        IntPtr id_setExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_;
        public unsafe void SetExtendedVehicleAttributesResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            if (id_setExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
                id_setExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "setExtendedVehicleAttributesResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (p0);
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
        }

        /// <summary>
        /// Keys the peer members to the Java interface name and this invoker type; java_class_ref,
        /// JniPeerMembers and ThresholdType all read from it, and as a static initializer it is
        /// ready before Validate first runs.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/VehicleProfileListener", typeof (IVehicleProfileListenerInvoker));
    }
}
