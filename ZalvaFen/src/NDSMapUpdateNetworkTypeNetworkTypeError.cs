/*
 * Exposes a Java enum of network-type errors to managed code. Each constant is fetched from its
 * Java static field on every access rather than cached, and the managed peer for it comes from
 * GetObject. ValueOf and Values call the enum's static Java methods by their JNI signatures and
 * convert the results back into managed peers. All Java member access goes through the shared
 * `_members` table.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp
{
	[global::Android.Runtime.Register ("com/zenmefen/navapp/NDSMapUpdateNetworkType$NetworkTypeError", DoNotGenerateAcw=true)]
	public sealed class NDSMapUpdateNetworkTypeNetworkTypeError : global::Java.Lang.Enum
	{

		[global::Android.Runtime.Register ("INVALID_COMBINATION")]
		public static global::Com.Zenmefen.Navapp.NDSMapUpdateNetworkTypeNetworkTypeError InvalidCombination {
					get {
						// The field read yields a local reference; TransferLocalRef hands it to
						// GetObject, which frees it once the peer is found or made.
						return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.NDSMapUpdateNetworkTypeNetworkTypeError>(_members.StaticFields.GetObjectValue("INVALID_COMBINATION.Lcom/zenmefen/navapp/NDSMapUpdateNetworkType$NetworkTypeError;").Handle, JniHandleOwnership.TransferLocalRef);
					}
				}

		[global::Android.Runtime.Register ("INVALID_TYPE")]
		public static global::Com.Zenmefen.Navapp.NDSMapUpdateNetworkTypeNetworkTypeError InvalidType {
					get {
						return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.NDSMapUpdateNetworkTypeNetworkTypeError>(_members.StaticFields.GetObjectValue("INVALID_TYPE.Lcom/zenmefen/navapp/NDSMapUpdateNetworkType$NetworkTypeError;").Handle, JniHandleOwnership.TransferLocalRef);
					}
				}

		/// <summary>
		/// Java class reference for the enum, held by `_members`.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by GetObject to wrap a Java enum constant; `transfer` decides whether the peer
		/// takes ownership of the reference.
		/// </summary>
		internal NDSMapUpdateNetworkTypeNetworkTypeError(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/zenmefen/navapp/NDSMapUpdateNetworkType$NetworkTypeError;", "")]
		public static unsafe global::Com.Zenmefen.Navapp.NDSMapUpdateNetworkTypeNetworkTypeError ValueOf (string p0)
		{
			// Creates a Java string from the name so it can be passed by JNI; Java's valueOf
			// throws IllegalArgumentException for a name that matches no constant.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/zenmefen/navapp/NDSMapUpdateNetworkType$NetworkTypeError;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.NDSMapUpdateNetworkTypeNetworkTypeError> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// The Java string is a local reference, so it is freed here even when the call
				// throws.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[global::Android.Runtime.Register ("values", "()[Lcom/zenmefen/navapp/NDSMapUpdateNetworkType$NetworkTypeError;", "")]
		public static unsafe global::Com.Zenmefen.Navapp.NDSMapUpdateNetworkTypeNetworkTypeError[] Values ()
		{
			const string __id = "values.()[Lcom/zenmefen/navapp/NDSMapUpdateNetworkType$NetworkTypeError;";
			// Invoked with no arguments; the result is a local reference to a fresh Java array of
			// the constants in declaration order.
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			// GetArray copies each element into a managed peer and, with TransferLocalRef, frees
			// the array reference afterwards.
			return (global::Com.Zenmefen.Navapp.NDSMapUpdateNetworkTypeNetworkTypeError[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Zenmefen.Navapp.NDSMapUpdateNetworkTypeNetworkTypeError));
		}
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/zenmefen/navapp/NDSMapUpdateNetworkType$NetworkTypeError", typeof (NDSMapUpdateNetworkTypeNetworkTypeError));
	}
}
