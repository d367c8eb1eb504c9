/*
 * Defines the plain data types that describe how UI elements are sized, coloured, spaced and
 * placed, plus a process-wide display-mode hook and lists of layout rules. WkElementProperties is
 * the central settings object. Instances come only from its static factories or Clone, which turn
 * screen fractions into pixel sizes using WkEnvironment's current orientation, and setters then
 * fill in colours, fonts and flags before the object goes to drawing code. BaseWkResources
 * supplies overridable branding values with neutral defaults. LayoutRulePair keeps the most
 * recently built LayoutRuleList in a static property, which both its CreateList overloads and
 * LayoutRuleList's + operator overwrite.
 */
using System;
using System.Collections.Generic;

namespace Interfaces
{
    /// <summary>
    /// Mutable width/height pair; both fields are public and can change after construction.
    /// </summary>
    public class WkSize
    {
        public WkSize(int Width, int Height)
        {
            this.Width = Width;
            this.Height = Height;
        }
        public int Width;
        public int Height;
    }

    /// <summary>
    /// Resolves the current display mode through one static handler shared by the whole process, so
    /// SetHandler affects every caller of Mode and NightMode.
    /// </summary>
    public class WkDisplayMode
    {
        /// <summary>
        /// Mode values compared against the handler's result; any other integer the handler returns
        /// counts as neither standard nor night in NightMode.
        /// </summary>
        public static readonly int eSTANDARD = 0;
        public static readonly int eNIGHT = 1;

        /// <summary>
        /// Null until SetHandler is called; passing null to SetHandler restores the default results
        /// below.
        /// </summary>
        static IWkDisplayModeHandler m_Handler;
        public static void SetHandler(IWkDisplayModeHandler handler)
        {
            m_Handler = handler;
        }

        /// <summary>
        /// With no handler this returns eSTANDARD; otherwise the handler's value is returned
        /// unchecked, so it may lie outside the two defined modes.
        /// </summary>
        public static int Mode(object sender)
        {
            if (m_Handler == null)
                return eSTANDARD;
            else
                return m_Handler(sender);
        }

        /// <summary>
        /// True only when a handler is set and returns exactly eNIGHT; with no handler the result
        /// is false.
        /// </summary>
        public static bool NightMode(object sender)
        {
            if (m_Handler == null)
                return false;
            return m_Handler(sender) == eNIGHT;
        }
    }

    public class IntPointXY
    {
        public IntPointXY(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
        public int x;
        public int y;

        /// <summary>
        /// create an array of IntPointXY
        /// if len is lower then 0, then null is returned
        /// </summary>
        public static IntPointXY[] Create(int len)
        {
            // The array's slots are all null, not points; len 0 gives an empty array, and only a
            // negative len gives null instead of the exception the allocation would throw.
            if (len < 0)
            {
                return null;
            }
            return new IntPointXY[len];
        }
    }

    /// <summary>
    /// Four independent edge distances; the four-argument constructor takes left, top, right,
    /// bottom, which differs from the field declaration order.
    /// </summary>
    public class Offset
    {
        public int Left;
        public int Right;
        public int Top;
        public int Bottom;

        public Offset(int left, int top, int right, int bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }

        /// <summary>
        /// Example: new Offset(8, 4) gives Left = Right = 8 and Top = Bottom = 4.
        /// </summary>
        public Offset(int horizontal, int vertical)
        {
            Left = horizontal; Right = horizontal; Top = vertical; Bottom = vertical;
        }

        public Offset(int uniform)
        {
            Left = uniform; Top = uniform; Right = uniform; Bottom = uniform;
        }
    }

    /// <summary>
    /// Groups optional chooser settings; every property stays null until assigned.
    /// </summary>
    public class WkChooserSetting
    {
        public WkToggableChooserSetting ToggableChooserSetting { get; set; }
        public WkChooserStyle ChooserStyle { get; set; }
        public TourChooserImage TourChooserImage { get; set; }
        public System.Collections.Generic.IEnumerable<TourChooserImage> TourChooserImages { get; set; }
    }

    /// <summary>
    /// Setting for list views
    /// </summary>
    public class WkListViewSetting
    {
        /// <summary>
        /// Null unless assigned, while ImageAlignment starts at Alignment.Center.
        /// </summary>
        public Offset RowMargin { get; set; }

        public Alignment ImageAlignment { get; set; } = Alignment.Center;

    }

    public class WkToggableChooserSetting
    {
        /// <summary>
        /// A new instance starts enabled but not toggled; OnToggleHandler is null until assigned.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
        public bool IsToggled { get; set; }
        public System.EventHandler OnToggleHandler { get; set; }
    }

    public class TourChooserImage
    {
        public string Name { get; set; }
        public double SizeInPx { get; set; }
        public JalreRio.WkEventHandler EventHandler { get; set; }
    }

    /// <summary>
    /// Use with IWkDialogElementSink.AddSystemTabItem();
    /// all SystemTabItems are "Absolute" in the Main Layout
    /// </summary>
    public abstract class WkSystemTabBaseItem
    {

    }
        
    /// <summary>
    /// SystemTabItem category
    /// </summary>
    public class WkSystemTabCategoryItem : WkSystemTabBaseItem
    {
        public string Name { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// SystemTabItem title and static text
    /// </summary>
    public class WkSystemTabReadonlyItem : WkSystemTabBaseItem
    {
        /// <summary>
        /// HasComment is a separate flag and is not derived from whether CommentName or
        /// CommentEventHandler is set.
        /// </summary>
        public string TitleName { get; set; }
        public string TitleText { get; set; }
        public bool HasComment { get; set; }
        public string CommentName { get; set; }
        public string ImageKey { get; set; }
        public JalreRio.WkEventHandler CommentEventHandler { get; set; }
        public string LabelName { get; set; }
        public string LabelText { get; set; }

    }
    /// <summary>
    /// SystemTabItem title and input field
    /// </summary>
    public class WkSystemTabInputItem : WkSystemTabBaseItem
    {
        /// <summary>
        /// Same title and comment members as WkSystemTabReadonlyItem, with an input field, its type
        /// and its event handler in place of the label.
        /// </summary>
        public string TitleName { get; set; }
        public string TitleText { get; set; }
        public bool HasComment { get; set; }
        public string CommentName { get; set; }
        public string ImageKey { get; set; }
        public JalreRio.WkEventHandler CommentEventHandler { get; set; }
        public string InputFieldName { get; set; }
        public string InputFieldText { get; set; }
        public IWkInputType InputType { get; set; }
        public JalreRio.WkEventHandler InputFieldEventHandler { get; set; }
    }

    /// <summary>
    /// Width, height and several style members have private setters, so they change only through
    /// the factories, Clone and the Set methods; the remaining members have public setters or are
    /// public fields.
    /// </summary>
    public class WkElementProperties : IWkHasElementSize, IWkHasBgColor
    {
        /// <summary>
        /// Returns this so it can be chained after a factory call, unlike the other setters, which
        /// return void.
        /// </summary>
        public WkElementProperties SetInputType(IWkInputType inputType)
        {
            Inputtype = inputType;
            return this;
        }

        /// <summary>
        /// Key-based and direct colours are stored side by side; setting one does not clear the
        /// other.
        /// </summary>
        public void SetBgColorKey(string key)
        {
            BgColorKey = key;
        }

        public void SetBgColor(IWkColor c)
        {
            this.BgColor = c;
        }

        public void SetBgColorOnFocus(IWkColor c)
        {
            BgColorOnFocus = c;
        }

        public void SetTextColor(IWkColor c)
        {
            this.Color = c;
        }

        public void SetTextColorKey(string key)
        {
            TextColorKey = key;
        }

        public void SetTextSize(int textSize)
        {
            this.TextSize = textSize;
        }

        public void SetFontFamily(string fontFamily)
        {
            this.FontFamily = fontFamily;
        }

        public void SetFontStyle(string fontStyle)
        {
            this.FontStyle = fontStyle;
        }

        public void SetLines(int iEditTextLines)
        {
            this.EditTextLines = iEditTextLines;
        }

        public void SetEnabled(bool bEnabled)
        {
            this.enabled = bEnabled;
    	}

        public void SetPadding(int padding)
        {
            this.Padding = padding;
    	}

        /// <summary>
        /// Private so every instance comes from a factory or Clone; each starts with Padding -1,
        /// cacheImg true, width and height 0 and all references null.
        /// </summary>
        private WkElementProperties() { Padding = -1; cacheImg = true;}

        public int width { get; private set; }
        public int height { get; private set; }
        public IWkColor Color { get; private set; }
        public IWkColor BgColor { get; private set; }
        public IWkColor BgColorOnFocus { get; private set; }
        public int TextSize { get; private set; }
        public string FontStyle { get; private set; }
        public string FontFamily { get; private set; }
        public int EditTextLines { get; private set; }
        public int Border { get; set;}
        public IWkColor BorderColor { get; set; }
        /// <summary>
        /// Inputtype, like AllCaps below, is a public field rather than a property.
        /// </summary>
        public IWkInputType Inputtype;
        public bool enabled { get; private set; }
        public bool emphasized { get; set; }
        public int Padding { get; private set; }
        public bool cacheImg { get; private set; }
        public bool MultiSelectable { get; set; }
        public bool Multiline { get; set; }
        public IWkGrafikElement AttachedGrafikElement { get; set; }
        public int Columns { get; set; }
        public bool AllCaps;
        public string BgColorKey { get; set; }
        public string TextColorKey { get; set; }
        public int CornerRadius { get; set; }
        public Offset Margin { get; set; }
        public Offset XFormsPadding { get; set; }
        public WkChooserSetting ChooserSetting { get; set; }
        public WkListViewSetting ListViewSetting { get; set; }

        public bool SizeFontToFit { get; set; }

        #region static

        /// <summary>
        /// Inverts each of R, G and B in place by XOR with 0xFF, e.g. R = 0x10 becomes 0xEF; the
        /// object passed in is changed, nothing new is returned, and a null color throws
        /// NullReferenceException.
        /// </summary>
        public static void InvertColor(IWkColor color)
        {
	        color.R = (byte) (color.R ^ 0xFF);
	        color.G = (byte) (color.G ^ 0xFF);
	        color.B = (byte) (color.B ^ 0xFF);
        }

        /// <summary>
        /// Sets the height in pixels directly, with no orientation handling or scaling.
        /// </summary>
        public void SetHeigthPx(int h)
        {
            this.height = h;
        }

        /// <summary>
        /// Unlike SetWidth and CreateSize, this always scales WidthPixels whatever the orientation,
        /// and it also overwrites height with -2.
        /// </summary>
        public void SetSize(double wFracScreenWidthX)
        {
            int w;
            int h = -2;

            // Example: WidthPixels 1080 and 0.5 give 540; the cast truncates, so 0.333 gives 359
            // rather than 359.64.
            w = (int)(JalreRio.WkEnvironment.Instance.WidthPixels * wFracScreenWidthX);
            this.width = w;
            this.height = h;
        }

        public void SetWidthPx(int iNewWidth)
        {
            width = iNewWidth;
        }

        /// <summary>
        /// Picks the base dimension by orientation, WidthPixels in portrait and HeightPixels in
        /// landscape, and stores the result through SetWidthPx; height is left unchanged.
        /// </summary>
        public void SetWidth(double dNewWidth)
        {
            int w;
            if (JalreRio.WkEnvironment.Instance.OrientationPortrait()) // Portrait
            {
                w = (int)(JalreRio.WkEnvironment.Instance.WidthPixels * dNewWidth);
            }
            else // Landscape
            {
                w = (int)(JalreRio.WkEnvironment.Instance.HeightPixels * dNewWidth);
            }
            SetWidthPx(w);
        }

        /// <summary>
        /// Stores -1 as the width; a later SetWidth or SetWidthPx overwrites it with a pixel value.
        /// </summary>
        public void SetWidthMatchParent()
        {
            width = -1;
        }

        /// <summary>
        /// cacheImg starts true, so this call is only needed to turn caching off or back on.
        /// </summary>
        public void SetCacheImg(bool cacheImg)
        {
            this.cacheImg = cacheImg;
        }

        /// <summary>
        /// create a clone of this WkElementProperties
        /// </summary>
        public WkElementProperties Clone()
        {
            // Shallow copy: the colours, Margin (an Offset instance), ChooserSetting and Inputtype
            // are the same objects as in the source, so mutating them affects both. Members not
            // listed here, such as emphasized, MultiSelectable, Multiline, Columns, AllCaps,
            // EditTextLines, XFormsPadding, ListViewSetting, AttachedGrafikElement and
            // SizeFontToFit, keep the constructor defaults in the copy.
            return new WkElementProperties { width = width, height = height, Color = Color, BgColor = BgColor, Border = Border, BorderColor = BorderColor, Inputtype = this.Inputtype, TextSize = this.TextSize, FontFamily = this.FontFamily, FontStyle = this.FontStyle, enabled = enabled, Padding = this.Padding, cacheImg = this.cacheImg, BgColorKey = this.BgColorKey, TextColorKey = this.TextColorKey, Margin = this.Margin, CornerRadius = this.CornerRadius, BgColorOnFocus = this.BgColorOnFocus, ChooserSetting = this.ChooserSetting };
        }

        /// <summary>
        /// Same result as CreatePx(w, h): no orientation logic, and the constructor's Padding -1
        /// and cacheImg true still apply.
        /// </summary>
        public static WkElementProperties CreateSizePx(int w, int h)
        {
            return new WkElementProperties { width = w, height = h };
        }

        /// <summary>
        /// Width is a fraction of WidthPixels in portrait and of HeightPixels in landscape, and
        /// height is -2; with the default 1.0 the width is the whole chosen dimension.
        /// </summary>
        public static WkElementProperties CreateSize(double wFracScreenWidthX = 1.0)
        {
            WkElementProperties res = new WkElementProperties();
            int w;
            int h = -2;
            if (JalreRio.WkEnvironment.Instance.OrientationPortrait()) // Portrait
            {
                w = (int)(JalreRio.WkEnvironment.Instance.WidthPixels * wFracScreenWidthX);
    	    }
            else // Landscape
            {
                w = (int)(JalreRio.WkEnvironment.Instance.HeightPixels * wFracScreenWidthX);
            }
            res.width = w;
            res.height = h;
            return res;
        }

        /// <summary>
        /// In landscape both dimensions swap their base: width scales HeightPixels and height
        /// scales WidthPixels. Example in portrait with 1080 x 1920 pixels: 0.5 and 0.25 give 540 x
        /// 480.
        /// </summary>
        public static WkElementProperties CreateSize(double FracScreenWidth, double FracScreenHeight)
        {
            WkElementProperties res = new WkElementProperties();
            int w, h;
            if (JalreRio.WkEnvironment.Instance.OrientationPortrait()) // Portrait
            {
                w = (int)(JalreRio.WkEnvironment.Instance.WidthPixels * FracScreenWidth);
                h = (int)(JalreRio.WkEnvironment.Instance.HeightPixels * FracScreenHeight);
            }
            else // Landscape
            {
                w = (int)(JalreRio.WkEnvironment.Instance.HeightPixels * FracScreenWidth);
                h = (int)(JalreRio.WkEnvironment.Instance.WidthPixels * FracScreenHeight);
            }
            res.width = w;
            res.height = h;
            return res;
        }

        /// <summary>
        /// Both fractions scale the same dimension, so w:h equals the ratio of the two arguments.
        /// Example: a base of 1000 pixels with 0.5 and 0.25 gives 500 x 250, a 2:1 box in either
        /// orientation.
        /// </summary>
        public static WkElementProperties CreateSizeKeepAspectRatio(double wFracScreenWidthX, double wFracScreenWidthY)
        {
            WkElementProperties res = new WkElementProperties();
            int w, h;
            if (JalreRio.WkEnvironment.Instance.OrientationPortrait()) // Portrait
            {
                w = (int)(JalreRio.WkEnvironment.Instance.WidthPixels * wFracScreenWidthX);
                h = (int)(JalreRio.WkEnvironment.Instance.WidthPixels * wFracScreenWidthY);
            }
            else // Landscape
            {
                w = (int)(JalreRio.WkEnvironment.Instance.HeightPixels * wFracScreenWidthX);
                h = (int)(JalreRio.WkEnvironment.Instance.HeightPixels * wFracScreenWidthY);
            }
            res.width = w;
            res.height = h;
            return res;
        }

        /// <summary>
        /// Sizing follows CreateSizeKeepAspectRatio, so both fractions are taken of the same screen
        /// dimension.
        /// </summary>
        public static WkElementProperties Create(double wFracScreenWidthX, double wFracScreenWidthY, IWkColor Color, IWkColor BgColor)
        {
            WkElementProperties res = CreateSizeKeepAspectRatio(wFracScreenWidthX, wFracScreenWidthY);
            res.Color = Color;
            res.BgColor = BgColor;
            return res;
        }

        public static WkElementProperties CreatePx(int w, int h)
        {
            return new WkElementProperties { width = w, height = h };
        }

        public static WkElementProperties CreatePx(int w, int h, IWkColor Color, IWkColor BgColor)
        {
            return new WkElementProperties { width = w, height = h, Color = Color, BgColor = BgColor };
        }

        /// <summary>
        /// BgColor defaults to null, so a call with one argument sets only the text colour; width
        /// and height stay 0.
        /// </summary>
        public static WkElementProperties Create(IWkColor Color, IWkColor BgColor = null)
        {
            return new WkElementProperties { Color = Color, BgColor = BgColor };
        }

        public static WkElementProperties Create()
        {
            return new WkElementProperties();
        }

        #endregion
    }

    /// <summary>
    /// Every member is virtual with a neutral default, so a subclass overrides only what it
    /// supplies; getters without an initializer return 0 or null, and the keys and image paths
    /// return string.Empty.
    /// </summary>
    public abstract class BaseWkResources
    {
        /// <summary>
        /// By default the key itself is returned, so an unresolved lookup yields the key text
        /// rather than null.
        /// </summary>
        public virtual string GetResource(string key)
        {
            return key;
        }
        /// <summary>
        /// The Save, Apply and SetCompanyId methods do nothing here; callers get neither an error
        /// nor an effect unless a subclass overrides them.
        /// </summary>
        public virtual void SaveCompanyBranding(string companyId, IEnumerable<System.IO.Compression.ZipArchiveEntry> entries) { }
        public virtual void SaveBranding(string dir, IEnumerable<System.IO.Compression.ZipArchiveEntry> entries) { }
        public virtual void ApplyBranding(string dir) { }
        public virtual void SaveConfig(string dir, IEnumerable<System.IO.Compression.ZipArchiveEntry> entries) { }
        public virtual void ApplyConfig(string dir) { }
        public virtual void SetCompanyId(string companyId) { }

        public virtual int PrimaryCornerRadius { get; }
        public virtual int ChooserBackgroundCornerRadius { get; }
        public virtual int ScreenMarginH { get; }
        public virtual int ButtonMarginH { get; }
        public virtual int ButtonMarginV { get; }
        public virtual int ButtonPaddingH { get; }
        public virtual int ButtonPaddingV { get; }
        public virtual int GlobalPadding { get; }
        public virtual string CustomFont { get; } = string.Empty;

        /// <summary>
        /// These colours and the web-view styles below return null unless overridden, unlike the
        /// string keys initialized to string.Empty.
        /// </summary>
        public virtual IWkColor InputFieldBackgroundColor { get;}
        public virtual IWkColor InputFieldTextColor { get; }

        public virtual string InfoImagePathWV { get; } = string.Empty;
        public virtual string TourDoneImagePathWV { get; } = string.Empty;
        public virtual string TourNextImagePathWV { get; } = string.Empty;
        public virtual string TourNextImagePathKey { get; } = string.Empty;
        public virtual string TourUpcomingImagePathWV { get; } = string.Empty;
        public virtual string FollowMeImagePathWV { get; } = string.Empty;

        /// <summary>
        /// html+css Style for all web views
        /// </summary>
        public virtual string GlobalWebViewStyle { get; }
        /// <summary>
        /// html+css Style for dialog dlg_001
        /// </summary>
        public virtual string Dlg_001_WebViewStyle { get; }
        /// <summary>
        /// html+css Style for dialog dlg_120
        /// </summary>
        public virtual string Dlg_120_WebViewStyle { get; }
        /// <summary>
        /// html+css Style for dialog dlg_200
        /// </summary>
        public virtual string Dlg_200_WebViewStyle { get; }
        /// <summary>
        /// html+css Style for dialog dlg_330
        /// </summary>
        public virtual string Dlg_330_WebViewStyle { get; }
        /// <summary>
        /// html+css Style for dialog dlg_335
        /// </summary>
        public virtual string Dlg_335_WebViewStyle { get; }
        /// <summary>
        /// html+css Style for dialog dlg_411
        /// </summary>
        public virtual string Dlg_411_WebViewStyle { get; }

        public virtual string TitleBarBgColorKey { get; } = string.Empty;
        public virtual string ActiveColorKey { get; } = string.Empty;
        public virtual string BgPrimaryColorKey { get; } = string.Empty;
        public virtual string BgImageKey { get; } = string.Empty;
        public virtual string SecondaryColorKey { get; } = string.Empty;
        public virtual string TertiaryColorKey { get; } = string.Empty;
        public virtual string TextLightColorKey { get; } = string.Empty;
        public virtual string TextDarkColorKey { get; } = string.Empty;
        public virtual string ReserveColorKey { get; } = string.Empty;
        public virtual string PrabordImageKey { get; } = string.Empty;
        public virtual string ArrowBackImageKey { get; } = string.Empty;
        public virtual string DashButtonColorKey { get; } = string.Empty;
        public virtual string TabBarBorderColorKey { get; } = string.Empty;
        public virtual string Tetra4BlueColorKey { get; } = string.Empty;
        public virtual string Tetra4GreenColorKey { get; } = string.Empty;
        public virtual string Tetra4RedColorKey { get; } = string.Empty;
        public virtual string OptionColorKey { get; } = string.Empty;
        public virtual string OptionSelectedColorKey { get; } = string.Empty;

        protected BaseWkResources() { }
        
    }

    public class LayoutRuleList : System.Collections.Generic.List<LayoutRulePair>
    {
        /// <summary>
        /// Appends the pairs of list1 in order; a null or empty list1 changes nothing.
        /// </summary>
        public void AddList(LayoutRuleList list1)
        {
            if (list1 == null || list1.Count == 0) return;
            for (var i = 0; i < list1.Count; i += 1)
            {
                Add(list1[i]);
            }
        }

        /// <summary>
        /// When either operand is null or empty the other operand is returned unchanged and
        /// uncopied, so the result may be the same instance as an input (and null + null is null),
        /// and LayoutRulePair.list is left as it was. Only when both hold rules is a new list
        /// built, list1's pairs first, and stored in LayoutRulePair.list. Example: [a] + [b, c]
        /// gives a new [a, b, c]; [a] + [] returns the original [a].
        /// </summary>
        public static LayoutRuleList operator +(LayoutRuleList list1, LayoutRuleList list2)
        {
            if ((object)list2 == null) return list1;
            if ((object)list1 == null) return list2;
            if (list2.Count == 0) return list1;
            if (list1.Count == 0) return list2;

            var tmp = new LayoutRuleList();
            tmp.AddList(list1);
            tmp.AddList(list2);
            LayoutRulePair.list = tmp;

            return tmp;
        }
    }

    /// <summary>
    /// Immutable pair of a layout rule and a parent id, plus static factories that record the last
    /// list they build.
    /// </summary>
    public class LayoutRulePair
    {
        public int layoutRule { get; private set; }
        public int parentId { get; private set; }
        /// <summary>
        /// Shared by all callers; overwritten by each CreateList and by a + that merges two
        /// non-empty lists, and cleared by Reset.
        /// </summary>
        public static LayoutRuleList list { get; set; }

        public static void Reset()
        {
            list = null;
        }

        public LayoutRulePair(int layoutRule, int parentId)
        {
            this.parentId = parentId;
            this.layoutRule = layoutRule;
        }

        /// <summary>
        /// Each overload builds a fresh list with its pairs in argument order, stores it in the
        /// static list and returns that same instance, so later changes to the returned list show
        /// through LayoutRulePair.list until it is replaced.
        /// </summary>
        public static LayoutRuleList CreateList(int layoutRule1, int parentId1)
        {
            list = new LayoutRuleList();
            list.Add(new LayoutRulePair(layoutRule1, parentId1));
            return list;
        }

        public static LayoutRuleList CreateList(int layoutRule1, int parentId1, int layoutRule2, int parentId2)
        {
            list = new LayoutRuleList();
            list.Add(new LayoutRulePair(layoutRule1, parentId1));
            list.Add(new LayoutRulePair(layoutRule2, parentId2));
            return list;
        }

        public static LayoutRuleList CreateList(int layoutRule1, int parentId1, int layoutRule2, int parentId2, int layoutRule3, int parentId3)
        {
            list = new LayoutRuleList();
            list.Add(new LayoutRulePair(layoutRule1, parentId1));
            list.Add(new LayoutRulePair(layoutRule2, parentId2));
            list.Add(new LayoutRulePair(layoutRule3, parentId3));
            return list;
        }

        public static LayoutRuleList CreateList(int layoutRule1, int parentId1, int layoutRule2, int parentId2, int layoutRule3, int parentId3, int layoutRule4, int parentId4)
        {
            list = new LayoutRuleList();
            list.Add(new LayoutRulePair(layoutRule1, parentId1));
            list.Add(new LayoutRulePair(layoutRule2, parentId2));
            list.Add(new LayoutRulePair(layoutRule3, parentId3));
            list.Add(new LayoutRulePair(layoutRule4, parentId4));
            return list;
        }
    }
}
