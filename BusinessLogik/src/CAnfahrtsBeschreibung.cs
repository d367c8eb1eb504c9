/*
 * Lists the attachment files of one tour position as choosers and opens a chosen file in
 * CWebViewer. InitializePage builds the menu bar and the list from GetTourPosAttachments, and
 * shows a label instead when there are none. Refresh rebuilds the page as a new instance. Before a
 * file is opened, its attachment status and then its size on disk decide whether a hint is shown
 * instead.
 */
using System;

namespace BusinessLogik
{
    //-------------------------------------------------------------------------------
    public class CAnfahrtsBeschreibung : PrabordBasePage
	{
        /// <summary>
        /// Chooser IDs are this prefix plus the list index, for example DATA_0 for the first file.
        /// </summary>
        const String m_strListenEintragPref = "DATA_";
        private string m_strTourPosId;
		//-------------------------------------------------------------------------------
		public static CAnfahrtsBeschreibung ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strTourPosId)
		{
			return new CAnfahrtsBeschreibung(grafikAdapter, parent, strTourPosId);
		}

        /// <summary>
        /// Field initializers run before the constructor body, so the directory is already set when
        /// the constructor calls InitializePage.
        /// </summary>
        string m_strAttachmentDir = (JalreRio.WkEnvironment.Instance as BusinessImplEnvironment).GetAttachmentDir();
		//-------------------------------------------------------------------------------
		public CAnfahrtsBeschreibung(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strTourPosId)
            : base(210, grafikAdapter, parent, true)
        {
            m_strTourPosId = strTourPosId;
			InitializePage();
		}


        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel("");
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, JalreRio.LNG.DE(CWKLNG.WKT_(37769)), OnCancel);
            AddMenueBarSpace(0.7, 0.2);
            AddMenueBarItem(PrabordIcons.IDI_REFRESH, VISIBLE, string.Empty, OnAktualisieren);

            // The returned count is zero only when the position has no attachments; the label then
            // takes the list's place.
            if (InsertListAttachments() == 0)
            {
                AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, JalreRio.LNG.DE(CWKLNG.WKT_(73028)), NullWkEventHandler);
            }

            ResumePageLayout(RootElement);
        }

        //-------------------------------------------------------------------------------
        public void OnAktualisieren(System.Object sender, System.EventArgs args)
        {
            RefreshDialog();
        }

        //--------------------------------------------------------
        public override void RefreshDialog()
        {

            // Building a new instance for the same parent and position rereads the attachment
            // list, and this instance is then disposed.
            CAnfahrtsBeschreibung objBeschreib = new CAnfahrtsBeschreibung(m_Parent.m_GrafikAdapter, m_Parent, m_strTourPosId);
            Dispose();
        }

        //---------------------------------------------

        private void AddAttachmentItem(string strFileName, int iIndex)
        {
            AddChooser(m_strListenEintragPref + iIndex.ToString(),
            BelowPreviousElement,
            m_GrafikAdapter.GetImage(PrabordIcons.IDI_PDF), 
            strFileName, 
            null,
            new JalreRio.WkEventHandler(OnClickChooser), 
            Interfaces.WkChooserStyle.Default);
        }

        private int InsertListAttachments()
        {
            JalreRio.CStringArray arAttachments = new JalreRio.CStringArray();
            PrabordDB.Instance.m_Nachrichtenverarbeitung.GetTourPosAttachments(m_strTourPosId, arAttachments);
            int iCount = arAttachments.GetCount();
            for (int iIndex = 0; iIndex < iCount; iIndex++)
            {
                String strFileName = arAttachments.GetAt(iIndex);
                AddAttachmentItem(strFileName, iIndex);
            }
            return iCount;
        }

        //--------------------------------------------------------
        public override void OnCancel(System.Object sender, System.EventArgs args)
        {
            base.ReturnToParent(true);
        }

        private void OnClickChooser(System.Object sender, System.EventArgs args)
        {
            string msg;
            // The chooser text is the file name added in AddAttachmentItem, joined here to the
            // attachment directory.
            string strFileName = (sender as Interfaces.IWkHasText).Text;
            string strFullfilename = m_strAttachmentDir + strFileName;
            // Status -1 shows a hint with the file name, 0 does nothing, 1 shows a different hint,
            // and 2 checks the file and opens it. Any other value does nothing.
            int iStatus = PrabordDB.Instance.m_Nachrichtenverarbeitung.GetAttachmentStatus(strFileName);
            if (iStatus == -1)
            {
                msg = String.Format(JalreRio.LNG.DE("Anfahrtsbeschreibung0105") + CWKLNG.CR + JalreRio.LNG.DE("Anfahrtsbeschreibung0001"), strFileName);
                base.ShowMessageBoxHinweis(JalreRio.LNG.DE("Hinweis"), msg, JalreRio.LNG.DE("[OK]"), null);
                return;
            }
            if (iStatus == 0)
            {
                return;
            }
            if (iStatus == 1)
            {
                msg = JalreRio.LNG.DE("Anfahrtsbeschreibung0106");
                base.ShowMessageBoxHinweis(JalreRio.LNG.DE("Hinweis"), msg, JalreRio.LNG.DE("[OK]"), null);
                return;
            }
            if (iStatus == 2)
            {
                // A size of -1 and a size of 0 each get their own hint; only a non-empty file
                // reaches the viewer.
                long lFileSize = JalreRio.WkFileUtils.FileSize(strFullfilename);
                if (lFileSize == -1L)
                {
                    msg = String.Format(JalreRio.LNG.DE("Anfahrtsbeschreibung0107"), strFileName);
                    base.ShowMessageBoxHinweis(JalreRio.LNG.DE("Hinweis"), msg, JalreRio.LNG.DE("[OK]"), null);
                    return;
                }
                if (lFileSize == 0L)
                {
                    msg = String.Format(JalreRio.LNG.DE("Anfahrtsbeschreibung0108"), strFileName);
                    base.ShowMessageBoxHinweis(JalreRio.LNG.DE("Hinweis"), msg, JalreRio.LNG.DE("[OK]"), null);
                    return;
                }
                CWebViewer.ShowDialog(base.m_GrafikAdapter, this, strFullfilename, strFileName).DoModalNotBlocking(delegate (Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r)
                {
                    if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
                        s.ReturnToParent(false);
                });
            }
        }
    }

}
