/*
 * Scrolls a view to absolute coordinates and reads back the current offsets.
 */
namespace Interfaces
{
    public interface IWkScroll
    {
        void ScrollTo(int x, int y);        
        int ScrollX { get; }
        int ScrollY { get; }
    }
}
