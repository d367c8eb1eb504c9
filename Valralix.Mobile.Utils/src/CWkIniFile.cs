using System;
using System.IO;
using System.Collections.Generic;

namespace Valralix.Mobile.Utils
{
	/// <summary>Klasse zum Arbeiten mit der Ini-Datei.</summary>
	public class CWkIniFile
	{
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion ini die Ini-Datei mit den Defaultwerten.</summary>
		public CWkIniFile() { m_bIsCaseSensitive = false; }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion ini die Ini-Datei mit den auskonfigurierten Werten.</summary>
		/// <param name="bIsCaseSensitive">Der Modus für die Groß-/Kleinschreibung bei Section und Variable Und Wert.
		/// <br><b>TRUE</b> - es wird die Groß-/Kleinschreibung beachtet.</p>
		/// <br><b>FALSE</b> - es wird die Groß-/Kleinschreibung ignoriert.</p></param>
		public CWkIniFile(bool bIsCaseSensitive)
			{ m_bIsCaseSensitive = bIsCaseSensitive; }
		//--------------------------------------------------------------------------
		private bool m_bIsCaseSensitive;
		/// <summary>Correktur der Groß-/Kleinschreibung.</summary>
		/// <param name="sName">Der Name.</param>
		private void CorrectName(ref string sName)
		{
			if(sName == null) sName = "";
			// Null becomes "". In the default mode names are lowercased, so Save writes them
			// lowercased.
			if(!m_bIsCaseSensitive) sName = sName.ToLower();
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Menge der Ini-Sections.</summary>
		private Dictionary<string, Dictionary<string, string>>  m_mapSections = new Dictionary<string, Dictionary<string, string>>();
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion löscht alle Sections.</summary>
		public void Clear() { m_mapSections.Clear(); }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion lädt die Ini-Datei.</summary>
		/// <param name="sFileName">Der Path und Name der Datei.</param>
		public void Load(string sFileName)
		{
			// Load does not clear first: read sections merge into the current content and read
			// values overwrite existing ones. Any failure is rethrown wrapped in an Exception
			// naming the file.
			try
			{
				// A missing file is not an error and leaves the content unchanged.
				if(!File.Exists(sFileName)) return;
				//Parsen die Datei
				Dictionary<string, string> mapVariables = null;
				using(FileStream aFs = File.Open(sFileName, FileMode.Open, FileAccess.Read))
				{
					using(StreamReader aReader = new StreamReader(aFs))
					{
						string sLine;
						while((sLine = aReader.ReadLine()) != null)
						{
							string sTrLine = sLine.Trim();
							//Behandeln die Section
							if(sTrLine.StartsWith("["))
							{
								int i = sTrLine.IndexOf("]");
								// An empty header "[]" gives i == 1 and is ignored, so following
								// values stay in the previous section.
								if(i > 1)
								{
									string sSection = sTrLine.Substring(1, i - 1); CorrectName(ref sSection);
									try
									{
										mapVariables = new Dictionary<string, string>();
										// A repeated section header throws here and reuses the
										// existing dictionary, so repeated sections merge.
										m_mapSections.Add(sSection, mapVariables);
									}
									catch(ArgumentException) { mapVariables = m_mapSections[sSection]; }
								}
							}
							//Überspringen die Kommentarzeile
							else if(!sTrLine.StartsWith(";") && !sTrLine.StartsWith("#"))
							{
								//Behandeln die Wert
								int i = sLine.IndexOf("=");
								// Lines without '=' or with it at index 0 or 1 of the untrimmed
								// line are skipped.
								if(i > 1)
								{
									string sKey = sLine.Substring(0, i).Trim(); CorrectName(ref sKey);
                                    // The value is everything after the first '=' as is, spaces
                                    // and further '=' included; only the key is trimmed and
                                    // case-corrected.
                                    string sValue = sLine.Length > 2 ? sLine.Substring(i + 1) : "";
									try
									{
										if(mapVariables == null)
										{
											mapVariables = new Dictionary<string, string>();
											// Values before any section header go into the section
											// with the empty name, which a null or "" section
											// addresses in GetValue and SetValue.
											m_mapSections.Add("", mapVariables);
										}
										mapVariables.Add(sKey, sValue);
									}
									catch(ArgumentException)
									{
										// For a repeated key the last occurrence wins.
										mapVariables[sKey] = sValue;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception e) { throw new Exception(string.Format("Fehler beim Lesen Ini-Datei: {0}", sFileName), e); }
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion speichert die Ini-Datei.</summary>
		/// <param name="sFileName">Der Path und Name der Datei.</param>
		public void Save(string sFileName)
		{
			try
			{
				using(FileStream aFs = File.Open(sFileName, FileMode.Create, FileAccess.Write))
                {
					using(StreamWriter aWriter = new StreamWriter(aFs))
					{
						bool bFirst = true;
						foreach (KeyValuePair<string, Dictionary<string, string>> aSection in m_mapSections)
						{
							// Sections are separated by one blank line, none before the first.
							if(!bFirst) aWriter.WriteLine(""); else bFirst = false;
							// The empty-named section is written as "[]", which Load ignores as a
							// header, so on reload its values go to the preceding section, or to
							// "" when it comes first.
							aWriter.WriteLine("[" + aSection.Key + "]");
							foreach (KeyValuePair<string, string> aVariable in aSection.Value)
							{
								aWriter.WriteLine(aVariable.Key + "=" + aVariable.Value);
							}
						}
					}
				}
			}
			catch(Exception e) { throw new Exception(string.Format("Fehler beim Schreiben Ini-Datei: {0}", sFileName), e); }
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liesst den Wert der Variable aus der Ini-Datei.</summary>
		/// <param name="sSection">Die INI-Section.</param>
		/// <param name="sVariable">Der Name der Variable.</param>
		/// <param name="sDefaultValue">Der Defaultwert.
		/// <br><b>NULL</b>: Wird ist der Wert nicht gefunden, löst die Funktion eine Ausnahme aus.</br>
		/// <br></br></br>
		/// <br><b> nicht NULL</b>: Wird ist der Wert nicht gefunden, wird der Variable den Defaultwert geschrieben.</br></br></param>
		/// <returns>Der Wert der Variable.</returns>
		public string GetValue(string sSection, string sVariable, string sDefaultValue)
		{
			CorrectName(ref sSection); CorrectName(ref sVariable);
			// A missing section and a missing variable both land in the catch.
			try { return m_mapSections[sSection][sVariable]; }
			catch (Exception e)
			{
				if(sDefaultValue == null)
					throw new ArgumentException(string.Format("Variable '{1}' in der Section '{0}' ist nicht gefunden.", sSection, sVariable), e);
				else
				{
					// With a default, the missing entry is created, so the default stays in memory
					// and is written by the next Save.
					if(!m_mapSections.ContainsKey(sSection))
						m_mapSections.Add(sSection, new Dictionary<string, string>());
					if(!m_mapSections[sSection].ContainsKey(sVariable))
						m_mapSections[sSection].Add(sVariable, sDefaultValue);
					return m_mapSections[sSection][sVariable];
				}
			}
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liesst den Wert der Variable aus der Ini-Datei.</summary>
		/// <param name="sSection">Die INI-Section.</param>
		/// <param name="sVariable">Der Name der Variable.</param>
		/// <returns>Der Wert der Variable.</returns>
		public string GetValue(string sSection, string sVariable)
			{ return GetValue(sSection, sVariable, null); }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liesst den Wert der Variable aus der Ini-Datei.</summary>
		/// <param name="sSection">Die INI-Section.</param>
		/// <param name="sVariable">Der Name der Variable.</param>
		/// <param name="nDefaultValue">Der Defaultwert.</param>
		/// <returns>Der Wert der Variable.
		/// <br>Bemerkung: Der Wert wird in eine Zahl umgewandelt.</br></returns>
		public int GetValue(string sSection, string sVariable, int nDefaultValue)
		{
			CorrectName(ref sSection); CorrectName(ref sVariable);
			// A missing variable stores nDefaultValue as text. A stored value that is not an
			// integer throws, wrapped with section and variable name.
			try { return Convert.ToInt32(GetValue(sSection, sVariable, nDefaultValue.ToString())); }
			catch (Exception e)
				{ throw new Exception(string.Format("Variable '{1}' in der Section '{0}' konnte nicht gelesen werden.", sSection, sVariable), e); }
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion schreibt den Wert der Variable in der Ini-Datei.</summary>
		/// <param name="sSection">Die INI-Section.</param>
		/// <param name="sVariable">Der Name der Variable.</param>
		/// <param name="sValue">Der Wert.</param>
		public void SetValue(string sSection, string sVariable, string sValue)
		{
			CorrectName(ref sSection); CorrectName(ref sVariable);
			if(!m_mapSections.ContainsKey(sSection))
				m_mapSections.Add(sSection, new Dictionary<string, string>());
			if(!m_mapSections[sSection].ContainsKey(sVariable))
				m_mapSections[sSection].Add(sVariable, sValue);
			else m_mapSections[sSection][sVariable] = sValue;
		}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion schreibt den Wert der Variable in der Ini-Datei.</summary>
		/// <param name="sSection">Die INI-Section.</param>
		/// <param name="sVariable">Der Name der Variable.</param>
		/// <param name="nValue">Der Wert.</param>
		public void SetValue(string sSection, string sVariable, int nValue)
			{ SetValue(sSection, sVariable, nValue.ToString()); }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liesst die Variabelen-Namen.</summary>
		/// <param name="sSection">Die INI-Section.</param>
		/// <returns>Die Menge der Variabelen-Namen.</returns>
		public string[] GetVariables(string sSection)
		{
			CorrectName(ref sSection);
			// A missing section gives an empty array, never null.
			int nCountVariables = m_mapSections.ContainsKey(sSection) ? m_mapSections[sSection].Count : 0;
			string[] asVariableName = new string[nCountVariables];
			if(nCountVariables > 0)
			{
				int nIndex = 0;
				foreach (KeyValuePair<string, string> aVariable in m_mapSections[sSection])
					asVariableName[nIndex++] = aVariable.Key;
			}
			return asVariableName;
		}
	}
}
