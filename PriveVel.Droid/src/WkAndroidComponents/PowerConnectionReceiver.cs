/*
 * Keeps the latest battery and charger state from battery broadcasts in one shared instance and
 * tells a single listener after each broadcast. The first broadcast copies every value, logs a
 * full dump and counts as a change. Later broadcasts update the health, presence, plug state and
 * low-level flag only when they differ, and set BatteryStatusChanged for those. The flag is true
 * only while the listener runs and is cleared right after, so the handler must read it inside the
 * callback.
 */
using Android.Content;
using Android.OS;
using System;
using JalreRio;
using Interfaces;

namespace WkAndroidComponents
{
    public class PowerConnectionReceiver : BroadcastReceiver, IWkPowerConnection
    {
        /// <summary>
        /// False until the first OnReceive; BatteryInfo and the compare-or-copy choice in OnReceive
        /// both depend on it.
        /// </summary>
        private bool bInitialReceivePerformed;
        private static readonly Lazy<PowerConnectionReceiver> lazyInstance = new Lazy<PowerConnectionReceiver>(() => new PowerConnectionReceiver());
        public static PowerConnectionReceiver Instance
        {
            get
            {
                return lazyInstance.Value;
            }
        }
        /// <summary>
        /// Holds at most one listener: RegisterListener replaces any earlier one and
        /// UnRegisterListener clears it.
        /// </summary>
        private EventHandler m_Evh = null;

        public bool IsCharging { get; private set; }

        public bool UsbCharge { get; private set; }

        public bool AcCharge { get; private set; }

        public bool BatteryPlugged { get; private set; }
        public bool BatteryPresent { get; private set; }
        public int BatteryLevel { get; private set; }
        public bool BatteryLevelOk { get; private set; }
        public int BatteryHealth { get; private set; }
        public string BatteryHealthStr { get; private set; }
        public bool BatteryStatusChanged { get; private set; }

        /// <summary>
        /// Example after a broadcast with health 2, level 55, battery present, plugged and
        /// charging: "GOOD,55%,PRES,PLGED,CHAR,OK". The last field is OK only when the level is at
        /// least 10 and health is 2 or less.
        /// </summary>
        public string BatteryInfo => bInitialReceivePerformed == false ? CWKLNG.NOWKT("BATTUNKNOW") : BatteryHealthStr.ToUpperInvariant() + "," + BatteryLevel.ToString() + "%" + "," + (BatteryPresent ? "PRES" : "#") + "," + (BatteryPlugged ? "PLGED" : "#") + "," + (IsCharging ? "CHAR" : "#") + "," + (BatteryLevelOk && BatteryHealth <= 2 ? "OK" : "NOK");

        public void RegisterListener(EventHandler evh)
        {
            m_Evh = evh;
        }

        public void UnRegisterListener()
        {
            m_Evh = null;
        }

        private string BatteryHealthToStr(int batteryHealth)
        {
            // Android health codes run from 1 for unknown to 7 for cold, so 0 (missing extra), 1
            // and anything above 7 map to "Unknown"; 2 to 7 give the enum member name, for example
            // 3 gives "Overheat".
            if (batteryHealth <= 1 || batteryHealth > 7)
            {
                return "Unknown";
            }
            return ((BatteryHealth)batteryHealth).ToString();
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // A missing status extra gives -1, which matches neither Charging nor Full, so
            // IsCharging becomes false.
            BatteryStatus status = (BatteryStatus)intent.GetIntExtra(BatteryManager.ExtraStatus, -1);

            IsCharging = (status == BatteryStatus.Charging || status == BatteryStatus.Full);

            // The -1 default matches no plug type, so both UsbCharge and AcCharge are false; other
            // plug types such as wireless also leave both false.
            BatteryPlugged plugged = (BatteryPlugged)intent.GetIntExtra(BatteryManager.ExtraPlugged, -1);

            UsbCharge = (plugged == Android.OS.BatteryPlugged.Usb);

            AcCharge = (plugged == Android.OS.BatteryPlugged.Ac);


            // Only health, level, plugged and present feed the kept state; scale, technology,
            // temperature and voltage are used only in log text.
            int health = intent.GetIntExtra(BatteryManager.ExtraHealth, 0);
            int icon_small = intent.GetIntExtra(BatteryManager.ExtraIconSmall, 0);
            int level = intent.GetIntExtra(BatteryManager.ExtraLevel, 0);
            int plugged1 = intent.GetIntExtra(BatteryManager.ExtraPlugged, 0);
            bool present = intent.GetBooleanExtra(BatteryManager.ExtraPresent, false);
            int scale = intent.GetIntExtra(BatteryManager.ExtraScale, 0);
            int status1 = intent.GetIntExtra(BatteryManager.ExtraStatus, 0);
            String technology = intent.GetStringExtra(BatteryManager.ExtraTechnology);
            int temperature = intent.GetIntExtra(BatteryManager.ExtraTemperature, 0);
            int voltage = intent.GetIntExtra(BatteryManager.ExtraVoltage, 0);
            // The raw level is compared without dividing by scale, so the 10 threshold and the "%"
            // shown elsewhere read it as a percentage.
            bool BatteryLevelIsOk = level >= 10;


            // The level is stored on every broadcast, but a change of level alone does not set
            // BatteryStatusChanged; only crossing 10 does, for example 10 to 9, whereas 55 to 54
            // does not.
            BatteryLevel = level;
            if (bInitialReceivePerformed)
            {
                // Cleared first so that only differences found in this broadcast mark a change.
                BatteryStatusChanged = false;

                if (BatteryLevelIsOk != BatteryLevelOk)
                {
                    BatteryLevelOk = BatteryLevelIsOk;
                    BatteryStatusChanged = true;
                }
                if (health != BatteryHealth)
                {
                    BatteryHealth = health;
                    BatteryHealthStr = BatteryHealthToStr(health);
                    WkEnvironment.Instance.Logger.log("Battery Health: " + BatteryHealthStr + CWKLNG.BL + status.ToString() + CWKLNG.BL + level.ToString() + "%" + CWKLNG.BL + voltage.ToString() + " mV");
                    BatteryStatusChanged = true;
                }
                if (BatteryPresent != present)
                {
                    BatteryPresent = present;
                    WkEnvironment.Instance.Logger.log("Battery Present: " + present.ToString() + CWKLNG.BL + status.ToString() + CWKLNG.BL + level.ToString() + "%" + CWKLNG.BL + voltage.ToString() + " mV");
                    BatteryStatusChanged = true;
                }
                // Any non-zero plug code counts as plugged, whatever the power source.
                if (BatteryPlugged != (plugged1 != 0))
                {
                    BatteryPlugged = plugged1 != 0;
                    WkEnvironment.Instance.Logger.log("Battery Plugged: " + ((BatteryPlugged)plugged1).ToString() + CWKLNG.BL + status.ToString() + CWKLNG.BL + level.ToString() + "%" + CWKLNG.BL + voltage.ToString() + " mV");
                    BatteryStatusChanged = true;
                }
                if (BatteryStatusChanged)
                {
                    WkEnvironment.Instance.Logger.log("Battery Level: " + level.ToString() + "%");
                }
            }
            else
            {
                BatteryLevelOk = level >= 10;
                BatteryHealth = health;
                BatteryHealthStr = BatteryHealthToStr(health);
                BatteryPlugged = plugged1 != 0;
                BatteryPresent = present;
                bInitialReceivePerformed = true;
                WkEnvironment.Instance.Logger.log("\tBattery Health: " + BatteryHealthStr + "\r\n" +
                                                "\t\t\t\t\t\tBattery Level: " + level.ToString() + "%" + "\r\n" +
                                                "\t\t\t\t\t\tBattery Plugged: " + ((BatteryPlugged)plugged1).ToString() + "\r\n" +
                                                "\t\t\t\t\t\tBattery Present: " + present.ToString() + "\r\n" +
                                                "\t\t\t\t\t\tBattery Scale: " + scale.ToString() + "\r\n" +
                                                "\t\t\t\t\t\tBattery Status: " + status.ToString() + "\r\n" +
                                                "\t\t\t\t\t\tBattery Technology: " + technology + "\r\n" +
                                                "\t\t\t\t\t\tBattery Temperature: " + ((double)temperature * 0.1).ToString() + " °C\r\n" +
                                                "\t\t\t\t\t\tBattery Voltage: " + voltage.ToString() + " mV" + "\r\n");
                // The first broadcast always counts as a change, so the listener sees
                // BatteryStatusChanged true once at start.
                BatteryStatusChanged = true;
            }
            if (m_Evh != null)
            {
                // The listener is called on every broadcast, changed or not, and runs
                // synchronously before the flag is cleared.
                m_Evh(this, EventArgs.Empty);
            }
            BatteryStatusChanged = false;

        }
    }
}
