/*
 * Wraps a Java object implementing PoiListener so managed code can call it through IPoiListener,
 * and supplies the static native callbacks through which Java calls reach a managed IPoiListener.
 * For outgoing calls, each interface method looks up the Java method ID from class_ref on first
 * use, packs its arguments into a stack-allocated JValue array and calls CallVoidMethod on Handle.
 * For incoming calls, each Get…Handler lazily builds and caches a delegate to an n_ method; that
 * method finds the managed listener for the native this pointer, converts the arguments and calls
 * the interface method. The constructor checks the handle's class and keeps a global class
 * reference that Dispose releases.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria {

	/// <summary>
	/// DoNotGenerateAcw stops a Java wrapper class from being generated for this type; it binds to
	/// the existing Java interface named here.
	/// </summary>
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/PoiListener", DoNotGenerateAcw=true)]
	internal class IPoiListenerInvoker : global::Java.Lang.Object, global::DE.Velviren.Android.Lorriria.IPoiListener {

		/// <summary>
		/// Shared by every instance; describes the PoiListener Java type to the Java.Interop
		/// runtime and supplies both the interface class handle and the managed peer type.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/PoiListener", typeof (IPoiListenerInvoker));

		/// <summary>
		/// Handle of the PoiListener interface class itself, used by Validate; it is not the same
		/// as class_ref, which holds the concrete class of the wrapped object.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns class_ref, the wrapped object's own runtime class, rather than the interface
		/// class.
		/// </summary>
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

		/// <summary>
		/// Global reference set in the constructor and reset to zero in Dispose; every method-ID
		/// lookup below depends on it, so the interface methods must not run after disposal.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed IPoiListener for a Java handle, honouring the given ownership
		/// transfer; new hides the inherited Java.Lang.Object.GetObject.
		/// </summary>
		public static new global::DE.Velviren.Android.Lorriria.IPoiListener GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IPoiListener> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base-constructor call, so a handle whose object is not a PoiListener
		/// throws InvalidCastException before the wrapper takes ownership; the message names the
		/// object's actual Java class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "de.velviren.android.lorriria.PoiListener"));
			return handle;
		}

		/// <summary>
		/// The global class reference is deleted at most once and zeroed, so a second Dispose skips
		/// the delete; base.Dispose then releases the instance handle itself.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// GetObjectClass returns a local reference that would not outlive the current JNI frame,
		/// so it is promoted to a global reference and the local one is deleted at once.
		/// </summary>
		public IPoiListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Caches the native-callback delegate so it is created only once and stays referenced as
		/// long as the type is loaded.
		/// </summary>
		static Delegate cb_addPoiItemResult_ILde_velviren_android_lorriria_enums_ApiError_;
#pragma warning disable 0169
		/// <summary>
		/// Creates the delegate on first request and returns the same one afterwards; the cast
		/// picks a delegate type whose parameters match those of n_AddPoiItemResult.
		/// </summary>
		static Delegate GetAddPoiItemResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_addPoiItemResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_addPoiItemResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_AddPoiItemResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_addPoiItemResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}
#pragma warning restore 0169

		/// <summary>
		/// Entry point for a Java call. DoNotTransfer means neither the this reference nor the
		/// ApiError reference is taken over, so the caller still owns both. The call then goes
		/// through the interface, so on an IPoiListenerImplementor it raises
		/// AddPoiItemResultHandler.
		/// </summary>
		static void n_AddPoiItemResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::DE.Velviren.Android.Lorriria.IPoiListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IPoiListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.AddPoiItemResult (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cached per instance; zero means it has not been looked up yet.
		/// </summary>
		IntPtr id_addPoiItemResult_ILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// The ID is found by name and JNI signature: an int and an ApiError object, returning
		/// void. Arguments go into the JValue array in declaration order, and the ApiError is
		/// passed as its Java reference.
		/// </summary>
		public unsafe void AddPoiItemResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_addPoiItemResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_addPoiItemResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "addPoiItemResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_addPoiItemResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}

		static Delegate cb_addPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
#pragma warning disable 0169
		/// <summary>
		/// Same lazy caching as the other Get…Handler methods, here wrapping n_AddPoiLayerResult.
		/// </summary>
		static Delegate GetAddPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_addPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_addPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_AddPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_addPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}
#pragma warning restore 0169

		/// <summary>
		/// Converts only the ApiError reference; the int arrives as a plain value and is passed on
		/// unchanged.
		/// </summary>
		static void n_AddPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::DE.Velviren.Android.Lorriria.IPoiListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IPoiListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.AddPoiLayerResult (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_addPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// Looks up addPoiLayerResult on first call and invokes it on the wrapped Java object with
		/// the same two-slot argument layout as AddPoiItemResult.
		/// </summary>
		public unsafe void AddPoiLayerResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_addPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_addPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "addPoiLayerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_addPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}

		static Delegate cb_deleteAllPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
#pragma warning disable 0169
		static Delegate GetDeleteAllPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_deleteAllPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_deleteAllPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_DeleteAllPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_deleteAllPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}
#pragma warning restore 0169

		/// <summary>
		/// Forwards a Java deleteAllPoiLayerResult call to the managed listener without taking over
		/// either reference.
		/// </summary>
		static void n_DeleteAllPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::DE.Velviren.Android.Lorriria.IPoiListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IPoiListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.DeleteAllPoiLayerResult (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_deleteAllPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// Calls deleteAllPoiLayerResult on the wrapped Java object, caching its method ID after
		/// the first lookup.
		/// </summary>
		public unsafe void DeleteAllPoiLayerResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_deleteAllPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_deleteAllPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "deleteAllPoiLayerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_deleteAllPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}

		static Delegate cb_deletePoiItemResult_IILde_velviren_android_lorriria_enums_ApiError_;
#pragma warning disable 0169
		/// <summary>
		/// Uses a different delegate type from its neighbours because its callback takes two ints
		/// before the object reference.
		/// </summary>
		static Delegate GetDeletePoiItemResult_IILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_deletePoiItemResult_IILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_deletePoiItemResult_IILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIIL_V) n_DeletePoiItemResult_IILde_velviren_android_lorriria_enums_ApiError_);
			return cb_deletePoiItemResult_IILde_velviren_android_lorriria_enums_ApiError_;
		}
#pragma warning restore 0169

		/// <summary>
		/// Both ints pass through as values; only the third argument, a Java reference, is wrapped
		/// as ApiError.
		/// </summary>
		static void n_DeletePoiItemResult_IILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, int p1, IntPtr native_p2)
		{
			global::DE.Velviren.Android.Lorriria.IPoiListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IPoiListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::DE.Velviren.Android.Lorriria.Enums.ApiError p2 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.DeletePoiItemResult (p0, p1, p2);
		}
#pragma warning restore 0169

		IntPtr id_deletePoiItemResult_IILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// Needs a three-slot JValue array, filled in the same order as the JNI signature: int,
		/// int, ApiError.
		/// </summary>
		public unsafe void DeletePoiItemResult (int p0, int p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			if (id_deletePoiItemResult_IILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_deletePoiItemResult_IILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "deletePoiItemResult", "(IILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod  (Handle, id_deletePoiItemResult_IILde_velviren_android_lorriria_enums_ApiError_, __args);
		}

		static Delegate cb_deletePoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
#pragma warning disable 0169
		static Delegate GetDeletePoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_deletePoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_deletePoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_DeletePoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_deletePoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}
#pragma warning restore 0169

		/// <summary>
		/// Forwards a Java deletePoiLayerResult call to the managed listener for native__this.
		/// </summary>
		static void n_DeletePoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::DE.Velviren.Android.Lorriria.IPoiListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IPoiListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.DeletePoiLayerResult (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_deletePoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// Calls deletePoiLayerResult on the wrapped Java object, looking up its method ID only on
		/// the first call.
		/// </summary>
		public unsafe void DeletePoiLayerResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_deletePoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_deletePoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "deletePoiLayerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_deletePoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}

		static Delegate cb_onPoiClicked_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// The delegate type here takes two object references after the two pointers, matching the
		/// two string parameters.
		/// </summary>
		static Delegate GetOnPoiClicked_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_onPoiClicked_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_onPoiClicked_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnPoiClicked_Ljava_lang_String_Ljava_lang_String_);
			return cb_onPoiClicked_Ljava_lang_String_Ljava_lang_String_;
		}
#pragma warning restore 0169

		/// <summary>
		/// JNIEnv.GetString turns each Java string reference into a managed string without taking
		/// ownership of the reference.
		/// </summary>
		static void n_OnPoiClicked_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::DE.Velviren.Android.Lorriria.IPoiListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IPoiListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = global::Android.Runtime.JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnPoiClicked (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_onPoiClicked_Ljava_lang_String_Ljava_lang_String_;
		/// <summary>
		/// Managed strings cannot go into JNI directly, so each becomes a new local Java string
		/// reference; both are deleted after the call so repeated calls do not pile up local
		/// references in the current frame.
		/// </summary>
		public unsafe void OnPoiClicked (string p0, string p1)
		{
			if (id_onPoiClicked_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_onPoiClicked_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onPoiClicked", "(Ljava/lang/String;Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod  (Handle, id_onPoiClicked_Ljava_lang_String_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		static Delegate cb_showPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
#pragma warning disable 0169
		/// <summary>
		/// Lazily builds and caches the delegate through which Java reaches n_ShowPoiLayerResult.
		/// </summary>
		static Delegate GetShowPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_showPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_showPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_ShowPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_showPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}
#pragma warning restore 0169

		/// <summary>
		/// Converts the ApiError reference without owning it and forwards both values to
		/// ShowPoiLayerResult on the managed listener.
		/// </summary>
		static void n_ShowPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::DE.Velviren.Android.Lorriria.IPoiListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IPoiListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.ShowPoiLayerResult (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_showPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// Calls showPoiLayerResult on the wrapped Java object; like the other outgoing methods it
		/// needs class_ref, so it must not be called after Dispose.
		/// </summary>
		public unsafe void ShowPoiLayerResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_showPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_showPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "showPoiLayerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_showPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}

	}
}
