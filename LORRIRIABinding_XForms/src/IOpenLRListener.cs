using System;
using Android.Runtime;
using Java.Interop;
using DE.Velviren.Android.Lorriria.Enums;

namespace DE.Velviren.Android.Lorriria
{
	/// <summary>
	/// Callback which is invoked when the OpenLR collection was checked, updated if necessary
	///  and added to the map canvas.
	/// </summary>
	[Register ("de/velviren/android/lorriria/OpenLRListener", "", "DE.Velviren.Android.Lorriria.IOpenLRListenerInvoker")]
	public interface IOpenLRListener : IJavaObject, IDisposable, IJavaPeerable
	{
		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded this will be ApiError.NoError otherwise an error will
		/// be specified.
		/// </param>
		[Register ("triggerUpdateResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetTriggerUpdateResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IOpenLRListenerInvoker, LORRIRIABinding_XForms")]
		void TriggerUpdateResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);
	}

}
