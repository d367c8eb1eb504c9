/*
 * Wraps an Android Bluetooth device as a snapshot of its address, name, bond state and class,
 * together with the broadcast action that reported it, and manages one RFCOMM socket to it.
 * GetWkBluetoothDevice fills the snapshot. Open connects the socket to the first advertised
 * service UUID, the stream getters expose that socket, and Close releases it. Ping and GetUUIDs
 * ask the device for its services through SDP.
 */
using System;
using System.IO;

using Android.Bluetooth;

using JalreRio;

using JUtil = Java.Util;
using JIo   = Java.IO;

namespace WkAndroidComponents {
  public class WkBluetoothDevice : Interfaces.IWkBluetoothDevice, IWkExternalDevice, IWkIsPingable {
    public string  Address        { get; private set;}
    public Interfaces.IWkBluetoothClass BluetoothClass { get; private set;}
    public int     BondState      { get; private set;}
    public int     State          { get; private set;}
    public string  Name           { get; private set; }

    // Bluetoothdevice:
    public object  aBluetoothDevice { get; private set; } 

    // Action: (Identify via intent) (BluetoothDevice as parameter)
    public int UNKNOWN                 { get { return 0; } }
    public int FOUND                   { get { return 1; } }
    public int ACL_CONNECTED           { get { return 2; } }
    public int ACL_DISCONNECT_REQUESTED{ get { return 3; } }
    public int BOND_STATE_CHANGED      { get { return 4; } }
    public int ACL_DISCONNECTED        { get { return 5; } }

    /// <summary>
    /// Matches the short action name produced by Action; "FOUND" and "ACL_CONNECTED" are the last
    /// segment of the Android broadcast actions. A bond state change maps to BOND_STATE_CHANGED.
    /// </summary>
    public int ActionId {
      // Compares Action against each name in turn and returns the code of the first match. An
      // action not listed gives UNKNOWN, which is 0.
      get {
        string action = Action;
        if (action == CWKLNG.NOWKT("FOUND")) return FOUND;
        if (action == CWKLNG.NOWKT("ACL_CONNECTED")) return ACL_CONNECTED;
        if (action == CWKLNG.NOWKT("ACL_DISCONNECT_REQUESTED")) return ACL_DISCONNECT_REQUESTED;
        if (action == CWKLNG.NOWKT("BOND_STATE_CHANGED")) return BOND_STATE_CHANGED;
        if (action == CWKLNG.NOWKT("ACL_DISCONNECTED")) return ACL_DISCONNECTED;
        return UNKNOWN;
      }
    }

    private string m_action;
    public  string Action {
      get {
        string action = m_action;
        if (String.IsNullOrEmpty(action)) return "";
        // Keeps the text after the last dot. For example,
        // "android.bluetooth.device.action.ACL_CONNECTED" has its last dot at index 31, so the
        // result starts at index 32 and reads "ACL_CONNECTED". An action without a dot is returned
        // whole.
        int i = action.LastIndexOf('.');
        if (i < 0) return action;
        return StringUtils.Substring(action, i + 1);
      }
    }

    public BluetoothSocket bluetoothSocket = null;

    /// <summary>
    /// Copies the device's values at call time, so later changes on the device are not reflected.
    /// The device must not be null, since it is dereferenced without a check.
    /// </summary>
    public static Interfaces.IWkBluetoothDevice GetWkBluetoothDevice(BluetoothDevice device, string action) {
      WkBluetoothDevice wbd = new WkBluetoothDevice();
      wbd.aBluetoothDevice = device;
      wbd.Address = device.Address;
      wbd.BondState = (int)device.BondState;
      wbd.BluetoothClass = WkBluetoothClass.Create(device.BluetoothClass);
      wbd.Name = device.Name;
      wbd.m_action = action;
      return wbd;
    }

    /// <summary>
    /// Errors while closing are swallowed, and clearing the field lets the next Open create a fresh
    /// socket.
    /// </summary>
    public void Close() {
      if (bluetoothSocket != null) {
        try {
          bluetoothSocket.Close();
        } catch {}
        bluetoothSocket = null;
      }
    }

		public bool Ping() {
			// Any failure, including a missing or wrongly typed device, yields false instead of an
			// exception. FetchUuidsWithSdp only reports whether the lookup was started.
			try {
        BluetoothDevice m_Device = (BluetoothDevice)aBluetoothDevice;
        return m_Device.FetchUuidsWithSdp();
			} catch {
        return false;
			}

		}

    public string[] GetUUIDs() {
      BluetoothDevice m_Device = (BluetoothDevice)aBluetoothDevice;
      // FetchUuidsWithSdp only starts an asynchronous lookup, so GetUuids returns whatever UUIDs
      // are cached at this moment, possibly from an earlier lookup. Null means none are cached.
      m_Device.FetchUuidsWithSdp();
      var uuids = m_Device.GetUuids();
      if (uuids == null) {
        return null;
      }
      if (uuids.Length == 0) return new string[0];

      int length = uuids.Length;
      var uuidStrings = new string[length];
			for (int i = 0; i < length; i++) {
        var uuid = uuids[i].Uuid;
        uuidStrings[i] = uuid.ToString();
      }
      return uuidStrings;
    }

		public void Open() {
      // An already connected socket is reused; otherwise any stale socket is closed first.
      if (bluetoothSocket != null && bluetoothSocket.IsConnected) return;

      Close();
      BluetoothDevice m_Device = (BluetoothDevice)aBluetoothDevice;
      m_Device.FetchUuidsWithSdp();
      var uuids = m_Device.GetUuids();
      // Only the first advertised UUID is used for the RFCOMM connection.
      var uuid = uuids[0].Uuid;

      // Three fixed 2000 ms pauses around socket creation and connect make every fresh Open take
      // at least 6 seconds, and Connect itself blocks the calling thread.
      WkUtil.Sleep(2000);
			bluetoothSocket = m_Device.CreateRfcommSocketToServiceRecord(uuid);
      WkUtil.Sleep(2000);
			bluetoothSocket.Connect();
      WkUtil.Sleep(2000);
    }

    /// <summary>
    /// Returns null before Open or after Close; the same holds for GetInputStream.
    /// </summary>
    public Stream GetOutputStream() {
      if (bluetoothSocket == null) return null;
      return bluetoothSocket.OutputStream;
    }

    public Stream GetInputStream() {
      if (bluetoothSocket == null) return null; ;
      return bluetoothSocket.InputStream;
    }

  }

}
