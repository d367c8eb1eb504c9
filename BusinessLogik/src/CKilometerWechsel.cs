/*
 * Asks for two odometer readings when the tractor changes: the old tractor's reading before the
 * change and the new tractor's reading after it. The constructor preloads the last manual reading,
 * which prefills the first field and is its lower bound. OK checks both fields, stores both values
 * in the public fields and hands the page to the callback set by DoModalNotBlocking; Cancel
 * reports Cancel. Both paths dispose the page.
 */
using System;
using PageBase;
using JalreRio;
using Interfaces;

namespace BusinessLogik
{
  public class CKilometerWechsel : PrabordBasePage, IWkModalDlg
  {
    /// <summary>
    /// Starts as the last manual reading and, after a successful OK, holds the reading entered for
    /// the old tractor.
    /// </summary>
    public double m_dKilometerVorWechsel;
    public double m_dKilometerNachWechsel;
    string m_strTractorAlt = "";
    string m_strTractorNeu = "";

    public static CKilometerWechsel ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent,
                                   string strTractorAlt, string strTractorNeu)
    {
      return new CKilometerWechsel(grafikAdapter, parent, strTractorAlt, strTractorNeu);
    }

    Interfaces.IWkModalDlgEventHandler m_ModalEvent;

    public CKilometerWechsel(IWkGrafik grafikAdapter, IWkBasicDialog parent,
      string strTractorAlt, string strTractorNeu)
      : base(77, grafikAdapter, parent, true)
    {
      m_strTractorAlt = strTractorAlt;
      m_strTractorNeu = strTractorNeu;
      // Read before InitializePage, because the page prefills the first field from it.
      m_dKilometerVorWechsel = TourenUtils.GetKmManuell();

      // Screen
      InitializePage();
    }
    /// <summary>
    /// Stores the callback that OnOk and OnCancel report to, then returns the page itself.
    /// </summary>
    public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
    {
      m_ModalEvent = weiter;
      return this;
    }

    /// <summary>
    /// The odometer of the old vehicle before the change and of the new one after it.
    /// </summary>
    public override void InitializePage()
    {
      EnableBackButtonWithoutMessage();
      SetDefaultOrientationMode();

      SetTitel(LNG.DE(CWKLNG.WKT_(8559)));

      AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
      SetHeader();

      WkElementProperties props = EditTextProps(0.5);
      props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));

      AddChooser(AutoID, BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRZEUG), m_strTractorAlt + CWKLNG.BL, null, NullWkEventHandler);
      // The first field shows the preloaded reading only when it is above zero, truncated to whole
      // kilometres, and takes the initial focus.
      AddEditBox(CWKLNG.NOWKT("IDC_EDIT_KILOMETER_VOR_WECHSEL"), BelowPreviousElement, props, m_dKilometerVorWechsel > 0 ? ((long)m_dKilometerVorWechsel).ToString() : string.Empty, NullWkEventHandler).DoFocus();
      AddLabel(AutoID, LocateRightOfPreviousElement, Size_WrapContent, CWKLNG.BL2 + CWKLNG.NOWKT("km"), NullWkEventHandler);
      AddLine(AutoID, Place_at(Locate.Below, CWKLNG.NOWKT("IDC_EDIT_KILOMETER_VOR_WECHSEL")), NullWkEventHandler);

      AddChooser(AutoID, BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRZEUG), m_strTractorNeu + CWKLNG.BL, null, NullWkEventHandler);
      // The second field's handler is OnOk too, so its event runs the same checks as the OK
      // button.
      AddEditBox(CWKLNG.NOWKT("IDC_EDIT_KILOMETER_NACH_WECHSEL"), BelowPreviousElement, props, string.Empty, new WkEventHandler(OnOk));
      AddLabel(AutoID, LocateRightOfPreviousElement, Size_WrapContent, CWKLNG.BL2 + CWKLNG.NOWKT("km"), NullWkEventHandler);

      ResumePageLayout(RootElement);
    }

    void OnOk(Object sender, EventArgs args)
    {
      m_GrafikAdapter.GetKbdManager().HideSoftKbd();

      //  Kilometer vor dem Wechsel
      string strKilometerVor = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_EDIT_KILOMETER_VOR_WECHSEL"))).Text;
      // Both fields are required; an empty one shows an error and gets the focus, and the dialog
      // stays open.
      if (string.IsNullOrEmpty(strKilometerVor))
      {
        ShowError(LNG.DE(CWKLNG.WKT_(77019))); // Pflichtfeld!
        GetElement(CWKLNG.NOWKT("IDC_EDIT_KILOMETER_VOR_WECHSEL")).DoFocus(0);
        return;
      }

      // Prüfung Zähler
      double dTempKmStand = WkUtil.ToDouble(strKilometerVor);
      // The reading before the change must not be below the preloaded value: with 120000 stored,
      // an entry of 119500 is rejected.
      if (dTempKmStand < m_dKilometerVorWechsel)
      {
        ShowError(LNG.DE(CWKLNG.WKT_(11125)) +
          CWKLNG.BL +
          LNG.DE(CWKLNG.WKT_(73112)) + CWKLNG.CR +
          LNG.DE(CWKLNG.WKT_(73113), m_dKilometerVorWechsel) + CWKLNG.CR +
          LNG.DE(CWKLNG.WKT_(73114), dTempKmStand));
        return;
      }

      // Kilometer nach dem Wechsel
      string strKilometerNach = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_EDIT_KILOMETER_NACH_WECHSEL"))).Text;
      // The reading after the change is only checked for being present, not compared with any
      // other value.
      if (string.IsNullOrEmpty(strKilometerNach))
      {
        ShowError(LNG.DE(CWKLNG.WKT_(77019))); // Pflichtfeld!
        GetElement(CWKLNG.NOWKT("IDC_EDIT_KILOMETER_NACH_WECHSEL")).DoFocus(0);
        return;
      }

      // The field is overwritten only once both readings are taken, so a rejected entry keeps the
      // old lower bound.
      m_dKilometerVorWechsel = dTempKmStand;
      m_dKilometerNachWechsel = WkUtil.ToDouble(strKilometerNach);

      // Without a callback an error is shown and the page closed; otherwise the callback reads the
      // two public fields from this page.
      if (m_ModalEvent == null)
      {
        ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
        ReturnToParent(false);
      }
      else
      {
        m_ModalEvent(this, WkModalDlgResult.Ok);
      }

      Dispose();
    }

    /// <summary>
    /// Cancel takes over no values; with no callback it shows the same error and closes.
    /// </summary>
    public override void OnCancel(Object sender, EventArgs args)
    {
      if (m_ModalEvent == null)
      {
        ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
        ReturnToParent(false);
      }
      else
      {
        m_ModalEvent(this, WkModalDlgResult.Cancel);
      }

      Dispose();
    }

    /// <summary>
    /// Explicit interface method that forwards to the base page's ReturnToParent.
    /// </summary>
    bool IWkModalDlg.ReturnToParent(bool refreshDialog)
    {
      return ReturnToParent(refreshDialog);
    }
  }
}
