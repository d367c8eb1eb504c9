/*
 * Vehicle record contract: read-only odometer, fuel level, vehicle ID and three timestamps;
 * settable designation and driver ID; Empty() reports emptiness.
 */
using System;

namespace BusinessLogik
{
    public interface IWkVehicleContainer
    {

        double OdometerKm { get; }
        string FahrzeugBezeichnung { get; set; }
        string DriverId { get; set; }
        string FahrzeugID { get; }
        DateTime ServertimeDriver { get; }
        DateTime Recordtime { get; }
        DateTime ServertimeVehicle { get; }
        double Fuellevel { get; }

        bool Empty();
    }
}
