/*
 * Wraps a Java object that implements OpenLRListener so managed code can call it through the
 * IOpenLRListener interface. Construction checks the handle's Java type, then caches a global
 * reference to the object's runtime class, which Dispose releases. Managed calls to
 * TriggerUpdateResult resolve and cache the Java method ID on first use and then invoke it through
 * JNI. In the other direction, the static n_ method and its cached delegate route a Java call back
 * into whichever managed object implements the interface.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria
{
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/OpenLRListener", DoNotGenerateAcw=true)]
	internal class IOpenLRListenerInvoker : global::Java.Lang.Object, global::DE.Velviren.Android.Lorriria.IOpenLRListener {
		IntPtr class_ref;

		/// <summary>
		/// The class of the interface itself, taken from _members and used only to validate
		/// handles; it differs from class_ref, which is the instance's concrete class.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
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
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static global::DE.Velviren.Android.Lorriria.IOpenLRListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IOpenLRListener> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor, so a handle of an unrelated Java type throws an
		/// InvalidCastException naming both classes instead of being wrapped.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "de.velviren.android.lorriria.OpenLRListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing the field after deletion keeps a repeated Dispose from deleting the same
			// global reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IOpenLRListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, which is only valid within the current JNI
			// frame. Promoting it to a global reference lets class_ref outlive this call, and the
			// local reference is freed immediately afterwards.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}
		static Delegate cb_triggerUpdateResult_ILde_velviren_android_lorriria_enums_ApiError_;

		/// <summary>
		/// A per-instance cache, so each invoker resolves the method ID once against its own
		/// class_ref.
		/// </summary>
		IntPtr id_triggerUpdateResult_ILde_velviren_android_lorriria_enums_ApiError_;
		static void n_TriggerUpdateResult_ILde_velviren_android_lorriria_enums_ApiError_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::DE.Velviren.Android.Lorriria.IOpenLRListener __this = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.IOpenLRListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer is used because both handles belong to the Java caller, so the
			// wrappers obtained here must not release them.
			global::DE.Velviren.Android.Lorriria.Enums.ApiError p1 = global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.ApiError> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.TriggerUpdateResult (p0, p1);
		}

		unsafe public void TriggerUpdateResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			if (id_triggerUpdateResult_ILde_velviren_android_lorriria_enums_ApiError_ == IntPtr.Zero)
				id_triggerUpdateResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNIEnv.GetMethodID (class_ref, "triggerUpdateResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			// A null ApiError becomes a null Java reference rather than throwing.
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_triggerUpdateResult_ILde_velviren_android_lorriria_enums_ApiError_, __args);
		}

		static Delegate GetTriggerUpdateResult_ILde_velviren_android_lorriria_enums_ApiError_Handler ()
		{
			// The static field keeps the delegate reachable, so the garbage collector cannot
			// reclaim it while native code may still call through it.
			if (cb_triggerUpdateResult_ILde_velviren_android_lorriria_enums_ApiError_ == null)
				cb_triggerUpdateResult_ILde_velviren_android_lorriria_enums_ApiError_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_TriggerUpdateResult_ILde_velviren_android_lorriria_enums_ApiError_);
			return cb_triggerUpdateResult_ILde_velviren_android_lorriria_enums_ApiError_;
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/OpenLRListener", typeof (global::DE.Velviren.Android.Lorriria.IOpenLRListenerInvoker));
	}
}
