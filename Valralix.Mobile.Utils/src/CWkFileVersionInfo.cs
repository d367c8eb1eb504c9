using System;
using System.IO;
using System.Collections.Generic;

namespace Valralix.Mobile.Utils
{
	/// <summary>Die Klasse beschreibt die Versions-Informationen einer Datei.</summary>
	public class CWkFileVersionInfo
	{
		//--------------------------------------------------------------------------
		/// <summary>Die Eigenschaft liefert den relativen Path der Datei inklusive ihres Namens zurück.</summary>
		private string m_sFilePath;
		/// <summary>Die Eigenschaft liefert den relativen Path der Datei inklusive ihres Namens zurück.</summary>
		public string FilePath { get { return m_sFilePath; } set{ m_sFilePath = value.ToLower().Trim().Replace('\\', '/'); } }
		//--------------------------------------------------------------------------
		/// <summary>Die Eigenschaft liefert die Dateigröße zurück.</summary>
		public ulong m_nSize;
		/// <summary>Die Eigenschaft liefert die Last-Modifivation-DateTime der Datei zurück.</summary>
		public string m_sSignature;
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion initialisiert default das Versions-Info.</summary>
		public void Reset() { FilePath = ""; m_nSize = 0; m_sSignature = ""; }
		//--------------------------------------------------------------------------
		public bool EqualTo(CWkFileVersionInfo aFileInfo)
			{ return (FilePath == aFileInfo.FilePath && m_sSignature == aFileInfo.m_sSignature && m_nSize == aFileInfo.m_nSize); }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion lädt die Versions-Informationen aus der Xml-Struktur.</summary>
		/// <param name="aXml">Die Xml-Struktur.</param>
		public void ReadFromXml(CWkXml aXml)
		{
			Reset();
			// Assigning through FilePath normalizes the path, e.g. " Bin\App.DLL" becomes
			// "bin/app.dll", so comparisons ignore case and separator style.
			string sFilePath; aXml.GetSubTag("Name", out sFilePath, true); FilePath = sFilePath;
			aXml.GetSubTag("Length", out m_nSize, true);
			aXml.GetSubTag("Signature", out m_sSignature, false);
			// A missing signature becomes the current time as yyyyMMddHHmmss followed by the tick
			// count, so this entry will practically never equal a stored one and GetChanged
			// reports it as changed.
			if(string.IsNullOrEmpty(m_sSignature))
				m_sSignature = DateTime.Now.ToString("yyyyMMddHHmmss") + System.Environment.TickCount.ToString();
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion schereibt die Versions-Informationen in die Xml-Struktur.</summary>
		/// <param name="aXml">Die Xml-Struktur.</param>
		public void AppendToXml(CWkXml aXml)
		{
			// aXml now refers to the new File tag, so Name, Length and Signature become its
			// children; the caller's reference is unchanged.
			aXml = aXml.AddSubTag("File"); aXml.AddSubTag("Name", FilePath);
			aXml.AddSubTag("Length", m_nSize); aXml.AddSubTag("Signature", m_sSignature);
		}
		//--------------------------------------------------------------------------
		/// <summary>Der Callback zur Filterung der Dateien.</summary>
		/// <param name="aFile">Die Straktur der Dateiinformationen.</param>
		/// <returns>
		/// <br><b>TRUE</b> - die Datei wird angenommen.</br>
		/// <br><b>FALSE</b> - die Datei wird abgelehnt.</br></returns>
		public delegate bool FnAcceptFile(CWkFileVersionInfo aFile);
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert die untershiedlichen Dateien zurück.</summary>
		/// <param name="lstDestFiles">Die Liste zweiten Hierarchiestufe.</param>
		/// <param name="lstSrcFiles">Die Liste erste Hierarchiestufe.</param>
		/// <param name="fnAcceptFile">Einer Callback-Funktion, die eine Datei filter kann.</param>
		/// <returns>Die Liste von untershiedlichen Dateien.</returns>
		public static IEnumerable<CWkFileVersionInfo> GetChanged(IEnumerable<CWkFileVersionInfo> lstDestFiles,
			IEnumerable<CWkFileVersionInfo> lstSrcFiles, FnAcceptFile fnAcceptFile)
		{
			// Runs lazily on enumeration. lstDestFiles is walked again for every accepted source
			// file, so it must be re-enumerable. Files present only in lstDestFiles are never
			// returned.
			foreach(CWkFileVersionInfo aSrcFileInfo in lstSrcFiles)
			{
				if(fnAcceptFile != null && !fnAcceptFile(aSrcFileInfo)) continue;
				bool bExists = false;
				bool bChanged = false;
				foreach(CWkFileVersionInfo aDestFile in lstDestFiles)
				{
					if(aDestFile.FilePath == aSrcFileInfo.FilePath)
					{
						// Paths already match, so this compares only size and signature.
						bChanged = !aDestFile.EqualTo(aSrcFileInfo);
						bExists = true;
						// The first destination entry with the same path decides; later duplicates
						// are ignored.
						break;
					}
				}
				if(bChanged || !bExists) yield return aSrcFileInfo;
			}
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert die untershiedlichen Dateien zurück.</summary>
		/// <param name="lstDestFiles">Die Liste zweiten Hierarchiestufe.</param>
		/// <param name="lstSrcFiles">Die Liste erste Hierarchiestufe.</param>
		/// <returns>Die Liste von untershiedlichen Dateien.</returns>
		public static IEnumerable<CWkFileVersionInfo> GetChanged(IEnumerable<CWkFileVersionInfo> lstDestFiles,
			IEnumerable<CWkFileVersionInfo> lstSrcFiles) { return GetChanged(lstDestFiles, lstSrcFiles, null); }
	}
}
