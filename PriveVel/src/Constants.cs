/*
 * Central constants for the app: fixed colours for normal and emphasized buttons, the default
 * vertical padding, font family names per platform, the preferences key for the theme, names of
 * embedded theme, string and web view style resources, and the token strings used as web view
 * keys.
 */
using Xamarin.Forms;

namespace PriveVel
{
    public static class Constants
    {
        public const string ResourcesFolder = "Res";//For other platforms
        public const string CurrentCompany = "Current";

        public static class InterfaceColors
        {
            /// <summary>
            /// These are mutable static fields rather than constants, so code can reassign the
            /// shared colours at run time. WkButton uses the first two as its default background
            /// colours.
            /// </summary>
            public static Color EmphasizedButtonBg = Color.FromHex("156515");
            public static Color ButtonBg = Color.FromRgb(255, 255, 255);

            public static Color ValralixEisGrau = Color.FromRgb(173, 178, 190);
        }

        public static class Layout
        {
            /// <summary>
            /// WkButton uses this as top and bottom padding when no padding is configured. Because
            /// it is a static field, a change affects every button created afterward.
            /// </summary>
            public static int PADDING = 5;
        }

        public static class Fonts
        {
            public const string CustomFont = "CustomFont";

            public static class Droid
            {
                public const string SansSerif = "sans-serif";
                public const string SansSerifMedium = "sans-serif-medium";
            }

            public static class iOS
            {
                public const string Helvetica = "Helvetica";
            }
        }

        public static class Preferences
        {
            public const string AppThemeKey = "AppThemeKey";
        }

        public static class Resources
        {
            public const string LightTheme = "LightTheme.xml";
            public const string DarkTheme = "DarkTheme.xml";
            public const string PathPlaceholder = "{path}";
            /// <summary>
            /// This is the same manifest name that App passes as a literal when it loads the
            /// standard language table, so renaming the resource means changing both places.
            /// </summary>
            public const string GermanStringsResource = "PriveVel.Resources.deu.wkt";

            // WEBVIEW STYLES
            public const string Dlg_001_WebViewStyle = "PriveVel.Resources.WebViewStyles.Dlg_001_WebViewStyle.txt";
            public const string Dlg_120_WebViewStyle = "PriveVel.Resources.WebViewStyles.Dlg_120_WebViewStyle.txt";
            public const string Dlg_200_WebViewStyle = "PriveVel.Resources.WebViewStyles.Dlg_200_WebViewStyle.txt";
            /// <summary>
            /// Dialogs 330 and 335 share one style resource, so editing that file affects both.
            /// </summary>
            public const string Dlg_330_WebViewStyle = "PriveVel.Resources.WebViewStyles.Dlg_330+335_WebViewStyle.txt";
            public const string Dlg_335_WebViewStyle = "PriveVel.Resources.WebViewStyles.Dlg_330+335_WebViewStyle.txt";
            public const string Dlg_411_WebViewStyle = "PriveVel.Resources.WebViewStyles.Dlg_411_WebViewStyle.txt";
            public const string GlobalWebViewStyle = "PriveVel.Resources.WebViewStyles.GlobalStyle.txt";
        }

        public static class WebViewKeys
        {
            public const string CustomFontPathKey = "#CustomFontPath";
            public const string HtmlBodyFontKey = "#BodyFont";
            public const string FontSizeKey = "#FontSize";
            public const string SecondaryColorKey = "#SecondaryColor";
            public const string TextDarkColorKey = "#TextDarkColor";
            public const string ActiveColor = "#ActiveColor";
            public const string TextLightColorKey = "#TextLightColor";
            public const string PrimaryCornerRadiusKey = "#PrimaryCornerRadius";
        }
    }
}
