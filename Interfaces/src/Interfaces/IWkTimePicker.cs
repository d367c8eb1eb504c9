/*
 * A colored time picker with a headline and an enabled state.
 */
using JalreRio;

namespace Interfaces
{
    public interface IWkTimePicker : IWkHasTime, IWkHasColor, IWkHasBgColor, IWkCreatable
    {
        void Enable(bool enabled);
        bool IsEnabled { get; }
        string Headline { get; set; }
    }              
}
