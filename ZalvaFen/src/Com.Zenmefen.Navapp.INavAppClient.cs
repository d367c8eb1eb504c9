#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NavAppClient']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/NavAppClient", "", "Com.Zenmefen.Navapp.INavAppClientInvoker")]
	public interface INavAppClient : global::Android.Runtime.IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NavAppClient']/method[@name='close' and count(parameter)=0]"
		[global::Android.Runtime.Register ("close", "()V", "GetCloseHandler:Com.Zenmefen.Navapp.INavAppClientInvoker, ZalvaFen")]
		void Close ();
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NavAppClient']/method[@name='getDebug' and count(parameter)=0]"
		global::Com.Zenmefen.Navapp.IDebug Debug {
			// Each getter here maps a no-argument Java getX method to a read-only property. The
			// name, the JNI signature and the handler string must match the Java class and the
			// invoker type exactly, or the lookup fails at run time.
			[global::Android.Runtime.Register ("getDebug", "()Lcom/zenmefen/navapp/Debug;", "GetGetDebugHandler:Com.Zenmefen.Navapp.INavAppClientInvoker, ZalvaFen")]
			get;
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NavAppClient']/method[@name='getGeoCoder' and count(parameter)=0]"
		global::Com.Zenmefen.Navapp.IGeoCoder GeoCoder {
			// The return descriptor Lcom/zenmefen/navapp/GeoCoder; must stay the Java type that
			// IGeoCoder is registered against, so the returned object can be wrapped as that
			// interface.
			[global::Android.Runtime.Register ("getGeoCoder", "()Lcom/zenmefen/navapp/GeoCoder;", "GetGetGeoCoderHandler:Com.Zenmefen.Navapp.INavAppClientInvoker, ZalvaFen")]
			get;
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NavAppClient']/method[@name='getLocationManager' and count(parameter)=0]"
		global::Com.Zenmefen.Navapp.ILocationManager LocationManager {
			// The handler string names INavAppClientInvoker in the ZalvaFen assembly.
			// Renaming either the type or the assembly breaks binding for every accessor and
			// method in this interface.
			[global::Android.Runtime.Register ("getLocationManager", "()Lcom/zenmefen/navapp/LocationManager;", "GetGetLocationManagerHandler:Com.Zenmefen.Navapp.INavAppClientInvoker, ZalvaFen")]
			get;
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NavAppClient']/method[@name='getTripEventManager' and count(parameter)=0]"
		global::Com.Zenmefen.Navapp.ITripEventManager TripEventManager {
			// TripEventManager and TripManager resolve to separate Java getters. They share no
			// handler, so each one needs its own Register entry.
			[global::Android.Runtime.Register ("getTripEventManager", "()Lcom/zenmefen/navapp/TripEventManager;", "GetGetTripEventManagerHandler:Com.Zenmefen.Navapp.INavAppClientInvoker, ZalvaFen")]
			get;
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NavAppClient']/method[@name='getTripManager' and count(parameter)=0]"
		global::Com.Zenmefen.Navapp.ITripManager TripManager {
			// The signature takes no arguments, so the property cannot be parameterised; any
			// variant that takes arguments would have to be a method with a new descriptor.
			[global::Android.Runtime.Register ("getTripManager", "()Lcom/zenmefen/navapp/TripManager;", "GetGetTripManagerHandler:Com.Zenmefen.Navapp.INavAppClientInvoker, ZalvaFen")]
			get;
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NavAppClient']/method[@name='getUtils' and count(parameter)=0]"
		global::Com.Zenmefen.Navapp.IUtils Utils {
			// The Utils getter follows the same pattern: a ()L…; descriptor whose class path uses
			// slashes, with the matching GetGetUtilsHandler entry on the invoker.
			[global::Android.Runtime.Register ("getUtils", "()Lcom/zenmefen/navapp/Utils;", "GetGetUtilsHandler:Com.Zenmefen.Navapp.INavAppClientInvoker, ZalvaFen")]
			get;
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NavAppClient']/method[@name='makeNetworkType' and count(parameter)=0]"
		[global::Android.Runtime.Register ("makeNetworkType", "()Lcom/zenmefen/navapp/NDSMapUpdateNetworkType;", "GetMakeNetworkTypeHandler:Com.Zenmefen.Navapp.INavAppClientInvoker, ZalvaFen")]
		global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkType MakeNetworkType ();
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NavAppClient']/method[@name='makeRouteable' and count(parameter)=2 and parameter[1][@type='double'] and parameter[2][@type='double']]"
		[global::Android.Runtime.Register ("makeRouteable", "(DD)Lcom/zenmefen/navapp/Routeable;", "GetMakeRouteable_DDHandler:Com.Zenmefen.Navapp.INavAppClientInvoker, ZalvaFen")]
		global::Com.Zenmefen.Navapp.IRouteable MakeRouteable (double p0, double p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NavAppClient']/method[@name='makeTrack' and count(parameter)=0]"
		[global::Android.Runtime.Register ("makeTrack", "()Lcom/zenmefen/navapp/Track;", "GetMakeTrackHandler:Com.Zenmefen.Navapp.INavAppClientInvoker, ZalvaFen")]
		global::Com.Zenmefen.Navapp.ITrack MakeTrack ();
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NavAppClient']/method[@name='makeVehicleProfile' and count(parameter)=0]"
		[global::Android.Runtime.Register ("makeVehicleProfile", "()Lcom/zenmefen/navapp/VehicleProfile;", "GetMakeVehicleProfileHandler:Com.Zenmefen.Navapp.INavAppClientInvoker, ZalvaFen")]
		global::Com.Zenmefen.Navapp.IVehicleProfile MakeVehicleProfile ();
		
	}
}
#pragma warning restore 1591
