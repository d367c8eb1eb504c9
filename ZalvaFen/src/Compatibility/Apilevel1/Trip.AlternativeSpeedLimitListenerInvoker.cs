/*
 * Lets managed code call a Java object that implements the nested speed-limit listener interface,
 * and lets Java calls on that interface reach a managed implementation. The constructor first
 * checks the handle against the interface class. It then pins the object's own class with a global
 * reference, which method lookup and ThresholdClass rely on until Dispose releases it. Outgoing
 * calls go through OnTripSpeedLimitResult, which resolves its method ID once per instance.
 * Incoming calls arrive through the cached delegate that wraps n_OnTripSpeedLimitResult and are
 * forwarded to the managed listener.
 */
#pragma warning disable 1591

using System;
using Android.Runtime;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1 {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Trip.AlternativeSpeedLimitListener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/Trip$AlternativeSpeedLimitListener", DoNotGenerateAcw=true)]
	internal class ITripAlternativeSpeedLimitListenerInvoker : global::Java.Lang.Object, ITripAlternativeSpeedLimitListener {
		/// <summary>
		/// Class reference of the listener interface itself, owned by _members. Validate tests
		/// handles against it, whereas class_ref holds the concrete class of one wrapped object.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/zenmefen/navapp/compatibility/apilevel1/Trip$AlternativeSpeedLimitListener", typeof (ITripAlternativeSpeedLimitListenerInvoker));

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
		/// Global reference to the wrapped object's runtime class, set in the constructor and
		/// zeroed in Dispose. Method IDs are looked up against it, so it has to stay alive for as
		/// long as OnTripSpeedLimitResult may be called.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Hides the inherited GetObject so the peer comes back typed as the interface; transfer
		/// decides whether the wrapper takes over the caller's JNI reference.
		/// </summary>
		public static new ITripAlternativeSpeedLimitListener GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<ITripAlternativeSpeedLimitListener> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base-constructor call, so a handle of the wrong Java type is rejected
		/// with InvalidCastException, naming its actual class, before any wrapper owns it.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.compatibility.apilevel1.Trip.AlternativeSpeedLimitListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing the field after the delete makes a second Dispose skip DeleteGlobalRef
			// instead of freeing the same reference twice.
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ITripAlternativeSpeedLimitListenerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame. It is promoted to a global reference for the wrapper's lifetime, and the
			// local one is freed at once.
			IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
			this.class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Static, so one delegate serves every instance. The method ID beside it is per instance
		/// because each wrapped object's concrete class can differ.
		/// </summary>
		static Delegate cb_onTripSpeedLimitResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_SpeedLimitResult_;
		IntPtr id_onTripSpeedLimitResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_SpeedLimitResult_;
		/// <summary>
		/// Builds the native-callable delegate on the first request and returns the same one
		/// afterwards. The PPL_V shape takes the JNI environment, the receiver and one object
		/// argument, and returns nothing.
		/// </summary>
		static Delegate GetOnTripSpeedLimitResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_SpeedLimitResult_Handler ()
		{
			if (cb_onTripSpeedLimitResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_SpeedLimitResult_ == null)
				cb_onTripSpeedLimitResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_SpeedLimitResult_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnTripSpeedLimitResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_SpeedLimitResult_);
			return cb_onTripSpeedLimitResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_SpeedLimitResult_;
		}

		/// <summary>
		/// Maps the Java receiver and argument to their managed peers with DoNotTransfer, because
		/// those JNI references still belong to the caller. It then dispatches through the
		/// interface so that the managed implementation runs.
		/// </summary>
		static void n_OnTripSpeedLimitResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_SpeedLimitResult_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripAlternativeSpeedLimitListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripAlternativeSpeedLimitListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripSpeedLimitResult? p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripSpeedLimitResult> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.OnTripSpeedLimitResult (p0!);
		}

		public unsafe void OnTripSpeedLimitResult (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripSpeedLimitResult p0)
		{
			// The first call resolves the method by name and JNI signature on class_ref and caches
			// the ID; later calls skip the lookup.
			if (id_onTripSpeedLimitResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_SpeedLimitResult_ == IntPtr.Zero)
				id_onTripSpeedLimitResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_SpeedLimitResult_ = JNIEnv.GetMethodID (class_ref, "onTripSpeedLimitResult", "(Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$SpeedLimitResult;)V");
			JValue* __args = stackalloc JValue [1];
			// A null argument reaches Java as a null reference (IntPtr.Zero). Otherwise the peer's
			// handle is passed, which requires p0 to be a Java.Lang.Object.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_onTripSpeedLimitResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_SpeedLimitResult_, __args);
		}

	}
}
