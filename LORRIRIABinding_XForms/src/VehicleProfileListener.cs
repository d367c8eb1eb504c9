using System;
using Android.Runtime;
using Java.Interop;
using DE.Velviren.Android.Lorriria.Enums;

namespace DE.Velviren.Android.Lorriria
{
	/// <summary>
	/// Callback which is invoked when the activation of the extended vehicle attributes 
	///  was completed or an error occurs.
	/// </summary>
	[Register ("de/velviren/android/lorriria/VehicleProfileListener", "", "DE.Velviren.Android.Lorriria.IVehicleProfileListenerInvoker")]
	public interface IVehicleProfileListener : IJavaObject, IDisposable, IJavaPeerable
	{
		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the requested operation. If the operation succeeded this
		/// will be ApiError.NoError.
		/// </param>
		[Register ("activateExtendedVehicleAttributesResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetActivateExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IVehicleProfileListenerInvoker, LORRIRIABinding_XForms")]
		void ActivateExtendedVehicleAttributesResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// If succeeded this will be ApiError.NoError otherwise an error will
		/// be specified.
		/// </param>
		[Register ("activateVehicleProfileResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetActivateVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IVehicleProfileListenerInvoker, LORRIRIABinding_XForms")]
		void ActivateVehicleProfileResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);

		/// <summary>
		/// Callback which is invoked when the id of the active vehicle profile
		/// was requested.
		/// </summary>
		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the requested operation. If the operation succeeded this
		/// will be ApiError.NoError.
		/// </param>
		/// <param name="p2">
		/// Id of the active vehicleProfile
		/// </param>
		[Register ("getActiveVehicleProfileResult", "(ILde/velviren/android/lorriria/enums/ApiError;I)V", "GetGetActiveVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_IHandler:DE.Velviren.Android.Lorriria.IVehicleProfileListenerInvoker, LORRIRIABinding_XForms")]
		void GetActiveVehicleProfileResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, int p2);

		/// <summary>
		/// Callback which is invoked when a vehicle profile was requested.
		/// </summary>
		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the requested operation. If the operation succeeded this
		/// will be ApiError.NoError.
		/// </param>
		/// <param name="p2">
		/// Name of the vehicle profile
		/// </param>
		/// <param name="p3">
		/// Type of the vehicle profile
		/// </param>
		/// <param name="p4">
		/// Release year of the vehicle
		/// </param>
		/// <param name="p5">
		/// Total weight of the vehicle [t]
		/// </param>
		/// <param name="p6">
		/// Height if the vehicle [m]
		/// </param>
		/// <param name="p7">
		/// Length of the vehicle [m]
		/// </param>
		/// <param name="p8">
		/// Width of the vehicle [m]
		/// </param>
		/// <param name="p9">
		/// Axle load of the vehicle [t]
		/// </param>
		/// <param name="p10">
		/// Number of axis of the vehicle
		/// </param>
		/// <param name="p11">
		/// Load type of the vehicle
		/// </param>
		[Register ("getVehicleProfileResult", "(ILde/velviren/android/lorriria/enums/ApiError;Ljava/lang/String;Lde/velviren/android/lorriria/enums/VehicleType;IDDDDDILde/velviren/android/lorriria/enums/VehicleLoadTrc;)V", "GetGetVehicleProfileResult_ILde_velviren_android_lorriria_enums_ApiError_Ljava_lang_String_Lde_velviren_android_lorriria_enums_VehicleType_IDDDDDILde_velviren_android_lorriria_enums_VehicleLoadTrc_Handler:DE.Velviren.Android.Lorriria.IVehicleProfileListenerInvoker, LORRIRIABinding_XForms")]
		void GetVehicleProfileResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, string p2, DE.Velviren.Android.Lorriria.Enums.VehicleType p3, int p4, double p5, double p6, double p7, double p8, double p9, int p10, DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc p11);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Number of available vehicle profiles
		/// </param>
		/// <param name="p2">
		/// Result of the requested operation. If the operation succeeded this
		/// will be ApiError.NoError.
		/// </param>
		[Register ("getVehicleProfilesCountResult", "(IILde/velviren/android/lorriria/enums/ApiError;)V", "GetGetVehicleProfilesCountResult_IILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IVehicleProfileListenerInvoker, LORRIRIABinding_XForms")]
		void GetVehicleProfilesCountResult (int p0, int p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2);

		/// <param name="p0">
		/// Time stamp
		/// </param>
		/// <param name="p1">
		/// Result of the requested operation. If the operation succeeded this
		/// will be ApiError.NoError.
		/// </param>
		[Register ("setExtendedVehicleAttributesResult", "(ILde/velviren/android/lorriria/enums/ApiError;)V", "GetSetExtendedVehicleAttributesResult_ILde_velviren_android_lorriria_enums_ApiError_Handler:DE.Velviren.Android.Lorriria.IVehicleProfileListenerInvoker, LORRIRIABinding_XForms")]
		void SetExtendedVehicleAttributesResult (int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1);
	}

}
