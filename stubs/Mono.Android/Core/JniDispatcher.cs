// Stand-in for the Xamarin.Android runtime: there is no Java VM here. Every JNI call the bindings
// make (through JniPeerMembers or JNIEnv) goes to this one dispatcher, keyed by Java class and
// "name.(signature)". A handler that a stand-in registered for the key answers; otherwise the call
// answers the default of its return type (0, false, null). Handles name entries of a handle table:
// strings, managed peers (Java.Lang.Object) and Java-side instances (JniInstance).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Java.Interop
{
	/// <summary>Answers one JNI call; the returned value is converted to the call's return type.</summary>
	public delegate object JniHandler (JniCall call);

	/// <summary>One call as the handler sees it: arguments decoded from their JNI signature.</summary>
	public sealed class JniCall
	{
		public string JavaClass { get; internal set; }
		/// <summary>"name.(signature)", as the bindings name it.</summary>
		public string Member { get; internal set; }
		/// <summary>The instance called, null for static calls.</summary>
		public JniInstance This { get; internal set; }
		/// <summary>int, long, double, bool…, string, the managed peer (or JniInstance) for object arguments.</summary>
		public object[] Args { get; internal set; }

		public T Arg<T> (int i) => (T) Args [i];
	}

	/// <summary>An object on the "Java side": its class, the managed peer bound to it, its fields.</summary>
	public sealed class JniInstance
	{
		public IntPtr Handle { get; internal set; }
		public string JavaClass { get; internal set; }
		/// <summary>Java toString() when no handler answers it (the constant's name for enum constants).</summary>
		public string Name { get; set; }
		/// <summary>Free for the stand-in that made the object.</summary>
		public object State { get; set; }
		/// <summary>The managed peer bound to this object; held weakly, so a peer nothing else holds can be collected.</summary>
		public Java.Lang.Object Peer {
			get => peer != null && peer.TryGetTarget (out var p) ? p : null;
			internal set => peer = value == null ? null : new WeakReference<Java.Lang.Object> (value);
		}
		WeakReference<Java.Lang.Object> peer;
		/// <summary>Made for a managed peer (not by a stand-in), so it goes when the peer goes.</summary>
		internal bool OwnedByPeer;
		internal readonly Dictionary<string, object> Fields = new Dictionary<string, object> ();
	}

	public static class JniDispatcher
	{
		static readonly object gate = new object ();
		static readonly Dictionary<string, List<JniHandler>> handlers = new Dictionary<string, List<JniHandler>> ();
		static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object> ();
		static readonly Dictionary<string, object> staticFields = new Dictionary<string, object> ();
		static readonly Dictionary<string, IntPtr> classes = new Dictionary<string, IntPtr> ();
		static readonly List<(string cls, string name, string sig)> methodIds = new List<(string, string, string)> ();
		static long next = 0x1000;

		// ---- registration API for stand-ins ----

		/// <summary>
		/// Registers a handler for member "name.(signature)" of javaClass. Several may be registered for
		/// one key: the latest registered answers first, and a handler that returns null passes the call on.
		/// </summary>
		public static void On (string javaClass, string member, JniHandler handler)
		{
			lock (gate) {
				if (!handlers.TryGetValue (javaClass + "#" + member, out var list))
					handlers [javaClass + "#" + member] = list = new List<JniHandler> ();
				list.Insert (0, handler);
			}
		}

		public static void Off (string javaClass, string member, JniHandler handler)
		{
			lock (gate)
				if (handlers.TryGetValue (javaClass + "#" + member, out var list))
					list.Remove (handler);
		}

		/// <summary>Creates a Java-side object of javaClass (e.g. one a handler returns).</summary>
		public static JniInstance NewObject (string javaClass)
		{
			var inst = new JniInstance { JavaClass = javaClass };
			inst.Handle = Add (inst);
			return inst;
		}

		/// <summary>The Java-side object of a managed peer or handle.</summary>
		public static JniInstance InstanceOf (object peerOrHandle)
		{
			IntPtr h = peerOrHandle is Android.Runtime.IJavaObject o ? o.Handle : peerOrHandle is IntPtr p ? p : IntPtr.Zero;
			return Lookup (h) as JniInstance;
		}

		/// <summary>Calls member on the class (static) or instance the stand-in's own managed code names.</summary>
		public static object Invoke (Java.Lang.Object self, string member, params object[] args)
		{
			var inst = InstanceOf (self);
			return Dispatch (inst?.JavaClass ?? ClassOf (self.GetType ()), member, inst, args);
		}

		// ---- dispatch ----

		/// <summary>
		/// Asks the handlers of javaClass, then those of the class that declares the member, then those of
		/// the Java classes the instance's managed peer derives from (as Java looks up a method in the superclasses).
		/// </summary>
		internal static object Dispatch (string javaClass, string member, JniInstance self, object[] args, string declaringClass = null)
		{
			var classes = new List<string> { javaClass, declaringClass };
			var peer = self?.Peer;
			for (var t = peer?.GetType (); t != null; t = t.BaseType)
				foreach (Android.Runtime.RegisterAttribute a in t.GetCustomAttributes (typeof (Android.Runtime.RegisterAttribute), false))
					classes.Add (a.Name);
			var candidates = new List<JniHandler> ();
			var asked = new HashSet<string> ();
			lock (gate)
				foreach (var c in classes)
					if (c != null && asked.Add (c) && handlers.TryGetValue (c + "#" + member, out var list))
						candidates.AddRange (list);
			var call = new JniCall { JavaClass = javaClass, Member = member, This = self, Args = args ?? Array.Empty<object> () };
			foreach (var h in candidates) {
				var answer = h (call);
				if (answer != null)
					return answer;
			}
			return null;
		}

		/// <summary>A call from the bindings: instance calls go by the instance's class, then by javaClass.</summary>
		internal static unsafe object Dispatch<TArg> (string javaClass, string member, IntPtr self, TArg* args) where TArg : unmanaged
		{
			var inst = Lookup (self) as JniInstance;
			var cls = inst?.JavaClass ?? javaClass;
			return Dispatch (cls, member, inst, Decode (member, (byte*) args, sizeof (TArg)), cls != javaClass ? javaClass : null);
		}

		// ---- handle table ----

		internal static IntPtr Add (object value)
		{
			var h = new IntPtr (Interlocked.Increment (ref next));
			lock (gate)
				handles [h] = value;
			return h;
		}

		internal static object Lookup (IntPtr handle)
		{
			if (handle == IntPtr.Zero)
				return null;
			lock (gate)
				return handles.TryGetValue (handle, out var v) ? v : null;
		}

		internal static void Remove (IntPtr handle)
		{
			lock (gate)
				if (handles.TryGetValue (handle, out var v) && v is string)
					handles.Remove (handle);
		}

		/// <summary>The handle a value is passed to "Java" with.</summary>
		public static IntPtr ToHandle (object value)
		{
			switch (value) {
			case null: return IntPtr.Zero;
			case Android.Runtime.IJavaObject o: return o.Handle;
			case JniInstance i: return i.Handle;
			case IntPtr p: return p;
			default: return Add (value);
			}
		}

		/// <summary>The value a handle stands for: string, managed peer, else the JniInstance.</summary>
		public static object FromHandle (IntPtr handle)
		{
			var v = Lookup (handle);
			return v is JniInstance i && i.Peer != null ? i.Peer : v;
		}

		internal static JniInstance NewPeerInstance (string javaClass)
		{
			var inst = NewObject (javaClass ?? "java/lang/Object");
			inst.OwnedByPeer = true;
			return inst;
		}

		/// <summary>Drops the object made for a managed peer once that peer is collected.</summary>
		internal static void Release (IntPtr handle)
		{
			lock (gate)
				if (handles.TryGetValue (handle, out var v) && v is JniInstance i && i.OwnedByPeer && i.Peer == null)
					handles.Remove (handle);
		}

		internal static IntPtr ClassHandle (string javaClass)
		{
			lock (gate) {
				if (!classes.TryGetValue (javaClass, out var h)) {
					h = new IntPtr (Interlocked.Increment (ref next));
					handles [h] = new JniInstance { Handle = h, JavaClass = "java/lang/Class", Name = javaClass };
					classes [javaClass] = h;
				}
				return h;
			}
		}

		internal static IntPtr MethodId (string javaClass, string name, string sig)
		{
			lock (gate) {
				methodIds.Add ((javaClass, name, sig));
				return new IntPtr (methodIds.Count);
			}
		}

		internal static (string cls, string name, string sig) Method (IntPtr id)
		{
			lock (gate)
				return methodIds [(int) id - 1];
		}

		/// <summary>The constant a static object field holds: one peer per constant, so == works.</summary>
		internal static object StaticField (string javaClass, string id, Func<object> initial)
		{
			lock (gate) {
				if (!staticFields.TryGetValue (javaClass + "#" + id, out var v)) {
					v = initial ();
					staticFields [javaClass + "#" + id] = v;
				}
				return v;
			}
		}

		internal static void SetStaticField (string javaClass, string id, object value)
		{
			lock (gate)
				staticFields [javaClass + "#" + id] = value;
		}

		/// <summary>The Java class a managed type is registered for.</summary>
		public static string ClassOf (Type type)
		{
			for (var t = type; t != null; t = t.BaseType)
				foreach (var a in t.GetCustomAttributes (typeof (Android.Runtime.RegisterAttribute), false))
					return ((Android.Runtime.RegisterAttribute) a).Name;
			return type.FullName;
		}

		// ---- JNI signatures ----

		/// <summary>Splits the parameter part of "name.(sig)ret" or "(sig)ret" into JNI type codes.</summary>
		internal static List<string> ParameterTypes (string member)
		{
			var list = new List<string> ();
			int i = member.IndexOf ('(') + 1;
			while (i > 0 && i < member.Length && member [i] != ')') {
				int start = i;
				while (member [i] == '[')
					i++;
				if (member [i] == 'L')
					i = member.IndexOf (';', i);
				i++;
				list.Add (member.Substring (start, i - start));
			}
			return list;
		}

		internal static string ReturnType (string member) => member.Substring (member.IndexOf (')') + 1);

		/// <summary>"NAME.Lpkg/Type;" → "pkg/Type".</summary>
		internal static string ReturnTypeOfField (string member)
		{
			string t = member.Substring (member.IndexOf ('.') + 1);
			return t.StartsWith ("L") ? t.Substring (1, t.Length - 2) : t;
		}

		static unsafe object[] Decode (string member, byte* args, int size)
		{
			var types = ParameterTypes (member);
			var result = new object [types.Count];
			for (int n = 0; n < types.Count; n++) {
				byte* p = args + n * size;
				switch (types [n] [0]) {
				case 'Z': result [n] = *p != 0; break;
				case 'B': result [n] = (sbyte) *p; break;
				case 'C': result [n] = *(char*) p; break;
				case 'S': result [n] = *(short*) p; break;
				case 'I': result [n] = *(int*) p; break;
				case 'J': result [n] = *(long*) p; break;
				case 'F': result [n] = *(float*) p; break;
				case 'D': result [n] = *(double*) p; break;
				default: result [n] = FromHandle (*(IntPtr*) p); break;
				}
			}
			return result;
		}
	}
}
