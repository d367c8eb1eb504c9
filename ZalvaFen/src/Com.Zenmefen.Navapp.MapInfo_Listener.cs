/*
 * Binds a Java callback interface through which a MapInfo result is delivered to .NET, and extends
 * ICallback. When Java passes .NET a listener object, IMapInfoListenerInvoker wraps it: it checks
 * the type, keeps a global reference to the object's class, and forwards OnMapInfo through a
 * cached JNI method ID. For listeners written in .NET, the runtime fetches a delegate through the
 * static handler. Its n_ method turns the MapInfo handle into an IMapInfo and calls the managed
 * OnMapInfo.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='MapInfo.Listener']"
	[Register ("com/zenmefen/navapp/MapInfo$Listener", "", "Com.Zenmefen.Navapp.IMapInfoListenerInvoker")]
	public interface IMapInfoListener : global::Com.Zenmefen.Navapp.Internals.ICallback {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='MapInfo.Listener']/method[@name='onMapInfo' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.MapInfo']]"
		[Register ("onMapInfo", "(Lcom/zenmefen/navapp/MapInfo;)V", "GetOnMapInfo_Lcom_zenmefen_navapp_MapInfo_Handler:Com.Zenmefen.Navapp.IMapInfoListenerInvoker, ZalvaFen")]
		void OnMapInfo (global::Com.Zenmefen.Navapp.IMapInfo? p0);
	}

	/// <summary>
	/// Wraps existing Java listener objects only; no Java callable wrapper is produced for it.
	/// </summary>
	[global::Android.Runtime.Register ("com/zenmefen/navapp/MapInfo$Listener", DoNotGenerateAcw=true)]
	internal class IMapInfoListenerInvoker : global::Java.Lang.Object, IMapInfoListener {

		/// <summary>
		/// These shared JNI members are looked up through the Java name
		/// "com/zenmefen/navapp/MapInfo$Listener", which must match the SDK.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/zenmefen/navapp/MapInfo$Listener", typeof (IMapInfoListenerInvoker));

		/// <summary>
		/// Validate checks incoming handles against this interface class reference.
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
		/// A global reference to the wrapped object's concrete class. It is created in the
		/// constructor and released and zeroed by Dispose.
		/// </summary>
		IntPtr class_ref;

		public static IMapInfoListener? GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IMapInfoListener> (handle, transfer);
		}

		/// <summary>
		/// A handle that does not implement the listener throws InvalidCastException here, before
		/// the base constructor runs.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.MapInfo.Listener"));
			return handle;
		}

		/// <summary>
		/// Zeroing after the delete means a repeated Dispose will not release the same global
		/// reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// The local class reference is promoted to a global one and then freed at once, so only
		/// the global reference remains.
		/// </summary>
		public IMapInfoListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			var lrefc = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
			class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (lrefc);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (lrefc);
		}

		static Delegate? cb_onMapInfo_Lcom_zenmefen_navapp_MapInfo_;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on IMapInfoListener.OnMapInfo names this method, so renaming it
		/// breaks the Java-to-.NET callback.
		/// </summary>
		static Delegate GetOnMapInfo_Lcom_zenmefen_navapp_MapInfo_Handler ()
		{
			if (cb_onMapInfo_Lcom_zenmefen_navapp_MapInfo_ == null)
				cb_onMapInfo_Lcom_zenmefen_navapp_MapInfo_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnMapInfo_Lcom_zenmefen_navapp_MapInfo_);
			return cb_onMapInfo_Lcom_zenmefen_navapp_MapInfo_;
		}

		/// <summary>
		/// This is the entry point Java reaches; all three pointers are borrowed from the calling
		/// JNI frame.
		/// </summary>
		static void n_OnMapInfo_Lcom_zenmefen_navapp_MapInfo_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IMapInfoListener? __this = global::Java.Lang.Object.GetObject<IMapInfoListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// DoNotTransfer leaves ownership of the MapInfo reference with Java.
			global::Com.Zenmefen.Navapp.IMapInfo? p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IMapInfo> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.OnMapInfo (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Looked up lazily against this instance's class_ref, then reused for every later
		/// OnMapInfo call on the same wrapper.
		/// </summary>
		IntPtr id_onMapInfo_Lcom_zenmefen_navapp_MapInfo_;
		public unsafe void OnMapInfo (global::Com.Zenmefen.Navapp.IMapInfo? p0)
		{
			if (id_onMapInfo_Lcom_zenmefen_navapp_MapInfo_ == IntPtr.Zero)
				id_onMapInfo_Lcom_zenmefen_navapp_MapInfo_ = JNIEnv.GetMethodID (class_ref, "onMapInfo", "(Lcom/zenmefen/navapp/MapInfo;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The map info object's handle is passed as the single argument that the descriptor
			// "(Lcom/zenmefen/navapp/MapInfo;)V" declares.
			JNIEnv.CallVoidMethod (Handle, id_onMapInfo_Lcom_zenmefen_navapp_MapInfo_, __args);
		}

	}
}
