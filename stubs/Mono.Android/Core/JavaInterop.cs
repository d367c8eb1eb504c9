// Stand-in for the Xamarin.Android runtime (Java.Interop): the peer members the bindings call go to
// the JniDispatcher instead of a Java VM.
using System;
using System.Runtime.InteropServices;

namespace Java.Interop
{
	public partial interface IJavaPeerable : IDisposable
	{
		JniObjectReference PeerReference { get; }
		JniPeerMembers JniPeerMembers { get; }
	}

	public partial struct JniObjectReference
	{
		public JniObjectReference (IntPtr handle)
		{
			Handle = handle;
		}

		public IntPtr Handle { get; }
	}

	/// <summary>One JNI argument slot (jvalue).</summary>
	[StructLayout (LayoutKind.Explicit)]
	public partial struct JniArgumentValue
	{
		[FieldOffset (0)] bool z;
		[FieldOffset (0)] int i;
		[FieldOffset (0)] long j;
		[FieldOffset (0)] double d;
		[FieldOffset (0)] IntPtr l;

		public JniArgumentValue (bool value) : this () { z = value; }
		public JniArgumentValue (int value) : this () { i = value; }
		public JniArgumentValue (long value) : this () { j = value; }
		public JniArgumentValue (double value) : this () { d = value; }
		public JniArgumentValue (IntPtr value) : this () { l = value; }
	}

	public partial class JniType
	{
		internal JniType (string name)
		{
			PeerReference = new JniObjectReference (JniDispatcher.ClassHandle (name));
		}

		public JniObjectReference PeerReference { get; }
	}

	public partial class JniPeerMembers
	{
		public JniPeerMembers (string jniPeerTypeName, Type managedPeerType)
		{
			JniPeerTypeName = jniPeerTypeName;
			ManagedPeerType = managedPeerType;
			JniPeerType = new JniType (jniPeerTypeName);
			StaticMethods = new JniStaticMethods (this);
			InstanceMethods = new JniInstanceMethods (this);
			StaticFields = new JniStaticFields (this);
			InstanceFields = new JniInstanceFields (this);
		}

		public string JniPeerTypeName { get; }
		public Type ManagedPeerType { get; }
		public JniType JniPeerType { get; }
		public JniStaticMethods StaticMethods { get; }
		public JniInstanceMethods InstanceMethods { get; }
		public JniStaticFields StaticFields { get; }
		public JniInstanceFields InstanceFields { get; }

		internal static object Convert (object value, string jniType)
		{
			switch (jniType [0]) {
			case 'V': return null;
			case 'Z': return value != null && System.Convert.ToBoolean (value);
			case 'I': return value == null ? 0 : System.Convert.ToInt32 (value);
			case 'J': return value == null ? 0L : System.Convert.ToInt64 (value);
			case 'D': return value == null ? 0d : System.Convert.ToDouble (value);
			case 'F': return value == null ? 0f : System.Convert.ToSingle (value);
			default: return new JniObjectReference (JniDispatcher.ToHandle (value));
			}
		}
	}

	public sealed partial class JniStaticMethods
	{
		readonly JniPeerMembers members;

		internal JniStaticMethods (JniPeerMembers members)
		{
			this.members = members;
		}

		unsafe object Call (string id, JniArgumentValue* args) =>
			JniPeerMembers.Convert (JniDispatcher.Dispatch (members.JniPeerTypeName, id, IntPtr.Zero, args), JniDispatcher.ReturnType (id));

		public unsafe void InvokeVoidMethod (string encodedMember, JniArgumentValue* parameters) => Call (encodedMember, parameters);
		public unsafe int InvokeInt32Method (string encodedMember, JniArgumentValue* parameters) => (int) Call (encodedMember, parameters);
		public unsafe bool InvokeBooleanMethod (string encodedMember, JniArgumentValue* parameters) => (bool) Call (encodedMember, parameters);
		public unsafe JniObjectReference InvokeObjectMethod (string encodedMember, JniArgumentValue* parameters) => (JniObjectReference) Call (encodedMember, parameters);
	}

	public sealed partial class JniInstanceMethods
	{
		readonly JniPeerMembers members;

		internal JniInstanceMethods (JniPeerMembers members)
		{
			this.members = members;
		}

		unsafe object Call (string id, IJavaPeerable self, JniArgumentValue* args) =>
			JniPeerMembers.Convert (JniDispatcher.Dispatch (members.JniPeerTypeName, id, self.PeerReference.Handle, args), JniDispatcher.ReturnType (id));

		/// <summary>Makes the Java object a managed constructor stands for.</summary>
		public unsafe JniObjectReference StartCreateInstance (string constructorSignature, Type declaringType, JniArgumentValue* parameters)
		{
			// The constructor signature, declaring type and arguments are ignored here: only a
			// table entry of the peer's Java class is made, and no Java constructor runs. In
			// Java.Interop, StartCreateInstance and FinishCreateInstance together run the
			// constructor the signature names with these arguments, which is why
			// FinishCreateInstance below is left empty.
			return new JniObjectReference (JniDispatcher.NewPeerInstance (members.JniPeerTypeName).Handle);
		}

		public unsafe void FinishCreateInstance (string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
		{
		}

		public unsafe void InvokeVirtualVoidMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Call (encodedMember, self, parameters);
		public unsafe void InvokeAbstractVoidMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Call (encodedMember, self, parameters);
		public unsafe int InvokeAbstractInt32Method (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (int) Call (encodedMember, self, parameters);
		public unsafe bool InvokeVirtualBooleanMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (bool) Call (encodedMember, self, parameters);
		public unsafe JniObjectReference InvokeVirtualObjectMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (JniObjectReference) Call (encodedMember, self, parameters);
		public unsafe JniObjectReference InvokeAbstractObjectMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (JniObjectReference) Call (encodedMember, self, parameters);
	}

	public sealed partial class JniStaticFields
	{
		readonly JniPeerMembers members;

		internal JniStaticFields (JniPeerMembers members)
		{
			this.members = members;
		}

		/// <summary>Object fields of a Java class: enum constants get one object each, named as the field.</summary>
		public JniObjectReference GetObjectValue (string encodedMember)
		{
			var value = JniDispatcher.StaticField (members.JniPeerTypeName, encodedMember, () => {
				string type = JniDispatcher.ReturnTypeOfField (encodedMember);
				var inst = JniDispatcher.NewObject (type);
				inst.Name = encodedMember.Substring (0, encodedMember.IndexOf ('.'));
				return inst;
			});
			return new JniObjectReference (JniDispatcher.ToHandle (value));
		}

		/// <summary>
		/// A static boolean field that no SetValue has written reads false here, whatever value the
		/// Java class itself gives it; Java.Interop reads the field's real value.
		/// </summary>
		public bool GetBooleanValue (string encodedMember) => (bool) JniPeerMembers.Convert (JniDispatcher.StaticField (members.JniPeerTypeName, encodedMember, () => false), "Z");

		public void SetValue (string encodedMember, bool value) => JniDispatcher.SetStaticField (members.JniPeerTypeName, encodedMember, value);
	}

	public sealed partial class JniInstanceFields
	{
		readonly JniPeerMembers members;

		internal JniInstanceFields (JniPeerMembers members)
		{
			this.members = members;
		}

		public JniObjectReference GetObjectValue (string encodedMember, IJavaPeerable self)
		{
			var inst = JniDispatcher.InstanceOf (self.PeerReference.Handle);
			object v = null;
			if (inst != null)
				lock (inst.Fields)
					inst.Fields.TryGetValue (encodedMember, out v);
			return new JniObjectReference (JniDispatcher.ToHandle (v));
		}

		public void SetValue (string encodedMember, IJavaPeerable self, JniObjectReference value)
		{
			var inst = JniDispatcher.InstanceOf (self.PeerReference.Handle);
			if (inst != null)
				lock (inst.Fields)
					inst.Fields [encodedMember] = JniDispatcher.FromHandle (value.Handle);
		}
	}

	public static partial class TypeManager
	{
		static readonly System.Collections.Generic.List<(string[] packages, Converter<string, Type>[] lookups)> registered = new System.Collections.Generic.List<(string[], Converter<string, Type>[])> ();

		/// <summary>Java package → managed type lookups of a binding assembly.</summary>
		public static void RegisterPackages (string[] packages, Converter<string, Type>[] lookups)
		{
			lock (registered)
				registered.Add ((packages, lookups));
		}

		/// <summary>The managed type name mapped to javaType; mappings are "java/Name:Managed.Type" entries.</summary>
		public static string LookupTypeMapping (string[] mappings, string javaType)
		{
			foreach (var m in mappings)
				if (m.Length > javaType.Length && m [javaType.Length] == ':' && m.StartsWith (javaType, StringComparison.Ordinal))
					return m.Substring (javaType.Length + 1);
			return null;
		}
	}
}
