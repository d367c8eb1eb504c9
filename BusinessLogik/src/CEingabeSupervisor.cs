/*
 * Collects a supervisor name and a comment, both required, and exposes them in public fields that
 * the caller reads after an Ok result. The comment can be extended from a text snippet selection.
 * The logout menu item runs exactly the same check and Ok result as the Ok button, so the caller
 * cannot tell them apart. Cancel reports Cancel without a check.
 */
using System;
using System.Data.SqlClient;

using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    public class CEingabeSupervisor : PrabordBasePage, IWkModalDlg
    {
        int m_iFreigabeStatus;
        public string m_strName;
        public string m_strKommentar;

        IWkModalDlgEventHandler m_ModalEvent;
        public static CEingabeSupervisor ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iFreigabeStatus)
        {
            return new CEingabeSupervisor(grafikAdapter, parent, iFreigabeStatus);
        }

        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public CEingabeSupervisor(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iFreigabeStatus)
            : base(605, grafikAdapter, parent, true)
        {
            m_iFreigabeStatus = iFreigabeStatus;


            InitializePage();
        }

        /// <summary>
        /// Name IDC_EDIT_NAME and comment IDC_EDIT_BEMERKUNG, both required by OnOk; text snippets
        /// go into the comment.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(string.Empty);

            AddTopButton(LNG.DE(282), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            AddMenueBarItem(PrabordIcons.IDI_BEMERKUNG, VISIBLE, CWKLNG.NOWKT("OnTextbausteine"), new EventHandler(OnTextbausteine));
            AddMenueBarItem(PrabordIcons.IDI_FAHRER_AB, VISIBLE, CWKLNG.NOWKT("OnAbmelden"), new EventHandler(OnAbmelden));

            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(46379), NullWkEventHandler);
            AddEditBox(CWKLNG.NOWKT("IDC_EDIT_NAME"), BelowPreviousElement, EditTextProps(1), string.Empty, NullWkEventHandler).DoFocus();
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(93843), NullWkEventHandler);
            AddEditBox(CWKLNG.NOWKT("IDC_EDIT_BEMERKUNG"), BelowPreviousElement, EditTextProps(1), string.Empty, NullWkEventHandler);

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Requires a modal handler, otherwise it shows an error and leaves. On OK the selection
        /// dialog closes first, and then the snippet is appended directly to the comment text. For
        /// example "Kiste" plus "defekt" gives "Kistedefekt".
        /// </summary>
        public void OnTextbausteine(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(74182, GetType().Name)); //74182=Fehler in {0}. Der Dialog wird verlassen.
                ReturnToParent(false);
            }
            else
            {
                CAuswahlTextbaustein.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r)
                    {
                        if (r.Status == WkModalDlgResult.CANCEL)
                        {
                            s.ReturnToParent(true);
                            return;
                        }
                        CAuswahlTextbaustein dlg = (CAuswahlTextbaustein)s;
                        if (r.Status == WkModalDlgResult.OK)
                        {
                            string strTextbaustein = dlg.Textbaustein;
                            s.ReturnToParent(false);
                            string strText;
                            strText = ((IWkHasText)GetElement("IDC_EDIT_BEMERKUNG")).Text + strTextbaustein;
                            m_GrafikAdapter.UpdateText(GetElement("IDC_EDIT_BEMERKUNG"), strText);

                        }
                    }
                    );
            }
        }

        /// <summary>
        /// Same validation and Ok result as OnOk.
        /// </summary>
        public void OnAbmelden(object sender, EventArgs args)
        {
            OnOk(sender, args);
        }

        /// <summary>
        /// Checks the name first, then the comment, each time showing the text of the matching
        /// field label. The public fields are assigned before their check, so they may hold empty
        /// text after a failed attempt.
        /// </summary>
        public void OnOk(object sender, EventArgs e)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            m_strName = ((IWkHasText)GetElement("IDC_EDIT_NAME")).Text;
            if (string.IsNullOrEmpty(m_strName))
            {
                ShowError(LNG.DE(46379)); //wir benötigen einen gültigen Namen!
                return;
            }

            m_strKommentar = ((IWkHasText)GetElement("IDC_EDIT_BEMERKUNG")).Text;
            if (string.IsNullOrEmpty(m_strKommentar))
            {
                ShowError(LNG.DE(93843)); //bitte einen Kommentar eingeben!
                return;
            }

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(74182, GetType().Name)); //74182=Fehler in {0}. Der Dialog wird verlassen.
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, WkModalDlgResult.Ok);
            Dispose();
        }

        /// <summary>
        /// Hides the keyboard and reports Cancel without checking the fields.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(74182, GetType().Name)); //74182=Fehler in {0}. Der Dialog wird verlassen.
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            Dispose();
        }

    }
}
