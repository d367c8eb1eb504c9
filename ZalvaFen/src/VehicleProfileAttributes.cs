/*
 * Exposes the attribute key names of the Java class com/zenmefen/navapp/VehicleProfile$Attributes
 * as C# string constants, each registered under its Java field name. It also lets managed code
 * create a new instance of that class or wrap an existing one. Because the values are const,
 * callers compile them in and reading them never goes through JNI; only construction uses the
 * shared _members lookup.
 */
using System;
using Android.Runtime;

namespace Com.Zenmefen.Navapp {
	[global::Android.Runtime.RegisterAttribute ("com/zenmefen/navapp/VehicleProfile$Attributes", DoNotGenerateAcw=true)]
	public class VehicleProfileAttributes : global::Java.Lang.Object {
		// The following are fields from: com.zenmefen.navapp.VehicleProfile.Attributes
		[global::Android.Runtime.RegisterAttribute ("PLANNING_SPEED_LIMIT")]
		public const string PlanningSpeedLimit = (string) "PLANNING_SPEED_LIMIT";

		[global::Android.Runtime.RegisterAttribute ("VEHICLE_COMMERCIAL")]
		public const string VehicleCommercial = (string) "VEHICLE_COMMERCIAL";

		[global::Android.Runtime.RegisterAttribute ("VEHICLE_ENGINE_TYPE")]
		public const string VehicleEngineType = (string) "VEHICLE_ENGINE_TYPE";

		[global::Android.Runtime.RegisterAttribute ("VEHICLE_FUEL_TYPE")]
		public const string VehicleFuelType = (string) "VEHICLE_FUEL_TYPE";

		[global::Android.Runtime.RegisterAttribute ("VEHICLE_HAZMAT")]
		public const string VehicleHazmat = (string) "VEHICLE_HAZMAT";

		[global::Android.Runtime.RegisterAttribute ("VEHICLE_LICENCE_PLATE_NUMBER")]
		public const string VehicleLicencePlateNumber = (string) "VEHICLE_LICENCE_PLATE_NUMBER";

		[global::Android.Runtime.RegisterAttribute ("VEHICLE_MEASURE_AXLE_WEIGHT")]
		public const string VehicleMeasureAxleWeight = (string) "VEHICLE_MEASURE_AXLE_WEIGHT";

		[global::Android.Runtime.RegisterAttribute ("VEHICLE_MEASURE_HEIGHT")]
		public const string VehicleMeasureHeight = (string) "VEHICLE_MEASURE_HEIGHT";

		[global::Android.Runtime.RegisterAttribute ("VEHICLE_MEASURE_LENGTH")]
		public const string VehicleMeasureLength = (string) "VEHICLE_MEASURE_LENGTH";

		[global::Android.Runtime.RegisterAttribute ("VEHICLE_MEASURE_TOTAL_WEIGHT")]
		public const string VehicleMeasureTotalWeight = (string) "VEHICLE_MEASURE_WEIGHT";

		[global::Android.Runtime.RegisterAttribute ("VEHICLE_MEASURE_WIDTH")]
		public const string VehicleMeasureWidth = (string) "VEHICLE_MEASURE_WIDTH";

		[global::Android.Runtime.RegisterAttribute ("VEHICLE_TYPE")]
		public const string VehicleType = (string) "VEHICLE_TYPE";

		/// <summary>
		/// Shared peer metadata for the Java class; class_ref and ThresholdClass both read its
		/// class handle, so this type keeps no per-instance reference to release.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/VehicleProfile$Attributes", typeof (VehicleProfileAttributes));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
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
		/// Wraps an existing Java object: the reference is adopted as transfer specifies and no new
		/// Java instance is created.
		/// </summary>
		protected VehicleProfileAttributes (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public unsafe VehicleProfileAttributes ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// JNI descriptor of the Java no-argument constructor, shared by both creation steps
			// below.
			const string __id = "()V";

			// If a handle is already present, the constructor stops here and no second Java object
			// is made.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// Passes the runtime type, which may be a subclass of this one, so creation is based
			// on the actual managed type.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
			// TransferLocalRef hands the fresh local reference to this peer, which then owns its
			// release.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			// Comes after SetHandle because it is given this peer and finishes construction on the
			// handle just stored.
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}
	}
}
