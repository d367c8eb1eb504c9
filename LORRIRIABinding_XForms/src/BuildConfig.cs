/*
 * Mirrors the Java BuildConfig class of the de.velviren.android.lorriria library. Its values are
 * C# const fields, so reading them needs no JNI call, and their values are copied into any code
 * that uses them. ApplicationId is marked Obsolete, so using it produces a compile warning. The
 * peer members below only matter if a BuildConfig object is created or wrapped, and creating one
 * goes through the Java no-argument constructor.
 */
using System;

namespace DE.Velviren.Android.Lorriria
{
    // Metadata.xml XPath class reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='BuildConfig']"
    [global::Android.Runtime.Register("de/velviren/android/lorriria/BuildConfig", DoNotGenerateAcw = true)]
    public sealed class BuildConfig : global::Java.Lang.Object
    {
        // Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='BuildConfig']/field[@name='APPLICATION_ID']"
        [Obsolete("deprecated")]
        [global::Android.Runtime.Register("APPLICATION_ID")]
        public const string ApplicationId = @"de.velviren.android.lorriria";

        // Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='BuildConfig']/field[@name='BUILD_TYPE']"
        [global::Android.Runtime.Register("BUILD_TYPE")]
        public const string BuildType = @"release";

        // Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='BuildConfig']/field[@name='DEBUG']"
        [global::Android.Runtime.Register("DEBUG")]
        public const bool Debug = (bool)false;

        // Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='BuildConfig']/field[@name='FLAVOR']"
        [global::Android.Runtime.Register("FLAVOR")]
        public const string Flavor = @"";

        // Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='BuildConfig']/field[@name='LIBRARY_PACKAGE_NAME']"
        [global::Android.Runtime.Register("LIBRARY_PACKAGE_NAME")]
        public const string LibraryPackageName = @"de.velviren.android.lorriria";

        // Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='BuildConfig']/field[@name='VERSION_CODE']"
        [global::Android.Runtime.Register("VERSION_CODE")]
        public const int VersionCode = (int)1;

        // Metadata.xml XPath field reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='BuildConfig']/field[@name='VERSION_NAME']"
        [global::Android.Runtime.Register("VERSION_NAME")]
        public const string VersionName = @"1.0";

        /// <summary>
        /// Member cache for the Java BuildConfig class. Only the constructor and the base machinery
        /// use it; the constants never go through it.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers("de/velviren/android/lorriria/BuildConfig", typeof(BuildConfig));

        /// <summary>
        /// JNI class handle for other code in this assembly that needs a jclass for BuildConfig.
        /// </summary>
        internal static new IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Hands the inherited base this class's cache instead of the base class's.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// Class handle and managed type the base uses to tell an exact BuildConfig from a managed
        /// subclass. The class is sealed, so every instance is exact.
        /// </summary>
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
        /// Wraps an existing Java object. transfer states whether this peer takes over the passed
        /// reference.
        /// </summary>
        internal BuildConfig(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='de.velviren.android.lorriria']/class[@name='BuildConfig']/constructor[@name='BuildConfig' and count(parameter)=0]"
        [global::Android.Runtime.Register(".ctor", "()V", "")]
        public unsafe BuildConfig() : base(IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
        {
            // Returns early when the handle is already set, so no second Java object is created
            // for the same peer.
            if (Handle != IntPtr.Zero)
                return;

            // Creates the Java object for the runtime type, hands its local reference to this
            // peer, then completes the ()V constructor. SetHandle must run between the two calls.
            global::Java.Interop.JniObjectReference reference = _members.InstanceMethods.StartCreateInstance("()V", this.GetType(), null);
            SetHandle(reference.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }
    }
}
