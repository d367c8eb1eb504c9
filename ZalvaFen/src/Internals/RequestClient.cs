namespace Com.Zenmefen.Navapp.Internals {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.internals']/interface[@name='RequestClient.ClientRequestCallback']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/internals/RequestClient$ClientRequestCallback", "", "Com.Zenmefen.Navapp.Internals.IRequestClientClientRequestCallbackInvoker")]
	public partial interface IRequestClientClientRequestCallback : global::Android.Runtime.IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/interface[@name='RequestClient.ClientRequestCallback']/method[@name='onError' and count(parameter)=0]"
		[global::Android.Runtime.Register ("onError", "()V", "GetOnErrorHandler:Com.Zenmefen.Navapp.Internals.IRequestClientClientRequestCallbackInvoker, ZalvaFen")]
		void OnError ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/interface[@name='RequestClient.ClientRequestCallback']/method[@name='onReply' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navui.api.ApiMessage']]"
		[global::Android.Runtime.Register ("onReply", "(Lcom/zenmefen/navui/api/ApiMessage;)V", "GetOnReply_Lcom_zenmefen_navui_api_ApiMessage_Handler:Com.Zenmefen.Navapp.Internals.IRequestClientClientRequestCallbackInvoker, ZalvaFen")]
		void OnReply (global::Com.Zenmefen.Navui.Api.ApiMessage p0);

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.internals']/interface[@name='RequestClient']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/internals/RequestClient", "", "Com.Zenmefen.Navapp.Internals.IRequestClientInvoker")]
	public partial interface IRequestClient : global::Android.Runtime.IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/interface[@name='RequestClient']/method[@name='close' and count(parameter)=0]"
		[global::Android.Runtime.Register ("close", "()V", "GetCloseHandler:Com.Zenmefen.Navapp.Internals.IRequestClientInvoker, ZalvaFen")]
		void Close ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/interface[@name='RequestClient']/method[@name='init' and count(parameter)=0]"
		[global::Android.Runtime.Register ("init", "()V", "GetInitHandler:Com.Zenmefen.Navapp.Internals.IRequestClientInvoker, ZalvaFen")]
		void Init ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/interface[@name='RequestClient']/method[@name='registerClientRequestCallback' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.internals.RequestClient.ClientRequestCallback']]"
		[global::Android.Runtime.Register ("registerClientRequestCallback", "(Lcom/zenmefen/navapp/internals/RequestClient$ClientRequestCallback;)V", "GetRegisterClientRequestCallback_Lcom_zenmefen_navapp_internals_RequestClient_ClientRequestCallback_Handler:Com.Zenmefen.Navapp.Internals.IRequestClientInvoker, ZalvaFen")]
		void RegisterClientRequestCallback (global::Com.Zenmefen.Navapp.Internals.IRequestClientClientRequestCallback p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/interface[@name='RequestClient']/method[@name='serviceRequest' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navui.api.ApiMessage']]"
		[global::Android.Runtime.Register ("serviceRequest", "(Lcom/zenmefen/navui/api/ApiMessage;)V", "GetServiceRequest_Lcom_zenmefen_navui_api_ApiMessage_Handler:Com.Zenmefen.Navapp.Internals.IRequestClientInvoker, ZalvaFen")]
		void ServiceRequest (global::Com.Zenmefen.Navui.Api.ApiMessage p0);
	}
}
