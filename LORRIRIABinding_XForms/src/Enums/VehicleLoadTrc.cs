/*
 * Binds a Java enum with five constants, B through E and NONE, to C# wrappers. Every getter,
 * lookup and the IntVal property resolves against the Java class through the one static _members
 * table. Results come back as JNI local references. Each reference is handed to a managed peer
 * with TransferLocalRef, so the caller never releases handles. Outside code cannot construct
 * instances. They only appear as wrappers around objects returned from Java.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria.Enums
{
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/enums/VehicleLoadTrc", DoNotGenerateAcw=true)]
	public sealed class VehicleLoadTrc : global::Java.Lang.Enum {


		[Register ("B")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc B {
			get {
				// Returns the Java constant B. The field key pairs the name with its JNI type
				// signature, "L", the class path and ";", so a mismatch in either part breaks the
				// lookup.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc>(_members.StaticFields.GetObjectValue ("B.Lde/velviren/android/lorriria/enums/VehicleLoadTrc;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("C")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc C {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc>(_members.StaticFields.GetObjectValue ("C.Lde/velviren/android/lorriria/enums/VehicleLoadTrc;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("D")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc D {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc>(_members.StaticFields.GetObjectValue ("D.Lde/velviren/android/lorriria/enums/VehicleLoadTrc;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("E")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc E {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc>(_members.StaticFields.GetObjectValue ("E.Lde/velviren/android/lorriria/enums/VehicleLoadTrc;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("NONE")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc None {
			get {
				// NONE is an ordinary Java constant here, not a null. Compare against this
				// property rather than checking for null when no value is meant.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc>(_members.StaticFields.GetObjectValue ("NONE.Lde/velviren/android/lorriria/enums/VehicleLoadTrc;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		internal static IntPtr class_ref {
			get {
				// Internal shortcut to the raw JNI class handle that _members holds for this Java
				// class.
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
				// The managed type recorded in _members, which lets the base class tell this exact
				// type apart from a subclass.
				return _members.ManagedPeerType;
			}
		}

		/// <summary>
		/// Only the runtime calls this, passing a Java reference and an ownership mode, when Java
		/// hands back one of these constants.
		/// </summary>
		internal VehicleLoadTrc (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}


		public unsafe int IntVal {
			[Register ("getIntVal", "()I", "")]
			get {
				const string __id = "getIntVal.()I";
				
					// Uses the abstract-method invoker, so the call dispatches on the Java
					// object's actual class and returns whatever int that implementation gives.
					var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
					return __rm;
							}
		}

		[Register ("getByInt", "(I)Lde/velviren/android/lorriria/enums/VehicleLoadTrc;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc GetByInt (int p0)
		{
			const string __id = "getByInt.(I)Lde/velviren/android/lorriria/enums/VehicleLoadTrc;";
		
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// Wraps p0 as a JNI int argument for the static getByInt(I) call. Feeding it x.IntVal
			// passes that number back to Java, but which constant comes back depends on the Java
			// mapping.
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("valueOf", "(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/VehicleLoadTrc;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc ValueOf (string p0)
		{
			const string __id = "valueOf.(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/VehicleLoadTrc;";
			// The managed name becomes a Java string local reference, which must stay alive until
			// the call returns and is deleted in the finally block.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// Wraps the returned constant. A name that matches no Java constant, such as
				// "None" instead of "NONE", makes the Java valueOf throw, and that exception
				// surfaces here.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[Register ("values", "()[Lde/velviren/android/lorriria/enums/VehicleLoadTrc;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc[] Values ()
		{
			const string __id = "values.()[Lde/velviren/android/lorriria/enums/VehicleLoadTrc;";
		
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			// Returns a new managed array on each call, so changes to it do not affect the Java
			// enum.
			return (global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc));
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/enums/VehicleLoadTrc", typeof (VehicleLoadTrc));
	}
}
