/*
 * Declares the C# form of a Java GPS listener. It pairs result callbacks for NMEA-file, odometry
 * and GPS-mode requests, each an int and an ApiError, with OnGps, which delivers fifteen values at
 * once. Unlike the neighbouring files, it imports only Android.Runtime.
 */
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='de.velviren.android.lorriria']/interface[@name='GPSListener']"
	[Register ("de/velviren/android/lorriria/GPSListener", "", "DE.Velviren.Android.Lorriria.IGPSListenerInvoker")]
	public partial interface IGPSListener : IJavaObject
	{
		/// <summary>
		/// Like the other results here, (I ApiError)V reduces to IL and matches _JniMarshal_PPIL_V.
		/// </summary>
		[Register ("appendGpsSignalToNmeaFileResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetAppendGpsSignalToNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IGPSListenerInvoker, LORRIRIABinding_XForms")]
		void AppendGpsSignalToNmeaFileResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <summary>
		/// The signature reads seven D (double), one GpsMsgType object, then seven I (int), fifteen
		/// parameters in all. It matches _JniMarshal_PPDDDDDDDLIIIIIII_V letter for letter, and the
		/// handler name repeats the same letters. Changing any parameter type therefore means
		/// changing the signature, the handler name and the matching delegate together.
		/// </summary>
		[Register ("onGps", "(DDDDDDDLde/velviren/android/lorriria/enums/GpsMsgType;IIIIIII)V", "GetOnGps_DDDDDDDLde_velviren_android_lorriria_enums_GpsMsgType_IIIIIIIHandler:DE.Velviren.Android.Lorriria.IGPSListenerInvoker, LORRIRIABinding_XForms")]
		void OnGps (double p0, double p1, double p2, double p3, double p4, double p5, double p6, global::DE.Velviren.Android.Lorriria.Enums.GpsMsgType p7, int p8, int p9, int p10, int p11, int p12, int p13, int p14);

		[Register ("sendGpsDataResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSendGpsDataResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IGPSListenerInvoker, LORRIRIABinding_XForms")]
		void SendGpsDataResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		[Register ("setGpsModeSendToServerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetGpsModeSendToServerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IGPSListenerInvoker, LORRIRIABinding_XForms")]
		void SetGpsModeSendToServerResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		[Register ("setOdometryResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetOdometryResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IGPSListenerInvoker, LORRIRIABinding_XForms")]
		void SetOdometryResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		[Register ("startCreatingNmeaFileResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetStartCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IGPSListenerInvoker, LORRIRIABinding_XForms")]
		void StartCreatingNmeaFileResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		[Register ("stopCreatingNmeaFileResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetStopCreatingNmeaFileResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IGPSListenerInvoker, LORRIRIABinding_XForms")]
		void StopCreatingNmeaFileResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

	}
}
