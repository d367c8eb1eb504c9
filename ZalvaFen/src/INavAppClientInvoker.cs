/*
 * Implements INavAppClient over a Java object handed to managed code as that interface. The
 * constructor validates the handle against the interface class and keeps a global reference to the
 * object's concrete class; Dispose releases it. Each member caches its own JNI method ID on first
 * use and calls the Java method on the wrapped handle. For object results, it wraps the returned
 * local reference as the matching managed interface.
 */
using System;
using Android.Runtime;

namespace Com.Zenmefen.Navapp {
	[global::Android.Runtime.Register ("com/zenmefen/navapp/NavAppClient", DoNotGenerateAcw=true)]
	internal class INavAppClientInvoker : global::Java.Lang.Object, INavAppClient {
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/NavAppClient", typeof (INavAppClientInvoker));

		/// <summary>
		/// The static class of the interface, consulted only by Validate.
		/// </summary>
		static IntPtr java_class_ref {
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
			// Returns the concrete class found in the constructor, not the interface class.
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference owned by this instance; every GetMethodID below resolves against it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// The runtime returns an existing managed wrapper for the handle when it has one; transfer
		/// says who owns the handle.
		/// </summary>
		public static INavAppClient GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<INavAppClient> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// A handle of another Java type throws InvalidCastException before any base
			// construction.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException ("Unable to convert instance of type '" + JNIEnv.GetClassNameFromInstance (handle) + "' to type 'com.zenmefen.navapp.NavAppClient'.");
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public INavAppClientInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass yields a local reference that expires with the JNI frame.
			// NewGlobalRef keeps the class for the object's lifetime, and the local reference is
			// freed right away.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Method IDs are stored per instance without a lock. Two threads racing only repeat the
		/// lookup, since a class's method ID does not change.
		/// </summary>
		IntPtr id_close;
		/// <summary>
		/// Calls the Java close() with signature ()V: no arguments, no result. It does not free
		/// class_ref, so the invoker still needs Dispose.
		/// </summary>
		public unsafe void Close ()
		{
			if (id_close == IntPtr.Zero)
				id_close = JNIEnv.GetMethodID (class_ref, "close", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_close);
		}

		IntPtr id_getDebug;
		public unsafe global::Com.Zenmefen.Navapp.IDebug Debug {
			get {
				if (id_getDebug == IntPtr.Zero)
					id_getDebug = JNIEnv.GetMethodID (class_ref, "getDebug", "()Lcom/zenmefen/navapp/Debug;");
				// TransferLocalRef lets the wrapper take over and release the local reference the
				// call returns.
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IDebug> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getDebug), JniHandleOwnership.TransferLocalRef);
			}
		}

		IntPtr id_getGeoCoder;
		public unsafe global::Com.Zenmefen.Navapp.IGeoCoder GeoCoder {
			get {
				if (id_getGeoCoder == IntPtr.Zero)
					id_getGeoCoder = JNIEnv.GetMethodID (class_ref, "getGeoCoder", "()Lcom/zenmefen/navapp/GeoCoder;");
				// Same pattern: the lookup uses the name and the JNI signature, where ()L...;
				// means no arguments and an object of the named class as the result.
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IGeoCoder> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getGeoCoder), JniHandleOwnership.TransferLocalRef);
			}
		}

		IntPtr id_getLocationManager;
		public unsafe global::Com.Zenmefen.Navapp.ILocationManager LocationManager {
			get {
				if (id_getLocationManager == IntPtr.Zero)
					id_getLocationManager = JNIEnv.GetMethodID (class_ref, "getLocationManager", "()Lcom/zenmefen/navapp/LocationManager;");
				// Every read calls getLocationManager again on the Java side; only the method ID
				// is cached.
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ILocationManager> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getLocationManager), JniHandleOwnership.TransferLocalRef);
			}
		}

		IntPtr id_getTripEventManager;
		public unsafe global::Com.Zenmefen.Navapp.ITripEventManager TripEventManager {
			get {
				if (id_getTripEventManager == IntPtr.Zero)
					id_getTripEventManager = JNIEnv.GetMethodID (class_ref, "getTripEventManager", "()Lcom/zenmefen/navapp/TripEventManager;");
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripEventManager> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getTripEventManager), JniHandleOwnership.TransferLocalRef);
			}
		}

		IntPtr id_getTripManager;
		public unsafe global::Com.Zenmefen.Navapp.ITripManager TripManager {
			get {
				if (id_getTripManager == IntPtr.Zero)
					id_getTripManager = JNIEnv.GetMethodID (class_ref, "getTripManager", "()Lcom/zenmefen/navapp/TripManager;");
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripManager> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getTripManager), JniHandleOwnership.TransferLocalRef);
			}
		}

		IntPtr id_getUtils;
		public unsafe global::Com.Zenmefen.Navapp.IUtils Utils {
			get {
				if (id_getUtils == IntPtr.Zero)
					id_getUtils = JNIEnv.GetMethodID (class_ref, "getUtils", "()Lcom/zenmefen/navapp/Utils;");
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IUtils> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getUtils), JniHandleOwnership.TransferLocalRef);
			}
		}

		IntPtr id_makeNetworkType;
		/// <summary>
		/// Each call invokes makeNetworkType on the Java side and wraps whatever it returns.
		/// </summary>
		public unsafe global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkType MakeNetworkType ()
		{
			if (id_makeNetworkType == IntPtr.Zero)
				id_makeNetworkType = JNIEnv.GetMethodID (class_ref, "makeNetworkType", "()Lcom/zenmefen/navapp/NDSMapUpdateNetworkType;");
			return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkType> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_makeNetworkType), JniHandleOwnership.TransferLocalRef);
		}

		IntPtr id_makeRouteable_DD;
		/// <summary>
		/// The signature (DD) takes two Java doubles, so p0 and p1 must fill the argument array in
		/// that order.
		/// </summary>
		public unsafe global::Com.Zenmefen.Navapp.IRouteable MakeRouteable (double p0, double p1)
		{
			if (id_makeRouteable_DD == IntPtr.Zero)
				id_makeRouteable_DD = JNIEnv.GetMethodID (class_ref, "makeRouteable", "(DD)Lcom/zenmefen/navapp/Routeable;");
			// This two-slot JValue array lives on the stack only for this call, which is enough
			// because JNI reads the arguments during the call.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteable> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_makeRouteable_DD, __args), JniHandleOwnership.TransferLocalRef);
		}

		IntPtr id_makeTrack;
		public unsafe global::Com.Zenmefen.Navapp.ITrack MakeTrack ()
		{
			if (id_makeTrack == IntPtr.Zero)
				id_makeTrack = JNIEnv.GetMethodID (class_ref, "makeTrack", "()Lcom/zenmefen/navapp/Track;");
			// The returned local reference is wrapped as ITrack, the marker interface over IInfo.
			return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITrack> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_makeTrack), JniHandleOwnership.TransferLocalRef);
		}

		IntPtr id_makeVehicleProfile;
		/// <summary>
		/// The Java class in this signature must match the Register name of IVehicleProfile, or the
		/// returned object cannot be wrapped as that type.
		/// </summary>
		public unsafe global::Com.Zenmefen.Navapp.IVehicleProfile MakeVehicleProfile ()
		{
			if (id_makeVehicleProfile == IntPtr.Zero)
				id_makeVehicleProfile = JNIEnv.GetMethodID (class_ref, "makeVehicleProfile", "()Lcom/zenmefen/navapp/VehicleProfile;");
			return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_makeVehicleProfile), JniHandleOwnership.TransferLocalRef);
		}

	}
}
