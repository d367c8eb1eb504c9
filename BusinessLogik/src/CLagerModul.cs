/*
 * Runs the warehouse loading step of a tour. The chooser opens the positions loading dialog, and
 * when that dialog reports changes, the page sends record 100, shortens the ping interval and
 * waits for record 50 or 51 from the office. A one-second timer counts the waiting seconds in a
 * static counter and shows them in the status line until a reply arrives or the count passes 300.
 * Finishing or going back is refused during the first 60 seconds. The wait flag and counter are
 * static, so RefreshDialog can rebuild the page as a new instance that resumes the listeners, the
 * timer and the count.
 */
using Interfaces;
using PageBase;
using System;
using Valralix.RemotingAdapter;
using JalreRio;
using static CWKLNG;
using Valralix.RemotingUtils;

namespace BusinessLogik
{
  public class CLagerModul : PrabordBasePage, IWkModalDlg
  {

    /// <summary>
    /// Set by DoModalNotBlocking. OnOk and OnCancel report to it, and without it they show an error
    /// and return to the parent instead.
    /// </summary>
    private IWkModalDlgEventHandler m_ModalEvent = null;

    private String m_strTourId = null;
    private String m_strKundenNr = null;
    private String m_strTourBez = null;

    /// <summary>
    /// Static, so it survives RefreshDialog, which builds a new instance. It is set true only after
    /// the positions dialog reports changes. It is cleared by any incoming record 50 or 51, by the
    /// timer timeout and by the exits.
    /// </summary>
    private static bool m_bWaitForTour = false;
    /// <summary>
    /// Seconds of waiting that must pass before OnVerladenBeendenFrage lets the loading be finished
    /// and before OnCancel lets the page be left.
    /// </summary>
    private static int m_MinWaitTime = 60;        // Sekunden
    /// <summary>
    /// One tick per second, shared by all instances. It starts at 1 and is set to 0 when a page is
    /// built with bWaitForTour false or when the wait times out.
    /// </summary>
    private static int m_iTimerCounter_SEK = 1;
    /// <summary>
    /// Cancelled and restarted on every tick, and set to null whenever the wait ends, so a null
    /// timer also stops further counting.
    /// </summary>
    private IWkCountDownTimer m_Timer_SEK = null;

    /// <summary>
    /// Set when the user declines to retry after a failed loading. The rebuilt page then shows text
    /// 15902 in the status line.
    /// </summary>
    private bool Error = false;
    /// <summary>
    /// Once a record 50 with a tour ID has arrived, later records 50 and 51 are ignored. The flag
    /// is per instance and starts false again on a page rebuilt by RefreshDialog.
    /// </summary>
    private bool m_bSA50alreadyDetected = false;

    public static CLagerModul ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, String strTourId, String strTourBez,
                                          String strKundenNr, bool bWaitForTour)
    {
      return new CLagerModul(grafikAdapter, parent, strTourId, strTourBez, strKundenNr, bWaitForTour,false);
    }

    public CLagerModul(IWkGrafik grafikAdapter, IWkBasicDialog parent, String strTourId, String strTourBez,
                                           String strKundenNr, bool bWaitForTour, bool bError) : base(251, grafikAdapter, parent, true)
    {
      Error = bError;
      m_strTourId = strTourId;
      m_strKundenNr = strKundenNr;
      m_strTourBez = strTourBez;
      // Only the shared counter is reset here; the wait flag keeps its static value.
      if (!bWaitForTour) m_iTimerCounter_SEK = 0;
      this.InitializePage();
    }
  
    public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
    {
      this.m_ModalEvent = weiter;
      return this;
    }

    /// <summary>
    /// The tour to load as a chooser that starts the warehouse loading, the status line
    /// IDC_TXT_TOUR_STATUS that the timer and the incoming records update, the top button to finish
    /// the loading and the menu item to skip it. While waiting for the tour, a one-second timer runs
    /// and the page listens for the office's records 50 and 51.
    /// </summary>
    public override void InitializePage()
    {
      EnableBackButtonWithoutMessage();
      SetDefaultOrientationMode();

      SetTitel(m_strTourBez);

      AddTopButton(LNG.DE(WKT_(9766)), new WkEventHandler(OnVerladenBeendenFrage), true);
      SetHeader();
      AddMenueBarItem(PrabordIcons.IDI_NOTOK, VISIBLE, NOWKT("OnKeineVerladung"), new EventHandler(OnKeineVerladung));

      AddFiller(AutoID, BelowPreviousElement, 1);
      AddChooser(NOWKT("IDC_VERLADEN"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_LADEN),
        m_strTourId + BL + m_strKundenNr, null, new WkEventHandler(OnVerladen));
      AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

      // While waiting, the status starts from the shared counter, so a rebuilt page continues the
      // count. Otherwise it shows the error text after a failed loading, or stays empty.
      string strStatus = string.Empty;
      if (m_bWaitForTour)
        strStatus = WKT_(101912) + NOWKT(" ... ") + m_iTimerCounter_SEK.ToString();
      else if (Error)
        strStatus = WKT_(15902);
      AddLabel(NOWKT("IDC_TXT_TOUR_STATUS"), BelowPreviousElement, Size_WrapContent, strStatus, NullWkEventHandler);

      ResumePageLayout(RootElement);

      // Listeners and timer are set up only while waiting, so a page rebuilt after a reply or
      // after the timeout runs neither.
      if (m_bWaitForTour)
      {
        WkScheduler<WkEingangSatzart50>.Instance.AddListener(new WkScheduler<WkEingangSatzart50>.ChangedEventHandler(EingangSatzart50));
        WkScheduler<WkEingangSatzart51>.Instance.AddListener(new WkScheduler<WkEingangSatzart51>.ChangedEventHandler(EingangSatzart51));
        m_Timer_SEK = MobileMain.GetOsAdapter().CreateTimer(1000, new EventHandler(OnTimerSEK));
        m_Timer_SEK.StartTimer();
      }
    }

    private void OnVerladenBeendenFrage(object sender, EventArgs args)
    {      
      // Without a pending office reply, finishing needs neither the minimum wait nor a
      // confirmation.
      if (!m_bWaitForTour)
      {
        OnVerladenBeenden(sender, args);
        return;
      }
      // Record 211 is written on every press while waiting, before the minimum wait check, so it
      // goes out even when the press is refused.
      PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
      WkEnvironment.Instance.Logger.log(NOWKT("LagerLight:  OnVerladenBeendenFrage"));

      // Example: a press at counter 45 shows the info with 60 seconds and ends nothing; at 60 or
      // later, the user is asked to confirm.
      if (m_iTimerCounter_SEK < m_MinWaitTime)
      {
        this.ShowInformation(LNG.DE(string.Format(WKT_(101913), m_MinWaitTime)));
        return;
      }
      ShowQuestion(  WKT_(101914) + CRLF + WKT_(101915),
                  delegate (object s1, EventArgs r1)
                  {
                    OnVerladenBeenden(sender, args);
                  },
                 delegate (object s2, EventArgs r2)
                 {
                   ;
                 });
    }

    /// <summary>
    /// Listeners are removed before the tour position is marked as finished in the warehouse and
    /// the page closes through OnOk.
    /// </summary>
    private void OnVerladenBeenden(object sender, EventArgs args)
    {
      WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this as IWkDisposable);
      WkScheduler<WkEingangSatzart50>.Instance.RemoveListener(this as IWkDisposable);
      m_bWaitForTour = false;
      TourenUtils.UpdateTourPosStat(TourposStatus.BeendetLager);
      OnOk(this, EventArgs.Empty);
    }

    /// <summary>
    /// Skips the loading: the tour position is marked as finished in the warehouse without opening
    /// the positions dialog.
    /// </summary>
    private void OnKeineVerladung(object sender, EventArgs args)
    {
      m_bWaitForTour = false;     
      TourenUtils.UpdateTourPosStat(TourposStatus.BeendetLager);
      OnOk(this, EventArgs.Empty);
    }

    private void OnVerladen(object sender, EventArgs args)
    {
      // Any running wait is stopped before the positions dialog opens, so a late reply no longer
      // reaches this page.
      m_bWaitForTour = false;

      WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this as IWkDisposable);
      WkScheduler<WkEingangSatzart50>.Instance.RemoveListener(this as IWkDisposable);

      // If initialisation fails, an error is shown, the page stays open and the tour status is
      // left unchanged.
      if (!CTourVerladenTourPositionen.Init(m_GrafikAdapter))
      {
        ShowError(WKT_(101916));
        return;
      }

      TourenUtils.UpdateTourPosStat(TourposStatus.BegonnenLager);

      CTourVerladenTourPositionen.ShowDialog(m_GrafikAdapter, this,
                                             m_strTourId, m_strTourBez, m_strKundenNr).DoModalNotBlocking(
        delegate (IWkModalDlg s, WkModalDlgResult r)
        {
          CTourVerladenTourPositionen dlg = (CTourVerladenTourPositionen)s;
          // Neither finished nor changed: the page simply returns here with nothing sent and no
          // status change.
          if (!dlg.Fertig && !dlg.Changed)
          {
            dlg.ReturnToParent(true);
            return;
          }

          // Yes reloads the positions dialog for another try. No resets the tour position to open,
          // sets Error and rebuilds this page to show the error text.
          if (dlg.Error)
          {
            dlg.ShowQuestion(WKT_(15902) + BL + WKT_(101917),
              delegate (object s1, EventArgs r1)
              {
                dlg.RefreshDialog();

              },
              delegate (object s2, EventArgs r2)
              {
                TourenUtils.UpdateTourPosStat(TourposStatus.Offen);
                Error = true;
                this.RefreshDialog();
              });

            return;
          }

          // Finished without changes needs no reply from the office, so the loading ends at once
          // with status BeendetLager.
          if (!dlg.Changed)
          {
            TourenUtils.UpdateTourPosStat(TourposStatus.BeendetLager);
            OnOk(this, EventArgs.Empty);
            return;
          }

          // Changes are announced as record 100 for this tour. The ping interval drops to 10
          // seconds until ResetPingtime restores it, and the page starts waiting for record 50 or
          // 51.
          PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(3, m_strTourId, 0);
          PrabordService.Instance.SetNewPingTime(10);

          WkScheduler<WkEingangSatzart50>.Instance.AddListener(new WkScheduler<WkEingangSatzart50>.ChangedEventHandler(EingangSatzart50));
          WkScheduler<WkEingangSatzart51>.Instance.AddListener(new WkScheduler<WkEingangSatzart51>.ChangedEventHandler(EingangSatzart51));
          m_bWaitForTour = true;
          s.ReturnToParent(true);
        });
    }

    private void OnTimerSEK(object sender, EventArgs args)
    {
      // Ticks that arrive after the wait has ended are ignored.
      if (!m_bWaitForTour) return;

      // A missing timer or graphics adapter ends the wait without updating the status.
      if (m_Timer_SEK == null || m_GrafikAdapter == null)
      {
        m_bWaitForTour = false;
        m_Timer_SEK = null;
        return;
      }

      // Example: at counter 300 the status shows 300 and the counter becomes 301. The next tick
      // shows text 101918, stops the timer and resets the counter to 0, which gives about five
      // minutes of waiting.
      if (m_iTimerCounter_SEK <= 300)
      {
        m_GrafikAdapter.UpdateText(GetElement(NOWKT("IDC_TXT_TOUR_STATUS")), WKT_(101912) + NOWKT (" ... ") + m_iTimerCounter_SEK.ToString());
      }
      else
      {
        m_GrafikAdapter.UpdateText(GetElement(NOWKT("IDC_TXT_TOUR_STATUS")), WKT_(101918));
        m_bWaitForTour = false;
        m_Timer_SEK.Cancel();
        m_Timer_SEK = null;
        m_iTimerCounter_SEK = 0;
        return;
      }

      
      m_iTimerCounter_SEK++;
      // The timer is cancelled and started again on each tick so that it fires one second later.
      m_Timer_SEK.Cancel();
      m_Timer_SEK.StartTimer();
    }

    private void ResetPingtime()
    {
      // Reads Server/pingtime from the communication settings, with 120 as the default and never
      // less than 60. Example: 30 in the file gives 60.
      int iPingtime = WkSessionData.Instance.INI_Kommunikation.GetInt(NOWKT("Server"), NOWKT("pingtime"), 120);
      if (iPingtime < 60) iPingtime = 60;
      PrabordService.Instance.SetNewPingTime(iPingtime);
    }

    private void EingangSatzart50(WkEingangSatzart50 InhaltSA50)
    {
      // Any record 50 ends the wait and stops the timer, even one without a tour ID. In that case
      // the listeners stay registered.
      m_bWaitForTour = false;
      if (m_bSA50alreadyDetected) return;

      ResetPingtime();

      m_Timer_SEK?.Cancel();
      m_Timer_SEK = null;

      String strTourID = InhaltSA50.GetTourID();
      WkEnvironment.Instance.Logger.log(NOWKT("EingangSatzart50: ") + strTourID);

      // Only a non-empty tour ID counts as the answer. It locks out further records, shows the ID
      // in the status, marks the tour position finished and rebuilds the page synchronously on the
      // UI thread.
      if (!String.IsNullOrEmpty(strTourID))
      {
        m_bSA50alreadyDetected = true;
        WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this as IWkDisposable);
        WkScheduler<WkEingangSatzart50>.Instance.RemoveListener(this as IWkDisposable);

        m_GrafikAdapter.UpdateText(GetElement(NOWKT("IDC_TXT_TOUR_STATUS")),
                          LNG.DE(WKT_(73091)) + BL + NOWKT("(") + strTourID + NOWKT(")"));
        TourenUtils.UpdateTourPosStat(TourposStatus.BeendetLager);

        MobileMain.GetOsAdapter().RunOnUiThreadSync(delegate ()
        {
          this.RefreshDialog();
        });
      }
    }

    private void EingangSatzart51(WkEingangSatzart51 InhaltSA51)
    {
      m_bWaitForTour = false;
      if (m_bSA50alreadyDetected) return;

      ResetPingtime();

      m_Timer_SEK?.Cancel();
      m_Timer_SEK = null;

      WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this as IWkDisposable);
      WkScheduler<WkEingangSatzart50>.Instance.RemoveListener(this as IWkDisposable);

      WkEnvironment.Instance.Logger.log(NOWKT("EingangSatzart51: ") + InhaltSA51.m_iAnzTouren);
      // The tour position is marked finished before the tour count is checked, so this also
      // happens when no tour came back.
      TourenUtils.UpdateTourPosStat(TourposStatus.BeendetLager);

      // GetTouren is called before m_iAnzTouren and m_strFehlerText are read.
      InhaltSA51.GetTouren();
      int iAnzTouren = InhaltSA51.m_iAnzTouren;
      string strErrorMessage = InhaltSA51.m_strFehlerText;

      // With at least one tour, text 73091 is shown and the page is rebuilt on the UI thread. The
      // rebuilt page does not wait, because the flag was cleared above.
      if (iAnzTouren> 0)
      {
        m_GrafikAdapter.UpdateText(GetElement(NOWKT("IDC_TXT_TOUR_STATUS")), LNG.DE(WKT_(73091)));
        WkScheduler<WkVerbindungsStatus>.Instance.RemoveListener(this as IWkDisposable);
        WkScheduler<WkVerbindungsStatus>.Instance.RemoveListener(this as IWkDisposable);
        WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this as IWkDisposable);

        MobileMain.GetOsAdapter().RunOnUiThreadSync(delegate ()
        {
          this.RefreshDialog();
        });
        return;
      }

      // Without tours, the status shows the received error text after WkUtil.DecodeString, or text
      // 100029 if none came, followed by a line with text 100106. The page is not rebuilt.
      if (String.IsNullOrEmpty(strErrorMessage))
        strErrorMessage = LNG.DE(WKT_(100029));
      else
        strErrorMessage = LNG.DE(WkUtil.DecodeString(strErrorMessage));


      strErrorMessage = strErrorMessage + CRLF + LNG.DE(WKT_(100106));
      m_GrafikAdapter.UpdateText(GetElement(NOWKT("IDC_TXT_TOUR_STATUS")), strErrorMessage);
    }

    public override void RefreshDialog()
    {
      // The old timer is stopped because the new page's InitializePage starts its own timer while
      // still waiting.
      m_Timer_SEK?.Cancel();
      m_Timer_SEK = null;

      // The parent must be a CMDEPage, or the cast throws InvalidCastException. The new page gets
      // the same tour data and Error flag and inherits the modal handler before this one is
      // disposed.
      CLagerModul newDlg = new CLagerModul(((CMDEPage)m_Parent).m_GrafikAdapter, m_Parent,
                                             m_strTourId, m_strTourBez, m_strKundenNr, m_bWaitForTour, Error);
      newDlg.m_ModalEvent = m_ModalEvent;
      this.Dispose();
    }


    private void OnOk(object sender, EventArgs args)
    {
      // Every successful end stops the wait and timer, restores the ping interval, reports Ok and
      // disposes the page.
      m_bWaitForTour = false;
      m_Timer_SEK?.Cancel();
      m_Timer_SEK = null;
      ResetPingtime();
      if (m_ModalEvent != null)
      {
        m_ModalEvent(this, WkModalDlgResult.Ok);
      }
      else
      {
        this.ShowError(LNG.DE(WKT_(74182), this.GetType().Name));
        ReturnToParent(false);
      }
      this.Dispose();
    }

    public override void OnCancel(object sender, EventArgs args)
    {
      // While waiting, back is ignored until 60 seconds have been counted; after that it cancels
      // like any other back press.
      if (m_bWaitForTour && m_iTimerCounter_SEK < m_MinWaitTime) return ;

      m_bWaitForTour = false;
      m_Timer_SEK?.Cancel();
      m_Timer_SEK = null;
      ResetPingtime();
      if (m_ModalEvent != null)
      {
        m_ModalEvent(this, WkModalDlgResult.Cancel);
      }
      else
      {
        this.ShowError(LNG.DE(WKT_(74182), this.GetType().Name));
        ReturnToParent(false);
      }
      this.Dispose();
    }

    /// <summary>
    /// Explicit interface member that forwards to the page base implementation.
    /// </summary>
    bool IWkModalDlg.ReturnToParent(bool refreshDialog)
    {
      return base.ReturnToParent(refreshDialog);
    }
  }


}
