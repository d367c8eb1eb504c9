/*
 * Runs a finish handler on a thread-pool timer behind the IWkCountDownTimer interface. A factory
 * builds the instance and may attach a handler. StartTimer then creates a System.Threading.Timer
 * with millisInFuture as the first delay and countDownInterval as the repeat period, and each tick
 * calls MyJob, which raises onFinished. The timer keeps firing until Cancel disposes it, and
 * Cancel must follow StartTimer because m_MyTimer is only assigned there.
 */
using System;
using System.Threading;

namespace WkAndroidComponents
{
    public class WkCountDownTimer1 : Interfaces.IWkCountDownTimer
    {
        private TimerCallback callbackHourly;
        private Timer m_MyTimer;
        private long m_millisInFuture;
        private long m_countDownInterval;

        public static WkCountDownTimer1 Create(long millisInFuture, EventHandler onFinishEvh)
        {
            // Delay and period are the same here, so a 5000 ms value fires the handler at 5 s, 10
            // s, 15 s and so on.
            var hlp = new WkCountDownTimer1(millisInFuture, millisInFuture);
            hlp.AddListener(onFinishEvh);
            return hlp;
        }
        public static WkCountDownTimer1 Create(long millisInFuture)
        {
            return new WkCountDownTimer1(millisInFuture, millisInFuture);
        }
        public static WkCountDownTimer1 Create(long millisInFuture, long coutnDownInterval)
        {
            return new WkCountDownTimer1(millisInFuture, coutnDownInterval);
        }

        event EventHandler onFinished;

        private WkCountDownTimer1(long millisInFuture, long countDownInterval)
        {
            m_millisInFuture = millisInFuture;
            m_countDownInterval = countDownInterval;
            callbackHourly = new TimerCallback(MyJob);
        }

        public void CancelTimer()
        {
            Cancel();
        }

        public Interfaces.IWkCountDownTimer StartTimer()
        {
            m_MyTimer = new Timer(callbackHourly, null,
                            TimeSpan.FromMilliseconds(m_millisInFuture), // start timer after this interval
                            TimeSpan.FromMilliseconds(m_countDownInterval));
            return this;
        }

        private void MyJob(object state)
        {
            // Handlers run on a thread-pool thread, not on the UI thread.
            if (onFinished != null)
            {
                onFinished(this, EventArgs.Empty);
            }
        }

        public void Cancel()
        {
            m_MyTimer.Dispose();
        }

        public void AddListener(EventHandler onFinishEvh)
        {
            onFinished += onFinishEvh;
            callbackHourly = new TimerCallback(MyJob);
        }
    }
}
