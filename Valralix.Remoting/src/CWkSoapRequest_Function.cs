/*
 * Builds the SOAP body for calling a remote function by name with one string argument. The three
 * value tags are located once in the constructor and overwritten by each SetParameters call before
 * the request is sent.
 */
using Valralix.Mobile.Utils;
namespace Valralix.Remoting
{
	public class CWkSoapRequest_Function : CWkSoapRequest
	{
		protected CWkXml m_aXml_sObjInstanceId;
		protected CWkXml m_aXml_sFunc;
		protected CWkXml m_aXml_sParam;
		
		public CWkSoapRequest_Function() :
			base
			(
				"<Function xmlns=\"http://tempuri.org/\">" +
				"<sObjInstanceId></sObjInstanceId>" +
				"<sFunc></sFunc>" +
				"<nFuncIdSpecified>true</nFuncIdSpecified>" +
				"<sParam></sParam>" +
				"</Function>"
			)
		{
			m_aXml_sObjInstanceId = XmlFunc.GetSubTag("sObjInstanceId", true);
			m_aXml_sFunc = XmlFunc.GetSubTag("sFunc", true);
			m_aXml_sParam = XmlFunc.GetSubTag("sParam", true);
		}

		public void SetParameters(string sObjInstanceId, string sFunc, string sParam)
		{
			m_aXml_sObjInstanceId.SetValue(sObjInstanceId);
			m_aXml_sFunc.SetValue(sFunc);
			m_aXml_sParam.SetValue(sParam);
		}
	}
}
