/*
 * Lets managed code call onAllEventsRemoved and onEventRemoved on a Java object that implements
 * TripEvent$Listener, and routes Java calls of those methods to a managed listener. Construction
 * validates the handle and keeps a global reference to the object's runtime class. Each outbound
 * method resolves its own method ID against that class on first use and caches it. Inbound calls
 * go through a cached delegate to an n_ method, which looks up the managed listener, wraps any
 * event argument, and invokes the listener. Dispose releases the class reference before the base
 * releases the object.
 */
using System;
using Android.Runtime;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1 {
	/// <java-name>com/zenmefen/navapp/compatibility/apilevel1/TripEvent$Listener</java-name>
	[Register ("com/zenmefen/navapp/compatibility/apilevel1/TripEvent$Listener", DoNotGenerateAcw=true)]
	internal partial class ITripEventListenerInvoker : global::Java.Lang.Object, global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListener, global::Com.Zenmefen.Navapp.Internals.ICallback {

		/// <summary>
		/// Global reference to the wrapped object's runtime class. Both outbound methods look up
		/// their IDs on it, so it must stay valid until Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <java-name>onAllEventsRemoved</java-name>
		unsafe public void OnAllEventsRemoved ()
		{
			// The signature ()V takes no arguments and returns void, so the call passes no
			// argument buffer.
			if (id_onAllEventsRemoved == IntPtr.Zero)
				id_onAllEventsRemoved = JNIEnv.GetMethodID (class_ref, "onAllEventsRemoved", "()V");
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onAllEventsRemoved);
		}

		static Delegate cb_onAllEventsRemoved;
		/// <summary>
		/// Creates the delegate for the two-handle callback shape once; later calls return the same
		/// cached instance.
		/// </summary>
		static Delegate GetOnAllEventsRemovedHandler ()
		{
			if (cb_onAllEventsRemoved == null)
				cb_onAllEventsRemoved = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnAllEventsRemoved);
			return cb_onAllEventsRemoved;
		}

		/// <summary>
		/// Finds the managed listener bound to the Java object. DoNotTransfer leaves the reference
		/// owned by the calling JNI frame.
		/// </summary>
		static void n_OnAllEventsRemoved (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnAllEventsRemoved ();
		}
		#pragma warning restore 0169

		IntPtr id_onAllEventsRemoved;

		/// <java-name>onEventRemoved</java-name>
		unsafe public void OnEventRemoved (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent p0)
		{
			// The lookup uses the Java type TripEvent in the signature, matching the ITripEvent
			// argument on the managed side.
			if (id_onEventRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ == IntPtr.Zero)
				id_onEventRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ = JNIEnv.GetMethodID (class_ref, "onEventRemoved", "(Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent;)V");
			JValue* __args = stackalloc JValue [1];
			// A null event is sent to Java as a null reference. Otherwise the event's existing
			// handle is passed as is, so no new local reference has to be freed afterwards.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onEventRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_, __args);
		}

		static Delegate cb_onEventRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_;
		static Delegate GetOnEventRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_Handler ()
		{
			if (cb_onEventRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ == null)
				cb_onEventRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnEventRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_);
			return cb_onEventRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_;
		}

		static void n_OnEventRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListener __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The event handle is wrapped as an ITripEvent without taking ownership, because it
			// belongs to the Java caller.
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnEventRemoved (p0);
		}
		#pragma warning restore 0169

		/// <summary>
		/// This ID is kept per instance because it is resolved on this object's own runtime class,
		/// not on a shared static one.
		/// </summary>
		IntPtr id_onEventRemoved_Lcom_zenmefen_navapp_compatibility_apilevel1_TripEvent_;

		/// <summary>
		/// Peer table for the Java interface. java_class_ref reads the interface's class handle
		/// from it for the type check in Validate.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/compatibility/apilevel1/TripEvent$Listener", typeof (ITripEventListenerInvoker));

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

		public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListener GetObject (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Before any wrapping, the handle must be an instance of TripEvent$Listener. Otherwise
			// InvalidCastException reports the object's actual class name.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.compatibility.apilevel1.TripEvent.Listener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The check makes Dispose safe to repeat. After the first call, class_ref is zero and
			// nothing is deleted again.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ITripEventListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The class lookup needs the handle the base constructor has just stored, so it cannot
			// run before base.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}
	}

}
