/*
 * Exposes a Java class of static helpers to C#. Each member packs its arguments into JNI values
 * and calls the Java member of the same name through the shared _members table, which binds the
 * class by its JNI name. No logic runs on the managed side: results come back either as primitives
 * or as wrappers around the Java objects returned. The constructors exist only so the Java class
 * can be instantiated or subclassed from C#. Object arguments are kept alive until each call
 * returns. Each string argument becomes a temporary Java string that is released afterwards.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp.Internals {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ReflectionUtils']"
	[Register ("com/zenmefen/navapp/internals/ReflectionUtils", DoNotGenerateAcw=true)]
	public class ReflectionUtils : global::Java.Lang.Object {

		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ReflectionUtils']/field[@name='DEBUG_DATA_OBJECT_COMPARISON']"
		[Register ("DEBUG_DATA_OBJECT_COMPARISON")]
		public static bool DebugDataObjectComparison {
			// Reads the Java static field on every access, so no managed copy can go stale. The .Z
			// suffix is the JNI signature for boolean and must match the field's declared type, or
			// the lookup fails.
			get {
				return _members.StaticFields.GetBooleanValue ("DEBUG_DATA_OBJECT_COMPARISON.Z");
			}
			set {
				// Writes straight into the Java static field, so Java code and every later read of
				// this property see the new value at once.
				_members.StaticFields.SetValue ("DEBUG_DATA_OBJECT_COMPARISON.Z", value);
			}
		}

		/// <summary>
		/// This is the raw handle of the Java class bound by _members; it is read through the
		/// shared table rather than stored separately.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType give the base object the Java class and managed type
		/// that this binding declares. The base object compares these against an instance's real
		/// type when it chooses how to dispatch calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object instead of creating one; transfer says whether the wrapper
		/// takes over the given reference.
		/// </summary>
		protected ReflectionUtils (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ReflectionUtils']/constructor[@name='ReflectionUtils' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe ReflectionUtils ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the Java object already exists, for example when construction
			// from the Java side activated this managed peer. In that case no second object is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			// Allocates the Java object for this.GetType(), so a managed subclass gets its own
			// Java counterpart. SetHandle then takes ownership of the local reference, and only
			// after that does FinishCreateInstance run the Java no-argument constructor on it.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Every member uses this table. Each lookup key is the Java member name, a dot, and its
		/// JNI signature, so any rename or signature change on the Java side must be mirrored in
		/// these strings.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/internals/ReflectionUtils", typeof (ReflectionUtils));

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ReflectionUtils']/method[@name='addNewUidToDataObject' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.internals.DataObjectInvocationHandler']]"
		[Register ("addNewUidToDataObject", "(Lcom/zenmefen/navapp/internals/DataObjectInvocationHandler;)V", "")]
		public static unsafe void AddNewUidToDataObject (global::Com.Zenmefen.Navapp.Internals.DataObjectInvocationHandler p0)
		{
			// The argument array lives on the stack for this call only. A null p0 is sent as a
			// zero handle, which Java sees as null. Because of the cast to Java.Lang.Object, a
			// non-null argument must be a Java-backed object.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.StaticMethods.InvokeVoidMethod ("addNewUidToDataObject.(Lcom/zenmefen/navapp/internals/DataObjectInvocationHandler;)V", __args);
			} finally {
				// Keeps p0 from being collected while Java still uses its handle; without this the
				// wrapper could be finalized mid-call. Every reference argument below gets the
				// same treatment.
				global::System.GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ReflectionUtils']/method[@name='clientNeedApiFiltering' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("clientNeedApiFiltering", "(I)Z", "")]
		public static unsafe bool ClientNeedApiFiltering (int p0)
		{
			// Int arguments are passed by value, so nothing needs to be kept alive and no
			// try/finally is used.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			return _members.StaticMethods.InvokeBooleanMethod ("clientNeedApiFiltering.(I)Z", __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ReflectionUtils']/method[@name='clientSupportsNewProtocol' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("clientSupportsNewProtocol", "(I)Z", "")]
		public static unsafe bool ClientSupportsNewProtocol (int p0)
		{
			// Same shape as ClientNeedApiFiltering; only the Java method called differs.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			return _members.StaticMethods.InvokeBooleanMethod ("clientSupportsNewProtocol.(I)Z", __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ReflectionUtils']/method[@name='compareTwoDataObjects' and count(parameter)=2 and parameter[1][@type='com.zenmefen.navapp.internals.Data'] and parameter[2][@type='com.zenmefen.navapp.internals.Data']]"
		[Register ("compareTwoDataObjects", "(Lcom/zenmefen/navapp/internals/Data;Lcom/zenmefen/navapp/internals/Data;)Z", "")]
		public static unsafe bool CompareTwoDataObjects (global::Com.Zenmefen.Navapp.Internals.IData p0, global::Com.Zenmefen.Navapp.Internals.IData p1)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Either argument may be null. Both are passed as handles, and the comparison
				// itself runs entirely in Java.
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				return _members.StaticMethods.InvokeBooleanMethod ("compareTwoDataObjects.(Lcom/zenmefen/navapp/internals/Data;Lcom/zenmefen/navapp/internals/Data;)Z", __args);
			} finally {
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ReflectionUtils']/method[@name='createExceptionForInvokeError' and count(parameter)=2 and parameter[1][@type='java.lang.Throwable'] and parameter[2][@type='org.json.JSONObject']]"
		[Register ("createExceptionForInvokeError", "(Ljava/lang/Throwable;Lorg/json/JSONObject;)Ljava/lang/RuntimeException;", "")]
		public static unsafe global::Java.Lang.RuntimeException CreateExceptionForInvokeError (global::Java.Lang.Throwable p0, global::Org.Json.JSONObject p1)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Throwable already derives from Java.Lang.Object, so its Handle is read without a
				// cast.
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : p0.Handle);
				__args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				// The Java method returns the exception instead of throwing it. It arrives as a
				// local reference that GetObject takes over, so the caller receives a managed
				// wrapper and decides whether to throw it.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("createExceptionForInvokeError.(Ljava/lang/Throwable;Lorg/json/JSONObject;)Ljava/lang/RuntimeException;", __args);
				return global::Java.Lang.Object.GetObject<global::Java.Lang.RuntimeException> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ReflectionUtils']/method[@name='createExceptionForInvokeError' and count(parameter)=3 and parameter[1][@type='java.lang.Throwable'] and parameter[2][@type='org.json.JSONObject'] and parameter[3][@type='java.lang.String']]"
		[Register ("createExceptionForInvokeError", "(Ljava/lang/Throwable;Lorg/json/JSONObject;Ljava/lang/String;)Ljava/lang/RuntimeException;", "")]
		public static unsafe global::Java.Lang.RuntimeException CreateExceptionForInvokeError (global::Java.Lang.Throwable p0, global::Org.Json.JSONObject p1, string p2)
		{
			// The string is converted before the try, so the finally block can release the
			// temporary Java string in every outcome, including when the call raises a Java
			// exception.
			IntPtr native_p2 = JNIEnv.NewString (p2);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : p0.Handle);
				__args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				__args [2] = new JniArgumentValue (native_p2);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("createExceptionForInvokeError.(Ljava/lang/Throwable;Lorg/json/JSONObject;Ljava/lang/String;)Ljava/lang/RuntimeException;", __args);
				return global::Java.Lang.Object.GetObject<global::Java.Lang.RuntimeException> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Deleting the local reference frees only this side's handle; whatever the Java
				// method kept stays valid.
				JNIEnv.DeleteLocalRef (native_p2);
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ReflectionUtils']/method[@name='createRuntimeExceptionFromClass' and count(parameter)=2 and parameter[1][@type='java.lang.Class'] and parameter[2][@type='java.lang.String']]"
		[Register ("createRuntimeExceptionFromClass", "(Ljava/lang/Class;Ljava/lang/String;)Ljava/lang/RuntimeException;", "")]
		public static unsafe global::Java.Lang.RuntimeException CreateRuntimeExceptionFromClass (global::Java.Lang.Class p0, string p1)
		{
			// Same pattern as the three-argument CreateExceptionForInvokeError: the string is
			// created first and always released in the finally block.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (native_p1);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("createRuntimeExceptionFromClass.(Ljava/lang/Class;Ljava/lang/String;)Ljava/lang/RuntimeException;", __args);
				// Ownership of the returned local reference passes to the wrapper, so nothing here
				// deletes it.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.RuntimeException> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p1);
				global::System.GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ReflectionUtils']/method[@name='filterOutNewAPIs' and count(parameter)=2 and parameter[1][@type='java.lang.Class'] and parameter[2][@type='java.lang.Object']]"
		[Register ("filterOutNewAPIs", "(Ljava/lang/Class;Ljava/lang/Object;)V", "")]
		public static unsafe void FilterOutNewAPIs (global::Java.Lang.Class p0, global::Java.Lang.Object p1)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				// The call returns nothing, so both handles are only passed along and kept alive
				// until Java is done.
				_members.StaticMethods.InvokeVoidMethod ("filterOutNewAPIs.(Ljava/lang/Class;Ljava/lang/Object;)V", __args);
			} finally {
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ReflectionUtils']/method[@name='getRequestId' and count(parameter)=1 and parameter[1][@type='org.json.JSONObject']]"
		[Register ("getRequestId", "(Lorg/json/JSONObject;)I", "")]
		public static unsafe int GetRequestId (global::Org.Json.JSONObject p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// The int comes back exactly as the Java method returned it; no conversion or
				// checking happens here.
				return _members.StaticMethods.InvokeInt32Method ("getRequestId.(Lorg/json/JSONObject;)I", __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ReflectionUtils']/method[@name='isInternalException' and count(parameter)=1 and parameter[1][@type='java.lang.Class']]"
		[Register ("isInternalException", "(Ljava/lang/Class;)Z", "")]
		public static unsafe bool IsInternalException (global::Java.Lang.Class p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// A null class is sent to Java as null; any handling of that case is up to the
				// Java method.
				return _members.StaticMethods.InvokeBooleanMethod ("isInternalException.(Ljava/lang/Class;)Z", __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='ReflectionUtils']/method[@name='setUidToDataObject' and count(parameter)=2 and parameter[1][@type='com.zenmefen.navapp.internals.DataObjectInvocationHandler'] and parameter[2][@type='int']]"
		[Register ("setUidToDataObject", "(Lcom/zenmefen/navapp/internals/DataObjectInvocationHandler;I)V", "")]
		public static unsafe void SetUidToDataObject (global::Com.Zenmefen.Navapp.Internals.DataObjectInvocationHandler p0, int p1)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// p1 goes in the second slot as a plain int; the slot order must match the JNI
				// signature in the key string.
				__args [1] = new JniArgumentValue (p1);
				_members.StaticMethods.InvokeVoidMethod ("setUidToDataObject.(Lcom/zenmefen/navapp/internals/DataObjectInvocationHandler;I)V", __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

	}
}
