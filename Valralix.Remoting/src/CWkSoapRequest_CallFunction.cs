/*
 * Builds the SOAP body for calling a remote function by numeric id on an object instance. The
 * template is parsed once in the constructor, and SetParameters rewrites the two cached value tags
 * before each send.
 */
using Valralix.Mobile.Utils;
namespace Valralix.Remoting
{
	public class CWkSoapRequest_CallFunction : CWkSoapRequest
	{
		protected CWkXml m_aXml_sObjInstanceId;
		protected CWkXml m_aXml_nFuncId;
		public CWkSoapRequest_CallFunction() :
			base(
				"<CallFunction xmlns=\"http://tempuri.org/\">"+
				"<sObjInstanceId></sObjInstanceId>"+
				"<nFuncId></nFuncId>"+
				"<nFuncIdSpecified>true</nFuncIdSpecified>"+
				"</CallFunction>")
		{
			m_aXml_sObjInstanceId = XmlFunc.GetSubTag("sObjInstanceId", true);
			m_aXml_nFuncId = XmlFunc.GetSubTag("nFuncId", true);
		}

		public void SetParameters(string sObjInstanceId, int nFuncId)
		{
			m_aXml_sObjInstanceId.SetValue(sObjInstanceId);
			m_aXml_nFuncId.SetValue(nFuncId);
		}
	}
}
