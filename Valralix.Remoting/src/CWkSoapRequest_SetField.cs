using System;
using System.Xml;
using Valralix.Mobile.Utils;
namespace Valralix.Remoting
{
	/// <summary>
	/// Request body for the SetField* calls, named per field type by the caller like the GetField
	/// requests.
	/// </summary>
	public class CWkSoapRequest_SetField : CWkSoapRequest
	{
		protected CWkXml m_aXml_sObjInstanceId;
		protected CWkXml m_aXml_nFieldId;
		protected CWkXml m_aXml_aValue;
		
		public CWkSoapRequest_SetField(string sFunctionName) :
			base
			(
				"<" + sFunctionName +" xmlns=\"http://tempuri.org/\">" +
				"<sObjInstanceId></sObjInstanceId>" +
				"<nFieldId></nFieldId>" +
				"<nFieldIdSpecified>true</nFieldIdSpecified>" +
				"<aValue></aValue>" +
				"<aValueSpecified>true</aValueSpecified>" +
				"</"+ sFunctionName +">"
			)
		{
			m_aXml_sObjInstanceId = XmlFunc.GetSubTag("sObjInstanceId", true);
			m_aXml_nFieldId = XmlFunc.GetSubTag("nFieldId", true);
			m_aXml_aValue = XmlFunc.GetSubTag("aValue", true);
		}

		/// <summary>
		/// The value is sent as its ToString() text, except bool, double and DateTime, which are
		/// sent in XML schema form independent of the current culture; a null aValue throws here.
		/// </summary>
		public void SetParameters<T>(string sObjInstanceId, int nFieldId, T aValue)
		{
			m_aXml_sObjInstanceId.SetValue(sObjInstanceId);
			m_aXml_nFieldId.SetValue(nFieldId);
			m_aXml_aValue.SetValue(ToWireText(aValue));
		}

		private static string ToWireText<T>(T aValue)
		{
			object aBoxed = aValue;
			if (aBoxed is bool) return XmlConvert.ToString((bool)aBoxed);
			if (aBoxed is double) return XmlConvert.ToString((double)aBoxed);
			if (aBoxed is DateTime) return XmlConvert.ToString((DateTime)aBoxed, XmlDateTimeSerializationMode.RoundtripKind);
			return aValue.ToString();
		}
	}
}
