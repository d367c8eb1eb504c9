/*
 * A modal page for choosing a return reason for one unit. It reads the statuses flagged for
 * loading or unloading from the VEStatus table and shows one chooser each. A pick stores the
 * status id in StatusID and reports Ok. Each chooser's name is the IDC_STATUS_ prefix plus the
 * status id, and GetStatus strips the prefix to read the id back. Menu items open a text entry for
 * the unit's remark and, when enabled in the configuration, photo management. A warning icon shows
 * the unit's hint when one exists. m_bLaden selects which hint, remark and status set apply.
 */
namespace BusinessLogik
{
    using System;
    using static CWKLNG;
    using System.Data;
    using CommonUtilities;
    using Interfaces;
    using PageBase;
    using JalreRio;

    public class CRetourenGrund : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// The chooser name prefix, whose length GetStatus skips.
        /// </summary>
        private static readonly string status_tag = NOWKT("IDC_STATUS_");

        private static int status_tagLen = status_tag.Length;

        private string selected_VEID;

        private string m_VEInfo;

        private bool m_bLaden = false;

        private string m_strHinweis;

        private IWkModalDlgEventHandler m_ModalEvent;
        
        /// <summary>
        /// Hohlt den numerischen Wert aus dem Namen des Elementes
        /// </summary>
        /// <param name="elem">Das Grafik-Element</param>
        /// <returns>Der numerischen Wert (int)</returns>
        public static int GetStatus(IWkGrafikElement elem)
        {
            // For example, a chooser named "IDC_STATUS_12" has the 11-character prefix removed,
            // leaving "12", which converts to 12.
            return WkUtil.ToInt(JalreRio.StringUtils.Substring(elem.Name, status_tagLen));
        }

        public static CRetourenGrund ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string veID, bool bLaden)
        {
            return new CRetourenGrund(grafikAdapter, parent, veID, bLaden);
        }

        /// <summary>
        /// Gets den StatusID welche im Dialog ausgewählt wurde.
        /// </summary>
        public int StatusID { get; private set; }

        public CRetourenGrund(IWkGrafik grafikAdapter, IWkBasicDialog parent, string veID, bool bLaden) : base(355, grafikAdapter, parent, true)
        {
            // StatusID stays -1 unless a chooser is clicked, so on cancel the caller still sees
            // -1.
            this.StatusID = -1;

            this.m_bLaden = bLaden;
            this.selected_VEID = veID;
            this.InitializePage();
        }

        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            this.m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Öffnet die Texteingabe für die Bemerkung der VE und speichert den eingegebenen Text.
        /// </summary>
        /// <summary>
        /// The unit line IDC_ITEM, a hint icon when the unit has a hint, and one chooser per
        /// return reason (IDC_STATUS_ plus the status id, read back by GetStatus).
        /// </summary>
        public override void InitializePage()
        {
            // The photo menu item is added only when the Bilder/FotoFunktionen setting is "1"; the
            // default is "0".
            EnableBackButtonWithoutMessage();
            SetTitel(JalreRio.LNG.DE(WKT_(73228)));
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, JalreRio.LNG.DE(WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.7, 0.5);
            AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, JalreRio.LNG.DE(WKT_(73727)), new EventHandler(OnBemerkungenErfassen));
            if (WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Bilder"), NOWKT("FotoFunktionen"), NOWKT("0")) == NOWKT("1"))
            {
                AddMenueBarSpace(0.7, 0.5);
                AddMenueBarItem(PrabordIcons.IDI_FOTO, CMDEPage.VISIBLE, JalreRio.LNG.DE(WKT_(73725)), new EventHandler(OnFotoverwaltung));
            }

            // The info line shows the unit id itself. The hint is loaded for loading or for
            // unloading according to m_bLaden.
            m_VEInfo = selected_VEID;
            if (m_bLaden)
                m_strHinweis = TourenUtils.GetHinweisLaden(selected_VEID);
            else
                m_strHinweis = TourenUtils.GetHinweisEntladen(selected_VEID);

            // This label becomes RootElement, which ResumePageLayout receives at the end.
            RootElement = AddLabel(NOWKT("IDC_ITEM"), CMDEPage.PlaceNotSpecified, CMDEPage.Size_WrapContent, m_VEInfo, NullWkEventHandler);
            if (!string.IsNullOrEmpty(m_strHinweis))
            {
                // The warning icon is added only for a non-empty hint, placed at the right edge of
                // MAINLAYOUT, and opens OnHinweise.
                AddDrawable(NOWKT("IDC_HINWEISE"), Place_at(Locate.AlignParentRight, NOWKT("MAINLAYOUT")), DefaultIconCtrlSize,
                    PrabordIcons.IDI_AU_WARNING, new WkEventHandler(OnHinweise));
            }

            AddLine(NOWKT("RULE1"), BelowPreviousElement, NullWkEventHandler);
            InsertListStatusAuswahl();
            this.ResumePageLayout(RootElement);
        }

        /// <summary>
        /// The current remark is loaded for the same direction and shown as the starting text of
        /// CTextEingabe.
        /// </summary>
        public void OnBemerkungenErfassen(object sender, EventArgs args)
        {
            string str = WKT_(73727);

            // Bemerkungstext abholen
            string strBem = TourenUtils.GetVEBemerkung(selected_VEID, m_bLaden);

            var newpage = CTextEingabe.ShowDialog(m_GrafikAdapter, this, str, strBem, 10);
            newpage.DoModalNotBlocking((child, result) =>
            {

                // Cancel returns to this page without saving. OK saves the edited text through
                // UpdateVEBemerkung before returning. For any other status, neither branch runs
                // and the text page stays open.
                if (result.Status == WkModalDlgResult.CANCEL)
                {
                    child.ReturnToParent(true);
                    return;

                }

                CTextEingabe dlg = (CTextEingabe)child;

                if (result.Status == WkModalDlgResult.OK)
                {
                    string strText = dlg.m_strText;

                    TourenUtils.UpdateVEBemerkung(selected_VEID, strText, m_bLaden);

                    // WICHTIG: Der DLG Parameter wird im weiter-Call nicht weiter verwendet.
                    //          Deshalb kann der Parameter im ReturnToParent den falschen
                    //          Parentdialog/Page zurückgeben und verursacht beim dispose
                    //          eine Exception und wird somit verhindert.
                    child.ReturnToParent(true);
                }
            });
        }

        /// <summary>
        /// Zeigt die Fotoverwaltung.
        /// </summary>
        /// <param name="sender">Das Element.</param>
        /// <param name="args">Die Event Params</param>
        public void OnFotoverwaltung(object sender, EventArgs args)
        {
            // The setting is checked again here, so the handler does nothing when photos are
            // disabled even if it is called.
            if (WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Bilder"), NOWKT("FotoFunktionen"), NOWKT("0")) == NOWKT("1"))
            {
                // The wait cursor runs with the value 60, and its callback opens photo management
                // for this unit id.
                MobileMain.GetOsAdapter().WaitCursor().Start(JalreRio.LNG.DE(WKT_(77786)) + NOWKT(" ..."), 60,
                    (s, r) =>
                    {
                        CFotoVerwaltung.ShowDialog(m_GrafikAdapter, this, CFotoVerwaltung.FOTO_OBJECT_VE_ID, selected_VEID, null);
                    });
            }
        }

        /// <summary>
        /// Zeigt die Hinweise an.
        /// </summary>
        public void OnHinweise(object sender, EventArgs e)
        {
            // Shows the hint loaded in InitializePage after a translated heading and a line break.
            this.ShowInformation(JalreRio.LNG.DE(WKT_(73233)) + ":\n" + this.m_strHinweis);
        }

        /// <summary>
        /// Click-Event-Handler für eine ausgewählte Statusoption
        /// </summary>
        /// <param name="sender">der angeklickte Chooser</param>
        /// <param name="args">s.Interface</param>
        public void OnClickListItem(object sender, EventArgs e)
        {
            // Without a handler, the page reports the error and returns to its parent before
            // reading any status.
            if (m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(WKT_(74182), GetType().Name));
                ReturnToParent(false);
                return;
            }

            var elem = (IWkGrafikElement)sender;
            // The status id comes from the clicked chooser's name, so this handler serves every
            // chooser.
            StatusID = GetStatus(elem);

            m_ModalEvent(this, WkModalDlgResult.Ok);
            Dispose();
        }

        private void InsertListStatusAuswahl()
        {
            // The converter receives a running index and the status id for each row and returns
            // the icon for that chooser.
            IWkTypeConverter conv = new CLaden.VE_STATUS_ToImageConverter(m_GrafikAdapter);

            string strStatus;
            int nCount = 0;

            // The sort mode comes from the layout INI and defaults to "1".
            string strSortFrei = WkSessionData.Instance.INI_Layout.GetString(NOWKT("SortierungListe"), NOWKT("SortVEStatus"), NOWKT("1"));

            var Cursor = new CDbCursorSql();
            string strQuery = PrabordDB.CWKLNG.NOWKT("SELECT VESTAT_ID, VESTAT_BEZEICHNUNG FROM VEStatus ");

            if (m_bLaden == true)
            {
                strQuery += PrabordDB.CWKLNG.NOWKT("WHERE VESTAT_KZ_LADEN = 1");
            }
            else
            {
                strQuery += PrabordDB.CWKLNG.NOWKT("WHERE VESTAT_KZ_ENTLADEN = 1");
            }

            // The flag is local and false, so the clause excluding ids 100 and 200 is always
            // appended.
            bool bShowAuffuellen = false;

            if (bShowAuffuellen == false)
            {
                strQuery += PrabordDB.CWKLNG.NOWKT(" AND VESTAT_ID <> 100 AND VESTAT_ID <> 200 ");
            }

            // Modes: 1 orders by description, 2 by id, 3 repeats the exclusion and orders by id
            // descending, 4 by the sort order column. Any other value leaves the query without
            // ORDER BY.
            if (strSortFrei == NOWKT("1"))
            {
                strQuery += PrabordDB.CWKLNG.NOWKT(" ORDER BY VESTAT_BEZEICHNUNG");
            }
            else if (strSortFrei == NOWKT("2"))
            {
                strQuery += PrabordDB.CWKLNG.NOWKT(" ORDER BY VESTAT_ID");
            }
            else if (strSortFrei == NOWKT("3"))
            {
                strQuery += PrabordDB.CWKLNG.NOWKT(" AND (VESTAT_ID <> 100) AND (VESTAT_ID <> 200) ORDER BY VESTAT_ID DESC");
            }
            else if (strSortFrei == NOWKT("4"))
            {
                strQuery += PrabordDB.CWKLNG.NOWKT(" ORDER BY VESTAT_SORT_REIHENFOLGE ASC");
            }

            Cursor.Open(strQuery);

            // Ist Startgrund vorhanden?
            if (Cursor.MoveFirst() == false)
            {
                if (!bShowAuffuellen)
                {
                    AddLabel(NOWKT("IDC_MESSAGE"), BelowPreviousElement, CMDEPage.Size_WrapContent, JalreRio.LNG.DE(WKT_(73234)), NullWkEventHandler);
                }
            }
            else
            {
                do
                {
                    strStatus = Cursor.GetString(NOWKT("VESTAT_ID"));

                    // One chooser per row, named with the prefix plus the id. The text is
                    // translated through StammdatenUebersetzung, given the stored description, and
                    // nCount advances per row for the icon.
                    AddChooser(status_tag + strStatus, BelowPreviousElement, (IWkImage)conv.Convert(nCount++, typeof(IWkImage), strStatus), StammdatenUebersetzung(StammdatenTyp.VESTAT_ID, strStatus, Cursor.GetString(NOWKT("VESTAT_BEZEICHNUNG"))), null, new WkEventHandler(OnClickListItem), WkChooserStyle.Icons100);
                } while (Cursor.MoveNext());
            }
        }

        /// <summary>
        /// Überschriebene Funktion die den Parentdialog zurückschiebt.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            // Reports Cancel with StatusID still at -1, or shows an error when no handler is
            // registered, and then disposes the page.
            if (this.m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else 
            {
                this.m_ModalEvent(this, WkModalDlgResult.Cancel);
            }

            Dispose();
        }

        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            // Explicit interface member that routes to the base page's ReturnToParent.
            return ReturnToParent(refreshDialog);
        }
    }
}
