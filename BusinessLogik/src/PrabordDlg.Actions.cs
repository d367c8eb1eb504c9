/*
 * Builds the tour-stop list shown on this page and handles the page's menu, dashboard and mail
 * actions. InsertTable and InsertTableStd both read the Tourstation rows of the tour held in
 * CBcSetup.Instance and mark the selected stop in the computed TOURPOS_STATUS1 column. InsertTable
 * writes the customer text itself from INI layout templates and stores the scroll position;
 * InsertTableStd has the database join the text. Most handlers open dialogs with
 * DoModalNotBlocking, so any work after a dialog runs inside its callback. DoPfandProcessing sets
 * ThreadData.Instance.m_bActivityIsLocked and clears it when it finishes or is cancelled, and
 * SimulateDriving does nothing while that flag is set.
 */
using System;
using System.Text;
using Interfaces;
using JalreRio;
using static CWKLNG;
using static JalreRio.WkUtil;

namespace BusinessLogik
{
  public partial class PrabordDlg : PrabordBasePage, IHasFktForUIThread
  {
    /// <summary>
    /// Doubles each single quote so a value can sit inside a '...' SQL literal, e.g. O'Neil becomes
    /// O''Neil. A null value stays null, and String.Format then inserts it as an empty string.
    /// </summary>
    private static string SqlEscape(string value)
    {
      return value?.Replace("'", "''");
    }

    /// <summary>
    /// Reads every stop of the current tour, ordered by TOURPOS_LFNR, and adds one row per stop in
    /// this column order: id, status, customer text, the two VKST info values and an extra icon. In
    /// the query, the selected stop gets status 99 unless its status is 4 or 5, so a selected stop
    /// with status 2 reads 99 and one with status 4 stays 4. COALESCE turns NULL text columns into
    /// ''. As a side effect, m_scrollPosition is set to the row index of the selected stop.
    /// </summary>
    private WkDataTable InsertTable(TO_STATUS_ToImageConverter converter, DefaultImageConverter addIconConverter, bool image)
    {
      // 1) Datenbank auslesen
      String strSql = String.Format(
         NOWKT("SELECT TOURPOS_ID,case when TOURPOS_ID ='{0}' and TOURPOS_STATUS != 4 and TOURPOS_STATUS != 5 then 99 else TOURPOS_STATUS end as TOURPOS_STATUS1, ") +
        NOWKT(" COALESCE(TOURPOS_TOURID, '') AS TOURPOS_TOURID , ") +
        NOWKT(" COALESCE(TOURPOS_KDNR, '') AS TOURPOS_KDNR , ") +
        NOWKT(" COALESCE(TOURPOS_KD_ART, '') AS TOURPOS_KD_ART , ") +
        NOWKT(" COALESCE(TOURPOS_TANK_ID, '') AS TOURPOS_TANK_ID , ") +
        NOWKT(" COALESCE(TOURPOS_NAME1, '') AS TOURPOS_NAME1 , ") +
        NOWKT(" COALESCE(TOURPOS_NAME2, '') AS TOURPOS_NAME2 , ") +
        NOWKT(" COALESCE(TOURPOS_STRASSE, '') AS TOURPOS_STRASSE , ") +
        NOWKT(" COALESCE(TOURPOS_LAND, '') AS TOURPOS_LAND , ") +
        NOWKT(" COALESCE(TOURPOS_PLZ, '') AS TOURPOS_PLZ , ") +
        NOWKT(" COALESCE(TOURPOS_ORT, '') AS TOURPOS_ORT , ") +
        NOWKT(" COALESCE(TOURPOS_ORTS_ZUSATZ, '') AS TOURPOS_ORTS_ZUSATZ , ") +
        NOWKT(" COALESCE(TOURPOS_KD_GEBIET, '') AS TOURPOS_KD_GEBIET , ") +
        NOWKT(" COALESCE(TOURPOS_ANKUNFT_PLAN, '') AS TOURPOS_ANKUNFT_PLAN , ") +
        NOWKT(" COALESCE(TOURPOS_TERMIN_VON, '') AS TOURPOS_TERMIN_VON , ") +
        NOWKT(" COALESCE(TOURPOS_TERMIN_BIS, '') AS TOURPOS_TERMIN_BIS , ") +
        NOWKT(" COALESCE(TOURPOS_TERMIN_VON2, '') AS TOURPOS_TERMIN_VON2 , ") +
        NOWKT(" COALESCE(TOURPOS_TERMIN_BIS2, '') AS TOURPOS_TERMIN_BIS2 , ") +
        NOWKT(" COALESCE(TOURPOS_TELEFON, '') AS TOURPOS_TELEFON , ") +
        NOWKT(" COALESCE(TOURPOS_MOBILTELEFON, '') AS TOURPOS_MOBILTELEFON , ") +
        NOWKT(" COALESCE(TOURPOS_KD_KLASSIFIZIERUNG, '') AS TOURPOS_KD_KLASSIFIZIERUNG , ") +
        NOWKT(" COALESCE(TOURPOS_BEMERKUNG1, '') AS TOURPOS_BEMERKUNG1 , ") +
        NOWKT(" COALESCE(TOURPOS_BEMERKUNG2, '') AS TOURPOS_BEMERKUNG2 , ") +
        NOWKT(" COALESCE(TOURPOS_LADEBEMERKUNG, '') AS TOURPOS_LADEBEMERKUNG , ") +
        NOWKT(" COALESCE(TOURPOS_LFNR, '') AS TOURPOS_LFNR , ") +
        NOWKT(" COALESCE(TOURPOS_ABFAHRT_PLAN, '') AS TOURPOS_ABFAHRT_PLAN , ") +
        NOWKT(" COALESCE(TOURPOS_STATUS, '') AS TOURPOS_STATUS , ") +
        NOWKT(" COALESCE(TOURPOS_MANUELL, '') AS TOURPOS_MANUELL , ") +
        NOWKT(" COALESCE(TOURPOS_ANSPRECH1, '') AS TOURPOS_ANSPRECH1 , ") +
        NOWKT(" COALESCE(TOURPOS_ANSPRECH2, '') AS TOURPOS_ANSPRECH2,  ") +
        NOWKT(" COALESCE(TOURPOS_VKST_INFO1, '') AS TOURPOS_VKST_INFO1,  ") +
        NOWKT(" COALESCE(TOURPOS_VKST_INFO2, '') AS TOURPOS_VKST_INFO2,  ") +
        NOWKT(" COALESCE(TOURPOS_POSITIONS_TYP, '') AS TOURPOS_POSITIONS_TYP  ") +
        NOWKT(" from Tourstation WHERE TOURPOS_TOURID = '{1}' ORDER BY TOURPOS_LFNR"),
        SqlEscape(CBcSetup.Instance.m_strTourPosID), SqlEscape(CBcSetup.Instance.m_strTourID));

      String[] strLayout = new String[]
      {
        WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche","KD_DETAIL_ZEILE1", "#Name1#"),
        WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche","KD_DETAIL_ZEILE2", "#Strasse#"),
        WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche","KD_DETAIL_ZEILE3", "#Land# #Plz# #Ort#"),
        WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche","KD_DETAIL_ZEILE4", "Tel.:#Telefon#"),
        WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche","KD_DETAIL_ZEILE5", "#Zeitfenster1# / #Zeitfenster2#"),
        WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche","KD_DETAIL_ZEILE6", "Sollankunft:#AnkunftPlan#"),
        WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche","KD_DETAIL_ZEILE7", ""),
        WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche","KD_DETAIL_ZEILE8", "")
      };

      CDbCursorSql sql = new CDbCursorSql();
      sql.SQLQuery(strSql);

      // 2) Datentabelle füllen
      WkDataTable dataTable = new WkDataTable();
      // Rows are added by position, so this column order must match the value order in both
      // Rows.Add calls below.
      dataTable.Columns.Add("TOURPOS_ID", typeof(string));
      // The image flag sets the type of the status column and of the icon column. The same flag
      // picks Convert or ConvertToString further down, so both places must change together.
      if (image)
      {
        dataTable.Columns.Add("TOURPOS_STATUS1", typeof(IWkImage));
      }
      else
      {
        dataTable.Columns.Add("TOURPOS_STATUS1", typeof(string));
      }
      dataTable.Columns.Add("TOURPOS_KUNDE", typeof(string));
      dataTable.Columns.Add("TOURPOS_VKST_INFO1", typeof(string));
      dataTable.Columns.Add("TOURPOS_VKST_INFO2", typeof(string));
      if (image)
      {
        dataTable.Columns.Add("TOURPOS_ADDITIONAL_ICON", typeof(IWkImage));
      }
      else
      {
        dataTable.Columns.Add("TOURPOS_ADDITIONAL_ICON", typeof(string));
      }

      // With no stops the caller gets the full column set and no rows, and m_scrollPosition keeps
      // its earlier value.
      if (!sql.MoveFirst())
      {
        return dataTable;
      }

      string strText;
      KUNDEN_DATEN kd;
      Boolean bLager;
      // One builder is reused for every stop and cleared at the start of each pass.
      StringBuilder line = new StringBuilder();

      string strCurTPId;
      // Zero-based row index, used for the scroll position and passed to both converters.
      int i = 0;
      do
      {
        // kd is built from the cursor at its current row, before the id is read from the same row.
        kd = KUNDEN_DATEN.Load(sql);
        strCurTPId = sql.GetString("TOURPOS_ID");
        // If the selected stop is the third row, the scroll position becomes 2. If no row matches,
        // the field keeps its earlier value.
        if (strCurTPId == CBcSetup.Instance.m_strTourPosID)
        {
          this.m_scrollPosition = i;
        }

        // The IstLager result goes to the line formatter for each template line.
        bLager = TourenUtils.IstLager(strCurTPId);
        line.Clear();

        // When m_iGasRueckerfassung is 10 and the stop is one of the three ANF_ position types,
        // one text from FormatiereLayoutAnfahrtstelle takes the place of the whole eight-line
        // layout.
        if (m_iGasRueckerfassung == 10 && (kd.iPositionstyp == (int)PositionsTyp.ANF_GASTANK ||
            kd.iPositionstyp == (int)PositionsTyp.ANF_GASFLASCHE || kd.iPositionstyp == (int)PositionsTyp.ANF_MULTITANK))
        {
          strText = TourenUtils.FormatiereLayoutAnfahrtstelle(kd, strCurTPId);

          line.Append(strText);
          line.Append(CR);
        }
        else
        {
          // Template lines that format to an empty string are skipped, so unused lines leave no
          // blank gap. Each kept line ends with CR, and the Trim at the row add removes whitespace
          // at both ends of the text.
          for (int iCntLayout = 0; iCntLayout < strLayout.Length; iCntLayout++)
          {
            strText = TourenUtils.FormatiereLayoutKdZeile(strLayout[iCntLayout], kd, bLager, strCurTPId);
            if (!string.IsNullOrEmpty(strText))
            {
              line.Append(strText);
              line.Append(CR);
            }
          }
        }

        // Builds a classification key from the customer kind and position type. addIconConverter
        // turns it into the extra icon or its string form.
        string strKundenKlassifizierung = TourenUtils.GetTourPosImage(kd.strKdArt, kd.iPositionstyp);

        if (image)
        {
          // The status value comes from the computed TOURPOS_STATUS1 column, which holds the 99
          // marker, not from the raw TOURPOS_STATUS.
          dataTable.Rows.Add(
             strCurTPId,
             converter.Convert(i, typeof(IWkImage), sql.GetString("TOURPOS_STATUS1")),
             line.ToString().Trim(),
             sql.GetString("TOURPOS_VKST_INFO1"),
             sql.GetString("TOURPOS_VKST_INFO2"),
             addIconConverter.Convert(i, typeof(IWkImage), strKundenKlassifizierung));
        }
        else
        {
          dataTable.Rows.Add(
             strCurTPId,
             converter.ConvertToString(i, typeof(IWkImage), sql.GetString("TOURPOS_STATUS1")),
             line.ToString().Trim(),
             sql.GetString("TOURPOS_VKST_INFO1"),
             sql.GetString("TOURPOS_VKST_INFO2"),
             addIconConverter.ConvertToString(i, typeof(IWkImage), strKundenKlassifizierung));
        }
        // i is only raised after the add, so it always equals the index of the next row.
        i++;
      }
      while (sql.MoveNext());
      return dataTable;
    }

    /// <summary>
    /// Lighter form of the list. The database joins name, street, country, postcode, city and phone
    /// into TOURPOS_KUNDE using the connection's CONCAT operator, with '\n' or ' ' between the
    /// parts. Here only status 4 is exempt from the 99 marker, so a selected stop with status 5
    /// also reads 99. This form does not set m_scrollPosition.
    /// </summary>
    private WkDataTable InsertTableStd(TO_STATUS_ToImageConverter converter)
    {
      // 1) Datenbank auslesen
      String strSql = String.Format(
         NOWKT("SELECT TOURPOS_ID,case when TOURPOS_ID ='{0}' and TOURPOS_STATUS != 4 then 99 else TOURPOS_STATUS end as TOURPOS_STATUS1, ") +
        NOWKT(" COALESCE(TOURPOS_NAME1,'') ") + WkDbInterface.CWkDbConnection.CONCAT + NOWKT(" '\n' ") + WkDbInterface.CWkDbConnection.CONCAT +
        NOWKT(" COALESCE(TOURPOS_STRASSE,'') ") + WkDbInterface.CWkDbConnection.CONCAT + NOWKT(" '\n' ") + WkDbInterface.CWkDbConnection.CONCAT +
        NOWKT(" COALESCE(TOURPOS_LAND,'') ") + WkDbInterface.CWkDbConnection.CONCAT + NOWKT(" ' ' ") + WkDbInterface.CWkDbConnection.CONCAT +
        NOWKT(" COALESCE(TOURPOS_PLZ,'') ") + WkDbInterface.CWkDbConnection.CONCAT + NOWKT(" ' ' ") + WkDbInterface.CWkDbConnection.CONCAT +
        NOWKT(" COALESCE(TOURPOS_ORT,'') ") + WkDbInterface.CWkDbConnection.CONCAT + NOWKT(" '\n' ") + WkDbInterface.CWkDbConnection.CONCAT +
        NOWKT(" COALESCE(TOURPOS_TELEFON,'') ") + WkDbInterface.CWkDbConnection.CONCAT + NOWKT(" '\n' ") +
        NOWKT(" AS TOURPOS_KUNDE") +
        NOWKT(" from Tourstation WHERE TOURPOS_TOURID = '{1}' ORDER BY TOURPOS_LFNR"),
        SqlEscape(CBcSetup.Instance.m_strTourPosID), SqlEscape(CBcSetup.Instance.m_strTourID));

      CDbCursorSql sql = new CDbCursorSql();
      sql.SQLQuery(strSql);

      // 2) Datentabelle füllen
      WkDataTable dataTable = sql.ToDataTable(converter,
          typeof(string), // TOURPOS_ID
          typeof(IWkImage), // TOURPOS_STATUS1
          typeof(string)); // TOURPOS_KUNDE
      return dataTable;
    }

    #region Menü

    /// <summary>
    /// Handles the report of a new tour. It clears the new-event signal, hides the horn element if
    /// present, brings the activity element to the front and stops the signal tone. It may then
    /// force a driver login while the vehicle is driving.
    /// </summary>
    public void OnNeueTourMelden(object sender, EventArgs e)
    {
      CBcSetup.Instance.m_bSignalNeuesEreignis = false;

      // UI errors are swallowed here so that the signal tone below is still stopped.
      try
      {
        if (this.ExistsElement(LNG.NOWKT("IDC_NEUE_TOUR_MELDEN")))
        {
          this.GetElement(LNG.NOWKT("IDC_NEUE_TOUR_MELDEN")).Visible(false);
        }
        this.GetElement(LNG.NOWKT("IDC_AKTION")).BringtoFront();
        this.GetElement(LNG.NOWKT("IDC_AKTION")).InvalidateThis();
      }
      catch { }

      StopSignalton();

      // The default for GefahrgutTransport is "1", so unless it is set otherwise the handler ends
      // here and skips the driver check.
      if (WkSessionData.Instance.INI_Ablauf.GetString("Gas-/Gefahr- u. Kühltransport", "GefahrgutTransport", LNG.NOWKT("1")) == LNG.NOWKT("1"))
      {
        return;
      }

      if (WkSessionData.Instance.INI_Ablauf.GetInt("Fahreranmeldung", "FahrerAnmeldeDialog", 0) != 0)
      {
        int nAnzFahrer = TourenUtils.GetAnzFahrer();
        if (string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer) && nAnzFahrer > 0)
        {
          // This flag is set whenever no driver is logged in and drivers exist, even when the
          // vehicle is not moving. Only a successful login in the callback below clears it.
          m_bFahrerAuswahlDlgWegenFahrenOhneFahrer = true;
          if (TourenUtils.Fahren() && string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
          {
            String strMSG = LNG.DE(WKT_(72977)) + CR;
            strMSG += LNG.DE(WKT_(72978));

            ShowMessageBoxHinweis(LNG.DE(WKT_(21904)), strMSG, LNG.DE(WKT_(73150)), delegate (object o, EventArgs a)
            {
              // The login dialog opens only after the notice is confirmed. It is closed when a
              // driver was entered or when TourenUtils.Fahren() no longer reports driving. With
              // any other result it stays open.
              CAnmeldung.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r)
              {
                if (r.Status == WkModalDlgResult.OK)
                {
                  if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
                  {
                    m_bFahrerAuswahlDlgWegenFahrenOhneFahrer = false;
                    this.AktualisiereFahrename();
                    s.ReturnToParent(true);
                  }
                  if (!TourenUtils.Fahren())
                  {
                    s.ReturnToParent(true);
                  }
                }
              });
            });
          }
        }
      }
    }


    public void OnAktionAuswahl(object sender, EventArgs e)
    {
      // AktionAuswahl applies the chosen activity; it saves the caller's lock state and restores
      // it when the dialog closes, so a lock held before opening is not lost.
      AktionAuswahl();
      //Activity is locked during the dialog is open and reset to curvalue when dialog is closed.
      ThreadData.Instance.m_bActivityIsLocked = true;
    }


    /// <summary>
    /// Ablauf nach Druck auf Dashboard "Entsorgung"
    /// S_Befehl 120 und 130 senden
    /// </summary>
    public void DoPfandProcessing()
    {
      // The activity number comes from AKTION_ENTSORGUNG (default 8). It becomes the current
      // activity and locks it until this flow ends.
      int nTat_Status = WkSessionData.Instance.INI_Ablauf.GetInt("Aktionen", "AKTION_ENTSORGUNG", 8);
      ThreadData.Instance.m_nCurActivity = nTat_Status;
      ThreadData.Instance.m_bActivityIsLocked = true;

      // The activity label is shown on IDC_AKTION. A missing element only skips the display.
      string strText = TourenUtils.GetAktionBez(nTat_Status);

      try
      {
        this.m_GrafikAdapter.UpdateText(this.GetElement(LNG.NOWKT("IDC_AKTION")), strText);
      }
      catch { }

      {
        // Without a tour nothing is shown, and the lock is released at the end of the method.
        if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
        {
          // Counts the deposit barcode movement records stored for this tour.
          string strSql = string.Format(LNG.NOWKT("SELECT COUNT(*) AS anzahl FROM VEBarcodesBewegungsDaten WHERE VEBEWEG_BARCODES_TOURID = '{0}'"), SqlEscape(CBcSetup.Instance.m_strTourID));
          CDbCursorSql sql = new CDbCursorSql();
          sql.Open(strSql);

          if (sql.MoveFirst())
          {
            // Dialog zum Abholen der LM. Auch wenn noch gar nichts zugeordnet wurde.
            int nAnzPfandLM = sql.GetInt("anzahl");

            // Each load carrier of the tour becomes one line, with tabs between its two values.
            String strLadeMittelDerTour = TourenUtils.StringListeLademittelDerTour(CBcSetup.Instance.m_strTourID, "{0}\t\t\t{1}\n");
            // The dialog appears if barcodes were counted or load carriers are listed. With 0
            // barcodes but listed carriers it only shows the list, and either button just unlocks.
            if (nAnzPfandLM > 0 || !string.IsNullOrEmpty(strLadeMittelDerTour))
            {
              string strScan = "";
              if (!String.IsNullOrEmpty(strLadeMittelDerTour))
              {
                strScan = strScan + LNG.WKT_(74843) + LNG.NOWKT(":\n\n") + strLadeMittelDerTour;
              }
              // One barcode selects the singular text. More than one selects the text formatted
              // with the count, e.g. 3.
              if (nAnzPfandLM == 1)
              {
                strScan = strScan + LNG.NOWKT("\n") + LNG.DE(WKT_(74845));
              }
              if (nAnzPfandLM > 1)
              {
                strScan = strScan + LNG.NOWKT("\n") + LNG.DE(WKT_(73717), nAnzPfandLM);
              }
              if (nAnzPfandLM > 0)
              {
                // Appends every non-empty barcode of the tour's VE data, one per line.
                TOURVE_BEWEGUNGS_DATEN[] aTourDaten = CTourBewegungsDaten.Instance.GET_TourVEDaten(CBcSetup.Instance.m_strTourID, null, null);
                if (aTourDaten != null && aTourDaten.Length != 0)
                {
                  strScan = strScan + LNG.NOWKT("\n") + LNG.DE(WKT_(74847)) + LNG.NOWKT(":\n");
                  for (int i = 0; i < aTourDaten.Length; i++)
                  {
                    if (aTourDaten[i].m_aTourVEBarcodes != null)
                    {
                      for (int j = 0; j < aTourDaten[i].m_aTourVEBarcodes.Count; j++)
                      {
                        if (!String.IsNullOrEmpty(aTourDaten[i].m_aTourVEBarcodes[j].strBarcode))
                        {
                          strScan = strScan + LNG.NOWKT("\n") + aTourDaten[i].m_aTourVEBarcodes[j].strBarcode;
                        }
                      }
                    }
                  }
                }
              }
              // The method returns right after showing this box. Signing, writing records and
              // unlocking all happen in the callbacks.
              CWkMessageBox.ShowDialog(m_GrafikAdapter, this, 0, "",
               strScan, MessageBoxBtn.MB_OKCANCEL,
               LNG.DE(WKT_(14980)), "")
              .DoModalNotBlocking(delegate (IWkModalDlg s1, WkModalDlgResult r1)
              {
                // Cancel, or a count of zero, ends the flow without writing anything.
                if (r1.Status == WkModalDlgResult.CANCEL || nAnzPfandLM <= 0 /*Pfand 0 testet oben */)
                {
                  ThreadData.Instance.m_bActivityIsLocked = false;
                  s1.ReturnToParent(true);
                  return;
                }

                // The signature dialog is opened with the message box as its parent, using that
                // box's adapter.
                CWkMessageBox dlg = (CWkMessageBox)s1;
                string strText = "";
                // The signature prompt uses the plural text with the count, or the singular text
                // for one barcode.
                if (nAnzPfandLM > 1)
                {
                  strText = CAufgaben.MkeUnterschriftText(string.Format(LNG.WKT_(73718), nAnzPfandLM));
                }
                else if (nAnzPfandLM == 1)
                {
                  strText = CAufgaben.MkeUnterschriftText(LNG.WKT_(73719));
                }

                CUnterschrift.ShowDialog(dlg.m_GrafikAdapter, dlg, strText)
                  .DoModalNotBlocking(delegate (IWkModalDlg s2, WkModalDlgResult r2)
                  {
                    CUnterschrift u = (CUnterschrift)s2;
                    // Cancelling the signature unlocks the activity and writes no records.
                    if (r2.Status == WkModalDlgResult.CANCEL)
                    {
                      ThreadData.Instance.m_bActivityIsLocked = false;
                      s2.ReturnToParent(true);
                      return;
                    }

                    string strName = u.m_MitarbeiterName;
                    string strUnterschrift = u.Unterschrift;
                    // Writes one record of type 120 for the tour and selected stop, holding the
                    // signer's name and signature. The remaining arguments are fixed values.
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID,
          CBcSetup.Instance.m_strTourPosID,
          strName,
          strUnterschrift, false, 0, 0, -999, -999);

                    // The VE data is loaded again after signing, this time with empty strings as
                    // the two filter arguments.
                    TOURVE_BEWEGUNGS_DATEN[] aTouren = CTourBewegungsDaten.Instance.GET_TourVEDaten(CBcSetup.Instance.m_strTourID, "", "");

                    string strBarcode;
                    string strTourPosID;
                    int nZuordArt;
                    // Every 130 record below gets the status from STATUS_ENTLADEN (default 100).
                    int nLADST = WkSessionData.Instance.INI_Ablauf.GetInt("Aktionen", "STATUS_ENTLADEN", 100); ;

                    //Alle gescannten Pfandbarcodes auf Entladen setzen
                    if (aTouren != null)
                    {
                      foreach (TOURVE_BEWEGUNGS_DATEN ar in aTouren)
                      {
                        foreach (TOURVE_SCANBARCODE a in ar.m_aTourVEBarcodes)
                        {
                          strBarcode = a.strBarcode;
                          strTourPosID = ar.strTourPosID;
                          nZuordArt = a.iZuordArt;

                          // One record of type 130 per barcode. Every timestamp is the current
                          // time, END_DOWNLOAD is 1, and the barcode's iZuordArt is passed as the
                          // mode.
                          PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(
                          strBarcode,
                          0,
                          "",
                          COleDateTime.Current(),
                          nLADST,
                          "",
                          COleDateTime.Current(),
                          0, //START_UPLOAD
                          0, //END_UPLOAD
                          1, //END_DOWNLOAD
                          "",
                          "",
                          0, //Scanzeit
                          0, //Entladezeit
                          0, //Enteisenungs Wert
                          0, //SetPoint value
                          0, //custom
                          nZuordArt, //mode
                          "", //an_stat .. 
                          "", //an_msg
                          "", //an_stat2 .. SONDER_CO1 CH8 
                          COleDateTime.Current(), //arrivalTime
                          COleDateTime.Current(), //departureTime
                          0, //dLatitude
                          0, //dLongitude
                          0, //dDistance
                          "",
                          0, //iRetourBar
                          "",
                          "",
                          "",
                          "");
                        }
                      }
                    }

                    // Closes the message box, the parent of the signature dialog, after unlocking.
                    ThreadData.Instance.m_bActivityIsLocked = false;
                    s1.ReturnToParent(true);
                  });
              });
              return;
            }
          }
        }
      }
      // Reached only when no dialog was shown, so the lock set at the start is released here.
      ThreadData.Instance.m_bActivityIsLocked = false;
    }

    /// <summary>
    /// Does nothing while an activity is locked. Otherwise a background thread passes one
    /// SimulateLocation with speed 50 to LocationListener 26 times: once at once, then 25 more
    /// times 500 ms apart, about 12.5 seconds in all.
    /// </summary>
    public void SimulateDriving(object sender, EventArgs e)
    {
      if (ThreadData.Instance.m_bActivityIsLocked)
      {
        ShowInformation("bActivityIsLocked"); return;
      }

      System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(delegate ()
      {
        SimulateLocation location = new SimulateLocation();
        location.Speed = 50.0f;
        CWkFahren.Instance.LocationListener(location);
        for (int i = 0; i < 25; i++)
        {
          WkUtil.Sleep(500);
          CWkFahren.Instance.LocationListener(location);
        }
      }));
      thread.Start();
    }

    /// <summary>
    /// Öffnen eines Dialoges z.b. bei Ankunft checkliste 
    /// </summary>
    public void OnChecklisteZurTaetigkeit(object sender, EventArgs args)
    {
      // The checklist name is the sender's element name with "menue_" removed, e.g.
      // "menue_Ankunft" gives "Ankunft". Replace removes every occurrence, not only a prefix. The
      // sender must be an IWkGrafikElement, or the cast throws.
      string strCheckListe = ((IWkGrafikElement)sender).Name;
      strCheckListe = strCheckListe.Replace(NOWKT("menue_"), "");

      CCheckListe.ChecklisteZurTaetigkeit(m_GrafikAdapter, this, strCheckListe, true);
    }

    public void OnExtras(object sender, EventArgs e)
    {
      CExtras.ShowDialog(m_GrafikAdapter, this);
    }

    public void OnStellplatz(object sender, EventArgs e)
    {
      CFahrzeugUmbuchen.ShowDialog(m_GrafikAdapter, this, "", "");
    }

    /// <summary>
    /// OnMail and OnNewMail open the same inbox dialog and differ only in the first flag, true here
    /// and false below.
    /// </summary>
    public void OnMail(object sender, EventArgs e)
    {
      CPostEingang.ShowDialog(m_GrafikAdapter, this, true, false);
    }

    public void OnNewMail(object sender, EventArgs e)
    {
      CPostEingang.ShowDialog(m_GrafikAdapter, this, false, false);
    }

    /// <summary>
    /// Opens tour info only when a tour is set and the Firma setting equals the one value compared
    /// here. The default value does not match, so an unset entry returns.
    /// </summary>
    private void OnClickTourInfo(object sender, EventArgs args)
    {
      if (String.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
      {
        return;
      }

      if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", LNG.NOWKT("VALRALIX")) != LNG.NOWKT("SOLVONOR"))
      {
        return;
      }

      CTourInfo.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourID).DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r)
      {
        s.ReturnToParent(true);
      });
    }

    /// <summary>
    /// On any OS value other than 3 the phone call starts at once, even with an empty number. On OS
    /// 3 an empty number shows a notice instead.
    /// </summary>
    private void StartPhoneSupport(object sender, EventArgs args)
    {
      bool bPhoneSupport = (WkEnvironment.Instance.OS != 3);

      string strPhoneNo = WkSessionData.Instance.INI_Ablauf.GetString("Telefon", "TelefonSupport", "", 0);
      if (bPhoneSupport)
      {
        MobileMain.GetOsAdapter().StartPhone(strPhoneNo.Trim());
        return;
      }

      if (String.IsNullOrEmpty(strPhoneNo))
      {
        ShowInformation(LNG.DE(WKT_(72972)));
      }
      else
      {
        MobileMain.GetOsAdapter().StartPhone(strPhoneNo.Trim());
      }
    }

    #endregion

    /// <summary>
    /// Only logs the destroy, and only at debug level 2 or higher.
    /// </summary>
    public override void OnDestroy()
    {
      /* logs */
      if (WkEnvironment.Instance.Logger.DebugLevel >= 2)
      {
        EventLog(LNG.DE(LNG.NOWKT("Destroy Dialog")));
      }
    }

    /// <summary>
    /// Each call flips toLandscape. A true value selects a portrait orientation and false a
    /// landscape one. ThisDialogDisplayReverse picks the reversed variant of either.
    /// </summary>
    public void DoChangeOrientation(object sender, EventArgs e)
    {
      toLandscape = !toLandscape;

      if (toLandscape)
      {
        //Portrait
        SetOrientation(ThisDialogDisplayReverse ? PageBase.ScreenOrientation.REVERSEPORTRAIT : PageBase.ScreenOrientation.PORTRAIT);
      }
      else
      {
        //Landscape
        SetOrientation(ThisDialogDisplayReverse ? PageBase.ScreenOrientation.REVERSELANDSCAPE : PageBase.ScreenOrientation.LANDSCAPE);
      }
    }

    /// <summary>
    /// Reacts to an incoming mail: starts the tone, shows the horn element, refreshes the mail
    /// button and shows a toast. Events that arrive while MailListenerLocked is set are dropped.
    /// </summary>
    public void MailListener(IWkMailEvent mailEvent)
    {
      // anzeigen, dass eine neue Mail eingetroffen ist. Im Dashboard die orange Mailbox einblenden
      if (InstanceIsInvalid)
        return;
      // Check and set happen under one lock, so two events arriving together cannot both pass.
      lock (this)
      {
        if (MailListenerLocked)
          return;
        MailListenerLocked = true;
      }
      StartSignalton();
      if (this.ExistsElement(LNG.NOWKT("IDC_NEUE_TOUR_MELDEN")))
      {
        // Changes to elements must run on the UI thread. The lambda runs later, so m_GrafikAdapter
        // is checked again inside it.
        m_GrafikAdapter.RunOnUiThread(() =>
        {
          if (this.m_GrafikAdapter != null)
          {
            this.GetElement(LNG.NOWKT("IDC_NEUE_TOUR_MELDEN")).Visible(m_bShowHorn);
          }
        });
      }
      // Nachdem früher die PostEingangDlg im DashDlg angezeigt wurde, wird jetzt der Eingang der Nachricht nur noch angezeigt.
      if (!this.ExistsElement(LNG.NOWKT("IDC_MAIL")) && CurrentPage == this)
      {
        if (CurrentPage.InstanceIsInvalid)
          return;
        // Hands the page itself, an IHasFktForUIThread, to the UI thread and ends without a toast.
        MobileMain.GetOsAdapter().RunOnUiThread(this);
        return;
      }
      else
      {
        MobileMain.GetOsAdapter().RunOnUiThread(() =>
        {
          if (this.m_GrafikAdapter != null)
            this.UpdateMailDashButton();
        });
      }
      // The toast runs on its own thread so the one-second pause does not block the caller.
      new System.Threading.Thread(new System.Threading.ThreadStart(delegate ()
      {
        string shortMessage = "";
        if (mailEvent != null && !string.IsNullOrEmpty(mailEvent.shortMsg))
        {
          // A short message is added after a newline and a quote, and HYP follows it. A null event
          // or empty shortMsg leaves only the fixed text.
          shortMessage = NOWKT("\n\"") + mailEvent.shortMsg + HYP;
        }
        this.m_GrafikAdapter?.ShowToast(LNG.DE(WKT_(73152)) + shortMessage, true);
        System.Threading.Thread.Sleep(1 * 1000);

        // Cleared only after the pause, so mail events arriving during that second are ignored.
        MailListenerLocked = false;
      })).Start();
    }
  }
}
