using System;

namespace Com.Zenmefen.Navui.Api.Util
{

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navui.api.util']/interface[@name='SuppressWarnings']"
	[global::Android.Runtime.Register ("com/zenmefen/navui/api/util/SuppressWarnings", "", "Com.Zenmefen.Navui.Api.Util.ISuppressWarningsInvoker")]
	public interface ISuppressWarnings : global::Java.Lang.Annotation.IAnnotation {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navui.api.util']/interface[@name='SuppressWarnings']/method[@name='value' and count(parameter)=0]"
		[global::Android.Runtime.Register ("value", "()[Ljava/lang/String;", "GetValueHandler:Com.Zenmefen.Navui.Api.Util.ISuppressWarningsInvoker, ZalvaFen")]
		string[] Value ();

	}
}
