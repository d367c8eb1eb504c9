/*
 * Wraps Android's CountDownTimer so it can be started and cancelled from any thread. StartTimer
 * and CancelTimer post the base Start and Cancel to the UI thread of WkActivity.Instance and
 * return before those run. OnFinish raises onFinished with null event args, and OnTick does
 * nothing, so only the end of the countdown is reported.
 */
using System;
using Android.OS;
using Android.Widget;
using Android.App;
using PriveVel.Droid;
using Xamarin.Forms;

namespace WkAndroidComponents
{
    public class WkCountDownTimerUI : CountDownTimer, Interfaces.IWkCountDownTimer
    {
        public static WkCountDownTimerUI Create(long millisInFuture, EventHandler onFinishEvh)
        {
            var hlp = new WkCountDownTimerUI(millisInFuture, millisInFuture);
            hlp.AddListener(onFinishEvh);
            return hlp;
        }
        public static WkCountDownTimerUI Create(long millisInFuture)
        {
            return new WkCountDownTimerUI(millisInFuture, millisInFuture);
        }
        public static WkCountDownTimerUI Create(long millisInFuture, long coutnDownInterval)
        {
            return new WkCountDownTimerUI(millisInFuture, coutnDownInterval);
        }

        event EventHandler onFinished;

        private WkCountDownTimerUI(long millisInFuture, long countDownInterval)
            : base(millisInFuture, countDownInterval)
        { }

        public Interfaces.IWkCountDownTimer StartTimer()
        {
            // WkActivity.Instance must be an Android Activity, since the cast is what gives access
            // to RunOnUiThread.
            var act = (Activity)WkActivity.Instance;
            act.RunOnUiThread(new Action(() =>
            {
                base.Start();
            }));
            return this;
        }

        public void AddListener(EventHandler onFinishEvh)
        {
            onFinished += onFinishEvh;
        }

        public override void OnFinish()
        {
            if (onFinished != null)
            {
                onFinished(this, null);
            }
        }

        public void CancelTimer()
        {
            var act = (Activity)WkActivity.Instance;
            act.RunOnUiThread(new Action(() =>
            {
                base.Cancel();
            }));
        }

        public override void OnTick(long millisUntilFinished)
        {
        }

        /// <summary>
        /// Unlike CancelTimer, the interface's Cancel calls the base cancel directly on the
        /// caller's thread.
        /// </summary>
        void Interfaces.IWkCountDownTimer.Cancel()
        {
            base.Cancel();
        }
    }
}
