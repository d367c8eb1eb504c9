/*
 * Parses a SOAP reply and locates its result element, or turns a SOAP fault into an exception
 * while it is being constructed. The constructor descends from first child to first child: the
 * envelope's first child is taken as Body, and Body's first child as the operation element, whose
 * name suffix decides between fault and response. GetResultValue later converts the result text to
 * the requested type.
 */
using System;
using System.Collections.Generic;

using Valralix.Mobile.Utils;

namespace Valralix.Remoting
{
	public class CWkSoapResponse : CWkXml
	{
		public CWkXml XmlResult { get; private set; }

		// Sample-SOAP-respones
		/*<s:Body>
					<ListStationsResponse xmlns="http://tempuri.org/">
					  <ListStationsResult>-1599519040</ListStationsResult>
					</ListStationsResponse>
				  </s:Body>
		*/
		public CWkSoapResponse(string sSoapMessage)
			: base(sSoapMessage)
		{
			CWkXml aSubTag = GetFirstChild();
			if (aSubTag == null)
				throw new KeyNotFoundException(string.Format ("Xml-Tag <{0}> wurde nicht gefunden", "Body"));
			
			// Wir erwarten hier als 1st-Level-tag einen Body
			aSubTag = aSubTag.GetFirstChild();
			if (aSubTag == null)
				throw new KeyNotFoundException(string.Format ("Xml-Tag <{0}> wurde nicht gefunden", "Response"));
			

			// Wir erwarten hier als 2nd-Level-tag einen Response
			if(aSubTag.GetName().EndsWith("Fault"))
			{
				string sCode;
				// The fault code and text go to CWkRemoting.GetRemoteException, which chooses the
				// exception thrown from here.
				aSubTag.GetSubTag("faultcode", out sCode, true);
				string sError;
				aSubTag.GetSubTag("faultstring", out sError, true);
				XmlResult = new CWkXml();
				throw CWkRemoting.GetRemoteException(sCode, sError);
			}
			else
				if(aSubTag.GetName().EndsWith("Response"))
			{
				XmlResult = aSubTag.GetFirstChild();
				// A Response element without children leaves XmlResult null, which is accepted
				// here and rejected only by GetResultValue. Names are matched by suffix, for
				// example GetFieldLongResponse containing GetFieldLongResult.
				if (XmlResult != null && !XmlResult.GetName().EndsWith("Result"))
					throw new KeyNotFoundException(string.Format ("Xml-Tag <{0}> wurde nicht gefunden", "Result"));
			}
			else
				throw new KeyNotFoundException(string.Format ("Xml-Tag <{0}> wurde nicht gefunden", "Response"));
		}

		public void GetResultValue<T>(out T aValue)
		{
			if(XmlResult == null)
				throw new KeyNotFoundException(string.Format ("Xml-Tag <{0}> wurde nicht gefunden", "Result"));
			
			string sValue = "";
			try
			{
				sValue = XmlResult.GetValueString();
				// Conversion uses invariant culture, so "1.5" parses as 1.5 on any device;
				// failures, including overflow, are rethrown as ArgumentException carrying the raw
				// text.
				aValue = (T)Convert.ChangeType(sValue, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception aE)
			{
				throw new ArgumentException(string.Format ("Xml-Tag <{0}> hat einen ungültigen Wert: {1}.", "Result", sValue), aE);
			}
		}
	}
}
