// Part of the Mono.Android stand-in: the phone's radios and sensors as plain stand-ins.
// Bluetooth: the adapter is on and has no paired devices. USB: no devices attached. NFC: a reader, on;
// a tag held to it (the host's "nfc ID") goes to the activity of its foreground dispatch.
// Location: the position the phone is given (the host's "gps LAT LON") reaches the listeners.
// Telephony: no SIM, in service over the host's network.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Bluetooth
{
	public enum State
	{
		Off = 10,
		TurningOn = 11,
		On = 12,
		TurningOff = 13,
	}

	public enum Bond
	{
		None = 10,
		Bonding = 11,
		Bonded = 12,
	}

	public enum DeviceClass
	{
		Unknown = 0,
	}

	public enum MajorDeviceClass
	{
		Misc = 0,
		Computer = 256,
		Phone = 512,
		Imaging = 1536,
		Uncategorized = 7936,
	}

	public sealed partial class BluetoothAdapter : Java.Lang.Object
	{
		public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";

		static readonly BluetoothAdapter s_Default = new BluetoothAdapter();

		BluetoothAdapter()
		{
		}

		public static BluetoothAdapter DefaultAdapter => s_Default;

		public State State { get; private set; } = State.On;

		public bool IsEnabled => State == State.On;

		public ICollection<BluetoothDevice> BondedDevices { get; } = new List<BluetoothDevice>();

		/// <summary>
		/// The state becomes On at once and no state-change broadcast is sent, unlike Android,
		/// where enabling is asynchronous through TurningOn.
		/// </summary>
		public bool Enable()
		{
			State = State.On;
			return true;
		}

		public bool Disable()
		{
			State = State.Off;
			return true;
		}
	}

	public sealed partial class BluetoothClass : Java.Lang.Object
	{
		public DeviceClass DeviceClass { get; set; }

		public MajorDeviceClass MajorDeviceClass { get; set; }
	}

	public sealed partial class BluetoothDevice : Java.Lang.Object
	{
		public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";
		public const string ActionAclConnected = "android.bluetooth.device.action.ACL_CONNECTED";
		public const string ActionAclDisconnected = "android.bluetooth.device.action.ACL_DISCONNECTED";
		public const string ActionBondStateChanged = "android.bluetooth.device.action.BOND_STATE_CHANGED";

		public BluetoothDevice(string address, string name)
		{
			Address = address;
			Name = name;
		}

		public string Address { get; }

		public string Name { get; }

		public Bond BondState { get; set; } = Bond.None;

		public BluetoothClass BluetoothClass { get; } = new BluetoothClass();

		public ParcelUuid[] Uuids { get; set; }

		public ParcelUuid[] GetUuids() => Uuids;

		/// <summary>
		/// It returns true but never broadcasts the UUID result that Android sends when discovery
		/// ends.
		/// </summary>
		public bool FetchUuidsWithSdp() => true;

		/// <summary>A device that is not there: connecting fails as on a phone without it in range.</summary>
		public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);
	}

	public sealed partial class BluetoothSocket : Java.Lang.Object
	{
		internal BluetoothSocket(BluetoothDevice device)
		{
			RemoteDevice = device;
		}

		public BluetoothDevice RemoteDevice { get; }

		public bool IsConnected { get; private set; }

		public Stream InputStream { get; private set; }

		public Stream OutputStream { get; private set; }

		public void Connect()
		{
			throw new Java.IO.IOException("read failed, socket might closed or timeout");
		}

		public void Close()
		{
			IsConnected = false;
		}
	}
}

namespace Android.Hardware.Usb
{
	public enum UsbAddressing
	{
		Out = 0,
		In = 128,
		NumberMask = 15,
		DirMask = 128,
	}

	public enum UsbAddressingAttributes
	{
		Control = 0,
		Bulk = 2,
	}

	public partial class UsbDevice : Java.Lang.Object, IParcelable
	{
		public int DeviceId { get; set; }
		public string DeviceName { get; set; }
		public int ProductId { get; set; }
		public int VendorId { get; set; }
		public int InterfaceCount => 0;

		public UsbInterface GetInterface(int index) => throw new Java.Lang.IllegalArgumentException("no interface " + index);
	}

	public partial class UsbInterface : Java.Lang.Object
	{
		public int EndpointCount => 0;

		public UsbEndpoint GetEndpoint(int index) => throw new Java.Lang.IllegalArgumentException("no endpoint " + index);
	}

	public partial class UsbEndpoint : Java.Lang.Object
	{
		public int Address { get; set; }
		public UsbAddressing Direction { get; set; }
		public int EndpointNumber { get; set; }
		public UsbAddressing Attributes { get; set; }
		public UsbAddressingAttributes Type { get; set; }
	}

	public partial class UsbDeviceConnection : Java.Lang.Object
	{
		public bool ClaimInterface(UsbInterface intf, bool force) => false;

		public int BulkTransfer(UsbEndpoint endpoint, byte[] buffer, int length, int timeout) => -1;

		public void Close()
		{
		}
	}

	/// <summary>The phone's USB host port: nothing attached.</summary>
	public partial class UsbManager : Java.Lang.Object
	{
		public const string ActionUsbDeviceAttached = "android.hardware.usb.action.USB_DEVICE_ATTACHED";

		public IDictionary<string, UsbDevice> DeviceList { get; } = new Dictionary<string, UsbDevice>();

		public bool HasPermission(UsbDevice device) => false;

		/// <summary>
		/// The pending intent is never sent, so a caller waiting for the grant or denial gets no
		/// answer, as Android would give.
		/// </summary>
		public void RequestPermission(UsbDevice device, PendingIntent pi)
		{
		}

		public UsbDeviceConnection OpenDevice(UsbDevice device) => null;
	}
}

namespace Android.Nfc
{
	/// <summary>The phone's NFC reader, switched on. A tag held to it goes to the activity that enabled foreground dispatch, as a new intent.</summary>
	public sealed partial class NfcAdapter : Java.Lang.Object
	{
		public const string ActionTagDiscovered = "android.nfc.action.TAG_DISCOVERED";
		public const string ExtraTag = "android.nfc.extra.TAG";
		public const string ExtraId = "android.nfc.extra.ID";

		static readonly NfcAdapter s_Adapter = new NfcAdapter();

		Activity m_Activity;
		PendingIntent m_Intent;
		IntentFilter[] m_Filters;

		NfcAdapter()
		{
		}

		/// <summary>The tag in the reader's field: a technology connects to it while it is held.</summary>
		internal static Tag InField { get; private set; }

		public static NfcAdapter GetDefaultAdapter(Context context) => s_Adapter;

		public bool IsEnabled => true;

		/// <summary>
		/// The tech lists are ignored, and only the filters decide whether Hold delivers a tag.
		/// </summary>
		public void EnableForegroundDispatch(Activity activity, PendingIntent intent, IntentFilter[] filters, string[][] techLists)
		{
			m_Activity = activity;
			m_Intent = intent;
			m_Filters = filters;
		}

		/// <summary>A tag held to the phone (on the main thread): the foreground activity gets it while the tag is in the field; false when no activity takes it.</summary>
		public static bool Hold(Tag tag)
		{
			var adapter = s_Adapter;
			var intent = new Intent(ActionTagDiscovered);
			intent.PutExtra(ExtraTag, tag);
			intent.PutExtra(ExtraId, tag.GetId());
			if (adapter.m_Activity == null || adapter.m_Activity.IsFinishing || (adapter.m_Filters != null && !Array.Exists(adapter.m_Filters, f => f.Matches(intent))))
				return false;
			InField = tag;
			try
			{
				// The pending intent names the activity as single top: the activity on top gets it as a new intent.
				adapter.m_Activity.PerformNewIntent(intent.AddFlags(adapter.m_Intent?.Intent?.Flags ?? 0));
			}
			finally
			{
				InField = null;
			}
			return true;
		}
	}

	public sealed partial class Tag : Java.Lang.Object, IParcelable
	{
		readonly byte[] m_Id;
		readonly string[] m_Techs;

		public Tag(byte[] id, string[] techList)
		{
			m_Id = id;
			m_Techs = techList;
		}

		public byte[] GetId() => m_Id;

		public string[] GetTechList() => m_Techs;
	}
}

namespace Android.Nfc.Tech
{
	public enum MifareClassicType
	{
		Unknown = -1,
		Classic = 0,
		Plus = 1,
		Pro = 2,
	}

	public abstract partial class BasicTagTechnology : Java.Lang.Object
	{
		protected BasicTagTechnology(Tag tag)
		{
			Tag = tag;
		}

		public Tag Tag { get; }

		public bool IsConnected { get; private set; }

		/// <summary>Connects to the tag while it is held to the phone; a tag that has left the field is lost.</summary>
		public void Connect()
		{
			if (Tag == null || Tag != Android.Nfc.NfcAdapter.InField)
				throw new Java.IO.IOException("Tag was lost.");
			IsConnected = true;
		}

		public void Close()
		{
			IsConnected = false;
		}
	}

	public sealed partial class MifareClassic : BasicTagTechnology
	{
		public const int SizeMini = 320;
		public const int Size1k = 1024;
		public const int Size2k = 2048;
		public const int Size4k = 4096;

		public static IList<byte> KeyDefault { get; } = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };

		MifareClassic(Tag tag) : base(tag)
		{
		}

		public static MifareClassic Get(Tag tag) => tag == null ? null : new MifareClassic(tag);

		/// <summary>
		/// Type, sizes and counts are fixed here rather than read from the tag, and authentication
		/// and reads always fail.
		/// </summary>
		public MifareClassicType Type => MifareClassicType.Unknown;
		public int Size => 0;
		public int BlockCount => 0;
		public int SectorCount => 0;

		public bool AuthenticateSectorWithKeyA(int sectorIndex, byte[] key) => false;

		public byte[] ReadBlock(int blockIndex) => throw new Java.IO.IOException("Tag was lost.");
	}

	public sealed partial class MifareUltralight : BasicTagTechnology
	{
		MifareUltralight(Tag tag) : base(tag)
		{
		}

		public static MifareUltralight Get(Tag tag) => tag == null ? null : new MifareUltralight(tag);

		public byte[] ReadPages(int pageOffset) => throw new Java.IO.IOException("Tag was lost.");
	}

	public sealed partial class NfcA : BasicTagTechnology
	{
		NfcA(Tag tag) : base(tag)
		{
		}

		public static NfcA Get(Tag tag) => tag == null ? null : new NfcA(tag);

		/// <summary>
		/// It always returns two zero bytes, not the ATQA of the tag.
		/// </summary>
		public byte[] GetAtqa() => new byte[2];
	}

	public sealed partial class NdefFormatable : BasicTagTechnology
	{
		NdefFormatable(Tag tag) : base(tag)
		{
		}

		public static NdefFormatable Get(Tag tag) => tag == null ? null : new NdefFormatable(tag);
	}

	public sealed partial class IsoDep : BasicTagTechnology
	{
		IsoDep(Tag tag) : base(tag)
		{
		}

		public static IsoDep Get(Tag tag) => tag == null ? null : new IsoDep(tag);
	}
}

namespace Android.Locations
{
	public enum Availability
	{
		OutOfService = 0,
		TemporarilyUnavailable = 1,
		Available = 2,
	}

	public enum Accuracy
	{
		NoRequirement = 0,
		Fine = 1,
		Coarse = 2,
	}

	public enum Power
	{
		NoRequirement = 0,
		Low = 1,
		Medium = 2,
		High = 3,
	}

	public partial interface ILocationListener
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, Availability status, Bundle extras);
	}

	public partial class Criteria : Java.Lang.Object
	{
		public Accuracy Accuracy { get; set; }
		public Power PowerRequirement { get; set; }
	}

	public partial class Location : Java.Lang.Object
	{
		public Location(string provider)
		{
			Provider = provider;
		}

		public Location(Location l)
		{
			Provider = l.Provider;
			Latitude = l.Latitude;
			Longitude = l.Longitude;
			Altitude = l.Altitude;
			Accuracy = l.Accuracy;
			Speed = l.Speed;
			Bearing = l.Bearing;
			Time = l.Time;
		}

		public string Provider { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public double Altitude { get; set; }
		public float Accuracy { get; set; }
		public float Speed { get; set; }
		public float Bearing { get; set; }
		public long Time { get; set; }
		/// <summary>
		/// Both are always true, whereas Android reports whether the value was set.
		/// </summary>
		public bool HasSpeed => true;
		public bool HasAccuracy => true;

		public void Reset()
		{
			Latitude = Longitude = Altitude = 0;
			Accuracy = Speed = Bearing = 0;
			Time = 0;
		}

		/// <summary>Distance on the WGS84 sphere approximation (haversine), in metres.</summary>
		public static void DistanceBetween(double startLatitude, double startLongitude, double endLatitude, double endLongitude, float[] results)
		{
			const double R = 6371008.8;
			double dLat = (endLatitude - startLatitude) * System.Math.PI / 180;
			double dLon = (endLongitude - startLongitude) * System.Math.PI / 180;
			double a = System.Math.Sin(dLat / 2) * System.Math.Sin(dLat / 2) +
				System.Math.Cos(startLatitude * System.Math.PI / 180) * System.Math.Cos(endLatitude * System.Math.PI / 180) * System.Math.Sin(dLon / 2) * System.Math.Sin(dLon / 2);
			results[0] = (float)(R * 2 * System.Math.Atan2(System.Math.Sqrt(a), System.Math.Sqrt(1 - a)));
		}
	}

	/// <summary>The phone's location: the "gps" provider reports what SetLocation gives it (the host's gps command).</summary>
	public partial class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		public const string NetworkProvider = "network";
		public const string ProvidersChangedAction = "android.location.PROVIDERS_CHANGED";

		internal static readonly LocationManager Instance = new LocationManager();

		readonly List<ILocationListener> m_Listeners = new List<ILocationListener>();
		Location m_Last;

		public string GetBestProvider(Criteria criteria, bool enabledOnly) => GpsProvider;

		public bool IsProviderEnabled(string provider) => provider == GpsProvider;

		public Location GetLastKnownLocation(string provider) => m_Last;

		/// <summary>
		/// The provider, minTime and minDistance are ignored, and updates arrive on the main looper
		/// rather than on the caller's looper as in Android.
		/// </summary>
		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
		{
			lock (m_Listeners)
				if (!m_Listeners.Contains(listener))
					m_Listeners.Add(listener);
		}

		public void RemoveUpdates(ILocationListener listener)
		{
			lock (m_Listeners)
				m_Listeners.Remove(listener);
		}

		/// <summary>The phone's GPS fix: kept as the last location and sent to the listeners on the main loop.</summary>
		public static void SetLocation(double latitude, double longitude, float speed = 0)
		{
			var loc = new Location(GpsProvider)
			{
				Latitude = latitude,
				Longitude = longitude,
				Speed = speed,
				Accuracy = 5,
				Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
			};
			Instance.m_Last = loc;
			List<ILocationListener> listeners;
			lock (Instance.m_Listeners)
				listeners = new List<ILocationListener>(Instance.m_Listeners);
			foreach (var l in listeners)
				new Handler(Looper.MainLooper).Post(() => l.OnLocationChanged(loc));
		}
	}

	public partial class Address : Java.Lang.Object
	{
		public Address(Java.Util.Locale locale)
		{
			Locale = locale;
		}

		public Java.Util.Locale Locale { get; }
		public virtual string AdminArea { get; set; }
		public virtual string CountryCode { get; set; }
		public virtual string CountryName { get; set; }
		public virtual string FeatureName { get; set; }
		public virtual bool HasLatitude => true;
		public virtual bool HasLongitude => true;
		public virtual double Latitude { get; set; }
		public virtual double Longitude { get; set; }
		public virtual string Locality { get; set; }
		public virtual string Phone { get; set; }
		public virtual string PostalCode { get; set; }
		public virtual string Premises { get; set; }
		public virtual string SubAdminArea { get; set; }
		public virtual string SubLocality { get; set; }
		public virtual string SubThoroughfare { get; set; }
		public virtual string Thoroughfare { get; set; }
		public virtual string Url { get; set; }
	}

	/// <summary>No geocoding service on the stand-in phone: no addresses are found.</summary>
	public sealed partial class Geocoder : Java.Lang.Object
	{
		public Geocoder(Context context)
		{
		}

		public Geocoder(Context context, Java.Util.Locale locale)
		{
		}

		public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults) => new List<Address>();
	}
}

namespace Android.Telephony
{
	public enum CallState
	{
		Idle = 0,
		Ringing = 1,
		Offhook = 2,
	}

	public enum DataActivity
	{
		None = 0,
		In = 1,
		Out = 2,
		InOut = 3,
		Dormant = 4,
	}

	public enum DataConnectionStatus
	{
		Disconnected = 0,
		Connecting = 1,
		Connected = 2,
		Suspended = 3,
	}

	public enum NetworkType
	{
		Unknown = 0,
		Gprs = 1,
		Edge = 2,
		Umts = 3,
		Hsdpa = 8,
		Lte = 13,
	}

	public enum PhoneType
	{
		None = 0,
		Gsm = 1,
		Cdma = 2,
		Sip = 3,
	}

	public enum SimState
	{
		Unknown = 0,
		Absent = 1,
		PinRequired = 2,
		PukRequired = 3,
		NetworkLocked = 4,
		Ready = 5,
	}

	[Flags]
	public enum PhoneStateListenerFlags
	{
		None = 0,
		ServiceState = 1,
		SignalStrength = 2,
		DataConnectionState = 64,
		DataActivity = 128,
		SignalStrengths = 256,
	}

	public partial class SignalStrength : Java.Lang.Object
	{
		public bool IsGsm => true;
		public int GsmSignalStrength { get; set; } = 99;
		public int CdmaDbm { get; set; } = -120;
	}

	public partial class PhoneStateListener : Java.Lang.Object
	{
		public virtual void OnSignalStrengthsChanged(SignalStrength signalStrength)
		{
		}

		public virtual void OnDataConnectionStateChanged(DataConnectionStatus state)
		{
		}

		public virtual void OnDataConnectionStateChanged(DataConnectionStatus state, NetworkType networkType)
		{
		}
	}

	/// <summary>A phone without SIM card.</summary>
	public partial class TelephonyManager : Java.Lang.Object
	{
		/// <summary>
		/// The listener is never called, not even with the current state that Android reports right
		/// after registration.
		/// </summary>
		public void Listen(PhoneStateListener listener, PhoneStateListenerFlags events)
		{
		}

		public CallState CallState => CallState.Idle;
		public DataActivity DataActivity => DataActivity.None;
		public DataConnectionStatus DataState => DataConnectionStatus.Disconnected;
		public string DeviceId => null;
		public string DeviceSoftwareVersion => null;
		public bool HasIccCard => false;
		public bool IsNetworkRoaming => false;
		public string Line1Number => null;
		public string NetworkCountryIso => "";
		public string NetworkOperator => "";
		public string NetworkOperatorName => "";
		public NetworkType NetworkType => NetworkType.Unknown;
		public PhoneType PhoneType => PhoneType.None;
		public string SimCountryIso => "";
		public string SimOperator => "";
		public string SimOperatorName => "";
		public string SimSerialNumber => null;
		public SimState SimState => SimState.Absent;
		public string SubscriberId => null;
		public string VoiceMailAlphaTag => null;
		public string VoiceMailNumber => null;
	}
}
