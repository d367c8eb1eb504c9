using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Content;
using Interfaces;
using Java.Interop;
using PriveVel.Droid;
using WkAndroidComponents;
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
    /// Navigation to a destination through each binding: from IWkOs.StartNavi (010's AndroidOsAdapter)
    /// to the request the navigation app records.
    /// </summary>
    [Collection("NavigationApps")]
    public class NavigationAppsTests : IDisposable
    {
        const string Launcher = "android/content/Context";
        const string StartActivity = "startActivity.(Landroid/content/Intent;)V";

        readonly string m_Root = Path.Combine(Path.GetTempPath(), "navapps-" + Guid.NewGuid().ToString("N"));
        // the phone's home screen, which 010 shows after handing the destination to the NavApp
        readonly JniHandler m_Home = c => (c.Args[0] as Intent)?.Categories.Contains(Intent.CategoryHome) == true ? (object)true : null;
        readonly AndroidOsAdapter m_Os = new AndroidOsAdapter();

        public NavigationAppsTests()
        {
            NavigationTests.NavTestEnvironment.Ensure();
            Device.Install(m_Root);
            JniDispatcher.On(Launcher, StartActivity, m_Home);
            if (WkActivity.Instance == null)
                typeof(WkActivity).GetProperty("Instance").SetValue(null, new WkActivity());
        }

        public void Dispose()
        {
            MapTrip.InitError = "OK";
            JniDispatcher.Off(Launcher, StartActivity, m_Home);
            Device.Uninstall();
            if (Directory.Exists(m_Root))
                Directory.Delete(m_Root, true);
        }

        /// <summary>Waits until the app's log holds a line with text.</summary>
        bool Logged(string package, string text, int timeoutMs = 20000)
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

        void StartNavi(string navApplication)
        {
            ((IWkOs)m_Os).StartNavi(new WkAddress(0, 0) { xcoord = 13.4, ycoord = 52.5 }, 0, navApplication, null, null, null, 0, 1, 1, "", null);
        }

        [Theory]
        [InlineData("de.velviren.maptrip.navi", MapTrip.Package, MapTrip.MapVersion)]
        [InlineData("", NavApp.Package, NavApp.MapName)]
        public void StartNaviSendsTheDestinationToTheNavigationApp(string navApplication, string package, string map)
        {
            IWkNavigationInfo reported = null;
            var versions = new ManualResetEventSlim();
            m_Os.SetNavInfoCallBack((s, e) => { reported = (IWkNavigationInfo)s; if (!string.IsNullOrEmpty(reported.MapVersion)) versions.Set(); });

            StartNavi(navApplication);

            Assert.True(Logged(package, "destination 52.5 13.4"));
            Assert.True(Logged(package, "route to 52.5 13.4"));
            // the app's init and map version, as the navigation app reported them
            Assert.True(versions.Wait(20000));
            Assert.True(reported.InitOk);
            Assert.Contains(map, reported.MapVersion);
        }

        // MapTrip takes the stop's route options: via points before the destination, the
        // alternative route, a follow-me route in place of the destination, a reference route file.
        [Theory]
        [InlineData(0, null, null, "via point 0 48.1 11.5")]
        [InlineData(1, null, null, "alternative route to 52.5 13.4")]
        [InlineData(0, "FM-1", null, "follow-me route FM-1")]
        [InlineData(0, null, "route.csv", "reference route route.csv")]
        public void StartNaviHandsTheRouteOptionsToMapTrip(int startOption, string followMeId, string refRouteFile, string logged)
        {
            ((IWkOs)m_Os).StartNavi(new WkAddress(0, 0) { xcoord = 13.4, ycoord = 52.5 }, 0, WkExtAppUri.MapTrip,
                new[] { "48.1;11.5", "48.2;11.6", "48.3;11.7" }, refRouteFile, null, startOption, 1, 1, followMeId, null);

            Assert.True(Logged(MapTrip.Package, logged));
        }

        // A stop without coordinates opens the NavApp's map without a destination.
        [Fact]
        public void StartNaviWithoutCoordinatesOpensTheNavAppsMap()
        {
            ((IWkOs)m_Os).StartNavi(new WkAddress(0, 0), 0, "", null, null, null, 0, 1, 1, "", null);

            Assert.True(Logged(NavApp.Package, "show map geo:"));
        }

        [Fact]
        public void StartNaviSendsNoDestinationWhenInitReportsAnError()
        {
            MapTrip.InitError = "NO_LICENCE";
            IWkNavigationInfo reported = null;
            var done = new ManualResetEventSlim();
            m_Os.SetNavInfoCallBack((s, e) => { reported = (IWkNavigationInfo)s; done.Set(); });

            StartNavi(WkExtAppUri.MapTrip);

            Assert.True(done.Wait(20000));
            Assert.False(reported.InitOk);
            Assert.False(Logged(MapTrip.Package, "destination", 3000));
        }

        // Api.init fails on the main thread: the binding's init, waiting on it from another
        // thread, ends with false instead of waiting for ever.
        [Fact]
        public void InitEndsWithFalseWhenTheApiCallFailsOnTheMainThread()
        {
            JniHandler fail = c => throw new Java.Lang.IllegalStateException("init failed");
            JniDispatcher.On("de/velviren/android/lorriria/Api", "init.()I", fail);
            try
            {
                bool initOk = true;
                var done = new ManualResetEventSlim();
                new Thread(() => { initOk = LORRIRIA.LORRIRIABinding.InitDeviceName(WkActivity.Instance, (s, e) => { }, "BC4711", null); done.Set(); }) { IsBackground = true }.Start();

                Assert.True(done.Wait(20000));
                Assert.False(initOk);
            }
            finally
            {
                JniDispatcher.Off("de/velviren/android/lorriria/Api", "init.()I", fail);
            }
        }
    }
}
