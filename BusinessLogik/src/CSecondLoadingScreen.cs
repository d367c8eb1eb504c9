/*
 * Placeholder page with id -999 that cannot be left: back is disabled, cancel does nothing, and it
 * only sets a title and lays out its root element.
 */
using System;
using Interfaces;

namespace BusinessLogik
{
    public class CSecondLoadingScreen : PrabordBasePage
    {
        public CSecondLoadingScreen(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(-999, grafikAdapter, parent, false)
        {
            // The scan key event is cleared while the page initialises and then restored, so
            // building this page does not consume or change it.
            string savek = PageBase.WkBasicDialog.ScanKeyEvent;
            PageBase.WkBasicDialog.ScanKeyEvent = string.Empty;
            InitializePage();
            PageBase.WkBasicDialog.ScanKeyEvent = savek;
        }

        override public void InitializePage()
        {
            DisableBackButton();
            SetTitel(CWKLNG.SPC);
            ResumePageLayout(RootElement);
        }

        override public void OnCancel(Object sender, System.EventArgs args)
        {
        }
    }
}
