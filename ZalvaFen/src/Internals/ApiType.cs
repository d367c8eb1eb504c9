using System;
using Com.Zenmefen.Navapp.Internals;

namespace Com.Zenmefen.Navapp.Internals
{

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp.internals']/interface[@name='ApiType']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/internals/ApiType", "", "Com.Zenmefen.Navapp.Internals.IApiTypeInvoker")]
	public partial interface IApiType : global::Java.Lang.Annotation.IAnnotation {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp.internals']/interface[@name='ApiType']/method[@name='value' and count(parameter)=0]"
		[global::Android.Runtime.Register ("value", "()Lcom/zenmefen/navapp/internals/ApiType$Type;", "GetValueHandler:Com.Zenmefen.Navapp.Internals.IApiTypeInvoker, ZalvaFen")]
		global::Com.Zenmefen.Navapp.Internals.ApiTypeType Value ();

	}
}
