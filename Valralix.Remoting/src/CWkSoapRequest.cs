/*
 * Wraps a SOAP function element in a fixed SOAP 1.1 envelope, parses the whole text as CWkXml and
 * keeps the first child of soap:Body as XmlFunc. Each concrete request looks up its single
 * parameter element under XmlFunc once in its constructor. SetParameters then writes into that
 * element, so the value lands directly in this envelope and each call replaces the previous value.
 */
using System;
using System.Collections.Generic;
using Valralix.Mobile.Utils;

namespace Valralix.Remoting
{
    /// <summary>
    /// Erzeugung des SOAP-Requests. Funktionen setzen die Werte in das bestehende Xml-Objekt.
    /// </summary>
    public class CWkSoapRequest : CWkXml
    {
        public CWkXml XmlFunc { get; private set; }
        public CWkSoapRequest(String sFunktionXml) : base(
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" 
            + sFunktionXml +"</soap:Body></soap:Envelope>"
            ) 
        {
            // The body holds only what sFunktionXml contains, so an empty argument leaves no child
            // element and the constructor throws KeyNotFoundException. Its message names the
            // placeholder "SoapFunction" rather than a real tag.
            XmlFunc = GetSubTag("soap:Body", true).GetFirstChild();
            if (XmlFunc == null)
                throw new KeyNotFoundException(String.Format("Xml-Tag <{0}> wurde nicht gefunden", "SoapFunction"));
        }
    }
    #region Konkrete SOAP-Requests (WS-Methode) für CWk.
    /// <summary>
    /// SOAP-Funktion "RegisterClient".
    /// Muss vor dem Ausführen mit den Parametern versorgt warden.
    /// </summary>
    public class CWkSoapRequest_RegisterClient : CWkSoapRequest
    {
        public CWkSoapRequest_RegisterClient() : base("<RegisterClient xmlns=\"http://tempuri.org/\"><sRegistrationData></sRegistrationData></RegisterClient>")
        {
            // Found with the same GetSubTag call used for soap:Body; the reference is kept so
            // SetParameters need not search again.
            m_aXml_sRegistrationData = XmlFunc.GetSubTag("sRegistrationData", true);
        }
        protected CWkXml m_aXml_sRegistrationData;
        public void SetParameters(String sRegistrationData)
        {
            m_aXml_sRegistrationData.SetValue(sRegistrationData);
        }
    }
    /// <summary>
    /// SOAP-Funktion "Create".
    /// Muss vor dem Ausführen mit den Parametern versorgt warden.
    /// </summary>
    public class CWkSoapRequest_Create : CWkSoapRequest
    {
        public CWkSoapRequest_Create() : base("<Create xmlns=\"http://tempuri.org/\"><sObjInstanceId></sObjInstanceId></Create>")
        {
            // Create and Delete differ only in the function element name; both carry one
            // sObjInstanceId.
            m_aXml_sObjInstanceId = XmlFunc.GetSubTag("sObjInstanceId", true);
        }
        protected CWkXml m_aXml_sObjInstanceId;
        public void SetParameters(String sObjInstanceId)
        {
            m_aXml_sObjInstanceId.SetValue(sObjInstanceId);
        }
    }
    /// <summary>
    /// SOAP-Funktion "Delete".
    /// Muss vor dem Ausführen mit den Parametern versorgt warden.
    /// </summary>
    public class CWkSoapRequest_Delete : CWkSoapRequest
    {
        public CWkSoapRequest_Delete() : base("<Delete xmlns=\"http://tempuri.org/\"><sObjInstanceId></sObjInstanceId></Delete>")
        {
            m_aXml_sObjInstanceId = XmlFunc.GetSubTag("sObjInstanceId", true);
        }
        protected CWkXml m_aXml_sObjInstanceId;
        public void SetParameters(String sObjInstanceId)
        {
            m_aXml_sObjInstanceId.SetValue(sObjInstanceId);
        }
    }
    #endregion
}
