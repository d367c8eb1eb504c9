/*
 * Sets and reads the selected item position by index.
 */
using JalreRio;

namespace Interfaces
{
    public interface IWkSetSelection
    {
        void SetSelection(int idx);
        int SelectedItemPosition { get; }
    }
}
