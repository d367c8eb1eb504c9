namespace JalreRio
{
    /// <summary>An event of the vehicle's general sensors (e.g. ignition); listeners read the current state themselves.</summary>
    public interface IWkAutomotiveGenSensorData
    {
    }
}
