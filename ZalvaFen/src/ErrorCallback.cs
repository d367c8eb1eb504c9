/*
 * Wraps a Java object implementing the com.zenmefen.navapp ErrorCallback interface, so C# can call
 * its single onError method and Java can reach a managed implementation through the static
 * n_OnError handler. The structure matches the Debug invoker: the handle is validated against the
 * interface, a global reference to the concrete class is kept for method lookup, and Dispose
 * releases that reference.
 */
using System;
using Android.Runtime;
using Android.Content;
using Java.Interop;

namespace Com.Zenmefen.Navapp
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='ErrorCallback']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/ErrorCallback", DoNotGenerateAcw = true)]
	internal class IErrorCallbackInvoker : global::Java.Lang.Object, global::Com.Zenmefen.Navapp.IErrorCallback {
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
		/// Per-instance global reference to the object's runtime class, created in the constructor
		/// and released in Dispose.
		/// </summary>
		IntPtr class_ref;

		public static IErrorCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IErrorCallback> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Rejects handles of any other Java type before the base constructor takes ownership,
			// and names the actual class in the exception.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.ErrorCallback"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IErrorCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The class reference comes from the validated object itself, so the method lookup in
			// OnError uses its concrete class.
			IntPtr local_ref = JNIEnv.GetObjectClass (this.Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Lazily built delegate that lets Java call into the managed OnError.
		/// </summary>
		static Delegate cb_onError_Lcom_zenmefen_navapp_NavAppError_;
#pragma warning disable 0169
		static Delegate GetOnError_Lcom_zenmefen_navapp_NavAppError_Handler ()
		{
			if (cb_onError_Lcom_zenmefen_navapp_NavAppError_ == null)
				cb_onError_Lcom_zenmefen_navapp_NavAppError_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnError_Lcom_zenmefen_navapp_NavAppError_);
			return cb_onError_Lcom_zenmefen_navapp_NavAppError_;
		}

		static void n_OnError_Lcom_zenmefen_navapp_NavAppError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.IErrorCallback __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IErrorCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The error object is wrapped as INavAppError without taking ownership; Java keeps the
			// reference.
			global::Com.Zenmefen.Navapp.INavAppError p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.INavAppError> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnError (p0);
		}
#pragma warning restore 0169

		IntPtr id_onError_Lcom_zenmefen_navapp_NavAppError_;
		public unsafe void OnError (global::Com.Zenmefen.Navapp.INavAppError p0)
		{
			// The ID is looked up once per instance with the signature
			// "(Lcom/zenmefen/navapp/NavAppError;)V" and cached for later calls.
			if (id_onError_Lcom_zenmefen_navapp_NavAppError_ == IntPtr.Zero)
				id_onError_Lcom_zenmefen_navapp_NavAppError_ = JNIEnv.GetMethodID (class_ref, "onError", "(Lcom/zenmefen/navapp/NavAppError;)V");
			JValue* __args = stackalloc JValue [1];
			// A null error is passed to Java as null; a non-null one must derive from
			// Java.Lang.Object for the cast to work.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_onError_Lcom_zenmefen_navapp_NavAppError_, __args);
		}

		/// <summary>
		/// Binds this invoker to the Java name "com/zenmefen/navapp/ErrorCallback", which Validate
		/// and JniPeerMembers both rely on.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/ErrorCallback", typeof (IErrorCallbackInvoker));
	}
}
