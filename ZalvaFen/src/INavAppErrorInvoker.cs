/*
 * Lets .NET code read the message and stack trace from a Java object that implements the navapp
 * NavAppError interface, through JNI. The constructor first checks the handle against the
 * interface type, then keeps a global reference to the object's own runtime class. Each getter
 * looks up its Java method ID against that class on first use, caches the ID in an instance field,
 * calls the method and copies the returned Java string into a .NET string. Dispose releases the
 * class reference, so the getters cannot be used after disposal.
 */
using System;
using Android.Runtime;

namespace Com.Zenmefen.Navapp {
	[global::Android.Runtime.Register ("com/zenmefen/navapp/NavAppError", DoNotGenerateAcw=true)]
	internal class INavAppErrorInvoker : global::Java.Lang.Object, INavAppError {
		/// <summary>
		/// Binds this type to the JNI name of the interface; java_class_ref resolves the interface
		/// class from it, and Validate uses that class for its instance check.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/NavAppError", typeof (INavAppErrorInvoker));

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
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		IntPtr class_ref;

		public static INavAppError GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<INavAppError> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Validate runs inside the base constructor argument, so a handle to an object that
			// does not implement the interface is rejected before the wrapper takes it over. The
			// exception message names the object's actual Java class.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException ("Unable to convert instance of type '" + JNIEnv.GetClassNameFromInstance (handle) + "' to type 'com.zenmefen.navapp.NavAppError'.");
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing after the delete makes a second Dispose skip the release instead of freeing
			// the same global reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public INavAppErrorInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local reference from GetObjectClass is valid only for the current native call,
			// so it is promoted to a global reference for later method lookups and then freed at
			// once.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		IntPtr id_getErrorMessage;
		public unsafe string ErrorMessage {
			get {
				if (id_getErrorMessage == IntPtr.Zero)
					id_getErrorMessage = JNIEnv.GetMethodID (class_ref, "getErrorMessage", "()Ljava/lang/String;");
				// TransferLocalRef makes GetString release the returned local reference after
				// copying the text, so repeated reads do not pile up references.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getErrorMessage), JniHandleOwnership.TransferLocalRef);
			}
		}

		IntPtr id_getStackTraceString;
		public unsafe string StackTraceString {
			get {
				if (id_getStackTraceString == IntPtr.Zero)
					id_getStackTraceString = JNIEnv.GetMethodID (class_ref, "getStackTraceString", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getStackTraceString), JniHandleOwnership.TransferLocalRef);
			}
		}

	}
}
