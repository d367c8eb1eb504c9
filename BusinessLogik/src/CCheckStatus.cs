/*
 * Edits the status of one check. The constructor loads the check's name and description from the
 * Checks table by CHECK_ID, passes both through StammdatenUebersetzung and builds the page, with
 * the done checkbox and the remark box prefilled from the caller's values. The menu bar offers a
 * text snippet picker that appends to the remark and, when the Bilder/FotoFunktionen setting is
 * "1", photo management for this check. OK copies the checkbox and remark back into public fields
 * before calling the handler that DoModalNotBlocking registered. Cancel only reports Cancel, and
 * both dispose the page.
 */
using System;
using System.Collections.Generic;
using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
    public class CCheckStatus : PrabordBasePage, IWkModalDlg
    {
        int m_iCheckID;
        /// <summary>
        /// Public so the result handler can read the done state. OnOk writes the checkbox state
        /// here before calling the handler, and OnCancel leaves the constructor value in place.
        /// </summary>
        public bool m_bErledigt;
        public string m_strBemerkung;
        string m_strCheckName;
        string m_strCheckBeschreibung;
        private IWkModalDlgEventHandler m_ModalEvent;

        public static CCheckStatus ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iCheckID, bool bErledigt, string strBemerkung)
        {
            return new CCheckStatus(grafikAdapter, parent, iCheckID, bErledigt, strBemerkung);
        }

        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public CCheckStatus(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iCheckID, bool bErledigt, string strBemerkung)
            : base((int)WkFensterGrService.CheckStatus, grafikAdapter, parent, true)
        {
            m_iCheckID = iCheckID;
            m_bErledigt = bErledigt;
            m_strBemerkung = strBemerkung;

            CDbCursorSql dbc = new CDbCursorSql();
            // The ID is formatted into the query text, so ID 17 selects CHECK_ID = 17.
            String sqlCommand = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT * FROM Checks WHERE CHECK_ID = {0}"), m_iCheckID);
            dbc.Open(sqlCommand);
            // Without a matching row, the name and description stay null: the title is set to null
            // and the description label is skipped by the IsNullOrEmpty check.
            if (dbc.MoveFirst()) {
               m_strCheckName = StammdatenUebersetzung((int)WkStammes.Checks, iCheckID.ToString(), dbc.GetString(PrabordDB.CWKLNG.NOWKT("CHECK_NAME")));
               m_strCheckBeschreibung = StammdatenUebersetzung((int)WkStammes.CheckBeschreibung, iCheckID.ToString(), dbc.GetString(PrabordDB.CWKLNG.NOWKT("CHECK_BESCHREIBUNG")));
            }

            InitializePage();
        }

        /// <summary>
        /// The check's name and description, the done box CB_ERLEDIGT and the remark IDC_TEXT that
        /// OnOk reads back; text snippets and photos from the bars.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(m_strCheckName);

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            AddMenueBarItem(PrabordIcons.IDI_BEMERKUNG, VISIBLE, CWKLNG.NOWKT("OnTextbausteine"), new EventHandler(OnTextbausteine));
            // The photo item appears only when the Bilder/FotoFunktionen setting reads "1", and
            // OnFotoverwaltung repeats the same test.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Bilder"), CWKLNG.NOWKT("FotoFunktionen"), CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("1"))
            {
                AddMenueBarItem(PrabordIcons.IDI_FOTO, VISIBLE, LNG.DE(CWKLNG.WKT_(73725)), new EventHandler(OnFotoverwaltung));
            }

            if (!string.IsNullOrEmpty(m_strCheckBeschreibung))
            {
                AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strCheckBeschreibung, NullWkEventHandler);
            }
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            AddCheckBox(CWKLNG.NOWKT("CB_ERLEDIGT"), BelowPreviousElement, Size_WrapContent, m_strCheckName, new WkEventHandler(OnClickCheckbox));
            ((IWkHasChecked)GetElement(CWKLNG.NOWKT("CB_ERLEDIGT"))).Checked = m_bErledigt;

            AddEditBox(CWKLNG.NOWKT("IDC_TEXT"), BelowPreviousElement, EditTextProps(1), m_strBemerkung, NullWkEventHandler);

            ResumePageLayout(RootElement);
        }

        //Checkbox geklickt
        void OnClickCheckbox(object sender, EventArgs args)
        {
        }

        public void OnTextbausteine(object sender, EventArgs args)
        {
            //Textbausteinauswahl öffnen

            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // Without a registered handler the picker is not opened; the error is shown and this
            // page returns to its parent instead.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Versehentlich ohne Modal-EventHandler aufgerufen: {0}", GetType().Name));

                base.ReturnToParent(false);
                return;
            }

            CAuswahlTextbaustein.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
                (IWkModalDlg s, WkModalDlgResult r) =>
                {
                    // On Cancel, ReturnToParent(true) is called on the picker and the remark is
                    // left unchanged.
                    if (r.Status == WkModalDlgResult.CANCEL)
                    {
                        s.ReturnToParent(true);

                    }
                    else
                    {
                        CAuswahlTextbaustein dlgTextbausteine =
                                        dlgTextbausteine = (CAuswahlTextbaustein)s;
                        // On OK the snippet is read from the picker before it returns to this
                        // page, then appended to whatever IDC_TEXT currently holds with no
                        // separator: "Seal ok" plus "Replaced" gives "Seal okReplaced". Statuses
                        // other than OK and CANCEL change nothing.
                        if (r.Status == WkModalDlgResult.OK)
                        {
                            String strTextbaustein = dlgTextbausteine.Textbaustein;
                            s.ReturnToParent(false);

                            String strTextAlt = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_TEXT"))).Text;
                            String strTextNeu = strTextAlt + strTextbaustein;

                            m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_TEXT")), strTextNeu);
                        }
                    }
                });
        }

        /// <summary>
        /// Replaced by a new empty list on every photo-management call and handed to
        /// CFotoVerwaltung, so it always refers to the list from the latest call.
        /// </summary>
        public List<PHOTO_DATA> FotoDataList
        {
            get; private set;
        }

        public void OnFotoverwaltung(object sender, EventArgs args)
        {
            if (WkSessionData.Instance.INI_Ablauf.GetString(("Bilder"), "FotoFunktionen", "0") == "1")
            {
                MobileMain.GetOsAdapter().WaitCursor().Start(LNG.DE("Fotoverwaltung") + " ...",
                    60,
                    (object s, EventArgs r) =>
                    {
                        // The list is created inside the wait-cursor callback, right before the
                        // photo dialog that receives it is opened.
                        FotoDataList = new List<PHOTO_DATA>();
                        CFotoVerwaltung.ShowDialog(m_GrafikAdapter, this,
                            CFotoVerwaltung.FOTO_OBJECT_CHECK_PRUEFERGEBNIS,
                            m_iCheckID.ToString(),
                            FotoDataList);
                    });
            }
        }

        public void OnOk(object sender, EventArgs e)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // Both controls are read before the handler runs, so the handler sees the edited
            // values in m_bErledigt and m_strBemerkung.
            m_bErledigt = ((IWkHasChecked)GetElement("CB_ERLEDIGT")).Checked;
            m_strBemerkung = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_TEXT"))).Text;
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Versehentlich ohne Modal-EventHandler aufgerufen: {0}", GetType().Name));

                base.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            Dispose();
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Versehentlich ohne Modal-EventHandler aufgerufen: {0}", GetType().Name));

                base.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            // Disposes in both branches, after either the handler or the return to the parent.
            Dispose();
			
        }

        /// <summary>
        /// Lets handlers that receive this page as IWkModalDlg return it to its parent. It forwards
        /// to the base.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }
    }
}
