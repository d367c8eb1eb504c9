/*
 * Maps integer permission-group codes to Android permission name strings. Representative gives one
 * name per group and Permissions gives the full list. For every defined group the representative
 * equals the first entry of that list, so the two switches must be edited together. Codes outside
 * 1 to 9, including UNDEFINED, yield an empty string or an empty array rather than an error. The
 * name strings are private, so callers see them only through these two methods.
 */
namespace Interfaces
{
    using JalreRio;

    public class WkPermissionGroups
    {
        /// <summary>
        /// Group codes are consecutive integers from 0 to 9, not bit flags, so each call takes
        /// exactly one group. Combining codes with | gives another code or an unknown one: CALENDAR
        /// | CAMERA is 3, which is CONTACTS.
        /// </summary>
        public const int UNDEFINED = 0;
        public const int CALENDAR = 1;
        public const int CAMERA = 2;
        public const int CONTACTS = 3;
        public const int MICROPHONE = 4;
        public const int PHONE = 5;
        public const int SENSORS = 6;
        public const int SMS = 7;
        public const int STORAGE = 8;
        public const int LOCATION = 9;

        /// <summary>
        /// Each permission string is a private static readonly field, set once through CWKLNG.NOWKT
        /// during type initialization in declaration order, before either method can run. Most
        /// carry the android.permission prefix. SetAlarm, ReadHistoryBookmarks,
        /// WriteHistoryBookmarks and AddVoicemail use other com.android prefixes instead.
        /// </summary>
        private static readonly string AccessCheckinProperties = CWKLNG.NOWKT("android.permission.ACCESS_CHECKIN_PROPERTIES");
        private static readonly string SetAlwaysFinish = CWKLNG.NOWKT("android.permission.SET_ALWAYS_FINISH");
        private static readonly string SetAlarm = CWKLNG.NOWKT("com.android.alarm.permission.SET_ALARM");
        private static readonly string SetActivityWatcher = CWKLNG.NOWKT("android.permission.SET_ACTIVITY_WATCHER");
        private static readonly string SendSms = CWKLNG.NOWKT("android.permission.SEND_SMS");
        private static readonly string ReorderTasks = CWKLNG.NOWKT("android.permission.REORDER_TASKS");
        private static readonly string RecordAudio = CWKLNG.NOWKT("android.permission.RECORD_AUDIO");
        private static readonly string ReceiveWapPush = CWKLNG.NOWKT("android.permission.RECEIVE_WAP_PUSH");
        private static readonly string ReceiveMms = CWKLNG.NOWKT("android.permission.RECEIVE_MMS");
        private static readonly string ReceiveBootCompleted = CWKLNG.NOWKT("android.permission.RECEIVE_BOOT_COMPLETED");
        private static readonly string Reboot = CWKLNG.NOWKT("android.permission.REBOOT");
        /// <summary>
        /// Second entry of the STORAGE list, so Permissions(8) returns it but Representative(8)
        /// never does.
        /// </summary>
        private static readonly string ReadExternalStorage = CWKLNG.NOWKT("android.permission.READ_EXTERNAL_STORAGE");
        private static readonly string ReadSyncStats = CWKLNG.NOWKT("android.permission.READ_SYNC_STATS");
        private static readonly string ReadSyncSettings = CWKLNG.NOWKT("android.permission.READ_SYNC_SETTINGS");
        private static readonly string ReadSocialStream = CWKLNG.NOWKT("android.permission.READ_SOCIAL_STREAM");
        private static readonly string ReadSms = CWKLNG.NOWKT("android.permission.READ_SMS");
        private static readonly string ReadProfile = CWKLNG.NOWKT("android.permission.READ_PROFILE");
        private static readonly string ReadPhoneState = CWKLNG.NOWKT("android.permission.READ_PHONE_STATE");
        private static readonly string ReadLogs = CWKLNG.NOWKT("android.permission.READ_LOGS");
        private static readonly string ReadInputState = CWKLNG.NOWKT("android.permission.READ_INPUT_STATE");
        private static readonly string ReadHistoryBookmarks = CWKLNG.NOWKT("com.android.browser.permission.READ_HISTORY_BOOKMARKS");
        private static readonly string ReadFrameBuffer = CWKLNG.NOWKT("android.permission.READ_FRAME_BUFFER");
        private static readonly string ReadContacts = CWKLNG.NOWKT("android.permission.READ_CONTACTS");
        private static readonly string ReadCalendar = CWKLNG.NOWKT("android.permission.READ_CALENDAR");
        private static readonly string ProcessOutgoingCalls = CWKLNG.NOWKT("android.permission.PROCESS_OUTGOING_CALLS");
        private static readonly string Nfc = CWKLNG.NOWKT("android.permission.NFC");
        private static readonly string SetAnimationScale = CWKLNG.NOWKT("android.permission.SET_ANIMATION_SCALE");
        private static readonly string SetDebugApp = CWKLNG.NOWKT("android.permission.SET_DEBUG_APP");
        private static readonly string SetOrientation = CWKLNG.NOWKT("android.permission.SET_ORIENTATION");
        private static readonly string SetPointerSpeed = CWKLNG.NOWKT("android.permission.SET_POINTER_SPEED");
        private static readonly string WriteSyncSettings = CWKLNG.NOWKT("android.permission.WRITE_SYNC_SETTINGS");
        private static readonly string WriteSocialStream = CWKLNG.NOWKT("android.permission.WRITE_SOCIAL_STREAM");
        private static readonly string WriteSms = CWKLNG.NOWKT("android.permission.WRITE_SMS");
        private static readonly string WriteSettings = CWKLNG.NOWKT("android.permission.WRITE_SETTINGS");
        private static readonly string WriteSecureSettings = CWKLNG.NOWKT("android.permission.WRITE_SECURE_SETTINGS");
        private static readonly string WriteProfile = CWKLNG.NOWKT("android.permission.WRITE_PROFILE");
        private static readonly string WriteHistoryBookmarks = CWKLNG.NOWKT("com.android.browser.permission.WRITE_HISTORY_BOOKMARKS");
        private static readonly string WriteGservices = CWKLNG.NOWKT("android.permission.WRITE_GSERVICES");
        private static readonly string WriteExternalStorage = CWKLNG.NOWKT("android.permission.WRITE_EXTERNAL_STORAGE");
        private static readonly string WriteContacts = CWKLNG.NOWKT("android.permission.WRITE_CONTACTS");
        /// <summary>
        /// Reachable only as the second CALENDAR entry of Permissions(1), since Representative(1)
        /// returns ReadCalendar.
        /// </summary>
        private static readonly string WriteCalendar = CWKLNG.NOWKT("android.permission.WRITE_CALENDAR");
        private static readonly string WriteApnSettings = CWKLNG.NOWKT("android.permission.WRITE_APN_SETTINGS");
        private static readonly string WakeLock = CWKLNG.NOWKT("android.permission.WAKE_LOCK");
        private static readonly string MountUnmountFilesystems = CWKLNG.NOWKT("android.permission.MOUNT_UNMOUNT_FILESYSTEMS");
        private static readonly string Vibrate = CWKLNG.NOWKT("android.permission.VIBRATE");
        private static readonly string UseCredentials = CWKLNG.NOWKT("android.permission.USE_CREDENTIALS");
        private static readonly string UpdateDeviceStats = CWKLNG.NOWKT("android.permission.UPDATE_DEVICE_STATS");
        private static readonly string SystemAlertWindow = CWKLNG.NOWKT("android.permission.SYSTEM_ALERT_WINDOW");
        private static readonly string SubscribedFeedsWrite = CWKLNG.NOWKT("android.permission.SUBSCRIBED_FEEDS_WRITE");
        private static readonly string SubscribedFeedsRead = CWKLNG.NOWKT("android.permission.SUBSCRIBED_FEEDS_READ");
        private static readonly string StatusBar = CWKLNG.NOWKT("android.permission.STATUS_BAR");
        private static readonly string SignalPersistentProcesses = CWKLNG.NOWKT("android.permission.SIGNAL_PERSISTENT_PROCESSES");
        private static readonly string SetWallpaperHints = CWKLNG.NOWKT("android.permission.SET_WALLPAPER_HINTS");
        private static readonly string SetWallpaper = CWKLNG.NOWKT("android.permission.SET_WALLPAPER");
        private static readonly string SetTimeZone = CWKLNG.NOWKT("android.permission.SET_TIME_ZONE");
        private static readonly string SetTime = CWKLNG.NOWKT("android.permission.SET_TIME");
        private static readonly string SetProcessLimit = CWKLNG.NOWKT("android.permission.SET_PROCESS_LIMIT");
        /// <summary>
        /// Third entry of the PHONE list, after ReadPhoneState and CallPhone.
        /// </summary>
        private static readonly string UseSip = CWKLNG.NOWKT("android.permission.USE_SIP");
        private static readonly string ModifyPhoneState = CWKLNG.NOWKT("android.permission.MODIFY_PHONE_STATE");
        private static readonly string MountFormatFilesystems = CWKLNG.NOWKT("android.permission.MOUNT_FORMAT_FILESYSTEMS");
        private static readonly string ChangeComponentEnabledState = CWKLNG.NOWKT("android.permission.CHANGE_COMPONENT_ENABLED_STATE");
        private static readonly string CallPrivileged = CWKLNG.NOWKT("android.permission.CALL_PRIVILEGED");
        private static readonly string CallPhone = CWKLNG.NOWKT("android.permission.CALL_PHONE");
        private static readonly string BroadcastWapPush = CWKLNG.NOWKT("android.permission.BROADCAST_WAP_PUSH");
        private static readonly string BroadcastSticky = CWKLNG.NOWKT("android.permission.BROADCAST_STICKY");
        private static readonly string BroadcastSms = CWKLNG.NOWKT("android.permission.BROADCAST_SMS");
        private static readonly string BroadcastPackageRemoved = CWKLNG.NOWKT("android.permission.BROADCAST_PACKAGE_REMOVED");
        private static readonly string Brick = CWKLNG.NOWKT("android.permission.BRICK");
        private static readonly string BluetoothAdmin = CWKLNG.NOWKT("android.permission.BLUETOOTH_ADMIN");
        private static readonly string Bluetooth = CWKLNG.NOWKT("android.permission.BLUETOOTH");
        private static readonly string BindWallpaper = CWKLNG.NOWKT("android.permission.BIND_WALLPAPER");
        private static readonly string BindVpnService = CWKLNG.NOWKT("android.permission.BIND_VPN_SERVICE");
        private static readonly string BindTextService = CWKLNG.NOWKT("android.permission.BIND_TEXT_SERVICE");
        private static readonly string BindRemoteviews = CWKLNG.NOWKT("android.permission.BIND_REMOTEVIEWS");
        private static readonly string BindInputMethod = CWKLNG.NOWKT("android.permission.BIND_INPUT_METHOD");
        private static readonly string BindDeviceAdmin = CWKLNG.NOWKT("android.permission.BIND_DEVICE_ADMIN");
        private static readonly string BindAppwidget = CWKLNG.NOWKT("android.permission.BIND_APPWIDGET");
        private static readonly string BatteryStats = CWKLNG.NOWKT("android.permission.BATTERY_STATS");
        private static readonly string AuthenticateAccounts = CWKLNG.NOWKT("android.permission.AUTHENTICATE_ACCOUNTS");
        private static readonly string AddVoicemail = CWKLNG.NOWKT("com.android.voicemail.permission.ADD_VOICEMAIL");
        private static readonly string AccountManager = CWKLNG.NOWKT("android.permission.ACCOUNT_MANAGER");
        private static readonly string AccessWifiState = CWKLNG.NOWKT("android.permission.ACCESS_WIFI_STATE");
        private static readonly string AccessSurfaceFlinger = CWKLNG.NOWKT("android.permission.ACCESS_SURFACE_FLINGER");
        private static readonly string AccessNetworkState = CWKLNG.NOWKT("android.permission.ACCESS_NETWORK_STATE");
        private static readonly string AccessMockLocation = CWKLNG.NOWKT("android.permission.ACCESS_MOCK_LOCATION");
        private static readonly string AccessLocationExtraCommands = CWKLNG.NOWKT("android.permission.ACCESS_LOCATION_EXTRA_COMMANDS");
        private static readonly string AccessFineLocation = CWKLNG.NOWKT("android.permission.ACCESS_FINE_LOCATION");
        private static readonly string AccessCoarseLocation = CWKLNG.NOWKT("android.permission.ACCESS_COARSE_LOCATION");
        private static readonly string Camera = CWKLNG.NOWKT("android.permission.CAMERA");
        private static readonly string ModifyAudioSettings = CWKLNG.NOWKT("android.permission.MODIFY_AUDIO_SETTINGS");
        private static readonly string ChangeConfiguration = CWKLNG.NOWKT("android.permission.CHANGE_CONFIGURATION");
        private static readonly string ForceBack = CWKLNG.NOWKT("android.permission.FORCE_BACK");
        private static readonly string ManageAccounts = CWKLNG.NOWKT("android.permission.MANAGE_ACCOUNTS");
        private static readonly string KillBackgroundProcesses = CWKLNG.NOWKT("android.permission.KILL_BACKGROUND_PROCESSES");
        private static readonly string Internet = CWKLNG.NOWKT("android.permission.INTERNET");
        private static readonly string InternalSystemWindow = CWKLNG.NOWKT("android.permission.INTERNAL_SYSTEM_WINDOW");
        private static readonly string InstallPackages = CWKLNG.NOWKT("android.permission.INSTALL_PACKAGES");
        private static readonly string InstallLocationProvider = CWKLNG.NOWKT("android.permission.INSTALL_LOCATION_PROVIDER");
        private static readonly string InjectEvents = CWKLNG.NOWKT("android.permission.INJECT_EVENTS");
        private static readonly string HardwareTest = CWKLNG.NOWKT("android.permission.HARDWARE_TEST");
        private static readonly string GlobalSearch = CWKLNG.NOWKT("android.permission.GLOBAL_SEARCH");
        private static readonly string GetTasks = CWKLNG.NOWKT("android.permission.GET_TASKS");
        private static readonly string GetPackageSize = CWKLNG.NOWKT("android.permission.GET_PACKAGE_SIZE");
        private static readonly string GetAccounts = CWKLNG.NOWKT("android.permission.GET_ACCOUNTS");
        private static readonly string ChangeNetworkState = CWKLNG.NOWKT("android.permission.CHANGE_NETWORK_STATE");
        private static readonly string Flashlight = CWKLNG.NOWKT("android.permission.FLASHLIGHT");
        private static readonly string FactoryTest = CWKLNG.NOWKT("android.permission.FACTORY_TEST");
        private static readonly string ExpandStatusBar = CWKLNG.NOWKT("android.permission.EXPAND_STATUS_BAR");
        private static readonly string Dump = CWKLNG.NOWKT("android.permission.DUMP");
        private static readonly string DisableKeyguard = CWKLNG.NOWKT("android.permission.DISABLE_KEYGUARD");
        private static readonly string Diagnostic = CWKLNG.NOWKT("android.permission.DIAGNOSTIC");
        private static readonly string DevicePower = CWKLNG.NOWKT("android.permission.DEVICE_POWER");
        private static readonly string DeletePackages = CWKLNG.NOWKT("android.permission.DELETE_PACKAGES");
        private static readonly string DeleteCacheFiles = CWKLNG.NOWKT("android.permission.DELETE_CACHE_FILES");
        private static readonly string ControlLocationUpdates = CWKLNG.NOWKT("android.permission.CONTROL_LOCATION_UPDATES");
        private static readonly string ClearAppUserData = CWKLNG.NOWKT("android.permission.CLEAR_APP_USER_DATA");
        private static readonly string ClearAppCache = CWKLNG.NOWKT("android.permission.CLEAR_APP_CACHE");
        private static readonly string ChangeWifiState = CWKLNG.NOWKT("android.permission.CHANGE_WIFI_STATE");
        private static readonly string ChangeWifiMulticastState = CWKLNG.NOWKT("android.permission.CHANGE_WIFI_MULTICAST_STATE");
        private static readonly string ManageAppTokens = CWKLNG.NOWKT("android.permission.MANAGE_APP_TOKENS");
        private static readonly string MasterClear = CWKLNG.NOWKT("android.permission.MASTER_CLEAR");
        /// <summary>
        /// The only permission of the SENSORS group, so code 6 yields this string from both
        /// methods.
        /// </summary>
        private static readonly string BodySensors = CWKLNG.NOWKT("android.permission.BODY_SENSORS");

        /// <summary>
        /// Returns one permission name for a group code through a direct switch, handing back the
        /// same field instance on every call. Example: Representative(9) reaches the LOCATION case
        /// and returns the AccessFineLocation string, which is also Permissions(9)[0]. Any other
        /// code, such as 0 or 42, returns the literal "", which is not passed through CWKLNG.NOWKT,
        /// so an empty result is the only sign of an unknown code.
        /// </summary>
        public static string Representative(int permissionGroup)
        {
            // Switching on the const codes needs no range check, because unmatched values fall
            // through to default.
            switch (permissionGroup)
            {
                // Only the read permission represents CALENDAR, and WriteCalendar appears only in
                // the full list.
                case CALENDAR:
                    return  ReadCalendar;

                // Camera is both the representative and the whole CAMERA list.
                case CAMERA:
                    return  Camera;

                // ReadContacts represents CONTACTS, while WriteContacts and GetAccounts come only
                // from Permissions(3).
                case CONTACTS:
                    return  ReadContacts;

                // RecordAudio is both the representative and the whole MICROPHONE list.
                case MICROPHONE:
                    return  RecordAudio;

                // ReadPhoneState represents PHONE rather than CallPhone, matching the first entry
                // of its list.
                case PHONE:
                    return  ReadPhoneState;

                // Code 6 returns BodySensors, the same single entry Permissions(6) holds.
                case SENSORS:
                    return  BodySensors;

                // SendSms represents SMS, ahead of ReadSms and ReceiveMms in the full list.
                case SMS:
                    return  SendSms;

                // The write permission represents STORAGE and is also listed first in Permissions,
                // ahead of ReadExternalStorage.
                case STORAGE:
                    return  WriteExternalStorage;

                // The fine permission represents LOCATION, and AccessCoarseLocation comes back
                // only in the full list.
                case LOCATION:
                    return  AccessFineLocation;

                // Covers UNDEFINED (0) as well as negative or out-of-range codes.
                default:
                {
                    return  "";
                }
            }
        }

        /// <summary>
        /// Returns every permission name listed for a group, building a new array on each call, so
        /// a caller may change or sort the result without affecting later calls or the private
        /// fields. Lists hold one to three names, and no name appears twice or in two groups.
        /// Example: Permissions(3) reaches CONTACTS and returns ReadContacts, WriteContacts and
        /// GetAccounts, in that order.
        /// </summary>
        public static string[] Permissions(int permissionGroup)
        {
            switch (permissionGroup)
            {
                // The first entry must stay equal to the CALENDAR case in Representative, because
                // reordering this array would make the two methods disagree.
                case CALENDAR:
                    return new string[] {   ReadCalendar, WriteCalendar };

                // The single-entry groups, CAMERA, MICROPHONE and SENSORS, return one-element
                // arrays, never empty ones.
                case CAMERA:
                    return new string[] { Camera };

                // ReadContacts first keeps this list aligned with Representative(3).
                case CONTACTS:
                    return new string[] { ReadContacts, WriteContacts, GetAccounts };

                // One-element list whose only entry is also Representative(4).
                case MICROPHONE:
                    return new string[] { RecordAudio };

                // PHONE combines the phone-state, call and SIP permissions, and ReadPhoneState
                // first keeps it aligned with Representative(5).
                case PHONE:
                    return new string[] { ReadPhoneState, CallPhone, UseSip};

                // One-element list whose only entry is also Representative(6).
                case SENSORS:
                    return new string[] { BodySensors };

                // SMS lists the send, read and MMS-receive names, and SendSms first matches
                // Representative(7).
                case SMS:
                    return new string[] { SendSms, ReadSms, ReceiveMms };

                // Write comes before read, so Permissions(8)[0] equals Representative(8).
                case STORAGE:
                    return new string[] { WriteExternalStorage, ReadExternalStorage };

                // Fine comes before coarse, so a caller taking only the first entry gets the same
                // string as Representative(9).
                case LOCATION:
                    return new string[] { AccessFineLocation, AccessCoarseLocation };

                // Unknown codes give a zero-length array, not null, so callers can iterate the
                // result without a null check, whereas Representative gives "" for the same codes.
                default:
                {
                    return  new string[]{} ;
                }
            }
        }
    }
}
