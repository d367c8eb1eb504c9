/*
 * Builds a small SQLite database with three TOUR rows in its own temporary folder for each test,
 * then reads raw queries through AndroidWkDbCursor. One test checks that an empty date text comes
 * back as an invalid COleDateTime. The other checks that MoveToPosition reaches an absolute row
 * from wherever the cursor stands and refuses negative or out-of-range targets.
 */
using System;
using System.IO;
using Android.Database.Sqlite;
using JalreRio;
using PriveVel.Droid.DbConnection;
using Xunit;

namespace DroidTests
{
    // The app reads every query through AndroidWkDbCursor over an Android SQLite cursor on its
    // database file.
    public class AndroidWkDbCursorTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder and
        /// database file.
        /// </summary>
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "droidtests-" + Guid.NewGuid().ToString("N"));
        readonly SQLiteDatabase m_Db;

        public AndroidWkDbCursorTests()
        {
            Directory.CreateDirectory(m_Dir);
            m_Db = SQLiteDatabase.OpenOrCreateDatabase(Path.Combine(m_Dir, "prabord.db"), null);
            m_Db.ExecSQL("CREATE TABLE TOUR (NR TEXT, POS INTEGER, MENGE REAL, DATUM TEXT, INFO TEXT)");
            m_Db.ExecSQL("INSERT INTO TOUR VALUES ('T1', 1, 2.5, '2024-03-05 07:08:09', NULL)");
            m_Db.ExecSQL("INSERT INTO TOUR VALUES ('T1', 2, 10, '2024-03-06 12:00:00', 'x')");
            m_Db.ExecSQL("INSERT INTO TOUR VALUES ('T2', 1, 0, '', 'y')");
        }

        public void Dispose()
        {
            m_Db.Close();
            // The database is closed first so that its file is no longer held open when the folder
            // is deleted.
            Directory.Delete(m_Dir, true);
        }

        AndroidWkDbCursor Query(string sql) => new AndroidWkDbCursor(m_Db.RawQuery(sql, null));

        [Fact]
        public void EmptyDateTextGivesAnInvalidDate()
        {
            var cur = Query("SELECT DATUM FROM TOUR WHERE NR = 'T2'");

            Assert.True(cur.MoveToFirst());
            Assert.False(COleDateTime.IsValid(cur.GetDateTime(0)));
        }

        // MoveToPosition turns the absolute position into a relative move and refuses negatives.
        [Theory]
        [InlineData(0, 2, true, "T21")]
        [InlineData(2, 0, true, "T11")]
        [InlineData(1, -1, false, "T12")]
        [InlineData(1, 3, false, null)]
        public void MoveToPositionMovesFromTheCurrentRow(int from, int to, bool moved, string rowAfter)
        {
            // Ordered by NR then POS, the rows read T11, T12 and T21 at positions 0, 1 and 2.
            var cur = Query("SELECT NR || POS FROM TOUR ORDER BY NR, POS");
            cur.MoveToFirst();
            cur.Move(from);

            // Example: starting at row 1 (T12), target -1 is refused and the cursor stays on T12.
            // Target 3 lies past the last row, so the move fails and no row is read.
            Assert.Equal(moved, cur.MoveToPosition(to));
            if (rowAfter != null)
                Assert.Equal(rowAfter, cur.GetString(0));
        }
    }
}
