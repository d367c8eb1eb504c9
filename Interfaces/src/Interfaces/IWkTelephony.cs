/*
 * Telephony access in two groups. One group holds SIM PIN and APN management calls that return a
 * bool or an int. The other holds read-only queries of call, data, network, SIM and subscriber
 * state. GetAPNsettings takes a caller-supplied Hashtable and can address an APN by name or by the
 * id from GetAPNid. InsertAPN takes the same kind of Hashtable plus a flag for an existing entry.
 */
using System;
using System.Collections;

namespace Interfaces
{
    /// <summary>
    /// Members without explicit values count up from 0 in declaration order. Undefined here and
    /// Unknown in WkDataState are set to -1, which keeps them apart from those codes. Reordering
    /// members changes their numbers.
    /// </summary>
    public enum WkCallState { Idle, Ringing, Offhook, Undefined = -1 }
    public enum WkDataActivity { None, In, Out, Inout, Dormant }
    public enum WkDataState { Disconnected, Connecting, Connected, Suspended, Unknown = -1 }
    /// <summary>
    /// No member has an explicit value: Unknown is 0 and each later member adds one, e.g. Lte is 13
    /// and Hspap is 15.
    /// </summary>
    public enum WkNetworkType { Unknown, Gprs, Edge, Umts, Cdma, Evdo0, EvdoA, OneXrtt, Hsdpa, Hsupa, Hspa, Iden, EvdoB, Lte, Ehrpd, Hspap }
    public enum WkPhoneType { None, Gsm, Cdma, Sip }
    public enum WkSimState { Unknown, Absent, PinRequired, PukRequired, NetworkLocked, Ready }


    public interface IWkTelephony
    {
        bool ChangeSimPin(string oldPin, string newPin);
        int GetAPNid(string name);
        int GetAPNsettings(string name, Hashtable apn_settings);
        int GetAPNsettings(int id, Hashtable apn_settings);
        int InsertAPN(string name, Hashtable apn_settings, bool doUpdateIfExists);

        WkCallState GetCallState();
        WkDataActivity GetDataActivity();
        WkDataState GetDataState();


        WkNetworkType GetNetworkType();


        WkPhoneType GetPhoneType();


        WkSimState GetSimState();

        int SignalStrength { get; }


        int SignalLevel { get; }

        #region Telephony member

        String DeviceId { get; }


        String DeviceSoftwareVersion { get; }


        Boolean HasIccCard { get; }


        Boolean IsNetworkRoaming { get; }


        String Line1Number { get; }


        String NetworkCountryIso { get; }


        String NetworkOperator { get; }


        String NetworkOperatorName { get; }


        String SimCountryIso { get; }


        String SimOperator { get; }


        String SimOperatorName { get; }


        String SimSerialNumber { get; }


        String SubscriberId { get; }


        String VoiceMailAlphaTag { get; }


        String VoiceMailNumber { get; }

        #endregion
    }              
}
