namespace BusinessLogik
{
    /// <summary>
    /// State of the app between the pages: whether it is in the background (set when Back sends
    /// it there, cleared on resume) and whether the update notice has been dealt with.
    /// </summary>
    public class ActivityState
    {
        private static readonly ActivityState m_Instance = new ActivityState();

        public static ActivityState Instance
        {
            get { return m_Instance; }
        }

        public volatile bool m_IsAppInBackground;
        public volatile bool m_CancelUpdateMessage;
    }
}
