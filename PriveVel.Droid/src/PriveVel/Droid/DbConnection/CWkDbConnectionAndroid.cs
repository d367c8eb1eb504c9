/*
 * Implements the connection adapter on Android's SQLiteDatabase. Open attaches either to an
 * in-memory database shared through a static helper, when the name is null, or to a file in the
 * environment's database directory, creating it if a plain open fails. Close leaves the shared
 * in-memory database open. Queries and statements run under one static lock shared by all
 * connections. Static counters record how many of each have run since the first one. Commit marks
 * the transaction successful before ending it, while Rollback only ends it.
 */
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Java.IO;
using System;
using System.IO;
using System.Threading;
using WkDbInterface;
using JalreRio;

namespace PriveVel.Droid.DbConnection
{
    public class CWkDbConnectionAndroid : IWkDbConnectionAdapter
    {
        /// <summary>
        /// Static, so shared by every connection; SQLQuery and SQLExecute increment these, and
        /// m_CountStart is set by whichever of the two runs first.
        /// </summary>
        private static int m_CountExec;
        private static int m_CountQuery;
        private static DateTime m_CountStart = DateTime.MinValue;

        /// <summary>
        /// Created on the first Open with a null name and reused afterwards, so every in-memory
        /// connection sees the same database.
        /// </summary>
        private static MemoryOpenHelper m_SQLiteHelper;

        /// <summary>
        /// One lock for all instances, so locked sections of different connections never overlap.
        /// </summary>
        private readonly static Object m_Semaphore = new Object();

        private SQLiteDatabase m_db;

        /// <summary>
        /// Set for the in-memory case; Close returns early when it is set.
        /// </summary>
        private bool m_isMemory;

        public int GetCountExec()
        {
            return m_CountExec;
        }

        public int GetCountQuery()
        {
            return m_CountQuery;
        }

        public DateTime GetCountStart()
        {
            return m_CountStart;
        }

        /// <returns>true, wenn neu angelegt wurde</returns>
        public bool Open(string dbname)
        {
            // Throws while m_db is still set; after Close of a file database, m_db is null and the
            // instance can be opened again.
            if (m_db != null)
            {
                throw new WkException(LNG.DE(CWKLNG.WKT_(72919)));
            }

            SQLiteDatabase.ICursorFactory factory = null;

            String sdCard, path;
            // A SQLiteOpenHelper without a name gives an in-memory database. The return value is
            // true only for the call that created the helper; later null-name opens return false.
            if (dbname == null)
            {
                bool memory = false;
                if (m_SQLiteHelper == null)
                {
                    m_SQLiteHelper = new MemoryOpenHelper(WkActivity.Instance);
                    memory = true;
                }
                m_db = m_SQLiteHelper.WritableDatabase;
                m_isMemory = true;

                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("CWkDbConnectionAndroid.Open ") + memory + CWKLNG.NOWKT(" m_db=") + m_db);
                WkEnvironment.Instance.Logger.Flush();
                String make = m_db.Path;

                return memory;
            }

            sdCard = WkEnvironment.Instance.GetDatabaseDirectory();
            path = System.IO.Path.Combine(sdCard, dbname);
            // The existence check only writes a log entry; it does not decide which open path
            // runs.
            using (var file = new Java.IO.File(path))
            {
                if (file.Exists())
                {
                    WkEnvironment.Instance.Logger.log(LNG.DE(CWKLNG.NOWKT("Datei {0} existiert."), path));
                }
                else
                {
                    WkEnvironment.Instance.Logger.log(LNG.DE(CWKLNG.NOWKT("Datei {0} existiert nicht."), path));
                }
            }

            // A successful read/write open returns false ("not newly created"). Any exception from
            // it leads to OpenOrCreateDatabase below and a true result.
            try
            {
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Info: Perform OpenDatabase.") + CWKLNG.NOWKT(" Thread:") + Thread.CurrentThread.GetHashCode().ToString());
                m_db = SQLiteDatabase.OpenDatabase(path, factory, DatabaseOpenFlags.OpenReadwrite);
                WkEnvironment.StaticRescanFile(path);
                return false;
            }
            catch (Exception ex)
            {
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Info: OpenDatabase failed.") + CWKLNG.BL + ex.Message);
            }

            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Info: Perform OpenOrCreateDatabase.") + CWKLNG.BL + Thread.CurrentThread.GetHashCode().ToString());
            m_db = SQLiteDatabase.OpenOrCreateDatabase(path, factory);
            WkEnvironment.StaticRescanFile(path);

            return true;
        }

        public void Close()
        {
            // When this connection uses the shared in-memory database, Close leaves it open, because
            // closing it would discard its contents.
            if (m_isMemory)
            {
                return;
            }
            if (m_db == null)
            {
                return;
            }

            m_db.Close();
            m_db.Dispose();
            m_db = null;
        }

        public void BeginnTransaction()
        {
            CheckValid();
            m_db.BeginTransaction();
        }

        public void Commit()
        {
            CheckValid();
            m_db.SetTransactionSuccessful();
            m_db.EndTransaction();
        }

        /// <summary>
        /// Ending without SetTransactionSuccessful makes SQLite discard the transaction's changes.
        /// </summary>
        public void Rollback()
        {
            CheckValid();
            m_db.EndTransaction();
        }

        public IWkDbCursorAdapter SQLQuery(string sql, params object[] args)
        {
            // Each argument becomes an invariant-culture string, so 1.5 is bound as "1.5" whatever
            // the device locale, and null stays null; no arguments means null selection args.
            String[] selectionArgs = args == null || args.Length == 0 ? null : Array.ConvertAll(args, a => a == null ? null : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture));

            AndroidWkDbCursor q;

            // Only the RawQuery call is inside the lock; the counters below are updated after it
            // is released.
            lock (m_Semaphore)
            {
                ICursor cur = m_db.RawQuery(sql, selectionArgs);
                q = new AndroidWkDbCursor(cur);
            }

            if (m_CountStart == DateTime.MinValue)
            {
                m_CountStart = DateTime.Now;
            }

            m_CountQuery++;

            return q;
        }

        public void SQLExecute(string sql, params object[] args)
        {
            CheckValid();

            lock (m_Semaphore)
            {
                // Any failure is logged and rethrown as a WkException with the original as inner
                // exception; the counters change only after a successful statement.
                try
                {
                    if (args == null || args.Length == 0)
                        m_db.ExecSQL(sql);
                    else
                        m_db.ExecSQL(sql, Array.ConvertAll(args, a => a == null ? null : (Java.Lang.Object)Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)));
                }
                catch (Exception ex)
                {
                    WkEnvironment.Instance.Logger.error(LNG.DE(CWKLNG.NOWKT("Fehler bei {0}."), CWKLNG.NOWKT("SQLExecute")) + CWKLNG.CR + ex);
                    throw new WkException(LNG.DE(CWKLNG.WKT_(72920), CWKLNG.NOWKT("SQLExecute")), ex);
                }

                if (m_CountStart == DateTime.MinValue)
                {
                    m_CountStart = DateTime.Now;
                }

                m_CountExec++;
            }
        }

        /// <summary>
        /// Returns 1 when selecting the column succeeds and 2 after adding it. Exceptions from the
        /// probe are swallowed, so any failing probe leads to the ALTER. Names and default are
        /// inserted as given: ("orders","note","TEXT","''") builds "ALTER TABLE orders ADD note
        /// TEXT DEFAULT ''", so text defaults must carry their own quotes.
        /// </summary>
        public int AddColIfNotExists(string tableName, string colName, string colType, string defaultval)
        {
            string qry = CWKLNG.NOWKT("SELECT ") + colName + CWKLNG.NOWKT(" FROM ") + tableName + CWKLNG.NOWKT(" LIMIT 1");

            try
            {
                var cur = SQLQuery(qry);
                if (cur != null)
                {
                    return 1; // existiert
                }
            }
            catch { }

            // erstellen
            qry = String.Format(CWKLNG.NOWKT("ALTER TABLE {0} ADD {1} {2} DEFAULT {3}"), tableName, colName, colType, defaultval);
            SQLExecute(qry);

            return 2;
        }

        private void CheckValid()
        {
            if (m_db == null)
            {
                throw new WkException(LNG.DE(CWKLNG.WKT_(72921)));
            }
        }

        /// <summary>
        /// Version 1 with empty create and upgrade callbacks, so the schema comes only from SQL run
        /// through the connection; Open uses the name-less constructor.
        /// </summary>
        private class MemoryOpenHelper : SQLiteOpenHelper
        {
            public MemoryOpenHelper(Context context)
                : base(context, null, null, 1)
            {

            }

            public MemoryOpenHelper(Context context, string name)
                : base(context, name, null, 1)
            {

            }

            public override void OnCreate(SQLiteDatabase sqLiteDatabase)
            {

            }

            public override void OnUpgrade(SQLiteDatabase sqLiteDatabase, int i, int i1)
            {

            }
        }
    }
}
