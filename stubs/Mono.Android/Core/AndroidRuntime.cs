// Stand-in for the Xamarin.Android runtime (Android.Runtime): JNIEnv calls go to the JniDispatcher,
// handles name entries of its handle table.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Java.Interop;

namespace Android.Runtime
{
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Struct, AllowMultiple = false)]
	public sealed partial class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name)
		{
			Name = name;
		}

		public RegisterAttribute (string name, string signature, string connector) : this (name)
		{
			Signature = signature;
			Connector = connector;
		}

		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
	}

	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
	}

	public partial interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	public partial class XAPeerMembers : JniPeerMembers
	{
		public XAPeerMembers (string jniPeerTypeName, Type managedPeerType) : base (jniPeerTypeName, managedPeerType)
		{
		}
	}

	/// <summary>One JNI argument slot (jvalue).</summary>
	[StructLayout (LayoutKind.Explicit)]
	public partial struct JValue
	{
		[FieldOffset (0)] bool z;
		[FieldOffset (0)] int i;
		[FieldOffset (0)] long j;
		[FieldOffset (0)] double d;
		[FieldOffset (0)] IntPtr l;

		public JValue (bool value) : this () { z = value; }
		public JValue (int value) : this () { i = value; }
		public JValue (long value) : this () { j = value; }
		public JValue (double value) : this () { d = value; }
		public JValue (IntPtr value) : this () { l = value; }
		public JValue (IJavaObject value) : this () { l = value == null ? IntPtr.Zero : value.Handle; }
	}

	public static partial class JNINativeWrapper
	{
		/// <summary>Wraps a callback Java would call; with no VM, the delegate is handed back as it is.</summary>
		public static Delegate CreateDelegate (Delegate dlg) => dlg;
	}

	public static partial class JNIEnv
	{
		public static IntPtr NewString (string text) => text == null ? IntPtr.Zero : JniDispatcher.ToHandle (text);

		public static string GetString (IntPtr value, JniHandleOwnership transfer)
		{
			var v = JniDispatcher.FromHandle (value);
			// Either ownership transfer removes the handle's table entry in this stub, whereas
			// Xamarin.Android deletes a local or a global reference according to the transfer
			// given.
			if (transfer != JniHandleOwnership.DoNotTransfer)
				DeleteLocalRef (value);
			return v?.ToString ();
		}

		public static void DeleteLocalRef (IntPtr jobject) => JniDispatcher.Remove (jobject);
		/// <summary>
		/// Hands the same handle back, and DeleteGlobalRef below does nothing in this stub, unlike
		/// Xamarin.Android, where JNI makes a new global reference that stays alive until it is
		/// deleted.
		/// </summary>
		public static IntPtr NewGlobalRef (IntPtr jobject) => jobject;
		public static void DeleteGlobalRef (IntPtr jobject) { }

		public static IntPtr GetObjectClass (IntPtr jobject)
		{
			var inst = JniDispatcher.InstanceOf (jobject);
			return JniDispatcher.ClassHandle (inst?.JavaClass ?? "java/lang/Object");
		}


		static string ClassName (IntPtr jclass) => JniDispatcher.InstanceOf (jclass)?.Name;

		public static bool IsInstanceOf (IntPtr obj, IntPtr clazz)
		{
			var inst = JniDispatcher.InstanceOf (obj);
			string cls = ClassName (clazz);
			if (inst == null || cls == null)
				return false;
			if (inst.JavaClass == cls || cls == "java/lang/Object")
				return true;
			return inst.Peer != null && ImplementsJavaType (inst.Peer.GetType (), cls);
		}

		static bool ImplementsJavaType (Type type, string javaClass)
		{
			for (var t = type; t != null; t = t.BaseType)
				if (JniDispatcher.ClassOf (t) == javaClass)
					return true;
			foreach (var i in type.GetInterfaces ())
				foreach (RegisterAttribute a in i.GetCustomAttributes (typeof (RegisterAttribute), false))
					if (a.Name == javaClass)
						return true;
			return false;
		}

		public static string GetClassNameFromInstance (IntPtr jobject) => JniDispatcher.InstanceOf (jobject)?.JavaClass?.Replace ('/', '.');

		public static IntPtr GetMethodID (IntPtr kls, string name, string signature) => JniDispatcher.MethodId (ClassName (kls), name, signature);

		/// <summary>Makes the Java object of a managed implementor class.</summary>
		public static IntPtr StartCreateInstance (string jniClassName, string signature, params JValue[] constructorParameters) => JniDispatcher.NewObject (jniClassName).Handle;
		/// <summary>
		/// Does nothing in this stub; in Xamarin.Android this runs the Java constructor named by
		/// the signature, with these arguments, on the object StartCreateInstance made.
		/// </summary>
		public static void FinishCreateInstance (IntPtr instance, string signature, params JValue[] constructorParameters) { }

		public static IntPtr ToLocalJniHandle (IJavaObject value) => value == null ? IntPtr.Zero : value.Handle;

		/// <summary>A Java array handed over as a handle; the handler's array (or list) is converted to elementType[].</summary>
		public static Array GetArray (IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
		{
			if (!(JniDispatcher.FromHandle (array_ptr) is System.Collections.IEnumerable items))
				return null;
			var list = new List<object> ();
			foreach (var item in items)
				list.Add (item);
			var result = Array.CreateInstance (element_type, list.Count);
			for (int n = 0; n < list.Count; n++)
				result.SetValue (list [n], n);
			return result;
		}

		static unsafe object Call (IntPtr jobject, IntPtr jmethod, JValue* args)
		{
			var m = JniDispatcher.Method (jmethod);
			string member = m.name + "." + m.sig;
			return JniPeerMembers.Convert (JniDispatcher.Dispatch (m.cls, member, jobject, args), JniDispatcher.ReturnType (member));
		}

		static unsafe object Call (IntPtr jobject, IntPtr jmethod, JValue[] args)
		{
			fixed (JValue* p = args)
				return Call (jobject, jmethod, p);
		}

		public static unsafe void CallVoidMethod (IntPtr jobject, IntPtr jmethod) => Call (jobject, jmethod, (JValue*) null);
		public static unsafe void CallVoidMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => Call (jobject, jmethod, parms);
		public static void CallVoidMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms) => Call (jobject, jmethod, parms);

		public static unsafe IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod) => ((JniObjectReference) Call (jobject, jmethod, (JValue*) null)).Handle;
		public static unsafe IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => ((JniObjectReference) Call (jobject, jmethod, parms)).Handle;
		public static IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms) => ((JniObjectReference) Call (jobject, jmethod, parms)).Handle;

		public static unsafe int CallIntMethod (IntPtr jobject, IntPtr jmethod) => (int) Call (jobject, jmethod, (JValue*) null);
		public static unsafe int CallIntMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => (int) Call (jobject, jmethod, parms);
		public static int CallIntMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms) => (int) Call (jobject, jmethod, parms);

		public static unsafe long CallLongMethod (IntPtr jobject, IntPtr jmethod) => (long) Call (jobject, jmethod, (JValue*) null);
		public static unsafe long CallLongMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => (long) Call (jobject, jmethod, parms);
		public static long CallLongMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms) => (long) Call (jobject, jmethod, parms);

		public static unsafe double CallDoubleMethod (IntPtr jobject, IntPtr jmethod) => (double) Call (jobject, jmethod, (JValue*) null);
		public static unsafe double CallDoubleMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => (double) Call (jobject, jmethod, parms);
		public static double CallDoubleMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms) => (double) Call (jobject, jmethod, parms);

		public static unsafe bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod) => (bool) Call (jobject, jmethod, (JValue*) null);
		public static unsafe bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => (bool) Call (jobject, jmethod, parms);
		public static bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms) => (bool) Call (jobject, jmethod, parms);
	}

	/// <summary>A java.util.List handed over as a handle.</summary>
	public partial class JavaList<T> : Java.Lang.Object, IList<T>
	{
		readonly List<T> items = new List<T> ();

		public JavaList ()
		{
		}

		public JavaList (IEnumerable<T> items)
		{
			this.items.AddRange (items);
		}

		/// <summary>
		/// Ignores transfer and returns the handle's own list when it already is an IList&lt;T&gt;,
		/// otherwise a managed copy whose writes never reach the handle's value; Xamarin.Android
		/// wraps the Java list itself, so writes go through to it.
		/// </summary>
		public static IList<T> FromJniHandle (IntPtr handle, JniHandleOwnership transfer)
		{
			var v = JniDispatcher.FromHandle (handle);
			if (v == null || v is IList<T>)
				return (IList<T>) v;
			var list = new JavaList<T> ();
			foreach (var item in (System.Collections.IEnumerable) v)
				list.Add ((T) item);
			return list;
		}

		public static IntPtr ToLocalJniHandle (IList<T> items)
		{
			if (items == null)
				return IntPtr.Zero;
			return (items as JavaList<T> ?? new JavaList<T> (items)).Handle;
		}

		public T this [int index] { get => items [index]; set => items [index] = value; }
		public int Count => items.Count;
		public bool IsReadOnly => false;
		public void Add (T item) => items.Add (item);
		public void Clear () => items.Clear ();
		public bool Contains (T item) => items.Contains (item);
		public void CopyTo (T[] array, int arrayIndex) => items.CopyTo (array, arrayIndex);
		public IEnumerator<T> GetEnumerator () => items.GetEnumerator ();
		public int IndexOf (T item) => items.IndexOf (item);
		public void Insert (int index, T item) => items.Insert (index, item);
		public bool Remove (T item) => items.Remove (item);
		public void RemoveAt (int index) => items.RemoveAt (index);
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () => items.GetEnumerator ();
	}
}
