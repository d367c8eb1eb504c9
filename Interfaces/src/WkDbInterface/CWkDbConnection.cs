/*
 * Hands out shared database connections built by a factory that Create must register once, before
 * connections are requested. GetConnetion2ThreadId returns a cached instance that it creates on
 * first use, and DeleteConnetion2ThreadId removes and closes it; each instance wraps an
 * IWkDbConnectionAdapter opened on the registered database name. Transactions nest by counting:
 * only the outermost BeginnTransaction, Commit or Rollback reaches the adapter, and a rollback at
 * any level makes the final outcome a rollback.
 */
using System;
using System.Collections.Generic;
using JalreRio;


namespace WkDbInterface
{
    /// <summary>
    /// Die Klasse ist ein Singleton
    /// </summary>
    public class CWkDbConnection
    {
        /// <summary>
        /// iConnectionFactory muss zum Programmstart mit der statischen Methode Create initialisiert werden
        /// </summary>
        private static IWkDbConnectionFactory static_iConnectionFactory;
        /// <summary>
        /// Close sets this to null, after which CheckValid rejects every further use of the
        /// instance.
        /// </summary>
        private IWkDbConnectionAdapter m_iwkDbConnection;


        // Liste der aktuell offenen Datenbank-Verbindungen
        private static Dictionary<long, CWkDbConnection> static_DefaultConnectionsDictionary =
                   new Dictionary<long, CWkDbConnection>();
        /// <summary>
        /// Single instance used for a factory whose type name is CWKDbConnectionFactoryIOS; it is
        /// kept outside the dictionary.
        /// </summary>
        private static CWkDbConnection wkDbConnectionIOS;

        public static CWkDbConnection GetConnetion2ThreadId(long nThreadId)
        {
            if (static_iConnectionFactory == null)
                throw new WkException(LNG.DE("static_iConnectionFactory == null"));
            // The factory is recognised by its type name alone, and since this instance is never
            // stored in the dictionary, DeleteConnetion2ThreadId cannot close it.
            if (static_iConnectionFactory.GetType().Name == "CWKDbConnectionFactoryIOS")
            {
                if (wkDbConnectionIOS != null)
                    return wkDbConnectionIOS;
                wkDbConnectionIOS = new CWkDbConnection();
                return wkDbConnectionIOS;
            }
            // The given id is overwritten with 0, so every thread shares the connection stored
            // under key 0.
            nThreadId = 0;
            CWkDbConnection defaultConn;
            if (!static_DefaultConnectionsDictionary.TryGetValue(nThreadId, out defaultConn))
            {
                defaultConn = new CWkDbConnection();
                static_DefaultConnectionsDictionary.Add(nThreadId, defaultConn);
                WkEnvironment.Instance.Logger.log(LNG.DE("Neue DB-Verbindung zum Pool hinzugefügt. Anzahl {0}, Thread {1}", static_DefaultConnectionsDictionary.Count, nThreadId));
            }
            return defaultConn;


        }

        /// <summary>
        /// Uses the id as given, so only 0 finds the pooled connection, and an unknown id does
        /// nothing. The entry is removed before Close, so it is gone even when Close throws because
        /// a transaction is still open.
        /// </summary>
        public static void DeleteConnetion2ThreadId(long nThreadId)
        {
            CWkDbConnection defaultConn;
            if (!static_DefaultConnectionsDictionary.TryGetValue(nThreadId, out defaultConn))
            {
                return;
            }
            static_DefaultConnectionsDictionary.Remove(nThreadId);
            defaultConn.Close();
            WkEnvironment.Instance.Logger.log(LNG.DE("DB-Verbindung vom Pool gelöscht. Anzahl {0}, Thread {1}", static_DefaultConnectionsDictionary.Count, nThreadId));

        }

        /// <summary>
        /// These read from the factory and throw NullReferenceException until Create has run.
        /// </summary>
        public static string CONCAT { get { return static_iConnectionFactory.CONCAT; } }
        public static string DATETIME_NOW { get { return static_iConnectionFactory.DATETIME_NOW; } }
        public static string DBTYPE { get { return static_iConnectionFactory.DBTYPE; } }
        private static string m_DbName;

        /// <summary>
        /// ist die Datenbank noch nicht vorhanden wird HasBeenCreated auf true gesetzt
        /// wurde die Datenbank vorher angelegt ist HasBeenCreated false;
        /// </summary>
        public bool HasBeenCreated { get; private set; }
        /// <summary>
        /// Static, so it counts constructed minus closed instances across all connections;
        /// DbConnCount shows this same shared value on every instance.
        /// </summary>
        private static int m_DbConnCount = 0; // zur Überwachung der nicht geschlossen Connections
        public int DbConnCount { get { return m_DbConnCount; } }


        /// <summary>
        /// Liefert den Namen der Datenbank.
        /// </summary>
        /// <returns></returns>
        public static string GetDBName()
        {
            return m_DbName;
        }

        /// <summary>
        /// Anlegen einer neuen Datenbank-Instanz
        /// </summary>
        /// <returns></returns>
        public static void Create(IWkDbConnectionFactory dbAdapter, string dbName)
        {
            // A second Create throws, so the factory and database name cannot be replaced once
            // set.
            if (static_iConnectionFactory != null)
                throw new WkException(LNG.DE("Die Datenbank wurde bereits initialisiert!"));

            static_iConnectionFactory = dbAdapter;
            m_DbName = dbName;
        }
        private short m_nTransactionLevel;
        private bool m_bRollbackInNestedTransaction;

        /// <summary>
        /// Private, so instances come only from GetConnetion2ThreadId. The adapter's Open returns
        /// true when it had to create the database, and that value becomes HasBeenCreated.
        /// </summary>
        private CWkDbConnection()
        {
            m_DbConnCount++;
            m_iwkDbConnection = static_iConnectionFactory.CreateConnection();
            HasBeenCreated = m_iwkDbConnection.Open(m_DbName);
            if (HasBeenCreated)
            {
                WkEnvironment.Instance.Logger.log(LNG.DE("Die Datenbank {0} war nicht vorhanden und wurde neu angelegt.", m_DbName));
            }
            else
            {
                WkEnvironment.Instance.Logger.log(LNG.DE("Die Datenbank {0} ist vorhanden und wurde geöffnet.", m_DbName));
            }
            m_nTransactionLevel = 0;
            m_bRollbackInNestedTransaction = false;
        }

        public Int32 GetCountExec()
        {
            if (m_iwkDbConnection == null)
                return -1;
            return m_iwkDbConnection.GetCountExec();
        }

        public Int32 GetCountQuery()
        {
            if (m_iwkDbConnection == null)
                return -1;
            return m_iwkDbConnection.GetCountQuery();
        }

        public DateTime GetCountStart()
        {
            if (m_iwkDbConnection == null)
                return DateTime.MinValue;
            return m_iwkDbConnection.GetCountStart();
        }

        public void Close()
        {
            // The counter is decremented before the checks, so it also drops when Close then
            // throws for a closed instance or an open transaction.
            m_DbConnCount--;
            CheckValid();
            if (m_nTransactionLevel > 0)
                throw new WkException(LNG.DE("Transaktion ist noch offen!"));
            m_iwkDbConnection.Close();
            m_iwkDbConnection = null;
        }

        public void CreateTables()
        {
            CheckValid();
        }

        public void DropTables()
        {
            CheckValid();
        }

        public void BeginnTransaction()
        {
            CheckValid();
            // Only the step from 0 to 1 opens a real transaction and clears the rollback flag;
            // deeper calls just count.
            m_nTransactionLevel++;
            if (m_nTransactionLevel == 1)
            {
                m_iwkDbConnection.BeginnTransaction();
                m_bRollbackInNestedTransaction = false;
            }
        }

        public void Commit()
        {
            CheckValid();
            m_nTransactionLevel--;

            if (m_nTransactionLevel < 0)
                throw new WkException(LNG.DE("zu viele Transaktionen wurden beendet"));
            // Example: Begin, Begin, Rollback, Commit. The Rollback lowers the level to 1 and sets
            // the flag, so this Commit lowers it to 0, rolls back on the adapter and throws.
            if (m_bRollbackInNestedTransaction)
            {
                if (m_nTransactionLevel == 0)
                    m_iwkDbConnection.Rollback();
                throw new WkException(LNG.DE("ein Rollback in einer inneren Transaktion wurde bereits ausgeführt. Es darf kein Commit aufgerufen werden."));
            }
            if (m_nTransactionLevel == 0)
                m_iwkDbConnection.Commit();
        }

        /// <summary>
        /// The inner Rollback calls only decrease the level. The real rollback happens at level 0,
        /// and every Rollback sets the flag.
        /// </summary>
        public void Rollback()
        {
            CheckValid();
            // Example: Begin, Begin, Rollback, Rollback. The first Rollback only lowers the level
            // to 1, and the second reaches 0 and rolls back on the adapter. The flag stays set
            // until the next outermost BeginnTransaction.
            m_nTransactionLevel--;

            if (m_nTransactionLevel < 0)
                throw new WkException(LNG.DE("zu viele Transaktionen wurden beendet"));
            m_bRollbackInNestedTransaction = true;
            if (m_nTransactionLevel == 0)
            {
                m_iwkDbConnection.Rollback();
            }
        }

        public void SQLExecute(string sql, CWkDbCursor wkDbCursor, params object[] args)
        {
            CheckValid();
            // The cursor is closed before every statement, so a cursor from an earlier query must
            // not be read after it is passed here.
            wkDbCursor.Close();
            m_iwkDbConnection.SQLExecute(sql, args);
        }

        public void SQLQuery(string sql, CWkDbCursor wkDbCursor, params object[] args)
        {
            CheckValid();
            wkDbCursor.Close();
            // The caller's cursor now wraps the adapter's result for this query.
            wkDbCursor.iCursorInterInterface = m_iwkDbConnection.SQLQuery(sql, args);
        }

        /// <summary>
        /// als tabellenname kann auch eine "table as alias" eintrag verwendet werden.
        /// dabei darf allerdings das " as " nicht klein geschrieben werden; es muss genau so wie eben gezeigt erfolgen
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="colName"></param>
        /// <param name="colType"></param>
        /// <param name="defaultval"></param>
        /// <param name="wkDbCursor"></param>
        /// <returns>Gibt 1 zurück, wenn die Spalte hinzugefügt wurde, gibt 0 zurück, wenn die Spalte schon da war</returns>
        public int AddColIfNotExists(string tableName, string colName, string colType, string defaultval, CWkDbCursor wkDbCursor)
        {
            CheckValid();
            wkDbCursor.Close();
            return m_iwkDbConnection.AddColIfNotExists(tableName, colName, colType, defaultval);
        }

        /// <summary>
        /// Guards every operation except the counter getters, which return -1 or DateTime.MinValue
        /// instead of throwing.
        /// </summary>
        private void CheckValid()
        {
            if (m_iwkDbConnection == null)
                throw new WkException(LNG.DE("Verbindungsinterface (m_iwkDbConnection) wurde nicht erzeugt oder ist bereits geschlossen."));
        }
    }
}
