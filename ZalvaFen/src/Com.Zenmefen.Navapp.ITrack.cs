/*
 * Adds nothing to IInfo; Register links it to its Java type and invoker.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zenmefen.Navapp {
	[global::Android.Runtime.Register ("com/zenmefen/navapp/Track", "", "Com.Zenmefen.Navapp.ITrackInvoker")]
	public interface ITrack : global::Com.Zenmefen.Navapp.IInfo {
	}
}
