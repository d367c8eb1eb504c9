/*
 * Shows a page with up to two quantity pickers for one carrier at a tour stop, one for units
 * unloaded and one for units loaded, and reports both counts to a caller's handler. ShowDialog
 * constructs and lays out the page, and the caller then registers the handler with
 * DoModalNotBlocking. The visibility flags set in InitializePage are read again in OnOkEx to
 * decide which pickers to read and where stored counts are kept. OnOk defers the reading to a
 * delayed UI-thread step guarded against repeated taps. OnOkEx then reports the result, or first
 * asks the driver when a count exceeds 99 under certain company settings.
 */
using System;
using System.Text;
using PageBase;
using Interfaces;
using JalreRio;

namespace BusinessLogik
{
  public class CLadeMittelBearbStd : PrabordBasePage, IWkModalDlg
  {
    /// <summary>
    /// Null until DoModalNotBlocking runs; OnCancel and OnOkEx test it before reporting.
    /// </summary>
    private IWkModalDlgEventHandler m_ModalEvent; // event to be triggered if weiter button was pressed
    //
    // Members defined within dialog UI
    //
    private int m_LM_ID;
    private int m_iTmPoolNr;
    private String m_strTourPosID;
    private Boolean m_bLademittelVersandeinheit;
    /// <summary>
    /// Stored counts from GetLademittelBewegAbZu; they preset the pickers and are reported
    /// unchanged for a side whose picker is hidden. Both stay 0 when no tour position ID was given.
    /// </summary>
    private int m_iEditBoxABValue;
    private int m_iEditBoxZUValue;

    /// <summary>
    /// Both stay false without a tour position ID, so picker visibility then depends only on the
    /// Versandeinheit flag.
    /// </summary>
    Boolean m_bIstStartLager = false;
    Boolean m_bIstZielLager = false;
    Boolean m_bShowLaufradEntladen = false;
    Boolean m_bShowLaufradLaden = false;

    public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
    {
      m_ModalEvent = weiter;

      return this;
    }

    public static CLadeMittelBearbStd ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int lademitteID, int iTmPoolNr, String strTourPosID)
    {
      // Passes false for the Versandeinheit flag, so the unloaded picker depends only on the
      // start-depot test.
      return new CLadeMittelBearbStd(grafikAdapter, parent, lademitteID, iTmPoolNr, strTourPosID, false);
    }
    public static CLadeMittelBearbStd ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int lademitteID, int iTmPoolNr, String strTourPosID, Boolean bLademittelVersandeinheit)
    {
      return new CLadeMittelBearbStd(grafikAdapter, parent, lademitteID, iTmPoolNr, strTourPosID, bLademittelVersandeinheit);
    }

    public CLadeMittelBearbStd(IWkGrafik grafikAdapter, IWkBasicDialog parent, int lademittelID, int iTmPoolNr, String strTourPosID, Boolean bLademittelVersandeinheit)
      : base(421, grafikAdapter, parent, true)
    {
      m_LM_ID = lademittelID;
      m_iTmPoolNr = iTmPoolNr;
      m_strTourPosID = strTourPosID;
      m_bLademittelVersandeinheit = bLademittelVersandeinheit;

      // All four fields are set before this call because InitializePage reads them.
      InitializePage();
    }

    /// <summary>
    /// One quantity picker for unloaded (IDC_ITEM_PICKER_ENTLADEN, not at the start depot) and
    /// one for loaded carriers (IDC_ITEM_PICKER_GELADEN, not at the target depot), preset to
    /// the movement already booked at this stop.
    /// </summary>
    public override void InitializePage()
    {
      EnableBackButtonWithoutMessage();
      SetDefaultOrientationMode();

      SetTitel(TourenUtils.GetLademittelBezeichnung(m_LM_ID));

      AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
      SetHeader();

      // With a null or empty ID nothing is loaded: both counts stay 0 and both depot flags stay
      // false.
      if (!String.IsNullOrEmpty(m_strTourPosID))
      {
        m_bIstStartLager = TourenUtils.IstStartLager(m_strTourPosID);
        m_bIstZielLager = TourenUtils.IstZielLager(m_strTourPosID);
        TourenUtils.GetLademittelBewegAbZu(m_strTourPosID, m_LM_ID, out m_iEditBoxABValue, out m_iEditBoxZUValue);
      }
      m_bShowLaufradEntladen = !m_bIstStartLager && !m_bLademittelVersandeinheit;
      m_bShowLaufradLaden = !m_bIstZielLager;

      AddFiller(AutoID, BelowPreviousElement, 1);
      if (m_bShowLaufradEntladen)
      {
        AddDrawable(AutoID, BelowPreviousElement, DefaultIconCtrlSize, PrabordIcons.IDI_ENTLADEN, NullWkEventHandler);
        // The last bound passed is 999, or the stored count if larger (40 gives 999, 1200 gives
        // 1200); the next line uses the stored count as the current index.
        AddItemPicker("IDC_ITEM_PICKER_ENTLADEN", LocateRightOfPreviousElement, LocateRightOfPreviousElement, 0, Math.Max(999, m_iEditBoxABValue), null);
        ((IWkStringItemContainer)GetElement("IDC_ITEM_PICKER_ENTLADEN")).CurrentItemIndex = m_iEditBoxABValue;
      }
      if (m_bShowLaufradLaden)
      {
        AddDrawable(AutoID, BelowPreviousElement, DefaultIconCtrlSize, PrabordIcons.IDI_LADEN, NullWkEventHandler);
        AddItemPicker("IDC_ITEM_PICKER_GELADEN", LocateRightOfPreviousElement, LocateRightOfPreviousElement, 0, Math.Max(999, m_iEditBoxZUValue), null);
        ((IWkStringItemContainer)GetElement("IDC_ITEM_PICKER_GELADEN")).CurrentItemIndex = m_iEditBoxZUValue;
      }

      ResumePageLayout(RootElement);
    }

    /// <summary>
    /// Without a registered handler an error is shown and the page returns to its parent without
    /// refresh; otherwise Cancel goes to the handler. The page is disposed in both cases.
    /// </summary>
    public override void OnCancel(Object sender, EventArgs args)
    {
      if (m_ModalEvent == null)
      {
        ShowError("Die {0}-Klasse ist nicht als IWkModalDlg-Implementierung".DE(GetType().Name));
        ReturnToParent(false);
      }
      else
        m_ModalEvent(this, WkModalDlgResult.Cancel);
      if (this != null)
        Dispose();
    }
    /// <summary>
    /// True from an accepted OK tap until OnOkEx has run on the UI thread; taps in between return
    /// at once.
    /// </summary>
    Boolean bOnOkClicked = false;

    void OnOk(Object sender, EventArgs args)
    {
      // A tap is also ignored once InstanceIsInvalid is set.
      if (bOnOkClicked || InstanceIsInvalid)
      {
        return;
      }
      bOnOkClicked = true;
      new WkRetardEventHandler(200, (s2, r2) =>
      {

        m_GrafikAdapter.RunOnUiThread(
          delegate
          {

            // Each picker that exists gets focus, the loaded one first, before OnOkEx reads the
            // selections.
            if (ExistsElement("IDC_ITEM_PICKER_GELADEN"))
            {
              GetElement("IDC_ITEM_PICKER_GELADEN").DoFocus(0); ;
            }
            if (ExistsElement("IDC_ITEM_PICKER_ENTLADEN"))
            {
              GetElement("IDC_ITEM_PICKER_ENTLADEN").DoFocus(0);
            }

            OnOkEx();

            // Cleared after OnOkEx, also when it returned early for the question, so OK can be
            // tapped again.
            bOnOkClicked = false;
          });
      });
    }
    private void OnOkEx()
    {
      if (m_ModalEvent == null)
      {
        ShowError("Die {0}-Klasse ist nicht als IWkModalDlg-Implementierung".DE(GetType().Name));
        ReturnToParent(false);
        return;
      }

      m_GrafikAdapter.GetKbdManager().HideSoftKbd();
      // A hidden side keeps its stored count: at a start depot with stored AB 3 and the loaded
      // picker on "7", the result is {3, 7}.
      int iAb = m_iEditBoxABValue;
      int iZu = m_iEditBoxZUValue;
      if (m_bShowLaufradEntladen)
      {
        IWkStringItemContainer ip = (IWkStringItemContainer)GetElement("IDC_ITEM_PICKER_ENTLADEN");
        // The selected item's text is converted to the count, not the index itself.
        iAb = WkUtil.ToInt(ip.Items[ip.CurrentItemIndex]);
      }
      if (m_bShowLaufradLaden)
      {
        IWkStringItemContainer ip = (IWkStringItemContainer)GetElement("IDC_ITEM_PICKER_GELADEN");
        iZu = WkUtil.ToInt(ip.Items[ip.CurrentItemIndex]);
      }

      WkModalDlgResult res = new WkModalDlgResult(WkModalDlgResult.OK);
      res.Value = new int[] { iAb, iZu };

      // For these company settings a count above 99 on either side asks the driver first.
      // "Beenden" reports the result and closes the dialog, and the other button does nothing,
      // so the dialog stays open for a new value.
      if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "LANRIRIO" ||
         WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "DALMEDOR" ||
         WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "CALMEVIA")
      {
        // Either side alone triggers the question: 100 does, 99 does not.
        if (iAb > 99 || iZu > 99)
        {
          ShowMessageBoxFrage("Bereitstellungsladungsträger".DE(), String.Format("Die Menge der Ladungsträger darf max. '{0}' sein.", "99").DE()
          + CWKLNG.BL + "Neue Zahl eingeben?".DE(), "Beenden".DE(), delegate
          {
            m_ModalEvent(this, res);
            Dispose();
          }, "Speichern und Beenden".DE(), null, null, null);
          return;
        }
      }



      // Without the question, the result goes straight to the handler and the page is disposed.
      m_ModalEvent(this, res);

      Dispose();
    }

    /// <summary>
    /// Explicit IWkModalDlg implementation that forwards to the base page's ReturnToParent.
    /// </summary>
    bool IWkModalDlg.ReturnToParent(bool refreshDialog)
    {
      return base.ReturnToParent(refreshDialog);
    }
  }
}
