/*
 * Wraps an Android ICursor in the IWkDbCursorAdapter interface; CWkDbConnectionAndroid.SQLQuery
 * creates one for each raw query. Most members forward unchanged to the wrapped cursor. Only
 * MoveToPosition and GetDateTime add logic, and Close closes the wrapped cursor.
 */
using Android.Database;
using System;
using WkDbInterface;
using JalreRio;

namespace PriveVel.Droid.DbConnection
{
    public class AndroidWkDbCursor : IWkDbCursorAdapter
    {
        private readonly ICursor m_dbCur;

        public AndroidWkDbCursor(ICursor dbCur)
        {
            m_dbCur = dbCur;
        }

        public void Close()
        {
            m_dbCur.Close();
        }

        /// <summary>
        /// Turns the absolute target into a relative move from the current position. At position 3,
        /// a target of 7 moves by +4; from the initial position -1, a target of 0 moves by +1.
        /// Negative targets return false without moving.
        /// </summary>
        public bool MoveToPosition(int pos)
        {
            if (pos < 0)
            {
                return false;
            }

            int akt = m_dbCur.Position;
            int offset = pos - akt;
            return m_dbCur.Move(offset);
        }

        public bool MoveToNext()
        {
            return m_dbCur.MoveToNext();
        }

        public bool MoveToFirst()
        {
            return m_dbCur.MoveToFirst();
        }

        public string GetString(int i)
        {
            return m_dbCur.GetString(i);
        }

        public long GetLong(int i)
        {
            return m_dbCur.GetLong(i);
        }

        public int GetInt(int i)
        {
            return m_dbCur.GetInt(i);
        }

        public double GetDouble(int i)
        {
            return m_dbCur.GetDouble(i);
        }

        /// <summary>
        /// Reads the column as text and hands it to the COleDateTime string constructor, so dates
        /// must be stored in a text form that constructor parses.
        /// </summary>
        public COleDateTime GetDateTime(int i)
        {
            return new COleDateTime(GetString(i));
        }

        public int Count()
        {
            return m_dbCur.Count;
        }

        public bool IsLast()
        {
            return m_dbCur.IsLast;
        }

        public bool IsNull(int i)
        {
            return m_dbCur.IsNull(i);
        }

        public bool IsClosed()
        {
            return m_dbCur.IsClosed;
        }

        public String[] GetColumnNames()
        {
            return m_dbCur.GetColumnNames();
        }

        public bool Move(int offset)
        {
            return m_dbCur.Move(offset);
        }
    }
}
