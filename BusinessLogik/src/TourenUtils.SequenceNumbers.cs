/*
 * Issues running sequence numbers for tour positions and reads related delivery data from the
 * database. GetXFNr, GetSeqNrPOR and GetSeqNrESP first look for a number already stored on the
 * tour position record. Only when none is there do they call a Generate method. That method reads
 * the last issued number from the Setup row, builds the next one and, when bSave is true, writes
 * it back to Setup and to the tour position. GenerateFirstSeqNr and GenerateNextSeqNr both ask
 * GetXEXFSeqNr_StartLfNr whether the counter restarts from a configured start number and date; a
 * restart is recorded through SetDatum_XEXFSeqNr_StartLfNr. The remaining methods query
 * Versandeinheit, Tourstation and Fahrzeug, or move the current tour position held in
 * CBcSetup.Instance.
 */
using System;
using WkDbInterface;
using JalreRio;

namespace BusinessLogik
{
  public partial class TourenUtils
  {
    /// <summary>
    /// Doubles every single quote so the value can sit inside a '...' SQL literal, e.g. ab'c
    /// becomes ab''c. Null is returned as null, which string.Format then renders as empty text.
    /// </summary>
    private static string SqlStringLiteralEscape(string strWert)
    {
      if (strWert == null)
        return null;
      return strWert.Replace("'", "''");
    }

    /// <summary>
    /// Returns the XF number stored on the tour position. A new one comes from GenerateXFNr only
    /// when the record is missing or its field is blank. With bSave false the new number is
    /// returned but not written to the tour position. Returns "" when either ID is empty.
    /// </summary>
    public static string GetXFNr(string strTourID, string strTourPosID, bool bSave)
    {
      string strXFNr = null;
      if (string.IsNullOrEmpty(strTourID) || string.IsNullOrEmpty(strTourPosID))
        return "";

      TOURPOS_BEWEGUNGS_DATEN Datensatz = CTourBewegungsDaten.Instance.GET_TourPosDaten(strTourID, strTourPosID);
      // Trailing padding is trimmed so a blank-filled column counts as empty in the check below.
      if (Datensatz != null)
        strXFNr = Datensatz.strXFNr.TrimEnd();

      if (string.IsNullOrEmpty(strXFNr))
      {
        // bSave is also handed to GenerateXFNr, so reading and saving stay consistent between the
        // counter and the tour position.
        strXFNr = GenerateXFNr(bSave);
        if (bSave)
          CTourBewegungsDaten.Instance.SetXFNr(strTourID, strTourPosID, strXFNr);
      }

      return strXFNr;
    }

    /// <summary>
    /// Picks the country value that decides which sequence counter applies. It starts from this
    /// position's customer country, trimmed and upper-cased. If the tour has no source position, it
    /// looks at the first position ID returned by GetTourPosIDs; when that position has no AT
    /// number, or no ID comes back, the result becomes the "E" value. If a source position exists
    /// and its customer country is "E", the result is also "E". Otherwise the own customer's
    /// country is kept.
    /// </summary>
    public static string GetSeqNr_KdLand(string strTourID, string strTourPosID)
    {
      string strKdLand = "";
      strKdLand = GetKundenDaten(strTourID, strTourPosID).strLand.Trim().ToUpper();

      //Quelle
      string strQuelleTourPosID = GetTourPosIDFromQuelle(strTourID);
      if (string.IsNullOrEmpty(strQuelleTourPosID))
      {
        string strAT_Nr = "";
        CStringArray arrTourPosIDsAT = new CStringArray();
        // GetTourPosIDs fills arrTourPosIDsAT for this tour; only the first ID it adds is used
        // below.
        PrabordDB.Instance.m_Nachrichtenverarbeitung.GetTourPosIDs(strTourID, arrTourPosIDsAT, false, true, false);
        if (arrTourPosIDsAT.Count > 0)
        {
          string strAT_TourPosID = arrTourPosIDsAT.GetAt(0);
          TOURPOS_BEWEGUNGS_DATEN Datensatz = CTourBewegungsDaten.Instance.GET_TourPosDaten(strTourID, strAT_TourPosID); // TourPosDaten des AT-TourPosID.
          if (Datensatz != null)
            strAT_Nr = Datensatz.strATNr;
        }
        // strAT_Nr also stays empty when the list came back empty or the record was missing, so
        // those cases also switch to "E".
        if (string.IsNullOrEmpty(strAT_Nr))
          strKdLand = CWKLNG.NOWKT("E");
      }
      else if (DB_KUNDEN_DATEN.GetKundenDaten(strTourID, strQuelleTourPosID).strLand.Trim().ToUpper() == CWKLNG.NOWKT("E"))
      {
        strKdLand = CWKLNG.NOWKT("E");
      }

      return strKdLand;
    }

    /// <summary>
    /// Dispatches on the country from GetSeqNr_KdLand. "P" uses the POR counter and "E" the ESP
    /// counter. Any other country yields "" and touches no counter.
    /// </summary>
    public static string GetSeqNr(string strTourID, string strTourPosID, bool bSave)
    {
      string strSeqNr = "";

      string strKdLand = GetSeqNr_KdLand(strTourID, strTourPosID);
      if (strKdLand == CWKLNG.NOWKT("P"))
      {
        strSeqNr = GetSeqNrPOR(strTourID, strTourPosID, bSave);
      }
      else if (strKdLand == CWKLNG.NOWKT("E"))
      {
        strSeqNr = GetSeqNrESP(strTourID, strTourPosID, bSave);
      }
      return strSeqNr;
    }

    /// <summary>
    /// Reads the last POR number from the first Setup row and builds either the first number, if
    /// none is stored, or the next one. Example: a stored "35-7-000041" with no restart active
    /// gives "35-7-000042".
    /// </summary>
    public static string GenerateSeqNrPOR(bool bSave)
    {
      string strSeqNrPOR = null;
      string strQuery = PrabordDB.CWKLNG.NOWKT("SELECT SETUP_SEQ_NR_POR FROM Setup");

      using (CDbCursorSql cursor = new CDbCursorSql())
      {
        cursor.Open(strQuery);
        if (cursor.MoveFirst())
        {
          strSeqNrPOR = cursor.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_SEQ_NR_POR"));
          strSeqNrPOR = strSeqNrPOR.TrimEnd();
        }
      }

      // Empty when Setup has no row or the column is blank.
      if (string.IsNullOrEmpty(strSeqNrPOR))
        strSeqNrPOR = GenerateFirstSeqNr(CWKLNG.NOWKT("35"), CWKLNG.NOWKT("SEQ_POR"));
      else
        strSeqNrPOR = GenerateNextSeqNr(strSeqNrPOR, CWKLNG.NOWKT("SEQ_POR"));

      // With bSave false, Setup keeps the old value, so a repeated call builds the same number
      // again. GetXEXFSeqNr_StartLfNr can still write Setup on its own when it records a restart.
      if (bSave)
      {
        // Handed to WriteSetup as a "column = 'value'" assignment for the Setup row.
        string strUpdtWhere = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_SEQ_NR_POR = '{0}'"), strSeqNrPOR);
        CBcSetup.Instance.WriteSetup(strUpdtWhere);
      }

      return strSeqNrPOR;
    }

    /// <summary>
    /// Same lookup-or-generate pattern as GetXFNr. Only an empty tour ID returns "" here; an empty
    /// position ID is passed on to GET_TourPosDaten as it is.
    /// </summary>
    public static string GetSeqNrPOR(string strTourID, string strTourPosID, bool bSave)
    {
      string strSeqNrPOR = null;
      if (string.IsNullOrEmpty(strTourID))
        return "";

      TOURPOS_BEWEGUNGS_DATEN Datensatz = CTourBewegungsDaten.Instance.GET_TourPosDaten(strTourID, strTourPosID);
      if (Datensatz != null)
        strSeqNrPOR = Datensatz.strSeqNrPOR.TrimEnd();

      if (string.IsNullOrEmpty(strSeqNrPOR))
      {
        strSeqNrPOR = GenerateSeqNrPOR(bSave);
        if (bSave)
          CTourBewegungsDaten.Instance.SetSeqNrPOR(strTourID, strTourPosID, strSeqNrPOR);
      }

      return strSeqNrPOR;
    }

    /// <summary>
    /// Mirror of GenerateSeqNrPOR for the ESP counter, using column SETUP_SEQ_NR_ESP, country part
    /// "34" and type "SEQ_ESP".
    /// </summary>
    public static string GenerateSeqNrESP(bool bSave)
    {
      string strSeqNrESP = null;
      string strQuery = PrabordDB.CWKLNG.NOWKT("SELECT SETUP_SEQ_NR_ESP FROM Setup");

      using (CDbCursorSql cursor = new CDbCursorSql())
      {
        cursor.Open(strQuery);
        if (cursor.MoveFirst())
        {
          strSeqNrESP = cursor.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_SEQ_NR_ESP"));
          strSeqNrESP = strSeqNrESP.TrimEnd();
        }
      }

      if (string.IsNullOrEmpty(strSeqNrESP))
        strSeqNrESP = GenerateFirstSeqNr(CWKLNG.NOWKT("34"), CWKLNG.NOWKT("SEQ_ESP"));
      else
        strSeqNrESP = GenerateNextSeqNr(strSeqNrESP, CWKLNG.NOWKT("SEQ_ESP"));

      if (bSave)
      {
        string strUpdtWhere = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_SEQ_NR_ESP = '{0}'"), strSeqNrESP);
        CBcSetup.Instance.WriteSetup(strUpdtWhere);
      }

      return strSeqNrESP;
    }

    /// <summary>
    /// Mirror of GetSeqNrPOR, storing the result through SetSeqNrESP.
    /// </summary>
    public static string GetSeqNrESP(string strTourID, string strTourPosID, bool bSave)
    {
      string strSeqNrESP = null;
      if (string.IsNullOrEmpty(strTourID))
        return "";

      TOURPOS_BEWEGUNGS_DATEN Datensatz = CTourBewegungsDaten.Instance.GET_TourPosDaten(strTourID, strTourPosID);
      if (Datensatz != null)
        strSeqNrESP = Datensatz.strSeqNrESP.TrimEnd();

      if (string.IsNullOrEmpty(strSeqNrESP))
      {
        strSeqNrESP = GenerateSeqNrESP(bSave);
        if (bSave)
          CTourBewegungsDaten.Instance.SetSeqNrESP(strTourID, strTourPosID, strSeqNrESP);
      }

      return strSeqNrESP;
    }

    /// <summary>
    /// Builds "&lt;country&gt;-&lt;vehicle&gt;-&lt;running number&gt;". The vehicle part is taken
    /// from CBcSetup.Instance.m_strFahrzeug after its last hyphen, or the whole trimmed value when
    /// it has no hyphen. Example: vehicle "AB-7", country "35" and no configured start give
    /// "35-7-000001".
    /// </summary>
    public static string GenerateFirstSeqNr(string strLaenderCode, string strNrTyp)
    {
      string strLetzterLkwGwiTeil = CBcSetup.Instance.m_strFahrzeug;
      strLetzterLkwGwiTeil = strLetzterLkwGwiTeil.TrimEnd();
      string strMotorwagenGWID = "";
      int iPos = strLetzterLkwGwiTeil.LastIndexOf('-');
      if (iPos >= 0)
      {
        strMotorwagenGWID = StringUtils.Substring(strLetzterLkwGwiTeil, iPos + 1, strLetzterLkwGwiTeil.Length - 1);
      }
      else
      {
        strMotorwagenGWID = strLetzterLkwGwiTeil;
      }

      // A restart number from GetXEXFSeqNr_StartLfNr replaces the default running number "000001".
      string strStartLfNr = GetXEXFSeqNr_StartLfNr(strNrTyp);
      if (string.IsNullOrEmpty(strStartLfNr))
        strStartLfNr = CWKLNG.NOWKT("000001");

      return string.Format(CWKLNG.NOWKT("{0}-{1}-{2}"), strLaenderCode, strMotorwagenGWID, strStartLfNr);
    }

    /// <summary>
    /// Treats the characters after the last hyphen as the running number and keeps its width. If
    /// GetXEXFSeqNr_StartLfNr returns a start number that differs from the current digits, those
    /// digits are swapped for it. Otherwise the value is converted with WkUtil.ToInt, incremented
    /// and zero-padded to the old width. Example: "35-7-000041" becomes "35-7-000042".
    /// "35-7-999999" gives 1000000, which the format prints with seven digits.
    /// </summary>
    public static string GenerateNextSeqNr(string strFullNr, string strNrTyp)
    {
      int iPos = strFullNr.LastIndexOf('-');
      // iLenNr counts the characters after the last hyphen. With no hyphen, iPos is -1 and the
      // whole string is the number.
      int iLenNr = strFullNr.Length - iPos - 1;

      string strNr = strFullNr.Substring(strFullNr.Length - iLenNr);
      //Wenn an einer bestimmten TourLfNr neu gestartet werden soll
      string strStartLfNr = GetXEXFSeqNr_StartLfNr(strNrTyp);
      // A start number equal to the current digits does not restart; counting goes on by
      // incrementing.
      if (!string.IsNullOrEmpty(strStartLfNr) && strStartLfNr != strNr)
      {
        strFullNr = strFullNr.Replace(strNr, strStartLfNr);
        return strFullNr;
      }

      int iNr = WkUtil.ToInt(strNr);
      iNr++;

      // Builds a pattern such as "{0:000000}" for a width of 6, so leading zeros are kept.
      string strFormatLfNr = CWKLNG.NOWKT("{0:");
      for (int i = 0; i < iLenNr; i++)
        strFormatLfNr += CWKLNG.NOWKT("0");

      strFormatLfNr += CWKLNG.NOWKT("}");
      strStartLfNr = string.Format(strFormatLfNr, iNr);
      strFullNr = strFullNr.Replace(strNr, strStartLfNr);
      return strFullNr;

    }

    /// <summary>
    /// Decides whether counter strNrTyp restarts and returns the running number to use; "" means
    /// keep counting as before. It needs a current tour with a date. The INI key XEXFSeqStartNr
    /// holds the start date at position 0 (default "0101") and the start number at position 1. If
    /// the tour date is on or after the start date and that start was already applied, it returns
    /// the stored current digits. GenerateNextSeqNr then sees no difference and increments.
    /// Otherwise it records the restart and returns the start number.
    /// </summary>
    public static string GetXEXFSeqNr_StartLfNr(string strNrTyp)
    {
      //Prüfen ob es ein Tourauftrag von gestern ist, oder ob das Datum des Tourauftragsstart angegeben ist
      if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
      {
        string strTourLfNr, strTourDatum;
        GetTourNrDatum(CBcSetup.Instance.m_strTourID, out strTourLfNr, out strTourDatum);
        if (!string.IsNullOrEmpty(strTourDatum))
        {
          // The tour date is cut at fixed positions: day from characters 0-1, month from 3-4 and
          // year from 6-9.
          int iJahr = WkUtil.ToInt(StringUtils.Substring(strTourDatum, 6, 4));
          int iMonat = WkUtil.ToInt(StringUtils.Substring(strTourDatum, 3, 2));
          int iTag = WkUtil.ToInt(StringUtils.Substring(strTourDatum, 0, 2));

          COleDateTime tImportDatum = new COleDateTime(iJahr, iMonat, iTag, 0, 0, 0);

          //Lfnr Immer starten? oder immer am Anfang, oder sonst einmal im Monat starten
          string strStartNrDefault = CWKLNG.NOWKT("000001");
          // A GasRueckerfassen value of "9" makes the default start number five digits instead of
          // six.
          if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("9"))
            strStartNrDefault = CWKLNG.NOWKT("00001");

          string strStartLfNr = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("XEXFSeqStartNr"), 2, 0, CWKLNG.NOWKT("0101"));
          string strStartLfNrNeu = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("XEXFSeqStartNr"), 2, 1, strStartNrDefault);
          // Only start dates of 4 or 8 characters enable a restart; any other length falls through
          // to "".
          if (strStartLfNr.Length == 4 || strStartLfNr.Length == 8)
          {
            if (!string.IsNullOrEmpty(strStartLfNrNeu))
            {
              int iJahrStart = 9999;
              int iMonatStart = 1;
              int iTagStart = 1;
              // Four digits are read as month and day in the current year; eight digits as year,
              // month and day.
              if (strStartLfNr.Length == 4)//Monat & Tag entscheidend
              {
                iJahrStart = COleDateTime.Current().GetYear();
                iMonatStart = WkUtil.ToInt(StringUtils.Substring(strStartLfNr, 0, 2));
                iTagStart = WkUtil.ToInt(StringUtils.Substring(strStartLfNr, 2, 2));
              }
              else if (strStartLfNr.Length == 8) //Jahr & Monat & Tag entscheidend
              {
                iJahrStart = WkUtil.ToInt(StringUtils.Substring(strStartLfNr, 0, 4));
                iMonatStart = WkUtil.ToInt(StringUtils.Substring(strStartLfNr, 4, 2));
                iTagStart = WkUtil.ToInt(StringUtils.Substring(strStartLfNr, 6, 2));
              }

              //Derzeitiges Datum jenes von gestern?
              COleDateTime tJetztDatumWKVerDefault = new COleDateTime(iJahrStart, iMonatStart, iTagStart, 0, 0, 0);
              TimeSpan tsDiff = tJetztDatumWKVerDefault.GetDateTime() - tImportDatum.GetDateTime();
              // Goes on only when the start date is not after the tour date. A tour dated before
              // the start keeps the old counting.
              if (tsDiff.Ticks <= 0) //Datum ist jenes von gestern, wir machen hier gleich weiter.
              {
                COleDateTime tLetztesSeqStart;
                tLetztesSeqStart = GetDatum_XEXFSeqNr_StartLfNr();
                // The last recorded restart date is compared only when COleDateTime.IsValid
                // accepts it against WkUtil.DATETIME_2002; otherwise the restart below is recorded
                // anew.
                if (COleDateTime.IsValid(tLetztesSeqStart, WkUtil.DATETIME_2002))
                {
                  //Wenn Logik über ausser den Bereich des Monats geht
                  //bei 8-stelligen Eingaben den Monat nicht überschreiten
                  //also Start vom letztenmal: 20130630, neues Start:0101 => Datum dazumultiplizieren
                  TimeSpan tsDiffDatumVorMonat = tLetztesSeqStart.GetDateTime() - tJetztDatumWKVerDefault.GetDateTime();
                  // An exact match means this start date was already applied, so the counter must
                  // continue rather than reset a second time.
                  if (tsDiffDatumVorMonat.Ticks == 0) //Monat gleich bleibt
                  {
                    //Trotzdem noch prüfen ob das Importdatum nicht vor dem letztgestarteten Datum liegt
                    TimeSpan tsDiffDatumNachMonat = tImportDatum.GetDateTime() - tLetztesSeqStart.GetDateTime();
                    // The tour date must also not lie before the last recorded restart.
                    if (tsDiffDatumNachMonat.Ticks >= 0) //Monat ist gleich dem letztgestartetem!
                    {
                      //Monat gleich geblieben, Seq-Nr. wird von der letzen Start-Seq-Nr. weitergezählt
                      if (strNrTyp == CWKLNG.NOWKT("XE")) //XE-XF gleiche seqStart
                      {
                        string strQueryXE_XF = PrabordDB.CWKLNG.NOWKT("SELECT SETUP_XE_NR FROM Setup");
                        using (CDbCursorSql cursor = new CDbCursorSql())
                        {
                          cursor.Open(strQueryXE_XF);
                          if (cursor.MoveFirst())
                          {
                            string strXENr = cursor.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_XE_NR"));
                            strXENr = strXENr.TrimEnd();
                            if (!string.IsNullOrEmpty(strXENr))
                            {
                              int iDiffLen;
                              // Drops the leading characters: 4 with WASSERSTOFF_Ablauf(),
                              // otherwise 6. Example: a 12-character number without that flow has
                              // iDiffLen 6, so its last 6 characters are returned. When iDiffLen
                              // is 0 or less, the whole number is returned.
                              if (WASSERSTOFF_Ablauf())
                                iDiffLen = strXENr.Length - 4;
                              else
                                iDiffLen = strXENr.Length - 4 - 2; //XE-XF-Nr länge -4 stelling - üblich vorne 2 stell. GWID
                              if (iDiffLen > 0)
                                strXENr = strXENr.Substring(strXENr.Length - iDiffLen);
                              return strXENr;
                            }
                          }
                        }
                      }
                      else if (strNrTyp == CWKLNG.NOWKT("XF"))
                      {
                        string strQueryXE_XF = PrabordDB.CWKLNG.NOWKT("SELECT SETUP_XF_NR FROM Setup");
                        using (CDbCursorSql cursor = new CDbCursorSql())
                        {
                          cursor.Open(strQueryXE_XF);
                          if (cursor.MoveFirst())
                          {
                            string strXFNr = cursor.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_XF_NR"));
                            strXFNr = strXFNr.TrimEnd();
                            if (!string.IsNullOrEmpty(strXFNr))
                            {
                              int iDiffLen;
                              if (WASSERSTOFF_Ablauf())
                                iDiffLen = strXFNr.Length - 4;
                              else
                                iDiffLen = strXFNr.Length - 4 - 2; //XE-XF-Nr länge -4 stelling - üblich vorne 2 stell. GWID

                              if (iDiffLen > 0)
                                strXFNr = strXFNr.Substring(strXFNr.Length - iDiffLen);
                              return strXFNr;
                            }
                          }
                        }
                      }
                      else if (strNrTyp == CWKLNG.NOWKT("SEQ_ESP"))
                      {
                        string strQuerySEQ_ESP = PrabordDB.CWKLNG.NOWKT("SELECT SETUP_SEQ_NR_ESP FROM Setup");
                        using (CDbCursorSql cursor = new CDbCursorSql())
                        {
                          cursor.Open(strQuerySEQ_ESP);
                          if (cursor.MoveFirst())
                          {
                            string strSeqNr_ESP = cursor.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_SEQ_NR_ESP"));
                            strSeqNr_ESP = strSeqNr_ESP.TrimEnd();
                            if (!string.IsNullOrEmpty(strSeqNr_ESP))
                            {
                              // Returns the digits after the last hyphen, e.g. "34-7-000041" gives
                              // "000041". GenerateNextSeqNr then finds them equal to its own
                              // digits and increments.
                              int iPos = strSeqNr_ESP.LastIndexOf('-');
                              strSeqNr_ESP = strSeqNr_ESP.Substring(iPos + 1, strSeqNr_ESP.Length - iPos - 1);
                              return strSeqNr_ESP;
                            }
                          }
                        }
                      }
                      else if (strNrTyp == CWKLNG.NOWKT("SEQ_POR"))
                      {
                        string strQuerySEQ_POR = PrabordDB.CWKLNG.NOWKT("SELECT SETUP_SEQ_NR_POR FROM Setup");
                        using (CDbCursorSql cursor = new CDbCursorSql())
                        {
                          cursor.Open(strQuerySEQ_POR);
                          if (cursor.MoveFirst())
                          {
                            string strSeqNrPOR = cursor.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_SEQ_NR_POR"));
                            strSeqNrPOR = strSeqNrPOR.TrimEnd();
                            if (!string.IsNullOrEmpty(strSeqNrPOR))
                            {
                              int iPos = strSeqNrPOR.LastIndexOf('-');
                              strSeqNrPOR = strSeqNrPOR.Substring(iPos + 1, strSeqNrPOR.Length - iPos - 1);
                              return strSeqNrPOR;
                            }
                          }
                        }
                      }

                      // Reached when the stored number is blank or Setup has no row; counting then
                      // starts from the configured start number.
                      return strStartLfNrNeu; //Ist die angegebene Start-Lfnr
                    }
                  }
                }

                TimeSpan tsDiffDatumFrueh = tImportDatum.GetDateTime() - tJetztDatumWKVerDefault.GetDateTime();
                if (tsDiffDatumFrueh.Ticks >= 0) //Datum ist von heute oder erst noch in der Zukunft, auf jetztigem Monat Start LfNr setzen
                {
                  // XE and XF share one restart record, as do SEQ_ESP and SEQ_POR, so both
                  // partners are reset together. Each SetDatum call rewrites the date and all four
                  // stored numbers, and the second call reads back what the first one wrote.
                  if (strNrTyp == CWKLNG.NOWKT("XE") || strNrTyp == CWKLNG.NOWKT("XF")) //XE-XF gleiche seqStart
                  {
                    SetDatum_XEXFSeqNr_StartLfNr(tJetztDatumWKVerDefault, CWKLNG.NOWKT("XE"), strStartLfNrNeu);
                    SetDatum_XEXFSeqNr_StartLfNr(tJetztDatumWKVerDefault, CWKLNG.NOWKT("XF"), strStartLfNrNeu);
                  }
                  else if (strNrTyp == CWKLNG.NOWKT("SEQ_ESP") || strNrTyp == CWKLNG.NOWKT("SEQ_POR"))
                  {
                    SetDatum_XEXFSeqNr_StartLfNr(tJetztDatumWKVerDefault, CWKLNG.NOWKT("SEQ_ESP"), strStartLfNrNeu);
                    SetDatum_XEXFSeqNr_StartLfNr(tJetztDatumWKVerDefault, CWKLNG.NOWKT("SEQ_POR"), strStartLfNrNeu);
                  }
                  return strStartLfNrNeu;
                }
              }
            }
          }
        }
      }
      // Callers read "" as no restart: GenerateFirstSeqNr then uses "000001" and GenerateNextSeqNr
      // increments.
      return ""; //Mit den alten Zählmechanismus weitermachen
    }

    /// <summary>
    /// Stores odtDatumGueltigAb as the last restart date in Setup. It clears the stored number for
    /// strNrTyp unless its running part already equals strStartnummerNeu; the other three numbers
    /// are written back trimmed and otherwise unchanged. A cleared number sends the next Generate
    /// call down the first-number path. Example: stored POR "35-7-000041" with new start "000001"
    /// is cleared, and the next POR number ends in "000001".
    /// </summary>
    public static void SetDatum_XEXFSeqNr_StartLfNr(COleDateTime odtDatumGueltigAb, string strNrTyp, string strStartnummerNeu)
    {
      string strXE_NrLetztes = "";
      string strXF_NrLetztes = "";
      string strSEQ_ESP_NrLetztes = "";
      string strSEQ_POR_NrLetztes = "";
      string strQuery = PrabordDB.CWKLNG.NOWKT("SELECT * FROM Setup");
      // Reads the first Setup row. Without a row, all four values stay "" and the update below
      // writes them empty.
      using (CDbCursorSql cursor = new CDbCursorSql())
      {
        cursor.Open(strQuery);
        if (cursor.MoveFirst())
        {
          strXE_NrLetztes = cursor.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_XE_NR"));
          strXF_NrLetztes = cursor.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_XF_NR"));
          strSEQ_ESP_NrLetztes = cursor.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_SEQ_NR_ESP"));
          strSEQ_POR_NrLetztes = cursor.GetString(PrabordDB.CWKLNG.NOWKT("SETUP_SEQ_NR_POR"));
          strXE_NrLetztes = strXE_NrLetztes.TrimEnd();
          strXF_NrLetztes = strXF_NrLetztes.TrimEnd();
          strSEQ_ESP_NrLetztes = strSEQ_ESP_NrLetztes.TrimEnd();
          strSEQ_POR_NrLetztes = strSEQ_POR_NrLetztes.TrimEnd();
        }
      }

      // The Neu copies hold only the running part for the comparison; the Letztes values are what
      // gets written.
      string strXE_NrNeu = strXE_NrLetztes;
      string strXF_NrNeu = strXF_NrLetztes;
      string strSEQ_ESP_NrNeu = strSEQ_ESP_NrLetztes;
      string strSEQ_POR_NrNeu = strSEQ_POR_NrLetztes;
      if (strNrTyp == CWKLNG.NOWKT("XE"))
      {
        if (!string.IsNullOrEmpty(strXE_NrNeu))
        {
          int iDiffLen;
          if (WASSERSTOFF_Ablauf())
            iDiffLen = strXE_NrNeu.Length - 4;
          else
            iDiffLen = strXE_NrNeu.Length - 4 - 2; //XE-XF-Nr länge -4 stelling - üblich vorne 2 stell. GWID

          if (iDiffLen > 0)
            strXE_NrNeu = strXE_NrNeu.Substring(strXE_NrNeu.Length - iDiffLen);

          // An equal running part keeps the number, so a counter already standing at the start
          // value is not reset twice.
          if (strXE_NrNeu != strStartnummerNeu) //Reset XE-Nr !!
            strXE_NrLetztes = "";

        }
      }
      else if (strNrTyp == CWKLNG.NOWKT("XF"))
      {
        if (!string.IsNullOrEmpty(strXF_NrNeu))
        {
          int iDiffLen;
          if (WASSERSTOFF_Ablauf())
            iDiffLen = strXF_NrNeu.Length - 4;
          else
            iDiffLen = strXF_NrNeu.Length - 4 - 2; //XE-XF-Nr länge -4 stelling - üblich vorne 2 stell. GWID

          if (iDiffLen > 0)
            strXF_NrNeu = strXF_NrNeu.Substring(strXF_NrNeu.Length - iDiffLen);

          if (strXF_NrNeu != strStartnummerNeu) //Reset XF-Nr !!
            strXF_NrLetztes = "";
        }
      }
      else if (strNrTyp == CWKLNG.NOWKT("SEQ_ESP"))
      {
        if (!string.IsNullOrEmpty(strSEQ_ESP_NrNeu))
        {
          int iPos = strSEQ_ESP_NrNeu.LastIndexOf('-');
          strSEQ_ESP_NrNeu = strSEQ_ESP_NrNeu.Substring(iPos + 1, strSEQ_ESP_NrNeu.Length - iPos - 1);
          if (strSEQ_ESP_NrNeu != strStartnummerNeu) //Reset SEQ-Nr !!
            strSEQ_ESP_NrLetztes = "";
        }
      }
      else if (strNrTyp == CWKLNG.NOWKT("SEQ_POR"))
      {
        if (!string.IsNullOrEmpty(strSEQ_POR_NrNeu))
        {
          int iPos = strSEQ_POR_NrNeu.LastIndexOf('-');
          strSEQ_POR_NrNeu = strSEQ_POR_NrNeu.Substring(iPos + 1, strSEQ_POR_NrNeu.Length - iPos - 1);
          if (strSEQ_POR_NrNeu != strStartnummerNeu) //Reset SEQ-Nr !!
            strSEQ_POR_NrLetztes = "";
        }
      }

      using (CDbCursorSql cursor = new CDbCursorSql())
      {
        // The UPDATE has no WHERE clause and so sets these columns on every Setup row.
        strQuery = string.Format(PrabordDB.CWKLNG.NOWKT("UPDATE Setup SET SETUP_LETZTE_XE_XF_SEQ_START_NR = '{0}', SETUP_XE_NR = '{1}', SETUP_XF_NR = '{2}', SETUP_SEQ_NR_ESP = '{3}', SETUP_SEQ_NR_POR = '{4}'"),
                                                 odtDatumGueltigAb.ToSqlDateTime(), strXE_NrLetztes, strXF_NrLetztes, strSEQ_ESP_NrLetztes, strSEQ_POR_NrLetztes);
        if (!string.IsNullOrEmpty(strQuery))
          cursor.SQLExecute(strQuery);
      }
    }

    /// <summary>
    /// Returns a default-constructed COleDateTime when Setup has no row; GetXEXFSeqNr_StartLfNr
    /// checks it with IsValid before use.
    /// </summary>
    public static COleDateTime GetDatum_XEXFSeqNr_StartLfNr()
    {
      COleDateTime tLetzterXexfStartnummerDatum = new COleDateTime();
      using (CDbCursorSql cursor = new CDbCursorSql())
      {
        string strQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT SETUP_LETZTE_XE_XF_SEQ_START_NR FROM Setup"));
        cursor.Open(strQuery);
        if (cursor.MoveFirst())
        {
          tLetzterXexfStartnummerDatum = cursor.GetDateTime(CWKLNG.NOWKT("SETUP_LETZTE_XE_XF_SEQ_START_NR"));
        }
      }
      return tLetzterXexfStartnummerDatum;
    }

    /// <summary>
    /// Builds display text from the last N characters of the current number for strNrTyp, where N
    /// is the length of the active start number. Example: number "35-7-000042" with start "000001"
    /// shows "000042". It returns "" when no restart is active or the number is shorter. The
    /// numbers are fetched with bSave false. Both SEQ types go through GetSeqNr, which chooses POR
    /// or ESP by customer country rather than by strNrTyp.
    /// </summary>
    public static string Get_XEXFSeqNr_Anzeige(string strNrTyp)
    {
      string strXEXFAnzeige = "";
      string strNr = "";
      string strStartLfNr = "";
      if (strNrTyp == CWKLNG.NOWKT("XE"))
      {
        strNr = GetXENr(CBcSetup.Instance.m_strTourID, false);
        strStartLfNr = GetXEXFSeqNr_StartLfNr(CWKLNG.NOWKT("XE"));
      }
      else if (strNrTyp == CWKLNG.NOWKT("XF"))
      {
        strNr = GetXFNr(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, false);
        strStartLfNr = GetXEXFSeqNr_StartLfNr(CWKLNG.NOWKT("XF"));
      }
      else if (strNrTyp == CWKLNG.NOWKT("SEQ_ESP"))
      {
        strNr = GetSeqNr(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, false);
        strStartLfNr = GetXEXFSeqNr_StartLfNr(CWKLNG.NOWKT("SEQ_ESP"));
      }
      else if (strNrTyp == CWKLNG.NOWKT("SEQ_POR"))
      {
        strNr = GetSeqNr(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, false);
        strStartLfNr = GetXEXFSeqNr_StartLfNr(CWKLNG.NOWKT("SEQ_POR"));
      }

      if (string.IsNullOrEmpty(strStartLfNr))
        return strXEXFAnzeige;

      if (strNr == null || strNr.Length < strStartLfNr.Length)
        return strXEXFAnzeige;

      strXEXFAnzeige = strNr.Substring(strNr.Length - strStartLfNr.Length, strStartLfNr.Length);
      return strXEXFAnzeige;
    }

    /// <summary>
    /// Appends the distinct, non-blank VE_LSNR values of units loaded or unloaded at the position
    /// to strArrDaten. Entries already in the array are kept and not checked against the new ones.
    /// </summary>
    public static void GetAllLSNrFromTourPos(string strTourPosID, CStringArray strArrDaten)
    {
      if (string.IsNullOrEmpty(strTourPosID))
        return;

      //#5900
      CDbCursorSql cursor = new CDbCursorSql();
      string strQuery = PrabordDB.CWKLNG.NOWKT("SELECT DISTINCT VE_LSNR FROM Versandeinheit, Tourstation WHERE ");
      strQuery += PrabordDB.CWKLNG.NOWKT("(Versandeinheit.VE_ID_TOURPOS_LADEN = Tourstation.TOURPOS_ID OR  ");
      strQuery += PrabordDB.CWKLNG.NOWKT("Versandeinheit.VE_ID_TOURPOS_ENTLADEN = Tourstation.TOURPOS_ID) AND ");
      string strCondition = string.Format(PrabordDB.CWKLNG.NOWKT(" Tourstation.TOURPOS_ID = '{0}'"), SqlStringLiteralEscape(strTourPosID));
      strQuery += strCondition;


      cursor.Open(strQuery);

      if (cursor.MoveFirst())
      {
        do
        {
          var strVE_LSNR = cursor.GetValue(CWKLNG.NOWKT("VE_LSNR"));
          strVE_LSNR = strVE_LSNR.Trim();
          // In a do-while loop, continue jumps to the condition, so MoveNext still runs for a
          // skipped blank value.
          if (strVE_LSNR == "")
            continue;

          strArrDaten.Add(strVE_LSNR);
        } while (cursor.MoveNext());
      }
      cursor.Close();
    }

    // Hardwarekennung zu der in die Datenbank eingetragenen Externnummer
    public static string GetFzExtNum(string strFzId)
    {
      // Returns FAHRZEUG_EXT_NUM of the first vehicle whose plate or BCID equals strFzId;
      // placeholder {0} fills both comparisons. When no row matches or the column is empty, the
      // input is returned unchanged, as it is for null or "".
      if (string.IsNullOrEmpty(strFzId))
        return strFzId;

      string strExtId = null;

      using (CDbCursorSql cursor = new CDbCursorSql())
      {
        string strQuery = string.Format(CWKLNG.NOWKT("SELECT FAHRZEUG_EXT_NUM FROM Fahrzeug WHERE FAHRZEUG_KENNZEICHEN='{0}' OR FAHRZEUG_BCID='{0}'"), SqlStringLiteralEscape(strFzId));

        cursor.Open(strQuery);
        if (cursor.MoveFirst())
          strExtId = cursor.GetString("FAHRZEUG_EXT_NUM");
      }

      if (!string.IsNullOrEmpty(strExtId))
        return strExtId;

      return strFzId;
    }

    /// <summary>
    /// Same collecting pattern as GetAllLSNrFromTourPos. It reads VE_ID from Versandeinheit alone,
    /// without DISTINCT, and skips blank values.
    /// </summary>
    public static void GetAllVEIDFromTourPos(string strTourPosID, CStringArray strArrDaten)
    {
      if (string.IsNullOrEmpty(strTourPosID))
        return;


      string strQuery = PrabordDB.CWKLNG.NOWKT("SELECT VE_ID FROM Versandeinheit WHERE ");
      string strCondition = string.Format(PrabordDB.CWKLNG.NOWKT("VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlStringLiteralEscape(strTourPosID), SqlStringLiteralEscape(strTourPosID));
      strQuery += strCondition;

      using (CDbCursorSql cursor = new CDbCursorSql())
      {
        cursor.Open(strQuery);
        if (cursor.MoveFirst())
        {
          do
          {
            var strVE_ID = cursor.GetValue(CWKLNG.NOWKT("VE_ID"));
            strVE_ID = strVE_ID.Trim();
            if (strVE_ID == "")
              continue;

            strArrDaten.Add(strVE_ID);
          } while (cursor.MoveNext());
        }
      }
    }

    /// <summary>
    /// Sums the planned collection (VE_INKASSO) and the received amount (VE_INKASSO_ERHALTEN) over
    /// units unloaded at the position, limited to the given tour. Both outputs stay 0 when the
    /// position ID is empty or no row comes back.
    /// </summary>
    public static void GetSumInkasso(string strTourPosID, string strTourID, out double dSumSoll, out double dSumIst)
    {
      dSumSoll = 0;
      dSumIst = 0;

      if (string.IsNullOrEmpty(strTourPosID))
        return;

      CDbCursorSql cursor = new CDbCursorSql();

      string strQuery = PrabordDB.CWKLNG.NOWKT("SELECT SUM(VE_INKASSO) AS SUM_INKASSO_SOLL, SUM(VE_INKASSO_ERHALTEN) AS SUM_INKASSO_IST FROM Versandeinheit, Tourstation WHERE ");
      strQuery += PrabordDB.CWKLNG.NOWKT("Versandeinheit.VE_ID_TOURPOS_ENTLADEN = Tourstation.TOURPOS_ID AND ");
      string strCondition = string.Format(PrabordDB.CWKLNG.NOWKT(" Tourstation.TOURPOS_ID = '{0}' AND Tourstation.TOURPOS_TOURID = '{1}'"), SqlStringLiteralEscape(strTourPosID), SqlStringLiteralEscape(strTourID));
      strQuery += strCondition;

      cursor.Open(strQuery);

      if (!cursor.MoveFirst())
        return;

      dSumSoll = cursor.GetDouble(CWKLNG.NOWKT("SUM_INKASSO_SOLL"));
      dSumIst = cursor.GetDouble(CWKLNG.NOWKT("SUM_INKASSO_IST"));

      cursor.Close();
    }

    /// <summary>
    /// Returns a table of the units unloaded at the position, or null when either ID is empty.
    /// MENGE is the container count, or the pack count when the container count is 0. Example:
    /// VE_GEBINDE_ANZ 0 and VE_PACK_ANZ 5 give MENGE 5.
    /// </summary>
    public static WkDataTable GetPreisUst(string strTourPosID, string strTourID)
    {
      if (string.IsNullOrEmpty(strTourPosID))
        return null;

      if (string.IsNullOrEmpty(strTourID))
        return null;

      string strQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ENTLADEN_STATUS, VE_PREIS, VE_UST, VE_PACK_ANZ, (CASE WHEN VE_GEBINDE_ANZ=0 THEN VE_PACK_ANZ ELSE VE_GEBINDE_ANZ END) AS MENGE, VE_GEBINDE_ANZ, VE_LEERGUT_VERKAUF, VE_LEERGUT_BASIS, VE_PACK_ART, VE_GEBINDE_EINHEIT, VE_WAREN_BEZEICHNUNG FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}'"), SqlStringLiteralEscape(strTourPosID));
      using (CDbCursorSql cursor = new CDbCursorSql())
      {
        cursor.Open(strQuery);
        return cursor.ToDataTable();
      }
    }

    /// <summary>
    /// Returns VE_UST of the first row the query returns for units loaded or unloaded at the
    /// position, or -1 when there is none. No ORDER BY is given, so the row that counts as first is
    /// left to the database.
    /// </summary>
    public static double GetUstFromFirstVE(string strTourPosID)
    {
      double dUstFirstVE = -1;

      using (CDbCursorSql cursor = new CDbCursorSql())
      {
        string strQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_UST FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlStringLiteralEscape(strTourPosID), SqlStringLiteralEscape(strTourPosID));
        cursor.Open(strQuery);
        if (cursor.MoveFirst())
          dUstFirstVE = cursor.GetDouble(PrabordDB.CWKLNG.NOWKT("VE_UST"));
      }

      return dUstFirstVE;
    }

    /// <summary>
    /// Moves CBcSetup.Instance.m_strTourPosID to the next open position and returns false when
    /// there is none, leaving the current one unchanged. With GasRueckerfassen 8 or 9 and connected
    /// tank data naming a next position, it jumps there directly, without WriteSetup or geofencing.
    /// Otherwise it takes the open position (status below 4) with the lowest TOURPOS_LFNR in the
    /// current tour. With bForceNextLfNr, only positions after the current running number count.
    /// The choice is saved to Setup and geofencing is set from it.
    /// </summary>
    public static bool SetzeNaechsteFreieTourposition(bool bForceNextLfNr)
    {
      int iGasrueckerfassenRueckgabe = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0")));
      if (iGasrueckerfassenRueckgabe == 8 || iGasrueckerfassenRueckgabe == 9)
      {
        DB_CONNECTED_TANKS_DATEN dbConTankDaten = new DB_CONNECTED_TANKS_DATEN();
        dbConTankDaten = GetConnectedTankDaten(CBcSetup.Instance.m_strTourPosID, CBcSetup.Instance.m_strTourID);
        if (dbConTankDaten.bConnected)
        {
          if (!string.IsNullOrEmpty(dbConTankDaten.strNextTourPosID))
          {
            CBcSetup.Instance.m_strTourPosID = dbConTankDaten.strNextTourPosID;
            return true;
          }
        }
      }

      // -1 is used only when bForceNextLfNr is set; the running number of the current position
      // becomes the lower bound.
      int iLetzteTourLfNr = -1;
      if (bForceNextLfNr)
        iLetzteTourLfNr = GetTourPosLfNr(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);

      CDbCursorSql cursor = new CDbCursorSql();
      string strQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_STATUS < 4 AND TOURPOS_TOURID = '{0}' "), CBcSetup.Instance.m_strTourID);

      if (bForceNextLfNr)
      {
        string strWhere = string.Format(PrabordDB.CWKLNG.NOWKT(" AND TOURPOS_LFNR > {0} "), iLetzteTourLfNr);
        strQuery += strWhere;
      }
      // Ascending order makes the first row the lowest open position.
      strQuery += PrabordDB.CWKLNG.NOWKT(" ORDER BY TOURPOS_LFNR ASC");
      cursor.Open(strQuery);
      if (!cursor.MoveFirst())
      {
        cursor.Close();
        return false;
      }

      CBcSetup.Instance.m_strTourPosID = cursor.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_ID"));
      cursor.Close();
      CBcSetup.Instance.WriteSetup(string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_TOUR_POS_ID = '{0}'"), CBcSetup.Instance.m_strTourPosID));

      //#5395
      SetGeofencingFromTourPos();

      return true;
    }

    /// <summary>
    /// Sets the load or unload status of one unit to iStornoStatus, with the database's current
    /// time and the session's GPS position. The WHERE clause also requires that the unit belongs to
    /// strTourPosID on that side, so a unit linked to another position is not changed.
    /// </summary>
    public static void UpdateVEStatusStorno(string strVEID, int iStornoStatus, bool bLaden, string strTourPosID)
    {
      CDbCursorSql cursor = new CDbCursorSql();
      string strQuery, strWhere;

      double dLat = WkSessionData.Instance.m_Latitude;
      double dLong = WkSessionData.Instance.m_Longitude;

      if (bLaden)
      {
        strQuery = string.Format(PrabordDB.CWKLNG.NOWKT("UPDATE Versandeinheit SET VE_LADEN_STATUS = {0}, VE_LADEN_ZEIT = " + CWkDbConnection.DATETIME_NOW), iStornoStatus)
                      + string.Format(CWKLNG.NOWKT(", VE_LATITUDE={0}, VE_LONGITUDE={1}"), dLat.ToString().Replace(',', '.'), dLong.ToString().Replace(',', '.'));
        strWhere = string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"), SqlStringLiteralEscape(strVEID), SqlStringLiteralEscape(strTourPosID));
      }
      else
      {
        strQuery = string.Format(PrabordDB.CWKLNG.NOWKT("UPDATE Versandeinheit SET VE_ENTLADEN_STATUS = {0}, VE_ENTLADEN_ZEIT = " + CWkDbConnection.DATETIME_NOW), iStornoStatus)
                      + string.Format(CWKLNG.NOWKT(", VE_LATITUDE={0}, VE_LONGITUDE={1}"), dLat.ToString().Replace(',', '.'), dLong.ToString().Replace(',', '.'));
        strWhere = string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlStringLiteralEscape(strVEID), SqlStringLiteralEscape(strTourPosID));
      }
      strQuery += strWhere;

      cursor.SQLExecute(strQuery);
    }
  }
}
