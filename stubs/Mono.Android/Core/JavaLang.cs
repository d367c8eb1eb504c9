// Stand-in for the Xamarin.Android runtime and the Android API (java.lang, java.util): managed peers
// whose "Java side" is an entry of the JniDispatcher's handle table.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
	[Register ("java/lang/Object", DoNotGenerateAcw = true)]
	public partial class Object : IJavaObject, IJavaPeerable, IDisposable
	{
		static readonly JniPeerMembers _members = new XAPeerMembers ("java/lang/Object", typeof (Object));

		IntPtr handle;

		public Object ()
		{
			SetHandle (JniDispatcher.NewPeerInstance (JniDispatcher.ClassOf (GetType ())).Handle, JniHandleOwnership.TransferLocalRef);
		}

		public Object (IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle != IntPtr.Zero)
				SetHandle (handle, transfer);
		}

		public IntPtr Handle => handle;
		public JniObjectReference PeerReference => new JniObjectReference (handle);
		public virtual JniPeerMembers JniPeerMembers => _members;
		protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;
		protected virtual Type ThresholdType => _members.ManagedPeerType;

		/// <summary>Binds this peer to the Java object of handle (the first peer bound stays its peer).</summary>
		protected void SetHandle (IntPtr value, JniHandleOwnership transfer)
		{
			handle = value;
			var inst = JniDispatcher.InstanceOf (value);
			if (inst != null && inst.Peer == null)
				inst.Peer = this;
		}

		public static T GetObject<T> (IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => GetObject<T> (handle, transfer);

		/// <summary>The managed peer of a handle: the bound one, else a new one of T (or of T's invoker).</summary>
		public static T GetObject<T> (IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return (T) GetObject (handle, transfer, typeof (T));
		}

		public static IJavaObject GetObject (IntPtr handle, JniHandleOwnership transfer, Type type)
		{
			var v = JniDispatcher.FromHandle (handle);
			if (v == null)
				return null;
			if (type.IsInstanceOfType (v))
				return (IJavaObject) v;
			if (v is string s && type.IsAssignableFrom (typeof (String)))
				return new String (s);
			if (!(v is JniInstance inst))
				throw new InvalidCastException ($"Unable to convert '{v.GetType ()}' to type '{type}'.");
			Type peerType = type;
			if (type.IsInterface || type.IsAbstract) {
				string invoker = null;
				foreach (RegisterAttribute a in type.GetCustomAttributes (typeof (RegisterAttribute), false))
					invoker = a.Connector;
				if (string.IsNullOrEmpty (invoker))
					invoker = type.FullName + "Invoker";
				int comma = invoker.IndexOf (',');
				peerType = type.Assembly.GetType (comma < 0 ? invoker : invoker.Substring (0, comma));
				if (peerType == null)
					throw new InvalidCastException ($"No invoker type for '{type}'.");
			}
			var peer = (IJavaObject) Activator.CreateInstance (peerType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { handle, transfer }, null);
			return inst.Peer is IJavaObject bound && type.IsInstanceOfType (bound) ? bound : peer;
		}

		/// <summary>Java toString(): what a handler answers, else the constant's name, else class@handle.</summary>
		public override string ToString ()
		{
			var inst = JniDispatcher.InstanceOf (handle);
			if (inst == null)
				return base.ToString ();
			var answer = JniDispatcher.Dispatch (inst.JavaClass, "toString.()Ljava/lang/String;", inst, null);
			return answer?.ToString () ?? inst.Name ?? inst.JavaClass.Replace ('/', '.') + "@" + handle.ToString ("x");
		}

		~Object ()
		{
			JniDispatcher.Release (handle);
		}

		public void Dispose ()
		{
			Dispose (true);
		}

		/// <summary>
		/// Disposing releases nothing here: Handle keeps its value and the table entry stays until
		/// the finalizer runs. In Xamarin.Android, Dispose deletes the JNI reference and Handle
		/// becomes IntPtr.Zero.
		/// </summary>
		protected virtual void Dispose (bool disposing)
		{
		}

		public static implicit operator Object (string value) => value == null ? null : new String (value);
	}

	[Register ("java/lang/String", DoNotGenerateAcw = true)]
	public sealed partial class String : Object
	{
		readonly string value;

		public String (string value)
		{
			this.value = value;
		}

		public override string ToString () => value;
	}

	[Register ("java/lang/Enum", DoNotGenerateAcw = true)]
	public abstract partial class Enum : Object
	{
		protected Enum (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}

	[Register ("java/lang/Class", DoNotGenerateAcw = true)]
	public sealed partial class Class : Object
	{
		internal Class (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}

	[Register ("java/lang/Throwable", DoNotGenerateAcw = true)]
	public partial class Throwable : System.Exception, IJavaObject, IJavaPeerable
	{
		static readonly JniPeerMembers _members = new XAPeerMembers ("java/lang/Throwable", typeof (Throwable));
		IntPtr handle;

		public Throwable ()
		{
		}

		public Throwable (string message) : base (message)
		{
		}

		public Throwable (IntPtr javaReference, JniHandleOwnership transfer) : base (JniDispatcher.InstanceOf (javaReference)?.Name)
		{
			handle = javaReference;
		}

		/// <summary>The Java side of the exception, made when it is first handed to "Java".</summary>
		public IntPtr Handle {
			get {
				if (handle == IntPtr.Zero) {
					var inst = JniDispatcher.NewObject (JniDispatcher.ClassOf (GetType ()));
					inst.State = this;
					handle = inst.Handle;
				}
				return handle;
			}
		}
		/// <summary>
		/// This reads the field without making the Java side, so it is a zero handle until Handle
		/// has been read once. In Xamarin.Android the constructor already makes the Java object.
		/// </summary>
		public JniObjectReference PeerReference => new JniObjectReference (handle);
		public virtual JniPeerMembers JniPeerMembers => _members;

		public void Dispose ()
		{
		}
	}

	[Register ("java/lang/Exception", DoNotGenerateAcw = true)]
	public partial class Exception : Throwable
	{
		public Exception () { }
		public Exception (string message) : base (message) { }
		public Exception (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("java/lang/RuntimeException", DoNotGenerateAcw = true)]
	public partial class RuntimeException : Exception
	{
		public RuntimeException () { }
		public RuntimeException (string message) : base (message) { }
		public RuntimeException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("java/lang/Runtime", DoNotGenerateAcw = true)]
	public sealed partial class Runtime : Object
	{
		static readonly Runtime current = new Runtime ();

		Runtime ()
		{
		}

		public static Runtime GetRuntime () => current;

		/// <summary>Native libraries belong to the navigation apps' Java side, which the dispatcher stands for: nothing to load.</summary>
		public void LoadLibrary (string libname)
		{
		}
	}

	[Register ("java/lang/Thread", DoNotGenerateAcw = true)]
	public partial class Thread : Object
	{
		static readonly ConditionalWeakTable<System.Threading.Thread, Thread> peers = new ConditionalWeakTable<System.Threading.Thread, Thread> ();

		Thread ()
		{
		}

		/// <summary>One peer per thread, so peers compare by reference.</summary>
		public static Thread CurrentThread () => Of (System.Threading.Thread.CurrentThread);

		internal static Thread Of (System.Threading.Thread thread) => peers.GetValue (thread, t => new Thread ());
	}
}

namespace Java.Lang.Annotation
{
	[Register ("java/lang/annotation/Annotation", "", "Java.Lang.Annotation.IAnnotationInvoker")]
	public partial interface IAnnotation : IJavaObject, IJavaPeerable
	{
	}
}

namespace Java.Util
{
	[Register ("java/util/Date", DoNotGenerateAcw = true)]
	public partial class Date : Java.Lang.Object
	{
		protected Date (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}

namespace Java.Util.Concurrent.Atomic
{
	[Register ("java/util/concurrent/atomic/AtomicBoolean", DoNotGenerateAcw = true)]
	public partial class AtomicBoolean : Java.Lang.Object
	{
		protected AtomicBoolean (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
