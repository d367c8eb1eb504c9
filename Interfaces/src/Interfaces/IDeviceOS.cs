/*
 * Subclasses must supply PlatformName, while the seven static strings beside it are set once
 * through CWKLNG.NOWKT when the type is first initialized and are shared by every subclass.
 */
namespace Interfaces
{
    public abstract class IDeviceOS
    {
        public static readonly string iOS       = CWKLNG.NOWKT("iOS");
        public static readonly string Android   = CWKLNG.NOWKT("Android");
        public static readonly string UWP       = CWKLNG.NOWKT("UWP");
        public static readonly string macOS     = CWKLNG.NOWKT("macOS");
        public static readonly string GTK       = CWKLNG.NOWKT("GTK");
        public static readonly string Tizen     = CWKLNG.NOWKT("Tizen");
        public static readonly string WPF       = CWKLNG.NOWKT("WPF");
        public abstract string PlatformName { get;  }
    }
}
