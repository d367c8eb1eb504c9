/*
 * Binds the apilevel1 Java Address interface to C#. Its only member yields the address as an
 * org.json JSONObject, and the compatibility IRouteable returns this type from its own Address
 * property.
 */
using Android.Runtime;
using Org.Json;
using Com.Zenmefen.Navapp.Internals;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Address']"
    [global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/Address", "", "Com.Zenmefen.Navapp.Compatibility.Apilevel1.IAddressInvoker")]
    public interface IAddress : global::Com.Zenmefen.Navapp.Internals.IData {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Address']/method[@name='getAddress' and count(parameter)=0]"
        global::Org.Json.JSONObject Address {
            // The signature ()Lorg/json/JSONObject; declares no arguments and a JSONObject result,
            // and that result must match the C# property type.
            [global::Android.Runtime.Register ("getAddress", "()Lorg/json/JSONObject;", "GetGetAddressHandler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.IAddressInvoker, ZalvaFen")]
            get;
        }
    }
}
