/*
 * Turns GPS fixes into vehicle activity records and keeps small data carriers and status holders
 * for messages, tours, connection state and the modem log. CWkFahren.Init creates the singleton
 * and registers LocationListener with the location scheduler. A 31-minute timer calls the same
 * listener with null when no fix arrives. Each call updates ThreadData, works out the speed and a
 * geofence hit, then uses its state fields to pick one Event_ method, which writes status 211
 * records through PrabordDB or WriteFahrzeugStatus. CNetWorkLogger is registered the same way for
 * telephony updates and writes one semicolon-separated line per changed network state to its own
 * log file.
 */
using System;
using System.IO;
using System.Text;
using WkBase;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Carries one tour ID; the property and GetTourID return the same value.
    /// </summary>
    public class WkEingangSatzart50
    {
        public string m_strTourID { get; private set; }

        public WkEingangSatzart50(string strTourID)
        {
            m_strTourID = strTourID;
        }
        public String GetTourID()
        {
            return m_strTourID;
        }
    }

    /// <summary>
    /// Holds a tour count, the tours as one raw string, and an error text.
    /// </summary>
    public class WkEingangSatzart51
    {
        private string m_strTouren;
        public string m_strFehlerText;

        public int m_iAnzTouren { get; private set; }


        public WkEingangSatzart51(int iAnzTouren, String strTouren, String strFehlerText)
        {
            m_iAnzTouren = iAnzTouren;
            m_strTouren = strTouren;
            m_strFehlerText = strFehlerText;
        }

        /// <summary>
        /// Returns null for a null or empty tour string. Otherwise it passes the raw string, the
        /// stored count and ';' to TourenUtils.DatenAufbereiten, which fills a new CStringArray
        /// that is returned.
        /// </summary>
        public CStringArray GetTouren()
        {
            if (string.IsNullOrEmpty(m_strTouren))
                return null;

            CStringArray sa = new CStringArray();
            char chSep = ';';
            TourenUtils.DatenAufbereiten(m_strTouren, sa, m_iAnzTouren, chSep);
            return sa;
        }
    }

    public class WkNachrichtenAusgang
    {
        public int Anzahl { get; private set; }

        public WkNachrichtenAusgang(int anz)
        {
            Anzahl = anz;
        }
        public override string ToString()
        {
            return Anzahl.ToString();
        }
    }

    /// <summary>
    /// status and message are static, so every constructor call overwrites one process-wide value,
    /// and all instances read that same state.
    /// </summary>
    public class WkVerbindungsStatus
    {
        private static int status;
        private static string message;

        /// <summary>
        /// Connection states the service publishes; 1 is connected, 8 and above are errors (see
        /// VerbindungErr and GetStatusText).
        /// </summary>
        public static class EInstanzState
        {
            public const int InitState = 0;
            public const int Connected = 1;
            public const int NetworkConnecting = 3;
            public const int Uploading = 5;
            public const int NetworkBusy = 7;
            public const int Disconnect = 8;
            public const int ResponseError = 9;
            public const int ServerError = 10;
        }

        public enum StatusType
        {
            Unknown = 0,
            DatenVorhandenKeineZentralverbindung = 8,
        }

        public WkVerbindungsStatus(int s, String msg)
        {
            status = s;
            message = msg;
        }
        /// <summary>
        /// Changes only the status; the message set by an earlier call is kept.
        /// </summary>
        public WkVerbindungsStatus(int s)
        {
            status = s;
        }
        public static int GetCurrentStatus()
        {
            return status;
        }
        public static void SetCurrentStatus(int st)
        {
            status = st;
        }
        /// <summary>
        /// True for Disconnect, ResponseError, ServerError and any larger value. Values such as 2,
        /// 4 or 6 are neither an error nor Connected.
        /// </summary>
        public bool VerbindungErr()
        {
            return status >= EInstanzState.Disconnect;
        }
        public bool VerbindungOk()
        {
            return status == EInstanzState.Connected;
        }
        public static string GetMessage()
        {
            return message;
        }

        /// <summary>
        /// Checks run in order, and every value above NetworkBusy (8, 9, 10 or more) gets the same
        /// text. Values that no check matches, such as 2, 4, 6 or a negative number, fall through
        /// to the last text. For example, status 9 returns WKT_(3895) and status 4 returns
        /// WKT_(9923).
        /// </summary>
        public static string GetStatusText()
        {
            if(status == EInstanzState.NetworkConnecting)
                return CWKLNG.WKT_(6582);
            if(status == EInstanzState.Uploading)
                return CWKLNG.WKT_(79982);
            if(status == EInstanzState.InitState)
                return " ";
            if(status == EInstanzState.Connected)
                return CWKLNG.WKT_(46123);
            if(status == EInstanzState.NetworkBusy)
                return CWKLNG.WKT_(91865);
            if(status > EInstanzState.NetworkBusy)
                return CWKLNG.WKT_(3895);

            return CWKLNG.WKT_(9923);
        }
        public override string ToString()
        {
            return status.ToString();
        }

        /// <summary>
        /// Puts the status in brackets before the message, e.g. status 8 with message "x" gives
        /// "(8) x". A message that was never set concatenates as empty, giving "(8) ".
        /// </summary>
        public String ToMessage()
        {
            return CWKLNG.NOWKT("(")+ status.ToString() + CWKLNG.NOWKT(") ") + message;
        }

    }

    /// <summary>
    /// The counter is static, so Increment on any instance raises the single count that GetAnzahl
    /// and ToString read.
    /// </summary>
    public class WkNachrichtenEingang
    {
        private static int Anzahl = 0;
        public static int GetAnzahl()
        {
            return Anzahl;
        }
        public int Increment()
        {
            return (Anzahl = Anzahl + 1);
        }
        public override string ToString()
        {
            return Anzahl.ToString();
        }
    }

    public class WkTourData
    {
        private Interfaces.WkAddress addr;
        private String tonr;
        public WkTourData(String tonr, Interfaces.WkAddress addr)
        {
            this.addr = addr;
            this.tonr = tonr;
        }

        /// <summary>
        /// Returns whichever part is present; with both present they are joined by CWKLNG.CR. With
        /// both null it returns null.
        /// </summary>
        public override string ToString()
        {
            if (addr == null)
                return tonr;
            if (tonr == null)
                return addr.ToString();
            return tonr + CWKLNG.CR + addr.ToString();
        }
    }

    public class NA_EINGANG_DATA : IWkMailEvent
    {
        public COleDateTime odtEmpfangszeit;
        public int iGelesen;
        public string strText;
        public long iOrgPEID;
        public int iPEID;

        public string shortMsg { get; private set; }

        /// <summary>
        /// shortMsg stays null for null or empty text and is the whole text up to 28 characters.
        /// From 29 characters on it is the first 26 characters plus " ..", so a 40-character text
        /// becomes 29 characters.
        /// </summary>
        public NA_EINGANG_DATA(string text)
        {
            strText = text;
            if (string.IsNullOrEmpty(text))
                return;
            if(text.Length < 29)
            {
                shortMsg = text;
                return;
            }
            shortMsg = text.Substring(0, 26) + CWKLNG.NOWKT(" ..");
        }
    }

    public class NA_AUSGANG_DATA : IWkMailEvent
    {
        public COleDateTime odtErstellzeit;
        public int iGesendet;
        public string strText;
        public int iPAID;

        public string shortMsg {get; private set;}

        /// <summary>
        /// Same shortening rule as the incoming record: null for empty input, whole text below 29
        /// characters, else 26 characters plus " ..".
        /// </summary>
        public NA_AUSGANG_DATA(string text)
        {
            strText = text;
            if (string.IsNullOrEmpty(text))
                return;
            if (text.Length < 29)
            {
                shortMsg = text;
                return;
            }
            shortMsg = text.Substring(0, 26) + CWKLNG.NOWKT(" ..");
        }
    }

    /// <summary>
    /// Carries one flag telling receivers whether an SA211 record is to be written.
    /// </summary>
    public class IWkActivityChanged
    {
        public bool WriteSA211 { get; private set; }
        public IWkActivityChanged(bool bWriteSA211)
        {
            WriteSA211 = bWriteSA211;
        }
    }

    /// <summary>
    /// Fixed location source: always valid, settable coordinates and motion values, and constant
    /// results for the distance and time members.
    /// </summary>
    public class SimulateLocation : Interfaces.IWkLocation
    {
        public bool IsValid
        {
            get { return true; }
        }

        public long LastSysTimeGPSobtained
        {
            // Reads the clock on each access, so the fix always looks just obtained.
            get { return WkUtil.CurrentTimeMillis(); }
        }

        // Latitude in degrees
        public double Latitude { get; set; }

        // Longitude in degrees
        public double Longitude { get; set; }

        // UTC time of this fix, in milliseconds since January 1, 1970.
        public long Time { get; set; }

        // Speed if it is available, in meters/second over ground.
        public float Speed { get; set; }

        // Altitude if available, in meters above the WGS 84 reference ellipsoid.
        public double Altitude { get; set; }

        // Horizontal accuracy of this location, radial, in meters
        public float Accuracy { get; set; }

        // bearing in degrees east of true north
        public float Bearing { get; set; }

        public double DeltaDistanceInMeter
        {
            get { return 1; }
        }

        public string Provider
        {
            get { return CWKLNG.NOWKT("gps"); }
        }

        // Distance in METER since this software was started
        public double DistanceInMeterSinceStart()
        {
            return 1;
        }

        public double TimeInMSDrivingSinceStart()
        {
            return 1.0;
        }

        // Time in milliseconds since this software was started
        public double TimeMSElapsedSinceStart()
        {
            return 1.0;
        }
    }


    /// <summary>
    /// CWkFahren - Klasse zum Verwalten der Ist-Zeiten
    /// </summary>
    public class CWkFahren : IWkActivityBackground, IWkBackground, IWkDisposable, IDisposable
    {
        /// <summary>
        /// Record type number passed to WriteSatzartIntern for stop records.
        /// </summary>
        public static readonly int SA211 = 211;
        public static readonly int FAHREN = RecordFIX.STATUS_DRIVE;


        /// <summary>
        /// Fix captured on the first slow fix while driving. Non-null means a stop is waiting out
        /// TimeToPause3Min. It is cleared when the stop is committed, when a second moving fix in a
        /// row arrives, or by SetzeStehendeTaetigkeit.
        /// </summary>
        private RecordFIX m_FixDatenZumZeitpunktDesStehenbleibens;
        /// <summary>
        /// Turn threshold in degrees (INI default 35); zero or below turns off turn detection.
        /// </summary>
        private int m_nOrtungBeimAbbiegen;
        private int m_nKursWinkelAlt;
        private long m_odtLetzteAbbiegung;
        private double m_CurrentSpeedKmH;
        /// <summary>
        /// Reset to now on every moving fix and exposed through aSysTimePauseTimer.
        /// </summary>
        private long m_aSysTimePauseTimer = WkUtil.CurrentTimeMillis();
        private Interfaces.IWkCountDownTimer m_Timer;

        long m_LastWriteStatusTime;


        /// <summary>
        /// Start of the current drive; the drive-length check in Event_Fahren_Stehen3Minuten
        /// measures from here.
        /// </summary>
        long Stehen_Fahren_Time;
        /// <summary>
        /// Time the pending stop was first seen; the TimeToPause3Min wait counts from here.
        /// </summary>
        long Fahren_Stehen_Time;
        /// <summary>
        /// Last time FAHREN was written while driving; it paces Event_Fahren_Fahren.
        /// </summary>
        long Fahren_Fahren_Time;
        /// <summary>
        /// Last standing 211 write; it paces Event_Stehen_Stehen and is backdated when a stop is
        /// committed.
        /// </summary>
        long Stehen_Stehen_Time;

        /// <summary>
        /// Activity in force when the current drive began, -1 until the first drive; it is restored
        /// after very short drives.
        /// </summary>
        int nTaetigkeitVorFahrBeginn = -1;
        /// <summary>
        /// Debounce marker. A moving fix acts only if the previous fix already set this to FAHREN,
        /// so two moving fixes in a row are needed.
        /// </summary>
        int m_LastState = PAUSE;

        double m_GeofencingLatitude;
        double m_GeofencingLongitude;
        double m_GeofencingRadiusKm;
        bool m_GeofencingEnabled;

        /// <summary>
        /// Serialises LocationListener, geofence setup and odometer updates.
        /// </summary>
        object m_Semaphore = new object();

        /// <summary>
        /// Time of the last received fix or the last no-GPS log line; it starts at 0, so the first
        /// null call logs.
        /// </summary>
        private static long m_TimeMillisLastGPS5sMessage;
        /// <summary>
        /// 1,860,000 ms (31 minutes), used both as the no-GPS timer period and as the minimum gap
        /// between no-GPS log lines.
        /// </summary>
        private const int m_MsNoGPS = 1860000;


        /// <summary>
        /// Read from the setup on every access, so comparisons with PAUSE follow the current
        /// configuration.
        /// </summary>
        public static int PAUSE
        {
            get { return CBcSetup.Instance.m_nPauseDefault; }
        }

        public static bool IsInit = false;

        /// <summary>
        /// Reading Instance creates the singleton, which runs the constructor and starts the timer.
        /// Its LocationListener is then registered, replacing and logging any earlier registration.
        /// Exceptions are logged, not rethrown.
        /// </summary>
        public static void Init()
        {
            try
            {
                if (WkScheduler<Interfaces.IWkLocation>.Instance.Contains(Instance.LocationListener))
                    WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("WkScheduler<IWkLocation>.Instance.Contains(CWkFahren.Instance.LocationListener)"));
                WkScheduler<Interfaces.IWkLocation>.Instance.AddOrReplaceListener(Instance.LocationListener);
            }
            catch (Exception e)
            {
                WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("CWkFahren.init ") + e.ToString());
            }
        }

        public int TimerFAHREN { get; private set; }
        public int TimerPAUSE { get; private set; }
        public int TimeToPause3Min { get; private set; }
        public double LimitFAHREN { get; private set; }
        public static int TimerFahren { get; private set; }


        private static readonly Lazy<CWkFahren> lazyInstance = new Lazy<CWkFahren>(() => new CWkFahren());
        public static CWkFahren Instance { get { return CWkFahren.lazyInstance.Value; } }


        /// <summary>
        /// INI intervals are in seconds and are turned into ms: ZeitIntervallFahrt default 300
        /// gives 300,000 ms, ZeitIntervallPause default 180 gives 180,000 ms. TimerPAUSE is fixed
        /// at 900,000 ms and the speed limit defaults to 8 km/h.
        /// </summary>
        private CWkFahren()
        {
            IsInit = true;
            TimerPAUSE = 15 * 60 * 1000;

            LimitFAHREN = WkSessionData.Instance.INI_Ablauf.GetDouble(CWKLNG.NOWKT("Fahr-und Standzeiteneinstellungen"), CWKLNG.NOWKT("Schwell_Geschwindigkeit"), 8);
            TimerFAHREN = 1000 * WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahr-und Standzeiteneinstellungen"), CWKLNG.NOWKT("ZeitIntervallFahrt"), 300);

            TimeToPause3Min = 1000 * WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahr-und Standzeiteneinstellungen"), CWKLNG.NOWKT("ZeitIntervallPause"), 180);
            m_nOrtungBeimAbbiegen = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahr-und Standzeiteneinstellungen"), CWKLNG.NOWKT("OrtungBeimAbbiegen"), 35);

            m_nKursWinkelAlt = 0;

            m_Timer = MobileMain.GetOsAdapter().CreateTimer(m_MsNoGPS, TimerNoGPS);

            if (m_Timer != null)
                m_Timer.StartTimer();
        }

        /// <summary>
        /// Raw per-fix result (speed strictly above LimitFAHREN). IsInDrivingState is the debounced
        /// state kept in ThreadData.m_bFahrt.
        /// </summary>
        public bool VehicleIsActuallyDriving { get; private set; }
        public bool InstanceIsInvalid { get; private set; }

        public bool IsInDrivingState
        {
            get
            {
                return ThreadData.Instance.m_bFahrt;
            }
            private set
            {
                ThreadData.Instance.m_bFahrt = value;
            }
        }

        public long aSysTimePauseTimer
        {
            get { return m_aSysTimePauseTimer; }
        }

        /// <summary>
        /// Lets outside callers set the same flag that the private IsInDrivingState setter writes.
        /// </summary>
        public void SetDrivingState(bool bDrivingState)
        {
            ThreadData.Instance.m_bFahrt = bDrivingState;
        }

        /// <summary>
        /// Runs only when no fix arrived for m_MsNoGPS, because each LocationListener call restarts
        /// the timer. Passing null makes the listener fall back to the last known location.
        /// </summary>
        void TimerNoGPS(object sender, EventArgs args)
        {
            if (m_Timer == null)
                return;

            LocationListener(null);
        }

        /// <summary>
        /// Returns false while the vehicle is moving. With no pending stop, it returns true without
        /// writing if the vehicle state already matches; otherwise WriteFahrzeugStatus may still
        /// skip the write. With a pending stop, it commits the stop at once using the requested
        /// activity instead of PAUSE.
        /// </summary>
        public bool SetzeStehendeTaetigkeit(int zuSetzendeStehendeTaetigkeit)
        {
            if (VehicleIsActuallyDriving)
                return false;

            if (m_FixDatenZumZeitpunktDesStehenbleibens == null)
            {
                if (WkSessionData.Instance.Get_VEHICLE_STATE() == zuSetzendeStehendeTaetigkeit)
                    return true;
                WriteFahrzeugStatus(zuSetzendeStehendeTaetigkeit);
            }
            else
            {
                m_FixDatenZumZeitpunktDesStehenbleibens.Set_VEHICLE_STATE(zuSetzendeStehendeTaetigkeit);
                // Backdating by TimerPAUSE makes the next standing fix write a 211 record straight
                // away.
                Stehen_Stehen_Time = WkUtil.CurrentTimeMillis() - TimerPAUSE;
                string lfd = "";
                StringBuilder szBuffer = new StringBuilder(255);
                m_FixDatenZumZeitpunktDesStehenbleibens.AppendFixToRecord(szBuffer);
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzartIntern(SA211, szBuffer.ToString(), lfd);
                m_FixDatenZumZeitpunktDesStehenbleibens = null;
                IsInDrivingState = false;
            }
            return true;

        }

        /// <summary>
        /// Does nothing while the activity is locked, and ignores PAUSE unless the current activity
        /// is FAHREN, so only driving is replaced by a pause. Setting m_LastState to a non-FAHREN
        /// activity means the next moving fix only rearms the debounce.
        /// </summary>
        private void WriteFahrzeugStatus(int status)
        {
            if (ThreadData.Instance.m_bActivityIsLocked)
                return;

            if (ThreadData.Instance.m_nCurActivity != FAHREN && status == PAUSE)
                return;

            // A change from another activity to FAHREN may open the fit-for-duty dialog; when
            // ForceOpenDialogActivityChanged returns true, m_bKundenankunftFFD is set.
            if (ThreadData.Instance.m_nCurActivity != FAHREN && status == FAHREN && CFitForDutyDlg.ForceOpenDialogActivityChanged(ThreadData.Instance.m_nCurActivity))
                ThreadData.Instance.m_bKundenankunftFFD = true;

            ThreadData.Instance.m_nCurActivity = status;
            m_LastState = status;
            WkSessionData.Instance.Set_VEHICLE_STATE(status);
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
            m_LastWriteStatusTime = WkUtil.CurrentTimeMillis();
            WkScheduler<IWkActivityBackground>.Instance.ScheduleData(this);
        }

        /// <summary>
        /// Runs on the second moving fix in a row while not in the driving state. It records the
        /// drive start, the odometer at start, and the prior activity; a manual pause is stored as
        /// PAUSE, so a later restore gives the automatic pause.
        /// </summary>
        private void Event_Stehen_Fahren()
        {
            if (ThreadData.Instance.m_bActivityIsLocked)
                return;

            Fahren_Fahren_Time = WkUtil.CurrentTimeMillis();
            if (!IsInDrivingState)
                Stehen_Fahren_Time = Fahren_Fahren_Time;

            nTaetigkeitVorFahrBeginn = ThreadData.Instance.m_nCurActivity;
            if (nTaetigkeitVorFahrBeginn == CBcSetup.Instance.m_nPauseManuellDefault)
                nTaetigkeitVorFahrBeginn = PAUSE;

            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("CWkFahren Event_Stehen_Fahren ") + CWKLNG.NOWKT("FAHREN  ") + ((int)m_CurrentSpeedKmH).ToString());

            IsInDrivingState = true;

            ThreadData.Instance.m_dFahrtBeginnKM = ThreadData.Instance.m_dLaufendeKM;
            COleDateTime.SetStatusInvalid(ThreadData.Instance.m_odtPauseZeit);
            WriteFahrzeugStatus(FAHREN);
        }

        /// <summary>
        /// Does not change the activity yet. It only captures the stop fix with state PAUSE and
        /// stamps m_odtPauseZeit if it is not already valid; the commit waits for
        /// Event_Fahren_Stehen3Minuten.
        /// </summary>
        private void Event_Fahren_Stehen()
        {
            if (ThreadData.Instance.m_bActivityIsLocked)
                return;

            Fahren_Stehen_Time = WkUtil.CurrentTimeMillis();

            m_FixDatenZumZeitpunktDesStehenbleibens = WkSessionData.Instance.MakeFixdaten(0.0, 0.0);
            m_FixDatenZumZeitpunktDesStehenbleibens.Set_VEHICLE_STATE(PAUSE);

            lock (ThreadData.Instance)
            {
                if (!COleDateTime.IsValid(ThreadData.Instance.m_odtPauseZeit, WkUtil.DATETIME_2002))
                    ThreadData.Instance.m_odtPauseZeit = COleDateTime.Current();
            }
            WkEnvironment.Instance.Logger.debug(CWKLNG.NOWKT("CWkFahren ") + CWKLNG.NOWKT("Event_Fahren_Stehen - jedoch noch 3Minutenfrist abwarten ") + ((int)m_CurrentSpeedKmH).ToString());
        }

        /// <summary>
        /// Rewrites FAHREN at most once per TimerFAHREN while driving straight. With fixes every
        /// second and the default, that is one write every 300 s.
        /// </summary>
        private void Event_Fahren_Fahren()
        {
            if (WkUtil.CurrentTimeMillis() - Fahren_Fahren_Time > TimerFAHREN)
            {
                Fahren_Fahren_Time = WkUtil.CurrentTimeMillis();
                WkEnvironment.Instance.Logger.debug(CWKLNG.NOWKT("CWkFahren ") + CWKLNG.NOWKT("Event_Fahren_Fahren ") + ((int)m_CurrentSpeedKmH).ToString());
                WriteFahrzeugStatus(FAHREN);
            }
        }

        /// <summary>
        /// A detected turn writes FAHREN at once and restarts the periodic TimerFAHREN interval.
        /// </summary>
        private void Event_Abbiegen()
        {
            Fahren_Fahren_Time = WkUtil.CurrentTimeMillis();
            WkEnvironment.Instance.Logger.debug(CWKLNG.NOWKT("CWkFahren ") + CWKLNG.NOWKT("Event_Abbiegen ") + ((int)m_CurrentSpeedKmH).ToString());
            WriteFahrzeugStatus(FAHREN);
        }

        /// <summary>
        /// While standing, writes a 211 record every TimerPAUSE (15 min) without changing the
        /// activity.
        /// </summary>
        private void Event_Stehen_Stehen()
        {
            if (WkUtil.CurrentTimeMillis() - Stehen_Stehen_Time >= TimerPAUSE)
            {
                Stehen_Stehen_Time = WkUtil.CurrentTimeMillis();
                WkEnvironment.Instance.Logger.debug(CWKLNG.NOWKT("CWkFahren ") + CWKLNG.NOWKT("Event_Stehen_Stehen ") + ((int)m_CurrentSpeedKmH).ToString());
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
            }
        }

        /// <summary>
        /// Handles slow fixes while a stop is pending. After TimeToPause3Min it commits the stop
        /// directly, not through WriteFahrzeugStatus. It writes the stop-time fix plus a
        /// tab-separated field string ending in the vehicle and trailer IDs, then sets PAUSE.
        /// </summary>
        private void Event_Fahren_Stehen3Minuten()
        {
            if (WkUtil.CurrentTimeMillis() - Fahren_Stehen_Time > TimeToPause3Min)
            {
                // Backdating by TimeToPause3Min makes the first standing keep-alive come 900 − 180
                // = 720 s after the commit with the defaults.
                Stehen_Stehen_Time = WkUtil.CurrentTimeMillis() - TimeToPause3Min;
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("CWkFahren ") + CWKLNG.NOWKT("Event_Fahren_Stehen3Minuten ") + ((int)m_CurrentSpeedKmH).ToString());

                IsInDrivingState = false;
                string lfd = "";
                StringBuilder szBuffer = new StringBuilder(255);
                m_FixDatenZumZeitpunktDesStehenbleibens.AppendFixToRecord(szBuffer);
                lfd = CWKLNG.NOWKT("\t\t");                                                     //   Tour-Nr
                lfd += CWKLNG.NOWKT("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");        //   Auftragsliste
                lfd += CWKLNG.TAB;
                lfd += CWKLNG.NOWKT("\t\t");                                                       //   Lfd-Nr / Ladungsart
                lfd += CWKLNG.NOWKT("\t0");
                lfd += CWKLNG.TAB + CBcSetup.Instance.m_strFahrzeug;
                lfd += CWKLNG.TAB + CBcSetup.Instance.m_strWABFahrzeug;
                lfd += CWKLNG.TAB + CBcSetup.Instance.m_strWABTrailer;
                lfd += CWKLNG.TAB;
                lfd += CWKLNG.TAB                                                                                               // Trailer Fahrzeug ID
                ;
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzartIntern(SA211, szBuffer.ToString(), lfd);
                ThreadData.Instance.m_nCurActivity = PAUSE;
                WkSessionData.Instance.Set_VEHICLE_STATE(PAUSE);
                WkScheduler<IWkActivityBackground>.Instance.ScheduleData(this);
                m_FixDatenZumZeitpunktDesStehenbleibens = null;

            }
            else
            {
                // Before the wait ends, very short drives are undone:
                // TaetigkeitBeiFahrtBeibehalten seconds (default 10, zero or below disables). The
                // time is counted from drive start to now, standing included, with integer
                // division, so 9,500 ms gives 9 and restores the prior activity.
                int iTaetigkeitBeiFahrtBeibehalten = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahr-und Standzeiteneinstellungen"), CWKLNG.NOWKT("TaetigkeitBeiFahrtBeibehalten"), 10);
                if (iTaetigkeitBeiFahrtBeibehalten <= 0)
                    return;
                if ((WkUtil.CurrentTimeMillis() - Stehen_Fahren_Time) / 1000 <= iTaetigkeitBeiFahrtBeibehalten && nTaetigkeitVorFahrBeginn != -1 && !ThreadData.Instance.m_bActivityIsLocked)
                {
                    IsInDrivingState = false;
                    WriteFahrzeugStatus(nTaetigkeitVorFahrBeginn);
                }
            }
        }


        /// <summary>
        /// Compares the bearing with the stored reference heading; the reference changes only when
        /// a turn is seen. With threshold 35, going from 90 to 150 gives 60, a turn. Going from 350
        /// to 10 gives 340, which is not below 325, so it is no turn.
        /// </summary>
        private bool AbbiegenErkannt(Interfaces.IWkLocation location)
        {
            if (location == null)
                return false;

            if (m_nOrtungBeimAbbiegen <= 0)
                return false;

            bool bAbbiegen = false;
            int kurswinkel = (int)location.Bearing;
            int iWinkel = Math.Abs(kurswinkel - m_nKursWinkelAlt);
            if (iWinkel > m_nOrtungBeimAbbiegen && iWinkel < 360 - m_nOrtungBeimAbbiegen)
            {
                WkEnvironment.Instance.Logger.debug(CWKLNG.NOWKT("CWkFahren ") + CWKLNG.NOWKT("Abbiegen: nKursWinkel=") + kurswinkel.ToString() + CWKLNG.NOWKT("  " + "nOrtungBeimAbbiegen=") + this.m_nOrtungBeimAbbiegen.ToString() + CWKLNG.NOWKT("  " + "iWinkel=") + iWinkel.ToString()
                    + CWKLNG.NOWKT("  speed=") + ((int)m_CurrentSpeedKmH).ToString());
                m_nKursWinkelAlt = kurswinkel;
                bAbbiegen = true;
            }

            // pro Strecke nur eine Ortung erzeugen
            long odtNow = WkUtil.CurrentTimeMillis();
            long dt = odtNow - m_odtLetzteAbbiegung;
            if (dt > 4000 && bAbbiegen)
            {
                m_odtLetzteAbbiegung = odtNow;
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("CWkFahren ") + CWKLNG.NOWKT("AbbiegenErkannt ") + ((int)m_CurrentSpeedKmH).ToString());
                return true;
            }
            return false;
        }


        /// <summary>
        /// Handler supplied from outside; LocationListener calls it once per arming when the
        /// vehicle stands inside the fence.
        /// </summary>
        public System.EventHandler m_Geofencing
        { private get; set; }


        /// <summary>
        /// Rearms the fence with the stored centre and radius.
        /// </summary>
        public void SetGeofencingEnabled()
        {
            m_GeofencingEnabled = true;
        }


        /// <summary>
        /// Arms the fence. It fires once and then disarms until SetGeofencingEnabled or
        /// SetGeofencing is called again.
        /// </summary>
        public void SetGeofencing(double geofencingLatitude, double geofencingLongitude, double geofencingRadiusKm)
        {
            lock (m_Semaphore)
            {
                m_GeofencingLatitude = geofencingLatitude;
                m_GeofencingLongitude = geofencingLongitude;
                m_GeofencingRadiusKm = geofencingRadiusKm;
                m_GeofencingEnabled = true;
            }
        }

        /// <summary>
        /// Stores kilometres in ThreadData and hands the OS adapter the same value times 1000.
        /// </summary>
        public void SetOdometerFromThreadData(double dLaufendeKM)
        {
            lock (m_Semaphore)
            {
                ThreadData.Instance.m_dLaufendeKM = dLaufendeKM;
                MobileMain.GetOsAdapter().SetOdometer(ThreadData.Instance.m_dLaufendeKM * 1000);
            }
        }

        /// <summary>
        /// Every call restarts the no-GPS timer and schedules background listeners. A null location
        /// falls back to the OS last known location. If that is also null, speed 0 is assumed and
        /// the vehicle counts as standing.
        /// </summary>
        public void LocationListener(Interfaces.IWkLocation location)
        {
            lock (m_Semaphore)
            {
                if (m_Timer != null)
                {
                    m_Timer.Cancel();
                    m_Timer.StartTimer();
                }

                WkScheduler<IWkBackground>.Instance.ScheduleData(this);

                long now = WkUtil.CurrentTimeMillis();
                if (location == null)
                {
                    // Rate-limits the no-GPS message to one per m_MsNoGPS.
                    if (now - m_TimeMillisLastGPS5sMessage > m_MsNoGPS)
                    {
                        WkEnvironment.Instance.Logger.log(LNG.DE(CWKLNG.NOWKT("LOCATION isnull: ") + @"Seit " + ((now - m_TimeMillisLastGPS5sMessage) / 1000).ToString() + @" Sekunden keine Daten vom GPS-Empfänger!"));
                        m_TimeMillisLastGPS5sMessage = now;
                    }
                    location = MobileMain.GetOsAdapter().GetLastKnownLocation();
                    if (location == null)
                    {
                        m_CurrentSpeedKmH = 0;
                        ThreadData.Instance.m_nSpeed = (int)m_CurrentSpeedKmH;
                        VehicleIsActuallyDriving = m_CurrentSpeedKmH > LimitFAHREN;
                    }
                    else
                    {
                        if (GpsLogger.instance != null)
                            GpsLogger.instance.LastKnownLocationListener(location);

                        WkEnvironment.Instance.Logger.log(@"LOCATION isnull: " + ((now - m_TimeMillisLastGPS5sMessage) / 1000).ToString() + " s");
                    }
                }

                if (location != null)
                {

                    m_TimeMillisLastGPS5sMessage = now;
                    double distanceInKM = location.DistanceInMeterSinceStart() * 0.001;
                    lock (ThreadData.Instance)
                    {
                        ThreadData.Instance.m_dNewLatitude = location.Latitude;
                        ThreadData.Instance.m_dNewLongitude = location.Longitude;
                        ThreadData.Instance.SetLastSysTimeGPSobtained(location.LastSysTimeGPSobtained);
                        // A negative running total is left unchanged; otherwise it takes the
                        // distance since start in km.
                        if (ThreadData.Instance.m_dLaufendeKM >= 0)
                            ThreadData.Instance.m_dLaufendeKM = distanceInKM;
                    }

                    // Converts m/s to km/h, and negative speeds count as 0. For example, 2.5 m/s
                    // gives 9 km/h, which is above the default 8 and counts as moving.
                    m_CurrentSpeedKmH = location.Speed < 0 ? 0 : location.Speed * 3.6;
                    ThreadData.Instance.m_nSpeed = (int)m_CurrentSpeedKmH;
                    VehicleIsActuallyDriving = m_CurrentSpeedKmH > LimitFAHREN;

                    // Checked only while standing, and only when both the fix and the fence centre
                    // are not (0,0); the distance from WkMath.GetCoordDistance is compared with
                    // m_GeofencingRadiusKm.
                    if (m_GeofencingEnabled && m_GeofencingRadiusKm > 0 && VehicleIsActuallyDriving == false && m_Geofencing != null)
                    {
                        if (ThreadData.Instance.m_dNewLongitude != 0 || ThreadData.Instance.m_dNewLatitude != 0)
                        {
                            if (m_GeofencingLatitude != 0 || m_GeofencingLongitude != 0)
                            {
                                double distance = WkMath.GetCoordDistance(m_GeofencingLatitude, m_GeofencingLongitude, ThreadData.Instance.m_dNewLatitude, ThreadData.Instance.m_dNewLongitude);
                                if (distance <= m_GeofencingRadiusKm)
                                {
                                    m_GeofencingEnabled = false;
                                    m_Geofencing(this, EventArgs.Empty);
                                }
                            }
                        }
                    }
                }

                // Decision table. Moving with the debounce set: turn or periodic FAHREN if
                // driving, else start a drive. Standing and not driving: keep-alive. Standing
                // while driving: capture the stop, or continue the pending stop.
                if (VehicleIsActuallyDriving)
                {
                    m_aSysTimePauseTimer = WkUtil.CurrentTimeMillis();
                    if (m_LastState != FAHREN)
                    {
                        m_LastState = FAHREN;
                    }
                    else
                    {
                        m_FixDatenZumZeitpunktDesStehenbleibens = null;
                        if (IsInDrivingState)
                        {
                            if (AbbiegenErkannt(location))
                                Event_Abbiegen();
                            else
                                Event_Fahren_Fahren();
                        }
                        else
                        {
                            // The reference heading and turn timer are reset at drive start, so
                            // the first turn is measured from the starting heading.
                            Event_Stehen_Fahren();
                            if (location != null)
                                m_nKursWinkelAlt = (int)location.Bearing;
                            m_odtLetzteAbbiegung = WkUtil.CurrentTimeMillis();
                        }
                    }
                    return;
                }
                else
                {
                    m_LastState = PAUSE;
                    if (!IsInDrivingState)
                        Event_Stehen_Stehen();
                    else
                    {
                        if (m_FixDatenZumZeitpunktDesStehenbleibens != null)
                            Event_Fahren_Stehen3Minuten();
                        else
                            Event_Fahren_Stehen();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the instance invalid and asks the location scheduler to remove it.
        /// </summary>
        public void Dispose()
        {
            InstanceIsInvalid = true;
            WkScheduler<Interfaces.IWkLocation>.Instance.RemoveListener(this);
            GC.SuppressFinalize(this);
        }
    }


    /// <summary>
    /// Singleton that writes telephony state lines to a per-start ModemStatus file.
    /// </summary>
    public class CNetWorkLogger : IWkDisposable, IDisposable
    {
        WkLogger ModemStatusLogger;
        Interfaces.WkAnalyseInternet m_InternetAnalyseHandler;
        string m_OldLogEntry;

        private static readonly Lazy<CNetWorkLogger> lazyInstance = new Lazy<CNetWorkLogger>(() => new CNetWorkLogger());
        public static CNetWorkLogger Instance { get { return CNetWorkLogger.lazyInstance.Value; } }

        /// <summary>
        /// Creating Instance opens the log file; TelephonyListener is then registered, replacing
        /// and logging any earlier registration.
        /// </summary>
        public static void Init()
        {
            if (WkScheduler<Interfaces.IWkTelephony>.Instance.Contains(Instance.TelephonyListener))
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("WkScheduler<IWkTelephony>.Instance.Contains(Instance.TelephonyListener)"));
            WkScheduler<Interfaces.IWkTelephony>.Instance.AddOrReplaceListener(Instance.TelephonyListener);
        }

        private CNetWorkLogger()
        {
            DateTime today = DateTime.Now;

            // The file name carries the start time to the second, in append mode, so each start
            // gets its own file unless two starts fall in the same second.
            FileStream fos = new FileStream(WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("ModemStatus_") + today.ToString(CWKLNG.NOWKT("yyyyMMddHHmmss")) + CWKLNG.NOWKT(".txt"), FileMode.Append);
            ModemStatusLogger = new WkLoggerStd(fos);
        }

        public bool InstanceIsInvalid { get; private set; }


        public void TelephonyListener(Interfaces.IWkTelephony telephony)
        {
            LogNetworkState(telephony, false);
        }

        /// <summary>
        /// Builds a line such as "desc;operator;SIM x;type;MOBILE y;ROAM;level;addresses". It logs
        /// only when the line differs from the last one or forceLog is set. Null telephony is
        /// ignored, and the internet handler is fetched on first use.
        /// </summary>
        public void LogNetworkState(Interfaces.IWkTelephony telephony, bool forceLog)
        {
            if (telephony == null)
                return;
            if (m_InternetAnalyseHandler == null)
                m_InternetAnalyseHandler = MobileMain.GetOsAdapter().GetWkAnalyseInternet();
            StringBuilder sb = new StringBuilder(m_InternetAnalyseHandler.ConnectedStatusDesc() + CWKLNG.NOWKT(";"));
            if (!string.IsNullOrEmpty(telephony.NetworkOperatorName))
                sb.Append(telephony.NetworkOperatorName);
            sb.Append(CWKLNG.NOWKT(";"));
            sb.Append(CWKLNG.NOWKT("SIM "));
            sb.Append(telephony.GetSimState().ToString());
            sb.Append(CWKLNG.NOWKT(";"));
            sb.Append(telephony.GetNetworkType().ToString());
            sb.Append(CWKLNG.NOWKT(";MOBILE "));
            sb.Append(telephony.GetDataState().ToString());
            sb.Append(CWKLNG.NOWKT(";"));
            if (telephony.IsNetworkRoaming)
                sb.Append(CWKLNG.NOWKT("ROAM"));
            else
                sb.Append(CWKLNG.NOWKT("NOROAM"));
            sb.Append(CWKLNG.NOWKT(";"));
            sb.Append(telephony.SignalLevel.ToString());
            sb.Append(CWKLNG.NOWKT(";"));
            sb.Append(WkUtil.ToString(WkHardware.GetIpAddrSet(), CWKLNG.NOWKT(";")));
            string logEntry = sb.ToString();
            if (forceLog || m_OldLogEntry == null || !logEntry.Equals(m_OldLogEntry))
            {
                ModemStatusLogger.log(logEntry);
                m_OldLogEntry = logEntry;
            }
        }

        /// <summary>
        /// Marks the instance invalid, unregisters it, and closes the log; any exception from
        /// closing is swallowed.
        /// </summary>
        public void Dispose()
        {
            InstanceIsInvalid = true;
            WkScheduler<Interfaces.IWkTelephony>.Instance.RemoveListener(this);
            try
            {
                ModemStatusLogger?.Close();
                ModemStatusLogger = null;
            }
            catch { }
            GC.SuppressFinalize(this);
        }
    }
}
