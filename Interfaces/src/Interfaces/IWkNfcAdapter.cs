/*
 * NFC reader wrapper. Init takes an EventHandler and returns a string; afterwards results are read
 * from Success, ErrorMsg, NfcRawData, NfcId and the tech properties.
 */
using System;

namespace Interfaces
{
    public interface IWkNfcAdapter
    {
        bool IsEnabled { get; }
        bool IsAvailable { get; }
        String Init(EventHandler hnd);
        byte[] NfcRawData { get; }
        string ErrorMsg { get; }
        bool Success { get; }
        void ResetServiceNFC();
        string[] TechList { get; }
        string CurrentTech { get; }
        byte[] NfcId { get; }
    }
}
