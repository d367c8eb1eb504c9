/*
 * Exposes the Java enum TripEvent$ModifyResult to managed code; this is the type OnModifyError
 * passes to a modify listener. Every member reaches Java through the _members peer table and wraps
 * what comes back in a managed TripEventModifyResult. ValueOf and Values call the enum's static
 * methods, and the four constant properties read its static fields. Nothing is cached on the
 * managed side, so each access makes a JNI call. Instances come only from wrapping Java references
 * through the internal constructor.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1 {
		/// <java-name>com/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyResult</java-name>
		[global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyResult", DoNotGenerateAcw=true)]
		public sealed partial class TripEventModifyResult : global::Java.Lang.Enum {


			/// <summary>
			/// Class handle of the Java enum, read from the peer table on each access rather than
			/// stored here.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}
				/// <summary>
				/// Peer table for the enum. The member strings below are a Java name, a dot, then
				/// the JNI signature, such as valueOf followed by a String-to-ModifyResult
				/// signature.
				/// </summary>
				static readonly JniPeerMembers _members =  new XAPeerMembers ("com/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyResult", typeof (TripEventModifyResult));
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override IntPtr ThresholdClass {
				// Unlike the listener wrappers, this reports the class from the peer table, since
				// the enum type is fixed.
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// The (IntPtr, JniHandleOwnership) form is the one Java.Lang.Object.GetObject uses
			/// when it wraps a returned enum reference.
			/// </summary>
			internal TripEventModifyResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyResult;", "")]
			public static unsafe global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult ValueOf (string p0)
			{
				// The name is turned into a new Java string. Its local reference is deleted in
				// finally, even when valueOf throws, as Java's Enum.valueOf does for a name with
				// no matching constant.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_p0);
					var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyResult;", __args);
					// TransferLocalRef hands the returned local reference to the wrapper, so it is
					// not deleted here.
					return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			[global::Android.Runtime.Register ("values", "()[Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyResult;", "")]
			public static unsafe global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult[] Values ()
			{
				// values() returns a Java array of the constants in declaration order. GetArray
				// takes ownership of its local reference and converts it into a managed
				// TripEventModifyResult array.
				return (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyResult;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult));
			}

			[global::Android.Runtime.Register ("NO_ACTIVE_ROUTE")]
			public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult NoActiveRoute {
				get {
					// Each read fetches the static field through JNI and wraps the returned local
					// reference, so two reads involve two JNI calls.
					return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult> (_members.StaticFields.GetObjectValue ("NO_ACTIVE_ROUTE.Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyResult;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("OUT_OF_RANGE")]
			public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult OutOfRange {
				get {
					// Same field-read pattern, here for OUT_OF_RANGE. The field string pairs the
					// Java constant name with the enum's own type signature.
					return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult> (_members.StaticFields.GetObjectValue ("OUT_OF_RANGE.Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyResult;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("UNKNOWN_EVENT")]
			public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult UnknownEvent {
				get {
					// Reads UNKNOWN_EVENT the same way. The wrapper takes over the local reference
					// the field read returns.
					return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult> (_members.StaticFields.GetObjectValue ("UNKNOWN_EVENT.Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyResult;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			[global::Android.Runtime.Register ("INVALID_URI")]
			public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult InvalidUri {
				get {
					// Reads INVALID_URI, the last constant read here, through the same uncached
					// JNI field access.
					return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripEventModifyResult> (_members.StaticFields.GetObjectValue ("INVALID_URI.Lcom/zenmefen/navapp/compatibility/apilevel1/TripEvent$ModifyResult;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		}
}
