using JalreRio;

namespace Interfaces
{
    /// <summary>
    /// Visual styles of a chooser.
    /// </summary>
    public enum WkChooserStyle
    {
       Settings,
       Borderless,
       WithBorder,
       Vertical,
       Tour
    }

    /// <summary>
    /// Chooser with a switch that can be toggled or disabled.
    /// </summary>
    public interface IWkToggableChooser : IWkChooser, IWkHasText, IWkHasBgColor, IWkCreatable
    {
        void SetSwitchEnabled(bool enabled);
        void SetSwitchToggled(bool toggled);
    }
}
