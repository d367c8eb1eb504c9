/*
 * Mirrors a Java enum that has two constants so C# can read them and convert to and from ints and
 * names. Calls go through JNI using member keys that _members resolves against the Java class.
 * Each returned Java reference is wrapped in a managed peer that owns its local reference. The
 * lookups hold no state of their own.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria.Enums
{
	/// <summary>
	/// The registered path links this managed type to the existing Java class, and no Java wrapper
	/// is generated for it.
	/// </summary>
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/enums/Request", DoNotGenerateAcw=true)]
	public sealed class Request : global::Java.Lang.Enum {


		[Register ("ID_INIT")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Request IdInit {
			get {
				// Reads the static Java field on every access with no caching, so code that uses
				// it in a hot loop should store the result in a local.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Request>(_members.StaticFields.GetObjectValue ("ID_INIT.Lde/velviren/android/lorriria/enums/Request;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("NO_REQUEST_ID")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Request NoRequestId {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Request>(_members.StaticFields.GetObjectValue ("NO_REQUEST_ID.Lde/velviren/android/lorriria/enums/Request;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		internal Request (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}


		public unsafe int IntVal {
			[Register ("getIntVal", "()I", "")]
			get {
				const string __id = "getIntVal.()I";
				
					// The key "getIntVal.()I" names a method that takes no arguments and returns a
					// Java int, which arrives here as a C# int.
					var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
					return __rm;
							}
		}

		[Register ("getByInt", "(I)Lde/velviren/android/lorriria/enums/Request;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.Request GetByInt (int p0)
		{
			const string __id = "getByInt.(I)Lde/velviren/android/lorriria/enums/Request;";
		
			// The single int argument goes into a stack-allocated slot that lives only for this
			// call. If the Java method throws for an int it does not know, the exception comes
			// through this call.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Request>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("valueOf", "(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/Request;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.Request ValueOf (string p0)
		{
			const string __id = "valueOf.(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/Request;";
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Request>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Frees the Java string made from p0 whether or not the lookup succeeded, so
				// repeated failing lookups do not fill the JNI local reference table.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[Register ("values", "()[Lde/velviren/android/lorriria/enums/Request;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.Request[] Values ()
		{
			const string __id = "values.()[Lde/velviren/android/lorriria/enums/Request;";
		
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			// Copies the Java array into a managed array of wrappers and takes ownership of the
			// array's local reference. The order follows Java's values().
			return (global::DE.Velviren.Android.Lorriria.Enums.Request[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::DE.Velviren.Android.Lorriria.Enums.Request));
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/enums/Request", typeof (Request));
	}
}
