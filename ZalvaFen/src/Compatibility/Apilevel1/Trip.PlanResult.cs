/*
 * Exposes the Java enum of trip-planning outcomes to managed code as a sealed wrapper over a Java
 * enum. Each of the ten constant properties reads the matching static field from the Java class on
 * every access and wraps the returned reference. ValueOf and Values call the enum's static valueOf
 * and values methods through the same _members table. Instances are never created from managed
 * code: the internal handle constructor only wraps a Java constant that already exists, for
 * example one arriving through the plan listener callback.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1 {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/class[@name='Trip.PlanResult']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult", DoNotGenerateAcw=true)]
	public sealed class TripPlanResult
		: global::Java.Lang.Enum
	{

		/// <summary>
		/// Each constant getter reads the Java static field by a key of the form name, dot, JNI
		/// type. TransferLocalRef hands the resulting local reference to the wrapper, so the getter
		/// leaves no reference behind. The read is repeated on every access; no value is cached
		/// here.
		/// </summary>
		[Register ("DESTINATION_NOT_FOUND")]
		public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult DestinationNotFound {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult> (_members.StaticFields.GetObjectValue ("DESTINATION_NOT_FOUND.Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("NO_TRIP_FOUND")]
		public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult NoTripFound {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult> (_members.StaticFields.GetObjectValue ("NO_TRIP_FOUND.Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("NO_TRIP_FOUND_CRITERIA_FAILED")]
		public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult NoTripFoundCriteriaFailed {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult> (_members.StaticFields.GetObjectValue ("NO_TRIP_FOUND_CRITERIA_FAILED.Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("PLAN_OK")]
		public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult PlanOk {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult> (_members.StaticFields.GetObjectValue ("PLAN_OK.Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("SOURCE_NOT_FOUND")]
		public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult SourceNotFound {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult> (_members.StaticFields.GetObjectValue ("SOURCE_NOT_FOUND.Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("TRIP_CANCELLED")]
		public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult TripCancelled {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult> (_members.StaticFields.GetObjectValue ("TRIP_CANCELLED.Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("TRIP_NOT_FOUND")]
		public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult TripNotFound {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult> (_members.StaticFields.GetObjectValue ("TRIP_NOT_FOUND.Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("TRIP_PLANNING_ABANDONED")]
		public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult TripPlanningAbandoned {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult> (_members.StaticFields.GetObjectValue ("TRIP_PLANNING_ABANDONED.Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("TRIP_PLANNING_INTERRUPTED")]
		public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult TripPlanningInterrupted {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult> (_members.StaticFields.GetObjectValue ("TRIP_PLANNING_INTERRUPTED.Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("UNKNOWN_ERROR")]
		public static global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult UnknownError {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult> (_members.StaticFields.GetObjectValue ("UNKNOWN_ERROR.Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Hides the inherited class_ref so that code in this assembly gets the enum's own class
		/// handle, which _members owns.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Wraps an existing Java enum constant from its handle; transfer says whether the wrapper
		/// takes over that reference. No Java object is created.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute ("Code", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification="Required to satisfy the Android.Runtime.JavaObject classloading machinery")]
		internal TripPlanResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/class[@name='Trip.PlanResult']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult;", "")]
		public static unsafe global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult ValueOf (string? p0)
		{
			// The name has to exist as a Java string for the call, so a local reference is created
			// here and freed in the finally block, even when valueOf throws.
			var native_p0 = JNIEnv.NewString (p0);
			try {
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				// Looks up the constant by its exact Java name. For example, "PLAN_OK" yields the
				// same constant as PlanOk, while "plan_ok" or an unknown name makes Java's
				// Enum.valueOf throw instead of returning.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult;", __args);
				// The returned local reference is handed to the wrapper (TransferLocalRef), so
				// only the argument string needs explicit cleanup.
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/class[@name='Trip.PlanResult']/method[@name='values' and count(parameter)=0]"
		[global::Android.Runtime.Register ("values", "()[Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult;", "")]
		public static unsafe global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult[] Values ()
		{
			// Key of the form name, dot, JNI signature that _members uses to find and cache the
			// static method.
			const string __id = "values.()[Lcom/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult;";
			try {
				// values takes no arguments, so null is passed instead of an argument buffer.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// Converts the returned Java array into a managed TripPlanResult array and takes
				// ownership of the array's local reference. Java's values returns the constants in
				// declaration order.
				return (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.TripPlanResult));
			} finally {
			}
		}

		/// <summary>
		/// Binds every static field and method lookup in this class to the Java Trip$PlanResult
		/// class.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("com/zenmefen/navapp/compatibility/apilevel1/Trip$PlanResult", typeof (TripPlanResult));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// Unlike the listener wrappers, this does not need a per-instance class reference: a
			// Java enum constant's class here is the enum class held by _members.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			// Managed type that the runtime associates with this Java class when it creates peers.
			get { return _members.ManagedPeerType; }
		}

	}
}
