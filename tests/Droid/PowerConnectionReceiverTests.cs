/*
 * Feeds the shared PowerConnectionReceiver hand-built battery-changed intents and checks what it
 * reads from them: the charging state, AC against USB, and the BatteryInfo text. The registered
 * listener copies BatteryStatusChanged into changed on each call. The false after the level-only
 * broadcast therefore shows that the listener ran and reported no change. The listener is removed
 * in finally because the receiver is one shared instance, and a listener left registered would
 * outlive this test.
 */
using Android.Content;
using Android.OS;
using NavigationTests;
using WkAndroidComponents;
using Xunit;

namespace DroidTests
{
    // The dashboard shows the battery as the power receiver reads the phone's battery broadcasts,
    // and refreshes when one of them changes the state.
    public class PowerConnectionReceiverTests
    {
        /// <summary>
        /// The scale is always 100, so the level is also the percentage, as 85 appears as 85% in
        /// BatteryInfo.
        /// </summary>
        static Intent Battery(BatteryStatus status, int plugged, int level)
        {
            return new Intent(Intent.ActionBatteryChanged)
                .PutExtra(BatteryManager.ExtraStatus, (int)status)
                .PutExtra(BatteryManager.ExtraPlugged, plugged)
                .PutExtra(BatteryManager.ExtraLevel, level)
                .PutExtra(BatteryManager.ExtraScale, 100)
                .PutExtra(BatteryManager.ExtraPresent, true)
                .PutExtra(BatteryManager.ExtraHealth, (int)BatteryHealth.Good);
        }

        [Fact]
        public void BatteryBroadcastsUpdateStateAndReportChanges()
        {
            NavTestEnvironment.Ensure();
            var receiver = PowerConnectionReceiver.Instance;
            bool changed = false;
            receiver.RegisterListener((s, e) => changed = receiver.BatteryStatusChanged);
            try
            {
                receiver.OnReceive(null, Battery(BatteryStatus.Charging, (int)BatteryPlugged.Ac, 85));
                Assert.True(changed);
                Assert.True(receiver.IsCharging && receiver.AcCharge && !receiver.UsbCharge);
                Assert.Equal("GOOD,85%,PRES,PLGED,CHAR,OK", receiver.BatteryInfo);

                // A level change alone is no change of state.
                receiver.OnReceive(null, Battery(BatteryStatus.Charging, (int)BatteryPlugged.Ac, 84));
                Assert.False(changed);

                // Plugged 0 names no power source, so neither charging nor AC holds, and
                // BatteryInfo shows # in both plug and charge fields.
                receiver.OnReceive(null, Battery(BatteryStatus.Discharging, 0, 9));
                Assert.True(changed);
                Assert.False(receiver.IsCharging || receiver.AcCharge);
                Assert.Equal("GOOD,9%,PRES,#,#,NOK", receiver.BatteryInfo);
            }
            finally
            {
                receiver.UnRegisterListener();
            }
        }
    }
}
