/*
 * Declares no members beyond IInfo; Register names the Java type and invoker.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp {
	[global::Android.Runtime.Register ("com/zenmefen/navapp/VehicleProfile", "", "Com.Zenmefen.Navapp.IVehicleProfileInvoker")]
	public interface IVehicleProfile : global::Com.Zenmefen.Navapp.IInfo {
	}
}
