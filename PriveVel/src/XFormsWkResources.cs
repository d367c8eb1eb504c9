/*
 * Resolves the app's look from theme dictionaries, embedded web-view stylesheets and downloaded
 * branding files, through one lazily created instance. A theme change from WkEnvironment, or a
 * call to InitTheme, goes through UpdateResources. UpdateResources picks a cached, on-disk or
 * built-in light or dark ResourceDictionary and makes it the only merged dictionary of the
 * application resources. The color-dependent style properties and GetDynamicResource read those
 * merged values, while the size and font properties read a separate static dictionary that themes
 * never replace. SaveConfig and SaveBranding unpack zip entries into the branding folder, and
 * ApplyConfig and ApplyBranding then use its Current subfolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;

using Interfaces;

using JalreRio;
using PriveVel.Resources;
using PriveVel.Utils;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppTheme = JalreRio.AppTheme;

namespace PriveVel
{
    /// <summary>
    /// Standard ressource file for the apps.
    /// Stores and accessed by resource key.
    /// Can be loaded on the fly, as well as overwritten by a downloaded one at run time.
    /// </summary>
    public class XFormsWkResources : BaseWkResources
    {
        /// <summary>
        /// Single shared instance, created on first access to Instance; from then on the
        /// constructor's event subscription makes every theme change reload resources.
        /// </summary>
        private static readonly Lazy<XFormsWkResources> lazyInstance = new Lazy<XFormsWkResources>(() => new XFormsWkResources());
        /// <summary>
        /// Extensions are upper case because IsImage upper-cases the file extension before
        /// comparing, so "a.png" matches ".PNG".
        /// </summary>
        public static readonly List<string> ImageExtensions = new List<string>() { ".JPG", ".JPEG", ".BMP", ".GIF", ".PNG", ".SVG" };

        /// <summary>
        /// Theme-independent values such as margins, radii and the custom font; they do not change
        /// when the theme dictionary is swapped.
        /// </summary>
        private readonly ResourceDictionary _staticResources;
        /// <summary>
        /// Parsed branding themes keyed by company id plus "_Light" or "_Dark"; entries are only
        /// added, so once a key is cached its theme file is not read again.
        /// </summary>
        private readonly Dictionary<string, ResourceDictionary> _themes = new Dictionary<string, ResourceDictionary>();

        /// <summary>
        /// Private so that the instance comes only from Instance; the subscription lives as long as
        /// that instance.
        /// </summary>
        private XFormsWkResources()
        {
            _staticResources = new StaticResources();

            WkEnvironment.Instance.AppThemeChanged += OnAppThemeChanged;
        }

        /// <summary>
        /// When the branding directory is missing, only the built-in or cached theme is applied and
        /// the global web-view style is not pushed; otherwise the skin path is built with exactly
        /// one slash, e.g. "x" and "x/" both become "x/Current/Skin/".
        /// </summary>
        public void InitTheme(AppTheme theme)
        {
            string dir = WkEnvironment.Instance.GetBrandingDir();
            if (!WkFileUtils.ExistsDirectory(dir))
            {
                UpdateResources(string.Empty, theme);
                return;
            }
            if (!dir.EndsWith("/"))
            {
                dir += "/Current/Skin/";
            }
            else
            {
                dir += "Current/Skin/";
            }
            InitTheme(dir, theme);
        }

        /// <summary>
        /// Updates the theme from the given skin directory first, then hands GlobalWebViewStyle,
        /// whose text color comes from the application resources, to WkHtmlGenerator.
        /// </summary>
        public void InitTheme(string dir, AppTheme theme)
        {
            UpdateResources(dir, theme);
            WkHtmlGenerator.SetGlobalCustomStyle(GlobalWebViewStyle);
        }

        public static XFormsWkResources Instance => lazyInstance.Value;

        /// <summary>
        /// Each of these reads the static dictionary on every access; a missing key yields 0 for
        /// the ints and null for the font.
        /// </summary>
        public override int PrimaryCornerRadius => GetStaticResource<int>(nameof(PrimaryCornerRadius));
        public override int ChooserBackgroundCornerRadius => GetStaticResource<int>(nameof(ChooserBackgroundCornerRadius));
        public override int ScreenMarginH => GetStaticResource<int>(nameof(ScreenMarginH));
        public override int ButtonMarginH => GetStaticResource<int>(nameof(ButtonMarginH));
        public override int ButtonMarginV => GetStaticResource<int>(nameof(ButtonMarginV));
        public override int ButtonPaddingH => GetStaticResource<int>(nameof(ButtonPaddingH));
        public override int ButtonPaddingV => GetStaticResource<int>(nameof(ButtonPaddingV));
        public override string CustomFont => GetStaticResource<string>(nameof(CustomFont));
        public override int GlobalPadding => GetStaticResource<int>(nameof(GlobalPadding));
        /// <summary>
        /// A new wrapper is built on each access; a missing key wraps default(Color).
        /// </summary>
        public override IWkColor InputFieldBackgroundColor => new WkColors(GetStaticResource<Color>(nameof(InputFieldBackgroundColor)));
        public override IWkColor InputFieldTextColor => new WkColors(GetStaticResource<Color>(nameof(InputFieldTextColor)));

        /// <summary>
        /// The embedded stylesheet is reread and its placeholders are substituted on every access,
        /// so there is no caching between calls.
        /// </summary>
        public override string GlobalWebViewStyle => GetWebViewStyle("PriveVel.Resources.WebViewStyles.GlobalStyle.txt");
        public override string Dlg_001_WebViewStyle
        {
            get
            {
                string result = GetWebViewStyle("PriveVel.Resources.WebViewStyles.Dlg_001_WebViewStyle.txt");
                // The placeholder is replaced only when the resource exists and is a Color;
                // otherwise "#SecondaryColor" stays in the returned text.
                if (Application.Current.Resources.TryGetValue(SecondaryColorKey, out object secondaryColorDic) && secondaryColorDic is Color secondaryColor)
                {
                    result = result.Replace("#SecondaryColor", secondaryColor.ToRGBAString());
                }
                return result;
            }
        }
        public override string Dlg_120_WebViewStyle => GetWebViewStyle("PriveVel.Resources.WebViewStyles.Dlg_120_WebViewStyle.txt");
        public override string Dlg_200_WebViewStyle
        {
            get
            {
                string result = GetWebViewStyle("PriveVel.Resources.WebViewStyles.Dlg_200_WebViewStyle.txt");
                // Invariant formatting keeps a dot decimal separator, e.g. a preferred size of
                // 10.5 gives 15.75 and "15.75px" on every culture.
                result = result.Replace("#FontSize", FormattableString.Invariant($"{WkEnvironment.Instance.PreferredTextSizeWebView * 1.5}px"));
                if (Application.Current.Resources.TryGetValue(ActiveColorKey, out object activeColorDic) && activeColorDic is Color activeColor)
                {
                    result = result.Replace("#ActiveColor", activeColor.ToRGBAString());
                }
                if (Application.Current.Resources.TryGetValue(TextLightColorKey, out object textColorDic) && textColorDic is Color textColor)
                {
                    result = result.Replace("#TextLightColor", textColor.ToRGBAString());
                }
                // iOS uses the raw radius; other systems scale it by screen density, e.g. 8 at
                // density 2.0 becomes "16px".
                float radius = WkEnvironment.Instance.OS == WkEnvironment.OS_IOS ? PrimaryCornerRadius : PrimaryCornerRadius * WkEnvironment.Instance.Density;
                result = result.Replace("#PrimaryCornerRadius", FormattableString.Invariant($"{radius}px"));
                return result;
            }
        }
        public override string Dlg_330_WebViewStyle
        {
            get
            {
                // Dlg_330 and Dlg_335 read the same embedded stylesheet and perform the same
                // substitution, so they return equal text.
                string result = GetWebViewStyle("PriveVel.Resources.WebViewStyles.Dlg_330+335_WebViewStyle.txt");
                if (Application.Current.Resources.TryGetValue(SecondaryColorKey, out object secondaryColorDic) && secondaryColorDic is Color secondaryColor)
                {
                    result = result.Replace("#SecondaryColor", secondaryColor.ToRGBAString());
                }
                return result;
            }
        }
        public override string Dlg_335_WebViewStyle
        {
            get
            {
                string result = GetWebViewStyle("PriveVel.Resources.WebViewStyles.Dlg_330+335_WebViewStyle.txt");
                if (Application.Current.Resources.TryGetValue(SecondaryColorKey, out object secondaryColorDic) && secondaryColorDic is Color secondaryColor)
                {
                    result = result.Replace("#SecondaryColor", secondaryColor.ToRGBAString());
                }
                return result;
            }
        }
        public override string Dlg_411_WebViewStyle => GetWebViewStyle("PriveVel.Resources.WebViewStyles.Dlg_411_WebViewStyle.txt");
        /// <summary>
        /// These image paths come from the application resources, so they follow the currently
        /// merged theme; they are null when no application or key exists.
        /// </summary>
        public override string InfoImagePathWV => GetDynamicResource<string>(nameof(InfoImagePathWV));
        public override string TourDoneImagePathWV => GetDynamicResource<string>(nameof(TourDoneImagePathWV));
        public override string TourNextImagePathWV => GetDynamicResource<string>(nameof(TourNextImagePathWV));
        public override string TourUpcomingImagePathWV => GetDynamicResource<string>(nameof(TourUpcomingImagePathWV));
        public override string FollowMeImagePathWV => GetDynamicResource<string>(nameof(FollowMeImagePathWV));

        /// <summary>
        /// Keys for looking up colors in Application.Current.Resources, e.g. by the web-view style
        /// properties above.
        /// </summary>
        public override string TitleBarBgColorKey => "TitleBarBgColor";
        public override string ActiveColorKey => "ActiveColor";
        public override string BgPrimaryColorKey => "BgPrimaryColor";
        public override string SecondaryColorKey => "SecondaryColor";
        public override string TertiaryColorKey => "TertiaryColor";
        public override string TextLightColorKey => "TextLightColor";
        public override string TextDarkColorKey => "TextDarkColor";
        public override string ReserveColorKey => "ReserveColor";
        public override string DashButtonColorKey => "DashButtonColor";
        public override string TabBarBorderColorKey => "TabBarBorderColor";
        public override string Tetra4BlueColorKey => "Tetra4BlueColor";
        public override string Tetra4GreenColorKey => "Tetra4GreenColor";
        public override string Tetra4RedColorKey => "Tetra4RedColor";
        public override string OptionColorKey => "OptionColor";
        public override string OptionSelectedColorKey => "OptionSelectedColor";

        public override string BgImageKey => "BgImagePath.key";
        public override string ArrowBackImageKey => "ArrowBackImagePath.key";
        public override string PrabordImageKey => "PrabordImagePath.key";

        /// <summary>
        /// Returns null for a missing key, and throws InvalidCastException if the stored value is
        /// not a string or matching OnPlatform&lt;string&gt;.
        /// </summary>
        public override string GetResource(string key) => GetDynamicResource<string>(key);

        /// <summary>
        /// Writes each zip entry into "&lt;branding&gt;/&lt;dir&gt;/App/", creating each folder
        /// level first. Only the entry's file name is kept, so nested archive folders are
        /// flattened.
        /// </summary>
        public override void SaveConfig(string dir, IEnumerable<ZipArchiveEntry> entries)
        {
            string dstDir = WkEnvironment.Instance.GetBrandingDir();
            WkFileUtils.CreateDirectoryIfNotExist(dstDir);
            // The dir argument is appended after a single slash separator.
            if (!dstDir.EndsWith("/"))
            {
                dstDir += "/";
            }
            dstDir += dir;
            WkFileUtils.CreateDirectoryIfNotExist(dstDir);
            dstDir += "/App/";
            WkFileUtils.CreateDirectoryIfNotExist(dstDir);
            try
            {
                foreach (var fileEntry in entries)
                {
                    using (var streamReader = fileEntry.Open())
                    {
                        // Directory entries in a zip have an empty Name and are skipped; their
                        // stream was already opened and is disposed by the using block.
                        if (string.IsNullOrEmpty(fileEntry.Name))
                        {
                            continue;
                        }
                        string outPath = Path.Combine(dstDir, fileEntry.Name);
                        using (MemoryStream memStream = new MemoryStream())
                        {
                            // The whole entry is buffered in memory so that WriteFile receives one
                            // array with its exact length.
                            streamReader.CopyTo(memStream);
                            var outByteArray = memStream.ToArray();
                            WkFileUtils.WriteFile(outPath, outByteArray, outByteArray.Length);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure ends the loop, so later entries are not written, and only the
                // message is logged; the caller is not told.
                WkEnvironment.Instance.Logger.error(ex.Message);
            }
        }

        /// <summary>
        /// Same unpacking as SaveConfig but into "&lt;branding&gt;/&lt;dir&gt;/Skin/"; InitTheme
        /// and ApplyConfig read only the "Current" subfolder, so files saved under another dir are
        /// not used by them.
        /// </summary>
        public override void SaveBranding(string dir, IEnumerable<ZipArchiveEntry> entries)
        {
            string dstDir = WkEnvironment.Instance.GetBrandingDir();
            WkFileUtils.CreateDirectoryIfNotExist(dstDir);
            if (!dstDir.EndsWith("/"))
            {
                dstDir += "/";
            }
            dstDir += dir;
            WkFileUtils.CreateDirectoryIfNotExist(dstDir);
            dstDir += "/Skin/";
            WkFileUtils.CreateDirectoryIfNotExist(dstDir);
            try
            {
                foreach (var fileEntry in entries)
                {
                    using (var streamReader = fileEntry.Open())
                    {
                        if (string.IsNullOrEmpty(fileEntry.Name))
                        {
                            continue;
                        }
                        string outPath = Path.Combine(dstDir, fileEntry.Name);
                        using (MemoryStream memStream = new MemoryStream())
                        {
                            streamReader.CopyTo(memStream);
                            var outByteArray = memStream.ToArray();
                            WkFileUtils.WriteFile(outPath, outByteArray, outByteArray.Length);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                WkEnvironment.Instance.Logger.error(ex.Message);
            }
        }

        /// <summary>
        /// Reapplies the theme from the Current skin folder using the environment's active theme;
        /// failures, such as the NotSupportedException from UpdateResources, are only logged.
        /// </summary>
        public override void ApplyBranding(string dir)
        {
            try
            {
                InitTheme(WkEnvironment.Instance.AppTheme);
            }
            catch (System.Exception ex)
            {
                WkEnvironment.Instance.Logger.error(ex.Message);
            }
        }

        /// <summary>
        /// Copies the Current/App configuration files into the application directory; when no
        /// branding directory exists it returns without logging.
        /// </summary>
        public override void ApplyConfig(string dir)
        {
            string srcDir = WkEnvironment.Instance.GetBrandingDir();
            if(!WkFileUtils.ExistsDirectory(srcDir))
            {
                return;
            }
            if (!srcDir.EndsWith("/"))
            {
                srcDir += "/Current/App/";
            }
            else
            {
                srcDir += "Current/App/";
            }
            string dstDir = WkEnvironment.Instance.GetApplicationDir();
            try
            {
                WkFileUtils.CopyFiles(srcDir, dstDir, "*", true);
            }
            catch (System.Exception ex)
            {
                WkEnvironment.Instance.Logger.error(ex.Message);
            }
        }

        /// <summary>
        /// The stored id becomes the prefix of the theme cache key in UpdateResources, so each
        /// company gets its own cached light and dark entries.
        /// </summary>
        public override void SetCompanyId(string companyId)
        {
            try
            {
                Preferences.Set("Current", companyId);
            }
            catch (System.Exception ex)
            {
                WkEnvironment.Instance.Logger.error(ex.Message);
            }
        }

        /// <summary>
        /// True for image files or the two theme file names; the names are compared
        /// case-sensitively, while image extensions are not.
        /// </summary>
        private bool IsBrandingFile(string fileName)
        {
            if (IsImage(fileName))
            {
                return true;
            }
            if (fileName == "LightTheme.xml" ||
                fileName == "DarkTheme.xml")
            {
                return true;
            }
            return false;
        }

        private bool IsImage(string fileName)
        {
            // A name without an extension gives an empty string, which is not in the list, so the
            // result is false.
            return ImageExtensions.Contains(Path.GetExtension(fileName).ToUpperInvariant());
        }

        /// <summary>
        /// Parses the theme XAML and checks that each string value names an existing file,
        /// resolving relative values under the company directory. If a file is missing, every
        /// occurrence of that value in the raw text is replaced by the built-in theme's value for
        /// the same key. Non-string values, and keys absent from the built-in theme, are left
        /// unchanged.
        /// </summary>
        private string CheckResourcesConsistency(string content, bool isLightTheme)
        {
            string customPath = WkEnvironment.Instance.GetCompanyDir("");
            var themeDecl = new ResourceDictionary();
            // Parsing is used only to enumerate keys and values; the edits are made on the text,
            // which the caller parses again.
            themeDecl.LoadFromXaml(content);
            foreach (var (key, value) in themeDecl)
            {
                if (value is string val)
                {
                    string varPath = val;
                    // Values already under the company directory are checked as they are, and
                    // others are combined with it, e.g. "img/a.png" becomes "<company>/img/a.png".
                    if (!val.StartsWith(customPath))
                    {
                        val = Path.Combine(customPath, val);
                    }
                    if (!WkFileUtils.Exists(val))
                    {
                        ResourceDictionary defaultTheme;
                        if (!isLightTheme)
                        {
                            defaultTheme = Resources.DarkTheme.Instance;
                        }
                        else
                        {
                            defaultTheme = Resources.LightTheme.Instance;
                        }
                        if (defaultTheme.TryGetValue(key, out object origVal))
                        {
                            if (origVal is string orig)
                            {
                                content = content.Replace(varPath, orig);
                            }
                        }
                    }
                }
            }
            return content;
        }

        /// <summary>
        /// Reads the embedded stylesheet from App's assembly and fills in the font and dark text
        /// color. A missing resource makes GetManifestResourceStream return null, the StreamReader
        /// constructor then throws, and the catch returns an empty string.
        /// </summary>
        private string GetWebViewStyle(string resourceName)
        {
            try
            {
                string style = string.Empty;
                Assembly assembly = typeof(App).Assembly;
                using (var stream = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
                {
                    style = stream.ReadToEnd();
                    // With a custom font the stylesheet gets its file path and family name;
                    // without one, iOS gets Helvetica and Android gets sans-serif, and other
                    // platforms keep "#BodyFont".
                    if (!string.IsNullOrEmpty(CustomFont))
                    {
                        style = style.Replace("#CustomFontPath", WkEnvironment.Instance.GetCustomFontPath(CustomFont));
                        style = style.Replace("#BodyFont", "'CustomFont'");
                    }
                    else
                    {
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            style = style.Replace("#BodyFont", "'Helvetica'");
                        }
                        else if (Device.RuntimePlatform == Device.Android)
                        {
                            style = style.Replace("#BodyFont", "'sans-serif'");
                        }
                    }

                    if (Application.Current.Resources.TryGetValue(TextDarkColorKey, out object textColorDic) && textColorDic is Color textColor)
                    {
                        style = style.Replace("#TextDarkColor", textColor.ToRGBAString());
                    }
                }
                return style;
            }
            catch (Exception ex)
            {
                WkEnvironment.Instance.Logger.error("WebViewStyle loading error. ResourceName: " + resourceName, ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Missing keys give default(T) rather than throwing.
        /// </summary>
        private T GetStaticResource<T>(string key)
        {
            if (_staticResources.TryGetValue(key, out object val))
            {
                return GetResource<T>(val);
            }
            return default;
        }

        private T GetDynamicResource<T>(string key)
        {
            // Guards calls made before an application exists or before its resources are set.
            if (Application.Current?.Resources == null)
            {
                return default;
            }
            if (Application.Current.Resources.TryGetValue(key, out object val))
            {
                return GetResource<T>(val);
            }
            return default;
        }

        /// <summary>
        /// OnPlatform values resolve to the first entry whose platform list contains the running
        /// platform, or default(T) if none does. Any other value is cast directly, so a stored
        /// double read as int throws InvalidCastException.
        /// </summary>
        private T GetResource<T>(object value)
        {
            if (value is OnPlatform<T> onPlatform)
            {
                object platformValue = onPlatform.Platforms?.Where(x => x.Platform.Contains(Device.RuntimePlatform))
                    .FirstOrDefault()?.Value;
                return platformValue == null ? default : (T)platformValue;
            }
            else
            {
                return (T)value;
            }
        }

        private void OnAppThemeChanged(object sender, AppTheme theme)
        {
            InitTheme(theme);
        }

        /// <summary>
        /// Chooses light or dark mode, then takes the theme from the cache, the skin directory or
        /// the built-in dictionaries, in that order. It installs the theme on the UI thread.
        /// </summary>
        private void UpdateResources(string dir, AppTheme appTheme)
        {
            bool nightMode = false;
            switch (appTheme)
            {
                case AppTheme.Light:
                    nightMode = false;
                    break;
                case AppTheme.Dark:
                    nightMode = true;
                    break;
                case AppTheme.System:
                    nightMode = false;
                    // System follows the system setting, which is read synchronously on the
                    // UI thread so nightMode is set before the theme is chosen.
                    Thread.RunOnUiThreadSync(() =>
                    {
                        nightMode = AppInfo.RequestedTheme == Xamarin.Essentials.AppTheme.Dark;
                    });
                    break;
                default:
                    // Only Light, Dark and System are handled; any other value stops the
                    // update with an exception.
                    throw new NotSupportedException($"AppTheme: {appTheme} isn't supported");
            }

            // Cache key example: company "abc" in dark mode gives "abc_Dark"; with no stored id it
            // is just "_Dark".
            string id = Preferences.Get("Current", string.Empty);
            string suffix = (nightMode ? "_Dark" : "_Light");
            string id_Theme = id + suffix;

            ResourceDictionary theme = null;
            // The cache is consulted before dir, so a previously loaded branding theme is reused
            // even when dir is empty.
            if (_themes.TryGetValue(id_Theme, out ResourceDictionary brandingTheme))
            {
                theme = brandingTheme;
            }
            else if (!string.IsNullOrEmpty(dir))
            {
                string path = dir;
                string brandingThemePath = Path.Combine(path, nightMode ? "DarkTheme.xml" : "LightTheme.xml");
                if (WkFileUtils.Exists(brandingThemePath))
                {
                    string xaml = WkFileUtils.GetFileAsString(brandingThemePath, -1);
                    // Every literal "{path}" token in the file becomes the skin directory before
                    // the file references are checked.
                    xaml = xaml.Replace("{path}", path);
                    // The flag means light theme, so it is the inverse of nightMode.
                    xaml = CheckResourcesConsistency(xaml, !nightMode);
                    theme = new ResourceDictionary();
                    theme.LoadFromXaml(xaml);
                    // Only successfully read files are cached; when the file is missing, later
                    // calls look on disk again.
                    _themes.Add(id_Theme, theme);
                }
            }
            // Falls back to the built-in dictionary for the mode when there is no cached entry, no
            // directory or no theme file.
            theme ??= nightMode ? Resources.DarkTheme.Instance : Resources.LightTheme.Instance;

            Thread.RunOnUiThread(() =>
            {
                // Clearing first and then adding the dictionary, which ResourceDictionary.Add
                // merges, leaves the chosen theme as the only merged dictionary, so values from
                // the previous theme do not remain.
                Application.Current.Resources.MergedDictionaries.Clear();
                Application.Current.Resources.Add(theme);
            });
        }
    }
}
