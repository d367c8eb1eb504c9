/*
 * Represents a Java Routeable point as an address plus latitude and longitude in double precision;
 * INavAppClient.MakeRouteable builds one from two doubles, and the GeoCoder and location listeners
 * hand them back.
 */
#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Routeable']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/Routeable", "", "Com.Zenmefen.Navapp.IRouteableInvoker")]
	public interface IRouteable : global::Com.Zenmefen.Navapp.Internals.IData {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Routeable']/method[@name='getAddress' and count(parameter)=0]"
		global::Com.Zenmefen.Navapp.IAddress Address {
			// Returns the point's address wrapped as IAddress, bound to Java getAddress.
			[global::Android.Runtime.Register ("getAddress", "()Lcom/zenmefen/navapp/Address;", "GetGetAddressHandler:Com.Zenmefen.Navapp.IRouteableInvoker, ZalvaFen")]
			get;
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Routeable']/method[@name='getLatitude' and count(parameter)=0]"
		double Latitude {
			// The descriptor ()D means a Java double, which matches the C# double type of this
			// property.
			[global::Android.Runtime.Register ("getLatitude", "()D", "GetGetLatitudeHandler:Com.Zenmefen.Navapp.IRouteableInvoker, ZalvaFen")]
			get;
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Routeable']/method[@name='getLongitude' and count(parameter)=0]"
		double Longitude {
			// Same binding shape as Latitude, read through getLongitude with its handler on
			// IRouteableInvoker.
			[global::Android.Runtime.Register ("getLongitude", "()D", "GetGetLongitudeHandler:Com.Zenmefen.Navapp.IRouteableInvoker, ZalvaFen")]
			get;
		}
	}
}
#pragma warning restore 1591
