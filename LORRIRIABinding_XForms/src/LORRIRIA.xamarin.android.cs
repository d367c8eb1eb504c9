/*
 * Exposes static methods of several Java classes to C#: OpenLR, Poi, Sound, VehicleProfile and
 * LORRIRIAHelper each keep a static JniPeerMembers built from their Java class name. Each call is
 * resolved through it by an id made of the Java method name and its JNI signature. Arguments go
 * into a stack-allocated JniArgumentValue array. Strings become Java local references that are
 * deleted in a finally block, and Java objects are passed by handle, with null sent as a zero
 * handle. The Extension namespace adds an invoker and an implementor for IMTIReceiverListener.
 * Warning 1591, missing XML comments, is off for the file.
 */
#pragma warning disable 1591

using System;
using Android.Runtime;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria {
	/// <summary>
	/// DoNotGenerateAcw=true binds this C# type to the named Java class without producing a Java
	/// wrapper for it, so the Java class itself must be present in the app at run time.
	/// </summary>
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/OpenLR", DoNotGenerateAcw=true)]
	public sealed class OpenLR : global::Java.Lang.Object {


		// Metadata.xml XPath class reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='OpenLR']"
		internal static new IntPtr class_ref {
			get {
				// Reads the class handle from _members; the new modifier hides the inherited
				// class_ref so lookups use this Java class.
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Hands the shared static _members to the base Java.Lang.Object, so instance-level
			// calls resolve against this Java class and not a base one.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// Returns the same static class handle as class_ref; since the type is sealed, no
			// subclass can need a different one.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			// The managed type passed to _members when it was built below, typeof(OpenLR).
			get { return _members.ManagedPeerType; }
		}

		// This constructor and its registration are critical to using JavaObject<T> properly in .NET.
		internal OpenLR (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		/// <summary>
		/// Creates a new Java OpenLR through its no-argument constructor and attaches it to this
		/// peer.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public unsafe OpenLR () : base ((IntPtr) 0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java object is already attached to this peer, so creating a
			// second one would leave one of them unowned.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			// Starts the Java construction for the runtime type with the "()V" signature; null
			// means the constructor takes no arguments.
			var __result = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
			// TransferLocalRef hands the local reference from the start step to this peer, which
			// takes over its lifetime.
			SetHandle (__result.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			// The finish step receives this, so it can only run after SetHandle has attached the
			// new Java object.
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		/// <summary>
		/// Static call; only the listener's Java handle crosses to Java, not the C# object.
		/// </summary>
		[global::Android.Runtime.Register ("registerListener", "(Lde/velviren/android/lorriria/OpenLRListener;)V", "")]
		public static unsafe void RegisterListener (global::DE.Velviren.Android.Lorriria.IOpenLRListener p0)
		{
			const string __id = "registerListener.(Lde/velviren/android/lorriria/OpenLRListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null listener is sent as a zero handle, which Java sees as null. Otherwise the
				// interface is cast to Java.Lang.Object to read its handle, so an implementation
				// not derived from Java.Lang.Object throws InvalidCastException here.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				// Keeps p0 reachable until the Java call has returned, so the managed peer and its
				// handle are not collected while Java is still using the argument.
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Passes null for the argument array because "()I" takes no parameters; the Java int is
		/// returned as is.
		/// </summary>
		[global::Android.Runtime.Register ("triggerUpdate", "()I", "")]
		public static unsafe int TriggerUpdate ()
		{
			const string __id = "triggerUpdate.()I";
			return _members.StaticMethods.InvokeInt32Method (__id, null);
		}

		/// <summary>
		/// Built once at type initialization from the Java class name and typeof(OpenLR); all class
		/// handles and static calls in this class go through it.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/OpenLR", typeof (OpenLR));
	}
}

namespace DE.Velviren.Android.Lorriria {
	/// <summary>
	/// Same peer pattern as OpenLR, but most calls here pass strings, which need Java references
	/// created and released around each call.
	/// </summary>
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/Poi", DoNotGenerateAcw=true)]
	public sealed class Poi : global::Java.Lang.Object {


		// Metadata.xml XPath class reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='Poi']"
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// This constructor and its registration are critical to using JavaObject<T> properly in .NET.
		internal Poi (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public unsafe Poi () : base ((IntPtr) 0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			var __result = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
			SetHandle (__result.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		/// <summary>
		/// Four arguments whose order must match the signature: two strings, then two doubles.
		/// </summary>
		[global::Android.Runtime.Register ("addPoiItem", "(Ljava/lang/String;Ljava/lang/String;DD)I", "")]
		public static unsafe int AddPoiItem (string p0, string p1, double p2, double p3)
		{
			// Each C# string becomes a new Java string local reference; without the deletes in the
			// finally block, repeated calls from a long-lived native thread would pile up local
			// references.
			var p0_ = JNIEnv.NewString (p0);
			var p1_ = JNIEnv.NewString (p1);
			try {
				// Slots 0 and 1 hold the string references and slots 2 and 3 the doubles, in the
				// order of "(Ljava/lang/String;Ljava/lang/String;DD)I".
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (p0_);
				__args [1] = new JniArgumentValue (p1_);
				__args [2] = new JniArgumentValue (p2);
				__args [3] = new JniArgumentValue (p3);
				// The id has to match the Register signature exactly; if the name or any type
				// letter differs, the Java method lookup fails when the call is made.
				const string __id = "addPoiItem.(Ljava/lang/String;Ljava/lang/String;DD)I";
				return _members.StaticMethods.InvokeInt32Method (__id, __args);
			} finally {
				// Runs even when the Java call throws, so both string references are released on
				// failure too.
				JNIEnv.DeleteLocalRef (p0_);
				JNIEnv.DeleteLocalRef (p1_);
			}
		}

		/// <summary>
		/// Same two-string marshalling as DeletePoiItem; only the Java method name differs.
		/// </summary>
		[global::Android.Runtime.Register ("addPoiLayer", "(Ljava/lang/String;Ljava/lang/String;)I", "")]
		public static unsafe int AddPoiLayer (string p0, string p1)
		{
			var p0_ = JNIEnv.NewString (p0);
			var p1_ = JNIEnv.NewString (p1);
			try {
				// Two slots, one per Java string reference, matching
				// "(Ljava/lang/String;Ljava/lang/String;)I".
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0_);
				__args [1] = new JniArgumentValue (p1_);
				const string __id = "addPoiLayer.(Ljava/lang/String;Ljava/lang/String;)I";
				return _members.StaticMethods.InvokeInt32Method (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (p0_);
				JNIEnv.DeleteLocalRef (p1_);
			}
		}

		/// <summary>
		/// No arguments, so nothing is allocated or released.
		/// </summary>
		[global::Android.Runtime.Register ("deleteAllPoiLayer", "()I", "")]
		public static unsafe int DeleteAllPoiLayer ()
		{
			const string __id = "deleteAllPoiLayer.()I";
			return _members.StaticMethods.InvokeInt32Method (__id, null);
		}

		/// <summary>
		/// Converts both strings, calls, then deletes both references, in the same order as
		/// AddPoiLayer.
		/// </summary>
		[global::Android.Runtime.Register ("deletePoiItem", "(Ljava/lang/String;Ljava/lang/String;)I", "")]
		public static unsafe int DeletePoiItem (string p0, string p1)
		{
			var p0_ = JNIEnv.NewString (p0);
			var p1_ = JNIEnv.NewString (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0_);
				__args [1] = new JniArgumentValue (p1_);
				const string __id = "deletePoiItem.(Ljava/lang/String;Ljava/lang/String;)I";
				return _members.StaticMethods.InvokeInt32Method (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (p0_);
				JNIEnv.DeleteLocalRef (p1_);
			}
		}

		/// <summary>
		/// A single string argument; the one reference created is the one deleted in the finally
		/// block.
		/// </summary>
		[global::Android.Runtime.Register ("deletePoiLayer", "(Ljava/lang/String;)I", "")]
		public static unsafe int DeletePoiLayer (string p0)
		{
			var p0_ = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0_);
				const string __id = "deletePoiLayer.(Ljava/lang/String;)I";
				return _members.StaticMethods.InvokeInt32Method (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (p0_);
			}
		}

		/// <summary>
		/// Same Java method name as OpenLR.RegisterListener, but the listener type in the signature
		/// differs, so it is a separate Java method on a separate class.
		/// </summary>
		[global::Android.Runtime.Register ("registerListener", "(Lde/velviren/android/lorriria/PoiListener;)V", "")]
		public static unsafe void RegisterListener (global::DE.Velviren.Android.Lorriria.IPoiListener p0)
		{
			const string __id = "registerListener.(Lde/velviren/android/lorriria/PoiListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Null becomes a zero handle; a non-null listener must derive from
				// Java.Lang.Object for the cast to succeed.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// The bool maps to the Java boolean type Z in the signature.
		/// </summary>
		[global::Android.Runtime.Register ("showPoiLayer", "(Ljava/lang/String;Z)I", "")]
		public static unsafe int ShowPoiLayer (string p0, bool p1)
		{
			var p0_ = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0_);
				// The bool is stored by value in the slot, so only the string reference p0_ needs
				// cleanup.
				__args [1] = new JniArgumentValue (p1);
				const string __id = "showPoiLayer.(Ljava/lang/String;Z)I";
				return _members.StaticMethods.InvokeInt32Method (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (p0_);
			}
		}

		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/Poi", typeof (Poi));
	}
}

namespace DE.Velviren.Android.Lorriria {
	/// <summary>
	/// Same peer pattern again for the Java Sound class: a listener registration plus two
	/// int-returning calls.
	/// </summary>
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/Sound", DoNotGenerateAcw=true)]
	public sealed class Sound : global::Java.Lang.Object {


		// Metadata.xml XPath class reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='Sound']"
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// This constructor and its registration are critical to using JavaObject<T> properly in .NET.
		internal Sound (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public unsafe Sound () : base ((IntPtr) 0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			var __result = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
			SetHandle (__result.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		[global::Android.Runtime.Register ("registerListener", "(Lde/velviren/android/lorriria/SoundListener;)V", "")]
		public static unsafe void RegisterListener (global::DE.Velviren.Android.Lorriria.ISoundListener p0)
		{
			const string __id = "registerListener.(Lde/velviren/android/lorriria/SoundListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Passes a zero handle for null; otherwise the listener's Java handle, read via a
				// cast to Java.Lang.Object.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// The only argument is a primitive, so no try/finally is needed: there is no reference to
		/// release and no object to keep alive.
		/// </summary>
		[global::Android.Runtime.Register ("setMutingMode", "(Z)I", "")]
		public static unsafe int SetMutingMode (bool p0)
		{
			const string __id = "setMutingMode.(Z)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			return _members.StaticMethods.InvokeInt32Method (__id, __args);
		}

		/// <summary>
		/// One string argument, created as a Java local reference and deleted after the call
		/// returns or throws.
		/// </summary>
		[global::Android.Runtime.Register ("speakTtsPhrase", "(Ljava/lang/String;)I", "")]
		public static unsafe int SpeakTtsPhrase (string p0)
		{
			var p0_ = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0_);
				const string __id = "speakTtsPhrase.(Ljava/lang/String;)I";
				return _members.StaticMethods.InvokeInt32Method (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (p0_);
			}
		}

		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/Sound", typeof (Sound));
	}
}

namespace DE.Velviren.Android.Lorriria {
	/// <summary>
	/// Wraps the Java VehicleProfile class; two of its Java getters appear as static read-only C#
	/// properties.
	/// </summary>
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/VehicleProfile", DoNotGenerateAcw=true)]
	public sealed class VehicleProfile : global::Java.Lang.Object {


		// Metadata.xml XPath class reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='VehicleProfile']"
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// This constructor and its registration are critical to using JavaObject<T> properly in .NET.
		internal VehicleProfile (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public unsafe VehicleProfile () : base ((IntPtr) 0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			var __result = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
			SetHandle (__result.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		public static unsafe int ActiveVehicleProfile {
			// Each read of the property makes a new JNI call; the value is not cached in C#.
			[global::Android.Runtime.Register ("getActiveVehicleProfile", "()I", "")] get {
				const string __id = "getActiveVehicleProfile.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int VehicleProfilesCount {
			// Like ActiveVehicleProfile, each read calls the Java getter again.
			[global::Android.Runtime.Register ("getVehicleProfilesCount", "()I", "")] get {
				const string __id = "getVehicleProfilesCount.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		/// <summary>
		/// The bool is sent as the Java boolean Z; no cleanup is needed.
		/// </summary>
		[global::Android.Runtime.Register ("activateExtendedVehicleAttributes", "(Z)I", "")]
		public static unsafe int ActivateExtendedVehicleAttributes (bool p0)
		{
			const string __id = "activateExtendedVehicleAttributes.(Z)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			return _members.StaticMethods.InvokeInt32Method (__id, __args);
		}

		/// <summary>
		/// A single int argument sent by value with the "(I)I" signature.
		/// </summary>
		[global::Android.Runtime.Register ("activateVehicleProfile", "(I)I", "")]
		public static unsafe int ActivateVehicleProfile (int p0)
		{
			const string __id = "activateVehicleProfile.(I)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			return _members.StaticMethods.InvokeInt32Method (__id, __args);
		}

		/// <summary>
		/// Looks like a getter but takes an argument, so it stays a method rather than a property.
		/// </summary>
		[global::Android.Runtime.Register ("getVehicleProfile", "(I)I", "")]
		public static unsafe int GetVehicleProfile (int p0)
		{
			const string __id = "getVehicleProfile.(I)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			return _members.StaticMethods.InvokeInt32Method (__id, __args);
		}

		[global::Android.Runtime.Register ("registerListener", "(Lde/velviren/android/lorriria/VehicleProfileListener;)V", "")]
		public static unsafe void RegisterListener (global::DE.Velviren.Android.Lorriria.IVehicleProfileListener p0)
		{
			const string __id = "registerListener.(Lde/velviren/android/lorriria/VehicleProfileListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Eight arguments in the order of
		/// "(IDDDDDILde/velviren/android/lorriria/enums/VehicleLoadTrc;)I": an int, five doubles,
		/// an int, then a VehicleLoadTrc Java object.
		/// </summary>
		[global::Android.Runtime.Register ("setExtendedVehicleAttributes", "(IDDDDDILde/velviren/android/lorriria/enums/VehicleLoadTrc;)I", "")]
		public static unsafe int SetExtendedVehicleAttributes (int p0, double p1, double p2, double p3, double p4, double p5, int p6, global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc p7)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [8];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1);
				__args [2] = new JniArgumentValue (p2);
				__args [3] = new JniArgumentValue (p3);
				__args [4] = new JniArgumentValue (p4);
				__args [5] = new JniArgumentValue (p5);
				__args [6] = new JniArgumentValue (p6);
				// VehicleLoadTrc is a Java object, not a C# enum value, so it crosses as a handle,
				// or as a zero handle for null.
				__args [7] = new JniArgumentValue ((p7 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p7).Handle);
				const string __id = "setExtendedVehicleAttributes.(IDDDDDILde/velviren/android/lorriria/enums/VehicleLoadTrc;)I";
				return _members.StaticMethods.InvokeInt32Method (__id, __args);
			} finally {
				// Only p7 is a managed peer; the other seven arguments are values copied into the
				// slots, so they need no KeepAlive.
				global::System.GC.KeepAlive (p7);
			}
		}

		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/VehicleProfile", typeof (VehicleProfile));
	}
}

namespace DE.Velviren.Android.Lorriria.Extension {
	/// <summary>
	/// Wraps a Java object that implements the registered Java interface so C# code can hold it as
	/// IMTIReceiverListener.
	/// </summary>
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/extension/LORRIRIAReceiverListener", DoNotGenerateAcw=true)]
	internal class IMTIReceiverListenerInvoker : global::Java.Lang.Object, global::DE.Velviren.Android.Lorriria.Extension.IMTIReceiverListener {
		/// <summary>
		/// A per-instance global reference to the wrapped object's concrete Java class, set in the
		/// constructor and released in Dispose.
		/// </summary>
		IntPtr class_ref;

		static IntPtr java_class_ref {
			get {
				// The Java interface class from _members; Validate checks handles against it.
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// Unlike the sealed wrappers, this returns the concrete class of the wrapped object
			// rather than the interface class.
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static global::DE.Velviren.Android.Lorriria.Extension.IMTIReceiverListener GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			// Delegates to Java.Lang.Object.GetObject with the interface type; transfer decides
			// who owns the handle afterwards.
			return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Extension.IMTIReceiverListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Uses a JNI instance-of test; on failure the message names the handle's actual Java
			// class.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException ("Unable to convert instance of type '" + JNIEnv.GetClassNameFromInstance (handle) + "' to type 'de.velviren.android.lorriria.extension.LORRIRIAReceiverListener'.");
			// Returns the handle unchanged so the check can sit inline in the base constructor
			// call.
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Frees the global class reference; setting it to zero afterwards means a second
			// Dispose skips the delete.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			// The base class releases the peer handle after this type's own reference is gone.
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs while the base constructor arguments are being evaluated, so a handle of
		/// the wrong type throws before the peer is built.
		/// </summary>
		public IMTIReceiverListenerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference. It is promoted to a global one because
			// class_ref outlives this call, and then the local one is dropped.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/extension/LORRIRIAReceiverListener", typeof (IMTIReceiverListenerInvoker));
	}

	/// <summary>
	/// The managed implementation of IMTIReceiverListener; its Java peer is the class registered
	/// here under the mono/ prefix.
	/// </summary>
	[global::Android.Runtime.Register ("mono/de/velviren/android/lorriria/extension/LORRIRIAReceiverListenerImplementor")]
	sealed class IMTIReceiverListenerImplementor : global::Java.Lang.Object, IMTIReceiverListener {
		/// <summary>
		/// The base constructor receives the local reference from starting creation of the named
		/// Java class with "()V" and takes ownership of it.
		/// </summary>
		public IMTIReceiverListenerImplementor () : base (JNIEnv.StartCreateInstance ("mono/de/velviren/android/lorriria/extension/LORRIRIAReceiverListenerImplementor", "()V"), global::Android.Runtime.JniHandleOwnership.TransferLocalRef)
		{
			// Completes the Java constructor once the handle is attached to this peer.
			JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
		}

		internal static bool __IsEmpty (IMTIReceiverListenerImplementor value)
		{
			// Returns true for any argument, null included, since it reads nothing from value.
			return true;
		}
	}

}

namespace DE.Velviren.Android.Lorriria.Extension {
	/// <summary>
	/// Not sealed, with a protected handle constructor, so C# subclasses can derive from it and
	/// reach its protected static methods.
	/// </summary>
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/extension/LORRIRIAHelper", DoNotGenerateAcw=true)]
	public class LORRIRIAHelper : global::Java.Lang.Object {


		/// <summary>
		/// A C# const is copied into every caller at build time, so changing it requires rebuilding
		/// those callers; Register ties it to the Java field BROADCAST_PREFIX.
		/// </summary>
		[global::Android.Runtime.Register ("BROADCAST_PREFIX")]
		public const string BroadcastPrefix = (string) "de.velviren.LORRIRIA.";

		// Metadata.xml XPath class reference: path="/api/package[@name='de.velviren.android.lorriria.extension']/class[@name='LORRIRIAHelper']"
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// This constructor and its registration are critical to using JavaObject<T> properly in .NET.
		protected LORRIRIAHelper (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		/// <summary>
		/// Public parameterless constructor that builds a Java object when no handle is attached
		/// yet.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public unsafe LORRIRIAHelper () : base ((IntPtr) 0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			// This type is not sealed, so GetType() may name a subclass, and the Java object is
			// created for that runtime type rather than always for LORRIRIAHelper.
			var __result = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
			// The peer takes over the local reference from the start step before the finish step
			// runs.
			SetHandle (__result.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		/// <summary>
		/// Passes the Context by handle; null is sent as a zero handle.
		/// </summary>
		[global::Android.Runtime.Register ("initialize", "(Landroid/content/Context;)V", "")]
		public static unsafe void Initialize (global::Android.Content.Context p0)
		{
			const string __id = "initialize.(Landroid/content/Context;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				// Keeps the Context peer reachable until the Java call returns.
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Protected static, so only subclasses of LORRIRIAHelper can reach it.
		/// </summary>
		[global::Android.Runtime.Register ("receiveLORRIRIAMessage", "(Ljava/lang/String;)V", "")]
		protected static unsafe void ReceiveLORRIRIAMessage (string p0)
		{
			// The string crosses as a Java local reference that is deleted after the call, whether
			// or not it throws.
			const string __id = "receiveLORRIRIAMessage.(Ljava/lang/String;)V";
			var p0_ = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0_);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (p0_);
			}
		}

		/// <summary>
		/// Protected static like ReceiveLORRIRIAMessage, so only subclasses can call it.
		/// </summary>
		[global::Android.Runtime.Register ("sendLORRIRIAMessage", "(Ljava/lang/String;)V", "")]
		protected static unsafe void SendLORRIRIAMessage (string p0)
		{
			const string __id = "sendLORRIRIAMessage.(Ljava/lang/String;)V";
			// Creates the Java string before the try block; the finally block deletes it once the
			// call ends.
			var p0_ = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0_);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (p0_);
			}
		}

		/// <summary>
		/// Takes no arguments; null is passed as the argument array.
		/// </summary>
		[global::Android.Runtime.Register ("uninitialize", "()V", "")]
		public static unsafe void Uninitialize ()
		{
			const string __id = "uninitialize.()V";
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		/// <summary>
		/// Built once from the Java class name and typeof(LORRIRIAHelper); GetType in the
		/// constructor may still name a subclass.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/extension/LORRIRIAHelper", typeof (LORRIRIAHelper));
	}
}
