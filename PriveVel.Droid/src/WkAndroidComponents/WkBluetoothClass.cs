/*
 * Copies the device class and major device class of an Android BluetoothClass into plain ints
 * once, at creation, so later reads never touch the Android object.
 */
using JalreRio;



using Android.Bluetooth;


using PriveVel.Droid;

namespace WkAndroidComponents {
  public class WkBluetoothClass : Interfaces.IWkBluetoothClass {
    public int DeviceClass     { get; private set; }
    public int MajorDeviceClass { get; private set; }

    public static WkBluetoothClass Create(BluetoothClass btc) {
      WkBluetoothClass wbc = new WkBluetoothClass();
      wbc.DeviceClass      = (int)btc.DeviceClass;
      wbc.MajorDeviceClass = (int)btc.MajorDeviceClass;
      return wbc;


    }

  }
}
