/*
 * Lets managed code use a Java object that implements com/zenmefen/navapp/RouteableInfo, and lets
 * Java call into a managed IRouteableInfo. Managed-to-Java calls are instance members: each looks
 * up and caches a method ID against class_ref, wraps string arguments as temporary Java strings,
 * makes the JNI call, frees the temporaries and converts the result. Java-to-managed calls are the
 * static n_* methods, reached through delegates that the Get*Handler methods create once and
 * cache. Each n_* method finds the managed peer for the Java receiver, converts the arguments,
 * calls the matching interface member and turns the result back into a JNI value. class_ref is set
 * in the constructor and cleared in Dispose, so every instance call must fall between the two.
 */
#pragma warning disable 1591

using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp {
	/// <summary>
	/// Binds this class to the Java type name com/zenmefen/navapp/RouteableInfo.
	/// DoNotGenerateAcw=true means no Java callable wrapper is produced for it, so it only wraps
	/// Java objects that already exist.
	/// </summary>
	[global::Android.Runtime.Register ("com/zenmefen/navapp/RouteableInfo", DoNotGenerateAcw=true)]
	internal class IRouteableInfoInvoker : global::Java.Lang.Object, global::Com.Zenmefen.Navapp.IRouteableInfo {

		/// <summary>
		/// Peer metadata is keyed by the Java interface name and this managed type. It is shared by
		/// all instances: java_class_ref reads the interface class from it, and JniPeerMembers and
		/// ThresholdType return it or read from it.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/zenmefen/navapp/RouteableInfo", typeof (IRouteableInfoInvoker));

		/// <summary>
		/// This is the handle of the interface class itself, not of any one object's runtime class.
		/// Only Validate uses it, for the instance-of test made before a wrapper is built.
		/// </summary>
		static global::System.IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// The base Java.Lang.Object gets this type's shared peer metadata from here rather than
		/// from its own default.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// This is the per-instance class_ref, the runtime class of the wrapped object. It is zero
		/// after Dispose.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// The managed peer type is taken from _members, so it matches the type given when _members
		/// was built.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// This global reference to the wrapped object's runtime class is owned by this instance.
		/// The constructor creates it and Dispose deletes it. Every GetMethodID lookup below
		/// resolves against it, so the IDs belong to the object's actual class.
		/// </summary>
		global::System.IntPtr class_ref;

		/// <summary>
		/// Gets a managed IRouteableInfo for a raw JNI handle through the generic
		/// Java.Lang.Object.GetObject. transfer says whether the caller's reference is handed over
		/// or kept. The new modifier hides the base class's GetObject.
		/// </summary>
		public static new global::Com.Zenmefen.Navapp.IRouteableInfo GetObject (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (handle, transfer);
		}

		/// <summary>
		/// Returns the handle unchanged when it refers to an instance of the interface. Otherwise
		/// it throws, so the constructor never wraps an object of the wrong type.
		/// </summary>
		static global::System.IntPtr Validate (global::System.IntPtr handle)
		{
			// The message gives the actual Java class of the rejected object next to the expected
			// name, which helps find where a wrong handle came from.
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.zenmefen.navapp.RouteableInfo"));
			return handle;
		}

		/// <summary>
		/// The global class reference is released here because it is outside the base object's own
		/// handle handling.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// The zero check and the reset after it make a second Dispose skip DeleteGlobalRef, so
			// the same global reference is never deleted twice.
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			// The base class releases the object's own handle after the class reference has been
			// dealt with.
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs before the base constructor takes the handle, so a Java object that is not
		/// a com.zenmefen.navapp.RouteableInfo is rejected with InvalidCastException before this
		/// wrapper owns or releases any reference.
		/// </summary>
		public IRouteableInfoInvoker (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Handle is usable here because the base constructor has already taken the validated
			// handle. GetObjectClass returns only a local reference.
			var __c = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
			// A local reference lasts only for the current native frame, so it is promoted to a
			// global one that the instance keeps until Dispose.
			this.class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (__c);
			// Once the global copy exists, the local reference is freed so it does not sit in the
			// thread's local reference table.
			global::Android.Runtime.JNIEnv.DeleteLocalRef (__c);
		}

#pragma warning disable 0169
		/// <summary>
		/// This static field holds the one delegate for Java calls to getRouteable, so it is
		/// created once and stays reachable from managed code.
		/// </summary>
		static Delegate cb_getRouteable;
		/// <summary>
		/// Builds the delegate on first use and returns the cached one afterwards. _JniMarshal_PP_L
		/// matches the entry shape (env, this) returning an object reference.
		/// </summary>
		static Delegate GetGetRouteableHandler ()
		{
			if (cb_getRouteable == null)
				cb_getRouteable = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetRouteable);
			return cb_getRouteable;
		}

		/// <summary>
		/// This is the entry point when Java calls getRouteable on an object backed by a managed
		/// implementation. It reads the managed Routeable property and hands the result back to
		/// Java.
		/// </summary>
		static IntPtr n_GetRouteable (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves the Java caller in charge of native__this, so getting the
			// managed peer here does not release the caller's reference.
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle gives the returned managed object a new local reference, which is
			// what a JNI method returning an object hands back to its Java caller.
			return JNIEnv.ToLocalJniHandle (__this.Routeable);
		}
#pragma warning restore 0169

		/// <summary>
		/// This per-instance cache holds the getRouteable method ID. Zero means it has not been
		/// looked up yet. Every id_* field below follows the same rule for its own method and
		/// signature.
		/// </summary>
		IntPtr id_getRouteable;
		public global::Com.Zenmefen.Navapp.IRouteable Routeable {
			get {
				// The lookup runs only on the first read. The signature
				// "()Lcom/zenmefen/navapp/Routeable;" means no arguments and a Routeable result,
				// and it must match the Java declaration exactly or the lookup fails.
				if (id_getRouteable == IntPtr.Zero)
					id_getRouteable = JNIEnv.GetMethodID (class_ref, "getRouteable", "()Lcom/zenmefen/navapp/Routeable;");
				// CallObjectMethod returns a local reference. TransferLocalRef hands that
				// reference to GetObject, which then owns it, so this getter does not delete it.
				return global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteable> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getRouteable), JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// This delegate cache serves the one-argument getAttributeBoolean. Its name carries the
		/// JNI parameter list, which keeps it apart from the two-argument overload's cache.
		/// </summary>
		static Delegate cb_getAttributeBoolean_Ljava_lang_String_;
		static Delegate GetGetAttributeBoolean_Ljava_lang_String_Handler ()
		{
			if (cb_getAttributeBoolean_Ljava_lang_String_ == null)
				cb_getAttributeBoolean_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_GetAttributeBoolean_Ljava_lang_String_);
			return cb_getAttributeBoolean_Ljava_lang_String_;
		}

		/// <summary>
		/// Java calls this with a key string and gets back the boolean from the managed
		/// GetAttributeBoolean(string).
		/// </summary>
		static bool n_GetAttributeBoolean_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The key becomes a managed string with DoNotTransfer, because the Java caller still
			// owns native_p0.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this.GetAttributeBoolean (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// This is the method ID for getAttributeBoolean(String), cached separately from the
		/// (String, boolean) overload because the two signatures resolve to different Java methods.
		/// </summary>
		IntPtr id_getAttributeBoolean_Ljava_lang_String_;
		public bool GetAttributeBoolean (string p0)
		{
			if (id_getAttributeBoolean_Ljava_lang_String_ == IntPtr.Zero)
				id_getAttributeBoolean_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getAttributeBoolean", "(Ljava/lang/String;)Z");
			// The managed key is copied into a new local Java string, because JNI calls take
			// object references, not managed strings.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// JValue wraps the reference into the argument array. CallBooleanMethod returns the
			// Java boolean directly, so no result reference has to be freed.
			bool __ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeBoolean_Ljava_lang_String_, new JValue (native_p0));
			// The temporary key string is deleted after the call so repeated calls do not fill the
			// local reference table. Every method below frees its NewString temporaries the same
			// way.
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

#pragma warning disable 0169
		/// <summary>
		/// This caches the delegate for Java calls to getAttributeBoolean(String, boolean).
		/// _JniMarshal_PPLZ_Z adds a boolean argument to the one-argument shape.
		/// </summary>
		static Delegate cb_getAttributeBoolean_Ljava_lang_String_Z;
		static Delegate GetGetAttributeBoolean_Ljava_lang_String_ZHandler ()
		{
			if (cb_getAttributeBoolean_Ljava_lang_String_Z == null)
				cb_getAttributeBoolean_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZ_Z) n_GetAttributeBoolean_Ljava_lang_String_Z);
			return cb_getAttributeBoolean_Ljava_lang_String_Z;
		}

		/// <summary>
		/// p1 arrives as a plain bool and is passed straight to the managed two-argument overload.
		/// Only the key needs converting.
		/// </summary>
		static bool n_GetAttributeBoolean_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this.GetAttributeBoolean (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_getAttributeBoolean_Ljava_lang_String_Z;
		/// <summary>
		/// This calls the Java getAttributeBoolean(String, boolean) with the key and p1 as given,
		/// and returns Java's boolean result unchanged.
		/// </summary>
		public bool GetAttributeBoolean (string p0, bool p1)
		{
			if (id_getAttributeBoolean_Ljava_lang_String_Z == IntPtr.Zero)
				id_getAttributeBoolean_Ljava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "getAttributeBoolean", "(Ljava/lang/String;Z)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// p1 is a primitive, so JValue carries its value and there is no extra reference to
			// free. Only native_p0 is deleted afterwards.
			bool __ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeBoolean_Ljava_lang_String_Z, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

#pragma warning disable 0169
		/// <summary>
		/// This caches the delegate for Java calls to getAttributeDouble(String). _JniMarshal_PPL_D
		/// marks one object argument and a double result.
		/// </summary>
		static Delegate cb_getAttributeDouble_Ljava_lang_String_;
		static Delegate GetGetAttributeDouble_Ljava_lang_String_Handler ()
		{
			if (cb_getAttributeDouble_Ljava_lang_String_ == null)
				cb_getAttributeDouble_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_D) n_GetAttributeDouble_Ljava_lang_String_);
			return cb_getAttributeDouble_Ljava_lang_String_;
		}

		/// <summary>
		/// The Java key is converted to a managed string without taking ownership, and the managed
		/// GetAttributeDouble(string) result goes back to Java as a raw double.
		/// </summary>
		static double n_GetAttributeDouble_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this.GetAttributeDouble (p0);
		}
#pragma warning restore 0169

		IntPtr id_getAttributeDouble_Ljava_lang_String_;
		/// <summary>
		/// This calls the Java getAttributeDouble(String), signature "(Ljava/lang/String;)D". It
		/// uses the same lookup, call and delete steps as the boolean getter, with CallDoubleMethod
		/// in place of CallBooleanMethod.
		/// </summary>
		public double GetAttributeDouble (string p0)
		{
			if (id_getAttributeDouble_Ljava_lang_String_ == IntPtr.Zero)
				id_getAttributeDouble_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getAttributeDouble", "(Ljava/lang/String;)D");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// The double comes back by value, so only the temporary key reference is left to clean
			// up.
			double __ret = JNIEnv.CallDoubleMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeDouble_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

#pragma warning disable 0169
		/// <summary>
		/// This caches the delegate for Java calls to getAttributeDouble(String, double). The
		/// trailing D in the name is the extra double parameter.
		/// </summary>
		static Delegate cb_getAttributeDouble_Ljava_lang_String_D;
		static Delegate GetGetAttributeDouble_Ljava_lang_String_DHandler ()
		{
			if (cb_getAttributeDouble_Ljava_lang_String_D == null)
				cb_getAttributeDouble_Ljava_lang_String_D = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLD_D) n_GetAttributeDouble_Ljava_lang_String_D);
			return cb_getAttributeDouble_Ljava_lang_String_D;
		}

		static double n_GetAttributeDouble_Ljava_lang_String_D (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, double p1)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this.GetAttributeDouble (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_getAttributeDouble_Ljava_lang_String_D;
		/// <summary>
		/// This passes the key and the double p1 to the Java getAttributeDouble(String, double) and
		/// returns the double Java gives back. The key is the only reference created and freed.
		/// </summary>
		public double GetAttributeDouble (string p0, double p1)
		{
			if (id_getAttributeDouble_Ljava_lang_String_D == IntPtr.Zero)
				id_getAttributeDouble_Ljava_lang_String_D = JNIEnv.GetMethodID (class_ref, "getAttributeDouble", "(Ljava/lang/String;D)D");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			double __ret = JNIEnv.CallDoubleMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeDouble_Ljava_lang_String_D, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

#pragma warning disable 0169
		static Delegate cb_getAttributeInt_Ljava_lang_String_;
		static Delegate GetGetAttributeInt_Ljava_lang_String_Handler ()
		{
			if (cb_getAttributeInt_Ljava_lang_String_ == null)
				cb_getAttributeInt_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_I) n_GetAttributeInt_Ljava_lang_String_);
			return cb_getAttributeInt_Ljava_lang_String_;
		}

		/// <summary>
		/// This converts the Java key and returns the int from the managed GetAttributeInt(string)
		/// to the Java caller.
		/// </summary>
		static int n_GetAttributeInt_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this.GetAttributeInt (p0);
		}
#pragma warning restore 0169

		IntPtr id_getAttributeInt_Ljava_lang_String_;
		/// <summary>
		/// This calls the Java getAttributeInt(String), signature "(Ljava/lang/String;)I", through
		/// CallIntMethod, and frees the temporary key afterwards.
		/// </summary>
		public int GetAttributeInt (string p0)
		{
			if (id_getAttributeInt_Ljava_lang_String_ == IntPtr.Zero)
				id_getAttributeInt_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getAttributeInt", "(Ljava/lang/String;)I");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			int __ret = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeInt_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

#pragma warning disable 0169
		/// <summary>
		/// This caches the delegate for Java calls to getAttributeInt(String, int). It is kept
		/// apart from the one-argument cache by its name and marshal type.
		/// </summary>
		static Delegate cb_getAttributeInt_Ljava_lang_String_I;
		static Delegate GetGetAttributeInt_Ljava_lang_String_IHandler ()
		{
			if (cb_getAttributeInt_Ljava_lang_String_I == null)
				cb_getAttributeInt_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_I) n_GetAttributeInt_Ljava_lang_String_I);
			return cb_getAttributeInt_Ljava_lang_String_I;
		}

		static int n_GetAttributeInt_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this.GetAttributeInt (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_getAttributeInt_Ljava_lang_String_I;
		/// <summary>
		/// This passes the key and int p1 to the Java getAttributeInt(String, int) and returns its
		/// int. p1 goes by value, so only native_p0 is deleted.
		/// </summary>
		public int GetAttributeInt (string p0, int p1)
		{
			if (id_getAttributeInt_Ljava_lang_String_I == IntPtr.Zero)
				id_getAttributeInt_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "getAttributeInt", "(Ljava/lang/String;I)I");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			int __ret = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeInt_Ljava_lang_String_I, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

#pragma warning disable 0169
		/// <summary>
		/// This caches the delegate for Java calls to getAttributeJSONArray(String). It uses the
		/// same _JniMarshal_PPL_L shape as getRouteable because both return an object reference.
		/// </summary>
		static Delegate cb_getAttributeJSONArray_Ljava_lang_String_;
		static Delegate GetGetAttributeJSONArray_Ljava_lang_String_Handler ()
		{
			if (cb_getAttributeJSONArray_Ljava_lang_String_ == null)
				cb_getAttributeJSONArray_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetAttributeJSONArray_Ljava_lang_String_);
			return cb_getAttributeJSONArray_Ljava_lang_String_;
		}

		/// <summary>
		/// This serves Java's getAttributeJSONArray(String) by calling the managed overload and
		/// returning the array it gives.
		/// </summary>
		static IntPtr n_GetAttributeJSONArray_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The managed JSONArray is handed back to Java as a new local reference, the same way
			// n_GetRouteable returns its object.
			return JNIEnv.ToLocalJniHandle (__this.GetAttributeJSONArray (p0));
		}
#pragma warning restore 0169

		IntPtr id_getAttributeJSONArray_Ljava_lang_String_;
		/// <summary>
		/// This calls the Java getAttributeJSONArray(String) and wraps the returned array as a
		/// managed Org.Json.JSONArray.
		/// </summary>
		public global::Org.Json.JSONArray GetAttributeJSONArray (string p0)
		{
			if (id_getAttributeJSONArray_Ljava_lang_String_ == IntPtr.Zero)
				id_getAttributeJSONArray_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getAttributeJSONArray", "(Ljava/lang/String;)Lorg/json/JSONArray;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// The array's local reference goes to GetObject with TransferLocalRef, so the wrapper
			// owns it. Only the key string is deleted by hand.
			global::Org.Json.JSONArray __ret = global::Java.Lang.Object.GetObject<global::Org.Json.JSONArray> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeJSONArray_Ljava_lang_String_, new JValue (native_p0)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

#pragma warning disable 0169
		/// <summary>
		/// This caches the delegate for Java calls to getAttributeJSONArray(String, JSONArray).
		/// _JniMarshal_PPLL_L marks two object arguments and an object result.
		/// </summary>
		static Delegate cb_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_;
		static Delegate GetGetAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_Handler ()
		{
			if (cb_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ == null)
				cb_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_GetAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_);
			return cb_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_;
		}

		/// <summary>
		/// This has two object arguments. The key is converted to a string, and the array argument
		/// is wrapped as a JSONArray.
		/// </summary>
		static IntPtr n_GetAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The array is wrapped with DoNotTransfer, because the reference still belongs to the
			// Java caller for the whole call.
			global::Org.Json.JSONArray p1 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONArray> (native_p1, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GetAttributeJSONArray (p0, p1));
		}
#pragma warning restore 0169

		IntPtr id_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_;
		/// <summary>
		/// This calls the Java getAttributeJSONArray(String, JSONArray) with the key and an
		/// existing managed JSONArray, and wraps the array returned.
		/// </summary>
		public global::Org.Json.JSONArray GetAttributeJSONArray (string p0, global::Org.Json.JSONArray p1)
		{
			if (id_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ == IntPtr.Zero)
				id_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ = JNIEnv.GetMethodID (class_ref, "getAttributeJSONArray", "(Ljava/lang/String;Lorg/json/JSONArray;)Lorg/json/JSONArray;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// p1 already wraps a Java object, so JValue passes its existing reference and nothing
			// new is made for it. That is why only native_p0 is deleted at the end, and the result
			// is taken with TransferLocalRef as in the one-argument form.
			global::Org.Json.JSONArray __ret = global::Java.Lang.Object.GetObject<global::Org.Json.JSONArray> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_, new JValue (native_p0), new JValue (p1)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

#pragma warning disable 0169
		/// <summary>
		/// This caches the delegate for Java calls to getAttributeLong(String). The J in
		/// _JniMarshal_PPL_J is the JNI code for long.
		/// </summary>
		static Delegate cb_getAttributeLong_Ljava_lang_String_;
		static Delegate GetGetAttributeLong_Ljava_lang_String_Handler ()
		{
			if (cb_getAttributeLong_Ljava_lang_String_ == null)
				cb_getAttributeLong_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_J) n_GetAttributeLong_Ljava_lang_String_);
			return cb_getAttributeLong_Ljava_lang_String_;
		}

		static long n_GetAttributeLong_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this.GetAttributeLong (p0);
		}
#pragma warning restore 0169

		IntPtr id_getAttributeLong_Ljava_lang_String_;
		/// <summary>
		/// This calls the Java getAttributeLong(String), signature "(Ljava/lang/String;)J", through
		/// CallLongMethod and returns the 64-bit value as it is.
		/// </summary>
		public long GetAttributeLong (string p0)
		{
			if (id_getAttributeLong_Ljava_lang_String_ == IntPtr.Zero)
				id_getAttributeLong_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getAttributeLong", "(Ljava/lang/String;)J");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			long __ret = JNIEnv.CallLongMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeLong_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

#pragma warning disable 0169
		/// <summary>
		/// This caches the delegate for Java calls to getAttributeLong(String, long). The long p1
		/// arrives by value.
		/// </summary>
		static Delegate cb_getAttributeLong_Ljava_lang_String_J;
		static Delegate GetGetAttributeLong_Ljava_lang_String_JHandler ()
		{
			if (cb_getAttributeLong_Ljava_lang_String_J == null)
				cb_getAttributeLong_Ljava_lang_String_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLJ_J) n_GetAttributeLong_Ljava_lang_String_J);
			return cb_getAttributeLong_Ljava_lang_String_J;
		}

		static long n_GetAttributeLong_Ljava_lang_String_J (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, long p1)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this.GetAttributeLong (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_getAttributeLong_Ljava_lang_String_J;
		/// <summary>
		/// This passes the key and long p1 to the Java getAttributeLong(String, long). Only the key
		/// string is created and then deleted.
		/// </summary>
		public long GetAttributeLong (string p0, long p1)
		{
			if (id_getAttributeLong_Ljava_lang_String_J == IntPtr.Zero)
				id_getAttributeLong_Ljava_lang_String_J = JNIEnv.GetMethodID (class_ref, "getAttributeLong", "(Ljava/lang/String;J)J");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			long __ret = JNIEnv.CallLongMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeLong_Ljava_lang_String_J, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

#pragma warning disable 0169
		/// <summary>
		/// This caches the delegate for Java calls to getAttributeString(String). The result is an
		/// object reference, so it uses the L result shape.
		/// </summary>
		static Delegate cb_getAttributeString_Ljava_lang_String_;
		static Delegate GetGetAttributeString_Ljava_lang_String_Handler ()
		{
			if (cb_getAttributeString_Ljava_lang_String_ == null)
				cb_getAttributeString_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetAttributeString_Ljava_lang_String_);
			return cb_getAttributeString_Ljava_lang_String_;
		}

		/// <summary>
		/// This serves Java's getAttributeString(String). The managed result has to become a Java
		/// string before it can be returned.
		/// </summary>
		static IntPtr n_GetAttributeString_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// NewString turns the managed result into a new local Java string reference, which is
			// the value the Java caller receives.
			return JNIEnv.NewString (__this.GetAttributeString (p0));
		}
#pragma warning restore 0169

		IntPtr id_getAttributeString_Ljava_lang_String_;
		/// <summary>
		/// This calls the Java getAttributeString(String) and converts the returned Java string to
		/// a managed one.
		/// </summary>
		public string GetAttributeString (string p0)
		{
			if (id_getAttributeString_Ljava_lang_String_ == IntPtr.Zero)
				id_getAttributeString_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getAttributeString", "(Ljava/lang/String;)Ljava/lang/String;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// GetString with TransferLocalRef reads the returned Java string and releases its
			// local reference, so only native_p0 is left to delete.
			string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeString_Ljava_lang_String_, new JValue (native_p0)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

#pragma warning disable 0169
		/// <summary>
		/// This caches the delegate for Java calls to getAttributeString(String, String). Its
		/// marshal type is the same as the two-object JSONArray overload.
		/// </summary>
		static Delegate cb_getAttributeString_Ljava_lang_String_Ljava_lang_String_;
		static Delegate GetGetAttributeString_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_getAttributeString_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_getAttributeString_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_GetAttributeString_Ljava_lang_String_Ljava_lang_String_);
			return cb_getAttributeString_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// This converts both Java string arguments with DoNotTransfer, calls the managed
		/// two-argument overload, and returns the result as a new Java string.
		/// </summary>
		static IntPtr n_GetAttributeString_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.GetAttributeString (p0, p1));
		}
#pragma warning restore 0169

		IntPtr id_getAttributeString_Ljava_lang_String_Ljava_lang_String_;
		/// <summary>
		/// This calls the Java getAttributeString(String, String), where both arguments need
		/// temporary Java strings.
		/// </summary>
		public string GetAttributeString (string p0, string p1)
		{
			if (id_getAttributeString_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_getAttributeString_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getAttributeString", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// The second string gets its own local reference, so there are two temporaries for
			// this call.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAttributeString_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1)), JniHandleOwnership.TransferLocalRef);
			// Both temporaries are deleted after the result has been read. The returned string's
			// reference was already released by GetString.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}

#pragma warning disable 0169
		/// <summary>
		/// This caches the delegate for Java calls to setAttributeBoolean(String, boolean). The V
		/// in _JniMarshal_PPLZ_V means no return value.
		/// </summary>
		static Delegate cb_setAttributeBoolean_Ljava_lang_String_Z;
		static Delegate GetSetAttributeBoolean_Ljava_lang_String_ZHandler ()
		{
			if (cb_setAttributeBoolean_Ljava_lang_String_Z == null)
				cb_setAttributeBoolean_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZ_V) n_SetAttributeBoolean_Ljava_lang_String_Z);
			return cb_setAttributeBoolean_Ljava_lang_String_Z;
		}

		/// <summary>
		/// This passes a Java setAttributeBoolean call to the managed SetAttributeBoolean. It has
		/// nothing to return, so nothing is converted back.
		/// </summary>
		static void n_SetAttributeBoolean_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetAttributeBoolean (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_setAttributeBoolean_Ljava_lang_String_Z;
		/// <summary>
		/// This calls the Java setAttributeBoolean(String, boolean). The key needs a temporary Java
		/// string, and the bool is passed by value.
		/// </summary>
		public void SetAttributeBoolean (string p0, bool p1)
		{
			if (id_setAttributeBoolean_Ljava_lang_String_Z == IntPtr.Zero)
				id_setAttributeBoolean_Ljava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "setAttributeBoolean", "(Ljava/lang/String;Z)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// CallVoidMethod matches the "V" in the signature, so there is no result to convert or
			// free.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setAttributeBoolean_Ljava_lang_String_Z, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

#pragma warning disable 0169
		/// <summary>
		/// This caches the delegate for Java calls to setAttributeDouble(String, double).
		/// </summary>
		static Delegate cb_setAttributeDouble_Ljava_lang_String_D;
		static Delegate GetSetAttributeDouble_Ljava_lang_String_DHandler ()
		{
			if (cb_setAttributeDouble_Ljava_lang_String_D == null)
				cb_setAttributeDouble_Ljava_lang_String_D = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLD_V) n_SetAttributeDouble_Ljava_lang_String_D);
			return cb_setAttributeDouble_Ljava_lang_String_D;
		}

		static void n_SetAttributeDouble_Ljava_lang_String_D (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, double p1)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetAttributeDouble (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_setAttributeDouble_Ljava_lang_String_D;
		/// <summary>
		/// This calls the Java setAttributeDouble(String, double), with the same temporary key
		/// steps as the other setters.
		/// </summary>
		public void SetAttributeDouble (string p0, double p1)
		{
			if (id_setAttributeDouble_Ljava_lang_String_D == IntPtr.Zero)
				id_setAttributeDouble_Ljava_lang_String_D = JNIEnv.GetMethodID (class_ref, "setAttributeDouble", "(Ljava/lang/String;D)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setAttributeDouble_Ljava_lang_String_D, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

#pragma warning disable 0169
		/// <summary>
		/// This caches the delegate for Java calls to setAttributeInt(String, int).
		/// </summary>
		static Delegate cb_setAttributeInt_Ljava_lang_String_I;
		static Delegate GetSetAttributeInt_Ljava_lang_String_IHandler ()
		{
			if (cb_setAttributeInt_Ljava_lang_String_I == null)
				cb_setAttributeInt_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_SetAttributeInt_Ljava_lang_String_I);
			return cb_setAttributeInt_Ljava_lang_String_I;
		}

		static void n_SetAttributeInt_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetAttributeInt (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_setAttributeInt_Ljava_lang_String_I;
		/// <summary>
		/// This calls the Java setAttributeInt(String, int), signature "(Ljava/lang/String;I)V".
		/// The int is passed by value.
		/// </summary>
		public void SetAttributeInt (string p0, int p1)
		{
			if (id_setAttributeInt_Ljava_lang_String_I == IntPtr.Zero)
				id_setAttributeInt_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "setAttributeInt", "(Ljava/lang/String;I)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setAttributeInt_Ljava_lang_String_I, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

#pragma warning disable 0169
		/// <summary>
		/// This caches the delegate for Java calls to setAttributeJSONArray(String, JSONArray).
		/// _JniMarshal_PPLL_V marks two object arguments and no result.
		/// </summary>
		static Delegate cb_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_;
		static Delegate GetSetAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_Handler ()
		{
			if (cb_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ == null)
				cb_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_SetAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_);
			return cb_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_;
		}

		/// <summary>
		/// This converts the key string and wraps the Java array, then passes both to the managed
		/// SetAttributeJSONArray.
		/// </summary>
		static void n_SetAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The array is wrapped with DoNotTransfer because the Java caller keeps ownership of
			// native_p1.
			global::Org.Json.JSONArray p1 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONArray> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetAttributeJSONArray (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_;
		/// <summary>
		/// This calls the Java setAttributeJSONArray(String, JSONArray). Only the key is turned
		/// into a new Java reference.
		/// </summary>
		public void SetAttributeJSONArray (string p0, global::Org.Json.JSONArray p1)
		{
			if (id_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ == IntPtr.Zero)
				id_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_ = JNIEnv.GetMethodID (class_ref, "setAttributeJSONArray", "(Ljava/lang/String;Lorg/json/JSONArray;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// p1 goes through its existing Java reference, so native_p0 is the only reference
			// deleted afterwards.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

#pragma warning disable 0169
		/// <summary>
		/// This caches the delegate for Java calls to setAttributeLong(String, long).
		/// </summary>
		static Delegate cb_setAttributeLong_Ljava_lang_String_J;
		static Delegate GetSetAttributeLong_Ljava_lang_String_JHandler ()
		{
			if (cb_setAttributeLong_Ljava_lang_String_J == null)
				cb_setAttributeLong_Ljava_lang_String_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLJ_V) n_SetAttributeLong_Ljava_lang_String_J);
			return cb_setAttributeLong_Ljava_lang_String_J;
		}

		static void n_SetAttributeLong_Ljava_lang_String_J (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, long p1)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetAttributeLong (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_setAttributeLong_Ljava_lang_String_J;
		/// <summary>
		/// This calls the Java setAttributeLong(String, long), signature "(Ljava/lang/String;J)V".
		/// The long is passed by value.
		/// </summary>
		public void SetAttributeLong (string p0, long p1)
		{
			if (id_setAttributeLong_Ljava_lang_String_J == IntPtr.Zero)
				id_setAttributeLong_Ljava_lang_String_J = JNIEnv.GetMethodID (class_ref, "setAttributeLong", "(Ljava/lang/String;J)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setAttributeLong_Ljava_lang_String_J, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

#pragma warning disable 0169
		/// <summary>
		/// This caches the delegate for Java calls to setAttributeString(String, String).
		/// </summary>
		static Delegate cb_setAttributeString_Ljava_lang_String_Ljava_lang_String_;
		static Delegate GetSetAttributeString_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_setAttributeString_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_setAttributeString_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_SetAttributeString_Ljava_lang_String_Ljava_lang_String_);
			return cb_setAttributeString_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Both Java string arguments are read into managed strings without taking ownership, then
		/// passed to the managed SetAttributeString.
		/// </summary>
		static void n_SetAttributeString_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Zenmefen.Navapp.IRouteableInfo __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IRouteableInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetAttributeString (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_setAttributeString_Ljava_lang_String_Ljava_lang_String_;
		/// <summary>
		/// This calls the Java setAttributeString(String, String). Each managed string becomes its
		/// own temporary Java string for the call.
		/// </summary>
		public void SetAttributeString (string p0, string p1)
		{
			if (id_setAttributeString_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_setAttributeString_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setAttributeString", "(Ljava/lang/String;Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setAttributeString_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1));
			// Both temporary strings are freed once the void call returns, the same cleanup as the
			// two-string getter.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
		}

	}
}
