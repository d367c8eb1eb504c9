/*
 * Shows a waiting page with a running mm:ss counter while a stop's pending-update flag, polled
 * once per second through TourenUtils, is nonzero. When the flag reads 0, or the user confirms
 * arrival manually and enters a comment, DialogBeenden stops the timer and reports Ok to the
 * callback set by DoModalNotBlocking; Cancel reports Cancel instead. The elapsed-seconds counter
 * is static, so every instance shares it, and only DialogBeenden and OnCancel reset it to 1.
 * RefreshDialog replaces the page with a new instance that keeps the same callback.
 */
#define Debug

using System;
using System.Diagnostics;

namespace BusinessLogik
{
    /// <summary>
    /// Klasse: Tourenpositionsänderungen
    /// </summary>     
    public class CTourPosAufUpdateWarten : PrabordBasePage, Interfaces.IWkModalDlg
    {
        private string m_strTourId;
        private string m_strTourPosId;
        private int m_iTourposUpdateErwartet = 0;

        /// <summary>
        /// Static, so the count carries over into the instance built by RefreshDialog; it starts at
        /// 1 and is reset to 1 when the dialog ends or is cancelled.
        /// </summary>
        private static int m_iTimerCounter_SEK = 1;
        /// <summary>
        /// Restarted by OnTimerSEK after each tick; once it is set to null, the next tick stops
        /// polling.
        /// </summary>
        private Interfaces.IWkCountDownTimer m_Timer_SEK;
        public static CTourPosAufUpdateWarten ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strTourId, string strTourPosId)
        {         
            return new CTourPosAufUpdateWarten(grafikAdapter, parent, strTourId, strTourPosId);
        }
        public CTourPosAufUpdateWarten(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strTourId, string strTourPosId)
            : base(0, grafikAdapter, parent, true)
        {
            m_strTourId = strTourId;         
            m_strTourPosId = strTourPosId;
            // Data first, then page, so the INI value is loaded before any UI element or timer
            // exists.
            InitializeData();
            InitializePage();
        }
        private Interfaces.IWkModalDlgEventHandler m_ModalEvent;

        public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }
        private void InitializeData()
        {
            // The INI entry is converted to int, with "0" as the default text.
            m_iTourposUpdateErwartet = JalreRio.WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf
                .GetIniValueFromPos(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("TourPosEinfuegen"), 3, 1, CWKLNG.NOWKT("0")));
        }
        public override void InitializePage()
        {
            // With no back button, the page can be left only through cancel, the manual
            // confirmation or the flag reaching 0.
            DisableBackButton();
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, JalreRio.LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddTopButton(JalreRio.LNG.DE(CWKLNG.WKT_(77505)), new JalreRio.WkEventHandler(OnAnkunftManuellBestaetigen), true);
            SetHeader();
            AddFiller(AutoID, BelowPreviousElement, 1);
            Interfaces.WkElementProperties props = Interfaces.WkElementProperties.CreateSizePx(0, 0);
            props.SetTextSize(48);
            // Initial text comes from the shared counter, for example 1 gives "00:01" and 75 gives
            // "01:15"; OnTimerSEK later updates this label through its ID.
            AddLabel(CWKLNG.NOWKT("IDC_START_ZEIT"), BelowPreviousElement + Place_at(Locate.CenterHorizontal, CWKLNG.NOWKT("MAINLAYOUT")), props,
                string.Format(CWKLNG.NOWKT("{0:D2}:{1:D2}"), (m_iTimerCounter_SEK / 60), (m_iTimerCounter_SEK % 60)), NullWkEventHandler);
            ResumePageLayout(RootElement);

            // 1000 ms interval; polling begins as soon as the page is built.
            m_Timer_SEK = MobileMain.GetOsAdapter().CreateTimer(1000, new EventHandler(OnTimerSEK));
            m_Timer_SEK.StartTimer();
        }

        #region Timer für Aktualisierung prüfen

        /// <summary>
        /// Alle Sekunden die TourposUpdateErwartetFlag in der Tourenposition abfragen und anzeigen
        /// Wenn Flag null dann Dialog schließen und die Bestätigung für den eigentlichen Aktions-
        /// Dialog einleiten
        /// </summary>
        private void OnTimerSEK(object sender, EventArgs args)
        {
            // Stops polling without re-arming once RefreshDialog has cleared the timer or the
            // graphics adapter is gone.
            if (m_Timer_SEK == null || m_GrafikAdapter == null)
            {
                m_Timer_SEK = null;
                return;
            }

            // Update wurde in der DB bereits durchgeführt
            if (TourenUtils.GetTourPosUpdateErwartet(m_strTourId, m_strTourPosId) == 0)
            {
                DialogBeenden();
                return;
            }

            // The display stops at 05:00 (300 seconds), while polling and counting go on.
            if (m_iTimerCounter_SEK <= 300)
            {
                // Aktualisierungsvorgang bis zu 5 Minuten anzeigen
                string strTimeText = string.Format(CWKLNG.NOWKT("{0:D2}:{1:D2}"), (m_iTimerCounter_SEK / 60), (m_iTimerCounter_SEK % 60));
                ((Interfaces.IWkHasText)GetElement(CWKLNG.NOWKT("IDC_START_ZEIT"))).Text = strTimeText;
            }

            m_iTimerCounter_SEK++;

            // Cancel followed by StartTimer re-arms the timer for the next second.
            m_Timer_SEK.Cancel();
            m_Timer_SEK.StartTimer();
        }
        public override void RefreshDialog()
        {
            if (m_Timer_SEK != null)
            {
                m_Timer_SEK.Cancel();
                m_Timer_SEK = null;
            }
            // The replacement is built with the parent's graphics adapter and receives the
            // callback, then this page is disposed; the static counter continues in the new
            // instance.
            new CTourPosAufUpdateWarten(((PageBase.WkBasicDialog)(PageBase.CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, m_strTourId, m_strTourPosId).m_ModalEvent = m_ModalEvent;
            Dispose();
        }

        #endregion
        private void OnAnkunftManuellBestaetigen(object sender, EventArgs args)
        {
            // Only the confirming answer continues to the comment input; the other answer does
            // nothing, so the timer keeps polling.
            ShowQuestion(CWKLNG.WKT_(99362), delegate(object s, EventArgs r)
            {

                KommentarEingeben();
            }, delegate(object s, EventArgs r)
            {
            });
        }

        private void KommentarEingeben()
        {
            string strText = JalreRio.LNG.DE(CWKLNG.WKT_(77505)) + CWKLNG.NOWKT(":");
            // Cancel closes only the input dialog and leaves this page waiting; OK writes the
            // entered text through WriteSatzart215 for the current activity and then ends this
            // dialog with Ok.
            CTextEingabe.ShowDialog(m_GrafikAdapter, this, strText, "", 10).DoModalNotBlocking((s, r) =>
            {
                if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(false);
                    return;
                }
                CTextEingabe dlg = (CTextEingabe)s;
                if (r.Status == Interfaces.WkModalDlgResult.OK)
                {
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart215(ThreadData.Instance.m_nCurActivity, dlg.m_strText);
                    DialogBeenden();
                }
            });
        }

        public void DialogBeenden()
        {
            // Resets the shared counter so the next dialog starts again at 00:01.
            m_iTimerCounter_SEK = 1;
            if (m_Timer_SEK != null)
            {
                m_Timer_SEK.Cancel();
            }
            // Hides the soft keyboard, which the comment input may have left open.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Ok);
            }
      
            Dispose();
        }
        /// <summary>
        /// Same shutdown as DialogBeenden, without hiding the keyboard, and it reports Cancel
        /// instead of Ok.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            m_iTimerCounter_SEK = 1;
            if (m_Timer_SEK != null)
            {
                m_Timer_SEK.Cancel();
            }
            if (m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent.Invoke(this, Interfaces.WkModalDlgResult.Cancel);
            }
            Dispose();
        }

        bool Interfaces.IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }
}
