/*
 * Builds the SOAP body for a remote function call that carries a typed parameter array.
 * SetParameters first emits one empty anyType element per parameter, with an xsi:type chosen from
 * the parameter's runtime type, and loads them into the arrParams tag. It then fills each element
 * with the value's XML schema text in array order.
 */
using System;
using System.Globalization;
using System.Xml;

using Valralix.Mobile.Utils;
namespace Valralix.Remoting
{
	public class CWkSoapRequest_CallFunctionWithParams : CWkSoapRequest
	{
		protected CWkXml m_aXml_sObjInstanceId;
		protected CWkXml m_aXml_nFuncId;
		protected CWkXml m_aXml_arrParams;
		
		public CWkSoapRequest_CallFunctionWithParams() :
			base(
			    // C# schreibt mir den infolge des Message-Contracts geschriegten COntent vor, in dem die Methode in Rep-Parameter gekapselt wird
				"<CallFunctionWithParams xmlns=\"http://tempuri.org/\">"+
				"<sObjInstanceId></sObjInstanceId>"+
				"<nFuncId></nFuncId>"+
				"<nFuncIdSpecified>true</nFuncIdSpecified>"+
				"<arrParams></arrParams>"+
				"</CallFunctionWithParams>")
		{
			m_aXml_sObjInstanceId = XmlFunc.GetSubTag("sObjInstanceId", true);
			m_aXml_nFuncId = XmlFunc.GetSubTag("nFuncId", true);
			m_aXml_arrParams = XmlFunc.GetSubTag("arrParams", true);
		}

		public void SetParameters(string sObjInstanceId, int nFuncId, object[] arrParams)
		{
			m_aXml_sObjInstanceId.SetValue(sObjInstanceId);
			m_aXml_nFuncId.SetValue(nFuncId);
			// Clearing first stops values of an earlier call from remaining in the array.
			m_aXml_arrParams.RemoveAll();
			string sParams = "";
			foreach (object aParam in arrParams)
			{
				string sType = "";
				// Types are matched exactly: only int, string, bool, double and DateTime are
				// accepted. Any other type, such as long or short, throws, and a null entry fails
				// at GetType.
				if(aParam.GetType() == typeof(int))
				{
					sType = "xsd:int";
				}
				else
					if ( aParam.GetType() == typeof(string) )
				{
					sType = "xsd:string";
				}
				else
					if ( aParam.GetType() == typeof(bool) )
				{
					sType = "xsd:boolean";
				}
				else
					if ( aParam.GetType() == typeof(double) )
				{
					sType = "xsd:double";
				}
				else
					if ( aParam.GetType() == typeof(System.DateTime) )
				{
					sType = "xsd:dateTime";
				}
				else
				{
					throw new Exception("Unbekannter Datentyp: "+ aParam.GetType().ToString());
				}
				sParams += "<anyType xsi:type=\""+sType+"\" xmlns=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\"></anyType>";
			}
			m_aXml_arrParams.LoadXmlString(sParams);
			int i = 0;
			// Children are matched to arrParams by position; for example, {7, "a", true} fills
			// xsd:int with "7", xsd:string with "a" and xsd:boolean with "true".
			for(CWkXml aParam = m_aXml_arrParams.GetFirstChild(); aParam != null; aParam = aParam.GetNextTag())
			{
				aParam.SetValue(ToXsdString(arrParams[i]));
				i++;
			}
		}

		/// <summary>
		/// Produces culture-independent text: bool as lowercase true/false, double through
		/// XmlConvert, DateTime in round-trip form that keeps its kind, and anything else through
		/// invariant Convert.ToString.
		/// </summary>
		private static string ToXsdString(object aValue)
		{
			if (aValue is bool)
				return XmlConvert.ToString((bool)aValue);
			if (aValue is double)
				return XmlConvert.ToString((double)aValue);
			if (aValue is DateTime)
				return XmlConvert.ToString((DateTime)aValue, XmlDateTimeSerializationMode.RoundtripKind);
			return Convert.ToString(aValue, CultureInfo.InvariantCulture);
		}
	}
}
