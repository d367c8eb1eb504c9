/*
 * Wraps one table row: its position, cell access by index, cell text updates and scrolling a list
 * view to it.
 */
using JalreRio;

namespace Interfaces
{
	public interface IWkTableRowWrapper : IWkHasTag, IWkHasBgColor
    {
        int Position { get; }
        void SetListState();
        object GetAt(int i);
        void UpdateText(int i, string text);
        void ScrollToThisElement(IWkGrafikElement listView, int offset);
        void ScrollTo(IWkGrafikElement listView, int pos);
    }
}
