/*
 * Wraps the Java class de/velviren/android/lorriria/Api as a C# peer type. Each static property
 * and method makes one JNI call to a static Java method. The call goes through the shared _members
 * cache, using a string of the form "javaName.jniSignature". String arguments become JNI local
 * references before the call and are deleted in a finally block. A listener argument is passed by
 * its Java handle and kept reachable until the call returns. Each int result is returned exactly
 * as Java gives it. The class holds no state besides _members.
 */
using System;

namespace DE.Velviren.Android.Lorriria {
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/Api", DoNotGenerateAcw=true)]
	public class Api : global::Java.Lang.Object {
		/// <summary>
		/// One member cache per Java class, created when the type is first used. Every __id string
		/// below is resolved through it, so a name or signature that does not match the Java class
		/// fails only when that member is first called.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("de/velviren/android/lorriria/Api", typeof (Api));

		/// <summary>
		/// Raw JNI class handle read from the cache, for other binding code in this assembly that
		/// needs a jclass. The new modifier marks that it hides a same-named inherited member.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the inherited Java.Lang.Object machinery this class's cache, so base operations
		/// resolve against the Java Api class and not the base class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType give the base this type's JNI class and managed type.
		/// The runtime compares against them to tell an exact Api apart from a managed subclass
		/// when it dispatches calls.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when the runtime needs a managed peer for a Java object it already holds. transfer
		/// says whether this peer takes over the given reference or leaves it with the caller.
		/// </summary>
		protected Api (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Creates a new Java Api object through its no-argument constructor. The base call starts
		/// with no handle and DoNotTransfer, so the body decides whether a Java object must still
		/// be made.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe Api () : base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle here means the Java object existed before this body ran and the
			// peer is already attached to it. Creating another would leave two Java objects for
			// one peer.
			if (Handle != IntPtr.Zero)
				return;

			// Passing GetType() rather than typeof(Api) lets a managed subclass be created through
			// its own Java counterpart.
			global::Java.Interop.JniObjectReference reference = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
			// TransferLocalRef makes this peer take ownership of the new local reference. The
			// handle has to be in place before FinishCreateInstance completes creation, which is
			// why SetHandle sits between the two calls.
			SetHandle (reference.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Each read makes a fresh JNI call to the static Java getter and nothing is cached, so two
		/// reads can differ. The same holds for every int property below.
		/// </summary>
		public static unsafe int ApiVersion {
			[global::Android.Runtime.Register ("getApiVersion", "()I", "")]
			get {
				const string __id = "getApiVersion.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int DataUsageMonthlyLimit {
			[global::Android.Runtime.Register ("getDataUsageMonthlyLimit", "()I", "")]
			get {
				const string __id = "getDataUsageMonthlyLimit.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int DataUsageRemainingQuota {
			[global::Android.Runtime.Register ("getDataUsageRemainingQuota", "()I", "")]
			get {
				const string __id = "getDataUsageRemainingQuota.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int MapVersion {
			[global::Android.Runtime.Register ("getMapVersion", "()I", "")]
			get {
				const string __id = "getMapVersion.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int MaptripVersion {
			[global::Android.Runtime.Register ("getMaptripVersion", "()I", "")]
			get {
				const string __id = "getMaptripVersion.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='Api']/method[@name='customFunction' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("customFunction", "(Ljava/lang/String;Ljava/lang/String;)I", "")]
		public static unsafe int CustomFunction (string? p0, string? p1)
		{
			// Both local references are made before the try. The finally deletes them whether the
			// Java call returns or throws, so repeated calls do not fill the thread's JNI local
			// reference table.
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			IntPtr native_p1 = global::Android.Runtime.JNIEnv.NewString (p1);
			try {
				// One slot per Java parameter, in signature order (String, String). The array
				// lives on this stack frame and is valid only for the duration of the call.
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_p0);
				__args [1] = new global::Java.Interop.JniArgumentValue (native_p1);
				const string __id = "customFunction.(Ljava/lang/String;Ljava/lang/String;)I";
				return _members.StaticMethods.InvokeInt32Method (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='Api']/method[@name='enableLogging' and count(parameter)=6 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='boolean'] and parameter[6][@type='boolean']]"
		[global::Android.Runtime.Register ("enableLogging", "(Ljava/lang/String;IIIZZ)I", "")]
		public static unsafe int EnableLogging (string? p0, int p1, int p2, int p3, bool p4, bool p5)
		{
			// Only the String needs a local reference. The three ints and two bools travel by
			// value in slots 1 to 5, matching the IIIZZ part of the signature, so only native_p0
			// is freed.
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [6];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_p0);
				__args [1] = new global::Java.Interop.JniArgumentValue (p1);
				__args [2] = new global::Java.Interop.JniArgumentValue (p2);
				__args [3] = new global::Java.Interop.JniArgumentValue (p3);
				__args [4] = new global::Java.Interop.JniArgumentValue (p4);
				__args [5] = new global::Java.Interop.JniArgumentValue (p5);
				const string __id = "enableLogging.(Ljava/lang/String;IIIZZ)I";
				return _members.StaticMethods.InvokeInt32Method (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='Api']/method[@name='enableNetworkConnections' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[global::Android.Runtime.Register ("enableNetworkConnections", "(Z)I", "")]
		public static unsafe int EnableNetworkConnections (bool p0)
		{
			// A bool needs no reference, so there is nothing to free and no try/finally.
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new global::Java.Interop.JniArgumentValue (p0);
			const string __id = "enableNetworkConnections.(Z)I";
			return _members.StaticMethods.InvokeInt32Method (__id, __args);
		}

		[global::Android.Runtime.Register ("findServer", "()I", "")]
		public static unsafe int FindServer ()
		{
			// Parameterless calls pass null instead of an argument pointer. The int is the Java
			// method's return value, passed through unchanged.
			const string __id = "findServer.()I";
			return _members.StaticMethods.InvokeInt32Method (__id, null);
		}

		[global::Android.Runtime.Register ("hideServer", "()I", "")]
		public static unsafe int HideServer ()
		{
			const string __id = "hideServer.()I";
			return _members.StaticMethods.InvokeInt32Method (__id, null);
		}

		[global::Android.Runtime.Register ("init", "()I", "")]
		public static unsafe int Init ()
		{
			// Nothing in this class checks that Init has run before other members are used, or
			// that Uninit comes last.
			const string __id = "init.()I";
			return _members.StaticMethods.InvokeInt32Method (__id, null);
		}

		[global::Android.Runtime.Register ("isNetworkConnectionEnabled", "()I", "")]
		public static unsafe int IsNetworkConnectionEnabled ()
		{
			const string __id = "isNetworkConnectionEnabled.()I";
			return _members.StaticMethods.InvokeInt32Method (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='Api']/method[@name='registerListener' and count(parameter)=1 and parameter[1][@type='de.velviren.android.lorriria.ApiListener']]"
		[global::Android.Runtime.Register ("registerListener", "(Lde/velviren/android/lorriria/ApiListener;)V", "")]
		public static unsafe void RegisterListener (global::DE.Velviren.Android.Lorriria.IApiListener? p0)
		{
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// A null listener is sent as a Java null. A non-null listener must derive from
				// Java.Lang.Object; an IApiListener implementation that does not fails this cast
				// with InvalidCastException before any JNI call.
				__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				const string __id = "registerListener.(Lde/velviren/android/lorriria/ApiListener;)V";
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				// Keeps the listener reachable until the Java call has returned, so a collection
				// cannot release the handle passed above while Java is reading it.
				global::System.GC.KeepAlive (p0);
			}
		}

		[global::Android.Runtime.Register ("resetDataUsageMonthlyLimit", "()I", "")]
		public static unsafe int ResetDataUsageMonthlyLimit ()
		{
			const string __id = "resetDataUsageMonthlyLimit.()I";
			return _members.StaticMethods.InvokeInt32Method (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='Api']/method[@name='sendText' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("sendText", "(Ljava/lang/String;)I", "")]
		public static unsafe int SendText (string? p0)
		{
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_p0);
				const string __id = "sendText.(Ljava/lang/String;)I";
				return _members.StaticMethods.InvokeInt32Method (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='Api']/method[@name='setDataUsageMonthlyLimit' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("setDataUsageMonthlyLimit", "(I)I", "")]
		public static unsafe int SetDataUsageMonthlyLimit (int p0)
		{
			// The int is passed as is; no range check is made here.
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new global::Java.Interop.JniArgumentValue (p0);
			const string __id = "setDataUsageMonthlyLimit.(I)I";
			return _members.StaticMethods.InvokeInt32Method (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='Api']/method[@name='showApp' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("showApp", "(Ljava/lang/String;Ljava/lang/String;)I", "")]
		public static unsafe int ShowApp (string? p0, string? p1)
		{
			// Same pattern as CustomFunction: two local references, released together in finally.
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			IntPtr native_p1 = global::Android.Runtime.JNIEnv.NewString (p1);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_p0);
				__args [1] = new global::Java.Interop.JniArgumentValue (native_p1);
				const string __id = "showApp.(Ljava/lang/String;Ljava/lang/String;)I";
				return _members.StaticMethods.InvokeInt32Method (__id, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		[global::Android.Runtime.Register ("showServer", "()I", "")]
		public static unsafe int ShowServer ()
		{
			const string __id = "showServer.()I";
			return _members.StaticMethods.InvokeInt32Method (__id, null);
		}

		[global::Android.Runtime.Register ("stopServer", "()I", "")]
		public static unsafe int StopServer ()
		{
			const string __id = "stopServer.()I";
			return _members.StaticMethods.InvokeInt32Method (__id, null);
		}

		[global::Android.Runtime.Register ("uninit", "()I", "")]
		public static unsafe int Uninit ()
		{
			const string __id = "uninit.()I";
			return _members.StaticMethods.InvokeInt32Method (__id, null);
		}

	}
}
