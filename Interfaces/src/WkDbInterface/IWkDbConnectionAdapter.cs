using System;

namespace WkDbInterface
{
    /// <summary>
    /// Transactions run from BeginnTransaction until Commit or Rollback.
    /// </summary>
    public interface IWkDbConnectionAdapter
    {
        bool Open(string dbname);
        void Close();
        void BeginnTransaction();
        void Commit();
        void Rollback();
        /// <summary>args (may be null or empty) are bound to the ? placeholders of sql in order.</summary>
        IWkDbCursorAdapter SQLQuery(string sql, params object[] args);
        void SQLExecute(string sql, params object[] args);
        /// <summary>
        /// Adds the column only when missing, so calling it again is harmless.
        /// </summary>
        int AddColIfNotExists(string tableName, string colName, string colType, string defaultval);
        /// <summary>
        /// Execute and query counters counted since GetCountStart.
        /// </summary>
        int GetCountExec();
        int GetCountQuery();
        DateTime GetCountStart();
    }
}
