/*
 * Returns integer width and height of text under given element properties, with separate variants
 * for buttons.
 */
using Interfaces;

namespace PriveVel.Utils
{
    public interface IMeasureSizeService
    {
        int MeasureHeight(string text, WkElementProperties props);
        int MeasureWidth(string text, WkElementProperties props);
        int MeasureButtonWidth(string text, WkElementProperties props);
        int MeasureButtonHeight(string text, WkElementProperties props);
    }
}
