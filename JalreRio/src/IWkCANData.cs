/*
 * Contract for a source of vehicle CAN bus data: frame counters (CanCount, FrameId), a byte-array
 * entry point, statistics and raw data as tables, a timestamp, and typed getters for distance,
 * speed, engine, fuel, pedals, brake, tachograph and driver values. The DFA region adds
 * thresholds, durations and accumulated consumption. Units are given only where a name carries
 * them, such as meters, millimeters or percent.
 */
using System;
using System.Collections;

namespace JalreRio
{
    public interface IWkCANData
    {
        #region Parameter-Accesoren
        int CanCount
        {
            get;
        }

        int FrameId
        {
            get;
        }
        #endregion
        #region Getter und abgeleitete Getter


        int GetCanData(byte[] canData);

        /// <summary>
        /// Both tables are non-generic Hashtables, so callers must cast keys and values to whatever
        /// types the implementation stores.
        /// </summary>
        Hashtable GetStatistics();

        Hashtable GetCanDataTable();

        System.DateTime GetTime();

        double GetKmStandBeginnKeinGaspedalInMeter();

        long GetDistanceFromSpeedInMM();

        int GetGaspedalInProzent();

        int GetReifenGeschwindigkeit();

        int GetDrehzahlMotor();

        int GetBetriebsstunden();

        int GetVerbrauch2();

        int GetAirTemperature();

        int GetFuelRate();

        int GetInstantaneousFuel();

        int GetNebenantrieb();

        string GetDITA_strFahrer1ID();

        string GetDITA_strFahrer2ID();

        string GetFazIdentNr();

        string GetCAN_FMS_SW_Version();

        int GetKilometerstandInMeter();

        bool GetKupplung();

        bool GetBremse();

        bool GetTempomat();

        bool GetOverspeed();

        bool GetCanValid();

        long GetMaintenance();

        int GetEngineTemperature();

        int GetFuelLevel();

        int GetTotalVehiculeDistance();

        int GetTotalEngineHour();

        int GetTachoSpeed();

        bool GetTachoSpeedValid();

        long GetTimeMotionDetected();

        bool GetMotionDetected();

        bool GetFahrtCAN();

        #endregion

        #region DFA
        /// <summary>
        /// Several values here exist in pairs such as GetDauerStillstand and GetDauerStillstandD,
        /// with different return types; each is a separate member every implementation must supply.
        /// </summary>
        double GetDistFactor();

        bool GetDrehzahlGTMax();

        int GetDrehzahlGrenzwert();

        int GetDauerDrehzahlGTMax();

        double GetVerbrauchStandBeginn();

        int GetDriver1Status();

        long GetTimeDriver1Status();

        int GetDriver2Status();

        int GetDriver1Card();

        int GetDriver2Card();

        int GetAxleWeight1();

        int GetAxleWeight2();

        int GetAxleWeight3();

        int GetDauerOverspeed();

        int GetDauerOverspeedD();

        int GetVerbrauchStandKum2();

        int GetVerbrauchStandKum2D();

        double GetDauerStillstandD();

        int GetDauerStillstand();

        int GetiDauerStillstandD();

        int GetDauerDrehzahlGTMaxD();

        int GetDauerOverpeed();

        #endregion
    }
}
