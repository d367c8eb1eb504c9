/*
 * Gives .NET code typed access to named attributes stored on a Java Track object, through JNI.
 * Each getter and setter turns the attribute name into a Java string local reference. It packs
 * that string and any second value into a stack-allocated JValue array, in the order the Java
 * signature lists them, and calls the Java method on this object. A finally block then deletes the
 * string reference. Getters come in pairs, one taking only the name and one also taking a second
 * argument of the result type. Each overload caches its own method ID, because JNI distinguishes
 * them by signature. The class reference set by the constructor must stay alive for these lookups,
 * and Dispose releases it.
 */
using System;
using Android.Runtime;

namespace Com.Zenmefen.Navapp {
	[global::Android.Runtime.Register ("com/zenmefen/navapp/Track", DoNotGenerateAcw=true)]
	internal class ITrackInvoker : global::Java.Lang.Object, ITrack {
		/// <summary>
		/// Ties this type to the Java Track interface name; Validate checks incoming handles
		/// against the class resolved from it.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/Track", typeof (ITrackInvoker));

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
			// The runtime class of the wrapped object is handed to the base class, consistent with
			// the class used for every GetMethodID below.
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		IntPtr class_ref;

		public static ITrack GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<ITrack> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Fails with InvalidCastException, naming the actual Java class, if the handle does
			// not implement Track. This happens before the base constructor stores the handle.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException ("Unable to convert instance of type '" + JNIEnv.GetClassNameFromInstance (handle) + "' to type 'com.zenmefen.navapp.Track'.");
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The field is zeroed after the delete, so disposing twice does not free the reference
			// again.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ITrackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Method IDs are resolved against this runtime class rather than the interface, so
			// each lookup finds the method the implementing class provides. The local class
			// reference is promoted to a global one and then freed.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Zero until the first call to the one-argument overload; the two-argument overload below
		/// keeps its ID in a separate field.
		/// </summary>
		IntPtr id_getAttributeBoolean_Ljava_lang_String;
		public unsafe bool GetAttributeBoolean (string p0)
		{
			if (id_getAttributeBoolean_Ljava_lang_String == IntPtr.Zero)
				id_getAttributeBoolean_Ljava_lang_String = JNIEnv.GetMethodID (class_ref, "getAttributeBoolean", "(Ljava/lang/String;)Z");
			// NewString creates a Java string local reference owned by this method. The finally
			// block deletes it whether the call returns or throws, so repeated calls do not
			// accumulate references.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// One JValue slot per Java parameter. The array lives on the stack only for this
				// call, so only the string reference needs explicit cleanup.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeBoolean_Ljava_lang_String, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		IntPtr id_getAttributeBoolean_Ljava_lang_String_Z;
		public unsafe bool GetAttributeBoolean (string p0, bool p1)
		{
			if (id_getAttributeBoolean_Ljava_lang_String_Z == IntPtr.Zero)
				id_getAttributeBoolean_Ljava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "getAttributeBoolean", "(Ljava/lang/String;Z)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				// Slot 1 carries the bool as a Java boolean, matching the Z in the signature; slot
				// order must follow the signature.
				__args [1] = new JValue (p1);
				return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeBoolean_Ljava_lang_String_Z, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		IntPtr id_getAttributeDouble_Ljava_lang_String;
		public unsafe double GetAttributeDouble (string p0)
		{
			if (id_getAttributeDouble_Ljava_lang_String == IntPtr.Zero)
				id_getAttributeDouble_Ljava_lang_String = JNIEnv.GetMethodID (class_ref, "getAttributeDouble", "(Ljava/lang/String;)D");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				return JNIEnv.CallDoubleMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeDouble_Ljava_lang_String, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		IntPtr id_getAttributeDouble_Ljava_lang_String_D;
		public unsafe double GetAttributeDouble (string p0, double p1)
		{
			if (id_getAttributeDouble_Ljava_lang_String_D == IntPtr.Zero)
				id_getAttributeDouble_Ljava_lang_String_D = JNIEnv.GetMethodID (class_ref, "getAttributeDouble", "(Ljava/lang/String;D)D");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				return JNIEnv.CallDoubleMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeDouble_Ljava_lang_String_D, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		IntPtr id_getAttributeInt_Ljava_lang_String;
		public unsafe int GetAttributeInt (string p0)
		{
			if (id_getAttributeInt_Ljava_lang_String == IntPtr.Zero)
				id_getAttributeInt_Ljava_lang_String = JNIEnv.GetMethodID (class_ref, "getAttributeInt", "(Ljava/lang/String;)I");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeInt_Ljava_lang_String, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		IntPtr id_getAttributeInt_Ljava_lang_String_I;
		public unsafe int GetAttributeInt (string p0, int p1)
		{
			if (id_getAttributeInt_Ljava_lang_String_I == IntPtr.Zero)
				id_getAttributeInt_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "getAttributeInt", "(Ljava/lang/String;I)I");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeInt_Ljava_lang_String_I, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		IntPtr id_getAttributeJSONArray_Ljava_lang_String;
		public unsafe global::Org.Json.JSONArray GetAttributeJSONArray (string p0)
		{
			if (id_getAttributeJSONArray_Ljava_lang_String == IntPtr.Zero)
				id_getAttributeJSONArray_Ljava_lang_String = JNIEnv.GetMethodID (class_ref, "getAttributeJSONArray", "(Ljava/lang/String;)Lorg/json/JSONArray;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// GetObject takes ownership of the returned local reference and returns a managed
				// JSONArray wrapper for it.
				return global::Java.Lang.Object.GetObject<global::Org.Json.JSONArray> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeJSONArray_Ljava_lang_String, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		IntPtr id_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray;
		public unsafe global::Org.Json.JSONArray GetAttributeJSONArray (string p0, global::Org.Json.JSONArray p1)
		{
			if (id_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray == IntPtr.Zero)
				id_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray = JNIEnv.GetMethodID (class_ref, "getAttributeJSONArray", "(Ljava/lang/String;Lorg/json/JSONArray;)Lorg/json/JSONArray;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				// A null p1 is sent as IntPtr.Zero, which Java receives as null. Otherwise the
				// wrapper's existing handle is passed without creating a new reference, so only
				// native_p0 needs deleting.
				__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				return global::Java.Lang.Object.GetObject<global::Org.Json.JSONArray> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		IntPtr id_getAttributeLong_Ljava_lang_String;
		public unsafe long GetAttributeLong (string p0)
		{
			if (id_getAttributeLong_Ljava_lang_String == IntPtr.Zero)
				id_getAttributeLong_Ljava_lang_String = JNIEnv.GetMethodID (class_ref, "getAttributeLong", "(Ljava/lang/String;)J");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				return JNIEnv.CallLongMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeLong_Ljava_lang_String, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		IntPtr id_getAttributeLong_Ljava_lang_String_J;
		public unsafe long GetAttributeLong (string p0, long p1)
		{
			if (id_getAttributeLong_Ljava_lang_String_J == IntPtr.Zero)
				id_getAttributeLong_Ljava_lang_String_J = JNIEnv.GetMethodID (class_ref, "getAttributeLong", "(Ljava/lang/String;J)J");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				return JNIEnv.CallLongMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeLong_Ljava_lang_String_J, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		IntPtr id_getAttributeString_Ljava_lang_String;
		public unsafe string GetAttributeString (string p0)
		{
			if (id_getAttributeString_Ljava_lang_String == IntPtr.Zero)
				id_getAttributeString_Ljava_lang_String = JNIEnv.GetMethodID (class_ref, "getAttributeString", "(Ljava/lang/String;)Ljava/lang/String;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// GetString copies the Java string into a .NET string and releases the returned
				// local reference.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeString_Ljava_lang_String, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		IntPtr id_getAttributeString_Ljava_lang_String_Ljava_lang_String;
		public unsafe string GetAttributeString (string p0, string p1)
		{
			if (id_getAttributeString_Ljava_lang_String_Ljava_lang_String == IntPtr.Zero)
				id_getAttributeString_Ljava_lang_String_Ljava_lang_String = JNIEnv.GetMethodID (class_ref, "getAttributeString", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// The second string is also a local reference, which is why the finally block below
			// deletes two references instead of one.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeString_Ljava_lang_String_Ljava_lang_String, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		IntPtr id_setAttributeBoolean_Ljava_lang_String_Z;
		public unsafe void SetAttributeBoolean (string p0, bool p1)
		{
			if (id_setAttributeBoolean_Ljava_lang_String_Z == IntPtr.Zero)
				id_setAttributeBoolean_Ljava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "setAttributeBoolean", "(Ljava/lang/String;Z)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				// The change happens on the Java object itself. The wrapper keeps no copy of
				// attribute values, so a later getter reads the value back through JNI.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setAttributeBoolean_Ljava_lang_String_Z, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		IntPtr id_setAttributeDouble_Ljava_lang_String_D;
		public unsafe void SetAttributeDouble (string p0, double p1)
		{
			if (id_setAttributeDouble_Ljava_lang_String_D == IntPtr.Zero)
				id_setAttributeDouble_Ljava_lang_String_D = JNIEnv.GetMethodID (class_ref, "setAttributeDouble", "(Ljava/lang/String;D)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setAttributeDouble_Ljava_lang_String_D, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		IntPtr id_setAttributeInt_Ljava_lang_String_I;
		public unsafe void SetAttributeInt (string p0, int p1)
		{
			if (id_setAttributeInt_Ljava_lang_String_I == IntPtr.Zero)
				id_setAttributeInt_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "setAttributeInt", "(Ljava/lang/String;I)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setAttributeInt_Ljava_lang_String_I, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		IntPtr id_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray;
		public unsafe void SetAttributeJSONArray (string p0, global::Org.Json.JSONArray p1)
		{
			if (id_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray == IntPtr.Zero)
				id_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray = JNIEnv.GetMethodID (class_ref, "setAttributeJSONArray", "(Ljava/lang/String;Lorg/json/JSONArray;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				// A null array is passed as Java null. A non-null array is passed by its existing
				// handle, which this method does not own or delete.
				__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		IntPtr id_setAttributeLong_Ljava_lang_String_J;
		public unsafe void SetAttributeLong (string p0, long p1)
		{
			if (id_setAttributeLong_Ljava_lang_String_J == IntPtr.Zero)
				id_setAttributeLong_Ljava_lang_String_J = JNIEnv.GetMethodID (class_ref, "setAttributeLong", "(Ljava/lang/String;J)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setAttributeLong_Ljava_lang_String_J, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		IntPtr id_setAttributeString_Ljava_lang_String_Ljava_lang_String;
		public unsafe void SetAttributeString (string p0, string p1)
		{
			if (id_setAttributeString_Ljava_lang_String_Ljava_lang_String == IntPtr.Zero)
				id_setAttributeString_Ljava_lang_String_Ljava_lang_String = JNIEnv.GetMethodID (class_ref, "setAttributeString", "(Ljava/lang/String;Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// The value string gets its own local reference, which is freed alongside the name in
			// the finally block.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				// Both string references are needed until this call returns, which is why the
				// deletes come only afterwards.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setAttributeString_Ljava_lang_String_Ljava_lang_String, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

	}
}
