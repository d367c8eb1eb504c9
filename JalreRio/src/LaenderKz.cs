/*
 * Maps country codes between three notations kept side by side in one table: the program's own
 * country code, ISO2 and ISO3. Each row of aLaenderKz holds one country, and the three index
 * fields name its columns. Every converter scans the rows in order and returns the wanted column
 * of the first row where the input equals any of that row's three entries. Null, empty or
 * unmatched input gives an empty string, so callers may pass in any of the three notations.
 */
using System;

namespace JalreRio
{
	/// <summary> 
	/// Kriterium:  eigenes Kennzeichen, ISO2, ISO3
	/// Wird benötigt, da es Unterschiede von unsere Länderkennung und ABrechnung gibt von dem ISO außerhalb
	/// </summary>
	public class LaenderKz
	{
		/// <summary>
		/// Column indices into each row of aLaenderKz. Every row must keep the order own code,
		/// ISO2, ISO3, or the converters return the wrong column.
		/// </summary>
		public static readonly int m_pszKeyValralix  = 0;
		public static readonly int m_pszValueISO2 = 1;
		public static readonly int m_pszValueISO3 = 2;
		
		/// <summary>
		/// Some rows repeat a code in two columns, such as GEO or RUS. This is harmless because a
		/// match on either column returns the same row. A code that also appeared in a later row
		/// would never be found there, because each scan stops at the first matching row.
		/// </summary>
		public static readonly string[][] aLaenderKz  = new string[][] 
		{
			new string[] {CWKLNG.NOWKT("D"),		CWKLNG.NOWKT("DE"),		CWKLNG.NOWKT("DEU")}, 
			new string[] {CWKLNG.NOWKT("A"),		CWKLNG.NOWKT("AT"),		CWKLNG.NOWKT("AUT")},
			new string[] {CWKLNG.NOWKT("CZ"),	    CWKLNG.NOWKT("CZ"),		CWKLNG.NOWKT("CZE")},
			new string[] {CWKLNG.NOWKT("SK"),	    CWKLNG.NOWKT("SK"),		CWKLNG.NOWKT("SVK")},
			new string[] {CWKLNG.NOWKT("RSM"),   	CWKLNG.NOWKT("SM"),		CWKLNG.NOWKT("SMR")},
			new string[] {CWKLNG.NOWKT("EW"),	    CWKLNG.NOWKT("EE"),		CWKLNG.NOWKT("EST")},
			new string[] {CWKLNG.NOWKT("GEO"),	    CWKLNG.NOWKT("GE"),		CWKLNG.NOWKT("GEO")},
			new string[] {CWKLNG.NOWKT("LV"),	    CWKLNG.NOWKT("LV"),		CWKLNG.NOWKT("LVA")},
			new string[] {CWKLNG.NOWKT("LT"),	    CWKLNG.NOWKT("LT"),		CWKLNG.NOWKT("LTU")},
			new string[] {CWKLNG.NOWKT("MD"),	    CWKLNG.NOWKT("MD"),		CWKLNG.NOWKT("MDA")},
			new string[] {CWKLNG.NOWKT("RUS"),  	CWKLNG.NOWKT("RU"),		CWKLNG.NOWKT("RUS")},
			new string[] {CWKLNG.NOWKT("UA"),	    CWKLNG.NOWKT("UA"),		CWKLNG.NOWKT("UKR")},
			new string[] {CWKLNG.NOWKT("BY"),	    CWKLNG.NOWKT("BY"),		CWKLNG.NOWKT("BLR")},
			new string[] {CWKLNG.NOWKT("GR"),	    CWKLNG.NOWKT("GR"),		CWKLNG.NOWKT("GRC")},	
			new string[] {CWKLNG.NOWKT("NL"),	    CWKLNG.NOWKT("NL"),		CWKLNG.NOWKT("NLD")}, 
			new string[] {CWKLNG.NOWKT("B"),		CWKLNG.NOWKT("BE"),		CWKLNG.NOWKT("BEL")}, 
			new string[] {CWKLNG.NOWKT("F"),		CWKLNG.NOWKT("FR"),		CWKLNG.NOWKT("FRA")},
			new string[] {CWKLNG.NOWKT("E"),		CWKLNG.NOWKT("ES"),		CWKLNG.NOWKT("ESP")},  
			new string[] {CWKLNG.NOWKT("H"),		CWKLNG.NOWKT("HU"),		CWKLNG.NOWKT("HUN")},
			new string[] {CWKLNG.NOWKT("I"),		CWKLNG.NOWKT("IT"),		CWKLNG.NOWKT("ITA")},
			new string[] {CWKLNG.NOWKT("RO"),		CWKLNG.NOWKT("RO"),		CWKLNG.NOWKT("ROU")},
			new string[] {CWKLNG.NOWKT("CH"),		CWKLNG.NOWKT("CH"),		CWKLNG.NOWKT("CHE")},
			new string[] {CWKLNG.NOWKT("GB"),	    CWKLNG.NOWKT("GB"),		CWKLNG.NOWKT("GBR")}, 
			new string[] {CWKLNG.NOWKT("DK"),	    CWKLNG.NOWKT("DK"),		CWKLNG.NOWKT("DNK")}, 
			new string[] {CWKLNG.NOWKT("S"),		CWKLNG.NOWKT("SE"),		CWKLNG.NOWKT("SWE")}, 
			new string[] {CWKLNG.NOWKT("N"),		CWKLNG.NOWKT("NO"),		CWKLNG.NOWKT("NOR")}, 
			new string[] {CWKLNG.NOWKT("PL"),	    CWKLNG.NOWKT("PL"),		CWKLNG.NOWKT("POL")}, 
			new string[] {CWKLNG.NOWKT("P"),		CWKLNG.NOWKT("PT"),		CWKLNG.NOWKT("PRT")}, 
			new string[] {CWKLNG.NOWKT("L"),		CWKLNG.NOWKT("LU"),		CWKLNG.NOWKT("LUX")}, 
			new string[] {CWKLNG.NOWKT("IRL"),	    CWKLNG.NOWKT("IE"),		CWKLNG.NOWKT("IRL")},
			new string[] {CWKLNG.NOWKT("AL"),	    CWKLNG.NOWKT("AL"),		CWKLNG.NOWKT("ALB")},
			new string[] {CWKLNG.NOWKT("MT"),	    CWKLNG.NOWKT("MT"),		CWKLNG.NOWKT("MLT")},
			new string[] {CWKLNG.NOWKT("CY"),	    CWKLNG.NOWKT("CY"),		CWKLNG.NOWKT("CYP")},	
			new string[] {CWKLNG.NOWKT("FIN"),	    CWKLNG.NOWKT("FI"),		CWKLNG.NOWKT("FIN")},
			new string[] {CWKLNG.NOWKT("BG"),	    CWKLNG.NOWKT("BG"),		CWKLNG.NOWKT("BGR")},
			new string[] {CWKLNG.NOWKT("AND"),	    CWKLNG.NOWKT("AD"),		CWKLNG.NOWKT("AND")},	
			new string[] {CWKLNG.NOWKT("FL"),	    CWKLNG.NOWKT("LI"),		CWKLNG.NOWKT("LIE")},
			new string[] {CWKLNG.NOWKT("YU"),	    CWKLNG.NOWKT("YU"),		CWKLNG.NOWKT("YUG")},
			new string[] {CWKLNG.NOWKT("HR"),	    CWKLNG.NOWKT("HR"),		CWKLNG.NOWKT("HRV")},
			new string[] {CWKLNG.NOWKT("SLO"),	    CWKLNG.NOWKT("SI"),     CWKLNG.NOWKT("SVN")},
			new string[] {CWKLNG.NOWKT("BIH"),	    CWKLNG.NOWKT("BA"),     CWKLNG.NOWKT("BIH")},
			new string[] {CWKLNG.NOWKT("MK"),	    CWKLNG.NOWKT("MK"),     CWKLNG.NOWKT("MKD")},
			new string[] {CWKLNG.NOWKT("TR"),	    CWKLNG.NOWKT("TR"),     CWKLNG.NOWKT("TUR")},
			new string[] {CWKLNG.NOWKT("MC"),		CWKLNG.NOWKT("MC"),		CWKLNG.NOWKT("MCO")},
			new string[] {CWKLNG.NOWKT("RS"),	    CWKLNG.NOWKT("RS"),     CWKLNG.NOWKT("SRB")}
		};
		/// <summary>
		/// Upper bound of the scan loop in all three converters. Reading the bound through this
		/// property keeps the loops in step with the table when rows are added.
		/// </summary>
		public static int nLaenderKzSize		{ get { return aLaenderKz.Length; }  }
		
		/// <summary>
		/// Konvert to intenrational iiso3 can handle any "Wankonput".
		/// Return "" if nil or undkown.
		/// </summary>
		public static string ConvertToISO3(string strLand)
		{
			if(String.IsNullOrEmpty(strLand)) return "";
			// Only this converter trims and upper-cases its input, so " de " finds DEU here.
			// ConvertToISO2 and ConvertToKeyValralix need an exact match.
			strLand = strLand.Trim().ToUpper();
			
			// These words are checked before the table because they appear in no row. Since the
			// input was trimmed and upper-cased, "Deutsch" or " italienisch " also reach these
			// branches, and both spellings of the French word are accepted.
			if(strLand == CWKLNG.NOWKT("DEUTSCH"))
				return CWKLNG.NOWKT("DEU");
			if(strLand == CWKLNG.NOWKT("FRANZÖSISCH") || strLand == CWKLNG.NOWKT("FRANZOESISCH"))
				return CWKLNG.NOWKT("FRA");
			if(strLand == CWKLNG.NOWKT("ITALIENISCH"))
				return CWKLNG.NOWKT("ITA");
			
			// Example with the row A, AT, AUT: input " at " becomes AT, matches the ISO2 column
			// and returns AUT. Input XX matches no row and falls through to the empty result.
			for(int n = 0; n < nLaenderKzSize; ++n)
			{
				string pszKeyValralix  = aLaenderKz[n][m_pszKeyValralix];
				string pszValueISO2 = aLaenderKz[n][m_pszValueISO2];
				string pszValueISO3 = aLaenderKz[n][m_pszValueISO3];
				if(strLand == pszKeyValralix || strLand == pszValueISO2 || strLand == pszValueISO3)
					return pszValueISO3;
			}
			return "";
		}

		/// <summary>
		/// Convert to Iso2. Return "" if nil or unknown.
		/// </summary>
		public static  string ConvertToISO2(string strLand)
		{
			// Unlike ConvertToISO3, this method maps no language words. For the row A, AT, AUT,
			// input A, AT or AUT returns AT, while "at" or "A " returns the empty string.
			if(String.IsNullOrEmpty(strLand)) return "";
			
			for(int n = 0; n < nLaenderKzSize; ++n)
			{
				string pszKeyValralix  = aLaenderKz[n][m_pszKeyValralix];
				string pszValueISO2 = aLaenderKz[n][m_pszValueISO2];
				string pszValueISO3 = aLaenderKz[n][m_pszValueISO3];
				if(strLand == pszKeyValralix || strLand == pszValueISO2 || strLand == pszValueISO3)
					return pszValueISO2;
			}
	       return "";
		}

		public static  string ConvertToKeyValralix(string strLand)
		{
			// Same scan, returning the first column: for the row D, DE, DEU, input DE or DEU
			// returns D. The own code can equal the ISO2 code, as for CZ or CH.
			if(String.IsNullOrEmpty(strLand)) return "";
			
			for(int n = 0; n < nLaenderKzSize; ++n)
			{
				string pszKeyValralix  = aLaenderKz[n][m_pszKeyValralix];
				string pszValueISO2 = aLaenderKz[n][m_pszValueISO2];
				string pszValueISO3 = aLaenderKz[n][m_pszValueISO3];
				if(strLand == pszKeyValralix || strLand == pszValueISO2 || strLand == pszValueISO3)
					return pszKeyValralix;
			}
	       return "";
		}
	}
}
