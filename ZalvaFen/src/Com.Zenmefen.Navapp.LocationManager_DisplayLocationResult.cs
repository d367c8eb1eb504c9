/*
 * Wraps a Java enum, reached through JNI, that describes how a display-location request ended. Its
 * two static properties read the Java enum constants each time they are accessed. ValueOf and
 * Values call the enum's static methods through the shared _members table. Unlike the invokers,
 * the class reference here is the enum class itself, taken statically from _members. Only the
 * runtime creates instances, through the internal handle constructor.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='LocationManager.DisplayLocationResult']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/LocationManager$DisplayLocationResult", DoNotGenerateAcw=true)]
	public sealed class LocationManagerDisplayLocationResult : global::Java.Lang.Enum {

		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='LocationManager.DisplayLocationResult']/field[@name='LOCATION_NOT_FOUND']"
		[Register ("LOCATION_NOT_FOUND")]
		public static global::Com.Zenmefen.Navapp.LocationManagerDisplayLocationResult LocationNotFound {
			get {
				// The key joins the Java field name and its type descriptor with a dot;
				// StaticFields uses both parts to find the field.
				const string __id = "LOCATION_NOT_FOUND.Lcom/zenmefen/navapp/LocationManager$DisplayLocationResult;";
		var __v = _members.StaticFields.GetObjectValue (__id);
				// TransferLocalRef hands the local reference returned by the field read to the
				// wrapper, which takes over releasing it.
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.LocationManagerDisplayLocationResult> (__v.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='LocationManager.DisplayLocationResult']/field[@name='LOCATION_OK']"
		[Register ("LOCATION_OK")]
		public static global::Com.Zenmefen.Navapp.LocationManagerDisplayLocationResult LocationOk {
			get {
				const string __id = "LOCATION_OK.Lcom/zenmefen/navapp/LocationManager$DisplayLocationResult;";
		var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.LocationManagerDisplayLocationResult> (__v.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		/// <summary>
		/// Every static member in this class goes through this one table, which is keyed by the
		/// enum's JNI class name.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/zenmefen/navapp/LocationManager$DisplayLocationResult", typeof (LocationManagerDisplayLocationResult));

		/// <summary>
		/// Unlike the invokers' per-instance class_ref, this is the enum's own class, held by
		/// _members and not released here.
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
		/// Being internal, this constructor lets only binding code build instances from existing
		/// Java references. Other managed code gets values through the static members.
		/// </summary>
		internal LocationManagerDisplayLocationResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='LocationManager.DisplayLocationResult']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/zenmefen/navapp/LocationManager$DisplayLocationResult;", "")]
		public static unsafe global::Com.Zenmefen.Navapp.LocationManagerDisplayLocationResult ValueOf (string p0)
		{
			// The name becomes a Java string local reference. The finally block frees it whether
			// or not valueOf succeeds.
			var native_p0 = JNIEnv.NewString (p0);
			try {
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				// Java enum valueOf throws for a name that matches no constant, such as
				// "LOCATION_MAYBE", and the finally block still runs.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/zenmefen/navapp/LocationManager$DisplayLocationResult;", __args);
				// The returned local reference is handed to the wrapper via TransferLocalRef.
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.LocationManagerDisplayLocationResult> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/class[@name='LocationManager.DisplayLocationResult']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/zenmefen/navapp/LocationManager$DisplayLocationResult;", "")]
		public static unsafe global::Com.Zenmefen.Navapp.LocationManagerDisplayLocationResult[] Values ()
		{
			// The cache key follows the same name-dot-descriptor form as the field keys.
			const string __id = "values.()[Lcom/zenmefen/navapp/LocationManager$DisplayLocationResult;";
			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// GetArray takes ownership of the array reference and builds a managed array of
				// wrappers, one per Java constant.
				return (global::Com.Zenmefen.Navapp.LocationManagerDisplayLocationResult[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Zenmefen.Navapp.LocationManagerDisplayLocationResult));
			} finally {
			}
		}

	}
}
