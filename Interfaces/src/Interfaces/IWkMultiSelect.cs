/*
 * Reads back the selected strings of a multi-select control, or clears the selection.
 */
namespace Interfaces
{
    public interface IWkMultiSelect
    {
        string[] GetSelectedItems();
        void UnselectAll();
    }
}
