/*
 * A dialog page that lists and edits the counts stored in the ten VE_TM_1 to VE_TM_10 columns of
 * one Versandeinheit row, shown as an icon list with one entry per nonzero count. InitializePage
 * builds the list through InsertList, which pairs each column position with the entry at the same
 * position in the LoadTHM list of Lademittel rows. Tapping an entry, or adding another carrier
 * through OnNeu, opens further modal dialogs whose callbacks write counts, resource fields and
 * VE_LADEN_STATUS back with UPDATE statements and then rebuild this page through RefreshDialog. OK
 * and Cancel report to the handler stored by DoModalNotBlocking and dispose the page; without a
 * handler both show an error instead.
 */
#define PORT
#define USING_HELP

using System;
using System.Data;
using System.Collections.Generic;


using JalreRio;

using Interfaces;
using PageBase;


using System.Linq;

namespace BusinessLogik
{
    ///<summary>
    ///BC_POL Klasse: CLADEMITTEL 
    ///</summary>
    public class CLademittel_2Dlg : ObdemexBasePage, IWkModalDlg
    {
        /// <summary>
        /// Set by DoModalNotBlocking and invoked by OnOk and OnCancel; RefreshDialog hands it to
        /// the replacement instance so the caller still gets the result after a rebuild.
        /// </summary>
        protected IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// When true, no OK button, header or new-carrier menu item is added, and
        /// OnClickListItemHTML ignores taps.
        /// </summary>
        protected bool m_bShowOnly;
        /// <summary>
        /// Key of the Versandeinheit row used in every SELECT and UPDATE here, always passed
        /// through SqlQuote before it is put into the SQL text.
        /// </summary>
        protected string m_strVEID;
        /// <summary>
        /// Filled in InitializePage from the unloading tour position of the unit and passed to the
        /// selection dialog in OnNeu.
        /// </summary>
        protected string m_strKunde;
        /// <summary>
        /// Comes from VE_WAREN_BEZEICHNUNG via InsertList and is used as the page title and list
        /// caption; it stays null when no unit row is found.
        /// </summary>
        protected string m_strSortiment;
        /// <summary>
        /// Static, so its value is shared by all instances; this class only reads it and passes it
        /// to CLadeMittelBearbStd.ShowDialog.
        /// </summary>
        protected static int m_iCurrentTmpool_nr= -1;
        /// <summary>
        /// Can be replaced by the selection dialog's value in OnNeu, or filled with a default in
        /// OnOk when empty; RefreshDialog passes the current value to the new instance.
        /// </summary>
        private string m_Ressource;

        /// <summary>
        /// Does not block: it only stores the handler and returns this page so the call can be
        /// chained onto ShowDialog, and the result arrives later through the handler.
        /// </summary>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Set from the tapped row in OnClickListItemHTML; the edit callback reads this field to
        /// build the VE_TM_ column name.
        /// </summary>
        private int selected_LM_ID = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="CLademittel_2Dlg" /> class.
        /// </summary>
        /// <param name="grafikAdapter">The graphic adapter.</param>
        /// <param name="parent">The parent page.</param>
        /// <param name="showOnly">if set to <c>true</c> [show only].</param>
        /// <param name="strVEID">The STR ve identifier.</param>
        /// <param name="strRessource">The ressource.</param>
        public CLademittel_2Dlg(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool showOnly, string strVEID, string strRessource)
                : base(411, grafikAdapter, parent, false)
        {
            // The fields are set before InitializePage runs because building the page reads them.
            this.m_bShowOnly = showOnly;
            this.m_strVEID = strVEID;
            this.m_Ressource = strRessource;

            //Icon für LM ohne Bild exportieren falls noch nicht vorhanden
            grafikAdapter.ExportImgAttachmentIfNotExists(ObdemexIcons.IDI_NO_IMG_AVAIL);

            this.InitializePage();

        }

        /// <summary>
        /// The load carriers of the shipping unit as an icon list (a tap edits a count in
        /// OnClickListItemHTML); unless show-only, OK (OnOk) and a menu item for another
        /// carrier (OnNeu). The customer is the one of the unloading stop of the unit.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();

            string strTpEntladen;
            // Besides the table, InsertList returns the unloading tour position and the goods
            // description, both null if the unit row does not exist.
            JalreRio.WkDataTable dt = InsertList(m_strVEID, out strTpEntladen, out m_strSortiment);
            string strKdArt;
            // Only the customer number is kept; the customer kind is not used.
            TourenUtils.GetKundenNummerUndArt(strTpEntladen, out m_strKunde, out strKdArt);

            SetTitel(m_strSortiment);
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            if (!m_bShowOnly)
            {
                AddTopButton(LNG.DE(CWKLNG.WKT_(9766)), new WkEventHandler(OnOk), true);
                SetHeader();
                AddMenueBarItem(ObdemexIcons.IDI_LADEMITTEL, VISIBLE, CWKLNG.NOWKT("OnNeu"), new EventHandler(OnNeu));
            }

            // Rows are created with LM_ID as key column; OnClickListItemHTML decodes the first
            // string of its event arguments as that id.
            IWkListAdapter<DataRow> rows = CreateDataRowList(dt, new WkEventHandler(OnClickListItemHTML), new string[] { "LM_ID" });
            AddIconListView("IDC_LADEMITTEL", BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(m_strSortiment), rows,
                new WkEventHandler(OnClickListItemHTML), "LM_ID", "ICON", "ANZAHL");

            // Called once all elements have been added, so the layout covers the whole page.
            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Never returns null; a missing resource comes back as an empty string.
        /// </summary>
        public string Ressource
        {
            get
            {
                if (string.IsNullOrEmpty(m_Ressource))
                {
                    return string.Empty;
                }
                return m_Ressource;
            }
        }

        /// <summary>
        /// Handles the onNeu event - bind method
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="EventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        private void OnNeu(object sender, EventArgs args)
        {
            // Adapts the menu's EventHandler signature to the overload below, with this page as
            // parent of the selection dialog.
            OnNeu(this);
        }

        /// <summary>
        /// Called when [neu].
        /// </summary>
        /// <param name="parent">The parent.</param>
        private void OnNeu(IWkBasicDialog parent)
        {
            // Opens the carrier selection with the unit, customer, goods description and current
            // resource; everything below runs in the callback once that dialog returns.
            CAuswahlLademittelTHM dlg = CAuswahlLademittelTHM.ShowDialog(m_GrafikAdapter, parent, this.m_strVEID, this.m_strKunde, this.m_strSortiment, this.m_Ressource);
            dlg.DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r)
            {
                // Cancel closes the selection dialog with a refresh and writes nothing.
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(true);
                    return;
                }

                var dlg_s = (CAuswahlLademittelTHM)s;

                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    return;
                }

                // Accepted ids are 0 to 10: 0 resets all ten columns (branch further down), 1 to
                // 10 address VE_TM_1 to VE_TM_10. For example 11 or -1 shows the error and
                // rebuilds this page without writing.
                int iLMID = WkUtil.ToInt(dlg_s.selected_LM_ID);

                if (iLMID > 10 || iLMID < 0)
                {
                    ShowError(LNG.DE(97276 /* FEHLER: Ungültiger Wert für LM-ID: {0}'\n'Setup prüfen. */, iLMID));
                    RefreshDialog();
                    return;
                }

                //Ressource übernehmen
                m_Ressource = dlg_s.Ressource;

                // The resource number and type are taken from the setup: mark 1 uses the vehicle,
                // falling back to the WAB vehicle; mark 2 uses the trailer, falling back to the
                // WAB trailer. Any other mark, or empty setup values, leaves an empty number and
                // type -1, which are still written. Example: mark 2, empty m_strTrailer, set
                // m_strWABTrailer gives RESSOURCE_WAB_HAENGER.
                int iResKennzeichen = TourRessourcenHandler.RessourcenKennzeichen(m_Ressource);

                string ressourcenNr = string.Empty;
                int ressourcenTyp = -1;

                if (iResKennzeichen == 1)
                {
                    if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrzeug))
                    {
                        ressourcenNr = CBcSetup.Instance.m_strFahrzeug;
                        ressourcenTyp = (int)TourRessourcenHandler.enumRessourceType.RESSOURCE_KFZ;
                    }
                    else if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strWABFahrzeug))
                    {
                        ressourcenNr = CBcSetup.Instance.m_strWABFahrzeug;
                        ressourcenTyp = (int)TourRessourcenHandler.enumRessourceType.RESSOURCE_WAB_KFZ;
                    }

                }

                if (iResKennzeichen == 2)
                {
                    if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTrailer))
                    {
                        ressourcenNr = CBcSetup.Instance.m_strTrailer;
                        ressourcenTyp = (int)TourRessourcenHandler.enumRessourceType.RESSOURCE_HAENGER;
                    }
                    else if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strWABTrailer))
                    {
                        ressourcenNr = CBcSetup.Instance.m_strWABTrailer;
                        ressourcenTyp = (int)TourRessourcenHandler.enumRessourceType.RESSOURCE_WAB_HAENGER;
                    }

                }

                // Id 0 asks for confirmation. Yes writes the resource fields, zeroes all ten count
                // columns, sets VE_LADEN_STATUS to 200, clears the processed tour positions and
                // closes the selection dialog; No only refreshes the selection dialog.
                if (iLMID == 0)
                {
                    ShowQuestion(LNG.DE(CWKLNG.WKT_(97189)) + CWKLNG.CR + LNG.DE(CWKLNG.WKT_(146)) + CWKLNG.CR + LNG.DE(CWKLNG.WKT_(145)), delegate (object sja, EventArgs rja)
                    {
                        string strSQL = string.Format("UPDATE Versandeinheit SET VE_MW_HG = {0}, VE_TOUR_RESSOURCE_TYP = {1}, VE_TOUR_RESSOURCE_NR = '{2}'",
                            iResKennzeichen, ressourcenTyp, SqlQuote(ressourcenNr));
                        // All ten count columns are cleared in the same statement as the resource
                        // fields, so they are written together.
                        strSQL += ", VE_TM_1=0, VE_TM_2=0, VE_TM_3=0, VE_TM_4=0, VE_TM_5=0, VE_TM_6=0, VE_TM_7=0, VE_TM_8=0, VE_TM_9=0, VE_TM_10=0";
                        strSQL += ", VE_LADEN_STATUS = 200";
                        strSQL += " WHERE VE_ID='" + SqlQuote(m_strVEID) + "'";

                        using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
                        {
                            cDbCursorSql.SQLExecute(strSQL);
                        }

                        // Laden Reset
                        CLadenTHM.ClearProcessedTourposID();

                        // Closing the selection dialog with a refresh returns to this page.
                        dlg_s.ReturnToParent(true);
                        return;

                    }, delegate (object snein, EventArgs rnein)
                    {
                        dlg_s.RefreshDialog();
                        return;
                    });
                    // Leaves the callback so the count editor below is not opened for id 0.
                    return;
                }          

                // For ids 1 to 10 the count editor opens on top of the selection dialog; unlike
                // the tap path, no unit id is passed to it.
                CLadeMittelBearbStd.ShowDialog(m_GrafikAdapter, dlg_s,
                                iLMID, m_iCurrentTmpool_nr, null, true).DoModalNotBlocking(delegate (IWkModalDlg s1, WkModalDlgResult r1)
                    {
                        if (r1.Status == WkModalDlgResult.OK)
                        {
                            // Laden Reset
                            CLadenTHM.ClearProcessedTourposID();

                            // The editor's result value is an int array whose element 1 holds the
                            // new count. Example: id 3 and count 5 give "VE_TM_3 = 5" plus the
                            // resource fields; VE_LADEN_STATUS is set to 200 only when the count
                            // is above 0.
                            int[] iRetValue = (int[])r1.Value;

                            string strSQL = string.Format("UPDATE Versandeinheit SET VE_MW_HG = {0}, VE_TM_{1} = {2}, VE_TOUR_RESSOURCE_TYP = {3}, VE_TOUR_RESSOURCE_NR = '{4}'",
                                iResKennzeichen, iLMID, iRetValue[1], ressourcenTyp, SqlQuote(ressourcenNr));

                            if(iRetValue[1] > 0)
                            {
                                strSQL += ", VE_LADEN_STATUS = 200";
                            }
                            strSQL += " WHERE VE_ID='" + SqlQuote(m_strVEID) + "'";

                            using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
                            {
                                cDbCursorSql.SQLExecute(strSQL);
                            }
                       }

                        // This page is rebuilt whether or not the editor returned OK, so the list
                        // shows the current counts.
                        RefreshDialog();
                       return;
                    });
                return;
                    
                
            });

        }

        /// <summary>
        /// Called when [OK].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="EventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        private void OnOk(object sender, EventArgs args)
        {

            // With no resource chosen yet, OK defaults to the motor vehicle: its description
            // becomes m_Ressource and the setup vehicle number is written as type KFZ with mark 1
            // and VE_LADEN_STATUS 200, before the result is reported.
            if (string.IsNullOrEmpty(this.m_Ressource))
            {
                // Falls noch keine Ressource eingegeben wurde
                m_Ressource = TourRessourcenHandler.GetMotorwagenBezeichung();
                string ressourcenNr = CBcSetup.Instance.m_strFahrzeug;
                int ressourcenTyp = (int)TourRessourcenHandler.enumRessourceType.RESSOURCE_KFZ;
                int iResKennzeichen = 1;
                string strSQL = string.Format("UPDATE Versandeinheit SET VE_MW_HG = {0},  VE_TOUR_RESSOURCE_TYP = {1}, VE_TOUR_RESSOURCE_NR = '{2}'",
                    iResKennzeichen, ressourcenTyp, SqlQuote(ressourcenNr));
                strSQL += ", VE_LADEN_STATUS = 200";
                strSQL += " WHERE VE_ID='" + SqlQuote(m_strVEID) + "'";

                using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
                {
                    cDbCursorSql.SQLExecute(strSQL);
                }
            }


            // Without a registered handler the result cannot be delivered, so an error is shown
            // and the page returns to its parent instead.
            if (this.m_ModalEvent == null)
            {
                ShowError(LNG.DE(74182 /* FEHLER: Modale Dialogtechnik für Page "{0}" nicht gegeben. */, this.GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                this.m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            if (this != null)
            {
                // The page is disposed after the result has been reported, in both branches.
                Dispose();
            }
        }

        /// <summary>
        /// Opens the edit dialog for the clicked load carrier.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void OnClickListItemHTML(object sender, EventArgs args)
        {
            // In show-only mode a tap has no effect.
            if (m_bShowOnly)
            {
                return;
            }

            // Only string-array event arguments carry the id; any other kind of argument is
            // ignored.
            if (args is WkStringArrEventArgs)
            {
                // The first element is URL-decoded before conversion to an int.
                string strLMID = WkUtil.URLDecode(((WkStringArrEventArgs)args).StrArray[0]);

                // Store actual selected
                selected_LM_ID = WkUtil.ToInt(strLMID);

                // The editor opens with this page as parent and the unit id, so it edits the count
                // of the tapped carrier for this unit.
                CLadeMittelBearbStd.ShowDialog(m_GrafikAdapter, this,
                                selected_LM_ID, m_iCurrentTmpool_nr, m_strVEID, true).DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r1)
                                {
                                    if (r1.Status == WkModalDlgResult.OK)
                                    {
                                        int[] iRetValue = (int[])r1.Value;

                                        // Only the tapped column is changed, the resource fields
                                        // are left alone. Example: id 4 and count 2 give "UPDATE
                                        // Versandeinheit SET VE_TM_4=2,VE_LADEN_STATUS=200 WHERE
                                        // VE_ID='…'"; a count of 0 leaves VE_LADEN_STATUS
                                        // unchanged.
                                        string strSQL = "UPDATE Versandeinheit SET VE_TM_" + selected_LM_ID.ToString() + "=" + iRetValue[1];

                                        if (iRetValue[1] > 0)
                                        {
                                            strSQL += ",VE_LADEN_STATUS=200";
                                        }

                                        strSQL += " WHERE VE_ID='" + SqlQuote(m_strVEID) + "'";

                                        using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
                                        {
                                            cDbCursorSql.SQLExecute(strSQL);
                                        }
                                    }
                                    
                                    // The editor returns to this page with a refresh whether or
                                    // not it ended with OK.
                                    s.ReturnToParent(true);
                                    return;
                                });
            }

        }

        /// <summary>
        /// Refreshes the dialog.
        /// </summary>
        public override void RefreshDialog()
        {
            // Rebuilds by creating a new instance with the same parent, mode, unit and resource
            // and giving it the saved handler; the graphic adapter is taken from the parent, which
            // must therefore be a WkBasicDialog.
            IWkModalDlgEventHandler ev = m_ModalEvent;
            ShowDialog(((WkBasicDialog)this.m_Parent).m_GrafikAdapter, this.m_Parent, this.m_bShowOnly, m_strVEID, this.m_Ressource).DoModalNotBlocking(ev);
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="grafikAdapter">The graphic adapter.</param>
        /// <param name="parent">The parent dialog.</param>
        /// <param name="showOnly">if set to <c>true</c> [show only].</param>
        /// <param name="strVEID">The STR ve identifier.</param>
        /// <param name="strRessource">The ressource.</param>
        /// <returns></returns>
        public static CLademittel_2Dlg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool showOnly, string strVEID, string strRessource)
        {
            // Only constructs the page; callers chain DoModalNotBlocking to receive the result.
            return new CLademittel_2Dlg(grafikAdapter, parent, showOnly, strVEID, strRessource);
        }

        #region VE-Stammdaetn

        /// <summary>
        /// Reads every Lademittel row ordered by LM_ID and attaches an HTML img tag per row, using
        /// the first stored attachment or the placeholder icon exported in the constructor; returns
        /// an empty list when the table is empty.
        /// </summary>
        private List<VE_LADEMITTEL_DATA> LoadTHM()
        {

            string strSQL = "SELECT LM_ID, LM_BEZEICHNUNG, LM_KURZ_BEZEICHNUNG FROM Lademittel ORDER BY LM_ID";

            var lmList = new List<VE_LADEMITTEL_DATA>();

            using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
            {
                cDbCursorSql.Open(strSQL);

                if (cDbCursorSql.MoveFirst())
                {
                    //Attachments unter ID "62" abfragen für LM-Icon
                    const int attachmentId = 62;
                    // The same size is used for width and height, so icons are square.
                    int iconSize = WkEnvironment.Instance.PreferredIconSizeWebView;

                    JalreRio.CStringArray attachments = new JalreRio.CStringArray();

                    do
                    {
                        VE_LADEMITTEL_DATA vdata = new VE_LADEMITTEL_DATA();

                        vdata.iLMID = cDbCursorSql.GetInt("LM_ID");
                        vdata.strBezeichnung = cDbCursorSql.GetString("LM_BEZEICHNUNG");

                        vdata.strKurzBezeichnung = cDbCursorSql.GetString("LM_KURZ_BEZEICHNUNG");


                        // Cleared for each row so attachments of the previous carrier are not
                        // reused.
                        attachments.Clear();

                        PrabordDB.Instance.m_Nachrichtenverarbeitung.GetStammAttachments(attachmentId, vdata.iLMID.ToString(), attachments);

                        if(attachments.Count == 0)
                        {
                            vdata.strIconname = "<img src='file://" + ((BusinessImplEnvironment)WkEnvironment.Instance).GetAttachmentDir() + ObdemexIcons.IDI_NO_IMG_AVAIL + "' width='"+iconSize+"' height='"+iconSize+"' />";
                        }
                        else
                        {
                            vdata.strIconname = "<img src='file://" + ((BusinessImplEnvironment)WkEnvironment.Instance).GetAttachmentDir() + attachments.GetAt(0) + "' width='" + iconSize + "' height='" + iconSize + "' />";
                        }


                        lmList.Add(vdata);

                    } while (cDbCursorSql.MoveNext());
                }

            }

            return lmList;
        }


        /// <summary>
        /// The list position i is paired with column VE_TM_(i+1), not matched by LM_ID, so the
        /// table relies on the order of LoadTHM. Zero counts are skipped; if the list is shorter, a
        /// placeholder row is added, e.g. VE_TM_3 = 4 with two carriers gives {3, "LM 3", "NO IMG
        /// 3", 4}. An unknown unit yields an empty table.
        /// </summary>
        private JalreRio.WkDataTable InsertList(string strVEID, out string strTpEntladen, out string strSortiment)
        {
            List<VE_LADEMITTEL_DATA> lmList = LoadTHM();

            strTpEntladen = null;
            strSortiment = null;
            var dt = new JalreRio.WkDataTable(); // NotDisposed!

            dt.Columns.Add("LM_ID", typeof(int));
            dt.Columns.Add("BEZEICHNUNG", typeof(string));
            dt.Columns.Add("ICON", typeof(string));
            dt.Columns.Add("ANZAHL", typeof(int));

            string strSQL = "SELECT VE_ID_TOURPOS_ENTLADEN, VE_WAREN_BEZEICHNUNG," +
                            "VE_TM_1, VE_TM_2, VE_TM_3, VE_TM_4, VE_TM_5, VE_TM_6, VE_TM_7, VE_TM_8, VE_TM_9, VE_TM_10 " +
                            string.Format(" FROM Versandeinheit WHERE VE_ID = '{0}'", SqlQuote(strVEID));

            using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
            {
                cDbCursorSql.Open(strSQL);
                if (cDbCursorSql.MoveFirst())
                {
                    strTpEntladen = cDbCursorSql.GetString("VE_ID_TOURPOS_ENTLADEN");
                    strSortiment = cDbCursorSql.GetString("VE_WAREN_BEZEICHNUNG");

                    for (int i = 0; i < 10; i++)
                    {
                        int iTM = cDbCursorSql.GetInt("VE_TM_" + (i + 1).ToString());

                        if (iTM != 0)
                        {
                            if (i < lmList.Count)
                            {
                                VE_LADEMITTEL_DATA tmpData = lmList[i];
                                dt.Rows.Add(new object[] {
                                    tmpData.iLMID,
                                    string.IsNullOrEmpty(tmpData.strKurzBezeichnung) ? tmpData.strBezeichnung : tmpData.strKurzBezeichnung,
                                    tmpData.strIconname,
                                    iTM
                                });
                            }
                            else
                            {
                                dt.Rows.Add(new object[] { i + 1, "LM " + (i + 1).ToString(), "NO IMG " + (i + 1).ToString(), iTM });
                            }
                        }
                    }
                }
            }


            return dt;
        }

        /// <summary>
        /// Escapes single quotes for use inside an SQL string literal.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private static string SqlQuote(string value)
        {
            // Doubles each single quote so the value stays inside its SQL string literal, e.g. a'b
            // becomes a''b; null is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion


       


        /// <summary>
        /// Cancels this instance.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {

            // Mirrors OnOk without writing anything: the Cancel result goes to the handler, or an
            // error is shown, and the page is disposed.
            if (this.m_ModalEvent == null)
            {
                this.ShowError(LNG.DE(74182 /* FEHLER: Modale Dialogtechnik für Page "{0}" nicht gegeben. */, this.GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                this.m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            Dispose();
        }

        #region IWkModalDlg Members

        /// <summary>
        /// Explicit interface member that forwards to the base page's ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }

        #endregion

        #region Converter

        /// <summary>
        /// Converts to WKImage.
        /// </summary>
        private class Lademittel_ToImageConverter : IWkTypeConverter
        {
            /// <summary>
            /// Graphic adapter kept for Convert to fetch the icon from.
            /// </summary>
            IWkGrafik grafikAdapter;
            public Lademittel_ToImageConverter(IWkGrafik ga)
            {
                this.grafikAdapter = ga;
            }

            /// <summary>
            /// Ignores position, type and source and returns the same carrier icon for every value.
            /// </summary>
            public object Convert(int pos, Type type, string source)
            {
                return grafikAdapter.GetImage(ObdemexIcons.IDI_LADEMITTEL);
            }
        }

        #endregion
    } 
}
