/*
 * Binds the apilevel1 Java Trip interface, which exposes a single value: its destination as a
 * compatibility IRouteable. The address and coordinates are then read from that destination.
 */
using Android.Runtime;
using Com.Zenmefen.Navapp.Internals;

namespace Com.Zenmefen.Navapp.Compatibility.Apilevel1
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Trip']"
    [global::Android.Runtime.Register ("com/zenmefen/navapp/compatibility/apilevel1/Trip", "", "Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripInvoker")]
    public interface ITrip : global::Com.Zenmefen.Navapp.Internals.IData {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.compatibility.apilevel1']/interface[@name='Trip']/method[@name='getDestination' and count(parameter)=0]"
        global::Com.Zenmefen.Navapp.Compatibility.Apilevel1.IRouteable Destination {
            // The JNI return type is the apilevel1 Routeable, so the property type must stay the
            // compatibility IRouteable and not the Com.Zenmefen.Navapp one.
            [global::Android.Runtime.Register ("getDestination", "()Lcom/zenmefen/navapp/compatibility/apilevel1/Routeable;", "GetGetDestinationHandler:Com.Zenmefen.Navapp.Compatibility.Apilevel1.ITripInvoker, ZalvaFen")]
            get;
        }
    }
}
