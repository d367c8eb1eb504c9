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
        IWkDbCursorAdapter SQLQuery(string sql);
        void SQLExecute(string sql);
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
