using System;

using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Asks for the admin password (INI_Prausr [User] AdminPWD) before a protected step: the
    /// settings (context 0) or the release of the fit-for-duty lock (context 3). Only context 0 can
    /// be left with back/cancel; the lock can only be released with the right password.
    /// </summary>
    public class CPasswortDlg : PrabordBasePage, IWkModalDlg
    {
        int m_iKontext;

        IWkModalDlgEventHandler m_ModalEvent;

        public static CPasswortDlg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iKontext)
        {
            return new CPasswortDlg(grafikAdapter, parent, iKontext);
        }

        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public CPasswortDlg(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iKontext)
            : base(606, grafikAdapter, parent, true)
        {
            m_iKontext = iKontext;

            InitializePage();
        }

        /// <summary>
        /// Password field IDC_PASSWORT, read by OnOk; Enter in the field also confirms.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(string.Empty);

            AddTopButton(LNG.DE(282), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, CWKLNG.WKT_(14416) + CWKLNG.COLONBL, NullWkEventHandler);
            AddPassword(CWKLNG.NOWKT("IDC_PASSWORT"), BelowPreviousElement, EditTextProps(1), string.Empty, new WkEventHandler(OnOk)).DoFocus(0);

            ResumePageLayout(RootElement);
        }

        public void OnOk(object sender, EventArgs e)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            string strPasswort = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_PASSWORT"))).Text;
            string strAdminPwd = WkSessionData.Instance.INI_Prausr.GetString(CWKLNG.NOWKT("User"), CWKLNG.NOWKT("AdminPWD"), CWKLNG.NOWKT("4711"));
            if (strPasswort != strAdminPwd)
            {
                GetSoundGenerator_SoundFail();
                m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_PASSWORT")), string.Empty);
                ShowError(LNG.DE(CWKLNG.WKT_(73128)));
                return;
            }

            Beenden(WkModalDlgResult.Ok);
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // The fit-for-duty lock stays until the password is given.
            if (m_iKontext != 0)
                return;

            Beenden(WkModalDlgResult.Cancel);
        }

        void Beenden(WkModalDlgResult result)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(74182, GetType().Name));
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, result);
            Dispose();
        }
    }
}
