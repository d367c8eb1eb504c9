/*
 * Declares a member-less managed interface, tied by its Register attribute to a Java interface and
 * its invoker type.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp.Internals {
	[global::Android.Runtime.Register ("com/zenmefen/navapp/internals/Data", "", "Com.Zenmefen.Navapp.Internals.IDataInvoker")]
	public interface IData : global::Android.Runtime.IJavaObject, IDisposable, IJavaPeerable {
	}
}
