/*
 * Small modal dialog for a tour stop with two choices: interrupt (Unterbrechen) or cancel
 * (Abbrechen). Each choice sets TourPosUnterbrechen, true or false, and then closes through OnOK,
 * which reports Ok to the callback stored by DoModalNotBlocking. OnCancel reports Cancel instead,
 * and both paths dispose the dialog, so callers read TourPosUnterbrechen inside the callback.
 */
using System;

using JalreRio;
using Interfaces;


using System.Data;

using BusinessLogik;

namespace BusinessLogik
{
    public class CEntladenUnterbrechen : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// False unless the interrupt path ran, so it is also false after Cancel.
        /// </summary>
        public bool TourPosUnterbrechen { get; private set; }

        IWkModalDlgEventHandler m_ModalEvent = null;
        string m_strTourPosID = null;
        public static CEntladenUnterbrechen ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, String tourPosID)
        {
            return new CEntladenUnterbrechen(grafikAdapter, parent, tourPosID);
        }

        new public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public CEntladenUnterbrechen(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tourPosID)
            : base(350, grafikAdapter, parent, true)
        {
            m_strTourPosID = tourPosID;
            InitializePage();
        }

        /// <summary>
        /// Two choices for the stop: interrupt it or cancel it.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(string.Empty);

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddChooser(CWKLNG.NOWKT("IDC_UNTERBRECHEN"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_TOURPOS_PAUSIERT), LNG.DE(CWKLNG.WKT_(73393)), null, new WkEventHandler(OnUnterbrechen));
            AddChooser(CWKLNG.NOWKT("IDC_ABBRECHEN"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_TOURPOS_STORNIERT), LNG.DE(CWKLNG.WKT_(73395)), null, new WkEventHandler(OnAbbrechen));

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Only writes a log entry when the dialog is destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            EventLog(JalreRio.LNG.DE(CWKLNG.WKT_(72971), this.GetType().ToString()));
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            Dispose();
        }

        public void OnUnterbrechen(object sender, EventArgs e)
        {
            // When the Firma entry in INI_Ablauf matches one specific value, a confirmation comes
            // first and a "no" leaves the dialog open; with any other value the interrupt runs at
            // once.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
            {
                ShowQuestion(LNG.DE(CWKLNG.WKT_(84882)),
                    (s1, e1) =>
                    {
                        DoTourPosUnterbrechen(sender, e);
                    },
                    (s2, e2) =>
                    {
                    });

                return;
            }
            DoTourPosUnterbrechen(sender, e);
        }

        public void DoTourPosUnterbrechen(object sender, EventArgs e)
        {
            // Set before OnOK, so the callback already sees true.
            TourPosUnterbrechen = true;
            OnOK(sender, e);
        }

        public void OnAbbrechen(object sender, EventArgs e)
        {
            // Always asks for confirmation; on yes ThreadData's m_bActivityIsLocked is cleared
            // before closing, and on no nothing changes.
            ShowQuestion(global::CWKLNG.WKT_(74107), (s1, r1) =>
            {
                TourPosUnterbrechen = false;
                ThreadData.Instance.m_bActivityIsLocked = false;
                OnOK(sender, e);
            },
            (s2, r2) =>
            {
            });
        }

        /// <summary>
        /// Declared with new, hiding the base OnOK, and called only from this dialog's choice
        /// handlers; without a callback it shows an error and returns to the parent.
        /// </summary>
        new public void OnOK(object sender, EventArgs e)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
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
