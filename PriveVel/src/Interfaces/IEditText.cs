/*
 * Adds font family, size and style access to editable-text, selection, click and text-change
 * element interfaces.
 */
using Interfaces;

namespace PriveVel.Interfaces
{
    public interface IEditText : IWkEditText, IWkGrafikElement, IWkEventTextChanged, IWkHasInput, IWkSelectable, IWkEventClick
    {
        string FontFamily { get; set; }
        double FontSize { get; set; }

        void SetTextStyle(string fontFamily, string fontStyle);
    }
}
