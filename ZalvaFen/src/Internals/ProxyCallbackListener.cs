namespace Com.Zenmefen.Navapp.Internals {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.internals']/interface[@name='ProxyCallbackListener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/internals/ProxyCallbackListener", "", "Com.Zenmefen.Navapp.Internals.IProxyCallbackListenerInvoker")]
	public partial interface IProxyCallbackListener : global::Android.Runtime.IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/interface[@name='ProxyCallbackListener']/method[@name='onReady' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navui.api.ApiMessage']]"
		[global::Android.Runtime.Register ("onReady", "(Lcom/zenmefen/navui/api/ApiMessage;)V", "GetOnReady_Lcom_zenmefen_navui_api_ApiMessage_Handler:Com.Zenmefen.Navapp.Internals.IProxyCallbackListenerInvoker, ZalvaFen")]
		void OnReady (global::Com.Zenmefen.Navui.Api.ApiMessage p0);

	}
}
