/*
 * Shown while the vehicle stands without an activity change: it displays the standing time and
 * offers a new activity through the chooser or the arrival confirmation through the top button.
 * The choice is reported through Action plus an Ok result to the handler set by
 * DoModalNotBlocking. InitializePage starts a timer that OnTimer restarts on each tick; a tick may
 * sound a beep, and once the vehicle drives the dialog reports Cancel and disposes itself. Every
 * button exit cancels the timer and stops the sound before the handler runs, then calls Dispose.
 * ShowDialog returns null rather than open a second copy or cover CAktionenZiel.
 */
using System;
using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Dialog um Ankunft bzw. Tätigkeitswechsel zu bestätigen, 
    /// wenn das Fahrzeug lange stillsteht aber keine Tätigkeit vorhanden ist.
    /// </summary>
    public class CStandOhneTaetigkeitsWechsel : ObdemexBasePage, IWkModalDlg
    {
        private IWkModalDlgEventHandler m_ModalEvent;


        /// <summary>
        /// Value of Action after the chooser was used.
        /// </summary>
        public static readonly int TaetigkeitWechseln = 1;

        /// <summary>
        /// Value of Action after the top button was used.
        /// </summary>
        public static readonly int AnkunftBestaetigen = 2;


        /// <summary>
        /// Zero until a choice is made; it is set before the handler runs so the handler can read
        /// it. A Cancel, from the back button or from driving, leaves it unchanged.
        /// </summary>
        public int Action { get; private set; }

        private string m_strTourPosID;

        /// <summary>
        /// Shown as minutes and seconds: 125 gives 125 / 60 = 2 and 125 % 60 = 5, printed as
        /// "2:05".
        /// </summary>
        private Int64 m_StandzeitInSek;

        /// <summary>
        /// Read from the Optionen/Signalton entry of INI_Ablauf; a missing entry counts as on.
        /// </summary>
        private bool m_bSignal;

        /// <summary>
        /// Setting it to null ends the tick chain, since OnTimer restarts only a non-null timer.
        /// </summary>
        private IWkCountDownTimer m_Timer;

        /// <summary>
        /// Zeige Dialog modal.
        /// </summary>
        /// <param name="grafikAdapter">grafik-Adapter</param>
        /// <param name="parent">Vorgaenger-Dialog</param>
        /// <param name="standzeitInSek">Standzeit in Sekunden</param>
        /// <param name="tourPosID">Tour Pos-ID</param>
        /// <returns>Dialog oder null</returns>
        public static CStandOhneTaetigkeitsWechsel ShowDialog(IWkGrafik grafikAdapter,
                                                              IWkBasicDialog parent,
                                                              Int64 standzeitInSek,
                                                              string tourPosID)
        {
            // Callers must handle a null result, meaning nothing was shown; each refusal is
            // logged.
            if (WkBasicDialog.CurrentPage is CAktionenZiel)
            {
                WkEnvironment.Instance.Logger.log("CurrentPage is CAktionenZiel");
                return null;
            }
            else if (WkBasicDialog.CurrentPage is CStandOhneTaetigkeitsWechsel)
            {
                WkEnvironment.Instance.Logger.log("CurrentPage is CStandOhneTaetigkeitsWechsel");
                return null;
            }
            return new CStandOhneTaetigkeitsWechsel(grafikAdapter, parent, standzeitInSek, tourPosID);
        }


        /// <summary>
        /// Zeige Dialog und kehre modal zu Aufrufer zurück
        /// </summary>
        /// <param name="weiter">Event-Handler</param>
        /// <returns>Dialog</returns>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="grafikAdapter">Grafik-Adapter</param>
        /// <param name="parent">Vorgänger-Dialog</param>
        /// <param name="standzeitInSek">Standzeit in Sekunden</param>
        /// <param name="tourPosID">Tour Pos-ID</param>
        public CStandOhneTaetigkeitsWechsel(IWkGrafik grafikAdapter,
                                            IWkBasicDialog parent, 
                                            Int64 standzeitInSek, 
                                            string tourPosID)
            : base(375, grafikAdapter, parent, true)
        {
            m_StandzeitInSek = standzeitInSek;
            m_strTourPosID = tourPosID;
            // A null or empty position falls back to the position currently set in CBcSetup.
            if (string.IsNullOrEmpty(m_strTourPosID))
            {
                m_strTourPosID = CBcSetup.Instance.m_strTourPosID;
            }
            this.InitializePage();
        }

        /// <summary>
        /// Event, dass der Timer abgelaufen ist: Signal.
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="args">unused</param>
        /// <summary>
        /// Shows how long the vehicle has been standing and offers the two ways out: a new
        /// activity or the arrival at the stop. A one-second timer sounds the signal and closes
        /// the page once the vehicle drives again.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            // A missing activity name becomes an empty string; the same text serves as title and
            // chooser label.
            string strAktionBez = WkUtil.Coalesce(TourenUtils.GetAktionBez(ThreadData.Instance.m_nCurActivity), "").Trim();
            SetTitel(strAktionBez);

            // The button carries the name of the default arrival activity.
            AddTopButton(TourenUtils.GetAktionBez(CBcSetup.Instance.m_nAnkunftDefault), new WkEventHandler(OnAnkunftBestaetigen), true);
            SetHeader();

            AddFiller(AutoID, BelowPreviousElement, 1);
            WkElementProperties props = WkElementProperties.CreateSizePx(0, 0);
            props.SetTextSize(WkEnvironment.Instance.PreferredTextSizeHuge);
            AddLabel(CWKLNG.NOWKT("IDC_STANDZEIT"), BelowPreviousElement + Place_at(Locate.CenterHorizontal, CWKLNG.NOWKT("MAINLAYOUT")), props,
                string.Format(CWKLNG.NOWKT("{0}:{1:00}"), m_StandzeitInSek / 60, m_StandzeitInSek % 60), NullWkEventHandler);
            AddFiller(AutoID, BelowPreviousElement, 1);

            AddChooser(CWKLNG.NOWKT("IDC_AKTION"), BelowPreviousElement, EditTextProps(1),
                m_GrafikAdapter.GetImage(PrabordIcons.IDI_PAUSE), strAktionBez, null, new WkEventHandler(OnTaetigkeitWechseln));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            ResumePageLayout(RootElement);

            // The signal setting is read and the timer started only after the layout is complete.
            m_bSignal = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Optionen"), CWKLNG.NOWKT("Signalton"), 1) == 1;
            m_Timer = MobileMain.GetOsAdapter().CreateTimer(1000, new EventHandler(OnTimer));
            m_Timer.StartTimer();
        }

        private void OnTimer(Object sender, EventArgs args)
        {
            // If either reference is gone, the chain stops without another restart.
            if (m_Timer == null
                || m_GrafikAdapter == null)
            {
                m_Timer = null;
                return;
            }
            // so lange warten, wie Ton abgespielt wird. Da dies Pingpong ist, wird immer wieder ein Ton ausgelöst.
            if (m_bSignal 
                && !ThreadData.Instance.m_bFahrt
                && !MobileMain.GetOsAdapter().GetSoundGenerator().SoundPlaying)
            {
                MobileMain.GetOsAdapter().GetSoundGenerator().Beep(1000, 1000);
            }

            // wenn Fahrzeug fährt, meldungen deinstallieren, TIMER Löschen
            if (CWkFahren.Instance.VehicleIsActuallyDriving)
            {
                MobileMain.GetOsAdapter().GetSoundGenerator().StopSound();
                if (m_ModalEvent != null)
                {
                    m_ModalEvent(this, WkModalDlgResult.Cancel);
                }
                m_Timer = null;
                Dispose();
                return;
            }

            if (m_Timer == null) return;
            
            m_Timer.StartTimer();
        }

        private void OnTaetigkeitWechseln(Object sender, EventArgs e)
        {
            // The timer is cancelled and the sound stopped before the handler runs, so the signal
            // ends together with the choice.
            if (m_Timer != null)
            {
                m_Timer.CancelTimer();
            }
            MobileMain.GetOsAdapter().GetSoundGenerator().StopSound();
            Action = TaetigkeitWechseln;
            // Without a handler the choice cannot be delivered, so an error is shown and the page
            // returns to its parent.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Unerwarteter Aufruf von {0}", GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            Dispose();
        }

        private void OnAnkunftBestaetigen(Object sender, EventArgs e)
        {
            // Same order as OnTaetigkeitWechseln; only the Action value differs.
            if (m_Timer != null)
            {
                m_Timer.CancelTimer();
            }
            MobileMain.GetOsAdapter().GetSoundGenerator().StopSound();
            Action = AnkunftBestaetigen;
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Unerwarteter Aufruf von {0}", GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            Dispose();
        }

        public override void OnDestroy()
        {
            // Only logs leaving the page; the timer and sound are stopped by the exit handlers
            // before Dispose.
            EventLog(LNG.DE("Verlasse Dialog {0}", this.GetType().ToString()));
        }

        /// <summary>
        /// Zurück zum Parent-Dialog
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="args">unused</param>
        public override void OnCancel(Object sender, EventArgs args)
        {
            // The back button closes as Cancel after stopping the timer and sound, like the other
            // exits.
            if (m_Timer != null)
            {
                m_Timer.CancelTimer();
            }
            MobileMain.GetOsAdapter().GetSoundGenerator().StopSound();
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Unerwarteter Aufruf von {0}", GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            Dispose();
        }

    }
}
