/*
 * Binds a Java utility class and exposes its static microDegreeFromDegree method to managed code.
 * The shared JniPeerMembers resolves the Java class once per type, and the call passes the double
 * in a one-slot stack-allocated argument array, invoking the method by its JNI signature (D)I, a
 * double in and an int out.
 */
using System;

using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp
{
    [global::Android.Runtime.Register ("com/zenmefen/navapp/NavAppClientUtils", DoNotGenerateAcw=true)]
    public sealed class NavAppClientUtils : global::Java.Lang.Object
    {
        /// <summary>
        /// Static, so the class handle and the static method share one resolved set of members.
        /// </summary>
        static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/NavAppClientUtils", typeof (NavAppClientUtils));

        internal static IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        internal NavAppClientUtils (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [Register ("microDegreeFromDegree", "(D)I", "")]
        public static unsafe int MicroDegreeFromDegree (double p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            __args [0] = new JniArgumentValue (p0);
            // The lookup key is the Java method name plus its JNI signature; the int result is
            // returned as Java produced it.
            return _members.StaticMethods.InvokeInt32Method ("microDegreeFromDegree.(D)I", __args);
        }
    }
}
