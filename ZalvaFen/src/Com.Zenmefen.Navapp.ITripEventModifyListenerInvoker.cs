/*
 * Wraps a Java object that implements TripEvent$ModifyListener so managed code can hold it as
 * ITripEventModifyListener, and routes calls in both directions. Managed calls such as
 * OnElementAdded look up a Java method ID once per instance against the object's own class. They
 * then pack any argument into a one-slot JValue buffer and invoke the method through JNI. The
 * static n_ methods go the other way: from the raw JNI environment and object handles they find
 * the managed peer, wrap the argument and call the interface method on it. Each Get...Handler
 * method creates and caches the delegate for one of them.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Com.Zenmefen.Navapp.Internals;

namespace Com.Zenmefen.Navapp {
	[global::Android.Runtime.Register ("com/zenmefen/navapp/TripEvent$ModifyListener", DoNotGenerateAcw=true)]
	internal partial class ITripEventModifyListenerInvoker : global::Java.Lang.Object, global::Com.Zenmefen.Navapp.ITripEventModifyListener {
		/// <summary>
		/// Global reference to the wrapped object's runtime class, made in the constructor and
		/// freed in Dispose. Every method ID lookup below runs against it, so it must still be set
		/// whenever a managed call is made.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed peer for a JNI handle, typed as the interface. transfer tells the
		/// peer whether it takes over the reference or leaves it with the caller.
		/// </summary>
		public static global::Com.Zenmefen.Navapp.ITripEventModifyListener GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripEventModifyListener> (handle, transfer);
		}

		/// <summary>
		/// Runs as the argument to the base constructor. A handle whose object is not an instance
		/// of the listener class therefore throws InvalidCastException, naming the actual Java
		/// class, before any wrapper takes ownership of it.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.TripEvent.ModifyListener"));
			return handle;
		}

		/// <summary>
		/// Frees the class reference before the base disposal and then zeroes the field, so a
		/// second Dispose finds zero and does not delete the same global reference twice.
		/// </summary>
		protected override  void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}
		
		/// <summary>
		/// Handle of the listener interface class held by _members. Unlike class_ref it is shared
		/// by all instances, and it is what Validate tests against.
		/// </summary>
		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the per-instance runtime class, while ThresholdType reports the managed type
		/// registered in _members.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public ITripEventModifyListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass yields a local reference that is valid only in the current JNI frame.
			// It is promoted to a global one that can outlive this call, and the local is deleted
			// right away to free its slot.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached delegate for n_OnAllElementsRemoved; it is null until the handler below first
		/// runs and is reused for every later request.
		/// </summary>
		static Delegate cb_onAllElementsRemoved;
#pragma warning disable 0169
		static Delegate GetOnAllElementsRemovedHandler ()
		{
			if (cb_onAllElementsRemoved == null)
				cb_onAllElementsRemoved = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnAllElementsRemoved);
			return cb_onAllElementsRemoved;
		}

		/// <summary>
		/// Entry point for a call arriving from Java. native__this is a reference owned by the JNI
		/// caller, so DoNotTransfer keeps the peer from taking it over, and the call is forwarded
		/// to the managed object behind it.
		/// </summary>
		static void n_OnAllElementsRemoved (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zenmefen.Navapp.ITripEventModifyListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripEventModifyListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnAllElementsRemoved ();
		}
#pragma warning restore 0169

		IntPtr id_onAllElementsRemoved;
		/// <summary>
		/// Zero in id_onAllElementsRemoved means the ID is not looked up yet. The first call
		/// resolves the no-argument, void method "()V" on class_ref, and later calls reuse that ID.
		/// </summary>
		public unsafe void OnAllElementsRemoved ()
		{
			if (id_onAllElementsRemoved == IntPtr.Zero)
				id_onAllElementsRemoved = JNIEnv.GetMethodID (class_ref, "onAllElementsRemoved", "()V");
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onAllElementsRemoved);
		}

		static Delegate cb_onElementAdded_Lcom_zenmefen_navapp_TripEvent_;
#pragma warning disable 0169
		static Delegate GetOnElementAdded_Lcom_zenmefen_navapp_TripEvent_Handler ()
		{
			if (cb_onElementAdded_Lcom_zenmefen_navapp_TripEvent_ == null)
				cb_onElementAdded_Lcom_zenmefen_navapp_TripEvent_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnElementAdded_Lcom_zenmefen_navapp_TripEvent_);
			return cb_onElementAdded_Lcom_zenmefen_navapp_TripEvent_;
		}

		/// <summary>
		/// The listener and the TripEvent argument are both wrapped with DoNotTransfer because the
		/// Java caller keeps ownership of both references.
		/// </summary>
		static void n_OnElementAdded_Lcom_zenmefen_navapp_TripEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.ITripEventModifyListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripEventModifyListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnElementAdded (p0);
		}
#pragma warning restore 0169

		IntPtr id_onElementAdded_Lcom_zenmefen_navapp_TripEvent_;
		/// <summary>
		/// The signature "(Lcom/zenmefen/navapp/TripEvent;)V" reads as one TripEvent object
		/// argument and a void return, so the buffer holds exactly one JValue. A null p0 is sent as
		/// the zero handle, which Java receives as null.
		/// </summary>
		public unsafe void OnElementAdded (global::Com.Zenmefen.Navapp.ITripEvent p0)
		{
			if (id_onElementAdded_Lcom_zenmefen_navapp_TripEvent_ == IntPtr.Zero)
				id_onElementAdded_Lcom_zenmefen_navapp_TripEvent_ = JNIEnv.GetMethodID (class_ref, "onElementAdded", "(Lcom/zenmefen/navapp/TripEvent;)V");
			// stackalloc keeps the argument buffer on the stack for just this call, so nothing
			// needs freeing afterwards.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onElementAdded_Lcom_zenmefen_navapp_TripEvent_, __args);
		}

		static Delegate cb_onElementModified_Lcom_zenmefen_navapp_TripEvent_;
#pragma warning disable 0169
		static Delegate GetOnElementModified_Lcom_zenmefen_navapp_TripEvent_Handler ()
		{
			if (cb_onElementModified_Lcom_zenmefen_navapp_TripEvent_ == null)
				cb_onElementModified_Lcom_zenmefen_navapp_TripEvent_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnElementModified_Lcom_zenmefen_navapp_TripEvent_);
			return cb_onElementModified_Lcom_zenmefen_navapp_TripEvent_;
		}

		static void n_OnElementModified_Lcom_zenmefen_navapp_TripEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.ITripEventModifyListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripEventModifyListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnElementModified (p0);
		}
#pragma warning restore 0169

		IntPtr id_onElementModified_Lcom_zenmefen_navapp_TripEvent_;
		/// <summary>
		/// Uses the same lookup-then-call steps as OnElementAdded, with its own cached ID for
		/// onElementModified.
		/// </summary>
		public unsafe void OnElementModified (global::Com.Zenmefen.Navapp.ITripEvent p0)
		{
			if (id_onElementModified_Lcom_zenmefen_navapp_TripEvent_ == IntPtr.Zero)
				id_onElementModified_Lcom_zenmefen_navapp_TripEvent_ = JNIEnv.GetMethodID (class_ref, "onElementModified", "(Lcom/zenmefen/navapp/TripEvent;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onElementModified_Lcom_zenmefen_navapp_TripEvent_, __args);
		}

		static Delegate cb_onElementRemoved_Lcom_zenmefen_navapp_TripEvent_;
#pragma warning disable 0169
		static Delegate GetOnElementRemoved_Lcom_zenmefen_navapp_TripEvent_Handler ()
		{
			if (cb_onElementRemoved_Lcom_zenmefen_navapp_TripEvent_ == null)
				cb_onElementRemoved_Lcom_zenmefen_navapp_TripEvent_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnElementRemoved_Lcom_zenmefen_navapp_TripEvent_);
			return cb_onElementRemoved_Lcom_zenmefen_navapp_TripEvent_;
		}

		static void n_OnElementRemoved_Lcom_zenmefen_navapp_TripEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.ITripEventModifyListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripEventModifyListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.ITripEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnElementRemoved (p0);
		}
#pragma warning restore 0169

		IntPtr id_onElementRemoved_Lcom_zenmefen_navapp_TripEvent_;
		/// <summary>
		/// Uses the same lookup-then-call steps as OnElementAdded, with its own cached ID for
		/// onElementRemoved.
		/// </summary>
		public unsafe void OnElementRemoved (global::Com.Zenmefen.Navapp.ITripEvent p0)
		{
			if (id_onElementRemoved_Lcom_zenmefen_navapp_TripEvent_ == IntPtr.Zero)
				id_onElementRemoved_Lcom_zenmefen_navapp_TripEvent_ = JNIEnv.GetMethodID (class_ref, "onElementRemoved", "(Lcom/zenmefen/navapp/TripEvent;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onElementRemoved_Lcom_zenmefen_navapp_TripEvent_, __args);
		}

		static Delegate cb_onModifyError_Lcom_zenmefen_navapp_TripEvent_ModifyResult_;
#pragma warning disable 0169
		static Delegate GetOnModifyError_Lcom_zenmefen_navapp_TripEvent_ModifyResult_Handler ()
		{
			if (cb_onModifyError_Lcom_zenmefen_navapp_TripEvent_ModifyResult_ == null)
				cb_onModifyError_Lcom_zenmefen_navapp_TripEvent_ModifyResult_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnModifyError_Lcom_zenmefen_navapp_TripEvent_ModifyResult_);
			return cb_onModifyError_Lcom_zenmefen_navapp_TripEvent_ModifyResult_;
		}

		/// <summary>
		/// The argument is wrapped as the TripEventModifyResult class rather than an interface, so
		/// GetObject yields a peer of that enum wrapper type.
		/// </summary>
		static void n_OnModifyError_Lcom_zenmefen_navapp_TripEvent_ModifyResult_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.ITripEventModifyListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripEventModifyListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.TripEventModifyResult p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripEventModifyResult> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnModifyError (p0);
		}
#pragma warning restore 0169

		IntPtr id_onModifyError_Lcom_zenmefen_navapp_TripEvent_ModifyResult_;
		/// <summary>
		/// The signature names the nested class as TripEvent$ModifyResult, the JNI form of an inner
		/// class. Casting p0 to object makes the null test a plain reference comparison that no
		/// operator overload on the type can change.
		/// </summary>
		public unsafe void OnModifyError (global::Com.Zenmefen.Navapp.TripEventModifyResult p0)
		{
			if (id_onModifyError_Lcom_zenmefen_navapp_TripEvent_ModifyResult_ == IntPtr.Zero)
				id_onModifyError_Lcom_zenmefen_navapp_TripEvent_ModifyResult_ = JNIEnv.GetMethodID (class_ref, "onModifyError", "(Lcom/zenmefen/navapp/TripEvent$ModifyResult;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue ((object) p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onModifyError_Lcom_zenmefen_navapp_TripEvent_ModifyResult_, __args);
		}

		/// <summary>
		/// Holds the JNI class name and managed type for this wrapper; java_class_ref,
		/// JniPeerMembers and ThresholdType all read from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/TripEvent$ModifyListener", typeof (ITripEventModifyListenerInvoker));
	}

}
