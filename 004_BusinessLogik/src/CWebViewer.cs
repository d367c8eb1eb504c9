using System;

namespace BusinessLogik
{
    //-------------------------------------------------------------------------------
    public class CWebViewer : PrabordBasePage, Interfaces.IWkModalDlg
	{
        String m_strFullFileName;
        String m_strFileName;
        String m_strFileExt;
        Interfaces.IWkModalDlgEventHandler m_ModalEvent;

		//-------------------------------------------------------------------------------
		public static CWebViewer ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strFullFileName, String strFileName)
		{
			return new CWebViewer(grafikAdapter, parent, strFullFileName, strFileName);
		}

        #region IModalDlg
        /// <summary>
        /// A PDF closes itself as soon as the handler is set, so the caller's cancel callback runs
        /// at once.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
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
            // If the name has no dot, LastIndexOf returns -1 and the whole name becomes the
            // extension; it is kept in upper case for comparison.
            int iLastDot = m_strFileName.LastIndexOf('.');
            m_strFileExt = m_strFileName.Substring(iLastDot + 1, m_strFileName.Length - iLastDot - 1);
            m_strFileExt = m_strFileExt.ToUpper();
            InitializePage();
        }

        //--------------------------------------------------------
        public override void OnCancel(System.Object sender, System.EventArgs args)
        {
            // Without a handler, DoModalNotBlocking was not called; the error is shown and the
            // page returns on its own.
            if (m_ModalEvent == null)
            {
                base.ShowError(JalreRio.LNG.DE("Fehlerhafter Aufruf von {0}!", GetType().Name));
                base.ReturnToParent(false);
            }
                
            else
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Cancel);
            
            // The page is disposed after the handler runs, in both cases.
            Dispose();
        }

        #region interface IModalDlg

        bool Interfaces.IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }
        #endregion
        //--------------------------------------------------------

    }
}
