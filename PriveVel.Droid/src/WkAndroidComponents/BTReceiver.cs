/*
 * Receives Bluetooth device broadcasts as a single lazily created instance. It wraps the intent's
 * device and action in a WkBluetoothDevice and passes it to the one registered listener as the
 * event sender.
 */
using System;
using Android.Content;
using Android.Bluetooth;
using PriveVel.Droid;

using JalreRio;


namespace WkAndroidComponents {

  public class BTReceiver : BroadcastReceiver, Interfaces.IWkBTConnection {

    private EventHandler m_Evh = null;

    private static readonly Lazy<BTReceiver> lazyInstance = new Lazy<BTReceiver>(() => { return new BTReceiver(); });
    public  static BTReceiver Instance { get { return lazyInstance.Value; } }


    /// <summary>
    /// Replaces any earlier listener, because only one handler is held at a time.
    /// </summary>
    public void RegisterListener(EventHandler evh) {
      m_Evh = evh;
    }
    public void UnRegisterListener() {
      m_Evh = null;
    }

    public override void OnReceive(Context context, Intent intent) {
      string action = intent.Action;
      BluetoothDevice device   = (BluetoothDevice) intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
      // The wrapper is built even when no listener is registered.
      Interfaces.IWkBluetoothDevice dev = WkBluetoothDevice.GetWkBluetoothDevice(device, action);
      if (m_Evh == null) return;
      m_Evh(dev, EventArgs.Empty);
    }


  }
}
