/*
 * Gives the rest of the app one shared entry point for USB devices. Enable and filter calls are
 * forwarded to the shared USBAttached receiver, so the receiver and GetUsbDev use the same product
 * and vendor filter. UsbList formats every connected device as text. GetUsbDev picks the first
 * matching device and wraps it according to the module name, shows a toast on the UI thread and
 * returns null when no device or module is found.
 */
using Android.App;
using Android.Content;
using Android.Hardware.Usb;
using Android.Widget;
using CommonUtilities;
using System;
using System.Collections.Generic;
using JalreRio;
using PriveVel.Droid;

namespace WkAndroidComponents
{
    public class WkUSBhandler : Interfaces.IWkUSBhandler
    {
        private static readonly Lazy<WkUSBhandler> lazyInstance = new Lazy<WkUSBhandler>(() => new WkUSBhandler());
        public static WkUSBhandler Instance
        {
            get
            {
                return lazyInstance.Value;
            }
        }

        public void SetEnabled(bool bEnable)
        {
            USBAttached.Instance.SetEnabled(bEnable);
        }
        public void SetFilter( int productId, int vendorId )
        {
            USBAttached.Instance.SetFilter(productId, vendorId);
        }

        public string UsbList()
        {
            var listUsbDevices = "";
            UsbManager manager = (UsbManager)WkActivity.Instance.GetSystemService(Context.UsbService);
            var devicelist = manager.DeviceList;
            // Builds one CRLF-terminated line per device; with no devices the result is an empty
            // string.
            foreach (System.Collections.Generic.KeyValuePair<string, UsbDevice> kvp in devicelist)
            {
                var tmp = kvp.Value;
                var action = "Vendorid: " + tmp.VendorId.ToString() + "  ProductId: " + tmp.ProductId.ToString() + " Deviceid: " + tmp.DeviceId.ToString() + "  Devicename: " + tmp.DeviceName;
                listUsbDevices = listUsbDevices + action + "\r\n" ;
            }
            return listUsbDevices;
        }



        public Interfaces.IWkUSBDevice GetUsbDev(string modulName)
        {
            UsbDevice usbDevice = null;
            UsbManager manager = (UsbManager)WkActivity.Instance.GetSystemService(Context.UsbService);
            if (manager == null)
            {
                return null;
            }
            IDictionary<string, UsbDevice> devlist = manager.DeviceList;

            if (devlist.Count > 0)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, UsbDevice> kvp in devlist)
                {
                    var tmp = kvp.Value;
                    // Same rule as USBAttached.OnReceive: an id of 0 or less is a wildcard, and
                    // the first match in iteration order is used.
                    if ((USBAttached.Instance.ProductID <= 0 || tmp.ProductId == USBAttached.Instance.ProductID) &&
                        (USBAttached.Instance.VendorID <= 0 || tmp.VendorId == USBAttached.Instance.VendorID))
                    {
                        usbDevice = tmp;
                        break;
                    }
                }
            }

            if (usbDevice == null)
            {
                // The toast is posted through RunOnUiThread so this method can be called from any
                // thread. Its text differs between devices present but none matching and no
                // devices at all.
                WkActivity.Instance.RunOnUiThread(() => 
                 {
                    if (devlist.Count > 0)
                    {
                        Toast.MakeText(WkActivity.Instance, LNG.DE(CWKLNG.WKT_(30017)) + CWKLNG.COLONBL + LNG.DE(CWKLNG.WKT_(79332)), ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(WkActivity.Instance, LNG.DE(CWKLNG.WKT_(30017)) + CWKLNG.COLONBL + LNG.DE(CWKLNG.WKT_(79309)), ToastLength.Long).Show();
                    }
                 }
                );
                return null;
            }

            // Only names starting with the prefix text from CWKLNG.NOWKT look up a module; a null,
            // empty or unprefixed name falls through to the default wrapper without any module
            // lookup.
            if (!string.IsNullOrEmpty(modulName) && modulName.StartsWith(CWKLNG.NOWKT("USB_")) )
            {

                // This one module name gets the printer wrapper even when the module lookup
                // returns null, and that constructor then throws a WkException instead of showing
                // a toast and returning null as the branch below does.
                if (modulName == CWKLNG.NOWKT("USB_OKIMICROLINE280"))
                {
                    var usbPrnModule = WkDeviceSpecificModules.Instance.GetModul(modulName);
                    return new WkUSBPrnDevice(usbDevice, modulName, usbPrnModule);
                }
                var usbModule = WkDeviceSpecificModules.Instance.GetModul(modulName);
                if (usbModule != null)
                {
                    return new WkUSBDevice(usbDevice, modulName, usbModule);
                }
                else
                {
                    WkActivity.Instance.RunOnUiThread(() =>
                    {
                        Toast.MakeText(WkActivity.Instance, LNG.DE(CWKLNG.WKT_(30017)) + CWKLNG.COLONBL + LNG.DE(CWKLNG.WKT_(79310), modulName), ToastLength.Long).Show();
                    }
                            );
                    return null;
                }
            }

            return new WkUsbDevice_Default(usbDevice);
        }
    }
}
