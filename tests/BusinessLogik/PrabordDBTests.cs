/*
 * Checks the app's database on the device's SQLite: a class fixture creates it once, and each test
 * writes or reads rows through CDbCursorSql and checks what the business code makes of them. All
 * tests of the class share that one database, so a test either empties the table it counts or
 * works on a tour id of its own. The fixture's environment set-up has to run before the database
 * is created.
 */
using System;
using System.IO;
using BusinessLogik;
using JalreRio;
using Xunit;

namespace Tests.BusinessLogik
{
    /// <summary>The app's database: PrabordDB builds it on the device's SQLite through 010's connection factory, as WkActivity hands it on.</summary>
    public class PrabordDBFixture
    {
        public PrabordDBFixture()
        {
            // Runs first, so the database is created under the test environment's set-up rather
            // than before it exists.
            NavigationTests.NavTestEnvironment.Ensure();
            PrabordDB.CreateDB(new PriveVel.Droid.DbConnection.CWkDbConnectionFactoryAndroid());
        }
    }

    public class PrabordDBTests : IClassFixture<PrabordDBFixture>
    {
        /// <summary>
        /// Each call opens its own cursor and disposes it at once; args fill the ? placeholders in
        /// order.
        /// </summary>
        static void Execute(string sql, params object[] args)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
                cursor.SQLExecute(sql, args);
        }

        [Fact]
        public void SchemaIsCreatedOnAnEmptyFile()
        {
            Assert.True(File.Exists(Path.Combine(WkEnvironment.Instance.GetDatabaseDirectory(), "prabord.db3")));
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                foreach (string table in new[] { "Tourkopf", "Tourstation", "Versandeinheit", "Nachrichtenausgang", "Posteingang" })
                    Assert.True(cursor.ExistsTable(table), table);
            }
        }

        // PrabordService.LoadDataFromDB sends NA_DATEN + NA_DATEN2 + NA_DATEN3 + NA_DATEN4 of each row.
        [Fact]
        public void RecordGoesOutThroughNachrichtenausgangAsTheServiceSendsIt()
        {
            // Empties the outbox so the single row counted below can only be the record this test
            // writes, whatever other tests left there.
            Execute("DELETE FROM Nachrichtenausgang");
            string text = new string('x', 1500) + "\t" + "A8";
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart300(text);

            string sent;
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLQuery("SELECT NA_KZ_GESENDET, NA_DATEN, NA_DATEN2, NA_DATEN3, NA_DATEN4 FROM Nachrichtenausgang ORDER BY NA_ID");
                Assert.Equal(1, cursor.Count());
                Assert.Equal(0, cursor.GetInt("NA_KZ_GESENDET"));
                sent = cursor.GetString("NA_DATEN") + cursor.GetString("NA_DATEN2") + cursor.GetString("NA_DATEN3") + cursor.GetString("NA_DATEN4");
            }
            string[] fields = sent.Split('\t');
            Assert.Equal("300", fields[0]);
            Assert.Equal(12, fields.Length);                       // kind, 10 header fields, the text
            Assert.Equal(text.Replace('\t', ' '), fields[11]);    // a tab in a value would split the record
        }

        // The office server sends a tour as record 10 (head) and records 20 (stops): after the
        // device id, the fields in the order of the table's columns, dates as yyyyMMddHHmmss.
        [Fact]
        public void TourFromTheOfficeLandsInTheTourTables()
        {
            Nachrichtenverarbeitung nv = PrabordDB.Instance.m_Nachrichtenverarbeitung;
            // The empty field read back below as TOUR_KM_STAND_START must stay NULL rather than
            // become an empty string or zero.
            nv.NachrichtVerarbeiten(10, "BC1\tT900\tNord\t\t1\t0\t\t\t20240305070000\t\t\t0", '\t');
            // The stops arrive out of order (position 2 before 1), so the check below shows that
            // GetTourPosIDs orders them by their running number, not by arrival.
            nv.NachrichtVerarbeiten(20, "BC1\tT900-2\tT900\t2\tK2", '\t');
            nv.NachrichtVerarbeiten(20, "BC1\tT900-1\tT900\t1\tK1", '\t');

            Assert.Equal("Nord", nv.GetTourBez("T900"));
            CStringArray stops = new CStringArray();
            nv.GetTourPosIDs("T900", stops, false, false, true);
            Assert.Equal(new[] { "T900-1", "T900-2" }, new[] { stops.GetAt(0), stops.GetAt(1) });
            Assert.Equal(2, stops.GetSize());
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLQuery("SELECT TOUR_TOURBEGIN_PLAN, TOUR_KM_STAND_START FROM Tourkopf WHERE TOUR_ID = ?", "T900");
                // The text 20240305070000 is stored in the form COleDateTime.ToSqlDateTime gives
                // for 5 March 2024, 07:00:00.
                Assert.Equal(new COleDateTime(2024, 3, 5, 7, 0, 0).ToSqlDateTime(), cursor.GetString("TOUR_TOURBEGIN_PLAN"));
                Assert.True(cursor.IsNull(1));
            }
        }

        // A tour is done when it has stops and each is done (4) or cancelled (5).
        [Theory]
        [InlineData("4,5", true)]
        [InlineData("4,0", false)]
        [InlineData("", false)]
        public void TourIsDoneWhenEveryStopIsDoneOrCancelled(string stopStates, bool done)
        {
            // A fresh tour id per case keeps the rows of earlier cases and other tests out of the
            // stops counted.
            string tour = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            int lfnr = 0;
            // RemoveEmptyEntries turns "" into a tour with no stops, which does not count as done;
            // in "4,0" the open stop (0) keeps the tour open.
            foreach (string state in stopStates.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                lfnr++;
                Execute("INSERT INTO Tourstation (TOURPOS_ID, TOURPOS_TOURID, TOURPOS_LFNR, TOURPOS_STATUS) VALUES (?, ?, ?, ?)", tour + "-" + lfnr, tour, lfnr, int.Parse(state));
            }

            Assert.Equal(done, TourenUtils.GetTourErledigt(tour));
        }
    }
}
