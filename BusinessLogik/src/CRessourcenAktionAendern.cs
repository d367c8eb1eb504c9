/*
 * A modal page that offers two choosers for a resource action. The first is labelled with the
 * actual value and shows a fixed icon. The second is labelled with the planned value and shows the
 * action icon, or the resource icon when there is no action icon. Picking either one sets its
 * public flag and reports Ok through the handler that DoModalNotBlocking registered, and the
 * cancel menu item reports Cancel. Callers create the page with ShowDialog or the constructor and
 * then register the handler. Without a handler, any exit shows an error and returns to the parent,
 * and each exit disposes the page afterwards.
 */
namespace BusinessLogik
{
    using System;
    using static CWKLNG;
    using CommonUtilities;
    using Interfaces;
    using PageBase;
    using JalreRio;

    public class CRessourcenAktionAendern : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Set only in OnAbstellen, and read by the caller inside the Ok callback to tell which
        /// chooser was picked.
        /// </summary>
        public bool m_bAbgestellt;

        public bool m_bKeinRessourcenWechsel;

        private string m_strRessourceICO;

        /// <summary>
        /// May be null; InitializePage then takes the icon for the second chooser from
        /// m_strRessourceICO.
        /// </summary>
        private string m_strVorgabeRessourceAktionICO;

        private string m_strVorgabeSoll;

        private string m_strVorgabeIst;

        /// <summary>
        /// Null until DoModalNotBlocking runs. While it is null, DialogBeendenOK and OnCancel show
        /// an error instead of reporting a result.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        public static CRessourcenAktionAendern ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strRessourceICO, string strVorgabeRessourceAktionICO, string strVorgabeSoll, string strVorgabeIst)
        {
            return new CRessourcenAktionAendern(
            grafikAdapter, parent, strRessourceICO, strVorgabeRessourceAktionICO, strVorgabeSoll, strVorgabeIst);
        }

        public CRessourcenAktionAendern(
        IWkGrafik grafikAdapter, IWkBasicDialog parent, string strRessourceICO, string strVorgabeRessourceAktionICO, string strVorgabeSoll, string strVorgabeIst) : 
                base(73, grafikAdapter, parent, true)
        {
            // The fields are assigned before InitializePage because the layout reads the title,
            // chooser texts and icon names from them.
            m_strRessourceICO = strRessourceICO;
            m_strVorgabeRessourceAktionICO = strVorgabeRessourceAktionICO;
            m_strVorgabeSoll = strVorgabeSoll;
            m_strVorgabeIst = strVorgabeIst;
            m_bAbgestellt = false;
            m_bKeinRessourcenWechsel = false;
            InitializePage();
        }

        /// <summary>
        /// Returns the page itself, so the caller can register the handler and pass the page on in
        /// one expression.
        /// </summary>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// The planned and the actual resource with their icons, each as a choice: park the
        /// actual one (OnAbstellen) or keep the resource without a change (OnKeinRessourcenWechsel).
        /// </summary>
        public override void InitializePage()
        {
            // Both choosers end the page through DialogBeendenOK; only the flag each one sets
            // tells them apart.
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(m_strVorgabeSoll);

            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, JalreRio.LNG.DE(WKT_(37769)), new EventHandler(OnCancel));

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddChooser(NOWKT("IDC_ABSTELLEN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_RESDOWN),
                m_strVorgabeIst, null, new WkEventHandler(OnAbstellen));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            // The null-coalescing falls back to the resource icon. For example, an action icon of
            // null and a resource icon "X" load the image for "X".
            AddChooser(NOWKT("IDC_KEIN_WECHSEL"), BelowPreviousElement, m_GrafikAdapter.GetImage(m_strVorgabeRessourceAktionICO ?? m_strRessourceICO),
                m_strVorgabeSoll, null, new WkEventHandler(OnKeinRessourcenWechsel));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            ResumePageLayout(RootElement);
        }

        private void OnAbstellen(object sender, EventArgs e)
        {
            m_bAbgestellt = true;
            DialogBeendenOK();
        }

        private void OnKeinRessourcenWechsel(object sender, EventArgs e)
        {
            m_bKeinRessourcenWechsel = true;
            DialogBeendenOK();
        }

        /// <summary>
        /// Shared end path for both choosers. The callback runs before Dispose, so the handler
        /// still sees the flag on a live instance.
        /// </summary>
        private void DialogBeendenOK()
        {
            if (m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else 
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            Dispose();
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            // The soft keyboard is hidden first so it does not stay open after the page goes. Both
            // flags remain false on cancel.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else 
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }

            Dispose();
        }

        /// <summary>
        /// Explicit interface member that routes to the base page's ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }
}
