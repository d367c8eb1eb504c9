/*
 * Exposes a Java location-manager interface to .NET and lets calls cross JNI in both directions.
 * When Java hands .NET an object of this interface, ILocationManagerInvoker wraps it. Its
 * constructor checks the handle and keeps a global reference to the object's class. Each method
 * looks up its JNI method ID on first use and then calls the Java method. When a .NET class
 * implements the interface, the runtime calls the static handler methods named in the Register
 * attributes. These hand back cached delegates whose n_ methods turn the raw JNI handles into
 * managed objects and call the .NET implementation.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='LocationManager']"
	[Register ("com/zenmefen/navapp/LocationManager", "", "Com.Zenmefen.Navapp.ILocationManagerInvoker")]
	public interface ILocationManager : global::Android.Runtime.IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='LocationManager']/method[@name='displayLocation' and count(parameter)=3 and parameter[1][@type='com.zenmefen.navapp.Routeable'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='com.zenmefen.navapp.LocationManager.DisplayLocationListener']]"
		[Register ("displayLocation", "(Lcom/zenmefen/navapp/Routeable;Ljava/lang/String;Lcom/zenmefen/navapp/LocationManager$DisplayLocationListener;)V", "GetDisplayLocation_Lcom_zenmefen_navapp_Routeable_Ljava_lang_String_Lcom_zenmefen_navapp_LocationManager_DisplayLocationListener_Handler:Com.Zenmefen.Navapp.ILocationManagerInvoker, ZalvaFen")]
		void DisplayLocation (global::Com.Zenmefen.Navapp.IRouteable? p0, string? p1, global::Com.Zenmefen.Navapp.ILocationManagerDisplayLocationListener? p2);

		/// <summary>
		/// The third Register argument names the handler method and the assembly, ZalvaFen,
		/// that the runtime loads when .NET implements this interface. It must stay in step with
		/// the invoker's method names.
		/// </summary>
		[Register ("getCurrentLocation", "(Lcom/zenmefen/navapp/Routeable$Listener;)V", "GetGetCurrentLocation_Lcom_zenmefen_navapp_Routeable_Listener_Handler:Com.Zenmefen.Navapp.ILocationManagerInvoker, ZalvaFen")]
		void GetCurrentLocation (global::Com.Zenmefen.Navapp.IRouteableListener? p0);

		/// <summary>
		/// GetMethodID finds Java methods by name plus descriptor when the call is made, so the
		/// descriptor string here and in the invoker must match the Java method exactly.
		/// </summary>
		[Register ("registerCurrentLocationListener", "(Lcom/zenmefen/navapp/Routeable$Listener;)V", "GetRegisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_Handler:Com.Zenmefen.Navapp.ILocationManagerInvoker, ZalvaFen")]
		void RegisterCurrentLocationListener (global::Com.Zenmefen.Navapp.IRouteableListener? p0);

		/// <summary>
		/// The shown code passes the listener straight through to Java, so any rule on removing a
		/// listener that was never registered lives in the Java object.
		/// </summary>
		[Register ("unregisterCurrentLocationListener", "(Lcom/zenmefen/navapp/Routeable$Listener;)V", "GetUnregisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_Handler:Com.Zenmefen.Navapp.ILocationManagerInvoker, ZalvaFen")]
		void UnregisterCurrentLocationListener (global::Com.Zenmefen.Navapp.IRouteableListener? p0);
	}

	/// <summary>
	/// DoNotGenerateAcw=true means no Java callable wrapper is produced for this class; it only
	/// wraps Java objects that already implement the interface.
	/// </summary>
	[global::Android.Runtime.Register ("com/zenmefen/navapp/LocationManager", DoNotGenerateAcw=true)]
	internal class ILocationManagerInvoker : global::Java.Lang.Object, ILocationManager {

		/// <summary>
		/// These static members are shared by all instances and looked up through the Java name
		/// "com/zenmefen/navapp/LocationManager".
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/zenmefen/navapp/LocationManager", typeof (ILocationManagerInvoker));

		/// <summary>
		/// This is the interface's own class reference, owned by _members. Validate uses it for the
		/// instance check; it is separate from the per-instance class_ref.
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
			// This returns the concrete class of the wrapped object, not the interface class, so
			// lookups resolve against what Java actually passed.
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			// This is the invoker type registered with _members.
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Holds a global reference to the wrapped object's runtime class. The constructor sets it,
		/// and it stays valid until Dispose releases it and resets it to zero.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// The transfer value says whether the caller keeps or hands over ownership of the JNI
		/// reference in handle.
		/// </summary>
		public static ILocationManager? GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<ILocationManager> (handle, transfer);
		}

		/// <summary>
		/// Validate runs inside the base(...) argument, so a handle of the wrong Java type is
		/// rejected before any peer object is built around it.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			// The error message reports the object's real Java class name, which helps when the
			// wrong listener or manager was passed.
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.LocationManager"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The zero check plus the reset on the next line make a second Dispose harmless
			// instead of deleting the same global reference twice.
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			// The class reference is released before base.Dispose lets go of the object's own
			// handle.
			base.Dispose (disposing);
		}

		public ILocationManagerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, which is only valid in the current JNI
			// frame. It is promoted to a global reference so later calls can use it, and the local
			// one is then freed.
			var lrefc = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
			class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (lrefc);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (lrefc);
		}

		/// <summary>
		/// Static cache for the Java-to-.NET delegate. It is shared by all instances and created on
		/// first request.
		/// </summary>
		static Delegate? cb_displayLocation_Lcom_zenmefen_navapp_Routeable_Ljava_lang_String_Lcom_zenmefen_navapp_LocationManager_DisplayLocationListener_;
#pragma warning disable 0169
		/// <summary>
		/// Renaming this method breaks the Register string on ILocationManager.DisplayLocation.
		/// </summary>
		static Delegate GetDisplayLocation_Lcom_zenmefen_navapp_Routeable_Ljava_lang_String_Lcom_zenmefen_navapp_LocationManager_DisplayLocationListener_Handler ()
		{
			if (cb_displayLocation_Lcom_zenmefen_navapp_Routeable_Ljava_lang_String_Lcom_zenmefen_navapp_LocationManager_DisplayLocationListener_ == null)
				cb_displayLocation_Lcom_zenmefen_navapp_Routeable_Ljava_lang_String_Lcom_zenmefen_navapp_LocationManager_DisplayLocationListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_V) n_DisplayLocation_Lcom_zenmefen_navapp_Routeable_Ljava_lang_String_Lcom_zenmefen_navapp_LocationManager_DisplayLocationListener_);
			return cb_displayLocation_Lcom_zenmefen_navapp_Routeable_Ljava_lang_String_Lcom_zenmefen_navapp_LocationManager_DisplayLocationListener_;
		}

		static void n_DisplayLocation_Lcom_zenmefen_navapp_Routeable_Ljava_lang_String_Lcom_zenmefen_navapp_LocationManager_DisplayLocationListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			// DoNotTransfer is used because the references belong to the Java caller of this
			// native method. Wrapping them must not take ownership or free them.
			ILocationManager? __this = global::Java.Lang.Object.GetObject<ILocationManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Zenmefen.Navapp.IRouteable? p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteable> (native_p0, JniHandleOwnership.DoNotTransfer);
			string? p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ILocationManagerDisplayLocationListener? p2 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ILocationManagerDisplayLocationListener> (native_p2, JniHandleOwnership.DoNotTransfer);
			// The call goes to the managed implementation found for native__this, so Java reaches
			// .NET code through this path.
			__this.DisplayLocation (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// An instance field caches the method ID because it is resolved against this instance's
		/// class_ref. Zero means not yet looked up.
		/// </summary>
		IntPtr id_displayLocation_Lcom_zenmefen_navapp_Routeable_Ljava_lang_String_Lcom_zenmefen_navapp_LocationManager_DisplayLocationListener_;
		public unsafe void DisplayLocation (global::Com.Zenmefen.Navapp.IRouteable? p0, string? p1, global::Com.Zenmefen.Navapp.ILocationManagerDisplayLocationListener? p2)
		{
			if (id_displayLocation_Lcom_zenmefen_navapp_Routeable_Ljava_lang_String_Lcom_zenmefen_navapp_LocationManager_DisplayLocationListener_ == IntPtr.Zero)
				id_displayLocation_Lcom_zenmefen_navapp_Routeable_Ljava_lang_String_Lcom_zenmefen_navapp_LocationManager_DisplayLocationListener_ = JNIEnv.GetMethodID (class_ref, "displayLocation", "(Lcom/zenmefen/navapp/Routeable;Ljava/lang/String;Lcom/zenmefen/navapp/LocationManager$DisplayLocationListener;)V");
			// The .NET string becomes a new Java string local reference. It is freed once the call
			// returns.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// The three JNI arguments live on the stack and are valid only for the duration of
			// CallVoidMethod.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			__args [2] = new JValue (p2);
			// Java receives p0 and p2 as the JNI handles of their wrappers, in the order the
			// descriptor lists them.
			JNIEnv.CallVoidMethod (Handle, id_displayLocation_Lcom_zenmefen_navapp_Routeable_Ljava_lang_String_Lcom_zenmefen_navapp_LocationManager_DisplayLocationListener_, __args);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Same delegate-caching scheme as DisplayLocation. It reuses the one-object marshal
		/// signature that the register and unregister paths also use.
		/// </summary>
		static Delegate? cb_getCurrentLocation_Lcom_zenmefen_navapp_Routeable_Listener_;
#pragma warning disable 0169
		static Delegate GetGetCurrentLocation_Lcom_zenmefen_navapp_Routeable_Listener_Handler ()
		{
			if (cb_getCurrentLocation_Lcom_zenmefen_navapp_Routeable_Listener_ == null)
				cb_getCurrentLocation_Lcom_zenmefen_navapp_Routeable_Listener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_GetCurrentLocation_Lcom_zenmefen_navapp_Routeable_Listener_);
			return cb_getCurrentLocation_Lcom_zenmefen_navapp_Routeable_Listener_;
		}

		static void n_GetCurrentLocation_Lcom_zenmefen_navapp_Routeable_Listener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			ILocationManager? __this = global::Java.Lang.Object.GetObject<ILocationManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The listener is converted without taking ownership, as in the other callbacks.
			global::Com.Zenmefen.Navapp.IRouteableListener? p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableListener> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.GetCurrentLocation (p0);
		}
#pragma warning restore 0169

		IntPtr id_getCurrentLocation_Lcom_zenmefen_navapp_Routeable_Listener_;
		/// <summary>
		/// Unlike DisplayLocation, there is only an object argument here, so no temporary Java
		/// string has to be freed.
		/// </summary>
		public unsafe void GetCurrentLocation (global::Com.Zenmefen.Navapp.IRouteableListener? p0)
		{
			if (id_getCurrentLocation_Lcom_zenmefen_navapp_Routeable_Listener_ == IntPtr.Zero)
				id_getCurrentLocation_Lcom_zenmefen_navapp_Routeable_Listener_ = JNIEnv.GetMethodID (class_ref, "getCurrentLocation", "(Lcom/zenmefen/navapp/Routeable$Listener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_getCurrentLocation_Lcom_zenmefen_navapp_Routeable_Listener_, __args);
		}

		static Delegate? cb_registerCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_;
#pragma warning disable 0169
		static Delegate GetRegisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_Handler ()
		{
			if (cb_registerCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_ == null)
				cb_registerCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_RegisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_);
			return cb_registerCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_;
		}

		static void n_RegisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			ILocationManager? __this = global::Java.Lang.Object.GetObject<ILocationManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Zenmefen.Navapp.IRouteableListener? p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableListener> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.RegisterCurrentLocationListener (p0);
		}
#pragma warning restore 0169

		IntPtr id_registerCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_;
		/// <summary>
		/// The listener's handle is passed as is. Registering the same listener twice is left to
		/// the Java object.
		/// </summary>
		public unsafe void RegisterCurrentLocationListener (global::Com.Zenmefen.Navapp.IRouteableListener? p0)
		{
			if (id_registerCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_ == IntPtr.Zero)
				id_registerCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_ = JNIEnv.GetMethodID (class_ref, "registerCurrentLocationListener", "(Lcom/zenmefen/navapp/Routeable$Listener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_registerCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_, __args);
		}

		static Delegate? cb_unregisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_;
#pragma warning disable 0169
		static Delegate GetUnregisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_Handler ()
		{
			if (cb_unregisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_ == null)
				cb_unregisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_UnregisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_);
			return cb_unregisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_;
		}

		static void n_UnregisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			ILocationManager? __this = global::Java.Lang.Object.GetObject<ILocationManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Zenmefen.Navapp.IRouteableListener? p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableListener> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.UnregisterCurrentLocationListener (p0);
		}
#pragma warning restore 0169

		IntPtr id_unregisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_;
		/// <summary>
		/// Mirrors RegisterCurrentLocationListener. It does its own lazy method-ID lookup against
		/// this instance's class_ref.
		/// </summary>
		public unsafe void UnregisterCurrentLocationListener (global::Com.Zenmefen.Navapp.IRouteableListener? p0)
		{
			if (id_unregisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_ == IntPtr.Zero)
				id_unregisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_ = JNIEnv.GetMethodID (class_ref, "unregisterCurrentLocationListener", "(Lcom/zenmefen/navapp/Routeable$Listener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_unregisterCurrentLocationListener_Lcom_zenmefen_navapp_Routeable_Listener_, __args);
		}

	}
}
