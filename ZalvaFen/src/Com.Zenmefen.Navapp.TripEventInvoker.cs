/*
 * Wraps a Java TripEvent object as ITripEvent, exposing its attributes as a JSONObject and its
 * length and offset as ints. Each getter resolves its Java method ID once per instance against the
 * object's runtime class, then calls it through JNI. That class is held as a global reference from
 * the constructor until Dispose. The static n_ methods serve calls coming from Java by finding the
 * managed peer and returning its property value, and the Get...Handler methods cache their
 * delegates.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Com.Zenmefen.Navapp.Internals;

namespace Com.Zenmefen.Navapp {
	[global::Android.Runtime.Register ("com/zenmefen/navapp/TripEvent", DoNotGenerateAcw=true)]
	internal partial class ITripEventInvoker : global::Java.Lang.Object, global::Com.Zenmefen.Navapp.ITripEvent {
		IntPtr class_ref;

		public static global::Com.Zenmefen.Navapp.ITripEvent GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripEvent> (handle, transfer);
		}

		/// <summary>
		/// This check runs before the base constructor stores the handle, so an object that is not
		/// a TripEvent raises InvalidCastException with its real class name and never becomes a
		/// wrapper.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.TripEvent"));
			return handle;
		}

		protected override  void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}
		
		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public ITripEventInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local class reference is promoted to a global one and then deleted, which leaves
			// only class_ref to be freed in Dispose.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_getAttributes;
#pragma warning disable 0169
		static Delegate GetGetAttributesHandler ()
		{
			if (cb_getAttributes == null)
				cb_getAttributes = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAttributes);
			return cb_getAttributes;
		}

		static IntPtr n_GetAttributes (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zenmefen.Navapp.ITripEvent __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Java expects the returned value as a reference, so the managed JSONObject is turned
			// into a local JNI handle that becomes the callback's result.
			return JNIEnv.ToLocalJniHandle (__this.Attributes);
		}
#pragma warning restore 0169

		IntPtr id_getAttributes;
		public unsafe global::Org.Json.JSONObject Attributes {
			get {
				if (id_getAttributes == IntPtr.Zero)
					id_getAttributes = JNIEnv.GetMethodID (class_ref, "getAttributes", "()Lorg/json/JSONObject;");
				// CallObjectMethod returns a new local reference. TransferLocalRef hands it to the
				// JSONObject peer, so the wrapper releases it rather than leaving it in the JNI
				// frame.
				return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAttributes), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getLength;
#pragma warning disable 0169
		static Delegate GetGetLengthHandler ()
		{
			if (cb_getLength == null)
				cb_getLength = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetLength);
			return cb_getLength;
		}

		static int n_GetLength (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zenmefen.Navapp.ITripEvent __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Length;
		}
#pragma warning restore 0169

		IntPtr id_getLength;
		public unsafe int Length {
			get {
				if (id_getLength == IntPtr.Zero)
					id_getLength = JNIEnv.GetMethodID (class_ref, "getLength", "()I");
				// "()I" means no arguments and an int result, so CallIntMethod returns the Java
				// value directly with no reference to manage.
				return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_getLength);
			}
		}

		static Delegate cb_getOffset;
#pragma warning disable 0169
		static Delegate GetGetOffsetHandler ()
		{
			if (cb_getOffset == null)
				cb_getOffset = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetOffset);
			return cb_getOffset;
		}

		static int n_GetOffset (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zenmefen.Navapp.ITripEvent __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.ITripEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Offset;
		}
#pragma warning restore 0169

		IntPtr id_getOffset;
		public unsafe int Offset {
			get {
				if (id_getOffset == IntPtr.Zero)
					id_getOffset = JNIEnv.GetMethodID (class_ref, "getOffset", "()I");
				// Same pattern as Length: "()I" is looked up once and the int comes back by value.
				return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_getOffset);
			}
		}

		/// <summary>
		/// Shared JNI metadata for com/zenmefen/navapp/TripEvent, used by Validate and ThresholdType.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/TripEvent", typeof (ITripEventInvoker));
	}

}
