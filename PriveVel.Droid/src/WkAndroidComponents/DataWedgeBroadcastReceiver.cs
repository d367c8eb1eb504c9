using System;
using Android.Content;
using Android.Util;
using CommonUtilities;
using Java.Interop;
using JalreRio;


namespace WkAndroidComponents
{
	/// <summary>
	/// Receives DataWedge API results (version, profile list, active profile) and scan broadcasts
	/// on activity_intent_filter_action.
	/// </summary>
	[BroadcastReceiver]
	public 	class DataWedgeBroadcastReceiver : BroadcastReceiver
	{
		//############################ Receiver für Activity

		public static readonly string activity_intent_filter_action = CWKLNG.NOWKT("com.valralix.ACTION");

		//The DataWedge intent extra key for barcode source
		public static readonly string datawedge_intent_key_source = CWKLNG.NOWKT("com.symbol.datawedge.source");
		//The DataWedge intent extra key for barcode label type
		public static readonly string datawedge_intent_key_label_type = CWKLNG.NOWKT("com.symbol.datawedge.label_type");
		//The DataWedge intent extra key for barcode string data
		public static readonly string datawedge_intent_key_data = CWKLNG.NOWKT("com.symbol.datawedge.data_string");

		public static readonly string ACTION = CWKLNG.NOWKT("com.symbol.datawedge.api.ACTION");
		public static readonly string SWITCH_TO_PROFILE = CWKLNG.NOWKT("com.symbol.datawedge.api.SWITCH_TO_PROFILE");
		

		/// <summary>
		/// Legacy action names, used for DataWedge versions below 6.3.
		/// </summary>
		public static readonly string DWAPI_ACTION_SWITCHTOPROFILE = CWKLNG.NOWKT("com.motorolasolutions.emdk.datawedge.api.ACTION_SWITCHTOPROFILE");
		public static readonly string DWAPI_EXTRA_PROFILENAME = CWKLNG.NOWKT("com.motorolasolutions.emdk.datawedge.api.EXTRA_PROFILENAME");

		public static readonly string GET_ACTIVE_PROFILE = CWKLNG.NOWKT("com.symbol.datawedge.api.GET_ACTIVE_PROFILE");
		public static readonly string RESULT_ACTION = CWKLNG.NOWKT("com.symbol.datawedge.api.RESULT_ACTION");
		public static readonly string DWAPI_EXTRA_PARAMETER = CWKLNG.NOWKT("com.motorolasolutions.emdk.datawedge.api.EXTRA_PARAMETER");
		public static readonly string DWAPI_ACTION_SCANNERINPUTPLUGIN = CWKLNG.NOWKT("com.motorolasolutions.emdk.datawedge.api.ACTION_SCANNERINPUTPLUGIN");
		/// <summary>
		/// Liste der möglichen Ergebnisse auf dem GET_ACTIVE_PROFILE Intent
		/// </summary>
		public static readonly string RESULT_GET_ACTIVE_PROFILE = CWKLNG.NOWKT("com.symbol.datawedge.api.RESULT_GET_ACTIVE_PROFILE");

		/// <summary>
		/// Liefert eine Liste mit Profilnamen, die in DataWedge definiert wurden.
		/// </summary>
		public static readonly string GET_PROFILES_LIST = CWKLNG.NOWKT("com.symbol.datawedge.api.GET_PROFILES_LIST");
		/// <summary>
		/// Die Liste der Profilnamen als RESULT_GET_PROFILES_LIST im Intent extra key data
		/// </summary>
		public static readonly string RESULT_GET_PROFILES_LIST = CWKLNG.NOWKT("com.symbol.datawedge.api.RESULT_GET_PROFILES_LIST");
		// verfügbare Versionen
		/// <summary>
		/// Version des installierten Datawedge
		/// </summary>
		public static readonly string GET_VERSION_INFO = CWKLNG.NOWKT("com.symbol.datawedge.api.GET_VERSION_INFO");

		/// <summary>
		/// Die Versions als RESULT_GET_VERSION_INFO im Intent extra key data
		/// </summary>
		public static readonly string RESULT_GET_VERSION_INFO = CWKLNG.NOWKT("com.symbol.datawedge.api.RESULT_GET_VERSION_INFO");

		/// <summary>
		/// Der Name des Standard Profils
		/// </summary>
		public static	string DefaultProfile = CWKLNG.NOWKT("Valralix");
		private static	string m_RequiredProfile = "";
		private static  string m_ActiveProfile = "";
		private static  string m_SimulScanVersion = CWKLNG.NOWKT("Not supported");
		private static  string[] m_ScannerFirmware = new string[]{""};

		private static string m_DWVersion = "";
		private static string m_BarcodeVersion = "";
		private static string m_DecoderVersion = "";

		/// <summary>
		/// Stays 0.0.0 until a version reply arrives, so SwitchToProfile uses the legacy API until
		/// then.
		/// </summary>
		private static System.Version aVersionsInfoReceived = System.Version.Parse(CWKLNG.NOWKT("0.0.0"));
		/// <summary>
		/// Starts true so that a profile switch is attempted before any profile list has arrived.
		/// </summary>
		private static bool bValralixInList = true;

		public static System.Version DataWedgeVersion
		{
			get { return aVersionsInfoReceived;}
		}


		public static string RequiredDataWedgeProfile
		{
			get { return m_RequiredProfile; }
			set	{ m_RequiredProfile = value; }
		}

		public DataWedgeBroadcastReceiver()
		{
		}

		public override void OnReceive(Context context, Intent intent)
		{
			string receiveAction = intent.Action;
			if( intent.HasExtra(RESULT_GET_VERSION_INFO) )
			{
				Android.OS.Bundle bdlVersionInfo = intent.GetBundleExtra(RESULT_GET_VERSION_INFO);
				m_DWVersion = bdlVersionInfo.GetString("DATAWEDGE");
				m_BarcodeVersion = bdlVersionInfo.GetString("BARCODE_SCANNING");
				m_DecoderVersion = bdlVersionInfo.GetString("DECODER_LIBRARY");
				if (bdlVersionInfo.ContainsKey("SCANNER_FIRMWARE"))
					m_ScannerFirmware = bdlVersionInfo.GetStringArray("SCANNER_FIRMWARE");
				else
					m_ScannerFirmware = new string[0];

				if (bdlVersionInfo.ContainsKey("SIMULSCAN"))
					m_SimulScanVersion = bdlVersionInfo.GetString("SIMULSCAN");
				else
					m_SimulScanVersion = "Not supported";

				// Version.Parse throws on a missing or non-numeric DataWedge version string.
				aVersionsInfoReceived = System.Version.Parse(m_DWVersion);

				try { WkEnvironment.Instance.Logger.log("DATAWEDGE: " + m_DWVersion + "  BARCODE_SCANNING: " + m_BarcodeVersion + "  DECODER_LIBRARY: " + m_DecoderVersion + "  SIMULSCAN: " + m_SimulScanVersion + "  SCANNER_FIRMWARE: " + JalreRio.WkUtil.ToString(m_ScannerFirmware, ';')); } catch { }


			}


			// Only a list that lacks the required profile blocks later switching, see the active
			// profile branch below.
			if (intent.HasExtra(RESULT_GET_PROFILES_LIST))
			{
				// Abfrage enthält die Antwort, d.h. die im WEDGE definierten Profile
				bValralixInList = false;

				Android.OS.Bundle bundle = intent.Extras;
                String[] strAvailableProfiles = bundle.GetStringArray(RESULT_GET_PROFILES_LIST);
                foreach (String item in strAvailableProfiles)
                {
					if (item == m_RequiredProfile)
					{
						bValralixInList = true;
						break;
					}
				}
            }


			//If necessary, Switch To And Enable The Required Profile
			if(intent.HasExtra(RESULT_GET_ACTIVE_PROFILE) && !string.IsNullOrEmpty(m_RequiredProfile))
			{
				m_ActiveProfile = intent.Extras.GetString(RESULT_GET_ACTIVE_PROFILE);
				// When they differ, the receiver asks again for the active profile after
				// switching, so this branch repeats until the profile matches or turns out to be
				// missing.
				if (m_ActiveProfile!= m_RequiredProfile)
				{
					if (!bValralixInList)
					{
						// Marks the required profile as absent so GetActiveProfile can report it
						// and no further switch is sent.
						m_ActiveProfile = CWKLNG.NOWKT("NotExist");
						return;
					}
					//Broadcast to request the list of profiles
					CAndroidUtils.BroadcastIntent(ACTION, GET_PROFILES_LIST, "");
					//Brodcast to switch profile to required profile
					SwitchToProfile(m_RequiredProfile);
					//Broadcast to request the active profile
					CAndroidUtils.BroadcastIntent(ACTION, GET_ACTIVE_PROFILE, "");
				}
			}

			if (receiveAction.Equals(activity_intent_filter_action))
			{
				try
				{
					string decodedSource = intent.GetStringExtra(datawedge_intent_key_source);
					string decodedData = intent.GetStringExtra(datawedge_intent_key_data);
					string decodedLabelType = intent.GetStringExtra(datawedge_intent_key_label_type);
					IWkScanResult result = new WkScanResult(decodedSource, decodedData, decodedLabelType);
					WkScheduler<IWkScanResult>.Instance.ScheduleData(result);

					return;
				}
				catch (Exception exc)
				{
					throw new JalreRio.WkException(CWKLNG.NOWKT("DataWedgeBroadcastReceiver: "+exc.Message));
				}
			}
		}

		public class WkScanResult : IWkScanResult 
		{
			public string Barcode { get; private set; }
			public string DecodedSource { get; private set; }
			public string DecodedData { get; private set; }
			public string DecodedLabelType { get; private set; }
			public int ScannerType => WkScannerTypes.UNDEFINED;
			public int RequestCode => -1;

			private static readonly System.Text.RegularExpressions.Regex AIMPattern = new System.Text.RegularExpressions.Regex(CWKLNG.NOWKT("[A-IK-PR-TXZ]"));
			public char Symbol { get; private set; }
			public char Modifier { get; private set; }
			public bool IsAIM  { get; private set; }

			public void SetResult(string strBarcode, string strDecodedData, string strDecodedLabelType)
			{
				Barcode = strBarcode;
				DecodedData = strDecodedData;
				DecodedLabelType = strDecodedLabelType;
			}

			public WkScanResult(string decodedSource, string decodedData, string decodedLabelType)
			{
				DecodedSource = decodedSource;
				DecodedData = decodedData;
				DecodedLabelType = decodedLabelType;
				// AIM data starts with "]", a symbology letter and a modifier; those three
				// characters are dropped, e.g. "]C0ABC" gives Symbol 'C' and Barcode "ABC".
				IsAIM = !string.IsNullOrEmpty(JalreRio.BarcodeSymbology.GetFromAimBarcode(decodedData)?.AimID); 
				if (IsAIM)
				{
					Symbol = decodedData[1];
					Barcode = decodedData.Remove(0, 3);
				}
				else
				{
					Barcode = decodedData;
				}
			}

		}


		public static void DisablePlugin()
		{
			CAndroidUtils.BroadcastIntent(DWAPI_ACTION_SCANNERINPUTPLUGIN, DWAPI_EXTRA_PARAMETER, CWKLNG.NOWKT("DISABLE_PLUGIN"));
		}

		public static void EnablePlugin()
		{
			CAndroidUtils.BroadcastIntent(DWAPI_ACTION_SCANNERINPUTPLUGIN, DWAPI_EXTRA_PARAMETER, CWKLNG.NOWKT("ENABLE_PLUGIN"));
		}


		/// <summary>
		/// Switch to a specific profile
		/// </summary>
		/// <param name="strProfileName"></param>
		public static void SwitchToProfile(string strProfileName)
		{
			if (m_ActiveProfile != strProfileName)
			{
				// This marker stays until a RESULT_GET_ACTIVE_PROFILE reply overwrites it.
				m_ActiveProfile= CWKLNG.NOWKT("SwitchInProcess");
			}
			// DataWedge 6.3 and later take SWITCH_TO_PROFILE; older versions need the legacy
			// action.
			if (DataWedgeVersion.Major>6 || ((DataWedgeVersion.Major==6) && (DataWedgeVersion.Minor >= 3)))
			{
				CAndroidUtils.BroadcastIntent(ACTION, SWITCH_TO_PROFILE, strProfileName);
			}
			else
			{
				CAndroidUtils.BroadcastIntent(DWAPI_ACTION_SWITCHTOPROFILE, DWAPI_EXTRA_PROFILENAME, strProfileName);

			}
		}

		/// <summary>
		/// Switch to Profile which defined in m_RequiredProfile
		/// </summary>
		public static void SwitchToRequiredProfile()
		{
			SwitchToProfile(m_RequiredProfile);
		}
		/// <summary>
		/// Set the Required profile name m_RequiredProfile which must be switch/enable when DataWedge start Data reading
		/// Broadcast GET_ACTIVE_PROFILE to broadcast receiver to get activity profile, if none or different profiles then switch to the required profile
		/// </summary>
		/// <param name="strRequiredProfile"></param>
		public static void SetRequiredProfile(string strRequiredProfile)
		{
			m_RequiredProfile = strRequiredProfile;
			// The reply in OnReceive starts the switch check against the new required profile.
			CAndroidUtils.BroadcastIntent(ACTION, GET_ACTIVE_PROFILE, "");

		}



		/// <summary>
		/// Get the software version of DataWedge, barcode scanning component and decoder library
		/// </summary>
		public static void GetVersionInfo()
		{
			CAndroidUtils.BroadcastIntent(ACTION, GET_VERSION_INFO, "");
		}

		public static string GetActiveProfile()
		{
			return m_ActiveProfile;
		}


		public static bool IsMotorolaDataWedgeAvailable()
		{
			return AndroidOsAdapter.Instance.IsPackageAvailable(Interfaces.WkExtAppUri.SymbolDataWedge) ||
					AndroidOsAdapter.Instance.IsPackageAvailable(Interfaces.WkExtAppUri.MotorolaDataWedge) ||
					AndroidOsAdapter.Instance.IsPackageAvailable(Interfaces.WkExtAppUri.ZebraDataWedge);
		}
	}
}
