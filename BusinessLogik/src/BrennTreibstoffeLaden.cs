/*
 * Builds and runs a page that lists the orders loaded at the current tour position, grouped by
 * article, lets the user edit them, and then reports them. GenerateListLaden fills a list of
 * LADEN_ARTIKEL from the Versandeinheit table. InitializePage then draws either an expandable list
 * with quantity and loading-note fields, or a checkbox layout for suction orders. Every user
 * action writes into that list and calls RefreshDialog, which copies the visible inputs back,
 * builds a fresh page on the same list and disposes the old one, so the list is the only state
 * that survives. OnOk copies the inputs, validates them with CheckDaten and shows a summary, then
 * writes the records through AnZentraleMelden before notifying the caller.
 */
using System;
using System.Collections.Generic;
using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// One article group in the dialog. The same article number can appear in two groups, one with
    /// bDalrelio set and one without.
    /// </summary>
    public class LADEN_ARTIKEL
    {
        /// <summary>
        /// When true, InitializePage draws the article's orders under its chooser. OnMinMax and the
        /// two menu buttons change it.
        /// </summary>
        public bool bIsMaximized;
        public bool bDalrelio;
        /// <summary>
        /// ID of the article's chooser element and the key that GetDatenIndexArtikel searches for.
        /// It is "IDC_" plus the article number, or "IDC_AGR_" plus the article number for
        /// bDalrelio articles.
        /// </summary>
        public string strControlID;
        public string strArtikelNr;
        public string strArtikelName;
        /// <summary>
        /// Orders of this article in database order. They carry the edited quantities and notes
        /// that AnZentraleMelden reports later.
        /// </summary>
        public List<LADEN_AUFTRAG> aListLadenAuftraege;

        /// <summary>
        /// Start values for a new article: collapsed, not bDalrelio, empty strings and an empty
        /// order list, so no field is null.
        /// </summary>
        public LADEN_ARTIKEL()
        {
            bIsMaximized = false;
            bDalrelio = false;
            strControlID = "";
            strArtikelNr = "";
            strArtikelName = "";
            aListLadenAuftraege = new List<LADEN_AUFTRAG>();
        }
    }

    public partial class CBrennTreibstoffeLaden : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Style for bDalrelio article choosers; m_propsChooserBlue is used for all other articles.
        /// </summary>
        WkElementProperties m_propsChooserGreen;
        WkElementProperties m_propsChooserBlue;

        WkElementProperties m_eleIcon;
        WkElementProperties m_eleText1;
        WkElementProperties m_eleText2;
        WkElementProperties m_eleEditNum_25;
        WkElementProperties m_eleEditNum_15;

        WkElementProperties m_eleCBAbsaugAuftrag;
        WkElementProperties m_eleAbsaugAuftrag;

        /// <summary>
        /// Shared with every page that RefreshDialog builds, so edits and expand states carry over
        /// from one page instance to the next.
        /// </summary>
        private List<LADEN_ARTIKEL> m_aListLadenArtikel;

        /// <summary>
        /// Prefixes of element IDs. The order number or article control ID is appended, and the
        /// event handlers strip the prefix again to find the data item.
        /// </summary>
        string IDC_EDIT_MENGE_IST_ = "IDC_EDIT_MENGE_IST_".NOWKT();
        string IDC_EDIT_LADESCHEIN_ = "IDC_EDIT_LADESCHEIN_".NOWKT();

        string IDC_AUFTRAG_ = "IDC_AUFTRAG_".NOWKT();
        string IDC_DEL_AUFTRAG_ = "IDC_DEL_AUFTRAG_".NOWKT();
        string IDC_ADD_AUFTRAG_ = "IDC_ADD_AUFTRAG_".NOWKT();

        string IDC_CB_ABSAUGUNG_ = "IDC_CB_ABSAUGUNG_".NOWKT();

        /// <summary>
        /// Callback stored by DoModalNotBlocking. OnOk and OnCancel report through it, and
        /// RefreshDialog hands it on to the replacement page.
        /// </summary>
        IWkModalDlgEventHandler m_ModalEvent;

        #region Constructor

        /// <summary>
        /// InitializeData must run before InitializePage, because it creates the element styles and
        /// loads the list that the layout reads.
        /// </summary>
        public CBrennTreibstoffeLaden(IWkGrafik grafikAdapter, IWkBasicDialog parent, List<LADEN_ARTIKEL> aListLaden)
            : base(722, grafikAdapter, parent, true)
        {
            m_aListLadenArtikel = aListLaden;

            InitializeData();
            InitializePage();
        }
        #endregion

        #region static
        /// <summary>
        /// Passes an empty list, which makes GenerateListLaden load the articles and orders from
        /// the database.
        /// </summary>
        public static CBrennTreibstoffeLaden ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CBrennTreibstoffeLaden(grafikAdapter, parent, new List<LADEN_ARTIKEL>());
        }
        #endregion

        #region IWkModalDlg
        /// <summary>
        /// Does not block. It only stores the callback and returns the page, and the result arrives
        /// later through m_ModalEvent.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }
        #endregion

        #region InitializePage
        /// <summary>
        /// Sets up element styles that depend on whether WkEnvironment reports an XForm device,
        /// then loads the data.
        /// </summary>
        void InitializeData()
        {
            Offset offsetMargin = new Offset(0, 4, 0, 10);
            // XForm devices use the small icon size; other devices use the medium one.
            int nIconSizePx = WkEnvironment.Instance.IsXForm ?
                             WkEnvironment.Instance.PreferredIconSizeSmall :
                             WkEnvironment.Instance.PreferredIconSizeMedium;

            //Chooser:
            m_propsChooserGreen = WkElementProperties.CreateSize(1.0);
            m_propsChooserGreen.SetTextColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
            m_propsChooserGreen.SetTextColorKey(m_GrafikAdapter.WkResources.TextLightColorKey);
            m_propsChooserGreen.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkGreen));
            m_propsChooserGreen.SetBgColorKey(m_GrafikAdapter.WkResources.Tetra4GreenColorKey);
            m_propsChooserGreen.SetTextSize(WkEnvironment.Instance.PreferredTextSizeHuge);
            m_propsChooserGreen.Margin = offsetMargin;

            m_propsChooserBlue = WkElementProperties.CreateSize(1.0);
            m_propsChooserBlue.SetTextColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
            m_propsChooserBlue.SetTextColorKey(m_GrafikAdapter.WkResources.TextLightColorKey);
            m_propsChooserBlue.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkBlue));
            m_propsChooserBlue.SetBgColorKey(m_GrafikAdapter.WkResources.Tetra4BlueColorKey);
            m_propsChooserBlue.SetTextSize(WkEnvironment.Instance.PreferredTextSizeHuge);
            m_propsChooserBlue.Margin = offsetMargin;

            // Rounded chooser corners are applied only on XForm devices.
            if (WkEnvironment.Instance.IsXForm)
            {
                m_propsChooserGreen.CornerRadius = m_GrafikAdapter.WkResources.PrimaryCornerRadius;
                m_propsChooserBlue.CornerRadius = m_GrafikAdapter.WkResources.PrimaryCornerRadius;
            }

            //Labels:
            m_eleIcon = WkElementProperties.CreatePx(nIconSizePx, nIconSizePx);

            // On XForm devices the labels take default sizing. Elsewhere they get fixed fractions
            // of the row width: 0.33 for the pickup number and 0.17 for the target quantity.
            m_eleText1 = WkEnvironment.Instance.IsXForm ?
                              WkElementProperties.Create() :
                              WkElementProperties.CreateSize(0.33);
            m_eleText1.SetTextSize(WkEnvironment.Instance.PreferredTextSize);
            m_eleText1.Margin = offsetMargin;

            m_eleText2 = WkEnvironment.Instance.IsXForm ?
                              WkElementProperties.Create() :
                              WkElementProperties.CreateSize(0.17);
            // A fixed-width font keeps the space-padded numbers from FormatiereWertRechtsbuendig
            // aligned from row to row.
            m_eleText2.SetFontFamily("Courier New");
            m_eleText2.SetTextSize(WkEnvironment.Instance.PreferredTextSize);
            m_eleText2.Margin = offsetMargin;

            //EditFelder:
            m_eleEditNum_25 = WkElementProperties.CreateSize(0.25);
            m_eleEditNum_25.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
            m_eleEditNum_25.SetTextSize(WkEnvironment.Instance.PreferredTextSize);
            m_eleEditNum_25.Margin = offsetMargin;

            m_eleEditNum_15 = TextInputProps(0.15);
            m_eleEditNum_15.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
            m_eleEditNum_15.SetTextSize(WkEnvironment.Instance.PreferredTextSize);
            m_eleEditNum_15.Margin = offsetMargin;

            //CheckBox:
            m_eleCBAbsaugAuftrag = WkElementProperties.CreateSizePx((int)(WkEnvironment.Instance.PreferredIconSize * 0.95),
                (int)(WkEnvironment.Instance.PreferredIconSize * 0.95));

            // Label style for the suction text and the target quantity in
            // InitializePage_Absaugung.
            m_eleAbsaugAuftrag = WkElementProperties.CreateSize(0.33);
            m_eleAbsaugAuftrag.SetTextSize(WkEnvironment.Instance.PreferredTextSizeHuge);

            //Auftraege:
            GenerateListLaden();
        }

        /// <summary>
        /// One chooser per article (expand/collapse); an expanded article lists its orders with
        /// quantity IDC_EDIT_MENGE_IST_, loading note IDC_EDIT_LADESCHEIN_ and delete icon
        /// IDC_DEL_AUFTRAG_, and offers IDC_ADD_AUFTRAG_. When every order is a suction order the
        /// suction layout is shown instead.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel("");
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, PageBase.CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            AddMenueBarItem(PrabordIcons.IDI_NAVIGATE_DOWN, PageBase.CMDEPage.VISIBLE, string.Empty, new EventHandler(OnAlleArtikelErweitern));
            AddMenueBarSpace(0.2, 0.1);
            AddMenueBarItem(PrabordIcons.IDI_NAVIGATE_UP, PageBase.CMDEPage.VISIBLE, string.Empty, new EventHandler(OnAlleArtikelReduzieren));
            AddMenueBarSpace(0.2, 0.1);
            // The top OK button starts validation and reporting in OnOk.
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();

            // Classifies all orders of all articles. A negative iAbsaugAuftrag counts as a
            // loading-note order, and any other value counts as a suction order.
            bool bAbsaugung = false;
            bool bLadeschein = false;
            foreach (LADEN_ARTIKEL artikel in m_aListLadenArtikel)
            {
                foreach (LADEN_AUFTRAG auftrag in artikel.aListLadenAuftraege)
                {
                    if (auftrag.iAbsaugAuftrag < 0)
                        bLadeschein = true;
                    else
                        bAbsaugung = true;
                }
            }
            // The suction layout is used only when at least one suction order exists and no
            // loading-note order does. An empty list or a mixed list falls through to the normal
            // layout.
            if (bAbsaugung && !bLadeschein)
            {
                // The suction rows place their quantity right of this column anchor.
                AddLabel("SPALTE2".NOWKT(), BelowPreviousElement, WkElementProperties.CreateSize(0.66), "", NullWkEventHandler);
                InitializePage_Absaugung();
                // Returns here because InitializePage_Absaugung already calls ResumePageLayout.
                return;
            }

            foreach (LADEN_ARTIKEL artikel in m_aListLadenArtikel)
            {
                string strArtikelName = PrabordBasePage.StammdatenUebersetzung(100, artikel.strArtikelNr, artikel.strArtikelName);
                // The chooser text is the article number, a bar and the translated name. Clicking
                // the chooser toggles bIsMaximized through OnMinMax.
                AddChooser(artikel.strControlID, BelowPreviousElement, artikel.bDalrelio ? m_propsChooserGreen : m_propsChooserBlue,
                           artikel.strArtikelNr + " | " + strArtikelName, null, new WkEventHandler(OnMinMax));
                // A collapsed article shows only its chooser. Its order elements then do not
                // exist, so UebertrageEingabe keeps their stored values.
                if (!artikel.bIsMaximized)
                {
                    continue;
                }
                foreach (LADEN_AUFTRAG auftrag in artikel.aListLadenAuftraege)
                {
                    AddLabel(auftrag.strControlID, BelowPreviousElement, m_eleText1, auftrag.strAbholNr, NullWkEventHandler);
                    AddLabel(AutoID, LocateRightOfPreviousElement, m_eleText2, FormatiereWertRechtsbuendig(auftrag.dMengeSoll) + CWKLNG.BL + auftrag.strEinheit, NullWkEventHandler);
                    // The quantity and note element IDs end in the order number, which is how the
                    // edit handlers find the order again.
                    AddEditBox(IDC_EDIT_MENGE_IST_ + auftrag.strAuftragNr, BelowPreviousElement, m_eleEditNum_25,
                               auftrag.dMengeIst.ToString(), new WkEventHandler(OnEditFeldVerlassenMengeIst));
                    // A deleted order keeps its row, but its quantity cannot be edited, and the
                    // icon beside it switches to undo.
                    GetElement(IDC_EDIT_MENGE_IST_ + auftrag.strAuftragNr).SetEnabled(!auftrag.bGeloescht);
                    AddEditBox(IDC_EDIT_LADESCHEIN_ + auftrag.strAuftragNr, LocateRightOfPreviousElement, m_eleEditNum_15,
                               auftrag.strLadescheinNr, new WkEventHandler(OnEditFeldVerlassenLadescheinNr));
                    AddDrawable(IDC_DEL_AUFTRAG_ + auftrag.strAuftragNr, LocateRightOfPreviousElement, m_eleIcon,
                                auftrag.bGeloescht ? PrabordIcons.IDI_UNDO : PrabordIcons.IDI_DELETE, new WkEventHandler(OnAuftragLoeschen));
                }
                // The add icon's ID ends in the article's control ID, not the article number, so
                // OnAuftragAnlegen can look the article up with GetDatenIndexArtikel.
                AddDrawable(IDC_ADD_AUFTRAG_ + artikel.strControlID, BelowPreviousElement, m_eleIcon, PrabordIcons.IDI_ADD, new WkEventHandler(OnAuftragAnlegen));
                AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            }

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Lists every article with all of its orders, whatever bIsMaximized holds. Each order gets
        /// a checkbox, a text label and its target quantity.
        /// </summary>
        public void InitializePage_Absaugung()
        {
            //Titel:
            foreach (LADEN_ARTIKEL artikel in m_aListLadenArtikel)
            {
                AddFiller(AutoID, BelowPreviousElement, 2);

                WkElementProperties propsChooser = m_propsChooserGreen;

                if (!artikel.bDalrelio)
                {
                    propsChooser = m_propsChooserBlue;
                }

                string strArtikelName = PrabordBasePage.StammdatenUebersetzung(100, artikel.strArtikelNr, artikel.strArtikelName);
                AddChooser(artikel.strControlID, LocateSameAsPreviousElement,
                                           propsChooser,
                                           artikel.strArtikelNr + " | " + strArtikelName, null, new WkEventHandler(OnMinMax));

                foreach (LADEN_AUFTRAG auftrag in artikel.aListLadenAuftraege)
                {
                    string strControlAuftrag__ = IDC_CB_ABSAUGUNG_ + auftrag.strAuftragNr;

                    AddCheckBox(strControlAuftrag__, BelowPreviousElement, m_eleCBAbsaugAuftrag, "", NullWkEventHandler);

                    AddLabel(AutoID, LocateRightOfPreviousElement, m_eleAbsaugAuftrag, "Krafthemmer absaugen :", NullWkEventHandler);

                    // Only the value 1 pre-checks the box. After UebertrageEingabe the value is 1
                    // when the box is checked and 0 when it is not.
                    if (auftrag.iAbsaugAuftrag == 1)
                    {
                        (GetElement(strControlAuftrag__) as IWkHasChecked).Checked = true;
                    }

                    string strAuft = FormatiereWertRechtsbuendig(auftrag.dMengeSoll);

                    // Placed right of the "SPALTE2" label added in InitializePage, so the
                    // quantities of all rows line up in one column.
                    AddLabel(AutoID,
                             LocateSameAsPreviousElement +
                             Place_at(Locate.RightOf, "SPALTE2".NOWKT()), m_eleAbsaugAuftrag, strAuft + CWKLNG.BL + auftrag.strEinheit, NullWkEventHandler);
                }
            }

            ResumePageLayout(RootElement);
        }
        #endregion

        #region Generate-Methods
        /// <summary>
        /// Loads articles and orders for the current tour position in two passes over
        /// Versandeinheit. The first pass creates one article per pair of article number and
        /// bDalrelio. The second pass attaches each order to the article with the same pair.
        /// </summary>
        void GenerateListLaden()
        {
            // A non-empty list came from a previous page through RefreshDialog. Reloading it would
            // drop the user's edits and add duplicate orders.
            if (m_aListLadenArtikel.Count > 0)
            {
                return;
            }

            // Single quotes are doubled because the value is placed inside a quoted SQL literal. A
            // null tour position becomes an empty string.
            string strTourPosID = (CBcSetup.Instance.m_strTourPosID ?? "").Replace("'", "''");

            //Versand Arten listen:
            string strSQL =
                string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ID, VE_ARTIKEL_NR, VE_ARTIKEL_NAME_1, VE_ID_TOURPOS_ENTLADEN, VE_KENNZEICHEN3 FROM Versandeinheit "
                             + "WHERE VE_ID_TOURPOS_LADEN = '{0}' "
                             + "ORDER BY VE_ARTIKEL_NR"),
                            strTourPosID);

            using (CDbCursorSql cursorDB = new CDbCursorSql())
            {
                cursorDB.Open(strSQL);

                if (cursorDB.MoveFirst())
                {
                    do
                    {
                        string strKennzeichen = cursorDB.GetString("VE_KENNZEICHEN3".NOWKT());

                        // Rows that already have an unload position are skipped, except rows with
                        // flag "6", which are kept either way. The second pass applies the same
                        // filter.
                        if (strKennzeichen != "6".NOWKT() &&
                            !string.IsNullOrEmpty(
                                cursorDB.GetString("VE_ID_TOURPOS_ENTLADEN".NOWKT())))
                        {
                            continue;
                        }

                        string strArtikelNr = cursorDB.GetString("VE_ARTIKEL_NR".NOWKT());

                        if (string.IsNullOrEmpty(strArtikelNr))
                        {
                            continue;
                        }

                        LADEN_ARTIKEL artikel = new LADEN_ARTIKEL();

                        artikel.bIsMaximized = false;
                        artikel.strArtikelNr = strArtikelNr;
                        artikel.strArtikelName = cursorDB.GetString("VE_ARTIKEL_NAME_1".NOWKT());
                        artikel.strControlID = "IDC_".NOWKT() + strArtikelNr;

                        // Flag 3 or 7 marks the article as bDalrelio. The article then gets a
                        // separate control ID, so the same article number can appear twice: once
                        // with the flag and once without.
                        if (strKennzeichen == "3".NOWKT() || strKennzeichen == "7".NOWKT())
                        {
                            artikel.strControlID = "IDC_".NOWKT() + "AGR_".NOWKT() + strArtikelNr;
                            artikel.bDalrelio = true;
                        }

                        // One entry per pair of article number and bDalrelio. Duplicate rows are
                        // dropped.
                        if (ArtikelVorhanden(strArtikelNr, artikel.bDalrelio) == -1)
                        {
                            // Because of ORDER BY VE_ARTIKEL_NR, articles appear sorted by number,
                            // each pair placed where its first row appears.
                            m_aListLadenArtikel.Add(artikel);
                        }
                    } while (cursorDB.MoveNext());
                }
            }

            //Auftraege listen:
            strSQL =
                string.Format(PrabordDB.CWKLNG.NOWKT("SELECT * FROM Versandeinheit WHERE  VE_ID_TOURPOS_LADEN = '{0}' ORDER BY VE_ARTIKEL_NR, VE_ID"),
                              strTourPosID);

            using (CDbCursorSql cursorDB = new CDbCursorSql())
            {
                cursorDB.Open(strSQL);

                if (cursorDB.MoveFirst())
                {
                    do
                    {
                        string strKennzeichen = cursorDB.GetString("VE_KENNZEICHEN3".NOWKT());

                        if (strKennzeichen != "6".NOWKT() &&
                            !string.IsNullOrEmpty(
                                cursorDB.GetString("VE_ID_TOURPOS_ENTLADEN".NOWKT())))
                        {
                            continue;
                        }

                        string strArtikelNr = cursorDB.GetString("VE_ARTIKEL_NR".NOWKT());

                        if (string.IsNullOrEmpty(strArtikelNr))
                        {
                            continue;
                        }

                        // Orders read from the database are marked bVorgabeZentrale.
                        // AnZentraleMelden reports them under their own VE_ID and uses their
                        // numbers to continue the running number for manual orders.
                        LADEN_AUFTRAG auftrag = new LADEN_AUFTRAG();

                        auftrag.bVorgabeZentrale = true;
                        auftrag.strAuftragNr = cursorDB.GetString("VE_ID".NOWKT());
                        auftrag.strPosIDLaden = cursorDB.GetString("VE_ID_TOURPOS_LADEN".NOWKT());
                        auftrag.strPosIDEntladen = cursorDB.GetString("VE_ID_TOURPOS_ENTLADEN".NOWKT());
                        auftrag.strControlID = IDC_AUFTRAG_ + auftrag.strAuftragNr;
                        auftrag.strArtikelNr = strArtikelNr;
                        auftrag.strArtikelName = cursorDB.GetString("VE_ARTIKEL_NAME_1".NOWKT());
                        auftrag.strAbholNr = cursorDB.GetString("VE_BESTELL_NR".NOWKT());

                        auftrag.dMengeSoll = cursorDB.GetDouble("VE_VOLUMEN".NOWKT());
                        // The actual quantity and the loading note start empty; the user fills
                        // them in.
                        auftrag.dMengeIst = 0;

                        auftrag.strLadescheinNr = "";
                        auftrag.strEinheit = cursorDB.GetString("VE_RUECKERFASSUNG_EINHEIT".NOWKT());

                        // A missing unit falls back to "L", which is also the unit given to manual
                        // orders.
                        if (string.IsNullOrEmpty(auftrag.strEinheit) == true)
                        {
                            auftrag.strEinheit = "L"; //default
                        }

                        auftrag.bGeloescht = false;

                        // Only flag "6" rows set iAbsaugAuftrag to 0. Other rows keep the value
                        // LADEN_AUFTRAG starts with, and InitializePage reads a negative value as
                        // a loading-note order.
                        if (strKennzeichen == "6".NOWKT())
                        {
                            auftrag.iAbsaugAuftrag = 0;
                        }

                        if (!string.IsNullOrEmpty(auftrag.strArtikelNr))
                        {
                            bool bDalrelio = false;

                            if (strKennzeichen == "3".NOWKT() || strKennzeichen == "7".NOWKT())
                            {
                                bDalrelio = true;
                            }

                            auftrag.bDalrelio = bDalrelio;

                            // Every row that reaches here also passed the first pass, which
                            // created an article for its pair. An order without a matching article
                            // is not added.
                            int nIndexArtikel = ArtikelVorhanden(strArtikelNr, bDalrelio);

                            if (nIndexArtikel != -1)
                            {
                                m_aListLadenArtikel[nIndexArtikel].aListLadenAuftraege.Add(auftrag);
                            }
                        }
                    } while (cursorDB.MoveNext());
                }
            }
        }
        #endregion

        #region ArtikelVorhanden
        /// <summary>
        /// Returns the list index of the first article with the same number and bDalrelio, or -1.
        /// Both values must match.
        /// </summary>
        int ArtikelVorhanden(string strArtikelNr, bool bDalrelio)
        {
            // Example: with the list [4711 not bDalrelio, 4711 bDalrelio],
            // ArtikelVorhanden("4711", true) skips index 0 and returns 1.
            int nIndex = 0;

            foreach (LADEN_ARTIKEL artikel in m_aListLadenArtikel)
            {
                if (artikel.strArtikelNr == strArtikelNr && artikel.bDalrelio == bDalrelio)
                {
                    return nIndex;
                }

                nIndex++;
            }

            return -1;
        }
        #endregion

        #region Events:
        /// <summary>
        /// The sender's name is the article's control ID. Toggling bIsMaximized and rebuilding the
        /// page shows or hides the article's orders.
        /// </summary>
        void OnMinMax(object sender, EventArgs args)
        {
            string strControlID = (sender as IWkGrafikElement).Name;

            int nIndexDaten = GetDatenIndexArtikel(strControlID);

            if (nIndexDaten == -1)
            {
                return;
            }

            m_aListLadenArtikel[nIndexDaten].bIsMaximized^= true;

            RefreshDialog();
        }

        /// <summary>
        /// Runs when the quantity box loses focus. Stripping IDC_EDIT_MENGE_IST_ from the element
        /// ID leaves the order number.
        /// </summary>
        void OnEditFeldVerlassenMengeIst(object sender, EventArgs args)
        {
            string strControlID = (sender as IWkGrafikElement).Name;

            string strAuftragNr = strControlID.Replace(IDC_EDIT_MENGE_IST_, "");

            double dMengeIst = (this.GetElement(strControlID) as IWkHasText).Text.ToDouble();

            UpdateAuftrag(strAuftragNr, dMengeIst, "");
        }

        void OnEditFeldVerlassenLadescheinNr(object sender, EventArgs args)
        {
            string strControlID = (sender as IWkGrafikElement).Name;

            string strAuftragNr = strControlID.Replace(IDC_EDIT_LADESCHEIN_, "");

            string strLadescheinNr = (this.GetElement(strControlID) as IWkHasText).Text;

            // Passing -1 tells UpdateAuftrag to store the note instead of a quantity.
            UpdateAuftrag(strAuftragNr, -1, strLadescheinNr);
        }

        /// <summary>
        /// Handles the delete/undo icon. A deleted order is restored at once, and a manual order is
        /// removed from the list. An order from the database is only marked deleted after the user
        /// confirms.
        /// </summary>
        void OnAuftragLoeschen(object sender, EventArgs args)
        {
            string strControlID = (sender as IWkGrafikElement).Name;

            string strAuftragNr = strControlID.Replace(IDC_DEL_AUFTRAG_, "");
            string strAbholNr = "";
            for (int i = 0; i < m_aListLadenArtikel.Count; i++)
            {
                LADEN_ARTIKEL artikel = m_aListLadenArtikel[i];

                for (int j = 0; j < artikel.aListLadenAuftraege.Count; j++)
                {
                    LADEN_AUFTRAG auftrag = artikel.aListLadenAuftraege[j];

                    if (auftrag.strAuftragNr == strAuftragNr)
                    {
                        if (auftrag.bGeloescht == true)
                        {
                            //Auftrag ist schon geloescht:
                            auftrag.bGeloescht = false;

                            RefreshDialog();
                            return;
                        }

                        if (auftrag.bVorgabeZentrale == false)
                        {
                            //Auftrag ist manuell eingegeben:
                            artikel.aListLadenAuftraege.RemoveAt(j);

                            RefreshDialog();
                            return;
                        }

                        // Only database orders that are not yet deleted reach here; their pickup
                        // number fills the question text.
                        strAbholNr = auftrag.strAbholNr;
                        break;
                    }

                    if (!string.IsNullOrEmpty(strAbholNr))
                    {
                        break;
                    }
                }
            }

            string strText1 = string.Format("Menge Auftrag {0} wirklich loeschen ?".NOWKT(),
                                            strAbholNr);
            string strText2 = "Durch Loeschen bleibt der Auftrag dem System erhalten und " +
                              "wird mit Menge 0.0 zurueckgemeldet.".NOWKT();

            string strText = strText1 + CWKLNG.CRLF + CWKLNG.CRLF + strText2 + CWKLNG.CRLF;

            // The first callback runs on confirmation: it marks the order deleted with quantity 0
            // and rebuilds the page. The second callback, run on refusal, does nothing.
            ShowQuestion(strText, (s, r) =>
            {
                AuftragAlsGeloeschtKennzeichnen(strAuftragNr);

                RefreshDialog();
            },
            (s1, r2) =>
            {
            });
        }

        void OnAuftragAnlegen(object sender, EventArgs args)
        {
            string strControlID = (sender as IWkGrafikElement).Name;

            // The add icon's ID minus its prefix is the article's control ID, which
            // GetDatenIndexArtikel matches against strControlID.
            string strArtikelNr = strControlID.Replace(IDC_ADD_AUFTRAG_, "");

            int nIndexArtikel = GetDatenIndexArtikel(strArtikelNr);

            if (nIndexArtikel == -1)
            {
                //Keine Daten vorhanden
                return;
            }

            string strTitle = "Auftrag eingeben".NOWKT();
            string strLabel = "Bitte Auftragsnummer eingeben:".NOWKT();

            // The input dialog asks for the pickup number, and its text comes back in m_strMenge.
            CMengeEingabe dlg = CMengeEingabe.ShowDialog(m_GrafikAdapter, this, strTitle, strLabel,
                             "", 0.6, false, true, false);

            dlg.DoModalNotBlocking((s, r) =>
            {
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    // On cancel the input dialog returns to this page and nothing is added.
                    s.ReturnToParent(false);
                    return;
                }

                if (r.Status == WkModalDlgResult.OK)
                {
                    string strAbholNr = (s as CMengeEingabe).m_strMenge;

                    //add Auftrag:
                    LADEN_AUFTRAG auftrag = new LADEN_AUFTRAG();

                    auftrag.bVorgabeZentrale = false;
                    // A new GUID as the order number gives each manual order distinct element IDs.
                    // Because bVorgabeZentrale is false, AnZentraleMelden assigns it a generated
                    // number instead of reporting this one.
                    auftrag.strAuftragNr = System.Guid.NewGuid().ToString();

                    auftrag.strPosIDLaden = CBcSetup.Instance.m_strTourPosID;
                    auftrag.strPosIDEntladen = "";
                    auftrag.strControlID = IDC_AUFTRAG_ + auftrag.strAuftragNr;
                    auftrag.strArtikelNr = m_aListLadenArtikel[nIndexArtikel].strArtikelNr;
                    auftrag.strArtikelName = m_aListLadenArtikel[nIndexArtikel].strArtikelName;
                    auftrag.strAbholNr = strAbholNr;

                    // Manual orders have no target quantity, and their unit is fixed to "L".
                    auftrag.dMengeSoll = 0;
                    auftrag.dMengeIst = 0;

                    auftrag.strLadescheinNr = "";
                    auftrag.strEinheit = "L";

                    auftrag.bGeloescht = false;
                    auftrag.bDalrelio = m_aListLadenArtikel[nIndexArtikel].bDalrelio;
                    // Load time recorded for the 132 record that AnZentraleMelden writes for
                    // manual orders.
                    auftrag.odtZeitpunktLaden = COleDateTime.Current();

                    m_aListLadenArtikel[nIndexArtikel].aListLadenAuftraege.Add(auftrag);

                    RefreshDialog();
                }
            });
        }

        /// <summary>
        /// Expands every article and rebuilds the page; OnAlleArtikelReduzieren does the reverse.
        /// </summary>
        void OnAlleArtikelErweitern(object sender, EventArgs args)
        {
            for (int i = 0; i < m_aListLadenArtikel.Count; i++)
            {
                m_aListLadenArtikel[i].bIsMaximized = true;
            }

            RefreshDialog();
        }

        void OnAlleArtikelReduzieren(object sender, EventArgs args)
        {
            for (int i = 0; i < m_aListLadenArtikel.Count; i++)
            {
                m_aListLadenArtikel[i].bIsMaximized = false;
            }

            RefreshDialog();
        }

        #endregion

        #region GetDatenIndexArtikel
        /// <summary>
        /// Linear search by chooser ID that returns the first matching index, or -1.
        /// </summary>
        int GetDatenIndexArtikel(string strControlID)
        {
            for (int i = 0; i < m_aListLadenArtikel.Count; i++)
            {
                if (m_aListLadenArtikel[i].strControlID == strControlID)
                {
                    return i;
                }
            }

            return -1;
        }
        #endregion

        #region Update-Funktionen
        /// <summary>
        /// Stores one input on the order with the given number and stops at the first match. A
        /// dMengeIst above -1 is stored as the quantity; otherwise strLadescheinNr is stored, which
        /// is why the note handler passes -1. An unknown order number changes nothing.
        /// </summary>
        void UpdateAuftrag(string strAuftragNr, double dMengeIst, string strLadescheinNr)
        {
            for (int i = 0; i < m_aListLadenArtikel.Count; i++)
            {
                LADEN_ARTIKEL artikel = m_aListLadenArtikel[i];

                for (int j = 0; j < artikel.aListLadenAuftraege.Count; j++)
                {
                    LADEN_AUFTRAG auftrag = artikel.aListLadenAuftraege[j];

                    if (auftrag.strAuftragNr == strAuftragNr)
                    {
                        if (dMengeIst > -1)
                        {
                            auftrag.dMengeIst = dMengeIst;
                        }
                        else
                        {
                            auftrag.strLadescheinNr = strLadescheinNr;
                        }

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the order deleted and clears its quantity, so it is still reported, with 0, rather
        /// than dropped.
        /// </summary>
        void AuftragAlsGeloeschtKennzeichnen(string strAuftragNr)
        {
            for (int i = 0; i < m_aListLadenArtikel.Count; i++)
            {
                LADEN_ARTIKEL artikel = m_aListLadenArtikel[i];

                for (int j = 0; j < artikel.aListLadenAuftraege.Count; j++)
                {
                    LADEN_AUFTRAG auftrag = artikel.aListLadenAuftraege[j];

                    if (auftrag.strAuftragNr == strAuftragNr)
                    {
                        auftrag.bGeloescht = true;
                        auftrag.dMengeIst = 0;

                        return;
                    }
                }
            }
        }
        #endregion
        #region RefreshDialog
        /// <summary>
        /// Rebuilds the page. Inputs are first saved into the shared list, then a new page is built
        /// on the same list and callback, and this page disposes itself. Without UebertrageEingabe,
        /// the values typed since the last rebuild would be lost.
        /// </summary>
        public override void RefreshDialog()
        {
            UebertrageEingabe();

            // The new page's constructor skips the database load because the list is not empty.
            CBrennTreibstoffeLaden page = new CBrennTreibstoffeLaden(((PageBase.CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, m_aListLadenArtikel);

            page.m_ModalEvent = m_ModalEvent;

            Dispose();
        }
        #endregion

        #region UebertrageEingabe
        /// <summary>
        /// Copies values from the elements back into the list. Each element is read only if it
        /// exists, since collapsed articles and the other layout have none; a missing element
        /// leaves the stored value as it is.
        /// </summary>
        void UebertrageEingabe()
        {
            for (int i = 0; i < m_aListLadenArtikel.Count; i++)
            {
                foreach (LADEN_AUFTRAG auftrag in m_aListLadenArtikel[i].aListLadenAuftraege)
                {
                    string strControlID;

                    if (auftrag.bGeloescht == true)
                    {
                        // Deleted orders are forced to 0, whatever the box holds.
                        auftrag.dMengeIst = 0;
                    }
                    else
                    {
                        strControlID = IDC_EDIT_MENGE_IST_ + auftrag.strAuftragNr;

                        if (ExistsElement(strControlID) == true)
                        {
                            auftrag.dMengeIst = (GetElement(strControlID) as IWkHasText).Text.ToDouble();
                        }
                    }

                    strControlID = IDC_EDIT_LADESCHEIN_ + auftrag.strAuftragNr;

                    if (ExistsElement(strControlID) == true)
                    {
                        auftrag.strLadescheinNr = (GetElement(strControlID) as IWkHasText).Text;
                    }

                    strControlID = IDC_CB_ABSAUGUNG_ + auftrag.strAuftragNr;

                    if (ExistsElement(strControlID) == true)
                    {
                        // Checked maps to 1 and unchecked to 0, the values CheckDaten tests.
                        auftrag.iAbsaugAuftrag = (GetElement(strControlID) as IWkHasChecked).Checked == true ? 1 : 0;
                    }
                }
            }
        }
        #endregion
        #region CheckDaten
        /// <summary>
        /// Validates the orders that are not deleted and stops at the first problem with an error
        /// message. A loading-note order (iAbsaugAuftrag -1) needs a loading note number. A suction
        /// order must have its checkbox ticked: 0 fails and 1 passes.
        /// </summary>
        bool CheckDaten()
        {
            for (int i = 0; i < m_aListLadenArtikel.Count; i++)
            {
                foreach (LADEN_AUFTRAG auftrag in m_aListLadenArtikel[i].aListLadenAuftraege)
                {
                    if (auftrag.bGeloescht == true)
                    {
                        continue;
                    }

                    if (auftrag.iAbsaugAuftrag == -1 && string.IsNullOrEmpty(auftrag.strLadescheinNr))
                    {
                        ShowError(CWKLNG.WKT_(97046));
                        return false;
                    }

                    if (auftrag.iAbsaugAuftrag == 0)
                    {
                        ShowError(CWKLNG.WKT_(98051));
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion

        #region AnZentraleMelden
        /// <summary>
        /// Writes the records for all orders, article by article. Database orders get a 130 record
        /// under their own number. Manual orders get a new number built from the highest running
        /// number seen among the database orders, followed by a 132 and a 130 record. Every order
        /// also adds its quantity to the tour's loaded sum.
        /// </summary>
        void AnZentraleMelden()
        {
            COleDateTime odtNow = COleDateTime.Current();
            string strAuftrag = "";
            int nLfNr = 0;

            for (int i = 0; i < m_aListLadenArtikel.Count; i++)
            {
                foreach (LADEN_AUFTRAG auftrag in m_aListLadenArtikel[i].aListLadenAuftraege)
                {
                    // Only database orders with a number feed the running number.
                    if (auftrag.bVorgabeZentrale == false ||
                        string.IsNullOrEmpty(auftrag.strAuftragNr))
                    {
                        continue;
                    }

                    //Hoechste LfNr anhand des Auftrags ermitteln:
                    string strAuftragNr130 = auftrag.strAuftragNr;

                    // Example: "X123/5-2" loses the part from the last '-', giving "X123/5". The
                    // '/' is at index 4, so Substring(1, 3) gives "123" and the part after '/'
                    // gives 5.
                    int iLast = strAuftragNr130.LastIndexOf('-');

                    if (iLast > -1)
                    {
                        strAuftragNr130 = strAuftragNr130.Substring(0, iLast);
                    }

                    iLast = strAuftragNr130.LastIndexOf('/');

                    if (iLast > -1)
                    {
                        string strAuftragTmp = strAuftragNr130.Substring(1, iLast - 1);

                        // A new prefix resets the highest number. strAuftrag and nLfNr are not
                        // reset between articles, so an article without database orders reuses the
                        // previous article's prefix and counter.
                        if (strAuftrag != strAuftragTmp)
                        {
                            strAuftrag = strAuftragTmp;
                            nLfNr = 0;
                        }

                        int nTmp = strAuftragNr130.Substring(iLast + 1).ToInt();

                        if (nTmp > nLfNr)
                        {
                            nLfNr = nTmp;
                        }
                    }
                }

                // Second pass over the same article, run after the first pass has found the
                // highest running number.
                foreach (LADEN_AUFTRAG auftrag in m_aListLadenArtikel[i].aListLadenAuftraege)
                {
                    if (auftrag.bVorgabeZentrale == true)
                    {
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(auftrag.strAuftragNr,
                                                                                     CBcSetup.Instance.m_nVEStatLadenDefault,
                                                                                     "",
                                                                                     odtNow,
                                                                                     0, "", odtNow, 0, 0, auftrag.dMengeIst, auftrag.strAbholNr, auftrag.strLadescheinNr,
                                                                                     0, 0, 0, 0, 0, TOURVE_SCANBARCODE.ZUORD_AUTO,
                                                                                     auftrag.strArtikelNr, "", "", odtNow, odtNow,
                                                                                     0, 0, 0, "", -1, "", "", "",
                                                                                     "", 0, auftrag.strEinheit, 1, 0, 0, "");
                    }
                    else
                    {
                        // Continuing the example: nLfNr 5 becomes 6, and
                        // Generate_AuftragsNummerNeu_132_130 yields "A123/6" and "P123/6|999".
                        nLfNr++;

                        string strAuNr132;
                        string strAuNr130;

                        Generate_AuftragsNummerNeu_132_130(strAuftrag, nLfNr, out strAuNr132, out strAuNr130);

                        string strKundennummer;
                        string strKundenart;

                        // Customer number and customer kind come from the order's load position.
                        TourenUtils.GetKundenNummerUndArt(auftrag.strPosIDLaden,
                                                          out strKundennummer, out strKundenart);

                        PrabordDB.Instance.m_Nachrichtenverarbeitung
                                  .WriteSatzart132(0, strAuNr132,
                                                      CBcSetup.Instance.m_strTourID,            //strTourID
                                                      strKundennummer,                          //strKundennummer
                                                      strKundenart,                             //strKundenart
                                                      "",                                       //strLagerplatzNr
                                                      "",                                       //strAbladestelleNr
                                                      CBcSetup.Instance.m_strTourPosID,         //strTourPosID,
                                                      "",                                       //strId_tourpos_unverladen
                                                      auftrag.odtZeitpunktLaden,                //odtZeitpunktGeladen
                                                      0,                                        //dVolumenSoll
                                                      auftrag.dMengeIst,                        //dVolumenIst
                                                      0,                                        //dRahmenSoll
                                                      "",                                       //strTimestamp
                                                      "",                                       //strFlagVerladung
                                                      0,                                        //iFlagTransportArt
                                                      0,                                        //iBehaelterart
                                                      0,                                        //iFlagEinheit
                                                      0);                                       //iFlagUebernommen

                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(strAuNr130,
                                                                                     CBcSetup.Instance.m_nVEStatLadenDefault,
                                                                                     "",
                                                                                     odtNow,
                                                                                     0, "", odtNow, 0, 0, auftrag.dMengeIst, auftrag.strAbholNr, auftrag.strLadescheinNr,
                                                                                     0, 0, 0, 0, 0, TOURVE_SCANBARCODE.ZUORD_AUTO,
                                                                                     auftrag.strArtikelNr, "", "", odtNow, odtNow,
                                                                                     0, 0, 0, "", -1, "", "", "",
                                                                                     "", 0, auftrag.strEinheit, 1, 0, 0, "");
                    }

                    // Runs for every order in the list with the quantity left by
                    // UebertrageEingabe, so deleted orders add 0.
                    BrennTreibstoffeLademenge.UpdateMengeGeladenEntladen_SUM(CBcSetup.Instance.m_strTourID,
                                                                             auftrag.strArtikelNr,
                                                                             auftrag.dMengeIst,
                                                                             true);
                }
            }
        }
        #endregion
        #region OnOk
        /// <summary>
        /// Confirms the dialog: hides the soft keyboard, saves the inputs, validates them and shows
        /// a summary. Any summary result other than CANCEL counts as confirmation.
        /// </summary>
        void OnOk(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            UebertrageEingabe();

            if (CheckDaten() == false)
            {
                return;
            }

            CBrennTreibstoffeLadenZusammenfassung dlg = CBrennTreibstoffeLadenZusammenfassung.ShowDialog(m_GrafikAdapter, this, m_aListLadenArtikel);

            dlg.DoModalNotBlocking((s, r) =>
            {
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    // Cancel on the summary returns to this page with the data unchanged, and
                    // nothing is written.
                    s.ReturnToParent(false);
                    return;
                }

                //Satzart. 130 schreiben:
                AnZentraleMelden();

                // Without an internal tour ID, the Setup counters are reset through
                // InitLfNr_AuftragsNummerNeu after reporting.
                if (string.IsNullOrEmpty(TourenUtils.GetTourIDIntern(CBcSetup.Instance.m_strTourID)))
                {
                    InitLfNr_AuftragsNummerNeu();
                }

                // With no callback there is no caller to inform, so an error is shown and the page
                // returns to its parent.
                if (m_ModalEvent == null)
                {
                    ShowError(LNG.DE(CWKLNG.WKT_(74182), new object[] { this.GetType().Name }));
                    ReturnToParent(false);
                }
                else
                {
                    m_ModalEvent(this, WkModalDlgResult.Ok);
                }

                Dispose();
            });
        }
        #endregion
        #region OnCancel
        /// <summary>
        /// Reports Cancel to the caller, or shows an error and returns to the parent when no
        /// callback is set. Nothing is written to the database.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), new object[] { this.GetType().Name }));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }

            Dispose();
        }
        #endregion


        /// <summary>
        /// Turns a value into a six-character, right-aligned integer string by replacing leading
        /// zeros with spaces. Example: 1234.0 formats as "001234" and becomes "  1234". Zero is
        /// handled separately because every digit of "000000" would become a space. Values of a
        /// million or more give more than six characters.
        /// </summary>
        public static string FormatiereWertRechtsbuendig(double dWert)
        {
            if (dWert == 0)
            {
                return "     0".NOWKT();
            }
            var sWert = string.Format("{0:000000}".NOWKT(), dWert).ToCharArray();

            for (int i = 0; i < sWert.Length; i++)
            {
                if (sWert[i] != '0') break;
                sWert[i] = ' ';
            }
            return new string(sWert);
        }

        /// <summary>
        /// Resets the running-number counters, SETUP_XE_NR to 1 and SETUP_XF_NR to 999, but only
        /// when the "BrennTreibstoffe" entry in the run configuration is non-zero.
        /// </summary>
        public static void InitLfNr_AuftragsNummerNeu()
        {
            int nKennz = WkSessionData.Instance.INI_Ablauf.GetInt("Gas-/Gefahr- u. Kühltransport".NOWKT(),
                                         "BrennTreibstoffe".NOWKT(), 0);
            if (nKennz == 0)
            {
                return;
            }

            CBcSetup.Instance.WriteSetup("SETUP_XE_NR = '1'".NOWKT());
            CBcSetup.Instance.WriteSetup("SETUP_XF_NR = '999'".NOWKT());
        }



        /// <summary>
        /// Builds the 132 and 130 numbers from a prefix and a running number. Example: "123" and 6
        /// give "A123/6" and "P123/6|999".
        /// </summary>
        public static void Generate_AuftragsNummerNeu_132_130(string strAuftrag, int iLfNr, out string strAuNr132, out string strAuNr130)
        {
            strAuNr132 = "A".NOWKT() + strAuftrag + "/".NOWKT() + iLfNr.ToString();
            strAuNr130 = "P".NOWKT() + strAuftrag + "/".NOWKT() + iLfNr.ToString() + "|999".NOWKT();
        }

        /// <summary>
        /// Takes the next numbers from the Setup counters. SETUP_XE_NR counts up and SETUP_XF_NR
        /// counts down, and the values read before the update are used. Example: stored 1 and 999
        /// give numbers built with 1 and 999 and leave 2 and 998 stored.
        /// </summary>
        public static void Generate_AuftragsNummerNeu_132_130(string strTourPosID, out string strAuNr132, out string strAuNr130)
        {
            strAuNr132 = "A";
            strAuNr130 = "P";

            // These defaults are used when Setup has no row, in which case nothing is written
            // back.
            int iLfNr = 1;
            int iLfNr130 = 999;

            string strSQL = PrabordDB.CWKLNG.NOWKT("SELECT SETUP_XE_NR, SETUP_XF_NR FROM Setup");

            using (CDbCursorSql cursorDB = new CDbCursorSql())
            {
                cursorDB.Open(strSQL);

                if (cursorDB.MoveFirst())
                {
                    iLfNr = cursorDB.GetInt(PrabordDB.CWKLNG.NOWKT("SETUP_XE_NR"));
                    iLfNr130 = cursorDB.GetInt(PrabordDB.CWKLNG.NOWKT("SETUP_XF_NR"));

                    int nTmp = iLfNr + 1;

                    CBcSetup.Instance.WriteSetup(
                        string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_XE_NR = '{0}'"), nTmp.ToString()));

                    nTmp = iLfNr130 - 1;

                    CBcSetup.Instance.WriteSetup(
                        string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_XF_NR = '{0}'"), nTmp.ToString()));
                }
            }

            string strTourID = TourenUtils.GetTourIDIntern(CBcSetup.Instance.m_strTourID);

            // With an internal tour ID "T" and counters 1 and 999, the numbers are "AT_1" and
            // "PT_1|999". Without one, the tour position is used instead, and the 130 number has
            // no "_" part.
            if (string.IsNullOrEmpty(strTourID) == false)
            {
                strAuNr132 = strAuNr132 + strTourID + "_".NOWKT() + iLfNr.ToString();
                strAuNr130 = strAuNr130 + strTourID + "_".NOWKT() + iLfNr.ToString() + "|".NOWKT() + iLfNr130.ToString();
            }
            else
            {
                strAuNr132 = strAuNr132 + strTourPosID + "_".NOWKT() + iLfNr.ToString();
                strAuNr130 = strAuNr130 + strTourPosID + "|".NOWKT() + iLfNr130.ToString();
            }
        }
    }
}
