using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Com.Zenmefen.Navapp;
using DE.Velviren.Android.Lorriria;
using DE.Velviren.Android.Lorriria.Enums;
using Java.Interop;
using JalreRio;
using Xunit;

namespace NavigationTests
{
    /// <summary>
    /// The two navigation wrappers, called by reflection as 010's AndroidOsAdapter calls them; handlers
    /// registered in the JNI dispatcher answer as the navigation apps would.
    /// </summary>
    public class NavigationBindingTests : IDisposable
    {
        const string MapTrip = "LORRIRIA.LORRIRIABinding,LORRIRIABinding_XForms";
        const string NavApp = "LORRIRIA.ZalvaFen,ZalvaFen";
        const string Lorriria = "de/velviren/android/lorriria/";
        const string Zenmefen = "com/zenmefen/navapp/";

        readonly List<(string cls, string member, JniHandler handler)> m_Handlers = new List<(string, string, JniHandler)>();
        // what the navigation app was asked, in order
        readonly List<string> m_Received = new List<string>();
        static int s_RequestId = 1000;

        public NavigationBindingTests()
        {
            NavTestEnvironment.Ensure();
        }

        public void Dispose()
        {
            foreach (var h in m_Handlers)
                JniDispatcher.Off(h.cls, h.member, h.handler);
        }

        void On(string cls, string member, JniHandler handler)
        {
            JniDispatcher.On(cls, member, handler);
            m_Handlers.Add((cls, member, handler));
        }

        void Record(string call)
        {
            lock (m_Received)
                m_Received.Add(call);
        }

        static object Invoke(string type, string method, params object[] args)
        {
            return Type.GetType(type, true).GetMethod(method).Invoke(null, args);
        }

        /// <summary>The phone: which app is installed, and starting it.</summary>
        void InstallApp(string package)
        {
            On("android/content/pm/PackageManager", "getLaunchIntentForPackage.(Ljava/lang/String;)Landroid/content/Intent;",
                c => c.Arg<string>(0) == package ? new Intent(Intent.ActionMain) { Package = package } : null);
            On("android/app/Activity", "startActivity.(Landroid/content/Intent;)V", c =>
            {
                var intent = c.Arg<Intent>(0);
                if (intent == null || (intent.Package != package && intent.Data == null))
                    return null;
                Record("start " + (intent.Package ?? intent.Data.ToString()));
                return true;
            });
            On("android/app/ActivityManager", "getRunningAppProcesses.()Ljava/util/List;",
                c => new List<ActivityManager.RunningAppProcessInfo> { new ActivityManager.RunningAppProcessInfo(package), new ActivityManager.RunningAppProcessInfo("this.app") });
        }

        /// <summary>MapTrip's request-id protocol: each request answers an id, and the listener gets the result with it.</summary>
        void AnswerMapTrip(string cls, string member, Action<int, JniCall> result)
        {
            On(Lorriria + cls, member, c =>
            {
                int id = System.Threading.Interlocked.Increment(ref s_RequestId);
                Record(member.Substring(0, member.IndexOf('.')) + (c.Args.Length > 0 ? " " + string.Join(";", Array.ConvertAll(c.Args, a => Convert.ToString(a, CultureInfo.InvariantCulture))) : ""));
                result(id, c);
                return id;
            });
        }

        INavigationListener m_NavigationListener;
        IApiListener m_ApiListener;
        ILicenceListener m_LicenceListener;
        IFollowMeRouteListener m_FollowMeListener;

        void InstallMapTripApi()
        {
            InstallApp("de.velviren.maptrip.navi");
            On(Lorriria + "Navigation", "registerListener.(Lde/velviren/android/lorriria/NavigationListener;)V", c => m_NavigationListener = c.Arg<INavigationListener>(0));
            On(Lorriria + "Api", "registerListener.(Lde/velviren/android/lorriria/ApiListener;)V", c => m_ApiListener = c.Arg<IApiListener>(0));
            On(Lorriria + "Licence", "registerListener.(Lde/velviren/android/lorriria/LicenceListener;)V", c => m_LicenceListener = c.Arg<ILicenceListener>(0));
            On(Lorriria + "FollowMeRoute", "registerListener.(Lde/velviren/android/lorriria/FollowMeRouteListener;)V", c => m_FollowMeListener = c.Arg<IFollowMeRouteListener>(0));
            AnswerMapTrip("Api", "init.()I", (id, c) => m_ApiListener.InitResult(id, ApiError.Ok));
            AnswerMapTrip("Api", "getApiVersion.()I", (id, c) => m_ApiListener.GetApiVersionResult(id, "api-7", ApiError.Ok));
            AnswerMapTrip("Api", "getMapVersion.()I", (id, c) => m_ApiListener.GetMapVersionResult(id, "EU-2024", ApiError.Ok));
            AnswerMapTrip("Api", "getMaptripVersion.()I", (id, c) => m_ApiListener.GetMaptripVersionResult(id, "9.1", ApiError.Ok));
            AnswerMapTrip("Licence", "getDeviceID.()I", (id, c) => m_LicenceListener.GetDeviceIDResult(id, "MT-42", ApiError.Ok));
            AnswerMapTrip("Licence", "setDeviceName.(Ljava/lang/String;)I", (id, c) => m_LicenceListener.SetDeviceNameResult(id, ApiError.Ok));
            AnswerMapTrip("Navigation", "stopNavigation.()I", (id, c) => m_NavigationListener.StopNavigationResult(id, ApiError.Ok));
            AnswerMapTrip("Navigation", "removeAllDestinationCoordinates.()I", (id, c) => m_NavigationListener.RemoveAllDestinationCoordinatesResult(id, ApiError.Ok));
            AnswerMapTrip("Navigation", "insertDestinationCoordinate.(IDD)I", (id, c) => m_NavigationListener.InsertDestinationCoordinateResult(id, ApiError.Ok));
            AnswerMapTrip("Navigation", "markDestinationCoordinateAsViaPoint.(II)I", (id, c) => m_NavigationListener.MarkDestinationCoordinateAsViaPointResult(id, ApiError.Ok));
            AnswerMapTrip("Navigation", "appendDestinationCoordinate.(DD)I", (id, c) => m_NavigationListener.AppendDestinationCoordinateResult(id, 1, ApiError.Ok));
            AnswerMapTrip("Navigation", "startNavigation.()I", (id, c) => m_NavigationListener.StartNavigationResult(id, ApiError.Ok));
            AnswerMapTrip("Navigation", "startAlternativeNavigation.()I", (id, c) => m_NavigationListener.StartAlternativeNavigationResult(id, ApiError.Ok));
            AnswerMapTrip("Navigation", "startReferenceRoute.(Ljava/lang/String;Z)I", (id, c) => m_NavigationListener.StartReferenceRouteResult(id, ApiError.Ok));
            AnswerMapTrip("FollowMeRoute", "getFollowMeEvents.()I", (id, c) => m_FollowMeListener.GetFollowMeEventsResult(id, 3, ApiError.Ok));
            AnswerMapTrip("FollowMeRoute", "startFollowGpsPath.(Ljava/lang/String;)I", (id, c) => m_FollowMeListener.StartFollowGpsPathResult(id, ApiError.Ok));
        }

        [Theory]
        [InlineData("de.velviren.maptrip.navi", true)]
        [InlineData("de.velviren.maptrip.navi.license", true)]
        [InlineData(null, false)]
        public void MapTripStartNavigationStartsTheInstalledApp(string installed, bool started)
        {
            InstallApp(installed);

            var result = Invoke(MapTrip, "StartNavigation", new Activity(), 0);

            Assert.Equal(started, result);
            Assert.Equal(started ? new[] { "start " + installed } : new string[0], m_Received);
        }

        [Fact]
        public void MapTripInitDeviceNameReportsInitAndVersions()
        {
            InstallMapTripApi();
            var infos = new List<IWkNavigationInfo>();
            EventHandler changed = (s, e) => { lock (infos) infos.Add((IWkNavigationInfo)s); };
            EventHandler followMe = (s, e) => { };

            var result = Invoke(MapTrip, "InitDeviceName", new Activity(), changed, "WK-DEVICE", followMe);

            Assert.Equal(true, result);
            IWkNavigationInfo info;
            lock (infos)
                info = infos[infos.Count - 1];
            Assert.True(info.InitOk);
            Assert.Equal("api-7", info.ApiVersion);
            Assert.Equal("EU-2024", info.MapVersion);
            Assert.Equal("9.1", info.NaviVersion);
            Assert.Equal("MT-42", info.DeviceID);
        }

        [Theory]
        [InlineData(0, null, "startNavigation")]
        [InlineData(1, null, "startAlternativeNavigation")]
        [InlineData(0, "FM-1", "startFollowGpsPath FM-1")]
        public void MapTripSendeZielSendsViaPointsAndDestination(int startOption, string followMeId, string lastCall)
        {
            InstallMapTripApi();
            Invoke(MapTrip, "InitDeviceName", new Activity(), (EventHandler)((s, e) => { }), null, (EventHandler)((s, e) => { }));
            lock (m_Received)
                m_Received.Clear();

            var result = Invoke(MapTrip, "SendeZielAnNavigation", 52.5, 13.4, new[] { "48.1;11.5" }, 100, null, startOption, followMeId);

            Assert.Equal(true, result);
            var expected = followMeId == null
                ? new[] { "stopNavigation", "removeAllDestinationCoordinates", "insertDestinationCoordinate 0;48.1;11.5", "markDestinationCoordinateAsViaPoint 0;100", "appendDestinationCoordinate 52.5;13.4", lastCall }
                : new[] { "stopNavigation", "removeAllDestinationCoordinates", "getFollowMeEvents", lastCall };
            Assert.Equal(expected, m_Received);
        }

        [Fact]
        public void MapTripStartReferenceRouteTakesTheArgumentsAndroidOsAdapterPasses()
        {
            InstallMapTripApi();
            Invoke(MapTrip, "InitDeviceName", new Activity(), (EventHandler)((s, e) => { }), null, (EventHandler)((s, e) => { }));

            var result = (int)Invoke(MapTrip, "StartReferenceRoute", "route.csv", false, null, "FM-1");

            Assert.True(result > 0);
            Assert.Equal("startReferenceRoute route.csv;False", m_Received[m_Received.Count - 1]);
        }

        // ---- NavApp ----

        IErrorCallback m_ErrorCallback;

        void InstallNavApp()
        {
            InstallApp("com.zenmefen.navpad.navapp");
            On(Zenmefen + "NavAppClient$Factory", "make.(Landroid/content/Context;Lcom/zenmefen/navapp/ErrorCallback;)Lcom/zenmefen/navapp/NavAppClient;", c =>
            {
                m_ErrorCallback = c.Arg<IErrorCallback>(1);
                return JniDispatcher.NewObject(Zenmefen + "NavAppClient");
            });
            On(Zenmefen + "NavAppClient", "getUtils.()Lcom/zenmefen/navapp/Utils;", c => JniDispatcher.NewObject(Zenmefen + "Utils"));
            On(Zenmefen + "NavAppClient", "getTripManager.()Lcom/zenmefen/navapp/TripManager;", c => JniDispatcher.NewObject(Zenmefen + "TripManager"));
            On(Zenmefen + "MapInfo", "toString.()Ljava/lang/String;", c => "{\"name\":\"EU\",\"release_number\":\"24.1\",\"release_date\":\"2024-03\"}");
            On(Zenmefen + "Utils", "getMapInfo.(Lcom/zenmefen/navapp/MapInfo$Listener;)V", c =>
            {
                var mapInfo = Java.Lang.Object.GetObject<IMapInfo>(JniDispatcher.NewObject(Zenmefen + "MapInfo").Handle, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                c.Arg<IMapInfoListener>(0).OnMapInfo(mapInfo);
                return true;
            });
            On(Zenmefen + "NavAppClient", "makeRouteable.(DD)Lcom/zenmefen/navapp/Routeable;", c =>
            {
                var routeable = JniDispatcher.NewObject(Zenmefen + "Routeable");
                routeable.State = string.Format(CultureInfo.InvariantCulture, "{0};{1}", c.Args[0], c.Args[1]);
                return routeable;
            });
            On(Zenmefen + "TripManager", "planTrip.(Lcom/zenmefen/navapp/Routeable;Lcom/zenmefen/navapp/Trip$PlanListener;)V", c =>
            {
                Record("planTrip " + JniDispatcher.InstanceOf(c.Args[0]).State);
                return true;
            });
            On(Zenmefen + "TripManager", "registerTripProgressListener.(Lcom/zenmefen/navapp/Trip$ProgressListener;)V", c =>
            {
                c.Arg<ITripProgressListener>(0).OnTripProgress(null, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 600, 1200);
                return true;
            });
        }

        [Fact]
        public void NavAppInitReportsMapVersionAndInitOk()
        {
            InstallNavApp();
            IWkNavigationInfo info = null;
            EventHandler changed = (s, e) => info = (IWkNavigationInfo)s;

            var result = Invoke(NavApp, "Init", new Activity(), changed);

            Assert.Equal(true, result);
            Assert.NotNull(m_ErrorCallback);
            Assert.True(info.InitOk);
            Assert.Equal("ZenmeFen EU / 24.1 / 2024-03", info.MapVersion);
            Assert.Equal("0.15", info.ApiVersion);
        }

        class StatusPage : IWkDisposable
        {
            public double Meters = -1;
            public bool InstanceIsInvalid { get; set; }
            public void OnStatus(IWkNavigationStatusInfo info) { Meters = info.metersToDestination; }
            public void Dispose() { InstanceIsInvalid = true; }
        }

        [Theory]
        [InlineData(52.5, 13.4, "planTrip 52.5;13.4")]
        [InlineData(0, 0, "start geo:")]
        public void NavAppStartPlansTripOrOpensTheMap(double lat, double lon, string received)
        {
            InstallNavApp();
            var page = new StatusPage();
            WkScheduler<IWkNavigationStatusInfo>.Instance.AddListener(page.OnStatus);
            try
            {
                Invoke(NavApp, "Init", new Activity(), (EventHandler)((s, e) => { }));

                var result = Invoke(NavApp, "StartZenmeFenNavigation", lat, lon, null, null);

                Assert.Equal(true, result);
                Assert.Equal(new[] { received }, m_Received);
                Assert.Equal(lat == 0 ? -1 : 1200, page.Meters);
            }
            finally
            {
                page.Dispose();
            }
        }
    }
}
