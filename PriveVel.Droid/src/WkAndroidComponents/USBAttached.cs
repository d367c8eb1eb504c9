/*
 * Reacts to USB-attached broadcasts for a shared receiver instance that does nothing until
 * enabled. When enabled, it looks up the connected devices, takes the first whose product and
 * vendor ids match the filter, shows a toast and, if the app lacks access, asks the system for USB
 * permission. WkUSBhandler sets the switch and the filter, and reads the same filter back.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Hardware.Usb;
using Android.Widget;
using System;
using JalreRio;
using PriveVel.Droid;

namespace WkAndroidComponents
{
    [BroadcastReceiver]
    [IntentFilter(new[] { UsbManager.ActionUsbDeviceAttached }, Priority = 1000)]
    public class USBAttached : BroadcastReceiver
    {
        // False by default, so attach broadcasts are ignored until SetEnabled(true).
        private bool m_Enabled = false;
        private static readonly Lazy<USBAttached> lazyInstance = new Lazy<USBAttached>(() => new USBAttached());
        public static USBAttached Instance
        {
            get
            {
                return lazyInstance.Value;
            }
        }

        public USBAttached()
        {            
        }
        public void SetEnabled(bool bEnable)
        {
            m_Enabled = bEnable;
        }

        public int ProductID { get; private set; }
        public int VendorID { get; private set; }

        // A value of 0 or less acts as a wildcard, for example SetFilter(0, 1234) accepts any
        // product from vendor 1234.
        public void SetFilter(int productId, int vendorId)
        {
            ProductID = productId;
            VendorID = vendorId;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            if (!m_Enabled)
            {
                return;
            }
            String action = intent.Action;
            if (UsbManager.ActionUsbDeviceAttached != action)
            {
                return;
            }

            // The package name appears in the error toast and forms the permission action below.
            string packagename = context.ApplicationInfo.PackageName;

            // Usbmanager
            UsbManager manager = (UsbManager)context.GetSystemService(Context.UsbService);
            if (manager == null)
            {
                Toast.MakeText(context, "ERROR GetSystemService " + Context.UsbService + "\r\n" + packagename + "\r\n" + intent.Action, ToastLength.Long).Show();
                return;
            }

            UsbDevice device = null;
            var devicelist = manager.DeviceList;
            string deviceDetectedUri = "";
            // The whole device list is searched rather than the device in the broadcast, and the
            // first entry in iteration order that passes the filter wins; no match ends the method
            // silently.
            if (devicelist.Count > 0)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, UsbDevice> kvp in devicelist)
                {
                    var tmp = kvp.Value;
                    if ((ProductID <= 0 || tmp.ProductId == ProductID) && 
                        (VendorID <= 0 || tmp.VendorId == VendorID))
                    {
                        device = tmp;
                        deviceDetectedUri = kvp.Key;
                        break;
                    }
                }
            }

            if (device == null)
            {
                return;
            }

            Toast.MakeText(context, JalreRio.LNG.DE(CWKLNG.WKT_(79861)) + " USB: " + device.ProductId.ToString() + "/" + device.VendorId.ToString(), ToastLength.Long).Show();
            if (manager.HasPermission(device))//if app already has permission, do the thing
            {

            }
            else //get permission
            {
                // The result of the permission dialog is broadcast under
                // "<package>.USB_PERMISSION", with request code 0 and no flags.
                string ACTION_USB_PERMISSION = packagename + ".USB_PERMISSION";
                PendingIntent permissionIntent = PendingIntent.GetBroadcast(context, 0, new Intent(ACTION_USB_PERMISSION), 0);
                manager.RequestPermission(device, permissionIntent);
            }

        }
    }
}
