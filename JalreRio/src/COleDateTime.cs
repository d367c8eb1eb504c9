using System;
using System.Globalization;

namespace JalreRio
{
    /// <summary>
    /// A date and time kept as an OLE date (m_dt: days since 30.12.1899, the fraction is the time
    /// of day) with a status. m_dt 0 is the empty date; an invalid date has m_dt 0 too.
    /// SQL text is "yyyy-MM-dd HH:mm:ss", the date-time string "yyyyMMddHHmmss".
    /// </summary>
    public class COleDateTime
    {
        public const string SQL_FORMAT = "yyyy-MM-dd HH:mm:ss";
        public const string DATETIME_STRING_FORMAT = "yyyyMMddHHmmss";

        public double m_dt;
        private bool m_bValid = true;

        public COleDateTime()
        {
        }
        public COleDateTime(DateTime dt)
        {
            SetDateTime(dt);
        }
        public COleDateTime(int year, int month, int day, int hour, int minute, int second)
        {
            SetDateTime(year, month, day, hour, minute, second);
        }
        /// <summary>Takes SQL text (or any invariant date text); empty or unreadable text gives an invalid date.</summary>
        public COleDateTime(string str)
        {
            DateTime dt;
            if (!string.IsNullOrEmpty(str)
                && (DateTime.TryParseExact(str.Trim(), SQL_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)
                    || DateTime.TryParse(str.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)))
                SetDateTime(dt);
            else
                SetInvalid();
        }

        public static COleDateTime Current()
        {
            return new COleDateTime(DateTime.Now);
        }

        public static bool IsValid(COleDateTime odt)
        {
            return odt != null && odt.m_bValid;
        }
        /// <summary>Valid and later than min.</summary>
        public static bool IsValid(COleDateTime odt, DateTime min)
        {
            return IsValid(odt) && odt.GetDateTime() > min;
        }
        /// <summary>Valid and later than min.</summary>
        public bool IsValid(DateTime min)
        {
            return IsValid(this, min);
        }
        public static void SetStatusInvalid(COleDateTime odt)
        {
            if (odt != null)
                odt.SetInvalid();
        }
        /// <summary>
        /// -1 when odt lies before begin, 1 when after end, else 0. An invalid begin or end sets no
        /// bound on that side.
        /// </summary>
        public static int InTimeRange(COleDateTime odt, COleDateTime begin, COleDateTime end)
        {
            if (IsValid(begin) && odt.m_dt < begin.m_dt)
                return -1;
            if (IsValid(end) && odt.m_dt > end.m_dt)
                return 1;
            return 0;
        }
        /// <summary>Reads "yyyyMMddHHmmss" (ToDateTimeString); anything else gives an invalid date.</summary>
        public static COleDateTime FromDateTimeString(string str)
        {
            COleDateTime ret = new COleDateTime();
            DateTime dt;
            if (str != null && DateTime.TryParseExact(str.Trim(), DATETIME_STRING_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                ret.SetDateTime(dt);
            else
                ret.SetInvalid();
            return ret;
        }

        public void SetDateTime(int year, int month, int day, int hour, int minute, int second)
        {
            try
            {
                SetDateTime(new DateTime(year, month, day, hour, minute, second));
            }
            catch (ArgumentOutOfRangeException)
            {
                SetInvalid();
            }
        }
        private void SetDateTime(DateTime dt)
        {
            m_dt = dt.ToOADate();
            m_bValid = true;
        }
        private void SetInvalid()
        {
            m_dt = 0;
            m_bValid = false;
        }

        public DateTime GetDateTime()
        {
            // rounded to the second, as the OLE date loses the last milliseconds
            DateTime dt = DateTime.FromOADate(m_dt);
            return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second).AddSeconds(dt.Millisecond >= 500 ? 1 : 0);
        }
        public void AddMinutes(int minutes)
        {
            SetDateTime(GetDateTime().AddMinutes(minutes));
        }

        public int GetYear() { return GetDateTime().Year; }
        public int GetMonth() { return GetDateTime().Month; }
        public int GetDay() { return GetDateTime().Day; }
        public int GetHour() { return GetDateTime().Hour; }
        public int GetMinute() { return GetDateTime().Minute; }
        /// <summary>1 = Sunday … 7 = Saturday.</summary>
        public int GetDayOfWeek() { return (int)GetDateTime().DayOfWeek + 1; }

        public string ToSqlDateTime()
        {
            return GetDateTime().ToString(SQL_FORMAT, CultureInfo.InvariantCulture);
        }
        public string ToDateTimeString()
        {
            return GetDateTime().ToString(DATETIME_STRING_FORMAT, CultureInfo.InvariantCulture);
        }
        public string ToString(string format)
        {
            return GetDateTime().ToString(format, CultureInfo.InvariantCulture);
        }
        public override string ToString()
        {
            return ToSqlDateTime();
        }
    }
}
