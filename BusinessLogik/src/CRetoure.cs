/*
 * A page that lists the barcodes stored for one tour position and, unless opened show-only, lets
 * the user add barcodes by scan or typing and remove listed ones. InsertTable reads the barcodes
 * from CTourBewegungsDaten into a two-column table, which feeds the list adapter. OnAddBarcode
 * validates input before SetBarcode stores it, and a list click confirms before DeleteBarcode.
 * After each change, RefreshDialog goes through SelectThis: inside a tab holder, a fresh CRetoure
 * with the same arguments and handler replaces this one, so the list is read again. The top button
 * may insert an empty record first and then ends through OnOk.
 */
namespace BusinessLogik
{
    using System;
    using static CWKLNG;
    using System.Collections.Generic;
    using System.Data;
    using PageBase;
    using JalreRio;
    using System.Linq;
    using Interfaces;

    /// <summary>
    /// Zeigt die Detailinformationen
    /// </summary>
    public class CRetoure : PrabordBasePage, IWkModalDlg, IWkTabPage, IWkBasicDialog
    {
        private IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// When true, the page skips the top button, ignores clicks on the field and the list, and
        /// does not focus the field or register a scan listener on tab selection.
        /// </summary>
        private bool m_bShowOnly;

        /// <summary>
        /// The tour position whose barcodes are listed, added and deleted; the tour itself comes
        /// from CBcSetup.
        /// </summary>
        private string m_strTourPosID;

        private IWkGrafikElement m_ListView;

        private IWkListAdapter<DataRow> m_ListAdapter;

        public static CRetoure ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool showOnly, string strTourPosID)
        {
            return new CRetoure(grafikAdapter, parent, showOnly, strTourPosID);
        }

        public CRetoure(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool showOnly, string strTourPosID)
            : base(450, grafikAdapter, parent, false)
        {
            this.m_bShowOnly = showOnly;
            this.m_strTourPosID = strTourPosID;
            this.InitializePage();
        }

        /// <summary>
        /// Set in InitializePage from the translated text and also used as the page title.
        /// </summary>
        public string TabName { get; private set; }

        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            this.m_ModalEvent = weiter;
            return this;
        }

        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();

            // TabName is assigned before SetTitel because the title is taken from it.
            TabName = JalreRio.LNG.DE(WKT_(35362));
            SetTitel(TabName);

            this.AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, JalreRio.LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(this.ReturnToParentOnClick));
            this.AddMenueBarSpace(0.2, 0.1);

            if (!m_bShowOnly)
            {
                // In edit mode the top button finishes the task; in show-only mode a filler takes
                // its place in the layout.
                AddTopButton(JalreRio.LNG.DE(WKT_(9766)), new WkEventHandler(DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe), true);
                SetHeader();
            }
            else
            {
                AddFiller(AutoID, CMDEPage.PlaceNotSpecified, 1);
            }

            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, WKT_(9545) + COLONBL, NullWkEventHandler);

            var paraeditTextBarcode = EditTextProps();
            // The input type is a plain text class, so typed barcodes may contain letters; the
            // digits-only rule is applied later in OnAddBarcode.
            paraeditTextBarcode.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassText));
            // OnOk is passed as the scanner field's confirm action; the click handler added
            // below takes its place, so a confirm on the field adds the barcode.
            this.AddScannerTextField(NOWKT("IDC_BARCODE"), LocateRightOfPreviousElement, paraeditTextBarcode, true, MobileMain.GetOsAdapter().GetScannerHandler(), OnOk)
                .DoFocus();

            // The field is looked up by its name again to attach the click handler, which forwards
            // to OnAddBarcode when not show-only.
            IWkGrafikElement eBarcodeText = GetElement("IDC_BARCODE");
            ((IWkEventClick)eBarcodeText).AddClick(OnProcessClick);

            // The first handler shows the soft keyboard on focus, and the second hides it when
            // focus leaves. Both return early when the adapter or keyboard manager is null.
            eBarcodeText.SetOnFocus(
                (s1, r1) =>
                {
                    if (this.m_GrafikAdapter == null || this.m_GrafikAdapter.GetKbdManager() == null)
                    {
                        return;
                    }

                    this.m_GrafikAdapter.GetKbdManager().ShowSoftKbd();
                },
                (s2, r2) =>
                {
                    if (this.m_GrafikAdapter == null || this.m_GrafikAdapter.GetKbdManager() == null)
                    {
                        return;
                    }

                    this.m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                });

            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            AddFiller(AutoID, BelowPreviousElement, 1);

            var liste = InsertTable();

            // The adapter is keyed on the row id column. InsertTable numbers the ids 0, 1, 2 in
            // row order, and OnClickListView uses that id as the adapter index.
            m_ListAdapter = CreateDataRowList(liste, OnClickListView, new string[] { "VEBEWEG_BARCODES_ID" });

            m_ListView = AddListView(NOWKT("listview1"), Place_at(Locate.Below, PreviousElement), WkElementProperties.CreateSize(), new WkElementContent(NOWKT("Tabellenkopf")), m_ListAdapter);

            this.ResumePageLayout(this.RootElement);

            // The keyboard is hidden after layout even though the field requested focus, so it
            // only opens through the focus handler.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
        }

        public void OnUnselectTabpage()
        {
            // The scan listener is removed when the tab is left, so only the selected tab receives
            // scanner input.
            this.RemoveScanListener();
        }

        public void OnSelectTabpage()
        {
            // The list is redrawn on every selection, including in show-only mode, before the
            // early return.
            if (m_ListView != null)
            {
                m_ListView.InvalidateThis();
            }

            if (m_bShowOnly)
            {
                return;
            }

            GetElement("IDC_BARCODE").DoFocus();
            this.AddScanListener(DefaultOnProcessBarcode);
        }

        /// <summary>
        /// Inside a tab holder, this builds a replacement page from the parent's graphics adapter
        /// and the same arguments, copies the handler, and lets the tab holder swap it in. It then
        /// returns the new page. Outside a tab holder it returns this page and nothing is rebuilt.
        /// </summary>
        public WkBasicDialog SelectThis()
        {
            if (m_Parent is IWkIsTabHolderPage)
            {
                var eventHandler = m_ModalEvent;
                var newPage = new CRetoure(((WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, m_bShowOnly, m_strTourPosID);
                newPage.DoModalNotBlocking(eventHandler);

                ((IWkIsTabHolderPage)m_Parent).Tabholder.Select(this, newPage);
                return newPage;
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Eltern-Objekt-Inhalt neu zeichnen
        /// </summary>
        public void RecreateTabActionBar()
        {
            // Does the same swap as SelectThis, but takes the graphics adapter from this page and
            // returns nothing.
            if (m_Parent is IWkIsTabHolderPage)
            {
                var newPage = new CRetoure(m_GrafikAdapter, m_Parent, m_bShowOnly, m_strTourPosID);
                newPage.DoModalNotBlocking(m_ModalEvent);
                ((IWkIsTabHolderPage)m_Parent).Tabholder.Select(this, newPage);
            }
        }

        /// <summary>
        /// An empty override, so the base action bar setup is not applied to this page.
        /// </summary>
        public override void SetActionBar(string dlgtitel)
        {
        }

        private WkDataTable InsertTable()
        {
            // Two columns: an integer row id and the barcode text. When the store returns null,
            // the table is returned with these columns and no rows.
            var ret = new WkDataTable();

            ret.Columns.Add("VEBEWEG_BARCODES_ID", typeof(int));
            ret.Columns.Add("VEBEWEG_BARCODES_BARCODE", typeof(string));

            // An empty order id is passed, so only the tour and position select the data.
            string strAuftragsID = "";
            TOURVE_BEWEGUNGS_DATEN[] pVEBarcodes = CTourBewegungsDaten.Instance.GET_TourVEDaten(
                CBcSetup.Instance.m_strTourID,
                m_strTourPosID,
                strAuftragsID);
            if (pVEBarcodes == null)
            {
                return ret;
            }

            int rowNr = 0;
            // All barcodes of all returned records are flattened into one list. For example,
            // records holding 2 and 1 barcodes give rows with ids 0, 1 and 2.
            foreach (TOURVE_BEWEGUNGS_DATEN VEBarcodes in pVEBarcodes)
            {
                foreach (TOURVE_SCANBARCODE vsb in VEBarcodes.m_aTourVEBarcodes)
                {
                    ret.Rows.Add(rowNr, vsb.strBarcode);
                    rowNr++;
                }
            }

            return ret;
        }

        public void OnClickListView(object sender, EventArgs args)
        {
            if (m_bShowOnly)
            {
                return;
            }

            if (sender is IWkHasTag)
            {
                var tag = ((IWkHasTag)sender).GetTag();
                if (tag != null)
                {
                    // The tag holds the key column values of the clicked row; index 0 is the row
                    // id, which is converted to an int and used as the adapter index.
                    string Value1 = ((IWkHolder<string[]>)tag).Value[0];
                    DataRow drow = m_ListAdapter[WkUtil.ToInt(Value1)];
                    var strBarcode = WkUtil.ToString(drow["VEBEWEG_BARCODES_BARCODE"]);

                    string strFrage = WKT_(90206) + BL2 + BRB + strBarcode + BRE;

                    // The first callback deletes the barcode for this tour position and refreshes
                    // the page; the second callback leaves everything unchanged.
                    this.ShowQuestion(
                        strFrage,
                    (s1, r1) =>
                    {
                        string strAuftragsID = "";
                        CTourBewegungsDaten.Instance.DeleteBarcode(
                            CBcSetup.Instance.m_strTourID,
                            m_strTourPosID,
                            strAuftragsID,
                            strBarcode);

                        this.RefreshDialog();
                    },
                    (s2, r2) =>
                    {
                    });
                }
            }
        }

        private void DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe(object sender, EventArgs args)
        {
            // When the list is empty or has no adapter, an empty record is inserted for the
            // position before the page ends.
            if (m_ListAdapter == null || m_ListAdapter.Count == 0)
            {
                CTourBewegungsDaten.Instance.INSERT_LeerenTourVEDatensatz(
                    CBcSetup.Instance.m_strTourID,
                    m_strTourPosID,
                    string.Empty);
            }

            OnOk(sender, args);
        }

        private void OnOk(object sender, EventArgs args)
        {
            // Inside a tab holder, only the holder is refreshed and the modal handler is not
            // called. Outside one, Ok is reported, or an error is shown when no handler is
            // registered.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (m_Parent != null && m_Parent is IWkIsTabHolderPage)
            {
                ((IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
                return;
            }

            if (m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else 
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
        }

        private void OnProcessClick(object sender, EventArgs args)
        {
            // In show-only mode, clicks on the field add nothing.
            if (m_bShowOnly)
            {
                return;
            }

            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            OnAddBarcode(sender, args);
        }

        /// <summary>
        /// Checks run in this order: trim, strip the bracket symbols, company format rule,
        /// duplicate check, digits-only rule for SOLVONOR, then save and reload.
        /// </summary>
        public void OnAddBarcode(object sender, EventArgs args)
        {
            // The text is read straight from the field, so a typed value and a scanned value take
            // the same path.
            var elem = GetElement("IDC_BARCODE");
            string strBarcodeEingabe = ((IWkHasText)elem).Text;

            if (string.IsNullOrEmpty(strBarcodeEingabe))
            {
                return;
            }

            // Trimming after the null check means input of only whitespace also returns without a
            // message.
            strBarcodeEingabe = strBarcodeEingabe.Trim();

            if (strBarcodeEingabe.Length == 0)
            {
                return;
            }

            // Invalid Symbols raus
            string strTemp1 = "]";
            string strTemp2 = "[";
            // The processed value replaces the input only when it is non-empty; otherwise the
            // trimmed input is checked as it is.
            string strBarcodeVerarbeitet = WkBarcode.ProcessInput(strBarcodeEingabe, strTemp1, strTemp2);
            if (!string.IsNullOrEmpty(strBarcodeVerarbeitet))
            {
                strBarcodeEingabe = strBarcodeVerarbeitet;
            }

            // Prefix und Anzahl Stellen prüfen
            bool bMatch = false;
            // Any company other than CYRIVIK never sets bMatch, so every barcode is rejected
            // there, SOLVONOR included. CYRIVIK accepts only 23 characters starting with "ABAS"
            // in any case, e.g. "abas" plus 19 more characters.
            if (WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) == NOWKT("CYRIVIK"))
            {
                // The length test runs first, so Substring(0, 4) is never called on a shorter
                // string.
                if (strBarcodeEingabe.Length == 23 && strBarcodeEingabe.Substring(0, 4).ToUpper() == NOWKT("ABAS"))
                {
                    bMatch = true;
                }
            }
            if (bMatch == false)
            {
                // After the error is dismissed, the field is cleared so the next scan starts
                // empty.
                ShowError(
                    string.Format(WKT_(85308), strBarcodeEingabe),
                    (s, r) =>
                    {
                        m_GrafikAdapter.UpdateText(elem, string.Empty);
                    });
                return;
            }

            string strAuftragsID = "";

            // Prüfen auf bereits vorhandenen Barcode
            if (CTourBewegungsDaten.Instance.ExistsVeBewegBarcodesID(
                CBcSetup.Instance.m_strTourID,
                "",
                strAuftragsID,
                strBarcodeEingabe))
            {
                ShowError(
                    string.Format(WKT_(73765) , strBarcodeEingabe),
                    (s, r) =>
                    {
                        m_GrafikAdapter.UpdateText(elem, string.Empty);
                    });
                return;
            }
          
            // NUR ZAHLEN
            if (WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) == NOWKT("SOLVONOR"))
            {
                if (StringUtils.StringIsValid(strBarcodeEingabe, "0123456789") == false)
                {
                    ShowError(
                        string.Format(WKT_(85308), strBarcodeEingabe),
                        (s, r) =>
                        {
                            m_GrafikAdapter.UpdateText(elem, string.Empty);
                        });
                    return;
                }
            }

            string strBemerkung = "";
            string strAbgleichResult = "";
            string strInfoTxt = "";
            // Each barcode is stored with quantity 1, index 1, sort number 1, and empty remark,
            // match result and info text.
            int nMengeGescannt = 1;
            int nIndex = 1;
            int nSortiernummer = 1;
            CTourBewegungsDaten.Instance.SetBarcode(CBcSetup.Instance.m_strTourID, m_strTourPosID, strAuftragsID, strBemerkung, strAbgleichResult, strBarcodeEingabe, nMengeGescannt, nIndex, nSortiernummer, strInfoTxt);

            // The page is refreshed so the new barcode appears in a list rebuilt from the store.
            this.RefreshDialog();
        }

        public override void RefreshDialog()
        {
            // ersetzen wir hier die Instanz, wirds im Core-Eventhandler bei IWkBasicDialog dispose aufgerufen. Das ist ungut, hätte die selbe Instanz am Stack.
            ((CRetoure)SelectThis()).m_ModalEvent = m_ModalEvent;
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            // Reports Cancel, or shows an error and returns to the parent when no handler is
            // registered.
            if (m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else 
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
        }

        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            // Both explicit interface versions and the Dispose below route to the base page's
            // members.
            return ReturnToParent(refreshDialog);
        }

        bool IWkTabPage.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }

        void IWkBasicDialog.Dispose()
        {
            Dispose();
        }
    }
}
