/*
 * Exposes a Java enum that selects the day, night or automatic display mode to C# through JNI. It
 * works exactly like the other enum wrappers. Three static properties read the named Java
 * constants through the shared _members table. IntVal, GetByInt, ValueOf and Values call the
 * matching Java methods and wrap each returned reference as a managed DayNightMode.
 */
using System;
using Android.Runtime;
using Java.Interop;

#pragma warning disable 1591

namespace DE.Velviren.Android.Lorriria.Enums {

	// Metadata.xml XPath class reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='DayNightMode']"
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/enums/DayNightMode", DoNotGenerateAcw=true)]
	public sealed class DayNightMode : global::Java.Lang.Enum {
		/// <summary>
		/// Every member here depends on this exact JNI class name. A typo would surface only when a
		/// member is first used, not at startup.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/enums/DayNightMode", typeof (DayNightMode));

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='DayNightMode']/field[@name='AUTOMATIC_DAY_NIGHT_MODE']"
		[Register ("AUTOMATIC_DAY_NIGHT_MODE")]
		public static DE.Velviren.Android.Lorriria.Enums.DayNightMode AutomaticDayNightMode {
			get {
				// The key is the Java field name plus the enum's own type descriptor.
				// TransferLocalRef lets the wrapper take and release the returned local reference.
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.DayNightMode> (_members.StaticFields.GetObjectValue ("AUTOMATIC_DAY_NIGHT_MODE.Lde/velviren/android/lorriria/enums/DayNightMode;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='DayNightMode']/field[@name='DAY_MODE']"
		[Register ("DAY_MODE")]
		public static DE.Velviren.Android.Lorriria.Enums.DayNightMode DayMode {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.DayNightMode> (_members.StaticFields.GetObjectValue ("DAY_MODE.Lde/velviren/android/lorriria/enums/DayNightMode;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='DayNightMode']/field[@name='NIGHT_MODE']"
		[Register ("NIGHT_MODE")]
		public static DE.Velviren.Android.Lorriria.Enums.DayNightMode NightMode {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.DayNightMode> (_members.StaticFields.GetObjectValue ("NIGHT_MODE.Lde/velviren/android/lorriria/enums/DayNightMode;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The class handle is owned by _members, so callers must not free it.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The constructor is internal, so DayNightMode values can only come from the JVM, never
		/// from a new call in C#.
		/// </summary>
		internal DayNightMode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='DayNightMode']/method[@name='getIntVal' and count(parameter)=0]"
		public unsafe int IntVal {
			[Register ("getIntVal", "()I", "")]
			get {
				// The int is read from the Java constant on each access and is not stored in C#.
				return _members.InstanceMethods.InvokeAbstractInt32Method ("getIntVal.()I", this, null);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='DayNightMode']/method[@name='getByInt' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getByInt", "(I)Lde/velviren/android/lorriria/enums/DayNightMode;", "")]
		public static unsafe DE.Velviren.Android.Lorriria.Enums.DayNightMode GetByInt (int p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0);
				// An int argument holds no JNI reference, which is why the finally block has
				// nothing to free.
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.DayNightMode> (_members.StaticMethods.InvokeObjectMethod ("getByInt.(I)Lde/velviren/android/lorriria/enums/DayNightMode;", __args).Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='DayNightMode']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/DayNightMode;", "")]
		public static unsafe DE.Velviren.Android.Lorriria.Enums.DayNightMode ValueOf (string p0)
		{
			// The name must match a Java constant exactly, for example "NIGHT_MODE". Any other
			// text makes Java throw IllegalArgumentException.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/DayNightMode;", __args);
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.DayNightMode> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Freeing the string here, even on failure, keeps local references from piling up.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='DayNightMode']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lde/velviren/android/lorriria/enums/DayNightMode;", "")]
		public static unsafe DE.Velviren.Android.Lorriria.Enums.DayNightMode[] Values ()
		{
			try {
				// The Java array is copied into a new managed DayNightMode array in declaration
				// order, and its local reference is then released.
				return (DE.Velviren.Android.Lorriria.Enums.DayNightMode[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lde/velviren/android/lorriria/enums/DayNightMode;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (DE.Velviren.Android.Lorriria.Enums.DayNightMode));
			} finally {
			}
		}
	}
}
