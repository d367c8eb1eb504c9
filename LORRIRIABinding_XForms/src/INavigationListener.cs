using System;
using Android.Runtime;
using Java.Interop;
using DE.Velviren.Android.Lorriria.Enums;

namespace DE.Velviren.Android.Lorriria
{
	/// <summary>
	/// Callback which is invoked when a destination coordinate is appended to sequence.
	/// </summary>
	[Register ("de/velviren/android/lorriria/NavigationListener", "", "DE.Velviren.Android.Lorriria.INavigationListenerInvoker")]
	public interface INavigationListener : IJavaObject, IDisposable, IJavaPeerable
	{
		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the requested setter. 0 on success.
		/// </param>
		/// <param name="p2">
		/// If the setter succeeded this will be ApiError.NoError otherwise an
		/// error will be specified. If the function will be called with p2 !=
		/// ApiError.NoError p1 must be != 0.
		/// </param>
		[Register ("appendDestinationAddressResult", "(IILde/velviren/android/lorriria/enums/ApiError;)V", "GetAppendDestinationAddressResult_IILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void AppendDestinationAddressResult (int p0, int p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the requested setter. 0 on success
		/// </param>
		/// <param name="p2">
		/// If the setter succeeded this will be ApiError.NoError otherwise an
		/// error will be specified. If the function will be called with p2 !=
		/// ApiError.NoError p1 must be != 0.
		/// </param>
		[Register ("appendDestinationCoordinateResult", "(IILde/velviren/android/lorriria/enums/ApiError;)V", "GetAppendDestinationCoordinateResult_IILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void AppendDestinationCoordinateResult (int p0, int p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the requested setter. 0 on success
		/// </param>
		/// <param name="p2">
		/// If the setter succeeded this will be ApiError.NoError otherwise an
		/// error will be specified. If the function will be called with p2 !=
		/// ApiError.NoError p1 must be != 0.
		/// </param>
		[Register ("appendGeocodedDestinationResult", "(IILde/velviren/android/lorriria/enums/ApiError;)V", "GetAppendGeocodedDestinationResult_IILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void AppendGeocodedDestinationResult (int p0, int p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded this will be ApiError.NoError the route was calculated.
		/// This status does not reflect if the calculated route is positioned at
		/// the actual user position. If the routing was interrupted  and the
		/// calculation was succeeded the navigation will be able to position a
		/// route to the actual user position. ApiError.NotCompleted and the
		/// route was not completed. Invoke NavigationApi.calculateRoutes() to
		/// proceed route positioning.
		/// </param>
		[Register ("calculateRoutesResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetCalculateRoutesResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void CalculateRoutesResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// latitude latitude of current position in decimal degrees and unit
		/// microseconds of degree
		/// </param>
		/// <param name="p1">
		/// longitude longitude of current position in decimal degrees and unit
		/// microseconds of degree
		/// </param>
		/// <param name="p2">
		/// type type of cameras
		/// </param>
		/// <param name="p3">
		/// laneinfo optional name of the current street: only for type 18
		/// (border crossing), otherwise an empty string
		/// </param>
		/// <param name="p4">
		/// distance distance between position and camera in meters If no route
		/// is present while calling setCoiCameraCallback(), the listener
		/// receives -1.0. In this case, COI functionality has to be handled
		/// manually by using getCois(double, double, int[], String).
		/// </param>
		[Register ("coiInfo", "(DDLjava/lang/String;Ljava/lang/String;D)V", "GetCoiInfo_DDLjava_lang_String_Ljava_lang_String_DHandler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void CoiInfo (double p0, double p1, string p2, string p3, double p4);

		/// <param name="p0">
		/// latitude latitude of current position in decimal degrees and unit
		/// microseconds of degree
		/// </param>
		/// <param name="p1">
		/// longitude longitude of current position in decimal degrees and unit
		/// microseconds of degree
		/// </param>
		/// <param name="p2">
		/// streetName borderpoint's street name
		/// </param>
		/// <param name="p3">
		/// code country code of the upcoming country
		/// </param>
		/// <param name="p4">
		/// target regional code target of the leaving country
		/// </param>
		/// <param name="p5">
		/// distance distance in meters
		/// </param>
		[Register ("crossingInfo", "(DDLjava/lang/String;Ljava/lang/String;Ljava/lang/String;D)V", "GetCrossingInfo_DDLjava_lang_String_Ljava_lang_String_Ljava_lang_String_DHandler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void CrossingInfo (double p0, double p1, string p2, string p3, string p4, double p5);

		/// <summary>
		/// Callback which is invoked when the user has reached the destination.
		/// </summary>
		/// <param name="p0">
		/// Time stamp
		/// </param>
		[Register ("destinationReached", "(I)V", "GetDestinationReached_IHandler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void DestinationReached (int p0);

		/// <summary>
		/// Callback which is invoked when the getter succeeded or failed.
		/// </summary>
		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the requested getter. ApiError.NoError on success
		/// </param>
		/// <param name="p2">
		/// Current destination number
		/// </param>
		[Register ("getCurrentDestinationResult", "(ILde/velviren/android/lorriria/enums/ApiError;I)V", "GetGetCurrentDestinationResult_ILde_velviren_android_lorriria_enums_ApiError_IHandler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void GetCurrentDestinationResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, int p2);

		/// <summary>
		/// Callback which is invoked when the getter succeeded or failed.
		/// </summary>
		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the requested getter. ApiError.NoError on success
		/// </param>
		/// <param name="p2">
		/// Destination count
		/// </param>
		[Register ("getDestinationCoordinateCountResult", "(ILde/velviren/android/lorriria/enums/ApiError;I)V", "GetGetDestinationCoordinateCountResult_ILde_velviren_android_lorriria_enums_ApiError_IHandler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void GetDestinationCoordinateCountResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, int p2);

		/// <summary>
		/// Callback which is invoked when the getter succeeded or failed. The
		/// destination's latitude and longitude will be passed in callback.
		/// </summary>
		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the requested getter. ApiError.NoError on success
		/// </param>
		/// <param name="p2">
		/// Latitude in decimal degrees and unit microseconds of degree
		/// </param>
		/// <param name="p3">
		/// Longitude in decimal degrees and unit microseconds of degree
		/// </param>
		[Register ("getDestinationCoordinateResult", "(ILde/velviren/android/lorriria/enums/ApiError;DD)V", "GetGetDestinationCoordinateResult_ILde_velviren_android_lorriria_enums_ApiError_DDHandler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void GetDestinationCoordinateResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, double p2, double p3);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of this action ApiError.NoError epon success.
		/// </param>
		/// <param name="p2">
		/// The radius in meters.
		/// </param>
		[Register ("getEmergencyRouteRadiusResult", "(ILde/velviren/android/lorriria/enums/ApiError;I)V", "GetGetEmergencyRouteRadiusResult_ILde_velviren_android_lorriria_enums_ApiError_IHandler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void GetEmergencyRouteRadiusResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, int p2);

		/// <param name="p0">
		/// p0 Time stamp
		/// </param>
		/// <param name="p1">
		/// p1 Result of this action ApiError.NoError epon success.
		/// </param>
		/// <param name="p2">
		/// p2 Set to true if the creation of an emergency route is possible for
		/// the specified country.
		/// </param>
		/// <param name="p3">
		/// p3 Set to true if the creation of an emergency route is explicitly
		/// enabled.
		/// </param>
		/// <param name="p4">
		/// p4 Destination index of the last successfully calculated
		/// </param>
		[Register ("getEmergencyRoutingEnabledResult", "(ILde/velviren/android/lorriria/enums/ApiError;ZZI)V", "GetGetEmergencyRoutingEnabledResult_ILde_velviren_android_lorriria_enums_ApiError_ZZIHandler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void GetEmergencyRoutingEnabledResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, bool p2, bool p3, int p4);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Name of the route file.
		/// </param>
		/// <param name="p2">
		/// Result of the requested operation. If the operation succeeded this
		/// will be ApiError.NoError.
		/// </param>
		[Register ("getReferenceRouteFileResult", "(ILjava/lang/String;Lde/velviren/android/lorriria/enums/ApiError;)V", "GetGetReferenceRouteFileResult_ILjava_lang_String_Lde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void GetReferenceRouteFileResult (int p0, string p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded this will be ApiError.NoError otherwise an error will
		/// be specified.
		/// </param>
		[Register ("insertDestinationAddressResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetInsertDestinationAddressResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void InsertDestinationAddressResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded this will be ApiError.NoError otherwise an error will
		/// be specified.
		/// </param>
		[Register ("insertDestinationCoordinateResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetInsertDestinationCoordinateResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void InsertDestinationCoordinateResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded this will be ApiError.NoError otherwise an error will
		/// be specified.
		/// </param>
		[Register ("insertGeocodedDestinationResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetInsertGeocodedDestinationResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void InsertGeocodedDestinationResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the requested setter. ApiError.NoError on success
		/// </param>
		[Register ("markDestinationCoordinateAsViaPointResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetMarkDestinationCoordinateAsViaPointResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void MarkDestinationCoordinateAsViaPointResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the requested operation. If the operation succeeded this
		/// will be ApiError.NoError.
		/// </param>
		[Register ("navigateWithGuiGeocodingResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetNavigateWithGuiGeocodingResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void NavigateWithGuiGeocodingResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <summary>
		/// Callback which is invoked when the navigation engine was able to
		/// position a new guidance route. This can happen when the user changes
		/// his vehicle’s current position after the initial route guidance was
		/// already finished. The new guidance route can be queried with the
		/// NavigationApi in exactly the same way you would during initial route
		/// positioning.
		/// </summary>
		[Register ("newRouteAvailable", "()V", "GetNewRouteAvailableHandler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void NewRouteAvailable ();

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the requested operation. If the operation succeeded this
		/// will be ApiError.NoError.
		/// </param>
		[Register ("removeAllDestinationCoordinatesResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetRemoveAllDestinationCoordinatesResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void RemoveAllDestinationCoordinatesResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <summary>
		/// Callback which is invoked when the navigation engine has positioned a
		/// route. Use NavigationApi to get summary and all maneuvers of the
		/// positioned route.
		/// </summary>
		[Register ("routeCalculated", "()V", "GetRouteCalculatedHandler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void RouteCalculated ();

		/// <summary>
		/// Callback which is invoked when the navigation engine has started
		/// route positioning
		/// </summary>
		[Register ("routingStarted", "()V", "GetRoutingStartedHandler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void RoutingStarted ();

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the requested operation. If the operation succeeded this
		/// will be ApiError.NoError
		/// </param>
		[Register ("setAsReferenceRouteResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetAsReferenceRouteResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void SetAsReferenceRouteResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of this action ApiError.NoError epon success.
		/// </param>
		[Register ("setEmergencyRouteRadiusResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetEmergencyRouteRadiusResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void SetEmergencyRouteRadiusResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of this action ApiError.NoError epon success.
		/// </param>
		[Register ("setEmergencyRoutingEnabledResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetEmergencyRoutingEnabledResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void SetEmergencyRoutingEnabledResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// p1 Result of this action ApiError.NoError on success.
		/// </param>
		[Register ("setRoutingModeHybridResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetRoutingModeHybridResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void SetRoutingModeHybridResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the requested operation. If the operation succeeded this
		/// will be ApiError.NoError.
		/// </param>
		[Register ("skipNextDestinationResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSkipNextDestinationResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void SkipNextDestinationResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded this will be ApiError.NoError otherwise an error will
		/// be specified.
		/// </param>
		[Register ("startAlternativeNavigationResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetStartAlternativeNavigationResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void StartAlternativeNavigationResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the requested operation. If the operation succeeded this
		/// will be ApiError.NoError.
		/// </param>
		[Register ("startNavigationResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetStartNavigationResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void StartNavigationResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of this action ApiError.NoError on success.
		/// </param>
		[Register ("startReferenceRouteResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetStartReferenceRouteResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void StartReferenceRouteResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded this will be ApiError.NoError otherwise an error will
		/// be specified.
		/// </param>
		[Register ("startRouteFromFileResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetStartRouteFromFileResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void StartRouteFromFileResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <summary>
		/// Callback which is invoked when the simulation was successfully
		/// started or could not started.
		/// </summary>
		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded this will be ApiError.NoError otherwise an error will
		/// be specified.
		/// </param>
		[Register ("startSimulationResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetStartNavigationSimulationResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void StartNavigationSimulationResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of this action ApiError.NoError on success.
		/// </param>
		[Register ("startTourResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetStartTourResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void StartTourResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// latitude latitude of current position in decimal degrees and unit
		/// microseconds of degree
		/// </param>
		/// <param name="p1">
		/// longitude longitude of current position in decimal degrees and unit
		/// microseconds of degree
		/// </param>
		/// <param name="p2">
		/// speed speed of current position in km/h
		/// </param>
		/// <param name="p3">
		/// direction direction of current position in degree
		/// </param>
		[Register ("statusInfo", "(DDDD)V", "GetStatusInfo_DDDDHandler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void StatusInfo (double p0, double p1, double p2, double p3);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded ApiError.NoError - otherwise an error will be specified.
		/// </param>
		[Register ("stopNavigationResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetStopNavigationResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void StopNavigationResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded this will be ApiError.NoError otherwise an error will
		/// be specified.
		/// </param>
		[Register ("syncWithActiveNavigationResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSyncWithActiveNavigationResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.INavigationListenerInvoker, LORRIRIABinding_XForms")]
		void SyncWithActiveNavigationResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);
	}

}
