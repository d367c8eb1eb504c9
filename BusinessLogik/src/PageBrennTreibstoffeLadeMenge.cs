/*
 * Edits per-article fuel quantities for the current tour as start stock (m_iKontext 0) or end
 * stock (1), and writes them to ABArtikel once every visible row is confirmed. All state lives in
 * one List<LADE_MENGEN>. It is filled from ABArtikel and from shipping units loaded on the tour
 * only when it arrives empty. RefreshDialog hands the same list to a newly built page, so edits
 * survive each rebuild. Conversion, delete, add and checkbox handlers change the list and then
 * rebuild. UebertrageEingabe copies edit-box text back into the list before each rebuild or save.
 * OK updates ABArtikel, in context 1 also sends a record 112 per article, and reports through the
 * handler set by DoModalNotBlocking.
 */
using System;
using System.Collections.Generic;
using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// One row of the quantity list; the constructor's defaults are visible, unconfirmed, quantity
    /// 0 and unit "L".
    /// </summary>
    public class LADE_MENGEN
    {
        /// <summary>
        /// True for rows loaded from ABArtikel, false for rows added through
        /// NeuenArtikelHinzufuegen; it decides whether delete removes the row or only hides it.
        /// </summary>
        public bool bVorgabeZentrale;
        public string strArtikelNr;
        public string strArtikelName;
        public double dLadeMenge;
        public string strEinheit;
        public string strBemAnfangsBestand;     // Artikel-Umwandlung solle an dieser Stelle Bemerkungen machen
        public string strBemEndBestand;         // Artikel-Umwandlung solle an dieser Stelle Bemerkungen machen
        public COleDateTime odtZeitpunktAnfangsbestand;
        public COleDateTime odtZeitpunktEndbestand;
        /// <summary>
        /// Every visible row needs this true before CheckDaten lets OK proceed.
        /// </summary>
        public bool bBestaetigt;
        /// <summary>
        /// False hides a row from the page while keeping it in the list, so UpdateABArtikel can
        /// still write its quantity for central rows.
        /// </summary>
        public bool bVisible;

        public LADE_MENGEN()
        {
            bVorgabeZentrale = true;
            strArtikelNr = "";
            strArtikelName = "";
            dLadeMenge = 0;
            strEinheit = "L";
            strBemAnfangsBestand = "";
            strBemEndBestand = "";
            odtZeitpunktAnfangsbestand = new COleDateTime();
            odtZeitpunktEndbestand = new COleDateTime();
            bBestaetigt = false;
            bVisible = true;
        }
    }

    public class BrennTreibstoffeLademenge : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// 0 selects the start-stock columns and timestamps; the other branches handle the end
        /// stock, and only 1 triggers the report to the central system.
        /// </summary>
        private int m_iKontext;

        private WkElementProperties m_eleIcon;

        private WkElementProperties m_eleText;
        private WkElementProperties m_eleText2;
        private WkElementProperties m_eleText3;

        private WkElementProperties m_eleEditNum;

        private WkElementProperties m_PropsCB;
        /// <summary>
        /// Shared with every page that RefreshDialog creates; it is the only place user input
        /// survives a rebuild.
        /// </summary>
        private List<LADE_MENGEN> m_aListLadeMengen;
        private IWkModalDlgEventHandler m_ModalEvent;

        public static BrennTreibstoffeLademenge ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iKontext)
        {
            // An empty list makes GenerateListLadeMengen load the rows from the database.
            var page = new BrennTreibstoffeLademenge(grafikAdapter, parent, iKontext, new List<LADE_MENGEN>());
            return page;
        }

        public BrennTreibstoffeLademenge(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iKontext, List<LADE_MENGEN> aListLadeMengen)
            : base(718, grafikAdapter, parent, true)
        {
            m_iKontext = iKontext;
            m_aListLadeMengen = aListLadeMengen;
            // The list must be filled before InitializePage, which creates one row of elements per
            // visible entry.
            InitializeData();
            InitializePage();
        }

        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        private static string SqlText(string strWert)
        {
            // Doubles single quotes for SQL literals, e.g. O'Neil becomes O''Neil; null stays
            // null.
            return strWert == null ? null : strWert.Replace("'", "''");
        }

        private void InitializeData()
        {
            // Icon edge length is the small preferred size on XForm and the medium one elsewhere.
            int iWithHeader = WkEnvironment.Instance.IsXForm ? WkEnvironment.Instance.PreferredIconSizeSmall : WkEnvironment.Instance.PreferredIconSizeMedium;
            m_eleIcon = WkElementProperties.CreatePx(iWithHeader, iWithHeader);

            m_eleText = WkElementProperties.CreateSize(0.6);
            m_eleText.SetTextSize(WkEnvironment.Instance.PreferredTextSize);
            m_eleText.Margin = new Offset(0, 4);

            m_eleText2 = WkElementProperties.CreateSize(0.1);
            m_eleText2.SetTextSize(WkEnvironment.Instance.PreferredTextSize);

            m_eleText3 = WkElementProperties.CreateSize(0.6);
            m_eleText3.SetTextSize(WkEnvironment.Instance.PreferredTextSizeLarge);
            m_eleText3.SetFontStyle(CWKLNG.NOWKT("Bold"));

            // Quantity boxes ask the graphics adapter for a numeric keyboard type.
            m_eleEditNum = TextInputProps(0.15);
            m_eleEditNum.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
            m_eleEditNum.SetTextSize(WkEnvironment.Instance.PreferredTextSize);

            // Checkbox is 95 percent of the preferred icon size, truncated to whole pixels; e.g.
            // 48 gives 45.
            m_PropsCB = WkElementProperties.CreateSizePx((int)(WkEnvironment.Instance.PreferredIconSize * 0.95), (int)(WkEnvironment.Instance.PreferredIconSize * 0.95));

            GenerateListLadeMengen();
        }

        /// <summary>
        /// One row per visible article: name IDC_TXT_ (conversion), quantity IDC_EDIT_, unit,
        /// confirmation box IDC_CB_ and delete icon IDC_DEL_ARTIKEL_, each followed by the article
        /// number that the handlers read back.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel("");
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            AddMenueBarItem(PrabordIcons.IDI_ADD, VISIBLE, string.Empty, new EventHandler(OnArtikelAuswaehlen));
            AddMenueBarSpace(0.2, 0.1);
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();

            foreach (LADE_MENGEN den in m_aListLadeMengen)
            {
                // Hidden rows get no elements, which is why UebertrageEingabe checks ExistsElement
                // before reading an edit box.
                if (!den.bVisible)
                    continue;
                AddLabel(AutoID, BelowPreviousElement, m_eleText3, den.strArtikelNr, NullWkEventHandler);
                AddLabel(CWKLNG.NOWKT("IDC_TXT_") + den.strArtikelNr, BelowPreviousElement, m_eleText, den.strArtikelName, new WkEventHandler(OnClickArtikelName));
                // F0 shows the quantity without decimals, e.g. 12.6 appears as "13".
                AddEditBox(CWKLNG.NOWKT("IDC_EDIT_") + den.strArtikelNr, BelowPreviousElement, m_eleEditNum, den.dLadeMenge.ToString(CWKLNG.NOWKT("F0")), new WkEventHandler(OnEditFeldVerlassen));
                AddLabel(AutoID, LocateRightOfPreviousElement, m_eleText2, den.strEinheit, NullWkEventHandler);
                AddCheckBox(CWKLNG.NOWKT("IDC_CB_") + den.strArtikelNr, LocateRightOfPreviousElement, m_PropsCB, string.Empty, new WkEventHandler(OnClickCB));
                ((IWkHasChecked)GetElement(CWKLNG.NOWKT("IDC_CB_") + den.strArtikelNr)).Checked = den.bBestaetigt;
                AddDrawable(CWKLNG.NOWKT("IDC_DEL_ARTIKEL_") + den.strArtikelNr, LocateRightOfPreviousElement, m_eleIcon, PrabordIcons.IDI_DELETE, new WkEventHandler(OnArtikelLoeschen));
                AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            }

            ResumePageLayout(RootElement);
        }

        private void OnEditFeldVerlassen(Object sender, EventArgs args)
        {
            // Copies all edit boxes into the list each time any one of them is left, not just the
            // sender's.
            UebertrageEingabe();
        }

        private void UebertrageEingabe()
        {
            // Alle Eingaben rausholen
            foreach (LADE_MENGEN den in m_aListLadeMengen)
            {
                if (den.bVisible)
                {
                    string strEinlagerID = CWKLNG.NOWKT("IDC_EDIT_") + den.strArtikelNr;

                    // Rows created since the last build, e.g. by NeuenArtikelHinzufuegen, have no
                    // edit box yet and keep their list value.
                    if (ExistsElement(strEinlagerID))
                    {
                        string strEditFeld = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_EDIT_") + den.strArtikelNr)).Text;

                        den.dLadeMenge = WkUtil.ToDouble(strEditFeld);
                    }
                }
            }
        }

        public override void RefreshDialog()
        {
            // Captures typed quantities first, because the new page is built only from the list.
            UebertrageEingabe();

        // ohne den folgenden Dialog-Aufruf gibt es bei Android probleme
            var dlg = new BrennTreibstoffeLademenge(((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, m_iKontext, m_aListLadeMengen);
            // Without this copy the new page would have no handler and would show an error on OK
            // or cancel.
            dlg.m_ModalEvent = m_ModalEvent;

            // The old page disposes itself after building its replacement on the same parent.
            Dispose();
        }

        private void GenerateListLadeMengen()
        {
            // A list passed in by RefreshDialog is already populated; reloading would duplicate
            // rows and discard edits.
            if (m_aListLadeMengen.Count > 0)
            {
                return;
            }

            string strSQL;

            // Eine neue Referenz erzeugen. Es darf nicht die Referenz der Stammdaten übernommen werden.

            // Zuerst den Bestand vorbelegen
            var DBCur = new CDbCursorSql();
            // Bestand 0 / Vorgabe Zentrale
            strSQL = string.Format(CWKLNG.NOWKT("SELECT * FROM ABArtikel WHERE AB_ARTIKEL_TOURID = '{0}' ORDER BY AB_ARTIKEL_NR"), SqlText(CBcSetup.Instance.m_strTourID));

            DBCur.Open(strSQL);

            // No ABArtikel rows for the tour means the list starts only with the shipping-unit
            // articles below.
            if (DBCur.MoveFirst())
            {
                do
                {
                    LADE_MENGEN den = new LADE_MENGEN();
                    den.bVorgabeZentrale = true;
                    den.bVisible = true;
                    den.bBestaetigt = false;
                    den.strArtikelNr = DBCur.GetString(CWKLNG.NOWKT("AB_ARTIKEL_NR"));

                    // Start stock takes the stored ABArtikel stock; other contexts compute the
                    // current stock from stock plus loaded minus unloaded.
                    if (m_iKontext == 0)
                    {
                        den.dLadeMenge = DBCur.GetDouble(CWKLNG.NOWKT("AB_ARTIKEL_BESTAND"));
                    }
                    else
                    {
                        den.dLadeMenge = GetBestandAktuell(CBcSetup.Instance.m_strTourID, den.strArtikelNr);
                    }

                    den.strEinheit = TourenUtils.GetArtikelEinheit(den.strArtikelNr);

                    // Falls back to litres when the article has no unit.
                    if (string.IsNullOrEmpty(den.strEinheit))
                    {
                        den.strEinheit = "L";
                    }

                    den.strBemAnfangsBestand = "";
                    den.strBemEndBestand = "";
                    den.odtZeitpunktAnfangsbestand = new COleDateTime();
                    den.odtZeitpunktEndbestand = new COleDateTime();

                    // Only the timestamp of the phase being edited is set to now; the other stays
                    // a default COleDateTime.
                    if (m_iKontext == 0)
                    {
                        den.odtZeitpunktAnfangsbestand = COleDateTime.Current();
                    }
                    else
                    {
                        den.odtZeitpunktEndbestand = COleDateTime.Current();
                    }

                    ARTIKEL_DATA artikelDatenZ = new ARTIKEL_DATA();
                    artikelDatenZ = ARTIKEL_DATA.GetArtikelDaten(den.strArtikelNr);
                    den.strArtikelName = StammdatenUebersetzung(100, den.strArtikelNr, artikelDatenZ.strArtikelName1);

                    m_aListLadeMengen.Add(den);
                }
                while (DBCur.MoveNext());
            }

            // Jetzt müssen noch die Produkte hinzugefügt werden, die von der Zentrale nicht kamen.
            strSQL = CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR, VE_ARTIKEL_NAME_1 FROM Versandeinheit WHERE ");
            // Matches units whose loading position starts with the tour ID and a slash, e.g. tour
            // T1 matches T1/3, and that are not unloaded yet or carry flag '6'.
            strSQL += string.Format(" VE_ID_TOURPOS_LADEN LIKE '{0}/%' AND (VE_ID_TOURPOS_ENTLADEN = '' OR VE_KENNZEICHEN3 = '6') ", SqlText(CBcSetup.Instance.m_strTourID));
            // Grouping yields one row per article number, however many units carry it.
            strSQL += CWKLNG.NOWKT("GROUP BY VE_ARTIKEL_NR ORDER BY VE_ARTIKEL_NR");

            // Welche Artikel kommen in Frage? 
            // a) alle Artikel, die mit der Tour geladen wurden VElertu und noch nicht entladen wurden. InTourPos ist der richtige Indikator
            // b) alle Artikel, die ohne Tour auf das Fahrzeug geladen wurden. Das sind Artikel, die z.B. auf die Bar geladen wurden.

            using (CDbCursorSql DBCur2 = new CDbCursorSql())
            {
                DBCur2.Open(strSQL);

                if (DBCur2.MoveFirst())
                {
                    do
                    {
                        string strArtikelNr = DBCur2.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR"));

                        // Skips units without an article number and articles already present from
                        // ABArtikel.
                        if (!string.IsNullOrEmpty(strArtikelNr) && GetDatenIndex(strArtikelNr) == -1)
                        {
                            string strArtikelName = DBCur2.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_1"));
                            strArtikelName = StammdatenUebersetzung(100, strArtikelNr, strArtikelName);

                            double dMenge = 0;

                            // Added articles start at 0 except in context 1, where the current
                            // stock is computed.
                            if (m_iKontext == 1)
                            {
                                dMenge = GetBestandAktuell(CBcSetup.Instance.m_strTourID, strArtikelNr);
                            }

                            // Adds the article as a non-central row, which also sends a record 12
                            // for it.
                            NeuenArtikelHinzufuegen(strArtikelNr, strArtikelName, dMenge, "");
                        }
                    }
                    while (DBCur2.MoveNext());
                }
            }
        }

        private void OnClickArtikelName(Object sender, EventArgs args)
        {
            // The label's ID is IDC_TXT_ plus the article number; stripping the prefix yields the
            // number.
            string strID = ((IWkGrafikElement)sender).Name.Replace("IDC_TXT_", "");
            int iIndex = GetDatenIndex(strID);

            if (iIndex == -1)
            {
                return;
            }

            // Only these five article numbers may be converted; any other shows an error box and
            // stops.
            if (strID != CWKLNG.NOWKT("130") &&
                strID != CWKLNG.NOWKT("160") &&
                strID != CWKLNG.NOWKT("470") &&
                strID != CWKLNG.NOWKT("210") &&
                strID != CWKLNG.NOWKT("220")
                )
            {
                ShowMessageBoxFehler(CWKLNG.WKT_(21904), CWKLNG.WKT_(97324), CWKLNG.WKT_(22799));
                return;

            }

            String strArticle = m_aListLadeMengen[iIndex].strArtikelNr + " | " + m_aListLadeMengen[iIndex].strArtikelName + ", " + m_aListLadeMengen[iIndex].dLadeMenge.ToString(CWKLNG.NOWKT("F0")) + CWKLNG.BL + m_aListLadeMengen[iIndex].strEinheit;
            string sMessage = CWKLNG.WKT_(96465) + CWKLNG.CRLF + CWKLNG.CRLF + strArticle;

            ShowQuestion(sMessage
                       , (s, r) => // yes
                       {
                           // Opens the conversion page for the tapped article; the rest of the
                           // transfer happens in its callback.
                           CProduktUmwandeln.ShowDialog(m_GrafikAdapter, this, m_aListLadeMengen[iIndex].strArtikelNr)
                               .DoModalNotBlocking((s1, r1) =>
                                                   {
                                                       // Cancel closes the conversion page and leaves the
                                                       // list untouched.
                                                       if (r1.Status == WkModalDlgResult.CANCEL)
                                                       {
                                                           s1.ReturnToParent(false);
                                                           return;
                                                       }

                                                       var dlg = (CProduktUmwandeln)s1;

                                                       if (r1.Status == WkModalDlgResult.OK)
                                                       {
                                                           String strNeuerArtikelNr = dlg.m_strUmwgewandelteArtikelNr;

                                                           ARTIKEL_DATA artikelDatenZ = new ARTIKEL_DATA();
                                                           artikelDatenZ = ARTIKEL_DATA.GetArtikelDaten(strNeuerArtikelNr);
                                                           String strArtikelName = StammdatenUebersetzung(100, strNeuerArtikelNr, artikelDatenZ.strArtikelName1);

                                                           // GetDatenIndex returns the first match, so this
                                                           // normally equals iIndex.
                                                           int iIndexAlt = GetDatenIndex(m_aListLadeMengen[iIndex].strArtikelNr);

                                                           double dMengeAlt = 0;

                                                           if (iIndexAlt != -1)
                                                           {
                                                               // The old quantity moves entirely to the new
                                                               // article; hiding rather than removing keeps the row
                                                               // so its zero is still written.
                                                               dMengeAlt = m_aListLadeMengen[iIndexAlt].dLadeMenge;

                                                               // alten Eintrag löschen
                                                               m_aListLadeMengen[iIndexAlt].dLadeMenge = 0;
                                                               m_aListLadeMengen[iIndexAlt].bVisible = false; // Den kompletten Eintrag wegmachen.
                                                               												// Nicht löschen, da in der Tour zu diesem Artikel angeblich noch ein Satz 112 von der Zentrale aus vorhanden sein muss.
                                                           }

                                                           int iIndexNeu = GetDatenIndex(strNeuerArtikelNr);

                                                           if (iIndexNeu != -1)
                                                           {
                                                               // Adds to an existing row, e.g. old 500 and new 200
                                                               // give 700.
                                                               m_aListLadeMengen[iIndexNeu].dLadeMenge += dMengeAlt;

                                                               string strEinlagerID = CWKLNG.NOWKT("IDC_EDIT_") + m_aListLadeMengen[iIndexNeu].strArtikelNr;

                                                               // The edit box must show the new sum, otherwise
                                                               // UebertrageEingabe in RefreshDialog would copy the
                                                               // old text back over it.
                                                               if (ExistsElement(strEinlagerID))
                                                               {
                                                                   ((IWkHasText)GetElement(strEinlagerID)).Text = m_aListLadeMengen[iIndexNeu].dLadeMenge.ToString(CWKLNG.NOWKT("F0"));
                                                               }

                                                               // The new row's remark for the current phase names
                                                               // the old article number.
                                                               if (m_iKontext == 0)
                                                               {
                                                                   m_aListLadeMengen[iIndexNeu].strBemAnfangsBestand = string.Format(CWKLNG.WKT_(97197), m_aListLadeMengen[iIndex].strArtikelNr);
                                                               }
                                                               else
                                                               {
                                                                   m_aListLadeMengen[iIndexNeu].strBemEndBestand = string.Format(CWKLNG.WKT_(97197), m_aListLadeMengen[iIndex].strArtikelNr);
                                                               }
                                                           }
                                                           else
                                                           {
                                                               // An article not yet in the list is appended with
                                                               // the moved quantity; appending keeps iIndex and
                                                               // iIndexAlt valid.
                                                               string strBemerkung = string.Format(CWKLNG.WKT_(97197), m_aListLadeMengen[iIndex].strArtikelNr);
                                                               
                                                               NeuenArtikelHinzufuegen(strNeuerArtikelNr, strArtikelName, dMengeAlt, strBemerkung);
                                                           }

                                                           // The old row's remark names the new article number,
                                                           // in the column of the current phase.
                                                           if (m_iKontext == 0)
                                                           {
														       // Artikelnummer des neuen Produkts in BEMERKUNG_ANFANG schreiben
                                                               m_aListLadeMengen[iIndexAlt].strBemAnfangsBestand = string.Format(CWKLNG.WKT_(97198), strNeuerArtikelNr);
                                                           }
                                                           else
                                                           {
														       // Artikelnummer des neuen Produkts in BEMERKUNG_ENDE schreiben
                                                               m_aListLadeMengen[iIndexAlt].strBemEndBestand = string.Format(CWKLNG.WKT_(97198), strNeuerArtikelNr);
                                                           }

                                                           // Rebuilds the page so the hidden old row disappears
                                                           // and the new row appears.
                                                           RefreshDialog();
                                                       }
                                                   });
                       }
                       , (s1, r2) => // no
                       {
                       }
                       );
        }

        private void OnArtikelLoeschen(Object sender, EventArgs args)
        {
            string strID = ((IWkGrafikElement)sender).Name.Replace(CWKLNG.NOWKT("IDC_DEL_ARTIKEL_"), "");
            int iIndex = GetDatenIndex(strID);

            if (iIndex == -1)
            {
                return;
            }

            String strArticle = m_aListLadeMengen[iIndex].strArtikelNr + " | " + m_aListLadeMengen[iIndex].strArtikelName + ", " + m_aListLadeMengen[iIndex].dLadeMenge.ToString(CWKLNG.NOWKT("F0")) + CWKLNG.BL + m_aListLadeMengen[iIndex].strEinheit;
            string sMessage = CWKLNG.WKT_(96521) + CWKLNG.CRLF + CWKLNG.CRLF + strArticle;

            ShowQuestion(sMessage
                       , (s, r) => // yes
                       {
                           // Rows added on this device are removed; rows from the central system
                           // are hidden with quantity 0 so UpdateABArtikel still writes them.
                           if (m_aListLadeMengen[iIndex].bVorgabeZentrale == false)
                           {
                               m_aListLadeMengen.RemoveAt(iIndex); // Wieder löschen
                           }
                           else
                           {
                               m_aListLadeMengen[iIndex].dLadeMenge = 0;
                               m_aListLadeMengen[iIndex].bVisible = false; // Den kompletten Eintrag wegmachen. 
                           }

                           // The rebuild first copies edit boxes, which skips the hidden row and
                           // leaves its 0.
                           RefreshDialog();
                       }
                       , (s1, r2) => // no
                       {
                       }
                       );
        }

        /// <summary>
        /// Linear search by article number; returns the first matching index or -1.
        /// </summary>
        private int GetDatenIndex(string strArtikelNr)
        {
            for (int i = 0; i < m_aListLadeMengen.Count; i++)
            {
                if (m_aListLadeMengen[i].strArtikelNr == strArtikelNr)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Appends a non-central, unconfirmed row and immediately sends a record 12 with the device
        /// ID, tour, article and quantity.
        /// </summary>
        private void NeuenArtikelHinzufuegen(string strArtikelNr, string strArtikelName, double dMenge, string strBemerkung)
        {
            LADE_MENGEN den = new LADE_MENGEN();
            den.bVorgabeZentrale = false;
            den.bBestaetigt = false;

            den.strArtikelNr = strArtikelNr;
            den.strArtikelName = strArtikelName;
            den.dLadeMenge = dMenge;

            // Always litres here, unlike GenerateListLadeMengen, which looks the unit up.
            den.strEinheit = "L";

            den.strBemAnfangsBestand = "";
            den.strBemEndBestand = "";

            // The remark and timestamp go only into the fields of the current phase.
            if (m_iKontext == 0)
            {
                den.strBemAnfangsBestand = strBemerkung;
            }
            else
            {
                den.strBemEndBestand = strBemerkung;
            }

            den.odtZeitpunktAnfangsbestand = new COleDateTime();
            den.odtZeitpunktEndbestand = new COleDateTime();

            if (m_iKontext == 0)
            {
                den.odtZeitpunktAnfangsbestand = COleDateTime.Current();
            }
            else
            {
                den.odtZeitpunktEndbestand = COleDateTime.Current();
            }

            m_aListLadeMengen.Add(den);

            // Satz-12
            string strBufferNachricht = string.Format(CWKLNG.NOWKT("{0}\t{1}\t{2}\t{3}"), CBcSetup.Instance.m_strBCID, CBcSetup.Instance.m_strTourID, den.strArtikelNr, den.dLadeMenge);
            // Passes the tab-separated record to the message handling as type 12.
            PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(12, strBufferNachricht, '\t');
        }

        private void OnClickCB(Object sender, EventArgs args)
        {
            string strID = ((IWkGrafikElement)sender).Name;
            string strArtID = strID.Replace(CWKLNG.NOWKT("IDC_CB_"), "");
            int iIndex = GetDatenIndex(strArtID);

            if (iIndex == -1)
            {
                return;
            }

            // Toggles the confirmation and keeps the checkbox in step with the list.
            if (m_aListLadeMengen[iIndex].bBestaetigt == true)
            {
                m_aListLadeMengen[iIndex].bBestaetigt = false;
                ((IWkHasChecked)GetElement(strID)).Checked = false;
                return;
            }

            m_aListLadeMengen[iIndex].bBestaetigt = true;
            ((IWkHasChecked)GetElement(strID)).Checked = true;
        }

        private void OnArtikelAuswaehlen(Object sender, EventArgs args)
        {
            // Opens the article picker; its OK result either reactivates an existing row or adds a
            // new one.
            CAuswahlArtikel.ShowDialog(m_GrafikAdapter, this, "", CAuswahlArtikel.KontextArtikelAuswahl.eBTArtikel)
                .DoModalNotBlocking((s, r) =>
                {
                    if (r.Status == WkModalDlgResult.CANCEL)
                    {
                        s.ReturnToParent(false);
                        return;
                    }

                    var dlg = (CAuswahlArtikel)s;

                    if (r.Status == WkModalDlgResult.OK)
                    {
                        String strNeuerArtikelNr = dlg.selected_ARTID;

                        // Duplicates are never added; a row already in the list, possibly hidden
                        // by a delete, is shown again.
                        int iIndex = GetDatenIndex(strNeuerArtikelNr);

                        if (iIndex != -1)
                        {
                            // A reactivated row must be confirmed again; a previously deleted row
                            // comes back with quantity 0.
                            m_aListLadeMengen[iIndex].bVisible = true;
                            m_aListLadeMengen[iIndex].bBestaetigt = false;

                            // Closes the picker with refreshDialog true instead of calling
                            // RefreshDialog here.
                            s.ReturnToParent(true);
                            return;
                        }

                        ARTIKEL_DATA artikelDatenZ = new ARTIKEL_DATA();
                        artikelDatenZ = ARTIKEL_DATA.GetArtikelDaten(strNeuerArtikelNr);

                        // A picked article starts with quantity 0.
                        NeuenArtikelHinzufuegen(strNeuerArtikelNr, artikelDatenZ.strArtikelName1, 0, "");

                        RefreshDialog();
                    }
                }
            );
        }

        public override void OnCancel(Object sender, EventArgs args)
        {
            // Hides the soft keyboard before leaving, as OnOk also does.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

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

        private bool CheckDaten()
        {
            // Stops at the first visible unconfirmed row; the error text depends on the context.
            foreach (LADE_MENGEN den in m_aListLadeMengen)
            {
                if (den.bVisible && !den.bBestaetigt)
                {
                    if (m_iKontext == 0)
                    {
                        ShowError(CWKLNG.WKT_(96463));
                    }
                    else
                    {
                        ShowError(CWKLNG.WKT_(97204));
                    }

                    return false;
                }
            }

            return true;
        }

        private void UpdateABArtikel()
        {
            foreach (LADE_MENGEN den in m_aListLadeMengen)
            {
                // Rows added here and then hidden by a conversion have no central record and are
                // skipped; hidden central rows are still written.
                if (den.bVisible == false && den.bVorgabeZentrale == false)
                {
                    continue;
                }

                using (CDbCursorSql DBCur = new CDbCursorSql())
                {
                    System.Text.StringBuilder strSQL = new System.Text.StringBuilder(512);

                    if (m_iKontext == 0)
                    {
                        // Replaces a decimal comma from culture formatting, e.g. "12,5" becomes
                        // "12.5" in the SQL.
                        strSQL.AppendFormat(CWKLNG.NOWKT("UPDATE ABArtikel SET AB_ARTIKEL_BESTAND = {0}, AB_ARTIKEL_BEMERKUNG_ANFANG = '{1}', AB_ARTIKEL_ZEITPUNKT_ANFANG  = '{2}' "), den.dLadeMenge.ToString().Replace(',', '.'), SqlText(den.strBemAnfangsBestand), den.odtZeitpunktAnfangsbestand.ToSqlDateTime());
                    }
                    else
                    {
                        strSQL.AppendFormat(CWKLNG.NOWKT("UPDATE ABArtikel SET AB_ARTIKEL_BESTAND_ENDE = {0}, AB_ARTIKEL_BEMERKUNG_ENDE = '{1}', AB_ARTIKEL_ZEITPUNKT_ENDE  = '{2}' "), den.dLadeMenge.ToString().Replace(',', '.'), SqlText(den.strBemEndBestand), den.odtZeitpunktEndbestand.ToSqlDateTime());
                    }

                    // Each statement touches only the row of this tour and article; a non-central
                    // article without an ABArtikel row changes nothing.
                    strSQL.AppendFormat(CWKLNG.NOWKT("WHERE AB_ARTIKEL_TOURID = '{0}' AND AB_ARTIKEL_NR = '{1}'"), SqlText(CBcSetup.Instance.m_strTourID), SqlText(den.strArtikelNr));

                    DBCur.SQLExecute(strSQL.ToString());
                }
            }
        }

        /// <summary>
        /// Current stock is stored stock plus the loaded sum minus the unloaded sum, e.g. 1000 +
        /// 200 - 350 = 850; it is 0 when there is no row.
        /// </summary>
        public static double GetBestandAktuell(string strTourID, string strArtikelNr)
        {
            double dVorgabe = 0;

            using (CDbCursorSql DBCur = new CDbCursorSql())
            {
                string strSQLAB = string.Format(CWKLNG.NOWKT("SELECT AB_ARTIKEL_BESTAND, AB_ARTIKEL_SUM_GELADEN, AB_ARTIKEL_SUM_ENTLADEN FROM ABArtikel "));
                string strWhere = string.Format(CWKLNG.NOWKT("WHERE AB_ARTIKEL_TOURID = '{0}' AND AB_ARTIKEL_NR = '{1}'"), SqlText(strTourID), SqlText(strArtikelNr));

                strSQLAB += strWhere;

                DBCur.Open(strSQLAB);

                if (DBCur.MoveFirst())
                {
                    double dBestand = DBCur.GetDouble(CWKLNG.NOWKT("AB_ARTIKEL_BESTAND"));
                    double dGeladen = DBCur.GetDouble(CWKLNG.NOWKT("AB_ARTIKEL_SUM_GELADEN"));
                    double dEntladen = DBCur.GetDouble(CWKLNG.NOWKT("AB_ARTIKEL_SUM_ENTLADEN"));

                    dVorgabe = dBestand + dGeladen - dEntladen;
                }
            }

            return dVorgabe;
        }

        // bLaden TRUE = Laden
        //        FALSE  = Entladen
        public static void UpdateMengeGeladenEntladen_SUM(string strTourID, string strArtikelNr, double dMenge, bool bLaden)
        {
            // Adds dMenge to the loaded or unloaded running total by reading the old sum and
            // writing back old plus new.
            using (CDbCursorSql DBCur = new CDbCursorSql())
            {
                string strSQLAB;
                if (bLaden)
                {
                    strSQLAB = string.Format(CWKLNG.NOWKT("SELECT AB_ARTIKEL_SUM_GELADEN AS MENGE_ALT FROM ABArtikel "));
                }
                else
                {
                    strSQLAB = string.Format(CWKLNG.NOWKT("SELECT AB_ARTIKEL_SUM_ENTLADEN AS MENGE_ALT FROM ABArtikel "));
                }

                string strWhere = string.Format(CWKLNG.NOWKT("WHERE AB_ARTIKEL_TOURID = '{0}' AND AB_ARTIKEL_NR = '{1}'"), SqlText(strTourID), SqlText(strArtikelNr));

                strSQLAB += strWhere;

                DBCur.Open(strSQLAB);

                // Without an ABArtikel row nothing is updated; a record 12 with the quantity is
                // sent instead.
                if (!DBCur.MoveFirst())
                {
                    // wenn eine Verstauung durchgeführt wird muss es nicht in der ABArtickel stehen.
                    string strMessage = string.Format(CWKLNG.NOWKT("{0}\t{1}\t{2}\t{3}"), CBcSetup.Instance.m_strBCID, CBcSetup.Instance.m_strTourID, strArtikelNr, dMenge);
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(12, strMessage, '\t');

                    return;
                }

                double dMengeAlt = DBCur.GetDouble(CWKLNG.NOWKT("MENGE_ALT"));

                // e.g. an old sum of 300 plus 50 stores 350.
                double dMengeNeu = dMengeAlt + dMenge;

                if (bLaden)
                {
                    strSQLAB = string.Format(CWKLNG.NOWKT("UPDATE ABArtikel SET AB_ARTIKEL_SUM_GELADEN = {0} "), dMengeNeu.ToString().Replace(',', '.'));
                }
                else
                {
                    strSQLAB = string.Format(CWKLNG.NOWKT("UPDATE ABArtikel SET AB_ARTIKEL_SUM_ENTLADEN = {0} "), dMengeNeu.ToString().Replace(',', '.'));
                }

                strWhere = string.Format(CWKLNG.NOWKT("WHERE AB_ARTIKEL_TOURID = '{0}' AND AB_ARTIKEL_NR = '{1}'"), SqlText(strTourID), SqlText(strArtikelNr));

                strSQLAB += strWhere;

                DBCur.SQLExecute(strSQLAB);
            }
        }

        private void AnZentraleMelden()
        {
            // Nur von Verladung aus gemeldet
            if (m_iKontext == 0)
            {
                return;
            }

            foreach (LADE_MENGEN den in m_aListLadeMengen)
            {
                // Same skip rule as UpdateABArtikel, so both handle the same rows.
                if (den.bVisible == false && den.bVorgabeZentrale == false)
                {
                    continue;
                }

                double dAnfangsmengeOrg = 0;
                string strBemOrg = "";
                COleDateTime odtZeitpunktOrg = new COleDateTime();

                using (CDbCursorSql DBCur = new CDbCursorSql())
                {
                    // Reads the start values stored by the context 0 run; UpdateABArtikel in
                    // context 1 writes only the _ENDE columns, so these are unchanged.
                    DBCur.Open(string.Format(CWKLNG.NOWKT("SELECT AB_ARTIKEL_BESTAND, AB_ARTIKEL_BEMERKUNG_ANFANG, AB_ARTIKEL_ZEITPUNKT_ANFANG FROM ABArtikel WHERE AB_ARTIKEL_TOURID = '{0}' AND AB_ARTIKEL_NR = '{1}'"), SqlText(CBcSetup.Instance.m_strTourID), SqlText(den.strArtikelNr)));

                    // Without a row the report uses start quantity 0, an empty remark and a
                    // default timestamp.
                    if (DBCur.MoveFirst())
                    {
                        dAnfangsmengeOrg = DBCur.GetDouble(CWKLNG.NOWKT("AB_ARTIKEL_BESTAND"));
                        strBemOrg = DBCur.GetString(CWKLNG.NOWKT("AB_ARTIKEL_BEMERKUNG_ANFANG"));
                        odtZeitpunktOrg = DBCur.GetDateTime(CWKLNG.NOWKT("AB_ARTIKEL_ZEITPUNKT_ANFANG"));

                        // When IsValid rejects the stored start time against WkUtil.DATETIME_2002,
                        // the tour start time is reported instead.
                        if (!COleDateTime.IsValid(odtZeitpunktOrg, WkUtil.DATETIME_2002))
                        {
                            COleDateTime odtTourStart;
                            COleDateTime odtTourEnde;

                            TourenUtils.GetTourStartTourEnde(CBcSetup.Instance.m_strTourID, out odtTourStart, out odtTourEnde);
                            
                            odtZeitpunktOrg = odtTourStart;
                        }
                    }
                }

                int iBestDefizit = 0; // Die Daten werden von Android immer als Datum geliefert. Das Zeitpkt Byte wird nie von Android geliefert.
                // One record 112 per article pairs the stored start values with this page's end
                // quantity, remark and time.
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart112(den.strArtikelNr,
                                    dAnfangsmengeOrg, den.dLadeMenge,
                                    strBemOrg, den.strBemEndBestand,
                                    odtZeitpunktOrg, den.odtZeitpunktEndbestand,
                                    iBestDefizit,
                                    "", "", "", "", "", "");
            }
        }
        private void OnOk(Object sender, EventArgs args)
        {
            // Hides the keyboard and copies the edit boxes first; the last edited field may not
            // have fired its leave event yet.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // Aktuelle Eingabe übernehmen
            UebertrageEingabe();

            if (!CheckDaten())
            {
                return;
            }

            // The database is updated before reporting, and nothing is written if CheckDaten
            // fails.
            UpdateABArtikel();

            if (m_iKontext == 1)
            {
                AnZentraleMelden();
            }

            // Without a handler the page shows an error and returns to its parent, but the data is
            // already saved.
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
        /// Explicit interface forwarding lets modal callbacks close this page through the base
        /// ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }
    }
}
