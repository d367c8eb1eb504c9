/*
 * Shows one attachment file as a page or hands it to the device. The constructor takes the
 * upper-case extension and builds the page at once. A PDF is opened through a file URL with the
 * PDF type, and DoModalNotBlocking then cancels at once, so the caller's handler receives Cancel
 * and the page is disposed. Other files go into a web view, and OnCancel reports Cancel to the
 * handler stored by DoModalNotBlocking.
 */
using System;

namespace BusinessLogik
{
    //-------------------------------------------------------------------------------
    public class CWebViewer : PrabordBasePage, Interfaces.IWkModalDlg
	{
        String m_strFullFileName;
        String m_strFileName;
        String m_strFileExt;
        /// <summary>
        /// Set only by DoModalNotBlocking and null until then.
        /// </summary>
        Interfaces.IWkModalDlgEventHandler m_ModalEvent;

		//-------------------------------------------------------------------------------
		public static CWebViewer ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strFullFileName, String strFileName)
		{
			return new CWebViewer(grafikAdapter, parent, strFullFileName, strFileName);
		}

        #region IModalDlg
        public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            // The constructor has already opened the PDF, so the dialog ends immediately.
            if (m_strFileExt == CWKLNG.NOWKT("PDF"))
            {
                OnCancel(this, System.EventArgs.Empty);
            }
            return this;
        }
        #endregion

		//-------------------------------------------------------------------------------
        public CWebViewer(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strFullFileName, String strFileName)
            : base(211, grafikAdapter, parent, false)
        {
            m_strFullFileName = strFullFileName;
            m_strFileName = strFileName;
            int iLastDot = m_strFileName.LastIndexOf('.');
            // For "route.pdf", iLastDot is 5 and Substring(6, 3) gives "pdf". A name without a dot
            // gives iLastDot -1, so the whole name becomes the extension.
            m_strFileExt = m_strFileName.Substring(iLastDot + 1, m_strFileName.Length - iLastDot - 1);
            m_strFileExt = m_strFileExt.ToUpper();
            InitializePage();
        }

        /// <summary>
        /// A PDF goes to the phone's viewer; HTML is shown as it is, an image in an img tag and any
        /// other file as plain text.
        /// </summary>
        public override void InitializePage()
        {
            if (m_strFileExt == CWKLNG.NOWKT("PDF"))
            {
                m_GrafikAdapter.OpenURLWithType(CWKLNG.NOWKT("file://") + m_strFullFileName, CWKLNG.NOWKT("application/pdf"));
                return;
            }
            EnableBackButtonWithoutMessage();
            SetTitel(m_strFileName);
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, JalreRio.LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));

            string strHtml;
            // Unlisted types are HTML-encoded inside pre, so any markup in them is shown as text.
            if (m_strFileExt == CWKLNG.NOWKT("HTM") || m_strFileExt == CWKLNG.NOWKT("HTML"))
                strHtml = System.IO.File.ReadAllText(m_strFullFileName);
            else if (m_strFileExt == CWKLNG.NOWKT("JPG") || m_strFileExt == CWKLNG.NOWKT("JPEG") || m_strFileExt == CWKLNG.NOWKT("PNG") || m_strFileExt == CWKLNG.NOWKT("BMP") || m_strFileExt == CWKLNG.NOWKT("GIF"))
                strHtml = CWKLNG.NOWKT("<img src='file://") + m_strFullFileName + CWKLNG.NOWKT("' width='100%'/>");
            else
                strHtml = CWKLNG.NOWKT("<pre>") + System.Net.WebUtility.HtmlEncode(System.IO.File.ReadAllText(m_strFullFileName)) + CWKLNG.NOWKT("</pre>");
            AddWebView(CWKLNG.NOWKT("IDC_WEBVIEW"), PlaceNotSpecified, Interfaces.WkElementProperties.CreateSize(1), new JalreRio.WkHtmlElement(strHtml), NullWkEventHandler);
            ResumePageLayout(RootElement);
        }

        //--------------------------------------------------------
        public override void OnCancel(System.Object sender, System.EventArgs args)
        {
            // With no handler, DoModalNotBlocking was never called, so an error naming this type
            // is shown and the page returns to its parent. The page is disposed in both cases.
            if (m_ModalEvent == null)
            {
                base.ShowError(JalreRio.LNG.DE("Fehlerhafter Aufruf von {0}!", GetType().Name));
                base.ReturnToParent(false);
            }
                
            else
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Cancel);
            
            Dispose();
        }

        #region interface IModalDlg

        /// <summary>
        /// Explicit implementation, so callbacks holding IWkModalDlg can close the viewer through
        /// the base page.
        /// </summary>
        bool Interfaces.IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }
        #endregion
        //--------------------------------------------------------

    }
}
