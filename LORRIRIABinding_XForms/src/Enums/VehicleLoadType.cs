/*
 * Gives C# access to a Java enum with nine constants. Each constant property reads the matching
 * static Java field through JNI on every access. The static methods GetByInt, ValueOf and Values
 * forward to the Java class's static methods of the same Java names. All member IDs come from the
 * single static _members table built from the Java class path. Every object handed back is a
 * managed peer that takes over the JNI local reference it was built from. The class is sealed and
 * has an internal constructor, so the only instances are wrappers around Java objects.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria.Enums
{
	/// <summary>
	/// Maps this type to the Java class path. DoNotGenerateAcw keeps the build from producing a
	/// Java-side class for it.
	/// </summary>
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/enums/VehicleLoadType", DoNotGenerateAcw=true)]
	public sealed class VehicleLoadType : global::Java.Lang.Enum {


		[Register ("AGRICULTURE_LOAD")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType AgricultureLoad {
			get {
				// GetObject turns the field's local reference into a typed wrapper.
				// TransferLocalRef means the wrapper, not this getter, is responsible for freeing
				// it.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType>(_members.StaticFields.GetObjectValue ("AGRICULTURE_LOAD.Lde/velviren/android/lorriria/enums/VehicleLoadType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("BUILDING_LOAD")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType BuildingLoad {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType>(_members.StaticFields.GetObjectValue ("BUILDING_LOAD.Lde/velviren/android/lorriria/enums/VehicleLoadType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("COMMODITY_LOAD")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType CommodityLoad {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType>(_members.StaticFields.GetObjectValue ("COMMODITY_LOAD.Lde/velviren/android/lorriria/enums/VehicleLoadType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("DEAD_LOAD")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType DeadLoad {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType>(_members.StaticFields.GetObjectValue ("DEAD_LOAD.Lde/velviren/android/lorriria/enums/VehicleLoadType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("EXPLOSIVE_LOAD")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType ExplosiveLoad {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType>(_members.StaticFields.GetObjectValue ("EXPLOSIVE_LOAD.Lde/velviren/android/lorriria/enums/VehicleLoadType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("GENERAL_HAZARDOUS_LOAD")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType GeneralHazardousLoad {
			get {
				// The managed name drops the underscores of the Java field, so
				// GENERAL_HAZARDOUS_LOAD is read as GeneralHazardousLoad while ValueOf still
				// expects the Java form.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType>(_members.StaticFields.GetObjectValue ("GENERAL_HAZARDOUS_LOAD.Lde/velviren/android/lorriria/enums/VehicleLoadType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("HARMFUL_TO_WATER")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType HarmfulToWater {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType>(_members.StaticFields.GetObjectValue ("HARMFUL_TO_WATER.Lde/velviren/android/lorriria/enums/VehicleLoadType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("LIVESTOCK_LOAD")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType LivestockLoad {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType>(_members.StaticFields.GetObjectValue ("LIVESTOCK_LOAD.Lde/velviren/android/lorriria/enums/VehicleLoadType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("SANITARY_WASTE")]
		public static global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType SanitaryWaste {
			get {
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType>(_members.StaticFields.GetObjectValue ("SANITARY_WASTE.Lde/velviren/android/lorriria/enums/VehicleLoadType;").Handle, JniHandleOwnership.TransferLocalRef);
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
				// Returns the same static table every instance uses, so the base class and this
				// class share one set of resolved IDs.
				return _members;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get {
				// Same handle as class_ref, which the base binding code reads to know which Java
				// class this wrapper stands for.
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
		/// An internal constructor means instances only arise when the runtime wraps a Java
		/// reference. The ownership flag it receives decides whether the wrapper frees the handle.
		/// </summary>
		internal VehicleLoadType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}


		public unsafe int IntVal {
			[Register ("getIntVal", "()I", "")]
			get {
				const string __id = "getIntVal.()I";
				
					// Invokes the Java instance method with no arguments, and no argument block is
					// built because the pointer is null.
					var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
					return __rm;
							}
		}

		[Register ("getByInt", "(I)Lde/velviren/android/lorriria/enums/VehicleLoadType;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType GetByInt (int p0)
		{
			const string __id = "getByInt.(I)Lde/velviren/android/lorriria/enums/VehicleLoadType;";
		
			// One argument on the stack is enough for the Java signature (I). The block is
			// released when the method returns, after the JNI call has finished using it.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			// The Java result is a local reference that the wrapper takes over, so the caller does
			// nothing to free it.
			return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("valueOf", "(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/VehicleLoadType;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType ValueOf (string p0)
		{
			const string __id = "valueOf.(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/VehicleLoadType;";
			// JNI needs a Java string, not a managed one. The try/finally makes sure this local
			// reference is deleted on every path out of the method.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				// Runs the Java static valueOf, which matches names exactly and by case.
				// "DEAD_LOAD" finds a constant, but "DeadLoad" or "dead_load" does not.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[Register ("values", "()[Lde/velviren/android/lorriria/enums/VehicleLoadType;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType[] Values ()
		{
			const string __id = "values.()[Lde/velviren/android/lorriria/enums/VehicleLoadType;";
		
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			// The Java array's local reference passes to GetArray, which builds one wrapper per
			// element. With nine constants, the array normally has nine entries in Java
			// declaration order.
			return (global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadType));
		}

		/// <summary>
		/// Built once per type from the Java class path and the managed type. Every ID lookup in
		/// the class goes through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/enums/VehicleLoadType", typeof (VehicleLoadType));
	}
}
