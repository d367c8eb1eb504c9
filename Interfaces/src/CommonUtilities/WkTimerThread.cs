using System;
using System.Threading;
using CommonUtilities;
using Interfaces;

namespace CommonUtilities
{
    /// <summary>
    /// Timer-Thread, der alle timeInMs Millisekunden das OnTick-Ereignis im UI-Thread auslöst.
    /// </summary>
    public class WkTimerThread : Interfaces.IHasFktForUIThread
    {
        protected bool m_DoExit;
        protected bool m_ExitDone;
        protected uint timeInMs;

        private Thread m_Thread;
        protected static IWkOs OsAdapter; // wird benötigt um im UI-Thread aus anderen Threads zu arbeiten
        private EventHandler TickEventHandler;

        public WkTimerThread(IWkOs sh, uint timeInMs)
        {
            // The OS adapter is static, so the last timer created sets it for all instances.
            WkTimerThread.OsAdapter = sh;
            this.timeInMs = timeInMs;
        }

        public event EventHandler OnTick
        {
            add
            {
                TickEventHandler += value;
            }
            remove
            {
                TickEventHandler -= value;
            }
        }

        public void StartTimer()
        {
            m_DoExit = false;
            m_ExitDone = false;
            ThreadStart start = new ThreadStart(Run);
            m_Thread = new Thread(start);
            m_Thread.Start();
        }

        /// <summary>
        /// Wird immer dann im UI-Thread aufgerufen, wenn der Timer abläuft, 
        /// also alle timeInMs Millisekunden, und löst das OnTick-Ereignis aus.
        /// </summary>
        public void FkTForUIThread(Object tag)
        {
            if (TickEventHandler != null) {
                TickEventHandler(this, null);
            }
        }

        public void Run()
        {
            while (!m_DoExit)
            {
                // Posts the callback and does not wait for it, so ticks can pile up if the UI
                // thread is busy.
                OsAdapter.RunOnUiThread(this); // aktiviert this.FkTForUIThread(this)
                SleepBreak((int)timeInMs);
            }
            m_ExitDone = true;
        }
        /// <summary>
        /// Stop thread. Beendet den Timer.
        /// </summary>
        public int StopTimer()
        {
            m_DoExit = true;
            return 0;
        }

        public static void Sleep(int tInMs)
        {
            System.Threading.Thread.Sleep(tInMs);
        }

        /// <summary>
        /// Wartet tInMs ms, kann aber durch this.StopTimer() unterbrochen werden
        /// durch "doExit==true"
        /// </summary>
        /// <param name="tInMs"></param>
        public void SleepBreak(int tInMs)
        {
            int count = tInMs / 10;

            for (int i = 0; i < count; i++) {
                Sleep(8);
                tInMs -= 10;
                if (m_DoExit) {
                    return; // wurde this.StopTimer aufgerufen, muss nicht bis zum Ende
                    // der Wartezeit gewartet werden
                }
            }
            Sleep(tInMs);
        }
    }
}
