/*
 * Exposes a Java enum from the com.zenmefen.navapp package to C# as a sealed wrapper whose five
 * static properties each fetch one constant, such as NO_ACTIVE_TRIP or STARTED_OK, from Java. All
 * JNI access goes through the shared _members table, which is bound to the Java class name
 * "com/zenmefen/navapp/Debug$TripDemoResult". Each property getter, ValueOf and Values calls into
 * Java and wraps the returned reference with GetObject or GetArray. Nothing is cached on the
 * managed side, so every property read is a fresh JNI field read. The only constructor is
 * internal, so C# code cannot create new constants and gets instances only from these members.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp {
    // Metadata.xml XPath class reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Debug.TripDemoResult']"
    [global::Android.Runtime.Register("com/zenmefen/navapp/Debug$TripDemoResult", DoNotGenerateAcw = true)]
    public sealed class DebugTripDemoResult : global::Java.Lang.Enum {

		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Debug.TripDemoResult']/field[@name='NO_ACTIVE_TRIP']"
        [Register ("NO_ACTIVE_TRIP")]
		public static global::Com.Zenmefen.Navapp.DebugTripDemoResult NoActiveTrip {
			get {
				// The lookup key joins the Java field name and its JNI type signature with a dot;
				// both must match the Java declaration exactly, or the lookup fails at runtime.
				var __v = _members.StaticFields.GetObjectValue ("NO_ACTIVE_TRIP.Lcom/zenmefen/navapp/Debug$TripDemoResult;");
				// TransferLocalRef hands the local reference from the field read to the wrapper,
				// which then owns it and releases it, so the getter does not delete it itself.
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.DebugTripDemoResult> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Debug.TripDemoResult']/field[@name='STARTED_FAIL']"
        [Register ("STARTED_FAIL")]
		public static global::Com.Zenmefen.Navapp.DebugTripDemoResult StartedFail {
			get {
				// Same read-and-wrap pattern as NoActiveTrip; only the field name in the key
				// differs.
				var __v = _members.StaticFields.GetObjectValue ("STARTED_FAIL.Lcom/zenmefen/navapp/Debug$TripDemoResult;");
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.DebugTripDemoResult> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Debug.TripDemoResult']/field[@name='STARTED_OK']"
        [Register ("STARTED_OK")]
		public static global::Com.Zenmefen.Navapp.DebugTripDemoResult StartedOk {
			get {
				// The key uses the nested-class form "Debug$TripDemoResult" in the type signature,
				// matching how the JVM names the inner enum.
				var __v = _members.StaticFields.GetObjectValue ("STARTED_OK.Lcom/zenmefen/navapp/Debug$TripDemoResult;");
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.DebugTripDemoResult> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Debug.TripDemoResult']/field[@name='STOPPED_FAIL']"
        [Register ("STOPPED_FAIL")]
		public static global::Com.Zenmefen.Navapp.DebugTripDemoResult StoppedFail {
			get {
				// The signature after the dot is the field's type, which is this enum itself, so
				// the returned object is always wrapped as DebugTripDemoResult.
				var __v = _members.StaticFields.GetObjectValue ("STOPPED_FAIL.Lcom/zenmefen/navapp/Debug$TripDemoResult;");
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.DebugTripDemoResult> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Debug.TripDemoResult']/field[@name='STOPPED_OK']"
        [Register ("STOPPED_OK")]
		public static global::Com.Zenmefen.Navapp.DebugTripDemoResult StoppedOk {
			get {
				// Each access goes through JNI again; callers that read the constant often can
				// hold on to the returned wrapper.
				var __v = _members.StaticFields.GetObjectValue ("STOPPED_OK.Lcom/zenmefen/navapp/Debug$TripDemoResult;");
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.DebugTripDemoResult> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Raw handle of the Java class held by _members, for code in this assembly that needs the
		/// enum's jclass.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Returns the shared static table, so every instance resolves fields and methods
			// against the same Java class.
			get {
				return _members;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// Unlike the interface invokers, this uses the fixed Java class from _members rather
			// than a per-instance runtime class reference.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			// Pairs with ThresholdClass: the managed type recorded in _members, which is
			// DebugTripDemoResult.
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Called when the runtime wraps an existing Java constant; the ownership flag tells the
		/// base class whether to take over or copy the reference.
		/// </summary>
		internal DebugTripDemoResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Static initialization runs before any member above is used, so the properties can rely
		/// on _members already being set.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("com/zenmefen/navapp/Debug$TripDemoResult", typeof (DebugTripDemoResult));

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Debug.TripDemoResult']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/zenmefen/navapp/Debug$TripDemoResult;", "")]
		public static unsafe global::Com.Zenmefen.Navapp.DebugTripDemoResult ValueOf (string p0)
		{
			// Creates a JNI local reference for the Java string, which must be released once the
			// call returns.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// The finally block deletes the string reference even when the Java call throws.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				// Calls the static valueOf on the enum class; the name must match a constant
				// exactly, e.g. "STARTED_OK", not "StartedOk".
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/zenmefen/navapp/Debug$TripDemoResult;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.DebugTripDemoResult> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='Debug.TripDemoResult']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/zenmefen/navapp/Debug$TripDemoResult;", "")]
		public static unsafe global::Com.Zenmefen.Navapp.DebugTripDemoResult[] Values ()
		{
			// Calls the static values() method with no arguments, which is why the argument
			// pointer is null.
			var __rm = _members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/zenmefen/navapp/Debug$TripDemoResult;", null);
			// GetArray converts the Java array into a managed array of wrappers and takes
			// ownership of the local array reference.
			return (global::Com.Zenmefen.Navapp.DebugTripDemoResult[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Zenmefen.Navapp.DebugTripDemoResult));
		}
	}
}
