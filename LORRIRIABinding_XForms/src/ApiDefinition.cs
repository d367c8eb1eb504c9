/*
 * Connects Java listener callbacks with .NET code through JNI, in two directions. The implementor
 * classes are .NET objects that Java sees under their registered class names: when Java calls one
 * of their listener methods, the method packs its arguments into an EventArgs object and raises
 * the matching handler field, passing the sender stored at construction. The invoker classes wrap
 * a Java object that already exists. Their constructor checks the handle's class and keeps a
 * global reference to it, their public methods call into Java through method IDs looked up on
 * first use, and their static n_ methods carry calls from Java back to the managed interface. The
 * EventArgs classes hold callback values read-only.
 */
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using DE.Velviren.Android.Lorriria.Enums;
using System;

namespace DE.Velviren.Android.Lorriria {

    /// <summary>
    /// Managed peer that Java knows under the registered name; each IGPSListener callback becomes a
    /// call to the handler field of the same name, and nothing happens when that field is null.
    /// </summary>
    [global::Android.Runtime.Register ("mono/de/velviren/android/lorriria/GPSListenerImplementor")]
    internal sealed class IGPSListenerImplementor : global::Java.Lang.Object, global::DE.Velviren.Android.Lorriria.IGPSListener {
        /// <summary>
        /// Passed as the first argument to every handler this object raises; it is set once in the
        /// constructor and never changed.
        /// </summary>
        object sender;

        /// <summary>
        /// Builds the Java side in two steps. StartCreateInstance creates the Java object and binds
        /// it to this managed peer, TransferLocalRef hands the returned local reference to the base
        /// class, and FinishCreateInstance then runs the parameterless "()V" constructor on that
        /// handle.
        /// </summary>
        public IGPSListenerImplementor (object sender) : base (
            global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/de/velviren/android/lorriria/GPSListenerImplementor", "()V"),
            JniHandleOwnership.TransferLocalRef) {
            global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
            // Assigned only after the Java constructor has run, so a callback raised during Java
            // construction would pass a null sender.
            this.sender = sender;
        }

        /// <summary>
        /// A public delegate field rather than an event, so the owner assigns or combines it
        /// directly; null means no subscriber.
        /// </summary>
        public System.EventHandler<AppendGpsSignalToNmeaFileResultEventArgs> AppendGpsSignalToNmeaFileResultHandler;
        public void AppendGpsSignalToNmeaFileResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            // Copying the delegate into a local first means that if another thread nulls the field
            // between the check and the call, the call still uses a valid delegate and throws no
            // NullReferenceException.
            var __h = AppendGpsSignalToNmeaFileResultHandler;
            if (__h != null)
                __h (sender, new AppendGpsSignalToNmeaFileResultEventArgs (p0, p1));
        }

        public System.EventHandler<GpsEventArgs> OnGpsHandler;
        /// <summary>
        /// All fifteen values go to GpsEventArgs in the same order with no conversion, so the
        /// meaning of each position is exactly the one Java used for p0 through p14.
        /// </summary>
        public void OnGps (double p0, double p1, double p2, double p3, double p4, double p5, double p6, DE.Velviren.Android.Lorriria.Enums.GpsMsgType p7, int p8, int p9, int p10, int p11, int p12, int p13, int p14)
        {
            var __h = OnGpsHandler;
            if (__h != null)
                __h (sender, new GpsEventArgs (p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14));
        }

        /// <summary>
        /// Like the other int-and-ApiError result callbacks here, it passes the two values
        /// unchanged to its own EventArgs type, so subscribers can tell the callbacks apart only by
        /// the handler field they set.
        /// </summary>
        public System.EventHandler<SendGpsDataResultEventArgs> SendGpsDataResultHandler;
        public void SendGpsDataResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            var __h = SendGpsDataResultHandler;
            if (__h != null)
                __h (sender, new SendGpsDataResultEventArgs (p0, p1));
        }

        /// <summary>
        /// Same pattern as SendGpsDataResult, raised through its own handler field.
        /// </summary>
        public System.EventHandler<SetGpsModeSendToServerResultEventArgs> SetGpsModeSendToServerResultHandler;
        public void SetGpsModeSendToServerResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            var __h = SetGpsModeSendToServerResultHandler;
            if (__h != null)
                __h (sender, new SetGpsModeSendToServerResultEventArgs (p0, p1));
        }

        /// <summary>
        /// Same pattern as SendGpsDataResult, raised through its own handler field.
        /// </summary>
        public System.EventHandler<SetOdometryResultEventArgs> SetOdometryResultHandler;
        public void SetOdometryResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            var __h = SetOdometryResultHandler;
            if (__h != null)
                __h (sender, new SetOdometryResultEventArgs (p0, p1));
        }

        /// <summary>
        /// Same pattern as SendGpsDataResult; the start and stop NMEA file results below have
        /// separate fields, so a subscriber must set each one it needs.
        /// </summary>
        public System.EventHandler<StartCreatingNmeaFileResultEventArgs> StartCreatingNmeaFileResultHandler;
        public void StartCreatingNmeaFileResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            var __h = StartCreatingNmeaFileResultHandler;
            if (__h != null)
                __h (sender, new StartCreatingNmeaFileResultEventArgs (p0, p1));
        }

        public System.EventHandler<StopCreatingNmeaFileResultEventArgs> StopCreatingNmeaFileResultHandler;
        public void StopCreatingNmeaFileResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            var __h = StopCreatingNmeaFileResultHandler;
            if (__h != null)
                __h (sender, new StopCreatingNmeaFileResultEventArgs (p0, p1));
        }

        /// <summary>
        /// Returns true only when all seven handler fields are null. For example, after six
        /// handlers are cleared and OnGpsHandler is still set, it returns false. A null value
        /// throws, because the fields are read without a check.
        /// </summary>
        internal static bool __IsEmpty (IGPSListenerImplementor value)
        {
            return value.AppendGpsSignalToNmeaFileResultHandler == null && value.OnGpsHandler == null && value.SendGpsDataResultHandler == null && value.SetGpsModeSendToServerResultHandler == null && value.SetOdometryResultHandler == null && value.StartCreatingNmeaFileResultHandler == null && value.StopCreatingNmeaFileResultHandler == null;
        }
    }

    /// <summary>
    /// Managed wrapper around a Java object that implements GuiListener. DoNotGenerateAcw keeps a
    /// Java callable wrapper from being produced for this class, because it only calls an object
    /// that already exists in Java.
    /// </summary>
    [global::Android.Runtime.Register ("de/velviren/android/lorriria/GuiListener", DoNotGenerateAcw=true)]
    internal class IGuiListenerInvoker : global::Java.Lang.Object, global::DE.Velviren.Android.Lorriria.IGuiListener {
        /// <summary>
        /// Global reference to the concrete runtime class of the wrapped instance. It is
        /// IntPtr.Zero after Dispose and is used as the threshold class for JNI lookups.
        /// </summary>
        IntPtr class_ref;

        /// <summary>
        /// The class of the declared GuiListener type, taken from _members. This differs from
        /// class_ref, which is the concrete class of the instance; Validate checks against this
        /// one.
        /// </summary>
        static IntPtr java_class_ref {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            // Gives the runtime this type's shared JNI member cache.
            get { return _members; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass {
            // Returns the instance's concrete class, so method and field lookups resolve against
            // the real Java class and not only the interface.
            get { return class_ref; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType {
            // The managed type registered in _members, which here is IGuiListenerInvoker.
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Returns the managed IGuiListener for a raw handle, following the given ownership
        /// transfer for that handle.
        /// </summary>
        public static  IGuiListener GetObject (IntPtr handle, JniHandleOwnership transfer)
        {
            return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IGuiListener> (handle, transfer);
        }

        /// <summary>
        /// Runs inside the base constructor argument list, so the check happens before any peer is
        /// created. A handle whose object is not a GuiListener causes an InvalidCastException
        /// naming both classes.
        /// </summary>
        static IntPtr Validate (IntPtr handle)
        {
            if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                            JNIEnv.GetClassNameFromInstance (handle), "de.velviren.android.lorriria.GuiListener"));
            return handle;
        }

        /// <summary>
        /// Deletes the global class reference and then sets it to zero, so a second Dispose does
        /// not delete the same reference twice. The base Dispose runs last.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (this.class_ref != IntPtr.Zero)
                JNIEnv.DeleteGlobalRef (this.class_ref);
            this.class_ref = IntPtr.Zero;
            base.Dispose (disposing);
        }

        /// <summary>
        /// Static JNI member cache keyed by the Java type name. Every instance shares it, and
        /// java_class_ref depends on it.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/GuiListener", typeof (IGuiListenerInvoker));

        /// <summary>
        /// Validate runs first through the base call. The class is then fetched as a local
        /// reference, promoted to a global one that lasts as long as this object, and the local
        /// reference is freed right away so it does not build up in the JNI local reference table.
        /// </summary>
        public IGuiListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
        {
            IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
            this.class_ref = JNIEnv.NewGlobalRef (local_ref);
            JNIEnv.DeleteLocalRef (local_ref);
        }

    }

    /// <summary>
    /// Managed peer for GuiListener that has no callbacks of its own: it only creates its Java
    /// object with the "()V" constructor and keeps no sender.
    /// </summary>
    [global::Android.Runtime.Register ("mono/de/velviren/android/lorriria/GuiListenerImplementor")]
    internal sealed class IGuiListenerImplementor : global::Java.Lang.Object, global::DE.Velviren.Android.Lorriria.IGuiListener {

        public IGuiListenerImplementor () : base (
            global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/de/velviren/android/lorriria/GuiListenerImplementor", "()V"),
            JniHandleOwnership.TransferLocalRef) {
            global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
        }

        /// <summary>
        /// Always true, since this class has no handler fields that could be set.
        /// </summary>
        internal static bool __IsEmpty (IGuiListenerImplementor value)
        {
            return true;
        }
    }

	/// <summary>
	/// Read-only carrier for the three CheckMaptripLicenceResult arguments; P0, P1 and P2 return
	/// them in call order.
	/// </summary>
	public class CheckMaptripLicenceResultEventArgs : System.EventArgs {
        private int p0;
        private bool p1;
        private DE.Velviren.Android.Lorriria.Enums.ApiError p2;
        public CheckMaptripLicenceResultEventArgs (int p0, bool p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.p2 = p2;
        }
        public int P0 {
            get { return p0; }
        }
        public bool P1 {
            get { return p1; }
        }
        public DE.Velviren.Android.Lorriria.Enums.ApiError P2 {
            get { return p2; }
        }
    }

	/// <summary>
	/// Read-only carrier for the GetDeviceIDResult arguments. P1 is the managed string already
	/// converted from Java and may be null.
	/// </summary>
	public class GetDeviceIDResultEventArgs : System.EventArgs {
        private int p0;
        private string p1;
        private DE.Velviren.Android.Lorriria.Enums.ApiError p2;
        public GetDeviceIDResultEventArgs (int p0, string p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.p2 = p2;
        }
        public int P0 {
            get { return p0; }
        }
        public string P1 {
            get { return p1; }
        }
        public DE.Velviren.Android.Lorriria.Enums.ApiError P2 {
            get { return p2; }
        }
    }

	/// <summary>
	/// Read-only carrier for the GetExpiryDateResult arguments. P1 stays a Java.Util.Date peer and
	/// is not turned into a .NET DateTime.
	/// </summary>
	public class GetExpiryDateResultEventArgs : System.EventArgs {
        private int p0;
        private Java.Util.Date p1;
        private DE.Velviren.Android.Lorriria.Enums.ApiError p2;
        public GetExpiryDateResultEventArgs (int p0, Java.Util.Date p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.p2 = p2;
        }
        public int P0 {
            get { return p0; }
        }
        public Java.Util.Date P1 {
            get { return p1; }
        }
        public DE.Velviren.Android.Lorriria.Enums.ApiError P2 {
            get { return p2; }
        }
    }

	/// <summary>
	/// Read-only carrier for the two SetDeviceNameResult arguments.
	/// </summary>
	public class SetDeviceNameResultEventArgs : System.EventArgs {
        private int p0;
        private DE.Velviren.Android.Lorriria.Enums.ApiError p1;
        public SetDeviceNameResultEventArgs (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            this.p0 = p0;
            this.p1 = p1;
        }
        public int P0 {
            get { return p0; }
        }
        public DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
            get { return p1; }
        }
    }

    /// <summary>
    /// Wraps a Java LicenceListener. Its lifetime handling is the same as IGuiListenerInvoker's,
    /// and it adds four callback methods. Each method has a managed-to-Java path (the public
    /// method) and a Java-to-managed path (the static n_ method).
    /// </summary>
    [global::Android.Runtime.Register ("de/velviren/android/lorriria/LicenceListener", DoNotGenerateAcw=true)]
    internal class ILicenceListenerInvoker : global::Java.Lang.Object, global::DE.Velviren.Android.Lorriria.ILicenceListener {
        /// <summary>
        /// Global reference to the instance's concrete class. Each method ID lookup below uses it,
        /// so calling a method after Dispose has set it to zero is invalid.
        /// </summary>
        IntPtr class_ref;

        static IntPtr java_class_ref {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        public static  ILicenceListener GetObject (IntPtr handle, JniHandleOwnership transfer)
        {
            return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.ILicenceListener> (handle, transfer);
        }

        static IntPtr Validate (IntPtr handle)
        {
            if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                            JNIEnv.GetClassNameFromInstance (handle), "de.velviren.android.lorriria.LicenceListener"));
            return handle;
        }

        protected override void Dispose (bool disposing)
        {
            if (this.class_ref != IntPtr.Zero)
                JNIEnv.DeleteGlobalRef (this.class_ref);
            this.class_ref = IntPtr.Zero;
            base.Dispose (disposing);
        }

        /// <summary>
        /// Static JNI member cache for the LicenceListener type, shared by all instances.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/LicenceListener", typeof (ILicenceListenerInvoker));

        /// <summary>
        /// Checks the handle and then keeps a global reference to the instance's class, freeing the
        /// temporary local reference.
        /// </summary>
        public ILicenceListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
        {
            IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
            this.class_ref = JNIEnv.NewGlobalRef (local_ref);
            JNIEnv.DeleteLocalRef (local_ref);
        }

        /// <summary>
        /// The cb_ delegate is static and shared by all instances, while the id_ method ID below is
        /// cached for each instance because it is resolved against that instance's class_ref.
        /// </summary>
        static Delegate cb_checkMaptripLicenceResult_IZLde_velviren_android_lorriria_enums_ApiError_;
        IntPtr id_checkMaptripLicenceResult_IZLde_velviren_android_lorriria_enums_ApiError_;
        /// <summary>
        /// Creates the native callback delegate once through JNINativeWrapper.CreateDelegate and
        /// returns the cached one on later calls.
        /// </summary>
        static Delegate GetCheckMaptripLicenceResult_IZLde_velviren_android_lorriria_enums_ApiError_Handler ()
        {
            if (cb_checkMaptripLicenceResult_IZLde_velviren_android_lorriria_enums_ApiError_ == null)
                cb_checkMaptripLicenceResult_IZLde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIZL_V) n_CheckMaptripLicenceResult_IZLde_velviren_android_lorriria_enums_ApiError_);
            return cb_checkMaptripLicenceResult_IZLde_velviren_android_lorriria_enums_ApiError_;
        }

        /// <summary>
        /// Entry point for calls from Java. It finds the managed peer of the Java this and the
        /// managed ApiError without taking ownership of either handle (DoNotTransfer), then calls
        /// the interface method, which on an implementor raises the matching handler.
        /// </summary>
        static void n_CheckMaptripLicenceResult_IZLde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, bool p1, IntPtr native_p2)
        {
            global::DE.Velviren.Android.Lorriria.ILicenceListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.ILicenceListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::DE.Velviren.Android.Lorriria.Enums.ApiError p2 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p2, JniHandleOwnership.DoNotTransfer);
            __this.CheckMaptripLicenceResult (p0, p1, p2);
        }

        /// <summary>
        /// Calls the Java method. The method ID is looked up by name and JNI signature the first
        /// time and cached in id_. A null ApiError is sent as IntPtr.Zero, which Java receives as
        /// null.
        /// </summary>
        public unsafe void CheckMaptripLicenceResult (int p0, bool p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2)
        {
            if (id_checkMaptripLicenceResult_IZLde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
                id_checkMaptripLicenceResult_IZLde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "checkMaptripLicenceResult", "(IZLde/velviren/android/lorriria/enums/ApiError;)V");
            // The argument array lives on the stack and is needed only for the single
            // CallVoidMethod below.
            JValue* __args = stackalloc JValue [3];
            __args [0] = new JValue (p0);
            __args [1] = new JValue (p1);
            __args [2] = new JValue (p2 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
            JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_checkMaptripLicenceResult_IZLde_velviren_android_lorriria_enums_ApiError_, __args);
        }

        static Delegate cb_getDeviceIDResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_;
        IntPtr id_getDeviceIDResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_;
        static Delegate GetGetDeviceIDResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_Handler ()
        {
            if (cb_getDeviceIDResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_ == null)
                cb_getDeviceIDResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPILL_V) n_GetDeviceIDResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_);
            return cb_getDeviceIDResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_;
        }

        /// <summary>
        /// Same as the check callback, except that the Java string handle is copied into a managed
        /// string by JNIEnv.GetString before the interface method is called.
        /// </summary>
        static void n_GetDeviceIDResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1, IntPtr native_p2)
        {
            global::DE.Velviren.Android.Lorriria.ILicenceListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.ILicenceListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            global::DE.Velviren.Android.Lorriria.Enums.ApiError p2 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p2, JniHandleOwnership.DoNotTransfer);
            __this.GetDeviceIDResult (p0, p1, p2);
        }

        public unsafe void GetDeviceIDResult (int p0, string p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2)
        {
            // The method ID is cached after the first lookup, so later calls skip GetMethodID.
            if (id_getDeviceIDResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
                id_getDeviceIDResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "getDeviceIDResult", "(ILjava/lang/String;Lde/velviren/android/lorriria/enums/ApiError;)V");
            // JNIEnv.NewString returns a new local reference for the Java copy of p1. It must stay
            // valid until CallVoidMethod returns.
            IntPtr native_p1 = JNIEnv.NewString (p1);
            JValue* __args = stackalloc JValue [3];
            __args [0] = new JValue (p0);
            __args [1] = new JValue (native_p1);
            __args [2] = new JValue (p2 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
            JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_getDeviceIDResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_, __args);
            // Frees the string's local reference once Java has returned, so repeated calls do not
            // use up local reference slots.
            JNIEnv.DeleteLocalRef (native_p1);
        }

        static Delegate cb_getExpiryDateResult_ILjava_util_Date_Lde_velviren_android_lorriria_enums_ApiError_;
        IntPtr id_getExpiryDateResult_ILjava_util_Date_Lde_velviren_android_lorriria_enums_ApiError_;
        static Delegate GetGetExpiryDateResult_ILjava_util_Date_Lde_velviren_android_lorriria_enums_ApiError_Handler ()
        {
            if (cb_getExpiryDateResult_ILjava_util_Date_Lde_velviren_android_lorriria_enums_ApiError_ == null)
                cb_getExpiryDateResult_ILjava_util_Date_Lde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPILL_V) n_GetExpiryDateResult_ILjava_util_Date_Lde_velviren_android_lorriria_enums_ApiError_);
            return cb_getExpiryDateResult_ILjava_util_Date_Lde_velviren_android_lorriria_enums_ApiError_;
        }

        /// <summary>
        /// The Java date handle is wrapped as a Java.Util.Date peer without taking ownership; a
        /// null handle gives a null p1.
        /// </summary>
        static void n_GetExpiryDateResult_ILjava_util_Date_Lde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1, IntPtr native_p2)
        {
            global::DE.Velviren.Android.Lorriria.ILicenceListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.ILicenceListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Java.Util.Date p1 = global::Java.Lang.Object.GetObject<Java.Util.Date> (native_p1, JniHandleOwnership.DoNotTransfer);
            global::DE.Velviren.Android.Lorriria.Enums.ApiError p2 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p2, JniHandleOwnership.DoNotTransfer);
            __this.GetExpiryDateResult (p0, p1, p2);
        }

        /// <summary>
        /// Both object arguments go to Java as raw handles, and either one being null is sent as
        /// IntPtr.Zero.
        /// </summary>
        public unsafe void GetExpiryDateResult (int p0, Java.Util.Date p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2)
        {
            if (id_getExpiryDateResult_ILjava_util_Date_Lde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
                id_getExpiryDateResult_ILjava_util_Date_Lde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "getExpiryDateResult", "(ILjava/util/Date;Lde/velviren/android/lorriria/enums/ApiError;)V");
            JValue* __args = stackalloc JValue [3];
            __args [0] = new JValue (p0);
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            __args [2] = new JValue (p2 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
            JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_getExpiryDateResult_ILjava_util_Date_Lde_velviren_android_lorriria_enums_ApiError_, __args);
        }

        static Delegate cb_setDeviceNameResult_ILde_velviren_android_lorriria_enums_ApiError_;
        IntPtr id_setDeviceNameResult_ILde_velviren_android_lorriria_enums_ApiError_;
        static Delegate GetSetDeviceNameResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
        {
            if (cb_setDeviceNameResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
                cb_setDeviceNameResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_SetDeviceNameResult_ILde_velviren_android_lorriria_enums_ApiError_);
            return cb_setDeviceNameResult_ILde_velviren_android_lorriria_enums_ApiError_;
        }

        /// <summary>
        /// Two-argument form of the same bridge: the int is passed as it is and the ApiError handle
        /// becomes its managed peer.
        /// </summary>
        static void n_SetDeviceNameResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            global::DE.Velviren.Android.Lorriria.ILicenceListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.ILicenceListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.SetDeviceNameResult (p0, p1);
        }

        /// <summary>
        /// Builds a two-slot argument array for the
        /// "(ILde/velviren/android/lorriria/enums/ApiError;)V" signature and calls the Java method
        /// on this object's handle.
        /// </summary>
        public unsafe void SetDeviceNameResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            if (id_setDeviceNameResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
                id_setDeviceNameResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "setDeviceNameResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (p0);
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_setDeviceNameResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
        }

    }

    /// <summary>
    /// Managed peer for LicenceListener. Each of its four callbacks wraps its arguments in the
    /// matching EventArgs and raises the handler field, passing the stored sender.
    /// </summary>
    [global::Android.Runtime.Register ("mono/de/velviren/android/lorriria/LicenceListenerImplementor")]
    internal sealed class ILicenceListenerImplementor : global::Java.Lang.Object, global::DE.Velviren.Android.Lorriria.ILicenceListener {
        /// <summary>
        /// Sender passed to every handler; assigned after the Java constructor has finished.
        /// </summary>
        object sender;

        public ILicenceListenerImplementor (object sender) : base (
            global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/de/velviren/android/lorriria/LicenceListenerImplementor", "()V"),
            JniHandleOwnership.TransferLocalRef) {
            global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
            this.sender = sender;
        }

        /// <summary>
        /// Raised with CheckMaptripLicenceResultEventArgs carrying the int, bool and ApiError in
        /// order. Nothing happens when the field is null.
        /// </summary>
        public System.EventHandler<CheckMaptripLicenceResultEventArgs> CheckMaptripLicenceResultHandler;
        public void CheckMaptripLicenceResult (int p0, bool p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
        {
            var __h = CheckMaptripLicenceResultHandler;
            if (__h != null)
                __h (sender, new CheckMaptripLicenceResultEventArgs (p0, p1, p2));
        }

        /// <summary>
        /// Raised with the device ID string as received, which may be null.
        /// </summary>
        public System.EventHandler<GetDeviceIDResultEventArgs> GetDeviceIDResultHandler;
        public void GetDeviceIDResult (int p0, string p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
        {
            var __h = GetDeviceIDResultHandler;
            if (__h != null)
                __h (sender, new GetDeviceIDResultEventArgs (p0, p1, p2));
        }

        /// <summary>
        /// Raised with the Java date object as received, not converted.
        /// </summary>
        public System.EventHandler<GetExpiryDateResultEventArgs> GetExpiryDateResultHandler;
        public void GetExpiryDateResult (int p0, Java.Util.Date p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
        {
            var __h = GetExpiryDateResultHandler;
            if (__h != null)
                __h (sender, new GetExpiryDateResultEventArgs (p0, p1, p2));
        }

        /// <summary>
        /// Raised with only the int and ApiError, because this callback has no value payload.
        /// </summary>
        public System.EventHandler<SetDeviceNameResultEventArgs> SetDeviceNameResultHandler;
        public void SetDeviceNameResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            var __h = SetDeviceNameResultHandler;
            if (__h != null)
                __h (sender, new SetDeviceNameResultEventArgs (p0, p1));
        }

        /// <summary>
        /// Returns true only when all four handler fields are null; one remaining subscriber, such
        /// as GetDeviceIDResultHandler, makes it false.
        /// </summary>
        internal static bool __IsEmpty (ILicenceListenerImplementor value)
        {
            return value.CheckMaptripLicenceResultHandler == null && value.GetDeviceIDResultHandler == null && value.GetExpiryDateResultHandler == null && value.SetDeviceNameResultHandler == null;
        }
    }

}
