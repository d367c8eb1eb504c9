/*
 * Marker interface over IInfo; Register maps it to its Java type and invoker.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp {
	[global::Android.Runtime.Register ("com/zenmefen/navapp/NDSMapUpdateNetworkType", "", "Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeInvoker")]
	public interface INDSMapUpdateNetworkType : global::Com.Zenmefen.Navapp.IInfo {
	}
}
