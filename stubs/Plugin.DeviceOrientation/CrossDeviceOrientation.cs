// Stand-in for the package Plugin.DeviceOrientation (not served): the stand-in phone stands
// upright; a lock turns it to the locked orientation, Undefined frees it again.
using System;
using Plugin.DeviceOrientation.Abstractions;

namespace Plugin.DeviceOrientation.Abstractions
{
    public enum DeviceOrientations
    {
        Undefined,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight
    }

    public interface IDeviceOrientation
    {
        DeviceOrientations CurrentOrientation { get; }
        void LockOrientation(DeviceOrientations orientation);
    }
}

namespace Plugin.DeviceOrientation
{
    public static class CrossDeviceOrientation
    {
        static readonly Lazy<IDeviceOrientation> implementation = new Lazy<IDeviceOrientation>(() => new DeviceOrientationImplementation());

        public static IDeviceOrientation Current => implementation.Value;
    }

    class DeviceOrientationImplementation : IDeviceOrientation
    {
        DeviceOrientations locked = DeviceOrientations.Undefined;

        public DeviceOrientations CurrentOrientation => locked == DeviceOrientations.Undefined ? DeviceOrientations.Portrait : locked;

        public void LockOrientation(DeviceOrientations orientation) => locked = orientation;
    }
}
