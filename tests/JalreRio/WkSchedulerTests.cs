/*
 * Checks the per-type scheduler singletons. Listeners are added as delegates, ScheduleData hands a
 * value to each one, and removal goes by the object a delegate is bound to, either on one
 * scheduler or through SchedulerContainer on all of them at once. Each test removes its own
 * listeners at the end, so no page stays registered for later tests. Page stands in for a screen:
 * it records what reaches it, can be flagged invalid, and offers one handler that throws.
 */
using System;
using System.Collections.Generic;
using JalreRio;
using Xunit;

namespace JalreRioTests
{
    public class WkSchedulerTests
    {
        // each test uses its own data type: a scheduler is one per type for the whole program
        public class ScanData { public string Code; }
        public class GpsData { }
        public class StatusData { }
        public class OtherData { }

        /// <summary>
        /// IWkDisposable supplies InstanceIsInvalid. The second test shows that a page with this
        /// flag set is neither called nor kept registered.
        /// </summary>
        private class Page : IWkDisposable
        {
            public readonly List<string> Received = new List<string>();
            public bool InstanceIsInvalid { get; set; }
            public void OnScan(ScanData d) { Received.Add(d.Code); }
            public void OnGps(GpsData d) { Received.Add("gps"); }
            public void OnStatus(StatusData d) { Received.Add("status"); }
            public void OnOther(OtherData d) { Received.Add("other"); }
            public void Throw(StatusData d) { throw new InvalidOperationException("listener fails"); }
            public void Dispose() { }
        }

        [Fact]
        public void DataReachesEveryListenerAndRemovedOwnerGetsNoMore()
        {
            Page a = new Page(), b = new Page();
            WkScheduler<GpsData>.Instance.AddListener(a.OnGps);
            WkScheduler<GpsData>.Instance.AddListener(b.OnGps);

            WkScheduler<GpsData>.Instance.ScheduleData(new GpsData());
            // Removal takes the owner, not a delegate. Every listener bound to a is dropped, so a
            // holds only the first value while b holds both.
            WkScheduler<GpsData>.Instance.RemoveListener(a);
            WkScheduler<GpsData>.Instance.ScheduleData(new GpsData());

            Assert.Single(a.Received);
            Assert.Equal(2, b.Received.Count);
            Assert.False(WkScheduler<GpsData>.Instance.Contains(a.OnGps));
            Assert.True(WkScheduler<GpsData>.Instance.Contains(b.OnGps));
            WkScheduler<GpsData>.Instance.RemoveListener(b);
        }

        // a closed page leaves all schedulers at once; a page no longer valid is not called
        [Fact]
        public void RemoveAllListenersAndInvalidPagesStopDelivery()
        {
            Page closed = new Page(), invalid = new Page(), open = new Page();
            WkScheduler<StatusData>.Instance.AddListener(closed.OnStatus);
            WkScheduler<OtherData>.Instance.AddListener(closed.OnOther);
            WkScheduler<StatusData>.Instance.AddListener(invalid.OnStatus);
            // Throw is registered before open.OnStatus, so the single expected "status" shows that
            // a throwing listener does not stop delivery to the listeners after it.
            WkScheduler<StatusData>.Instance.AddListener(open.Throw);
            WkScheduler<StatusData>.Instance.AddListener(open.OnStatus);

            SchedulerContainer.Instance.RemoveAllListeners(closed);
            invalid.InstanceIsInvalid = true;
            WkScheduler<StatusData>.Instance.ScheduleData(new StatusData());
            WkScheduler<OtherData>.Instance.ScheduleData(new OtherData());

            Assert.Empty(closed.Received);
            Assert.Empty(invalid.Received);
            Assert.Equal(new[] { "status" }, open.Received);
            Assert.False(WkScheduler<StatusData>.Instance.Contains(invalid.OnStatus));
            SchedulerContainer.Instance.RemoveAllListeners(open);
        }

        // a page that registers its scan listener again (e.g. on every layout) still gets each code once
        [Fact]
        public void AddOrReplaceListenerRegistersAnOwnerOnce()
        {
            Page page = new Page(), other = new Page();
            WkScheduler<ScanData>.Instance.AddOrReplaceListener(other.OnScan);
            // One AddListener followed by two AddOrReplaceListener calls for the same owner still
            // leaves a single registration. Replacing page's entry leaves other's entry alone.
            WkScheduler<ScanData>.Instance.AddListener(page.OnScan);
            WkScheduler<ScanData>.Instance.AddOrReplaceListener(page.OnScan);
            WkScheduler<ScanData>.Instance.AddOrReplaceListener(page.OnScan);

            WkScheduler<ScanData>.Instance.ScheduleData(new ScanData { Code = "4711" });

            Assert.Equal(new[] { "4711" }, page.Received);
            Assert.Equal(new[] { "4711" }, other.Received);
            SchedulerContainer.Instance.RemoveAllListeners(page);
            SchedulerContainer.Instance.RemoveAllListeners(other);
        }
    }
}
