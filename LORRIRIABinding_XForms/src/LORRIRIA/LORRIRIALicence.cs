/*
 * Receives licence callbacks from the Java library through a lazily created singleton. Each
 * non-negative first int is forwarded to LORRIRIABinding.SetGlobalLastReqId under a lock. The
 * device ID from a GetDeviceIDResult reporting ApiError.Ok is kept for the DeviceID property.
 */
using System;
using DE.Velviren.Android.Lorriria;
using JalreRio;
using DE.Velviren.Android.Lorriria.Enums;
using Java.Util;

namespace LORRIRIA
{
    public class LORRIRIALicence : Java.Lang.Object, ILicenceListener, IWkWaiHandle
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the instance once even under concurrent first
        /// access, and the private constructor leaves Instance as the only way to obtain it.
        /// </summary>
        private static readonly Lazy<LORRIRIALicence> lazyInstance = new Lazy<LORRIRIALicence>(() => new LORRIRIALicence());
        public static LORRIRIALicence Instance => lazyInstance.Value;
        /// <summary>
        /// The field starts empty, and only GetDeviceIDResult replaces it.
        /// </summary>
        private String LorririaDeviceID = "";

        private LORRIRIALicence()
        {

        }

        private void SetLastRequestId(int p)
        {
            // Negative values are dropped, so SetGlobalLastReqId only receives zero or positive
            // numbers from this class.
            if (p < 0) { 
                return;         
            }

            // Locking on the static Lazy object serializes the forwarding when several callbacks
            // arrive at once.
            lock (lazyInstance)
            {
                LORRIRIABinding.SetGlobalLastReqId(p);
            }
        }

        // DE.Velviren.Android.Lorriria.ILicenceListener Implementation
        public string DeviceID { get => LorririaDeviceID; }

        public void CheckMaptripLicenceResult(int p0, bool p1, ApiError p2)
        {
            SetLastRequestId(p0);
        }

        public void GetDeviceIDResult(int p0, string p1, ApiError p2)
        {
            SetLastRequestId(p0);

            if (p2 != ApiError.Ok)
            {
                // Error while retrieving I/O Device ID
                return;
            }

            // The assignment and the log are skipped when the reported ID equals the stored one,
            // so each distinct ID is logged once per change.
            if (LorririaDeviceID == p1) {
                return;   
            }

            LorririaDeviceID = p1;
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Licence.GetDeviceIDResult: ") + LorririaDeviceID);
        }

        public void GetExpiryDateResult(int p0, Date p1, ApiError p2)
        {
            SetLastRequestId(p0);
        }

        public void SetDeviceNameResult(int p0, ApiError p1)
        {
            SetLastRequestId(p0);
            // Unlike the other results, this one logs whatever error value arrives, appended to
            // the message.
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Licence.SetDeviceNameResult: ") + p1);
        }
    }
}
