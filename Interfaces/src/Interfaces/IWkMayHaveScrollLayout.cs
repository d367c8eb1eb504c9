/*
 * Tells a page container whether the page wants a scrolling layout.
 */
namespace Interfaces
{
    public interface IWkMayHaveScrollLayout
    {
        bool ScrollLayout { get; }
    }              
}
