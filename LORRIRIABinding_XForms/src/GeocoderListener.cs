/*
 * Declares the C# form of a Java geocoder listener with two results: one carries two ints and an
 * ApiError, the other an int, the ApiError, two doubles and six strings.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='de.velviren.android.lorriria']/interface[@name='GeocoderListener']"
	[Register ("de/velviren/android/lorriria/GeocoderListener", "", "DE.Velviren.Android.Lorriria.IGeocoderListenerInvoker")]
	public partial interface IGeocoderListener : IJavaObject
	{
		[Register ("geocodeAddressResult", "(IILde/velviren/android/lorriria/enums/ApiError;)V", "GetGeocodeAddressResult_IILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IGeocoderListenerInvoker, LORRIRIABinding_XForms")]
		void GeocodeAddressResult (int p0, int p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		/// <summary>
		/// Here the ApiError comes second rather than last. (I ApiError D D String×6)V reduces to
		/// ILDDLLLLLL and matches _JniMarshal_PPILDDLLLLLL_V, with each string and the ApiError
		/// crossing as its own IntPtr.
		/// </summary>
		[Register ("getGeocodedAddressResult", "(ILde/velviren/android/lorriria/enums/ApiError;DDLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetGetGeocodedAddressResult_ILde_velviren_android_lorriria_enums_ApiError_DDLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler:DE.Velviren.Android.Lorriria.IGeocoderListenerInvoker, LORRIRIABinding_XForms")]
		void GetGeocodedAddressResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1, double p2, double p3, string p4, string p5, string p6, string p7, string p8, string p9);

	}
}
