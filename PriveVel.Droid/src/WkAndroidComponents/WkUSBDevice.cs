/*
 * Provides three ways to reach a USB device. WkUSBDevice hands everything to a module object,
 * calling its functions by name and reading the text or number it returns. WkUSBPrnHandler is such
 * a module: it finds one device by fixed vendor and product IDs, runs its own public methods
 * through reflection and reports each outcome in Result. WkUsbDevice_Default talks to the Android
 * UsbManager directly, keeps the first outgoing endpoint it finds and bulk-writes to it. The Open
 * methods report failures as text and the Write methods as negative numbers.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Hardware.Usb;

using JalreRio;
using PriveVel.Droid;

namespace WkAndroidComponents {
    public class WkUSBDevice: Interfaces.IWkUSBDevice, IWkExternalDevice, IWkIsWritable {
        private IWkModuleBase m_UsbModule = null;
        private UsbDevice     m_UsbDevice = null;

        public string  Name { get; private set; }
        public string Address { get { return CWKLNG.NOWKT("USB"); } }

        /// <summary>
        /// The boolean returned by Init is ignored, so an instance is created even when the module
        /// found no device; only a null module throws.
        /// </summary>
        public WkUSBDevice(UsbDevice usbDevice, string type, IWkModuleBase usbModule) {
          m_UsbModule = usbModule;
          m_UsbDevice = usbDevice;
          Name        = type;
          if (usbModule == null) {
            throw new WkException(LNG.DE("keine USB-Shnittstelle") + CWKLNG.COLONBL + LNG.DE("Konnte USB-Serial Treiber nicht laden"));
          }
          usbModule.Init(WkActivity.Instance);
        }

        /// <summary>
        /// Works in three steps, each one asking the module by function name: permission, port
        /// initialisation, then opening the serial link at baudRate. Any answer other than the
        /// module's OK text stops the sequence and is returned as the message.
        /// </summary>
        public string Open(int baudRate) {
          if (m_UsbModule == null) {
            return LNG.DE("USB fehlerhaft") + CWKLNG.COLONBL + LNG.DE("USB-Modul ist nicht verfgbar");
          }

          object obj = m_UsbModule.InvokeFunction(CWKLNG.NOWKT("HasPermission"), null);
          if (!m_UsbModule.OK.Equals((string) obj)) {
            // The permission broadcast action is built from a fixed prefix, the business module
            // name and a fixed suffix.
            string packageName = CWKLNG.NOWKT("Valralix.") + WkActivity.Instance.m_BusinessImplementierung.ModuleName;
            string intentFlag = packageName + CWKLNG.NOWKT(".USB_PERMISSION");

            UsbManager usbMan = (UsbManager) WkActivity.Instance.GetSystemService(Context.UsbService);
            
            PendingIntent permissionIntent = PendingIntent.GetBroadcast(WkActivity.Instance, 0, new Intent(CWKLNG.NOWKT(intentFlag)), 0);
            // Android answers the permission request asynchronously through a user dialog. The
            // check after the 1000 ms pause therefore succeeds only if the user has granted access
            // by then; otherwise the returned text asks the user to confirm.
            usbMan.RequestPermission(m_UsbDevice, permissionIntent);
            WkUtil.Sleep(1000);

            if (!usbMan.HasPermission(m_UsbDevice)) {
              return LNG.DE("USB fehlerhaft") + CWKLNG.COLONBL + LNG.DE("Keine Berechtigung per Software für die USB-Schnittstelle. Bitte Bestätigen Sie unseren USB-Zugriff auf der Android Konsole.");
            }
          }

          obj = m_UsbModule.InvokeFunction(CWKLNG.NOWKT("InitPort"), null);
          if (!m_UsbModule.OK.Equals((string) obj)) {
            // A failed port initialisation is retried once after 1000 ms, and the second failure's
            // result is returned as the message.
            JalreRio.WkUtil.Sleep(1000);
            obj = m_UsbModule.InvokeFunction(CWKLNG.NOWKT("InitPort"), null);
            if (!m_UsbModule.OK.Equals((string) obj)) {
              return (string) obj;
            }
          }
          // The module's answer to opening the port is returned as is, cast to string.
          obj = m_UsbModule.InvokeFunction(CWKLNG.NOWKT("OpenUsbSerial"), new object[] { baudRate });

          return (string) obj;
        }
        public void Close() {
        }
        /// <summary>
        /// The timeout is not passed on. The module's Result is converted to an int with -1 given
        /// as the fallback, and -887 marks a missing module.
        /// </summary>
        public int Write(byte[] buffer, int length, int timeout) {
          if (m_UsbModule == null) {
            return -887;
          }
          object obj = m_UsbModule.InvokeFunction(CWKLNG.NOWKT("WriteDataToSerial"), new object[] { buffer,length });
          return JalreRio.WkUtil.ToInt(obj, -1);
        }
    }

  public class WkUsbDevice_Default : Interfaces.IWkUSBDevice, IWkExternalDevice, IWkIsWritable {
		private UsbDevice          m_UsbDevice;
    private UsbDeviceConnection mConnection;
    private UsbEndpoint         endpoint;

    public string Address { get { return CWKLNG.NOWKT("USB"); } }

    public WkUsbDevice_Default(UsbDevice dev) {
			m_UsbDevice = dev;
		}

    public string Name {
      get {
        // Returns the literal marker text when no device was given.
        if (m_UsbDevice == null) return CWKLNG.NOWKT("NULL");
        return m_UsbDevice.DeviceName;
      }
    }

    /// <summary>
    /// Returns null without a device; otherwise every error comes back as text, including an
    /// exception's full ToString output.
    /// </summary>
    public string Open(int baudRate) {
      if (m_UsbDevice == null) return null;
      try {
        UsbManager usbman = (UsbManager)WkActivity.Instance.GetSystemService(Context.UsbService);
        if (!usbman.HasPermission(m_UsbDevice)) {
          // Necessary to allow to use the usb
          PendingIntent pi = PendingIntent.GetBroadcast(WkActivity.Instance, 0, new Intent("permission"), 0);
          usbman.RequestPermission(m_UsbDevice, pi);
          // As above, only a grant made within 1000 ms lets Open continue.
          WkUtil.Sleep(1000);
          if (!usbman.HasPermission(m_UsbDevice)) {
            return CWKLNG.NOWKT("!usbman.HasPermission");
          }
        }

        mConnection = usbman.OpenDevice(m_UsbDevice);
        if (mConnection == null) {
          return CWKLNG.NOWKT("mConnection == null ") + m_UsbDevice.DeviceName;
        }

        for (int i = 0; i < m_UsbDevice.InterfaceCount; i++) {
          UsbInterface iface = m_UsbDevice.GetInterface(i);
          if (iface == null) {
            return CWKLNG.NOWKT("iface == null ") + i.ToString();
          }
          if (iface.EndpointCount == 0) {
            return CWKLNG.NOWKT("iface.EndpointCount == 0 ") + i.ToString();
          }

          // Each interface is claimed with force set to true, which lets Android detach a kernel
          // driver bound to it.
          if (!mConnection.ClaimInterface(iface, true)) {
            return CWKLNG.NOWKT("!mConnection.ClaimInterface");
          }
          for (int j = 0; j < iface.EndpointCount; j++) {
            endpoint = iface.GetEndpoint(j);
            if (endpoint == null) {
              return CWKLNG.NOWKT("endpoint == null ") + i.ToString() + "  " + j.ToString();
            }
            // The first endpoint pointing from host to device ends the search. It stays in
            // endpoint for Write, and its address, number and attributes are returned as the
            // success text.
            if (endpoint.Direction == UsbAddressing.Out) {
              return CWKLNG.NOWKT(":") + endpoint.Address.ToString() + CWKLNG.NOWKT(" / ") + endpoint.EndpointNumber.ToString() + CWKLNG.NOWKT(" # ") + endpoint.Attributes.ToString();
            }
          }

        }
        return CWKLNG.NOWKT(":") + endpoint.Address.ToString() + CWKLNG.NOWKT(" / ") + endpoint.EndpointNumber.ToString() + CWKLNG.NOWKT(" # ") + endpoint.Attributes.ToString();
      } catch (Exception e) {
        return e.ToString();
      }
    }

    /// <summary>
    /// Each missing precondition has its own code: -2 for zero length, -3 before a successful Open,
    /// -4 without an endpoint. Otherwise BulkTransfer returns the number of bytes sent or a
    /// negative value on failure.
    /// </summary>
    public int Write(byte[] buffer, int length, int timeout) {
      if (length == 0) return -2;
      if (mConnection == null) return -3;
      if (endpoint == null) return -4;
      return mConnection.BulkTransfer(endpoint, buffer, length, timeout);
    }

    /// <summary>
    /// Clearing the connection makes later Writes return -3 until Open runs again.
    /// </summary>
    public void Close() {
      if (mConnection != null) {
        mConnection.Close();
      }
      mConnection = null;
    }
  }

  /// <summary>
  /// A module that looks for one USB device with fixed vendor and product IDs. Callers drive it
  /// through InvokeFunction and read the outcome from Result, which holds either the OK text or a
  /// number.
  /// </summary>
  public class WkUSBPrnHandler : WkModuleBase {
    public string ACTION_USB_PERMISSION;
    /// <summary>
    /// Static, so every instance shares the activity from the latest Init.
    /// </summary>
    private static Activity m_Activity;
    private UsbDevice usbDevice;
    private int ProductID = 0x0074;
    private int VendorID = 0x06bc;
    
    public WkUSBPrnHandler() {}

    public override bool Init(object par) {
      m_Activity = (Activity) par;
      if (m_Activity == null) return false;
      UsbManager usbManager = (UsbManager) m_Activity.GetSystemService(Context.UsbService);
      usbDevice = null;
      IDictionary<string, UsbDevice> deviceList = usbManager.DeviceList;
      string name = "";
      if (deviceList.Count > 0) {
        foreach (var d in deviceList) {
          UsbDevice device = d.Value;
          // A zero ID would act as a wildcard; with both IDs set, the first device matching both
          // is taken.
          if (ProductID > 0 && device.ProductId != ProductID) continue;
          if (VendorID  > 0 && device.VendorId  != VendorID) continue;
          usbDevice = device;
          name = d.Key;
          break;
        }
      }
      // Result stays OK only when a device matched. Otherwise it holds a not-found text and a
      // toast is shown, posted to the UI thread.
      Result = OK;
      if (usbDevice != null) return true;
      Result = CWKLNG.NOWKT("Not found");
      m_Activity.RunOnUiThread (()=>{
				Android.Widget.Toast.MakeText (m_Activity, CWKLNG.NOWKT("No Support USB host API."), Android.Widget.ToastLength.Long).Show (); 
			});
      return false;
    }

    public override bool IsAvailable() { return true;}

    /// <summary>
    /// Finds a public method of this class by exact name, invokes it with mParam (null meaning no
    /// arguments) and returns Result as that method left it. The lock serialises calls on one
    /// instance, so one call's Result is not overwritten by another's before it is returned. An
    /// unknown name, wrong arguments or any thrown exception give null instead.
    /// </summary>
    public override object InvokeFunction(string function, object[] mParam) {
      if (String.IsNullOrEmpty(function)) return null;
      lock (this) {
        try {
          System.Security.Permissions.ReflectionPermission REFLECTION_PERMISSION = new System.Security.Permissions.ReflectionPermission(System.Security.Permissions.PermissionState.Unrestricted);
          Type type = GetType();
          System.Reflection.MethodInfo mi = type.GetMethod(function);
          if (mParam == null) {
            mParam = new object[] {};
          }
          mi.Invoke(this, mParam);
          return Result;
        } catch (Exception) {
          return null;
        }
      }
    }

    /// <summary>
    /// Result stays null when no device was found or permission is missing, and becomes OK only
    /// when both hold; par is never read.
    /// </summary>
    public void HasPermission(object par) {
      Result = null;
      if (usbDevice == null) {
        return;
      }
      UsbManager usbManager = (UsbManager)m_Activity.GetSystemService(Context.UsbService);
      if (usbManager.HasPermission(usbDevice)) {
        Result = OK;
      }
    }

    public void Close() {
    }

    /// <summary>
    /// Reports through Result: -99 without a device, -97 for a null buffer, -96 for a non-positive
    /// length, -91 without permission, and otherwise the value BulkTransfer returns.
    /// </summary>
    public void WriteDataToSerial(byte[] strWrite, int len)  {
      UsbDeviceConnection conn = null;
      if (usbDevice == null) {
        Result = -99;
        return;
      }
      if(strWrite == null)
      {
        Result = -97;
        return;
      }
      if(len <= 0)
      {
        Result = -96;
        return;
      }
      // Preset so that any exception, such as OpenDevice returning null, leaves -5 as the result.
      Result = -5;
      try
      {
        UsbManager usbManager = (UsbManager)m_Activity.GetSystemService(Context.UsbService);
        if (!usbManager.HasPermission(usbDevice)) {
          Result = -91;
          return ;
        }
        // Every write opens its own connection, which finally closes again. It sends to endpoint 0
        // of interface 0 with timeout 0, which Android treats as no limit.
        conn = usbManager.OpenDevice(usbDevice);
        using(UsbInterface usbIf = usbDevice.GetInterface(0)) {
          using(UsbEndpoint usbEpOut = usbIf.GetEndpoint(0)) {
            Result = conn.BulkTransfer(usbEpOut, strWrite, len, 0);
          }
        }
      }
      catch (Exception e)
      {
        // Failures are shown to the user as a toast on the UI thread instead of being rethrown.
        m_Activity.RunOnUiThread (()=>{
					Android.Widget.Toast.MakeText (m_Activity, CWKLNG.NOWKT("WkUSBPrnHandler WriteDataToSerial ") + e.Message, Android.Widget.ToastLength.Long).Show (); 
				});
      }
      finally
      {
        if (conn != null) {
          try {
            conn.Close();
          } catch {}
        }
      }
    }
  }
}
