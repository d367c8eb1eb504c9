/*
 * Exposes a Java enum with three constants to C# through JNI. Every member resolves its Java field
 * or method by name and signature through the shared static _members table. Each constant read or
 * lookup makes a fresh JNI call and wraps the returned local reference in a managed peer, and this
 * class caches nothing itself.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria.Enums
{
	/// <summary>
	/// DoNotGenerateAcw=true stops the build from emitting a Java callable wrapper, since the Java
	/// class already exists and this type only mirrors it.
	/// </summary>
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/enums/LicenceType", DoNotGenerateAcw=true)]
	public sealed class LicenceType : global::Java.Lang.Enum {


		[Register ("APPLICATION")]
		public static global::DE.Velviren.Android.Lorriria.Enums.LicenceType Application {
			get {
				// The key is the Java field name, a dot, then the field's JNI type signature.
				// TransferLocalRef hands the local reference from the field read over to the
				// wrapper, so it is released and not leaked.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.LicenceType>(_members.StaticFields.GetObjectValue ("APPLICATION.Lde/velviren/android/lorriria/enums/LicenceType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("FOLLOW_ME")]
		public static global::DE.Velviren.Android.Lorriria.Enums.LicenceType FollowMe {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.LicenceType>(_members.StaticFields.GetObjectValue ("FOLLOW_ME.Lde/velviren/android/lorriria/enums/LicenceType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("VIA_POINTS")]
		public static global::DE.Velviren.Android.Lorriria.Enums.LicenceType ViaPoints {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.LicenceType>(_members.StaticFields.GetObjectValue ("VIA_POINTS.Lde/velviren/android/lorriria/enums/LicenceType;").Handle, JniHandleOwnership.TransferLocalRef);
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

		/// <summary>
		/// The runtime uses this to wrap an existing Java instance, and transfer says who owns the
		/// handle. Because the constructor is internal, outside code cannot create values that are
		/// not Java constants.
		/// </summary>
		internal LicenceType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}


		public unsafe int IntVal {
			[Register ("getIntVal", "()I", "")]
			get {
				const string __id = "getIntVal.()I";
				
					// Calls getIntVal on the Java object behind this wrapper and returns its int
					// unchanged, so the number tied to each constant comes from the Java class.
					var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
					return __rm;
							}
		}

		[Register ("getByInt", "(I)Lde/velviren/android/lorriria/enums/LicenceType;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.LicenceType GetByInt (int p0)
		{
			const string __id = "getByInt.(I)Lde/velviren/android/lorriria/enums/LicenceType;";
		
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.LicenceType>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("valueOf", "(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/LicenceType;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.LicenceType ValueOf (string p0)
		{
			const string __id = "valueOf.(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/LicenceType;";
			// Makes a Java string local reference from the name, and the finally block deletes it
			// even if the Java call throws. The name needs the Java spelling, for example
			// "FOLLOW_ME" rather than "FollowMe".
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.LicenceType>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[Register ("values", "()[Lde/velviren/android/lorriria/enums/LicenceType;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.LicenceType[] Values ()
		{
			const string __id = "values.()[Lde/velviren/android/lorriria/enums/LicenceType;";
		
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			return (global::DE.Velviren.Android.Lorriria.Enums.LicenceType[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::DE.Velviren.Android.Lorriria.Enums.LicenceType));
		}

		/// <summary>
		/// Holds the Java class path used for every field and method lookup in this type, so it
		/// must match the Java class exactly.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/enums/LicenceType", typeof (LicenceType));
	}
}
