/*
 * Binds an abstract Java service client so C# code can both call it and subclass it. Calls from C#
 * go through _members to the Java methods. The TAG, mClosed and mContext fields are read and
 * written on the Java object on every access. Calls from Java to an overridable method reach C#
 * through the n_ callbacks: the Register attribute names a handler getter, the getter builds and
 * caches a delegate, and that delegate finds the managed peer and calls its virtual member, so
 * managed overrides run. ServiceClientInvoker wraps a Java instance that has no managed subclass
 * and gets ServiceIntent from Java.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp.Internals {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ServiceClient']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/internals/ServiceClient", DoNotGenerateAcw=true)]
	public abstract class ServiceClient : global::Java.Lang.Object, global::Com.Zenmefen.Navapp.Internals.IRequestClient {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ServiceClient']/field[@name='TAG']"
		[Register ("TAG")]
		protected string Tag {
			get {
				// Reads the Java instance field on each access. TransferLocalRef lets the string
				// helper release the local reference once the text has been copied.
				return JNIEnv.GetString (_members.InstanceFields.GetObjectValue ("TAG.Ljava/lang/String;", this).Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				// The new Java string is a temporary local reference. After the field is set, the
				// finally block deletes the local handle; the value stored in the field is
				// unaffected.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					_members.InstanceFields.SetValue ("TAG.Ljava/lang/String;", this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ServiceClient']/field[@name='mClosed']"
		[Register ("mClosed")]
		protected global::Java.Util.Concurrent.Atomic.AtomicBoolean MClosed {
			get {
				// Each read returns a wrapper around the Java AtomicBoolean itself, so changes
				// made to the flag through it are shared with Java code.
				return global::Java.Lang.Object.GetObject<global::Java.Util.Concurrent.Atomic.AtomicBoolean> (_members.InstanceFields.GetObjectValue ("mClosed.Ljava/util/concurrent/atomic/AtomicBoolean;", this).Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				// ToLocalJniHandle produces a fresh local reference for the value, and the finally
				// block releases it after the store.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue ("mClosed.Ljava/util/concurrent/atomic/AtomicBoolean;", this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ServiceClient']/field[@name='mContext']"
		[Register ("mContext")]
		protected global::Android.Content.Context MContext {
			get {
				// The context lives only on the Java object; nothing is cached on the managed side
				// between reads.
				return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (_members.InstanceFields.GetObjectValue ("mContext.Landroid/content/Context;", this).Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue ("mContext.Landroid/content/Context;", this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java object that already exists; ServiceClientInvoker is built through this
		/// path.
		/// </summary>
		protected ServiceClient (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ServiceClient']/constructor[@name='ServiceClient' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.zenmefen.navapp.ErrorCallback'] and parameter[3][@type='java.lang.String']]"
		[Register (".ctor", "(Landroid/content/Context;Lcom/zenmefen/navapp/ErrorCallback;Ljava/lang/String;)V", "")]
		public unsafe ServiceClient (global::Android.Content.Context p0, global::Com.Zenmefen.Navapp.IErrorCallback p1, string p2)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips Java construction when this peer is already bound to a Java object.
			if (Handle != IntPtr.Zero)
				return;

			// The arguments go to the Java constructor in order: context, then error callback,
			// then the string. Null objects become zero handles.
			IntPtr native_p2 = JNIEnv.NewString (p2);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				__args [2] = new JniArgumentValue (native_p2);
				// Creates the Java object for the actual managed type, so a C# subclass's
				// overrides are tied to it. The local reference is handed to SetHandle before
				// FinishCreateInstance runs the Java constructor.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Lcom/zenmefen/navapp/ErrorCallback;Ljava/lang/String;)V", this.GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Lcom/zenmefen/navapp/ErrorCallback;Ljava/lang/String;)V", this, __args);
			} finally {
				// The temporary string is freed and both object arguments are kept alive whether
				// construction succeeds or throws.
				JNIEnv.DeleteLocalRef (native_p2);
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Cached delegate for Java calls to getServiceIntent. It is built on the first request and
		/// then reused for every later call.
		/// </summary>
		static Delegate cb_getServiceIntent;
		static Delegate GetGetServiceIntentHandler ()
		{
			if (cb_getServiceIntent == null)
				cb_getServiceIntent = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetServiceIntent);
			return cb_getServiceIntent;
		}

		static IntPtr n_GetServiceIntent (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because the JNI call owns native__this; the lookup yields the
			// managed peer for that Java object.
			global::Com.Zenmefen.Navapp.Internals.ServiceClient __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Internals.ServiceClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed Intent becomes a new local reference, which Java receives as the
			// method's return value.
			return JNIEnv.ToLocalJniHandle (__this.ServiceIntent);
		}

		// AbstractMethod
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ServiceClient']/method[@name='getServiceIntent' and count(parameter)=0]"
		protected abstract global::Android.Content.Intent ServiceIntent {
			// The third Register argument names GetGetServiceIntentHandler. Through it, Java calls
			// to getServiceIntent on a managed subclass are routed to that subclass's override of
			// this property.
			[Register ("getServiceIntent", "()Landroid/content/Intent;", "GetGetServiceIntentHandler")]
			get;
		}
		static Delegate cb_close;
		static Delegate GetCloseHandler ()
		{
			if (cb_close == null)
				cb_close = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Close);
			return cb_close;
		}

		static void n_Close (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zenmefen.Navapp.Internals.ServiceClient __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Internals.ServiceClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// This is a virtual call, so a managed override of Close handles the call that came
			// from Java.
			__this.Close ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ServiceClient']/method[@name='close' and count(parameter)=0]"
		[Register ("close", "()V", "GetCloseHandler")]
		public virtual unsafe void Close ()
		{
			// The base object's threshold type decides between a virtual and a non-virtual Java
			// call. As a result, a C# subclass override that calls base.Close reaches the Java
			// implementation instead of calling itself again.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("close.()V", this, null);
		}

		static Delegate cb_init;
		static Delegate GetInitHandler ()
		{
			if (cb_init == null)
				cb_init = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Init);
			return cb_init;
		}

		static void n_Init (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zenmefen.Navapp.Internals.ServiceClient __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Internals.ServiceClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Routes the Java init call to the managed virtual, so a subclass override of Init
			// runs.
			__this.Init ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ServiceClient']/method[@name='init' and count(parameter)=0]"
		[Register ("init", "()V", "GetInitHandler")]
		public virtual unsafe void Init ()
		{
			// Reaches the Java init with the same dispatch rule as Close.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("init.()V", this, null);
		}

		static Delegate cb_registerClientRequestCallback_Lcom_zenmefen_navapp_internals_RequestClient_ClientRequestCallback_;
		static Delegate GetRegisterClientRequestCallback_Lcom_zenmefen_navapp_internals_RequestClient_ClientRequestCallback_Handler ()
		{
			if (cb_registerClientRequestCallback_Lcom_zenmefen_navapp_internals_RequestClient_ClientRequestCallback_ == null)
				cb_registerClientRequestCallback_Lcom_zenmefen_navapp_internals_RequestClient_ClientRequestCallback_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_RegisterClientRequestCallback_Lcom_zenmefen_navapp_internals_RequestClient_ClientRequestCallback_);
			return cb_registerClientRequestCallback_Lcom_zenmefen_navapp_internals_RequestClient_ClientRequestCallback_;
		}

		static void n_RegisterClientRequestCallback_Lcom_zenmefen_navapp_internals_RequestClient_ClientRequestCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.Internals.ServiceClient __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Internals.ServiceClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The callback is looked up without taking over its reference, which stays owned by
			// the JNI call.
			global::Com.Zenmefen.Navapp.Internals.IRequestClientClientRequestCallback p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Internals.IRequestClientClientRequestCallback> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RegisterClientRequestCallback (p0);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ServiceClient']/method[@name='registerClientRequestCallback' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.internals.RequestClient.ClientRequestCallback']]"
		[Register ("registerClientRequestCallback", "(Lcom/zenmefen/navapp/internals/RequestClient$ClientRequestCallback;)V", "GetRegisterClientRequestCallback_Lcom_zenmefen_navapp_internals_RequestClient_ClientRequestCallback_Handler")]
		public virtual unsafe void RegisterClientRequestCallback (global::Com.Zenmefen.Navapp.Internals.IRequestClientClientRequestCallback p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A non-null callback must be a Java-backed object, because only its handle is
				// passed to Java.
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("registerClientRequestCallback.(Lcom/zenmefen/navapp/internals/RequestClient$ClientRequestCallback;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		static Delegate cb_serviceRequest_Lcom_zenmefen_navui_api_ApiMessage_;
		static Delegate GetServiceRequest_Lcom_zenmefen_navui_api_ApiMessage_Handler ()
		{
			if (cb_serviceRequest_Lcom_zenmefen_navui_api_ApiMessage_ == null)
				cb_serviceRequest_Lcom_zenmefen_navui_api_ApiMessage_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_ServiceRequest_Lcom_zenmefen_navui_api_ApiMessage_);
			return cb_serviceRequest_Lcom_zenmefen_navui_api_ApiMessage_;
		}

		static void n_ServiceRequest_Lcom_zenmefen_navui_api_ApiMessage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.Internals.ServiceClient __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Internals.ServiceClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navui.Api.ApiMessage p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navui.Api.ApiMessage> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Hands the Java message to the managed virtual, so a subclass can handle requests
			// arriving from Java.
			__this.ServiceRequest (p0);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ServiceClient']/method[@name='serviceRequest' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navui.api.ApiMessage']]"
		[Register ("serviceRequest", "(Lcom/zenmefen/navui/api/ApiMessage;)V", "GetServiceRequest_Lcom_zenmefen_navui_api_ApiMessage_Handler")]
		public virtual unsafe void ServiceRequest (global::Com.Zenmefen.Navui.Api.ApiMessage p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("serviceRequest.(Lcom/zenmefen/navui/api/ApiMessage;)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Lookups are keyed to the Java class name; the invoker below keeps its own table for the
		/// same class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/internals/ServiceClient", typeof (ServiceClient));

	}

	/// <summary>
	/// Registered under the same Java class name, so a Java ServiceClient object without a C#
	/// subclass can still be surfaced as a ServiceClient.
	/// </summary>
	[global::Android.Runtime.Register ("com/zenmefen/navapp/internals/ServiceClient", DoNotGenerateAcw=true)]
	internal class ServiceClientInvoker : ServiceClient {

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the invoker's own type as the threshold type.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// AbstractMethod
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ServiceClient']/method[@name='getServiceIntent' and count(parameter)=0]"
		protected override  unsafe global::Android.Content.Intent ServiceIntent {
			[Register ("getServiceIntent", "()Landroid/content/Intent;", "GetGetServiceIntentHandler")]
			get {
				// InvokeAbstractObjectMethod calls the Java object's own getServiceIntent, and
				// GetObject takes over the returned local reference.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("getServiceIntent.()Landroid/content/Intent;", this, null);
				return global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/internals/ServiceClient", typeof (ServiceClientInvoker));

		/// <summary>
		/// Public so that a wrapper can be created around an existing Java handle.
		/// </summary>
		public ServiceClientInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

	}
}
