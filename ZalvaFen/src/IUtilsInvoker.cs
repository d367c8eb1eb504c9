/*
 * Wraps a Java object that implements com/zenmefen/navapp/Utils so managed code can call it
 * through IUtils, and holds the static entry points through which Java reaches a managed IUtils
 * implementation. The constructor checks the handle against the interface class, then keeps a
 * global reference to the object's concrete class. Each outgoing call looks up its JNI method ID
 * on that class once and caches it in an instance field. It then packs its arguments into a stack
 * array of JValue and calls CallVoidMethod, so any answer comes back only through the listener
 * argument. Incoming calls land in the static n_ methods, which turn raw handles back into managed
 * peers and forward them to the IUtils implementation.
 */
using System;
using Android.Runtime;

namespace Com.Zenmefen.Navapp {
	[global::Android.Runtime.RegisterAttribute ("com/zenmefen/navapp/Utils", DoNotGenerateAcw=true)]
	internal class IUtilsInvoker : global::Java.Lang.Object, IUtils {
		/// <summary>
		/// Shared by all instances: it ties this type to the Java interface name and backs
		/// JniPeerMembers, ThresholdType and java_class_ref.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/Utils", typeof (IUtilsInvoker));

		/// <summary>
		/// Handle of the Java interface class itself, read only by Validate for the instance-of
		/// check; it differs from class_ref, which is the wrapped object's own class.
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
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference to the wrapped object's runtime class, owned by this instance: created
		/// in the constructor, used by every GetMethodID lookup below, deleted in Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Maps a raw JNI handle to its managed IUtils peer; transfer is passed through unchanged
		/// and decides who releases the handle.
		/// </summary>
		public static IUtils GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IUtils> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base constructor call, before the handle is stored, so a handle whose
		/// object does not implement the Java interface fails at once with an InvalidCastException
		/// naming its actual Java class, not later on the first method call.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException ("Unable to convert instance of type '" + JNIEnv.GetClassNameFromInstance (handle) + "' to type 'com.zenmefen.navapp.Utils'.");
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The zero check plus the reset make a second Dispose skip the delete, so the global
			// class reference is released once before the base releases the object handle.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate is evaluated as the base argument, so the type check precedes any field setup.
		/// </summary>
		public IUtilsInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass yields a local reference that lives only for the current native
			// frame; promoting it to a global one and deleting the local one lets class_ref
			// outlive this call without using up a local reference slot.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed dispatch of getMapInfo; keeping it in a static field
		/// means it is built once and stays reachable while native code may still call through it.
		/// </summary>
		static Delegate cb_getMapInfo_Lcom_zenmefen_navapp_MapInfo_Listener_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate on first request and returns the same one afterwards;
		/// _JniMarshal_PPL_V fits the native shape of env and this pointers, one object reference
		/// and a void result.
		/// </summary>
		static Delegate GetGetMapInfo_Lcom_zenmefen_navapp_MapInfo_Listener_Handler ()
		{
			if (cb_getMapInfo_Lcom_zenmefen_navapp_MapInfo_Listener_ == null)
				cb_getMapInfo_Lcom_zenmefen_navapp_MapInfo_Listener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_GetMapInfo_Lcom_zenmefen_navapp_MapInfo_Listener_);
			return cb_getMapInfo_Lcom_zenmefen_navapp_MapInfo_Listener_;
		}

		/// <summary>
		/// Java passes its own references here, and DoNotTransfer leaves them owned by the caller,
		/// so nothing in this method deletes them; both handles become managed peers and the call
		/// is forwarded to the implementation.
		/// </summary>
		static void n_GetMapInfo_Lcom_zenmefen_navapp_MapInfo_Listener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.IUtils __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.IMapInfoListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IMapInfoListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.GetMapInfo (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance method ID cache; zero means the lookup has not happened yet, so the first
		/// GetMapInfo call pays for it and later calls reuse it.
		/// </summary>
		IntPtr id_getMapInfo_Lcom_zenmefen_navapp_MapInfo_Listener_;
		public unsafe void GetMapInfo (global::Com.Zenmefen.Navapp.IMapInfoListener p0)
		{
			// The descriptor (Lcom/zenmefen/navapp/MapInfo$Listener;)V means one object of the
			// nested Listener type and a void return; it must match the Java declaration exactly,
			// or GetMethodID finds nothing.
			if (id_getMapInfo_Lcom_zenmefen_navapp_MapInfo_Listener_ == IntPtr.Zero)
				id_getMapInfo_Lcom_zenmefen_navapp_MapInfo_Listener_ = JNIEnv.GetMethodID (class_ref, "getMapInfo", "(Lcom/zenmefen/navapp/MapInfo$Listener;)V");
			// One slot per Java parameter; the stack array lives only for the duration of this
			// call.
			JValue* __args = stackalloc JValue [1];
			// A null listener is sent as IntPtr.Zero, which Java receives as null.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			// Invokes the method on the wrapped object's Handle through the concrete class's ID;
			// the void result means data returns only via the listener.
			JNIEnv.CallVoidMethod  (Handle, id_getMapInfo_Lcom_zenmefen_navapp_MapInfo_Listener_, __args);
		}

		/// <summary>
		/// Same lazily built, statically held delegate as for getMapInfo, here for
		/// getNDSMapUpdateNetworkTypes.
		/// </summary>
		static Delegate cb_getNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_;
#pragma warning disable 0169
		static Delegate GetGetNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_Handler ()
		{
			if (cb_getNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_ == null)
				cb_getNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_GetNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_);
			return cb_getNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_;
		}

		/// <summary>
		/// Forwards Java's getNDSMapUpdateNetworkTypes call to the managed implementation; the
		/// listener reference stays owned by Java.
		/// </summary>
		static void n_GetNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.IUtils __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.GetNDSMapUpdateNetworkTypes (p0);
		}
#pragma warning restore 0169

		IntPtr id_getNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_;
		public unsafe void GetNDSMapUpdateNetworkTypes (global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListener p0)
		{
			// Looked up once per instance with descriptor
			// (L...NDSMapUpdateNetworkType$Listener;)V: a single listener object and no return
			// value.
			if (id_getNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_ == IntPtr.Zero)
				id_getNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_ = JNIEnv.GetMethodID (class_ref, "getNDSMapUpdateNetworkTypes", "(Lcom/zenmefen/navapp/NDSMapUpdateNetworkType$Listener;)V");
			JValue* __args = stackalloc JValue [1];
			// The listener handle, or zero for null, is the only argument.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_getNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_, __args);
		}

		/// <summary>
		/// Delegate for Java calls of getVehicleProfile, built on first request by the method below
		/// and then reused.
		/// </summary>
		static Delegate cb_getVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_;
#pragma warning disable 0169
		static Delegate GetGetVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_Handler ()
		{
			if (cb_getVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_ == null)
				cb_getVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_GetVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_);
			return cb_getVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_;
		}

		/// <summary>
		/// Converts the this and listener handles without taking ownership, then hands the listener
		/// to the managed GetVehicleProfile.
		/// </summary>
		static void n_GetVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.IUtils __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.IVehicleProfileListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfileListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.GetVehicleProfile (p0);
		}
#pragma warning restore 0169

		IntPtr id_getVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_;
		public unsafe void GetVehicleProfile (global::Com.Zenmefen.Navapp.IVehicleProfileListener p0)
		{
			// First call resolves getVehicleProfile by name and descriptor on class_ref; later
			// calls skip straight to the argument packing.
			if (id_getVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_ == IntPtr.Zero)
				id_getVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_ = JNIEnv.GetMethodID (class_ref, "getVehicleProfile", "(Lcom/zenmefen/navapp/VehicleProfile$Listener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			// Void call: the vehicle profile, if any, reaches the caller through the listener, not
			// as a return value.
			JNIEnv.CallVoidMethod  (Handle, id_getVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_, __args);
		}

		/// <summary>
		/// Delegate for Java calls of isVehicleProfileModificationRestricted; same one-time build
		/// and static hold as the others.
		/// </summary>
		static Delegate cb_isVehicleProfileModificationRestricted_Lcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_;
#pragma warning disable 0169
		static Delegate GetIsVehicleProfileModificationRestricted_Lcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_Handler ()
		{
			if (cb_isVehicleProfileModificationRestricted_Lcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_ == null)
				cb_isVehicleProfileModificationRestricted_Lcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_IsVehicleProfileModificationRestricted_Lcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_);
			return cb_isVehicleProfileModificationRestricted_Lcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_;
		}

		/// <summary>
		/// Forwards with the listener still owned by Java; the is-prefixed method returns nothing
		/// here either.
		/// </summary>
		static void n_IsVehicleProfileModificationRestricted_Lcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Zenmefen.Navapp.IUtils __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.IVehicleProfileModificationRestrictedListener p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfileModificationRestrictedListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.IsVehicleProfileModificationRestricted (p0);
		}
#pragma warning restore 0169

		IntPtr id_isVehicleProfileModificationRestricted_Lcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_;
		public unsafe void IsVehicleProfileModificationRestricted (global::Com.Zenmefen.Navapp.IVehicleProfileModificationRestrictedListener p0)
		{
			// The descriptor ends in V, so despite the is- name the Java method returns void and
			// the answer must come through the listener.
			if (id_isVehicleProfileModificationRestricted_Lcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_ == IntPtr.Zero)
				id_isVehicleProfileModificationRestricted_Lcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_ = JNIEnv.GetMethodID (class_ref, "isVehicleProfileModificationRestricted", "(Lcom/zenmefen/navapp/VehicleProfileModificationRestrictedListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_isVehicleProfileModificationRestricted_Lcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_, __args);
		}

		/// <summary>
		/// Delegate for the two-argument setNDSMapUpdateNetworkTypes callback.
		/// </summary>
		static Delegate cb_setNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_;
#pragma warning disable 0169
		/// <summary>
		/// _JniMarshal_PPLL_V carries env and this, then two object references, matching the
		/// two-object descriptor.
		/// </summary>
		static Delegate GetSetNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_Handler ()
		{
			if (cb_setNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_ == null)
				cb_setNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_SetNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_);
			return cb_setNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_;
		}

		/// <summary>
		/// p0 and p1 are unwrapped separately in declaration order, each left owned by Java.
		/// </summary>
		static void n_SetNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Zenmefen.Navapp.IUtils __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkType p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkType> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListener p1 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetNDSMapUpdateNetworkTypes (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_setNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_;
		public unsafe void SetNDSMapUpdateNetworkTypes (global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkType p0, global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListener p1)
		{
			// Descriptor lists the network-type object first and the listener second; the argument
			// slots below must keep that order.
			if (id_setNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_ == IntPtr.Zero)
				id_setNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_ = JNIEnv.GetMethodID (class_ref, "setNDSMapUpdateNetworkTypes", "(Lcom/zenmefen/navapp/NDSMapUpdateNetworkType;Lcom/zenmefen/navapp/NDSMapUpdateNetworkType$Listener;)V");
			// Two slots: [0] the network-type object, [1] the listener; either may be null and is
			// then sent as zero.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_setNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_, __args);
		}

		/// <summary>
		/// Delegate for the two-argument setVehicleProfile callback.
		/// </summary>
		static Delegate cb_setVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_;
#pragma warning disable 0169
		static Delegate GetSetVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_Handler ()
		{
			if (cb_setVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_ == null)
				cb_setVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_SetVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_);
			return cb_setVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_;
		}

		/// <summary>
		/// Unwraps the profile and its listener without ownership, then forwards both in order to
		/// the managed SetVehicleProfile.
		/// </summary>
		static void n_SetVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Zenmefen.Navapp.IUtils __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.IVehicleProfile p0 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfile> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.IVehicleProfileListener p1 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfileListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetVehicleProfile (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_setVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_;
		public unsafe void SetVehicleProfile (global::Com.Zenmefen.Navapp.IVehicleProfile p0, global::Com.Zenmefen.Navapp.IVehicleProfileListener p1)
		{
			// Resolved once per instance; the descriptor takes a VehicleProfile and then a
			// VehicleProfile$Listener, returning void.
			if (id_setVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_ == IntPtr.Zero)
				id_setVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_ = JNIEnv.GetMethodID (class_ref, "setVehicleProfile", "(Lcom/zenmefen/navapp/VehicleProfile;Lcom/zenmefen/navapp/VehicleProfile$Listener;)V");
			// [0] holds the profile handle and [1] the listener handle, with zero standing for
			// null in each.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_setVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_, __args);
		}

		static Delegate cb_setVehicleProfileModificationRestricted_ZLcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_;
#pragma warning disable 0169
		/// <summary>
		/// _JniMarshal_PPZL_V puts a JNI boolean between this and the listener, so p0 arrives as a
		/// C# bool and needs no peer lookup.
		/// </summary>
		static Delegate GetSetVehicleProfileModificationRestricted_ZLcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_Handler ()
		{
			if (cb_setVehicleProfileModificationRestricted_ZLcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_ == null)
				cb_setVehicleProfileModificationRestricted_ZLcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZL_V) n_SetVehicleProfileModificationRestricted_ZLcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_);
			return cb_setVehicleProfileModificationRestricted_ZLcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_;
		}

		/// <summary>
		/// Only the listener needs converting; the boolean goes straight to the managed setter.
		/// </summary>
		static void n_SetVehicleProfileModificationRestricted_ZLcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_ (IntPtr jnienv, IntPtr native__this, bool p0, IntPtr native_p1)
		{
			global::Com.Zenmefen.Navapp.IUtils __this = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IUtils> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Zenmefen.Navapp.IVehicleProfileModificationRestrictedListener p1 = global::Java.Lang.Object.GetObject<global::Com.Zenmefen.Navapp.IVehicleProfileModificationRestrictedListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetVehicleProfileModificationRestricted (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_setVehicleProfileModificationRestricted_ZLcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_;
		public unsafe void SetVehicleProfileModificationRestricted (bool p0, global::Com.Zenmefen.Navapp.IVehicleProfileModificationRestrictedListener p1)
		{
			// The leading Z in the descriptor is a Java boolean, followed by the listener object.
			if (id_setVehicleProfileModificationRestricted_ZLcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_ == IntPtr.Zero)
				id_setVehicleProfileModificationRestricted_ZLcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_ = JNIEnv.GetMethodID (class_ref, "setVehicleProfileModificationRestricted", "(ZLcom/zenmefen/navapp/VehicleProfileModificationRestrictedListener;)V");
			JValue* __args = stackalloc JValue [2];
			// The bool is stored as a value, not a handle; for example a call with true and a null
			// listener sends a boolean true and a zero object reference.
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_setVehicleProfileModificationRestricted_ZLcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_, __args);
		}

	}
}
