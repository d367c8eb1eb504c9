/*
 * Declares the C# form of a Java callback interface, through which the Java library reports
 * results to managed code over JNI. The interface-level Register attribute binds it to the Java
 * type and names the invoker type that wraps Java-side implementations. Each method's Register
 * attribute pairs three things: the Java method name, its JNI signature, and a connector string of
 * the form "handler:type, assembly" that wires the native callback to the managed method. Every
 * callback returns void, and all but InfoMsg end with an ApiError, so results arrive as pushed
 * notifications rather than return values.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='de.velviren.android.lorriria']/interface[@name='ApiListener']"
	[Register ("de/velviren/android/lorriria/ApiListener", "", "DE.Velviren.Android.Lorriria.IApiListenerInvoker")]
	public partial interface IApiListener : IJavaObject
	{
		[Register ("customFunctionResult", "(ILjava/lang/String;Ljava/lang/String;Lde/velviren/android/lorriria/enums/ApiError;)V", "GetCustomFunctionResult_ILjava_lang_String_Ljava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void CustomFunctionResult (int p0, string p1, string p2, global::DE.Velviren.Android.Lorriria.Enums.ApiError p3);

		/// <summary>
		/// The handler name is Get plus the Java method name, then an underscore and the signature
		/// with the parentheses dropped, / and ; turned into underscores, and Handler appended. A
		/// new callback must follow the same spelling to be found on the invoker type.
		/// </summary>
		[Register ("enableNetworkConnectionsResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetEnableNetworkConnectionsResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void EnableNetworkConnectionsResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <summary>
		/// This (int, ApiError) shape is shared by most results in this interface; it reduces to IL
		/// and matches _JniMarshal_PPIL_V, with the ApiError crossing as an IntPtr reference.
		/// </summary>
		[Register ("findServerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetFindServerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void FindServerResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <summary>
		/// A string result followed by the ApiError gives two reference slots, so (I String
		/// ApiError)V matches _JniMarshal_PPILL_V.
		/// </summary>
		[Register ("getApiVersionResult", "(ILjava/lang/String;Lde/velviren/android/lorriria/enums/ApiError;)V", "GetGetApiVersionResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void GetApiVersionResult (int p0, string p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		/// <summary>
		/// Two Java ints precede the ApiError here, giving IIL and the shape of
		/// _JniMarshal_PPIIL_V.
		/// </summary>
		[Register ("getDataUsageMonthlyLimitResult", "(IILde/velviren/android/lorriria/enums/ApiError;)V", "GetGetDataUsageMonthlyLimitResult_IILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void GetDataUsageMonthlyLimitResult (int p0, int p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		[Register ("getDataUsageRemainingQuotaResult", "(IILde/velviren/android/lorriria/enums/ApiError;)V", "GetGetDataUsageRemainingQuotaResult_IILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void GetDataUsageRemainingQuotaResult (int p0, int p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		[Register ("getMapVersionResult", "(ILjava/lang/String;Lde/velviren/android/lorriria/enums/ApiError;)V", "GetGetMapVersionResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void GetMapVersionResult (int p0, string p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		[Register ("getMaptripVersionResult", "(ILjava/lang/String;Lde/velviren/android/lorriria/enums/ApiError;)V", "GetGetMaptripVersionResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void GetMaptripVersionResult (int p0, string p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		[Register ("hideServerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetHideServerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void HideServerResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		[Register ("infoMsg", "(Lde/velviren/android/lorriria/enums/Info;I)V", "GetInfoMsg_Lde_velviren_android_lorriria_enums_Info_IHandler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void InfoMsg (global::DE.Velviren.Android.Lorriria.Enums.Info p0, int p1);

		[Register ("initResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetInitResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void InitResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <summary>
		/// Z in the signature is a Java boolean, marshalled to a C# bool, so this reduces to IZL
		/// and matches _JniMarshal_PPIZL_V.
		/// </summary>
		[Register ("isNetworkConnectionEnabledResult", "(IZLde/velviren/android/lorriria/enums/ApiError;)V", "GetIsNetworkConnectionEnabledResult_IZLde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void IsNetworkConnectionEnabledResult (int p0, bool p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		/// <summary>
		/// OnError has the same (int, string, ApiError) signature as the version results above, so
		/// only the Java method name and handler name tell them apart at registration.
		/// </summary>
		[Register ("onError", "(ILjava/lang/String;Lde/velviren/android/lorriria/enums/ApiError;)V", "GetOnError_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void OnError (int p0, string p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		[Register ("resetDataUsageMonthlyLimitResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetResetDataUsageMonthlyLimitResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void ResetDataUsageMonthlyLimitResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		[Register ("sendTextResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSendTextResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void SendTextResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		[Register ("setDataUsageMonthlyLimitResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetDataUsageMonthlyLimitResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void SetDataUsageMonthlyLimitResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		[Register ("showAppResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetShowAppResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void ShowAppResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		[Register ("showServerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetShowServerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void ShowServerResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <summary>
		/// Like the other server results, this maps to _JniMarshal_PPIL_V; an implementer receives
		/// only the int and the ApiError.
		/// </summary>
		[Register ("stopServerResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetStopServerResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IApiListenerInvoker, LORRIRIABinding_XForms")]
		void StopServerResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

	}
}
