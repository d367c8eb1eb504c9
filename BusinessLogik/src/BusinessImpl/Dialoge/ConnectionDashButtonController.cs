using Interfaces;
using System.Drawing;
using BusinessLogik;
using PrabordIcons = BusinessLogik.PrabordBasePage.PrabordIcons;
#if WUZ_ANDROID
using Android.Net;
using Android.Content;
#endif

namespace BusinessImpl.Dialoge
{
    public class ConnectionDashButtonController
    {
        private IWkCountDownTimer timerOut = null;
        private IWkCountDownTimer timerIn = null;

        private bool OutgoingArrowVisible = false;
        private bool OutgoingBlink = false;
        private bool IncomingArrowVisible = false;

        private int lastOutgoingMessagesNumber = 0;
        private int lastIncomingMessagesNumber = 0;
        private bool isConnected = true;

        private string lastKey = null;
        private string buttonName = null;
        public IWkGrafik m_GrafikAdapter { get; protected set; }

        public ConnectionDashButtonController(IWkGrafik grafikAdapter, string dashButtonName)
        {
            this.m_GrafikAdapter = grafikAdapter;
            this.buttonName = dashButtonName;
        }

        public void UpdateConnectionButton()
        {
            IWkDashButton btn = (m_GrafikAdapter.GetElement(buttonName) as IWkDashButton);
            if (btn != null)
            {
                string newKey;
                bool uploadActive = OutgoingArrowVisible && !OutgoingBlink;
                bool downloadActive = IncomingArrowVisible;
                
                if (!isConnected & uploadActive) {
                    newKey = PrabordIcons.IDI_CONNECTION_DISCONNECTED_UPLOAD;
                }
                else if (!isConnected)
                {
                    newKey = PrabordIcons.IDI_CONNECTION_DISCONNECTED;
                }
                else if (uploadActive && downloadActive)
                {
                    newKey = PrabordIcons.IDI_CONNECTION_UPLOAD_DOWNLOAD;
                }
                else if (uploadActive)
                {
                    newKey = PrabordIcons.IDI_CONNECTION_UPLOAD;
                }
                else if (downloadActive)
                {
                    newKey = PrabordIcons.IDI_CONNECTION_DOWNLOAD;
                }
                else
                {
                    newKey = PrabordIcons.IDI_CONNECTION;
                }
               
                if (lastKey != newKey)
                {
                    btn.Image.LoadImageFromFile(newKey);
                    lastKey = newKey;
                }
            }
        }

        public void ProcessStatus(WkVerbindungsStatus status)
        {
            MobileMain.GetOsAdapter().RunOnUiThread(() =>
            {
                isConnected = !status.VerbindungErr();
                UpdateConnectionButton();
            });
        }

        // Wird von xForms eingesteckt
        public void ProcessOutgoingMessages_Xforms(int messageCount)
        {
            if (messageCount > 0)
            {
                OutgoingArrowVisible = true;
                // wenn der Wert niedriger wird, ist das nur ein blink
                if (messageCount < lastOutgoingMessagesNumber)
                {
                    OutgoingBlink = true;
                }
            }
            else
            {
                OutgoingArrowVisible = false;
            }
            lastOutgoingMessagesNumber = messageCount;
            UpdateConnectionButton();
            if (timerOut == null)
            {
                timerOut = MobileMain.GetOsAdapter().CreateTimer(CWKLNG.NOWKT("ASYNC"), 500, (s, r) => 
                {
                    MobileMain.GetOsAdapter().RunOnUiThread(() =>
                    {
                        this.OutgoingBlink = false;
                        timerOut?.Cancel();
                        timerOut = null;
                        UpdateConnectionButton();
                    });
                }).StartTimer();
            }
        }

        // Wird von xForms eingesteckt
        public void ProcessIncomingMessages_Xforms(int messageCount)
        {
            if (messageCount > lastIncomingMessagesNumber)
            {
                IncomingArrowVisible = true;
            }
            lastIncomingMessagesNumber = messageCount;
            this.UpdateConnectionButton();

            if (timerIn == null)
            {
                timerIn = MobileMain.GetOsAdapter().CreateTimer(CWKLNG.NOWKT("ASYNC"), 2000, (s, r) =>
                {
                    MobileMain.GetOsAdapter().RunOnUiThread(() =>
                    {
                        IncomingArrowVisible = false;
                        timerIn.Cancel();
                        timerIn = null;
                        UpdateConnectionButton();
                    });
                }).StartTimer();
            }
        }
    }
}
