/*
 * Lets the user pick temperatures for up to two zones and hands them to a handler. The constructor
 * flags decide which pickers InitializePage adds. OnOk reads the chosen entries into m_iFDGrad and
 * m_iTKGrad, negating the second, scales both by ten and reports Ok. OnCancel reports Cancel, and
 * both dispose the page.
 */
namespace BusinessLogik
{
    using System;
    using Interfaces;
    using JalreRio;
    using CommonUtilities;

    public partial class CTemperaturErfassung : PrabordBasePage, Interfaces.IWkModalDlg
    {
        #region Deklarationen
        private Interfaces.IWkModalDlgEventHandler m_ModalEvent = null;

        #region Flags für die angezeigten Temperaturen
        /// <summary>
        /// Set from the constructor. Each flag adds its picker and tells OnOk to read it.
        /// </summary>
        private Boolean m_bGHFD = false;
        private Boolean m_bTHM3 = false;
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// Results the caller reads after Ok. A zone that is not shown stays 0.
        /// </summary>
        public int m_iFDGrad;
        public int m_iTKGrad;
        #endregion

        #region Methoden
        #region Statische VI-C Aufrufe
        public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
            this.m_ModalEvent = weiter;
            return this;
        }
        public static CTemperaturErfassung ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, Boolean bGHFD, Boolean bTHM3)
        {
            return new CTemperaturErfassung(grafikAdapter, parent, bGHFD, bTHM3);

        }
        #endregion

        /// <summary>
        /// Builds the page at once; the handler is attached afterwards through DoModalNotBlocking.
        /// </summary>
        public CTemperaturErfassung(IWkGrafik grafikAdapter, IWkBasicDialog parent, Boolean bGHFD, Boolean bTHM3)
            : base(560, grafikAdapter, parent, true)
        {
            m_bGHFD = bGHFD;
            m_bTHM3 = bTHM3;

            this.InitializePage();
        }

        /// <summary>
        /// One degree picker per temperature zone shown: IDC_ITEM_PICKER_FDGRAD for fresh goods
        /// and IDC_ITEM_PICKER_TKGRAD (degrees below zero) for frozen goods, read by OnOk.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(string.Empty);

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            AddFiller(AutoID, BelowPreviousElement, 1);
            if (m_bGHFD)
            {
                AddItemPicker(CWKLNG.NOWKT("IDC_ITEM_PICKER_FDGRAD"), BelowPreviousElement, BelowPreviousElement, 0, 30, null);
                AddLabel(AutoID, LocateRightOfPreviousElement, Size_WrapContent, CWKLNG.NOWKT("°C"), NullWkEventHandler);
            }
            if (m_bTHM3)
            {
                // The minus label precedes the picker, so the frozen-goods value is picked without
                // its sign and negated in OnOk.
                AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, CWKLNG.NOWKT("-"), NullWkEventHandler);
                AddItemPicker(CWKLNG.NOWKT("IDC_ITEM_PICKER_TKGRAD"), LocateRightOfPreviousElement, LocateRightOfPreviousElement, 0, 40, null);
                AddLabel(AutoID, LocateRightOfPreviousElement, Size_WrapContent, CWKLNG.NOWKT("°C"), NullWkEventHandler);
            }

            ResumePageLayout(RootElement);
        }

        public override void OnCancel(Object sender, EventArgs args)
        {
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

        private void OnOk(Object sender, EventArgs args)
        {
            // Without a handler nothing is read and the page returns to its parent.
            if (this.m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                this.ReturnToParent(false);
                return;
            }

            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (m_bGHFD)
            {
                IWkStringItemContainer objSic = (IWkStringItemContainer)GetElement(CWKLNG.NOWKT("IDC_ITEM_PICKER_FDGRAD"));

                // The picker's text at the current index is parsed as an integer.
                m_iFDGrad = WkUtil.ToInt(objSic.Items[objSic.CurrentItemIndex]);
            }
            if (m_bTHM3)
            {
                IWkStringItemContainer objSic = (IWkStringItemContainer)GetElement(CWKLNG.NOWKT("IDC_ITEM_PICKER_TKGRAD"));

                m_iTKGrad = WkUtil.ToInt(objSic.Items[objSic.CurrentItemIndex]);
                // Example: picking 18 gives -18 here and -180 after the scaling below.
                m_iTKGrad *= -1;
            }


            // The scaling applies to both fields whether shown or not; a zone that is not shown
            // stays 0.
            m_iFDGrad *= 10;
            m_iTKGrad *= 10;

            if (this.m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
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
