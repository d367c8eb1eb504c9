/*
 * Exposes the address and coordinates of a Java object implementing the navapp Routeable interface
 * to .NET through JNI. The constructor checks the handle against the interface and keeps a global
 * reference to the object's runtime class. Each property looks up its Java getter against that
 * class on first read and caches the method ID in its own field. The address comes back as a
 * managed IAddress wrapper, and latitude and longitude come back as plain doubles. Dispose frees
 * the class reference.
 */
using System;
using Android.Runtime;

namespace Com.Zenmefen.Navapp {
	[global::Android.Runtime.Register ("com/zenmefen/navapp/Routeable", DoNotGenerateAcw=true)]
	internal class IRouteableInvoker : global::Java.Lang.Object, IRouteable {
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/Routeable", typeof (IRouteableInvoker));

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
			// The base class receives the runtime class of this object rather than the interface
			// class, which matches the class the method IDs below are looked up against.
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		IntPtr class_ref;

		public static IRouteable GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IRouteable> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Rejects handles that are not Routeable instances before the base constructor takes
			// ownership; the message includes the real Java class name.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException ("Unable to convert instance of type '" + JNIEnv.GetClassNameFromInstance (handle) + "' to type 'com.zenmefen.navapp.Routeable'.");
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Clearing the field after deleting it keeps a repeated Dispose from releasing the
			// same reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IRouteableInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			// A global reference outlives the current JNI frame, unlike the local one, which is
			// deleted right after the copy.
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		IntPtr id_getAddress;
		public unsafe global::Com.Zenmefen.Navapp.IAddress Address {
			get {
				// The ID stays zero until the first read. The signature means no arguments and an
				// Address object as the result.
				if (id_getAddress == IntPtr.Zero)
					id_getAddress = JNIEnv.GetMethodID (class_ref, "getAddress", "()Lcom/zenmefen/navapp/Address;");
				// GetObject takes ownership of the returned local reference and yields a managed
				// IAddress for it. Each read makes a fresh Java call.
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IAddress> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAddress), JniHandleOwnership.TransferLocalRef);
			}
		}

		IntPtr id_getLatitude;
		public unsafe double Latitude {
			get {
				if (id_getLatitude == IntPtr.Zero)
					id_getLatitude = JNIEnv.GetMethodID (class_ref, "getLatitude", "()D");
				// "()D" means no arguments and a Java double result, which arrives as a .NET
				// double with no reference to release.
				return JNIEnv.CallDoubleMethod (((global::Java.Lang.Object) this).Handle, id_getLatitude);
			}
		}

		IntPtr id_getLongitude;
		public unsafe double Longitude {
			get {
				if (id_getLongitude == IntPtr.Zero)
					id_getLongitude = JNIEnv.GetMethodID (class_ref, "getLongitude", "()D");
				// Same call pattern as Latitude, but with its own cached method ID.
				return JNIEnv.CallDoubleMethod (((global::Java.Lang.Object) this).Handle, id_getLongitude);
			}
		}

	}
}
