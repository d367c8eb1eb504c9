/*
 * Binds a Java class that holds two version constants, mirrored here as C# constants, together
 * with constructors that either create the Java object or wrap an existing one. Because the
 * constants are const, their values are compiled into every caller. They are never read from Java
 * at run time, and a change here takes effect only in code rebuilt against it.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp.Internals {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='VersionConfig']"
	[Register ("com/zenmefen/navapp/internals/VersionConfig", DoNotGenerateAcw=true)]
	public class VersionConfig : global::Java.Lang.Object {


		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='VersionConfig']/field[@name='API_LEVEL']"
		[Register ("API_LEVEL")]
		public const int ApiLevel = (int) 8;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='VersionConfig']/field[@name='SDK_VERSION']"
		[Register ("SDK_VERSION")]
		public const string SdkVersion = (string) "0.15";

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer decides whether its reference is taken over.
		/// </summary>
		protected VersionConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.zenmefen.navapp.internals']/class[@name='VersionConfig']/constructor[@name='VersionConfig' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe VersionConfig ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Leaves an already bound Java object in place.
			if (Handle != IntPtr.Zero)
				return;

			// Creates the Java object for the actual managed type. SetHandle takes the new local
			// reference before FinishCreateInstance runs the no-argument constructor.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Binds lookups to the Java class name; the class and instance members above read through
		/// it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/zenmefen/navapp/internals/VersionConfig", typeof (VersionConfig));

	}
}
