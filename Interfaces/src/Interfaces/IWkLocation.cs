/*
 * A location fix with settable position, time, speed, altitude, accuracy and bearing. Validity,
 * provider and the distances and times counted since a start point are read-only.
 */
using JalreRio;

namespace Interfaces
{
    public interface IWkLocation
    {
        bool IsValid { get; }
        long LastSysTimeGPSobtained { get; }
        double Latitude { get; set; }
        double Longitude { get; set; }
        long Time { get; set; }
        float Speed { get; set; }
        double Altitude { get; set; }
        float Accuracy { get; set; }
        float Bearing { get; set; }
        double DeltaDistanceInMeter { get; }

        double DistanceInMeterSinceStart();
        double TimeInMSDrivingSinceStart();
        double TimeMSElapsedSinceStart();
        string Provider { get; }
    }              
}
