/*
 * Lets the user record minutes for an additional activity, either by choosing a new activity from
 * a database list or by changing or deleting a given one. The constructor stores the entry and
 * builds the page. The page has a minutes picker and, for a new entry with ID -1, a list of the
 * activities flagged for special times. Choosing a list row, taking over or deleting asks for
 * confirmation. OnOk then hands the picked ID and name to the handler from DoModalNotBlocking,
 * while the chosen minutes stay in m_iMinuten.
 */
using Interfaces;
using PageBase;
using System;
using System.Text;
using JalreRio;
using static CWKLNG;

namespace BusinessLogik
{
  public class CZusatztaetigkeiten : PrabordBasePage, IWkModalDlg
  {
    private IWkModalDlgEventHandler m_ModalEvent = null;
    /// <summary>
    /// Remaining break minutes. Together with m_iMinuten, they set the upper end of the minutes
    /// picker.
    /// </summary>
    private int m_iMinutenRestPause = 0;
    /// <summary>
    /// Static: the last clicked row stays referenced across instances of this page and is reset to
    /// white on the next click.
    /// </summary>
    private static IWkTableRowWrapper m_CurrentRow = null;

    private string selected_AKTION_BEZEICHNUNG;
    /// <summary>
    /// -1 means a new entry. The page then shows the activity list instead of the delete and
    /// take-over actions.
    /// </summary>
    public int m_iAKTION_ID { private set; get; } = -1;
    public string m_strAKTION_BEZEICHNUNG { private set; get; } = String.Empty;
    public int m_iMinuten { private set; get; } = 0;
    /// <summary>
    /// Set only in OnClickTable. Until a row is clicked, it stays -1 and the matching name stays
    /// null.
    /// </summary>
    private int selected_AKTION_ID = -1;

    public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
    {
      this.m_ModalEvent = weiter;
      return this;
    }

    public static CZusatztaetigkeiten ShowDialog(IWkGrafik grafikAdapter,
                                 IWkBasicDialog parent,
                                 int iAktionID,
                                 string strBezeichnung,
                                 int iMinuten,
                                 int iMinutenRestPause)
    {
      CZusatztaetigkeiten dlg = new CZusatztaetigkeiten(grafikAdapter, parent,
                                             iAktionID, strBezeichnung, iMinuten, iMinutenRestPause);
      return dlg;
    }

    public CZusatztaetigkeiten(IWkGrafik grafikAdapter,
                              IWkBasicDialog parent,
                              int iAktionID,
                              string strBezeichnung ,
                              int iMinuten,
                              int iMinutenRestPause) : base(328, grafikAdapter, parent, false)
    {
      m_iAKTION_ID = iAktionID;
      m_strAKTION_BEZEICHNUNG = strBezeichnung;
      m_iMinuten = iMinuten;
      m_iMinutenRestPause = iMinutenRestPause;
      this.InitializePage();
    }

    /// <summary>
    /// The minutes picker IDC_MENGE (1 up to the rest of the break); a new entry (ID -1) picks
    /// its activity from the list, an existing one is taken over or deleted.
    /// </summary>
    public override void InitializePage()
    {
      EnableBackButtonWithoutMessage();
      SetTitel(m_strAKTION_BEZEICHNUNG);
      AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(WKT_(37769)), new EventHandler(OnCancel));
      if (m_iAKTION_ID != -1)
      {
        AddMenueBarSpace(0.7, 0.5);
        AddMenueBarItem(PrabordIcons.IDI_LOESCHEN, VISIBLE, LNG.DE(WKT_(22799)), new EventHandler(OnLoeschen));
        AddTopButton(LNG.DE(WKT_(282)), new WkEventHandler(OnUebernehmen), true);
        SetHeader();
      }

      // The picker runs from 1 to the larger of the rest break and the current minutes. Example:
      // rest 15 and current 20 give 1..20; both 0 still give 1..1.
      int iMax = Math.Max(1, Math.Max(m_iMinutenRestPause, m_iMinuten));
      IWkGrafikElement kombo = AddItemPicker(NOWKT("IDC_MENGE"), BelowPreviousElement, BelowPreviousElement, 1, iMax, EditTextProps(0.5));
      AddLabel(AutoID, LocateRightOfPreviousElement, Size_WrapContent, BL + WKT_(17188), NullWkEventHandler);
      // Items start at 1, so index minutes-1 selects the current value. For example, 20 minutes is
      // index 19.
      if (m_iMinuten > 0)
      {
        ((IWkStringItemContainer)kombo).CurrentItemIndex = m_iMinuten - 1;
      }

      if (m_iAKTION_ID == -1)
      {
        AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
        WkDataTable dt = InsertList();
        // Each row carries its AKTION_ID as its tag, which OnClickTable reads back.
        IWkListAdapter<System.Data.DataRow> rows = CreateDataRowList(dt, new WkEventHandler(OnClickTable), new string[] { NOWKT("AKTION_ID") });
        AddListView(NOWKT("IDC_AKTIONEN"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(string.Empty), rows);
      }
      ResumePageLayout(RootElement);
    }

    private void OnClickTable(object sender, EventArgs args)
    {
      if (sender is IWkTableRowWrapper)
      {
        // The previously clicked row turns white again before the new one is marked gray.
        if (m_CurrentRow != null)
          m_CurrentRow.SetBgColor(this.m_GrafikAdapter.GetColor(this.m_GrafikAdapter.WkColor.White));

        m_CurrentRow = (IWkTableRowWrapper)sender;
        var m_Row = ((IWkHasTag)sender).GetTag();

        if (m_Row != null)
        {
          // The first tag value is AKTION_ID, and the name is looked up again through
          // TourenUtils.GetAktionBez.
          selected_AKTION_ID = WkUtil.ToInt(((IWkHolder<string[]>)m_Row).Value[0]);
          String strTaetigkeitBezeichnung = TourenUtils.GetAktionBez(selected_AKTION_ID);
          selected_AKTION_BEZEICHNUNG = strTaetigkeitBezeichnung;

          m_CurrentRow.SetBgColor(this.m_GrafikAdapter.GetColor(this.m_GrafikAdapter.WkColor.Gray));

          IWkStringItemContainer kombo = (IWkStringItemContainer)this.GetElement(NOWKT("IDC_MENGE"));
          // Minutes are read from the picker at click time, so the question and the result both
          // use that value.
          String strMinuten = kombo.Items[kombo.CurrentItemIndex];
          String strQuestion = String.Format(
                                     LNG.DE(WKT_(81181)) + CRLF + CRLF +
                                     "{0}" + CRLF +
                                     "{1} " + WKT_(17188) + CRLF,
                                     strTaetigkeitBezeichnung,
                                     strMinuten);

          ShowQuestion(strQuestion,
                       delegate (object s1, EventArgs r1)
                       {
                         // Only Yes copies the selection into the public properties. No leaves the
                         // row highlighted and the page open.
                         m_iAKTION_ID = selected_AKTION_ID;
                         m_strAKTION_BEZEICHNUNG = strTaetigkeitBezeichnung;
                         m_iMinuten = WkUtil.ToInt(strMinuten);
                         OnOk(sender, args);
                       },
                      delegate (object s2, EventArgs r2)
                      {
                        ;
                      });
        }
      }     
    }    

    /// <summary>
    /// Keeps the activity and, after confirmation, stores the newly picked minutes.
    /// </summary>
    private void OnUebernehmen(object sender, EventArgs args)
    {
      IWkStringItemContainer kombo = (IWkStringItemContainer)this.GetElement(NOWKT("IDC_MENGE"));
      String strMinuten = kombo.Items[kombo.CurrentItemIndex];

      String strQuestion = String.Format(
                              LNG.DE(WKT_(81182)) + CRLF + CRLF +
                              "{0}" + CRLF +
                              "{1} " + WKT_(17188) + CRLF,
                              m_strAKTION_BEZEICHNUNG,
                              strMinuten );

      ShowQuestion(strQuestion,
                  delegate (object s1, EventArgs r1)
                  {
                      m_iMinuten = WkUtil.ToInt(strMinuten);
                      OnOk(sender, args);
                  },
                  delegate (object s2, EventArgs r2)
                  {
                      ;
                  });

    }

    /// <summary>
    /// Deletion is signalled by returning Ok with m_iMinuten set to 0, not by a separate result.
    /// </summary>
    private void OnLoeschen(object sender, EventArgs args)
    {
      IWkStringItemContainer kombo = (IWkStringItemContainer)this.GetElement(NOWKT("IDC_MENGE"));
      String strMinuten = kombo.Items[kombo.CurrentItemIndex];

      String strQuestion = String.Format(
                              LNG.DE(WKT_(81183)) + CRLF + CRLF +
                              "{0}" + CRLF +
                              "{1} " + WKT_(17188) + CRLF,
                              m_strAKTION_BEZEICHNUNG,
                              strMinuten);

      ShowQuestion(strQuestion,
                  delegate (object s1, EventArgs r1)
                  {
                      m_iMinuten = 0;
                      OnOk(sender, args);
                  },
                  delegate (object s2, EventArgs r2)
                  {
                      ;
                  });
    }

    private WkDataTable InsertList()
    {
      CDbCursorSql sqlCmd = new CDbCursorSql();
      // Only activities with AKTION_KENNZ_SONDERZEITEN = 1 are listed, sorted by name.
      String strSql = PrabordDB.CWKLNG.NOWKT("SELECT AKTION_ID, AKTION_BEZ FROM Aktion WHERE AKTION_KENNZ_SONDERZEITEN = 1");
      // For Firma SOLVONOR, the driver login and logout activities are left out. Example: IDs 5
      // and 6 append AKTION_ID <> 5 AND AKTION_ID <> 6, and missing settings exclude ID 0.
      if (WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) == NOWKT("SOLVONOR"))
      {
        int iAnmeldeAktID = WkSessionData.Instance.INI_Ablauf.GetInt(NOWKT("Aktionen"), NOWKT("AKTION_FAHRER_ANMELDUNG"), 0);
        int iAbMeldeAktId = WkSessionData.Instance.INI_Ablauf.GetInt(NOWKT("Aktionen"), NOWKT("AKTION_FAHRER_ABMELDUNG"), 0);
        string strWhere = string.Format(PrabordDB.CWKLNG.NOWKT(" AND AKTION_ID <> {0} AND AKTION_ID <> {1}"),iAnmeldeAktID,iAbMeldeAktId);
        strSql = strSql + strWhere;
      }
      strSql = strSql + PrabordDB.CWKLNG.NOWKT(" ORDER BY AKTION_BEZ");
      sqlCmd.Open(strSql);
      return sqlCmd.ToDataTable();
    }


    public override void OnCancel(object sender, EventArgs args)
    {
      // Reports Cancel or, without a handler, shows the error and returns to the parent. The page
      // is disposed in both cases.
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

    private void OnOk(object sender, EventArgs args)
    {
      if (m_ModalEvent != null)
      {
        WkModalDlgResult result = new WkModalDlgResult(WkModalDlgResult.OK);
        // The result value holds the ID and name picked in the list. For take-over and delete,
        // these keep their initial -1 and null.
        result.Value = new String[] { selected_AKTION_ID.ToString(), selected_AKTION_BEZEICHNUNG };
        m_ModalEvent(this, result);
      }
      else
      {
        this.ShowError(LNG.DE(WKT_(74182), this.GetType().Name));
        ReturnToParent(false);
        // Without a handler, the method returns early, so this path does not dispose the page,
        // unlike OnCancel.
        return;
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
