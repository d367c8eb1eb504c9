/*
 * Binds a Java callback interface that reports the outcome of a display-location request to .NET,
 * and extends ICallback. ILocationManagerDisplayLocationListenerInvoker wraps a Java object that
 * implements the callback, so .NET code can call OnDisplayLocationResult on it through JNI. The
 * static handler and its n_ method serve the reverse direction. Java then calls a .NET
 * implementation, and the result handle is turned into a LocationManagerDisplayLocationResult
 * before the managed method runs. Construction checks the handle's type and keeps a global class
 * reference, which Dispose releases.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='LocationManager.DisplayLocationListener']"
	[Register ("com/zenmefen/navapp/LocationManager$DisplayLocationListener", "", "Com.Zenmefen.Navapp.ILocationManagerDisplayLocationListenerInvoker")]
	public interface ILocationManagerDisplayLocationListener : global::Com.Zenmefen.Navapp.Internals.ICallback {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='LocationManager.DisplayLocationListener']/method[@name='onDisplayLocationResult' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.LocationManager.DisplayLocationResult']]"
		[Register ("onDisplayLocationResult", "(Lcom/zenmefen/navapp/LocationManager$DisplayLocationResult;)V", "GetOnDisplayLocationResult_Lcom_zenmefen_navapp_LocationManager_DisplayLocationResult_Handler:Com.Zenmefen.Navapp.ILocationManagerDisplayLocationListenerInvoker, ZalvaFen")]
		void OnDisplayLocationResult (global::Com.Zenmefen.Navapp.LocationManagerDisplayLocationResult p0);
	}

	/// <summary>
	/// No Java wrapper is produced for this type; it exists only to wrap Java objects that
	/// implement the listener.
	/// </summary>
	[global::Android.Runtime.Register ("com/zenmefen/navapp/LocationManager$DisplayLocationListener", DoNotGenerateAcw=true)]
	internal class ILocationManagerDisplayLocationListenerInvoker : global::Java.Lang.Object, ILocationManagerDisplayLocationListener {

		/// <summary>
		/// One shared set of JNI members per type, found through the Java name
		/// "com/zenmefen/navapp/LocationManager$DisplayLocationListener". The name must match the
		/// Java SDK exactly, or lookups fail at run time.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/zenmefen/navapp/LocationManager$DisplayLocationListener", typeof (ILocationManagerDisplayLocationListenerInvoker));

		/// <summary>
		/// Validate uses this interface class to check that a handle really implements the
		/// listener.
		/// </summary>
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

		/// <summary>
		/// A global reference to the wrapped object's concrete class. It is set once in the
		/// constructor and reset to zero when Dispose releases it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// The transfer value passes ownership of the JNI reference through unchanged.
		/// </summary>
		public static ILocationManagerDisplayLocationListener? GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<ILocationManagerDisplayLocationListener> (handle, transfer);
		}

		/// <summary>
		/// This runs before the base constructor, so a handle of the wrong type throws
		/// InvalidCastException and no wrapper is created.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.LocationManager.DisplayLocationListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// The class of the object is fetched as a local reference, kept as a global one, and the
		/// local copy is freed so it does not stay in the JNI frame.
		/// </summary>
		public ILocationManagerDisplayLocationListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			var lrefc = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
			class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (lrefc);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (lrefc);
		}

		static Delegate? cb_onDisplayLocationResult_Lcom_zenmefen_navapp_LocationManager_DisplayLocationResult_;
#pragma warning disable 0169
		/// <summary>
		/// The delegate is created on first request and then reused for every later registration.
		/// The Register attribute on the interface refers to this method by name.
		/// </summary>
		static Delegate GetOnDisplayLocationResult_Lcom_zenmefen_navapp_LocationManager_DisplayLocationResult_Handler ()
		{
			if (cb_onDisplayLocationResult_Lcom_zenmefen_navapp_LocationManager_DisplayLocationResult_ == null)
				cb_onDisplayLocationResult_Lcom_zenmefen_navapp_LocationManager_DisplayLocationResult_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnDisplayLocationResult_Lcom_zenmefen_navapp_LocationManager_DisplayLocationResult_);
			return cb_onDisplayLocationResult_Lcom_zenmefen_navapp_LocationManager_DisplayLocationResult_;
		}

		static void n_OnDisplayLocationResult_Lcom_zenmefen_navapp_LocationManager_DisplayLocationResult_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Both handles belong to the Java caller, so DoNotTransfer keeps them from being
			// released here.
			ILocationManagerDisplayLocationListener? __this = global::Java.Lang.Object.GetObject<ILocationManagerDisplayLocationListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The enum value comes back as the same wrapper type the enum file defines, so managed
			// code can compare it with LocationOk or LocationNotFound.
			global::Com.Zenmefen.Navapp.LocationManagerDisplayLocationResult? p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.LocationManagerDisplayLocationResult> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.OnDisplayLocationResult (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Zero until the first call, after which the ID looked up on this instance's class_ref is
		/// reused.
		/// </summary>
		IntPtr id_onDisplayLocationResult_Lcom_zenmefen_navapp_LocationManager_DisplayLocationResult_;
		public unsafe void OnDisplayLocationResult (global::Com.Zenmefen.Navapp.LocationManagerDisplayLocationResult? p0)
		{
			if (id_onDisplayLocationResult_Lcom_zenmefen_navapp_LocationManager_DisplayLocationResult_ == IntPtr.Zero)
				id_onDisplayLocationResult_Lcom_zenmefen_navapp_LocationManager_DisplayLocationResult_ = JNIEnv.GetMethodID (class_ref, "onDisplayLocationResult", "(Lcom/zenmefen/navapp/LocationManager$DisplayLocationResult;)V");
			// A single stack-allocated argument holds the enum object's handle for the duration of
			// the JNI call.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_onDisplayLocationResult_Lcom_zenmefen_navapp_LocationManager_DisplayLocationResult_, __args);
		}

	}
}
