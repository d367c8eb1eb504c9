using Android.OS;

namespace Com.Zenmefen.Navui.Api
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navui.api']/interface[@name='IApiService']"
	[global::Android.Runtime.Register ("com/zenmefen/navui/api/IApiService", "", "Com.Zenmefen.Navui.Api.IApiServiceInvoker")]
	public interface IApiService : global::Android.OS.IInterface {

		/// <summary>
		/// Session is read through the Java getter getSession with no arguments. GetSession2 below
		/// takes an int, and the binding keeps the two as separate members because their JNI
		/// signatures differ: "()" against "(I)". What that int selects is not defined here. The
		/// returned IApiSession is an Android Binder interface, so each call can cross a process
		/// boundary and should not be made on a path that must not block.
		/// </summary>
		global::Com.Zenmefen.Navui.Api.IApiSession Session {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navui.api']/interface[@name='IApiService']/method[@name='getSession' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getSession", "()Lcom/zenmefen/navui/api/IApiSession;", "GetGetSessionHandler:Com.Zenmefen.Navui.Api.IApiServiceInvoker, ZalvaFen")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navui.api']/interface[@name='IApiService']/method[@name='getSession2' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("getSession2", "(I)Lcom/zenmefen/navui/api/IApiSession;", "GetGetSession2_IHandler:Com.Zenmefen.Navui.Api.IApiServiceInvoker, ZalvaFen")]
		global::Com.Zenmefen.Navui.Api.IApiSession GetSession2 (int p0);

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navui.api']/interface[@name='IApiServiceCallback']"
	[global::Android.Runtime.Register ("com/zenmefen/navui/api/IApiServiceCallback", "", "Com.Zenmefen.Navui.Api.IApiServiceCallbackInvoker")]
	public interface IApiServiceCallback : global::Android.OS.IInterface {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navui.api']/interface[@name='IApiServiceCallback']/method[@name='internalReply' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='com.zenmefen.navui.api.ApiMessage']]"
		[global::Android.Runtime.Register ("internalReply", "(ILcom/zenmefen/navui/api/ApiMessage;)V", "GetInternalReply_ILcom_zenmefen_navui_api_ApiMessage_Handler:Com.Zenmefen.Navui.Api.IApiServiceCallbackInvoker, ZalvaFen")]
		void InternalReply (int p0, global::Com.Zenmefen.Navui.Api.ApiMessage p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navui.api']/interface[@name='IApiServiceCallback']/method[@name='onError' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("onError", "(II)V", "GetOnError_IIHandler:Com.Zenmefen.Navui.Api.IApiServiceCallbackInvoker, ZalvaFen")]
		void OnError (int p0, int p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navui.api']/interface[@name='IApiServiceCallback']/method[@name='onException' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='com.zenmefen.navui.api.ApiException']]"
		[global::Android.Runtime.Register ("onException", "(ILcom/zenmefen/navui/api/ApiException;)V", "GetOnException_ILcom_zenmefen_navui_api_ApiException_Handler:Com.Zenmefen.Navui.Api.IApiServiceCallbackInvoker, ZalvaFen")]
		void OnException (int p0, global::Com.Zenmefen.Navui.Api.ApiException p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navui.api']/interface[@name='IApiServiceCallback']/method[@name='reply' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navui.api.ApiMessage']]"
		[global::Android.Runtime.Register ("reply", "(Lcom/zenmefen/navui/api/ApiMessage;)V", "GetReply_Lcom_zenmefen_navui_api_ApiMessage_Handler:Com.Zenmefen.Navui.Api.IApiServiceCallbackInvoker, ZalvaFen")]
		void Reply (global::Com.Zenmefen.Navui.Api.ApiMessage p0);

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navui.api']/interface[@name='IApiSession']"
	[global::Android.Runtime.Register ("com/zenmefen/navui/api/IApiSession", "", "Com.Zenmefen.Navui.Api.IApiSessionInvoker")]
	public interface IApiSession : global::Android.OS.IInterface {

		/// <summary>
		/// ApiLevel is a Java int read through getApiLevel with signature "()I". Nothing in this
		/// interface limits its range, so code that compares it with a level it expects must handle
		/// values both lower and higher. The session members that follow, AddCallback, Close,
		/// InternalRequest and Request, all take Binder or parcelable arguments, and each Register
		/// string must keep its exact JNI signature. For example,
		/// "(ILcom/zenmefen/navui/api/ApiMessage;)V" means an int followed by an ApiMessage,
		/// returning void.
		/// </summary>
		int ApiLevel {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navui.api']/interface[@name='IApiSession']/method[@name='getApiLevel' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getApiLevel", "()I", "GetGetApiLevelHandler:Com.Zenmefen.Navui.Api.IApiSessionInvoker, ZalvaFen")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navui.api']/interface[@name='IApiSession']/method[@name='addCallback' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navui.api.IApiServiceCallback']]"
		[global::Android.Runtime.Register ("addCallback", "(Lcom/zenmefen/navui/api/IApiServiceCallback;)V", "GetAddCallback_Lcom_zenmefen_navui_api_IApiServiceCallback_Handler:Com.Zenmefen.Navui.Api.IApiSessionInvoker, ZalvaFen")]
		void AddCallback (global::Com.Zenmefen.Navui.Api.IApiServiceCallback p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navui.api']/interface[@name='IApiSession']/method[@name='close' and count(parameter)=0]"
		[global::Android.Runtime.Register ("close", "()V", "GetCloseHandler:Com.Zenmefen.Navui.Api.IApiSessionInvoker, ZalvaFen")]
		void Close ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navui.api']/interface[@name='IApiSession']/method[@name='internalRequest' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='com.zenmefen.navui.api.ApiMessage']]"
		[global::Android.Runtime.Register ("internalRequest", "(ILcom/zenmefen/navui/api/ApiMessage;)V", "GetInternalRequest_ILcom_zenmefen_navui_api_ApiMessage_Handler:Com.Zenmefen.Navui.Api.IApiSessionInvoker, ZalvaFen")]
		void InternalRequest (int p0, global::Com.Zenmefen.Navui.Api.ApiMessage p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navui.api']/interface[@name='IApiSession']/method[@name='request' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navui.api.ApiMessage']]"
		[global::Android.Runtime.Register ("request", "(Lcom/zenmefen/navui/api/ApiMessage;)V", "GetRequest_Lcom_zenmefen_navui_api_ApiMessage_Handler:Com.Zenmefen.Navui.Api.IApiSessionInvoker, ZalvaFen")]
		void Request (global::Com.Zenmefen.Navui.Api.ApiMessage p0);

	}
}
