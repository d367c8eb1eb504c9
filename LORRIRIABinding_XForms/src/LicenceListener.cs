/*
 * Declares the C# form of the Java licence listener. Three of its results arrive as an int, a
 * value and an ApiError, and SetDeviceNameResult has no value. LORRIRIALicence implements it,
 * records each first int and keeps the device ID.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='de.velviren.android.lorriria']/interface[@name='LicenceListener']"
	[Register ("de/velviren/android/lorriria/LicenceListener", "", "DE.Velviren.Android.Lorriria.ILicenceListenerInvoker")]
	public partial interface ILicenceListener : IJavaObject
	{
		/// <summary>
		/// Z marks a Java boolean, so the licence check arrives as a C# bool between the int and
		/// the ApiError, matching _JniMarshal_PPIZL_V. LORRIRIALicence acts only on the int.
		/// </summary>
		[Register ("checkMaptripLicenceResult", "(IZLde/velviren/android/lorriria/enums/ApiError;)V", "GetCheckMaptripLicenceResult_IZLde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.ILicenceListenerInvoker, LORRIRIABinding_XForms")]
		void CheckMaptripLicenceResult (int p0, bool p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		/// <summary>
		/// (I String ApiError)V matches _JniMarshal_PPILL_V. The string is what LORRIRIALicence
		/// stores as DeviceID when the ApiError is Ok.
		/// </summary>
		[Register ("getDeviceIDResult", "(ILjava/lang/String;Lde/velviren/android/lorriria/enums/ApiError;)V", "GetGetDeviceIDResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.ILicenceListenerInvoker, LORRIRIABinding_XForms")]
		void GetDeviceIDResult (int p0, string p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		/// <summary>
		/// The Java Date arrives as a Java.Util.Date wrapper rather than a .NET DateTime, so a
		/// caller needing a DateTime must convert it. (I Date ApiError)V reduces to ILL.
		/// </summary>
		[Register ("getExpiryDateResult", "(ILjava/util/Date;Lde/velviren/android/lorriria/enums/ApiError;)V", "GetGetExpiryDateResult_ILjava_util_Date_Lde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.ILicenceListenerInvoker, LORRIRIABinding_XForms")]
		void GetExpiryDateResult (int p0, global::Java.Util.Date p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		/// <summary>
		/// This result carries only an int and an ApiError, and LORRIRIALicence logs the error code.
		/// </summary>
		[Register ("setDeviceNameResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetDeviceNameResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.ILicenceListenerInvoker, LORRIRIABinding_XForms")]
		void SetDeviceNameResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

	}
}
