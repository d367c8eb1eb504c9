/*
 * Holds one vehicle position fix and writes it as one tab-separated line. The fix carries
 * coordinates, time, speed, state, crew, trailer and distance. Values come in through the setters,
 * which include parsers for degree-minute coordinate strings and knot speeds, or through
 * MakeFixdaten, which fills the device and crew from CBcSetup and returns a copy. Clear and Set
 * lock on the instance, but the plain setters do not. AppendFixToRecord writes the fields and asks
 * ThreadData whether GPS data is recent, writing zero coordinates when it is not.
 */
using System;
using System.Text;
using JalreRio;

namespace BusinessLogik
{
    public class RecordFIX
    {
        /// <summary>
        /// These values go into m_VehicleState, where -1 means no state has been set.
        /// </summary>
        public static readonly int STATUS_DRIVE = 5;
        public static readonly int STATUS_STOP = 0;
        public static readonly int STATUS_ARRIVAL = 1;
        public static readonly int STATUS_START = 6;
        public static readonly int STATUS_DRIVEEND = 7;
        /// <summary>
        /// AppendFixToRecord uses only the field separator and appends no record separator.
        /// </summary>
        public static readonly char m_RecordDelim = '\r';
        public static readonly char m_FieldDelim = '\t';
        public static readonly string m_StrFieldDelim = m_FieldDelim.ToString() ?? "";
        protected bool m_HasGpsData;
        protected DateTime m_Locationtime;
        public double m_Latitude;
        public double m_Longitude;
        protected string m_Deviceno;
        protected double m_Speed;
        /// <summary>
        /// -1 is the unset value, and Clear restores it.
        /// </summary>
        protected int m_VehicleState = -1;
        protected string m_Driver = "";
        protected string m_CoDriver = "";
        protected string m_Trailer = "";
        protected bool m_Utc = true;
        /// <summary>
        /// Kept in whole meters: Set_KM truncates into it, and AppendFixToRecord writes it back out
        /// in kilometers.
        /// </summary>
        protected long m_DistanceInMeter;

        public RecordFIX()
        {
            this.Clear();
        }

        /// <summary>
        /// Resets every field except m_Utc. m_Deviceno becomes null, so AppendFixToRecord refuses
        /// the record until a device number is set again.
        /// </summary>
        public void Clear()
        {
            lock (this)
            {
                this.m_HasGpsData = false;
                this.m_Locationtime = WkUtil.toDateTimeNoTimeZone(null);
                this.m_Latitude = 0.0;
                this.m_Longitude = 0.0;
                this.m_Deviceno = null;
                this.m_Speed = 0.0;
                this.m_VehicleState = -1;
                this.m_Driver = "";
                this.m_CoDriver = "";
                this.m_Trailer = "";
                this.m_DistanceInMeter = 0L;
            }
        }

        /// <summary>
        /// Copies every field of fix except m_Utc under this instance's lock, while fix itself is
        /// read without taking its lock.
        /// </summary>
        public void Set(RecordFIX fix)
        {
            lock (this)
            {
                this.m_HasGpsData = fix.HasGPSData();
                this.m_Locationtime = fix.GetLocationTime();
                this.m_Latitude = fix.Get_LATITUDE();
                this.m_Longitude = fix.Get_LONGITUDE();
                this.m_Deviceno = fix.m_Deviceno;
                this.m_Speed = fix.Get_VELOCITY();
                this.m_VehicleState = fix.Get_VEHICLE_STATE();
                this.m_Driver = fix.m_Driver;
                this.m_CoDriver = fix.m_CoDriver;
                this.m_Trailer = fix.m_Trailer;
                this.m_DistanceInMeter = fix.m_DistanceInMeter;
            }
        }

        /// <summary>
        /// Changes this instance as well as building the result. Coordinates are taken only when
        /// both are nonzero; otherwise the previous ones stay. Device number, driver, co-driver and
        /// trailer come from CBcSetup, and the returned record is a fresh copy made by Set.
        /// </summary>
        public RecordFIX MakeFixdaten(double latitude, double longitude)
        {
            RecordFIX recordFix = new RecordFIX();
            if (latitude != 0.0 && longitude != 0.0)
            {
                this.m_Latitude = latitude;
                this.m_Longitude = longitude;
            }
            this.m_Deviceno = CBcSetup.Instance.m_strBCID;
            this.m_Driver = CBcSetup.Instance.m_strFahrer;
            this.m_CoDriver = CBcSetup.Instance.m_strBeifahrer;
            this.m_Trailer = CBcSetup.Instance.m_strTrailer;
            recordFix.Set(this);
            return recordFix;
        }


        public void SetLocationtime(DateTime dt)
        {
            this.m_Locationtime = dt;
        }

        public void SetHasGPSData(bool b)
        {
            this.m_HasGpsData = b;
        }

        public bool HasGPSData()
        {
            return this.m_HasGpsData;
        }

        /// <summary>
        /// Returns the compact record time, a slash, then the default DateTime text. zz gives the
        /// signed hour offset and the trailing 00 is literal, so an offset of two hours ends the
        /// compact part in +0200.
        /// </summary>
        public string GetGPSTime()
        {
            return this.m_Locationtime.ToString("yyyyMMddHHmmsszz00") + "/" + this.m_Locationtime.ToString();
        }

        public DateTime GetLocationTime()
        {
            return this.m_Locationtime;
        }

        public void Set_LATITUDE(double x)
        {
            this.m_Latitude = x;
        }

        public double Get_LATITUDE()
        {
            return this.m_Latitude;
        }

        public string Get_DRIVER()
        {
            return this.m_Driver;
        }

        public string Get_CODRIVER()
        {
            return this.m_CoDriver;
        }

        /// <summary>
        /// The first two characters are degrees and the rest are minutes divided by 60, so
        /// "4807.038" gives 48 + 7.038/60 ≈ 48.1173. Only an exact "S" makes the value negative.
        /// </summary>
        public void Set_LATITUDE(string sa, string northsouth)
        {
            // Null or empty input sets latitude to 0, whereas Set_LONGITUDE keeps the old value in
            // that case.
            if (string.IsNullOrEmpty(sa))
            {
                this.m_Latitude = 0.0;
            }
            else
            {
                if (northsouth == null)
                    northsouth = "";
                double latitude = 0.0;
                try
                {
                    latitude = WkUtil.ToDouble(sa.Substring(2)) / 60.0;
                    double d = latitude + WkUtil.ToDouble(sa.Substring(0, 2));
                    if ("S" == northsouth)
                        d = -d;
                    latitude = d;
                }
                catch
                {
                }
                // With a one-character string, Substring throws before latitude is assigned, so
                // the swallowed exception leaves 0 here.
                this.m_Latitude = latitude;
            }
        }

        /// <summary>
        /// Uses the same degree-minute scheme as latitude, with three or four degree digits chosen
        /// by where the decimal point is. Only an exact "W" negates.
        /// </summary>
        public void Set_LONGITUDE(string sa, string eastwest)
        {
            if (string.IsNullOrEmpty(sa))
                return;
            if (eastwest == null)
                eastwest = "";
            int iPunktPos = sa.IndexOf(".");
            double longitude = 0.0;
            try
            {
                // A point at index 6 means four degree digits; any other position, or no point,
                // means three. "01131.000" has its point at index 5, so it gives 11 + 31.000/60 ≈
                // 11.5167.
                if (iPunktPos == 6)
                {
                    longitude = WkUtil.ToDouble(sa.Substring(4)) / 60.0;
                    longitude += WkUtil.ToDouble(sa.Substring(0, 4));
                }
                else
                {
                    longitude = WkUtil.ToDouble(sa.Substring(3)) / 60.0;
                    longitude += WkUtil.ToDouble(sa.Substring(0, 3));
                }
                if ("W" == eastwest)
                    longitude = -longitude;
            }
            catch
            {
            }
            this.m_Longitude = longitude;
        }

        public void Set_LONGITUDE(double x)
        {
            this.m_Longitude = x;
        }

        public double Get_LONGITUDE()
        {
            return this.m_Longitude;
        }

        public void Set_SATMAX_ID(string s)
        {
            this.m_Deviceno = s;
        }

        public void Set_VELOCITY(double x)
        {
            this.m_Speed = x;
        }

        public double Get_VELOCITY()
        {
            return this.m_Speed;
        }

        public void Set_VELOCITY_kts(string speedInKnots)
        {
            // Converts knots to km/h at 1.852 per knot, so 10 knots gives 18.52.
            this.m_Speed = WkUtil.ToDouble(speedInKnots) * 1.852;
        }

        public void Set_VEHICLE_STATE(int n)
        {
            this.m_VehicleState = n;
        }

        public int Get_VEHICLE_STATE()
        {
            return this.m_VehicleState;
        }

        public void Set_DRIVER(string s)
        {
            this.m_Driver = s;
        }

        public void Set_CO_DRIVER(string s)
        {
            this.m_CoDriver = s;
        }

        public void Set_TRAILER(string s)
        {
            this.m_Trailer = s;
        }

        public void Set_KM(double x)
        {
            // The cast truncates: 12.3456 km is stored as 12345 m, not 12346.
            this.m_DistanceInMeter = (long)(x * 1000.0);
        }

        public void SetDistanceInMeter(long n)
        {
            this.m_DistanceInMeter = n;
        }

        public long GetDistanceInMeter()
        {
            return this.m_DistanceInMeter;
        }

        public override string ToString()
        {
            return "FIX: " + WkUtil.ToString(this.m_Latitude) + " " + WkUtil.ToString(this.m_Longitude) + " " + this.m_Locationtime.ToString();
        }

        /// <summary>
        /// Appends ten tab-separated fields with no leading or trailing separator: time, latitude,
        /// longitude, device, state, speed, driver, co-driver, trailer and kilometers. It returns
        /// false and writes nothing when the device number or the builder is null.
        /// </summary>
        public bool AppendFixToRecord(StringBuilder outs)
        {
            if (this.m_Deviceno == null || outs == null)
                return false;
            outs.Append(this.m_Locationtime.ToString("yyyyMMddHHmmsszz00"));
            outs.Append(RecordFIX.m_StrFieldDelim);
            // Whether coordinates are zeroed depends only on ThreadData's GPS age check, not on
            // m_HasGpsData.
            if (!ThreadData.Instance.RecentGPSDataAvailable())
            {
                outs.Append("0");
                outs.Append(RecordFIX.m_StrFieldDelim);
                outs.Append("0");
            }
            else
            {
                outs.Append(WkUtil.ToString(this.m_Latitude));
                outs.Append(RecordFIX.m_StrFieldDelim);
                outs.Append(WkUtil.ToString(this.m_Longitude));
            }
            outs.Append(RecordFIX.m_StrFieldDelim + this.m_Deviceno);
            outs.Append(RecordFIX.m_StrFieldDelim + this.m_VehicleState.ToString());
            outs.Append(RecordFIX.m_StrFieldDelim);
            outs.Append(WkUtil.ToString(this.m_Speed));
            outs.Append(RecordFIX.m_StrFieldDelim);
            // A null crew or trailer value still produces an empty field, so every field keeps its
            // position.
            if (this.m_Driver != null)
                outs.Append(this.m_Driver);
            outs.Append(RecordFIX.m_StrFieldDelim);
            if (this.m_CoDriver != null)
                outs.Append(this.m_CoDriver);
            outs.Append(RecordFIX.m_StrFieldDelim);
            if (this.m_Trailer != null)
                outs.Append(this.m_Trailer);
            // Meters are converted back to kilometers, so 12345 m is written as 12.345 in
            // WkUtil.ToString's number format.
            outs.Append(RecordFIX.m_StrFieldDelim + WkUtil.ToString(this.m_DistanceInMeter * 0.001));
            return true;
        }
    }
}
