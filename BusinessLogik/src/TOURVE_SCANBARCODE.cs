/*
 * Describes one scanned barcode and records a manually assigned item in the local database.
 * WriteToDB runs three steps in order. First WriteSA130 sends a Satzart 130 message. Then
 * WriteSA30 sends a tab-separated SA30 message with a derived unload position and flags the
 * matching VE row. Last, an UPDATE sets the VE loading status, read from the STATUS_LADEN setting
 * with 200 as default. SqlQuote escapes each value placed inside quoted SQL text.
 */
using System;
using JalreRio;
namespace BusinessLogik
{
  public class TOURVE_SCANBARCODE
  {
    public string strBarcode;
    public string strLSPosID;
    public string strProdukt;
    public int iLaden;
    public int iZuordArt;
    public int iBarcodeEbene;
    public string strVerpackungID;
    public string strTourID;
    public string strTourPosID;
    public string strVEID;
    public string strPalette;
    public static readonly int ZUORD_UNDEF = 0;
    public static readonly int ZUORD_MANUELL = 1;
    public static readonly int ZUORD_AUTO = 2;
    public static readonly int ZUORD_GESCANNT = 3;
    public TOURVE_SCANBARCODE()
    {
      // -1 in iLaden and iBarcodeEbene marks them as unset, and iZuordArt starts as ZUORD_UNDEF.
      this.iLaden = -1;
      this.iZuordArt = TOURVE_SCANBARCODE.ZUORD_UNDEF;
      this.iBarcodeEbene = -1;
    }
    public void WriteToDB(string strDummyAuNr, string strArtikelNummer, string strArtikelName, int iPackAnz, string strTDN, string strOrgAuNr)
    {
      TOURVE_SCANBARCODE.WriteSA130(strArtikelNummer, strDummyAuNr, strTDN, strOrgAuNr);
      // Drops the last three characters of the position id and appends " -2", so "4711 -1" becomes
      // "4711 -2". A null strTourPosID throws at Length.
      string strPosIDEntladen = StringUtils.Substring(this.strTourPosID, 0, this.strTourPosID.Length - 3) + " -2";
      TOURVE_SCANBARCODE.WriteSA30(strArtikelNummer, strArtikelName, strDummyAuNr, this.strTourPosID, strPosIDEntladen, iPackAnz, strTDN, strOrgAuNr);
      int iStatusLaden = WkSessionData.Instance.INI_Ablauf.GetInt("Aktionen", "STATUS_LADEN", 200);
      // Uses the unmodified strDummyAuNr, whereas WriteSA30 rewrites its own copy before running
      // its own UPDATE.
      string SqlString = string.Format("UPDATE Versandeinheit SET VE_LADEN_STATUS = {0} WHERE VE_ID='{1}'", iStatusLaden, TOURVE_SCANBARCODE.SqlQuote(strDummyAuNr));
      using (CDbCursorSql cdbCursorSql = new CDbCursorSql())
        cdbCursorSql.SQLExecute(SqlString);
    }
    private static void WriteSA130(string strArtikelNummer, string strDummyAuNr, string strTDN, string strOrgAuNr)
    {
      int iStatusLaden = WkSessionData.Instance.INI_Ablauf.GetInt("Aktionen", "STATUS_LADEN", 200);
      PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(strDummyAuNr, iStatusLaden, "", COleDateTime.Current(), 0, "", COleDateTime.Current(), 0.0, 0.0, 1.0, "", strTDN, 0, 0, 0.0, 0, 0, TOURVE_SCANBARCODE.ZUORD_MANUELL, strArtikelNummer, strOrgAuNr, "", COleDateTime.Current(), COleDateTime.Current(), 0.0, 0.0, 0.0, "", 0, "", "", "", "");
    }
    private static void WriteSA30(string strArtikelNummer, string strArtikelName, string strDummyAuNr, string strPosIDLaden, string strPosIDEntladen, int iPackAnz, string strTDN, string strOrgAuNr)
    {
      // When the number contains SEP, the text before the last SEP and the text after it are
      // joined with "/0-", so A, SEP, B becomes A/0-B. The caller's string is not changed.
      int info_Zeichen = strDummyAuNr.LastIndexOf(AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP);
      if (info_Zeichen >= 0)
      {
        string strOrgAuNr1 = StringUtils.Substring(strDummyAuNr, info_Zeichen + 1);
        strDummyAuNr = StringUtils.Substring(strDummyAuNr, 0, info_Zeichen) + "/0-" + strOrgAuNr1;
      }
      string empty = string.Empty;
      // Builds 38 tab-separated fields, {0} to {37}, with the device id first and the article
      // number and name last. The message processing below is given the same tab separator.
      string str = string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t{13}\t{14}\t{15}\t{16}\t{17}\t{18}\t{19}\t{20}\t{21}\t{22}\t{23}\t{24}\t{25}\t{26}\t{27}\t{28}\t{29}\t{30}\t{31}\t{32}\t{33}\t{34}\t{35}\t{36}\t{37}", CBcSetup.Instance.m_strBCID, strDummyAuNr, strPosIDLaden, strPosIDEntladen, "", iPackAnz, "", strArtikelName, strTDN, 0.0, "0", "0", empty, strOrgAuNr, empty, empty, "0", empty, empty, empty, empty, empty, 200, empty, empty, 0, "0", "0", "0", "0", "0", 0, empty, empty, empty, empty, strArtikelNummer, strArtikelName);
      PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten((int)NACH_TYP.SA30, str, '\t');
      // Marks the VE row as internal only when its load or unload position starts with the current
      // tour id.
      using (CDbCursorSql cdbCursorSql = new CDbCursorSql())
        cdbCursorSql.SQLExecute(string.Format("UPDATE Versandeinheit SET VE_KENNZ_INTERN = 1 WHERE VE_ID ='{0}' AND (VE_ID_TOURPOS_ENTLADEN LIKE '{1}%' OR VE_ID_TOURPOS_LADEN LIKE '{1}%')", TOURVE_SCANBARCODE.SqlQuote(strDummyAuNr), TOURVE_SCANBARCODE.SqlQuote(CBcSetup.Instance.m_strTourID)));
    }
    /// <summary>
    /// Doubles single quotes, so it's becomes it''s inside quoted SQL. Null stays null, and
    /// string.Format renders it as empty text.
    /// </summary>
    private static string SqlQuote(string value)
    {
      if (value == null)
        return null;
      return value.Replace("'", "''");
    }
  }
}
