using Android.Runtime;
using Com.Zenmefen.Navapp.Internals;

namespace Com.Zenmefen.Navapp
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripEvent.ModifyListener']"
    [global::Android.Runtime.Register ("com/zenmefen/navapp/TripEvent$ModifyListener", "", "Com.Zenmefen.Navapp.ITripEventModifyListenerInvoker")]
    public interface ITripEventModifyListener : global::Com.Zenmefen.Navapp.Internals.ICallback 
    {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripEvent.ModifyListener']/method[@name='onAllElementsRemoved' and count(parameter)=0]"
        [global::Android.Runtime.Register ("onAllElementsRemoved", "()V", "GetOnAllElementsRemovedHandler:Com.Zenmefen.Navapp.ITripEventModifyListenerInvoker, ZalvaFen")]
        void OnAllElementsRemoved ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripEvent.ModifyListener']/method[@name='onElementAdded' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.TripEvent']]"
        [global::Android.Runtime.Register ("onElementAdded", "(Lcom/zenmefen/navapp/TripEvent;)V", "GetOnElementAdded_Lcom_zenmefen_navapp_TripEvent_Handler:Com.Zenmefen.Navapp.ITripEventModifyListenerInvoker, ZalvaFen")]
        void OnElementAdded (global::Com.Zenmefen.Navapp.ITripEvent p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripEvent.ModifyListener']/method[@name='onElementModified' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.TripEvent']]"
        [global::Android.Runtime.Register ("onElementModified", "(Lcom/zenmefen/navapp/TripEvent;)V", "GetOnElementModified_Lcom_zenmefen_navapp_TripEvent_Handler:Com.Zenmefen.Navapp.ITripEventModifyListenerInvoker, ZalvaFen")]
        void OnElementModified (global::Com.Zenmefen.Navapp.ITripEvent p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripEvent.ModifyListener']/method[@name='onElementRemoved' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.TripEvent']]"
        [global::Android.Runtime.Register ("onElementRemoved", "(Lcom/zenmefen/navapp/TripEvent;)V", "GetOnElementRemoved_Lcom_zenmefen_navapp_TripEvent_Handler:Com.Zenmefen.Navapp.ITripEventModifyListenerInvoker, ZalvaFen")]
        void OnElementRemoved (global::Com.Zenmefen.Navapp.ITripEvent p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='TripEvent.ModifyListener']/method[@name='onModifyError' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.TripEvent.ModifyResult']]"
        [global::Android.Runtime.Register ("onModifyError", "(Lcom/zenmefen/navapp/TripEvent$ModifyResult;)V", "GetOnModifyError_Lcom_zenmefen_navapp_TripEvent_ModifyResult_Handler:Com.Zenmefen.Navapp.ITripEventModifyListenerInvoker, ZalvaFen")]
        void OnModifyError (global::Com.Zenmefen.Navapp.TripEventModifyResult p0);
    }
}
