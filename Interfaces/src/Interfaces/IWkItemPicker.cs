/*
 * A colored string-list picker with a headline and an enabled state.
 */
using JalreRio;

namespace Interfaces
{
    public interface IWkItemPicker : IWkHasColor, IWkHasBgColor, IWkStringItemContainer, IWkCreatable
    {
        void Enable(bool enabled);
        bool IsEnabled { get; }
        string Headline { get; set; }
    }              
}
