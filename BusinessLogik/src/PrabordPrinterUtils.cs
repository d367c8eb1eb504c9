/*
 * Finds printer template files, reads them line by line and turns template lines into raw printer
 * bytes. A bracketed pair of hex digits such as [1B] in a line becomes one control byte. Other
 * characters go through the template's encoding, and an XOR checksum byte is added unless the
 * configured printer is INTERMEC_PB31. PrintInitPrn reads InitPrn.txt this way into a caller
 * buffer. The GetPrintTemplateName overloads choose a delivery note template by language, falling
 * back to the configured default language and then to a file name without underscores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using JalreRio;

namespace BusinessLogik
{
	public partial class PrabordPrinterUtils
	{
		/// <summary>
		/// Built by joining the writable app home and "Printer" with a forward slash.
		/// </summary>
		public static string PrinterDir
		{
			get
			{
				return WkEnvironment.Instance.GetResidentWritableAppHome() + "/" + "Printer";
			}
		}

		/// <summary>
		///  gibt eine Liste mit den in dem Verzeichnis gefundenen Druckervorlagen zurück;
		///  der Schlüssel für die Liste ist der Dateiname bis zum ersten Punkt;
		///  z.B.: 123    ../Lina/AppData/Printer/123.UW-DEU.txt
		/// </summary>
		/// <param name="drucker">UW</param>
		/// <param name="path">_ApplicationPath/LINA/AppData/Printer</param>
		/// <returns>liste mit den in dem Verzeichnis gefundenen Druckervorlagen</returns>
		public static SortedList GetAvailablePrtfiles(string drucker, string path, string extension)
		{
			// An empty path gives null, but a missing directory or a failed listing gives an empty
			// list, so callers must handle both results.
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			SortedList sl = new SortedList();
			string[] fNames;
			try
			{
				if (!System.IO.Directory.Exists(path))
				{
					return sl;
				}
				fNames = System.IO.Directory.GetFiles(path, "*." + extension);
			}
			catch (Exception)
			{
				return sl;
			}
			string firma;
			int start, end;
			foreach (string f in fNames)
			{
				try
				{
					// The key is the file name from after the last '/' or '\' up to its first dot.
					// Files with an empty key are skipped, and a duplicate key throws inside the try,
					// so only the first such file is kept.
					start = f.LastIndexOfAny(new char[] { '/', '\\' }) + 1;
					// With no dot after the name, IndexOf returns -1 and Substring throws, so that
					// file is skipped by the empty catch.
					end = f.IndexOf('.', start);
					firma = f.Substring(start, end - start);
					if (string.IsNullOrEmpty(firma))
					{
						continue;
					}
					sl.Add(firma, f);
				}
				catch (Exception)
				{
				}
			}
			return sl;
		}

		/// <summary>
		/// Datei zeilenweise Einlesen
		/// </summary>
		/// <returns>returns -2 when filename is empty; counts the number of file lines read</returns>
		public static int ErmittleDateiZeilen(string strPrintTemplate, CStringArray arZeilen)
		{
			// Returns -2 for an empty name, -1 when the file does not exist, and otherwise
			// whatever ReadPrintFile returns for the lines it put into arZeilen.
			if (string.IsNullOrEmpty(strPrintTemplate))
			{
				return -2;
			}
			if (!JalreRio.WkFileUtils.Exists(strPrintTemplate))
			{
				return -1;
			}

			return CDruckerTest.ReadPrintFile(strPrintTemplate, arZeilen);

		}

		/// <summary>
		/// A state machine: state -1 copies characters, '[' moves to state 0, and the next two
		/// characters give the high and low nibble. The byte is written at ']'. Only digits and
		/// uppercase A-F map to their hex values. Example with no encoding: "A[1B]" writes 0x41 and
		/// 0x1B, and the checksum is 0x41^0x1B=0x5A. That byte is appended and followed by a zero,
		/// and the method returns 2, the index of the checksum byte.
		/// </summary>
		private static int GeneriereDruckerZeile(string strZeile, byte[] cLine, System.Text.Encoding encoding)
		{
			if (string.IsNullOrEmpty(strZeile) || cLine == null)
			{
				return 0;
			}
			if (cLine.Length == 0)
			{
				return 0;
			}

			cLine.Initialize();
			// Zeroing the whole buffer leaves every byte after the terminator at 0.
			Array.Clear(cLine, 0, cLine.Length);
			byte prufsum = 0;
			int anz = 0;
			int iHex = -1;
			int state = -1;
			int iUmlaut;
			byte[] bytearr = new byte[10];
			for (int i = 0; i < strZeile.Length; i++)
			{
				// Two slots are always kept free at the end, so the checksum byte and the
				// terminating zero still fit.
				if (anz >= cLine.Length - 2) // minus 2 wg Prüfsummenzeichen und Endezeichen danach
				{
					// An overlong line returns the bytes counted so far, with no checksum or
					// terminator added.
					return anz; /* diese Druckerzeile ist zu lang */
				}
				if (state == -1 && strZeile[i] == '[')
				{
					state++;
				}
				else if (state == 0)
				{
					if (WkUtil.IsDigit(strZeile[i]))
					{
						iHex = 16 * WkUtil.ToInt(strZeile[i]);
					}
					else
					{
						iHex = 16 * (strZeile[i] - 'A' + 10);
					}
					state++;
				}
				else if (state == 1)
				{
					if (WkUtil.IsDigit(strZeile[i]))
					{
						iHex += WkUtil.ToInt(strZeile[i]);
					}
					else
					{
						iHex += strZeile[i] - 'A' + 10;
					}
					state++;
				}
				else if (state == 2 && strZeile[i] == ']')
				{
					if (iHex != -1)
					{
						cLine[anz] = (byte)(iHex);
						// CR and LF bytes are written but kept out of the checksum.
						if (cLine[anz] != 0x0d && cLine[anz] != 0x0a)
						{
							prufsum ^= (byte)iHex;
						}
						iHex = -1;
						anz++;
					}
					state = -1;
				}
				else
				{
					if (encoding == null)
					{
						cLine[anz] = (byte)strZeile[i];
					}
					else
					{
						// A character that encodes to several bytes is copied in full only if all
						// of them still fit before the two reserved slots. Afterwards anz points
						// at its last byte.
						if ((iUmlaut = encoding.GetBytes(strZeile, i, 1, bytearr, 0)) == 1)
						{
							cLine[anz] = bytearr[0];
						}
						else
						{
							if (anz + iUmlaut > cLine.Length - 2)
							{
								return anz; /* diese Druckerzeile ist zu lang */
							}
							cLine[anz] = bytearr[0];
							for (int j = 1; j < iUmlaut; j++)
							{
								cLine[++anz] = bytearr[j];
							}
						}
					}
					// For a multi-byte character only its final byte is XORed into the checksum,
					// because anz now points there.
					if (cLine[anz] != 0x0d && cLine[anz] != 0x0a)
					{
						prufsum ^= (byte)cLine[anz];
					}
					anz++;
				}
			}
			// The INI value "Drucken/Drucker" decides whether the checksum byte is appended at
			// all. In that case the return value is the index of the last data byte.
			if (!(WkSessionData.Instance.INI_System.GetString("Drucken", "Drucker", "") == "INTERMEC_PB31"))
				cLine[anz++] = prufsum;
			cLine[anz] = 0;
			return anz - 1;
		}


		/// <summary>
		/// Expects the form "[XY]": it reads only str[1] and str[2] as hex digits. A string shorter
		/// than four characters yields a space. Example: "[0D]" gives 16*0+13, the carriage return
		/// character.
		/// </summary>
		private static char Steuerzeichen2Char(string str)
		{
			if (str == null || str.Length < 4)
			{
				return ' ';
			}
			int iHex;
			char ch = str[1];
			if (WkUtil.IsDigit(ch))
			{
				iHex = 16 * WkUtil.ToInt(ch);
			}
			else
			{
				iHex = 16 * (ch - 'A' + 10);
			}
			ch = str[2];
			if (WkUtil.IsDigit(ch))
			{
				iHex += WkUtil.ToInt(ch);
			}
			else
			{
				iHex += ch - 'A' + 10;
			}
			return (char)(byte)iHex;
		}


		/// <summary>
		/// Builds a text form of the line with each bracketed code replaced by its character.
		/// Example: "a[41]b" becomes "aAb". A line with no '[', or with '[' as its last character,
		/// is returned unchanged.
		/// </summary>
		private static string GeneriereDruckerZeile(string strZeile)
		{
			if (string.IsNullOrEmpty(strZeile))
			{
				return "";
			}
			StringBuilder sb = new StringBuilder();
			int pos = strZeile.IndexOf('[');
			if (pos < 0 || pos == strZeile.Length - 1)
			{
				return strZeile;
			}
			while (true)
			{
				sb.Append(strZeile.Substring(0, pos));
				int ende = strZeile.IndexOf(']', pos + 1);
				if (ende < 0)
				{
					return strZeile;
				}
				char cSteuer = Steuerzeichen2Char(strZeile.Substring(pos, ende - pos + 1));
				sb.Append(cSteuer);
				// The loop keeps working on the rest of the line after each ']'. The final
				// remainder is appended after the loop ends.
				strZeile = strZeile.Substring(ende + 1);
				pos = strZeile.IndexOf('[');
				if (pos < 0 || pos == strZeile.Length - 1)
				{
					break;
				}
			}
			sb.Append(strZeile);
			return sb.ToString();
		}


		/// <summary>
		/// Each line is converted into a 512-byte scratch buffer. pos carries the running buffer
		/// offset returned by ArrayCopy, and the final offset is returned. An empty or unreadable
		/// file gives 0.
		/// </summary>
		public static int PrintInitPrn(byte[] buffer)
		{
			CStringArray ar = new CStringArray();
			// Datei zeilenweise einlesen
			ErmittleDateiZeilen(WkEnvironment.Instance.GetApplicationDir() + "InitPrn.txt", ar);
			if (ar.Count == 0)
			{
				return 0;
			}
			byte[] cLine = new byte[512];
			int newPos;
			int pos = 0;
			for (int i = 0; i < ar.GetSize(); i++)
			{
				string zeile = ar.GetAt(i);
				newPos = GeneriereDruckerZeile(zeile, cLine, ar.ENCODING);
				pos = ArrayCopy(buffer, cLine, newPos, pos);

				ar[i] = GeneriereDruckerZeile(zeile);
			}
			return pos;
		}
		/// <summary>
		/// Both overloads resolve the "DeliveryNotePrn_" template and its language from the tour
		/// position. They pass false and PrabordPrinterHandler.m_ValToUpper; this one passes no gas
		/// data.
		/// </summary>
		public static int PrintLieferschein(CStringArray arZeilen, byte[] buffer, string strTourId, string strTourPosId)
		{
			//EINLESEN des druck templates
			string strLand;
			DTO_GAS aGasDaten = null;
			string strPrintTemplate = GetPrintTemplateName("DeliveryNotePrn_", strTourId, strTourPosId, out strLand);

			return PrintLieferschein(arZeilen, strPrintTemplate, strLand, buffer, strTourId, strTourPosId, false, PrabordPrinterHandler.m_ValToUpper, aGasDaten);

		}
		public static int PrintLieferschein(CStringArray arZeilen, byte[] buffer, string strTourId, string strTourPosId, DTO_GAS aGasDaten)
		{
			//EINLESEN des druck templates
			string strLand;
			string strPrintTemplate = GetPrintTemplateName("DeliveryNotePrn_", strTourId, strTourPosId, out strLand);

			return PrintLieferschein(arZeilen, strPrintTemplate, strLand, buffer, strTourId, strTourPosId, false, PrabordPrinterHandler.m_ValToUpper, aGasDaten);

		}

		#region vorgaben-datei


		// template-name parts
		public static string GetPrintTemplateName(string strName, string strLand, out string strLandISO3)
		{
			// template-name example: GetApplicationDir() + prefix + lang + suffix
			string file_nam = "";

			// step 1: get vorgabe-file ~ landes-kennzeichen (lang)
			if (!string.IsNullOrEmpty(strLand))
			{
				// A country code that ConvertToISO3 cannot map is used as given. Example: "FRA"
				// leads to AppDir + "DeliveryNotePrn_FRA.txt", and if that file is missing, the
				// "Drucken/PrnTemplateLng" language (default "DEU") is tried.
				strLandISO3 = LaenderKz.ConvertToISO3(strLand);
				if (string.IsNullOrEmpty(strLandISO3))
				{
					strLandISO3 = strLand;
				}
				file_nam = WkEnvironment.Instance.GetApplicationDir() + strName + strLandISO3 + ".txt";
				if (!JalreRio.WkFileUtils.Exists(file_nam))
				{
					// factory setting
					strLandISO3 = WkSessionData.Instance.INI_System.GetString("Drucken", "PrnTemplateLng", "DEU");
					file_nam = WkEnvironment.Instance.GetApplicationDir() + strName + strLandISO3 + ".txt";
				}

			}
			else
			{	// factory setting
				strLandISO3 = WkSessionData.Instance.INI_System.GetString("Drucken", "PrnTemplateLng", "DEU");
				file_nam = WkEnvironment.Instance.GetApplicationDir() + strName + strLandISO3 + ".txt";
			}

			if (JalreRio.WkFileUtils.Exists(file_nam))
			{
				return file_nam;
			}


			// step 2: get "standard"-vorgabe-file 
			file_nam = WkEnvironment.Instance.GetApplicationDir() + strName + ".txt";
			// Replace strips every underscore in the full path, the application directory
			// included. "DeliveryNotePrn_.txt" becomes "DeliveryNotePrn.txt". strLandISO3 still
			// keeps the language chosen above.
			file_nam = file_nam.Replace("_", "");
			if (JalreRio.WkFileUtils.Exists(file_nam))
			{
				return file_nam;
			}
			// Null when neither the language file nor the standard file exists.
			return null;

		}
		public static string GetPrintTemplateName(string strName, string strTourId, string strTourPosId, out string strLandISO3)
		{
			string strLand = null;
			// For these three Firma values the name becomes "LieferscheinPrn_", and the language
			// comes from the sales-point info with DEU as the default. For any other Firma value
			// the customer's country is used.
			if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "MESSER" || WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "TORTARA" || WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "SWF")
			{
				// Vorgabe aus VKada lesen
				string strVKSTInfo1;
				string strVKSTInfo2;
				strName = "LieferscheinPrn_";
				strLand = "DEU";
				if (TourenUtils.GetVKSTInfo(strTourPosId, out strVKSTInfo1, out strVKSTInfo2)) // verkaufsstellen-informationen aus vkada
				{
					string strLieferTemplate = WkUtil.DecodeString(strVKSTInfo1 + strVKSTInfo2);    // zwei 20 byte Texte in diesem Feld
					CStringArray comarr = new CStringArray();
					TourenUtils.DatenAufbereiten(strLieferTemplate, comarr, 3, '|');
					// The third entry (index 2) is the language name, compared after ToUpper. A
					// name matching none of the branches leaves "DEU".
					string strLang = comarr.GetAt(2);
					strLang = strLang.ToUpper();
					if (strLang == "DEUTSCH") { strLand = "DEU"; }
					else if (strLang == "FRANZÖSISCH" || strLang == "FRANZOESISCH") { strLand = "FRA"; }
					else if (strLang == "NIEDERLÄNDISCH" || strLang == "NIEDERLAENDISCH") { strLand = "NLD"; }
					else if (strLang == "ITALIENISCH") { strLand = "ITA"; }
					else if (strLang == "DEUTSCH MED") { strLand = "DEU_MED"; }
					else if (strLang == "TSCHECHISCH") { strLand = "CZE"; }
					else if (strLang == "SERBISCH") { strLand = "SRB"; }
					else if (strLang == "UNGARISCH") { strLand = "HUN"; }
					else if (strLang == "RUMÄNISCH" || strLang == "RUMAENISCH") { strLand = "ROU"; }
					else if (strLang == "SLOWAKISCH") { strLand = "SVK"; }
					else if (strLang == "POLNISCH") { strLand = "POL"; }
					else if (strLang == "SLOWENISCH") { strLand = "SVN"; } // NEU 03.08.2016
					else if (strLang == "DEUTSCH LMZ") { strLand = "DEU_LMZ"; } // NEU 22.08.2016
					else if (strLang == "DEUTSCH WIRK") { strLand = "DEU_WIRK"; }


				}
			}

			else
			{
				DB_KUNDEN_DATEN aKunde = DB_KUNDEN_DATEN.GetKundenDaten(strTourId, strTourPosId);
				if (aKunde != null && !string.IsNullOrEmpty(aKunde.strLand))
				{
					strLand = aKunde.strLand;
				}
			}
			// strLand may still be null here, for example when no customer or no country is found.
			// The callee then uses the configured default language.
			return GetPrintTemplateName(strName, strLand, out strLandISO3);
		}

		#endregion

	}
}
