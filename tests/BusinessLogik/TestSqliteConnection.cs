using System;
using System.IO;
using Android.Database.Sqlite;
using JalreRio;
using PriveVel.Droid.DbConnection;
using WkDbInterface;

namespace Tests.BusinessLogik
{
    /// <summary>
    /// Minimal connection for the tests: the app's SQLite file (the Mono.Android stand-in's
    /// SQLiteDatabase) in the environment's database folder, read through 010's AndroidWkDbCursor,
    /// values bound to the ? placeholders as text as the device connection binds them.
    /// </summary>
    public class TestSqliteConnectionFactory : IWkDbConnectionFactory
    {
        public string CONCAT => " || ";
        public string DATETIME_NOW => "'" + COleDateTime.Current().ToSqlDateTime() + "'";
        public string DBTYPE => "Android.Database.Sqlite";
        public IWkDbConnectionAdapter CreateConnection() => new TestSqliteConnection();
    }

    public class TestSqliteConnection : IWkDbConnectionAdapter
    {
        SQLiteDatabase m_Db;
        int m_Exec, m_Query;

        static string[] Args(object[] args) =>
            args == null || args.Length == 0 ? null : Array.ConvertAll(args, a => a == null ? null : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture));

        public bool Open(string dbname)
        {
            string path = Path.Combine(WkEnvironment.Instance.GetDatabaseDirectory(), dbname);
            bool created = !File.Exists(path);
            m_Db = SQLiteDatabase.OpenOrCreateDatabase(path, null);
            return created;
        }

        public void Close() { m_Db?.Close(); m_Db = null; }
        public void BeginnTransaction() => m_Db.BeginTransaction();
        public void Commit() { m_Db.SetTransactionSuccessful(); m_Db.EndTransaction(); }
        public void Rollback() => m_Db.EndTransaction();

        public IWkDbCursorAdapter SQLQuery(string sql, params object[] args)
        {
            m_Query++;
            return new AndroidWkDbCursor(m_Db.RawQuery(sql, Args(args)));
        }

        public void SQLExecute(string sql, params object[] args)
        {
            m_Exec++;
            string[] a = Args(args);
            if (a == null)
                m_Db.ExecSQL(sql);
            else
                m_Db.ExecSQL(sql, Array.ConvertAll(a, s => (Java.Lang.Object)s));
        }

        public int AddColIfNotExists(string tableName, string colName, string colType, string defaultval)
        {
            try { SQLQuery("SELECT " + colName + " FROM " + tableName + " LIMIT 1"); return 1; }
            catch { }
            SQLExecute(string.Format("ALTER TABLE {0} ADD {1} {2} DEFAULT {3}", tableName, colName, colType, defaultval));
            return 2;
        }

        public int GetCountExec() => m_Exec;
        public int GetCountQuery() => m_Query;
        public DateTime GetCountStart() => DateTime.MinValue;
    }
}
