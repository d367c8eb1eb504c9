/*
 * Binds a Java enum of seven constants to C#. Each property reads a static Java field through JNI.
 * GetByInt, ValueOf and Values call the Java class's static methods, and IntVal calls an instance
 * method. All of these resolve their IDs through the one static _members table. Returned Java
 * references are wrapped in managed peers that own their local references. The sealed class and
 * internal constructor leave Java as the only source of instances.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria.Enums
{
	/// <summary>
	/// Registered against the existing Java class, and no callable wrapper is generated because the
	/// Java side needs no new class.
	/// </summary>
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/enums/VehicleType", DoNotGenerateAcw=true)]
	public sealed class VehicleType : global::Java.Lang.Enum {


		[Register ("BIKE")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleType Bike {
			get {
				// Each read calls into JNI again and builds a wrapper for the returned reference.
				// Comparing two reads therefore depends on how the peers are matched, not on any
				// caching in this getter.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleType>(_members.StaticFields.GetObjectValue ("BIKE.Lde/velviren/android/lorriria/enums/VehicleType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("BUS")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleType Bus {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleType>(_members.StaticFields.GetObjectValue ("BUS.Lde/velviren/android/lorriria/enums/VehicleType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("CAR")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleType Car {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleType>(_members.StaticFields.GetObjectValue ("CAR.Lde/velviren/android/lorriria/enums/VehicleType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("MOTORBIKE")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleType Motorbike {
			get {
				// MOTORBIKE appears in C# as Motorbike, because only the first letter stays upper
				// case in the managed name.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleType>(_members.StaticFields.GetObjectValue ("MOTORBIKE.Lde/velviren/android/lorriria/enums/VehicleType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("PEDESTRIAN")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleType Pedestrian {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleType>(_members.StaticFields.GetObjectValue ("PEDESTRIAN.Lde/velviren/android/lorriria/enums/VehicleType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("TAXI")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleType Taxi {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleType>(_members.StaticFields.GetObjectValue ("TAXI.Lde/velviren/android/lorriria/enums/VehicleType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("TRUCK")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleType Truck {
			get {
				// Reading Truck returns the Java constant that ValueOf("TRUCK") finds, since both
				// resolve the same Java name.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleType>(_members.StaticFields.GetObjectValue ("TRUCK.Lde/velviren/android/lorriria/enums/VehicleType;").Handle, JniHandleOwnership.TransferLocalRef);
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
				// Overridden so the base class's member calls use this Java class's ID table
				// rather than the one for java.lang.Enum.
				return _members;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get {
				// The base binding code compares this handle against the object's actual Java
				// class when it chooses how to dispatch a call.
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get {
				// The managed counterpart of the handle above, taken from the same _members table.
				return _members.ManagedPeerType;
			}
		}

		internal VehicleType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}


		public unsafe int IntVal {
			[Register ("getIntVal", "()I", "")]
			get {
				const string __id = "getIntVal.()I";
				
					// The int comes straight from the Java getIntVal, so any range or meaning it
					// has is set on the Java side.
					var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
					return __rm;
							}
		}

		[Register ("getByInt", "(I)Lde/velviren/android/lorriria/enums/VehicleType;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.VehicleType GetByInt (int p0)
		{
			const string __id = "getByInt.(I)Lde/velviren/android/lorriria/enums/VehicleType;";
		
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// Packs the int for the call to getByInt(I). An int that the Java method does not map
			// produces whatever that method returns or throws, and it is passed through unchanged.
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleType>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("valueOf", "(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/VehicleType;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.VehicleType ValueOf (string p0)
		{
			const string __id = "valueOf.(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/VehicleType;";
			// Converts the name to a Java string local reference that lasts until the finally
			// block deletes it, even after an exception. Names use Java spelling, such as
			// "PEDESTRIAN".
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// The constant from Java valueOf is wrapped with ownership of its local reference,
				// so no handle stays open after the method returns.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleType>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[Register ("values", "()[Lde/velviren/android/lorriria/enums/VehicleType;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.VehicleType[] Values ()
		{
			const string __id = "values.()[Lde/velviren/android/lorriria/enums/VehicleType;";
		
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			// Builds a managed array from the Java values() result, with one wrapper per constant
			// in Java declaration order.
			return (global::DE.Velviren.Android.Lorriria.Enums.VehicleType[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::DE.Velviren.Android.Lorriria.Enums.VehicleType));
		}

		/// <summary>
		/// Links every member of this class to the Java class path. Changing either the path or the
		/// type breaks every lookup above.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/enums/VehicleType", typeof (VehicleType));
	}
}
