/*
 * Lets managed code call onTripEvent on a Java object that implements TripEvent$ListListener, and
 * lets Java deliver onTripEvent to a managed listener. The constructor checks the handle's type,
 * then keeps a global reference to the object's runtime class. OnTripEvent looks up its method ID
 * on that class once and reuses it, and Dispose releases the class reference. Calls from Java go
 * through the cached delegate to n_OnTripEvent_Ljava_util_List_, which finds the managed listener
 * and passes it the list as an IList.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1 {

	/// <java-name>com/zenmefen/navapp/compatibility/apilevel1/TripEvent$ListListener</java-name>
	[Register ("com/zenmefen/navapp/compatibility/apilevel1/TripEvent$ListListener", DoNotGenerateAcw=true)]
	internal partial class ITripEventListListenerInvoker : global::Java.Lang.Object, global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListListener, global::Com.Zenmefen.Navapp.Internals.ICallback {

		/// <summary>
		/// Global JNI reference to the wrapped object's runtime class. It is set in the
		/// constructor, used for method-ID lookups, and deleted in Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <java-name>onTripEvent</java-name>
		unsafe public void OnTripEvent (global::System.Collections.Generic.IList<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent> p0)
		{
			// The method ID is looked up only on the first call; IntPtr.Zero means it is not yet
			// resolved. (Ljava/util/List;)V means one java.util.List argument and a void return.
			if (id_onTripEvent_Ljava_util_List_ == IntPtr.Zero)
				id_onTripEvent_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "onTripEvent", "(Ljava/util/List;)V");
			// The managed list becomes a local JNI reference, deleted once the Java call returns
			// so repeated calls do not pile up local references.
			IntPtr native_p0 = JavaList<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent>.ToLocalJniHandle (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onTripEvent_Ljava_util_List_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_onTripEvent_Ljava_util_List_;
		/// <summary>
		/// Creates the JNI-callable delegate once and keeps it in the static field, so every use
		/// shares one reachable delegate.
		/// </summary>
		static Delegate GetOnTripEvent_Ljava_util_List_Handler ()
		{
			if (cb_onTripEvent_Ljava_util_List_ == null)
				cb_onTripEvent_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnTripEvent_Ljava_util_List_);
			return cb_onTripEvent_Ljava_util_List_;
		}

		static void n_OnTripEvent_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Both handles belong to the calling Java frame, so DoNotTransfer wraps them without
			// taking ownership. The Java list reaches the listener as a managed IList.
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent> p0 = JavaList<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnTripEvent (p0);
		}
		#pragma warning restore 0169

		IntPtr id_onTripEvent_Ljava_util_List_;

		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/compatibility/apilevel1/TripEvent$ListListener", typeof (ITripEventListListenerInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			get { return _members.ManagedPeerType; }
		}

		public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListListener GetObject (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListListener> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor. A handle whose object is not an instance of the
		/// listener interface throws InvalidCastException naming its real Java class, and no
		/// wrapper is built.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.compatibility.apilevel1.TripEvent.ListListener"));
			return handle;
		}

		/// <summary>
		/// Zeroing class_ref after deleting it keeps a second Dispose from freeing it twice. The
		/// base then releases the object handle itself.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ITripEventListListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame. It is promoted to a global reference for the wrapper's lifetime, and the
			// local one is freed.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}
	}

}
