using System;
using Android.Runtime;
using Java.Interop;
using DE.Velviren.Android.Lorriria.Enums;

namespace DE.Velviren.Android.Lorriria
{
	/// <summary>
	/// Callback which is invoked when POI item was added to POI layer or if error
	/// occurred.
	/// </summary>
	[Register ("de/velviren/android/lorriria/PoiListener", "", "DE.Velviren.Android.Lorriria.IPoiListenerInvoker")]
	public interface IPoiListener : IJavaObject, IDisposable, IJavaPeerable
	{
		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded this will be ApiError.NoError otherwise an error will
		/// be specified.
		/// </param>
		[Register ("addPoiItemResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetAddPoiItemResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IPoiListenerInvoker, LORRIRIABinding_XForms")]
		void AddPoiItemResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded this will be ApiError.NoError otherwise an error will
		/// be specified.
		/// </param>
		[Register ("addPoiLayerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetAddPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IPoiListenerInvoker, LORRIRIABinding_XForms")]
		void AddPoiLayerResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded this will be ApiError.NoError otherwise an error will
		/// be specified.
		/// </param>
		[Register ("deleteAllPoiLayerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetDeleteAllPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IPoiListenerInvoker, LORRIRIABinding_XForms")]
		void DeleteAllPoiLayerResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// poiLayerId POI layer ID
		/// </param>
		/// <param name="p2">
		/// If succeeded this will be ApiError.NoError otherwise an error will
		/// be specified.
		/// </param>
		[Register ("deletePoiItemResult", "(IILde/velviren/android/lorriria/enums/ApiError;)V", "GetDeletePoiItemResult_IILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IPoiListenerInvoker, LORRIRIABinding_XForms")]
		void DeletePoiItemResult (int p0, int p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded this will be ApiError.NoError otherwise an error will
		/// be specified.
		/// </param>
		[Register ("deletePoiLayerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetDeletePoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IPoiListenerInvoker, LORRIRIABinding_XForms")]
		void DeletePoiLayerResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <summary>
		/// Callback which is invoked when a POI item was clicked.
		/// </summary>
		/// <param name="p0">
		/// poiLayerId POI layer ID
		/// </param>
		/// <param name="p1">
		/// poiItemId POI item ID
		/// </param>
		[Register ("onPoiClicked", "(Ljava/lang/String;Ljava/lang/String;)V", "GetOnPoiClicked_Ljava_lang_String_Ljava_lang_String_Handler:DE.Velviren.Android.Lorriria.IPoiListenerInvoker, LORRIRIABinding_XForms")]
		void OnPoiClicked (string p0, string p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded this will be ApiError.NoError otherwise an error will
		/// be specified.
		/// </param>
		[Register ("showPoiLayerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetShowPoiLayerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IPoiListenerInvoker, LORRIRIABinding_XForms")]
		void ShowPoiLayerResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);
	}

}
