/*
 * Describes a compatibility-level routable point as three read-only values bound to Java getters:
 * an IAddress whose content is a JSONObject, and a latitude and a longitude as doubles. The
 * compatibility ITrip returns this type as its destination, and the listeners in this namespace
 * deliver it singly or as a list.
 */
using Android.Runtime;
using Com.Zenmefen.Navapp.Internals;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Routeable']"
    [global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/Routeable", "", "Com.Zenmefen.Navapp.Compatibility.Apilevel1.IRouteableInvoker")]
    public interface IRouteable : global::Com.Zenmefen.Navapp.Internals.IData {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Routeable']/method[@name='getAddress' and count(parameter)=0]"
        global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.IAddress Address {
            // Returns the compatibility IAddress rather than a raw JSONObject, because the JNI
            // return type names that Java interface.
            [global::Android.Runtime.Register ("getAddress", "()Lcom/zenmefen/navapp/compatibility/apilevel1/Address;", "GetGetAddressHandler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.IRouteableInvoker, ZalvaFen")]
            get;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Routeable']/method[@name='getLatitude' and count(parameter)=0]"
        double Latitude {
            // ()D is the JNI form of a Java method that takes no arguments and returns a double.
            [global::Android.Runtime.Register ("getLatitude", "()D", "GetGetLatitudeHandler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.IRouteableInvoker, ZalvaFen")]
            get;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Routeable']/method[@name='getLongitude' and count(parameter)=0]"
        double Longitude {
            // All three getters share the connector class IRouteableInvoker, and only the handler
            // name differs between them.
            [global::Android.Runtime.Register ("getLongitude", "()D", "GetGetLongitudeHandler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.IRouteableInvoker, ZalvaFen")]
            get;
        }
    }
}
