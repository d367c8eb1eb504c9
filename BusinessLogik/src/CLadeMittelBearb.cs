/*
 * Shows a page where the driver checks and changes how many units of one carrier are unloaded (AB)
 * and loaded (ZU) at a tour stop, then hands both counts back to a caller. The caller creates the
 * page with ShowDialog, which lays it out at once, and registers a result handler through
 * DoModalNotBlocking. OnOk and OnCancel report to that handler and then dispose the page. The
 * stored counts loaded in InitializePage are the field presets, and the AB count is also the floor
 * that PruefeAbMenge and OnOk enforce. The two menu items open a quantity input dialog whose
 * result replaces or increases the ZU field.
 */
using System;
using PageBase;
using Interfaces;
using JalreRio;

namespace BusinessLogik
{
  public class CLadeMittelBearb : PrabordBasePage, IWkModalDlg
  {
    /// <summary>
    /// Set to false in the constructor; every AB-related step in InitializePage and OnOk is guarded
    /// by it.
    /// </summary>
    private bool bIsCALRILIA;
    /// <summary>
    /// Null until DoModalNotBlocking runs; OnOk and OnCancel test it before reporting.
    /// </summary>
    private IWkModalDlgEventHandler m_ModalEvent; // event to be triggered if weiter button was pressed
    //
    // Members defined within dialog UI
    //
    private int m_LM_ID;
    private string m_strTourPosID;
    //
    // other members
    //
    private int m_iEditBoxABValue;
    /// <summary>
    /// Stored loaded count, used only as the preset of IDC_EDIT_ZU.
    /// </summary>
    private int m_iEditBoxZUValue;

    /// <summary>
    /// Only stores the handler and returns the page itself so the call can be chained; it must run
    /// before OK or back is pressed, because both paths report through the handler.
    /// </summary>
    public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
    {
      m_ModalEvent = weiter;

      return this;
    }

    /// <summary>
    /// Only constructs the page; the constructor already lays it out, so the caller chains
    /// DoModalNotBlocking on the returned object to receive the result.
    /// </summary>
    public static CLadeMittelBearb ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int lademitteID, string strTourPosID
                                             )
    {


      return new CLadeMittelBearb(grafikAdapter, parent, lademitteID, strTourPosID);



    }

    public CLadeMittelBearb(IWkGrafik grafikAdapter, IWkBasicDialog parent, int lademittelID, string strTourPosID
                                              )
      : base(420, grafikAdapter, parent, true)
    {
      m_LM_ID = lademittelID;
      m_strTourPosID = strTourPosID;

      // Must be set before InitializePage, which reads it to decide whether the AB icon and field
      // are added.
      bIsCALRILIA = false;



      InitializePage();
    }
    /// <summary>
    /// The carrier's unloaded (IDC_EDIT_AB) and loaded (IDC_EDIT_ZU) counts at this stop, each
    /// marked by its icon; the stored unloaded count is the lower bound OnOk checks.
    /// </summary>
    public override void InitializePage()
    {
      EnableBackButtonWithoutMessage();
      SetDefaultOrientationMode();

      SetTitel(string.Empty);

      AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
      SetHeader();

      AddMenueBarItem(PrabordIcons.IDI_CHANGE, VISIBLE, CWKLNG.NOWKT("OnMengeBearbeiten"), new EventHandler(OnMengeBearbeiten));
      AddMenueBarItem(PrabordIcons.IDI_ADD, VISIBLE, CWKLNG.NOWKT("OnMengeHinzufuegen"), new EventHandler(OnMengeHinzufuegen));

      // Both stored counts are fetched before the fields are created, because the edit boxes take
      // them as their initial text.
      TourenUtils.GetLademittelBewegAbZu(m_strTourPosID, m_LM_ID, out m_iEditBoxABValue, out m_iEditBoxZUValue);

      WkElementProperties props = EditTextProps(0.5);
      // One property object with numeric keyboard input serves both edit boxes.
      props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));

      if (!bIsCALRILIA)
      {
        AddDrawable(AutoID, BelowPreviousElement, DefaultIconSize, PrabordIcons.IDI_ENTLADEN, NullWkEventHandler);
        // Only the AB box gets focus and a handler; PruefeAbMenge runs there, while ZU has no
        // check.
        AddEditBox(CWKLNG.NOWKT("IDC_EDIT_AB"), LocateRightOfPreviousElement, props, m_iEditBoxABValue.ToString(), new WkEventHandler(PruefeAbMenge)).DoFocus();
      }
      AddDrawable(AutoID, BelowPreviousElement, DefaultIconSize, PrabordIcons.IDI_LADEN, NullWkEventHandler);
      AddEditBox(CWKLNG.NOWKT("IDC_EDIT_ZU"), LocateRightOfPreviousElement, props, m_iEditBoxZUValue.ToString(), NullWkEventHandler);

      ResumePageLayout(RootElement);
    }

    protected void OnMengeBearbeiten(Object sender, EventArgs args)
    {
      EingabeMenge(true);
    }
    protected void OnMengeHinzufuegen(Object sender, EventArgs args)
    {
      EingabeMenge(false);
    }
    //
    // Events based on buttons contained
    // in the dialog. The OnEvent methods have to contain one parameter
    // for the sender (usually the button pressed) and one parameter for
    // additional event arguments.
    // The EventHandler method has been defined through the base class.
    //
    protected void EingabeMenge(bool bEdit)
    {
      // The soft keyboard is hidden before the input dialog opens.
      m_GrafikAdapter.GetKbdManager().HideSoftKbd();
      String strTitle;
      String strInitialValue;
      if (bEdit)
      {
        strTitle = ("Menge" + CWKLNG.CRLF + "bearbeiten").DE();
        // Editing starts from ZU's current text; adding starts from an empty field.
        strInitialValue = ((IWkHasText)GetElement("IDC_EDIT_ZU")).Text;
        if (String.IsNullOrEmpty(strInitialValue))
          strInitialValue = ""; // Anzeige des Defaultwertes bei Defaultverlademitteln
      }
      else
      {
        strTitle = ("Menge" + CWKLNG.CRLF + "hinzufügen").DE();
        strInitialValue = "";
      }
      String strInfoText = "Bitte die Menge eingeben.".DE();

      CMengeEingabe.ShowDialog(m_GrafikAdapter, this, strTitle, strInfoText, strInitialValue, 0.30, false).DoModalNotBlocking(
      (IWkModalDlg s, WkModalDlgResult r) =>
      {
        // Cancel closes the input dialog with refresh and leaves ZU unchanged.
        if (r.Status == WkModalDlgResult.CANCEL)
        {
          s.ReturnToParent(true);
          return;
        }
        CMengeEingabe dlgMengeEingabe = (CMengeEingabe)s;
        if (r.Status == WkModalDlgResult.OK)
        {
          // An empty entry leaves ZU as it is, but the input dialog is still closed below.
          if (!String.IsNullOrEmpty(dlgMengeEingabe.m_strMenge))
          {
            String strNewValue;
            if (bEdit)
            {
              strNewValue = dlgMengeEingabe.m_strMenge;
            }
            else
            {
              // Adding sums the current ZU text and the entered quantity: ZU "5" plus an entry of
              // "3" gives "8".
              strNewValue = (WkUtil.ToInt(((IWkHasText)GetElement("IDC_EDIT_ZU")).Text)
                                                    + WkUtil.ToInt(dlgMengeEingabe.m_strMenge)).ToString();
            }
            ((IWkHasText)GetElement("IDC_EDIT_ZU")).Text = strNewValue;
          }
          s.ReturnToParent(true);
        }
      });
    }

    public override void OnCancel(Object sender, EventArgs args)
    {
      // Without a registered handler an error is shown and the page goes back to its parent
      // without refresh; in both cases the page is disposed afterwards.
      if (m_ModalEvent == null)
      {
        ShowError("Die {0}-Klasse ist nicht als IWkModalDlg-Implementierung".DE(GetType().Name));
        ReturnToParent(false);
      }
      else
        m_ModalEvent(this, WkModalDlgResult.Cancel);
      Dispose();
    }
    private void OnOk(Object sender, EventArgs args)
    {
      // An AB below the stored count is rejected, e.g. stored 4 and entered 2; 4 or more passes.
      // The error callback restores the stored value, refocuses AB and reopens the keyboard, and
      // no result is reported.
      if (!bIsCALRILIA)
      {
        //Alte Menge - darf nicht kleiner werden
        if (m_iEditBoxABValue > WkUtil.ToInt(((IWkHasText)GetElement("IDC_EDIT_AB")).Text))
        {
          ShowError("Der Defaultpostenmenge '{0}' darf nicht unterschritten werden".DE(m_iEditBoxABValue.ToString()), delegate
          {
            m_GrafikAdapter.UpdateText(GetElement("IDC_EDIT_AB"), m_iEditBoxABValue.ToString());
            GetElement("IDC_EDIT_AB").DoFocus(0);
            m_GrafikAdapter.GetKbdManager().ShowSoftKbd();
          });
          return;
        }
      }

      // The handler check comes after validation, so a rejected AB returns before this error can
      // appear.
      if (m_ModalEvent == null)
      {
        ShowError("Die {0}-Klasse ist nicht als IWkModalDlg-Implementierung".DE(GetType().Name));
        ReturnToParent(false);
        return;
      }
      m_GrafikAdapter.GetKbdManager().HideSoftKbd();
      // The result value is an int array with AB at index 0 and ZU at index 1.
      WkModalDlgResult dlgRes = new WkModalDlgResult(WkModalDlgResult.OK);
      // When bIsCALRILIA is set, AB is reported as 0 whatever the field holds.
      if(!bIsCALRILIA)
        dlgRes.Value = new int[] { WkUtil.ToInt(((IWkHasText)GetElement("IDC_EDIT_AB")).Text), WkUtil.ToInt(((IWkHasText)GetElement("IDC_EDIT_ZU")).Text) };
      else
        dlgRes.Value = new int[] { 0, WkUtil.ToInt(((IWkHasText)GetElement("IDC_EDIT_ZU")).Text) };
      // The page is disposed once the handler call returns.
      m_ModalEvent(this, dlgRes);

      Dispose();
    }

    /// <summary>
    /// Explicit IWkModalDlg implementation that forwards to the base page's ReturnToParent.
    /// </summary>
    bool IWkModalDlg.ReturnToParent(bool refreshDialog)
    {
      return base.ReturnToParent(refreshDialog);
    }

    /// <summary>
    /// Same floor check as in OnOk, run as the AB box's handler; it only resets the field, and OnOk
    /// checks again before reporting.
    /// </summary>
    private void PruefeAbMenge(Object s2, EventArgs r2)
    {
              //Alte Menge - darf nicht kleiner werden
        if (m_iEditBoxABValue > WkUtil.ToInt(((IWkHasText)GetElement("IDC_EDIT_AB")).Text))
        {
          ShowError("Der Defaultpostenmenge '{0}' darf nicht unterschritten werden".DE(m_iEditBoxABValue.ToString()), delegate
          {
            m_GrafikAdapter.UpdateText(GetElement("IDC_EDIT_AB"), m_iEditBoxABValue.ToString());
            GetElement("IDC_EDIT_AB").DoFocus(0);
            m_GrafikAdapter.GetKbdManager().ShowSoftKbd();
          });
        }
    }
  }
}
