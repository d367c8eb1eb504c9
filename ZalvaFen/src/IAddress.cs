/*
 * Declares the managed binding of a Java interface that extends IData with one getter returning a
 * JSONObject; Register ties it to its Java name and to IAddressInvoker for wrapping Java
 * instances.
 */
using Android.Runtime;
using Java.Interop;
using Org.Json;

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Address']"
	[Register ("com/zenmefen/navapp/Address", "", "Com.Zenmefen.Navapp.IAddressInvoker")]
	public partial interface IAddress : global::Com.Zenmefen.Navapp.Internals.IData {

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Address']/method[@name='getAddress' and count(parameter)=0]"
		global::Org.Json.JSONObject Address {
			[Register ("getAddress", "()Lorg/json/JSONObject;", "GetGetAddressHandler:Com.Zenmefen.Navapp.IAddressInvoker, ZalvaFen")] get;
		}

	}
}
