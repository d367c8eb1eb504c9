/*
 * Extends IInfo, so the typed attribute getters and setters keyed by string come with it, and adds
 * the Routeable this info describes.
 */
#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='RouteableInfo']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/RouteableInfo", "", "Com.Zenmefen.Navapp.IRouteableInfoInvoker")]
	public interface IRouteableInfo : global::Com.Zenmefen.Navapp.IInfo {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='RouteableInfo']/method[@name='getRouteable' and count(parameter)=0]"
		global::Com.Zenmefen.Navapp.IRouteable Routeable {
			// Bound to Java getRouteable; the returned object is wrapped as IRouteable.
			[global::Android.Runtime.Register ("getRouteable", "()Lcom/zenmefen/navapp/Routeable;", "GetGetRouteableHandler:Com.Zenmefen.Navapp.IRouteableInfoInvoker, ZalvaFen")]
			get;
		}
	}
}
#pragma warning restore 1591
