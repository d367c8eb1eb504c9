/*
 * Wraps a Java object that implements the trip listener interface so managed code can call its
 * onTripActive, and routes Java-side calls of that method to a managed ITripListener. Construction
 * validates the handle, then keeps a global reference to the object's concrete class. That class
 * serves both as ThresholdClass and as the class against which the method ID is resolved lazily on
 * the first call. Dispose has to run to release that global reference; it then hands off to the
 * base wrapper.
 */
#pragma warning disable 1591

using System;
using Android.Runtime;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1 {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Trip.Listener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/Trip$Listener", DoNotGenerateAcw=true)]
	internal class ITripListenerInvoker : global::Java.Lang.Object, ITripListener {
		/// <summary>
		/// Handle of the interface class from _members, used only to type-check incoming handles in
		/// Validate.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/zenmefen/navapp/compatibility/apilevel1/Trip$Listener", typeof (ITripListenerInvoker));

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
		/// Concrete class of this particular wrapped object, not the interface. It is filled by the
		/// constructor and cleared by Dispose.
		/// </summary>
		IntPtr class_ref;

		public static new ITripListener GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<ITripListener> (handle, transfer);
		}

		/// <summary>
		/// Throws InvalidCastException, naming the object's real Java class, when the handle does
		/// not implement the listener interface; otherwise it returns the handle unchanged for the
		/// base constructor.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.compatibility.apilevel1.Trip.Listener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Clearing the field after the release keeps repeated Dispose calls from deleting the
			// same global reference again.
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ITripListenerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local class reference would die with the current JNI frame, so a global copy is
			// kept and the local one is deleted immediately.
			IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
			this.class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// The delegate is shared by all instances and created once. The method ID is per instance,
		/// since it is resolved on this object's own class.
		/// </summary>
		static Delegate cb_onTripActive_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_;
		IntPtr id_onTripActive_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_;
		static Delegate GetOnTripActive_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_Handler ()
		{
			if (cb_onTripActive_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_ == null)
				cb_onTripActive_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnTripActive_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_);
			return cb_onTripActive_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_;
		}

		/// <summary>
		/// Entry point for Java calls. Neither handle's ownership is taken (DoNotTransfer), and the
		/// Java Trip is turned into its ITrip peer before the managed OnTripActive is invoked.
		/// </summary>
		static void n_OnTripActive_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITrip? p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITrip> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.OnTripActive (p0!);
		}

		public unsafe void OnTripActive (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITrip p0)
		{
			// Looks up onTripActive with signature (Trip)V only when no ID is cached yet, so each
			// instance performs at most one lookup.
			if (id_onTripActive_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_ == IntPtr.Zero)
				id_onTripActive_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_ = JNIEnv.GetMethodID (class_ref, "onTripActive", "(Lcom/zenmefen/navapp/compatibility/apilevel1/Trip;)V");
			JValue* __args = stackalloc JValue [1];
			// The trip is passed by its Java handle, or as a null reference when p0 is null.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_onTripActive_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_, __args);
		}

	}
}
