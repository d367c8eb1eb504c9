/*
 * Presents a Java enum of seventeen constants as a sealed managed Java.Lang.Enum, so C# code can
 * receive and compare its values. Each constant is a static property that reads the Java static
 * field through the shared _members table and wraps the result as an Info. IntVal maps an instance
 * to its Java int and GetByInt maps an int back, with both directions computed on the Java side.
 * ValueOf resolves a constant name and Values returns all of them. Every member makes its own JNI
 * call, and no result is cached in managed code.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria.Enums
{
	// Metadata.xml XPath class reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']"
	[global::Android.Runtime.Register("de/velviren/android/lorriria/enums/Info", DoNotGenerateAcw=true)]
	public sealed class Info : global::Java.Lang.Enum {
		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='AFTER_ADVICE_FINISHED']"
		[Register ("AFTER_ADVICE_FINISHED")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info AfterAdviceFinished {
			get {
				// The string is the Java field name, a dot, and the JNI descriptor of this enum
				// type. A typo in either half is only caught when the property is read at run
				// time.
				var __v = _members.StaticFields.GetObjectValue ("AFTER_ADVICE_FINISHED.Lde/velviren/android/lorriria/enums/Info;");
				// TransferLocalRef passes the field's local reference to GetObject to own and
				// release, so no explicit DeleteLocalRef is needed.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='BEFORE_ADVICE_STARTS']"
		[Register ("BEFORE_ADVICE_STARTS")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info BeforeAdviceStarts {
			get {
				// Each getter repeats the field read on every access. Code that tests a value
				// against several constants in a loop can read them into locals once.
				var __v = _members.StaticFields.GetObjectValue ("BEFORE_ADVICE_STARTS.Lde/velviren/android/lorriria/enums/Info;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='FMR_STARTED']"
		[Register ("FMR_STARTED")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info FmrStarted {
			get {
				// Uses the same lookup pattern as the other getters, and only the field name in
				// the key changes.
				var __v = _members.StaticFields.GetObjectValue ("FMR_STARTED.Lde/velviren/android/lorriria/enums/Info;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='MAPTRIP_ACTIVE']"
		[Register ("MAPTRIP_ACTIVE")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info MaptripActive {
			get {
				var __v = _members.StaticFields.GetObjectValue ("MAPTRIP_ACTIVE.Lde/velviren/android/lorriria/enums/Info;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='MAPTRIP_INACTIVE']"
		[Register ("MAPTRIP_INACTIVE")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info MaptripInactive {
			get {
				var __v = _members.StaticFields.GetObjectValue ("MAPTRIP_INACTIVE.Lde/velviren/android/lorriria/enums/Info;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='MAPTRIP_STARTED']"
		[Register ("MAPTRIP_STARTED")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info MaptripStarted {
			get {
				var __v = _members.StaticFields.GetObjectValue ("MAPTRIP_STARTED.Lde/velviren/android/lorriria/enums/Info;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='MAPTRIP_WAS_MINIMIZED']"
		[Register ("MAPTRIP_WAS_MINIMIZED")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info MaptripWasMinimized {
			get {
				var __v = _members.StaticFields.GetObjectValue ("MAPTRIP_WAS_MINIMIZED.Lde/velviren/android/lorriria/enums/Info;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='MAPTRIP_WAS_RESTORED']"
		[Register ("MAPTRIP_WAS_RESTORED")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info MaptripWasRestored {
			get {
				var __v = _members.StaticFields.GetObjectValue ("MAPTRIP_WAS_RESTORED.Lde/velviren/android/lorriria/enums/Info;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='MUTE_OFF']"
		[Register ("MUTE_OFF")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info MuteOff {
			get {
				// MuteOff and MuteOn are distinct constants, each fetched by its own field read.
				var __v = _members.StaticFields.GetObjectValue ("MUTE_OFF.Lde/velviren/android/lorriria/enums/Info;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='MUTE_ON']"
		[Register ("MUTE_ON")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info MuteOn {
			get {
				var __v = _members.StaticFields.GetObjectValue ("MUTE_ON.Lde/velviren/android/lorriria/enums/Info;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='NAVIGATION_STARTED']"
		[Register ("NAVIGATION_STARTED")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info NavigationStarted {
			get {
				var __v = _members.StaticFields.GetObjectValue ("NAVIGATION_STARTED.Lde/velviren/android/lorriria/enums/Info;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='REACHED_DESTINATION']"
		[Register ("REACHED_DESTINATION")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info ReachedDestination {
			get {
				var __v = _members.StaticFields.GetObjectValue ("REACHED_DESTINATION.Lde/velviren/android/lorriria/enums/Info;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='REACHED_INTERSTATION']"
		[Register ("REACHED_INTERSTATION")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info ReachedInterstation {
			get {
				var __v = _members.StaticFields.GetObjectValue ("REACHED_INTERSTATION.Lde/velviren/android/lorriria/enums/Info;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='READY_FOR_INPUT']"
		[Register ("READY_FOR_INPUT")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info ReadyForInput {
			get {
				var __v = _members.StaticFields.GetObjectValue ("READY_FOR_INPUT.Lde/velviren/android/lorriria/enums/Info;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='ROUTE_CALCULATED']"
		[Register ("ROUTE_CALCULATED")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info RouteCalculated {
			get {
				// For RouteCalculated the key is ROUTE_CALCULATED followed by the enum's
				// descriptor. The C# name is that field name in Pascal case without underscores,
				// the same rule all seventeen getters follow.
				var __v = _members.StaticFields.GetObjectValue ("ROUTE_CALCULATED.Lde/velviren/android/lorriria/enums/Info;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='ROUTING_STARTED']"
		[Register ("ROUTING_STARTED")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info RoutingStarted {
			get {
				var __v = _members.StaticFields.GetObjectValue ("ROUTING_STARTED.Lde/velviren/android/lorriria/enums/Info;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/field[@name='SERVER_IS_CLOSING']"
		[Register ("SERVER_IS_CLOSING")]
		public static global::DE.Velviren.Android.Lorriria.Enums.Info ServerIsClosing {
			get {
				// This is the last of the seventeen getters. A constant added on the Java side has
				// no property here until one is written in this same form, though Values and
				// GetByInt can still return it.
				var __v = _members.StaticFields.GetObjectValue ("SERVER_IS_CLOSING.Lde/velviren/android/lorriria/enums/Info;");
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// This table binds the type to its Java class by JNI name. All getters, IntVal, GetByInt,
		/// ValueOf, Values, class_ref and the three overrides resolve through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/enums/Info", typeof (Info));

		/// <summary>
		/// The new modifier hides the base enum's class_ref, and this one returns the handle of
		/// this enum's Java class.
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
				// Inherited Java.Lang.Object members look up fields and methods through this
				// type's table instead of the base class's.
				return _members;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get {
				// ThresholdClass and ThresholdType both come from _members, so they always name
				// the same Java class and managed type.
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
		/// Used when a Java handle is wrapped as an Info, as GetObject does throughout this class,
		/// and transfer says how the handle is owned. Because it is internal, managed code outside
		/// the assembly cannot invent constants, so every Info stands for a Java object.
		/// </summary>
		internal Info (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/method[@name='getIntVal' and count(parameter)=0]"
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

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/method[@name='getByInt' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getByInt", "(I)Lde/velviren/android/lorriria/enums/Info;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.Info GetByInt (int p0)
		{
			const string __id = "getByInt.(I)Lde/velviren/android/lorriria/enums/Info;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The int argument sits in one stack slot for the call only, and nothing has to be
				// released afterwards.
				__args [0] = new JniArgumentValue (p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// For an int that matches no constant, the result is whatever the Java getByInt
				// returns. A null reference becomes a null Info here, so callers should check
				// before using the result.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/Info;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.Info ValueOf (string p0)
		{
			const string __id = "valueOf.(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/Info;";
			// Creates a Java string local reference from p0, and unlike the returned object, this
			// reference stays owned by the method.
			var p0_ = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0_);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// Java valueOf needs the exact constant name. "MUTE_ON" resolves to MuteOn, while
				// "MuteOn" or "mute_on" makes it throw, and the Java exception reaches the caller
				// as a managed one.
				return global::Java.Lang.Object.GetObject<global::DE.Velviren.Android.Lorriria.Enums.Info> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Releasing in finally frees the argument string whether valueOf returns or
				// throws.
				JNIEnv.DeleteLocalRef (p0_);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/enum[@name='Info']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lde/velviren/android/lorriria/enums/Info;", "")]
		public static unsafe global::DE.Velviren.Android.Lorriria.Enums.Info[] Values ()
		{
			const string __id = "values.()[Lde/velviren/android/lorriria/enums/Info;";
			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// GetArray builds a new managed Info array from the Java array and releases the
				// array's local reference. The order is the Java side's and need not follow the
				// alphabetical order of the properties above.
				return (global::DE.Velviren.Android.Lorriria.Enums.Info[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::DE.Velviren.Android.Lorriria.Enums.Info));
			} finally {
			}
		}

	}
}
