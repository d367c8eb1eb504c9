/*
 * Exposes a three-constant Java enum as a sealed managed Java.Lang.Enum. Its getters, IntVal and
 * the static lookups GetByInt, ValueOf and Values all resolve through the one static _members
 * table and cross JNI on every call, wrapping each returned local reference as an FmrStopMode.
 * IntVal and GetByInt convert between a constant and its Java int, and both directions are
 * computed on the Java side.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria.Enums
{
	// Metadata.xml XPath class reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrStopMode']"
	[global::Android.Runtime.Register("de/velviren/android/lorriria/enums/FmrStopMode", DoNotGenerateAcw=true)]
	public sealed class FmrStopMode : global::Java.Lang.Enum {
		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrStopMode']/field[@name='ASK_USER']"
		[Register ("ASK_USER")]
		public static global::DE.Velviren.Android.Lorriria.Enums.FmrStopMode AskUser {
			get {
				// Looks up the static field by its name and JNI descriptor on each access, and the
				// result is never stored in managed code.
				var __v = _members.StaticFields.GetObjectValue ("ASK_USER.Lde/velviren/android/lorriria/enums/FmrStopMode;");
				// The local reference moves into GetObject with TransferLocalRef, so this getter
				// needs no cleanup of its own.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.FmrStopMode> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrStopMode']/field[@name='COLLECT']"
		[Register ("COLLECT")]
		public static global::DE.Velviren.Android.Lorriria.Enums.FmrStopMode Collect {
			get {
				var __v = _members.StaticFields.GetObjectValue ("COLLECT.Lde/velviren/android/lorriria/enums/FmrStopMode;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.FmrStopMode> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrStopMode']/field[@name='DISCARD']"
		[Register ("DISCARD")]
		public static global::DE.Velviren.Android.Lorriria.Enums.FmrStopMode Discard {
			get {
				// Reads DISCARD the same way, and only the key differs from AskUser and Collect.
				var __v = _members.StaticFields.GetObjectValue ("DISCARD.Lde/velviren/android/lorriria/enums/FmrStopMode;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.FmrStopMode> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// This per-type table carries the same JNI class name as the Register attribute on the
		/// type, and every member of the class looks up the Java side through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/enums/FmrStopMode", typeof (FmrStopMode));

		/// <summary>
		/// Hides the inherited class_ref and returns this Java class's handle from _members.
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
				// Returns the per-type table, so inherited members use this Java class's field and
				// method lookups.
				return _members;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get {
				// ThresholdClass and ThresholdType come from the same table, which keeps the
				// reported Java class and managed type in step.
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
		/// Runs when GetObject wraps a Java handle as an FmrStopMode. It is internal, so managed
		/// callers cannot construct extra constants.
		/// </summary>
		internal FmrStopMode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrStopMode']/method[@name='getIntVal' and count(parameter)=0]"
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

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrStopMode']/method[@name='getByInt' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getByInt", "(I)Lde/velviren/android/lorriria/enums/FmrStopMode;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.FmrStopMode GetByInt (int p0)
		{
			const string __id = "getByInt.(I)Lde/velviren/android/lorriria/enums/FmrStopMode;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The int goes in one stackalloc'd argument slot that lasts only for this call.
				__args [0] = new JniArgumentValue (p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// A null reference from getByInt becomes a null FmrStopMode here rather than an
				// exception.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.FmrStopMode> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrStopMode']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/FmrStopMode;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.FmrStopMode ValueOf (string p0)
		{
			const string __id = "valueOf.(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/FmrStopMode;";
			// This method owns the Java string made from p0 and releases it in finally, whether
			// the call succeeds or throws.
			var p0_ = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0_);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// The Java valueOf throws instead of returning for an unknown name or a different
				// letter case. For example, "Collect" fails where "COLLECT" resolves to Collect.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.FmrStopMode> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (p0_);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrStopMode']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lde/velviren/android/lorriria/enums/FmrStopMode;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.FmrStopMode[] Values ()
		{
			const string __id = "values.()[Lde/velviren/android/lorriria/enums/FmrStopMode;";
			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// Each call builds a new managed array from the Java array and frees the Java
				// array's local reference. The order of the elements comes from Java.
				return (global::DE.Velviren.Android.Lorriria.Enums.FmrStopMode[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::DE.Velviren.Android.Lorriria.Enums.FmrStopMode));
			} finally {
			}
		}

	}
}
