/*
 * Lets managed code call five callbacks on a Java object that implements TripEvent$ModifyListener:
 * onAllElementsRemoved, onElementAdded, onElementModified, onElementRemoved and onModifyError. It
 * also routes Java calls of those callbacks to a managed listener. The constructor validates the
 * handle and keeps a global reference to the object's runtime class. Each outbound method resolves
 * and caches its own method ID against that class the first time it runs. Inbound calls go from a
 * cached static delegate to an n_ method, which wraps the handles it receives and invokes the
 * matching listener method. Dispose drops the class reference.
 */
using System;
using Android.Runtime;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1 {
	/// <java-name>com/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyListener</java-name>
	[Register ("com/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyListener", DoNotGenerateAcw=true)]
	internal partial class ITripEventModifyListenerInvoker : global::Java.Lang.Object, global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListener, global::Com.Zenmefen.Navapp.Internals.ICallback {

		/// <summary>
		/// Global reference to the runtime class of the wrapped object. All five outbound methods
		/// resolve their IDs on it, so it must stay live until Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <java-name>onAllElementsRemoved</java-name>
		unsafe public void OnAllElementsRemoved ()
		{
			// Lazy lookup: zero means not yet resolved. Later calls skip GetMethodID and reuse the
			// stored ID.
			if (id_onAllElementsRemoved == IntPtr.Zero)
				id_onAllElementsRemoved = JNIEnv.GetMethodID (class_ref, "onAllElementsRemoved", "()V");
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onAllElementsRemoved);
		}

		static Delegate cb_onAllElementsRemoved;
		/// <summary>
		/// Returns one shared delegate bound to n_OnAllElementsRemoved, building it only when the
		/// static field is still null.
		/// </summary>
		static Delegate GetOnAllElementsRemovedHandler ()
		{
			if (cb_onAllElementsRemoved == null)
				cb_onAllElementsRemoved = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnAllElementsRemoved);
			return cb_onAllElementsRemoved;
		}

		/// <summary>
		/// Only the JNI environment and target object arrive here. The managed listener is found
		/// from the target without taking ownership of the handle.
		/// </summary>
		static void n_OnAllElementsRemoved (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnAllElementsRemoved ();
		}
		#pragma warning restore 0169

		IntPtr id_onAllElementsRemoved;

		/// <java-name>onElementAdded</java-name>
		unsafe public void OnElementAdded (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent p0)
		{
			// The signature names the Java type TripEvent for the single argument, with a void
			// return.
			if (id_onElementAdded_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ == IntPtr.Zero)
				id_onElementAdded_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ = JNIEnv.GetMethodID (class_ref, "onElementAdded", "(Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent;)V");
			JValue* __args = stackalloc JValue [1];
			// A null event becomes a Java null. A non-null one passes its existing handle, so
			// nothing is allocated and nothing needs deleting after the call.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onElementAdded_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_, __args);
		}

		static Delegate cb_onElementAdded_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_;
		/// <summary>
		/// The delegate cast's shape is three IntPtr arguments and a void return, matching the n_
		/// method it wraps.
		/// </summary>
		static Delegate GetOnElementAdded_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_Handler ()
		{
			if (cb_onElementAdded_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ == null)
				cb_onElementAdded_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnElementAdded_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_);
			return cb_onElementAdded_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_;
		}

		static void n_OnElementAdded_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// The listener and the event handle both come from the Java caller's frame, so both
			// are wrapped with DoNotTransfer.
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnElementAdded (p0);
		}
		#pragma warning restore 0169

		/// <summary>
		/// Per-instance cache of the onElementAdded ID, tied to class_ref.
		/// </summary>
		IntPtr id_onElementAdded_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_;

		/// <java-name>onElementModified</java-name>
		unsafe public void OnElementModified (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent p0)
		{
			// Same lazy lookup as the other callbacks, this time for onElementModified with one
			// TripEvent argument.
			if (id_onElementModified_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ == IntPtr.Zero)
				id_onElementModified_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ = JNIEnv.GetMethodID (class_ref, "onElementModified", "(Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent;)V");
			JValue* __args = stackalloc JValue [1];
			// The argument buffer lives on the stack for this call only. Its single slot holds the
			// event handle or zero for null.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onElementModified_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_, __args);
		}

		static Delegate cb_onElementModified_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_;
		static Delegate GetOnElementModified_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_Handler ()
		{
			if (cb_onElementModified_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ == null)
				cb_onElementModified_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnElementModified_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_);
			return cb_onElementModified_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_;
		}

		static void n_OnElementModified_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The modified event reaches the managed listener as an ITripEvent wrapper around the
			// Java object.
			__this.OnElementModified (p0);
		}
		#pragma warning restore 0169

		IntPtr id_onElementModified_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_;

		/// <java-name>onElementRemoved</java-name>
		unsafe public void OnElementRemoved (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent p0)
		{
			// Same pattern again, resolving onElementRemoved by its name and TripEvent signature.
			if (id_onElementRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ == IntPtr.Zero)
				id_onElementRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ = JNIEnv.GetMethodID (class_ref, "onElementRemoved", "(Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent;)V");
			JValue* __args = stackalloc JValue [1];
			// Passing a null event sends a Java null to onElementRemoved rather than failing on
			// the managed side.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onElementRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_, __args);
		}

		static Delegate cb_onElementRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_;
		static Delegate GetOnElementRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_Handler ()
		{
			if (cb_onElementRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ == null)
				cb_onElementRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnElementRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_);
			return cb_onElementRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_;
		}

		static void n_OnElementRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The removed event is handed on to the managed listener unchanged after wrapping.
			__this.OnElementRemoved (p0);
		}
		#pragma warning restore 0169

		IntPtr id_onElementRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_;

		/// <java-name>onModifyError</java-name>
		unsafe public void OnModifyError (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult p0)
		{
			// The argument's Java type is the nested class TripEvent$ModifyResult, which on the
			// managed side is TripEventModifyResult.
			if (id_onModifyError_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ModifyResult_ == IntPtr.Zero)
				id_onModifyError_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ModifyResult_ = JNIEnv.GetMethodID (class_ref, "onModifyError", "(Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyResult;)V");
			JValue* __args = stackalloc JValue [1];
			// The result's handle is passed directly, or zero when p0 is null.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onModifyError_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ModifyResult_, __args);
		}

		static Delegate cb_onModifyError_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ModifyResult_;
		static Delegate GetOnModifyError_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ModifyResult_Handler ()
		{
			if (cb_onModifyError_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ModifyResult_ == null)
				cb_onModifyError_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ModifyResult_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnModifyError_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ModifyResult_);
			return cb_onModifyError_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ModifyResult_;
		}

		static void n_OnModifyError_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ModifyResult_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java enum handle is wrapped as a TripEventModifyResult without taking ownership,
			// so the caller's reference stays valid.
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnModifyError (p0);
		}
		#pragma warning restore 0169

		/// <summary>
		/// Per-instance cache of the onModifyError ID, resolved on the object's own class.
		/// </summary>
		IntPtr id_onModifyError_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ModifyResult_;

		/// <summary>
		/// Peer table for the Java interface. Validate uses its class handle, and the ThresholdType
		/// property reports its managed type.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyListener", typeof (ITripEventModifyListenerInvoker));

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
			// This reports the object's runtime class, held in class_ref, rather than the
			// interface class from the peer table.
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Returns the managed listener for a handle, with ownership handled as transfer directs.
		/// </summary>
		public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListener GetObject (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventModifyListener> (handle, transfer);
		}

		/// <summary>
		/// Any handle that is not an instance of TripEvent$ModifyListener is rejected with
		/// InvalidCastException before the base constructor stores it.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.compatibility.apilevel1.TripEvent.ModifyListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Only a non-zero reference is deleted, and zeroing it afterwards makes a repeated
			// Dispose a no-op for the class reference.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ITripEventModifyListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The runtime class comes back as a local reference. It becomes global so it lasts as
			// long as the wrapper, and the local copy is released at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}
	}

}
