using Android.Runtime;
using Com.Zenmefen.Navapp.Internals;

namespace Com.Zenmefen.Navapp
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NDSMapUpdateNetworkType.Listener']"
    [global::Android.Runtime.Register ("com/zenmefen/navapp/NDSMapUpdateNetworkType$Listener", "", "Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListenerInvoker")]
    public interface INDSMapUpdateNetworkTypeListener : global::Com.Zenmefen.Navapp.Internals.ICallback {        
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NDSMapUpdateNetworkType.Listener']/method[@name='onNDSMapUpdateNetworkTypeResult' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.NDSMapUpdateNetworkType']]"
        [global::Android.Runtime.Register ("onNDSMapUpdateNetworkTypeResult", "(Lcom/zenmefen/navapp/NDSMapUpdateNetworkType;)V", "GetOnNDSMapUpdateNetworkTypeResult_Lcom_zenmefen_navapp_NDSMapUpdateNetworkType_Handler:Com.Zenmefen.Navapp.INDSMapUpdateNetworkTypeListenerInvoker, ZalvaFen")]
        void OnNDSMapUpdateNetworkTypeResult (global::Com.Zenmefen.Navapp.INDSMapUpdateNetworkType p0);
    }
}
