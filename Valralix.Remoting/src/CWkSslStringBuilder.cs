using System;
using System.Collections.Generic;
using Valralix.Mobile.Utils;

namespace Valralix.Remoting
{
    /// <summary>
    /// Die Klasse CWkSslStringBuilder dient zum Erstellen und Verändern der Zeichenfolge für die TranspAuthSSL-Eigenschaft. Siehe auch Valralix.Remoting.Connections.CWkRemoteObject
    /// </summary>
    public class CWkSslStringBuilder
    {
        private CWkXml m_aXml = new CWkXml();

        /// <summary>
        /// Initialisiert den CWkSslStringBuilder mittels der übergebenen Zeichenfolge.
        /// Ist die Zeichenfolge fehlerhaft (formatiert nicht im XML-Dokument-Format), dann wird eine Exception geworfen.
        /// </summary>
        /// <param name="sParams">Zeichenfolge, die initial in den CWkSslStringBuilder geladen werden soll</param>
        public void FromString(string sParams)
        {
            m_aXml.LoadXmlString(sParams);
        }

        /// <summary>
        /// Gibt einen XML-Dokument-Formatierten String zurück, so wie er dann auch der TranspAuthSSL-Eigenschaft zugewiesen werden kann. Siehe auch Valralix.Remoting.Connections.CWkRemoteObject
        /// </summary>
        /// <returns>XML-Dokument-Formatierte Zeichenfolge im UTF-8 Format</returns>
        public override string ToString()
        {
            return m_aXml.SaveXmlString();
        }

        /// <summary>
        /// Returns the existing "Android" element or creates it once, so the setters never add a
        /// second "Android" element beside one loaded by FromString.
        /// </summary>
        private CWkXml CreateAndroidTag()
        {
            CWkXml refAndroid = m_aXml.GetSubTag("Android", false);
            if (refAndroid == null)
                refAndroid = m_aXml.AddSubTag("Android");

            return refAndroid;
        }

        /// <summary>
        /// Gibt die Namen von den Schlüssel-Typen zurück, implementiert für Android.    Siehe auch: Java.Security.KeyStore#keyManagersForSSLSupportedKeyTypes()
        /// Kann als Standard eine Auflistung folgender Typen: {"RSA", "DSA"}
        /// </summary>
        /// <returns>Gibt die Namen der Schlüsselnamen zurück.</returns>
        public string[] GetAndroidKeyTypes()
        {
            // Starts empty so that both a missing "KeyTypes" element and one with no children end
            // in the default list below.
            string[] arrKeyTypes = new string[0];

            CWkXml refAndroid = m_aXml.GetSubTag("Android", false);
            if (refAndroid != null)
            {
                CWkXml refKeyTypes = refAndroid.GetSubTag("KeyTypes", false);

                if (refKeyTypes != null)
                {
                    List<string> arrKeyTypesS = new List<string>();

                    for (CWkXml refKeyType = refKeyTypes.GetFirstChild(); refKeyType != null; refKeyType = refKeyType.GetNextTag())
                    {
                        // Each key type is stored as the name of a child element, not as a value,
                        // so "RSA" is read back from an element named RSA.
                        arrKeyTypesS.Add(refKeyType.GetName());
                    }

                    arrKeyTypes = arrKeyTypesS.ToArray();
                }
            }


            // An empty list is never returned: an absent or empty "KeyTypes" element yields
            // {"RSA", "DSA"}, the same default the setter writes.
            if (arrKeyTypes.Length == 0)
            {
                arrKeyTypes = new string[] { "RSA", "DSA" };
            }

            return (arrKeyTypes);
        }

        /// <summary>
        /// Setzt die Namen der Schlüssel-Typen, implementiert für Android.    Siehe auch: Java.Security.KeyStore#keyManagersForSSLSupportedKeyTypes()
        /// Als Standard wird eine Auflistung folgender Typen gesetzt: {"RSA", "DSA"}
        /// </summary>
        /// <param name="aKeyTypes">Die Namen der Schlüsseltypen: RSA, DSA, usw...</param>
        public void SetAndroidKeyTypes(string[] aKeyTypes)
        {
            // Null or an empty array is replaced by {"RSA", "DSA"}, so the stored list is never
            // empty.
            string[] arrKeyTypes = (aKeyTypes == null || aKeyTypes.Length == 0) ? new string[] { "RSA", "DSA" } : aKeyTypes;

            CWkXml refAndroid = CreateAndroidTag();
            CWkXml refKeyTypes = refAndroid.GetSubTag("KeyTypes", false);
            if (refKeyTypes == null)
                refKeyTypes = refAndroid.AddSubTag("KeyTypes");
            // Old children are cleared first so that a second call replaces the list instead of
            // appending to it.
            refKeyTypes.RemoveAll();

            foreach (string sKeyType in arrKeyTypes)
            {
                // Each name becomes an element name, so it has to be a valid XML element name or
                // adding the tag may fail.
                refKeyTypes.AddSubTag(sKeyType);
            }
        }

        /// <summary>
        /// Gibt die PrivateKeyStoreType zurück, implementiert für Android.    Siehe auch: Java.Security.KeyStore
        /// Kann als Standard: "" (nicht definiert) zurückgegeben werden. Für wechselseitige Authentifizierung kann als Standard: "PKCS12" angegeben werden
        /// </summary>
        /// <returns>Gibt den Namen des PrivateKeyStoreType zurück.</returns>
        public string GetAndroidPrivateKeyStoreType()
        {
            string sPrivateKeyStoreType;
            CWkXml refAndroid = m_aXml.GetSubTag("Android", false);

            // With no "Android" element the result is "" (no key store, so no client certificate);
            // the out value otherwise comes from GetSubTag even when the tag is absent.
            if (refAndroid != null)
                refAndroid.GetSubTag("PrivateKeyStoreType", out sPrivateKeyStoreType, false);
            else
                sPrivateKeyStoreType = "";

            return (sPrivateKeyStoreType);
        }

        /// <summary>
        /// Setzt die PrivateKeyStoreType, implementiert für Android.    Siehe auch: Java.Security.KeyStore
        /// Kann als Standard: "" (nicht definiert) gesetzt werden. Für wechselseitige Authentifizierung kann als Standard: "PKCS12" angegeben werden
        /// </summary>
        /// <param name="sPrivateKeyStoreType">Der Name des anzugebenden PrivateKeyStoreType.</param>
        public void SetAndroidPrivateKeyStoreType(string sPrivateKeyStoreType)
        {
            CWkXml refAndroid = CreateAndroidTag();
            CWkXml refPrivateKeyStoreType = refAndroid.GetSubTag("PrivateKeyStoreType", false);
            if (refPrivateKeyStoreType == null)
                refPrivateKeyStoreType = refAndroid.AddSubTag("PrivateKeyStoreType");
            refPrivateKeyStoreType.SetValue(sPrivateKeyStoreType);
        }

        /// <summary>
        /// Gibt den Namen des PrivateCertFactoryType zurück, implementiert für Android.    Context.KeyChain.AliasCallback.Alias
        /// Kann als Standard: (instance) "X.509" zurückgegeben werden.
        /// </summary>
        /// <returns>Gibt den Namen des PrivateCertFactoryType zurück.</returns>
        public string GetAndroidPrivateCertFactoryType()
        {
            string sPrivateCertFactoryType;
            CWkXml refAndroid = m_aXml.GetSubTag("Android", false);

            // The "X.509" default applies only when the whole "Android" element is missing; a
            // missing child tag leaves the value to GetSubTag's out parameter.
            if (refAndroid != null)
                refAndroid.GetSubTag("PrivateCertFactoryType", out sPrivateCertFactoryType, false);
            else
                sPrivateCertFactoryType = "X.509";

            return (sPrivateCertFactoryType);
        }

        /// <summary>
        /// Setzt die PrivateCertFactoryType, implementiert für Android. Context.KeyChain.AliasCallback.Alias
        /// Wenn Standard-Wert, dann kann dieser gesetzt werden zu: (instance) "X.509"
        /// </summary>
        /// <param name="sPrivateCertFactoryType">Der Name des anzugebenden PrivateCertFactoryType.</param>
        public void SetAndroidPrivateCertFactoryType(string sPrivateCertFactoryType)
        {
            // Null or empty is stored as "X.509", matching the getter's default.
            if (string.IsNullOrEmpty(sPrivateCertFactoryType)) sPrivateCertFactoryType = "X.509";

            CWkXml refAndroid = CreateAndroidTag();
            CWkXml refPrivateCertFactoryType = refAndroid.GetSubTag("PrivateCertFactoryType", false);
            if (refPrivateCertFactoryType == null)
                refPrivateCertFactoryType = refAndroid.AddSubTag("PrivateCertFactoryType");
            refPrivateCertFactoryType.SetValue(sPrivateCertFactoryType);
        }

        /// <summary>
        /// Gibt den Namen des protocol zurück, implementiert für Android.
        /// Kann als Standard: "TLS" zurückgegeben werden.
        /// </summary>
        /// <returns>Gibt den Namen des protocols zurück.</returns>
        public string GetAndroidProtocolName()
        {
            string sProtocolName;
            CWkXml refAndroid = m_aXml.GetSubTag("Android", false);

            // "TLS" is returned only when there is no "Android" element at all.
            if (refAndroid != null)
                refAndroid.GetSubTag("ProtocolName", out sProtocolName, false);
            else
                sProtocolName = "TLS";

            return (sProtocolName);
        }

        /// <summary>
        /// Setzt den Namen des protocols, implementiert für Android.
        /// Wenn Standard-Wert, dann kann dieser gesetzt werden zu: "TLS"
        /// </summary>
        /// <param name="sProtocolName">Der Name des anzugebenden protocols.</param>
        public void SetAndroidProtocolName(string sProtocolName)
        {
            // Null or empty is stored as "TLS", because SSLContext.GetInstance needs a protocol
            // name.
            if (string.IsNullOrEmpty(sProtocolName)) sProtocolName = "TLS";

            CWkXml refAndroid = CreateAndroidTag();
            CWkXml refProtocolName = refAndroid.GetSubTag("ProtocolName", false);
            if (refProtocolName == null)
                refProtocolName = refAndroid.AddSubTag("ProtocolName");
            refProtocolName.SetValue(sProtocolName);
        }

        /// <summary>
        /// Gibt den Alias zurück, implementiert für Android.
        /// Kann als Standard: "" (nicht definiert) zurückgegeben werden. Für wechselseitige Authentifizierung kann als Standard: "the private key alias" angegeben werden
        /// </summary>
        /// <returns>Gibt den the private key alias zurück.</returns>
        public string GetAndroidAlias()
        {
            // Starts as "" so a missing "Android" element yields no alias, which makes the
            // connection ask the user to pick a certificate.
            string sAlias = "";
            CWkXml refAndroid = m_aXml.GetSubTag("Android", false);

            if (refAndroid != null)
                refAndroid.GetSubTag("Alias", out sAlias, false);

            return (sAlias);
        }

        /// <summary>
        /// Setzt den Alias, implementiert für Android.
        /// Kann als Standard: "" (nicht definiert) gesetzt werden. Für wechselseitige Authentifizierung kann als Standard: "the private key alias" angegeben werden
        /// </summary>
        /// <param name="sAlias">Der Alias der anzugeben ist</param>
        public void SetAndroidAlias(string sAlias)
        {
            CWkXml refAndroid = CreateAndroidTag();
            CWkXml refAlias = refAndroid.GetSubTag("Alias", false);
            if (refAlias == null)
                refAlias = refAndroid.AddSubTag("Alias");
            refAlias.SetValue(sAlias);
        }
    }
}
