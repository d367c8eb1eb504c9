/*
 * Runs actions on the UI thread in three ways: inline when already there and queued otherwise,
 * always queued, or queued while the caller blocks until the action has run.
 */
using Xamarin.Forms;

namespace PriveVel.Utils
{
    public static class Thread
    {
        public static void RunOnUiThread(System.Action action)
        {
            if (Device.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(action);
            }
            else
            {
                action();
            }
        }

        public static void RunOnUiThreadAsync(System.Action action)
        {
            Device.BeginInvokeOnMainThread(action);
        }

        /// <summary>
        /// On the UI thread the action runs inline, so the handle is already set before WaitOne and
        /// the call does not block.
        /// </summary>
        public static void RunOnUiThreadSync(System.Action action)
        {
            System.Threading.EventWaitHandle m_WaitHandleForModalProcessing = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);

            RunOnUiThread(() =>
            {
                action();
                m_WaitHandleForModalProcessing.Set();
            });

            m_WaitHandleForModalProcessing.WaitOne();
        }
    }    
}
