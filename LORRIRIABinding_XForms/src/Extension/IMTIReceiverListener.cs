/*
 * Declares no members of its own; Register ties it to the Java type it names and to the invoker
 * class that wraps Java instances.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DE.Velviren.Android.Lorriria.Extension
{
	[Register ("de/velviren/android/lorriria/extension/LORRIRIAReceiverListener", "", "DE.Velviren.Android.Lorriria.Extension.IMTIReceiverListenerInvoker")]
	public interface IMTIReceiverListener : IJavaObject, IDisposable, IJavaPeerable
	{
	}
}
