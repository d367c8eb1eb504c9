/*
 * Exposes the destination of a Java object implementing the navapp Trip interface to .NET, through
 * JNI. The constructor checks that the handle implements Trip and keeps a global reference to its
 * runtime class. Destination looks up getDestination against that class once, caches the ID in an
 * instance field, calls it and wraps the returned Java object as a managed IRouteable. Dispose
 * frees the class reference.
 */
using System;
using Android.Runtime;

namespace Com.Zenmefen.Navapp {
	[global::Android.Runtime.Register ("com/zenmefen/navapp/Trip", DoNotGenerateAcw=true)]
	internal class ITripInvoker : global::Java.Lang.Object, ITrip {
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/Trip", typeof (ITripInvoker));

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
			// Supplies the base class with the object's runtime class, the same class used for the
			// method lookup below.
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		IntPtr class_ref;

		public static ITrip GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<ITrip> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Non-Trip handles are rejected before the base constructor takes them, with the
			// actual Java class named in the message.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException ("Unable to convert instance of type '" + JNIEnv.GetClassNameFromInstance (handle) + "' to type 'com.zenmefen.navapp.Trip'.");
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Clearing the field makes repeated Dispose calls skip the delete.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ITripInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			// The global reference keeps the class valid beyond the current JNI frame for later
			// method lookups.
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		IntPtr id_getDestination;
		public unsafe global::Com.Zenmefen.Navapp.IRouteable Destination {
			get {
				if (id_getDestination == IntPtr.Zero)
					id_getDestination = JNIEnv.GetMethodID (class_ref, "getDestination", "()Lcom/zenmefen/navapp/Routeable;");
				// Ownership of the returned local reference passes to GetObject, which supplies
				// the managed IRouteable. Each read makes a new Java call, and the result is not
				// cached here.
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteable> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getDestination), JniHandleOwnership.TransferLocalRef);
			}
		}

	}
}
