/*
 * Wraps one color as four byte channels and also serves as a table of named colors packed into
 * ARGB integers. The constructors turn a Xamarin.Forms Color, a packed integer, byte values or a
 * color string into channels through SetColor, which scales 0..1 components to 0..255. The named
 * properties ignore the instance's channels: each one builds its value with TI from a
 * Xamarin.Forms color on every read. GetColor and ToColor return the channels as a Color, and the
 * two InvertColor methods flip red, green and blue while keeping alpha.
 */
using System;
using Interfaces;
using Xamarin.Forms;

namespace PriveVel
{

    public class WkColors : IWkColor
    {
        /// <summary>
        /// Nothing in this class assigns this field, so it stays 0. GetColor and ToColor build
        /// their result from the A, R, G, B channels instead.
        /// </summary>
        private int argb;

        /// <summary>
        /// Used only by the lazy Instance, which therefore has all four channels at 0.
        /// </summary>
        private WkColors()
        {
        }

        public WkColors(Color color)
        {
            SetColor(color);
        }


        /// <summary>
        /// Unpacks an ARGB integer, with alpha in the top byte and blue in the lowest. For
        /// 0x80FF0000 this gives alpha 128/255, red 1, and green and blue 0, which is a
        /// half-transparent red; SetColor then scales the parts back to bytes.
        /// </summary>
        public WkColors(int argb)
        {
            var a = ((argb >> 24) & 0xff) / 255.0;
            var r = ((argb >> 16) & 0xff) / 255.0;
            var g = ((argb >> 8) & 0xff) / 255.0;
            var b = ((argb) & 0xff) / 255.0;
            SetColor(new Color(r, g, b, a));
        }

        /// <summary>
        /// Takes each channel as a byte value 0..255, for example (255, 255, 64, 255) is an opaque
        /// yellow.
        /// </summary>
        public WkColors(int r, int g, int b, int a)
        {
            SetColor(Color.FromRgba(r, g, b, a));
        }

        /// <summary>
        /// Accepts any string the Xamarin.Forms ColorTypeConverter understands, such as a color
        /// name or a hex value like #FF0000. A string it cannot turn into a color throws.
        /// </summary>
        public WkColors(string colorName)
        {
            String.IsNullOrEmpty(colorName);
            ColorTypeConverter converter = new ColorTypeConverter();
            SetColor((Color) converter.ConvertFromInvariantString(colorName));
        }

        /// <summary>
        /// Created on the first use of Instance; Lazy makes that creation happen only once, even
        /// when several readers arrive at the same time.
        /// </summary>
        private static readonly Lazy<WkColors> lazyInstance = new Lazy<WkColors>(() => new WkColors()
        );
        /// <summary>
        /// Reading named properties through it works because they do not depend on channels, while
        /// its own GetColor gives transparent black.
        /// </summary>
        public static WkColors Instance => lazyInstance.Value;
        
        /// <summary>
        /// only for backward reference... please use Color.AliceBlue !! 
        /// </summary>
        public int AliceBlue => TI(Color.AliceBlue);

        /// <summary>
        /// Like every named property, this packs the Xamarin.Forms color with TI on each read and
        /// puts alpha in the top byte, so opaque colors come out as negative ints.
        /// </summary>
        public int AntiqueWhite => TI(Color.AntiqueWhite);

        public int Aqua => TI(Color.Aqua);

        public int Aquamarine => TI(Color.Aquamarine);

        public int Azure => TI(Color.Azure);
        /// <summary>
        /// The four channel bytes hold the instance's color. R, G and B are also changed through
        /// the IWkColor interface by the static InvertColor.
        /// </summary>
        public byte A { get; set; }
        public byte B { get; set; }
        
        public int Beige => TI(Color.Beige);
        
        public int Bisque => TI(Color.Bisque);

        public int Black => TI(Color.Black);

        public int BlanchedAlmond => TI(Color.BlanchedAlmond);

        public int Blue => TI(Color.Blue);

        public int BlueViolet => TI(Color.BlueViolet);

        public int Brown => TI(Color.Brown);
        
        public int BurlyWood => TI(Color.BurlyWood);

        public int CadetBlue => TI(Color.CadetBlue);

        public int Chartreuse => TI(Color.Chartreuse);

        public int Chocolate => TI(Color.Chocolate);

        public int Coral => TI(Color.Coral);

        public int CornflowerBlue => TI(Color.CornflowerBlue);

        public int Cornsilk => TI(Color.Cornsilk);

        public int Crimson => TI(Color.Crimson);

        public int Cyan => TI(Color.Cyan);

        public int DarkBlue => TI(Color.DarkBlue);

        public int DarkCyan => TI(Color.DarkCyan);

        public int DarkGoldenrod => TI(Color.DarkGoldenrod);

        public int DarkGray => TI(Color.DarkGray);
        
        public int DarkGreen => TI(Color.DarkGreen);
        
        public int DarkKhaki => TI(Color.DarkKhaki);
        
        public int DarkMagenta => TI(Color.DarkMagenta);
        
        public int DarkOliveGreen => TI(Color.DarkOliveGreen);
        
        public int DarkOrange => TI(Color.DarkOrange);
        
        public int DarkOrchid => TI(Color.DarkOrchid);
        
        public int DarkRed => TI(Color.DarkRed);
        
        public int DarkSalmon => TI(Color.DarkSalmon);
        
        public int DarkSeaGreen => TI(Color.DarkSeaGreen);
        
        public int DarkSlateBlue => TI(Color.DarkSlateBlue);
        
        public int DarkSlateGray => TI(Color.DarkSlateGray);
        
        public int DarkTurquoise => TI(Color.DarkTurquoise);

        public int DarkViolet => TI(Color.DarkViolet);
        
        public int DeepPink => TI(Color.DeepPink);

        public int DeepSkyBlue => TI(Color.DeepSkyBlue);

        public int DimGray => TI(Color.DimGray);
        
        public int DodgerBlue => TI(Color.DodgerBlue);

        public int Firebrick => TI(Color.Firebrick);

        public int FloralWhite => TI(Color.FloralWhite);

        public int ForestGreen => TI(Color.ForestGreen);

        public int Fuchsia => TI(Color.Fuchsia);
        public byte G { get; set; }

        public int Gainsboro => TI(Color.Gainsboro);

        public int GhostWhite => TI(Color.GhostWhite);

        public int Gold => TI(Color.Gold);

        public int Goldenrod => TI(Color.Goldenrod);

        public int Gray => TI(Color.Gray);

        public int Green => TI(Color.Green);
        
        public int GreenYellow => TI(Color.GreenYellow);
        
        public int Honeydew => TI(Color.Honeydew);
        
        public int HotPink => TI(Color.HotPink);

        public int IndianRed => TI(Color.IndianRed);
        
        public int Indigo => TI(Color.Indigo);
        
        public int Ivory => TI(Color.Ivory);

        public int Khaki => TI(Color.Khaki);
        
        public int Lavender => TI(Color.Lavender);

        public int LavenderBlush => TI(Color.LavenderBlush);

        public int LawnGreen => TI(Color.LawnGreen);

        public int LemonChiffon => TI(Color.LemonChiffon);

        public int LightBlue => TI(Color.LightBlue);

        public int LightCoral => TI(Color.LightCoral);

        public int LightCyan => TI(Color.LightCyan);

        public int LightGoldenrodYellow => TI(Color.LightGoldenrodYellow);
        
        public int LightGray => TI(Color.LightGray);
        
        public int LightGreen => TI(Color.LightGreen);
        
        public int LightPink => TI(Color.LightPink);
        
        public int LightSalmon => TI(Color.LightSalmon);
        
        public int LightSeaGreen => TI(Color.LightSeaGreen);
        
        public int LightSkyBlue => TI(Color.LightSkyBlue);
        
        public int LightSlateGray => TI(Color.LightSlateGray);
        
        public int LightSteelBlue => TI(Color.LightSteelBlue);

        public int LightYellow => TI(Color.LightYellow);

        public int Lime => TI(Color.Lime);

        public int LimeGreen => TI(Color.LimeGreen);

        public int Linen => TI(Color.Linen);

        public int Magenta => TI(Color.Magenta);
        
        public int Maroon => TI(Color.Maroon);
        
        public int MediumAquamarine => TI(Color.MediumAquamarine);
        
        public int MediumBlue => TI(Color.MediumBlue);
        
        public int MediumOrchid => TI(Color.MediumOrchid);
        
        public int MediumPurple => TI(Color.MediumPurple);
        
        public int MediumSeaGreen => TI(Color.MediumSeaGreen);
        
        public int MediumSlateBlue => TI(Color.MediumSlateBlue);
        
        public int MediumSpringGreen => TI(Color.MediumSpringGreen);
        
        public int MediumTurquoise => TI(Color.MediumTurquoise);
        
        public int MediumVioletRed => TI(Color.MediumVioletRed);
        
        public int MidnightBlue => TI(Color.MidnightBlue);

        public int MintCream => TI(Color.MintCream);

        public int MistyRose => TI(Color.MistyRose);

        public int Moccasin => TI(Color.Moccasin);

        public int NavajoWhite => TI(Color.NavajoWhite);

        public int Navy => TI(Color.Navy);

        public int OldLace => TI(Color.OldLace);
        
        public int Olive => TI(Color.Olive);

        public int OliveDrab => TI(Color.OliveDrab);

        public int Orange => TI(Color.Orange);

        public int OrangeRed => TI(Color.OrangeRed);
        public int Orchid => TI(Color.Orchid);
        
        public int PaleGoldenrod => TI(Color.PaleGoldenrod);
        
        public int PaleGreen => TI(Color.PaleGreen);
        
        public int PaleTurquoise => TI(Color.PaleTurquoise);
        
        public int PaleVioletRed => TI(Color.PaleVioletRed);
        
        public int PapayaWhip => TI(Color.PapayaWhip);
        
        public int PeachPuff => TI(Color.PeachPuff);
        
        public int Peru => TI(Color.Peru);
        
        public int Pink => TI(Color.Pink);
        
        public int Plum => TI(Color.Plum);
        
        public int PowderBlue => TI(Color.PowderBlue);
        
        public int Purple => TI(Color.Purple);
        public byte R { get; set; }

        public int Red => TI(Color.Red);
        
        public int RosyBrown => TI(Color.RosyBrown);
        
        public int RoyalBlue => TI(Color.RoyalBlue);
        
        public int SaddleBrown => TI(Color.SaddleBrown);
        
        public int Salmon => TI(Color.Salmon);
        
        public int SandyBrown => TI(Color.SandyBrown);
        
        public int SeaGreen => TI(Color.SeaGreen);
        
        public int SeaShell => TI(Color.SeaShell);

        public int Sienna => TI(Color.Sienna);
        
        public int Silver => TI(Color.Silver);

        public int SkyBlue => TI(Color.SkyBlue);
        
        public int SlateBlue => TI(Color.SlateBlue);
        
        public int SlateGray => TI(Color.SlateGray);
        
        public int Snow => TI(Color.Snow);
        
        public int SpringGreen => TI(Color.SpringGreen);

        public int SteelBlue => TI(Color.SteelBlue);

        public int Tan => TI(Color.Tan);

        public int Teal => TI(Color.Teal);

        public int Thistle => TI(Color.Thistle);

        public int Tomato => TI(Color.Tomato);

        public int Transparent => TI(Color.Transparent);
        
        public int Turquoise => TI(Color.Turquoise);
        
        public int Violet => TI(Color.Violet);
        
        public int Wheat => TI(Color.Wheat);
        
        public int White => TI(Color.White);
        
        public int WhiteSmoke => TI(Color.WhiteSmoke);

        public int Yellow => TI(Color.Yellow);

        public int YellowGreen => TI(Color.YellowGreen);
        
        /// <summary>
        /// Fixed colors given as byte RGB values instead of Xamarin.Forms names. FromRgb sets alpha
        /// to full, so they pack like the named opaque colors.
        /// </summary>
        public int ValralixRot => TI(Color.FromRgb(230, 46, 37));
        
        public int ValralixGrau => TI(Color.FromRgb(114, 114, 113));
        public int ValralixEisGrau => TI(Color.FromRgb(173, 178, 190));

        /// <summary>
        /// XOR with 0xff maps each channel v to 255 - v; for example, 0x33 becomes 0xCC. Alpha is
        /// kept, and inverting twice restores the color.
        /// </summary>
        public void InvertColor()
        {
            R ^= 0xff;
            G ^= 0xff;
            B ^= 0xff;
        }

        /// <summary>
        /// Packs a color into one int as A&lt;&lt;24 | R&lt;&lt;16 | G&lt;&lt;8 | B, with each
        /// component scaled from 0..1 by 255 and truncated, not rounded. The &amp; 0xff masks keep
        /// each part in its own byte. White gives 0xFFFFFFFF, which reads as -1 because alpha fills
        /// the sign bit.
        /// </summary>
        public int TI(Color color)
        {
            return ((0 | ((int)(color.A * 255.0) & 0xff) << 24 | ((int)(color.R * 255.0) & 0xff) << 16 | ((int)(color.G * 255.0) & 0xff) << 8 | (int)(color.B * 255.0) & 0xff));
        }
        
        /// <summary>
        /// Scales each 0..1 component by 255 and truncates it into a byte, so 1.0 gives 255 and 0.5
        /// gives 127.
        /// </summary>
        public void SetColor(Color color)
        {
            A = (byte) (color.A * 255.0);
            B = (byte) (color.B * 255.0);
            R = (byte) (color.R * 255.0);
            G = (byte) (color.G * 255.0); 
        }

        /// <summary>
        /// Byte arguments select the integer overload of FromRgba, which takes 0..255 values;
        /// ToColor returns the same result.
        /// </summary>
        public Color GetColor()
        {
            return Color.FromRgba(R, G, B, A);
        }

        /// <summary>
        /// Same flip as the instance method, done through the interface so it works for any
        /// IWkColor; a null argument throws on the first channel access.
        /// </summary>
        public static void InvertColor( IWkColor color)
        {
            color.R ^= 0xff;
            color.G ^= 0xff;
            color.B ^= 0xff;
        }

        public Color ToColor()
        {
            return Color.FromRgba(R, G, B, A);
        }
    }

}
