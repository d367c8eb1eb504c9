/*
 * Lets .NET code call a Java object of the abstract class IApiServiceCallback$Stub when no managed
 * subclass exists for it. Each override packs its arguments into a stack-allocated JNI argument
 * array and invokes the Java method by name and signature through the shared member cache. The
 * Java object's own implementation then runs. Object arguments are passed as their JNI handle, or
 * zero for null, and are kept alive until the call returns.
 */
namespace Com.Zenmefen.Navui.Api {

	/// <java-name>com/zenmefen/navui/api/IApiServiceCallback$Stub</java-name>
	[global::Android.Runtime.Register ("com/zenmefen/navui/api/IApiServiceCallback$Stub", DoNotGenerateAcw=true)]
	internal class ApiServiceCallbackStubInvoker : global::Com.Zenmefen.Navui.Api.ApiServiceCallbackStub {

		/// <summary>
		/// Wraps an existing Java object handle; transfer says whether this peer takes over the JNI
		/// reference or copies it.
		/// </summary>
		public ApiServiceCallbackStubInvoker (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}
		/// <summary>
		/// Caches Java method lookups for this class name, so each method ID is resolved once and
		/// then reused by every call below.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/zenmefen/navui/api/IApiServiceCallback$Stub", typeof (ApiServiceCallbackStubInvoker));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Returning this type's own cache makes the base class resolve methods against this
			// Java class.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			// Reports this invoker as the managed peer type, so the runtime treats it as the
			// binding itself rather than as a user subclass.
			get { return _members.ManagedPeerType; }
		}

		[global::Android.Runtime.Register ("internalReply", "(ILcom/zenmefen/navui/api/ApiMessage;)V", "GetInternalReply_ILcom_zenmefen_navui_api_ApiMessage_Handler")]
		public override unsafe void InternalReply (int p0, global::Com.Zenmefen.Navui.Api.ApiMessage p1)
		{
			// The id is name plus JNI signature: an int and an ApiMessage in, V meaning a void
			// return.
			const string __id = "internalReply.(ILcom/zenmefen/navui/api/ApiMessage;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (p0);
				// A null message becomes IntPtr.Zero, which Java receives as null.
				__args [1] = new global::Java.Interop.JniArgumentValue ((p1 == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				// A virtual call, so the concrete Java override runs.
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				// Only the raw handle is in __args, so p1 must not be collected, and its handle
				// must not be released, before Java returns.
				global::System.GC.KeepAlive (p1);
			}
		}

		[global::Android.Runtime.Register ("onError", "(II)V", "GetOnError_IIHandler")]
		public override unsafe void OnError (int p0, int p1)
		{
			const string __id = "onError.(II)V";
			// Both arguments are plain ints with no handles, so this method needs no KeepAlive.
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new global::Java.Interop.JniArgumentValue (p0);
			__args [1] = new global::Java.Interop.JniArgumentValue (p1);
			_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

		[global::Android.Runtime.Register ("onException", "(ILcom/zenmefen/navui/api/ApiException;)V", "GetOnException_ILcom_zenmefen_navui_api_ApiException_Handler")]
		public override unsafe void OnException (int p0, global::Com.Zenmefen.Navui.Api.ApiException p1)
		{
			const string __id = "onException.(ILcom/zenmefen/navui/api/ApiException;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (p0);
				__args [1] = new global::Java.Interop.JniArgumentValue ((p1 == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (p1);
			}
		}

		[global::Android.Runtime.Register ("reply", "(Lcom/zenmefen/navui/api/ApiMessage;)V", "GetReply_Lcom_zenmefen_navui_api_ApiMessage_Handler")]
		public override unsafe void Reply (global::Com.Zenmefen.Navui.Api.ApiMessage p0)
		{
			const string __id = "reply.(Lcom/zenmefen/navui/api/ApiMessage;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// A single argument, handled like the message in InternalReply.
				__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

	}
}
