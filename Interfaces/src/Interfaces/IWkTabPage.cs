/*
 * A tab inside a tab holder with a name, select and unselect hooks and a way back to its parent.
 * Here refreshDialog has no default.
 */
using PageBase;

namespace Interfaces
{
    public interface IWkTabPage: IWkBasicDialog
    {
        string TabName { get; }        
        void RecreateTabActionBar();
        WkBasicDialog SelectThis();
        void OnUnselectTabpage();
        void OnSelectTabpage();
        bool ReturnToParent(bool refreshDialog);
    }              
}
