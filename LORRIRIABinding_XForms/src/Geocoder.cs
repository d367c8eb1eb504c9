/*
 * Binds the Java class de/velviren/android/lorriria/Geocoder for C#, with each member making a
 * single JNI call through the shared member cache. GeocodeAddress sends six strings to a static
 * Java method, GetGeocodedAddress sends one int, and RegisterListener passes a listener object.
 * Nothing is kept here; each method returns the Java int directly, except RegisterListener, which
 * returns nothing.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	// Metadata.xml XPath class reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='Geocoder']"
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/Geocoder", DoNotGenerateAcw=true)]
	public sealed class Geocoder : global::Java.Lang.Object
	{
		/// <summary>
		/// Cache through which every __id below is resolved against the Java Geocoder class.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("de/velviren/android/lorriria/Geocoder", typeof (Geocoder));

		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the inherited base machinery this class's cache.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Class handle and managed type the base uses to tell an exact Geocoder from a subclass.
		/// Because the class is sealed, there is none.
		/// </summary>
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

		/// <summary>
		/// Wraps a Java object that already exists. transfer states who owns the passed reference.
		/// </summary>
		internal Geocoder (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='Geocoder']/constructor[@name='Geocoder' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe Geocoder () : base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means the Java object was created first, so the body returns and a
			// second one is not made.
			if (Handle != IntPtr.Zero)
				return;

			// Uses the runtime type for creation. The handle is set before FinishCreateInstance
			// completes the ()V constructor.
			global::Java.Interop.JniObjectReference reference = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
			SetHandle (reference.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='Geocoder']/method[@name='geocodeAddress' and count(parameter)=6 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='java.lang.String'] and parameter[6][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("geocodeAddress", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)I", "")]
		public static unsafe int GeocodeAddress (string? p0, string? p1, string? p2, string? p3, string? p4, string? p5)
		{
			// Six local references, one per address string, made in parameter order. Slot i of the
			// argument array below gets native_pi, matching the six String parameters of the
			// signature.
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			IntPtr native_p1 = global::Android.Runtime.JNIEnv.NewString (p1);
			IntPtr native_p2 = global::Android.Runtime.JNIEnv.NewString (p2);
			IntPtr native_p3 = global::Android.Runtime.JNIEnv.NewString (p3);
			IntPtr native_p4 = global::Android.Runtime.JNIEnv.NewString (p4);
			IntPtr native_p5 = global::Android.Runtime.JNIEnv.NewString (p5);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [6];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_p0);
				__args [1] = new global::Java.Interop.JniArgumentValue (native_p1);
				__args [2] = new global::Java.Interop.JniArgumentValue (native_p2);
				__args [3] = new global::Java.Interop.JniArgumentValue (native_p3);
				__args [4] = new global::Java.Interop.JniArgumentValue (native_p4);
				__args [5] = new global::Java.Interop.JniArgumentValue (native_p5);
				const string __id = "geocodeAddress.(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)I";
				return _members.StaticMethods.InvokeInt32Method (__id, __args);
			} finally {
				// All six are deleted in finally, whether the call returns or throws, so no
				// reference outlives this call.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p1);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p2);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p3);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p4);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p5);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='Geocoder']/method[@name='getGeocodedAddress' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("getGeocodedAddress", "(I)I", "")]
		public static unsafe int GetGeocodedAddress (int p0)
		{
			// The int is passed by value, so no reference needs freeing and there is no
			// try/finally.
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new global::Java.Interop.JniArgumentValue (p0);
			const string __id = "getGeocodedAddress.(I)I";
			return _members.StaticMethods.InvokeInt32Method (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='Geocoder']/method[@name='registerListener' and count(parameter)=1 and parameter[1][@type='de.velviren.android.lorriria.GeocoderListener']]"
		[global::Android.Runtime.Register ("registerListener", "(Lde/velviren/android/lorriria/GeocoderListener;)V", "")]
		public static unsafe void RegisterListener (global::DE.Velviren.Android.Lorriria.IGeocoderListener? p0)
		{
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// Null sends a Java null. A listener not derived from Java.Lang.Object fails this
				// cast with InvalidCastException.
				__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				const string __id = "registerListener.(Lde/velviren/android/lorriria/GeocoderListener;)V";
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				// Keeps the listener reachable until the Java call returns, so its handle stays
				// valid for the whole call.
				global::System.GC.KeepAlive (p0);
			}
		}

	}
}
