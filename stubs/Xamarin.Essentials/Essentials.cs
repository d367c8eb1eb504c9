// Stand-in for Xamarin.Essentials (the served package throws NotImplementedInReferenceAssembly on net10.0).
// Only the members the app uses: Preferences kept in a file, MainThread on the Forms UI thread,
// AppInfo, DeviceDisplay, Browser, Permissions answering granted, UnitConverters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>The phone's storage folder: $DEVICE_ROOT, else ./device (as the host uses it).</summary>
    static class DeviceStorage
    {
        public static string Root => Environment.GetEnvironmentVariable("DEVICE_ROOT") is string s && s.Length > 0 ? s : Path.GetFullPath("device");
    }

    /// <summary>Key/value settings kept in one JSON file in the phone's storage (shared_prefs).</summary>
    public static partial class Preferences
    {
        static readonly object sync = new object();

        static string FilePath => Path.Combine(DeviceStorage.Root, "shared_prefs", "xamarin.essentials.json");

        static Dictionary<string, string> Load()
        {
            var path = FilePath;
            if (!File.Exists(path))
                return new Dictionary<string, string>();
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
        }

        static void Save(Dictionary<string, string> values)
        {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }

        static string GetRaw(string key)
        {
            lock (sync)
                return Load().TryGetValue(key, out var v) ? v : null;
        }

        static void SetRaw(string key, string value)
        {
            lock (sync)
            {
                var values = Load();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                Save(values);
            }
        }

        public static string Get(string key, string defaultValue) => GetRaw(key) ?? defaultValue;

        public static int Get(string key, int defaultValue) => int.TryParse(GetRaw(key), out var v) ? v : defaultValue;

        public static void Set(string key, string value) => SetRaw(key, value);

        public static void Set(string key, int value) => SetRaw(key, value.ToString());
    }

    /// <summary>The app's UI thread is the one Forms dispatches to (Device.PlatformServices).</summary>
    public static partial class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (!Xamarin.Forms.Device.IsInvokeRequired)
                action();
            else
                Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
        }
    }

    public enum AppTheme
    {
        Unspecified,
        Light,
        Dark
    }

    public static partial class AppInfo
    {
        /// <summary>The system theme, as the Forms platform reports it.</summary>
        public static AppTheme RequestedTheme
        {
            get
            {
                switch (Xamarin.Forms.Application.Current?.RequestedTheme ?? Xamarin.Forms.OSAppTheme.Unspecified)
                {
                    case Xamarin.Forms.OSAppTheme.Light: return AppTheme.Light;
                    case Xamarin.Forms.OSAppTheme.Dark: return AppTheme.Dark;
                    default: return AppTheme.Unspecified;
                }
            }
        }

        /// <summary>No settings app exists here: the request is noted in the phone's log folder.</summary>
        public static void ShowSettingsUI() => DeviceLog.Append("settings.txt", "app settings opened");
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double density)
        {
            Width = width;
            Density = density;
        }

        public double Width { get; }
        public double Density { get; }
    }

    public static partial class DeviceDisplay
    {
        /// <summary>The stand-in phone's screen: 1080 x 1920 pixels at density 2.625 (420 dpi).</summary>
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 2.625);
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    /// <summary>No browser exists here: each opened address is written to browser.txt in the phone's storage.</summary>
    public static partial class Browser
    {
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            DeviceLog.Append("browser.txt", launchMode + " " + uri);
            return Task.FromResult(true);
        }
    }

    static class DeviceLog
    {
        static readonly object sync = new object();

        public static void Append(string file, string line)
        {
            lock (sync)
            {
                Directory.CreateDirectory(DeviceStorage.Root);
                File.AppendAllText(Path.Combine(DeviceStorage.Root, file), DateTime.Now.ToString("s") + " " + line + Environment.NewLine);
            }
        }
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }

    /// <summary>The stand-in phone grants every permission.</summary>
    public static partial class Permissions
    {
        public abstract class BasePermission
        {
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

            public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class Camera : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().RequestAsync();
    }

    public static partial class UnitConverters
    {
        public static double DegreesToRadians(double degrees) => degrees * Math.PI / 180.0;
    }
}
