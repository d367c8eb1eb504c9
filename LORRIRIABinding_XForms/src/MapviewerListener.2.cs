/*
 * Declares the C# form of a Java map-viewer listener whose five callbacks each report a map-view
 * request as an int and an ApiError. All five share the (I ApiError)V signature, so they are told
 * apart only by Java method name and handler name.
 */
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='de.velviren.android.lorriria']/interface[@name='MapviewerListener']"
	[Register ("de/velviren/android/lorriria/MapviewerListener", "", "DE.Velviren.Android.Lorriria.IMapviewerListenerInvoker")]
	public partial interface IMapviewerListener : IJavaObject
	{
		/// <summary>
		/// Every method here reduces to IL and matches _JniMarshal_PPIL_V, with the ApiError
		/// crossing as an IntPtr reference.
		/// </summary>
		[Register ("hideLayerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetHideLayerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IMapviewerListenerInvoker, LORRIRIABinding_XForms")]
		void HideLayerResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <summary>
		/// After the colon, the connector names the invoker type and the assembly,
		/// LORRIRIABinding_XForms, where the handler getter is looked up. A typo in either stops
		/// the Java call from reaching this method.
		/// </summary>
		[Register ("setCenterPointResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetCenterPointResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IMapviewerListenerInvoker, LORRIRIABinding_XForms")]
		void SetCenterPointResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		[Register ("setDayNightModeResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetDayNightModeResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IMapviewerListenerInvoker, LORRIRIABinding_XForms")]
		void SetDayNightModeResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <summary>
		/// Only the int and the ApiError come back, so an implementer cannot read the applied
		/// height from this callback.
		/// </summary>
		[Register ("setViewingHeightResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetViewingHeightResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IMapviewerListenerInvoker, LORRIRIABinding_XForms")]
		void SetViewingHeightResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		[Register ("showDynamicLayerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetShowDynamicLayerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IMapviewerListenerInvoker, LORRIRIABinding_XForms")]
		void ShowDynamicLayerResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

	}
}
