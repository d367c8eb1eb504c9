/*
 * Defines a lock-guarded counter class and the abstract base for dialog pages, which holds a menu
 * bar, a toolbar, a floating button and a graphics adapter. Most display calls (toasts, questions,
 * errors, information) do nothing when the adapter is null. Otherwise they hand the work to the
 * adapter's UI thread. The adapter is checked again inside the queued action, in case it was
 * cleared before the action runs. The static CurrentPage is read by IamUiThread and by the
 * keyboard-hiding handler, so both depend on some page having been assigned to it. Dispose marks
 * the instance invalid, detaches its scheduler listeners and then calls the subclass's OnDestroy.
 */
namespace PageBase
{
    using DialogUtilities;
    using Interfaces;
    using System;
    using System.Collections;
    using System.Threading;
    using JalreRio;

    /// <summary>
    /// Counter guarded by a lock on the instance. Dec clamps count at zero and records each
    /// underflow by decrementing countM, so countM is never positive.
    /// </summary>
    public class WkInstanceInfo
    {
        public int count { get; private set; }

        public WkInstanceInfo( int c)
        {
            count = c;
        }

        public void Inc()
        {
            lock (this)
            {
                count++;
            }
        }

        /// <summary>
        /// Goes down by one each time Dec would take count below zero; for example, count 0
        /// followed by two Dec calls leaves count 0 and countM -2.
        /// </summary>
        private int countM = 0;

        public void Dec()
        {
            lock (this)
            {
                count--;
                if (count < 0)
                {
                    count = 0;
                    countM--;
                }
            }
        }

        /// <summary>
        /// Shows count and countM separated by a slash, followed by the calling thread's managed id
        /// and hash code; that thread is the caller's, not necessarily the one that changed the
        /// counter.
        /// </summary>
        public override string ToString()
        {
            return count.ToString() + "/" + countM + " id:" + Thread.CurrentThread.ManagedThreadId + " " + Thread.CurrentThread.GetHashCode().ToString();
        }
        public static string Print( Hashtable tab)
        {
            return "";
        }
        public static void PrintFile( Hashtable tab)
        {
        }
    }

    /// <summary>
    /// Basisklasse für alle Dialoge.
    /// </summary>
    public abstract class WkBasicDialog : IWkBasicDialog, IWkDisposable
    {
        /// <summary>
        /// The menu bar, toolbar and floating button are passed together to the adapter on every
        /// ResumePageLayout call.
        /// </summary>
        protected WkMenueBar m_MenueBar;
        protected WkToolBar m_ToolBar;
        protected IWkFloatingButton m_FloatingButton;
        protected int m_DialogNummer;

        protected IWkGrafikElement RootElement;

        /// <summary>
        /// Zeigt auf die aktuelle Seite.
        /// </summary>
        public static WkBasicDialog CurrentPage { get; protected set; }

        public object GrafikLayout { get; protected set; }

        public bool InstanceIsInvalid { get; protected set; }

        public IWkBasicDialog m_Parent { get; protected set; }

        public int DialogNummer { get { return m_DialogNummer; } }

        public static Hashtable m_InstanceCount = new Hashtable();
        public static readonly bool m_DialogNummerAnzeigen = true;

        /// <summary>
        /// Titelzeile
        /// </summary>
        public WkElementContent Titel { get; protected set; }

        /// <summary>
        /// Set only inside SetOrientation's UI action; SetDefaultOrientationMode reads
        /// ThisDialogDisplayReverse to keep the reverse variant.
        /// </summary>
        public bool ThisIsAPortraitDialog { get; private set; }
        public bool ThisIsALandscapeDialog { get; private set; }
        public bool ThisDialogDisplayReverse { get; private set; }

        public string QuestionTextIfBackpressed { get; protected set; }

        public IWkGrafik m_GrafikAdapter { get; protected set;}

        /// <summary>
        /// Returns true when there is no current page or it has no adapter, so callers outside any
        /// page are treated as being on the UI thread.
        /// </summary>
        public static bool IamUiThread()
        {
            if (CurrentPage == null || CurrentPage.m_GrafikAdapter == null) return true;
            return CurrentPage.m_GrafikAdapter.IamUiThread();
        }

        public void BringToFront()
        {
            if (m_GrafikAdapter != null) m_GrafikAdapter.BringToFront();
        }

        /// <summary>
        /// Adds the adapter's view to root when root is given, then lays out the bars without full
        /// screen; the two-argument overload differs only in passing bFullScreen.
        /// </summary>
        public virtual void ResumePageLayout(IWkGrafikElement root)
        {
            if (m_GrafikAdapter == null) return;
            if (root!=null) root.AddElementToView(m_GrafikAdapter);
            m_GrafikAdapter.ResumePageLayout(m_MenueBar, m_ToolBar, false, m_FloatingButton);
        }
        public virtual void ResumePageLayout(IWkGrafikElement root, bool bFullScreen)
        {
            if (m_GrafikAdapter == null) return;
            if (root != null) root.AddElementToView(m_GrafikAdapter);
            m_GrafikAdapter.ResumePageLayout(m_MenueBar, m_ToolBar, bFullScreen, m_FloatingButton);
        }

        public abstract void OnDestroy();

        /// <summary>
        /// The invalid flag is set first, so code checking InstanceIsInvalid already sees it while
        /// listeners are removed and OnDestroy runs; SuppressFinalize then tells the runtime not to
        /// finalize this object.
        /// </summary>
        public void Dispose()
        {
            InstanceIsInvalid = true;
            JalreRio.SchedulerContainer.Instance.RemoveAllListeners(this);
            OnDestroy();
            GC.SuppressFinalize(this);
        }

        public abstract void OnCancel(object sender, EventArgs args);
        public abstract void ResumePageLayout();

        /// <summary>
        /// The toast is queued with RunOnUiThread and the method returns without waiting for it.
        /// </summary>
        public void ShowToast(string message, bool bShort)
        {
            if (m_GrafikAdapter != null) m_GrafikAdapter.RunOnUiThread(new Action(() =>
            {
                if (m_GrafikAdapter != null)
                {
                    m_GrafikAdapter.ShowToast(message, bShort);
                }
            }));
        }

        /// <summary>
        /// The right-hand handler comes before the left-hand one in the parameter list, and both
        /// are passed through unchanged.
        /// </summary>
        public void ShowQuestion(string message, string strLeft, string strRight, EventHandler evHndClick_right, EventHandler evHndClick_left)
        {
            if (m_GrafikAdapter == null) return;
            m_GrafikAdapter.RunOnUiThread(new Action(() =>
            {
                if (m_GrafikAdapter != null)
                {
                    m_GrafikAdapter.ShowQuestion(message, strLeft, strRight, evHndClick_right, evHndClick_left);
                }
            }));
        }

        public void ShowQuestion(string message, EventHandler evHndClick_JA, EventHandler evHndClick_NEIN)
        {
            if (m_GrafikAdapter == null) return;
            m_GrafikAdapter.RunOnUiThread(new Action(() =>
            {
                if (m_GrafikAdapter != null)
                {
                    m_GrafikAdapter.ShowQuestion(message, evHndClick_JA, evHndClick_NEIN);
                }
            }));
        }

        public void ShowQuestion3(string message, EventHandler evHndClick_JA, EventHandler evHndClick_NEIN, string optText, EventHandler evHndClick_Opt)
        {
            if (m_GrafikAdapter == null) return;
            m_GrafikAdapter.RunOnUiThread(new Action(() =>
            {
                if (m_GrafikAdapter != null)
                {
                    m_GrafikAdapter.ShowQuestion3(message, evHndClick_JA, evHndClick_NEIN, optText, evHndClick_Opt);
                }
            }));
        }

        /// <summary>
        /// Logs before the adapter check, so the error is recorded even when there is no adapter to
        /// show it.
        /// </summary>
        public void ShowError(string message)
        {
            WkEnvironment.Instance.Logger.error("ShowError: " + message);
            if (m_GrafikAdapter == null) return;
            m_GrafikAdapter.RunOnUiThread(new Action(() =>
            {
                if (m_GrafikAdapter != null)
                {
                    m_GrafikAdapter.ShowError(message, null);
                }
            }));
        }

        public void ShowError(string message, EventHandler evhOK)
        {
            WkEnvironment.Instance.Logger.error("ShowError: " + message);
            if (m_GrafikAdapter == null) return;
            m_GrafikAdapter.RunOnUiThread(new Action(() =>
            {
                if (m_GrafikAdapter != null)
                {
                    m_GrafikAdapter.ShowError(message, evhOK);
                }
            }));
        }

        /// <summary>
        /// Both the log entry and the displayed text use the exception's full ToString, which
        /// includes its stack trace.
        /// </summary>
        public void ShowError(Exception e)
        {
            WkEnvironment.Instance.Logger.error("ShowError: " + e.ToString());
            if (m_GrafikAdapter == null) return;
            m_GrafikAdapter.RunOnUiThread(new Action(() =>
            {
                if (m_GrafikAdapter != null)
                {
                    m_GrafikAdapter.ShowError(e.ToString(), null);
                }
            }));
        }

        public void ShowInformation(string message)
        {
            if (m_GrafikAdapter == null) return;
            m_GrafikAdapter.RunOnUiThread(new Action(() =>
            {
                if (m_GrafikAdapter != null)
                {
                    m_GrafikAdapter.ShowInformation(message);
                }
            }));
        }

        /// <summary>
        /// Unlike the other display methods, this one uses RunOnUiThreadSync and returns the box
        /// captured by the action. The result is null when there is no adapter, or when the adapter
        /// was cleared before the action ran.
        /// </summary>
        public IWkMessageBox ShowInformation(string message, EventHandler onOk)
        {
            if (m_GrafikAdapter == null) return null;
            IWkMessageBox msg = null;
            m_GrafikAdapter.RunOnUiThreadSync(new Action(() =>
            {
                if (m_GrafikAdapter != null)
                {
                    msg = m_GrafikAdapter.ShowInformation(message, onOk);
                }
            }));
            return msg;
        }

        public void ShowInformation(Exception e)
        {
            if (m_GrafikAdapter == null) return;
            m_GrafikAdapter.RunOnUiThread(new Action(() =>
            {
                if (m_GrafikAdapter != null)
                {
                    m_GrafikAdapter.ShowInformation(e.ToString());
                }
            }));
        }

        /// <summary>
        /// PORTRAIT or REVERSEPORTRAIT sets the portrait flag, and the landscape codes set the
        /// landscape flag; the reverse codes also set the reverse flag, and UNSPECIFIED clears all
        /// three. For example, 4 gives portrait false, landscape true and reverse true. The flags
        /// change only inside the UI action, so with no adapter they stay as they were.
        /// </summary>
        public void SetOrientation(int iScreenType)
        {
            if (m_GrafikAdapter == null) return;
            m_GrafikAdapter.RunOnUiThreadSync(new Action(() =>
            {
                ThisIsAPortraitDialog = (iScreenType == ScreenOrientation.PORTRAIT) || (iScreenType == ScreenOrientation.REVERSEPORTRAIT);
                ThisIsALandscapeDialog = (iScreenType == ScreenOrientation.LANDSCAPE) || (iScreenType == ScreenOrientation.REVERSELANDSCAPE);
                ThisDialogDisplayReverse = (iScreenType == ScreenOrientation.REVERSEPORTRAIT) || (iScreenType == ScreenOrientation.REVERSELANDSCAPE);
                if (m_GrafikAdapter != null)
                {
                    m_GrafikAdapter.SetOrientation(iScreenType);
                }
            }));
        }

        /// <summary>
        /// Follows the device's reported screen type: portrait gives portrait and landscape gives
        /// landscape; other types leave orientation unchanged.
        /// </summary>
        protected virtual void SetDefaultOrientationMode()
        {
            // The reverse flag from an earlier SetOrientation is kept. A dialog last set to
            // REVERSEPORTRAIT becomes REVERSELANDSCAPE when the device reports landscape.
            int iST = WkEnvironment.Instance.GetScreenType();
            if (iST == WkEnvironment.SCREENTYPE_PORTRAIT)
            {
                this.SetOrientation(ThisDialogDisplayReverse == true ? ScreenOrientation.REVERSEPORTRAIT : ScreenOrientation.PORTRAIT);
            }
            else
            {
                if (iST == WkEnvironment.SCREENTYPE_LANDSCAPE)
                {
                    this.SetOrientation(ThisDialogDisplayReverse == true ? ScreenOrientation.REVERSELANDSCAPE : ScreenOrientation.LANDSCAPE);
                }
                else
                {
                    // nothing to do. 
                }
            }
        }

        /// <summary>
        /// An instance field that reads the static CurrentPage, so it hides the keyboard of
        /// whichever page is current, not necessarily this one; it does nothing when there is no
        /// page or adapter.
        /// </summary>
        protected WkEventHandler HideSoftkbd = new WkEventHandler((object s, EventArgs r) =>
        {
            if (CurrentPage == null || CurrentPage.m_GrafikAdapter == null) return;
            CurrentPage.m_GrafikAdapter.GetKbdManager().HideSoftKbd();
        });

        static public string ScanKeyEvent = "0";

        /// <summary>
        /// Fields keep their defaults, so m_GrafikAdapter is null and the display methods do
        /// nothing until a subclass assigns it.
        /// </summary>
        protected WkBasicDialog()
        {
        }

    }
}
