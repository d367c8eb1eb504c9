/*
 * A string list with a settable current index into Items.
 */
using JalreRio;

namespace Interfaces
{
    public interface IWkStringItemContainer
    {
        int CurrentItemIndex { get; set; }
        string [] Items { get; set; }
    }
}
