/*
 * Builds the SOAP body for calling a remote function by numeric id with one string argument; the
 * caller reads the returned string from the response's Result element. The template is parsed
 * once, and SetParameters overwrites all three value tags, so one instance serves repeated calls.
 */
using Valralix.Mobile.Utils;
namespace Valralix.Remoting
{
	public class CWkSoapRequest_CallFunctionWithStringInOut : CWkSoapRequest
	{
		protected CWkXml m_aXml_sObjInstanceId;
		protected CWkXml m_aXml_nFuncId;
		protected CWkXml m_aXml_sParam;
		
		public CWkSoapRequest_CallFunctionWithStringInOut() :
			base(
				"<CallFunctionWithStringInOut xmlns=\"http://tempuri.org/\">" +
				"<sObjInstanceId></sObjInstanceId>" +
				"<nFuncId></nFuncId>" +
				"<nFuncIdSpecified>true</nFuncIdSpecified>" +
				"<sParam></sParam>" +
				"</CallFunctionWithStringInOut>"
			)
		{
			m_aXml_sObjInstanceId = XmlFunc.GetSubTag("sObjInstanceId", true);
			m_aXml_nFuncId = XmlFunc.GetSubTag("nFuncId", true);
			m_aXml_sParam = XmlFunc.GetSubTag("sParam", true);
		}

		public void SetParameters(string sObjInstanceId, int nFuncId, string sParam)
		{
			m_aXml_sObjInstanceId.SetValue(sObjInstanceId);
			m_aXml_nFuncId.SetValue(nFuncId);
			m_aXml_sParam.SetValue(sParam);
		}
	}
}
