/*
 * Declares an empty managed interface that its Register attribute maps to a Java interface and an
 * invoker class.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp.Internals {
	[global::Android.Runtime.Register ("com/zenmefen/navapp/internals/Callback", "", "Com.Zenmefen.Navapp.Internals.ICallbackInvoker")]
	public interface ICallback : global::Android.Runtime.IJavaObject, IDisposable, IJavaPeerable {
	}
}
