/*
 * Selects all text, a single index, or a start-to-stop range.
 */
namespace Interfaces
{
    public interface IWkSelectable
    {
        void SelectAll();
        void SetSelection(int index);
        void SetSelection(int start, int stop);
    }
}
