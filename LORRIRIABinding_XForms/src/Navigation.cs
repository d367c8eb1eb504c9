/*
 * Calls static methods of a Java navigation class over JNI: appending, inserting and marking
 * destination coordinates, removing them all, starting or stopping navigation, starting a
 * reference route and registering a listener. Each method copies its arguments into a
 * stack-allocated JNI argument array, invokes the Java method by a name-and-signature key through
 * the shared JniPeerMembers, and returns the Java int unchanged, so the caller has to interpret
 * it. Apart from that members object, the class keeps no state in C#.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria
{
    [global::Android.Runtime.Register("de/velviren/android/lorriria/Navigation", DoNotGenerateAcw = true)]
    public sealed class Navigation : global::Java.Lang.Object
    {
        /// <summary>
        /// Shared by every method below; the path must name the Java class exactly, since all
        /// method lookups start from it.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers("de/velviren/android/lorriria/Navigation", typeof(Navigation));

        internal static new IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Reachable only inside this assembly; it wraps a Java reference with the ownership that
        /// transfer describes.
        /// </summary>
        internal Navigation(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [global::Android.Runtime.Register("appendDestinationCoordinate", "(DD)I", "")]
        public static unsafe int AppendDestinationCoordinate(double p0, double p1)
        {
            // Two slots for the (DD) signature; p0 and p1 fill them in order. That order must
            // match the Java parameters, because both are doubles and a swap is not detected.
            global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[2];
            __args[0] = new global::Java.Interop.JniArgumentValue(p0);
            __args[1] = new global::Java.Interop.JniArgumentValue(p1);
            const string __id = "appendDestinationCoordinate.(DD)I";
            return _members.StaticMethods.InvokeInt32Method(__id, __args);
        }

        [global::Android.Runtime.Register("insertDestinationCoordinate", "(IDD)I", "")]
        public static unsafe int InsertDestinationCoordinate(int p0, double p1, double p2)
        {
            // The slot count must equal the signature's three parameters: the int goes first, then
            // the two doubles, as (IDD) lists them.
            global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[3];
            __args[0] = new global::Java.Interop.JniArgumentValue(p0);
            __args[1] = new global::Java.Interop.JniArgumentValue(p1);
            __args[2] = new global::Java.Interop.JniArgumentValue(p2);
            const string __id = "insertDestinationCoordinate.(IDD)I";
            return _members.StaticMethods.InvokeInt32Method(__id, __args);
        }

        [global::Android.Runtime.Register("markDestinationCoordinateAsViaPoint", "(II)I", "")]
        public static unsafe int MarkDestinationCoordinateAsViaPoint(int p0, int p1)
        {
            global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[2];
            __args[0] = new global::Java.Interop.JniArgumentValue(p0);
            __args[1] = new global::Java.Interop.JniArgumentValue(p1);
            // The (II) signature takes both ints as JNI ints; the key must match Register, or the
            // lookup fails when the method is called.
            const string __id = "markDestinationCoordinateAsViaPoint.(II)I";
            return _members.StaticMethods.InvokeInt32Method(__id, __args);
        }

        [global::Android.Runtime.Register("registerListener", "(Lde/velviren/android/lorriria/NavigationListener;)V", "")]
        public static unsafe void RegisterListener(global::DE.Velviren.Android.Lorriria.INavigationListener? p0)
        {
            try
            {
                global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[1];
                // A null listener is passed as a null Java reference; otherwise the cast to
                // Java.Lang.Object supplies the handle.
                __args[0] = new global::Java.Interop.JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                const string __id = "registerListener.(Lde/velviren/android/lorriria/NavigationListener;)V";
                _members.StaticMethods.InvokeVoidMethod(__id, __args);
            }
            finally
            {
                // Holds the listener alive until the Java call returns.
                global::System.GC.KeepAlive(p0);
            }
        }

        [global::Android.Runtime.Register("removeAllDestinationCoordinates", "()I", "")]
        public static unsafe int RemoveAllDestinationCoordinates()
        {
            const string __id = "removeAllDestinationCoordinates.()I";
            // Methods without arguments pass null instead of an argument array.
            return _members.StaticMethods.InvokeInt32Method(__id, null);
        }

        [global::Android.Runtime.Register("startAlternativeNavigation", "()I", "")]
        public static unsafe int StartAlternativeNavigation()
        {
            // The start and stop methods share this no-argument, int-result form and differ only
            // in the key string.
            const string __id = "startAlternativeNavigation.()I";
            return _members.StaticMethods.InvokeInt32Method(__id, null);
        }

        [global::Android.Runtime.Register("startNavigation", "()I", "")]
        public static unsafe int StartNavigation()
        {
            const string __id = "startNavigation.()I";
            return _members.StaticMethods.InvokeInt32Method(__id, null);
        }

        [global::Android.Runtime.Register("startReferenceRoute", "(Ljava/lang/String;Z)I", "")]
        public static unsafe int StartReferenceRoute(string? p0, bool p1)
        {
            // The string becomes a JNI local reference, which the finally block deletes after the
            // call, including when the call throws.
            IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString(p0);
            try
            {
                global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue[2];
                __args[0] = new global::Java.Interop.JniArgumentValue(native_p0);
                // The bool travels as a JNI boolean, matching the Z in the signature.
                __args[1] = new global::Java.Interop.JniArgumentValue(p1);
                const string __id = "startReferenceRoute.(Ljava/lang/String;Z)I";
                return _members.StaticMethods.InvokeInt32Method(__id, __args);
            }
            finally
            {
                global::Android.Runtime.JNIEnv.DeleteLocalRef(native_p0);
            }
        }

        [global::Android.Runtime.Register("stopNavigation", "()I", "")]
        public static unsafe int StopNavigation()
        {
            const string __id = "stopNavigation.()I";
            return _members.StaticMethods.InvokeInt32Method(__id, null);
        }
    }
}
