/*
 * Runs SQL over the database connection registered for the current thread and reads the results by
 * column name. The constructor looks up the connection by the thread's hash code. SQLQuery and
 * SQLExecute pass this object to that connection, and the cursor adapter is supplied through the
 * iCursorInterInterface setter. After a query, a map from upper-cased column names to positions is
 * built, and every named getter looks its name up there, so reads by name work only between
 * SQLQuery and Close. Results can also be copied into a WkDataTable, either typed per column or
 * entirely as strings.
 */
namespace WkDbInterface
{
    using System;
    using System.Data;
    using System.Threading;
    using JalreRio;

    public class CWkDbCursor : IWkDataCursor, IWkDataItem
    {
        /// <summary>
        /// Write-only hook through which the cursor adapter is set; all reads go through
        /// m_wkDbCursor.
        /// </summary>
        public IWkDbCursorAdapter iCursorInterInterface { set { m_wkDbCursor = value; } }

        #region private attribute
        private IWkDbCursorAdapter m_wkDbCursor;

        private CWkDbConnection m_wkDbConnection;

        /// <summary>
        /// Maps each upper-cased column name to its index. It is rebuilt on every SQLQuery and
        /// cleared by Close; while it is null, named getters throw.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, int> m_mapFieldName2ID;
        #endregion

        #region public
        public bool HasBeenCreated
        {
            get
            {
                if (m_wkDbConnection == null) return false;
                return m_wkDbConnection.HasBeenCreated;
            }
        }

        public int GetConnCount()
        {
            if (m_wkDbConnection == null) return 0;
            return m_wkDbConnection.DbConnCount;
        }

        /// <summary>
        /// Static across all cursors on all threads. The constructor logs the connection count only
        /// when it differs from the last logged value, so counts 2, 2, 3 produce two log lines.
        /// </summary>
        private static int m_iOldCount = -1;

        public CWkDbCursor()
        {
            // If this lookup yields null, GetConnCount gives 0 and later operations throw through
            // CheckValid.
            m_wkDbConnection = CWkDbConnection.GetConnetion2ThreadId(Thread.CurrentThread.GetHashCode());

            int iCount = GetConnCount();
            if (iCount == m_iOldCount) return;
            m_iOldCount = iCount;
            WkEnvironment.Instance.Logger.debug("DbCursor-1: " + iCount);
        }

        /// <summary>
        /// These counters return -1 (or DateTime.MinValue for the start time) when there is no
        /// connection, rather than throwing.
        /// </summary>
        public int GetCountQuery()
        {
            if (m_wkDbConnection == null) return -1;
            return m_wkDbConnection.GetCountQuery();
        }

        public int GetCountExec()
        {
            if (m_wkDbConnection == null) return -1;
            return m_wkDbConnection.GetCountExec();
        }

        public DateTime GetCountStart()
        {
            if (m_wkDbConnection == null) return DateTime.MinValue;
            return m_wkDbConnection.GetCountStart();
        }

        /// <summary>Each ? of sql outside a literal takes the next of args as a bound value.</summary>
        public void SQLExecute(string sql, params object[] args)
        {
            this.CheckValid();
            m_wkDbConnection.SQLExecute(sql, this, args);
        }

        public bool ExistsTable(string tableName)
        {
            // Single quotes in the name are doubled before it is formatted into the literal, so
            // a'b becomes a''b. The query replaces any earlier result held by this cursor.
            if (tableName == null) return false;
            string strSQL = @"SELECT COUNT(*) AS NUM FROM sqlite_master WHERE type = '{0}' AND name = '{1}'";
            SQLQuery(string.Format(strSQL, new string[]{"table", tableName.Replace("'", "''")}));

            // Returns false when the count query yields no row; otherwise it reads NUM through the
            // column map that SQLQuery has just built.
            bool bMovable = MoveToFirst();
            if (bMovable == false) return false;

            int iN = GetInt("NUM");
            return (iN > 0);
        }

        public void SQLQuery(string sql, params object[] args)
        {
            this.CheckValid();
            m_wkDbConnection.SQLQuery(sql, this, args);
            // Moves to the first row only when rows exist, so reads right after the query see row
            // 0 without a separate MoveToFirst.
            if (this.Count()>0)
            {
                this.MoveToFirst();
            }
            string[] fieldNames = this.GetColumnNames();
            // The map is replaced even when the column names are null. The empty map then makes
            // named reads fail with the unknown-field error instead of the null-map error.
            m_mapFieldName2ID = new System.Collections.Generic.Dictionary<string, int>();
            if (fieldNames == null)
            {
                return;
            }
            for (int i = 0; i < fieldNames.Length; i++)
            {
                // Names are already upper-cased, so duplicates, including names that differ only
                // in case, keep the first index; Dictionary.Add throws on the later one and the
                // catch drops it.
                try
                {
                    m_mapFieldName2ID.Add(fieldNames[i], i);
                }
                catch
                {
                    // reserve ID is already in the hashtable
                }
            }
        }

        public int AddColIfNotExists(string tableName, string colName, string colType, string defaultval )
        {
            this.CheckValid();
            return m_wkDbConnection.AddColIfNotExists(tableName, colName, colType, defaultval, this);
        }

        /// <summary>
        /// Requires a connection but not an open cursor. The adapter is closed if present, and both
        /// the adapter and the column map are dropped, so later reads throw until another query
        /// runs.
        /// </summary>
        public void Close()
        {
            this.CheckValid();
            if (m_wkDbCursor != null)
            {
                m_wkDbCursor.Close();
            }
            m_wkDbCursor = null;

            m_mapFieldName2ID = null;
        }

        public bool MoveToPosition(int pos)
        {
            this.CheckValidCursor();
            return m_wkDbCursor.MoveToPosition(pos);
        }

        public bool MoveToFirst()
        {
            this.CheckValidCursor();
            return m_wkDbCursor.MoveToFirst();
        }

        public bool MoveToNext()
        {
            this.CheckValidCursor();
            return m_wkDbCursor.MoveToNext();
        }

        /// <summary>
        /// Reads by position and returns the adapter's string value for column i.
        /// </summary>
        public object GetObject(int i)
        {
            return m_wkDbCursor.GetString(i);
        }

        /// <summary>
        /// The name is upper-cased to match the map keys; an unknown name throws WkException rather
        /// than returning a default, as in each named getter.
        /// </summary>
        public string GetString(string strFieldName)
        {
            this.CheckValidCursor();
            strFieldName = strFieldName.ToUpper();

            int index = this.GetColumnIndex(strFieldName);
            return m_wkDbCursor.GetString(index);
        }

        public long GetLong(string strFieldName)
        {
            this.CheckValidCursor();
            strFieldName = strFieldName.ToUpper();

            int index = this.GetColumnIndex(strFieldName);
            return m_wkDbCursor.GetLong(index);
        }

        public int GetInt(string strFieldName)
        {
            this.CheckValidCursor();
            strFieldName = strFieldName.ToUpper();

            int index = this.GetColumnIndex(strFieldName);
            return m_wkDbCursor.GetInt(index);
        }

        public double GetDouble(string strFieldName)
        {
            this.CheckValidCursor();
            strFieldName = strFieldName.ToUpper();

            int index = this.GetColumnIndex(strFieldName);
            return m_wkDbCursor.GetDouble(index);
        }

        public COleDateTime GetDateTime(string strFieldName)
        {
            this.CheckValidCursor();
            strFieldName = strFieldName.ToUpper();

            int index = this.GetColumnIndex(strFieldName);
            return m_wkDbCursor.GetDateTime(index);
        }

        /// <summary>
        /// Column i gets types[i], and columns beyond the types array become string. For example,
        /// three columns with types {int} give int, string, string. int, long, double, COleDateTime
        /// and string are read directly; any other type is read as text and passed to typeConverter
        /// together with the row index. A null converter or no types falls back to the all-string
        /// overload.
        /// </summary>
        public WkDataTable ToDataTable( Interfaces.IWkTypeConverter typeConverter, params Type[] types)
        {
            if (typeConverter == null || types == null || types.Length==0) return ToDataTable();

            this.CheckValidCursor();

            string[] fieldNames = m_wkDbCursor.GetColumnNames();
            // Null column names give null, while zero columns give an empty table that still
            // carries its name.
            if (fieldNames == null) return null;

            WkDataTable dataTable = new WkDataTable();
            dataTable.TableName = "DB Data Table";
            if (fieldNames.Length == 0) return dataTable;

            int i;
            for (i = 0; i < fieldNames.Length; i++)
            {
                if (i < types.Length)
                {
                    dataTable.Columns.Add(fieldNames[i].ToUpper(), types[i]);
                }
                else
                {
                    dataTable.Columns.Add(fieldNames[i].ToUpper(), typeof(string));
                }
            }

            // Walks every row by absolute position, so after a non-empty copy the cursor is left
            // on the last row.
            int iC = m_wkDbCursor.Count();
            for (int j = 0; j < iC; j++)
            {
                m_wkDbCursor.MoveToPosition(j);

                DataRow row = dataTable.NewRow();
                for (i = 0; i < fieldNames.Length; i++)
                {
                    if (i >= types.Length)
                    {
                        row[i] = m_wkDbCursor.GetString(i);
                    }
                    else if (types[i] == typeof(int))
                    {
                        row[i] = m_wkDbCursor.GetInt(i);
                    }
                    else if (types[i] == typeof(long))
                    {
                        row[i] = m_wkDbCursor.GetLong(i);
                    }
                    else if (types[i] == typeof(double))
                    {
                        row[i] = m_wkDbCursor.GetDouble(i);
                    }
                    else if (types[i] == typeof(COleDateTime))
                    {
                        row[i] = m_wkDbCursor.GetDateTime(i);
                    }
                    else if (types[i] == typeof(string))
                    {
                        row[i] = m_wkDbCursor.GetString(i);
                    }
                    else
                    {
                        if (typeConverter != null) row[i] = typeConverter.Convert(j, types[i], m_wkDbCursor.GetString(i));
                    }
                }
                dataTable.Rows.Add(row);
            }

            return dataTable;
        }

        /// <summary>
        /// Every column is typed string and filled through GetString, whatever its stored type.
        /// </summary>
        public WkDataTable ToDataTable()
        {
            this.CheckValidCursor();

            string[] fieldNames = m_wkDbCursor.GetColumnNames();
            if (fieldNames == null) return null;

            WkDataTable dataTable = new WkDataTable();
            dataTable.TableName = "DB Data Table";
            if (fieldNames.Length == 0) return dataTable;

            int i;
            for (i = 0; i < fieldNames.Length; i++)
            {
                dataTable.Columns.Add(fieldNames[i].ToUpper(), typeof(string));
            }

            int iC = m_wkDbCursor.Count();
            for (int j = 0; j < iC; j++)
            {
                m_wkDbCursor.MoveToPosition(j);

                DataRow row = dataTable.NewRow();
                for (i = 0; i < fieldNames.Length; i++)
                {
                    row[i] = m_wkDbCursor.GetString(i);
                }
                dataTable.Rows.Add(row);
            }

            return dataTable;
        }

        public int Count()
        {
            this.CheckValidCursor();
            return m_wkDbCursor.Count();
        }

        public bool IsLast()
        {
            this.CheckValidCursor();
            return m_wkDbCursor.IsLast();
        }

        public int ColumnCount()
        {
            return this.GetColumnNames().Length;
        }
        public string[] GetColumnNames()
        {
            this.CheckValidCursor();
            // Names are upper-cased so they match the keys that GetColumnIndex looks up.
            string[] columnNames = m_wkDbCursor.GetColumnNames();
            if (columnNames == null) return null;
            for (int i = 0; i < columnNames.Length; i++)
            {
                columnNames[i] = columnNames[i].ToUpper();
            }
            return columnNames;
        }
        #endregion

        #region private
        private void CheckValid()
        {
            if (this.m_wkDbConnection == null) throw new WkException(LNG.DE("Datenbankverbindung fehlt."));
        }
        /// <summary>
        /// Checks the connection first, then that the adapter exists, then that it is still open,
        /// each failure with its own WkException message.
        /// </summary>
        private void CheckValidCursor()
        {
            this.CheckValid();

            if (this.m_wkDbCursor == null) throw new WkException(LNG.DE("Kursor fehlt."));

            if (this.IsClosed() == true) throw new WkException(LNG.DE("Kursor ist bereits geschlossen."));
        }
        /// <summary>
        /// Treats a missing adapter as closed, but still throws first when there is no connection.
        /// </summary>
        private bool IsClosed()
        {
            CheckValid();
            if (m_wkDbCursor == null) return true;
            return m_wkDbCursor.IsClosed();
        }
        public bool IsNull(int i)
        {
            this.CheckValidCursor();
            return m_wkDbCursor.IsNull(i);
        }

        private int GetColumnIndex(string colname)
        {
            // Upper-cases again, so a name already upper-cased by the caller is unaffected. A
            // failed lookup puts the name in the exception message.
            int i = -1;
            colname=colname.ToUpper();
            if (this.m_mapFieldName2ID == null) throw new WkException(LNG.DE("Fehler in GetColumnIndex: mapFieldName2ID ist null!"));
            if (this.m_mapFieldName2ID.TryGetValue(colname, out i)==false)
            {
                throw new WkException(LNG.DE("Feldname unbekannt") + CWKLNG.COLONBL + colname);
            }
            return i;
        }
        #endregion
    }
} // End of namespace
