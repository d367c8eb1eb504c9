/*
 * Asks for a customer ID and then loads skin and configuration from a remote module. When OK is
 * pressed with a non-empty field, the text is stored in CustomerID and a wait cursor is started.
 * Its callback runs asyncAction, which connects a remoting handler, downloads Skin.zip and
 * Config.zip, and saves and applies both under the company id "Current". The callback then reports
 * Ok on the UI thread to the handler stored by DoModalNotBlocking, so that call must come before
 * OK is pressed. Cancel exits the app.
 */
using System;
using WkBase;
using Valralix.RemotingAdapter;
using Interfaces;

namespace BusinessLogik
{
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using JalreRio;

    public class CEntranceDlg : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Only constructs the page. The completion handler is attached afterwards through
        /// DoModalNotBlocking.
        /// </summary>
        public static CEntranceDlg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CEntranceDlg(grafikAdapter, parent);
        }

        public string CustomerID { get; private set; }

        IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Returns at once without blocking. The stored handler receives the result later, from the
        /// wait-cursor callback in OnOk.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Builds the layout right away, so the elements exist as soon as construction finishes.
        /// </summary>
        public CEntranceDlg(IWkGrafik grafikAdapter, IWkBasicDialog parent) : base(625, grafikAdapter, parent, false)
        {
            InitializePage();
        }

        /// <summary>
        /// The customer id field IDC_CUSTOMER_ID that OnOk requires before loading the files.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(string.Empty);

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            AddFiller(AutoID, BelowPreviousElement, 1);
            // The edit box also triggers OnOk and receives focus. OnOk reads it back through the
            // same element id.
            AddEditBox(CWKLNG.NOWKT("IDC_CUSTOMER_ID"), BelowPreviousElement, EditTextProps(1), string.Empty, new WkEventHandler(OnOk)).DoFocus();

            ResumePageLayout(RootElement);
        }

        public override void OnCancel(object sender, System.EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            // Leaving this page ends the app instead of returning to a parent.
            MobileMain.GetOsAdapter().FinishApp(0, 90);
        }

        void OnOk(object sender, System.EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            // Only an empty check is made here; the typed ID is kept in CustomerID for the caller,
            // it is not sent with the request.
            if (string.IsNullOrEmpty(((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_CUSTOMER_ID"))).Text))
            {
                m_GrafikAdapter.ShowError("Kunden-ID ist leer");
                return;
            }
            CustomerID = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_CUSTOMER_ID"))).Text;
            var cur = MobileMain.GetOsAdapter().WaitCursor();
            // The download runs inside the cursor callback. The modal result and Dispose are moved
            // to the UI thread because they touch the dialog.
            cur.Start(LNG.DE("Lade Dateien") + CWKLNG.NOWKT(" ..."), 30, (s, r) => {
                asyncAction();
                cur.Cancel();
                m_GrafikAdapter.RunOnUiThread(new System.Action(() => {
                    m_ModalEvent.Invoke(this, WkModalDlgResult.Ok);
                    Dispose();
                }));
            });
        }

        void asyncAction()
        {
            // Uses the same id as companyId below, so the saved resources belong to the active
            // company.
            m_GrafikAdapter.WkResources.SetCompanyId("Current");
            string url = "PriveVel.Resources.Branding";
            string moduleName = "Resources";
            string assemblyName = "PCL.XForms";
            string companyId = "Current";
            IWkRemotingHandler handler = WkEnvironment.Instance.GetRemotingHandler(moduleName, assemblyName);
            // With no handler nothing is loaded, but OnOk still reports Ok.
            if (handler == null)
                return;

            handler.SetURL(url);
            WkRemotingResult result = handler.Connect();
            try
            {
                // A status of 0 counts as a successful connection. Any other status skips both
                // downloads but still disconnects.
                if (result.Status == 0)
                {
                    Stream stream = handler.GetStream(CWKLNG.NOWKT("Skin.zip"));
                    if (stream != null && stream != Stream.Null)
                    {
                        try
                        {
                            using (var archive = new ZipArchive(stream, ZipArchiveMode.Read))
                            {
                                // Entries are kept out of branding by a case-insensitive extension
                                // check. For example, "Readme.txt" gives ".TXT" and is skipped,
                                // while "logo.png" is saved.
                                var textEntries = archive.Entries.Where(x => Path.GetExtension(x.Name).ToUpperInvariant() == CWKLNG.NOWKT(".TXT"));
                                var skinEntries = archive.Entries.Except(textEntries);
                                m_GrafikAdapter.WkResources.SaveBranding(companyId, skinEntries);
                                m_GrafikAdapter.WkResources.ApplyBranding(companyId);
                            }
                        }
                        catch
                        {
                            WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("Failed to unzip Skin"));
                        }
                    }

                    stream = handler.GetStream(CWKLNG.NOWKT("Config.zip"));
                    if (stream != null && stream != Stream.Null)
                    {
                        try
                        {
                            using (var archive = new ZipArchive(stream, ZipArchiveMode.Read))
                            {
                                // Unlike the skin, every entry of Config.zip is saved.
                                m_GrafikAdapter.WkResources.SaveConfig(companyId, archive.Entries);
                                m_GrafikAdapter.WkResources.ApplyConfig(companyId);
                            }
                        }
                        catch
                        {
                            WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("Failed to unzip Config"));
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            handler.Disconnect();
            ((System.IDisposable)handler).Dispose();
        }

        /// <summary>
        /// The explicit interface member just forwards to the base page's ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }
    }
}
