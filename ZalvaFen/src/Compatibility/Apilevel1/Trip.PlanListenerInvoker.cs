/*
 * Bridges the two-argument trip-plan callback between managed code and a Java object that
 * implements the nested plan listener interface. A validated handle gets a global reference to its
 * concrete class. OnTripPlanResult resolves its method ID against that class on the first call and
 * packs both arguments as JNI references. In the other direction, a statically cached delegate
 * around n_OnTripPlanResult turns a Java trip and a TripPlanResult enum value into managed peers
 * and calls the managed listener. The global class reference lives until Dispose deletes it.
 */
#pragma warning disable 1591

using System;
using Android.Runtime;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1 {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Trip.PlanListener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/Trip$PlanListener", DoNotGenerateAcw=true)]
	internal class ITripPlanListenerInvoker : global::Java.Lang.Object, ITripPlanListener {
		/// <summary>
		/// Interface class handle held by _members; only Validate uses it.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/zenmefen/navapp/compatibility/apilevel1/Trip$PlanListener", typeof (ITripPlanListenerInvoker));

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
		/// Global reference to the wrapped object's own class. It backs ThresholdClass and the
		/// method-ID lookup, and is released and zeroed in Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed peer for handle typed as ITripPlanListener. It hides the base
		/// GetObject, and transfer controls whether the caller's JNI reference is consumed.
		/// </summary>
		public static new ITripPlanListener GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<ITripPlanListener> (handle, transfer);
		}

		/// <summary>
		/// Evaluated before the base constructor stores the handle, so a non-listener object fails
		/// with InvalidCastException carrying its actual class name, and no wrapper is built.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.compatibility.apilevel1.Trip.PlanListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Only a non-zero reference is deleted, and the field is reset, so disposing twice is
			// harmless.
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ITripPlanListenerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Promotes the frame-local class reference to a global one and drops the local one,
			// keeping class_ref usable across later calls.
			IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
			this.class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// One delegate for all instances; the method ID is kept per instance because the class it
		/// is resolved on varies with the wrapped object.
		/// </summary>
		static Delegate cb_onTripPlanResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_PlanResult_;
		IntPtr id_onTripPlanResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_PlanResult_;
		/// <summary>
		/// Lazily wraps n_OnTripPlanResult in a native-callable delegate. PPLL_V means JNI
		/// environment, receiver, two object arguments and a void return.
		/// </summary>
		static Delegate GetOnTripPlanResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_PlanResult_Handler ()
		{
			if (cb_onTripPlanResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_PlanResult_ == null)
				cb_onTripPlanResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_PlanResult_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnTripPlanResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_PlanResult_);
			return cb_onTripPlanResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_PlanResult_;
		}

		/// <summary>
		/// Java invokes this with borrowed references, so every lookup uses DoNotTransfer. The
		/// receiver becomes the managed listener, p0 becomes its ITrip peer and p1 becomes the
		/// TripPlanResult wrapper, before both are forwarded.
		/// </summary>
		static void n_OnTripPlanResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_PlanResult_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripPlanListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripPlanListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITrip? p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITrip> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The enum argument is wrapped the same way as the trip; the null-forgiving operator
			// only affects compile-time null checks, so a null handle from Java would still yield
			// null.
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult p1 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult> (native_p1, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.OnTripPlanResult (p0!, p1);
		}

		public unsafe void OnTripPlanResult (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITrip p0, global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult p1)
		{
			// Resolves onTripPlanResult with the (Trip, Trip$PlanResult)V signature on the first
			// call only.
			if (id_onTripPlanResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_PlanResult_ == IntPtr.Zero)
				id_onTripPlanResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_PlanResult_ = JNIEnv.GetMethodID (class_ref, "onTripPlanResult", "(Lcom/zenmefen/navapp/compatibility/apilevel1/Trip;Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult;)V");
			// Two slots, in the Java parameter order: the trip first, then the plan result. Each
			// null argument is sent as IntPtr.Zero, which Java receives as null.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_onTripPlanResult_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_Lcom_zenmefen_navapp_compatibility_apilevel1_Trip_PlanResult_, __args);
		}

	}
}
