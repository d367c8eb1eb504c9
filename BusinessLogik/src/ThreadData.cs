/*
 * Process-wide singleton holding live vehicle and session state. This covers GPS, navigation
 * targets and remaining distance, CAN bus and tachograph readings, driving and rest times, server
 * connection flags and device information. Most of it is public fields that other code reads and
 * writes directly, without locking. A few members carry logic. The navigation listener sends a
 * Satzart 211 message when remaining distance or time first becomes known. RecentGPSDataAvailable
 * lets RecordFIX zero stale coordinates. The activity-lock property releases its lock after
 * repeated reads on two pages. Dispose marks the instance invalid and detaches it from the
 * scheduler.
 */
using System;
using JalreRio;
namespace BusinessLogik
{
  public class ThreadData : IWkDisposable
  {
    public long m_lSendBytes = 0;
    public long m_lReceiveBytes = 0;
    public string G_strMaptripVersion;
    public string G_strMapVersion;
    public string G_strMaptripAPIVersion;
    public string G_strMaptripDeviceID;
    public COleDateTime g_odtZeitErsteVerbindung;
    public COleDateTime g_odtLetzteServerantwort;
    public COleDateTime g_odtLetzteServerantwortmitDaten;
    public bool g_bDeviceActivatedAtServer;
    public bool g_bBCID_NichtRegistriert;
    public int g_iReceiveIndex;
    public bool g_bSendReceiveInProcess;
    public bool g_bDatenVorhanden_LetzteServerantwort;
    public ThreadData.GPSStatus m_eGPSStatus;
    public string m_strGPSData;
    public string m_strStatusInfo;
    public bool m_bNewDestinaton;
    public double m_dNewLatitude;
    public double m_dNewLongitude;
    /// <summary>
    /// Millisecond time of the last GPS fix, set by SetLastSysTimeGPSobtained and compared with
    /// WkUtil.CurrentTimeMillis. It is 0 until first set.
    /// </summary>
    private long m_LastSysTimeGPSobtained;
    public double m_dTargetLatitude;
    public double m_dTargetLongitude;
    public string m_strTargetLand;
    public string m_strTargetPLZ;
    public string m_strTargetOrt;
    public string m_strTargetStrasse;
    public string m_strTargetHausNummer;
    public int m_nSpeed;
    public bool m_bFahrt;
    public int m_nCurActivity;
    public double m_dLaufendeKM;
    public double m_dLetzteLaufendeKM;
    public double m_dFahrtBeginnKM;
    public COleDateTime m_odtPauseZeit;
    public COleDateTime m_odtKundenAnkunft;
    public int m_iAnzSatelliten;
    /// <summary>
    /// Backing state for m_bActivityIsLocked. lockcount counts consecutive locked reads while
    /// CAktionenZiel or PrabordDlg is the current page.
    /// </summary>
    private bool bActivityIsLocked;
    private int lockcount;
    public bool m_bLadenEntladenAktiv;
    public bool m_bAutoGeoZoneIsLocked;
    private static readonly Lazy<ThreadData> lazyInstance;
    public COleDateTime m_odtLastBlackboxData;
    public bool m_bOrtungAbbiegen;
    public bool m_bKundenankunftFFD;
    public double m_dHeight;
    public double m_dHeading;
    public short m_nQuality;
    public COleDateTime m_odtZeitAbLadenEntladen;
    public bool m_bLadestrom;
    public bool m_bGPS;
    public bool m_bGPSChanged;
    public bool m_bEinschalten;
    public string m_strSWVersionBlackBox;
    public int m_iGSMLevel;
    public int m_iGPRSStatus;
    public int m_iGSMRegistered;
    public int m_iNoOfReceivedRecords;
    public int m_iNoOfChecksumErrors;
    public int m_iNoOfSyncErrors;
    public int m_iRoaming;
    public bool m_bCANPtkAktiv;
    public int m_iCANPtkIntervall;
    public bool m_bCANPtkKmAktiv;
    public CMapStringToString m_mapUnbekannteIDs;
    public double m_dGaspedalInProzent;
    public double m_dReifenGeschwindigkeit;
    public double m_dTachoGeschwindigkeit;
    public double m_dTankfuellstand;
    public double m_dDrehzahlMotor;
    public double m_dAchslast1;
    public double m_dAchslast2;
    public double m_dAchslast3;
    public double m_dBetriebsstunden;
    public double m_dVerbrauch;
    public long m_nKilometerstandInMeter;
    /// <summary>
    /// -1 means no remaining distance or time is known yet. The navigation listener fires when one
    /// of these values goes from negative to non-negative.
    /// </summary>
    public long m_RestMeter = -1L;
    public long m_RestSekunden = -1L;
    public long m_nRestKilometerBisService;
    public bool m_bKupplung;
    public bool m_bBremse;
    public int m_iBremseRetarderProzent;
    public bool m_bTempomat;
    public bool m_bFahrtCAN;
    public bool m_bOverspeed;
    public int m_iMotorTemperatur;
    public int m_iMotorDrehmomentProzent;
    public int m_iFahrerArbeitStatus1;
    public int m_iFahrerArbeitStatus2;
    public bool m_bKarteFahrer1;
    public bool m_bKarteFahrer2;
    public string m_strFazKennzeichen;
    public string m_strFahrer1ID;
    public string m_strFahrer2ID;
    public double m_dAussenTemperatur;
    public double m_dVerbrauchLiterProStunde;
    public double m_dVerbrauchKmProLiter;
    public bool m_bNebenantriebPDO;
    public double m_dADBlueTank;
    public long m_nFazGewichtKombination;
    public byte m_nRetarderModus;
    public double m_dRetarderNoEngine;
    public int m_iBetriebsBremseLuftdruck1;
    public int m_iBetriebsBremseLuftdruck2;
    public double m_dDauerTempomat;
    public double m_dVerbrauchStandBeginn;
    public double m_dVerbrauchStandKum;
    public double m_dDauerOverspeed;
    public double m_dDauerStillstand;
    public bool m_bDrehzahlGTMax;
    public double m_dDauerDrehzahlGTMax;
    public double m_dDrehzahlGrenzwert;
    public double m_dBremswegInMeter;
    public double m_dKmStandBeginnBremse;
    public double m_dKmStandBeginnBremseRetrader;
    public double m_dBeschleunigungAktuell;
    public double m_dBeschleunigungV1;
    public double m_dBeschleunigungGTMax;
    public double m_dVerzoegerungAktuell;
    public double m_dVerzoegerungV1;
    public double m_dBremswegGTMax;
    public double m_dBremswegGTMaxBeginn;
    public string m_strCANBusDevice;
    public long m_nRestLenkzeitSek;
    public long m_nRestTagesLenkzeitSek;
    public long m_nPauseLZSek;
    public long m_nPauseEZSek;
    public long m_nPauseSek;
    public bool m_bErstesStehen;
    public long m_nRestEinsatzzeitSek;
    public long m_nRestTagesEinsatzzeitSek;
    public bool m_bPauseEZWurdeAngerechnet;
    public bool m_bPauseLZWurdeAngerechnet;
    public int m_iLenkzeit;
    public int m_iEinsatzzeit;
    public int m_iTagesLenkzeit;
    public int m_iTagesEinsatzzeit;
    public int m_uiSensorIOPort;
    public DateTime aSysTimeCANDrivingState;
    public DateTime aSysTimeCANActivityState;
    public DateTime aSysTimeCANSpeed;
    public DateTime aSysTimeCANKilometerstand;
    public DateTime aSysTimeLetzteGeschwindigkeit;
    public DateTime aSysTimeLetzteGPSDaten;
    public DateTime aSysTimeFahrtTimer;
    public DateTime aSysTimeZuendungTimer;
    public bool m_bZuendungDetected;
    public bool m_bZuendungAn;
    public bool m_bAktualisiereIgnitionAusZeit;
    public bool m_bShutDownFromIgnition;
    public int m_iInput;
    public string m_strBlackBoxTelNr;
    public bool m_bM3ShutDownID;
    public bool m_bErsteModemPruefung;
    public int m_DITA_iAnzGelesen;
    public bool m_DITA_bDatenOK;
    public string m_DITA_strECU;
    public string m_DITA_strVersion;
    public string m_DITA_strDatum;
    public string m_DITA_strZeit;
    public int m_DITA_iFahrerArbeitStatus1;
    public int m_DITA_iFahrerArbeitStatus2;
    public int m_DITA_iFahren;
    public int m_DITA_iStatusFahrer1;
    public int m_DITA_iStatusFahrer2;
    public int m_DITA_iKarteFahrer1;
    public int m_DITA_iKarteFahrer2;
    public int m_DITA_iTachoStatus;
    public double m_DITA_dGeschwindigkeit;
    public int m_DITA_iOverspeedFahrer1;
    public double m_DITA_dKMStandGesamt;
    public double m_DITA_dKMStandTag;
    public int m_DITA_iKFaktor;
    public double m_DITA_dMotordrehzahl;
    public int m_DITA_iIgnition;
    public string m_DITA_strFazID;
    public string m_DITA_strFazRegNr;
    public string m_DITA_strFahrer1ID;
    public string m_DITA_strFahrer2ID;
    public bool m_bStummSchaltungAktiv;
    public int m_iBeginnMinuten;
    public int m_iEndeMinuten;
    public DateTime aSysTimeDITADatenEmpfangen;
    public bool m_bSysWndBluetooth;
    public bool m_bSysWndIExplorer;
    public double m_dBBVersion;
    public static ThreadData Instance
    {
      get
      {
        return ThreadData.lazyInstance.Value;
      }
    }
    private ThreadData()
    {
    }
    /// <summary>
    /// Set only by Dispose. Instance keeps returning the same object afterwards, so this flag is
    /// the only sign that disposal happened.
    /// </summary>
    public bool InstanceIsInvalid { get; private set; }
    /// <summary>
    /// Marks the instance invalid and removes it as a listener from SchedulerContainer. The lazy
    /// value is not reset.
    /// </summary>
    public void Dispose()
    {
      InstanceIsInvalid = true;
      SchedulerContainer.Instance.RemoveAllListeners(this);
      GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Sends Satzart 211 only on the first report after distance or time was negative. With
    /// m_RestMeter at -1, a report of 1500 m sends it and a following 1200 m does not. A negative
    /// report stores a negative value again, which re-arms the trigger. The casts to long truncate
    /// fractional meters and seconds.
    /// </summary>
    public void NavigationStatusInfoListener(IWkNavigationStatusInfo navigationStatusInfo)
    {
      if (navigationStatusInfo == null)
        return;
      bool sendsatzart211 = this.m_RestMeter < 0L && navigationStatusInfo.metersToDestination >= 0.0 || this.m_RestSekunden < 0L && navigationStatusInfo.remainingTimeInSeconds >= 0.0;
      this.m_RestMeter = (long) navigationStatusInfo.metersToDestination;
      this.m_RestSekunden = (long) navigationStatusInfo.remainingTimeInSeconds;
      if (!sendsatzart211)
        return;
      PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0L, 0);
    }
    public void SetLastSysTimeGPSobtained(long systime)
    {
      this.m_LastSysTimeGPSobtained = systime;
    }
    /// <summary>
    /// True while less than 360000 ms, six minutes, have passed since the stored GPS time.
    /// Otherwise AppendFixToRecord writes zero coordinates.
    /// </summary>
    public bool RecentGPSDataAvailable()
    {
      return WkUtil.CurrentTimeMillis() - this.m_LastSysTimeGPSobtained < 360000L;
    }
    /// <summary>
    /// Reading this property has side effects. When unlocked, it resets the count and returns
    /// false. When locked on CAktionenZiel or PrabordDlg, the first read logs and returns true, and
    /// the second logs, clears the lock and returns false. On any other page the lock holds and the
    /// count resets, so only consecutive locked reads on those two pages move toward release.
    /// </summary>
    public bool m_bActivityIsLocked
    {
      get
      {
        if (!this.bActivityIsLocked)
        {
          this.lockcount = 0;
          return this.bActivityIsLocked;
        }
        // Both pages follow the same rule: each locked read increments lockcount before it is
        // compared with 1.
        if (PageBase.WkBasicDialog.CurrentPage is CAktionenZiel)
        {
          WkEnvironment.Instance.Logger.warn("Activity locked in AktionenZiel " + ++this.lockcount, new string[0]);
          if (this.lockcount <= 1)
            return this.bActivityIsLocked;
          this.bActivityIsLocked = false;
        }
        else if (PageBase.WkBasicDialog.CurrentPage is PrabordDlg)
        {
          WkEnvironment.Instance.Logger.warn("Activity locked in PrabordDlg " + ++this.lockcount, new string[0]);
          if (this.lockcount <= 1)
            return this.bActivityIsLocked;
          this.bActivityIsLocked = false;
        }
        this.lockcount = 0;
        return this.bActivityIsLocked;
      }
      set
      {
        // Setting false also resets the count, while setting true keeps any count already reached,
        // which can make the next locked read release at once.
        this.bActivityIsLocked = value;
        if (this.bActivityIsLocked)
          return;
        this.lockcount = 0;
      }
    }
    public bool KontextTelemetrieManuell { get; private set; }
    /// <summary>
    /// Switching to manual mode clears m_strFazKennzeichen, while switching back leaves it
    /// unchanged.
    /// </summary>
    public void SetKontextTelemetrieManuell(bool manuell)
    {
      this.KontextTelemetrieManuell = manuell;
      if (!manuell)
        return;
      this.m_strFazKennzeichen = string.Empty;
    }
    public void InitLenkEinsatzZeiten()
    {
    }
    /// <summary>
    /// Lazy uses its default thread-safe mode, so concurrent first calls to Instance still
    /// construct only one object.
    /// </summary>
    static ThreadData()
    {
      ThreadData.lazyInstance = new Lazy<ThreadData>((Func<ThreadData>) (() => new ThreadData()));
    }
    public enum GPSStatus
    {
      eGPSDatenOK,
      eGPSkeineVerbindung,
      eGPSkeineDaten,
      eGPSDaten,
    }
  }
}
