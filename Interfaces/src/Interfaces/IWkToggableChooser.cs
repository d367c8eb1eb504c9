/*
 * Chooser styles, plus a chooser that also has text, a background color and a switch whose enabled
 * and toggled states are set separately.
 */
using JalreRio;

namespace Interfaces
{
    /// <summary>
    /// No member has an explicit number, so values run from Settings at 0 to
    /// WkChooserStyle_Grid_Square_Large at 18. Inserting a member shifts every later value.
    /// </summary>
    public enum WkChooserStyle
    {
       Settings,
       Borderless,
       WithBorder,
       Vertical,
       Tour,
       Default,
       Standard,
       Red,
       Small,
       CheckStyle,
       ASSISTED,
       FIT_CONTENT_HEIGHT,
       NoChooserImage,
       Icons100,
       ForcePopup,
       FixedDialogAtForm_0x2,
       WkChooserStyle_Simple,
       WkChooserStyle_Grid,
       WkChooserStyle_Grid_Square_Large
    }

    public interface IWkToggableChooser : IWkChooser, IWkHasText, IWkHasBgColor, IWkCreatable
    {
        void SetSwitchEnabled(bool enabled);
        void SetSwitchToggled(bool toggled);
    }
}
