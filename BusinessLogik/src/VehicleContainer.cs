/*
 * Holds one vehicle's telemetry snapshot parsed from a tokenized server response: designation,
 * driver, odometer, three timestamps and fuel level. Create reads the tokens in that fixed order
 * and turns null or NewLine tokens into empty strings or DateTime.MinValue. FahrzeugID resolves
 * the designation to a vehicle id in the Fahrzeug table, first by plate and then by external
 * number. Equals and Empty look only at odometer, designation and driver.
 */
using System;
using System.Text;
using Valralix.Tools;
using JalreRio;
using System.Globalization;

namespace BusinessLogik
{
  public class VehicleContainer : IWkVehicleContainer
  {
    public double OdometerKm { get; private set; }
    public String FahrzeugBezeichnung { get; set; }
    public String DriverId { get; set; }
    public DateTime ServertimeDriver { get; private set; }
    public DateTime Recordtime { get; private set; }
    public DateTime ServertimeVehicle { get; private set; }
    public double Fuellevel { get; private set; }

    /// <summary>
    /// Queries the database on every read. Returns "" for an empty designation or when neither
    /// lookup matches; a designation that is not a plate but matches an external number is found by
    /// the second query.
    /// </summary>
    public String FahrzeugID
    {
      get
      {
        if(String.IsNullOrEmpty(FahrzeugBezeichnung))
        {
          return "";
        }
        else
        {
          using CDbCursorSql aSrcEmployee = new CDbCursorSql();
          aSrcEmployee.SQLQuery(String.Format("SELECT FAHRZEUG_ID FROM Fahrzeug WHERE FAHRZEUG_KENNZEICHEN='{0}'", SqlEscape(FahrzeugBezeichnung)));
          if(aSrcEmployee.MoveFirst())
          {
            return aSrcEmployee.GetString("FAHRZEUG_ID");
          }
        }

        using CDbCursorSql aSrcEmployeeAlt = new CDbCursorSql();
        aSrcEmployeeAlt.SQLQuery(String.Format("SELECT FAHRZEUG_ID FROM Fahrzeug WHERE FAHRZEUG_EXT_NUM='{0}'", SqlEscape(FahrzeugBezeichnung)));
        if(aSrcEmployeeAlt.MoveFirst())
        {
          return aSrcEmployeeAlt.GetString("FAHRZEUG_ID");
        }
        return "";
      }
    }

    private static String SqlEscape(String value)
    {
      return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// Null, blank or unparsable text gives DateTime.MinValue. NoCurrentDateDefault makes a
    /// time-only string get the default date instead of today's.
    /// </summary>
    private static DateTime ToDateTime(string str)
    {
      if(str == null)
      {
        return DateTime.MinValue;
      }
      str = str.Trim();

      if(str.Length == 0)
      {
        return DateTime.MinValue;
      }

      if(DateTime.TryParse(str, aCultureInfo, DateTimeStyles.NoCurrentDateDefault, out DateTime dt))
      {
        return dt;
      }
      else
      {
        return DateTime.MinValue;
      }
    }
    private static CultureInfo aCultureInfo;

    /// <summary>
    /// Parsing uses this culture rather than the device's current culture, so date formats read the
    /// same on every device.
    /// </summary>
    static VehicleContainer()
    {
      aCultureInfo = new CultureInfo(LNG.DE("de-DE"));
    }

    public static VehicleContainer Create(WkStringBuilderTokenizer fahrzeugDaten)
    {
      if(fahrzeugDaten == null)
      {
        return null;
      }

      VehicleContainer vh = new VehicleContainer();
      vh.FahrzeugBezeichnung = fahrzeugDaten.NextTokenTrim();

      // A null or NewLine token is stored as an empty string, not as the raw token.
      if(vh.FahrzeugBezeichnung == null || vh.FahrzeugBezeichnung == WkStringBuilderTokenizer.NewLine)
      {
        vh.FahrzeugBezeichnung = string.Empty;
      }
      vh.DriverId = fahrzeugDaten.NextTokenTrim();

      if(vh.DriverId == null || vh.DriverId == WkStringBuilderTokenizer.NewLine)
      {
        vh.DriverId = string.Empty;
      }
      string str = fahrzeugDaten.NextTokenTrim();
      vh.OdometerKm = WkUtil.ToDouble(str);
      
      vh.ServertimeDriver = DateTime.MinValue;
      str = fahrzeugDaten.NextTokenTrim();

      // Each timestamp stays MinValue unless its token is not NewLine; a null token still reaches
      // ToDateTime, which also returns MinValue.
      if(str != WkStringBuilderTokenizer.NewLine)
      {
        vh.ServertimeDriver = ToDateTime(str);
      }

      vh.Recordtime = DateTime.MinValue;
      str = fahrzeugDaten.NextTokenTrim();
      if(str != WkStringBuilderTokenizer.NewLine)
      {
        vh.Recordtime = ToDateTime(str);
      }

      vh.ServertimeVehicle = DateTime.MinValue;
      str = fahrzeugDaten.NextTokenTrim();
      if(str != WkStringBuilderTokenizer.NewLine)
      {
        vh.ServertimeVehicle = ToDateTime(str);
      }

      vh.Fuellevel = WkUtil.ToDouble(fahrzeugDaten.NextTokenTrim());
      return vh;
    }

    /// <summary>
    /// Timestamps and fuel level are ignored, so two snapshots that differ only in time or fuel
    /// count as equal. This overload does not override object.Equals.
    /// </summary>
    public bool Equals(VehicleContainer vh)
    {
      if(vh == null)
      {
        return false;
      }
      bool erg = this.OdometerKm == vh.OdometerKm
         && this.FahrzeugBezeichnung == vh.FahrzeugBezeichnung
         && this.DriverId == vh.DriverId;
      return erg;
    }

    /// <summary>
    /// True when odometer is zero and designation and driver are empty, whatever the timestamps and
    /// fuel level hold.
    /// </summary>
    public bool Empty()
    {
      return OdometerKm == 0
         && String.IsNullOrEmpty(FahrzeugBezeichnung)
         && String.IsNullOrEmpty(DriverId);
    }
  }
}
