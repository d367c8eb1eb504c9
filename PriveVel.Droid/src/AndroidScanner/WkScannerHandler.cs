/*
 * Routes barcode and NFC input to the app through one shared instance. EnableScanner records
 * whether photo scanning was requested. It connects NFC tag events from WkNfcHandler to
 * NfcProcessing. When IsMotorolaDataWedgeAvailable reports true, it broadcasts the plugin enable
 * intent and switches profile; DisableScanner broadcasts the matching disable intent.
 * StartFotoScanner launches a scan activity only after EnableScanner has set IsFotoScanner, and
 * its result comes back through OnFinishScanning. Both the camera path and the NFC path end by
 * passing an IWkScanResult to WkScheduler<IWkScanResult>.ScheduleData.
 */
using Android.Runtime;
using System;
using Android.Widget;
using WkAndroidComponents;
using JalreRio;
using Interfaces;
using PriveVel.Droid;
using CommonUtilities;

namespace AndroidScanner
{
    public class WkScannerHandler : IWkScannerHandler
    {
        /// <summary>
        /// Lazy&lt;T&gt; with the default thread-safe mode builds the instance once on first
        /// access, even when several threads read Instance at the same time; the private
        /// constructor makes this the only instance.
        /// </summary>
        public static WkScannerHandler Instance { get { return lazyInstance.Value; } }
        static readonly Lazy<WkScannerHandler> lazyInstance = new Lazy<WkScannerHandler>(() =>
        {
            return new WkScannerHandler();
        });

        /// <summary>
        /// Only EnableScanner sets this, and only to true; nothing in this class resets it, so once
        /// photo scanning was requested StartFotoScanner stays usable.
        /// </summary>
        public bool IsFotoScanner { get; private set; }

        /// <summary>
        /// Starts as the DataWedgeBroadcastReceiver default and is replaced by SetProfile;
        /// reInitScanner shows it in the wait text and applies it again before re-enabling.
        /// </summary>
        private string m_ProfileName = DataWedgeBroadcastReceiver.DefaultProfile;
        private WkScannerHandler()
        {
        }

        /// <summary>
        /// Does nothing unless IsMotorolaDataWedgeAvailable returns true.
        /// </summary>
        public void DisableScanner()
        {
            if (DataWedgeBroadcastReceiver.IsMotorolaDataWedgeAvailable())
            {
                String parameter = CWKLNG.NOWKT("com.motorolasolutions.emdk.datawedge.api.EXTRA_PARAMETER");
                String action = CWKLNG.NOWKT("com.motorolasolutions.emdk.datawedge.api.ACTION_SCANNERINPUTPLUGIN");
                {
                    CAndroidUtils.BroadcastIntent(action, parameter, CWKLNG.NOWKT("DISABLE_PLUGIN"));
                }
            }
        }

        /// <summary>
        /// Returns false without launching anything unless an earlier EnableScanner call asked for
        /// photo scanning; both launch attempts pass the same start command and top and bottom
        /// texts and send the activity result to OnFinishScanning.
        /// </summary>
        public bool StartFotoScanner()
        {
            if (!IsFotoScanner)
            {
                return false;
            }

            JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartActivityForResult Valralix.WkDataWedge 1"));
            // The first attempt resolves the activity as a type through WkUtil.GetType.
            bool success = AndroidOsAdapter.Instance.StartActivity(WkUtil.GetType(CWKLNG.NOWKT("WkExternalAndroidComponents.WkDataWedge")),
                       AndroidOsAdapter.REQUEST_CODE_StartFotoScanner, OnFinishScanning,
                       CWKLNG.NOWKT("CMD=ACTIVITY_START"),
                       CWKLNG.NOWKT("TOPTEXT=") + CWKLNG.WKT_(78888),
                       CWKLNG.NOWKT("BOTTOMTEXT=") + CWKLNG.WKT_(78889)
                       );
            JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartActivityForResult Valralix.WkDataWedge 2 ") + success);
            // Only if the type-based launch reports failure is the activity started again by name;
            // the outcome of this second attempt becomes the return value.
            if (!success) success = AndroidOsAdapter.Instance.StartActivity(CWKLNG.NOWKT("Valralix.WkDataWedge"),
                                 AndroidOsAdapter.REQUEST_CODE_StartFotoScanner, OnFinishScanning,
                CWKLNG.NOWKT("CMD=ACTIVITY_START"),
                CWKLNG.NOWKT("TOPTEXT=") + CWKLNG.WKT_(78888),
                CWKLNG.NOWKT("BOTTOMTEXT=") + CWKLNG.WKT_(78889)
                );
            JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartActivityForResult Valralix.WkDataWedge 3 ") + success);
            return success;
        }

        /// <summary>
        /// Receives the activity's result data as sender; a sender that is not an IWkDataItem, or
        /// one without a non-empty SCAN_RESULT, is dropped without a result.
        /// </summary>
        private void OnFinishScanning(object sender, EventArgs args)
        {
            IWkDataItem resultExtra = sender as IWkDataItem;
            if (resultExtra == null)
            {
                return;
            }

            String code = resultExtra.GetString(CWKLNG.NOWKT("SCAN_RESULT"));
            if (string.IsNullOrEmpty(code))
            {
                return;
            }

            string txt, data;

            txt = CWKLNG.NOWKT("fotoscanner");
            data = code;
            // A code that does not already start with "]" gets the "]C0" prefix, so
            // "4006381333931" becomes "]C04006381333931", while "]E04006381333931" is kept
            // unchanged.
            if (!code.StartsWith(CWKLNG.NOWKT("]")))
            {
                data = CWKLNG.NOWKT("]C0") + code;
            }
            // A missing format becomes an empty type, and a format such as "EAN_13" becomes
            // "LABEL-TYPE-EAN_13".
            String typ = resultExtra.GetString(CWKLNG.NOWKT("SCAN_FORMAT"));
            if (typ == null)
            {
                typ = "";
            }
            if (typ.Length > 0)
            {
                typ = CWKLNG.NOWKT("LABEL-TYPE-") + typ;
            }
            IWkScanResult result = new DataWedgeBroadcastReceiver.WkScanResult(txt, data, typ);

            // ReScan auf den MainThread schicken
            WkScheduler<IWkScanResult>.Instance.ScheduleData(result);
        }

        public void SetProfile(String strProfil)
        {
            m_ProfileName = strProfil;
        }

        public Version DataWedgeVersion
        {
            get { return DataWedgeBroadcastReceiver.DataWedgeVersion; }
        }

        /// <summary>
        /// The callback given to the wait cursor first pauses and then applies m_ProfileName
        /// through Instance, which is this object. It then calls EnableScanner with the INTERNAL
        /// type, which re-broadcasts the enable intent and switches profile.
        /// </summary>
        public void reInitScanner()
        {

            WkAndroidWaitCursor.Instance.Start(LNG.DE(CWKLNG.WKT_(79954), m_ProfileName) + CWKLNG.NOWKT(" ..."), 5000, (s1, r2) =>
            {
                // Wer noch nicht ausreichend lange gewartet hat...
                WkUtil.Sleep(4500);

                WkScannerHandler.Instance.SetProfile(m_ProfileName);
                WkScannerHandler.Instance.EnableScanner(new WkScannerTypes(WkScannerTypes.INTERNAL));
            });
        }


        /// <summary>
        /// Static handler for NFC tag events, connected in EnableScanner. It returns false only for
        /// a null or non-IWkScanResult input, or when there is neither raw data nor an id. Every
        /// other path schedules the object and returns true. When an id is present, the result is
        /// first set to the uppercased hex text from WkUtil.BytesToHex.
        /// </summary>
        public static bool NfcProcessing(IWkNfcAdapter nfcData)
        {
            JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("* NFC NfcProcessing ") + nfcData);
            if (nfcData == null || !(nfcData is IWkScanResult))
            {
                return false;
            }

            String txt;
            var _nfcId = nfcData.NfcId;
            if (_nfcId != null)
            {
                txt = WkUtil.BytesToHex(_nfcId, _nfcId.Length).ToUpper();
                ((IWkScanResult)nfcData).SetResult(txt, txt, CWKLNG.NOWKT("NFC"));
            }
            var _nfcRawData = nfcData.NfcRawData;
            if (_nfcRawData == null || _nfcRawData.Length == 0)
            {
                if (_nfcId == null || _nfcId.Length==0)
                {
                    return false;
                }

                // Scanner dazu bringen, den Code auszuwerten
                WkScheduler<IWkScanResult>.Instance.ScheduleData((IWkScanResult)nfcData);

                return true; // weiter machen!
            }

            // The first raw byte times 16 gives the start of the text, so a first byte of 2 starts
            // at offset 32; at most 32 bytes from there are decoded as ASCII.
            int ofs = (_nfcRawData[0]*16);
            if (ofs < _nfcRawData.Length)
            {
                txt = System.Text.Encoding.ASCII.GetString(_nfcRawData, ofs, Math.Min(32, _nfcRawData.Length - ofs));

                // Text whose second character is ';' counts as a payload. The payload runs from
                // index 2 to the first NUL, else to the first space, else to the end, and is
                // trimmed. For example, "A;12345\0\0" yields "12345", which replaces the id
                // result.
                if (txt.Length>1 && txt[1] == ';')
                {
                    int posEnd = txt.IndexOf('\0');
                    if (posEnd < 0)
                    {
                        posEnd = txt.IndexOf(' ');
                        if (posEnd < 0)
                        {
                            posEnd = txt.Length;
                        }
                    }

                    txt = txt.Substring(2, posEnd-2).Trim();
                    ((IWkScanResult)nfcData).SetResult(txt, txt, CWKLNG.NOWKT("NFC"));

                    // Scanner dazu bringen, den Code auszuwerten
                    WkScheduler<IWkScanResult>.Instance.ScheduleData((IWkScanResult)nfcData);
                    return true;
                }
            }

            // Reached when the offset lies past the data or the text has no ';' at index 1; the
            // object goes on with the id result set above, or with none if there was no id.
            WkScheduler<IWkScanResult>.Instance.ScheduleData((IWkScanResult)nfcData);

            return true;
        }

        /// <summary>
        /// Returns true only when the broadcast path ran, meaning the plugin enable intent was sent
        /// and the profile switched; setting up NFC alone leaves the result false.
        /// </summary>
        public bool EnableScanner(WkScannerTypes scannerTypes)
        {
            bool ok = false; // true, wenn ich ein anderes Ereignis erzeuge

            if(scannerTypes !=null)
            {
                 // The photo-scanner flag is set before the undefined check, so it is recorded
                 // even when the method returns early.
                 if(scannerTypes.ContainsFotoscanning() )
                {
                    IsFotoScanner = true;
                }
            }

            if (scannerTypes == null || scannerTypes.IsUndefined())
            {
                return ok;
            }

            // NFC problems are shown as a long toast on the UI thread. An adapter that is present
            // but disabled produces no message and no callback. A null or empty string from Init
            // counts as success.
            if (scannerTypes.ContainsNfc())
            {
                string error = null;
                if (!WkNfcHandler.Instance.IsAvailable)
                {
                    error = LNG.DE(CWKLNG.WKT_(95140));
                }
                else if (WkNfcHandler.Instance.IsEnabled)
                {
                    error = WkNfcHandler.Instance.Init((s, r) =>
                    {
                        // Each tag event arrives as the sender, cast to IWkNfcAdapter;
                        // NfcProcessing's return value is not used here.
                        NfcProcessing((IWkNfcAdapter)s);
                    });

                }
                if (!string.IsNullOrEmpty(error))
                {
                    WkActivity.Instance.RunOnUiThread(() =>
                    {
                        Toast.MakeText(WkActivity.Instance, error, ToastLength.Long).Show();
                    });
                }
            }

            if(!DataWedgeBroadcastReceiver.IsMotorolaDataWedgeAvailable())
            {
                return ok;
            }
            {
                CAndroidUtils.BroadcastIntent(DataWedgeBroadcastReceiver.DWAPI_ACTION_SCANNERINPUTPLUGIN,
                        DataWedgeBroadcastReceiver.DWAPI_EXTRA_PARAMETER,
                        CWKLNG.NOWKT("ENABLE_PLUGIN"));
            }

            SwitchToProfile();

            return true;
        }

        /// <summary>
        /// Delegates to DataWedgeBroadcastReceiver without passing m_ProfileName.
        /// </summary>
        public void SwitchToProfile()
        {
            DataWedgeBroadcastReceiver.SwitchToRequiredProfile();
        }

        public string GetActiveProfile()
        {
            return DataWedgeBroadcastReceiver.GetActiveProfile();
        }
    }
}
