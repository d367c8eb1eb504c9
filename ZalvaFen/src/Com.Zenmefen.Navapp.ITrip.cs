/*
 * Exposes a Java Trip as an IData with its destination; ITripEtaListener.OnEta passes a trip
 * together with a Routeable and a JSON object.
 */
#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Trip']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/Trip", "", "Com.Zenmefen.Navapp.ITripInvoker")]
	public interface ITrip : global::Com.Zenmefen.Navapp.Internals.IData {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Trip']/method[@name='getDestination' and count(parameter)=0]"
		global::Com.Zenmefen.Navapp.IRouteable Destination {
			// Returns the destination as IRouteable through Java getDestination, with its handler
			// on ITripInvoker.
			[global::Android.Runtime.Register ("getDestination", "()Lcom/zenmefen/navapp/Routeable;", "GetGetDestinationHandler:Com.Zenmefen.Navapp.ITripInvoker, ZalvaFen")]
			get;
		}
	}
}
#pragma warning restore 1591
