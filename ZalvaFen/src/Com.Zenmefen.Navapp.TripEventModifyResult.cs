/*
 * Represents the Java enum TripEvent$ModifyResult in managed code. It reads the enum's five
 * constants from Java static fields and offers its valueOf and values methods. Every call goes
 * through _members, which resolves static fields and methods by a combined "name.signature" key.
 * Each object handle that comes back is handed to a managed peer with TransferLocalRef, so the
 * peer owns and frees it. The class handle is static and shared rather than held per instance.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='TripEvent.ModifyResult']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/TripEvent$ModifyResult", DoNotGenerateAcw=true)]
	public sealed partial class TripEventModifyResult : global::Java.Lang.Enum {
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			// Returns the shared class handle from _members; unlike the invoker wrappers, no
			// per-instance global reference is made, so none has to be released.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The static members below obtain instances through GetObject from a Java handle rather
		/// than by calling this constructor directly.
		/// </summary>
		internal TripEventModifyResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='TripEvent.ModifyResult']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/zenmefen/navapp/TripEvent$ModifyResult;", "")]
		public static unsafe global::Com.Zenmefen.Navapp.TripEventModifyResult ValueOf (string p0)
		{
			// NewString creates a local Java string that must be freed. The finally deletes it
			// whether valueOf returns or throws, for example when Java's enum valueOf finds no
			// constant with that name and raises IllegalArgumentException.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				// The key joins the method name and its JNI signature with a dot: "valueOf" plus
				// "(Ljava/lang/String;)" for one String in and
				// "Lcom/zenmefen/navapp/TripEvent$ModifyResult;" for one ModifyResult out.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/zenmefen/navapp/TripEvent$ModifyResult;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripEventModifyResult> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='TripEvent.ModifyResult']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/zenmefen/navapp/TripEvent$ModifyResult;", "")]
		public static unsafe global::Com.Zenmefen.Navapp.TripEventModifyResult[] Values ()
		{
			// values() returns a Java array as a local reference. GetArray takes it over with
			// TransferLocalRef and converts it into a managed TripEventModifyResult array, and
			// null is passed as the argument list because the method takes none.
			return (global::Com.Zenmefen.Navapp.TripEventModifyResult[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/zenmefen/navapp/TripEvent$ModifyResult;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Zenmefen.Navapp.TripEventModifyResult));
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/TripEvent$ModifyResult", typeof (TripEventModifyResult));
		// The following are fields from: com.zenmefen.navapp.TripEvent.ModifyResult

		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='TripEvent.ModifyResult']/field[@name='INVALID_ATTRIBUTE']"
		[Register ("INVALID_ATTRIBUTE")]
		public static global::Com.Zenmefen.Navapp.TripEventModifyResult InvalidAttribute {
			get {
				// Each access reads the static field afresh through JNI and wraps the returned
				// local reference. Nothing is cached here, so every read of a constant costs one
				// JNI field lookup.
				global::Java.Interop.JniObjectReference __ret = _members.StaticFields.GetObjectValue ("INVALID_ATTRIBUTE.Lcom/zenmefen/navapp/TripEvent$ModifyResult;");
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripEventModifyResult> (__ret.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='TripEvent.ModifyResult']/field[@name='INVALID_URI']"
		[Register ("INVALID_URI")]
		public static global::Com.Zenmefen.Navapp.TripEventModifyResult InvalidUri {
			get {
				global::Java.Interop.JniObjectReference __ret = _members.StaticFields.GetObjectValue ("INVALID_URI.Lcom/zenmefen/navapp/TripEvent$ModifyResult;");
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripEventModifyResult> (__ret.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='TripEvent.ModifyResult']/field[@name='NO_ACTIVE_ROUTE']"
		[Register ("NO_ACTIVE_ROUTE")]
		public static global::Com.Zenmefen.Navapp.TripEventModifyResult NoActiveRoute {
			get {
				global::Java.Interop.JniObjectReference __ret = _members.StaticFields.GetObjectValue ("NO_ACTIVE_ROUTE.Lcom/zenmefen/navapp/TripEvent$ModifyResult;");
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripEventModifyResult> (__ret.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='TripEvent.ModifyResult']/field[@name='OUT_OF_RANGE']"
		[Register ("OUT_OF_RANGE")]
		public static global::Com.Zenmefen.Navapp.TripEventModifyResult OutOfRange {
			get {
				global::Java.Interop.JniObjectReference __ret = _members.StaticFields.GetObjectValue ("OUT_OF_RANGE.Lcom/zenmefen/navapp/TripEvent$ModifyResult;");
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripEventModifyResult> (__ret.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='TripEvent.ModifyResult']/field[@name='UNKNOWN_EVENT']"
		[Register ("UNKNOWN_EVENT")]
		public static global::Com.Zenmefen.Navapp.TripEventModifyResult UnknownEvent {
			get {
				// The key pairs the field name UNKNOWN_EVENT with its JNI type, the enum's own
				// class, in the same way as the four constants above.
				global::Java.Interop.JniObjectReference __ret = _members.StaticFields.GetObjectValue ("UNKNOWN_EVENT.Lcom/zenmefen/navapp/TripEvent$ModifyResult;");
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.TripEventModifyResult> (__ret.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
