/*
 * Asks the driver to identify the tank at the current tour position and reports Ok or Cancel to a
 * handler. ShowDialogAllowed tells callers whether a tank is stored for the position. The
 * constructor loads the GasRueckerfassen mode and builds the page, and DoModalNotBlocking attaches
 * the handler. OnOk validates the entry with CheckDaten and then, depending on the mode and on
 * whether the start-of-position checklist applies, either runs that checklist or ends at once.
 * Every path that finishes the dialog goes through DialogBeenden, which notifies the handler and
 * disposes the page, and the menu opens checklists of configured activities.
 */
namespace BusinessLogik
{
    using System;
    using Interfaces;
    using JalreRio;
    using CommonUtilities;

    public partial class CTankIdentifikation : PrabordBasePage, Interfaces.IWkModalDlg
    {

        #region Deklarationen

        /// <summary>
        /// Set when the tour position's customer type is Q after trimming and upper-casing;
        /// otherwise it stays false.
        /// </summary>
        private Boolean m_bQuelle;
        /// <summary>
        /// Position-based GasRueckerfassen value with default 0, read once in InitializeData.
        /// CheckDaten uses it for mode 8, while OnOk reads the setting again.
        /// </summary>
        private int m_iGasRueckerfassung;
        /// <summary>
        /// Tank ID stored for the position, loaded in InitializePage. An entry equal to it passes
        /// CheckDaten.
        /// </summary>
        private string m_strTourPosTankID = "";

        private Interfaces.IWkModalDlgEventHandler m_ModalEvent = null;
        #endregion

        #region Properties



        #endregion

        #region Methoden


        /// <summary>
        /// Returns false when the position has no stored tank ID, so callers can skip the page, and
        /// true otherwise.
        /// </summary>
        public static Boolean ShowDialogAllowed()
        {
            string strTankID = TourenUtils.GetTourPosTankID(CBcSetup.Instance.m_strTourPosID, CBcSetup.Instance.m_strTourID);

            // Dialog wird erst gezeigt wenn bereits abgefragt wurde. 
            if (string.IsNullOrEmpty(strTankID))
            {
                return false;
            }

            return true;
        }
        //=================================================================
        #region Statische VI-C Aufrufe

        public static CTankIdentifikation ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CTankIdentifikation(grafikAdapter, parent);
        }


        public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
            this.m_ModalEvent = weiter;
            return this;
        }
        #endregion

        //=================================================================


        public CTankIdentifikation(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(502, grafikAdapter, parent, true)
        {
            InitializeData();
            this.InitializePage();
        }


        private void InitializeData()
        {
            // Reads the GasRueckerfassen entry by position (arguments 2 and 0) with default 0. The
            // values 8, 10 and 11 select branches in CheckDaten and OnOk.
            m_iGasRueckerfassung = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0")));

            string strTPK_Art = TourenUtils.GetTourPosKdArt(CBcSetup.Instance.m_strTourPosID, CBcSetup.Instance.m_strTourID);

            strTPK_Art = strTPK_Art.Trim().ToUpper();

            if (strTPK_Art == CWKLNG.NOWKT("Q"))
            {
                m_bQuelle = true;
            }
        }


        /// <summary>
        /// The tank number field IDC_EDIT_TANK_NR that CheckDaten compares with the tank of the
        /// tour position; the menu offers the checklists of the configured activities.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            m_strTourPosTankID = TourenUtils.GetTourPosTankID(CBcSetup.Instance.m_strTourPosID, CBcSetup.Instance.m_strTourID);

            SetTitel(LNG.DE(CWKLNG.WKT_(77866)));

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            // Comma-separated activity IDs, where empty pieces, such as those from a trailing
            // comma or an empty setting, are skipped. For example "5,12," yields items for 5 and
            // 12, each added only when that action's checklist is to be shown. The ID is passed as
            // the item's first argument.
            string[] taetigkeiten = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("MainMenue_Taetigkeiten"), "").Split(',');
            foreach (string strTaetigkeit in taetigkeiten)
            {
                if (string.IsNullOrEmpty(strTaetigkeit))
                    continue;
                int iId = WkUtil.ToInt(strTaetigkeit);
                if (CCheckListe.ShowCheckListe(TourenUtils.GetAktionCheckListenID(iId)))
                    AddMenueBarItem(strTaetigkeit, VISIBLE, TourenUtils.GetAktionBez(iId), new EventHandler(OnChecklisteZurTaetigkeit));
            }

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(77866)), NullWkEventHandler);
            AddEditBox(CWKLNG.NOWKT("IDC_EDIT_TANK_NR"), BelowPreviousElement, EditTextProps(1), string.Empty, new WkEventHandler(OnOk)).DoFocus();

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Recovers the activity ID from the clicked element's name by removing "menue_", so
        /// menue_12 gives 12. It then opens that activity's checklist over this page.
        /// </summary>
        public void OnChecklisteZurTaetigkeit(Object sender, EventArgs args)
        {
            string strID = ((IWkGrafikElement)sender).Name;
            strID = strID.Replace(CWKLNG.NOWKT("menue_"), "");

            CCheckListe.ChecklisteZurTaetigkeit(m_GrafikAdapter, this, strID, true);
        }



        public void OnOk(Object sender, EventArgs e)
        {
            Boolean bOK = true;
            // CheckDaten has already shown its message for an invalid entry, so the page simply
            // stays open.
            if (!CheckDaten(bOK))
            {
                return;
            }
            if (!bOK)
            {
                DialogBeenden(bOK);
                return;
            }

            // The mode is read again here. With 10 or 11 the dialog closes at once without any
            // checklist.
            int iGasRueckerfassung = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0")));
            if (iGasRueckerfassung == 10)       // Lademenge brutto modus
            {
                DialogBeenden(bOK);
                return;
            }
            else if (iGasRueckerfassung == 11)  // Eigenverbrauch nicht bearbeiten
            {
                DialogBeenden(bOK);
                return;
            }

            // The start-of-position checklist runs only if it applies. In mode 8 a question comes
            // first, and its second handler closes the dialog without the checklist.
            Boolean bCheckListeGefunden = CCheckListe.ShowCheckListe(CCheckListe.CHECKLISTE_TOURPOS_BEGINN);
            if (bCheckListeGefunden)
            {
                if (iGasRueckerfassung == 8)    // Nachkontrolle Tankdruck
                {
                    ShowQuestion(LNG.DE(CWKLNG.WKT_(78386)),
                        (s, r) =>
                        {
                            ChecklisteBearbeiten(bOK);
                        },
                        (s2, r2) =>
                        {
                            DialogBeenden(bOK);
                        });
                }
                else
                {
                    ChecklisteBearbeiten(bOK);
                }
            }
            else
            {
                DialogBeenden(bOK);
            }
        }

        /// <summary>
        /// Opens the start-of-position checklist over this page. Cancelling it returns to this page
        /// with a refresh, so the tank entry can be confirmed again; finishing it with OK closes
        /// this dialog.
        /// </summary>
        private void ChecklisteBearbeiten(Boolean bOK)
        {
            CCheckListe.ShowDialog(m_GrafikAdapter, this, CCheckListe.CHECKLISTE_TOURPOS_BEGINN, "", true).DoModalNotBlocking((s1, r1) =>
            {
                if (r1.Status == Interfaces.WkModalDlgResult.CANCEL)
                {
                    s1.ReturnToParent(true);
                }
                else if (r1.Status == Interfaces.WkModalDlgResult.OK)
                {
                    DialogBeenden(bOK);
                }
            });
        }


        /// <summary>
        /// Hides the soft keyboard before handing control back. With a handler it reports Ok or
        /// Cancel according to bOK and disposes the page. Without one it shows the class-name error
        /// and returns to the parent without disposing.
        /// </summary>
        private void DialogBeenden(Boolean bOK)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (this.m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                this.ReturnToParent(false);
                return;
            }

            if (bOK)
            {
                this.m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            else
            {
                this.m_ModalEvent(this, WkModalDlgResult.Cancel);

            }
            Dispose();
        }


        /// <summary>
        /// Returns true when the entry may be used and shows the matching error otherwise. The
        /// checks run in this order: an empty entry fails, then in mode 8 an entry equal to the
        /// customer's trimmed Name2 passes, then an entry equal to the stored tank ID passes. For
        /// example, with stored ID T100, an entry T200 that exists and is on the tour shows the
        /// on-tour message.
        /// </summary>
        private Boolean CheckDaten(Boolean bOK)
        {

            string strValue = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_EDIT_TANK_NR"))).Text;

            bOK = true;

            if (string.IsNullOrEmpty(strValue))
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77866)));
                return false;
            }

            if (m_iGasRueckerfassung == 8)      // Nachkontrolle Tankdruck
            {
                // An empty trimmed Name2 turns this early acceptance off.
                string strKeneTankNrPref = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID).strName2.Trim();
                if (!string.IsNullOrEmpty(strKeneTankNrPref))
                {
                    if (strValue == strKeneTankNrPref)
                    {
                        return true;
                    }
                }
            }

            // m_strTourPosTankID holds the stored tank ID, so any entry not matched above that differs
            // from it goes through the lookup and is rejected: the message depends only on whether the tank
            // exists and whether it is on the tour.
            if (strValue != m_strTourPosTankID)
            {
                Boolean bTankExist = TourenUtils.ExistTankInSystem(strValue);
                if (!bTankExist)
                {
                    ShowError(LNG.DE(CWKLNG.WKT_(77868)));
                    // Only the unknown-tank case puts the focus back on the entry field.
                    GetElement(CWKLNG.NOWKT("IDC_EDIT_TANK_NR")).DoFocus(1);
                    return false;
                }
                else
                {
                    if (TourenUtils.ExistTankOnTour(strValue))
                    {
                        ShowError(LNG.DE(CWKLNG.WKT_(77869)));
                        return false;
                    }
                    else
                    {
                        ShowError(LNG.DE(CWKLNG.WKT_(77870)));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Ends like DialogBeenden with Cancel, except that the page is disposed even when no
        /// handler was set.
        /// </summary>
        public override void OnCancel(Object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (this.m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            Dispose();

        }

        /// <summary>
        /// Forwards the interface call to the inherited ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return this.ReturnToParent(refreshDialog);
        }

        #endregion

    }
}
