/*
 * Wraps a Java object that implements the com.zenmefen.navapp Debug interface, so C# code can call
 * its six methods: set or clear the current location, register or unregister an instruction
 * listener, and start or stop a trip demo. The constructor checks the handle against the
 * interface, then keeps a global reference to the object's concrete runtime class, and the
 * outbound methods look up their JNI method IDs against that class and cache them per instance.
 * Each method has a static n_ handler that works the other way round, turning raw handles from
 * Java into managed peers and calling the IDebug implementation. Dispose releases the class
 * reference before base disposal.
 */
using System;
using Android.Runtime;
using Android.Content;
using Java.Interop;

namespace Com.Zenmefen.Navapp
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Debug']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/Debug", DoNotGenerateAcw = true)]
	internal class IDebugInvoker : global::Java.Lang.Object, global::Com.Zenmefen.Navapp.IDebug {
		/// <summary>
		/// Handle of the Java interface class from _members, used only by Validate for the
		/// instance-of check.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// The shared table is bound to the invoker type, so the runtime resolves peers of this
			// interface through this class.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// Returns the per-instance concrete class, not the interface, so the base class sees
			// the object's real Java type.
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference to the wrapped object's runtime class; it is set in the constructor and
		/// stays nonzero until Dispose clears it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns an existing managed peer for the handle when one is registered, otherwise a
		/// wrapper, with ownership governed by transfer.
		/// </summary>
		public static IDebug GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IDebug> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// The check runs before the base constructor takes the handle, so a wrong object
			// throws InvalidCastException naming its actual Java class.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.Debug"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The zero check means a second Dispose skips the delete, because the field was
			// cleared the first time.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			// Cleared before base disposal so that no later path can use or delete a released
			// global reference.
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs inside the base-constructor argument, so a mismatched handle is rejected
		/// before this object takes ownership of it.
		/// </summary>
		public IDebugInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is only valid for the current JNI
			// frame; promoting it to a global reference lets class_ref outlive this call.
			IntPtr local_ref = JNIEnv.GetObjectClass (this.Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			// The local reference is no longer needed once the global one exists, so it is deleted
			// at once.
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached delegate for the Java-to-managed path of clearCurrentLocation; it stays null
		/// until the handler getter first runs.
		/// </summary>
		static Delegate cb_clearCurrentLocation_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_;
#pragma warning disable 0169
		static Delegate GetClearCurrentLocation_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_Handler ()
		{
			// The delegate is created on first request and then reused, so the native wrapper is
			// built at most once in the usual case.
			if (cb_clearCurrentLocation_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_ == null)
				cb_clearCurrentLocation_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ClearCurrentLocation_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_);
			return cb_clearCurrentLocation_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_;
		}

		static void n_ClearCurrentLocation_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer leaves ownership of the incoming references with Java; the handler
			// only borrows them for the length of the call.
			global::Com.Zenmefen.Navapp.IDebug __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IDebug> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.IDebugCurrentLocationListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IDebugCurrentLocationListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Dispatches to whatever managed object implements IDebug for this Java instance.
			__this.ClearCurrentLocation (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for clearCurrentLocation; zero means it has not been looked up yet for
		/// this instance.
		/// </summary>
		IntPtr id_clearCurrentLocation_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_;
		public unsafe void ClearCurrentLocation (global::Com.Zenmefen.Navapp.IDebugCurrentLocationListener p0)
		{
			// The ID is looked up against class_ref, the concrete class, and the result is kept in
			// the field for later calls.
			if (id_clearCurrentLocation_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_ == IntPtr.Zero)
				id_clearCurrentLocation_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_ = JNIEnv.GetMethodID (class_ref, "clearCurrentLocation", "(Lcom/zenmefen/navapp/Debug$CurrentLocationListener;)V");
			JValue* __args = stackalloc JValue [1];
			// A null listener is sent as IntPtr.Zero, which Java receives as null; a non-null
			// listener must derive from Java.Lang.Object, or the cast throws InvalidCastException.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			// Calls through the method ID with a void return, matching the "V" at the end of the
			// JNI signature.
			JNIEnv.CallVoidMethod  (Handle, id_clearCurrentLocation_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_, __args);
		}

		static Delegate cb_registerInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_;
#pragma warning disable 0169
		static Delegate GetRegisterInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_Handler ()
		{
			if (cb_registerInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_ == null)
				cb_registerInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegisterInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_);
			return cb_registerInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_;
		}

		static void n_RegisterInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.IDebug __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IDebug> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The listener handle is wrapped as a managed IDebugInstructionListener peer without
			// taking ownership.
			global::Com.Zenmefen.Navapp.IDebugInstructionListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IDebugInstructionListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RegisterInstructionListener (p0);
		}
#pragma warning restore 0169

		IntPtr id_registerInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_;
		public unsafe void RegisterInstructionListener (global::Com.Zenmefen.Navapp.IDebugInstructionListener p0)
		{
			if (id_registerInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_ == IntPtr.Zero)
				id_registerInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_ = JNIEnv.GetMethodID (class_ref, "registerInstructionListener", "(Lcom/zenmefen/navapp/Debug$InstructionListener;)V");
			JValue* __args = stackalloc JValue [1];
			// Same null-to-zero mapping as ClearCurrentLocation; the Java side decides what
			// registering a null listener means.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_registerInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_, __args);
		}

		static Delegate cb_setCurrentLocation_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_;
#pragma warning disable 0169
		static Delegate GetSetCurrentLocation_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_Handler ()
		{
			if (cb_setCurrentLocation_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_ == null)
				cb_setCurrentLocation_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetCurrentLocation_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_);
			return cb_setCurrentLocation_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_;
		}

		static void n_SetCurrentLocation_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Zenmefen.Navapp.IDebug __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IDebug> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The first argument is wrapped as IRouteable and the second as the location listener,
			// in the order of the Java signature.
			global::Com.Zenmefen.Navapp.IRouteable p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteable> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.IDebugCurrentLocationListener p1 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IDebugCurrentLocationListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetCurrentLocation (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_setCurrentLocation_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_;
		public unsafe void SetCurrentLocation (global::Com.Zenmefen.Navapp.IRouteable p0, global::Com.Zenmefen.Navapp.IDebugCurrentLocationListener p1)
		{
			if (id_setCurrentLocation_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_ == IntPtr.Zero)
				id_setCurrentLocation_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_ = JNIEnv.GetMethodID (class_ref, "setCurrentLocation", "(Lcom/zenmefen/navapp/Routeable;Lcom/zenmefen/navapp/Debug$CurrentLocationListener;)V");
			// Two argument slots, one per Java parameter; the order must follow the signature,
			// Routeable first and then the listener.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			// Each argument is null-checked separately, so either one can be passed to Java as
			// null.
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_setCurrentLocation_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_, __args);
		}

		static Delegate cb_startTripDemo_SZLcom_zenmefen_navapp_Debug_TripDemoListener_;
#pragma warning disable 0169
		static Delegate GetStartTripDemo_SZLcom_zenmefen_navapp_Debug_TripDemoListener_Handler ()
		{
			if (cb_startTripDemo_SZLcom_zenmefen_navapp_Debug_TripDemoListener_ == null)
				cb_startTripDemo_SZLcom_zenmefen_navapp_Debug_TripDemoListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, short, bool, IntPtr>) n_StartTripDemo_SZLcom_zenmefen_navapp_Debug_TripDemoListener_);
			return cb_startTripDemo_SZLcom_zenmefen_navapp_Debug_TripDemoListener_;
		}

		static void n_StartTripDemo_SZLcom_zenmefen_navapp_Debug_TripDemoListener_ (IntPtr jnienv, IntPtr native__this, short p0, bool p1, IntPtr native_p2)
		{
			global::Com.Zenmefen.Navapp.IDebug __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IDebug> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Only the listener needs wrapping; p0 and p1 arrive as plain values.
			global::Com.Zenmefen.Navapp.IDebugTripDemoListener p2 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IDebugTripDemoListener> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.StartTripDemo (p0, p1, p2);
		}
#pragma warning restore 0169

		IntPtr id_startTripDemo_SZLcom_zenmefen_navapp_Debug_TripDemoListener_;
		public unsafe void StartTripDemo (short p0, bool p1, global::Com.Zenmefen.Navapp.IDebugTripDemoListener p2)
		{
			if (id_startTripDemo_SZLcom_zenmefen_navapp_Debug_TripDemoListener_ == IntPtr.Zero)
				id_startTripDemo_SZLcom_zenmefen_navapp_Debug_TripDemoListener_ = JNIEnv.GetMethodID (class_ref, "startTripDemo", "(SZLcom/zenmefen/navapp/Debug$TripDemoListener;)V");
			JValue* __args = stackalloc JValue [3];
			// For example, StartTripDemo(5, true, listener) fills the slots with 5, true and the
			// listener's handle, in that order.
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// The listener goes last, matching its position after S and Z in the signature.
			__args [2] = new JValue (p2 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_startTripDemo_SZLcom_zenmefen_navapp_Debug_TripDemoListener_, __args);
		}

		static Delegate cb_stopTripDemo_Lcom_zenmefen_navapp_Debug_TripDemoListener_;
#pragma warning disable 0169
		static Delegate GetStopTripDemo_Lcom_zenmefen_navapp_Debug_TripDemoListener_Handler ()
		{
			if (cb_stopTripDemo_Lcom_zenmefen_navapp_Debug_TripDemoListener_ == null)
				cb_stopTripDemo_Lcom_zenmefen_navapp_Debug_TripDemoListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_StopTripDemo_Lcom_zenmefen_navapp_Debug_TripDemoListener_);
			return cb_stopTripDemo_Lcom_zenmefen_navapp_Debug_TripDemoListener_;
		}

		static void n_StopTripDemo_Lcom_zenmefen_navapp_Debug_TripDemoListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.IDebug __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IDebug> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The incoming listener is wrapped as IDebugTripDemoListener, the same type
			// StartTripDemo accepts.
			global::Com.Zenmefen.Navapp.IDebugTripDemoListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IDebugTripDemoListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.StopTripDemo (p0);
		}
#pragma warning restore 0169

		IntPtr id_stopTripDemo_Lcom_zenmefen_navapp_Debug_TripDemoListener_;
		public unsafe void StopTripDemo (global::Com.Zenmefen.Navapp.IDebugTripDemoListener p0)
		{
			if (id_stopTripDemo_Lcom_zenmefen_navapp_Debug_TripDemoListener_ == IntPtr.Zero)
				id_stopTripDemo_Lcom_zenmefen_navapp_Debug_TripDemoListener_ = JNIEnv.GetMethodID (class_ref, "stopTripDemo", "(Lcom/zenmefen/navapp/Debug$TripDemoListener;)V");
			JValue* __args = stackalloc JValue [1];
			// A null listener reaches Java as null, as with the other listener methods.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_stopTripDemo_Lcom_zenmefen_navapp_Debug_TripDemoListener_, __args);
		}

		static Delegate cb_unregisterInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_;
#pragma warning disable 0169
		static Delegate GetUnregisterInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_Handler ()
		{
			if (cb_unregisterInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_ == null)
				cb_unregisterInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UnregisterInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_);
			return cb_unregisterInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_;
		}

		static void n_UnregisterInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.IDebug __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IDebug> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Java passes the listener it wants removed; it is wrapped without ownership before
			// being handed to the managed implementation.
			global::Com.Zenmefen.Navapp.IDebugInstructionListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IDebugInstructionListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.UnregisterInstructionListener (p0);
		}
#pragma warning restore 0169

		IntPtr id_unregisterInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_;
		public unsafe void UnregisterInstructionListener (global::Com.Zenmefen.Navapp.IDebugInstructionListener p0)
		{
			if (id_unregisterInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_ == IntPtr.Zero)
				id_unregisterInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_ = JNIEnv.GetMethodID (class_ref, "unregisterInstructionListener", "(Lcom/zenmefen/navapp/Debug$InstructionListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			// Last of the outbound calls; like the others it returns nothing, so any result on the
			// Java side comes only through the listener.
			JNIEnv.CallVoidMethod  (Handle, id_unregisterInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_, __args);
		}

		/// <summary>
		/// The Java name and the invoker type bind the JNI peer. The class must stay registered
		/// under "com/zenmefen/navapp/Debug".
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/Debug", typeof (IDebugInvoker));
	}
}
