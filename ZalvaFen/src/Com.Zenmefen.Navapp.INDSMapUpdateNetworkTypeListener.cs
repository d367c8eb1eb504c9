#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NDSMapUpdateNetworkType.Listener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/NDSMapUpdateNetworkType$Listener", "", "Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListenerInvoker")]
	public interface INDSMapUpdateNetworkTypeListener : global::Com.Zenmefen.Navapp.Internals.ICallback {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NDSMapUpdateNetworkType.Listener']/method[@name='onNetworkType' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.NDSMapUpdateNetworkType']]"
		[global::Android.Runtime.Register ("onNetworkType", "(Lcom/zenmefen/navapp/NDSMapUpdateNetworkType;)V", "GetOnNetworkType_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Handler:Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListenerInvoker, ZalvaFen")]
		void OnNetworkType (global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkType p0);
		
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NDSMapUpdateNetworkType.Listener']/method[@name='onNetworkTypeError' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.NDSMapUpdateNetworkType.NetworkTypeError']]"
		[global::Android.Runtime.Register ("onNetworkTypeError", "(Lcom/zenmefen/navapp/NDSMapUpdateNetworkType$NetworkTypeError;)V", "GetOnNetworkTypeError_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_NetworkTypeError_Handler:Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListenerInvoker, ZalvaFen")]
		void OnNetworkTypeError (global::Com.Zenmefen.Navapp.NDSMapUpdateNetworkTypeNetworkTypeError p0);
		
	}
}
#pragma warning restore 1591
