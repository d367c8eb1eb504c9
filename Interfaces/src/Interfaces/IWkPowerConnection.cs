/*
 * Battery and charger state: flags for charging source, presence and level, health as a code and
 * as text, a summary string and a change flag. RegisterListener takes an EventHandler and
 * UnRegisterListener takes none.
 */
using System;

namespace Interfaces
{
    /// <summary>
    /// NOTCHARGING is 0 and the three charging cases follow as 1 to 3. IWkOs.Charging returns this
    /// type.
    /// </summary>
    public enum WkBatteryStatus { NOTCHARGING, CHARGING_PLUGGED_AC, CHARGING_PLUGGED_USB, CHARGING_UNKNOWN }

    public interface IWkPowerConnection
    {
        //helper

        bool IsCharging { get; }
        bool UsbCharge { get; }
        bool AcCharge { get; }

        bool BatteryPlugged { get; }
        bool BatteryPresent { get; }
        int BatteryLevel { get; }
        bool BatteryLevelOk { get; }

        int BatteryHealth { get; }
        string BatteryHealthStr { get; }
        string BatteryInfo { get; }
        bool BatteryStatusChanged { get; }
        void RegisterListener(EventHandler evh);

        void UnRegisterListener();

    }              
}
