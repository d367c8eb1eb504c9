/*
 * Wraps a Java enum of seven constants as a sealed managed Java.Lang.Enum, so C# code can read and
 * pass the Java values directly. All members go through the static _members table, which finds
 * fields and methods on the Java class by a name-plus-signature string. Each constant getter and
 * each static lookup makes one JNI call and wraps the returned local reference as an FmrState, and
 * nothing is cached on the managed side. IntVal turns an instance back into its Java int.
 * Instances come only from these calls, since the single constructor is internal.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria.Enums
{
	// Metadata.xml XPath class reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrState']"
	[global::Android.Runtime.Register("de/velviren/android/lorriria/enums/FmrState", DoNotGenerateAcw=true)]
	public sealed class FmrState : global::Java.Lang.Enum {
		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrState']/field[@name='ACTIVE_GUIDANCE']"
		[Register ("ACTIVE_GUIDANCE")]
		public static global::DE.Velviren.Android.Lorriria.Enums.FmrState ActiveGuidance {
			get {
				// The key is the Java field name, a dot, then the field's JNI type descriptor. A
				// renamed or retyped Java field makes this lookup fail at run time rather than at
				// build time.
				var __v = _members.StaticFields.GetObjectValue ("ACTIVE_GUIDANCE.Lde/velviren/android/lorriria/enums/FmrState;");
				// TransferLocalRef gives the local reference from the field read to GetObject,
				// which takes charge of releasing it, so no DeleteLocalRef follows here.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.FmrState> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrState']/field[@name='APPROACHING']"
		[Register ("APPROACHING")]
		public static global::DE.Velviren.Android.Lorriria.Enums.FmrState Approaching {
			get {
				var __v = _members.StaticFields.GetObjectValue ("APPROACHING.Lde/velviren/android/lorriria/enums/FmrState;");
				// This is the same read as ActiveGuidance with another field name, and every
				// access repeats the JNI round trip.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.FmrState> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrState']/field[@name='COLLECTING_REMAINING_EVENTS']"
		[Register ("COLLECTING_REMAINING_EVENTS")]
		public static global::DE.Velviren.Android.Lorriria.Enums.FmrState CollectingRemainingEvents {
			get {
				var __v = _members.StaticFields.GetObjectValue ("COLLECTING_REMAINING_EVENTS.Lde/velviren/android/lorriria/enums/FmrState;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.FmrState> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrState']/field[@name='LEFT_ROUTE']"
		[Register ("LEFT_ROUTE")]
		public static global::DE.Velviren.Android.Lorriria.Enums.FmrState LeftRoute {
			get {
				var __v = _members.StaticFields.GetObjectValue ("LEFT_ROUTE.Lde/velviren/android/lorriria/enums/FmrState;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.FmrState> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrState']/field[@name='PAUSED']"
		[Register ("PAUSED")]
		public static global::DE.Velviren.Android.Lorriria.Enums.FmrState Paused {
			get {
				var __v = _members.StaticFields.GetObjectValue ("PAUSED.Lde/velviren/android/lorriria/enums/FmrState;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.FmrState> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrState']/field[@name='TERMINATED']"
		[Register ("TERMINATED")]
		public static global::DE.Velviren.Android.Lorriria.Enums.FmrState Terminated {
			get {
				var __v = _members.StaticFields.GetObjectValue ("TERMINATED.Lde/velviren/android/lorriria/enums/FmrState;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.FmrState> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrState']/field[@name='UNKNOWN']"
		[Register ("UNKNOWN")]
		public static global::DE.Velviren.Android.Lorriria.Enums.FmrState Unknown {
			get {
				var __v = _members.StaticFields.GetObjectValue ("UNKNOWN.Lde/velviren/android/lorriria/enums/FmrState;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.FmrState> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Holds one member table per type, keyed by the Java class name. The constant getters,
		/// IntVal, GetByInt, ValueOf, Values, class_ref and the overrides below all resolve through
		/// it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/enums/FmrState", typeof (FmrState));

		/// <summary>
		/// Hides the base enum's class_ref, so binding code asking this type gets the handle of
		/// this Java class and not of the base.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Handing back this type's table makes members inherited from Java.Lang.Object resolve
			// against this Java class.
			get {
				return _members;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get {
				// Both threshold members read from _members, so the Java class and the managed
				// type they report always describe the same pair.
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
		/// Called when a JNI handle is wrapped as an FmrState, as GetObject does above, and
		/// transfer tells the base constructor how to treat that handle. Because it is internal,
		/// code outside this assembly has no way to create constants of its own.
		/// </summary>
		internal FmrState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrState']/method[@name='getIntVal' and count(parameter)=0]"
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

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrState']/method[@name='getByInt' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getByInt", "(I)Lde/velviren/android/lorriria/enums/FmrState;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.FmrState GetByInt (int p0)
		{
			const string __id = "getByInt.(I)Lde/velviren/android/lorriria/enums/FmrState;";
			try {
				// A single stack slot holds the int argument for the call. An int passes by value,
				// so nothing needs releasing afterwards.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// The Java getByInt decides which constant, if any, an int maps to. A null result
				// there gives a null wrapper here.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.FmrState> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrState']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/FmrState;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.FmrState ValueOf (string p0)
		{
			const string __id = "valueOf.(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/FmrState;";
			// NewString creates a Java string local reference that this method owns, unlike the
			// result reference, which GetObject takes over.
			var p0_ = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0_);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// Java enum valueOf matches the constant name exactly, case included, and throws
				// for a name that matches none. The Java exception reaches the caller as a managed
				// exception.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.FmrState> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// This runs on success and on a thrown Java exception alike, so the string's local
				// reference never outlives the call.
				JNIEnv.DeleteLocalRef (p0_);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='FmrState']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lde/velviren/android/lorriria/enums/FmrState;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.FmrState[] Values ()
		{
			const string __id = "values.()[Lde/velviren/android/lorriria/enums/FmrState;";
			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// GetArray copies the Java array into a new managed FmrState array and releases
				// the array's local reference. The element order is the Java side's and need not
				// follow the alphabetical order of the properties above.
				return (global::DE.Velviren.Android.Lorriria.Enums.FmrState[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::DE.Velviren.Android.Lorriria.Enums.FmrState));
			} finally {
			}
		}

	}
}
