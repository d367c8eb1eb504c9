/*
 * Builds a preview page for the current tour stop that shows the customer address, the last five
 * characters of the XE and XF numbers, and the product names found for the tour. The constructor
 * runs InitializeData, which queries the database and fills both the article list and a
 * comma-joined name string, and then InitializePage, which turns those fields into labels.
 * Products come first from non-'Q' stops whose tank group is above zero, then from those whose
 * group is zero, and only if both give nothing from 'Q' stops. On OK the first name in the joined
 * string is looked up in the article list and copied into m_aGasDaten before the handler stored by
 * DoModalNotBlocking is called.
 */
using Interfaces;
using PageBase;

using System;
using System.Collections.Generic;

using WkDbInterface;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Modal page whose result is handed back through the IWkModalDlg handler, with this page as
    /// the sender.
    /// </summary>
    public class CLademengeQuelleVorschau
        : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Address block of the stop's customer built from six fields, set once in InitializeData.
        /// </summary>
        private string m_strAdresseQuelle;
        /// <summary>
        /// Last five characters of the XE number, shown in IDC_XE_NR and rewritten after an edit.
        /// </summary>
        private string m_strXENr;
        private string m_strXFNr;

        /// <summary>
        /// Product names joined with commas, e.g. "A,B" after the trailing comma is cut;
        /// InitializePage shows it one per line and OnOk takes its first entry.
        /// </summary>
        private string m_strComboBoxProdukte;
        /// <summary>
        /// Stays null until DoModalNotBlocking is called; OnOk and OnCancel then show an error
        /// instead of calling it.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        public static CLademengeQuelleVorschau ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CLademengeQuelleVorschau(grafikAdapter, parent);
        }

        /// <summary>
        /// Only stores the continuation and returns the page, so it must be called before the user
        /// can press OK or Cancel.
        /// </summary>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// One entry per row read by the insert methods, in query order; it can hold rows whose
        /// first name is blank, even though those are left out of the joined string.
        /// </summary>
        private List<ARTIKEL_DATA> m_aArtikelListe = new List<ARTIKEL_DATA>();
        /// <summary>
        /// Public so the receiver of the OK result can read it; the customer number, tank id and
        /// NSIS are set at construction and the article fields on OK.
        /// </summary>
        public DTO_GAS m_aGasDaten = new DTO_GAS();

        public CLademengeQuelleVorschau(IWkGrafik grafikAdapter, IWkBasicDialog parent) :
            base(e_mask.ADR | e_mask.BOTNAV | e_mask.PKZV | e_mask.LFLM | e_mask.AMENGE_NEWSTYLE | e_mask.ANHAENGER | e_mask.TABELLE_QM_MERKMALE | e_mask.INFO | e_mask.KBD | e_mask.KFZKT | e_mask.LGRU | e_mask.LMBE | e_mask.MENG | e_mask.PRAKTWIEG | e_mask.QSDA | e_mask.SCHNITTINFO | e_mask.SDNA | e_mask.SIM | e_mask.STA | e_mask.TAGR | e_mask.TPOS | e_mask.TXGR | e_mask.TXWKF | e_mask.VABL | e_mask.VEAN | e_mask.VLAD | e_mask.ZKD_TERM_FROM_VLAD,
                   grafikAdapter, parent, true)
        {
            // Data must come first, because InitializePage reads the address, XE/XF and product
            // fields while it builds the labels.
            InitializeData();
            InitializePage();
        }

        /// <summary>
        /// Doubles single quotes so a value can be placed inside a quoted SQL literal, e.g. O'Hara
        /// becomes O''Hara; null stays null.
        /// </summary>
        private static string SqlText(string value) => value?.Replace("'", "''");

        private void InitializeData()
        {
            m_strComboBoxProdukte = "";
            m_aArtikelListe.Clear();

            // Tank groups above zero are read first and group zero second, so the group-above-zero
            // products come first in the list and in the joined string.
            InsertUnterProdukte(0);
            InsertUnterProdukte(1);
            // The 'Q' fallback runs only when both tank queries found no rows at all.
            if (m_aArtikelListe.Count == 0) InsertProduktFromQuelle();

            // Each name was appended as "name,", so the last comma is cut here, e.g. "A,B,"
            // becomes "A,B".
            if (!string.IsNullOrEmpty(m_strComboBoxProdukte)) m_strComboBoxProdukte = m_strComboBoxProdukte.TrimEnd(',');
            DB_KUNDEN_DATEN aDBData = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
            m_strAdresseQuelle = string.Format(PrabordDB.CWKLNG.NOWKT("{0}\n{1}\n{2}\n{3} {4} {5}"),
                                       aDBData.strName1,
                                       aDBData.strName2,
                                       aDBData.strStrasse,
                                       aDBData.strLand,
                                       aDBData.strPLZ,
                                       aDBData.strOrt);

            m_strXENr = TourenUtils.GetXENr(CBcSetup.Instance.m_strTourID, false);
            // Keeps only the last five characters, e.g. "1234567" becomes "34567"; shorter values
            // are kept whole.
            if (m_strXENr.Length > 5) m_strXENr = m_strXENr.Substring(m_strXENr.Length - 5);

            m_strXFNr = TourenUtils.GetXFNr(CBcSetup.Instance.m_strTourID,
                                    CBcSetup.Instance.m_strTourPosID, false);
            if (m_strXFNr.Length > 5) m_strXFNr = m_strXFNr.Substring(m_strXFNr.Length - 5);

            m_aGasDaten.strKdNr = aDBData.strKdNr;
            m_aGasDaten.strTankID = TourenUtils.GetTourPosTankID(CBcSetup.Instance.m_strTourPosID, CBcSetup.Instance.m_strTourID);
            // NSIS is read only when the stop has a tank id and tank data is found for it;
            // otherwise it stays unset.
            if (!string.IsNullOrEmpty(m_aGasDaten.strTankID))
            {
                DB_TANK_DATEN aTankDaten = null;
                aTankDaten = DB_TANK_DATEN.GetTankDaten(m_aGasDaten.strTankID, CBcSetup.Instance.m_strTourPosID);
                if (aTankDaten != null)
                    m_aGasDaten.strNSIS = aTankDaten.strNSIS;
            }
        }

        /// <summary>
        /// Opens the XE/XF editor. On Ok both numbers are read back from the tour data and trimmed
        /// to five characters again, so the labels match what was stored.
        /// </summary>
        /// <summary>
        /// The source address, the XE and XF numbers (IDC_XE_NR, IDC_XF_NR, editable through the
        /// menu) and the products to load; OK takes the first product.
        /// </summary>
        public override void InitializePage()
        {
            // Sets the page chrome before any elements are added; the element calls that follow
            // stack each one below the previous, so their order is the order on screen.
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(string.Empty);

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            AddMenueBarItem(PrabordIcons.IDI_DETAILS, VISIBLE, CWKLNG.NOWKT("OnEditXEXF"), new EventHandler(OnEditXEXF));

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strAdresseQuelle, NullWkEventHandler);
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            // The fixed ids IDC_XE_NR and IDC_XF_NR let OnEditXEXF find these labels again with
            // GetElement and change their text.
            AddLabel("IDC_XE_NR", BelowPreviousElement, Size_WrapContent, m_strXENr, NullWkEventHandler);
            AddLabel("IDC_XF_NR", BelowPreviousElement, Size_WrapContent, m_strXFNr, NullWkEventHandler);
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            // Each comma becomes a CRLF, so every product name appears on its own line.
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strComboBoxProdukte.Replace(",", CWKLNG.CRLF), NullWkEventHandler);

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// On Cancel only the editor returns; on OK the labels are updated in place through the
        /// graphic adapter, so the page is not rebuilt and the product list is unchanged.
        /// </summary>
        public void OnEditXEXF(object sender, EventArgs args)
        {
            CXEXFBearb.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking((s, r) =>
            {
                if (r.Status == WkModalDlgResult.CANCEL)
                    s.ReturnToParent(false);
                else if (r.Status == WkModalDlgResult.OK)
                {
                    m_strXENr = TourenUtils.GetXENr(CBcSetup.Instance.m_strTourID, false);
                    if (m_strXENr.Length > 5)
                        m_strXENr = m_strXENr.Substring(m_strXENr.Length - 5);
                    m_GrafikAdapter.UpdateText(GetElement("IDC_XE_NR"), m_strXENr);

                    m_strXFNr = TourenUtils.GetXFNr(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, false);
                    if (m_strXFNr.Length > 5)
                        m_strXFNr = m_strXFNr.Substring(m_strXFNr.Length - 5);
                    m_GrafikAdapter.UpdateText(GetElement("IDC_XF_NR"), m_strXFNr);
                    s.ReturnToParent(false);
                }
            });
        }

        /// <summary>
        /// Reads the distinct articles of the current tour's non-'Q' stops whose running number is
        /// neither 0 nor 99 and whose tank matches; 0 selects tank group above zero, 1 selects
        /// group zero, and any other value adds neither filter.
        /// </summary>
        public void InsertUnterProdukte(int iGT0_EQ0)
        {
            CDbCursorSql aCurA = new CDbCursorSql();

            string strSQL = PrabordDB.CWKLNG.NOWKT(@"SELECT DISTINCT VE_ARTIKEL_NR, VE_ARTIKEL_NAME_1, VE_ARTIKEL_NAME_2, VE_ARTIKEL_NAME_3, ");
            strSQL += PrabordDB.CWKLNG.NOWKT(@"VE_ARTIKEL_NAME_4, VE_ARTIKEL_NAME_5, VE_GGVS_NR, VE_GGVS_BEZEICHNUNG_1, VE_GGVS_BEZEICHNUNG_2, TK_OPTIMIERUNGS_GRUPPE, VE_RESTLAUFZEIT ");
            strSQL += PrabordDB.CWKLNG.NOWKT(@"FROM Versandeinheit, Tourstation, Tank ");
            strSQL += PrabordDB.CWKLNG.NOWKT(@"WHERE (TOURPOS_ID = VE_ID_TOURPOS_LADEN OR TOURPOS_ID = VE_ID_TOURPOS_ENTLADEN) AND ");
            strSQL += PrabordDB.CWKLNG.NOWKT(@"(TOURPOS_KD_ART <> 'Q') AND (TOURPOS_LFNR <> 0) AND (TOURPOS_LFNR <> 99) AND ");
            strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(@"(TOURPOS_TOURID = '{0}') AND "), SqlText(CBcSetup.Instance.m_strTourID));
            if (iGT0_EQ0 == 0) strSQL += PrabordDB.CWKLNG.NOWKT(@"(TK_OPTIMIERUNGS_GRUPPE > 0) AND ");
            if (iGT0_EQ0 == 1) strSQL += PrabordDB.CWKLNG.NOWKT(@"(TK_OPTIMIERUNGS_GRUPPE = 0) AND ");
            // Rows are ordered by tank group descending, so within one call the higher groups come
            // first.
            strSQL += PrabordDB.CWKLNG.NOWKT(@"(TOURPOS_TANK_ID = TK_TANKNR) ORDER BY TK_OPTIMIERUNGS_GRUPPE DESC");
            aCurA.Open(strSQL);
            // An empty result leaves the list and the joined string as they were.
            if (aCurA.MoveFirst() == false)
                return;
            do
            {
                string strArtNummer = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NR"));
                string strArtName1 = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_1"));
                string strArtName2 = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_2"));
                string strArtName3 = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_3"));
                string strArtName4 = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_4"));
                string strArtName5 = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_5"));
                string strGGVSNummer = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_GGVS_NR"));
                string strGGVSBezeichnung1 = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_GGVS_BEZEICHNUNG_1"));
                string strGGVSBezeichnung2 = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_GGVS_BEZEICHNUNG_2"));
                int iRestlaufzeitTage = aCurA.GetInt(PrabordDB.CWKLNG.NOWKT("VE_RESTLAUFZEIT"));

                ARTIKEL_DATA aArtikel_Save = null;
                aArtikel_Save = new ARTIKEL_DATA();

                // Names 1 to 3 and both GGVS descriptions go through StammdatenUebersetzung with
                // codes 100 to 104 before they are stored; names 4 and 5 are stored as read.
                strArtName1 = StammdatenUebersetzung(100, strArtNummer, strArtName1);
                strArtName2 = StammdatenUebersetzung(101, strArtNummer, strArtName2);
                strArtName3 = StammdatenUebersetzung(102, strArtNummer, strArtName3);
                strGGVSBezeichnung1 = StammdatenUebersetzung(103, strArtNummer, strGGVSBezeichnung1);
                strGGVSBezeichnung2 = StammdatenUebersetzung(104, strArtNummer, strGGVSBezeichnung2);

                aArtikel_Save.strArtikelNummer = strArtNummer;
                aArtikel_Save.strArtikelName1 = strArtName1;
                aArtikel_Save.strArtikelName2 = strArtName2;
                aArtikel_Save.strArtikelName3 = strArtName3;
                aArtikel_Save.strArtikelName4 = strArtName4;
                aArtikel_Save.strArtikelName5 = strArtName5;
                aArtikel_Save.strGGVSNummer = strGGVSNummer;
                aArtikel_Save.strGGVSBezeichnung1 = strGGVSBezeichnung1;
                aArtikel_Save.strGGVSBezeichnung2 = strGGVSBezeichnung2;
                aArtikel_Save.iRestlaufzeitTage = iRestlaufzeitTage;

                m_aArtikelListe.Add(aArtikel_Save);

                // Only the trimmed first name is used for the joined string; the stored article
                // keeps its untrimmed value.
                strArtName1 = strArtName1.Trim();
                if (!String.IsNullOrEmpty(strArtName1))
                {
                    string strSave = string.Format(PrabordDB.CWKLNG.NOWKT("{0},"), strArtName1);
                    m_strComboBoxProdukte += strSave;
                }
            }
            while (aCurA.MoveNext() != false);
        }

        /// <summary>
        /// Same column set as InsertUnterProdukte but without the tank join, read from the current
        /// tour's 'Q' stops.
        /// </summary>
        public void InsertProduktFromQuelle()
        {
            CDbCursorSql aCurA = new CDbCursorSql();

            string strSQL = PrabordDB.CWKLNG.NOWKT(@"SELECT DISTINCT VE_ARTIKEL_NR, VE_ARTIKEL_NAME_1, VE_ARTIKEL_NAME_2, VE_ARTIKEL_NAME_3, ");
            strSQL += PrabordDB.CWKLNG.NOWKT(@"VE_ARTIKEL_NAME_4, VE_ARTIKEL_NAME_5, VE_GGVS_NR, VE_GGVS_BEZEICHNUNG_1, VE_GGVS_BEZEICHNUNG_2, VE_RESTLAUFZEIT ");
            strSQL += PrabordDB.CWKLNG.NOWKT(@"FROM Versandeinheit, Tourstation ");
            strSQL += PrabordDB.CWKLNG.NOWKT(@"WHERE (TOURPOS_ID = VE_ID_TOURPOS_LADEN OR TOURPOS_ID = VE_ID_TOURPOS_ENTLADEN) AND ");
            string strDLL = string.Format(PrabordDB.CWKLNG.NOWKT(@"(TOURPOS_KD_ART = 'Q') AND (TOURPOS_TOURID = '{0}') "), SqlText(CBcSetup.Instance.m_strTourID));
            strSQL += strDLL;
            aCurA.Open(strSQL);
            // When no row is found it returns before clearing, so an earlier list is kept.
            if (aCurA.MoveFirst() == false)
                return;

            // Clears before the loop so the 'Q' rows replace anything gathered before rather than
            // adding to it.
            m_aArtikelListe.Clear();
            m_strComboBoxProdukte = "";
            do
            {
                string strArtNummer = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NR"));
                string strArtName1 = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_1"));
                string strArtName2 = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_2"));
                string strArtName3 = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_3"));
                string strArtName4 = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_4"));
                string strArtName5 = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_5"));
                string strGGVSNummer = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_GGVS_NR"));
                string strGGVSBezeichnung1 = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_GGVS_BEZEICHNUNG_1"));
                string strGGVSBezeichnung2 = aCurA.GetString(PrabordDB.CWKLNG.NOWKT("VE_GGVS_BEZEICHNUNG_2"));
                int iRestlaufzeitTage = aCurA.GetInt(PrabordDB.CWKLNG.NOWKT("VE_RESTLAUFZEIT"));

                ARTIKEL_DATA aArtikel_Save = null;
                aArtikel_Save = new ARTIKEL_DATA();

                strArtName1 = StammdatenUebersetzung(100, strArtNummer, strArtName1);
                strArtName2 = StammdatenUebersetzung(101, strArtNummer, strArtName2);
                strArtName3 = StammdatenUebersetzung(102, strArtNummer, strArtName3);
                strGGVSBezeichnung1 = StammdatenUebersetzung(103, strArtNummer, strGGVSBezeichnung1);
                strGGVSBezeichnung2 = StammdatenUebersetzung(104, strArtNummer, strGGVSBezeichnung2);

                aArtikel_Save.strArtikelNummer = strArtNummer;
                aArtikel_Save.strArtikelName1 = strArtName1;
                aArtikel_Save.strArtikelName2 = strArtName2;
                aArtikel_Save.strArtikelName3 = strArtName3;
                aArtikel_Save.strArtikelName4 = strArtName4;
                aArtikel_Save.strArtikelName5 = strArtName5;
                aArtikel_Save.strGGVSNummer = strGGVSNummer;
                aArtikel_Save.strGGVSBezeichnung1 = strGGVSBezeichnung1;
                aArtikel_Save.strGGVSBezeichnung2 = strGGVSBezeichnung2;
                aArtikel_Save.iRestlaufzeitTage = iRestlaufzeitTage;

                m_aArtikelListe.Add(aArtikel_Save);

                strArtName1 = strArtName1.Trim();
                if (!String.IsNullOrEmpty(strArtName1))
                {
                    string strSave = string.Format(PrabordDB.CWKLNG.NOWKT("{0},"), strArtName1);
                    m_strComboBoxProdukte += strSave;
                }
            }
            while (aCurA.MoveNext() != false);

            // Cuts the trailing comma itself; the same step in InitializeData then finds nothing
            // left to cut.
            if (!string.IsNullOrEmpty(m_strComboBoxProdukte)) m_strComboBoxProdukte = m_strComboBoxProdukte.TrimEnd(',');
        }

        public void OnOk(object sender, EventArgs e)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // Split always yields at least one element, so index 0 exists even when the joined
            // string is empty.
            string[] strProdukteListe = m_strComboBoxProdukte.Split(',');
            // Names in the list are trimmed, so strArtikelName1 is trimmed as well before it is
            // compared.
            string strProdukt = strProdukteListe.GetValue(0).ToString();

            // Stops at the first article whose trimmed first name equals the chosen name; when
            // none matches, m_aGasDaten keeps its earlier article values.
            foreach (ARTIKEL_DATA aArtikel in m_aArtikelListe)
            {
                if (aArtikel.strArtikelName1.Trim() == strProdukt)
                {
                    m_aGasDaten.strArtikelNr = aArtikel.strArtikelNummer;
                    m_aGasDaten.strArtikelName1 = aArtikel.strArtikelName1;
                    m_aGasDaten.strArtikelName2 = aArtikel.strArtikelName2;
                    m_aGasDaten.strArtikelName3 = aArtikel.strArtikelName3;
                    m_aGasDaten.strArtikelName4 = aArtikel.strArtikelName4;
                    m_aGasDaten.strGGVSNummer = aArtikel.strGGVSNummer;
                    m_aGasDaten.strGGVSBezeichnung1 = aArtikel.strGGVSBezeichnung1;
                    m_aGasDaten.strGGVSBezeichnung2 = aArtikel.strGGVSBezeichnung2;
                    m_aGasDaten.iRestlaufzeitTage = aArtikel.iRestlaufzeitTage;
                    break;
                }
            }

            if (m_ModalEvent is null)
            {
                ShowError(LNG.DE("{0}::OnOk not implemented!", GetType().Name));
                ReturnToParent(false);
            }
            else m_ModalEvent(this, WkModalDlgResult.Ok);

            // Disposes after the handler or the error path has run, so the handler must read
            // m_aGasDaten during the call.
            Dispose();
        }
        public override void OnCancel(object sender, EventArgs args)
        {
            // Hides the soft keyboard first, as OnOk does, then reports Cancel; m_aGasDaten is not
            // changed.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (m_ModalEvent is null)
            {
                ShowError(LNG.DE("{0}::OnCancel not implemented!", GetType().Name));
                ReturnToParent(false);
            }
            else m_ModalEvent(this, WkModalDlgResult.Cancel);

            Dispose();
        }

        /// <summary>
        /// Explicit interface member that forwards to the base page's ReturnToParent with the same
        /// flag.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog) => base.ReturnToParent(refreshDialog);
    }
}
