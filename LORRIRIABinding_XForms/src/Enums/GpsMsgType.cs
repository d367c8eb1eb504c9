/*
 * Maps a Java enum of three constants onto a sealed managed Java.Lang.Enum. Reading a constant,
 * calling IntVal, or using GetByInt, ValueOf or Values each performs one JNI access through the
 * shared static _members table and wraps any returned Java object as a GpsMsgType. No managed
 * state is kept beyond that table, so each value reflects the Java class at the moment of the
 * call.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria.Enums
{
	// Metadata.xml XPath class reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='GpsMsgType']"
	[global::Android.Runtime.Register("de/velviren/android/lorriria/enums/GpsMsgType", DoNotGenerateAcw=true)]
	public sealed class GpsMsgType : global::Java.Lang.Enum {
		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='GpsMsgType']/field[@name='GGARMC']"
		[Register ("GGARMC")]
		public static global::DE.Velviren.Android.Lorriria.Enums.GpsMsgType Ggarmc {
			get {
				// The key splits at the dot into the field name GGARMC and the JNI descriptor of
				// this enum type. The other two getters differ only in the name part.
				var __v = _members.StaticFields.GetObjectValue ("GGARMC.Lde/velviren/android/lorriria/enums/GpsMsgType;");
				// GetObject takes over the local reference via TransferLocalRef, so the getter
				// does not delete it.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.GpsMsgType> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='GpsMsgType']/field[@name='NOSAT']"
		[Register ("NOSAT")]
		public static global::DE.Velviren.Android.Lorriria.Enums.GpsMsgType Nosat {
			get {
				var __v = _members.StaticFields.GetObjectValue ("NOSAT.Lde/velviren/android/lorriria/enums/GpsMsgType;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.GpsMsgType> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='GpsMsgType']/field[@name='RMC']"
		[Register ("RMC")]
		public static global::DE.Velviren.Android.Lorriria.Enums.GpsMsgType Rmc {
			get {
				// Nothing is cached, so reading Rmc twice makes two JNI field reads.
				var __v = _members.StaticFields.GetObjectValue ("RMC.Lde/velviren/android/lorriria/enums/GpsMsgType;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.GpsMsgType> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// This is the per-type JNI member table, and class_ref, the overrides and every call in
		/// this class look up this Java class through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/enums/GpsMsgType", typeof (GpsMsgType));

		/// <summary>
		/// Hides Java.Lang.Enum's class_ref with this enum's own Java class handle.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				// Inherited Java.Lang.Object members resolve against this class through the table
				// returned here.
				return _members;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get {
				// Taken from the same table as ThresholdType, so the reported Java class and
				// managed type agree.
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		/// <summary>
		/// This internal wrapping constructor is used when GetObject turns a Java handle into a
		/// GpsMsgType, and transfer says how the handle is owned.
		/// </summary>
		internal GpsMsgType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='GpsMsgType']/method[@name='getIntVal' and count(parameter)=0]"
		public unsafe int IntVal {
			[global::Android.Runtime.RegisterAttribute ("getIntVal", "()I", "")]
			get {
				const string __id = "getIntVal.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='GpsMsgType']/method[@name='getByInt' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getByInt", "(I)Lde/velviren/android/lorriria/enums/GpsMsgType;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.GpsMsgType GetByInt (int p0)
		{
			const string __id = "getByInt.(I)Lde/velviren/android/lorriria/enums/GpsMsgType;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// p0 is copied into a single stack-allocated JNI argument that is valid only while
				// this call runs.
				__args [0] = new JniArgumentValue (p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// The Java getByInt decides whether an int matches a constant, and a null reply
				// yields null.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.GpsMsgType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='GpsMsgType']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/GpsMsgType;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.GpsMsgType ValueOf (string p0)
		{
			const string __id = "valueOf.(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/GpsMsgType;";
			// Converts p0 to a Java string local reference that this method must release itself.
			var p0_ = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0_);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// Java valueOf throws for a name matching no constant. For example, "Rmc" fails
				// where "RMC" succeeds.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.GpsMsgType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Releases the argument string on every exit path, including a thrown Java
				// exception.
				JNIEnv.DeleteLocalRef (p0_);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='GpsMsgType']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lde/velviren/android/lorriria/enums/GpsMsgType;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.GpsMsgType[] Values ()
		{
			const string __id = "values.()[Lde/velviren/android/lorriria/enums/GpsMsgType;";
			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// GetArray builds a new managed array on each call from the Java array and
				// releases its local reference. The order follows the Java side, not the order of
				// the properties here.
				return (global::DE.Velviren.Android.Lorriria.Enums.GpsMsgType[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::DE.Velviren.Android.Lorriria.Enums.GpsMsgType));
			} finally {
			}
		}

	}
}
