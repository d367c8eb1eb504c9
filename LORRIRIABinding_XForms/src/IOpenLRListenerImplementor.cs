/*
 * Forwards the Java OpenLRListener's single callback, TriggerUpdateResult, to one managed delegate
 * field. The handler receives the sender given at construction and an OpenLREventArgs built from
 * the two arguments; __IsEmpty is true once that field is null.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	[global::Android.Runtime.Register ("mono/de/velviren/android/lorriria/OpenLRListenerImplementor")]
	internal sealed class IOpenLRListenerImplementor : global::Java.Lang.Object, global::DE.Velviren.Android.Lorriria.IOpenLRListener {
		object sender;

		public IOpenLRListenerImplementor (object sender) 
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/de/velviren/android/lorriria/OpenLRListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.OpenLREventArgs> Handler;
				public void TriggerUpdateResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			// The local copy guards against the field being cleared between the null check and the
			// call.
			var __h = Handler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.OpenLREventArgs (p0, p1));
		}

		internal static bool __IsEmpty (global::DE.Velviren.Android.Lorriria.IOpenLRListenerImplementor value)
		{
			return value.Handler == null;
		}
	}
}
