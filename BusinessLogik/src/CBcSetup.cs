/*
 * Holds the device's setup state as one lazily created shared object, filled from three sources in
 * a fixed order. The private constructor runs ClearSetup for built-in defaults. ReadSetup then
 * copies the first row of the Setup table into the fields, or inserts a default row when the table
 * is empty. It ends by calling GetFromObdemexINI, which overwrites action codes, thresholds and
 * timings from the INI files. WriteSetup sends a caller-built SET clause back to the table, and
 * the Fahrzeug and Trailer properties choose between own and foreign vehicle numbers.
 */
using System;
using JalreRio;

namespace BusinessLogik {

 /// <summary>
 /// Die Setup-Daten (Tabelle 'Setup') verwalten.
 /// 
 /// </summary>
 public class CBcSetup {
  /// <summary>Who reports a stop state in record 120: the driver on the device.</summary>
  public enum InstanzSender {
   eSender_Fahrer = 0,
  }

  //================================================================
  // Die gespeicherten Setup-Daten
  //================================================================
  public int m_iTourStatus;
  public int    m_iBildschimModus;            // siehe 'ePDA'
  /// <summary>
  /// Stays -1 from ClearSetup until ReadSetup finds a row and loads SETUP_ID.
  /// </summary>
  public int    m_nSetupID;
  /// <summary>
  /// Drive interval in milliseconds: GetFromObdemexINI reads ZeitIntervallFahrt in seconds,
  /// multiplies by 1000 and raises anything below 60000 to 60000.
  /// </summary>
  public long   m_dwFahrtIntervall;
  /// <summary>
  /// Pause interval in milliseconds, read from ZeitIntervallPause in seconds and raised to at least
  /// 10000.
  /// </summary>
  public long   m_dwPause;
  public string m_strTourID;                  // Touren-ID, welche gerade bearbeitet wird, falls mehrere ausgeliefert wurden
  public string m_strLastDoneTourID;          // die letzte echt durchfuehrte Tour, will es einzigartig haben 
  public string m_strTourPosID;
  public string m_strLastDoneTourPosID;
  public  int   m_iTourPosUnterbrochen;       // -1 falls ok, 0 bis n falls PLZ-Id 0 oder Letzte-Position+1 oder gefundene-Position
  public string m_strFahrzeug;
  /// <summary>
  /// Foreign vehicle number; when it is non-empty it takes precedence over m_strFahrzeug in the
  /// Fahrzeug property.
  /// </summary>
  public string m_strFahrzeugNrFremd;
  public string m_strTrailer;
  /// <summary>
  /// Foreign trailer number; when it is non-empty it takes precedence over m_strTrailer in the
  /// Trailer property.
  /// </summary>
  public string m_strTrailerNrFremd;
  
  public string m_strWABFahrzeug;
  public string m_strWABTrailer;
  
  public string m_strPlombennummer_Fahrzeug;
  public string m_strPlombennummer_Trailer;
  public string m_strPlombennummer_WABFahrzeug;
  public string m_strPlombennummer_WABTrailer;
  /// <summary>
  /// Flag für die autom. Abschluss der Fahrzeugaktion.
  /// </summary>
  public bool m_bDoneAktionFahrzeug = false;
  /// <summary>
  /// Flag für die autom. Abschluss der Anhängeraktion.
  /// </summary>
  public bool m_bDoneAktionTrailer = false;

  /// <summary>
  ///WAB-Fahrzeug- und Anhängeraktion gesondert behandeln
  ///Hier wird jedoch nur die Verbindung gespeichert.
  ///Ist eigentlich gleich wie bei Fahrzeugaktion und Anhängeraktion.
  /// </summary>
  public bool m_bDoneAktionWABFahrzeug = false;
  public bool m_bDoneAktionWABTrailer = false;

  /// <summary>
  ///Jetzt haben wir Flag für den Fahrzeug-/Anhänger-/WAB-Fahrzeug-/WAB-Anhängertausch 
  ///in Touren-/Tourpositionmerkmale
  /// </summary>
  public bool m_bDoneAktionFahrzeugGetauscht;
  public bool m_bDoneAktionTrailerGetauscht;
  public bool m_bDoneAktionWABFahrzeugGetauscht;
  public bool m_bDoneAktionWABTrailerGetauscht;

  /// <summary>
  /// The four ...Soll fields are not assigned by ClearSetup, ReadSetup or GetFromObdemexINI, so
  /// within this class they remain null.
  /// </summary>
  public string m_strFahrzeugSoll;
  public string m_strTrailerSoll;
  public string m_strWABFahrzeugSoll;
  public string m_strWABTrailerSoll;
  public string m_strRichtung;
  public int    m_nGeschwindigkeit;
  /// <summary>
  /// Position is private and is written within this class only by ClearSetup (0.0) and ReadSetup
  /// (SETUP_LATITUDE and SETUP_LONGITUDE).
  /// </summary>
  private double m_dLatitude;
  private double m_dLongitude;
  public string m_strZuletztAngemeldeterFahrer;
  public string m_strZuletztAngemeldetesFahrzeug;
  /// <summary>
  /// An empty driver number here decides in ReadSetup whether the stored role is loaded or forced
  /// to -1.
  /// </summary>
  public string m_strFahrer;
  public string m_strBeifahrer;
  /// <summary>
  /// -1 means no preset role; ReadSetup forces -1 when no driver number is stored and the app is
  /// not in Fremdfahrer mode.
  /// </summary>
  public int m_iRolle;
  public int m_iLastDoneRolle;    // will es einzigartig haben
  /// <summary>
  /// These action codes start with ClearSetup values and are replaced by GetFromObdemexINI from the
  /// Aktionen section; for example, AKTION_FAHRT falls back to 5 when the entry is missing, empty
  /// or unreadable.
  /// </summary>
  public int    m_nFahrtDefault;
  public int    m_nStillDefault;
  public int    m_nAnkunftDefault;
  public int    m_nPauseDefault;
  public int    m_nPauseManuellDefault;
  public int    m_nUmladenDefault;
  public int    m_nActivity;          // fuer welche Aktion ist die Anzeige gedacht

  public int    m_nSchwellGeschw;     // Geschwindigkeit, oberhalb sich das PDA im Fahrtmodus befindet
  public int    m_nOrtungBeimAbbiegen;
  /// <summary>
  /// Filled from BC_ID in the Allgemein section of INI_Prausr; an empty value is logged but still
  /// stored.
  /// </summary>
  public string m_strBCID;
  /// <summary>
  /// Loading and unloading defaults come from STATUS_LADEN (fallback 200) and STATUS_ENTLADEN
  /// (fallback 100).
  /// </summary>
  public int    m_nVEStatLadenDefault;
  public int    m_nVEStatEntladenDefault;
  public int    m_nKzReihenfolgeAenderbar;      // kann die Reihefolge der Positionen geaendert werden (Tour_Kz_Reihenf)
  public int    m_nAnzNachrichtenVerarbeitet;   // damit Signal nicht immer bei einlegen kommt
  public bool   m_bSignalNeuesEreignis;         // mind. einmal das Signal Ereignis ausloesen
  public bool   m_bNeuesMail;                   // mind. einmal das Signal NeueNachricht ausloesen: wird bei Anzeige des Posteingangs zurueckgesetzt
  public string m_ObdemexVersion;
  public int    m_nKzEingabeKm;
  public double m_LaufendeKmManuell;
  public double m_LaufendeKm;
  
  public bool   m_bTaskBarVisibleXP;
  /// <summary>
  /// Set to 1 when ZielMitKoordinaten is empty, otherwise to the parsed value.
  /// </summary>
  public int    m_nZielUeberKoord;
  public int    m_nCANFahrerStatus_0;
  public int    m_nCANFahrerStatus_1;
  public int    m_nCANFahrerStatus_2;

  /// <summary>
  /// Milliseconds: the part of DelayBisWarnungBeiStand before any comma, times 1000, never below 0.
  /// </summary>
  public long m_dwDelayBisWarnungBeiStand;
  /// <summary>
  /// The part after the comma of DelayBisWarnungBeiStand, never below 0; when the entry has no
  /// comma it keeps its previous value.
  /// </summary>
  public int  m_iSoundWarnungBeiStand;

  /// <summary>
  /// Parsed from DelayDauerBisPause and stored as read, without the factor 1000 used for the stand
  /// warning; the sound part after a comma follows the same rules as m_iSoundWarnungBeiStand.
  /// </summary>
  public long m_dwDelayDauerBisPause;
  public int  m_iSoundDauerBisPause;

  /// <summary>
  /// True for any INI value other than an empty string or "0"; the same rule sets
  /// m_bAufgabenUebersicht.
  /// </summary>
  public bool m_bTelefonFunktionen;
  public bool m_bAufgabenUebersicht;
  public string m_strFilterLSNR;


  /// <summary>
  /// This is the only access point because the constructor is private. Lazy&lt;T&gt; with its
  /// default mode creates the object once, even when several threads read Instance at the same
  /// moment.
  /// </summary>
  public static CBcSetup Instance {
   get {
    return lazyInstance.Value;
   }
  }
  /// <summary>
  /// Leaves the object with ClearSetup defaults only; ReadSetup must be called to load the table
  /// and INI values.
  /// </summary>
  private CBcSetup() {
   ClearSetup();
  }
  /// <summary>
  /// Resets fields to built-in defaults and logs the reset. Fields it does not assign, such as the
  /// ...Soll vehicles, m_iSoundWarnungBeiStand's partner values from the table, m_LaufendeKm,
  /// m_LaufendeKmManuell, m_ObdemexVersion, the telephone and overview flags and m_strFilterLSNR,
  /// keep their current values when it is called again on a loaded instance.
  /// </summary>
  public void ClearSetup() {
   WkLogger Log;

   Log = WkEnvironment.Instance.Logger;
   Log.log(CWKLNG.NOWKT("BcSetup: ClearSetup - Clear BCID"));
   this.m_iTourPosUnterbrochen = -1;
   this.m_iTourStatus          = 0;
   this.m_iBildschimModus      = ePDA;
   this.m_nSetupID 			    = -1;
   // 60 * 1000 = 60000 ms, the same floor that GetFromObdemexINI enforces for the drive interval.
   this.m_dwFahrtIntervall     = 60 * 1000;
   this.m_dwPause              = 60 * 1000;
   this.m_strTourID            = "";
   this.m_strLastDoneTourID    = "";
   this.m_strTourPosID         = "";
   this.m_strLastDoneTourPosID = "";
   this.m_strFahrzeug          = "";
   this.m_strTrailer           = "";
   this.m_strFahrzeugNrFremd   = "";
   this.m_strTrailerNrFremd    = "";
   
   this.m_strWABFahrzeug	   = "";
   this.m_strWABTrailer	   = "";
  
   this.m_strPlombennummer_Fahrzeug		= "";
   this.m_strPlombennummer_Trailer		= "";
   this.m_strPlombennummer_WABFahrzeug	= "";
   this.m_strPlombennummer_WABTrailer	= "";
   
   this.m_bDoneAktionFahrzeug		  = false;
   this.m_bDoneAktionTrailer		  = false;
   this.m_bDoneAktionWABFahrzeug	  = false;
   this.m_bDoneAktionWABTrailer	  = false;
   
   this.m_bDoneAktionFahrzeugGetauscht		= false;
   this.m_bDoneAktionTrailerGetauscht		= false;
   this.m_bDoneAktionWABFahrzeugGetauscht	= false;
   this.m_bDoneAktionWABTrailerGetauscht	= false;

   this.m_strRichtung          = "";
   this.m_nGeschwindigkeit     = 0;
   m_dLatitude                 = 0.0;
   m_dLongitude                = 0.0;
   this.m_strZuletztAngemeldeterFahrer   = "";
   this.m_strZuletztAngemeldetesFahrzeug = "";
   this.m_strFahrer            = "";
   this.m_strBeifahrer         = "";
   this.m_iRolle               = -1;
   this.m_iLastDoneRolle       = 0;
   // Replaced by AKTION_FAHRT once ReadSetup runs GetFromObdemexINI.
   this.m_nFahrtDefault        = RecordFIX.STATUS_DRIVE;
   this.m_nStillDefault        = 0;
   this.m_nAnkunftDefault      = 1;
   this.m_nPauseDefault        = 0;
   this.m_nPauseManuellDefault = 4;
   this.m_nUmladenDefault      = 17;
   this.m_nActivity            = 0;    
   this.m_nSchwellGeschw       = 8;
   this.m_nOrtungBeimAbbiegen  = 35;
   this.m_strBCID              = "";
   this.m_nVEStatLadenDefault  = 200;
   this.m_nVEStatEntladenDefault = 100;
   this.m_nKzReihenfolgeAenderbar= 1;     // Tour_Kz_Reihenfolge
   this.m_nAnzNachrichtenVerarbeitet = 0;
   this.m_bSignalNeuesEreignis = false;
   this.m_bNeuesMail           = false;
   this.m_nKzEingabeKm         = 1;       // Tour_Kz_EingabeKm
   this.m_bTaskBarVisibleXP    = false;
   this.m_nZielUeberKoord      = 0;
   this.m_nCANFahrerStatus_0   = 0;
   this.m_nCANFahrerStatus_1   = 0;
   this.m_nCANFahrerStatus_2   = 0;

   this.m_dwDelayBisWarnungBeiStand = 0;
   this.m_iSoundWarnungBeiStand     = 0;

   this.m_dwDelayDauerBisPause 	    = 0;
   this.m_iSoundDauerBisPause 	    = 0;
   }
  /// <summary>
  /// Reads SETUP_VERSION from the first Setup row without changing the instance, and returns an
  /// empty string when the table has no row. The using block disposes the cursor on both return
  /// paths.
  /// </summary>
  public static string ReadObdemexVersion() {
   CDbCursorSql nChild;
   string strSQL;
   string ObdemexVersion;

   strSQL = PrabordDB.CWKLNG.NOWKT("SELECT SETUP_VERSION FROM Setup");
   using (nChild = new CDbCursorSql ()) {
    nChild.Open (strSQL);
    if (nChild.MoveFirst ()) {
      ObdemexVersion = nChild.GetString (PrabordDB.CWKLNG.NOWKT("SETUP_VERSION"));
      return ObdemexVersion;
      }
    }
   return string.Empty;
   }
  /// <summary>
  /// Loads the first Setup row into the fields, creates a default row when none exists, and then
  /// always applies the INI settings. Columns not read here, such as the action defaults, keep the
  /// values from ClearSetup or from an earlier call.
  /// </summary>
  public void ReadSetup() {
   CDbCursorSql nChild;
   bool bDaten;
   string strSQL;

   // This cursor is not wrapped in using, unlike the one in ReadObdemexVersion.
   nChild  = new CDbCursorSql ();
   strSQL  = PrabordDB.CWKLNG.NOWKT("SELECT * FROM Setup");
   nChild.Open (strSQL);

   //------------------------------------------------
   // Daten werden immer erwartet
   //------------------------------------------------
   bDaten = true;
   // MoveFirst returning false means the table is empty; the fields then keep their current values
   // and a default row is inserted below.
   if (nChild.MoveFirst () == false) {
      bDaten = false;
      }
   else {
    // ...sonst die einzelnen Felder umspeichern
    m_nSetupID        = nChild.GetInt   (PrabordDB.CWKLNG.NOWKT("SETUP_ID"));
    m_strTourID       = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_TOUR_ID"));
    m_strLastDoneTourID = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_LAST_DONE_TOUR_ID"));
    m_strTourPosID    = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_TOUR_POS_ID"));
    m_strLastDoneTourPosID= nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_LAST_DONE_TOUR_POS_ID"));
    m_strRichtung      = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_RICHTUNG_FAZ"));
    m_nGeschwindigkeit = nChild.GetInt   (PrabordDB.CWKLNG.NOWKT("SETUP_GESCWINDIGKEIT"));
    m_dLatitude        = nChild.GetDouble(PrabordDB.CWKLNG.NOWKT("SETUP_LATITUDE"));
    m_dLongitude       = nChild.GetDouble(PrabordDB.CWKLNG.NOWKT("SETUP_LONGITUDE"));
    m_strZuletztAngemeldeterFahrer = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_LAST_FAHRER_NR"));
    m_strZuletztAngemeldetesFahrzeug = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_LAST_FAZ_NR"));
    m_strFahrer        = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_FAHRER_NR"));
    // Example: with an empty SETUP_FAHRER_NR and IstFremdfahrer false, m_iRolle becomes -1. With
    // an empty driver but IstFremdfahrer true, SETUP_ROLLE is read as usual.
    if ( ( string.IsNullOrEmpty( m_strFahrer ) ) && ( AppModus.IstFremdfahrer () == false ) ) {
      // ohne Fahrer-Nr ist die Rolle immer nicht gesetzt -->> kuenfitg also nie die Rollenabfrage machen
      m_iRolle         = -1;   // keine Voreinstellung
      }
    else {
      m_iRolle         = nChild.GetInt(PrabordDB.CWKLNG.NOWKT("SETUP_ROLLE"));
      }

    // Read regardless of the driver check above, so the last role survives even when the current
    // role is forced to -1.
    m_iLastDoneRolle   = nChild.GetInt(PrabordDB.CWKLNG.NOWKT("SETUP_LAST_DONE_ROLLE"));   
    m_strBeifahrer     = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_BEIFAHRER_NR"));
    m_nActivity        = nChild.GetInt   (PrabordDB.CWKLNG.NOWKT("SETUP_AKTION"));
    m_nKzEingabeKm     = nChild.GetInt   (PrabordDB.CWKLNG.NOWKT("SETUP_TOUR_KZ_EINGABE_KM"));
    m_nKzReihenfolgeAenderbar= nChild.GetInt(PrabordDB.CWKLNG.NOWKT("SETUP_TOUR_KZ_REIHENFOLGE"));
    m_strFahrzeug      = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_FAHRZEUG"));
    m_strTrailer       = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_HAENGER"));
    m_strFahrzeugNrFremd = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_FAHRZEUG_NRFREMD"));
    m_strTrailerNrFremd  = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_HAENGER_NRFREMD"));
    
    m_strWABFahrzeug   = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_WAB_FAHRZEUG"));
    m_strWABTrailer    = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_WAB_HAENGER"));
    
    m_strPlombennummer_Fahrzeug		 = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_PLOMBE_FAHRZEUG"));
    m_strPlombennummer_Trailer		 = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_PLOMBE_HAENGER"));
    m_strPlombennummer_WABFahrzeug	 = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_PLOMBE_WAB_FAHRZEUG"));
    m_strPlombennummer_WABTrailer	 = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_PLOMBE_WAB_HAENGER"));
    
    m_LaufendeKm       = nChild.GetDouble(PrabordDB.CWKLNG.NOWKT("SETUP_LAUFENDE_KM"));
    m_LaufendeKmManuell= nChild.GetDouble(PrabordDB.CWKLNG.NOWKT("SETUP_KM_MANUELL"));
	 
    // Version aus der DB
    m_ObdemexVersion = nChild.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_VERSION"));
    // Writes the loaded version to the log on every read that finds a row.
    WkEnvironment.Instance.Logger.log ("Readsetup SETUP_VERSION=" + this.m_ObdemexVersion);
    }
   // The read cursor is closed before the optional INSERT, which runs on a separate cursor.
   nChild.Close ();
    
   if ( bDaten == false ) {
     CDbCursorSql DBTR1;

     DBTR1 = new CDbCursorSql ();

     // Columns and VALUES match by position, 25 to 25: for example SETUP_ROLLE is the 22nd column
     // and gets -1, and SETUP_TOUR_KZ_REIHENFOLGE is the 13th and gets 1. A column added to the
     // list needs a value at the same position. The inserted row is not read back into the fields
     // during this call.
     string SQLCmd = PrabordDB.CWKLNG.NOWKT("INSERT INTO Setup( ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_TOUR_ID, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_TOUR_POS_ID, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_LAST_DONE_TOUR_POS_ID, ")
      + PrabordDB.CWKLNG.NOWKT("SETUP_FAHRZEUG, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_HAENGER, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_RICHTUNG_FAZ, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_GESCWINDIGKEIT, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_LATITUDE, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_LONGITUDE, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_FAHRER_NR, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_BEIFAHRER_NR, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_AKTION, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_TOUR_KZ_REIHENFOLGE, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_LAUFENDE_KM, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_TOUR_KZ_EINGABE_KM, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_XE_NR, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_XF_NR, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_WAB_FAHRZEUG, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_WAB_HAENGER, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_FAHRZEUG_NRFREMD, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_HAENGER_NRFREMD, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_ROLLE, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_KM_MANUELL, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_SEQ_NR_POR, ") 
      + PrabordDB.CWKLNG.NOWKT("SETUP_SEQ_NR_ESP) VALUES( ")
      + PrabordDB.CWKLNG.NOWKT("'', '', '', '', '', '12', 80, ")
      + PrabordDB.CWKLNG.NOWKT("0, 0, '', '', 0, 1, 0, 1, '', '', '', '', '', '', -1, 0, '', '') ")
      ;
     DBTR1.SQLExecute (SQLCmd);
     }
   // Runs whether or not a row existed, so INI values always override the defaults for every field
   // this method sets.
   GetFromObdemexINI ();
   }
  /// <summary>
  /// Reads tuning values from INI_Prausr, INI_Ablauf and INI_System into the fields. Most entries
  /// follow one pattern: read with a default, use a fallback on an exception or an empty string,
  /// then convert with WkUtil.ToInt. Only the two intervals get a lower limit; the two delay
  /// entries may carry a ",sound" suffix.
  /// </summary>
  void GetFromObdemexINI() {
   string strBCID;
   string strSchwellGeschw;     // 8
   string strAktionFahrt;       // 5
   string strAktionStand;       // 0
   string strAktionAnkunft;     // 1
   string strAktionPauseAuto;   // 0
   string strAktionPause;       // 4
   string strAktionUmladen;     // 17
   string strZeitIntervallFahrt;// 300
   string strZeitIntervallPause;// 180
   string strOrtungBeimAbbiegen;// 35

   string strZielMitKd;         // 1
   string st;
   string strTelefon;
   string strUebersicht;
   int n;

   //----------------------------------------------
   // Lesen
   //----------------------------------------------
   try {
    // A missing entry or a file that cannot be read throws here; the catch logs the exception and
    // continues with an empty ID.
    strBCID = WkSessionData.Instance.INI_Prausr.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("BC_ID"), "");
    }
   catch ( Exception e ) {
    strBCID = "";
    // kein Eintrag gefunden oder kein Recht auf diese Datei
    WkEnvironment.Instance.Logger.error( 
     CWKLNG.NOWKT("GetFromObdemexINI: ") + CWKLNG.WKT_(86241) + CWKLNG.CRLF
      + e.ToString() );
    }

   // An empty ID is only logged; it is still stored on the next line.
   if ( string.IsNullOrEmpty ( strBCID ) ) {
     WkEnvironment.Instance.Logger.log (CWKLNG.NOWKT("BcSetup.GetFromObdemexINI: Clear BCID"));
   }
     
   this.m_strBCID     = strBCID;

   try {
    strSchwellGeschw = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Fahr-und Standzeiteneinstellungen"), CWKLNG.NOWKT("Schwell_Geschwindigkeit"), CWKLNG.NOWKT("8"));
    }
   catch {
    strSchwellGeschw = "";
    }
   // Example: an empty Schwell_Geschwindigkeit entry becomes "8", so m_nSchwellGeschw is 8.
   if ( strSchwellGeschw == "" ) {
     strSchwellGeschw = CWKLNG.NOWKT("8");
   }

   n = WkUtil.ToInt (strSchwellGeschw);
   this.m_nSchwellGeschw = n;

   try {
    strAktionFahrt = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_FAHRT"), CWKLNG.NOWKT("5"));
    }
   catch {
    strAktionFahrt = "";
    }
   if ( strAktionFahrt == "" ) {
     strAktionFahrt = CWKLNG.NOWKT("5");
   }
   this.m_nFahrtDefault = WkUtil.ToInt (strAktionFahrt);

   try {
    strAktionStand = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_STAND"), CWKLNG.NOWKT("0"));
    }
   catch {
    strAktionStand = CWKLNG.NOWKT("0");
    }
   if ( strAktionStand == "" ) {
     strAktionStand = CWKLNG.NOWKT("7");
   }
   this.m_nStillDefault = WkUtil.ToInt (strAktionStand);

   try {
    strAktionAnkunft = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_ANKUNFT"), CWKLNG.NOWKT("1"));
    }
   catch {
    strAktionAnkunft = "";
    }
   if ( strAktionAnkunft == "" ) {
     strAktionAnkunft = CWKLNG.NOWKT("1");
   }
   this.m_nAnkunftDefault = WkUtil.ToInt (strAktionAnkunft);

   try {
    strAktionPauseAuto = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_PAUSE"), CWKLNG.NOWKT("0"));
    }
   catch {
    strAktionPauseAuto = "";
    }
   if ( strAktionPauseAuto == "" ) {
     strAktionPauseAuto = CWKLNG.NOWKT("0");
   }
   this.m_nPauseDefault = WkUtil.ToInt (strAktionPauseAuto);

   try {
    strAktionPause = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_PAUSE_MANUELL"), CWKLNG.NOWKT("4"));
    }
   catch {
    strAktionPause = "";
    }
   if ( strAktionPause == "" ) {
     strAktionPause = CWKLNG.NOWKT("4");
   }
   this.m_nPauseManuellDefault = WkUtil.ToInt (strAktionPause);

   try {
    strAktionUmladen = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_UMLADEN"), CWKLNG.NOWKT("17"));
    }
   catch {
    strAktionUmladen = CWKLNG.NOWKT("17");
    }
   if ( strAktionUmladen == "" ) {
     strAktionUmladen = CWKLNG.NOWKT("17");
   }
   this.m_nUmladenDefault = WkUtil.ToInt (strAktionUmladen);

   // The local variable for AKTION_UMLADEN is reused for the two unit status entries STATUS_LADEN
   // and STATUS_ENTLADEN.
   try {
    strAktionUmladen = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_LADEN"), CWKLNG.NOWKT("200"));
    }
   catch {
    strAktionUmladen = "";
    }
   if ( strAktionUmladen == "" ) {
    strAktionUmladen = CWKLNG.NOWKT("200");
   }
   this.m_nVEStatLadenDefault = WkUtil.ToInt (strAktionUmladen);

   try {
    strAktionUmladen = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_ENTLADEN"), CWKLNG.NOWKT("100"));
    }
   catch {
    strAktionUmladen = "";
    }
   if ( strAktionUmladen == "" ) {
    strAktionUmladen = CWKLNG.NOWKT("100");
   }
   this.m_nVEStatEntladenDefault = WkUtil.ToInt (strAktionUmladen);

   try {
    strZeitIntervallFahrt = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Fahr-und Standzeiteneinstellungen"), CWKLNG.NOWKT("ZeitIntervallFahrt"), CWKLNG.NOWKT("300"));
    }
   catch {
    strZeitIntervallFahrt = CWKLNG.NOWKT("300");
    }
   // Seconds to milliseconds: the default "300" gives 300000. A value of "30" gives 30000, which
   // the next line raises to 60000.
   this.m_dwFahrtIntervall = WkUtil.ToInt (strZeitIntervallFahrt) * 1000;
   if ( this.m_dwFahrtIntervall < 60 * 1000 ) this.m_dwFahrtIntervall = 60 * 1000;

   try {
    strZeitIntervallPause = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Fahr-und Standzeiteneinstellungen"), CWKLNG.NOWKT("ZeitIntervallPause"), CWKLNG.NOWKT("180"));
    }
   catch {
    strZeitIntervallPause = CWKLNG.NOWKT("180");
    }
   this.m_dwPause = WkUtil.ToInt (strZeitIntervallPause) * 1000;
   // Example: "5" gives 5000 ms, which is raised to the 10000 ms floor; the default "180" gives
   // 180000.
   if ( this.m_dwPause < 10 * 1000 ) this.m_dwPause = 10 * 1000;

   try {
    strZielMitKd = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Navigation"), CWKLNG.NOWKT("ZielMitKoordinaten"), CWKLNG.NOWKT("1"));
    }
   catch {
    strZielMitKd = CWKLNG.NOWKT("1");
    }
   // An empty entry selects 1; an exception uses the string "1", which gives the same result.
   if ( strZielMitKd == "" ) {
     this.m_nZielUeberKoord = 1;
   }
   else {
     this.m_nZielUeberKoord = WkUtil.ToInt (strZielMitKd);
   }

   try {
    strOrtungBeimAbbiegen = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Fahr-und Standzeiteneinstellungen"), CWKLNG.NOWKT("OrtungBeimAbbiegen"), CWKLNG.NOWKT("35"));
    }
   catch {
    strOrtungBeimAbbiegen = "";
    }
   if ( strOrtungBeimAbbiegen == "" ) { strOrtungBeimAbbiegen = CWKLNG.NOWKT("35"); 
    }
   this.m_nOrtungBeimAbbiegen = WkUtil.ToInt ( strOrtungBeimAbbiegen );

  try {
    strOrtungBeimAbbiegen = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Fahr-und Standzeiteneinstellungen"), CWKLNG.NOWKT("DelayBisWarnungBeiStand"), CWKLNG.NOWKT("0,0"));
    }
   catch {
    strOrtungBeimAbbiegen = CWKLNG.NOWKT("0,0");
    }
   // Splits "delay,sound" at the first comma. For "120,3", n is 3, so the delay is 120 * 1000 =
   // 120000 ms and the sound is 3. Without a comma only the delay is set.
   n = strOrtungBeimAbbiegen.IndexOf(',');
   if ( n < 0 ) {
    this.m_dwDelayBisWarnungBeiStand = WkUtil.ToInt ( strOrtungBeimAbbiegen ) * 1000;
    if (this.m_dwDelayBisWarnungBeiStand < 0) {
     this.m_dwDelayBisWarnungBeiStand = 0;
     }
    }
   else {
    st = strOrtungBeimAbbiegen.Substring(0, n);
    this.m_dwDelayBisWarnungBeiStand = WkUtil.ToInt ( st ) * 1000;
    if (this.m_dwDelayBisWarnungBeiStand < 0) {
     this.m_dwDelayBisWarnungBeiStand = 0;
     }
    st = JalreRio.StringUtils.Substring ( strOrtungBeimAbbiegen, n+1 );
    m_iSoundWarnungBeiStand = WkUtil.ToInt ( st );
    if (this.m_iSoundWarnungBeiStand < 0) {
     this.m_iSoundWarnungBeiStand = 0;
     }
    }

   try {
    strOrtungBeimAbbiegen = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Fahr-und Standzeiteneinstellungen"), CWKLNG.NOWKT("DelayDauerBisPause"), CWKLNG.NOWKT("180"));
    }
   catch {
    strOrtungBeimAbbiegen = CWKLNG.NOWKT("180");
    }
   // Same split as above but without scaling: "180" gives 180 and leaves the sound unchanged,
   // while "180,2" gives 180 and sound 2.
   n = strOrtungBeimAbbiegen.IndexOf(',');
   if ( n < 0 ) {
    this.m_dwDelayDauerBisPause = WkUtil.ToInt ( strOrtungBeimAbbiegen );
    if (this.m_dwDelayDauerBisPause < 0) {
     this.m_dwDelayDauerBisPause = 0;
     }
    }
   else {
    st = strOrtungBeimAbbiegen.Substring(0, n);
    this.m_dwDelayDauerBisPause = WkUtil.ToInt ( st );
    if (this.m_dwDelayDauerBisPause < 0) {
     this.m_dwDelayDauerBisPause = 0;
     }
    st = JalreRio.StringUtils.Substring ( strOrtungBeimAbbiegen, n+1 );
    m_iSoundDauerBisPause = WkUtil.ToInt ( st );
    if (this.m_iSoundDauerBisPause < 0) {
     this.m_iSoundDauerBisPause = 0;
     }
    }

    try {
    strTelefon = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Telefon"), CWKLNG.NOWKT("TelefonFunktionen"), CWKLNG.NOWKT("0"));
    }
   catch {
    strTelefon = "";
    }
   // Only an empty string or "0" turns the phone functions off; "1" or any other text turns them
   // on.
   if ((strTelefon == "") || (strTelefon == CWKLNG.NOWKT("0"))){
      this.m_bTelefonFunktionen = false;
      }
   else 
      this.m_bTelefonFunktionen = true;
    
    try {
    strUebersicht = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("AufgabenUebersicht"), CWKLNG.NOWKT("0"));
    }
   catch {
    strUebersicht = "";
    }
   // Same rule as the phone flag: any value other than an empty string or "0" enables the task
   // overview.
   if ((strUebersicht == "") || (strUebersicht == CWKLNG.NOWKT("0"))){
      this.m_bAufgabenUebersicht = false;
      }
   else 
      this.m_bAufgabenUebersicht = true;
    }
   
  ///////////////////////////////////////////////////////////////////////////////
  /// <summary>
  /// Daten des Setup speichern ueber die CDBCursor-Klasse.
  /// </summary>
  public void WriteSetup(string strData) {
   // Requires an existing Setup row. If there is none, it closes the cursor and throws WkException
   // before anything is written.
   CDbCursorSql nChild;
   string s;

   // ueber SELECT-Cursor-Klasse den Eintrag holen fuer "Update"
   nChild  = new CDbCursorSql ();
   s    = PrabordDB.CWKLNG.NOWKT("SELECT * FROM Setup ");
   nChild.Open (s);
   // ...wenn Hauptschluessel-Daten fehlen --> Fehler  
   if ( nChild.MoveFirst () == false ) {
    nChild.Close ();
    throw new WkException(LNG.DE(CWKLNG.NOWKT("Es sind keine Setup-Daten vorhanden!")));
    }
   // Setup-Daten zusammenstellen aus Text und Parameter
   s = string.Format (PrabordDB.CWKLNG.NOWKT("UPDATE Setup SET "));
   // strData is appended unchanged, so it must be a complete assignment list such as "SETUP_AKTION
   // = 3". With no WHERE clause, every row of Setup is updated.
   s += strData;
   TR.Begin ();
   nChild.SQLExecute (s);
   TR.End ();
   }
  public string Fahrzeug {
   get {
    // A non-empty foreign vehicle number wins. Example: m_strFahrzeugNrFremd "X1" and
    // m_strFahrzeug "A7" return "X1"; an empty or null foreign number returns "A7".
    if ( string.IsNullOrEmpty ( this.m_strFahrzeugNrFremd ) == false ) return this.m_strFahrzeugNrFremd ;
    return this.m_strFahrzeug;
    }
   }
  public string Trailer  {
   get {
    // Same choice for the trailer: m_strTrailerNrFremd when non-empty, otherwise m_strTrailer.
    if ( string.IsNullOrEmpty ( this.m_strTrailerNrFremd ) == false ) return this.m_strTrailerNrFremd ;
    return this.m_strTrailer;
    }
   }

  /// <summary>
  /// Static initializers run in text order, but the factory runs only on the first Instance read.
  /// By then ePDA below is already set for ClearSetup to use.
  /// </summary>
  static readonly Lazy<CBcSetup> lazyInstance = new Lazy<CBcSetup>(() => { return new CBcSetup(); });

  
  /// <summary>
  /// Values for m_iBildschimModus; ClearSetup starts in ePDA (0).
  /// </summary>
  public  static readonly int  ePDA      = 0;
  public  static readonly int  eVGA      = 1;
  
  public  static readonly int eNavigonObsolet = 0;
  public  static readonly int eMapIT		  = 1;
  public  static readonly int eNavUnbekannt   = 2;
  }
  
 }
