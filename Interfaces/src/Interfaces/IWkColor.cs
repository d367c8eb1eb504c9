/*
 * Mutable color with byte channels A, R, G and B and an in-place InvertColor, plus read-only int
 * values for named colors. IWkGrafik.GetColor builds instances from an ARGB int, from separate r,
 * g, b, a ints or from a color name, and IWkGrafik.WkColor exposes one. The named values are ints,
 * so they match the argb form of GetColor; their numbers come from the implementation.
 */
namespace Interfaces
{
	public interface IWkColor
	{
        /// <summary>
        /// Returns nothing, so the inversion changes this instance; copy the channels first if the
        /// old color is still needed.
        /// </summary>
        void InvertColor();

        /// <summary>
        /// Every channel has a setter, so an instance held in several places changes for all
        /// holders at once.
        /// </summary>
        byte A { get; set; }

        /// <summary>
        /// Named colors follow the common web color names in alphabetical order, with the channel
        /// properties A, B, G and R sorted in among them by name.
        /// </summary>
        int AliceBlue { get; }

        int AntiqueWhite { get; }

        int Aqua { get; }

        int Aquamarine{ get; }

        int Azure{ get; }

        byte B { get; set; }

        int Beige{ get; }

        int Bisque{ get; }

        int Black{ get; }

        int BlanchedAlmond{ get; }

        int Blue{ get; }

        int BlueViolet{ get; }

        int Brown{ get; }

        int BurlyWood{ get; }

        int CadetBlue{ get; }

        int Chartreuse{ get; }

        int Chocolate{ get; }

        int Coral{ get; }

        int CornflowerBlue{ get; }

        int Cornsilk{ get; }

        int Crimson{ get; }

        int Cyan{ get; }

        int DarkBlue{ get; }

        int DarkCyan{ get; }

        int DarkGoldenrod{ get; }

        int DarkGray{ get; }

        int DarkGreen{ get; }

        int DarkKhaki{ get; }

        int DarkMagenta{ get; }

        int DarkOliveGreen{ get; }

        int DarkOrange{ get; }

        int DarkOrchid{ get; }

        int DarkRed{ get; }

        int DarkSalmon{ get; }

        int DarkSeaGreen{ get; }

        int DarkSlateBlue{ get; }

        int DarkSlateGray{ get; }

        int DarkTurquoise{ get; }

        int DarkViolet{ get; }

        int DeepPink{ get; }

        int DeepSkyBlue{ get; }

        int DimGray{ get; }

        int DodgerBlue{ get; }

        int Firebrick{ get; }

        int FloralWhite{ get; }

        int ForestGreen{ get; }

        int Fuchsia{ get; }

        byte G { get; set; }

        int Gainsboro{ get; }

        int GhostWhite{ get; }

        int Gold{ get; }

        int Goldenrod{ get; }

        int Gray{ get; }

        int Green{ get; }

        int GreenYellow{ get; }

        int Honeydew{ get; }

        int HotPink{ get; }

        int IndianRed{ get; }

        int Indigo{ get; }

        int Ivory{ get; }

        int Khaki{ get; }

        int Lavender{ get; }

        int LavenderBlush{ get; }

        int LawnGreen{ get; }

        int LemonChiffon{ get; }

        int LightBlue{ get; }

        int LightCoral{ get; }

        int LightCyan{ get; }

        int LightGoldenrodYellow{ get; }

        int LightGray{ get; }

        int LightGreen{ get; }

        int LightPink{ get; }

        int LightSalmon{ get; }

        int LightSeaGreen{ get; }

        int LightSkyBlue{ get; }

        int LightSlateGray{ get; }

        int LightSteelBlue{ get; }

        int LightYellow{ get; }

        int Lime{ get; }

        int LimeGreen{ get; }

        int Linen{ get; }

        int Magenta{ get; }

        int Maroon{ get; }

        int MediumAquamarine{ get; }

        int MediumBlue{ get; }

        int MediumOrchid{ get; }

        int MediumPurple{ get; }

        int MediumSeaGreen{ get; }

        int MediumSlateBlue{ get; }

        int MediumSpringGreen{ get; }

        int MediumTurquoise{ get; }

        int MediumVioletRed{ get; }

        int MidnightBlue{ get; }

        int MintCream{ get; }

        int MistyRose{ get; }

        int Moccasin{ get; }

        int NavajoWhite{ get; }

        int Navy{ get; }

        int OldLace{ get; }

        int Olive{ get; }

        int OliveDrab{ get; }

        int Orange{ get; }

        int OrangeRed{ get; }

        int Orchid{ get; }

        int PaleGoldenrod{ get; }

        int PaleGreen{ get; }

        int PaleTurquoise{ get; }

        int PaleVioletRed{ get; }

        int PapayaWhip{ get; }

        int PeachPuff{ get; }

        int Peru{ get; }

        int Pink{ get; }

        int Plum{ get; }

        int PowderBlue{ get; }

        int Purple{ get; }

        byte R { get; set; }

        int Red{ get; }

        int RosyBrown{ get; }

        int RoyalBlue{ get; }

        int SaddleBrown{ get; }

        int Salmon{ get; }

        int SandyBrown{ get; }

        int SeaGreen{ get; }

        int SeaShell{ get; }

        int Sienna{ get; }

        int Silver{ get; }

        int SkyBlue{ get; }

        int SlateBlue{ get; }

        int SlateGray{ get; }

        int Snow{ get; }

        int SpringGreen{ get; }

        int SteelBlue{ get; }

        int Tan{ get; }

        int Teal{ get; }

        int Thistle{ get; }

        int Tomato{ get; }

        /// <summary>
        /// Transparent is a named value like the others; its alpha comes from the implementation.
        /// </summary>
        int Transparent{ get; }

        int Turquoise{ get; }

        int Violet{ get; }

        int Wheat{ get; }

        int White{ get; }

        int WhiteSmoke{ get; }

        int Yellow{ get; }

        int YellowGreen { get; }

        /// <summary>
        /// Three extra named values end the list outside the alphabetical order; their values are
        /// defined only by the implementation.
        /// </summary>
        int ValralixRot { get; }

        int ValralixGrau { get; }

        int ValralixEisGrau { get; }

	}
}
