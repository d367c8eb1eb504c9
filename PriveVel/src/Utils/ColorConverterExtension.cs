using Xamarin.Forms;
using PriveVel.Utils;
using PriveVel;

namespace PriveVel.Utils
{
    /// <summary>
    /// Extension class to convert IWkColor to Xamarin.Forms colors and colors to an rgba string.
    /// </summary>
    public static class ColorConverterExtension
    {
        /// <summary>
        /// Turns 0..255 channel bytes into the 0..1 fractions Xamarin.Forms uses.
        /// </summary>
        public static Xamarin.Forms.Color ToXFColor(this global::Interfaces.IWkColor color)
        {
            return new Xamarin.Forms.Color(color.R / 255d, color.G / 255d, color.B / 255d, color.A / 255d);
        }
        /// <summary>
        /// Alpha is written as 0..255, not as the 0..1 fraction CSS rgba() expects.
        /// </summary>
        public static string ToRGBAString(this Color color)
        {
            var r = (int)(color.R * 255);
            var g = (int)(color.G * 255);
            var b = (int)(color.B * 255);
            var a = (int)(color.A * 255);
            return $"rgba({r}, {g}, {b}, {a})";
        }
    }
}
