using System;
using System.IO;
using System.Xml;

namespace Valralix.Mobile.Utils
{
	/// <summary>Klasse für das Arbeiten mit der Xml-Datei.</summary>
	public partial class CWkXml
	{
		/// <summary>Der Node WKOS</summary>
		private XmlNode m_aNode;
		/// <summary>Der Parent Node da WKOS</summary>
		private CWkXml m_aParent;
		//--------------------------------------------------------------------------
		/// <summary>Konstruktor. Erzeugt ein leeres Xml-Struktur.</summary>
		public CWkXml() { Initialize(""); }
		//--------------------------------------------------------------------------
		/// <summary>Konstruktor.</summary>
		/// <param name="sXml">Der Xml-String für die Kontruktion der Xml-Struktur.</param>
		public CWkXml(string sXml) { Initialize(sXml); }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion initialisiert die Xml-Struktur.</summary>
		/// <param name="sXml">Der Xml-String für die Kontruktion der Xml-Struktur.</param>
		private void Initialize(string sXml)
		{
			XmlDocument aDocument = new XmlDocument();
			if(sXml != "")
			{
				aDocument.LoadXml(sXml);
				XmlNode aNode = aDocument.FirstChild;
				while(!(aNode is XmlElement)) aNode = aNode.NextSibling;
				m_aNode = (XmlElement)aNode;
			}
			else
			{
				//Die Neuen Xml-Struktur wird anfgebaut.
				XmlDeclaration aXmlDecl = aDocument.CreateXmlDeclaration("1.0", null, null);
				aDocument.AppendChild(aXmlDecl);
				m_aNode = aDocument.CreateElement("Root");
				aDocument.AppendChild(m_aNode);
				m_aNode.InnerText = "";
			}
			m_aParent = null;
		}
		//--------------------------------------------------------------------------
		/// <summary>Konstruktor für den Idendifikationsobject innerhalb der Xml-Struktur.</summary>
		/// <param name="aElem">Die Identifikationsobject.</param>
		private CWkXml(CWkXml aParent, XmlElement aElem)
		{ m_aNode = aElem; m_aParent = aParent; }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den Identifikationobject des Parent-Nodes.</summary>
		/// <returns>Der Identifikationobject von den Parent zurück.</returns>
		public CWkXml GetParent() { return m_aParent; }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den Xml-String, der die gespeicherte Xml-Struktur beinhaltet.</summary>
		/// <returns>Die serialisierte Xml-Struktur.</returns>
		public string SaveXmlString()
		{
			if(m_aParent == null) return m_aNode.OwnerDocument.OuterXml;
			return m_aNode.InnerXml;
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion aktualisiert die Xml-Struktur mit dem eigepassten Xml-String ohne valifizierung der Syntax.</summary>
		/// <param name="sXml">Der neue Xml-String für die Aktualisierung.</param>
		public void LoadXmlString(string sXml)
		{ if(m_aParent == null) Initialize(sXml); else m_aNode.InnerXml = sXml; }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liesst die Xml-Struktur aus der Datei.</summary>
		/// <param name="sFileName">Der Path und der Name der Datei.</param>
		/// <returns>Die neugelesene Xml-Struktur aus der Datei.</returns>
		public static CWkXml LoadXmlFile(string sFileName)
		{
			string sXml = "";
			try
			{
				try
				{
					using(FileStream aFs = File.Open(sFileName, FileMode.Open, FileAccess.Read))
					{
						using(StreamReader aReader = new StreamReader(aFs))
						{
							string sLine;
							while((sLine = aReader.ReadLine()) != null)
							{
								if(sXml != "") sXml += "\r\n";
								sXml += sLine;
							}
						}
					}
				}
				catch(DirectoryNotFoundException) {} //Wenn wir die Datei im Folderstruktur nicht finden können wir uns ignorieren
				catch(FileNotFoundException) {} //Wenn wir die Datei im Folderstruktur nicht finden können wir uns ignorieren
				return new CWkXml(sXml);
			}
			catch (Exception e) { throw new Exception("Das Laden der Xml-Struktur aus der Datei ist fehlgeschlagen. Datei:" +
				sFileName, e); }
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion schreibt die Xml-Struktur in die Datei.</summary>
		/// <param name="sFileName">Der Path und der Name der Datei.</param>
		public void SaveXmlFile(string sFileName)
		{
			try
			{
				using(FileStream aFs = File.Open(sFileName, FileMode.Create, FileAccess.Write))
				{
					using(StreamWriter aWriter = new StreamWriter(aFs))
						aWriter.Write(SaveXmlString());
				}
			}
			catch (Exception e) { throw new Exception("Das Speichern der Xml-Struktur in die Datei ist fehlgeschlagen. Datei:" +
				sFileName, e); }
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion löscht alle Attribute und childNode.</summary>
		public void RemoveAll() { m_aNode.RemoveAll(); }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion setzt das Attribut.</summary>
		/// <param name="sName">Der Name des Attributs.</param>
		/// <param name="sValue">Der Wert des Attributs.</param>
		public void SetAttribute(string sName, string sValue)
		{}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den ersten subtag innerhalb des aktuellen Nodes zurück.</summary>
		/// <returns>Der Identifikationobject von den SubNode 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktellen Node fortzusetzen. Falls der aktuelle Node keine weitere subtag hat, wird 'NULL' zurückgeliefert.</returns>
		public CWkXml GetFirstChild()
		{
			for(XmlNode aNode = m_aNode.FirstChild; aNode != null; aNode = aNode.NextSibling)
			{
				if(aNode is XmlElement)
				return new CWkXml(this, (XmlElement)aNode);
			}
			return null;
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert das nächsten subtag innerhalb des aktuellen Nodes zurück.</summary>
		/// <returns>Der Identifikationobject von den nächsten SubNode 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktuellen Node fortzusetzen. Falls der aktuelle Node keine weitere Subtag hat,wird 'NULL' zurückgeliefert.</returns>
		public CWkXml GetNextTag()
		{ 
			for(XmlNode aNode = m_aNode.NextSibling ; aNode != null; aNode = aNode.NextSibling)
			{
				if(aNode is XmlElement)
					return new CWkXml(m_aParent, (XmlElement)aNode);
			}
			return null;
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den Name aktuellen Node zurück.</summary>
		/// <returns>Name des Nodes.</returns>
		public string GetName() { return m_aNode.Name; }
		//--------------------------------------------------------------------------	
		/// <summary>Returns the inner text of the current node.</summary>
		public string GetValueString() { return m_aNode.InnerText; }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den interen Text des aktuellen Node als eine 'int32' Variable zurück.</summary>
		/// <returns>Der interne Text des aktuellen Note als eine INT32-Variable.</returns>
		public int GetValueInt32()
		{
			try { return Convert.ToInt32(GetValueString()); }
			catch(Exception e) { throw new ArgumentException(string.Format("Xml-Tag <{0}> Wert hat einen ungültigen Wert.",
				m_aNode.Name), e); }
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den interen Text des aktuellen Node als eine 'uint32' Variable zurück.</summary>
		/// <returns>Der interne Text des aktuellen Node als eine UINT32-Variable.</returns>
		public uint GetValueUInt32()
		{
			try { return (uint)Convert.ToInt32(GetValueString()); }
			catch(Exception e) { throw new ArgumentException(string.Format("Xml-Tag <{0}> Wert hat einen ungültigen Wert.",
				m_aNode.Name), e); }
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den interen Text des aktuellen Node als eine 'int64' Variable zurück.</summary>
		/// <returns>Der interne Text des aktuellen Node als eine INT64-Variable.</returns>
		public long GetValueInt64()
		{
			try { return Convert.ToInt64(GetValueString()); }
			catch(Exception e) { throw new ArgumentException(string.Format("Xml-Tag <{0}> Wert hat einen ungültigen Wert.",
				m_aNode.Name), e); }
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den interen Text des aktuellen Node als eine 'uint64' Variable zurück.</summary>
		/// <returns>Der interne Text des aktuellen Node als eine UINT64-Variable.</returns>
		public ulong GetValueUInt64()
        {
			try { return (ulong)Convert.ToInt64(GetValueString()); }
			catch(Exception e) { throw new ArgumentException(string.Format("Xml-Tag <{0}> Wert hat einen ungültigen Wert.",
				m_aNode.Name), e); }
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den interen Text des aktuellen Node als eine 'bool' Variable zurück.</summary>
		/// <returns>Der interne Text des aktuellen Node als eine BOOL-Variable.</returns>
		public bool GetValueBool()
		{
			try
			{
				string sValue = GetValueString().ToLower().Trim();
				return (sValue == "true" ? 1 : sValue == "false" ? 0 : Convert.ToInt32(GetValueString()) == 0 ? 0 : 1) != 0;
			}
			catch(Exception e) { throw new ArgumentException(string.Format("Xml-Tag <{0}> Wert hat einen ungültigen Wert.",
				m_aNode.Name), e); }
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion setzt das Value im aktuellen Node.</summary>
		/// <param name="sValue">Der neue Value mit einem string.</returns>
		public void SetValue(string sValue) { m_aNode.InnerText = sValue; }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion setzt das Value im aktuellen Node.</summary>
		/// <param name="nValue">Der neue Value mit einem int32.</returns>
		public void SetValue(int nValue) { m_aNode.InnerText = Convert.ToString(nValue); }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion setzt das Value im aktuellen Node.</summary>
		/// <param name="nValue">Der neue Value mit einem uint32.</returns>
		public void SetValue(uint nValue) { m_aNode.InnerText = Convert.ToString((int)nValue); }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion setzt das Value im aktuellen Node.</summary>
		/// <param name="nValue">Der neue Value mit einem int64.</returns>
		public void SetValue(long nValue) { m_aNode.InnerText = Convert.ToString(nValue); }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion setzt das Value im aktuellen Node.</summary>
		/// <param name="nValue">Der neue Value mit einem ulong.</returns>
		public void SetValue(ulong nValue) { m_aNode.InnerText = Convert.ToString((long)nValue); }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion setzt das Value im aktuellen Node.</summary>
		/// <param name="bValue">Der neue Value mit einem bool.</returns>
		public void SetValue(bool bValue) { m_aNode.InnerText = Convert.ToString(bValue ? 1 : 0); }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion fügt einen neuen Subtag in den Node ohne inteneren Text.</summary>
		/// <param name="sName">Der Name des Nodes.</param>
		/// <returns>Der Identifikationobject von den neue SubTag 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktuellen Node fortzusetzen.</returns>
		public CWkXml AddSubTag(string sName)
		{
			XmlDocument aDocument = m_aNode.OwnerDocument;
			CWkXml aNewNode = new CWkXml(this, aDocument.CreateElement(sName)); aNewNode.m_aNode.InnerText = "";
			m_aNode.AppendChild(aNewNode.m_aNode);
			return aNewNode;
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion fügt einen neuen Subtag in den Node im Stringformat.</summary>
		/// <param name="sName">Der Name des Nodes.</param>
		/// <param name="sValue">Der interne Text des Nodes.</param>
		/// <returns>Der Identifikationobject von den neue SubTag 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktuellen Node fortzusetzen.</returns>
		public CWkXml AddSubTag(string sName, string sValue) { CWkXml aNewNode = AddSubTag(sName); aNewNode.SetValue(sValue); return aNewNode; }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion fügt einen neuen Subtag in den Node im int32-Format.</summary>
		/// <param name="sName">Der Name des Nodes.</param>
		/// <param name="sValue">Der interne Text des Nodes.</param>
		/// <returns>Der Identifikationobject von den neue SubTag 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktuellen Node fortzusetzen.</returns>
		public CWkXml AddSubTag(string sName, int nValue) { CWkXml aNewNode = AddSubTag(sName); aNewNode.SetValue(nValue); return aNewNode; }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion fügt einen neuen Subtag in den Node im uint32-Format.</summary>
		/// <param name="sName">Der Name des Nodes.</param>
		/// <param name="sValue">Der interne Text des Nodes.</param>
		/// <returns>Der Identifikationobject von den neue SubTag 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktuellen Node fortzusetzen.</returns>
		public CWkXml AddSubTag(string sName, uint nValue) { CWkXml aNewNode = AddSubTag(sName); aNewNode.SetValue(nValue); return aNewNode; }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion fügt einen neuen Subtag in den Node im int64-Format.</summary>
		/// <param name="sName">Der Name des Nodes.</param>
		/// <param name="sValue">Der interne Text des Nodes.</param>
		/// <returns>Der Identifikationobject von den neue SubTag 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktuellen Node fortzusetzen.</returns>
		public CWkXml AddSubTag(string sName, long nValue) { CWkXml aNewNode = AddSubTag(sName); aNewNode.SetValue(nValue);return aNewNode; }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion fügt einen neuen Subtag in den Node im uint64-Format.</summary>
		/// <param name="sName">Der Name des Nodes.</param>
		/// <param name="sValue">Der interne Text des Nodes.</param>
		/// <returns>Der Identifikationobject von den neue SubTag 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktuellen Node fortzusetzen.</returns>
		public CWkXml AddSubTag(string sName, ulong nValue) { CWkXml aNewNode = AddSubTag(sName); aNewNode.SetValue(nValue);return aNewNode; }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion fügt einen neuen Subtag in den Node im bool-Format.</summary>
		/// <param name="sName">Der Name des Nodes.</param>
		/// <param name="sValue">Der interne Text des Nodes.</param>
		/// <returns>Der Identifikationobject von den neue SubTag 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktuellen Node fortzusetzen.</returns>
		public CWkXml AddSubTag(string sName, bool bValue) { CWkXml aNewNode = AddSubTag(sName); aNewNode.SetValue(bValue);return aNewNode; }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den ersten Subtag innerhalb des aktuellen Nodes, der eine vordefinierten Namen hat an.</summary>
		/// <param name="sName">Der Name des gefragten Subnodes.</param>
		/// <param name="sValue">Der interne Text des Subnodes.)</param>
		/// <param name="bMustExist"></param>
		/// <returns>Der Identifikationobject von den SubTag mit dem gewünschten Namen 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktuellen Node fortzusetzen. Falls der aktuelle Node keine Subtag mit dem gewünschten Namen hat, wird 'NULL' zurückgeliefert.</returns>
		public CWkXml GetSubTag(string sName, out string sValue, bool bMustExist)
		{
			CWkXml aNode = GetSubTag(sName, bMustExist);
			if(aNode == null) { sValue = ""; return null; }
			sValue = aNode.m_aNode.InnerText;
			return aNode;
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den ersten Subtag innerhalb des aktuellen Nodes, der einen vordefinierten Namen hat an.</summary>
		/// <param name="sName">Der Name des gefragten Subnodes.</param>
		/// <param name="bMustExist"></param>
		/// <returns>Der Identifikationobject von den SubTag mit dem gewünschten Namen 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktuellen Node fortzusetzen. Falls der aktuelle Node keine Subtag mit dem gewünschten Namen hat, wird 'NULL' zurückgeliefert.</returns>
		public CWkXml GetSubTag(string sName, bool bMustExist)
		{
			XmlNodeList aNodeList = ((XmlElement)m_aNode).GetElementsByTagName(sName);
			XmlElement aFound = null;
			foreach(XmlNode aItem in aNodeList)
				if(aItem.ParentNode == m_aNode) { aFound = (XmlElement)aItem; break; }
			if(aFound == null)
			{
				if(bMustExist)
                    throw new System.Collections.Generic.KeyNotFoundException(string.Format("Xml-Tag <{0}> wurde nicht gefunden", sName));
				return null;
			}
			return new CWkXml(this, aFound);
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den ersten Subtag innerhalb des aktuellen Nodes mit einem vordefinierten Namen für den Utf8-String.</summary>
		/// <param name="sName">Der Name des gefragten Subnodes.</param>
		/// <returns>Der Identifikationobject von den SubTag mit dem gewünschten Namen 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktuellen Node fortzusetzen. Falls der aktuelle Node keine Subtag mit dem gewünschten Namen hat, wird 'NULL' zurückgeliefert.</returns>
		public CWkXml GetSubTag(string sName) { return GetSubTag(sName, false); }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den ersten Subtag innerhalb des aktuellen Nodes mit einem vordefinierten Namen für den int32-Wert.</summary>
		/// <param name="sName">Der Name des gefragten Subnodes.</param>
		/// <param name="nValue">Der interne Text des Subnodes.</param>
		/// <param name="bMustExist"></param>
		/// <returns>Der Identifikationobject von den SubTag mit dem gewünschten Namen 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktuellen Node fortzusetzen. Falls der aktuelle Node keine Subtag mit dem gewünschten Namen hat, wird 'NULL' zurückgeliefert.</returns>
		public CWkXml GetSubTag(string sName, out int nValue, bool bMustExist)
		{
			string sValue; CWkXml aNode = GetSubTag(sName, out sValue, bMustExist);
			try { nValue = Convert.ToInt32(sValue); }
			catch(Exception e)
			{
				if(bMustExist) throw new ArgumentException(string.Format("Xml-Tag <{0}> Wert hat einen ungültigen Wert: {1}",
					sName, sValue), e);
				nValue = 0;
			}
			return aNode;
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den ersten Subtag innerhalb des aktuellen Nodes mit einem vordefinierten Namen für den uint32-Wert.</summary>
		/// <param name="sName">Der Name des gefragten Subnodes.</param>
		/// <param name="nValue">Der interne Text des Subnodes.)</param>
		/// <param name="bMustExist"></param>
		/// <returns>Der Identifikationobject von den SubTag mit dem gewünschten Namen 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktuellen Node fortzusetzen. Falls der aktuelle Node keine Subtag mit dem gewünschten Namen hat, wird 'NULL' zurückgeliefert.</returns>
		public CWkXml GetSubTag(string sName, out uint nValue, bool bMustExist)
		{ int nTmp; CWkXml aNode = GetSubTag(sName, out nTmp, bMustExist); nValue = (uint)nTmp; return aNode; }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den ersten Subtag innerhalb des aktuellen Nodes mit einem vordefinierten Namen für den int64-Wert.</summary>
		/// <param name="sName">Der Name des gefragten Subnodes.</param>
		/// <param name="nValue">Der interne Text des Subnodes.</param>
		/// <param name="bMustExist"></param>
		/// <returns>Der Identifikationobject von den SubTag mit dem gewünschten Namen 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktuellen Node fortzusetzen. Falls der aktuelle Node keine Subtag mit dem gewünschten Namen hat, wird 'NULL' zurückgeliefert.</returns>
		public CWkXml GetSubTag(string sName, out long nValue, bool bMustExist)
		{
			string sValue; CWkXml aNode = GetSubTag(sName, out sValue, bMustExist);
			try { nValue = Convert.ToInt64(sValue); }
			catch(Exception e)
			{
				if(bMustExist) throw new ArgumentException(string.Format("Xml-Tag <{0}> Wert hat einen ungültigen Wert: {1}",
					sName, sValue), e);
				nValue = 0;
			}
			return aNode;
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den ersten Subtag innerhalb des aktuellen Nodes mit einem vordefinierten Namen für den uint64-Wert.</summary>
		/// <param name="sName">Der Name des gefragten Subnodes.</param>
		/// <param name="nValue">Der interne Text des Subnodes.</param>
		/// <param name="bMustExist"></param>
		/// <returns>Der Identifikationobject von den SubTag mit dem gewünschten Namen 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktuellen Node fortzusetzen. Falls der aktuelle Node keine Subtag mit dem gewünschten Namen hat, wird 'NULL' zurückgeliefert.</returns>
		public CWkXml GetSubTag(string sName, out ulong nValue, bool bMustExist)
			{ long nTmp; CWkXml aNode = GetSubTag(sName, out nTmp, bMustExist); nValue = (ulong)nTmp; return aNode; }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert den ersten Subtag innerhalb des aktuellen Nodes mit einem vordefinierten Namen für den bool-Wert.</summary>
		/// <param name="sName">Der Name des gefragten Subnodes.</param>
		/// <param name="bValue">Der interne Text des Subnodes.</param>
		/// <param name="bMustExist"></param>
		/// <returns>Der Identifikationobject von den SubTag mit dem gewünschten Namen 'GetNextTag' kann verwendet werden um die Verarbeitung der 
		/// subtags innerhalb des aktuellen Node fortzusetzen. Falls der aktuelle Node keine Subtag mit dem gewünschten Namen hat, wird 'NULL' zurückgeliefert.</returns>
		public CWkXml GetSubTag(string sName, out bool bValue, bool bMustExist)
			{ int nTmp; CWkXml aNode = GetSubTag(sName, out nTmp, bMustExist); bValue = (nTmp == 0 ? 0 : 1) != 0; return aNode; }
	}
	//--------------------------------------------------------------------------
	/// <summary>The 'ref bool' form of CWkXml.GetSubTag (C# allows no ref and out overloads side by side).</summary>
	public static class CWkXmlRefExtensions
	{
		/// <summary>As the 'out bool' form, but bValue keeps its value when the subtag is missing.</summary>
		public static CWkXml GetSubTag(this CWkXml aXml, string sName, ref bool bValue, bool bMustExist)
			{ bool bTmp; CWkXml aNode = aXml.GetSubTag(sName, out bTmp, bMustExist); if(aNode != null) bValue = bTmp; return aNode; }
	}
}
