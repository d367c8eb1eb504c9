/*
 * Builds a customer stop record from one tour-position row and its shipping units. Load copies the
 * address, contact and remark columns from the row. It then queries Versandeinheit for the units
 * unloaded at that position and totals their weight, volume and loading metres. Dates become HH:MM
 * texts and time windows, and an INI switch decides whether the product comes from the tank record
 * or the last shipping unit.
 */
using System;
using JalreRio;

namespace BusinessLogik
{
	public class KUNDEN_DATEN : DB_KUNDEN_DATEN
	{
		/// <summary>
		/// Remark and schedule texts filled by Load; a time window stays null when no window is
		/// set, and a planned time is empty when its date is invalid.
		/// </summary>
		public string strBemerkung1 ;
		public string strBemerkung2 ;
		public string strAnkunftPlan ;
		public string strAbfahrtPlan ;
		public string strZeitfenster1 ;
		public string strZeitfenster2 ;
		public string strLadebemerkung ;
		public string strKdKlassifizierung ;
		public string strRueckerfassungEinheit;
		public string strProdukt;
		public string strProduktNR;
		/// <summary>
		/// Totals over the position's shipping units; capacity holds the last unit's value, not a
		/// sum.
		/// </summary>
		public int iKapazitaet; 
		public double dGewicht;
		public double dVolumen;
		public double dLademeter;
		public KUNDEN_DATEN()
		{
			iKapazitaet = 0;
			dGewicht = 0;
			dVolumen = 0;
			dLademeter = 0;
			
		}
		/// <summary>
		/// Returns null for a null row; otherwise it reads columns by name through CWKLNG.NOWKT and
		/// returns a new instance.
		/// </summary>
		public static KUNDEN_DATEN Load(IWkDataItem aOleDbSql)
		{
			if (aOleDbSql == null)
			{
				return null ;
			}

			KUNDEN_DATEN aKundenDaten = new KUNDEN_DATEN();

			// ID and tour ID together select the tank record; the ID alone selects the shipping
			// units.
			string strID = aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_ID"));
			string strTourID = aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_TOURID"));

			aKundenDaten.strKdNr =  aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_KDNR")) ;

			aKundenDaten.strKdArt = aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_KD_ART"));
			
			aKundenDaten.strName1 =  aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_NAME1")) ;
			aKundenDaten.strName2 =  aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_NAME2")) ;
			aKundenDaten.strStrasse = aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_STRASSE")) ;
			aKundenDaten.strLand =  aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_LAND")) ;
			aKundenDaten.strPLZ =   aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_PLZ")) ;
			aKundenDaten.strOrt =   aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_ORT")) ;
			aKundenDaten.strOrtsZusatz = aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_ORTS_ZUSATZ")) ;
			aKundenDaten.strTankNr =  aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_TANK_ID")) ;

			string strTelefon = aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_TELEFON")) ;
			// Phone numbers are trimmed, null becomes empty, and a lone slash counts as no number,
			// so " / " ends up as an empty string.
			strTelefon = strTelefon == null ? "" : strTelefon.Trim() ;
			if (strTelefon == CWKLNG.NOWKT("/")) strTelefon = "";
			aKundenDaten.strTelefon = strTelefon ;

			strTelefon = aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_MOBILTELEFON")) ;
			strTelefon = strTelefon == null ? "" : strTelefon.Trim() ;
			if (strTelefon == CWKLNG.NOWKT("/")) strTelefon = "";
			aKundenDaten.strMobilTelefon = strTelefon ;

			aKundenDaten.strAnsprech1 = aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_ANSPRECH1")) ;
			aKundenDaten.strAnsprech2 = aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_ANSPRECH2")) ;
			aKundenDaten.strBemerkung1 = aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_BEMERKUNG1")) ;
			aKundenDaten.strBemerkung2 = aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_BEMERKUNG2")) ;
			string strLadebemerkung = aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_LADEBEMERKUNG")) ;
			COleDateTime dtAnkunftPlan = aOleDbSql.GetDateTime(CWKLNG.NOWKT("TOURPOS_ANKUNFT_PLAN")) ;
			COleDateTime dtTerminVon1 = aOleDbSql.GetDateTime(CWKLNG.NOWKT("TOURPOS_TERMIN_VON")) ;
			COleDateTime dtTerminBis1 = aOleDbSql.GetDateTime(CWKLNG.NOWKT("TOURPOS_TERMIN_BIS")) ;
			COleDateTime dtTerminVon2 = aOleDbSql.GetDateTime(CWKLNG.NOWKT("TOURPOS_TERMIN_VON2")) ;
			COleDateTime dtTerminBis2 = aOleDbSql.GetDateTime(CWKLNG.NOWKT("TOURPOS_TERMIN_BIS2")) ;
			aKundenDaten.strKdKlassifizierung = aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_KD_KLASSIFIZIERUNG")) ;
			COleDateTime dtAbfahrtPlan = aOleDbSql.GetDateTime(CWKLNG.NOWKT("TOURPOS_ABFAHRT_PLAN")) ;
			string strKdGebiet = aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_KD_GEBIET")) ;
			
			aKundenDaten.iPositionstyp = aOleDbSql.GetInt(CWKLNG.NOWKT("TOURPOS_POSITIONS_TYP"));
			DB_TANK_DATEN oDB_TANK_DATEN = DB_TANK_DATEN.GetTankDaten(TourenUtils.GetTourPosTankID(strID, strTourID) , strID) ;
			// Missing tank data is replaced by an empty record, so the product lookup near the end
			// can read its fields without a null check.
			if (oDB_TANK_DATEN == null)
			{
				oDB_TANK_DATEN = new DB_TANK_DATEN();
			}
			//Daten aus den Versandeinheiten eintragen
			int iKapazitaet	= 0; 
			double dGewicht	= 0;
			double dVolumen	= 0;
			
			
			string strRueckerfassungEinheit = "";
			
			string strNr = "";
			string strName = "";
			
			double dLademeter	= 0;


			CDbCursorSql aCursor = new CDbCursorSql() ;
			// Single quotes in the ID are doubled and a null ID becomes empty, so the value stays
			// inside the SQL string literal.
			string strSQL = string.Format(CWKLNG.NOWKT("SELECT VE_TANK_KAPAZITAET, VE_GEWICHT, VE_VOLUMEN, VE_LADEMETER, VE_RUECKERFASSUNG_EINHEIT, VE_ARTIKEL_NR, VE_ARTIKEL_NAME_1 FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' "), (strID ?? "").Replace("'", "''"));
			aCursor.Open(strSQL);
			if (aCursor.MoveFirst())
			{
				// Weight, volume and loading metres add up over all rows, so units of 100 and 250
				// give dGewicht 350. Capacity, return unit, article number and article name are
				// overwritten, so the last row wins. With no rows, all stay zero or empty.
				do 
				{
					iKapazitaet			= aCursor.GetInt(CWKLNG.NOWKT("VE_TANK_KAPAZITAET"));
					dGewicht			= dGewicht + aCursor.GetDouble(CWKLNG.NOWKT("VE_GEWICHT"));
					dVolumen			= dVolumen + aCursor.GetDouble(CWKLNG.NOWKT("VE_VOLUMEN"));
					dLademeter			= dLademeter + aCursor.GetDouble(CWKLNG.NOWKT("VE_LADEMETER"));
					strRueckerfassungEinheit	= aCursor.GetString(CWKLNG.NOWKT("VE_RUECKERFASSUNG_EINHEIT"));
					strNr				= aCursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NR"));
					strName				= aCursor.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_1"));
				}  while (aCursor.MoveNext());
			}
			aCursor.Close();

			aKundenDaten.dGewicht		= dGewicht;
			aKundenDaten.dVolumen		= dVolumen;
			aKundenDaten.dLademeter		= dLademeter;
			aKundenDaten.strRueckerfassungEinheit		= strRueckerfassungEinheit;
			
			aKundenDaten.strProduktNR = strNr;
			aKundenDaten.strProdukt = strName;



			string strZeitFenster1 = null ;
			string strZeitFenster2 = null ;

			int iStd1 = dtTerminVon1.GetHour() ;
			int iMin1 = dtTerminVon1.GetMinute() ;
			int iStd2 = dtTerminBis1.GetHour() ;
			int iMin2 = dtTerminBis1.GetMinute() ;

			// The window is built only when the start and end hours and minutes do not sum to
			// zero: 8:00 to 12:30 gives "08:00-12:30", while 00:00 to 00:00 leaves it null.
			if (iStd1 + iMin1 + iStd2 + iMin2 != 0)
			{
				strZeitFenster1 = string.Format(CWKLNG.NOWKT("{0:D2}:{1:D2}-"), iStd1, iMin1);
				strZeitFenster1 += string.Format(CWKLNG.NOWKT("{0:D2}:{1:D2}"), iStd2, iMin2);
			}
			
			iStd1 = dtTerminVon2.GetHour() ;
			iMin1 = dtTerminVon2.GetMinute() ;
			iStd2 = dtTerminBis2.GetHour() ;
			iMin2 = dtTerminBis2.GetMinute() ;

			// The second window follows the same rule, using the TERMIN_VON2 and TERMIN_BIS2
			// times.
			if (iStd1 + iMin1 + iStd2 + iMin2 != 0)
			{
				strZeitFenster2 = string.Format(CWKLNG.NOWKT("{0:D2}:{1:D2}-"), iStd1, iMin1);
				strZeitFenster2 += string.Format(CWKLNG.NOWKT("{0:D2}:{1:D2}"), iStd2, iMin2);
			}
			
			string strAnkunftPlan ;
			
			// Planned arrival is shown as HH:MM only when IsValid accepts it against
			// WkUtil.DATETIME_2002; otherwise the text is empty.
			if (COleDateTime.IsValid(dtAnkunftPlan , WkUtil.DATETIME_2002))
			{				
				int iStd = dtAnkunftPlan.GetHour() ;
				int iMin = dtAnkunftPlan.GetMinute() ;

				strAnkunftPlan = string.Format(CWKLNG.NOWKT("{0:D2}:{1:D2}"), iStd, iMin);
			}
			else
			{
				strAnkunftPlan = "" ;
			}

			string strAbfahrtPlan ;
			// Planned departure uses the same validity test and format as arrival.
			if (COleDateTime.IsValid(dtAbfahrtPlan , WkUtil.DATETIME_2002))
			{				
				int iStd = dtAbfahrtPlan.GetHour() ;
				int iMin = dtAbfahrtPlan.GetMinute() ;

				strAbfahrtPlan = string.Format(CWKLNG.NOWKT("{0:D2}:{1:D2}"), iStd, iMin);
			}
			else
			{
				strAbfahrtPlan = "" ;
			}

			aKundenDaten.strAnkunftPlan = strAnkunftPlan ;
			aKundenDaten.strAbfahrtPlan = strAbfahrtPlan ;
			aKundenDaten.strZeitfenster1 = strZeitFenster1 ;
			aKundenDaten.strZeitfenster2 = strZeitFenster2 ;
			aKundenDaten.strLadebemerkung = strLadebemerkung ;

			// When the BrennTreibstoffe setting is 0 or absent, product name and number come from
			// the tank record and replace the shipping-unit values.
			if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport") , CWKLNG.NOWKT("BrennTreibstoffe") , 0) == 0)
			{
				aKundenDaten.strProdukt = oDB_TANK_DATEN.strProdukt ;
				aKundenDaten.strProduktNR = oDB_TANK_DATEN.strProduktNR ;
			}

			// Capacity is stored only here; the repeated totals match the values assigned after
			// the query.
			aKundenDaten.iKapazitaet		= iKapazitaet;
			aKundenDaten.dGewicht			= dGewicht;
			aKundenDaten.dVolumen			= dVolumen;
			aKundenDaten.strRueckerfassungEinheit			= strRueckerfassungEinheit;
			return aKundenDaten;
		}
	}
}
