/*
 * Shows a page where the user picks a load carrier from an icon list and a resource from a combo
 * box, with customer and assortment boxes added when a new order is being created. The two static
 * ShowDialog factories choose the mode: one passes a VE ID and builds the list from that
 * Versandeinheit row's VE_TM counters, the other sets new-order mode and lists up to ten load
 * carriers. The caller hands in a callback through DoModalNotBlocking. Tapping an icon stores its
 * LM_ID and runs OnOk, which checks the boxes, fills Kunde, Sortiment, SortimentItemPosition and
 * Ressource, reports Ok through the callback and disposes the page. Cancel reports Cancel the same
 * way; without a callback both paths show an error and return to the parent instead.
 */
using System;
using JalreRio;
using Interfaces;
using System.Collections.Generic;
using System.Data;

namespace BusinessLogik
{
    public class CAuswahlLademittelTHM : PrabordBasePage, IWkModalDlg
    {
        #region member variables

        /// <summary>
        /// Icon file name for the extra "Ohne THM" entry. The constructor exports it so that the
        /// img tag built in InsertListTHM points at a file in the attachment directory.
        /// </summary>
        public static readonly string NO_THM = PrabordIcons.IDI_NO_THM;

        /// <summary>
        /// Text of the resource box, written only by OnOk and reset to empty when item 0 is
        /// selected there.
        /// </summary>
        private String m_Ressource;

        /// <summary>
        /// Callback set by DoModalNotBlocking. While it is null, OnOk and OnCancel show an error
        /// and return to the parent instead of reporting a result.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;
        /// <summary>
        /// Null in new-order mode. Otherwise it is used as the page title and as the VE_ID looked
        /// up in InsertListTHM.
        /// </summary>
        private string m_strVEID;
        private string m_strKunde;
        private string m_strSortiment;
        /// <summary>
        /// Preselects the resource box through RessourcenKennzeichen in InitializePage.
        /// </summary>
        private string m_strRessource;

        /// <summary>
        /// True only through the parameterless ShowDialog. It decides between the customer and
        /// assortment boxes and the VE-based list, hides the Storno button, and turns on the
        /// customer and assortment checks in OnOk.
        /// </summary>
        private Boolean m_bNeuerAuftrag;

        /// <summary>
        /// Rows bound to the icon list through m_LademittelListAdapter.
        /// </summary>
        private WkArray<DataRow> m_ActualData;
        private IWkListAdapter<DataRow> m_LademittelListAdapter;
        private IWkGrafikElement m_LademittelListView;

        private WkDataTable m_OriginalData;

        #endregion

        #region Properties
        /// <summary>
        /// LM_ID of the tapped icon as text, set in OnClickTable. The "Ohne THM" entry yields "0",
        /// which is not empty, so OnOk accepts it.
        /// </summary>
        public string selected_LM_ID { get; private set; }
        public string Kunde { get; private set; }
        public string Sortiment { get; private set; }
        /// <summary>
        /// Selected index of the assortment box. It is -1 when the "???" placeholder was chosen,
        /// and 1 when the box exposes no selection.
        /// </summary>
        public int SortimentItemPosition { get; private set; }
        public string Ressource
        {
            get
            {
                // A null m_Ressource, as before OnOk has run, is returned as an empty string.
                if (string.IsNullOrEmpty(m_Ressource))
                    return string.Empty;
                return m_Ressource;
            }
        }

        #endregion

        #region method implementations

        /// <summary>
        /// The one and only Creator
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        /// 
        public static CAuswahlLademittelTHM ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, String strVEID, string strKunde, string strSortiment, string strRessource)
        {
            // Existing-VE mode: bNeuerAuftrag is false, so the list comes from InsertListTHM and
            // the Storno button is shown.
            return new CAuswahlLademittelTHM(grafikAdapter, parent, -1, strVEID, false, strKunde, strSortiment, strRessource);
        }

        public static CAuswahlLademittelTHM ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            // New-order mode with no VE ID, customer, assortment or resource. The resource box
            // preselection then comes from RessourcenKennzeichen(null).
            return new CAuswahlLademittelTHM(grafikAdapter, parent, -1, null, true, null, null, null);
        }

        #region Modal


        /// <summary>
        /// Returns the page at once without waiting; the result arrives later through the stored
        /// callback. This must be called before the user can tap an icon or Cancel.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }
        #endregion
        /// <summary>
        /// The icons are exported before InitializePage so the img tags built while filling the
        /// list refer to existing files.
        /// </summary>
        private CAuswahlLademittelTHM(IWkGrafik grafikAdapter, IWkBasicDialog parent, Int32 iTmPoolID, String strVEID, Boolean bNeuerAuftrag, string strKunde, string strSortiment, string strRessource) : base(401, grafikAdapter, parent, false)
        {
            m_strVEID = strVEID;
            m_strKunde = strKunde;
            m_strSortiment = strSortiment;
            m_bNeuerAuftrag = bNeuerAuftrag;
            m_strRessource = strRessource;
            grafikAdapter.ExportImgAttachmentIfNotExists(PrabordIcons.IDI_NO_IMG_AVAIL);
            grafikAdapter.ExportImgAttachmentIfNotExists(NO_THM);
            InitializePage();
        }

        /// <summary>
        /// For a new order the customer and assortment boxes, always the resource box CB_RESSOURCE
        /// (item 0 is the empty choice OnOk refuses), then the load carriers as an icon list.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(string.IsNullOrEmpty(m_strVEID) ? string.Empty : m_strVEID);

            // The Cancel button is always present; the Storno button follows only for an existing
            // VE.
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, PageBase.CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            if (!m_bNeuerAuftrag)
            {
                AddMenueBarItem(PrabordIcons.IDI_ZIEL_STORNO, PageBase.CMDEPage.VISIBLE, string.Empty, new EventHandler(OnStorno));
                AddMenueBarSpace(0.2, 0.1);
            }

            WkDataTable data;
            if (m_bNeuerAuftrag)
            {
                // Customers are the stop names of the current tour.
                string strKunden = string.Empty;
                List<string> lstKunden = new List<string>();
                using (CDbCursorSql cursor = new CDbCursorSql())
                {
                    // Reads all tour stops in TOURPOS_LFNR order and keeps, in code, only those of
                    // the current tour. Empty names are skipped, and the Contains check drops
                    // duplicates, so stops named A, B, A give the items ",A,B".
                    cursor.Open(CWKLNG.NOWKT("SELECT TOURPOS_TOURID, TOURPOS_NAME1 FROM Tourstation ORDER BY TOURPOS_LFNR"));
                    if (cursor.MoveFirst())
                    {
                        do
                        {
                            string strName = cursor.GetString(CWKLNG.NOWKT("TOURPOS_NAME1"));
                            if (cursor.GetString(CWKLNG.NOWKT("TOURPOS_TOURID")) == CBcSetup.Instance.m_strTourID && !string.IsNullOrEmpty(strName) && !lstKunden.Contains(strName))
                                lstKunden.Add(strName);
                        } while (cursor.MoveNext());
                    }
                }
                // Each name gets a leading comma, which makes item 0 an empty entry. OnOk rejects
                // position 0 as "no customer chosen".
                foreach (string strName in lstKunden)
                    strKunden += CWKLNG.NOWKT(",") + strName;
                AddComboBox(CWKLNG.NOWKT("CB_CUSTOMER"), BelowPreviousElement, EditTextProps(1.0), strKunden, NullWkEventHandler);
                // The assortment box offers only the empty item and "???"; OnOk rejects position 0
                // and maps "???" to position -1.
                AddComboBox(CWKLNG.NOWKT("CB_SORTIMENT"), BelowPreviousElement, EditTextProps(1.0), CWKLNG.NOWKT(",???"), NullWkEventHandler);
                data = InsertList();
            }
            else
            {
                string strTpEntladen, strSortiment;
                data = InsertListTHM(m_strVEID, out strTpEntladen, out strSortiment);
            }

            // The resource box holds an empty item followed by the designations of resources 1 and
            // 2, so positions 1 and 2 are real choices.
            AddComboBox(CWKLNG.NOWKT("CB_RESSOURCE"), BelowPreviousElement, EditTextProps(1.0),
                CWKLNG.NOWKT(",") + TourRessourcenHandler.GetRessourcenBezeichung(1) + CWKLNG.NOWKT(",") + TourRessourcenHandler.GetRessourcenBezeichung(2), NullWkEventHandler);
            ((IWkSetSelection)GetElement(CWKLNG.NOWKT("CB_RESSOURCE"))).SetSelection(TourRessourcenHandler.RessourcenKennzeichen(m_strRessource));
            // The same resource box is built in both modes, so OnOk can read CB_RESSOURCE without
            // checking that it exists.
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            m_OriginalData = data;
            m_ActualData = new WkArray<DataRow>();
            // An empty table still gives the adapter an empty row array, so the icon list is
            // created with no entries.
            if (data.Rows.Count > 0)
                m_ActualData.SetData(data.Rows[0]);
            else
                m_ActualData.SetData(new DataRow[0]);
            // LM_ID is the key column; OnClickTable takes the first string of the click arguments
            // as the selected LM_ID.
            m_LademittelListAdapter = m_GrafikAdapter.CreateDataRowAdapter(m_ActualData, new WkEventHandler(OnClickTable), new string[] { CWKLNG.NOWKT("LM_ID") });
            WkElementProperties size = WkElementProperties.CreateSizeKeepAspectRatio(1.0, 2.0);
            // The icon list uses two columns sized to keep the aspect ratio.
            size.Columns = 2;
            m_LademittelListView = AddIconListView(CWKLNG.NOWKT("IDC_LADEMITTEL_LISTE"), BelowPreviousElement, size, new WkElementContent(CWKLNG.NOWKT("")),
                m_LademittelListAdapter, new WkEventHandler(OnClickTable), CWKLNG.NOWKT("LM_ID"), CWKLNG.NOWKT("ICON"), CWKLNG.NOWKT("BEZEICHNUNG"));

            ResumePageLayout(RootElement);
        }

        private void OnClickTable(object sender, EventArgs args)
        {
            // Events raised by a row wrapper are ignored; only clicks that carry a string array
            // select a carrier.
            if (sender is IWkTableRowWrapper)
                return;
            if (args is WkStringArrEventArgs)
            {
                selected_LM_ID = ((WkStringArrEventArgs)args).StrArray[0];
                // Selecting an icon confirms at once, because the page has no separate OK button.
                OnOk(sender, args);
            }
        }

        /// <summary>
        /// Füllt die Liste mit den Lademitteln.
        /// Entspricht prprog2-CDlgVELademittelEinzelTHM.InsertList
        /// </summary>
        /// <returns></returns>
        private WkDataTable InsertList()
        {
            List<VE_LADEMITTEL_DATA> myList = LoadTHM();

            WkDataTable outData = new WkDataTable();
            outData.Columns.Add(CWKLNG.NOWKT("LM_ID"), typeof(int));
            outData.Columns.Add(CWKLNG.NOWKT("BEZEICHNUNG"), typeof(string));
            outData.Columns.Add(CWKLNG.NOWKT("ICON"), typeof(string));
            outData.Columns.Add(CWKLNG.NOWKT("ANZAHL"), typeof(int));

            // Only the first ten carriers in LM_ID order are listed, which matches the ten VE_TM
            // columns paired with them in InsertListTHM. ANZAHL is 0 for every row.
            for (int i = 0; i < 10 && i < myList.Count; i++)
            {
                VE_LADEMITTEL_DATA data = myList[i];
                // The short designation is preferred and the long one is used only when the short
                // one is empty.
                outData.Rows.Add(data.iLMID,
                    string.IsNullOrEmpty(data.strKurzBezeichnung) ? data.strBezeichnung : data.strKurzBezeichnung,
                    data.strIconname, 0);
            }
            return outData;
        }

        private List<VE_LADEMITTEL_DATA> LoadTHM()
        {
            // Ordering by LM_ID matters, because callers pair list index i with the counter column
            // VE_TM_(i+1).
            string sql = CWKLNG.NOWKT("SELECT LM_ID, LM_BEZEICHNUNG, LM_KURZ_BEZEICHNUNG FROM Lademittel ORDER BY LM_ID");
            List<VE_LADEMITTEL_DATA> myList = new List<VE_LADEMITTEL_DATA>();
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(sql);
                if (cursor.MoveFirst())
                {
                    int stammTyp = 62;
                    int iconSize = WkEnvironment.Instance.PreferredIconSizeLarge;
                    JalreRio.CStringArray stringArray = new JalreRio.CStringArray();
                    do
                    {
                        VE_LADEMITTEL_DATA data = new VE_LADEMITTEL_DATA();
                        data.iLMID = cursor.GetInt(CWKLNG.NOWKT("LM_ID"));
                        data.strBezeichnung = cursor.GetString(CWKLNG.NOWKT("LM_BEZEICHNUNG"));
                        data.strKurzBezeichnung = cursor.GetString(CWKLNG.NOWKT("LM_KURZ_BEZEICHNUNG"));
                        // The array is cleared for each carrier so that attachments of the
                        // previous carrier are not reused.
                        stringArray.Clear();
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.GetStammAttachments(stammTyp, data.iLMID.ToString(), stringArray);
                        // Without an attachment the placeholder image is shown; otherwise the
                        // first attachment is shown. Both are square img tags of
                        // PreferredIconSizeLarge pixels.
                        if (stringArray.Count == 0)
                            data.strIconname = CWKLNG.NOWKT("<img src='file://") + ((BusinessImplEnvironment)WkEnvironment.Instance).GetAttachmentDir() +
                                PrabordIcons.IDI_NO_IMG_AVAIL + CWKLNG.NOWKT("' width='") +
                                iconSize.ToString() + CWKLNG.NOWKT("' height='") + iconSize.ToString() + CWKLNG.NOWKT("' />");
                        else
                            data.strIconname = CWKLNG.NOWKT("<img src='file://") + ((BusinessImplEnvironment)WkEnvironment.Instance).GetAttachmentDir() +
                                stringArray.GetAt(0) + CWKLNG.NOWKT("' width='") +
                                iconSize.ToString() + CWKLNG.NOWKT("' height='") + iconSize.ToString() + CWKLNG.NOWKT("' />");
                        myList.Add(data);
                    }
                    while (cursor.MoveNext());
                }
            }

            return myList;
        }

        /// <summary>
        /// Füllt die Liste mit den Lademitteln.
        /// Entspricht prprog2-CDlgVELademittelEinzelTHM.InsertList
        /// </summary>
        /// <returns></returns>
        private WkDataTable InsertListTHM(string strVEID, out string strTpEntladen, out string strSortiment)
        {
            List<VE_LADEMITTEL_DATA> myList = LoadTHM();
            // Both out values stay null when no Versandeinheit row matches strVEID.
            strTpEntladen = null;
            strSortiment = null;

            WkDataTable outData = new WkDataTable();
            outData.Columns.Add(CWKLNG.NOWKT("LM_ID"), typeof(int));
            outData.Columns.Add(CWKLNG.NOWKT("BEZEICHNUNG"), typeof(string));
            outData.Columns.Add(CWKLNG.NOWKT("ICON"), typeof(string));
            outData.Columns.Add(CWKLNG.NOWKT("ANZAHL"), typeof(int));

            int iconSize = WkEnvironment.Instance.PreferredIconSizeLarge;

            string sql = CWKLNG.NOWKT("SELECT VE_ID_TOURPOS_ENTLADEN, VE_WAREN_BEZEICHNUNG,") +
                CWKLNG.NOWKT("VE_TM_1, VE_TM_2, VE_TM_3, VE_TM_4, VE_TM_5, VE_TM_6, VE_TM_7, VE_TM_8, VE_TM_9, VE_TM_10 ") +
                string.Format(CWKLNG.NOWKT(" FROM Versandeinheit WHERE VE_ID = '{0}'"), strVEID == null ? null : strVEID.Replace("'", "''"));
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(sql);
                if (cursor.MoveFirst())
                {
                    strTpEntladen = cursor.GetString(CWKLNG.NOWKT("VE_ID_TOURPOS_ENTLADEN"));
                    strSortiment = cursor.GetString(CWKLNG.NOWKT("VE_WAREN_BEZEICHNUNG"));

                    // The carrier at index i pairs with column VE_TM_(i+1); for example, i = 0
                    // reads VE_TM_1. A row is added only when that counter is 0 or less, and the
                    // counter value goes into ANZAHL.
                    for (int i = 0; i < 10 && i < myList.Count; i++)
                    {
                        if (cursor.GetInt(CWKLNG.NOWKT("VE_TM_") + (i + 1).ToString()) <= 0)
                        {
                            VE_LADEMITTEL_DATA data = myList[i];
                            outData.Rows.Add(data.iLMID,
                                string.IsNullOrEmpty(data.strKurzBezeichnung) ? data.strBezeichnung : data.strKurzBezeichnung,
                                data.strIconname, cursor.GetInt(CWKLNG.NOWKT("VE_TM_") + (i + 1).ToString()));
                        }
                    }
                }
            }

            string strIconName = CWKLNG.NOWKT("<img src='file://") + ((BusinessImplEnvironment)WkEnvironment.Instance).GetAttachmentDir() +
                NO_THM + CWKLNG.NOWKT("' width='") +
                iconSize.ToString() + CWKLNG.NOWKT("' height='") + iconSize.ToString() + CWKLNG.NOWKT("' />");
            // This entry is always appended, even when no VE row was found. It has LM_ID 0 and a
            // line break before its text.
            outData.Rows.Add(0, CWKLNG.CRLF + "Ohne THM", strIconName, 0);

            return outData;
        }

        /// <summary>
        /// method is called when the cancel-button is clicked
        /// </summary>
        /// <param name="sender">The object which called the function</param>
        /// <param name="args">Mouseevent</param>
        public override void OnCancel(object sender, EventArgs args)
        {
            // Hides the soft keyboard before leaving the page.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            // The page is disposed on both paths, after the callback or the return to the parent.
            Dispose();
        }

        /// <summary>
        /// recall the same page with new list index
        /// 
        /// </summary>
        public override void RefreshDialog()
        {
            // Builds a fresh page with the same stored arguments and hands it the same callback;
            // the pool ID is again -1.
            IWkModalDlgEventHandler weiter = m_ModalEvent;
            new CAuswahlLademittelTHM(((PageBase.CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, -1, m_strVEID, m_bNeuerAuftrag, m_strKunde,
                m_strSortiment, m_strRessource).DoModalNotBlocking(weiter);
        }

        /// <summary>
        /// method is called when the cancel-button is clicked
        /// 
        /// go to the Storniereson
        /// </summary>
        /// <param name="sender">The object which called the function</param>
        /// <param name="args">Mouseevent</param>
        public void OnStorno(object sender, EventArgs args)
        {
            // Opens the status selection for this VE. On OK, this page reports Cancel to its own
            // caller; on any other result, the status page returns to this page.
            CVEStatusAuswahl.ShowDialog(m_GrafikAdapter, this, m_strVEID, true, false, true, false).DoModalNotBlocking
                (
                    delegate (IWkModalDlg s, WkModalDlgResult r)
                    {
                        if (r.Status == WkModalDlgResult.OK)
                        {
                            //gleich zu Cancel dieser Maske
                            m_ModalEvent(this, WkModalDlgResult.Cancel);
                        }
                        else
                        {
                            s.ReturnToParent(true);
                        }
                    }
                );
        }


        #endregion

        /// <summary>
        /// method is called when the ok-button is clicked
        /// 
        /// generates the next step
        /// Aktion event.
        /// 
		/// PRIVATE CLASS CDlgVELademittelEinzelTHM EVENT #EV_BN_AUSFUEHREN(56)
        /// </summary>
        /// <param name="sender">The object which called the function</param>
        /// <param name="args">Mouseevent</param>
        private void OnOk(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // No icon was tapped yet, so nothing is reported and the page stays open.
            if (string.IsNullOrEmpty(selected_LM_ID))
            {
                ShowError(CWKLNG.WKT_(73010));
                return;
            }

            if (m_bNeuerAuftrag)
            {
                // Each new-order check runs only when its box exists on the page.
                if (ExistsElement(CWKLNG.NOWKT("CB_CUSTOMER")))
                {
                    Kunde = ((IWkHasText)GetElement(CWKLNG.NOWKT("CB_CUSTOMER"))).Text;

                    // Position 0 is the empty leading item, so Kunde is cleared and the page stays
                    // open.
                    if (GetElement(CWKLNG.NOWKT("CB_CUSTOMER")) is IWkSetSelection
                        && ((IWkSetSelection)GetElement(CWKLNG.NOWKT("CB_CUSTOMER"))).SelectedItemPosition <= 0)
                    {
                        Kunde = string.Empty;
                        ShowError(CWKLNG.WKT_(96515));
                        return;
                    }
                }

                if (ExistsElement(CWKLNG.NOWKT("CB_SORTIMENT")))
                {
                    Sortiment = ((IWkHasText)GetElement(CWKLNG.NOWKT("CB_SORTIMENT"))).Text;
                    // When the box exposes no selection, position 1 is assumed so that the check
                    // below passes.
                    SortimentItemPosition = GetElement(CWKLNG.NOWKT("CB_SORTIMENT")) is IWkSetSelection
                        ? ((IWkSetSelection)GetElement(CWKLNG.NOWKT("CB_SORTIMENT"))).SelectedItemPosition : 1;
                    if (SortimentItemPosition <= 0)
                    {
                        Sortiment = string.Empty;
                        ShowError( CWKLNG.WKT_(96516));
                        return;
                    }
                    // The "???" placeholder is passed on as position -1, so the caller can tell it
                    // apart from a real assortment.
                    if( Sortiment ==CWKLNG.NOWKT("???" ))
                    {
                        SortimentItemPosition = -1;
                    }
                }
            }

            // The resource check runs in both modes. Item 0 is the empty choice, which clears
            // m_Ressource and keeps the page open.
            m_Ressource = ((IWkHasText)GetElement(CWKLNG.NOWKT("CB_RESSOURCE"))).Text;

            if (GetElement(CWKLNG.NOWKT("CB_RESSOURCE")) is IWkSetSelection
                && ((IWkSetSelection)GetElement(CWKLNG.NOWKT("CB_RESSOURCE"))).SelectedItemPosition <= 0)
            {
                m_Ressource = string.Empty;
                ShowError(LNG.DE(CWKLNG.WKT_(96517)));
                return;
            }

            // Same reporting as OnCancel, but with an Ok result.
            if (m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            Dispose();
        }
    }
}
