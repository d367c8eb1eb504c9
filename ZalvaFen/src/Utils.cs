/*
 * Declares the Java Utils interface for several settings: reading and writing the vehicle profile,
 * setting or querying whether vehicle profile modification is restricted, reading map info, and
 * reading or setting the NDS map update network types. Each get/set pair shares one listener type.
 * Every method returns void with the listener last, so values come back only through that
 * listener.
 */
using System;
using Android.Runtime;

namespace Com.Zenmefen.Navapp
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Utils']"
    [global::Android.Runtime.Register ("com/zenmefen/navapp/Utils", "", "Com.Zenmefen.Navapp.IUtilsInvoker")]
    public interface IUtils : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
        /// <summary>
        /// IVehicleProfileListener receives OnInfo with the IVehicleProfile, or OnError with a
        /// VehicleProfileError.
        /// </summary>
        [global::Android.Runtime.Register ("getVehicleProfile", "(Lcom/zenmefen/navapp/VehicleProfile$Listener;)V", "GetGetVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_Handler:Com.Zenmefen.Navapp.IUtilsInvoker, ZalvaFen")]
        void GetVehicleProfile (global::Com.Zenmefen.Navapp.IVehicleProfileListener p0);

        /// <summary>
        /// Uses the same listener type as GetVehicleProfile, placed after the profile to write.
        /// </summary>
        [global::Android.Runtime.Register ("setVehicleProfile", "(Lcom/zenmefen/navapp/VehicleProfile;Lcom/zenmefen/navapp/VehicleProfile$Listener;)V", "GetSetVehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Lcom_zenmefen_navapp_VehicleProfile_Listener_Handler:Com.Zenmefen.Navapp.IUtilsInvoker, ZalvaFen")]
        void SetVehicleProfile (global::Com.Zenmefen.Navapp.IVehicleProfile p0, global::Com.Zenmefen.Navapp.IVehicleProfileListener p1);

        /// <summary>
        /// Takes the Com.Zenmefen.Navapp IMapInfoListener, not the apilevel1 IMapInfoListener whose
        /// OnMapInfo gets a compatibility IMapInfo.
        /// </summary>
        [global::Android.Runtime.Register ("getMapInfo", "(Lcom/zenmefen/navapp/MapInfo$Listener;)V", "GetGetMapInfo_Lcom_zenmefen_navapp_MapInfo_Listener_Handler:Com.Zenmefen.Navapp.IUtilsInvoker, ZalvaFen")]
        void GetMapInfo (global::Com.Zenmefen.Navapp.IMapInfoListener p0);

        /// <summary>
        /// Z in the signature is a Java boolean, mapped from the C# bool.
        /// </summary>
        [global::Android.Runtime.Register ("setVehicleProfileModificationRestricted", "(ZLcom/zenmefen/navapp/VehicleProfileModificationRestrictedListener;)V", "GetSetVehicleProfileModificationRestricted_ZLcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_Handler:Com.Zenmefen.Navapp.IUtilsInvoker, ZalvaFen")]
        void SetVehicleProfileModificationRestricted (bool p0, global::Com.Zenmefen.Navapp.IVehicleProfileModificationRestrictedListener p1);

        /// <summary>
        /// The flag comes back as the bool argument of the listener's
        /// OnVehicleProfileModificationRestricted rather than as a return value.
        /// </summary>
        [global::Android.Runtime.Register ("isVehicleProfileModificationRestricted", "(Lcom/zenmefen/navapp/VehicleProfileModificationRestrictedListener;)V", "GetIsVehicleProfileModificationRestricted_Lcom_zenmefen_navapp_VehicleProfileModificationRestrictedListener_Handler:Com.Zenmefen.Navapp.IUtilsInvoker, ZalvaFen")]
        void IsVehicleProfileModificationRestricted (global::Com.Zenmefen.Navapp.IVehicleProfileModificationRestrictedListener p0);

        /// <summary>
        /// The listener's OnNDSMapUpdateNetworkTypeResult receives an INDSMapUpdateNetworkType.
        /// </summary>
        [global::Android.Runtime.Register ("getNDSMapUpdateNetworkTypes", "(Lcom/zenmefen/navapp/NDSMapUpdateNetworkType$Listener;)V", "GetGetNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_Handler:Com.Zenmefen.Navapp.IUtilsInvoker, ZalvaFen")]
        void GetNDSMapUpdateNetworkTypes (global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListener p0);

        /// <summary>
        /// Passes a single INDSMapUpdateNetworkType value and reuses the listener type of
        /// GetNDSMapUpdateNetworkTypes.
        /// </summary>
        [global::Android.Runtime.Register ("setNDSMapUpdateNetworkTypes", "(Lcom/zenmefen/navapp/NDSMapUpdateNetworkType;Lcom/zenmefen/navapp/NDSMapUpdateNetworkType$Listener;)V", "GetSetNDSMapUpdateNetworkTypes_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Listener_Handler:Com.Zenmefen.Navapp.IUtilsInvoker, ZalvaFen")]
        void SetNDSMapUpdateNetworkTypes (global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkType p0, global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListener p1);
    }
}
