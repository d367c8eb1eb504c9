using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
#if CONFIG_Dalmedor
#endif
using WkBase;
using JalreRio;

namespace BusinessLogik
{
    // Klasse enthält Code mit Zugriff auf Prabord.BusinessLogik und die Datenbank.
    public partial class TourenUtils
    {
        // Hochkommas für SQL-Textliterale verdoppeln
        private static string EscapeSqlText(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        // Trailerdaten der Tour im Tourkopf speichern
        public static void SetTourTrailerDaten(string strTourID, string strTourTrailer)
        {
            if (string.IsNullOrEmpty(strTourID))
                return;

            string strKennzeichen = "";
            int iLadegewicht = 0;
            int iLeergewicht = 0;
            int iGesamtgewicht = 0;

            TRAILER_DATEN TrailerDaten = new TRAILER_DATEN();
            if (GetTrailerDaten(strTourTrailer, TrailerDaten))
            {
                strKennzeichen = TrailerDaten.strKennzeichen;
                iLadegewicht = TrailerDaten.iLadegewicht;
                iLeergewicht = TrailerDaten.iLeergewicht;
                iGesamtgewicht = TrailerDaten.iGesamtgewicht;
            }

            string strSQL = string.Format("UPDATE Tourkopf SET TOUR_TRAILER_KENNZEICHEN = '{0}', TOUR_TRAILER_LADEGEWICHT = {1}, TOUR_TRAILER_LEERGEWICHT = {2}, TOUR_TRAILER_GESAMTGEWICHT = {3} WHERE TOUR_ID = '{4}'",
                EscapeSqlText(strKennzeichen), iLadegewicht, iLeergewicht, iGesamtgewicht, EscapeSqlText(strTourID));

            using (CDbCursorSql DbCursor = new CDbCursorSql())
            {
                TR.Begin();
                DbCursor.SQLExecute(strSQL);
                TR.End();
            }
        }

        // FAZ- und/oder Trailerdaten im Tourkopf löschen (0 = FAZ, 1 = Trailer, 2 = beide)
        public static void DeleteTourFazTrailer(string strTourID, int iDeleteKontext)
        {
            if (string.IsNullOrEmpty(strTourID))
                return;

            CDbCursorSql DbCursor = new CDbCursorSql();

            string strSQL = "UPDATE Tourkopf SET";
            if (iDeleteKontext == 0 || iDeleteKontext == 2)
            {
                strSQL += " TOUR_FAZ_NUMMER = '', TOUR_FAZ_KENNZEICHEN = '', TOUR_FAZ_LADEGEWICHT = 0, TOUR_FAZ_LEERGEWICHT = 0, TOUR_FAZ_GESAMTGEWICHT = 0";
            }
            if (iDeleteKontext == 1 || iDeleteKontext == 2)
            {
                if (iDeleteKontext == 2)
                    strSQL += ", ";
                strSQL += " TOUR_TRAILER_NUMMER = '', TOUR_TRAILER_KENNZEICHEN = '', TOUR_TRAILER_LADEGEWICHT = 0, TOUR_TRAILER_LEERGEWICHT = 0, TOUR_TRAILER_GESAMTGEWICHT = 0";
            }
            strSQL += string.Format(" WHERE TOUR_ID = '{0}'", EscapeSqlText(strTourID));

            TR.Begin();
            DbCursor.SQLExecute(strSQL);
            TR.End();
        }

        // Status aller offenen VEs auf bestimmten Status setzen
        public static void StatusSetzenAlleOffenen_Laden(int m_iStatusLaden, string strStatusKommentar)
        {
            CDbCursorSql DbCursor = new CDbCursorSql();

            string strSQL = "SELECT VE_ID, VE_LADEN_STATUS FROM Versandeinheit ";
            strSQL += string.Format(" WHERE (VE_ID_TOURPOS_LADEN = '{0}') ", EscapeSqlText(CBcSetup.Instance.m_strTourPosID));
            DbCursor.Open(strSQL);
            if (!DbCursor.MoveFirst())
                return; // keine VEs angelegt

            do
            {
                if (DbCursor.GetInt("VE_LADEN_STATUS") != m_iStatusLaden)
                {
                    string strVE_ID = DbCursor.GetString("VE_ID");

                    int iMgf = TOURVE_SCANBARCODE.ZUORD_MANUELL;
                    TourenUtils.UpdateVEStatus(strVE_ID, m_iStatusLaden, true, iMgf, strStatusKommentar, false);
                }
            } while (DbCursor.MoveNext());
        }

        // Status aller offenen VEs auf bestimmten Status setzen

        public static void StatusSetzenAlleOffenen_Entladen(int m_iStatusEntl, string strStatusKommentar)
        {
            CDbCursorSql DbCursor = new CDbCursorSql();

            string strSQL = "SELECT VE_ID, VE_ENTLADEN_STATUS FROM Versandeinheit ";
            strSQL += string.Format(" WHERE (VE_ID_TOURPOS_ENTLADEN = '{0}') ", EscapeSqlText(CBcSetup.Instance.m_strTourPosID));
            DbCursor.Open(strSQL);
            if (!DbCursor.MoveFirst())
                return; // keine VEs angelegt

            do
            {
                if (DbCursor.GetInt("VE_ENTLADEN_STATUS") != m_iStatusEntl)
                {
                    UpdateVEStatus(DbCursor.GetString("VE_ID"), m_iStatusEntl, false, 2, strStatusKommentar, false);
                }
            } while (DbCursor.MoveNext());
        }

        // Prüfen, ob an der Tourposition VEs mit Status "Fahrzeug abgestellt" existieren
        public static bool StatusAbgestelltExists(string strTourPosID)
        {
            using (CDbCursorSql DbCursor = new CDbCursorSql())
            {
                string strSQL = string.Format("SELECT VE_ID FROM Versandeinheit WHERE (VE_ID_TOURPOS_ENTLADEN = '{0}' AND VE_ENTLADEN_STATUS = {1}) ",
                    EscapeSqlText(strTourPosID), TourStatus.eWAREGELADEN_FAHRZEUG_ABGESTELLT);
                DbCursor.Open(strSQL);
                if (DbCursor.MoveFirst())
                    return true;
                return false;
            }
        }

        // Satzarten für Lademittelbewegungen der aktuellen Tourposition schreiben
        public static void WriteSatzartenLMB()
        {
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart911(Nachrichtenverarbeitung.PRABORD_STATUS_BLOCK_START);

            List<VE_LMB_DATA> aLmbDaten = new List<VE_LMB_DATA>();
            string strSQL;
            string strWhere;
            int iSatzNr;

            string strFirma = WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX");
            bool bFirmaZiellager = strFirma == "LANRIRIO" || strFirma == "SYVEVEL" || strFirma == "DALMEDOR" || strFirma == "CALMEVIA";

            if (bFirmaZiellager
                && WkSessionData.Instance.INI_Ablauf.GetInt("Tour-/Tourpositionsmerkmale", "EntladevorgangKurz", 0) == 1
                && IstZielLager(CBcSetup.Instance.m_strTourPosID))
            {
                strSQL = "SELECT LM_ID FROM Lademittel";
                using (CDbCursorSql DbCursor = new CDbCursorSql())
                {
                    DbCursor.Open(strSQL);
                    if (!DbCursor.MoveFirst())
                    {
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart911(Nachrichtenverarbeitung.PRABORD_STATUS_BLOCK_ENDE);
                        return;
                    }

                    int iLMID;
                    int iDifferenz;
                    int iTmpoolNr = 0;
                    do
                    {
                        iLMID = DbCursor.GetInt("LM_ID");
                        int iBestand, iGegenbestand;
                        GetLademittelBestandZiellager(iLMID, out iBestand, out iGegenbestand);
                        iDifferenz = iBestand - iGegenbestand;
                        if (iDifferenz != 0)
                        {
                            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart125(CBcSetup.Instance.m_strTourPosID, iLMID, 0, iDifferenz, iTmpoolNr);
                        }
                    } while (DbCursor.MoveNext());
                }
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart911(Nachrichtenverarbeitung.PRABORD_STATUS_BLOCK_ENDE);
                return;
            }

            strSQL = "SELECT LMB_LM_ID, LMB_ANZ_GELADEN, LMB_ANZ_ENTLADEN, LMB_TMPOOL_NR, ";
            strSQL += "LMB_ANZ_GELADEN_IST, LMB_ANZ_ENTLADEN_IST ";
            strSQL += "FROM Lademittelbewegungen ";
            strWhere = string.Format("WHERE LMB_TOURPOS_ID = '{0}'", EscapeSqlText(CBcSetup.Instance.m_strTourPosID));
            strSQL += strWhere;
            strWhere = " AND (SELECT LM_KONTOFUEHRUNG FROM Lademittel WHERE LM_ID=LMB_LM_ID)<>'N'";
            strSQL += strWhere;

            using (CDbCursorSql DbCursor = new CDbCursorSql())
            {
                DbCursor.Open(strSQL);
                if (!DbCursor.MoveFirst())
                {
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart911(Nachrichtenverarbeitung.PRABORD_STATUS_BLOCK_ENDE);
                    return;
                }

                aLmbDaten.Clear();
                do
                {
                    int iLMID = DbCursor.GetInt("LMB_LM_ID");
                    int iAnzGeladen = DbCursor.GetInt("LMB_ANZ_GELADEN");
                    int iAnzEntladen = DbCursor.GetInt("LMB_ANZ_ENTLADEN");
                    int iAnzGeladenIst = DbCursor.GetInt("LMB_ANZ_GELADEN_IST");
                    int iAnzEntladenIst = DbCursor.GetInt("LMB_ANZ_ENTLADEN_IST");
                    int iTmpoolNr = DbCursor.GetInt("LMB_TMPOOL_NR");

                    VE_LMB_DATA LmbDaten = new VE_LMB_DATA();
                    LmbDaten.iLMID = iLMID;
                    LmbDaten.iLaden = iAnzGeladen - iAnzGeladenIst;
                    LmbDaten.iEntladen = iAnzEntladen - iAnzEntladenIst;
                    if (LmbDaten.iLaden < 0)
                    {
                        LmbDaten.iEntladen -= LmbDaten.iLaden;
                        LmbDaten.iLaden = 0;
                    }
                    if (LmbDaten.iEntladen < 0)
                    {
                        LmbDaten.iLaden -= LmbDaten.iEntladen;
                        LmbDaten.iEntladen = 0;
                    }
                    LmbDaten.iTmpool_nr = iTmpoolNr;
                    aLmbDaten.Add(LmbDaten);
                } while (DbCursor.MoveNext());
            }

            iSatzNr = 950;
            for (int i = 0; i < aLmbDaten.Count; i++)
            {
                VE_LMB_DATA LmbDaten = aLmbDaten[i];
                if (LmbDaten == null)
                    continue;
                if (LmbDaten.iLaden == 0 && LmbDaten.iEntladen == 0)
                    continue;

                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart125(CBcSetup.Instance.m_strTourPosID, LmbDaten.iLMID, LmbDaten.iLaden, LmbDaten.iEntladen, LmbDaten.iTmpool_nr);

                strSQL = string.Format("UPDATE Lademittelbewegungen SET LMB_ANZ_GELADEN_IST={0}+COALESCE(LMB_ANZ_GELADEN_IST,0), LMB_ANZ_ENTLADEN_IST={1}+COALESCE(LMB_ANZ_ENTLADEN_IST,0) WHERE LMB_LM_ID={2} AND LMB_TOURPOS_ID='{3}'",
                    LmbDaten.iLaden, LmbDaten.iEntladen, LmbDaten.iLMID, EscapeSqlText(CBcSetup.Instance.m_strTourPosID));
                using (CDbCursorSql DbCursorUpdate = new CDbCursorSql())
                {
                    DbCursorUpdate.SQLExecute(strSQL);
                }

                if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "OBTANO")
                {
                    string strOrderID = GetFirstOrderID(CBcSetup.Instance.m_strTourPosID, false);
                    if (strOrderID.StartsWith("A"))
                    {
                        strOrderID = strOrderID.Remove(0, 1);
                        strOrderID = "P" + strOrderID;
                    }
                    else if (strOrderID.StartsWith("V"))
                    {
                        strOrderID = "P" + strOrderID;
                    }

                    string strID = strOrderID + "|" + (iSatzNr--).ToString();
                    int iStatus = WkSessionData.Instance.INI_Ablauf.GetInt("Aktionen", "STATUS_LADEN", 200);
                    int iMenge = LmbDaten.iLaden;
                    int iAnzahl = 1;
                    string strArtikel = LmbDaten.iLMID.ToString();
                    string strText = "";

                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(strID, iStatus, "", COleDateTime.Current(), 0, "", COleDateTime.Current(), 0d, 0d, (double)iMenge, "", "", 0, 0, 0d, 0, 0, iAnzahl, strArtikel, strText, "", COleDateTime.Current(), COleDateTime.Current(), 0d, 0d, 0d, "", 0, "", "", "", "");
                }
            }

            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart911(Nachrichtenverarbeitung.PRABORD_STATUS_BLOCK_ENDE);
        }

        // Leergutbewegungen der Tourposition in die Datenbank schreiben
        public static void VerarbeiteLeergutTourpos(CBewegungsdatenContainer<CLeergutBewegungsdatenItem> LeergutBewegungsdatenContainer)
        {
            if (LeergutBewegungsdatenContainer == null || LeergutBewegungsdatenContainer.Count == 0)
                return;

            int iSatzNr = 999;
            bool bErster = true;
            IEnumerator Enumerator = LeergutBewegungsdatenContainer.GetEnumeratorSorted();
            while (Enumerator.MoveNext())
            {
                CLeergutBewegungsdatenItem Item = (CLeergutBewegungsdatenItem)Enumerator.Current;
                if (Item.iPackAnz > 0)
                {
                    double dEinheiten = Item.Einheiten;
                    // Empties go to the office as returns (Kommissionierung = 1), as when a stop is cancelled.
                    Item.WriteSA132("", Item.strAuKopfNr, dEinheiten, 1);
                    Item.WriteToDB(bErster, iSatzNr--, dEinheiten);
                    bErster = false;
                }
            }
        }

        // Dienstleistungsbewegungen der Tourposition in die Datenbank schreiben
        public static void VerarbeiteDienstleistungTourpos(CBewegungsdatenContainer<CDienstleistungBewegungsdatenItem> DienstleistungBewegungsdatenContainer)
        {
            if (DienstleistungBewegungsdatenContainer == null || DienstleistungBewegungsdatenContainer.Count == 0)
                return;

            int iSatzNr = 999;
            bool bErster = true;
            IEnumerator Enumerator = DienstleistungBewegungsdatenContainer.GetEnumeratorSorted();
            while (Enumerator.MoveNext())
            {
                CDienstleistungBewegungsdatenItem Item = (CDienstleistungBewegungsdatenItem)Enumerator.Current;
                if (Item.iPackAnz > 0)
                {
                    double dEinheiten = Item.Einheiten;
                    Item.WriteSA132("", Item.strAuKopfNr, dEinheiten, 0);
                    Item.WriteToDB(bErster, iSatzNr--, dEinheiten);
                    bErster = false;
                }
            }
        }

        // Warentypen (Normalware, vorgeladen, Wertsendung) der VEs einer Tourposition ermitteln
        public static void GetVEWarenTypen(string strTourPosID, bool bLaden, TourenUtils.VE_WAREN_TYPEN aWarentypen)
        {
            aWarentypen.bNormalWare = true;
            aWarentypen.bVorgeladen = false;
            aWarentypen.bWertsendung = false;

            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") != "RENVIVO")
                return;

            string strSQL;
            if (bLaden)
                strSQL = string.Format("SELECT VE_STATUS_VORGELADEN, VE_KENNZEICHEN3 FROM Versandeinheit WHERE (VE_ID_TOURPOS_LADEN = '{0}') ", EscapeSqlText(strTourPosID));
            else
                strSQL = string.Format("SELECT VE_STATUS_VORGELADEN, VE_KENNZEICHEN3 FROM Versandeinheit WHERE (VE_ID_TOURPOS_ENTLADEN = '{0}') ", EscapeSqlText(strTourPosID));

            using (CDbCursorSql DbCursor = new CDbCursorSql())
            {
                DbCursor.Open(strSQL);
                if (!DbCursor.MoveFirst())
                    return;

                aWarentypen.bNormalWare = false;
                do
                {
                    int iVorgeladen = DbCursor.GetInt("VE_STATUS_VORGELADEN");
                    int iKennzeichen3 = DbCursor.GetInt("VE_KENNZEICHEN3");
                    if (iVorgeladen != 0)
                        aWarentypen.bVorgeladen = true;
                    if (iKennzeichen3 == 1)
                        aWarentypen.bWertsendung = true;
                    if (iVorgeladen == 0 && iKennzeichen3 == 0)
                        aWarentypen.bNormalWare = true;
                } while (DbCursor.MoveNext());
            }
        }
    }
}
