using System;
using Android.Runtime;
using Java.Interop;
using DE.Velviren.Android.Lorriria.Enums;

namespace DE.Velviren.Android.Lorriria
{
	/// <summary>
	/// Callback which is invoked when the muting mode has been set.
	/// </summary>
	[Register ("de/velviren/android/lorriria/SoundListener", "", "DE.Velviren.Android.Lorriria.ISoundListenerInvoker")]
	public interface ISoundListener : IJavaObject, IDisposable, IJavaPeerable
	{
		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded this will be ApiError.NoError otherwise an error
		/// will be specified.
		/// </param>
		[Register ("setMutingModeResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetMutingModeResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.ISoundListenerInvoker, LORRIRIABinding_XForms")]
		void SetMutingModeResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the request. If the operation succeeded this
		/// will be ApiError.NoError.
		/// </param>
		[Register ("speakTtsPhraseResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSpeakTtsPhraseResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.ISoundListenerInvoker, LORRIRIABinding_XForms")]
		void SpeakTtsPhraseResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);
	}

}
