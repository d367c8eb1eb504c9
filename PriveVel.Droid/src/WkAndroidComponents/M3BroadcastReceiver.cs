/*
 * Turns scanner broadcasts into scan results and hands them to the scheduler. OnReceive acts only
 * on the barcode broadcast action. It tries several extras layouts in a fixed order until one
 * yields text, and builds a result from the trimmed text and a symbology string. An unrecognized
 * layout is logged key by key and still produces a placeholder result. EnablePlugin sends the
 * broadcasts that switch the scanner on, set one parameter pair and clear the prefix and postfix
 * settings.
 */
using Android.Content;
using System; 
using JalreRio;

namespace WkAndroidComponents
{
    [BroadcastReceiver]
    public class M3BroadcastReceiver : BroadcastReceiver
    {
        public static readonly string SCANNER_ACTION_SETTING_CHANGE = "com.android.server.scannerservice.settingchange";
        public static readonly string SCANNER_ACTION_PARAMETER = "android.intent.action.SCANNER_PARAMETER";
        public static readonly string SCANNER_ACTION_ENABLE = "com.android.server.scannerservice.m3onoff";
        public static readonly string SCANNER_ACTION_START = "android.intent.action.M3SCANNER_BUTTON_DOWN";
        public static readonly string SCANNER_ACTION_CANCEL = "android.intent.action.M3SCANNER_BUTTON_UP";
        public static readonly string SCANNER_ACTION_BARCODE = "com.android.server.scannerservice.broadcast";
        public static readonly string SCANNER_EXTRA_ENABLE = "scanneronoff";
        public static readonly string SCANNER_EXTRA_BARCODE_DATA = "m3scannerdata";
        public static readonly string SCANNER_EXTRA_BARCODE_CODE_TYPE = "m3scanner_code_type";
        public static readonly string SCANNER_EXTRA_MODULE_TYPE = "m3scanner_module_type";


        private static bool bInitial = true;
        /// <summary>
        /// Counts barcode broadcasts across all instances for the log line only; it is static, so
        /// it keeps counting for the life of the process.
        /// </summary>
        private static int iScancount = 0; 


        public override void OnReceive(Context context, Intent intent)
        {
            string action = intent.Action;

            // Any other action, including the button and setting actions declared above, falls
            // through and the broadcast is ignored.
            if (action.Equals(SCANNER_ACTION_BARCODE))
            {
                ++iScancount;
                JalreRio.WkEnvironment.Instance.Logger.log("M3BroadcastReceiver.OnReceive count=" + iScancount.ToString());
                try
                {
                    string strEntry;
                    string strSymblology;
                    string strSymModuleType;
                    string strDecoded;
                    // A null here means the sender used another extras layout, so the else chain
                    // tries the next key set; the first non-null string decides which layout is
                    // used.
                    string strBarcode = intent.GetStringExtra(SCANNER_EXTRA_BARCODE_DATA);
                    if (strBarcode != null)
                    {
                        strSymblology = intent.GetStringExtra(SCANNER_EXTRA_BARCODE_CODE_TYPE);
                        strSymModuleType = intent.GetStringExtra(SCANNER_EXTRA_MODULE_TYPE);
                        // Only the trimmed text is passed on, while the raw text is logged, so
                        // surrounding whitespace from the scanner appears in the log but not in
                        // the result.
                        strDecoded = strBarcode.Trim();

                        JalreRio.WkEnvironment.Instance.Logger.log("M3-SCAN Barcode=" + strBarcode);
                    }
                    else
                    {
                        strBarcode = intent.GetStringExtra("com.panasonic.mobile.barcodereader.data_string"); // PANASONIC COMPACT
                        if (strBarcode != null)
                        {
                            strSymblology = intent.GetStringExtra("com.panasonic.mobile.barcodereader.symbology_type");
                            strDecoded = strBarcode.Trim();
                        }
                        else
                        {
                            strBarcode = intent.GetStringExtra("EXTRA_STR_DATA3");
                            if (strBarcode != null)
                            { // LG             
                                // The symbology arrives as an int here and is turned into its
                                // decimal text; a missing extra gives "0".
                                int iSymbology = intent.GetIntExtra("EXTRA_INT_DATA2", 0);
                                strSymblology = iSymbology.ToString();
                                byte[] arrayBarcodeBytes = intent.GetByteArrayExtra("EXTRA_BARCODE_DECODING_DATA");
                                // In this layout the byte array, decoded as UTF-8, replaces the
                                // string extra; a missing or empty array ends the method without
                                // scheduling any result.
                                if (arrayBarcodeBytes != null && arrayBarcodeBytes.Length != 0)
                                {
                                    strBarcode = System.Text.Encoding.UTF8.GetString(arrayBarcodeBytes);
                                }
                                else
                                {
                                    return;
                                }
                                strDecoded = strBarcode.Trim();
                            }
                            else
                            {
                                strBarcode = intent.GetStringExtra("data");
                                if (strBarcode != null)
                                {       // NEW LG
                                    strSymblology = intent.GetStringExtra("codeId");
                                    string strAimId = intent.GetStringExtra("aimId"); // wird bei LG-CTL interner Scanner nicht geliefert
                                    // Prepending the AIM identifier lets the scan result split it
                                    // off again: when it recognizes an AIM prefix, it takes
                                    // character 1 as the symbol and drops the first three
                                    // characters.
                                    if (strAimId != null) strDecoded = strAimId + strBarcode.Trim();
                                    else strDecoded = strBarcode.Trim();
                                }
                                else
                                {
                                    Android.OS.Bundle extras = intent.Extras;
                                    // A barcode broadcast whose only two extras are "symbology"
                                    // and "value", the same keys EnablePlugin sends as a parameter
                                    // pair, is dropped without producing a result.
                                    if (extras != null && extras.Size() == 2)
                                    {
                                        WkEnvironment.Instance.Logger.log("M3BroadcastReceiver: size=2 - Test Init");
                                        if (extras.KeySet().Contains("symbology") &&
                                            extras.KeySet().Contains("value"))
                                        {
                                            return;
                                        }
                                    }

                                    // If extras is null, the Size call below throws and the catch
                                    // only logs it, so the placeholder result is still built.
                                    try
                                    {
                                        WkEnvironment.Instance.Logger.warn("M3BroadcastReceiver: Extras-size=" + extras.Size().ToString());
                                        foreach (string key in extras.KeySet())
                                        {
                                            // Each extra is read as a string only to log it;
                                            // strBarcode is overwritten each time and not used
                                            // afterwards.
                                            strBarcode = intent.GetStringExtra(key);
                                            WkEnvironment.Instance.Logger.log(" * " + key + "='" + strBarcode + "'");
                                        }
                                    }
                                    catch (Exception e1)
                                    {
                                        WkEnvironment.Instance.Logger.error("M3BroadcastReceiver e1: " + e1.ToString());
                                    }

                                    WkEnvironment.Instance.Logger.log("M3BroadcastReceiver: SCANNER-UNKOWN size=" + (extras != null ? extras.Size() : 0).ToString());
                                    // The placeholder text is scheduled like a real scan, so
                                    // consumers receive it and must tell it apart themselves; the
                                    // symbology is empty.
                                    strDecoded = "SCANNER-UNKOWN";
                                    strSymblology = string.Empty;
                                }
                            }
                        }
                    }
                    // The same trimmed text is passed as both the source and the data argument.
                    CommonUtilities.IWkScanResult result = new PriveVel.Utils.WkScanResult(
                    strDecoded,
                    strDecoded,
                    strSymblology);
                    
                    // Reached by every layout except the two early returns, so each handled
                    // broadcast yields exactly one scheduled result.
                    WkScheduler<CommonUtilities.IWkScanResult>.Instance.ScheduleData(result);
                    
                }
                catch (Exception e)
                {
                    // Any failure is rethrown as a WkException carrying only the message text, so
                    // the original exception type and stack trace are not kept.
                    throw new WkException("M3BroadcastReceiver: " + e.Message);
                }
            }
        }

        public static void EnablePlugin()
        {
            // The four broadcasts go out in this order: enable flag 1, then the parameter pair
            // with keys "symbology" and "value" matched index by index to 45 and 1, then empty
            // prefix and postfix values.
            CAndroidUtils.BroadcastIntent(M3BroadcastReceiver.SCANNER_ACTION_ENABLE, M3BroadcastReceiver.SCANNER_EXTRA_ENABLE, 1);
            CAndroidUtils.BroadcastIntent(M3BroadcastReceiver.SCANNER_ACTION_PARAMETER, new string[] { "symbology", "value" }, new int[] { 45, 1 });
            CAndroidUtils.BroadcastIntent(M3BroadcastReceiver.SCANNER_ACTION_SETTING_CHANGE, new string[] { "setting", "prefix_value" }, new string[] { "prefix", string.Empty });
            CAndroidUtils.BroadcastIntent(M3BroadcastReceiver.SCANNER_ACTION_SETTING_CHANGE, new string[] { "setting", "postfix_value" }, new string[] { "postfix", string.Empty });

        }
    }
}
