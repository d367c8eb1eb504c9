/*
 * Runs a page for handing over a tour: the user types a tour number, picks a date through a
 * date-entry dialog and a driver through a person-selection dialog. ShowDialog only builds the
 * page, so the caller must then call DoModalNotBlocking to register the handler that receives the
 * result. On OK the input is checked and normalised into the public fields, the handler is called
 * with Ok, and the page disposes itself. Cancel calls the same handler with Cancel. If no handler
 * was registered, both paths show an error and return to the parent instead.
 */
namespace BusinessLogik
{
    using Interfaces;
    using PageBase;
    using System;
    using JalreRio;

    public class CTourUebergeben : PrabordBasePage, IWkModalDlg
    {
        // Datenfelder
        public string m_strTour;   
        /// <summary>
        /// Tag, Monat and Jahr are set only in OnOk, after the date has passed CheckDatum.
        /// </summary>
        public string m_strTag; 
        public string m_strMonat;
        public string m_strJahr;
        /// <summary>
        /// Driver number and name start from the setup driver and are replaced by a selection in
        /// OnAuswahlFahrer.
        /// </summary>
        public string m_strFahrerNr;
        public string m_strFahrerName;

        /// <summary>
        /// Stays null until DoModalNotBlocking is called; OnOk and OnCancel test it before
        /// notifying.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        public static CTourUebergeben ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CTourUebergeben(grafikAdapter, parent);
        }

        /// <summary>
        /// Defaults to the current date and time when the page is created; only the day part is
        /// shown and returned.
        /// </summary>
        private COleDateTime m_odtTourDatum = COleDateTime.Current();

        public CTourUebergeben(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(145, grafikAdapter, parent, true)
        {
            // InitializeData must run first because InitializePage puts m_strFahrerName and
            // m_strFahrerNr into the driver chooser and label.
            InitializeData();
            InitializePage();
        }

        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            // Only stores the handler; the page is returned so the caller can show it.
            m_ModalEvent = weiter;

            return this;
        }

        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();

            AddFiller(AutoID, BelowPreviousElement, 1);
            // The element IDs given here are the keys that GetElement uses later to read the tour
            // or update the date and driver texts.
            AddEditBox(CWKLNG.NOWKT("IDC_TOUR"), BelowPreviousElement, EditTextProps(), "", NullWkEventHandler).DoFocus();
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            AddChooser(CWKLNG.NOWKT("IDC_TOUR_DATUM"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_DATUM_ZEIT),
                m_odtTourDatum.ToString("dd.MM.yyyy"), CWKLNG.WKT_(47448), new WkEventHandler(OnEingabeTourDatum));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            AddChooser(CWKLNG.NOWKT("IDC_FAHRER_NAME"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRER),
                m_strFahrerName, null, new WkEventHandler(OnAuswahlFahrer));
            AddLabel(CWKLNG.NOWKT("IDC_FAHRER"), BelowPreviousElement, Size_WrapContent, m_strFahrerNr, NullWkEventHandler);
            ResumePageLayout(RootElement);
        }

        private void InitializeData()
        {
            // With no setup driver, both driver fields stay null.
            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
            {
                m_strFahrerNr = CBcSetup.Instance.m_strFahrer;
                m_strFahrerName = TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strFahrer, false);
                // The name lookup may give null, so the comma replacement is guarded.
                if (m_strFahrerName != null)
                    m_strFahrerName = m_strFahrerName.Replace(",", " ");
            }
        }

        protected void OnEingabeTourDatum(object sender, EventArgs args)
        {
            string strMessage = CWKLNG.WKT_(47448);
            CDatumEingabe.ShowDialog(m_GrafikAdapter, this, strMessage, m_odtTourDatum).
                DoModalNotBlocking((s, r)
                    =>
                {
                    // Cancel returns to this page and keeps the old date.
                    if (r.Status == WkModalDlgResult.CANCEL)
                    {
                        s.ReturnToParent(false);
                        return;
                    }

                    CDatumEingabe dlg = (CDatumEingabe)s;

                    // Uses the same dd.MM.yyyy format as the chooser's first text, so the display
                    // stays consistent.
                    if (r.Status == WkModalDlgResult.OK)
                    {
                        //übernimmt die neu eingegebenen Werte
                        m_odtTourDatum = dlg.m_odtDatum;
                        //aktualisiert den Text
                        m_GrafikAdapter.UpdateText(this.GetElement("IDC_TOUR_DATUM"),
                            m_odtTourDatum.ToString("dd.MM.yyyy"));
                        s.ReturnToParent(false);
                    }
                }
                );
        }

        public void OnAuswahlFahrer(object sender, EventArgs e)
        {
            // The selection is preselected with the setup driver, not with a driver chosen earlier
            // on this page.
            CPersonAuswahl.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strFahrer).DoModalNotBlocking((s, r) =>
                {
                    if (r.Status == WkModalDlgResult.OK)
                    {
                        // Element 0 holds the name and an optional element 1 holds the number; a
                        // null or empty result leaves both fields unchanged.
                        string[] str = (string[])r.Value;
                        if (str == null || str.Length == 0) return;

                        //Name des Fahrers anzeigen:
                        m_strFahrerName = str[0];
                        m_GrafikAdapter.UpdateText(this.GetElement("IDC_FAHRER_NAME"),
                            m_strFahrerName);

                        // With only one element, the new name is shown next to the previous
                        // number.
                        if (str.Length > 1)
                        {
                            m_strFahrerNr = str[1];
                            m_GrafikAdapter.UpdateText(this.GetElement("IDC_FAHRER"),
                                m_strFahrerNr);
                        }
                    }

                    // Reached for OK and for any other status, and always asks the parent to
                    // refresh.
                    s.ReturnToParent(true);
                });
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }

            // Runs after both branches, so the page is disposed once the handler has been called
            // or the error shown.
            this.Dispose();
        }

        private void OnOk(object sender, EventArgs args)
        {
            // Hides the soft keyboard before the edit box is read.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            m_strTour = ((IWkHasText)this.GetElement("IDC_TOUR")).Text;
            // An empty tour shows an error and keeps the page open for correction.
            if(string.IsNullOrEmpty(m_strTour))
            {
                ShowError(CWKLNG.WKT_(47447));
                return;
            }

            // Appends five CWKLNG.BL and then cuts the result to at most six characters, which
            // also shortens longer input.
            m_strTour += CWKLNG.BL + CWKLNG.BL + CWKLNG.BL + CWKLNG.BL + CWKLNG.BL;
            if (m_strTour.Length > 6)
                m_strTour = m_strTour.Substring(0, 6);

            // CheckDatum shows its own error, so the page just stays open.
            if (!CheckDatum(m_odtTourDatum)) return;
            {
                // In the yyyyMMdd string the day is at positions 6–7, the month at 4–5 and the
                // year at 0–3.
                string str = m_odtTourDatum.ToString("yyyyMMdd");
                m_strTag = StringUtils.Substring(str, 6, 2);
                m_strMonat = StringUtils.Substring(str, 4, 2);
                m_strJahr = StringUtils.Substring(str, 0, 4);
            }

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            this.Dispose();
        }

        private bool CheckDatum(COleDateTime odtDatum)
        {
            bool bOk = true;

            COleDateTime oDATETIME = COleDateTime.Current();
            // The date is rejected when IsValid fails against WkUtil.DATETIME_2002.
            if (!COleDateTime.IsValid(odtDatum, WkUtil.DATETIME_2002))
                bOk = false;
            

            if (!bOk)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(6130)));
                return false;
            }
            return true;
        }

        /// <summary>
        /// The explicit interface member forwards to the page's own ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }
}
