using System;
using Interfaces;

namespace WkAndroidComponents
{

    /// <summary>
    /// Bridges Android's View.IOnKeyListener to a .NET EventHandler. The handler receives this
    /// listener as sender and reads KeyCode from it, because the EventArgs it gets carry nothing.
    /// </summary>
    public class WkOnKeyListener : Java.Lang.Object, Android.Views.View.IOnKeyListener, IWkOnKeyListener 
    {
        private EventHandler evhOnKey;
        public int KeyCode { get; private set; }

        public WkOnKeyListener(EventHandler eventHandler)
        {
            evhOnKey = eventHandler;
        }

        /// <summary>
        /// Android calls this once for each key event, so one press usually invokes the handler
        /// twice, for the down and the up action. With no handler set, the key code is not
        /// recorded.
        /// </summary>
        public bool OnKey(Android.Views.View v, Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
        {
            if(evhOnKey == null)
            {
                return false;
            }
            // The code is stored before the handler runs, so sender.KeyCode already holds this
            // event's code, for example 66 for Keycode.Enter.
            KeyCode = (int)keyCode;
            evhOnKey(this, EventArgs.Empty);
            // Returning false leaves the event unconsumed, so the view and the activity still
            // handle the key as usual.
            return false;
        }

        /// <summary>
        /// The handler is dropped first, so an OnKey call that still arrives returns false without
        /// invoking it; the base Dispose then releases the Java peer.
        /// </summary>
        public new void Dispose()
        {
            evhOnKey = null;
            base.Dispose();
        }
    }

    /// <summary>
    /// A Java.IO.File that also keeps the path string it was built from; SetWritable and CanWrite
    /// use that string rather than the File getters.
    /// </summary>
    public class WkFileHandler : Java.IO.File, IWkFileHandler
    {
        private string m_Filename;

        /// <summary>
        /// A null or empty path gives null rather than an exception, so callers must check the
        /// result.
        /// </summary>
        public static WkFileHandler Create(string path)
        {
            if(string.IsNullOrEmpty(path))
            {
                return null;
            }
            return new WkFileHandler(path);
        }
        
        public WkFileHandler(string path)
            : base(path)
        {
            m_Filename = path;
        }

        /// <summary>
        /// Runs chmod u+w on the path in a separate process. True means only that the process was
        /// started, because its exit code is neither awaited nor read. Any exception while starting
        /// it gives false.
        /// </summary>
        public bool SetWritable()
        {
            try
            {
                Java.Lang.Runtime.GetRuntime().Exec(new string[] { "chmod", "u+w", m_Filename });
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Probes the parent directory rather than the file itself: WriteReadTest writes "1234"
        /// there and reads it back, and only an exact echo counts as writable. Error texts from
        /// WriteReadTest start with "ERROR" and never equal "1234", so every failure gives false.
        /// </summary>
        public override bool CanWrite()
        {
            if(String.Compare(
                WkFileUtilsAndroid.WriteReadTest(
                    new Java.IO.File(m_Filename).Parent,
                    "1234"),
                    "1234")
                == 0)
            {
                return true;
            }
            return false;
        }
    }

    public class WkFileUtilsAndroid
    {
        /// <summary>
        /// Returns File.CanRead, which is false for a path that does not exist.
        /// </summary>
        public static bool CanRead(string path)
        {
            Java.IO.File f = new Java.IO.File(path);
            return f.CanRead();
        }

        /// <summary>
        /// Probes a directory by writing strTest as one line to a new file, reading the first line
        /// back and deleting the file. On success it returns the line read, which equals strTest.
        /// On failure it returns a text starting with "ERROR Write" or "ERROR Read" plus the
        /// exception message, so callers tell the cases apart by comparing the result with strTest.
        /// </summary>
        public static string WriteReadTest(string path, string strTest)
        {
            DateTime starttime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // The file is named test_<seconds>.txt, using whole seconds since the Unix epoch. Two
            // probes of one directory in the same second use the same file, and the second
            // overwrites it because append is false.
            Java.IO.File test = new Java.IO.File(path + "/test_" + ((long)(DateTime.UtcNow - starttime).TotalSeconds).ToString() + ".txt");
            try
            {
                // A missing directory is created first, so probing a path that does not exist yet
                // can succeed and leaves that directory behind.
                if (!System.IO.Directory.Exists(test.Parent))
                {
                    System.IO.Directory.CreateDirectory(test.Parent);
                }

                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(test.AbsolutePath, false))
                {
                    sw.WriteLine((strTest));
                    sw.Close();
                }
            }
            catch (Exception es)
            {
                return "ERROR Write file in Dir " + path + "\n" + es.Message;
            }

            string s;
            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(test.AbsolutePath, false))
                {
                    s = sr.ReadLine();
                    sr.Close();
                    // The file is deleted only after its line was read.
                    System.IO.File.Delete(test.AbsolutePath);
                }
            }
            catch (Exception es)
            {
                return "ERROR Read file in Dir " + path + "\n" + es.Message;
            }
            return s;       }

        /// <summary>
        /// Replaces the contents of dest with the UTF-8 bytes of input. It writes a sibling file
        /// named dest.Name plus ".tmp", sets owner permissions on it, then renames it onto dest's
        /// name.
        /// </summary>
        public static void WriteText(Java.IO.File dest, string input)
        {
            Java.IO.FileOutputStream fos = null;
            string tmp = dest.Name + ".tmp";
            string orig = dest.Name;

            Java.IO.File parentDir = new Java.IO.File(dest.Parent);
            // The temporary file sits in the same directory as the target, for example
            // prefs.xml.tmp beside prefs.xml, so the final rename stays within one directory.
            Java.IO.File tmpFile = new Java.IO.File(parentDir, tmp);
            Java.IO.File origFile = new Java.IO.File(parentDir, orig);

            // Opening and writing the stream are outside any try, so a failure here reaches the
            // caller and the rename below is never attempted.
            fos = new Java.IO.FileOutputStream(tmpFile);
            fos.Write(System.Text.Encoding.UTF8.GetBytes(input));
            fos.Flush();

            try
            {
                fos.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                // The finally block runs even when Close throws, so permissions are set and the
                // rename is tried in every case that got as far as Close.
                fos = null;

                // Passing true as the second argument applies the permissions to the owner only.
                tmpFile.SetExecutable(true, true);
                tmpFile.SetReadable(true, true);
                tmpFile.SetWritable(true, true);

                tmpFile.RenameTo(origFile);
            }

        }
    }

    /// <summary>
    /// Runtime permission checks and requests that can be called on any API level.
    /// </summary>
    public class WkPermission
    {

        /// <summary>
        /// Maps a permission group number to one permission string through WkPermissionGroups and
        /// checks that permission. A group with no such string (null or empty) counts as granted.
        /// </summary>
        public static bool Granted(int permissionGroup)
        {
            return Granted(WkPermissionGroups.Representative(permissionGroup));
        }

        public static bool Granted(string permission)
        {
            // Below API level 23 permissions are granted at install time, so every check passes.
            if ((int)Android.OS.Build.VERSION.SdkInt < 23)
            {
                return true;
            }

            if (string.IsNullOrEmpty(permission))
            {
                return true;
            }
            // Uses WkActivity.Instance as the Context, so the activity must exist when this runs.
            return AndroidX.Core.Content.ContextCompat.CheckSelfPermission(PriveVel.Droid.WkActivity.Instance, permission) == Android.Content.PM.Permission.Granted;
        }

        /// <summary>
        /// Does nothing for a null activity or a null or empty list. The user's answer arrives
        /// later in the activity's OnRequestPermissionsResult, tagged with
        /// AndroidOsAdapter.REQUEST_CODE_PERMISSION; this method returns nothing about it.
        /// </summary>
        public static void RequestPermissions(Android.App.Activity act, string[] permissions)
        {
            if((act == null)||(permissions == null)||(permissions.Length == 0))
            {
                return;
            }
            AndroidX.Core.App.ActivityCompat.RequestPermissions(
                act, 
                permissions,
                AndroidOsAdapter.REQUEST_CODE_PERMISSION
                 );
        }
    }

    /// <summary>
    /// Process-wide telephony helper. It caches signal values from PhoneStateListener callbacks,
    /// reports errors as negative codes through JalreRio.IEH, and wraps TelephonyManager getters so
    /// that exceptions turn into fallback values.
    /// </summary>
    public class CTelephony : Android.Telephony.PhoneStateListener, Interfaces.IWkTelephony, JalreRio.IWkHasErrExplanation
    {
        private Android.Telephony.TelephonyManager mTelephonyManager;
        /// <summary>
        /// Holds the last raw reading: the GSM signal strength with 99 replaced by 0, or, on
        /// non-GSM networks, the CDMA value in dBm. Its scale therefore depends on the network
        /// type.
        /// </summary>
        private int iSignalstaerke;
        /// <summary>
        /// A level from 0 to 5 derived only from GSM readings; non-GSM updates keep the previous
        /// level.
        /// </summary>
        private int signalLevelValue;

        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safe mode builds the instance once, on the first
        /// access to Instance, even when several threads ask at the same time.
        /// </summary>
        private static readonly Lazy<CTelephony> lazyInstance =
            new Lazy<CTelephony>(() => { return new CTelephony(); });

        public static CTelephony Instance
        {
            get { return lazyInstance.Value; }
        }

        private CTelephony()
        {
            // WkActivity.Instance must be set before Instance is first read. Otherwise this line
            // throws, and Lazy rethrows that same exception on every later access.
            mTelephonyManager = (Android.Telephony.TelephonyManager)PriveVel.Droid.WkActivity.Instance.GetSystemService(Android.Content.Context.TelephonyService);
            // Registers for service state, signal strength, data connection and data activity
            // events. Only the signal-strength and data-connection callbacks are overridden below,
            // so the other events reach only the base class.
            mTelephonyManager.Listen(this, Android.Telephony.PhoneStateListenerFlags.ServiceState | Android.Telephony.PhoneStateListenerFlags.SignalStrength | Android.Telephony.PhoneStateListenerFlags.DataConnectionState | Android.Telephony.PhoneStateListenerFlags.DataActivity | Android.Telephony.PhoneStateListenerFlags.SignalStrengths);
            // Passes null to the scheduler once at construction; every later callback passes this
            // instance.
            JalreRio.WkScheduler<Interfaces.IWkTelephony>.Instance.ScheduleData(null);
        }

        public Exception LastException { get; private set; }

        /// <summary>
        /// Every negative code counts as an error; zero and positive values are ids or results.
        /// </summary>
        public bool IsError(int err)
        {
            return (err < 0);
        }

        /// <summary>
        /// Non-negative codes give an empty string; negative ones are looked up for this type
        /// through JalreRio.IEH.
        /// </summary>
        public string GetErrText(int err)
        {
            if (IsError(err) == false || err >= 0)
            {
                return "";
            }
            return JalreRio.IEH.GetErrText(GetType(), err);
        }

        /// <summary>
        /// Starts a call intent whose dial string holds the old PIN followed by the new PIN twice.
        /// Null or empty PINs give false. True means only that the intent was started, not that the
        /// SIM accepted the change.
        /// </summary>
        public bool ChangeSimPin(string oldPin, string newPin)
        {
            if (string.IsNullOrEmpty(oldPin) || string.IsNullOrEmpty(newPin))
            {
                return false;
            }
            // Identical PINs return true without dialing.
            if (oldPin.Equals(newPin))
            {
                return true;
            }

            string cmd = "**04*" + oldPin + "*" + newPin + "*" + newPin + "#";
            // Uri.Encode turns # into %23 so it is not read as the start of a URI fragment.
            // ActionCall places the call at once and needs the CALL_PHONE permission.
            PriveVel.Droid.WkActivity.Instance.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionCall, Android.Net.Uri.Parse("tel:" + Android.Net.Uri.Encode(cmd))));
            return true;
        }

        /*insert new apn*/
        public int InsertAPN(string name)
        {
            // Creates a carriers row called name, with every other setting copied from the
            // currently preferred APN. It returns the new row's _id, or -1 when the insert gives
            // back no row. Failures return the IEH.Err result for code -3 (listing failed), -99
            // (name already exists) or -2 (copy or insert failed), and exceptions are kept in
            // LastException.
            int id = -1;
            bool exist = false;

            Android.Net.Uri uri = Android.Net.Uri.Parse("content://telephony/carriers");
            Android.Net.Uri currentAPN = Android.Net.Uri.Parse("content://telephony/carriers/preferapn");
            try
            {
                // Walks the carriers rows from last to first and stops at the first whose name
                // matches. A row with a null name makes Equals throw, which leads to the -3
                // result.
                Android.Database.ICursor mCurCheck = PriveVel.Droid.WkActivity.Instance.ContentResolver.Query(uri, null, null, null, null);
                mCurCheck.MoveToLast();
                while (mCurCheck.IsBeforeFirst == false)
                {
                    int nameColumn = mCurCheck.GetColumnIndex("name");
                    string currName = mCurCheck.GetString(nameColumn);
                    if (currName.Equals(name))
                    {
                        exist = true;
                        break;
                    }
                    mCurCheck.MoveToPrevious();
                }
            }
            catch (Exception e)
            {
                LastException = e;
                return JalreRio.IEH.Err(GetType(), -3, JalreRio.LNG.DE(75345));
            }

            if (exist)
            {
                return JalreRio.IEH.Err(GetType(), -99, JalreRio.LNG.DE(75343));
            }

            try
            {
                Android.Content.ContentResolver cr = PriveVel.Droid.WkActivity.Instance.ContentResolver;
                Android.Content.ContentValues cv = new Android.Content.ContentValues();
                // If there is no preferred APN row, reading from this cursor throws and the -2
                // result is returned.
                Android.Database.ICursor mCur = PriveVel.Droid.WkActivity.Instance.ContentResolver.Query(currentAPN, null, null, null, null);
                mCur.MoveToFirst();
                int columnIndex = mCur.GetColumnIndex("name");
                string name_ = mCur.GetString(columnIndex);
                columnIndex = mCur.GetColumnIndex("apn");
                string apn = mCur.GetString(columnIndex);
                columnIndex = mCur.GetColumnIndex("type");
                string type = mCur.GetString(columnIndex);
                columnIndex = mCur.GetColumnIndex("proxy");
                string proxy = mCur.GetString(columnIndex);
                columnIndex = mCur.GetColumnIndex("port");
                string port = mCur.GetString(columnIndex);
                columnIndex = mCur.GetColumnIndex("user");
                string user = mCur.GetString(columnIndex);
                columnIndex = mCur.GetColumnIndex("password");
                string password = mCur.GetString(columnIndex);
                columnIndex = mCur.GetColumnIndex("server");
                string server = mCur.GetString(columnIndex);
                columnIndex = mCur.GetColumnIndex("mmsc");
                string mmsc = mCur.GetString(columnIndex);
                columnIndex = mCur.GetColumnIndex("mmsproxy");
                string mmsproxy = mCur.GetString(columnIndex);
                columnIndex = mCur.GetColumnIndex("mmsport");
                string mmsport = mCur.GetString(columnIndex);
                columnIndex = mCur.GetColumnIndex("mcc");
                string mcc = mCur.GetString(columnIndex);
                columnIndex = mCur.GetColumnIndex("mnc");
                string mnc = mCur.GetString(columnIndex);
                columnIndex = mCur.GetColumnIndex("numeric");
                string numeric = mCur.GetString(columnIndex);

                // Only the name comes from the caller; each other column takes the preferred APN's
                // value, so the new row starts as a renamed copy of it.
                cv.Put("name", name);
                cv.Put("apn", apn);
                cv.Put("type", type);
                cv.Put("proxy", proxy);
                cv.Put("port", port);
                cv.Put("user", user);
                cv.Put("password", password);
                cv.Put("server", server);
                cv.Put("mmsc", mmsc);
                cv.Put("mmsproxy", mmsproxy);
                cv.Put("mmsport", mmsport);
                cv.Put("mcc", mcc);
                cv.Put("mnc", mnc);
                cv.Put("numeric", numeric);

                Android.Database.ICursor cursor = null;

                // Insert returns the new row's URI or null; on null no cursor is opened and id
                // stays -1.
                Android.Net.Uri newRow = cr.Insert(uri, cv);

                if (newRow != null)
                {
                    cursor = cr.Query(newRow, null, null, null, null);
                    int idindex = cursor.GetColumnIndex("_id");
                    cursor.MoveToFirst();
                    id = cursor.GetShort(idindex);
                }

                if (cursor != null)
                {
                    cursor.Close();
                }
            }
            catch (Exception e)
            {
                LastException = e;
                return JalreRio.IEH.Err(GetType(), -2, JalreRio.LNG.DE(75344));
            }
            return id;
        }

        /// <summary>
        /// Works like the one-argument InsertAPN, with two differences. Each setting comes from
        /// apn_settings when present there, and otherwise from the preferred APN row. An existing
        /// row with this name is updated instead of rejected when doUpdateIfExists is true. A null
        /// apn_settings returns -999 before the provider is touched, and GetVal writes each
        /// resolved value back into apn_settings.
        /// </summary>
        public int InsertAPN(string name, System.Collections.Hashtable apn_settings, bool doUpdateIfExists)
        {
            if (apn_settings == null)
            {
                return -999;
            }

            int id = -1;
            bool exist = false;

            Android.Net.Uri uri = Android.Net.Uri.Parse("content://telephony/carriers");
            Android.Net.Uri currentAPN = Android.Net.Uri.Parse("content://telephony/carriers/preferapn");
            try
            {
                Android.Database.ICursor mCurCheck = PriveVel.Droid.WkActivity.Instance.ContentResolver.Query(uri, null, null, null, null);
                mCurCheck.MoveToLast();
                while (mCurCheck.IsBeforeFirst == false)
                {
                    int nameColumn = mCurCheck.GetColumnIndex("_id");
                    string _idS = mCurCheck.GetString(nameColumn);

                    nameColumn = mCurCheck.GetColumnIndex("name");
                    string currName = mCurCheck.GetString(nameColumn);
                    if (currName.Equals(name))
                    {
                        exist = true;
                        break;
                    }
                    mCurCheck.MoveToPrevious();
                }
            }
            catch (Exception e)
            {
                LastException = e;
                return JalreRio.IEH.Err(GetType(), -3, JalreRio.LNG.DE(75345));
            }

            // A name match is an error only when updating is not allowed; otherwise exist selects
            // the Update branch below.
            if (exist && (doUpdateIfExists == false))
            {
                return JalreRio.IEH.Err(GetType(), -99, JalreRio.LNG.DE(75343));
            }

            try
            {
                Android.Content.ContentResolver cr = PriveVel.Droid.WkActivity.Instance.ContentResolver;
                Android.Content.ContentValues cv = new Android.Content.ContentValues();
                Android.Database.ICursor mCur = PriveVel.Droid.WkActivity.Instance.ContentResolver.Query(currentAPN, null, null, null, null);
                mCur.MoveToFirst();
                int columnIndex = mCur.GetColumnIndex("_id");
                string name_ = mCur.GetString(columnIndex);
                // Example: apn_settings holding apn = internet and no port yields apn "internet"
                // and the preferred row's port, and both values are then also in apn_settings.
                string apn = GetVal(apn_settings, mCur, "apn");
                string type = GetVal(apn_settings, mCur, "type");
                string proxy = GetVal(apn_settings, mCur, "proxy");
                string port = GetVal(apn_settings, mCur, "port");
                string user = GetVal(apn_settings, mCur, "user");
                string password = GetVal(apn_settings, mCur, "password");
                string server = GetVal(apn_settings, mCur, "server");
                string mmsc = GetVal(apn_settings, mCur, "mmsc");
                string mmsproxy = GetVal(apn_settings, mCur, "mmsproxy");
                string mmsport = GetVal(apn_settings, mCur, "mmsport");
                string mcc = GetVal(apn_settings, mCur, "mcc");
                string mnc = GetVal(apn_settings, mCur, "mnc");
                string numeric = GetVal(apn_settings, mCur, "numeric");

                cv.Put("name", name);
                cv.Put("apn", apn);
                cv.Put("type", type);
                cv.Put("proxy", proxy);
                cv.Put("port", port);
                cv.Put("user", user);
                cv.Put("password", password);
                cv.Put("server", server);
                cv.Put("mmsc", mmsc);
                cv.Put("mmsproxy", mmsproxy);
                cv.Put("mmsport", mmsport);
                cv.Put("mcc", mcc);
                cv.Put("mnc", mnc);
                cv.Put("numeric", numeric);

                Android.Database.ICursor cursor = null;
                try
                {
                    Android.Net.Uri newRow = null;
                    if (exist)
                    {
                        // ContentResolver.Update returns how many rows it changed, so this branch
                        // returns that count, such as 1, rather than a row id. newRow stays null,
                        // so no lookup follows.
                        id = cr.Update(uri, cv, "name=?", new string[] { name });
                    }
                    else
                    {
                        newRow = cr.Insert(uri, cv);
                    }

                    if (newRow != null)
                    {
                        cursor = cr.Query(newRow, null, null, null, null);
                        int idindex = cursor.GetColumnIndex("_id");
                        cursor.MoveToFirst();
                        id = cursor.GetShort(idindex);
                    }
                }
                catch (Android.Database.SQLException)
                {

                }

                if (cursor != null)
                {
                    cursor.Close();
                }
            }
            catch (Exception e)
            {
                LastException = e;
                return JalreRio.IEH.Err(GetType(), -2, JalreRio.LNG.DE(75344));
            }
            return id;
        }

        /// <summary>
        /// Returns the _id of the first carriers row whose name equals name, passed as a selection
        /// argument. A null or empty name, or no matching row, gives -1.
        /// </summary>
        public int GetAPNid(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return -1;
            }
            Android.Net.Uri uri = Android.Net.Uri.Parse("content://telephony/carriers");
            Android.Content.ContentResolver resolver = PriveVel.Droid.WkActivity.Instance.ContentResolver;

            Android.Database.ICursor mCur = resolver.Query(uri, new string[] { "_id", "name" }, "name=?", new string[] { name }, null);
            if (mCur.MoveToFirst() == false)
            {
                return -1;
            }

            int nameColumn = mCur.GetColumnIndex("_id");
            return mCur.GetInt(nameColumn);
        }


        /// <summary>
        /// Fills apn_settings with the stored settings of the first carriers row named name and
        /// returns that row's _id. It returns -1 when name is null or empty, apn_settings is null,
        /// or no row matches.
        /// </summary>
        public int GetAPNsettings(string name, System.Collections.Hashtable apn_settings)
        {
            if (string.IsNullOrEmpty(name) || (apn_settings == null))
            {
                return -1;
            }
            // After the table is cleared, GetVal finds no caller values, so every entry comes from
            // the row; a column that is null in the row is left out of the table.
            apn_settings.Clear();
            Android.Net.Uri uri = Android.Net.Uri.Parse("content://telephony/carriers");
            Android.Content.ContentResolver resolver = PriveVel.Droid.WkActivity.Instance.ContentResolver;

            Android.Database.ICursor mCur = resolver.Query(uri, null, "name=?", new string[] { name }, null);
            if (mCur.MoveToFirst() == false)
            {
                return -1;
            }

            int nameColumn = mCur.GetColumnIndex("_id");
            int _id_as_int = mCur.GetInt(nameColumn);

            // These locals are not read again; the calls matter because GetVal stores each value
            // in apn_settings.
            string apn = GetVal(apn_settings, mCur, "apn");
            string type = GetVal(apn_settings, mCur, "type");
            string proxy = GetVal(apn_settings, mCur, "proxy");
            string port = GetVal(apn_settings, mCur, "port");
            string user = GetVal(apn_settings, mCur, "user");
            string password = GetVal(apn_settings, mCur, "password");
            string server = GetVal(apn_settings, mCur, "server");
            string mmsc = GetVal(apn_settings, mCur, "mmsc");
            string mmsproxy = GetVal(apn_settings, mCur, "mmsproxy");
            string mmsport = GetVal(apn_settings, mCur, "mmsport");
            string mcc = GetVal(apn_settings, mCur, "mcc");
            string mnc = GetVal(apn_settings, mCur, "mnc");
            string numeric = GetVal(apn_settings, mCur, "numeric");

            return _id_as_int;
        }

        /// <summary>
        /// Same as the overload taking a name, but it selects the row by _id; a negative id returns
        /// -1 without a query.
        /// </summary>
        public int GetAPNsettings(int _id, System.Collections.Hashtable apn_settings)
        {
            if (_id < 0 || (apn_settings == null))
            {
                return -1;
            }
            apn_settings.Clear();
            Android.Net.Uri uri = Android.Net.Uri.Parse("content://telephony/carriers");
            Android.Content.ContentResolver resolver = PriveVel.Droid.WkActivity.Instance.ContentResolver;

            // The int is written straight into the selection text, giving a plain clause such as
            // _id=5.
            Android.Database.ICursor mCur = resolver.Query(uri, null, "_id=" + _id.ToString(), null, null);
            if (mCur.MoveToFirst() == false)
            {
                return -1;
            }

            int nameColumn = mCur.GetColumnIndex("_id");
            int _id_as_int = mCur.GetInt(nameColumn);

            string apn = GetVal(apn_settings, mCur, "apn");
            string type = GetVal(apn_settings, mCur, "type");
            string proxy = GetVal(apn_settings, mCur, "proxy");
            string port = GetVal(apn_settings, mCur, "port");
            string user = GetVal(apn_settings, mCur, "user");
            string password = GetVal(apn_settings, mCur, "password");
            string server = GetVal(apn_settings, mCur, "server");
            string mmsc = GetVal(apn_settings, mCur, "mmsc");
            string mmsproxy = GetVal(apn_settings, mCur, "mmsproxy");
            string mmsport = GetVal(apn_settings, mCur, "mmsport");
            string mcc = GetVal(apn_settings, mCur, "mcc");
            string mnc = GetVal(apn_settings, mCur, "mnc");
            string numeric = GetVal(apn_settings, mCur, "numeric");

            return _id_as_int;
        }

        /// <summary>
        /// Makes the carriers row with this _id the preferred APN by updating the preferapn URI. It
        /// returns true whenever the follow-up query gives a cursor, even an empty one, and false
        /// on any exception.
        /// </summary>
        public bool SetPreferredAPN(int id)
        {
            // Only -1 is rejected here; other negative ids still reach the provider.
            if (id == -1)
            {
                return false;
            }

            Android.Net.Uri uri = Android.Net.Uri.Parse("content://telephony/carriers");
            Android.Net.Uri currentAPN = Android.Net.Uri.Parse("content://telephony/carriers/preferapn");

            bool ok = false;
            Android.Content.ContentResolver resolver = PriveVel.Droid.WkActivity.Instance.ContentResolver;

            Android.Content.ContentValues values = new Android.Content.ContentValues();
            values.Put("_id", id);
            try
            {
                resolver.Update(currentAPN, values, null, null);

                Android.Database.ICursor c = resolver.Query(currentAPN, new string[] { "name", "apn" }, "_id=" + id.ToString(), null, null);
                if (c != null)
                {
                    ok = true;
                    c.Close();
                }
            }
            catch
            {

            }
            return ok;
        }


        /// <summary>
        /// Resolves one setting. A non-empty value in apn_settings wins; otherwise the cursor's
        /// current row supplies the column of the same name, if that column exists. A non-null
        /// result is stored under key and returned. When both sources are missing or null, "" is
        /// returned and apn_settings is left unchanged.
        /// </summary>
        static string GetVal(System.Collections.Hashtable apn_settings, Android.Database.ICursor apu, string key)
        {
            // An empty string in apn_settings counts as missing, so a blank entry cannot hide the
            // column value.
            string val = JalreRio.WkUtil.ToString(apn_settings[key]);
            if (string.IsNullOrEmpty(val))
            {
                int vv = apu.GetColumnIndex(key);
                if (vv >= 0)
                {
                    val = apu.GetString(vv);
                }
            }
            if (val == null)
            {
                return "";
            }

            // Overwriting an existing key and adding a new one are kept apart because
            // Hashtable.Add throws on a duplicate key.
            if (apn_settings.ContainsKey(key))
            {
                apn_settings[key] = val;
            }
            else
            {
                apn_settings.Add(key, val);
            }
            return val;
        }



        /// <summary>
        /// Updates the cached readings and notifies the scheduler on every signal change. For GSM,
        /// a reading of 0 or 99 gives level 0, 1-5 gives 1, 6-13 gives 2, 14-19 gives 3, 20-25
        /// gives 4, and 26 upward gives 5; for example, a reading of 17 gives level 3.
        /// </summary>
        public override void OnSignalStrengthsChanged(Android.Telephony.SignalStrength signalStrength)
        {
            base.OnSignalStrengthsChanged(signalStrength);

            if (signalStrength.IsGsm == true)
            {
                // 99 is treated as no reading and stored as 0.
                if (signalStrength.GsmSignalStrength != 99)
                {
                    iSignalstaerke = signalStrength.GsmSignalStrength;
                }
                else
                {
                    iSignalstaerke = 0;
                }
                int level = 0;
                if (iSignalstaerke <= 0 || iSignalstaerke > 99)
                {
                    level = 0;
                }
                else if (iSignalstaerke >= 1 && iSignalstaerke <= 5)
                {
                    level = 1;
                }
                else if (iSignalstaerke >= 6 && iSignalstaerke <= 13)
                {
                    level = 2;
                }
                else if (iSignalstaerke >= 14 && iSignalstaerke <= 19)
                {
                    level = 3;
                }
                else if (iSignalstaerke >= 20 && iSignalstaerke <= 25)
                {
                    level = 4;
                }
                else if (iSignalstaerke >= 26)
                {
                    level = 5;
                }
                signalLevelValue = level;
            }
            else
            {
                // Non-GSM readings store the CDMA dBm value as it is and skip the level
                // calculation, so SignalLevel keeps its previous value.
                iSignalstaerke = signalStrength.CdmaDbm;
            }
            // Runs after the cached fields are updated, so the instance the scheduler receives
            // already carries the new values.
            JalreRio.WkScheduler<Interfaces.IWkTelephony>.Instance.ScheduleData(this);
        }

        /// <summary>
        /// The raw reading in GSM units or CDMA dBm, depending on the last callback; it is 0 before
        /// any callback.
        /// </summary>
        public int SignalStrength
        {
            get
            {
                return iSignalstaerke;
            }
        }

        /// <summary>
        /// A level from 0 to 5 from the last GSM reading; it is 0 before any GSM callback.
        /// </summary>
        public int SignalLevel
        {
            get
            {
                return signalLevelValue;
            }
        }

        /// <summary>
        /// Both overloads only notify the scheduler; the connection state itself is read on demand
        /// through GetDataState.
        /// </summary>
        public override void OnDataConnectionStateChanged(Android.Telephony.DataConnectionStatus state)
        {
            base.OnDataConnectionStateChanged(state);
            JalreRio.WkScheduler<Interfaces.IWkTelephony>.Instance.ScheduleData(this);
        }

        public override void OnDataConnectionStateChanged(Android.Telephony.DataConnectionStatus state, Android.Telephony.NetworkType networkType)
        {
            base.OnDataConnectionStateChanged(state, networkType);
            JalreRio.WkScheduler<Interfaces.IWkTelephony>.Instance.ScheduleData(this);
        }



        /// <summary>
        /// Gets the device id.
        /// </summary>
        /// <returns>The device id.</returns>
        public string DeviceId
        {
            // All getters below share one pattern: any exception from TelephonyManager, such as a
            // SecurityException when a needed permission is missing, is swallowed and a fallback
            // value is returned. An empty string can therefore mean a failure or simply no value.
            get
            {
                try
                {
                    return mTelephonyManager.DeviceId;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Gets the device software version.
        /// </summary>
        /// <returns>The device software version.</returns>
        public string DeviceSoftwareVersion
        {
            get
            {
                try
                {
                    return mTelephonyManager.DeviceSoftwareVersion;
                }
                catch (Exception)
                {
                    // The string getters fall back to "", but this one reports failure as "00.00".
                    return "00.00";
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has icc card.
        /// </summary>
        /// <value><c>true</c> if this instance has icc card; otherwise, <c>false</c>.</value>
        public bool HasIccCard
        {
            get
            {
                try
                {
                    return mTelephonyManager.HasIccCard;
                }
                catch (Exception)
                {
                    // A failure is reported as no card present.
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is network roaming.
        /// </summary>
        /// <value><c>true</c> if this instance is network roaming; otherwise, <c>false</c>.</value>
        public bool IsNetworkRoaming
        {
            get
            {
                try
                {
                    return mTelephonyManager.IsNetworkRoaming;
                }
                catch (Exception)
                {
                    // A failure is reported as not roaming.
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets the line1 number.
        /// </summary>
        /// <value>The line1 number.</value>
        public string Line1Number
        {
            get
            {
                try
                {
                    return mTelephonyManager.Line1Number;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Gets the network country iso.
        /// </summary>
        /// <value>The network country iso.</value>
        public string NetworkCountryIso
        {
            get
            {
                try
                {
                    return mTelephonyManager.NetworkCountryIso;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Gets the network operator.
        /// </summary>
        /// <value>The network operator.</value>
        public string NetworkOperator
        {
            get
            {
                try
                {
                    return mTelephonyManager.NetworkOperator;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Gets the name of the network operator.
        /// </summary>
        /// <value>The name of the network operator.</value>
        public string NetworkOperatorName
        {
            get
            {
                try
                {
                    return mTelephonyManager.NetworkOperatorName;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Gets the sim country iso.
        /// </summary>
        /// <value>The sim country iso.</value>
        public string SimCountryIso
        {
            get
            {
                try
                {
                    return mTelephonyManager.SimCountryIso;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Gets the sim operator.
        /// </summary>
        /// <value>The sim operator.</value>
        public string SimOperator
        {
            get
            {
                try
                {
                    return mTelephonyManager.SimOperator;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Gets the name of the sim operator.
        /// </summary>
        /// <value>The name of the sim operator.</value>
        public string SimOperatorName
        {
            get
            {
                try
                {
                    return mTelephonyManager.SimOperatorName;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Gets the sim serial number.
        /// </summary>
        /// <value>The sim serial number.</value>
        public string SimSerialNumber
        {
            get
            {
                try
                {
                    return mTelephonyManager.SimSerialNumber;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Gets the subscriber id.
        /// </summary>
        /// <value>The subscriber id.</value>
        public string SubscriberId
        {
            get
            {
                try
                {
                    return mTelephonyManager.SubscriberId;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Gets the voice mail alpha tag.
        /// </summary>
        /// <value>The voice mail alpha tag.</value>
        public string VoiceMailAlphaTag
        {
            get
            {
                try
                {
                    return mTelephonyManager.VoiceMailAlphaTag;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Gets the voice mail number.
        /// </summary>
        /// <value>The voice mail number.</value>
        public string VoiceMailNumber
        {
            get
            {
                try
                {
                    return mTelephonyManager.VoiceMailNumber;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Gets the state of the call.
        /// </summary>
        /// <returns>The call state.</returns>
        public WkCallState GetCallState()
        {
            try
            {
                // The cast keeps the numeric value, so each WkCallState member must have the same
                // number as the matching Android call state; the same holds for the casts in the
                // Get methods below.
                return (WkCallState)mTelephonyManager.CallState;
            }
            catch (Exception)
            {
                return Interfaces.WkCallState.Undefined;
            }
        }

        /// <summary>
        /// Gets the type of the data activity.
        /// </summary>
        /// <returns>The data activity.</returns>
        public WkDataActivity GetDataActivity()
        {
            try
            {
                return (WkDataActivity)mTelephonyManager.DataActivity;
            }
            catch (Exception)
            {
                return Interfaces.WkDataActivity.None;
            }
        }

        /// <summary>
        /// Gets the state of the data.
        /// </summary>
        /// <returns>The data state.</returns>
        public WkDataState GetDataState()
        {
            try
            {
                return (WkDataState)mTelephonyManager.DataState;
            }
            catch (Exception)
            {
                return Interfaces.WkDataState.Unknown;
            }
        }

        /// <summary>
        /// Gets the type of the network.
        /// </summary>
        /// <returns>The network type.</returns>
        public WkNetworkType GetNetworkType()
        {
            try
            {
                return (WkNetworkType)mTelephonyManager.NetworkType;
            }
            catch (Exception)
            {
                return Interfaces.WkNetworkType.Unknown;
            }
        }

        /// <summary>
        /// Gets the type of the phone.
        /// </summary>
        /// <returns>The phone type.</returns>
        public WkPhoneType GetPhoneType()
        {
            try
            {
                return (WkPhoneType)mTelephonyManager.PhoneType;
            }
            catch (Exception)
            {
                return Interfaces.WkPhoneType.None;
            }
        }

        /// <summary>
        /// Gets the state of the sim.
        /// </summary>
        /// <returns>The sim state.</returns>
        public WkSimState GetSimState()
        {
            try
            {
                return (WkSimState)mTelephonyManager.SimState;
            }
            catch (Exception)
            {
                // A failure is reported as Absent, the same as a missing SIM.
                return Interfaces.WkSimState.Absent;
            }
        }
    }

    /// <summary>
    /// A registered activity that is not the launcher; it only runs the base OnCreate and sets no
    /// layout.
    /// </summary>
    [Android.App.Activity(Label = "ActivityAdapter", MainLauncher = false, Icon = "@drawable/icon")]
    public class ActivityAdapter : Android.App.Activity
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
        }
    }
}
