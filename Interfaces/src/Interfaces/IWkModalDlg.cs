using PageBase;

namespace Interfaces
{
    public interface IWkModalDlg
    {
        /// <summary>
        /// Shows the dialog and returns at once; the result arrives later through the handler.
        /// </summary>
        WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter);
        bool ReturnToParent(bool refreshDialog = true); //if a page has a tabholder this function means that this tab closes and the tabholder becomes visible
    }

    /// <summary>
    /// Receives the closed dialog and its result.
    /// </summary>
    public delegate void IWkModalDlgEventHandler(IWkModalDlg sender, WkModalDlgResult result);
}
