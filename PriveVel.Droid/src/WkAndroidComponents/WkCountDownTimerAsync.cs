/*
 * Counts down on a dedicated thread that sleeps in 100 ms steps, then raises onFinished on that
 * thread unless a stop was requested. StartTimer starts the thread, and Cancel sets doStop and
 * waits briefly before aborting a thread that is still running. The isRunning and doStop flags are
 * shared between the caller and the worker thread. Each start runs the countdown once.
 */
using System;
using System.Threading;
using Android.OS;
using Android.Widget;
using Android.App;
using PriveVel.Droid;
using Xamarin.Forms;
using JalreRio;

namespace WkAndroidComponents
{
    public class WkCountDownTimerAsync : Interfaces.IWkCountDownTimer
    {
        private Thread m_MyTimer;
        private long m_millisInFuture;
        private long m_countDownInterval;
        private bool isRunning;
        private bool doStop;

        public static WkCountDownTimerAsync Create(long millisInFuture, EventHandler onFinishEvh)
        {
            var hlp = new WkCountDownTimerAsync(millisInFuture, millisInFuture);
            hlp.AddListener(onFinishEvh);
            return hlp;
        }
        public static WkCountDownTimerAsync Create(long millisInFuture)
        {
            return new WkCountDownTimerAsync(millisInFuture, millisInFuture);
        }
        public static WkCountDownTimerAsync Create(long millisInFuture, long coutnDownInterval)
        {
            return new WkCountDownTimerAsync(millisInFuture, coutnDownInterval);
        }

        event EventHandler onFinished;

        private WkCountDownTimerAsync(long millisInFuture, long countDownInterval)
        {
            m_millisInFuture = millisInFuture;
            m_countDownInterval = countDownInterval;
        }

        public void CancelTimer()
        {
            Cancel();
        }

        public Interfaces.IWkCountDownTimer StartTimer()
        {
            // A second start while the countdown is running is ignored and returns the same
            // instance.
            if (isRunning)
            {
                return this;
            }

            doStop = false;
            m_MyTimer = new Thread(() =>
            {
                isRunning = true;
                // The loop rounds up to whole 100 ms steps, so 250 ms runs i = 0, 100 and 200 and
                // the handler fires after about 300 ms, while zero or negative delays fire at
                // once.
                for (long i = 0; i < m_millisInFuture; i += 100)
                {
                    if (doStop)
                    {
                        break;
                    }
                    Thread.Sleep(100);
                }
                isRunning = false;

                // A cancelled countdown ends without raising onFinished.
                if (!doStop && onFinished != null)
                {
                    onFinished(this, EventArgs.Empty);
                }
            });

            m_MyTimer.Start();

            return this;
        }

        public void Cancel()
        {
            doStop = true;
            // 150 ms is longer than one sleep step, so a running loop normally sees doStop and
            // exits before the abort check.
            WkUtil.Sleep(150);

            if (m_MyTimer != null && isRunning)
            {
                m_MyTimer.Abort();
                isRunning = false;
            }
            m_MyTimer = null;
        }

        public void AddListener(EventHandler onFinishEvh)
        {
            onFinished += onFinishEvh;
        }
    }
}
