/*
 * Wraps a Java object that implements the network-type listener interface so that managed code can
 * call it, and gives Java entry points that forward callbacks to a managed listener. The
 * constructor checks that the handle implements the interface, then keeps a global reference to
 * the object's concrete class. Each outgoing call looks up its Java method ID against that class
 * on first use, then invokes it through JNI. The static `n_` methods work the other way: they turn
 * raw JNI handles into managed objects and call the listener. Dispose releases the class reference
 * that the constructor took.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Versioning;
using Android.Runtime;

namespace Com.Zenmefen.Navapp
{
	[global::Android.Runtime.RegisterAttribute("com/zenmefen/navapp/NDSMapUpdateNetworkType$Listener", DoNotGenerateAcw=true)]
	internal class INDSMapUpdateNetworkTypeListenerInvoker : global::Java.Lang.Object, global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListener
	{

		/// <summary>
		/// Class reference of the listener interface itself, held by `_members`; Validate tests
		/// incoming handles against it, while the instance field `class_ref` holds the wrapped
		/// object's concrete class.
		/// </summary>
		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// Returns the per-instance concrete class, so base-class member lookups resolve
			// against the object's actual Java class rather than the interface.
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
		/// Returns an existing managed peer for the handle or wraps it; `transfer` states whether
		/// ownership of the handle passes to the peer.
		/// </summary>
		public static global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListener GetObject(global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListener>(handle, transfer);
		}

		/// <summary>
		/// Runs inside the base constructor call, before the base takes the handle, so a handle of
		/// an unrelated Java type throws InvalidCastException and no peer is built.
		/// </summary>
		static IntPtr Validate(IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
				        global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.NDSMapUpdateNetworkType.Listener"));
			return handle;
		}

		/// <summary>
		/// Deletes the global class reference taken in the constructor and zeroes it so a second
		/// Dispose does not delete it twice; the base then releases the object handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		IntPtr class_ref;

		/// <summary>
		/// GetObjectClass returns a local reference that is only valid in the current JNI frame, so
		/// it is promoted to a global reference for later GetMethodID calls and the local is freed
		/// at once.
		/// </summary>
		public INDSMapUpdateNetworkTypeListenerInvoker(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (this.Handle);
			this.class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_onNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the native-callable delegate on first request and stores it in a static field, so
		/// every request returns the same delegate and it stays reachable while Java may call it.
		/// </summary>
		static Delegate GetOnNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Handler ()
		{
			if (cb_onNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_ == null)
				cb_onNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_);
			return cb_onNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_;
		}

		/// <summary>
		/// Java calls this through the delegate above. Both handles use DoNotTransfer because the
		/// JNI caller still owns those references; the resolved listener then receives the call.
		/// </summary>
		static void n_OnNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkType p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkType> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.OnNetworkType (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cached per instance and resolved against this object's concrete class on first
		/// call.
		/// </summary>
		IntPtr id_onNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_;
		public unsafe void OnNetworkType (global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkType p0)
		{
			if (id_onNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_ == IntPtr.Zero)
				id_onNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_ = JNIEnv.GetMethodID (class_ref, "onNetworkType", "(Lcom/zenmefen/navapp/NDSMapUpdateNetworkType;)V");
			JValue* __args = stackalloc JValue [1];
			// A null argument is passed as IntPtr.Zero, which Java receives as null.
			__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_onNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_, __args);
		}

		static Delegate cb_onNetworkTypeError_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_NetworkTypeError_;
#pragma warning disable 0169
		static Delegate GetOnNetworkTypeError_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_NetworkTypeError_Handler ()
		{
			if (cb_onNetworkTypeError_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_NetworkTypeError_ == null)
				cb_onNetworkTypeError_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_NetworkTypeError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnNetworkTypeError_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_NetworkTypeError_);
			return cb_onNetworkTypeError_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_NetworkTypeError_;
		}

		/// <summary>
		/// Same path as the network-type callback, but the argument is resolved as the error enum
		/// peer.
		/// </summary>
		static void n_OnNetworkTypeError_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_NetworkTypeError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.NDSMapUpdateNetworkTypeNetworkTypeError p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.NDSMapUpdateNetworkTypeNetworkTypeError> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.OnNetworkTypeError (p0);
		}
#pragma warning restore 0169

		IntPtr id_onNetworkTypeError_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_NetworkTypeError_;
		public unsafe void OnNetworkTypeError (global::Com.Zenmefen.Navapp.NDSMapUpdateNetworkTypeNetworkTypeError p0)
		{
			// Lookup uses the `$` form of the nested Java type name in the JNI signature.
			if (id_onNetworkTypeError_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_NetworkTypeError_ == IntPtr.Zero)
				id_onNetworkTypeError_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_NetworkTypeError_ = JNIEnv.GetMethodID (class_ref, "onNetworkTypeError", "(Lcom/zenmefen/navapp/NDSMapUpdateNetworkType$NetworkTypeError;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_onNetworkTypeError_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_NetworkTypeError_, __args);
		}

		/// <summary>
		/// Binds the Java interface name to this invoker type; the class-reference, ThresholdType
		/// and JniPeerMembers properties all read from it.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/zenmefen/navapp/NDSMapUpdateNetworkType$Listener", typeof (INDSMapUpdateNetworkTypeListenerInvoker));
	}
}
