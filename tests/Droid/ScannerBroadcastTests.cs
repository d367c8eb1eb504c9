/*
 * Checks that a scanner broadcast passed to the receiver becomes exactly one scan result with the
 * expected barcode and symbol. The static constructor registers one listener on the scheduler
 * singleton, and that listener collects every scan result into a shared list. Each test clears the
 * list, calls OnReceive with an intent it builds, and takes the single result while still holding
 * the list's lock.
 */
using System.Collections.Generic;
using Android.Content;
using CommonUtilities;
using JalreRio;
using NavigationTests;
using PriveVel.Utils;
using WkAndroidComponents;
using Xunit;

namespace DroidTests
{
    // The hardware scanner delivers each barcode as a broadcast; the receiver turns it into a scan
    // result for the app's pages, with an AIM prefix split off.
    public class ScannerBroadcastTests
    {
        /// <summary>
        /// Both tests and the listener share this list, so every access takes its lock.
        /// </summary>
        static readonly List<IWkScanResult> s_Scans = new List<IWkScanResult>();

        static ScannerBroadcastTests()
        {
            // Registered once for the class, so no test adds a second listener that would record
            // each scan twice.
            WkScheduler<IWkScanResult>.Instance.AddListener(r =>
            {
                lock (s_Scans)
                    s_Scans.Add(r);
            });
        }

        /// <summary>
        /// Example: "]C14711-08 " under m3scannerdata gives barcode "4711-08" and symbol 'C', with
        /// the prefix "]C1" and the trailing space dropped. The other two extras carry no prefix
        /// and give '\0'.
        /// </summary>
        [Theory]
        [InlineData("m3scannerdata", "]C14711-08 ", "4711-08", 'C')]
        [InlineData("com.panasonic.mobile.barcodereader.data_string", "4711-08", "4711-08", '\0')]
        [InlineData("data", "4711-08", "4711-08", '\0')]
        public void ScannerBroadcastBecomesAScanResult(string extra, string sent, string barcode, char symbol)
        {
            NavTestEnvironment.Ensure();
            var intent = new Intent(M3BroadcastReceiver.SCANNER_ACTION_BARCODE);
            intent.PutExtra(extra, sent);

            WkScanResult result;
            // Holding the lock from Clear to the check keeps scans from other callers out of the
            // list in between.
            lock (s_Scans)
            {
                s_Scans.Clear();
                new M3BroadcastReceiver().OnReceive(null, intent);
                result = Assert.IsType<WkScanResult>(Assert.Single(s_Scans));
            }

            Assert.Equal(barcode, result.Barcode);
            Assert.Equal(symbol, result.Symbol);
            // IsAIM is expected to be true exactly when a symbol was split off.
            Assert.Equal(symbol != '\0', result.IsAIM);
        }

        [Fact]
        public void ScannerBroadcastWithoutExtrasBecomesAnUnknownScan()
        {
            NavTestEnvironment.Ensure();

            WkScanResult result;
            lock (s_Scans)
            {
                s_Scans.Clear();
                new M3BroadcastReceiver().OnReceive(null, new Intent(M3BroadcastReceiver.SCANNER_ACTION_BARCODE));
                result = Assert.IsType<WkScanResult>(Assert.Single(s_Scans));
            }

            Assert.Equal("SCANNER-UNKOWN", result.Barcode);
        }
    }
}
