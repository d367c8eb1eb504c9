/*
 * Shows a dialog with a Stop button, which back and outside taps cannot dismiss, while the work
 * handler runs on a thread-pool task. Each Start takes a new generation number under m_Lock. The
 * dialog builder, the timeout timer, the worker's completion and the Stop button all carry that
 * number and act only while it is current, so a late callback from an earlier run cannot end a
 * newer one. Cancel, Interrupt and Proceed bump the number and close without calling the cancel
 * handler.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using JalreRio;

namespace WkAndroidComponents
{
    /// <summary>
    /// Wait cursor: a dialog with the text and a stop button while the work runs on a worker
    /// thread. It closes when the work is done, on Cancel, on the stop button (which runs the
    /// cancel handler) or after the timeout unless WaitInfinitely is set.
    /// </summary>
    public class WkAndroidWaitCursor : IWkWaitCursor
    {
        private static readonly Lazy<WkAndroidWaitCursor> lazyInstance = new Lazy<WkAndroidWaitCursor>(() => new WkAndroidWaitCursor());

        public static WkAndroidWaitCursor Instance { get { return lazyInstance.Value; } }

        private readonly object m_Lock = new object();
        private AlertDialog m_Dialog;
        private Timer m_Timeout;
        private EventHandler m_DoThisIfCancel;
        /// <summary>
        /// The current run's number. Start and Cancel increment it, which turns every callback that
        /// holds an older value into a no-op.
        /// </summary>
        private int m_Generation;
        private string m_Text;

        protected WkAndroidWaitCursor()
        {
        }

        public bool IsRunning { get; private set; }

        public bool WaitInfinitely { get; set; }

        public string Text { get { return m_Text; } }

        public void Start(string text, int timeoutSec, EventHandler dothis)
        {
            Start(text, timeoutSec, dothis, null);
        }

        /// <summary>
        /// The order matters: close the previous run, record the new one under the lock, queue the
        /// dialog, then start the handler. WaitInfinitely is read only here.
        /// </summary>
        public void Start(string text, int timeoutSec, EventHandler dothis, EventHandler doThisIfCancel)
        {
            int generation;
            lock (m_Lock)
            {
                Close();
                generation = ++m_Generation;
                IsRunning = true;
                m_Text = text;
                m_DoThisIfCancel = doThisIfCancel;
                // This timer fires once. With timeoutSec 30 it calls EndIf after 30 seconds; a
                // timeoutSec of 0 or less sets no timer.
                if (!WaitInfinitely && timeoutSec > 0)
                    m_Timeout = new Timer(_ => EndIf(generation), null, TimeSpan.FromSeconds(timeoutSec), Timeout.InfiniteTimeSpan);
            }

            RunOnUi(() =>
            {
                lock (m_Lock)
                {
                    // The queued builder may run after the work has ended or after another Start
                    // or Cancel. Showing the dialog then would leave one that nothing closes.
                    if (generation != m_Generation || !IsRunning)
                        return;
                    m_Dialog = new AlertDialog.Builder(Application.Context)
                        .SetMessage(m_Text)
                        .SetCancelable(false)
                        .SetNegativeButton(CWKLNG.NOWKT("Stop"), (s, e) => Stopped(generation))
                        .Create();
                    m_Dialog.Show();
                }
            });

            Task.Run(() =>
            {
                try
                {
                    dothis?.Invoke(this, EventArgs.Empty);
                }
                finally
                {
                    // The finally block ends this run even if the handler throws.
                    EndIf(generation);
                }
            });
        }

        /// <summary>
        /// The cancel handler is read and the run closed under the lock, but the handler is invoked
        /// after the lock is released. A Stop from an older run is ignored.
        /// </summary>
        private void Stopped(int generation)
        {
            EventHandler cancel;
            lock (m_Lock)
            {
                if (generation != m_Generation)
                    return;
                cancel = m_DoThisIfCancel;
                Close();
            }
            cancel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Both the timeout and the worker reach this. The later of the two finds nothing left to
        /// dispose or dismiss.
        /// </summary>
        private void EndIf(int generation)
        {
            lock (m_Lock)
            {
                if (generation == m_Generation)
                    Close();
            }
        }

        /// <summary>
        /// Hides the dialog and ends the run; callers hold m_Lock.
        /// </summary>
        private void Close()
        {
            IsRunning = false;
            m_Timeout?.Dispose();
            m_Timeout = null;
            var dialog = m_Dialog;
            // Clearing the field under the lock means only one dismissal is queued for each
            // dialog.
            m_Dialog = null;
            if (dialog != null)
                RunOnUi(() => dialog.Dismiss());
        }

        /// <summary>
        /// The work handler keeps running; only the cursor ends.
        /// </summary>
        public void Cancel()
        {
            lock (m_Lock)
            {
                m_Generation++;
                Close();
            }
        }

        public void Interrupt()
        {
            Cancel();
        }

        /// <summary>
        /// Ends the wait; the work handler has been running since Start.
        /// </summary>
        public void Proceed()
        {
            Cancel();
        }

        public void SetText(string text)
        {
            lock (m_Lock)
            {
                m_Text = text;
                var dialog = m_Dialog;
                if (dialog != null)
                    RunOnUi(() => dialog.SetMessage(text));
            }
        }

        private static void RunOnUi(Action action)
        {
            if (Application.Context is Activity activity)
                activity.RunOnUiThread(action);
            else
                action();
        }
    }

    /// <summary>
    /// The second wait cursor, kept apart so that both can show at the same time.
    /// </summary>
    public class WkAndroidWaitCursor2 : WkAndroidWaitCursor
    {
        /// <summary>
        /// This is a separate instance with its own lock and generation, so a Start here never
        /// closes the first cursor's dialog.
        /// </summary>
        private static readonly Lazy<WkAndroidWaitCursor2> lazyInstance = new Lazy<WkAndroidWaitCursor2>(() => new WkAndroidWaitCursor2());

        public static new WkAndroidWaitCursor2 Instance { get { return lazyInstance.Value; } }

        protected WkAndroidWaitCursor2()
        {
        }
    }
}
