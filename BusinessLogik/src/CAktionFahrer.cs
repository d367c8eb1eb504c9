/*
 * Shows a modal page with two driver actions, logging off and changing driver, and an optional
 * headline above them. As with the other pages, the caller gets the page from ShowDialog and
 * registers a handler with DoModalNotBlocking. Both actions clear the stored first driver ID and
 * report OK through DoModalEvent, and cancel reports Cancel. Every path disposes the page
 * afterwards.
 */
using System;
using PageBase;
using JalreRio;
using Interfaces;

namespace BusinessLogik
{
    public class CAktionFahrer : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Null until DoModalNotBlocking is called; every exit checks it and shows an error instead
        /// when it is missing.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;
        private string m_strHeadline;

        static public CAktionFahrer ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strHeadline)
        {
            return new CAktionFahrer(grafikAdapter, parent, strHeadline);  //"PrabordBasePage" ruft im Konstruktor "ShowPage() = DisplayPageNow" auf!
        }

        #region IWkModalDlg Members

        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;

            return this;
        }

        #endregion


        public CAktionFahrer(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strHeadline) :
            base(716, grafikAdapter, parent, true)
        {
            // The headline must be stored before InitializePage, which uses it for the title and
            // the optional label.
            m_strHeadline = strHeadline;
            // Ruft "DisplayPage" auf - Jeder sollte am Ende seines Konstruktors "InitializePage()" aufrufen
            this.InitializePage();
        }

        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(m_strHeadline);
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), OnCancel);
            AddMenueBarSpace(0.7, 0.2);

            // The label and separator line are added only when a headline was given.
            if (!string.IsNullOrEmpty(m_strHeadline))
            {
                AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strHeadline, NullWkEventHandler);
                AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            }

            AddChooser(CWKLNG.NOWKT("IDC_FAHRER_ABMELDEN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRER_ABMELDEN),
                LNG.DE(CWKLNG.WKT_(73130)), null, new WkEventHandler(OnFahrerAbmelden));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            // The change-driver chooser shows the current first driver's name as its text.
            AddChooser(CWKLNG.NOWKT("IDC_FAHRER_WECHSEL"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRER_WECHSEL),
                TourenUtils.GetPersonNameVorname(ThreadData.Instance.m_strFahrer1ID, false) + CWKLNG.BL, LNG.DE(CWKLNG.WKT_(72992)), new WkEventHandler(OnFahrerWechsel));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            ResumePageLayout(RootElement);
        }

        public override void OnDestroy()
        {
            this.EventLog(LNG.DE(CWKLNG.WKT_(72971), this.GetType()));
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), 
                    //"ERROR! Calling {0} without Event Handler!"
                    this.GetType().Name));

                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }

            Dispose();
        }

        public void OnFahrerAbmelden(object sender, EventArgs e)
        {
            // The logoff runs only after the question is confirmed. Confirming clears the manual
            // telemetry context, the vehicle plate and the driver ID, then logs off automatically
            // and reports OK. The second handler is empty, so declining just leaves the page open.
            ShowQuestion(LNG.DE(CWKLNG.WKT_(72995)),//"Möchten Sie Ihren\nFahrer wirklich\nabmelden?"
                new EventHandler((object s, EventArgs r) => 
                {
                    ThreadData.Instance.SetKontextTelemetrieManuell(false);
                    ThreadData.Instance.m_strFazKennzeichen = string.Empty;
                    ThreadData.Instance.m_strFahrer1ID = string.Empty;
                    TourenUtils.FahrerAbmeldenAutomatik(false);

                    DoModalEvent();
                    
                }),
                new EventHandler((object s2, EventArgs r2) =>
                {

                }));
 
        }

        public void OnFahrerWechsel(object sender, EventArgs e)
        {
            // Unlike logoff, this clears only the driver ID and leaves the vehicle plate and
            // telemetry context unchanged.
            ThreadData.Instance.m_strFahrer1ID = string.Empty;
            DoModalEvent();
        }

        /// <summary>
        /// Shared end of both driver actions: it reports OK, or shows an error without a handler,
        /// and then disposes the page.
        /// </summary>
        public void DoModalEvent()
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182),
                    //"ERROR! Calling {0} without Event Handler!"
                    this.GetType().Name));

                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            Dispose();
        }

        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }
    }
}
