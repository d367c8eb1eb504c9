/*
 * Reads tour data from the local database and resets the shared tour state when a tour is
 * cancelled. The data covers mail, vehicles, trailers, swap bodies, stops, tour resources,
 * dangerous-goods texts and VKST texts. Each lookup opens a CDbCursorSql on SQL built with
 * String.Format, and every string placed inside a quoted SQL literal first passes through
 * EscapeSqlWert. Lookups fill an object the caller supplies and return early without touching it
 * when no row matches. GetTourRessource chains the customer, vehicle, trailer and swap-body
 * lookups before reading TourRessourcen. Shared state lives in the CBcSetup, ThreadData and
 * WkSessionData singletons, and several methods branch on the "Allgemein"/"Firma" INI value.
 */
using System;


using JalreRio;

namespace BusinessLogik
{
	public partial class TourenUtils
	{
		//--------------------------------------------------------------------------------------
		private static string EscapeSqlWert( string strWert )
		//
		//--------------------------------------------------------------------------------------
		{
			// Doubles every single quote so the value can sit inside a '...' SQL literal; for
			// example O'Neil becomes O''Neil. Null stays null, and String.Format then inserts it
			// as an empty string.
			return strWert == null ? null : strWert.Replace( "'", "''" );
		}

		//--------------------------------------------------------------------------------------
		public static bool TourAbbrechen( string strTourID )
		//
		//
		//--------------------------------------------------------------------------------------
		{
			// An empty or null id returns false before anything is written.
			if( string.IsNullOrEmpty( strTourID ) )	{	return false;	}

			// Status 4 is written first; if UpdateTourStat fails, the method stops before the
			// message is sent or any setup value is cleared.
			if( UpdateTourStat( 4, strTourID ) == false ) 
			{
				return false;
			}

			//	Satzart 110
			var _Nachrichtenverarbeitung = PrabordDB.Instance.m_Nachrichtenverarbeitung;

			// Sends the Satzart 110 record for the cancelled tour with all numeric arguments zero
			// and an empty text.
			_Nachrichtenverarbeitung.WriteSatzart110
				(strTourID, 0, 0, 0, "", 0, 0); 

			// Runs before the active-tour check, so old tours are deleted whether or not the
			// cancelled tour is the active one.
			DeleteAlteTouren( false );

			// The cancelled tour is not the active one. Another active tour keeps all its state.
			// With no active tour id, the status drops to 0 only if ExistTour() returns 0. Both
			// branches return true without clearing anything else.
			if( strTourID != CBcSetup.Instance.m_strTourID )
			{
				if( string.IsNullOrEmpty( CBcSetup.Instance.m_strTourID ) == false ) 
				{
					return true;
				}

				else if( ExistTour() == 0 )
				{
					CBcSetup.Instance.m_iTourStatus = 0;
				}
				return true;
			}

			// From here on the cancelled tour is the active one, so all per-tour state is cleared
			// in memory and in the stored setup.
			CBcSetup.Instance.m_iTourStatus = 0;

			//	Für das Abmelden wird intern CBcSetup::m_strTourPosID ausgewertet - für die ROC30-Schnittstelle
			//	aber CBcSetup::m_strLastDoneTourPosID.Um dem gerecht zu werden, setzen wir hier 
			//	CBcSetup::m_strTourPosID zurück.  

			CBcSetup.Instance.m_strTourID    = string.Empty;
			CBcSetup.Instance.m_strTourPosID = string.Empty;
			// Empties the resource action table, so no action recorded for the finished tour
			// carries over.
			CRessourcenAktionTAB.Clear();

			// Writes the cleared ids to the setup table so the stored values match the in-memory
			// fields just emptied.
			CBcSetup.Instance.WriteSetup
				(PrabordDB.CWKLNG.NOWKT( "SETUP_TOUR_ID = '', SETUP_TOUR_POS_ID = '', SETUP_LAST_DONE_TOUR_POS_ID = ''" ));
			// Clears the stored seal numbers for all four resources; the in-memory seal fields are
			// cleared further down for every company setting.
			CBcSetup.Instance.WriteSetup
				(PrabordDB.CWKLNG.NOWKT( "SETUP_PLOMBE_FAHRZEUG = '', SETUP_PLOMBE_HAENGER = '', SETUP_PLOMBE_WAB_FAHRZEUG = '', SETUP_PLOMBE_WAB_HAENGER = ''" ));
			
			var _Ablauf = WkSessionData.Instance.INI_Ablauf;
			// The company setting picks per-customer behaviour; if it is missing, "VALRALIX" is
			// used as the default.
			string firmen_ini = _Ablauf.GetString( global::CWKLNG.NOWKT( "Allgemein" ), global::CWKLNG.NOWKT( "Firma" ), global::CWKLNG.NOWKT( "VALRALIX" ) );

			// Only for this one company value are the vehicle, trailer and swap-body assignments
			// dropped, both in memory and in the setup table. Under any other setting they stay
			// assigned after the cancel.
			if( firmen_ini == global::CWKLNG.NOWKT( "RENVIVO" ) )
			{
				CBcSetup.Instance.m_strFahrzeug = string.Empty;
				CBcSetup.Instance.m_strTrailer = string.Empty;

				CBcSetup.Instance.m_strFahrzeugNrFremd = string.Empty;
				CBcSetup.Instance.m_strTrailerNrFremd = string.Empty;

				CBcSetup.Instance.m_strWABFahrzeug = string.Empty;
				CBcSetup.Instance.m_strWABTrailer = string.Empty;

				CBcSetup.Instance.WriteSetup
					(PrabordDB.CWKLNG.NOWKT( "SETUP_FAHRZEUG = '', SETUP_HAENGER = '', SETUP_WAB_FAHRZEUG = '', SETUP_WAB_HAENGER = '', SETUP_FAHRZEUG_NRFREMD = '', SETUP_HAENGER_NRFREMD = ''" ));
			}
			// Seal numbers in memory are cleared regardless of the company setting.
			CBcSetup.Instance.m_strPlombennummer_Fahrzeug = string.Empty;
			CBcSetup.Instance.m_strPlombennummer_Trailer = string.Empty;
			CBcSetup.Instance.m_strPlombennummer_WABFahrzeug = string.Empty;
			CBcSetup.Instance.m_strPlombennummer_WABTrailer = string.Empty;

			// Resets the done flags of all four resources, so the next tour starts with no
			// resource action marked as done.
			CBcSetup.Instance.m_bDoneAktionFahrzeug = false;
			CBcSetup.Instance.m_bDoneAktionTrailer = false;
			CBcSetup.Instance.m_bDoneAktionWABFahrzeug = false;
			CBcSetup.Instance.m_bDoneAktionWABTrailer = false;

			// The swapped flags are reset for the same four resources, matching the done flags
			// above.
			CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht = false;
			CBcSetup.Instance.m_bDoneAktionTrailerGetauscht = false;
			CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht = false;
			CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht = false;

			// Target ("Soll") resource numbers are emptied, so no expectation from the cancelled
			// tour remains.
			CBcSetup.Instance.m_strFahrzeugSoll = string.Empty;
			CBcSetup.Instance.m_strTrailerSoll = string.Empty;
			CBcSetup.Instance.m_strWABFahrzeugSoll = string.Empty;
			CBcSetup.Instance.m_strWABTrailerSoll = string.Empty;

			// Activity and driving flag change under one lock on the ThreadData instance, so code
			// locking the same instance sees both old or both new values.
			lock (ThreadData.Instance)
			{
				ThreadData.Instance.m_nCurActivity = CBcSetup.Instance.m_nStillDefault;
				ThreadData.Instance.m_bFahrt = false;
			}

			// Notifies activity-changed listeners with no payload only after ThreadData already
			// holds the default activity.
			WkScheduler<IWkActivityChanged>.Instance.ScheduleData( null );

			// Persists the same default activity into SETUP_AKTION; for example, an
			// m_nStillDefault of 3 produces "SETUP_AKTION = 3".
			var sql = string.Format( PrabordDB.CWKLNG.NOWKT( "SETUP_AKTION = {0}" ), CBcSetup.Instance.m_nStillDefault );
			CBcSetup.Instance.WriteSetup( sql );

			// Satzart 211 with two zero arguments is sent only when AppModus.IstFremdfahrer() is
			// false.
			if (AppModus.IstFremdfahrer() == false)
			{
				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211( 0, 0 );
			}
			
			return true;
		}

		//--------------------------------------------------------------------------------------
		public static bool UnreadMailExist()
		//
		//--------------------------------------------------------------------------------------
		{
			// Counts inbox rows with PE_KZ_GELESEN=0. The result is true only for a count above
			// zero, and false when the cursor returns no row.
			using( CDbCursorSql curTourstation = new CDbCursorSql() )
			{
				String strSQL = PrabordDB.CWKLNG.NOWKT( "SELECT COUNT(*) AS ANZ FROM Posteingang WHERE PE_KZ_GELESEN=0" );
				curTourstation.Open( strSQL );

				if( !curTourstation.MoveFirst() )	{	return false;	}

				int iAnzUnreadMail = curTourstation.GetInt( PrabordDB.CWKLNG.NOWKT( "ANZ" ) );

				return( iAnzUnreadMail > 0 );
			}
		}

		//--------------------------------------------------------------------------------------
		public static int UnreadMailCount()
		//
		//--------------------------------------------------------------------------------------
		{
			using( CDbCursorSql curTourstation = new CDbCursorSql() )
			{
				// Counts distinct PE_ORGID values among unread rows, so unread rows with PE_ORGID
				// A, A and B give 2, not 3.
				String strSQL = PrabordDB.CWKLNG.NOWKT( "SELECT COUNT(DISTINCT PE_ORGID) AS ANZ FROM Posteingang WHERE PE_KZ_GELESEN=0" );
				curTourstation.Open( strSQL );

				// If no row comes back, the method returns 0, the same as when nothing is unread.
				if( !curTourstation.MoveFirst() )	{	return 0;	}

				return curTourstation.GetInt( PrabordDB.CWKLNG.NOWKT( "ANZ" ) );
			}
		}

		//--------------------------------------------------------------------------------------
		public static bool GetFahrzeugDaten
		//
		//
		(
			String				strFahrzeugNummer, 
			FAHRZEUG_DATEN		aDBFahrzeugDaten
		)
		//--------------------------------------------------------------------------------------
		{
			// Looks up the vehicle by FAHRZEUG_ID. With no match it returns false and
			// aDBFahrzeugDaten is left unchanged; otherwise the first row is copied.
			using( CDbCursorSql curFahrzeug = new CDbCursorSql() )
			{
				String strSQL = String.Format
					(PrabordDB.CWKLNG.NOWKT( "SELECT * FROM Fahrzeug WHERE FAHRZEUG_ID  = '{0}'" ), EscapeSqlWert( strFahrzeugNummer ) );
			
				curFahrzeug.Open( strSQL );

				if( !curFahrzeug.MoveFirst() )
				{
					return false;
				}
				// strNummer takes the argument as passed, not a column value.
				aDBFahrzeugDaten.strNummer = strFahrzeugNummer;
				aDBFahrzeugDaten.strKennzeichen = curFahrzeug.GetString( PrabordDB.CWKLNG.NOWKT( "FAHRZEUG_KENNZEICHEN" ) );

				aDBFahrzeugDaten.iLadegewicht = curFahrzeug.GetInt( PrabordDB.CWKLNG.NOWKT( "FAHRZEUG_LADEGEWICHT" ) );
				aDBFahrzeugDaten.iLeergewicht = curFahrzeug.GetInt( PrabordDB.CWKLNG.NOWKT( "FAHRZEUG_LEERGEWICHT" ) );
				aDBFahrzeugDaten.iGesamtgewicht = curFahrzeug.GetInt( PrabordDB.CWKLNG.NOWKT( "FAHRZEUG_GESAMTGEWICHT" ) );

				string strEigenFremd = curFahrzeug.GetString( PrabordDB.CWKLNG.NOWKT( "FAHRZEUG_EIGEN_FREMD" )  );

				// The owned/third-party flag is stored as text and converted with WkUtil.ToInt;
				// product shelf life below is handled the same way.
				aDBFahrzeugDaten.iEigenFremd = JalreRio.WkUtil.ToInt( strEigenFremd );

				aDBFahrzeugDaten.strGestellFahrzeug = curFahrzeug.GetString( PrabordDB.CWKLNG.NOWKT( "FAHRZEUG_GESTELL_FAHRZEUG" ) );
				aDBFahrzeugDaten.strStellplatz = curFahrzeug.GetString( PrabordDB.CWKLNG.NOWKT( "FAHRZEUG_STELLPLATZ" )  );

				string strProdHaltbarkeit = curFahrzeug.GetString (PrabordDB.CWKLNG.NOWKT( "FAHRZEUG_PROD_HALTBARKEIT" )  );
				
				aDBFahrzeugDaten.iProdHaltbarkeit = JalreRio.WkUtil.ToInt( strProdHaltbarkeit);

				aDBFahrzeugDaten.dVolumenGeladen = curFahrzeug.GetDouble( PrabordDB.CWKLNG.NOWKT( "FAHRZEUG_VOLUMEN_GELADEN" ) );


				aDBFahrzeugDaten.strTypIntern=curFahrzeug.GetString( PrabordDB.CWKLNG.NOWKT( "FAHRZEUG_TYP_INTERN" ) );

				// Length, width and height go into fields whose names carry an MM suffix; the
				// values are copied unconverted.
				aDBFahrzeugDaten.LengthMM = curFahrzeug.GetInt (PrabordDB.CWKLNG.NOWKT( "FAHRZEUG_LAENGE" ) );
				aDBFahrzeugDaten.WidthMM = curFahrzeug.GetInt (PrabordDB.CWKLNG.NOWKT( "FAHRZEUG_BREITE" ) );
				aDBFahrzeugDaten.HeightMM = curFahrzeug.GetInt (PrabordDB.CWKLNG.NOWKT( "FAHRZEUG_HOEHE" ) );
				aDBFahrzeugDaten.NoOfAxles = curFahrzeug.GetInt (PrabordDB.CWKLNG.NOWKT( "FAHRZEUG_ACHSEN" ) );

				aDBFahrzeugDaten.strExtFzNum = curFahrzeug.GetString( PrabordDB.CWKLNG.NOWKT( "FAHRZEUG_EXT_NUM" ) );
				aDBFahrzeugDaten.strExtFzNum2 = curFahrzeug.GetString( PrabordDB.CWKLNG.NOWKT( "FAHRZEUG_EXT_NUM_2" ) );
			}

			return true;
		}

		//--------------------------------------------------------------------------------------
		public static bool IsIxvovoGeru(string strTourPosID)
		//
		//--------------------------------------------------------------------------------------
		{
			var _Ablauf = WkSessionData.Instance.INI_Ablauf;
			string firmen_ini = _Ablauf.GetString( global::CWKLNG.NOWKT( "Allgemein" ), global::CWKLNG.NOWKT( "Firma" ), global::CWKLNG.NOWKT( "VALRALIX" ) );

			// Only for the "CALRILIA" company setting can a stop qualify; every other setting
			// returns false without a query.
			if( firmen_ini != global::CWKLNG.NOWKT( "CALRILIA" ) )	{	return false;	}

			// Searches only within the active tour, CBcSetup.m_strTourID. The result is true only
			// when the stop exists and its TOURPOS_KDNR starts with the prefix checked below; a
			// missing stop gives false.
			using(CDbCursorSql curTourstation = new CDbCursorSql())
			{
				string strSQL = string.Format(PrabordDB.CWKLNG.NOWKT( "SELECT TOURPOS_KDNR FROM Tourstation WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'" ), EscapeSqlWert( strTourPosID ), EscapeSqlWert( CBcSetup.Instance.m_strTourID ) );
				curTourstation.Open(strSQL);
				if(curTourstation.MoveFirst())
				{
					return curTourstation.GetString( global::CWKLNG.NOWKT( "TOURPOS_KDNR" ) ).StartsWith( global::CWKLNG.NOWKT( "S4K" ));
				}
			}
			return false;
		}  
		//--------------------------------------------------------------------------------------
		public static string GetKundenName( string strTourId, string strTourPosId )
		//
		//--------------------------------------------------------------------------------------
		{
			// The default result is the stop id itself, so the caller gets text even when no stop
			// row or name exists.
			string strKundenname = strTourPosId;

			string strSQL;

			strSQL = String.Format
				( PrabordDB.CWKLNG.NOWKT(  "SELECT * FROM Tourstation WHERE TOURPOS_TOURID = '{0}'  AND TOURPOS_ID = '{1}'" ),
					EscapeSqlWert( strTourId ), EscapeSqlWert( strTourPosId ) );

			using( CDbCursorSql curTourstation = new CDbCursorSql() )
			{
				curTourstation.Open( strSQL );

				// TOURPOS_NAME1 replaces the default only when it is non-empty; for example, a
				// stop "0815" without a row or name returns "0815".
				if( curTourstation.MoveFirst() )
				{
					String strName1 = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_NAME1") );
					if( !String.IsNullOrEmpty( strName1 ) ) { strKundenname = strName1; }
				}
			}
			return strKundenname;
		}

		//--------------------------------------------------------------------------------------
		public static	void	GetKundenDaten
		(
			String				strTourID, 
			String				strTyp,		//	Q, S, Z, <TourPosID>
			DB_KUNDEN_DATEN		aDBKundenDaten
		)
		//--------------------------------------------------------------------------------------
		{
			// The second argument selects the stop within the tour. "Q" matches customer type Q,
			// "S" matches sequence number 0, and "Z" matches sequence number 99. Any other value
			// is taken as the stop id.
			string strSQL = String.Format(PrabordDB.CWKLNG.NOWKT( "SELECT * FROM Tourstation WHERE TOURPOS_TOURID = '{0}'" ), EscapeSqlWert( strTourID ) );

			if     ( strTyp == global::CWKLNG.NOWKT("Q") ) { strSQL += PrabordDB.CWKLNG.NOWKT(" AND TOURPOS_KD_ART = 'Q'"); }
			else if( strTyp == global::CWKLNG.NOWKT("S") ) { strSQL += PrabordDB.CWKLNG.NOWKT(" AND TOURPOS_LFNR = 0"    ); }
			else if( strTyp == global::CWKLNG.NOWKT("Z") ) { strSQL += PrabordDB.CWKLNG.NOWKT(" AND TOURPOS_LFNR = 99"   ); }
			else
			{
				string strAdd = string.Format(PrabordDB.CWKLNG.NOWKT( " AND TOURPOS_ID = '{0}'" ), EscapeSqlWert( strTyp ) );

				strSQL += strAdd;
			}
			using( CDbCursorSql curTourstation = new CDbCursorSql() )
			{
				curTourstation.Open( strSQL );

				// With no matching row the method returns and leaves aDBKundenDaten as it was; the
				// void return gives the caller no signal.
				if( !curTourstation.MoveFirst() )	{	return;	}

				aDBKundenDaten.strKdNr = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_KDNR") );
				aDBKundenDaten.strKdArt = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_KD_ART") );
				aDBKundenDaten.strName1 = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_NAME1") );
				aDBKundenDaten.strName2 = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_NAME2") );
				aDBKundenDaten.strStrasse = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_STRASSE") );
				aDBKundenDaten.strLand = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_LAND") );
				aDBKundenDaten.strPLZ = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_PLZ") );
				aDBKundenDaten.strOrt = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_ORT") );
				aDBKundenDaten.strTelefon = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_TELEFON") );
				aDBKundenDaten.strMobilTelefon = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_MOBILTELEFON") );
				aDBKundenDaten.strAnsprech1 = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_ANSPRECH1") );
				aDBKundenDaten.strAnsprech2 = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_ANSPRECH2") );
				aDBKundenDaten.strKdGebiet = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_KD_GEBIET") );
				aDBKundenDaten.strRFID = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_RFID") );
				aDBKundenDaten.iSollPause = curTourstation.GetInt( PrabordDB.CWKLNG.NOWKT("TOURPOS_SOLL_PAUSE") );
				aDBKundenDaten.iFahrPause1 = curTourstation.GetInt( PrabordDB.CWKLNG.NOWKT("TOURPOS_FAHR_PAUSE_1") );
				aDBKundenDaten.iFahrPause2 = curTourstation.GetInt( PrabordDB.CWKLNG.NOWKT("TOURPOS_FAHR_PAUSE_2") );
			}
		}

		//--------------------------------------------------------------------------------------
		public static bool GetTrailerDaten
		//
		//
		(
			String				strTrailerNummer, 
			TRAILER_DATEN		aDBTrailerDaten
		)
		//--------------------------------------------------------------------------------------
		{
			// Same pattern as the vehicle lookup, with a smaller field set: no parking place,
			// shelf life, internal type or external numbers.
			using( CDbCursorSql curTrailer = new CDbCursorSql() )
			{
				String		strSQL;
				
				strSQL = String.Format(PrabordDB.CWKLNG.NOWKT( "SELECT * FROM Trailer WHERE TRAILER_ID  = '{0}'" ), EscapeSqlWert( strTrailerNummer ) );
			
				curTrailer.Open( strSQL );

				if( !curTrailer.MoveFirst() )
				{
					return false;
				}
				aDBTrailerDaten.strNummer = strTrailerNummer;
				aDBTrailerDaten.strKennzeichen = curTrailer.GetString( PrabordDB.CWKLNG.NOWKT( "TRAILER_KENNZEICHEN" ) );

				aDBTrailerDaten.iLadegewicht = curTrailer.GetInt( PrabordDB.CWKLNG.NOWKT( "TRAILER_LADEGEWICHT" ) );
				aDBTrailerDaten.iLeergewicht = curTrailer.GetInt( PrabordDB.CWKLNG.NOWKT( "TRAILER_LEERGEWICHT" ) );
				aDBTrailerDaten.iGesamtgewicht = curTrailer.GetInt( PrabordDB.CWKLNG.NOWKT( "TRAILER_GESAMTGEWICHT" ) );
				
				string strEigenFremd = curTrailer.GetString( PrabordDB.CWKLNG.NOWKT( "TRAILER_EIGEN_FREMD" )  );

				aDBTrailerDaten.iEigenFremd = JalreRio.WkUtil.ToInt( strEigenFremd );

				aDBTrailerDaten.strGestellFahrzeug = curTrailer.GetString( PrabordDB.CWKLNG.NOWKT( "TRAILER_GESTELL_FAHRZEUG" ) );

				aDBTrailerDaten.dVolumenGeladen = curTrailer.GetDouble( PrabordDB.CWKLNG.NOWKT( "TRAILER_VOLUMEN_GELADEN" ) );


				aDBTrailerDaten.LengthMM = curTrailer.GetInt (PrabordDB.CWKLNG.NOWKT( "TRAILER_LAENGE" )	);
				aDBTrailerDaten.WidthMM = curTrailer.GetInt (PrabordDB.CWKLNG.NOWKT( "TRAILER_BREITE" )	);
				aDBTrailerDaten.HeightMM = curTrailer.GetInt (PrabordDB.CWKLNG.NOWKT( "TRAILER_HOEHE" )	);
				aDBTrailerDaten.NoOfAxles = curTrailer.GetInt (PrabordDB.CWKLNG.NOWKT( "TRAILER_ACHSEN" ));
			}

			return true;
		}

		//--------------------------------------------------------------------------------------
		public static bool GetWechselbrueckeDaten
		//
		//
		(
			string					strWABNummer, 
			WAB_DATEN			aDBWABDaten
		)
		//--------------------------------------------------------------------------------------
		{
			// Unlike the vehicle and trailer lookups, the owned/third-party flag is read directly
			// as an int here.
			string strSQL = String.Format(PrabordDB.CWKLNG.NOWKT( "SELECT * FROM Wechselbruecke WHERE WAB_ID  = '{0}'" ), EscapeSqlWert( strWABNummer ) );

			using( CDbCursorSql curWechselbruecke = new CDbCursorSql() )
			{
				curWechselbruecke.Open( strSQL );

				if( !curWechselbruecke.MoveFirst() )
				{
					return false;
				}
				aDBWABDaten.strNummer = strWABNummer;
				aDBWABDaten.strBezeichnung = curWechselbruecke.GetString( PrabordDB.CWKLNG.NOWKT( "WAB_BEZEICHNUNG" ) );
				aDBWABDaten.iEigenFremd = curWechselbruecke.GetInt( PrabordDB.CWKLNG.NOWKT( "WAB_EIGEN_FREMD" ) );
			}
			return true;
		}

		//--------------------------------------------------------------------------------------
		public	static	void	GetTourRessource
		(
			String				strTourID, 
			String				strTourPosID, 
			int					iTyp, 
			String				strRessourceNr, 
			RESSOURCE_DATEN		pRessourceDaten
		)	
		//--------------------------------------------------------------------------------------
		{
			// A null target ends the method without reading anything.
			if( pRessourceDaten == null )	{ return;};

			pRessourceDaten.strTourID 		= strTourID;
			pRessourceDaten.strTourPosID 	= strTourPosID;
			pRessourceDaten.iTyp 			= iTyp;
			pRessourceDaten.strRessourceNr 	= strRessourceNr;
			// Starts as 0, drop off; it changes only if a TourRessourcen row names this stop as
			// the pickup stop.
			pRessourceDaten.iVorgabe 		= 0;    //	0 = abzustoßen, 1 = aufzunehmen

			DB_KUNDEN_DATEN rDBKundenDaten = new DB_KUNDEN_DATEN();

			// Passes the stop id as the type argument, so GetKundenDaten matches by TOURPOS_ID
			// unless the id is exactly "Q", "S" or "Z". Only the town is taken; if no row is
			// found, the town is whatever a new DB_KUNDEN_DATEN holds.
			GetKundenDaten( strTourID, strTourPosID, rDBKundenDaten );

			pRessourceDaten.strOrt = rDBKundenDaten.strOrt;

			// Plate, owned/third-party flag and frame vehicle come from the master table matching
			// the resource type. The lookup's return value is ignored, so an unknown number leaves
			// the values of a freshly created object.
			if	   ( pRessourceDaten.iTyp == (int)RESSOURCE_DATEN.Ressource.Fahrzeug	)
			{
				FAHRZEUG_DATEN rFahrzeugDaten = new FAHRZEUG_DATEN();
				GetFahrzeugDaten( strRessourceNr, rFahrzeugDaten );
				pRessourceDaten.strKennzeichen = rFahrzeugDaten.strKennzeichen;
				pRessourceDaten.iEigenFremd = rFahrzeugDaten.iEigenFremd; 
				pRessourceDaten.strGestellFahrzeug = rFahrzeugDaten.strGestellFahrzeug;
			}
			else if( pRessourceDaten.iTyp == (int)RESSOURCE_DATEN.Ressource.Trailer	)
			{
				TRAILER_DATEN rTrailerDaten = new TRAILER_DATEN();
				GetTrailerDaten( strRessourceNr, rTrailerDaten );
				pRessourceDaten.strKennzeichen = rTrailerDaten.strKennzeichen;
				pRessourceDaten.iEigenFremd = rTrailerDaten.iEigenFremd; 
				pRessourceDaten.strGestellFahrzeug = rTrailerDaten.strGestellFahrzeug;
			}
			else if( pRessourceDaten.iTyp == (int)RESSOURCE_DATEN.Ressource.WABFahrzeug	||
				     pRessourceDaten.iTyp == (int)RESSOURCE_DATEN.Ressource.WABTrailer					)
			{
				WAB_DATEN rWABDaten = new WAB_DATEN();
				GetWechselbrueckeDaten( strRessourceNr, rWABDaten );
				pRessourceDaten.strKennzeichen = rWABDaten.strBezeichnung;
				pRessourceDaten.iEigenFremd = rWABDaten.iEigenFremd; 
				// Swap bodies supply their description as the plate and the fixed value "0" as
				// frame vehicle.
				pRessourceDaten.strGestellFahrzeug = global::CWKLNG.NOWKT("0");
			}


			CDbCursorSql curTourRessourcen = new CDbCursorSql();

			string strSQL;
			
			// Selects resource rows of this tour and type where the stop is either the pickup or
			// the drop-off stop; only the first row is used.
			strSQL  = PrabordDB.CWKLNG.NOWKT( "SELECT * FROM TourRessourcen WHERE " );
			string sql = string.Format(PrabordDB.CWKLNG.NOWKT( "TOUR_RESSOURCE_TOUR_ID = '{0}' AND " ), EscapeSqlWert( strTourID ) );
			strSQL +=sql;

			sql = string.Format(PrabordDB.CWKLNG.NOWKT( "(TOUR_RESSOURCE_TOURPOSID_AUF = '{0}' OR TOUR_RESSOURCE_TOURPOSID_AB  = '{1}') AND " ), EscapeSqlWert( strTourPosID ), EscapeSqlWert( strTourPosID ) );
			strSQL+=sql;

			sql = string.Format(PrabordDB.CWKLNG.NOWKT( "TOUR_RESSOURCE_TYP = {0}"), iTyp );
			strSQL+=sql;

			curTourRessourcen.Open( strSQL );

			if( curTourRessourcen.MoveFirst() )
			{
				string strAuf = curTourRessourcen.GetString( PrabordDB.CWKLNG.NOWKT( "TOUR_RESSOURCE_TOURPOSID_AUF" ) );
				// The drop-off column is checked first, so a row naming this stop as both drop-off
				// and pickup yields 0.
				if     ( curTourRessourcen.GetString( PrabordDB.CWKLNG.NOWKT( "TOUR_RESSOURCE_TOURPOSID_AB" ) ) == strTourPosID )
				{
					pRessourceDaten.iVorgabe = 0;    //	abzustoßen
				}
				else if( strAuf == strTourPosID            )
				{
					pRessourceDaten.iVorgabe = 1;    //	aufzunehmen
				}
				// The recorded value and seal number are read with GetValue rather than GetString.
				pRessourceDaten.strErfassterWert	= curTourRessourcen.GetValue( PrabordDB.CWKLNG.NOWKT( "TOUR_RESSOURCE_ERFASSTER_WERT" ) );
				pRessourceDaten.strPlombennummer 	= curTourRessourcen.GetValue( PrabordDB.CWKLNG.NOWKT( "TOUR_RESSOURCE_PLOMBE_NR" )	   );
			}
		}

		//--------------------------------------------------------------------------------------
		public static	void	UpdateTourResource
		(
			RESSOURCE_DATEN		pRessourceDaten
		)
		//--------------------------------------------------------------------------------------
		{
			if( pRessourceDaten == null )	{ return;};

			// Builds an UPDATE of the recorded value and seal number for the resource row matching
			// tour and type. The stop condition is chosen by iVorgabe: 0 matches the drop-off
			// column and 1 the pickup column.
			CDbCursorSql curTourRessource = new CDbCursorSql();

			string strSQL1;
			string strSQL2;
			string strSQL3 = string.Empty;
			
			strSQL1 = string.Format(PrabordDB.CWKLNG.NOWKT( "UPDATE TourRessourcen SET TOUR_RESSOURCE_ERFASSTER_WERT = '{0}', TOUR_RESSOURCE_PLOMBE_NR = '{1}' " ), EscapeSqlWert( pRessourceDaten.strErfassterWert ), EscapeSqlWert( pRessourceDaten.strPlombennummer ) );
			strSQL2 = string.Format(PrabordDB.CWKLNG.NOWKT( "WHERE TOUR_RESSOURCE_TOUR_ID = '{0}' AND TOUR_RESSOURCE_TYP = {1} AND " ), EscapeSqlWert( pRessourceDaten.strTourID ), pRessourceDaten.iTyp );

			// Only iVorgabe 0 or 1 add a stop condition to the statement text.
			if     ( pRessourceDaten.iVorgabe == 0 )
			{
				strSQL3 = string.Format(PrabordDB.CWKLNG.NOWKT( "TOUR_RESSOURCE_TOURPOSID_AB  = '{0}'"  ), EscapeSqlWert( pRessourceDaten.strTourPosID ) );
			}
			else if( pRessourceDaten.iVorgabe == 1 )
			{
				strSQL3 = string.Format(PrabordDB.CWKLNG.NOWKT( "TOUR_RESSOURCE_TOURPOSID_AUF  = '{0}'" ), EscapeSqlWert( pRessourceDaten.strTourPosID ) );
			}

			string strSQL  = strSQL1 + strSQL2 + strSQL3;
			TR.Begin();  
		}

		//--------------------------------------------------------------------------------------
		public static bool IstBegegnungsposition
		(
			String				strTourID, 
			String				strTourPosID
		)
		//--------------------------------------------------------------------------------------
		{
			// This overload calls the three-argument version with a throwaway list, so callers get
			// only the yes/no result.
			CStringArray pArRessourcenTypen = new CStringArray();

			return IstBegegnungsposition( strTourID, strTourPosID, pArRessourcenTypen );
		}

		//--------------------------------------------------------------------------------------
		public static bool IstBegegnungsposition
		(
			String				strTourID, 
			String				strTourPosID,
			CStringArray		arRessourcenTypen
		)
		//
		//'KZ_TAUSCHEN' als Schlüsselwort um eine Begegnung zu identifizieren reicht nicht aus, da in diesem Feld auch andere Ressourcen gekennzeichnet werden (z.B. Wechselpritsche).
		//Deshalb wird zusätzlich der 'TOUR_RESSOURCE_TYP' ausgelesen und als Ergebnis zurückgegeben.  
		//--------------------------------------------------------------------------------------
		{
			// The list is emptied first, so it holds only the types found by this call.
			arRessourcenTypen.RemoveAll();
			CMapStringToString mapAuf = new CMapStringToString();
			CMapStringToString mapAb = new CMapStringToString();
			   //key = strRessourceTyp;   value = strRessourceNr;  

			CDbCursorSql curTourRessourcen = new CDbCursorSql();

			String strSQL;
				
			strSQL  = PrabordDB.CWKLNG.NOWKT( "SELECT * FROM TourRessourcen WHERE " );
			// Reads every resource row of the tour where this stop is the pickup or the drop-off
			// stop.
			string sql = string.Format(PrabordDB.CWKLNG.NOWKT( "TOUR_RESSOURCE_TOUR_ID = '{0}' AND (TOUR_RESSOURCE_TOURPOSID_AUF = '{1}' OR TOUR_RESSOURCE_TOURPOSID_AB  = '{2}')" ), EscapeSqlWert( strTourID ), EscapeSqlWert( strTourPosID ), EscapeSqlWert( strTourPosID ) );
			strSQL+=sql;
			curTourRessourcen.Open( strSQL );

			if( curTourRessourcen.MoveFirst() )
			{
				do
				{
					string strAuf = curTourRessourcen.GetString( PrabordDB.CWKLNG.NOWKT( "TOUR_RESSOURCE_TOURPOSID_AUF" ) );
					string strAb = curTourRessourcen.GetString( PrabordDB.CWKLNG.NOWKT( "TOUR_RESSOURCE_TOURPOSID_AB" )  );

					string strRessourceNr = curTourRessourcen.GetString( PrabordDB.CWKLNG.NOWKT( "TOUR_RESSOURCE_NR" )   );
					int iTyp = curTourRessourcen.GetInt( PrabordDB.CWKLNG.NOWKT( "TOUR_RESSOURCE_TYP" ) );
					int iTauschen = curTourRessourcen.GetInt( PrabordDB.CWKLNG.NOWKT( "TOUR_RESSOURCE_KZ_TAUSCHEN" ) );
					
					// The numeric resource type becomes the map key; for example, type 2 becomes
					// "2".
					string strTyp = String.Format( global::CWKLNG.NOWKT("{0}"), iTyp );
					// Only rows with a non-zero KZ_TAUSCHEN flag are collected; the header above
					// explains why the type is returned as well.
					if( !string.IsNullOrEmpty( strTyp ) && iTauschen != 0 )	
					{ 
						// A row goes into the pickup or drop-off map by which column names this
						// stop. SetAt runs only when Lookup returns 0 for the type, so the first
						// resource number stored for a type is kept.
						if     ( strAuf == strTourPosID ){ if( mapAuf.Lookup( strTyp, ref strRessourceNr ) == 0 )
																mapAuf.SetAt( strTyp, strRessourceNr );
														}
				        else if( strAb  == strTourPosID ){ if( mapAb.Lookup( strTyp, ref strRessourceNr ) == 0 )
																mapAb.SetAt( strTyp, strRessourceNr  );  
														}
					}
				}
				while( curTourRessourcen.MoveNext() );
			}
 	
			String  strAufnehmen = String.Empty;
			String  strAbstossen = String.Empty;

			// The result lists only types in the drop-off map. For example, an exchange-flagged
			// trailer dropped here as type 2 yields a list of "2" and true, even if a vehicle is
			// also picked up.
			foreach( string strTyp in mapAb.Keys() )
			{
				if( mapAb.Lookup( strTyp, ref strAbstossen ) != 0)
				{ 
					arRessourcenTypen.Add( strTyp );
				}

			}

			// The method returns true when at least one exchange type was dropped off at this
			// stop.
			if( arRessourcenTypen.GetCount() > 0 ) { return true; }
			return false;
		}

		//--------------------------------------------------------------------------------------
		public static	string GetTrailerStellplatz( string strTrailerID )
		//
		//--------------------------------------------------------------------------------------
		{
			// Returns null for an empty id or an unknown trailer; otherwise it returns the parking
			// place column of the first row.
			if( string.IsNullOrEmpty(strTrailerID)) { return null; }

			string strSQL = string.Format(PrabordDB.CWKLNG.NOWKT( "SELECT TRAILER_STELLPLATZ FROM Trailer WHERE TRAILER_ID = '{0}'" ), EscapeSqlWert( strTrailerID ) );

			using( CDbCursorSql curTrailer = new CDbCursorSql() )
			{
				curTrailer.Open( strSQL );

				if( !curTrailer.MoveFirst() ) { return null; }
				return curTrailer.GetString( PrabordDB.CWKLNG.NOWKT("TRAILER_STELLPLATZ") );
			}
		}

		//--------------------------------------------------------------------------------------
		public static	string GetFahrzeugStellplatz( string strFazID )
		//
		//--------------------------------------------------------------------------------------
		{
			// Same as the trailer version, but against the Fahrzeug table.
			if( string.IsNullOrEmpty(strFazID)) { return null; }
			string strSQL = string.Format(PrabordDB.CWKLNG.NOWKT( "SELECT FAHRZEUG_STELLPLATZ FROM Fahrzeug WHERE FAHRZEUG_ID = '{0}'" ), EscapeSqlWert( strFazID ) );

			using( CDbCursorSql curFahrzeug = new CDbCursorSql() )
			{
				curFahrzeug.Open( strSQL );

				if( !curFahrzeug.MoveFirst() ) { return null; }

				return curFahrzeug.GetString( PrabordDB.CWKLNG.NOWKT("FAHRZEUG_STELLPLATZ") );
			}
		}

		//--------------------------------------------------------------------------------------
		public static	string GetWABStellplatz( string strFazID )
		//
		//--------------------------------------------------------------------------------------
		{
			return "";
		}
          
		//--------------------------------------------------------------------------------------
		public	static bool GetGGVSTexte
		//
		//
		(
			string strTourPosID, 
			out string strGGVS1, 
			out string strGGVS2
		)
		//--------------------------------------------------------------------------------------
		{
			bool bOK;

			bOK = false;

			// The out values start as empty strings, so a caller reading them after a false return
			// gets "" rather than null.
			strGGVS1 = "";
			strGGVS2 = "";

			using(CDbCursorSql curVE = new CDbCursorSql())
			{
				// Uses the first shipping unit unloaded at this stop; VE_MAIL4 and VE_MAIL5 carry
				// the two dangerous-goods texts.
				string strSQL = String.Format(PrabordDB.CWKLNG.NOWKT( "SELECT VE_MAIL4, VE_MAIL5 FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' " ), EscapeSqlWert( strTourPosID ) );
 
				curVE.Open( strSQL );

                // With no shipping unit unloaded at this stop, the method returns false and both
                // texts stay empty.
                if(!curVE.MoveFirst() ) {return bOK;}

				strGGVS1 = curVE.GetValue( PrabordDB.CWKLNG.NOWKT("VE_MAIL4") );
				strGGVS2 = curVE.GetValue( PrabordDB.CWKLNG.NOWKT("VE_MAIL5") );

				bOK = true;
				return bOK;
			}
		}

		//--------------------------------------------------------------------------------------
		public	static bool HasVKSTInfo( string strTourPosID )
		//
		//--------------------------------------------------------------------------------------
		{
			var _Ablauf = WkSessionData.Instance.INI_Ablauf;
			string firmen_ini = _Ablauf.GetString( global::CWKLNG.NOWKT( "Allgemein" ), global::CWKLNG.NOWKT( "Firma" ), global::CWKLNG.NOWKT( "VALRALIX" ) );

			// Chooses the lookup by company: "CALRILIA" also checks the unloading stops of goods
			// loaded here.
			if( firmen_ini == global::CWKLNG.NOWKT( "CALRILIA" ) ) { return HasVKSTInfo2( strTourPosID ); }
			// For every other company setting, only the stop's own two VKST fields are checked.
			return HasVKSTInfo1( strTourPosID );
		}
//--------------------------------------------------------------------------------------
		public	static bool HasVKSTInfo1( string strTourPosID )
		//
		//--------------------------------------------------------------------------------------
		{
			// Looks up the stop by TOURPOS_ID alone, without the tour id. It returns true when
			// either VKST field holds content by VKSTInfoWertIsValid, and false when the stop is
			// missing.
			CDbCursorSql curTourstation = new CDbCursorSql();

			string strSQL = string.Format(PrabordDB.CWKLNG.NOWKT( "SELECT TOURPOS_VKST_INFO1, TOURPOS_VKST_INFO2 FROM Tourstation WHERE TOURPOS_ID = '{0}'" ), EscapeSqlWert( strTourPosID ) );
			curTourstation.Open( strSQL );

			if( !curTourstation.MoveFirst() )
			{
				return false;
			}
			
			string strVKSTInfo1 = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_VKST_INFO1") );
			string strVKSTInfo2 = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_VKST_INFO2") );

			if( VKSTInfoWertIsValid( strVKSTInfo1 ) == false &&
			    VKSTInfoWertIsValid( strVKSTInfo2 ) == false   )  { return false; }
			
			return true;
		}

//--------------------------------------------------------------------------------------
		public	static bool HasVKSTInfo2( string strTourPosID )
		//
		//--------------------------------------------------------------------------------------
		{
			bool bHasVKSTInfo = false;

			// Checks the stop itself plus every unloading stop of shipping units loaded here; the
			// single {0} placeholder fills both places with the same escaped id.
			string strSQL = 

				PrabordDB.CWKLNG.NOWKT( "SELECT TOURPOS_VKST_INFO1, TOURPOS_VKST_INFO2 FROM Tourstation WHERE TOURPOS_ID IN " )

				+ string.Format(PrabordDB.CWKLNG.NOWKT( "(SELECT DISTINCT VE_ID_TOURPOS_ENTLADEN FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' ) OR " +
				  " TOURPOS_ID = '{0}'" ), EscapeSqlWert( strTourPosID ) );

			using( CDbCursorSql curTourstation = new CDbCursorSql() )
			{
				curTourstation.Open( strSQL );

				if( curTourstation.MoveFirst() )
				{
					do
					{
						string strVKSTInfo1 = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_VKST_INFO1") );
						string strVKSTInfo2 = curTourstation.GetString( PrabordDB.CWKLNG.NOWKT("TOURPOS_VKST_INFO2") );

					    bHasVKSTInfo = VKSTInfoWertIsValid( strVKSTInfo1 ) == true ||
							           VKSTInfoWertIsValid( strVKSTInfo2 ) == true;

						// Stops at the first row that has content, so the result is true as soon
						// as one stop qualifies.
						if( bHasVKSTInfo == true ) { break; }
					}
					while( curTourstation.MoveNext() );
				}
			}
			return bHasVKSTInfo;
		}
		//--------------------------------------------------------------------------------------
		public	static bool VKSTInfoWertIsValid( string strVKSTInfo )
		//
		//--------------------------------------------------------------------------------------
		{
			// A value counts as content only after trimming, removing the &cr; and &lf; markers,
			// turning '|' into spaces and trimming again. For example, " &cr;| &lf;" becomes "| ",
			// then "  ", then "" and gives false, while "A|B" gives true.
			if( string.IsNullOrEmpty(strVKSTInfo) ) { return false; }

			string str = strVKSTInfo;
			str = str.Trim();
			if( string.IsNullOrEmpty(str) ) { return false; }
			str = str.Replace(global::CWKLNG.NOWKT("&cr;"), global::CWKLNG.NOWKT(""));
			str = str.Replace(global::CWKLNG.NOWKT("&lf;"), global::CWKLNG.NOWKT(""));
			str = str.Replace( '|', ' ' ).Trim();
			if( string.IsNullOrEmpty(str) ) { return false; }

			return true;
		}
		//--------------------------------------------------------------------------------------
		public	static bool GetVKSTInfo
		//
		//
		(
			string strTourPosID, 
			out string strVKSTInfo1, 
			out string strVKSTInfo2
		)
		//--------------------------------------------------------------------------------------
		{
			// Uses the same company split as HasVKSTInfo: this company value calls GetVKSTInfo2
			// and every other setting calls GetVKSTInfo1, so the text source matches the presence
			// check.
			var _Ablauf = WkSessionData.Instance.INI_Ablauf;
			string firmen_ini = _Ablauf.GetString( global::CWKLNG.NOWKT( "Allgemein" ), global::CWKLNG.NOWKT( "Firma" ), global::CWKLNG.NOWKT( "VALRALIX" ) );

			if( firmen_ini == global::CWKLNG.NOWKT( "CALRILIA" ) ) { return GetVKSTInfo2( strTourPosID, out strVKSTInfo1, out strVKSTInfo2 ); ;}
			return GetVKSTInfo1( strTourPosID, out strVKSTInfo1, out strVKSTInfo2 );
		}
	}
}
