/*
 * Wraps a Java object that implements the trip-event interface so managed code can read its
 * attributes, length and offset. The constructor first checks the handle's Java type. It then
 * keeps a global reference to the object's class, which each property getter uses to look up and
 * cache its JNI method ID before calling into Java. The static n_ methods run the other way:
 * through delegates built once and cached, Java can call a managed implementation. Dispose
 * releases the class reference before the base cleanup runs.
 */
using System;
using Java.Interop;
using Org.Json;

using Android.Runtime;


namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1 {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='TripEvent']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/TripEvent", DoNotGenerateAcw=true)]
	internal partial class ITripEventInvoker : global::Java.Lang.Object, global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent {

		global::System.IntPtr class_ref;

		public static new global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent GetObject (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor, so a handle of the wrong Java type is rejected with an
		/// InvalidCastException that names its actual Java class instead of being wrapped.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (String.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.compatibility.apilevel1.TripEvent"));
			return handle;
		}

		/// <summary>
		/// Frees the global class reference taken in the constructor and zeroes it, so a second
		/// Dispose skips the delete because of the zero check.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Holds the JNI class lookup for the interface name, shared by all instances;
		/// java_class_ref reads its handle for the type check in Validate.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/compatibility/apilevel1/TripEvent", typeof (ITripEventInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public ITripEventInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Takes the object's runtime class as a local reference, promotes it to a global one
			// kept in class_ref for later method lookups, and frees the local one at once, because
			// local references are only valid in the current JNI frame.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_getAttributes;
		/// <summary>
		/// Builds the Java-to-managed delegate on the first request and reuses it afterwards; the
		/// Register attribute on Attributes names this method so the runtime can find it.
		/// </summary>
		static Delegate GetGetAttributesHandler ()
		{
			if (cb_getAttributes == null)
				cb_getAttributes = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAttributes);
			return cb_getAttributes;
		}

		static IntPtr n_GetAttributes (IntPtr jnienv, IntPtr native__this)
		{
			// Wraps the incoming Java this-pointer without taking ownership, since Java still
			// holds that reference, then returns the managed result as a new local JNI handle for
			// Java to consume.
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Attributes);
		}

		IntPtr id_getAttributes;
		public global::Org.Json.JSONObject Attributes {
			[Register ("getAttributes", "()Lorg/json/JSONObject;", "GetGetAttributesHandler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventInvoker, ZalvaFen")] get {
				// The method ID is resolved on the first read and cached in this instance; zero
				// marks it as not yet looked up.
				if (id_getAttributes == IntPtr.Zero)
					id_getAttributes = JNIEnv.GetMethodID (class_ref, "getAttributes", "()Lorg/json/JSONObject;");
				// TransferLocalRef hands the returned local reference to the wrapper, which then
				// owns its release.
				return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallObjectMethod (Handle, id_getAttributes), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getLength;
		static Delegate GetGetLengthHandler ()
		{
			if (cb_getLength == null)
				cb_getLength = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetLength);
			return cb_getLength;
		}

		/// <summary>
		/// Same pattern as n_GetAttributes, but the int result crosses JNI as a plain value, so no
		/// handle conversion is needed.
		/// </summary>
		static int n_GetLength (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Length;
		}

		IntPtr id_getLength;
		public unsafe int Length {
			[Register ("getLength", "()I", "GetGetLengthHandler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventInvoker, ZalvaFen")] get {
				if (id_getLength == IntPtr.Zero)
					id_getLength = JNIEnv.GetMethodID (class_ref, "getLength", "()I");
				// The ID is resolved lazily like getAttributes, and the Java int return is passed
				// through unchanged.
				return JNIEnv.CallIntMethod (Handle, id_getLength);
			}
		}

		static Delegate cb_getOffset;
		static Delegate GetGetOffsetHandler ()
		{
			if (cb_getOffset == null)
				cb_getOffset = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetOffset);
			return cb_getOffset;
		}

		static int n_GetOffset (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Offset;
		}

		IntPtr id_getOffset;
		public unsafe int Offset {
			[Register ("getOffset", "()I", "GetGetOffsetHandler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripEventInvoker, ZalvaFen")] get {
				if (id_getOffset == IntPtr.Zero)
					id_getOffset = JNIEnv.GetMethodID (class_ref, "getOffset", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getOffset);
			}
		}

	}
}
