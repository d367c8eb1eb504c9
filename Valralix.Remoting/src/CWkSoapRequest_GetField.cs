/*
 * Builds the SOAP body for reading one field of a remote object. The constructor argument names
 * the root element and thus the remote operation, so one class serves every field type;
 * SetParameters overwrites the instance id and field id before each send.
 */
using Valralix.Mobile.Utils;
namespace Valralix.Remoting
{
	public class CWkSoapRequest_GetField : CWkSoapRequest
	{
		protected CWkXml m_aXml_sObjInstanceId;
		protected CWkXml m_aXml_nFieldId;
		
		public CWkSoapRequest_GetField(string sFunctionName) :
			base
			(
				"<" + sFunctionName +" xmlns=\"http://tempuri.org/\">" +
				"<sObjInstanceId></sObjInstanceId>" +
				"<nFieldId></nFieldId>" +
				"<nFieldIdSpecified>true</nFieldIdSpecified>" +
				"</"+ sFunctionName +">"
			)
		{
			m_aXml_sObjInstanceId = XmlFunc.GetSubTag("sObjInstanceId", true);
			m_aXml_nFieldId = XmlFunc.GetSubTag("nFieldId", true);
		}

		public void SetParameters(string sObjInstanceId, int nFieldId)
		{
			m_aXml_sObjInstanceId.SetValue(sObjInstanceId);
			m_aXml_nFieldId.SetValue(nFieldId);
		}
	}
}
