/*
 * Checks that COleDateTime values survive their text round-trips, from SQL text through
 * ToSqlDateTime and from compact strings through FromDateTimeString and ToDateTimeString. It also
 * covers when a value counts as valid, how an arrival is classified against a time window, and how
 * minute arithmetic crosses midnight. Each test builds its own values and shares no state.
 */
using System;
using JalreRio;
using Xunit;

namespace JalreRioTests
{
    public class COleDateTimeTests
    {
        // the database cursor reads date columns as SQL text, records are written back with ToSqlDateTime
        [Theory]
        [InlineData("2024-03-05 07:08:09", true)]
        [InlineData("", false)]
        [InlineData("no date", false)]
        public void SqlTextIsReadBackAsWritten(string sql, bool valid)
        {
            // Empty text and text that is not a date must give an invalid value whose m_dt stays
            // 0, while "2024-03-05 07:08:09" must come back unchanged from ToSqlDateTime.
            COleDateTime odt = new COleDateTime(sql);

            Assert.Equal(valid, COleDateTime.IsValid(odt));
            if (valid)
                Assert.Equal(sql, odt.ToSqlDateTime());
            else
                Assert.Equal(0, odt.m_dt);
        }

        // the checklist sends the release time as date-time string and reads it back from the record
        [Theory]
        [InlineData("20240305070809", true)]
        [InlineData("2024-03-05", false)]
        [InlineData(null, false)]
        public void DateTimeStringIsReadBackAsSent(string text, bool valid)
        {
            COleDateTime odt = COleDateTime.FromDateTimeString(text);

            // Only the fourteen-digit form is expected to be valid and to round-trip; the
            // date-only "2024-03-05" and null must both give an invalid value under the
            // WkUtil.DATETIME_2002 check.
            Assert.Equal(valid, COleDateTime.IsValid(odt, WkUtil.DATETIME_2002));
            if (valid)
                Assert.Equal(text, odt.ToDateTimeString());
        }

        [Fact]
        public void EmptyDateAndInvalidatedDateAreNoValidTimes()
        {
            // A default-constructed value must fail the same check that Current() passes.
            COleDateTime empty = new COleDateTime();
            COleDateTime now = COleDateTime.Current();
            Assert.False(COleDateTime.IsValid(empty, WkUtil.DATETIME_2002));
            Assert.True(COleDateTime.IsValid(now, WkUtil.DATETIME_2002));

            // SetStatusInvalid changes the passed instance itself, so afterwards now fails IsValid
            // and its m_dt is no longer positive.
            COleDateTime.SetStatusInvalid(now);
            Assert.False(COleDateTime.IsValid(now));
            Assert.False(now.m_dt > 0);
        }

        // punctuality of a stop: negative too early, positive too late, an invalid bound sets no limit
        [Theory]
        [InlineData(7, 59, -1)]
        [InlineData(8, 0, 0)]
        [InlineData(9, 30, 0)]
        [InlineData(10, 1, 1)]
        public void InTimeRangeClassifiesArrival(int hour, int minute, int expected)
        {
            // The window runs from 8:00 to 10:00 with 8:00 counted as inside, so 7:59 gives -1,
            // 8:00 and 9:30 give 0, and 10:01 gives 1.
            COleDateTime from = new COleDateTime(2024, 3, 5, 8, 0, 0);
            COleDateTime to = new COleDateTime(2024, 3, 5, 10, 0, 0);
            COleDateTime arrival = new COleDateTime(2024, 3, 5, hour, minute, 0);

            Assert.Equal(expected, COleDateTime.InTimeRange(arrival, from, to));
            // An invalid from-bound built from empty text removes the early limit, so 7:59 gives
            // Max(-1, 0) = 0, while 10:01 is still late at 1.
            Assert.Equal(Math.Max(expected, 0), COleDateTime.InTimeRange(arrival, new COleDateTime(""), to));
        }

        [Fact]
        public void AddMinutesCrossesMidnightAndSundayIsDayOne()
        {
            // 2024-03-09 is a Saturday and must report day 7, so the numbering runs from Sunday as
            // 1 to Saturday as 7.
            COleDateTime odt = new COleDateTime(2024, 3, 9, 23, 50, 0); // Saturday
            Assert.Equal(7, odt.GetDayOfWeek());

            // AddMinutes changes odt in place: 23:50 plus 15 minutes gives 00:05 on the next day,
            // which is Sunday, day 1.
            odt.AddMinutes(15);

            Assert.Equal("2024-03-10 00:05:00", odt.ToSqlDateTime());
            Assert.Equal(1, odt.GetDayOfWeek());
        }
    }
}
