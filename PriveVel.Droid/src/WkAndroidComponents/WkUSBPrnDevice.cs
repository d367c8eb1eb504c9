using Android.App;
using Android.Content;
using Android.Hardware.Usb;
using Android.Widget;
using System;
using JalreRio;
using PriveVel.Droid;

namespace WkAndroidComponents
{
    /// <summary>
    /// Wraps a USB device together with a device module and routes calls to the module by function
    /// name through InvokeFunction. The constructor requires a module and initializes it with the
    /// activity. Open checks permission through the module and requests it from the system if
    /// needed, then runs the module's Init and returns its text. Write hands the buffer to the
    /// module and returns its count as an int.
    /// </summary>
    public class WkUSBPrnDevice : Interfaces.IWkUSBDevice, JalreRio.IWkExternalDevice, IWkIsWritable
    {

        private IWkModuleBase m_UsbPrnModule;
        private UsbDevice m_UsbDevice;

        public string Name { get; private set; }

        public string Address => CWKLNG.NOWKT("USB");


        public WkUSBPrnDevice(UsbDevice usbDevice, string type, IWkModuleBase usbModule )
        {
            m_UsbPrnModule = usbModule;
            m_UsbDevice = usbDevice;
            Name = type;

            // A null module stops construction with a WkException, although Name and the device
            // are already assigned at that point.
            if (usbModule == null)
            {
                throw new WkException(LNG.DE(CWKLNG.WKT_(3895)) + CWKLNG.COLONBL + LNG.DE(CWKLNG.WKT_(79311)));
            }

            usbModule.Init(WkActivity.Instance);

        }

        public string Open(int baudRate)
        {
            if (m_UsbPrnModule == null) return LNG.DE(CWKLNG.WKT_(30017)) + CWKLNG.COLONBL + LNG.DE(CWKLNG.WKT_(79312));

            object oRes = m_UsbPrnModule.InvokeFunction(CWKLNG.NOWKT("HasPermission"), null);

            // Any answer from the module other than its own OK text starts a system permission
            // request.
            if (!m_UsbPrnModule.OK.Equals((string)oRes))
            {

                // The action name here is built from a fixed prefix text plus the business module
                // name, not from the package name that USBAttached uses.
                string packagename = CWKLNG.NOWKT("Valralix.") + WkActivity.Instance.m_BusinessImplementierung.ModuleName;

                string ACTION_USB_PERMISSION = packagename + CWKLNG.NOWKT(".USB_PERMISSION");
                UsbManager manager = (UsbManager)WkActivity.Instance.GetSystemService(Context.UsbService);
                PendingIntent permissionIntent = PendingIntent.GetBroadcast(WkActivity.Instance, 0, new Intent( CWKLNG.NOWKT(ACTION_USB_PERMISSION) ), 0);
                manager.RequestPermission(m_UsbDevice, permissionIntent);

                // RequestPermission returns at once and the user answers a dialog, so the code
                // blocks the calling thread for 1000 ms and checks once; an answer given later
                // still returns the error text here.
                WkUtil.Sleep(1000);

                if (!manager.HasPermission(m_UsbDevice))
                {
                    return LNG.DE(CWKLNG.WKT_(30017)) + CWKLNG.COLONBL + LNG.DE(CWKLNG.WKT_(79313));
                }
            }

            oRes = m_UsbPrnModule.InvokeFunction("Init", null);

            // The module's Init result is returned as is, so the caller must compare it with the
            // module's OK text to detect success.
            return (string)oRes;

        }

        public void Close()
        {
        }

        public int Write(byte[] buffer, int length, int timeout)
        {
            if (m_UsbPrnModule == null) return -887;

            // The buffer and length go to the module as an object array; its result is converted
            // with WkUtil.ToInt, passing -1 as the fallback.
            object objRes = m_UsbPrnModule.InvokeFunction( CWKLNG.NOWKT("WriteDataToSerial"), new object[] { buffer, length });
            return WkUtil.ToInt(objRes, -1);

        }
    }
}
