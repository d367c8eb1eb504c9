/*
 * Declares the C# form of a Java listener for follow-me route operations. Most of its methods
 * deliver the outcome of a request as an int and an ApiError. OnFollowMeEvent,
 * OnFollowMeStateChanged, RouteRecordingStarted and RouteRecordingStopped instead push events or
 * state changes and carry no error value. As in the other listener bindings, the interface
 * Register attribute names the invoker type for Java-side implementations, and each connector
 * names the static handler getter on that invoker. A C# implementer must provide every method,
 * because the Java side may call any of them.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='de.velviren.android.lorriria']/interface[@name='FollowMeRouteListener']"
	[Register ("de/velviren/android/lorriria/FollowMeRouteListener", "", "DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker")]
	public partial interface IFollowMeRouteListener : IJavaObject
	{
		/// <summary>
		/// This is the common (int, ApiError) result shape, reducing to IL and matching
		/// _JniMarshal_PPIL_V.
		/// </summary>
		[Register ("addFollowMeEventToRecordResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetAddFollowMeEventToRecordResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker, LORRIRIABinding_XForms")]
		void AddFollowMeEventToRecordResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		[Register ("continueFollowGpsPathResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetContinueFollowGpsPathResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker, LORRIRIABinding_XForms")]
		void ContinueFollowGpsPathResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		[Register ("followMeStartAtResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetFollowMeStartAtResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker, LORRIRIABinding_XForms")]
		void FollowMeStartAtResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <summary>
		/// This is the largest result here. (I I D D D String ApiError)V is two ints, three
		/// doubles, a string and the error, matching _JniMarshal_PPIIDDDLL_V, with the string and
		/// the ApiError each crossing as its own IntPtr.
		/// </summary>
		[Register ("getFollowMeEventAtResult", "(IIDDDLjava/lang/String;Lde/velviren/android/lorriria/enums/ApiError;)V", "GetGetFollowMeEventAtResult_IIDDDLjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker, LORRIRIABinding_XForms")]
		void GetFollowMeEventAtResult (int p0, int p1, double p2, double p3, double p4, string p5, global::DE.Velviren.Android.Lorriria.Enums.ApiError p6);

		/// <summary>
		/// Two ints precede the ApiError, the same IIL shape as the data-usage results in
		/// IApiListener, so both match _JniMarshal_PPIIL_V.
		/// </summary>
		[Register ("getFollowMeEventsResult", "(IILde/velviren/android/lorriria/enums/ApiError;)V", "GetGetFollowMeEventsResult_IILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker, LORRIRIABinding_XForms")]
		void GetFollowMeEventsResult (int p0, int p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		[Register ("getFollowMeRouteFileResult", "(ILjava/lang/String;Lde/velviren/android/lorriria/enums/ApiError;)V", "GetGetFollowMeRouteFileResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker, LORRIRIABinding_XForms")]
		void GetFollowMeRouteFileResult (int p0, string p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		/// <summary>
		/// Z is a Java boolean that arrives as a C# bool between the int and the ApiError, matching
		/// _JniMarshal_PPIZL_V.
		/// </summary>
		[Register ("isFollowMeRoutePausedResult", "(IZLde/velviren/android/lorriria/enums/ApiError;)V", "GetIsFollowMeRoutePausedResult_IZLde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker, LORRIRIABinding_XForms")]
		void IsFollowMeRoutePausedResult (int p0, bool p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		/// <summary>
		/// This event callback has no ApiError. Its (I String)V signature reduces to IL, the same
		/// letters as the int-plus-ApiError results, because a string and an enum each cross as one
		/// reference.
		/// </summary>
		[Register ("onFollowMeEvent", "(ILjava/lang/String;)V", "GetOnFollowMeEvent_ILjava_lang_String_Handler:DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker, LORRIRIABinding_XForms")]
		void OnFollowMeEvent (int p0, string p1);

		/// <summary>
		/// The only parameter is the FmrState enum object, so the signature is (L...;)V and matches
		/// _JniMarshal_PPL_V.
		/// </summary>
		[Register ("onFollowMeStateChanged", "(Lde/velviren/android/lorriria/enums/FmrState;)V", "GetOnFollowMeStateChanged_Lde_velviren_android_lorriria_enums_FmrState_Handler:DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker, LORRIRIABinding_XForms")]
		void OnFollowMeStateChanged (global::DE.Velviren.Android.Lorriria.Enums.FmrState p0);

		[Register ("pauseFollowGpsPathResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetPauseFollowGpsPathResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker, LORRIRIABinding_XForms")]
		void PauseFollowGpsPathResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <summary>
		/// The empty signature ()V makes this the one parameterless callback here. Its handler name
		/// carries no signature part, and it matches _JniMarshal_PP_V.
		/// </summary>
		[Register ("routeRecordingStarted", "()V", "GetRouteRecordingStartedHandler:DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker, LORRIRIABinding_XForms")]
		void RouteRecordingStarted ();

		/// <summary>
		/// A single string crossing as one reference reduces to L, so this also matches
		/// _JniMarshal_PPL_V.
		/// </summary>
		[Register ("routeRecordingStopped", "(Ljava/lang/String;)V", "GetRouteRecordingStopped_Ljava_lang_String_Handler:DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker, LORRIRIABinding_XForms")]
		void RouteRecordingStopped (string p0);

		[Register ("setStopModeResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetStopModeResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker, LORRIRIABinding_XForms")]
		void SetStopModeResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		[Register ("startFollowGpsPathResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetStartFollowGpsPathResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker, LORRIRIABinding_XForms")]
		void StartFollowGpsPathResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		[Register ("startFollowMeSimulationResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetStartFollowMeSimulationResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker, LORRIRIABinding_XForms")]
		void StartFollowMeSimulationResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <summary>
		/// This again reduces to IL; only the Java name and the handler name distinguish it from
		/// the other start, stop and pause results.
		/// </summary>
		[Register ("stopFollowGpsPathResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetStopFollowGpsPathResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IFollowMeRouteListenerInvoker, LORRIRIABinding_XForms")]
		void StopFollowGpsPathResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1);

	}
}
