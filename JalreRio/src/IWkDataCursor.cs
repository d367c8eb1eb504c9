namespace JalreRio {
    /// <summary>
    /// The cursor is itself the current row. MoveToPosition changes which row the IWkDataItem
    /// getters read.
    /// </summary>
    public interface IWkDataCursor : IWkDataItem {
        bool MoveToPosition(int pos);
        int Count();
        /// <summary>
        /// Close the database.
        /// </summary>
        void Close();
        /// <summary>
        /// returns the number of open database connections, for debug purposes only
        /// </summary>
        int GetConnCount();
    }
}
