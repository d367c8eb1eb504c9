/*
 * Cursor over query rows. Positioning calls report whether the move succeeded, typed getters read
 * a column of the current row by index, and IsNull separates a missing value from what a getter
 * returns. Close releases the cursor.
 */
using JalreRio;

namespace WkDbInterface
{
    public interface IWkDbCursorAdapter
    {
        void Close();
        bool MoveToPosition(int pos);
        bool MoveToFirst();
        bool MoveToNext();
        string GetString(int i);
        long GetLong(int i);
        int GetInt(int i);
        double GetDouble(int i);
        COleDateTime GetDateTime(int i);
        int Count();
        bool IsLast();
        bool IsNull(int i);
        bool IsClosed();
        string[] GetColumnNames();
    }
}
