/*
 * Exposes a Java enum of API result codes to C# through JNI. Each static property reads one Java
 * enum constant by name. The instance and static members (IntVal, GetByInt, ValueOf, Values) call
 * the matching Java methods. Every call goes through the shared _members table, which resolves the
 * Java class and looks up the field or method by a "name.descriptor" key. Each Java reference that
 * comes back is wrapped as a managed ApiError, or as an ApiError array. Nothing is cached on the
 * C# side: every property read or method call crosses into the JVM again.
 */
using System;
using Android.Runtime;
using Java.Interop;

#pragma warning disable 1591

namespace DE.Velviren.Android.Lorriria.Enums {

	// Metadata.xml XPath class reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']"
	[global::Android.Runtime.Register ("de/velviren/android/lorriria/enums/ApiError", DoNotGenerateAcw=true)]
	public sealed class ApiError : global::Java.Lang.Enum {
		/// <summary>
		/// This member table is the single link between this C# type and the Java class
		/// "de/velviren/android/lorriria/enums/ApiError", and every property and method in the
		/// class depends on it. The string must be the exact JNI class name, with slashes and no
		/// dots. If the class cannot be found, every member fails when it is used. The typeof
		/// argument ties the Java class to this managed type, so wrappers come back as ApiError.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("de/velviren/android/lorriria/enums/ApiError", typeof (ApiError));

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='ADDRESS_NON_UNIQUE']"
		[Register ("ADDRESS_NON_UNIQUE")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError AddressNonUnique {
			get {
				// The key has the form field name, a dot, then the field's JNI type descriptor.
				// Here that is "ADDRESS_NON_UNIQUE" plus
				// ".Lde/velviren/android/lorriria/enums/ApiError;", meaning a static field whose
				// type is this enum. GetObjectValue returns a local JNI reference. GetObject wraps
				// it, and TransferLocalRef hands ownership of that local reference to the wrapper,
				// so the caller must not delete the handle.
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("ADDRESS_NON_UNIQUE.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='CANNOT_WRITE_FILE']"
		[Register ("CANNOT_WRITE_FILE")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError CannotWriteFile {
			get {
				// Each read of a property like this performs a fresh JNI static field read and
				// builds a wrapper. Code that checks the same constant many times in a loop can
				// read it once into a local variable instead.
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("CANNOT_WRITE_FILE.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='COMMAND_REJECTED']"
		[Register ("COMMAND_REJECTED")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError CommandRejected {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("COMMAND_REJECTED.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='COULD_NOT_FIND_SERVER']"
		[Register ("COULD_NOT_FIND_SERVER")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError CouldNotFindServer {
			get {
				// Every descriptor in these keys ends with the same
				// "Lde/velviren/android/lorriria/enums/ApiError;" because all the constants have
				// the enum's own type. Only the part before the dot changes from property to
				// property.
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("COULD_NOT_FIND_SERVER.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='COULD_NOT_POST_TO_SERVER']"
		[Register ("COULD_NOT_POST_TO_SERVER")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError CouldNotPostToServer {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("COULD_NOT_POST_TO_SERVER.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='CREATE_WINDOW']"
		[Register ("CREATE_WINDOW")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError CreateWindow {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("CREATE_WINDOW.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='FILE_DOES_NOT_EXIST']"
		[Register ("FILE_DOES_NOT_EXIST")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError FileDoesNotExist {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("FILE_DOES_NOT_EXIST.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='GEOCODING']"
		[Register ("GEOCODING")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError Geocoding {
			get {
				// The C# property name is free and plays no part in the lookup. The Register
				// attribute name and the text before the dot in the key are what must match the
				// Java field. Both are "GEOCODING" here.
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("GEOCODING.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='INVALID_ADDRESS']"
		[Register ("INVALID_ADDRESS")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError InvalidAddress {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("INVALID_ADDRESS.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='INVALID_INDEX']"
		[Register ("INVALID_INDEX")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError InvalidIndex {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("INVALID_INDEX.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='INVALID_OPERATION']"
		[Register ("INVALID_OPERATION")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError InvalidOperation {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("INVALID_OPERATION.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='ITEM_DOES_NOT_EXIST']"
		[Register ("ITEM_DOES_NOT_EXIST")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError ItemDoesNotExist {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("ITEM_DOES_NOT_EXIST.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='LAYER_ALREADY_EXISTS']"
		[Register ("LAYER_ALREADY_EXISTS")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError LayerAlreadyExists {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("LAYER_ALREADY_EXISTS.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='LAYER_DOES_NOT_EXIST']"
		[Register ("LAYER_DOES_NOT_EXIST")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError LayerDoesNotExist {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("LAYER_DOES_NOT_EXIST.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='MAPMATCHING']"
		[Register ("MAPMATCHING")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError Mapmatching {
			get {
				// C# casing here ("Mapmatching") differs from a split-word form, and that is
				// harmless. Renaming the property affects only C# callers. Editing the
				// "MAPMATCHING" key string would make the JNI field lookup fail when the property
				// is read.
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("MAPMATCHING.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='MAPVIEWER']"
		[Register ("MAPVIEWER")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError Mapviewer {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("MAPVIEWER.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='MESSAGE_NOT_SEND']"
		[Register ("MESSAGE_NOT_SEND")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError MessageNotSend {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("MESSAGE_NOT_SEND.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='NAVIGATION_RUNNING']"
		[Register ("NAVIGATION_RUNNING")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError NavigationRunning {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("NAVIGATION_RUNNING.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='NETWORK']"
		[Register ("NETWORK")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError Network {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("NETWORK.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='NOT_INITIALIZED']"
		[Register ("NOT_INITIALIZED")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError NotInitialized {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("NOT_INITIALIZED.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='NOT_STARTED']"
		[Register ("NOT_STARTED")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError NotStarted {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("NOT_STARTED.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='NO_DESTINATION']"
		[Register ("NO_DESTINATION")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError NoDestination {
			get {
				// The read happens only when the getter runs. So a Java field that has been
				// removed or renamed shows up as a failure on first access of this property, not
				// when the class loads.
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("NO_DESTINATION.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='NO_FOLLOW_ME_RUNNING']"
		[Register ("NO_FOLLOW_ME_RUNNING")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError NoFollowMeRunning {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("NO_FOLLOW_ME_RUNNING.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='NO_HOUSENUMBER_FOUND']"
		[Register ("NO_HOUSENUMBER_FOUND")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError NoHousenumberFound {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("NO_HOUSENUMBER_FOUND.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='NO_LICENCE']"
		[Register ("NO_LICENCE")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError NoLicence {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("NO_LICENCE.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='NO_ROUTE']"
		[Register ("NO_ROUTE")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError NoRoute {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("NO_ROUTE.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='NO_TRUCK_PROFILE_SET']"
		[Register ("NO_TRUCK_PROFILE_SET")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError NoTruckProfileSet {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("NO_TRUCK_PROFILE_SET.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='NO_TTS']"
		[Register ("NO_TTS")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError NoTts {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("NO_TTS.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='OK']"
		[Register ("OK")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError Ok {
			get {
				// Ok is read exactly like the error constants, and nothing in this class gives it
				// special treatment. Telling success from failure is left to callers, which
				// compare a returned value against this property.
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("OK.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='OPERATION_CANCELED']"
		[Register ("OPERATION_CANCELED")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError OperationCanceled {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("OPERATION_CANCELED.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='QUEUE_LIMIT_EXCEEDED']"
		[Register ("QUEUE_LIMIT_EXCEEDED")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError QueueLimitExceeded {
			get {
				// To add a new constant, copy one of these blocks. Change the Register name, the
				// property name and the text before the dot in the key, and leave the descriptor
				// as it is.
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("QUEUE_LIMIT_EXCEEDED.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='REGISTER_WNDCLASS']"
		[Register ("REGISTER_WNDCLASS")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError RegisterWndclass {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("REGISTER_WNDCLASS.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='ROUTING']"
		[Register ("ROUTING")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError Routing {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("ROUTING.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='ROUTING_MEMORY_ALLOCATION']"
		[Register ("ROUTING_MEMORY_ALLOCATION")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError RoutingMemoryAllocation {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("ROUTING_MEMORY_ALLOCATION.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='ROUTING_TERR_NOT_CONNECTED']"
		[Register ("ROUTING_TERR_NOT_CONNECTED")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError RoutingTerrNotConnected {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("ROUTING_TERR_NOT_CONNECTED.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='SERVER_INTERNAL']"
		[Register ("SERVER_INTERNAL")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError ServerInternal {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("SERVER_INTERNAL.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='SERVER_IS_CLOSING']"
		[Register ("SERVER_IS_CLOSING")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError ServerIsClosing {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("SERVER_IS_CLOSING.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='SOMETHING_WANTS_TO_BE_PAINTED']"
		[Register ("SOMETHING_WANTS_TO_BE_PAINTED")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError SomethingWantsToBePainted {
			get {
				// The long name is used as it stands in both the Register attribute and the key.
				// Any typo in either string breaks only this one property.
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("SOMETHING_WANTS_TO_BE_PAINTED.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='SOUND_PLAYER']"
		[Register ("SOUND_PLAYER")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError SoundPlayer {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("SOUND_PLAYER.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='STILL_RECEIVING_GPS_PATH']"
		[Register ("STILL_RECEIVING_GPS_PATH")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError StillReceivingGpsPath {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("STILL_RECEIVING_GPS_PATH.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='TIMEOUT']"
		[Register ("TIMEOUT")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError Timeout {
			get {
				// The Java field is read as an object, not as a number. To get its numeric code,
				// read IntVal on the returned wrapper.
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("TIMEOUT.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='TRANSFORMATION']"
		[Register ("TRANSFORMATION")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError Transformation {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("TRANSFORMATION.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='UNKNOWN_COMMAND']"
		[Register ("UNKNOWN_COMMAND")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError UnknownCommand {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("UNKNOWN_COMMAND.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='UNKNOWN_ID']"
		[Register ("UNKNOWN_ID")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError UnknownId {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("UNKNOWN_ID.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='UNKNOWN_RESPONSE']"
		[Register ("UNKNOWN_RESPONSE")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError UnknownResponse {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("UNKNOWN_RESPONSE.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='VEHICLE_TYPE_NOT_IN_DATASET']"
		[Register ("VEHICLE_TYPE_NOT_IN_DATASET")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError VehicleTypeNotInDataset {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("VEHICLE_TYPE_NOT_IN_DATASET.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='WAITING_FOR_UI']"
		[Register ("WAITING_FOR_UI")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError WaitingForUi {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("WAITING_FOR_UI.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='WRONG_GPS_MODE']"
		[Register ("WRONG_GPS_MODE")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError WrongGpsMode {
			get {
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("WRONG_GPS_MODE.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/field[@name='WRONG_PARAM']"
		[Register ("WRONG_PARAM")]
		public static DE.Velviren.Android.Lorriria.Enums.ApiError WrongParam {
			get {
				// This block follows the same read-and-wrap pattern as the other constants and
				// needs no extra handling of references after it returns.
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticFields.GetObjectValue ("WRONG_PARAM.Lde/velviren/android/lorriria/enums/ApiError;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Returns the JNI handle of the Java class held by _members. The handle belongs to that
		/// shared table, so callers must not release it or keep it beyond the table's life.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the base Java.Lang.Object the same member table that the properties and methods
		/// use. Field and method lookups inherited from the base class then resolve against the
		/// ApiError Java class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Gives the base class the Java class that this wrapper binds. It is the same handle that
		/// class_ref returns, so the two must stay in step if the class name in _members changes.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// The base class compares the object's runtime type with this type to choose between
		/// virtual and non-virtual JNI calls. Because the class is sealed, the runtime type is
		/// always ApiError.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// This constructor is used when the runtime wraps an existing Java object: a raw handle
		/// plus a rule for who owns that handle. It is internal, so outside code cannot create new
		/// enum values from C#, and every ApiError instance comes from the JVM.
		/// </summary>
		internal ApiError (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/method[@name='getIntVal' and count(parameter)=0]"
		public unsafe int IntVal {
			[Register ("getIntVal", "()I", "")]
			get {
				// getIntVal takes no arguments, so null is passed as the argument list and the
				// signature is "()I". The call dispatches on this Java object, and the int it
				// returns is whatever the Java enum constant holds, since no value is stored on
				// the C# side.
				return _members.InstanceMethods.InvokeAbstractInt32Method ("getIntVal.()I", this, null);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/method[@name='getByInt' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getByInt", "(I)Lde/velviren/android/lorriria/enums/ApiError;", "")]
		public static unsafe DE.Velviren.Android.Lorriria.Enums.ApiError GetByInt (int p0)
		{
			try {
				// stackalloc puts the single JNI argument on the stack. That is why the method is
				// marked unsafe.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0);
				// The descriptor "(I)L...ApiError;" must match the Java method exactly: one int
				// in, one enum out. The finally block is empty because an int argument creates no
				// JNI reference that would need releasing. If the Java method returns null, the
				// handle is zero and the wrapper comes back as null.
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (_members.StaticMethods.InvokeObjectMethod ("getByInt.(I)Lde/velviren/android/lorriria/enums/ApiError;", __args).Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/ApiError;", "")]
		public static unsafe DE.Velviren.Android.Lorriria.Enums.ApiError ValueOf (string p0)
		{
			// The managed string is converted into a new Java string local reference before the
			// call. That reference must outlive the invocation, so it is created outside the try
			// block and freed in the finally block.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				// In Java, an enum's valueOf matches the constant name exactly, so "NO_ROUTE"
				// finds the constant while "NoRoute" or "no_route" do not. An unknown name makes
				// Java throw IllegalArgumentException, and that exception reaches the C# caller.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lde/velviren/android/lorriria/enums/ApiError;", __args);
				return global::Java.Lang.Object.GetObject<DE.Velviren.Android.Lorriria.Enums.ApiError> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// This runs even when the call throws. Without it, each call would leave a Java
				// string local reference behind until the current JNI frame ends.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria.enums']/class[@name='ApiError']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lde/velviren/android/lorriria/enums/ApiError;", "")]
		public static unsafe DE.Velviren.Android.Lorriria.Enums.ApiError[] Values ()
		{
			try {
				// In Java, values() returns a new array of all the constants in declaration order.
				// GetArray copies it into a managed ApiError array, wrapping each element.
				// TransferLocalRef releases the Java array's local reference once the copy is
				// done, so changing the returned array does not affect the Java enum.
				return (DE.Velviren.Android.Lorriria.Enums.ApiError[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lde/velviren/android/lorriria/enums/ApiError;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (DE.Velviren.Android.Lorriria.Enums.ApiError));
			} finally {
			}
		}
	}
}
