/*
 * Static helpers around the phone's default Bluetooth adapter: opening the system Bluetooth
 * settings, switching the adapter on or off, listing bonded devices as wrapped objects and getting
 * an output stream to one of them. The GetOutputStream overloads chain together. The name-only
 * form loads the bonded list, the name-and-list form picks the matching wrapper, and the device
 * form opens that wrapper's RFCOMM socket and returns its stream. The class has no fields, and
 * each adapter-reading member fetches DefaultAdapter anew.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Android;
using Android.Bluetooth;
using Android.App;

using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.Hardware.Usb;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;





using PriveVel.Droid;
using JalreRio;

namespace WkAndroidComponents {
  public class CAndroidBT {


		/// <summary>
		/// Targets the settings app's Bluetooth screen by explicit component, and NewTask starts it
		/// in a task of its own.
		/// </summary>
		public static void StartBTconfig() {
			Intent intent = new Intent("android.intent.action.MAIN",null);  
			intent.AddCategory("android.intent.category.LAUNCHER");  
			ComponentName cn = new ComponentName(CWKLNG.NOWKT("com.android.settings"), CWKLNG.NOWKT("com.android.settings.bluetooth.BluetoothSettings"));  
			intent.SetComponent(cn);  
			intent.SetFlags(ActivityFlags.NewTask);  
			WkActivity.Instance.StartActivity(intent);  
		}

    public static void EnableBT() {
      BluetoothAdapter btAdapter = BluetoothAdapter.DefaultAdapter;
      // Asks the user through the system dialog; the answer arrives in the activity result under
      // REQUEST_CODE_ENABLE_BT.
      if (!btAdapter.IsEnabled) {
        Intent enableBluetooth = new Intent(BluetoothAdapter.ActionRequestEnable);
        WkActivity.Instance.StartActivityForResult(enableBluetooth, AndroidOsAdapter.REQUEST_CODE_ENABLE_BT);
      }
    }

    /// <summary>
    /// Switches the adapter without asking the user, and Java exceptions are logged, not rethrown.
    /// A request that matches the current state does nothing: bEnable true with the adapter already
    /// on skips both branches.
    /// </summary>
    public static void EnableBT(bool bEnable) {
      try {
        BluetoothAdapter btAdapter = BluetoothAdapter.DefaultAdapter;
        // The non-short-circuit operator is harmless here since both operands are plain bools.
        if (!btAdapter.IsEnabled & bEnable) {
          btAdapter.Enable();
          return;
        }
        if (btAdapter.IsEnabled & !bEnable) {
          btAdapter.Disable();
        }
      } catch (Java.Lang.Exception e) {
        WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("Error EnableBT ") + bEnable.ToString() + CWKLNG.BL + e.Message);
      }
    }

    /// <summary>
    /// Read live on each access, so it reflects changes made outside this class.
    /// </summary>
    public static bool IsEnabled {
      get {
        BluetoothAdapter btAdapter = BluetoothAdapter.DefaultAdapter;
        return btAdapter.IsEnabled;
      }
    }

    /// <summary>
    /// Never returns null; with no bonded devices the list is empty.
    /// </summary>
    public static ICollection<IWkExternalDevice> PairedDevices() {
      BluetoothAdapter btAdapter = BluetoothAdapter.DefaultAdapter;
      ICollection<BluetoothDevice> devices = btAdapter.BondedDevices;
      List<IWkExternalDevice> data = new List<IWkExternalDevice>();
      if (devices != null && devices.Count > 0) {
        foreach (var d in devices) {
          // An empty action gives ActionId UNKNOWN for paired devices.
          var wbd = WkBluetoothDevice.GetWkBluetoothDevice(d, "");
          data.Add(wbd);
        }
      }
      return data;
    }

    /// <summary>
    /// Each list element is cast to IWkBluetoothDevice by the foreach, so the list must hold only
    /// Bluetooth wrappers.
    /// </summary>
    public static Stream GetOutputStream(string name, ICollection<IWkExternalDevice> deviceList) {
      if (String.IsNullOrEmpty(name) || deviceList == null || deviceList.Count == 0) {
        return null;
      }

      // The first device with a matching name wins; duplicate names after it are ignored.
      foreach(Interfaces.IWkBluetoothDevice dev in deviceList){
        if (dev.Name == name) {
          return GetOutputStream(dev);
        }
      }
      return null;
    }

    /// <summary>
    /// The bonded list is rebuilt on every call, so wrappers and their sockets are not reused
    /// between calls.
    /// </summary>
    public static Stream GetOutputStream(string name) {
      if (String.IsNullOrEmpty(name)) return null;
      ICollection<IWkExternalDevice> deviceList = CAndroidBT.PairedDevices();
      return GetOutputStream(name, deviceList);
    }

    public static Stream GetOutputStream(IWkExternalDevice dev) {
      Stream returnValue = null;
      // Non-Bluetooth devices yield null. A failed connect is retried once after 500 ms, and a
      // second failure propagates to the caller.
      if (dev is WkBluetoothDevice) {
        try {
          ((WkBluetoothDevice)dev).Open();
        } catch {
          JalreRio.WkUtil.Sleep(500);
          ((WkBluetoothDevice)dev).Open();
        }
        // Returns the stream of the socket that Open left connected on the wrapper.
        returnValue = ((WkBluetoothDevice)dev).GetOutputStream();
      }
      return returnValue;
    }

		/// <summary>
		/// Gives the adapter state enum as its raw int, so callers compare numbers instead of
		/// Android types.
		/// </summary>
		public static int BTAdapterState() {
			BluetoothAdapter btAdapter = BluetoothAdapter.DefaultAdapter;
      return (int)btAdapter.State;
		}

  }

}
