using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using JalreRio;
using NavigationApps;
using Xunit;

namespace NavigationAppsTests
{
    /// <summary>
    /// Runs alone: the navigation apps it installs on the phone would answer the other tests' calls.
    /// </summary>
    [CollectionDefinition("NavigationApps", DisableParallelization = true)]
    public class NavigationAppsCollection
    {
    }

    /// <summary>
    /// Navigation to a destination through each binding, started as 010's AndroidOsAdapter starts it
    /// (the wrapper's entry points, by reflection), to the request the navigation app records.
    /// </summary>
    [Collection("NavigationApps")]
    public class NavigationAppsTests : IDisposable
    {
        const string LorririaBinding = "LORRIRIA.LORRIRIABinding,LORRIRIABinding_XForms";
        const string ZalvaFen = "LORRIRIA.ZalvaFen,ZalvaFen";

        readonly string m_Root = Path.Combine(Path.GetTempPath(), "navapps-" + Guid.NewGuid().ToString("N"));

        public NavigationAppsTests()
        {
            NavigationTests.NavTestEnvironment.Ensure();
            Device.Install(m_Root);
        }

        public void Dispose()
        {
            MapTrip.InitError = "OK";
            Device.Uninstall();
            if (Directory.Exists(m_Root))
                Directory.Delete(m_Root, true);
        }

        static object Invoke(string type, string method, params object[] args)
        {
            return Type.GetType(type, true).GetMethod(method).Invoke(null, args);
        }

        /// <summary>Waits until the app's log holds a line with text.</summary>
        bool Logged(string package, string text, int timeoutMs = 10000)
        {
            for (int waited = 0; waited < timeoutMs; waited += 100)
            {
                string path = Device.LogPath(package);
                if (File.Exists(path) && File.ReadAllLines(path).Any(l => l.Contains(text)))
                    return true;
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>StartNaviMaptrip's first steps: start the app and init; returns what the binding reported.</summary>
        static IWkNavigationInfo InitMapTrip(Activity activity)
        {
            IWkNavigationInfo reported = null;
            EventHandler initOkHandler = (s, e) => reported = (IWkNavigationInfo)s;
            Invoke(LorririaBinding, "StartNavigation", activity, 0);
            Assert.Equal(true, Invoke(LorririaBinding, "InitDeviceName", activity, initOkHandler, "DEVICE-1", null));
            return reported;
        }

        [Fact]
        public void MapTripReceivesTheDestination()
        {
            var info = InitMapTrip(new Activity());
            Assert.True(info.InitOk);

            Invoke(LorririaBinding, "SendeZielAnNavigation", 52.5, 13.4, null, 100, null, 0, "");

            Assert.True(Logged(MapTrip.Package, "destination 52.5 13.4"));
            Assert.True(Logged(MapTrip.Package, "route to 52.5 13.4"));
        }

        [Fact]
        public void MapTripInitErrorIsReported()
        {
            MapTrip.InitError = "NO_LICENCE";

            var info = InitMapTrip(new Activity());

            Assert.False(info.InitOk);
        }

        [Fact]
        public void NavAppReceivesTheDestination()
        {
            var activity = new Activity();
            activity.RunOnUiThread(() =>
            {
                Invoke(ZalvaFen, "Init", activity, (EventHandler)((s, e) => { }));
                Invoke(ZalvaFen, "StartZenmeFenNavigation", 48.1, 11.5, null, null);
            });

            Assert.True(Logged(NavApp.Package, "destination 48.1 11.5"));
            Assert.True(Logged(NavApp.Package, "route to 48.1 11.5"));
        }
    }
}
