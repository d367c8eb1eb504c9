/*
 * Bridges a Java listener interface into .NET. Its five callbacks each take an int and an
 * ApiError. IMapviewerListener is the managed contract, and its Register attributes tie each
 * method to its JNI name, signature and handler factory. IMapviewerListenerInvoker wraps a Java
 * object that implements the interface: managed calls on it go out through JNI, and its static n_
 * methods carry Java calls into a managed implementation. IMapviewerListenerImplementor works the
 * other way round: it is a Java-visible object that turns each callback into an EventHandler call,
 * using the matching EventArgs class and a fixed sender. The invoker owns a global class reference
 * from construction until Dispose, and it caches method IDs and native delegates the first time
 * each is needed.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria {

	// Metadata.xml XPath interface reference: path="/api/package[@name='de.velviren.android.lorriria']/interface[@name='MapviewerListener']"
	[Register ("de/velviren/android/lorriria/MapviewerListener", "", "DE.Velviren.Android.Lorriria.IMapviewerListenerInvoker")]
	public partial interface IMapviewerListener : IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/interface[@name='MapviewerListener']/method[@name='hideLayerResult' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='de.velviren.android.lorriria.enums.ApiError']]"
		[Register ("hideLayerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetHideLayerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IMapviewerListenerInvoker, LORRIRIABinding_XForms")]
		void HideLayerResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/interface[@name='MapviewerListener']/method[@name='setCenterPointResult' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='de.velviren.android.lorriria.enums.ApiError']]"
		[Register ("setCenterPointResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetCenterPointResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IMapviewerListenerInvoker, LORRIRIABinding_XForms")]
		void SetCenterPointResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/interface[@name='MapviewerListener']/method[@name='setDayNightModeResult' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='de.velviren.android.lorriria.enums.ApiError']]"
		[Register ("setDayNightModeResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetDayNightModeResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IMapviewerListenerInvoker, LORRIRIABinding_XForms")]
		void SetDayNightModeResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/interface[@name='MapviewerListener']/method[@name='setViewingHeightResult' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='de.velviren.android.lorriria.enums.ApiError']]"
		[Register ("setViewingHeightResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetViewingHeightResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IMapviewerListenerInvoker, LORRIRIABinding_XForms")]
		void SetViewingHeightResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/interface[@name='MapviewerListener']/method[@name='showDynamicLayerResult' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='de.velviren.android.lorriria.enums.ApiError']]"
		[Register ("showDynamicLayerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetShowDynamicLayerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IMapviewerListenerInvoker, LORRIRIABinding_XForms")]
		void ShowDynamicLayerResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);
		
	}
	
	// Metadata.xml XPath interface reference: path="/api/package[@name='de.velviren.android.lorriria']/interface[@name='MapviewerListener']"
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/MapviewerListener", DoNotGenerateAcw=true)]
	internal class IMapviewerListenerInvoker : global::Java.Lang.Object, IMapviewerListener {
		
		/// <summary>
		/// Class handle held by the shared _members, not by an instance. Validate needs it because
		/// Validate is static and runs before this instance's class_ref exists.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}
		
		/// <summary>
		/// Returns the single shared _members, so Java.Interop member lookups for every instance
		/// resolve against the MapviewerListener type.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns the wrapped object's runtime class rather than the interface class. This can be
		/// any concrete Java class that implements the interface.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// The managed type recorded in _members when it was constructed, which is
		/// IMapviewerListenerInvoker.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}
		/// <summary>
		/// Global reference owned by this instance. The constructor sets it, and Dispose deletes it
		/// and resets it to zero. The method-ID lookups below resolve against it.
		/// </summary>
		IntPtr class_ref;
		
		/// <summary>
		/// Maps a raw Java handle to its IMapviewerListener peer through
		/// Java.Lang.Object.GetObject. The transfer value states whether the caller's reference is
		/// consumed or left with the caller.
		/// </summary>
		public static IMapviewerListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.IMapviewerListener> (handle, transfer);
		}
		
		/// <summary>
		/// Runs inside the base-constructor call, so a handle to an object that does not implement
		/// the Java interface is rejected before any wrapper state exists. The exception message
		/// names the object's actual Java class and the expected interface.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "de.velviren.android.lorriria.MapviewerListener"));
			return handle;
		}
		
		/// <summary>
		/// Releases this instance's own global class reference first, then lets the base class
		/// release the object handle. The zero check and reset keep a second Dispose from deleting
		/// the same reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}
		
		/// <summary>
		/// GetObjectClass returns a local reference, which is valid only within the current JNI
		/// frame. Promoting it to a global reference keeps class_ref usable in later calls. The
		/// local reference is then deleted so it does not occupy the local reference table.
		/// </summary>
		public IMapviewerListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}
		
		/// <summary>
		/// Shared by all instances. It pairs the Java interface name with this managed type for
		/// member and class lookups.
		/// </summary>
		private static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/MapviewerListener", typeof (IMapviewerListenerInvoker));
		
		
		/// <summary>
		/// Delegate for the hideLayerResult native callback. It is built on the first request and
		/// reused afterwards.
		/// </summary>
		static Delegate cb_hideLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
#pragma warning disable 0169
		/// <summary>
		/// This is the handler named in the Register attribute of
		/// IMapviewerListener.HideLayerResult, and it is requested when a managed implementation's
		/// native methods are registered. The cast fixes the native shape as two pointers, an int
		/// and a pointer, returning void. JNINativeWrapper.CreateDelegate wraps the method for
		/// calls arriving from Java. Every later request returns the same cached delegate.
		/// </summary>
		static Delegate GetHideLayerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_hideLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_hideLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_HideLayerResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_hideLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}
		
		/// <summary>
		/// Entry point for Java calling hideLayerResult on a managed implementation. Both handles
		/// are looked up with DoNotTransfer because the references belong to the JNI caller, not to
		/// this method. The int argument passes through unchanged.
		/// </summary>
		static void n_HideLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			DE.Velviren.Android.Lorriria.IMapviewerListener __this = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.IMapviewerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.HideLayerResult (p0, p1);
		}
#pragma warning restore 0169
		
		/// <summary>
		/// JNI method ID, zero until the first HideLayerResult call looks it up.
		/// </summary>
		IntPtr id_hideLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// Looks up the method ID once against class_ref, the runtime class, and then reuses it.
		/// The two arguments go into a stack-allocated JValue array in signature order, int first
		/// and then the ApiError object, whose JValue carries its Java handle. The call returns
		/// nothing.
		/// </summary>
		public unsafe void HideLayerResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_hideLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_hideLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "hideLayerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_hideLayerResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}
		
		/// <summary>
		/// Cached delegate for setCenterPointResult. It follows the same create-once pattern as the
		/// hideLayerResult delegate.
		/// </summary>
		static Delegate cb_setCenterPointResult_ILde_velviren_android_lorriria_enums_ApiError_;
#pragma warning disable 0169
		/// <summary>
		/// Handler factory named by the Register attribute of SetCenterPointResult. It builds the
		/// delegate with the same native shape and returns the cached instance on later requests.
		/// </summary>
		static Delegate GetSetCenterPointResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_setCenterPointResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_setCenterPointResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_SetCenterPointResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_setCenterPointResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}
		
		/// <summary>
		/// Java-to-managed path for setCenterPointResult. The handles are borrowed with
		/// DoNotTransfer and the call is forwarded to the managed implementation.
		/// </summary>
		static void n_SetCenterPointResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			DE.Velviren.Android.Lorriria.IMapviewerListener __this = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.IMapviewerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetCenterPointResult (p0, p1);
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Method ID cache for setCenterPointResult, resolved on first use.
		/// </summary>
		IntPtr id_setCenterPointResult_ILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// Forwards to the Java object's setCenterPointResult, passing the int and the ApiError in
		/// signature order through a two-slot stack array.
		/// </summary>
		public unsafe void SetCenterPointResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_setCenterPointResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_setCenterPointResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "setCenterPointResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setCenterPointResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}
		
		/// <summary>
		/// Cached delegate for setDayNightModeResult, created on the first handler request.
		/// </summary>
		static Delegate cb_setDayNightModeResult_ILde_velviren_android_lorriria_enums_ApiError_;
#pragma warning disable 0169
		/// <summary>
		/// Handler factory referenced by the Register attribute of SetDayNightModeResult. It reuses
		/// one delegate across requests.
		/// </summary>
		static Delegate GetSetDayNightModeResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_setDayNightModeResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_setDayNightModeResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_SetDayNightModeResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_setDayNightModeResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}
		
		/// <summary>
		/// Converts the borrowed JNI handles to managed objects and calls SetDayNightModeResult on
		/// the managed implementation.
		/// </summary>
		static void n_SetDayNightModeResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			DE.Velviren.Android.Lorriria.IMapviewerListener __this = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.IMapviewerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetDayNightModeResult (p0, p1);
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Method ID for setDayNightModeResult, zero until the first call fills it.
		/// </summary>
		IntPtr id_setDayNightModeResult_ILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// Same call path as the other result methods, aimed at setDayNightModeResult on the
		/// wrapped Java object.
		/// </summary>
		public unsafe void SetDayNightModeResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_setDayNightModeResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_setDayNightModeResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "setDayNightModeResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setDayNightModeResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}
		
		/// <summary>
		/// Cached delegate for setViewingHeightResult.
		/// </summary>
		static Delegate cb_setViewingHeightResult_ILde_velviren_android_lorriria_enums_ApiError_;
#pragma warning disable 0169
		/// <summary>
		/// Handler factory for SetViewingHeightResult's native registration. It creates the
		/// delegate once and returns it thereafter.
		/// </summary>
		static Delegate GetSetViewingHeightResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_setViewingHeightResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_setViewingHeightResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_SetViewingHeightResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_setViewingHeightResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}
		
		/// <summary>
		/// Dispatches a Java setViewingHeightResult call to the managed implementation after
		/// borrowing both handles.
		/// </summary>
		static void n_SetViewingHeightResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			DE.Velviren.Android.Lorriria.IMapviewerListener __this = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.IMapviewerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetViewingHeightResult (p0, p1);
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Method ID for setViewingHeightResult, looked up lazily.
		/// </summary>
		IntPtr id_setViewingHeightResult_ILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// Invokes setViewingHeightResult on the Java object with the int and the ApiError handle,
		/// in that order.
		/// </summary>
		public unsafe void SetViewingHeightResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_setViewingHeightResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_setViewingHeightResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "setViewingHeightResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setViewingHeightResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}
		
		/// <summary>
		/// Cached delegate for showDynamicLayerResult.
		/// </summary>
		static Delegate cb_showDynamicLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
#pragma warning disable 0169
		/// <summary>
		/// Handler factory for ShowDynamicLayerResult. It returns the same delegate after the first
		/// request.
		/// </summary>
		static Delegate GetShowDynamicLayerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_showDynamicLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_showDynamicLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_ShowDynamicLayerResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_showDynamicLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}
		
		/// <summary>
		/// Dispatches a Java showDynamicLayerResult call to the managed implementation, with both
		/// references left owned by the caller.
		/// </summary>
		static void n_ShowDynamicLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			DE.Velviren.Android.Lorriria.IMapviewerListener __this = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.IMapviewerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.ShowDynamicLayerResult (p0, p1);
		}
#pragma warning restore 0169
		
		/// <summary>
		/// Method ID for showDynamicLayerResult, resolved on the first call.
		/// </summary>
		IntPtr id_showDynamicLayerResult_ILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// Invokes showDynamicLayerResult on the wrapped Java object through the cached method ID
		/// and a two-slot argument array.
		/// </summary>
		public unsafe void ShowDynamicLayerResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_showDynamicLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_showDynamicLayerResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "showDynamicLayerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_showDynamicLayerResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}

	}

	public partial class HideLayerResultEventArgs : global::System.EventArgs {
		
		/// <summary>
		/// Holds the two hideLayerResult arguments exactly as received. Both are read-only after
		/// construction.
		/// </summary>
		public HideLayerResultEventArgs (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		int p0;
		public int P0 {
			get { return p0; }
		}

		DE.Velviren.Android.Lorriria.Enums.ApiError p1;
		public DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
			get { return p1; }
		}
	}
	
	public partial class SetCenterPointResultEventArgs : global::System.EventArgs {
		
		/// <summary>
		/// Holds the setCenterPointResult arguments unchanged for event subscribers.
		/// </summary>
		public SetCenterPointResultEventArgs (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		int p0;
		public int P0 {
			get { return p0; }
		}

		DE.Velviren.Android.Lorriria.Enums.ApiError p1;
		public DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
			get { return p1; }
		}
	}
	
	public partial class SetDayNightModeResultEventArgs : global::System.EventArgs {
		
		/// <summary>
		/// Holds the setDayNightModeResult arguments unchanged for event subscribers.
		/// </summary>
		public SetDayNightModeResultEventArgs (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		int p0;
		public int P0 {
			get { return p0; }
		}

		DE.Velviren.Android.Lorriria.Enums.ApiError p1;
		public DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
			get { return p1; }
		}
	}
	
	public partial class SetViewingHeightResultEventArgs : global::System.EventArgs {
		
		/// <summary>
		/// Holds the setViewingHeightResult arguments unchanged for event subscribers.
		/// </summary>
		public SetViewingHeightResultEventArgs (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		int p0;
		public int P0 {
			get { return p0; }
		}

		DE.Velviren.Android.Lorriria.Enums.ApiError p1;
		public DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
			get { return p1; }
		}
	}
	
	public partial class ShowDynamicLayerResultEventArgs : global::System.EventArgs {
		
		/// <summary>
		/// Holds the showDynamicLayerResult arguments unchanged for event subscribers.
		/// </summary>
		public ShowDynamicLayerResultEventArgs (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		int p0;
		public int P0 {
			get { return p0; }
		}

		DE.Velviren.Android.Lorriria.Enums.ApiError p1;
		public DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
			get { return p1; }
		}
	}
	
	[global::Android.Runtime.Register ("mono/de/velviren/android/lorriria/MapviewerListenerImplementor")]
	internal sealed partial class IMapviewerListenerImplementor : global::Java.Lang.Object, IMapviewerListener {
		/// <summary>
		/// Object passed as the sender to every handler. It is fixed when the implementor is
		/// created.
		/// </summary>
		object sender;
		
		/// <summary>
		/// Creates the Java peer in two steps. StartCreateInstance allocates the Java object, and
		/// the base constructor takes over that local reference. FinishCreateInstance then runs the
		/// no-argument Java constructor, after the handle is already bound to this managed
		/// instance.
		/// </summary>
		public IMapviewerListenerImplementor (object sender) : 
				base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/de/velviren/android/lorriria/MapviewerListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}
		
#pragma warning disable 0169
		/// <summary>
		/// Multicast handler for hideLayerResult. Null means no subscriber, and the callback then
		/// does nothing.
		/// </summary>
		public EventHandler<HideLayerResultEventArgs> HideLayerResultHandler;
#pragma warning restore 0169
		
		/// <summary>
		/// Copies the field into a local before the null check, so an unsubscribe between the check
		/// and the call cannot lead to invoking null. Each callback creates a new EventArgs
		/// instance.
		/// </summary>
		public void HideLayerResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = HideLayerResultHandler;
			if (__h != null)
				__h (sender, new HideLayerResultEventArgs (p0, p1));
		}
		
#pragma warning disable 0169
		/// <summary>
		/// Subscribers for setCenterPointResult. Null means the callback is ignored.
		/// </summary>
		public EventHandler<SetCenterPointResultEventArgs> SetCenterPointResultHandler;
#pragma warning restore 0169
		
		/// <summary>
		/// Raises SetCenterPointResultHandler from a local copy, passing the stored sender and
		/// fresh args.
		/// </summary>
		public void SetCenterPointResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = SetCenterPointResultHandler;
			if (__h != null)
				__h (sender, new SetCenterPointResultEventArgs (p0, p1));
		}
		
#pragma warning disable 0169
		/// <summary>
		/// Subscribers for setDayNightModeResult. Null means the callback is ignored.
		/// </summary>
		public EventHandler<SetDayNightModeResultEventArgs> SetDayNightModeResultHandler;
#pragma warning restore 0169
		
		/// <summary>
		/// Raises SetDayNightModeResultHandler from a local copy, passing the stored sender.
		/// </summary>
		public void SetDayNightModeResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = SetDayNightModeResultHandler;
			if (__h != null)
				__h (sender, new SetDayNightModeResultEventArgs (p0, p1));
		}
		
#pragma warning disable 0169
		/// <summary>
		/// Subscribers for setViewingHeightResult. Null means the callback is ignored.
		/// </summary>
		public EventHandler<SetViewingHeightResultEventArgs> SetViewingHeightResultHandler;
#pragma warning restore 0169
		
		/// <summary>
		/// Raises SetViewingHeightResultHandler from a local copy, passing the stored sender.
		/// </summary>
		public void SetViewingHeightResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = SetViewingHeightResultHandler;
			if (__h != null)
				__h (sender, new SetViewingHeightResultEventArgs (p0, p1));
		}
		
#pragma warning disable 0169
		/// <summary>
		/// Subscribers for showDynamicLayerResult. Null means the callback is ignored.
		/// </summary>
		public EventHandler<ShowDynamicLayerResultEventArgs> ShowDynamicLayerResultHandler;
#pragma warning restore 0169
		
		/// <summary>
		/// Raises ShowDynamicLayerResultHandler from a local copy, passing the stored sender.
		/// </summary>
		public void ShowDynamicLayerResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = ShowDynamicLayerResultHandler;
			if (__h != null)
				__h (sender, new ShowDynamicLayerResultEventArgs (p0, p1));
		}
		
		/// <summary>
		/// True only when all five handler fields are null. For example, if only
		/// SetCenterPointResultHandler had a subscriber and that subscriber is removed, this
		/// returns true. If any one field still holds a handler, it returns false.
		/// </summary>
		internal static bool __IsEmpty (IMapviewerListenerImplementor value)
		{
			return value.HideLayerResultHandler == null && value.SetCenterPointResultHandler == null && value.SetDayNightModeResultHandler == null && value.SetViewingHeightResultHandler == null && value.ShowDynamicLayerResultHandler == null;
		}
	}
}
