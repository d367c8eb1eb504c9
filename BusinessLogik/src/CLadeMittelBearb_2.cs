/*
 * Shows a page with two numeric edit fields for one carrier at a tour stop, unloaded (AB) and
 * loaded (ZU), and returns them to a caller's handler as two ints. ShowDialog constructs and lays
 * out the page, and the caller registers the handler through DoModalNotBlocking before OK or back
 * can report. The fields start from the stored movement. Menu items let the driver replace or
 * increase ZU through a quantity input dialog, or clear both fields after a yes/no question. OK
 * reports the fields as they stand, with no lower bound on AB.
 */
using System;
using System.Text;
using PageBase;
using Interfaces;
using JalreRio;

namespace BusinessLogik
{
  public class CLadeMittelBearb_2 : PrabordBasePage, IWkModalDlg
  {
    /// <summary>
    /// Null until DoModalNotBlocking runs; OnOk and OnCancel test it before reporting.
    /// </summary>
    private IWkModalDlgEventHandler m_ModalEvent; // event to be triggered if weiter button was pressed
    //
    // Members defined within dialog UI
    //
    private int m_LM_ID;
    private int m_iTmPoolNr;
    private String m_strTourPosID;
    //
    // other members
    //
    private int m_iEditBoxABValue;
    private int m_iEditBoxZUValue;

    public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
    {
      m_ModalEvent = weiter;

      return this;
    }

    /// <summary>
    /// Only constructs the page; the constructor already lays it out, so the caller chains
    /// DoModalNotBlocking to receive the result.
    /// </summary>
    public static CLadeMittelBearb_2 ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int lademitteID, int iTmPoolNr, String strTourPosID
                                             )
    {


      return new CLadeMittelBearb_2(grafikAdapter, parent, lademitteID, iTmPoolNr, strTourPosID);



    }

    public CLadeMittelBearb_2(IWkGrafik grafikAdapter, IWkBasicDialog parent, int lademittelID, int iTmPoolNr, String strTourPosID
                                              )
      : base(422, grafikAdapter, parent, true)
    {
      // All three fields are set before InitializePage, which reads the carrier ID and tour
      // position.
      m_LM_ID = lademittelID;
      m_iTmPoolNr = iTmPoolNr;
      m_strTourPosID = strTourPosID;


      InitializePage();
    }
    /// <summary>
    /// The two quantity fields IDC_EDIT_AB (unloaded) and IDC_EDIT_ZU (loaded) that OnOk reads,
    /// preset to the movement booked at this stop; the menu edits, adds to or clears them.
    /// </summary>
    public override void InitializePage()
    {
      EnableBackButtonWithoutMessage();
      SetDefaultOrientationMode();

      SetTitel(TourenUtils.GetLademittelBezeichnung(m_LM_ID));

      AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
      SetHeader();

      AddMenueBarItem(PrabordIcons.IDI_DETAILS, VISIBLE, CWKLNG.NOWKT("OnMengeBearbeiten"), new EventHandler(OnMengeBearbeiten));
      AddMenueBarItem(PrabordIcons.IDI_NEU, VISIBLE, CWKLNG.NOWKT("OnMengeHinzufuegen"), new EventHandler(OnMengeHinzufuegen));
      AddMenueBarItem(PrabordIcons.IDI_LOESCHEN, VISIBLE, CWKLNG.NOWKT("OnLoeschen"), new EventHandler(OnLoeschen));

      // The counts are fetched before the edit boxes are added, because both take them as initial
      // text.
      TourenUtils.GetLademittelBewegAbZu(m_strTourPosID, m_LM_ID, out m_iEditBoxABValue, out m_iEditBoxZUValue);

      WkElementProperties props = EditTextProps(0.5);
      // One property object with numeric keyboard input serves both edit boxes.
      props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
      AddFiller(AutoID, BelowPreviousElement, 1);
      AddDrawable(AutoID, BelowPreviousElement, DefaultIconCtrlSize, PrabordIcons.IDI_ENTLADEN, NullWkEventHandler);
      AddEditBox("IDC_EDIT_AB", LocateRightOfPreviousElement, props, m_iEditBoxABValue.ToString(), NullWkEventHandler);
      AddDrawable(AutoID, BelowPreviousElement, DefaultIconCtrlSize, PrabordIcons.IDI_LADEN, NullWkEventHandler);
      AddEditBox("IDC_EDIT_ZU", LocateRightOfPreviousElement, props, m_iEditBoxZUValue.ToString(), NullWkEventHandler);

      ResumePageLayout(RootElement);
    }

    protected void OnLoeschen(Object sender, EventArgs args)
    {
      // Only the question text depends on the Firma setting; CALRILIA gets the set-to-0 wording.
      // Confirming runs LoescheMengen; declining changes nothing.
      ShowQuestion(WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "CALRILIA" ?
                 "Soll der Saldo auf 0 gesetzt werden?".DE() : "Soll der Saldo gelöscht werden?".DE(), delegate { LoescheMengen(); }, delegate { return; });
    }
    /// <summary>
    /// Both fields are left empty; OnOk converts their text with WkUtil.ToInt like any other entry.
    /// </summary>
    protected void LoescheMengen()
    {
      ((IWkHasText)GetElement("IDC_EDIT_ZU")).Text = "";
      ((IWkHasText)GetElement("IDC_EDIT_AB")).Text = "";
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
        // Editing starts from ZU's current text; adding starts from an empty field. Neither menu
        // path touches AB.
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
              // Adding sums the current ZU text and the entry: ZU "12" plus "5" gives "17".
              strNewValue = (JalreRio.WkUtil.ToInt(((IWkHasText)GetElement("IDC_EDIT_ZU")).Text)
                                                    + JalreRio.WkUtil.ToInt(dlgMengeEingabe.m_strMenge)).ToString();
            }
            ((IWkHasText)GetElement("IDC_EDIT_ZU")).Text = strNewValue;
          }
          s.ReturnToParent(true);
        }
      });
    }

    public override void OnCancel(Object sender, EventArgs args)
    {
      // Without a registered handler an error is shown and the page returns to its parent without
      // refresh; otherwise Cancel goes to the handler. The page is disposed in both cases.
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
      // OK checks no values; the handler check is its only guard.
      if (m_ModalEvent == null)
      {
        ShowError("Die {0}-Klasse ist nicht als IWkModalDlg-Implementierung".DE(GetType().Name));
        ReturnToParent(false);
        return;
      }
      m_GrafikAdapter.GetKbdManager().HideSoftKbd();
      WkModalDlgResult dlgRes = new WkModalDlgResult(WkModalDlgResult.OK);
      // AB goes to index 0 and ZU to index 1 of the result array.
      dlgRes.Value = new int[] { JalreRio.WkUtil.ToInt(((IWkHasText)GetElement("IDC_EDIT_AB")).Text), JalreRio.WkUtil.ToInt(((IWkHasText)GetElement("IDC_EDIT_ZU")).Text) };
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
  }
}
