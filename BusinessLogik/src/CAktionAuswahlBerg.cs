/*
 * A modal page offering seven signing contexts as choosers. Each chooser handler writes its
 * context into the static field on CUnterschriftBerg and then opens the signature dialog through
 * UnterschriftDialogOeffnen; a confirmed signature is copied into the two public fields and the
 * signature dialog returns here. The page itself ends only through the menu-bar cancel, which
 * reports Cancel, or the top button, which reports Ok after a yes/no question. DoModalNotBlocking
 * must attach the continuation before either exit is used; otherwise both exits show an error and
 * return to the parent, and both dispose the page.
 */
using System;
using PageBase;
using JalreRio;
using Interfaces;

namespace BusinessLogik
{
    /// <summary>
    /// Screen that opens signed delivery and invoice documents; each button sets the signing
    /// context before the shared signature dialog opens.
    /// </summary>
    public class CAktionAuswahlBerg : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Continuation set by DoModalNotBlocking; it stays null until then, and both exit paths
        /// test it before calling.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// The caller chains DoModalNotBlocking on the returned page, which the constructor has
        /// already shown, to receive the result.
        /// </summary>
        static public CAktionAuswahlBerg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CAktionAuswahlBerg(grafikAdapter, parent);  //"PrabordBasePage" ruft im Konstruktor "ShowPage() = DisplayPageNow" auf!
        }

        #region IWkModalDlg Members

        /// <summary>
        /// Stores the handler and returns at once without blocking; returning this is what allows
        /// ShowDialog(...).DoModalNotBlocking(...) as one expression.
        /// </summary>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;

            return this;
        }

        #endregion


        /// <summary>
        /// Page id 550 is handed to the base page, which displays it from its constructor.
        /// </summary>
        public CAktionAuswahlBerg(IWkGrafik grafikAdapter, IWkBasicDialog parent) :
            base(550, grafikAdapter, parent, true)
        {
            // Ruft "DisplayPage" auf - Jeder sollte am Ende seines Konstruktors "InitializePage()" aufrufen
            this.InitializePage();
        }

        /// <summary>
        /// One chooser per signing context; each opens the signature dialog for it.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel("");
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            // The top button is the only path that ends this page with Ok; the choosers never
            // close it.
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();

            // The visible text is the enum member name from ToString, for example "eLieferschein",
            // not a translated string; the IDC_ element names are not read by any handler here.
            AddChooser(CWKLNG.NOWKT("IDC_LIEFERSCHEIN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_BEARBEITEN),
                CUnterschriftBerg.KontextBerg.eLieferschein.ToString(), null, new WkEventHandler(OnLieferschein));
            // A separator line follows every chooser, each with its own automatic id.
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            AddChooser(CWKLNG.NOWKT("IDC_BARRECHNUNG"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_BEARBEITEN),
                CUnterschriftBerg.KontextBerg.eBarRechnung.ToString(), null, new WkEventHandler(OnBarRechnung));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            AddChooser(CWKLNG.NOWKT("IDC_SOFORTRECHNUNGMITZAHLUNG"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_BEARBEITEN),
                CUnterschriftBerg.KontextBerg.eSofortRechnungMitZahlung.ToString(), null, new WkEventHandler(OnSofortrechnungMitZahlung));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            AddChooser(CWKLNG.NOWKT("IDC_SOFORTRECHNUNGOHNEZAHLUNG"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_BEARBEITEN),
                CUnterschriftBerg.KontextBerg.eSofortRechnungOhneZahlung.ToString(), null, new WkEventHandler(OnSofortrechnungOhneZahlung));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            AddChooser(CWKLNG.NOWKT("IDC_ALTBATTERIEN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_BEARBEITEN),
                CUnterschriftBerg.KontextBerg.eAltBatterien.ToString(), null, new WkEventHandler(OnAltBatterien));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            AddChooser(CWKLNG.NOWKT("IDC_NURZAHLUNG"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_BEARBEITEN),
                CUnterschriftBerg.KontextBerg.eNurZahlung.ToString(), null, new WkEventHandler(OnNurZahlung));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            AddChooser(CWKLNG.NOWKT("IDC_WARENRUECKGABE"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_BEARBEITEN),
                CUnterschriftBerg.KontextBerg.eWarenRueckgabe.ToString(), null, new WkEventHandler(OnWarenRueckgabe));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            // Layout resumes only after every element has been added.
            ResumePageLayout(RootElement);
        }

        public override void OnDestroy()
        {
            // Only writes an event-log entry with the page type; no state is released here.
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
                // The handler runs before Dispose, so it still sees a live page.
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }

            // Dispose runs on both paths, after the error return as well as after the handler.
            Dispose();
        }

        /// <summary>
        /// Ending the action needs a confirmation; answering no does nothing and keeps the page
        /// open.
        /// </summary>
        public void OnOk(object sender, EventArgs e)
        {
            // The yes handler holds the whole exit; the no handler is empty, so declining leaves
            // everything unchanged.
            ShowQuestion(LNG.DE(CWKLNG.WKT_(81570)),//"Soll die Aktion wirklich\nbeendet werden?"
                new EventHandler((object s1, EventArgs r1)=>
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
                        // The Ok result carries no value; any signature data sits in
                        // m_strLetzteUnterschrift and m_strLetzterMitarbeiterName.
                        m_ModalEvent(this, WkModalDlgResult.Ok);
                    }

                    Dispose();
                }),
                new EventHandler((object s2, EventArgs r2) =>
                {

                }));
        }

        private void OnLieferschein(object sender, EventArgs args)
        {
            // The context is a static field on CUnterschriftBerg, so it must be set before the
            // dialog is built and applies to whichever signature dialog opens next.
            CUnterschriftBerg.m_eKontext = CUnterschriftBerg.KontextBerg.eLieferschein;
            UnterschriftDialogOeffnen();
        }

        private void OnBarRechnung(object sender, EventArgs args)
        {
            // Every chooser handler follows this same two-step pattern and differs only in the
            // enum value written.
            CUnterschriftBerg.m_eKontext = CUnterschriftBerg.KontextBerg.eBarRechnung;
            UnterschriftDialogOeffnen();
        }

        private void OnSofortrechnungMitZahlung(object sender, EventArgs args)
        {
            CUnterschriftBerg.m_eKontext = CUnterschriftBerg.KontextBerg.eSofortRechnungMitZahlung;
            UnterschriftDialogOeffnen();
        }

        private void OnSofortrechnungOhneZahlung(object sender, EventArgs args)
        {
            CUnterschriftBerg.m_eKontext = CUnterschriftBerg.KontextBerg.eSofortRechnungOhneZahlung;
            UnterschriftDialogOeffnen();
        }

        private void OnAltBatterien(object sender, EventArgs args)
        {
            CUnterschriftBerg.m_eKontext = CUnterschriftBerg.KontextBerg.eAltBatterien;
            UnterschriftDialogOeffnen();
        }

        private void OnNurZahlung(object sender, EventArgs args)
        {
            CUnterschriftBerg.m_eKontext = CUnterschriftBerg.KontextBerg.eNurZahlung;
            UnterschriftDialogOeffnen();
        }

        private void OnWarenRueckgabe(object sender, EventArgs args)
        {
            CUnterschriftBerg.m_eKontext = CUnterschriftBerg.KontextBerg.eWarenRueckgabe;
            UnterschriftDialogOeffnen();
        }

        /// <summary>
        /// Both fields are null until a signature dialog returns OK, and each later OK overwrites
        /// them, so only the most recent signature is kept.
        /// </summary>
        public string m_strLetzteUnterschrift;
        public string m_strLetzterMitarbeiterName;

        /// <summary>
        /// On OK the last signature and employee name are kept on this page for later reading; this
        /// page stays open in either case.
        /// </summary>
        private void UnterschriftDialogOeffnen()
        {
            // Cancel and OK both call ReturnToParent(false) on the signature dialog, coming back
            // here without a refresh; a status that is neither leaves the callback without action.
            CUnterschriftBerg.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking((s, r) =>
            {
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(false);
                    return;
                }

                CUnterschriftBerg dlg = (CUnterschriftBerg)s;

                if (r.Status == WkModalDlgResult.OK)
                {
                    // Values are copied before the signature dialog returns to its parent.
                    m_strLetzteUnterschrift = dlg.Unterschrift;
                    m_strLetzterMitarbeiterName = dlg.MitarbeiterName;
                    s.ReturnToParent(false);
                }
            });
        }

        /// <summary>
        /// Explicit interface member that only forwards to the base page, so a caller holding this
        /// page as IWkModalDlg reaches the base implementation.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }
    }
}
