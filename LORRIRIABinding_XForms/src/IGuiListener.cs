/*
 * Memberless managed interface bound through Register to a Java listener type and to its invoker
 * class.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria
{
	[Register ("de/velviren/android/lorriria/GuiListener", "", "DE.Velviren.Android.Lorriria.IGuiListenerInvoker")]
	public interface IGuiListener : IJavaObject, IDisposable, IJavaPeerable
	{
	}
}
