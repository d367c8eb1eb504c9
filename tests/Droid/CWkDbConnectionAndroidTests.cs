/*
 * Runs one round trip through CWkDbConnectionAndroid on a uniquely named file in the database
 * folder. A row inserted with bound parameters survives closing and reopening, while a row
 * inserted inside a rolled-back transaction does not. Text, integer, real and null values all read
 * back as they were written. The test deletes the file itself at the end.
 */
using System;
using System.IO;
using JalreRio;
using NavigationTests;
using PriveVel.Droid.DbConnection;
using Xunit;

namespace DroidTests
{
    // The app's database connection on Android: a file in the database folder, SQL with values
    // as parameters, transactions.
    public class CWkDbConnectionAndroidTests
    {
        [Fact]
        public void FileKeepsRowsWithTheirTypesAndNullsAcrossOpens()
        {
            NavTestEnvironment.Ensure();
            Directory.CreateDirectory(WkEnvironment.Instance.GetDatabaseDirectory());
            string name = "droidconn-" + Guid.NewGuid().ToString("N") + ".db3";

            var conn = new CWkDbConnectionAndroid();
            Assert.True(conn.Open(name));
            conn.SQLExecute("CREATE TABLE Fahrer (Nr TEXT, Km INTEGER, Betrag REAL, Info TEXT)");
            conn.SQLExecute("INSERT INTO Fahrer VALUES (?, ?, ?, ?)", "F1", 12, 2.5, null);
            conn.BeginnTransaction();
            conn.SQLExecute("INSERT INTO Fahrer VALUES (?, ?, ?, ?)", "F2", 20, 1.0, "x");
            conn.Rollback();
            conn.Close();

            var again = new CWkDbConnectionAndroid();
            // The second Open of the same name gives false, unlike the first, yet the rows written
            // earlier are still found.
            Assert.False(again.Open(name));
            var cur = again.SQLQuery("SELECT Nr, Km, Betrag, Info FROM Fahrer WHERE Km > ?", 10);
            // Only F1 matches Km > 10, because F2 (Km 20) was rolled back.
            Assert.Equal(1, cur.Count());
            Assert.True(cur.MoveToFirst());
            Assert.Equal("F1", cur.GetString(0));
            Assert.Equal(12, cur.GetInt(1));
            Assert.Equal(2.5, cur.GetDouble(2));
            Assert.True(cur.IsNull(3));
            cur.Close();
            again.Close();
            File.Delete(Path.Combine(WkEnvironment.Instance.GetDatabaseDirectory(), name));
        }
    }
}
