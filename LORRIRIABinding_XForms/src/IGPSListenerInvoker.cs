/*
 * Wraps a Java object that implements the GPSListener interface so that .NET code can call it
 * through IGPSListener, and also routes calls from Java into a .NET IGPSListener. For outbound
 * calls, each interface method looks up its Java method ID on first use through class_ref, packs
 * its arguments into a stack-allocated JValue array, and calls JNIEnv.CallVoidMethod on the
 * wrapped Handle. For inbound calls, each static Get…Handler creates and caches a delegate over
 * the matching n_ method. That method resolves the managed listener from native__this, converts
 * object arguments with GetObject, and calls the interface method of the same name. The
 * constructor validates the handle and takes a global reference to the object's class, which
 * Dispose releases, so class_ref is only usable between those two calls.
 */
using System;
using Android.Runtime;
using Java.Interop;
using DE.Velviren.Android.Lorriria.Enums;

namespace DE.Velviren.Android.Lorriria
{
	/// <summary>
	/// DoNotGenerateAcw=true means no Java wrapper class is generated for this type. It only wraps
	/// Java objects that already implement de.velviren.android.lorriria.GPSListener.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute("de/velviren/android/lorriria/GPSListener", DoNotGenerateAcw=true)]
	internal class IGPSListenerInvoker : Java.Lang.Object, IGPSListener
	{
		/// <summary>
		/// Returns the managed IGPSListener for a JNI handle through Java.Lang.Object.GetObject;
		/// transfer decides who owns the handle's reference afterwards.
		/// </summary>
		public static IGPSListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject <IGPSListener> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the constructor's base call, before any field is set. An object that is not
		/// an instance of the interface class named by java_class_ref therefore fails with
		/// InvalidCastException naming its actual class, and no wrapper is built. On success the
		/// same handle is returned unchanged.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "de.velviren.android.lorriria.GPSListener"));
			return handle;
		}
#pragma warning disable 169
		/// <summary>
		/// Creates the delegate only on the first call and stores it in a static field, so every
		/// later call returns the same instance and the field keeps it reachable. The cast selects
		/// the delegate type whose parameter list matches the n_ method below: two IntPtrs, an int
		/// and an IntPtr, with no return value.
		/// </summary>
		static Delegate GetAppendGpsSignalToNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_appendGpsSignalToNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_appendGpsSignalToNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_AppendGpsSignalToNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_appendGpsSignalToNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}

		/// <summary>
		/// Entry point for a Java call to appendGpsSignalToNmeaFileResult. It looks up the managed
		/// object behind native__this and converts native_p1 to ApiError, both with DoNotTransfer
		/// so the references passed in remain the caller's. It then forwards p0 and p1 unchanged.
		/// </summary>
		static void n_AppendGpsSignalToNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			IGPSListener __this = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.IGPSListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.AppendGpsSignalToNmeaFileResult (p0, p1);
		}

		/// <summary>
		/// Uses the same lazy caching as the handler above. Here the delegate type matches
		/// n_OnGps's seventeen parameters: two IntPtrs, seven doubles, one IntPtr for the message
		/// type and seven ints.
		/// </summary>
		static Delegate GetOnGps_DDDDDDDLde_velviren_android_lorriria_enums_GpsMsgType_IIIIIIIHandler ()
		{
			if (cb_onGps_DDDDDDDLde_velviren_android_lorriria_enums_GpsMsgType_IIIIIII == null)
				cb_onGps_DDDDDDDLde_velviren_android_lorriria_enums_GpsMsgType_IIIIIII = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPDDDDDDDLIIIIIII_V) n_OnGps_DDDDDDDLde_velviren_android_lorriria_enums_GpsMsgType_IIIIIII);
			return cb_onGps_DDDDDDDLde_velviren_android_lorriria_enums_GpsMsgType_IIIIIII;
		}

		/// <summary>
		/// Only native_p7 arrives as a JNI reference and needs conversion. The doubles and ints are
		/// plain values and go to OnGps in their original positions.
		/// </summary>
		static void n_OnGps_DDDDDDDLde_velviren_android_lorriria_enums_GpsMsgType_IIIIIII (IntPtr jnienv, IntPtr native__this, double p0, double p1, double p2, double p3, double p4, double p5, double p6, IntPtr native_p7, int p8, int p9, int p10, int p11, int p12, int p13, int p14)
		{
			IGPSListener __this = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.IGPSListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			DE.Velviren.Android.Lorriria.Enums.GpsMsgType p7 = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.GpsMsgType> (native_p7, JniHandleOwnership.DoNotTransfer);
			__this.OnGps (p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14);
		}

		/// <summary>
		/// Uses the same caching pattern as the other handlers, for the sendGpsDataResult callback.
		/// </summary>
		static Delegate GetSendGpsDataResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_sendGpsDataResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_sendGpsDataResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_SendGpsDataResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_sendGpsDataResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}

		/// <summary>
		/// Resolves the listener and the ApiError the same way as the append callback, then
		/// forwards to SendGpsDataResult.
		/// </summary>
		static void n_SendGpsDataResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			IGPSListener __this = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.IGPSListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SendGpsDataResult (p0, p1);
		}

		/// <summary>
		/// Uses the same caching pattern, for setGpsModeSendToServerResult.
		/// </summary>
		static Delegate GetSetGpsModeSendToServerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_setGpsModeSendToServerResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_setGpsModeSendToServerResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_SetGpsModeSendToServerResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_setGpsModeSendToServerResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}

		/// <summary>
		/// Forwards to SetGpsModeSendToServerResult after the same peer and ApiError lookup as the
		/// other two-argument callbacks.
		/// </summary>
		static void n_SetGpsModeSendToServerResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			IGPSListener __this = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.IGPSListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetGpsModeSendToServerResult (p0, p1);
		}

		/// <summary>
		/// Uses the same caching pattern, for setOdometryResult.
		/// </summary>
		static Delegate GetSetOdometryResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_setOdometryResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_setOdometryResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_SetOdometryResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_setOdometryResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}

		/// <summary>
		/// Forwards to SetOdometryResult after resolving the listener and the ApiError.
		/// </summary>
		static void n_SetOdometryResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			IGPSListener __this = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.IGPSListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetOdometryResult (p0, p1);
		}

		/// <summary>
		/// Uses the same caching pattern, for startCreatingNmeaFileResult.
		/// </summary>
		static Delegate GetStartCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_startCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_startCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_StartCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_startCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}

		/// <summary>
		/// Forwards to StartCreatingNmeaFileResult after resolving the listener and the ApiError.
		/// </summary>
		static void n_StartCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			IGPSListener __this = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.IGPSListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.StartCreatingNmeaFileResult (p0, p1);
		}

		/// <summary>
		/// Uses the same caching pattern, for stopCreatingNmeaFileResult.
		/// </summary>
		static Delegate GetStopCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			if (cb_stopCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_stopCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_StopCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_stopCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}

		/// <summary>
		/// Forwards to StopCreatingNmeaFileResult after resolving the listener and the ApiError.
		/// </summary>
		static void n_StopCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			IGPSListener __this = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.IGPSListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.StopCreatingNmeaFileResult (p0, p1);
		}
#pragma warning restore 169

		/// <summary>
		/// Global reference to the concrete Java class of the wrapped object. It is set in the
		/// constructor and reset to zero in Dispose. Method ID lookups use it, and ThresholdClass
		/// returns it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Handle of the Java interface class held by _members. Validate checks instances against
		/// this shared type, while class_ref holds each object's own class.
		/// </summary>
		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get {
				return class_ref;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		/// <summary>
		/// Releases the global class reference before the base disposal runs. The zero check stops
		/// a second Dispose from deleting the same reference twice, and resetting the field to zero
		/// marks it as released.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs before the base constructor takes the handle. The body turns the local
		/// class reference from GetObjectClass into a global one, because a local reference lasts
		/// only for the current JNI frame. It then deletes the local reference so it is not kept
		/// alive.
		/// </summary>
		public IGPSListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached method ID; it stays zero until the first call to AppendGpsSignalToNmeaFileResult.
		/// </summary>
		IntPtr id_appendGpsSignalToNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// On first use, looks up the method ID on class_ref using the signature for (int,
		/// ApiError) with a void return. It then passes p0 and p1 in a two-slot stack array to
		/// CallVoidMethod on Handle. The slot order must match that signature string.
		/// </summary>
		public unsafe void AppendGpsSignalToNmeaFileResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_appendGpsSignalToNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_appendGpsSignalToNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "appendGpsSignalToNmeaFileResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_appendGpsSignalToNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}

		/// <summary>
		/// Cached method ID for onGps; it stays zero until the first call.
		/// </summary>
		IntPtr id_onGps_DDDDDDDLde_velviren_android_lorriria_enums_GpsMsgType_IIIIIII;
		/// <summary>
		/// Fills fifteen slots in signature order: seven doubles, the GpsMsgType object, then seven
		/// ints. The count and order must stay in step with the signature string passed to
		/// GetMethodID, or the call no longer matches the Java method.
		/// </summary>
		public unsafe void OnGps (double p0, double p1, double p2, double p3, double p4, double p5, double p6, DE.Velviren.Android.Lorriria.Enums.GpsMsgType p7, int p8, int p9, int p10, int p11, int p12, int p13, int p14)
		{
			if (id_onGps_DDDDDDDLde_velviren_android_lorriria_enums_GpsMsgType_IIIIIII == IntPtr.Zero)
				id_onGps_DDDDDDDLde_velviren_android_lorriria_enums_GpsMsgType_IIIIIII = JNIEnv.GetMethodID (class_ref, "onGps", "(DDDDDDDLde/velviren/android/lorriria/enums/GpsMsgType;IIIIIII)V");
			JValue* __args = stackalloc JValue [15];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			__args [4] = new JValue (p4);
			__args [5] = new JValue (p5);
			__args [6] = new JValue (p6);
			__args [7] = new JValue (p7);
			__args [8] = new JValue (p8);
			__args [9] = new JValue (p9);
			__args [10] = new JValue (p10);
			__args [11] = new JValue (p11);
			__args [12] = new JValue (p12);
			__args [13] = new JValue (p13);
			__args [14] = new JValue (p14);
			JNIEnv.CallVoidMethod  (Handle, id_onGps_DDDDDDDLde_velviren_android_lorriria_enums_GpsMsgType_IIIIIII, __args);
		}

		/// <summary>
		/// Cached method ID for sendGpsDataResult; it stays zero until the first call.
		/// </summary>
		IntPtr id_sendGpsDataResult_ILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// Uses the same lookup-once and two-slot pattern as AppendGpsSignalToNmeaFileResult,
		/// against the sendGpsDataResult method.
		/// </summary>
		public unsafe void SendGpsDataResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_sendGpsDataResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_sendGpsDataResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "sendGpsDataResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_sendGpsDataResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}

		IntPtr id_setGpsModeSendToServerResult_ILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// Uses the same pattern, against setGpsModeSendToServerResult with the (int, ApiError)
		/// signature.
		/// </summary>
		public unsafe void SetGpsModeSendToServerResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_setGpsModeSendToServerResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_setGpsModeSendToServerResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "setGpsModeSendToServerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_setGpsModeSendToServerResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}

		IntPtr id_setOdometryResult_ILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// Uses the same pattern, against setOdometryResult.
		/// </summary>
		public unsafe void SetOdometryResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_setOdometryResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_setOdometryResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "setOdometryResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_setOdometryResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}

		IntPtr id_startCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// Uses the same pattern, against startCreatingNmeaFileResult.
		/// </summary>
		public unsafe void StartCreatingNmeaFileResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_startCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_startCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "startCreatingNmeaFileResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_startCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}

		IntPtr id_stopCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_;
		/// <summary>
		/// Uses the same pattern, against stopCreatingNmeaFileResult.
		/// </summary>
		public unsafe void StopCreatingNmeaFileResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_stopCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_stopCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "stopCreatingNmeaFileResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_stopCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}

		/// <summary>
		/// Static delegate caches, filled on demand by the Get…Handler methods and shared by all
		/// instances.
		/// </summary>
		static Delegate cb_appendGpsSignalToNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_;
		static Delegate cb_onGps_DDDDDDDLde_velviren_android_lorriria_enums_GpsMsgType_IIIIIII;
		static Delegate cb_sendGpsDataResult_ILde_velviren_android_lorriria_enums_ApiError_;
		static Delegate cb_setGpsModeSendToServerResult_ILde_velviren_android_lorriria_enums_ApiError_;
		static Delegate cb_setOdometryResult_ILde_velviren_android_lorriria_enums_ApiError_;
		static Delegate cb_startCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_;
		static Delegate cb_stopCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_;

		/// <summary>
		/// Peer member table for the Java GPSListener type, bound to this class. java_class_ref,
		/// JniPeerMembers and ThresholdType all read from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/GPSListener", typeof (IGPSListenerInvoker));

	}
}
