/*
 * Shows a one-line text prompt as a page and reports the entry to a handler the caller supplies. A
 * caller creates it with ShowPage, which builds the page at once, and then passes a callback to
 * DoModalNotBlocking. OnOk and OnCancel later fire that callback with Ok or Cancel, and the caller
 * reads bOk and Values. When the back button is disabled, an empty entry is refused, and a menu
 * item lets the user delete the configuration files and end the application.
 */
namespace BusinessLogik
{
    using System;
    using CommonUtilities;
    using Interfaces;
    using JalreRio;

    public partial class CEingabeDialog : PrabordBasePage, Interfaces.IWkModalDlg
    {

        #region Deklarationen

        /// <summary>
        /// Callback set by DoModalNotBlocking. While it is null, OnOk and OnCancel show an error
        /// naming this class and return to the parent instead of reporting a result.
        /// </summary>
        private Interfaces.IWkModalDlgEventHandler m_ModalEvent = null;

        private string m_strText;
        private string m_strTitel;

        /// <summary>
        /// Chosen per instance in the constructor. False also makes the entry mandatory in OnOk and
        /// adds the reset-configuration menu item.
        /// </summary>
        private Boolean m_bEnableBackButton = true;
        /// <summary>
        /// Read only by InitializePage, where true switches the edit box to the numeric keyboard
        /// input type.
        /// </summary>
        private Boolean m_bIsNumeric = false;

        #endregion

        #region Properties

        /// <summary>
        /// Set to true by OnOk and to false by OnCancel before the handler is called.
        /// </summary>
        public bool bOk
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds one element, the edit box text, once OnOk has read it. It stays null until then.
        /// </summary>
        public string[] Values
        {
            get;
            private set;
        }

        #endregion

        #region Methoden



        #region Statische VI-C Aufrufe

        /// <summary>
        /// Shortcut that keeps the back button enabled.
        /// </summary>
        public static CEingabeDialog ShowPage(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTitel, string strText)
        {
            return new CEingabeDialog(grafikAdapter, parent, strTitel, strText, true);
        }

        public static CEingabeDialog ShowPage(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTitel, string strText, Boolean bEnableBackButton)
        {
            return new CEingabeDialog(grafikAdapter, parent, strTitel, strText, bEnableBackButton);
        }
        #endregion



        /// <summary>
        /// The page is built here, so the returned instance is complete before DoModalNotBlocking
        /// attaches the handler. A null or empty prompt is replaced by CWKLNG.CR.
        /// </summary>
        public CEingabeDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTitel, string strText, Boolean bEnableBackButton)
            : base(656, grafikAdapter, parent, true)
        {
            if (string.IsNullOrEmpty(strText))
            {
                m_strText = CWKLNG.CR;
            }
            else
            {
                m_strText = strText;
            }
            m_bEnableBackButton = bEnableBackButton;
            m_strTitel = strTitel;
            this.InitializePage();
        }

        /// <summary>
        /// Only stores the handler and returns this page so the call can be chained after ShowPage.
        /// The result arrives later through OnOk or OnCancel.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
            this.m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// One text field IDC_VALUE_0 below the prompt; OnOk reads it back. Without a back button
        /// (device ID at start-up) the page also offers to reset the configuration.
        /// </summary>
        public override void InitializePage()
        {
            if (m_bEnableBackButton)
                EnableBackButtonWithoutMessage();
            else
                DisableBackButton();
            SetDefaultOrientationMode();

            SetTitel(m_strTitel);

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            // Only the mandatory-entry mode offers DeleteConfigFiles in the menu.
            if (!m_bEnableBackButton)
            {
                AddMenueBarItem(PrabordIcons.IDI_LEER, VISIBLE, LNG.DE(WkT_.KONFIGURATION_ZURUECKSETZEN), DeleteConfigFiles);
            }

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strText, NullWkEventHandler);

            WkElementProperties props = EditTextProps(1);
            if (m_bIsNumeric)
                props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
            // The edit box's own event also runs OnOk, so confirming from the keyboard behaves
            // like the top button.
            AddEditBox(CWKLNG.NOWKT("IDC_VALUE_0"), BelowPreviousElement, props, string.Empty, new WkEventHandler(OnOk)).DoFocus();

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Reports Cancel to the handler, or returns to the parent when none is set, and disposes
        /// the page in both cases.
        /// </summary>
        public override void OnCancel(Object sender, EventArgs args)
        {
            this.bOk = false;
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
            this.bOk = true;
            // Read by element name, which must match the name given to AddEditBox in
            // InitializePage.
            string value = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_VALUE_0"))).Text;

            // In mandatory mode an empty entry shows an error and puts the focus back on the box.
            // The page stays open without calling the handler.
            if (!m_bEnableBackButton)
            {
                if (string.IsNullOrEmpty(value))
                {
                    ShowError(LNG.DE(CWKLNG.WKT_(77982)));
                    GetElement(CWKLNG.NOWKT("IDC_VALUE_0")).DoFocus();
                    return;
                }
            }

            if (value != null)
            {
                this.Values = new[] { value };
            }

            // Without a handler the entry stays in Values, but nobody is notified and the page
            // returns to its parent.
            if (this.m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                this.ReturnToParent(false);
                return;
            }
            this.bOk = true;
            this.m_ModalEvent(this, WkModalDlgResult.Ok);
        }

        /// <summary>
        /// Two chained confirmations. The first handler of the first question opens the second
        /// question. Only the second handler of the second question deletes the six INI files in
        /// the application directory, shows an information message and ends the app from its
        /// callback. The other handlers do nothing, so the page stays as it was.
        /// </summary>
        private void DeleteConfigFiles(object sender, EventArgs args)
        {
            //Frage 1
            ShowQuestion(LNG.DE(CWKLNG.WKT_(94940)), (s1, e1) =>
            {
            //Frage 2
            ShowQuestion(LNG.DE(CWKLNG.WKT_(94941)) + CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(71907)), LNG.DE(CWKLNG.WKT_(145)), LNG.DE(CWKLNG.WKT_(146)),
                (s4, e4) =>
                {
                }, (s3, e3) =>
                {

                    WkFileUtils.DeleteFile(WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("INI_PraUsr.txt"));
                    WkFileUtils.DeleteFile(WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("INI_Ablauf.txt"));
                    WkFileUtils.DeleteFile(WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("INI_System.txt"));
                    WkFileUtils.DeleteFile(WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("INI_Layout.txt"));
                    WkFileUtils.DeleteFile(WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("INI_Protokoll.txt"));
                    WkFileUtils.DeleteFile(WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("INI_Kommunikation.txt"));
                    ShowInformation(LNG.DE(CWKLNG.WKT_(94942)) + CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(75626)), (s5, r5) =>
                    {
                        MobileMain.GetOsAdapter().FinishApp(0, 90);
                        }

                        );
                });
            },
            (s2, e2) =>
            {
            });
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
