/*
 * Holds one shared object for the session: the six INI setting files, the most recent GPS position
 * and a set of vehicle telemetry values, which it writes out as status record 211. At startup the
 * static IsAutoBcIdApp can decide the auto-BCID mode from prausr and kommunikation. SetConfig then
 * takes over the INI objects, settles the device ID through BcIDErmitteln, registers every key,
 * checks that prausr is writable, saves, and finally applies update.ini line by line through
 * SetINIforKey, which expects SetConfig to have assigned the INI objects first.
 * AppModus.m_AutoBCId is shared across these steps: BcIDErmitteln and IsAutoBcIdApp set it, and
 * SetConfig and Save read it to decide which files are written to disk. The location callback and
 * WriteSA211 lock the same object, while the Set_ methods fill the telemetry fields that
 * WriteSA211 emits in a fixed order.
 */
using System;
using System.Text;
using System.Collections.Generic;
using JalreRio;
using BusinessLogik;
using Interfaces;

namespace BusinessLogik
{
    /// <summary>
    /// Session-wide state behind a single instance: the registered INI settings, the last GPS fix
    /// and the vehicle telemetry written into the status record 211. The telemetry fields share one
    /// lock with the GPS update, so a record never sees a half-updated position.
    /// </summary>
    public class WkSessionData : RecordFIX, IWkDisposable
    {
        /// <summary>
        /// Every caller gets the same object, because the constructor is private and lazyInstance
        /// is the only place that creates one. Dispose does not replace it, so after Dispose this
        /// property still returns that same object, now with InstanceIsInvalid set to true.
        /// </summary>
        public static WkSessionData Instance 
        {
            get
            { 
                // Lazy<T> in its default mode builds the instance once, even when several threads
                // ask for it first at the same time.
                return lazyInstance.Value; 
            }
        }

        /// <summary>
        /// Static and fixed at false. IsAutoBcIdApp tests it in two places, and with false each
        /// test returns before the line that would rewrite BC_ID to "#AUTO-TIME#". With this value,
        /// that method therefore never writes BC_ID on those two paths.
        /// </summary>
        public static readonly bool ForceFremdFahrer = false;
        public PrabordDlg m_PrabordDlg;

        /// <summary>
        /// Limit for the device number. SetConfig throws once m_Deviceno reaches 20 characters, so
        /// at most 19 are accepted. The same value is also passed as the second argument to
        /// FinishApp in both error callbacks of BcIDErmitteln.
        /// </summary>
        public const int MAX_DEVICENUM = 20;
        /// <summary>
        /// Public constants for the ASCII start-of-text (0x02) and end-of-text (0x03) control
        /// bytes.
        /// </summary>
        public const byte STX = 0x02;
        public const byte ETX = 0x03;

        /// <summary>
        /// This block of counters starts at 0, and Clear sets it back to 0. Only this first one is
        /// a long. WriteSA211 still applies its negative test to each of them, so a setter given a
        /// negative number turns the field into an empty one. That is the same output the -1 fields
        /// produce by default.
        /// </summary>
        protected long m_TOLL_BRIDGE = 0;
        /// <summary>
        /// Also readable through GetPdaStatus, which returns it without taking the lock that
        /// WriteSA211 holds.
        /// </summary>
        protected int m_PDASTATUS = 0;
        protected int m_PDASTATUS_CHANGE = 0;
        protected int m_DRIVING_TIME = 0;
        protected int m_WORKING_TIME = 0;
        protected int m_DAY_DRIVING_TIME = 0;
        protected int m_ACCELERATION_OVER_MAX = 0;
        protected int m_BRAKINGDISTANCE = 0;
        protected int m_BRAKINGDISTANCE_OVER_MAX = 0;
        protected int m_CRUISECONTROL_DURATION = 0;
        protected int m_RPM_OVER_MAX = 0;
        protected int m_OPERATING_HOURS = 0;
        protected int m_STAND_DURATION = 0;
        protected int m_OVERSPEED_DURATION = 0;
        public string FileForUpdate { get; set; }
        /// <summary>
        /// GPS callback. A null or invalid fix only clears m_HasGpsData and leaves the last known
        /// coordinates, speed and distance in place.
        /// </summary>
        public void LocationListener(IWkLocation location)
        {
            // Takes the same lock as WriteSA211, so a record being written never mixes values from
            // two fixes.
            lock (this)
            {
                // Both early returns change only the flag, so position values read after a failed
                // fix are those of the last good one. The checks are separate, so IsValid is never
                // read on a null location.
                if(location==null)
                {
                    m_HasGpsData = false;
                    return;
                }
                if(!location.IsValid)
                {
                    m_HasGpsData = false;
                    return;
                }
                // Coordinates are stored exactly as delivered. From here on every value of the fix
                // is written inside the lock, so WriteSA211, which takes the same lock, sees
                // either all values of the previous fix or all of this one.
                m_Latitude = location.Latitude;
                m_Longitude = location.Longitude;
                // Location speed is in m/s and is stored in km/h, e.g. 10 m/s gives 36 km/h. A
                // negative speed counts as unknown and is stored as 0.
                m_Speed = location.Speed < 0 ? 0.0 : location.Speed * 3.6;
                // Takes whatever DistanceInMeterSinceStart returns. The explicit cast to long
                // drops any fractional metres, e.g. 1234.9 is stored as 1234.
                m_DistanceInMeter = (long)location.DistanceInMeterSinceStart();
                // Stamped with the local device time of reception, not the fix time reported by
                // the location.
                m_Locationtime = DateTime.Now;
                // Set last, so the flag turns true only after the coordinates, speed, distance and
                // time of this fix are all in place.
                m_HasGpsData = true;
            }
        }

        /// <summary>
        /// Telemetry values starting at -1 mean "not available" and go out as empty fields in
        /// WriteSA211. Those starting at 0 go out as 0 until a value is set.
        /// </summary>
        protected int m_TANK_LEVEL = -1;

        protected int m_MOTOR_TEMPERATURE = -1;
        protected int m_DAY_WORKING_TIME = -1;
        protected int m_REST_DURING_DRIVINGPERIOD = -1;
        /// <summary>
        /// A double that is read back raw through GetFuelConsumption, so callers receive -1.0 while
        /// no consumption is known. WriteSA211 blanks any negative value, not only -1.0.
        /// </summary>
        protected double m_CONSUMTION = -1.0;
        protected double m_STAND_CONSUMTION = -1.0;
        protected int m_LOAD_PER_AXLE1 = -1;
        protected int m_LOAD_PER_AXLE2 = -1;
        protected int m_LOAD_PER_AXLE3 = -1;
        protected int m_DISTANCE_TO_SERVICE = -1;
        protected int m_STATE_DRIVER1 = -1;
        protected int m_STATE_DRIVER2 = -1;
        protected int m_CARD_DRIVER1 = -1;
        protected int m_CARD_DRIVER2 = -1;
        /// <summary>
        /// The only text field. Here "not available" is the empty string instead of -1, and
        /// WriteSA211 checks its Length instead of a sign.
        /// </summary>
        protected string m_SENSORS_TEMPERATURE = "";
        protected int m_SENSORS_IO = -1;
        /// <summary>
        /// Emitted as the final field of record 211, after the sensor fields.
        /// </summary>
        protected int m_STATE = -1;

        /// <summary>
        /// Only the lazyInstance factory calls this. The field initializers above have already set
        /// every starting value when it runs, so the constructor itself has nothing left to do.
        /// </summary>
        private WkSessionData()
        {
        }

        /// <summary>
        /// Set to true only by Dispose; nothing in this class sets it back to false.
        /// </summary>
        public bool InstanceIsInvalid { get; private set; }
        /// <summary>
        /// Marks the instance unusable and stops it from receiving further location updates. The
        /// static instance itself is not replaced.
        /// </summary>
        public void Dispose()
        {
            // Set before the listener is removed, so code that checks the flag sees the object as
            // invalid from this point on.
            this.InstanceIsInvalid = true;
            WkScheduler<IWkLocation>.Instance.RemoveListener(this);
            // The class declares no finalizer here, and this call tells the runtime not to run one
            // for this object. Calling Dispose again sets the flag and removes the listener again.
            GC.SuppressFinalize(this);
        }
        public bool m_PlanAnkZeitUeberschritten { get; set; }

        /// <summary>
        /// All six INI objects are null until SetConfig assigns them. Save tests each one for null,
        /// but SetINIforKey(key, value) calls them directly, so that method may only be used after
        /// SetConfig. Of the six, only INI_System has an internal setter, so other code in the
        /// assembly can replace it after SetConfig.
        /// </summary>
        public WkProperty INI_Prausr { get; private set; }
        public WkProperty INI_Ablauf { get; private set; }
        public WkProperty INI_Layout { get; private set; }
        public WkProperty INI_System { get; internal set; }
        public WkProperty INI_Protokoll { get; private set; }
        public WkProperty INI_Kommunikation { get; private set; }

        /// <summary>
        /// Stored by SetConfig together with the INI objects; no other method in this class reads
        /// it.
        /// </summary>
        public WkPropertyR ResidentParameters { get; private set; }

        /// <summary>
        /// Applies one "key=value" line, as read from update.ini. Everything after the first '=' is
        /// the value, so "a=b=c" sets key "a" to "b=c". A line without '=' sets the whole line as
        /// key with an empty value. A line starting with '=' is rejected.
        /// </summary>
        public bool SetINIforKey(string keyValue)
        {
            String key;
            String value;

            // A null or empty line is rejected before any parsing. An empty line in update.ini
            // therefore counts as a failure in SetConfig and produces the "does not exist" warning
            // and a toast.
            if (string.IsNullOrEmpty(keyValue))
                return false;

            // Only the first '=' matters. For "Firma=ABC" the index is 5.
            int i = keyValue.IndexOf('=');
            // An index of 0 means the line starts with '=' and has no key.
            if (i == 0)
            {
                // no key given!
                return false;
            }
            else if (i < 0)
            {
                // no '=' in string -> value
                value = "";
                key = keyValue;
            }
            else
            {
                // Neither part is trimmed. For "Firma=ABC", index 5 gives the key "Firma", and the
                // value starts at index 6 with "ABC". For "Firma = ABC", the key passed on is
                // "Firma " with its trailing blank, and the value is " ABC".
                key = keyValue.Substring(0, i);
                value = JalreRio.StringUtils.Substring(keyValue, i + 1);
            }
            // The result tells only whether some INI file already knew the key. It does not tell
            // which file took the value.
            return SetINIforKey(key, value);
        }

        /// <summary>
        /// Writes the value into the first INI file that already knows the key, checked in the
        /// order prausr, kommunikation, ablauf, system, layout, protokoll. A key that exists in
        /// several files is therefore only changed in the earliest one. Unknown keys are not
        /// created, and the method returns false for them.
        /// </summary>
        public bool SetINIforKey(string key, string value)
        {
            // This overload needs SetConfig to have run, since each check below calls an INI
            // object directly.
            if (string.IsNullOrEmpty(key))
                return false;

            // A null value is stored as an empty string.
            if (value == null)
                value = "";

            // prausr.ini
            string keySection = INI_Prausr.SectionOfKey(key);
            // SectionOfKey returns null when the file does not contain the key; any other result
            // is the section the value is written into. Within one file, a key that exists in more
            // than one section is written only in the section SectionOfKey returns. Examples are
            // pingtime, servername and serverport, which kommunikation holds under both Server and
            // LagfunkServer.
            if (keySection != null)
            {
                // Nothing in this method saves the file. SetConfig calls Save after applying
                // update.ini, and only then are the values written, provided auto-BCID mode is
                // off.
                INI_Prausr.Set(keySection, key, value);
                return true;
            }

            // kommunikation.ini
            keySection = INI_Kommunikation.SectionOfKey(key);
            if (keySection != null)
            {
                INI_Kommunikation.Set(keySection, key, value);
                return true;
            }
            // ablauf.ini
            keySection = INI_Ablauf.SectionOfKey(key);
            // Ablauf is searched before system. ScanModus is registered in ablauf's "Scannen"
            // section while the other Scannen keys live in system, so an update for ScanModus
            // lands here.
            if (keySection != null)
            {
                INI_Ablauf.Set(keySection, key, value);
                return true;
            }
            // system.ini
            keySection = INI_System.SectionOfKey(key);
            if (keySection != null)
            {
                INI_System.Set(keySection, key, value);
                return true;
            }
            // layout.ini
            keySection = INI_Layout.SectionOfKey(key);
            if (keySection != null)
            {
                INI_Layout.Set(keySection, key, value);
                return true;
            }
            // protokoll.ini
            keySection = INI_Protokoll.SectionOfKey(key);
            if (keySection != null)
            {
                INI_Protokoll.Set(keySection, key, value);
                return true;
            }
            // No file knew the key, so nothing is created. In SetConfig this counts as a failed
            // update.ini line.
            return false;
        }

        /// <summary>
        /// Takes over the INI objects, finds the device ID, registers every setting with its
        /// default and help text, saves the files and finally applies update.ini. The order
        /// matters: BC_ID and Matchcode must be settled before anything is saved, and update.ini
        /// must come last, after all keys are registered; otherwise its keys are not found.
        /// </summary>
        public void SetConfig(WkProperty prausr, WkProperty kommunikation,
            WkProperty ablauf, WkProperty layout, WkProperty system, WkProperty protokoll,
            WkPropertyR residentParameters, IWkGrafik grafikAdapter)
        {
            WkEnvironment.Instance.Logger.log("SetConfig");
         
            // The INI objects are stored before anything else, because BcIDErmitteln and every
            // Register call below read them through these properties.
            INI_Prausr = prausr;
            INI_Ablauf = ablauf;
            INI_Layout = layout;
            INI_System = system;
            INI_Protokoll = protokoll;
            INI_Kommunikation = kommunikation;
            ResidentParameters = residentParameters;

            // Matchcode is registered before BcIDErmitteln runs, because the generated ID is built
            // from it.
            INI_Kommunikation.Register(false, false, "Customer", "Matchcode", "VALRALIX", JalreRio.LNG.DE("Kunden Matchcode")); 

            // BcIDErmitteln first resets AppModus.m_AutoBCId and sets it again only for an auto
            // ID. All later checks of the mode in this method therefore see the result of this
            // call, not an earlier value.
            String BcIDcheck = BcIDErmitteln(grafikAdapter);

            // Without a device ID, nothing else is registered or saved, and update.ini is not
            // applied.
            if (string.IsNullOrEmpty(BcIDcheck))
            {
                // On this return the INI objects stay assigned, but nothing is registered or
                // saved, update.ini is not read, and CBcSetup receives no ID.
                return;
            }
            else
            {
                // In both non-empty outcomes, BcIDErmitteln has left prausr's BC_ID equal to the
                // returned value. CBcSetup and Set_SATMAX_ID below therefore get the same ID.
                CBcSetup.Instance.m_strBCID = BcIDcheck;
                // Set_SATMAX_ID reads BC_ID back from prausr after BcIDErmitteln may have just
                // written a generated value there.
                Set_SATMAX_ID(INI_Prausr.GetString("Allgemein", "BC_ID", "ANDROID_UNDEF"));                
            }
            // Stays null and is used as the help text for MDE_NR, both AdminPWD registrations and
            // AufgabenUebersicht. The Text1 to Text10 entries differ: they get an empty string
            // instead.
            String valuePruaJahr = null;
            String valuePrausekunde;

            // Default for MDE_NR, taken from the current milliseconds modulo 32749, so it lies in
            // 0..32748.
            valuePrausekunde = (WkUtil.CurrentTimeMillis() % 32749).ToString();
            // Both leading flags are off for MDE_NR, and its default changes on every start
            // because it comes from the clock. For example, 1000000 ms gives 1000000 % 32749 =
            // 17530.
            INI_Prausr.Register(false, false,
                "Allgemein", "MDE_NR", valuePrausekunde, valuePruaJahr);
            INI_Prausr.Register(false, true, "User", "AdminPWD", "4711", valuePruaJahr);

            // An empty AdminPWD is registered again with both export flags off, so that it is
            // exported without the default.
            bool bExportFirst = INI_Prausr.GetString("User", "AdminPWD", "4711") == "";
            if (bExportFirst)
            {
                // AdminPWD ist leer, sollte ohne Default (leerer String) exportiert werden
                INI_Prausr.Register(false, false, "User", "AdminPWD", "4711", valuePruaJahr);
            }

            // Firma is registered before it is read, so the default applies when the key is
            // missing. The read value then drives several defaults further down.
            INI_Ablauf.Register(!bExportFirst, false,
                "Allgemein", "Firma", "VALRALIX", JalreRio.LNG.DE(CWKLNG.WKT_(73328)));

            // Read once into firma, which later picks the KeyStore default and the
            // SortLademittelListe default and flags. The comparisons use string ==, so they are
            // exact and case-sensitive.
            string firma = INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX");
            // BcIDErmitteln has already read, and possibly written, BC_ID before this
            // registration. Its default here matches the fallback used for Set_SATMAX_ID above.
            INI_Prausr.Register(false, false, "Allgemein", "BC_ID", "ANDROID_UNDEF",
                JalreRio.LNG.DE(CWKLNG.WKT_(73329)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(73330)));

            // The APN entries take their export flags from the opposite of the empty-password case
            // above.
            bool bExportFirstTag = !bExportFirst;
            bool bExportFirstAcQ = !bExportFirst;
            // Both APN entries get empty defaults; their help texts end with an example value
            // after a colon.
            INI_Prausr.Register(bExportFirstTag, bExportFirstAcQ, "Allgemein", "DefaultApn",
                "", JalreRio.LNG.DE(CWKLNG.WKT_(75356)) + CWKLNG.BL +
                JalreRio.LNG.DE(CWKLNG.WKT_(25365)) + CWKLNG.COLONBL + "internet.t-mobile.de");

            INI_Prausr.Register(bExportFirstTag, bExportFirstAcQ, "Allgemein", "DefaultApnName",
                "", JalreRio.LNG.DE(CWKLNG.WKT_(75357)) + CWKLNG.BL +
                JalreRio.LNG.DE(CWKLNG.WKT_(25365)) + CWKLNG.COLONBL + CWKLNG.NOWKT("T-Mobile DE"));

            // Both flags of Skalierung follow IsXForm, so they are on only when running on XForm;
            // the default is 100 in either case.
            bool bExportAdaptII = WkEnvironment.Instance.IsXForm;
            bool bExportAdaptII2 = WkEnvironment.Instance.IsXForm;
            INI_Layout.Register(bExportAdaptII, bExportAdaptII2, "Display", "Skalierung", 100,
                JalreRio.LNG.DE(CWKLNG.WKT_(79983)));
            INI_Layout.Register(false, false, "Display", "Liste-Padding", "2,15,2,15", JalreRio.LNG.DE(CWKLNG.WKT_(79984) + CWKLNG.COLONBL + JalreRio.LNG.DE(CWKLNG.WKT_(79985))));
            INI_System.Register(false, false, "Drucken", "Drucker", "",
                JalreRio.LNG.DE(CWKLNG.WKT_(77630)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(25940)) + CWKLNG.BL + CWKLNG.NOWKT("ZEBRADRUCKER"));
            INI_System.Register(false, false, "Drucken", "PrnTemplateLng", CWKLNG.NOWKT("DEU"), JalreRio.LNG.DE(CWKLNG.WKT_(78153)));
            INI_System.Register(false, false, "Drucken", "Timeout", 0, JalreRio.LNG.DE(CWKLNG.WKT_(96479)) + CWKLNG.NOWKT(" (Bluetooth)"));
            INI_System.Register(false, false, "Navigation", "Wegepunkte", 0, JalreRio.LNG.DE(CWKLNG.WKT_(75776)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(75777)));
            INI_System.Register(false, false, "Navigation", "NavigationDelay", "4,2",
                JalreRio.LNG.DE(CWKLNG.WKT_(99758)) + CWKLNG.NOWKT("\n        ") + JalreRio.LNG.DE(CWKLNG.WKT_(99759)) + CWKLNG.NOWKT("\n") +
                JalreRio.LNG.DE(CWKLNG.WKT_(25365)) + CWKLNG.NOWKT(": 3,1") + CWKLNG.NOWKT("\n") +
                JalreRio.LNG.DE(CWKLNG.WKT_(99760), 3) + CWKLNG.NOWKT("\n") + JalreRio.LNG.DE(CWKLNG.WKT_(99761), 1));
            INI_System.Register(false, false, "Navigation", "NavigationAktiviert", 1,
                JalreRio.LNG.DE(CWKLNG.WKT_(74821)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(86026)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(86027)) + CWKLNG.COLONBL + JalreRio.LNG.DE(CWKLNG.WKT_(86028)) + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(86029)));
            INI_System.Register(false, false, "Navigation", "NavigationMitAlternativrouten", 1,
                JalreRio.LNG.DE(CWKLNG.WKT_(98375)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(41248)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(98376)));
            String valueNavapp = CWKLNG.NOWKT("de.velviren.maptrip.navi");
            INI_System.Register(false, false, "Navigation", "Navapp", valueNavapp,
                JalreRio.LNG.DE(CWKLNG.WKT_(73331)) + CWKLNG.CR + JalreRio.LNG.DE(CWKLNG.WKT_(98836)) +
                CWKLNG.NOWKT(":\n   ") + CWKLNG.NOWKT(" geo:#LAT#,#LON#") + CWKLNG.CR +
                JalreRio.LNG.DE(CWKLNG.WKT_(73332)) + CWKLNG.NOWKT("\n   ") + CWKLNG.NOWKT("google.navigation:q=") + CWKLNG.CR +
                JalreRio.LNG.DE(CWKLNG.WKT_(77641)) + CWKLNG.NOWKT(":\n   ") + CWKLNG.NOWKT("de.velviren.maptrip.navi"));
            INI_System.Register(false, false, "Navigation", "ZielMitKoordinaten", 1,
                JalreRio.LNG.DE(CWKLNG.WKT_(73333)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(73334)) +
                CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(73335)) + CWKLNG.NOWKT("\n2: ") +
                JalreRio.LNG.DE(CWKLNG.WKT_(73336)));
            INI_System.Register(false, false, "Navigation", "KoordFaktorX", 0,
                JalreRio.LNG.DE(CWKLNG.WKT_(92461)));
            INI_System.Register(false, false, "Navigation", "KoordFaktorY", 0,
                JalreRio.LNG.DE(CWKLNG.WKT_(92461)));
            INI_System.Register(false, false, "AppExtern", "MainMenueContext_1", "",
                JalreRio.LNG.DE(CWKLNG.WKT_(79986)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(79987)));

            // The CAN-Bus default stays 0 on every device; only the flags passed with it change.
            int valueDefaultSensorsViaCAN = 0;
            // canOj and canStV feed the two flags of CANBus, and canAp feeds both flags of every
            // Ignition entry. All three start true and are only switched off together.
            bool canOj = true;
            bool canStV = true;
            bool canAp = true;

            int valueDefaultMonitorFormat = 1;
            // On this device model the ignition and CAN-Bus entries get both flags off, and
            // MonitorFormat defaults to 2 instead of 1.
            if (MobileMain.GetOsAdapter().DeviceModelName() == CWKLNG.NOWKT("A-317"))
            {
                canOj = canStV = canAp = false;
                valueDefaultMonitorFormat = 2;
            }
            // The seven Ignition entries share the same help prefix and take both flags from
            // canAp. On the device model checked above, none of them has a flag set.
            INI_System.Register(canAp, canAp, "Ignition", "Ignition", CWKLNG.NOWKT("0"),
                JalreRio.LNG.DE(CWKLNG.WKT_(73337)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(73338)));
            INI_System.Register(canAp, canAp, "Ignition", "AusZeitKurz", 300, JalreRio.LNG.DE(CWKLNG.WKT_(73337)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(77642)));
            INI_System.Register(canAp, canAp, "Ignition", "AusZeitLang", 960, JalreRio.LNG.DE(CWKLNG.WKT_(73337)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(77643)));
            INI_System.Register(canAp, canAp, "Ignition", "IgnitionAlarm", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73337)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(77644)));
            INI_System.Register(canAp, canAp, "Ignition", "MonitorTimeoutZuendungAus", 5, JalreRio.LNG.DE(CWKLNG.WKT_(73337)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(77645)));
            INI_System.Register(canAp, canAp, "Ignition", "SilentShutdown", 1, JalreRio.LNG.DE(CWKLNG.WKT_(73337)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(77646)));
            // The default is a comma list of day abbreviations, and the help text lists the
            // accepted abbreviations in brackets.
            INI_System.Register(canAp, canAp, "Ignition", "TageKurz", "Fr,Sa,So",
                JalreRio.LNG.DE(CWKLNG.WKT_(73337)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(77647)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(77648)) + CWKLNG.BL + CWKLNG.NOWKT("(Mo,Di,Mi,Do,Fr;Sa,So)"));

            INI_System.Register(canOj, canStV, "CAN-Bus", "CANBus", valueDefaultSensorsViaCAN,
                JalreRio.LNG.DE(CWKLNG.WKT_(73337)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(75631)));
            // MonitorFormat uses the device-dependent default, 1 normally and 2 on the checked
            // model. Its help text lists the choices 1 to 4.
            INI_System.Register(false, false, "Display", "MonitorFormat", valueDefaultMonitorFormat,
                JalreRio.LNG.DE(CWKLNG.WKT_(76308)) + CWKLNG.CRLF + CWKLNG.NOWKT("1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(77649)) +
                CWKLNG.CRLF + CWKLNG.NOWKT("2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(77650)) +
                CWKLNG.CRLF + CWKLNG.NOWKT("3: ") + JalreRio.LNG.DE(CWKLNG.WKT_(90249)) +
                CWKLNG.CRLF + CWKLNG.NOWKT("4: ") + JalreRio.LNG.DE(CWKLNG.WKT_(90250)));
            INI_System.Register(false, false, "Display", "Anzeigemodus", 0,
                JalreRio.LNG.DE(CWKLNG.WKT_(82614)) + CWKLNG.CRLF +
                CWKLNG.NOWKT("0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(6407)) + CWKLNG.CRLF +
                CWKLNG.NOWKT("1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(79071)) + CWKLNG.CRLF +
                CWKLNG.NOWKT("2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(82615)));
            INI_System.Register(false, false, "Scannen", "ScanKeyEvent", CWKLNG.NOWKT("2"), JalreRio.LNG.DE(CWKLNG.WKT_(86043)));
            INI_System.Register(false, false, "Scannen", "ScanMask", "0,0,0", JalreRio.LNG.DE(CWKLNG.WKT_(73340)) + CWKLNG.BL +
                JalreRio.LNG.DE(CWKLNG.WKT_(73341)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(73342)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(99399)));
            INI_System.Register(false, false, "Scannen", "ZebraDatawedgeAutoKonfig", 1, JalreRio.LNG.DE(CWKLNG.WKT_(86671)) + CWKLNG.BL +
                JalreRio.LNG.DE(CWKLNG.WKT_(86672)) + CWKLNG.CRLF +
                CWKLNG.NOWKT("0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(86673)) + CWKLNG.CRLF +
                CWKLNG.NOWKT("1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(86674)));
            INI_System.Register(false, false, "Scannen", "Lautstaerke", 100, JalreRio.LNG.DE(CWKLNG.WKT_(83205)) + CWKLNG.CRLF +
                JalreRio.LNG.DE(CWKLNG.WKT_(83206)));
            INI_System.Register(false, false, "Scannen", "FunktionsBarcode", "", JalreRio.LNG.DE(CWKLNG.WKT_(90191)));
            INI_System.Register(false, false, "Scannen", "ScanMsgTime", 2, JalreRio.LNG.DE(CWKLNG.WKT_(90618)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(92304)));
            INI_System.Register(false, false, "Scannen", "FuehrendeNullen", CWKLNG.NOWKT("0"), JalreRio.LNG.DE(CWKLNG.WKT_(100103)));

            // From here on the flow settings in ablauf mostly pass both flags off. The exceptions
            // are several Aktionen entries, two transport entries, LSNrErfassen,
            // AufgabenUebersicht and ScanModus.
            INI_Ablauf.Register(false, false, "Optionen", "Signalton", 1, JalreRio.LNG.DE(CWKLNG.WKT_(73343)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(41248)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(84350)) + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(84344)));
            INI_Ablauf.Register(false, false, "Optionen", "AttTageLoeschen", 0, JalreRio.LNG.DE(CWKLNG.WKT_(78427)));
            INI_Ablauf.Register(false, false, "Optionen", "Inkasso", 0, JalreRio.LNG.DE(CWKLNG.WKT_(79441)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(77885)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(79442)) + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(79443)));
            INI_Ablauf.Register(false, false, "Optionen", "LoescheBewegungsdaten", 0, JalreRio.LNG.DE(CWKLNG.WKT_(79988)));
            INI_Ablauf.Register(false, false, "Drucken", "PrintBlankoLieferschein", 0, JalreRio.LNG.DE(CWKLNG.WKT_(87369)));
            INI_Ablauf.Register(false, false, "Drucken", "AusdruckAdrNachLand", "0,0", JalreRio.LNG.DE(CWKLNG.WKT_(91460)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(91985)));

            INI_Ablauf.Register(false, false, "Optionen", "PETageLoeschen", 14, JalreRio.LNG.DE(CWKLNG.WKT_(80699)));
            INI_Ablauf.Register(false, false, "Optionen", "StammdatenImport", "0", JalreRio.LNG.DE(CWKLNG.WKT_(95820)));
            INI_Ablauf.Register(false, false, "Telefon", "TelefonFunktionen", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73344)));
            INI_Ablauf.Register(false, false, "Telefon", "TelefonSupport", "", JalreRio.LNG.DE(CWKLNG.WKT_(73345)) + CWKLNG.CR + JalreRio.LNG.DE(CWKLNG.WKT_(73346)));
            INI_Ablauf.Register(false, false, "Telefon", "BestaetigungAnwahl", 0, JalreRio.LNG.DE(CWKLNG.WKT_(96496)));
            // In the Aktionen section the first flag is on for AKTION_FAHRT, AKTION_ANKUNFT,
            // AKTION_PAUSE and the three AKTION_POSITIONS_TYP entries. Both flags are on for
            // AKTION_FAHRER_ANMELDUNG and AKTION_FAHRER_ABMELDUNG.
            INI_Ablauf.Register(true, false, "Aktionen", "AKTION_FAHRT", 5, JalreRio.LNG.DE(CWKLNG.WKT_(73348)));
            INI_Ablauf.Register(false, false, "Aktionen", "AKTION_STAND", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73349)));
            INI_Ablauf.Register(true, false, "Aktionen", "AKTION_ANKUNFT", 1, JalreRio.LNG.DE(CWKLNG.WKT_(73350)));
            INI_Ablauf.Register(true, false, "Aktionen", "AKTION_PAUSE", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73351)));
            INI_Ablauf.Register(false, false, "Aktionen", "AKTION_PAUSE_MANUELL", 4, JalreRio.LNG.DE(CWKLNG.WKT_(73352)));
            INI_Ablauf.Register(false, false, "Aktionen", "AKTION_UMLADEN", 17, JalreRio.LNG.DE(CWKLNG.WKT_(82197)));
            INI_Ablauf.Register(false, false, "Aktionen", "AKTION_STARTLAGER", 1, JalreRio.LNG.DE(CWKLNG.WKT_(73353)));
            INI_Ablauf.Register(false, false, "Aktionen", "AKTION_ZIELLAGER", 1, JalreRio.LNG.DE(CWKLNG.WKT_(73354)));
            INI_Ablauf.Register(false, false, "Aktionen", "AKTION_ENTSORGUNG", 12, JalreRio.LNG.DE(CWKLNG.WKT_(73355)) + CWKLNG.CRLF + JalreRio.LNG.DE(CWKLNG.WKT_(80053)));
            INI_Ablauf.Register(false, false, "Aktionen", "AKTION_DEFAULT_STARTTAETIGKEIT", 1, JalreRio.LNG.DE(CWKLNG.WKT_(84345)));
            // The two driver actions have negative defaults, -8 and -13, and are passed like any
            // other integer default.
            INI_Ablauf.Register(true, true, "Aktionen", "AKTION_FAHRER_ANMELDUNG", -8, JalreRio.LNG.DE(CWKLNG.WKT_(85692)));
            INI_Ablauf.Register(true, true, "Aktionen", "AKTION_FAHRER_ABMELDUNG", -13, JalreRio.LNG.DE(CWKLNG.WKT_(85693)));
            // The three positions-type entries take the string "1,1", two comma-separated values,
            // rather than a number.
            INI_Ablauf.Register(true, false, "Aktionen", "AKTION_POSITIONS_TYP_6", "1,1", JalreRio.LNG.DE(CWKLNG.WKT_(91100)));
            INI_Ablauf.Register(true, false, "Aktionen", "AKTION_POSITIONS_TYP_7", "1,1", JalreRio.LNG.DE(CWKLNG.WKT_(91101)));
            INI_Ablauf.Register(true, false, "Aktionen", "AKTION_POSITIONS_TYP_8", "1,1", JalreRio.LNG.DE(CWKLNG.WKT_(91102)));
            // STATUS_LADEN and STATUS_ENTLADEN default to 200 and 100.
            INI_Ablauf.Register(false, false, "Aktionen", "STATUS_LADEN", 200, JalreRio.LNG.DE(CWKLNG.WKT_(73356)));
            INI_Ablauf.Register(false, false, "Aktionen", "STATUS_ENTLADEN", 100, JalreRio.LNG.DE(CWKLNG.WKT_(73357)));
            // Instance is this same object, so this reads the Firma value registered above. Only
            // the default of ZeitZaehlerPauseManuell depends on it.
            if (Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == CWKLNG.NOWKT("SOLVONOR"))
            {
                // The two branches differ only in the default: 1 for the one Firma value and 0
                // otherwise. The help text is the same in both.
                INI_Ablauf.Register(false, false, "Aktionen", "ZeitZaehlerPauseManuell", 1, JalreRio.LNG.DE(CWKLNG.WKT_(93715)));
            }
            else
            {
                INI_Ablauf.Register(false, false, "Aktionen", "ZeitZaehlerPauseManuell", 0, JalreRio.LNG.DE(CWKLNG.WKT_(93715)));
            }
            INI_Ablauf.Register(false, false, "Bilder", "FotoFunktionen", 0, CWKLNG.WKT_(73760) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(83207)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(83208)));
            INI_Ablauf.Register(false, false, "Bilder", "FotoPflichtLiefern", 0, JalreRio.LNG.DE(CWKLNG.WKT_(99247)));
            // Options 1 to 3 of the help text come from one format text, with 90, 180 and 270
            // inserted through string.Format. Options 0 and 4 use their own texts.
            INI_Ablauf.Register(false, false, "Bilder", "FotoDrehen", 0, JalreRio.LNG.DE(CWKLNG.WKT_(94362)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(94363) + CWKLNG.COLON) + CWKLNG.NOWKT("\n1: ") + string.Format(JalreRio.LNG.DE(CWKLNG.WKT_(94364)), 90) + CWKLNG.NOWKT("\n2: ") + string.Format(JalreRio.LNG.DE(CWKLNG.WKT_(94364)), 180) + CWKLNG.NOWKT("\n3: ") + string.Format(JalreRio.LNG.DE(CWKLNG.WKT_(94364)), 270) + CWKLNG.NOWKT("\n4: ") + JalreRio.LNG.DE(CWKLNG.WKT_(94365)));
            
			// These four keys are removed from ablauf on every start, whatever values they hold.
			INI_Ablauf.Remove("Bilder", "PictureSrcDir");
            INI_Ablauf.Remove("Bilder", "PictureTmpDir");
            INI_Ablauf.Remove("Bilder", "PictureDir");
            INI_Ablauf.Remove("Bilder", "PictureTempDir");
			
            INI_Ablauf.Register(false, false, "Fahr-und Standzeiteneinstellungen", "StandzeitAbweichung", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73358)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(73762)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(83209)));
            INI_Ablauf.Register(false, false, "Fahr-und Standzeiteneinstellungen", "AbweichungStandzeitMinuten", 15, JalreRio.LNG.DE(CWKLNG.WKT_(81139)));
            INI_Ablauf.Register(false, false, "Fahr-und Standzeiteneinstellungen", "AbweichungStandzeitProzent", 10, JalreRio.LNG.DE(CWKLNG.WKT_(81140)));
            INI_Ablauf.Register(false, false, "Fahr-und Standzeiteneinstellungen", "TaetigkeitBeiFahrtBeibehalten", 10, JalreRio.LNG.DE(CWKLNG.WKT_(73359)));
            // GefahrgutTransport and TemperaturErfassung are the only entries in this section with
            // the second flag on.
            INI_Ablauf.Register(false, true, "Gas-/Gefahr- u. Kühltransport", "GefahrgutTransport", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73360)));
            INI_Ablauf.Register(false, true, "Gas-/Gefahr- u. Kühltransport", "TemperaturErfassung", 0, JalreRio.LNG.DE(CWKLNG.WKT_(84858)));
            INI_Ablauf.Register(false, false, "Gas-/Gefahr- u. Kühltransport", "FDGrad", 6, JalreRio.LNG.DE(CWKLNG.WKT_(84855)));
            INI_Ablauf.Register(false, false, "Gas-/Gefahr- u. Kühltransport", "TKGrad", 18, JalreRio.LNG.DE(CWKLNG.WKT_(84856)));
            INI_Ablauf.Register(false, false, "Gas-/Gefahr- u. Kühltransport", "TDNNummer", "1,0", JalreRio.LNG.DE(CWKLNG.WKT_(77785)));
            INI_Ablauf.Register(false, false, "Gas-/Gefahr- u. Kühltransport", "FuellstandEingabe", "1", JalreRio.LNG.DE(CWKLNG.WKT_(82816)));
            INI_Ablauf.Register(false, false, "Gas-/Gefahr- u. Kühltransport", "TankIdentifikation", "1", JalreRio.LNG.DE(CWKLNG.WKT_(82821)));
            INI_Ablauf.Register(false, false, "Gas-/Gefahr- u. Kühltransport", "ZertifikatEingabe", "1", JalreRio.LNG.DE(CWKLNG.WKT_(81646)));
            INI_Ablauf.Register(false, false, "Gas-/Gefahr- u. Kühltransport", "GasRueckerfassen", "0", JalreRio.LNG.DE(CWKLNG.WKT_(73347)));
            INI_Ablauf.Register(false, false, "Gas-/Gefahr- u. Kühltransport", "TankNrAnzeigen", "0", JalreRio.LNG.DE(CWKLNG.WKT_(78752)));
            INI_Ablauf.Register(false, false, "Gas-/Gefahr- u. Kühltransport", "FeiertagNotbelieferung", "1", JalreRio.LNG.DE(CWKLNG.WKT_(79096)));
            INI_Ablauf.Register(false, false, "Gas-/Gefahr- u. Kühltransport", "UebertankungProzent", "10,0", JalreRio.LNG.DE(CWKLNG.WKT_(83284)) + CWKLNG.NOWKT("\n") + JalreRio.LNG.DE(CWKLNG.WKT_(100108)));
            INI_Ablauf.Register(false, false, "Gas-/Gefahr- u. Kühltransport", "UebertankungProzentBeladung", "10", JalreRio.LNG.DE(CWKLNG.WKT_(83284)) + CWKLNG.NOWKT("\n") + JalreRio.LNG.DE(CWKLNG.WKT_(100107)));
            INI_Ablauf.Register(false, false, "Gas-/Gefahr- u. Kühltransport", "QuelleEinfuegen", "0", JalreRio.LNG.DE(CWKLNG.WKT_(90901)));
            // Kept as a string, so the leading zeros of both comma-separated parts, "0101" and
            // "000001", survive.
            INI_Ablauf.Register(false, false, "Gas-/Gefahr- u. Kühltransport", "XEXFSeqStartNr", "0101,000001", JalreRio.LNG.DE(CWKLNG.WKT_(96026)));

            INI_Ablauf.Register(false, false, "Gas-/Gefahr- u. Kühltransport", "BrennTreibstoffe", "0", JalreRio.LNG.DE(CWKLNG.WKT_(96352)));
            INI_Ablauf.Register(false, false, "Gas-/Gefahr- u. Kühltransport", "TimeoutIxsania", 90, JalreRio.LNG.DE(CWKLNG.WKT_(99093)));

            // The geofencing entries use the string default "0". The help of GeofencingVerortung
            // lists options 0 to 4.
            INI_Ablauf.Register(false, false, "Geofencing", "GeofencingVerortung", "0", JalreRio.LNG.DE(CWKLNG.WKT_(80612)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(83211)) + CWKLNG.NOWKT(".") + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(83210)) + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(80613)) + CWKLNG.NOWKT("\n3: ") + JalreRio.LNG.DE(CWKLNG.WKT_(86867)) + CWKLNG.NOWKT("\n4: ") + JalreRio.LNG.DE(CWKLNG.WKT_(91075)));
            INI_Ablauf.Register(false, false, "Geofencing", "GeofencingLager", "0", JalreRio.LNG.DE(CWKLNG.WKT_(80611)));
            INI_Ablauf.Register(false, false, "Geofencing", "GeofencingAnkunft", "0", JalreRio.LNG.DE(CWKLNG.WKT_(80610)));
            INI_Ablauf.Register(false, false, "Geofencing", "GeofencingAbfahrt", "0", JalreRio.LNG.DE(CWKLNG.WKT_(95105)));

            INI_Ablauf.Register(false, false, "LademittelLeergut", "PalettenSaldo", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73361)));
            INI_Ablauf.Register(false, false, "LademittelLeergut", "UnterschriftPalettenKontoDiff", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73362)));
            INI_Ablauf.Register(false, false, "LademittelLeergut", "LademittelNacherfassung", 0, JalreRio.LNG.DE(CWKLNG.WKT_(94820)));
            // More entries of the Fahr-und Standzeiteneinstellungen section follow here, apart
            // from the first four. They land in the same section because Register receives the
            // same section name.
            INI_Ablauf.Register(false, false, "Fahr-und Standzeiteneinstellungen", "Schwell_Geschwindigkeit", 8, JalreRio.LNG.DE(CWKLNG.WKT_(73363)));
            INI_Ablauf.Register(false, false, "Fahr-und Standzeiteneinstellungen", "ZeitIntervallFahrt", 300, JalreRio.LNG.DE(CWKLNG.WKT_(73364)));
            INI_Ablauf.Register(false, false, "Fahr-und Standzeiteneinstellungen", "ZeitIntervallPause", 180, JalreRio.LNG.DE(CWKLNG.WKT_(73365)));
            INI_Ablauf.Register(false, false, "Fahr-und Standzeiteneinstellungen", "OrtungBeimAbbiegen", 35, JalreRio.LNG.DE(CWKLNG.WKT_(73366)));
            // DelayDauerBisPause and DelayBisWarnungBeiStand use two-part string defaults, "180,0"
            // and "0,0", and share the second part of their help text.
            INI_Ablauf.Register(false, false, "Fahr-und Standzeiteneinstellungen", "DelayDauerBisPause", "180,0", JalreRio.LNG.DE(CWKLNG.WKT_(73367)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(76399)));

            INI_Ablauf.Register(false, false, "Fahr-und Standzeiteneinstellungen", "DelayBisWarnungBeiStand", "0,0", JalreRio.LNG.DE(CWKLNG.WKT_(76400)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(76399)));

            INI_Ablauf.Register(false, false, "Fahreranmeldung", "Rollenauswahl", "0", JalreRio.LNG.DE(CWKLNG.WKT_(82920)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(82921)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(82922)) + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(82923)) + CWKLNG.NOWKT("\n3: ") + JalreRio.LNG.DE(CWKLNG.WKT_(82924)) + CWKLNG.NOWKT("\n") + JalreRio.LNG.DE(string.Format(CWKLNG.WKT_(85001), CWKLNG.NOWKT("2018.01"))));
            INI_Ablauf.Register(false, false, "Fahreranmeldung", "FahreranmeldungMitSicherheitsabfrage", 0, JalreRio.LNG.DE(CWKLNG.WKT_(83483)));
            INI_Ablauf.Register(false, false, "Fahreranmeldung", "FahrerauswahlTourannahme", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73368)));
            INI_Ablauf.Register(false, false, "Fahreranmeldung", "FahrerPrüfungTourannahme", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73369)));
            // The default has seven comma-separated fields. The help text describes fields 2 to 6
            // and field 7 separately.
            INI_Ablauf.Register(false, false, "Fahreranmeldung", "FitForDutyTest", "0,0,0,0,0,0,0", JalreRio.LNG.DE(CWKLNG.WKT_(79989)) + CWKLNG.BL + CWKLNG.NOWKT("\n2-6: ") + JalreRio.LNG.DE(CWKLNG.WKT_(79990)) + CWKLNG.BL + CWKLNG.NOWKT("\n7: ") + JalreRio.LNG.DE(CWKLNG.WKT_(79991)));
            INI_Ablauf.Register(false, false, "Fahreranmeldung", "FitForDutyTour", "0,0", JalreRio.LNG.DE(CWKLNG.WKT_(95532)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(95533)));
            INI_Ablauf.Register(false, false, "Fahreranmeldung", "FitForDutyIntervall", "0,0", JalreRio.LNG.DE(CWKLNG.WKT_(95534)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(95533)));
            // The default is the string "8". The help lists the values 0 to 8 and the combined
            // form "8,T".
            INI_Ablauf.Register(false, false, "Fahreranmeldung", "TourenAnfordern", "8", JalreRio.LNG.DE(CWKLNG.WKT_(75774)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(83212)) + CWKLNG.NOWKT(".") + CWKLNG.NOWKT("\n1-2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(73095)) + CWKLNG.NOWKT(" (") + CWKLNG.WKT_(83213) + CWKLNG.NOWKT(").") + CWKLNG.NOWKT("\n3: ") + JalreRio.LNG.DE(CWKLNG.WKT_(92305)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(92306)) + CWKLNG.NOWKT("\n4: ") + JalreRio.LNG.DE(CWKLNG.WKT_(90173)) + CWKLNG.NOWKT(".") + CWKLNG.NOWKT("\n5: ") + JalreRio.LNG.DE(CWKLNG.WKT_(83256)) + CWKLNG.NOWKT("\n6: ") + JalreRio.LNG.DE(CWKLNG.WKT_(87069)) + CWKLNG.NOWKT(".") + CWKLNG.NOWKT("\n7: ") + JalreRio.LNG.DE(CWKLNG.WKT_(93228)) + CWKLNG.NOWKT(".") + CWKLNG.NOWKT("\n8: ") + JalreRio.LNG.DE(CWKLNG.WKT_(83215)) + CWKLNG.NOWKT("\n8,T: ") + JalreRio.LNG.DE(CWKLNG.WKT_(83220)));
            INI_Ablauf.Register(false, false, "Fahreranmeldung", "ModusTourenAnfordern", 0,
                JalreRio.LNG.DE(CWKLNG.WKT_(100099)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(100096)) +
                CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(100097)) +
                CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(100098)));
            INI_Ablauf.Register(false, false, "Fahreranmeldung", "TourAnfordernMitPruefziffer", 0,
                JalreRio.LNG.DE(CWKLNG.WKT_(100034)) +
                CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(100035)) +
                CWKLNG.NOWKT("\n") + JalreRio.LNG.DE(CWKLNG.WKT_(85953)) +
                CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(100033))
                );
            INI_Ablauf.Register(false, false, "Fahreranmeldung", "FahrerAnmeldeDialog", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73370)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(73371)) + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(73372)) + CWKLNG.NOWKT("\n3: ") + JalreRio.LNG.DE(CWKLNG.WKT_(73373)));
            INI_Ablauf.Register(false, false, "Fahreranmeldung", "RessoucenAusTourKopfUebernehmen", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73375)));
            INI_Ablauf.Register(false, false, "Fahreranmeldung", "AhMwTauschAnmeldung", 0, JalreRio.LNG.DE(CWKLNG.WKT_(78128)));
            INI_Ablauf.Register(false, false, "Fahreranmeldung", "AuswahlBeifahrer", 1, JalreRio.LNG.DE(CWKLNG.WKT_(95939)));
            INI_Ablauf.Register(false, false, "Fahreranmeldung", "AuswahlAnhaenger", 1, JalreRio.LNG.DE(CWKLNG.WKT_(95940)));
            INI_Ablauf.Register(false, false, "Fahreranmeldung", "FahrerAnAbmeldungInfomessage", 0, JalreRio.LNG.DE(CWKLNG.WKT_(84346)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(41253)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(20481)) + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(92200)));
            INI_Ablauf.Register(false, false, "LademittelLeergut", "Lademittel", 1, JalreRio.LNG.DE(CWKLNG.WKT_(73376)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(83216)) + CWKLNG.NOWKT(".") + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(81885)) + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(81886)) + CWKLNG.NOWKT("\n3: ") + JalreRio.LNG.DE(CWKLNG.WKT_(90072)));
            INI_Ablauf.Register(false, false, "LademittelLeergut", "Leergut", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73377)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(97440)) + CWKLNG.NOWKT(".") + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(97441)) + CWKLNG.NOWKT(".") + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(97442)) + CWKLNG.NOWKT("."));
            INI_Ablauf.Register(false, false, "LademittelLeergut", "Dienstleistung", 0, JalreRio.LNG.DE(CWKLNG.WKT_(97772)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(45313)) + CWKLNG.NOWKT(".") + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(97776)) + CWKLNG.NOWKT(".") + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(97777)) + CWKLNG.NOWKT("."));
            INI_Ablauf.Register(false, false, "LademittelLeergut", "SaldoAnzeigeTHM", 1, JalreRio.LNG.DE(CWKLNG.WKT_(83422)));

            INI_Ablauf.Register(false, false, "LademittelLeergut", "PfandsackArtikelNr", "", JalreRio.LNG.DE(CWKLNG.WKT_(81964)));
            INI_Ablauf.Register(false, false, "LademittelLeergut", "BarcodeAufnehmen", 0, JalreRio.LNG.DE(CWKLNG.WKT_(86131)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(41248)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(98727)) + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(98728)));

            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "VEStatusSetzeDefault", 0, JalreRio.LNG.DE(CWKLNG.WKT_(93671)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "KmStandAendernBeiTour", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73378)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(41248)) + CWKLNG.NOWKT("\n1: ") +
                                    JalreRio.LNG.DE(CWKLNG.WKT_(73379)) + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(73380)) + CWKLNG.NOWKT("\n3: ") + JalreRio.LNG.DE(CWKLNG.WKT_(73381)) + CWKLNG.NOWKT("\n4: ") + JalreRio.LNG.DE(CWKLNG.WKT_(73382)) + CWKLNG.NOWKT("\n5: ") + JalreRio.LNG.DE(CWKLNG.WKT_(73383)) + CWKLNG.NOWKT("\n6: ") + JalreRio.LNG.DE(CWKLNG.WKT_(88801)) + CWKLNG.NOWKT("\n7: ") + JalreRio.LNG.DE(CWKLNG.WKT_(99747)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "KmMaxBeiTour", 2000, JalreRio.LNG.DE(CWKLNG.WKT_(82291)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "LagerMindermengeUnterschrift", "0", JalreRio.LNG.DE(CWKLNG.WKT_(86675)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(41248)) +
                CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(86875)) + CWKLNG.NOWKT("\n1,nnn: ") + JalreRio.LNG.DE(CWKLNG.WKT_(86876)) + CWKLNG.CRLF + JalreRio.LNG.DE(CWKLNG.WKT_(31182)) + CWKLNG.NOWKT(": 299"));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "TourAbschlussPruefung", "0,0", JalreRio.LNG.DE(CWKLNG.WKT_(73384)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(73385)) + CWKLNG.NOWKT(" '") + JalreRio.LNG.DE(CWKLNG.WKT_(73158)) + CWKLNG.HYQ);
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "TourAbbrechen", 0, JalreRio.LNG.DE(CWKLNG.WKT_(78654)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "Tourauswertung", 0, JalreRio.LNG.DE(CWKLNG.WKT_(96497)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(96498)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(96499)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "UnterschriftMitName", "0", JalreRio.LNG.DE(CWKLNG.WKT_(76337)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(76338)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(76339)) + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(76340)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(76341)) + CWKLNG.NOWKT("\n3: ") + JalreRio.LNG.DE(CWKLNG.WKT_(91194)) + CWKLNG.NOWKT("\n4: ") + JalreRio.LNG.DE(CWKLNG.WKT_(96481)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(96482)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "KeineUnterschrift", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73386)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(79236)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(79238)) + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(79239)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "LadevorgangKurz", "0", JalreRio.LNG.DE(CWKLNG.WKT_(73387)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(45313)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(73388)) + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(73389)) + CWKLNG.NOWKT("\n3: ") + JalreRio.LNG.DE(CWKLNG.WKT_(73390)) + CWKLNG.NOWKT("\n3,0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(75505)) + CWKLNG.NOWKT("\n3,1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(84666)) + CWKLNG.NOWKT("\n4: ") + JalreRio.LNG.DE(CWKLNG.WKT_(89552)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "TourpositionAbfahrtBestaetigen", 0, JalreRio.LNG.DE(CWKLNG.WKT_(96483)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(1910)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(96484)) + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(96485)) + CWKLNG.NOWKT("\n3: ") + JalreRio.LNG.DE(CWKLNG.WKT_(96486)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "EntladevorgangKurz", "0", JalreRio.LNG.DE(CWKLNG.WKT_(83446)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(45313)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(83447)));
            INI_Ablauf.Register(false, true, "Tour-/Tourpositionsmerkmale", "LSNrErfassen", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73391)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(73392)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "InfoAnzeigenimLieferdialog", 0, JalreRio.LNG.DE(CWKLNG.WKT_(79992)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "LieferdialogGruppierung", 0, JalreRio.LNG.DE(CWKLNG.WKT_(84684)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "TourStationUnterbrechen", 0, JalreRio.LNG.DE(CWKLNG.WKT_(73393)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(73394)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "TourPosAbbrechen", 1, JalreRio.LNG.DE(CWKLNG.WKT_(73395)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(83221)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(83222)) + CWKLNG.NOWKT("\n2: ") + CWKLNG.WKT_(73764));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "StornoGrund", "0", JalreRio.LNG.DE(CWKLNG.WKT_(73396)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "StornoBemerkung", "1", JalreRio.LNG.DE(CWKLNG.WKT_(95852)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "TourStationScannen", 0, JalreRio.LNG.DE(CWKLNG.WKT_(80124) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(82070)) + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(82071)) + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(82072))));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "OptionFuerTourStationScannen", 0, JalreRio.LNG.DE(CWKLNG.WKT_(86921))
                + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(86922))
                + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(86923)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "TourStartHinweisePruefen", "0", JalreRio.LNG.DE(CWKLNG.WKT_(86638))
                + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(41248))
                + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(86639))
                + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(86640))
                + CWKLNG.NOWKT("\n3: ") + JalreRio.LNG.DE(CWKLNG.WKT_(86641)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "TourAkzeptierenAutoAktivieren", "0", JalreRio.LNG.DE(CWKLNG.WKT_(79595)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "VEStatusAlleSetzen", "1", JalreRio.LNG.DE(CWKLNG.WKT_(79932)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "LadedialogGruppierung", "0", JalreRio.LNG.DE(CWKLNG.WKT_(91027))
                + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(91029))
                + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(91028)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "TruckWechsel", 0, JalreRio.LNG.DE(CWKLNG.WKT_(91195))
                + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(91196)) + CWKLNG.NOWKT(".")
                + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(91197)) + CWKLNG.NOWKT(".")
                + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(91198)) + CWKLNG.NOWKT(".")
                );

            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "Reihenvorladung", 0, JalreRio.LNG.DE(CWKLNG.WKT_(91199)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "Hinweis_Erledigungsstatus", "0,V,A", JalreRio.LNG.DE(CWKLNG.WKT_(74823)) + CWKLNG.NOWKT("\nV: ") + JalreRio.LNG.DE(CWKLNG.WKT_(9995)) + CWKLNG.NOWKT("\nA: ") + JalreRio.LNG.DE(CWKLNG.WKT_(9679)));

            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "AnzeigeAuftragDetail", "0,V,A", JalreRio.LNG.DE(CWKLNG.WKT_(79863))
                + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(41248))
                + CWKLNG.NOWKT("\n1,...: ") + JalreRio.LNG.DE(CWKLNG.WKT_(41247))
                + CWKLNG.NOWKT("\n2,...: ") + CWKLNG.WKT_(100545) + CWKLNG.NOWKT("\nV: ") + JalreRio.LNG.DE(CWKLNG.WKT_(9995)) + CWKLNG.NOWKT("\nA: ") + JalreRio.LNG.DE(CWKLNG.WKT_(9679))
                );

            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "MengeAenderungArtikel", 0, JalreRio.LNG.DE(CWKLNG.WKT_(80562)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "AnzeigeKundeninformation", 0, JalreRio.LNG.DE(CWKLNG.WKT_(81647)));
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "InfoAnzeigenbeiUnterschrift", 0, JalreRio.LNG.DE(CWKLNG.WKT_(77651)));


            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "TourPosEinfuegen", 0,
                CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(77652)) + CWKLNG.NOWKT(" (") + JalreRio.LNG.DE(CWKLNG.WKT_(11386)) + CWKLNG.BRE +
                CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(77653)) + CWKLNG.NOWKT(" (") + JalreRio.LNG.DE(CWKLNG.WKT_(77654)) + CWKLNG.NOWKT(") -- ") + JalreRio.LNG.DE(CWKLNG.WKT_(77655)) +
                CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(77656)) +
                CWKLNG.NOWKT("\nx,0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(99243)) +
                CWKLNG.NOWKT("\nx,1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(99244)) +

                CWKLNG.NOWKT("\nx,2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(99245)) +
                CWKLNG.NOWKT("\nx,x,n: ") + JalreRio.LNG.DE(CWKLNG.WKT_(99363))
                                                             );

            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "TourenUebersichtAlle", 0,
                CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(79429)) +
                CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(79430)) +
                CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(92604))
                );

            // One of the few ablauf entries with both flags on. It has no help text, because
            // valuePruaJahr is still null.
            INI_Ablauf.Register(true, true, "Tour-/Tourpositionsmerkmale", "AufgabenUebersicht", 0, valuePruaJahr);

            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "LadeStatusManuell", 0,
                JalreRio.LNG.DE(CWKLNG.WKT_(84341)) +
                CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(85846)) +
                CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(85847)) +
                CWKLNG.NOWKT(" (") + CWKLNG.WKT_(85848) + CWKLNG.NOWKT(")")
                );
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "LieferStatusManuell", 0,
                JalreRio.LNG.DE(CWKLNG.WKT_(84342)) +
                CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(85846)) +
                CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(85847))
                );
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "AuftragAnfordern", 0,
                JalreRio.LNG.DE(CWKLNG.WKT_(99469))
                );
            INI_Ablauf.Register(false, false, "Tour-/Tourpositionsmerkmale", "Lagerfunktionen", 0, JalreRio.LNG.DE("Aktiviert die Lagerfunktionen"));
            // Customer here is a key in the Services section of ablauf. It is not the Customer
            // section of kommunikation that holds Matchcode, and its default is UNDEFINED.
            INI_Ablauf.Register(false, false, "Services", "Customer", CWKLNG.NOWKT("UNDEFINED"), JalreRio.LNG.DE(CWKLNG.WKT_(96487)));
            INI_Ablauf.Register(false, false, "Services", "FahrerID", 0, JalreRio.LNG.DE(CWKLNG.WKT_(96488))
                + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(96489))
                + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(96490)));
            INI_Ablauf.Register(false, false, "Services", "Temperatur", 0, JalreRio.LNG.DE(CWKLNG.WKT_(96491))
                + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(96492))
                + CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(96493)));

            // Registered in ablauf, although the other Scannen keys go to system. Because
            // SetINIforKey searches ablauf before system, an update.ini line for ScanModus is
            // written here.
            INI_Ablauf.Register(false, true, "Scannen", "ScanModus", "0", JalreRio.LNG.DE(CWKLNG.WKT_(73399)));

            // * checklisten
            INI_Ablauf.Register(false, false, "Checklisten", "Taetigkeit_1", 0, JalreRio.LNG.DE(CWKLNG.WKT_(90867)));
            INI_Ablauf.Register(false, false, "Checklisten", "Taetigkeit_2", 0, JalreRio.LNG.DE(CWKLNG.WKT_(90868)));
            INI_Ablauf.Register(false, false, "Checklisten", "Taetigkeit_3", 0, JalreRio.LNG.DE(CWKLNG.WKT_(90869)));
            INI_Ablauf.Register(false, false, "Checklisten", "Taetigkeit_4", 0, JalreRio.LNG.DE(CWKLNG.WKT_(90870)));
            INI_Ablauf.Register(false, false, "Checklisten", "Taetigkeit_5", 0, JalreRio.LNG.DE(CWKLNG.WKT_(92447)));
            INI_Ablauf.Register(false, false, "Checklisten", "Taetigkeit_6", 0, JalreRio.LNG.DE(CWKLNG.WKT_(93830)));
            INI_Ablauf.Register(false, false, "Checklisten", "Taetigkeit_7", 0, JalreRio.LNG.DE(CWKLNG.WKT_(100073)));
            INI_Ablauf.Register(false, false, "Checklisten", "Taetigkeit_8", 0, JalreRio.LNG.DE(CWKLNG.WKT_(100074)));
            // Menue_Taetigkeiten and MainMenue_Taetigkeiten share the same help text and empty
            // defaults.
            INI_Ablauf.Register(false, false, "Checklisten", "Menue_Taetigkeiten", "", JalreRio.LNG.DE(CWKLNG.WKT_(92243)));
            INI_Ablauf.Register(false, false, "Checklisten", "MainMenue_Taetigkeiten", "", JalreRio.LNG.DE(CWKLNG.WKT_(92243)));
            INI_Ablauf.Register(false, false, "Checklisten", "Deaktiv", "", JalreRio.LNG.DE(CWKLNG.WKT_(94805)));

            // Ressourcenwechsel
            INI_Ablauf.Register(false, false, "RessourcenVerwaltung", "RessourcenWechsel", 0,
                JalreRio.LNG.DE(CWKLNG.WKT_(87309)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(87305)) + CWKLNG.NOWKT(".") +
                CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(87310)) + CWKLNG.NOWKT(".")
            );
            INI_Ablauf.Register(false, false, "RessourcenVerwaltung", "RessourcenWechselEingabeKM", "0", JalreRio.LNG.DE(CWKLNG.WKT_(94806)));
            INI_Ablauf.Register(false, false, "RessourcenVerwaltung", "RessourcenWechselKurz", "1", JalreRio.LNG.DE(CWKLNG.WKT_(94807)));
            // The Server section of kommunikation. pingtime, servername and serverport are
            // registered again under LagfunkServer below, with other defaults.
            INI_Kommunikation.Register(false, false, "Server", "pingtime", 120, JalreRio.LNG.DE(CWKLNG.WKT_(73400)));
            INI_Kommunikation.Register(false, false, "Server", "servername", CWKLNG.NOWKT("https://fleetsrv.example"), JalreRio.LNG.DE(CWKLNG.WKT_(73401)));
            INI_Kommunikation.Register(false, false, "Server", "serverport", 443, JalreRio.LNG.DE(CWKLNG.WKT_(73402)));
            INI_Kommunikation.Register(false, false, "Server", "HostHeader", "", JalreRio.LNG.DE(CWKLNG.WKT_(86181)));
            // Written as 60 * 60, a constant 3600. sendtime is the only Server entry with the
            // second flag on.
            INI_Kommunikation.Register(false, true, "Server", "sendtime", 60 * 60, JalreRio.LNG.DE(CWKLNG.WKT_(73403)));
            INI_Kommunikation.Register(false, false, "Server", "CheckConnection", CWKLNG.NOWKT("1"), JalreRio.LNG.DE(CWKLNG.WKT_(73404)));

            INI_Kommunikation.Register(false, false, "Auth", "ClientCertAlias", "", JalreRio.LNG.DE(CWKLNG.WKT_(73405)) + CWKLNG.COLONBL + JalreRio.LNG.DE(CWKLNG.WKT_(73406)));

            // A second server block with the same three key names as Server: pingtime 15, an empty
            // servername and serverport 12000. Its help texts are plain literals rather than table
            // texts.
            INI_Kommunikation.Register(false, false, "LagfunkServer", "pingtime", 15, JalreRio.LNG.DE("*Ping-Zeit in Sekunden (Integer)"));
            INI_Kommunikation.Register(false, false, "LagfunkServer", "servername", CWKLNG.NOWKT(""), JalreRio.LNG.DE("Geben Sie hier die URL des Lagfunk-Servers ein. Diese muss immer mit 'http(s)://' beginnen."));
            INI_Kommunikation.Register(false, false, "LagfunkServer", "serverport", 12000, JalreRio.LNG.DE("Port des Lagfunk-Servers für http-Kommuniukation."));

            bool bCoopHome = false;
            // Firma also decides the KeyStore default: "PKCS12" for these two values, otherwise
            // empty.
            if (firma == CWKLNG.NOWKT("COOP@HOME") || firma == CWKLNG.NOWKT("COOP-RETAIL"))
            {
                bCoopHome = true;
            }
            INI_Kommunikation.Register(false, false, "Auth", "KeyStore", bCoopHome ? CWKLNG.NOWKT("PKCS12") : "", JalreRio.LNG.DE(CWKLNG.WKT_(73407)));
            INI_Protokoll.Register(false, false, "Protokolle", "WriteGpsInOutPtk", 0,
                JalreRio.LNG.DE(CWKLNG.WKT_(73408)) + CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(100277)) +
                CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(100278)) + CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(100279))
            );
            INI_Protokoll.Register(false, false, "Protokolle", "ModemStatusConnectPTK", 0, JalreRio.LNG.DE(CWKLNG.WKT_(75328)));
            INI_Protokoll.Register(false, false, "Drucken", "DruckInDatei", 0,
                JalreRio.LNG.DE(CWKLNG.WKT_(77759) +
                CWKLNG.NOWKT("\n0: ") + JalreRio.LNG.DE(CWKLNG.WKT_(79993)) +
                CWKLNG.NOWKT("\n1: ") + JalreRio.LNG.DE(CWKLNG.WKT_(79994)) +
                CWKLNG.NOWKT("\n2: ") + JalreRio.LNG.DE(CWKLNG.WKT_(79995))));

            // An empty help text, so Text1 to Text10 are registered with "" rather than null.
            String valueDummy = "";
            INI_Layout.Register(false, false, "Allgemein", "Text1", "", valueDummy);
            INI_Layout.Register(false, false, "Allgemein", "Text2", "", valueDummy);
            INI_Layout.Register(false, false, "Allgemein", "Text3", "", valueDummy);
            INI_Layout.Register(false, false, "Allgemein", "Text4", "", valueDummy);
            INI_Layout.Register(false, false, "Allgemein", "Text5", "", valueDummy);
            INI_Layout.Register(false, false, "Allgemein", "Text6", "", valueDummy);
            INI_Layout.Register(false, false, "Allgemein", "Text7", "", valueDummy);
            INI_Layout.Register(false, false, "Allgemein", "Text8", "", valueDummy);
            INI_Layout.Register(false, false, "Allgemein", "Text9", "", valueDummy);
            INI_Layout.Register(false, false, "Allgemein", "Text10", "", valueDummy);

            // One help text is shared by all six detail lines. The defaults are templates made of
            // names enclosed in '#' characters, such as #Status# or #VEID#, and they are stored
            // literally.
            String valueLayoutVEunteruebersicht = JalreRio.LNG.DE(CWKLNG.WKT_(79996));
            INI_Layout.Register(false, false, "AufgabenUebersicht", "VE_DETAIL_ZEILE1", CWKLNG.NOWKT("#Status#"), valueLayoutVEunteruebersicht);
            INI_Layout.Register(false, false, "AufgabenUebersicht", "VE_DETAIL_ZEILE2", CWKLNG.NOWKT("#VEID#"), valueLayoutVEunteruebersicht);
            INI_Layout.Register(false, false, "AufgabenUebersicht", "VE_DETAIL_ZEILE3", CWKLNG.NOWKT("#TM_Bezeichnung_kum#"), valueLayoutVEunteruebersicht);
            INI_Layout.Register(false, false, "AufgabenUebersicht", "VE_DETAIL_ZEILE4", CWKLNG.NOWKT("#KundeName1# #KundeOrt#"), valueLayoutVEunteruebersicht);
            INI_Layout.Register(false, false, "AufgabenUebersicht", "VE_DETAIL_ZEILE5", CWKLNG.NOWKT("#VersenderName# #VersenderOrt#"), valueLayoutVEunteruebersicht);
            INI_Layout.Register(false, false, "AufgabenUebersicht", "VE_DETAIL_ZEILE6", CWKLNG.NOWKT("#EmpfaengerName# #EmpfaengerOrt#"), valueLayoutVEunteruebersicht);

            String valueLayoutVEPositionen = JalreRio.LNG.DE(CWKLNG.WKT_(79997));
            INI_Layout.Register(false, false, "PositionLayout", "AUPOS_DETAIL_ZEILE1", CWKLNG.NOWKT("#Warenbez#"), valueLayoutVEPositionen);
            INI_Layout.Register(false, false, "PositionLayout", "AUPOS_DETAIL_ZEILE2", CWKLNG.NOWKT("Anz: #PackAnz#  Art:#PackArt#"), valueLayoutVEPositionen);
            INI_Layout.Register(false, false, "PositionLayout", "AUPOS_DETAIL_ZEILE3", CWKLNG.NOWKT("#Gewicht# kg  #Volumen# cbm"), valueLayoutVEPositionen);
            INI_Layout.Register(false, false, "PositionLayout", "AUPOS_DETAIL_ZEILE4", CWKLNG.NOWKT("#VersenderName#"), valueLayoutVEPositionen);
            INI_Layout.Register(false, false, "PositionLayout", "AUPOS_DETAIL_ZEILE5", CWKLNG.NOWKT("#VersenderOrt#"), valueLayoutVEPositionen);
            INI_Layout.Register(false, false, "PositionLayout", "AUPOS_DETAIL_ZEILE6", CWKLNG.NOWKT("#EmpfaengerName#"), valueLayoutVEPositionen);

            // Eight customer button entries share one help text; ZEILE7 and ZEILE8 default to
            // empty.
            String valueLayoutUebersichtText = JalreRio.LNG.DE(CWKLNG.WKT_(73410));
            INI_Layout.Register(false, false, "Kundenschaltflaeche", "KD_DETAIL_ZEILE1", CWKLNG.NOWKT("#Name1#"), valueLayoutUebersichtText);
            INI_Layout.Register(false, false, "Kundenschaltflaeche", "KD_DETAIL_ZEILE2", CWKLNG.NOWKT("#Strasse#"), valueLayoutUebersichtText);
            INI_Layout.Register(false, false, "Kundenschaltflaeche", "KD_DETAIL_ZEILE3", CWKLNG.NOWKT("#Land# #Plz# #Ort#"), valueLayoutUebersichtText);
            INI_Layout.Register(false, false, "Kundenschaltflaeche", "KD_DETAIL_ZEILE4", CWKLNG.NOWKT("Tel.:#Telefon#"), valueLayoutUebersichtText);
            INI_Layout.Register(false, false, "Kundenschaltflaeche", "KD_DETAIL_ZEILE5", CWKLNG.NOWKT("#Zeitfenster1# / #Zeitfenster2#"), valueLayoutUebersichtText);
            INI_Layout.Register(false, false, "Kundenschaltflaeche", "KD_DETAIL_ZEILE6", CWKLNG.NOWKT("Sollankunft:#AnkunftPlan#"), valueLayoutUebersichtText);
            INI_Layout.Register(false, false, "Kundenschaltflaeche", "KD_DETAIL_ZEILE7", "", valueLayoutUebersichtText);
            INI_Layout.Register(false, false, "Kundenschaltflaeche", "KD_DETAIL_ZEILE8", "", valueLayoutUebersichtText);

            String valueTourDetail = JalreRio.LNG.DE(CWKLNG.WKT_(73412));
            INI_Layout.Register(false, false, "TourDetail", "TOUR_DETAIL_ZEILE1", CWKLNG.NOWKT("#TourNr# #TourDatum#"), valueTourDetail);
            INI_Layout.Register(false, false, "TourDetail", "TOUR_DETAIL_ZEILE2", CWKLNG.NOWKT("#TourBezeichnung#"), valueTourDetail);
            INI_Layout.Register(false, false, "TourDetail", "TOUR_DETAIL_ZEILE3", CWKLNG.NOWKT("#AnzTourPos#"), valueTourDetail);
            INI_Layout.Register(false, false, "TourDetail", "TOUR_DETAIL_ZEILE4", CWKLNG.NOWKT("#TourBeginnPlan# #TourEndePlan#"), valueTourDetail);
            INI_Layout.Register(false, false, "TourDetail", "TOUR_DETAIL_ZEILE5", CWKLNG.NOWKT("#TourBeginnIst# #TourEndeIst#"), valueTourDetail);
            INI_Layout.Register(false, false, "TourDetail", "TOUR_DETAIL_ZEILE6", "", valueTourDetail);

            // Twelve tour-start entries share one help text; ZEILE7 to ZEILE12 default to empty.
            String valueLayoutTourstart = JalreRio.LNG.DE(CWKLNG.WKT_(82910));
            INI_Layout.Register(false, false, "TourStartDetail", "TOUR_START_DETAIL_ZEILE1", CWKLNG.NOWKT("Tourbez.:#TourBezeichnung#"), valueLayoutTourstart);
            INI_Layout.Register(false, false, "TourStartDetail", "TOUR_START_DETAIL_ZEILE2", CWKLNG.NOWKT("Tournummer:#TourNr#"), valueLayoutTourstart);
            INI_Layout.Register(false, false, "TourStartDetail", "TOUR_START_DETAIL_ZEILE3", CWKLNG.NOWKT("Tourdatum:#TourDatum#"), valueLayoutTourstart);
            INI_Layout.Register(false, false, "TourStartDetail", "TOUR_START_DETAIL_ZEILE4", CWKLNG.NOWKT("Anzahl Pos:#AnzTourPos#"), valueLayoutTourstart);
            INI_Layout.Register(false, false, "TourStartDetail", "TOUR_START_DETAIL_ZEILE5", CWKLNG.NOWKT("Start:#TourBeginnPlan#"), valueLayoutTourstart);
            INI_Layout.Register(false, false, "TourStartDetail", "TOUR_START_DETAIL_ZEILE6", CWKLNG.NOWKT("Ende:#TourEndePlan#"), valueLayoutTourstart);
            INI_Layout.Register(false, false, "TourStartDetail", "TOUR_START_DETAIL_ZEILE7", "", valueLayoutTourstart);
            INI_Layout.Register(false, false, "TourStartDetail", "TOUR_START_DETAIL_ZEILE8", "", valueLayoutTourstart);
            INI_Layout.Register(false, false, "TourStartDetail", "TOUR_START_DETAIL_ZEILE9", "", valueLayoutTourstart);
            INI_Layout.Register(false, false, "TourStartDetail", "TOUR_START_DETAIL_ZEILE10", "", valueLayoutTourstart);
            INI_Layout.Register(false, false, "TourStartDetail", "TOUR_START_DETAIL_ZEILE11", "", valueLayoutTourstart);
            INI_Layout.Register(false, false, "TourStartDetail", "TOUR_START_DETAIL_ZEILE12", "", valueLayoutTourstart);

            // All six TourPosDetail entries have the second flag on, as do AUVE_TABELLE and
            // SortAktionen below.
            String valueLayoutTourPosDetail = JalreRio.LNG.DE(CWKLNG.WKT_(44540));
            INI_Layout.Register(false, true, "TourPosDetail", "TOURPOS_DETAIL_ZEILE1", CWKLNG.NOWKT("#Name1#"), valueLayoutTourPosDetail);
            INI_Layout.Register(false, true, "TourPosDetail", "TOURPOS_DETAIL_ZEILE2", CWKLNG.NOWKT("#Strasse#"), valueLayoutTourPosDetail);
            INI_Layout.Register(false, true, "TourPosDetail", "TOURPOS_DETAIL_ZEILE3", CWKLNG.NOWKT("#Land# #Plz# #Ort#"), valueLayoutTourPosDetail);
            INI_Layout.Register(false, true, "TourPosDetail", "TOURPOS_DETAIL_ZEILE4", CWKLNG.NOWKT("#Telefon#"), valueLayoutTourPosDetail);
            INI_Layout.Register(false, true, "TourPosDetail", "TOURPOS_DETAIL_ZEILE5", "", valueLayoutTourPosDetail);
            INI_Layout.Register(false, true, "TourPosDetail", "TOURPOS_DETAIL_ZEILE6", "", valueLayoutTourPosDetail);

            String valueLayoutUnterschriftText = JalreRio.LNG.DE(CWKLNG.WKT_(74826));
            INI_Layout.Register(false, false, "UnterschriftText", "UNTERSCHRIFT_TEXT_ZEILE1", CWKLNG.NOWKT("#Lieferdatum# #Name1#"), valueLayoutUnterschriftText);
            // Its default is taken from CWKLNG.WKT_, without NOWKT or LNG.DE. The other three
            // signature entries have literal defaults.
            INI_Layout.Register(false, false, "UnterschriftText", "UNTERSCHRIFT_TEXT_ZEILE2", CWKLNG.WKT_(73006), valueLayoutUnterschriftText);
            INI_Layout.Register(false, false, "UnterschriftText", "UNTERSCHRIFT_TEXT_ZEILE3", CWKLNG.NOWKT(""), valueLayoutUnterschriftText);
            INI_Layout.Register(false, false, "UnterschriftText", "UNTERSCHRIFT_TEXT_ZEILE4", CWKLNG.NOWKT(""), valueLayoutUnterschriftText);

            INI_Layout.Register(false, true, "LadenEntladenListeLayout", "AUVE_TABELLE", CWKLNG.NOWKT("VEID"), JalreRio.LNG.DE(CWKLNG.WKT_(73414)));
            INI_Layout.Register(false, true, "SortierungListe", "SortAktionen", CWKLNG.NOWKT("3"), JalreRio.LNG.DE(CWKLNG.WKT_(73415)));
            INI_Layout.Register(false, false, "SortierungListe", "SortLademittel", CWKLNG.NOWKT("1"), JalreRio.LNG.DE(CWKLNG.WKT_(73416)));

            // For this Firma value a default sort list is given, and the export flags of
            // SortLademittelListe are switched off. For every other value the default list is
            // empty and both flags are on.
            bool bTra = false;
            String valueDefLMorder = "";
            if (firma == CWKLNG.NOWKT("CALRILIA"))
            {
                bTra = true;
                // The list holds 18 comma-separated numbers and is used as the default only for
                // that one Firma value.
                valueDefLMorder = CWKLNG.NOWKT("9998,9978,9985,9997,9984,9982,9983,9995,9968,9975,9967,9965,9977,9980,9960,9993,9979,9987");
            }
            // With the list default both flags are off, and with the empty default both are on.
            // The help text also takes a Firma-dependent argument, which is '?' for all other
            // values.
            INI_Layout.Register(!bTra, !bTra, "SortierungListe", "SortLademittelListe", valueDefLMorder,
                JalreRio.LNG.DE(CWKLNG.WKT_(75580), firma == CWKLNG.NOWKT("CALRILIA") ? CWKLNG.NOWKT("Ixvovo GERU") : CWKLNG.NOWKT("?"))
                +
                CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(77657))
                );
            INI_Layout.Register(false, false, "SortierungListe", "SortVEStatus", CWKLNG.NOWKT("1"), JalreRio.LNG.DE(CWKLNG.WKT_(99182)));

            // * Ausdruckvorlagen
            String valueFileRelativeDir = CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(73418)) + CWKLNG.CR + JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("TPL");
            // All six template entries have the first flag on and the second off; the defaults are
            // file names ending in _0.
            INI_Layout.Register(true, false, "Templates", "AuftragLadenHtml", CWKLNG.NOWKT("TPL_AUHTML_LOAD_0.html"), JalreRio.LNG.DE(CWKLNG.WKT_(73419)) + valueFileRelativeDir);
            INI_Layout.Register(true, false, "Templates", "AuftragEntladenHtml", CWKLNG.NOWKT("TPL_AUHTML_UNLOAD_0.html"), JalreRio.LNG.DE(CWKLNG.WKT_(73419)) + valueFileRelativeDir);
            INI_Layout.Register(true, false, "Templates", "AuftragLadenSqlSelect", CWKLNG.NOWKT("TPL_AUSQL_LOAD_SELECT_0.txt"), JalreRio.LNG.DE(CWKLNG.WKT_(73420)) + valueFileRelativeDir);
            INI_Layout.Register(true, false, "Templates", "AuftragEntladenSqlSelect", CWKLNG.NOWKT("TPL_AUSQL_UNLOAD_SELECT_0.txt"), JalreRio.LNG.DE(CWKLNG.WKT_(73421)) + valueFileRelativeDir);
            INI_Layout.Register(true, false, "Templates", "AuftragLadenSqlUpdate", CWKLNG.NOWKT("TPL_AUSQL_LOAD_UPDATE_0.txt"), JalreRio.LNG.DE(CWKLNG.WKT_(73422)) + valueFileRelativeDir);
            INI_Layout.Register(true, false, "Templates", "AuftragEntladenSqlUpdate", CWKLNG.NOWKT("TPL_AUSQL_UNLOAD_UPDATE_0.txt"), JalreRio.LNG.DE(CWKLNG.WKT_(73423)) + valueFileRelativeDir);

            // Check!
            if (!CanWrite(INI_Prausr.GetFileName()))
            {
                // The check runs after all registrations but before any Save or auto-BCID record.
                // When this throws, nothing has been saved, no record has been queued, and
                // update.ini is left in place.
                throw new WkException(String.Format(CWKLNG.NOWKT("Keine Schreibrechte für {0}"), INI_Prausr.GetFileName()));
            }
            // In auto-BCID mode, records 101 and 100 are queued once per start, carrying the
            // Matchcode.
            if (AppModus.m_AutoBCId)
            {
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart101("", INI_Kommunikation.GetString("Customer", "Matchcode", ""), 1);
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(50, CWKLNG.NOWKT("Stammdaten Auto-BCID"), 0);
            }

            var isXForm = WkEnvironment.Instance.IsXForm;

            // prausr is always saved, so a generated BC_ID survives a restart. In auto-BCID mode
            // the other files are only saved on XForm.
            INI_Prausr.Save();
            // Trace: with auto mode off, all six files are saved. With auto mode on and XForm, all
            // six are saved. With auto mode on and no XForm, only prausr is saved.
            if (!AppModus.m_AutoBCId || isXForm)
                INI_Layout.Save();
            if (!AppModus.m_AutoBCId || isXForm)
                INI_Ablauf.Save();
            if (!AppModus.m_AutoBCId || isXForm)
                INI_System.Save();
            if (!AppModus.m_AutoBCId || isXForm)
                INI_Protokoll.Save();
            if (!AppModus.m_AutoBCId || isXForm)
                INI_Kommunikation.Save();

            // The device number must stay below MAX_DEVICENUM (20) characters; longer numbers
            // abort the setup with an exception.
            if (m_Deviceno.Length >= MAX_DEVICENUM)
            {
                // Checked after saving, so when this throws the files are already written. For
                // example, a device number of 19 characters passes, and one of 20 throws.
                throw new WkException(JalreRio.LNG.DE(CWKLNG.WKT_(73424), m_Deviceno));
            }

            // update.ini is a one-shot list of "key=value" lines, applied with SetINIforKey and
            // read up to 10000 lines.
            string updateIniFilename = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("update.ini");
            // Counts only the lines SetINIforKey accepted. Failed lines do not stop the loop.
            int updateCount = 0;
            if (WkFileUtils.Exists(updateIniFilename))
            {
                // The toast appears before the file is read, so it shows even if every line then
                // fails.
                grafikAdapter.ShowToast(JalreRio.LNG.DE(CWKLNG.WKT_(79122) + CWKLNG.NOWKT(" ..."), CWKLNG.NOWKT("update.ini")), false);
                string[] updateStrings = WkFileUtils.GetFileAsStringArrayFormatted(updateIniFilename, 10000, null);
                foreach (String ini in updateStrings)
                {
                    // Instance is this object, so this is the same as calling SetINIforKey on
                    // this.
                    if (Instance.SetINIforKey(ini))
                        updateCount++;
                    else
                    {
                        // The same message is logged for empty lines and for lines starting with
                        // '='. SetINIforKey rejects both before any lookup.
                        WkEnvironment.Instance.Logger.warn("Error in update.ini: INI-key '{0}' does not exist!", ini);
                        // One toast per failed line, so a file with many bad lines produces as
                        // many toasts.
                        grafikAdapter.ShowToast(JalreRio.LNG.DE(CWKLNG.WKT_(30017)) + CWKLNG.COLONBL + JalreRio.LNG.DE(CWKLNG.WKT_(79123), ini), false);
                    }
                }
                // Save() does nothing in auto-BCID mode, so in that mode applied updates remain in
                // memory only.
                if (updateCount > 0)
                    Save();
                // The file is deleted even when some lines failed. Rejected keys are reported once
                // as toasts and are not retried on the next start.
                WkFileUtils.DeleteFile(updateIniFilename);
            }
        }

        /// <summary>
        /// Returns the device ID from BC_ID. A fixed value is returned as is. A "#AUTO-...#" value
        /// causes an ID to be generated, stored in prausr and auto-BCID mode to be set. An empty
        /// BC_ID returns "" and stops SetConfig.
        /// </summary>
        private string BcIDErmitteln(IWkGrafik grafikAdapter)
        {
            // Reset first, so that the mode only stays on when this run confirms it.
            AppModus.m_AutoBCId = false;
            // matchcode is mandatory
            string matchCode = INI_Kommunikation.GetString("Customer", "Matchcode", "");

            // A missing BC_ID counts as "#AUTO-TIME#" and so takes the generation path.
            string bcId = INI_Prausr.GetString("Allgemein", "BC_ID", "#AUTO-TIME#");
            // Only a BC_ID that is present but empty gets here, since a missing key yields the
            // "#AUTO-TIME#" default. IsAutoBcIdApp writes such an empty value when the Matchcode
            // is missing.
            if (string.IsNullOrEmpty(bcId))
            {
                return "";
            }

            // Any value not beginning with "#AUTO-" is used unchanged as the device ID.
            if (!bcId.StartsWith("#AUTO-"))
            {
                // A fixed ID starting with the auto prefix comes from an earlier generation and
                // switches the mode on again.
                if (bcId[0] == AppModus.m_AutoBCPrefix)
                {
                    // Only the first character is compared, so any fixed ID that begins with the
                    // prefix character switches the mode on, whatever its length. IsAutoBcIdApp
                    // additionally requires exactly 19 characters.
                    AppModus.m_AutoBCId = true;
                }
                return bcId;
            }

            // Execution continues after ShowError. The delegate that calls FinishApp runs whenever
            // ShowError invokes it, and generation below goes on with the empty Matchcode.
            if(string.IsNullOrEmpty(matchCode))
            {
                grafikAdapter.ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(91200)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(94821)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(75626)), delegate (object s, EventArgs r) { MobileMain.GetOsAdapter().FinishApp(0, MAX_DEVICENUM); });
            }


            // Strips the 6-character "#AUTO-" and the trailing character, e.g. "#AUTO-TIME#" gives
            // "TIME", which is passed to GenerateSystemID.
            string smatchcode = JalreRio.StringUtils.Substring(bcId, 6);
            smatchcode = JalreRio.StringUtils.Substring(smatchcode, 0, smatchcode.Length - 1);
            // The text between the markers is passed, together with -1, to the OS adapter. Its
            // result is the raw system ID that is shortened or padded below.
            bcId = MobileMain.GetOsAdapter().GenerateSystemID(smatchcode, -1);
            if (string.IsNullOrEmpty(bcId))
            {
                grafikAdapter.ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(91202)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(91203), smatchcode) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(75626)), delegate (object s, EventArgs r) { MobileMain.GetOsAdapter().FinishApp(0, MAX_DEVICENUM); });
                // AppModus.m_AutoBCId is still false from the reset at the start, and prausr keeps
                // its "#AUTO-" value, so the next start tries generation again.
                return "";
            }
            // Builds a 19-character ID: the prefix plus 18 characters. A system ID of 19 or more
            // characters keeps only its last 18.
            if (bcId.Length >= 19)
            {
                // The start index is Length - 18. For example, a 25-character system ID keeps the
                // characters from index 7 to its end.
                bcId = AppModus.m_AutoBCPrefix + JalreRio.StringUtils.Substring(bcId, bcId.Length - 18, 18);
            }
            else
            {
                // Shorter IDs are filled from the front of the Matchcode, e.g. an 8-character ID
                // takes 10 Matchcode characters, giving prefix + 10 + 8 = 19. If the Matchcode is
                // too short, '0' characters are appended until the length is 19.
                bcId = AppModus.m_AutoBCPrefix + JalreRio.StringUtils.Substring(matchCode, 0, 18 - bcId.Length) + bcId;
                // Trace: a 10-character system ID takes 8 Matchcode characters, giving 1 + 8 + 10
                // = 19, so the loop does not run. The loop only appends and never shortens.
                while (bcId.Length < 19)
                {
                    bcId += CWKLNG.NOWKT("0");
                }
            }
            // The mode is switched on only after a complete ID exists, so every failure path above
            // leaves it off.
            AppModus.m_AutoBCId = true;
            // Replaces the "#AUTO-" marker, so the next start takes the fixed-ID path.
            INI_Prausr.Set("Allgemein", "BC_ID", bcId);
            // The returned ID equals the BC_ID now in prausr. SetConfig saves prausr even in auto
            // mode, so the ID survives a restart.
            return bcId;
        }

        /// <summary>
        /// The factory calls the private constructor. Lazy runs it on the first read of Instance,
        /// not when the type is loaded.
        /// </summary>
        private static readonly Lazy<WkSessionData> lazyInstance = new Lazy<WkSessionData>(() => new WkSessionData() );

        /// <summary>
        /// Static, and works only on the two INI objects passed in, so it does not depend on
        /// SetConfig. Every path past the first check assigns AppModus.m_AutoBCId and returns that
        /// same value, so afterwards the result and the shared mode agree.
        /// </summary>
        public static bool IsAutoBcIdApp(WkProperty INI_prausr, WkProperty INI_kommunikation)
        {
            // Once the mode is on, it returns at once, without reading BC_ID or MATCHCODE.ini.
            if (AppModus.m_AutoBCId)
                return true;
            // A missing BC_ID counts as "#AUTO-TIME#", so a fresh prausr is treated as auto as
            // long as a Matchcode exists.
            string prausrBcId = INI_prausr.GetString("Allgemein", "BC_ID", "#AUTO-TIME#");
            WkEnvironment.Instance.Logger.log("IsAutoBcIdApp " + prausrBcId);
            if (string.IsNullOrEmpty(prausrBcId))
            {
                // ForceFremdFahrer is false, so an empty BC_ID always ends here with false.
                if (!ForceFremdFahrer)
                {
                    return AppModus.m_AutoBCId = false;
                }
                INI_prausr.Set("Allgemein", "BC_ID", "#AUTO-TIME#");
            }
            // Values beginning with "#AUTO-" skip this test and go straight to the Matchcode
            // handling below.
            if (!prausrBcId.StartsWith("#AUTO-"))
            {
                // Only an ID in the generated format, auto prefix and exactly 19 characters,
                // counts as auto. Any other fixed ID turns the mode off.
                if (prausrBcId[0] != AppModus.m_AutoBCPrefix || prausrBcId.Length != 19)
                {
                    if (!ForceFremdFahrer)
                    {
                        return AppModus.m_AutoBCId = false;
                    }
                    INI_prausr.Set("Allgemein", "BC_ID", "#AUTO-TIME#");
                }
            }
            // The first comma-separated field of MATCHCODE.ini, read up to 100, overrides the
            // Matchcode in kommunikation whenever it is not empty.
            string kommunikationsMatchCode = WkEnvironment.Instance.GetApplicationDir() + "MATCHCODE.ini";
            if (WkFileUtils.Exists(kommunikationsMatchCode))
            {
                // The null-coalescing keeps Split from being called on null, and Split always
                // yields at least one element, so data[0] exists. For example, " ABC ,7" gives
                // "ABC".
                string[] data = (WkFileUtils.GetFileAsString(kommunikationsMatchCode, 100) ?? string.Empty).Split(',');
                kommunikationsMatchCode = data.Length > 0 ? data[0].Trim() : string.Empty;
                if (!string.IsNullOrEmpty(kommunikationsMatchCode))
                {
                    // Setze kommunikationsMatchCode
                    INI_kommunikation.Set("Customer", "Matchcode", kommunikationsMatchCode);
                }
            }
            // Read again, so the Matchcode just taken from MATCHCODE.ini is the one tested.
            kommunikationsMatchCode = INI_kommunikation.GetString("Customer", "Matchcode", string.Empty);
            // Without a Matchcode no ID can be generated, so BC_ID is cleared. BcIDErmitteln then
            // returns "" and SetConfig stops early.
            if (kommunikationsMatchCode.Length == 0)
            {
                WkEnvironment.Instance.Logger.error("Matchcode empty!");
                INI_prausr.Set("Allgemein", "BC_ID", string.Empty);
                return AppModus.m_AutoBCId = false;
            }
            // Reached with a non-empty Matchcode and a BC_ID that is either "#AUTO-..." or in the
            // generated 19-character form.
            return AppModus.m_AutoBCId = true;
        }

        /// <summary>
        /// Returns true if the file is writable, or becomes writable after one SetWritable attempt.
        /// No handler means false.
        /// </summary>
        private bool CanWrite(string filename)
        {
            // When the OS adapter returns no handler, the file counts as not writable, and
            // SetConfig then throws.
            IWkFileHandler file = MobileMain.GetOsAdapter().GetFileHandler(filename);
            if (file == null)
            {
                return false;
            }
            if (file.CanWrite())
            {
                return true;
            }
            // The result of SetWritable is not used; the second CanWrite call decides.
            file.SetWritable();
            return file.CanWrite();
        }

        /// <summary>
        /// Resets the base record and every telemetry field to the values they start with, so each
        /// field goes back to 0 or to "not available" (-1 or empty).
        /// </summary>
        public void Clear()
        {
            // The base record is cleared first. The INI objects, AppModus and InstanceIsInvalid
            // are not touched.
            base.Clear();
            m_TOLL_BRIDGE = 0;
            m_PDASTATUS = 0;
            m_PDASTATUS_CHANGE = 0;
            // From here the values match the field initializers, so after Clear the telemetry part
            // of record 211 looks as it did right after construction.
            m_TANK_LEVEL = -1;

            m_MOTOR_TEMPERATURE = -1;
            m_DRIVING_TIME = 0;
            m_WORKING_TIME = 0;
            m_DAY_DRIVING_TIME = 0;
            m_DAY_WORKING_TIME = -1;
            m_REST_DURING_DRIVINGPERIOD = -1;
            m_ACCELERATION_OVER_MAX = 0;
            m_BRAKINGDISTANCE = 0;
            m_BRAKINGDISTANCE_OVER_MAX = 0;
            m_CRUISECONTROL_DURATION = 0;
            m_CONSUMTION = -1.0;
            m_RPM_OVER_MAX = 0;
            m_OPERATING_HOURS = 0;
            m_STAND_CONSUMTION = -1.0;
            m_STAND_DURATION = 0;
            m_OVERSPEED_DURATION = 0;
            m_LOAD_PER_AXLE1 = -1;
            m_LOAD_PER_AXLE2 = -1;
            m_LOAD_PER_AXLE3 = -1;
            m_DISTANCE_TO_SERVICE = -1;
            m_STATE_DRIVER1 = -1;
            m_STATE_DRIVER2 = -1;
            m_CARD_DRIVER1 = -1;
            m_CARD_DRIVER2 = -1;
            m_SENSORS_TEMPERATURE = "";
            m_SENSORS_IO = -1;
            m_STATE = -1;
        }

        /// <summary>
        /// Deliberately skipped in auto-BCID mode. Files that are not set yet (null before
        /// SetConfig) are skipped one by one.
        /// </summary>
        public void Save()
        {
            if (AppModus.m_AutoBCId)
            {
                return;
            }
            // Same file order as the saves in SetConfig: prausr, layout, ablauf, system,
            // protokoll, kommunikation.
            if (INI_Prausr != null)
                INI_Prausr.Save();
            if (INI_Layout != null)
                INI_Layout.Save();
            if (INI_Ablauf != null)
                INI_Ablauf.Save();
            if (INI_System != null)
                INI_System.Save();
            if (INI_Protokoll != null)
                INI_Protokoll.Save();
            if (INI_Kommunikation != null)
                INI_Kommunikation.Save();
        }

        /// <summary>
        /// A plain read, without the lock that WriteSA211 uses.
        /// </summary>
        public int GetPdaStatus()
        {
            return m_PDASTATUS;
        }

        /// <summary>
        /// The setters store any value without checks. A negative number empties the field in
        /// record 211. For example, Set_TANK_LEVEL(-1) restores "not available", and
        /// Set_PDASTATUS(-1) turns the 0 that would otherwise be sent into an empty field.
        /// </summary>
        public void Set_TOLL_BRIDGE(long n) { m_TOLL_BRIDGE = n; }
        public void Set_PDASTATUS(int n) { m_PDASTATUS = n; }
        public void Set_PDASTATUS_CHANGE(int n) { m_PDASTATUS_CHANGE = n; }
        public void Set_TANK_LEVEL(int n) { m_TANK_LEVEL = n; }
        public void Set_MOTOR_TEMPERATURE(int n) { m_MOTOR_TEMPERATURE = n; }
        public void Set_DRIVING_TIME(int n) { m_DRIVING_TIME = n; }
        public void Set_WORKING_TIME(int n) { m_WORKING_TIME = n; }
        public void Set_DAY_DRIVING_TIME(int n) { m_DAY_DRIVING_TIME = n; }
        public void Set_DAY_WORKING_TIME(int n) { m_DAY_WORKING_TIME = n; }
        public void Set_REST_DURING_DRIVINGPERIOD(int n) { m_REST_DURING_DRIVINGPERIOD = n; }
        public void Set_ACCELERATION_OVER_MAX(int n) { m_ACCELERATION_OVER_MAX = n; }
        public void Set_BRAKINGDISTANCE(int n) { m_BRAKINGDISTANCE = n; }
        public void Set_BRAKINGDISTANCE_OVER_MAX(int n) { m_BRAKINGDISTANCE_OVER_MAX = n; }
        public void Set_CRUISECONTROL_DURATION(int n) { m_CRUISECONTROL_DURATION = n; }
        /// <summary>
        /// GetFuelConsumption returns the stored value unchanged, including -1.0 before any call or
        /// after Clear.
        /// </summary>
        public void Set_CONSUMTION(double n) { m_CONSUMTION = n; }
        public double GetFuelConsumption()
        {
            return m_CONSUMTION;
        }
        public void Set_RPM_OVER_MAX(int n) { m_RPM_OVER_MAX = n; }
        public void Set_OPERATING_HOURS(int n) { m_OPERATING_HOURS = n; }
        public void Set_STAND_CONSUMTION(double n) { m_STAND_CONSUMTION = n; }
        public void Set_STAND_DURATION(int n) { m_STAND_DURATION = n; }
        public void Set_OVERSPEED_DURATION(int n) { m_OVERSPEED_DURATION = n; }
        public void Set_LOAD_PER_AXLE1(int n) { m_LOAD_PER_AXLE1 = n; }
        public void Set_LOAD_PER_AXLE2(int n) { m_LOAD_PER_AXLE2 = n; }
        public void Set_LOAD_PER_AXLE3(int n) { m_LOAD_PER_AXLE3 = n; }
        public void Set_DISTANCE_TO_SERVICE(int n) { m_DISTANCE_TO_SERVICE = n; }
        public void Set_STATE_DRIVER1(int n) { m_STATE_DRIVER1 = n; }
        public void Set_STATE_DRIVER2(int n) { m_STATE_DRIVER2 = n; }
        public void Set_CARD_DRIVER1(int n) { m_CARD_DRIVER1 = n; }
        public void Set_CARD_DRIVER2(int n) { m_CARD_DRIVER2 = n; }
        /// <summary>
        /// Stored as given, and appended to record 211 unchanged. A field delimiter inside the
        /// string would therefore split it into extra fields and shift every following one.
        /// </summary>
        public void Set_SENSORS_TEMPERATURE(string s) { m_SENSORS_TEMPERATURE = s; }
        public void Set_SENSORS_IO(int n) { m_SENSORS_IO = n; }
        public void Set_STATE(int n) { m_STATE = n; }


        /// <summary>
        /// Appends status record 211: "211", the fixed part from the base record, then a fixed
        /// sequence of telemetry fields. A negative value, or an empty sensor string, gives an
        /// empty field, so the field count and positions stay the same. Returns false without the
        /// telemetry part if the fixed part fails; the "211" prefix has then already been appended
        /// to outs.
        /// </summary>
        public bool WriteSA211(StringBuilder outs)
        {
            // Same lock as LocationListener, so a GPS update cannot run between the fixed part and
            // the telemetry part of one record.
            lock (this)
            {
                // The field order below is the record layout; reordering or dropping a block
                // shifts every later field.
                outs.Append(CWKLNG.NOWKT("211") + RecordFIX.m_StrFieldDelim);
                // AppendFixToRecord writes the fixed part from the base record. When it returns
                // false, the whole telemetry part is skipped.
                if (!AppendFixToRecord(outs))
                {
                    return false;
                }
                // Each of the 31 telemetry blocks below appends one delimiter followed by the
                // value or by nothing. A successful call therefore always adds exactly 31
                // delimiters after the fixed part. For example, right after Clear the first three
                // fields are "0", "0", "0", and the tank level field is empty.
                if (m_TOLL_BRIDGE < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    // Non-negative integers are written as plain digits, e.g. 250 becomes "250".
                    outs.Append(RecordFIX.m_StrFieldDelim + m_TOLL_BRIDGE.ToString());
                }
                if (m_PDASTATUS < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_PDASTATUS.ToString());
                }
                if (m_PDASTATUS_CHANGE < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_PDASTATUS_CHANGE.ToString());
                }
                // The first field that starts at -1, so it stays empty until Set_TANK_LEVEL stores
                // 0 or more.
                if (m_TANK_LEVEL < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_TANK_LEVEL.ToString());
                }
                if (m_MOTOR_TEMPERATURE < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_MOTOR_TEMPERATURE.ToString());
                }
                // The time fields follow in the order driving, working, day driving, day working
                // and rest. The day working and rest fields start empty, and the other three start
                // at 0.
                if (m_DRIVING_TIME < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_DRIVING_TIME.ToString());
                }
                if (m_WORKING_TIME < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_WORKING_TIME.ToString());
                }
                if (m_DAY_DRIVING_TIME < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_DAY_DRIVING_TIME.ToString());
                }
                if (m_DAY_WORKING_TIME < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_DAY_WORKING_TIME.ToString());
                }
                if (m_REST_DURING_DRIVINGPERIOD < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_REST_DURING_DRIVINGPERIOD.ToString());
                }
                if (m_ACCELERATION_OVER_MAX < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_ACCELERATION_OVER_MAX.ToString());
                }
                if (m_BRAKINGDISTANCE < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_BRAKINGDISTANCE.ToString());
                }
                if (m_BRAKINGDISTANCE_OVER_MAX < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_BRAKINGDISTANCE_OVER_MAX.ToString());
                }
                if (m_CRUISECONTROL_DURATION < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_CRUISECONTROL_DURATION.ToString());
                }
                // The test is on the double, so -1.0 gives an empty field while 0.0 is written as
                // a number.
                if (m_CONSUMTION < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    // Doubles use the default ToString of the current culture.
                    outs.Append(RecordFIX.m_StrFieldDelim + m_CONSUMTION.ToString());
                }
                if (m_RPM_OVER_MAX < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_RPM_OVER_MAX.ToString());
                }
                if (m_OPERATING_HOURS < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_OPERATING_HOURS.ToString());
                }
                // Standing consumption follows operating hours and is handled like consumption:
                // any negative value means an empty field.
                if (m_STAND_CONSUMTION < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_STAND_CONSUMTION.ToString());
                }
                if (m_STAND_DURATION < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_STAND_DURATION.ToString());
                }
                if (m_OVERSPEED_DURATION < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_OVERSPEED_DURATION.ToString());
                }
                // Axle loads are written in the order 1, 2, 3, each empty while it holds -1.
                if (m_LOAD_PER_AXLE1 < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_LOAD_PER_AXLE1.ToString());
                }
                if (m_LOAD_PER_AXLE2 < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_LOAD_PER_AXLE2.ToString());
                }
                if (m_LOAD_PER_AXLE3 < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_LOAD_PER_AXLE3.ToString());
                }
                if (m_DISTANCE_TO_SERVICE < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_DISTANCE_TO_SERVICE.ToString());
                }
                // The four driver fields follow in the order state 1, state 2, card 1, card 2.
                if (m_STATE_DRIVER1 < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_STATE_DRIVER1.ToString());
                }
                if (m_STATE_DRIVER2 < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_STATE_DRIVER2.ToString());
                }
                if (m_CARD_DRIVER1 < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_CARD_DRIVER1.ToString());
                }
                if (m_CARD_DRIVER2 < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_CARD_DRIVER2.ToString());
                }
                // Sensor temperatures are a preformatted string and are appended unchanged.
                if (m_SENSORS_TEMPERATURE.Length == 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_SENSORS_TEMPERATURE);
                }
                if (m_SENSORS_IO < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_SENSORS_IO.ToString());
                }
                // m_STATE is the last field of the record.
                if (m_STATE < 0)
                {
                    outs.Append(RecordFIX.m_StrFieldDelim);
                }
                else
                {
                    outs.Append(RecordFIX.m_StrFieldDelim + m_STATE.ToString());
                }
                // True means the full record is in outs. Nothing here adds a line end or
                // terminator after the last field.
                return true;
            }
        }
    }
}
