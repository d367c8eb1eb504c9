/*
 * Builds a card-like chooser. A shadowed outer PancakeView stacks an optional headline label above
 * an inner rounded PancakeView, which lays out an optional icon, a thin divider and a text label
 * in a row. The constructor only records size, padding, margin and a background color key.
 * Headline, Text and Image must be set, and AddClick called, before Create reads them once to
 * build the views and attach touch feedback. Colors given by key are bound as dynamic resources,
 * so theme changes reach the views, and a press tints the inner card grey for 200 ms before its
 * color and key are restored.
 */
using System;
using Interfaces;
using JalreRio;
using static PriveVel.Constants;
using PriveVel.Effects;
using PriveVel.Utils;
using Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using JalreRio;
using PriveVel.Utils;
using PriveVel.Effects;
using DropShadow = Xamarin.Forms.PancakeView.DropShadow;

namespace PriveVel
{
    /// <summary>
    /// The outer view's own background works as a border layer: SetBorderLayerColorKey colors it,
    /// and its padding leaves that color visible around the inner card.
    /// </summary>
    public class WkChooser : PancakeView, IWkChooser, IWkHasText, IWkHasBgColor, IWkCreatable, IWkGrafikElement, IWkHasElementSize, IWkEventClick
    {
        private const int                       HorizontalPadding  = 20;
        private const int                       VerticalPadding    = 10;
        private readonly LayoutRuleList         layoutRules;
        private readonly LayoutRuleList         layoutRulesLandscape;
        private readonly WkElementProperties    m_WkElementProperties;
        private          bool                   _childConstraintsModified = false;
        private          EventHandler           _shortClick;
        private          Label                  _tvs;
        private readonly WkGrafikHandler        _wkElementHandler;
        private          Image                  imageView;
        /// <summary>
        /// Set by AddClick. Create attaches the press-tint handler only when this is true, so
        /// AddClick must come before Create for the feedback to appear.
        /// </summary>
        private          bool                   m_bHasClick   = false;
        private          Label                  m_Headline = null;
        private          EventHandler           m_OnFocusEvh;
        private          EventHandler           m_OnUnfocusEvh;
        private          Label                  m_TextView    = null;

        /// <summary>
        /// Duration of the press tint. The timer started on touch start restores the inner card's
        /// background after this delay.
        /// </summary>
        static readonly TimeSpan _touchTime = TimeSpan.FromMilliseconds (200);
        
        /// <summary>
        /// Background of the inner card captured when a press starts, so the grey tint can be
        /// undone. It is only refreshed when the card is not already grey.
        /// </summary>
        private Color                           savedBgColor;
        
        /// <summary>
        /// Last non-empty key given to SetBgColorKey. The press restore re-applies it, and while it
        /// is set SetBgColor ignores direct colors.
        /// </summary>
        private string                          _bgColorKey;

        /// <summary>
        /// Inner rounded card holding the horizontal icon, divider and text row. It is null until
        /// Create, so key-based background calls made before then only store the key.
        /// </summary>
        private PancakeView                     _subview;
        /// <summary>
        /// Root vertical content of the outer view: the headline first, then the inner card.
        /// </summary>
        private StackLayout                     _stackLayout;
        
        


        public WkChooser (WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules,
                          LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            
            Name                     = name;
            Id                       = id;
            this.layoutRules         = layoutRules;
            this.layoutRulesLandscape = layoutRulesLandscape;
            _wkElementHandler        = elementHandler;
            m_WkElementProperties    = size;
            imageView                = null;
            _stackLayout             = new StackLayout();
            _stackLayout.Spacing     = 0;
            // Without properties, or with a non-positive width or height, the dimension is stored
            // as -2. For example, width 0 and height 120 give width -2 and height 120.
            if (size == null)
            {
                width  = -2;
                height = -2;
            }
            else
            {
                if (size.width > 0)
                    width = size.width;
                else
                    width = -2;
                
                if (size.height > 0)
                    height = size.height;
                else
                    height = -2;

                // A direct background from the properties colors the outer view, whereas the key
                // applied later in Create colors the inner card.
                if (size.BgColor != null)
                {
                    BackgroundColor = size.BgColor.ToXFColor ();
                }
            }
            
            _stackLayout.Orientation = StackOrientation.Vertical;
            
            // Explicit padding is used as given, otherwise 5 on every side. Create replaces it
            // when a headline is shown.
            if (size?.XFormsPadding != null)
                Padding = new Thickness(size.XFormsPadding.Left, size.XFormsPadding.Top, size.XFormsPadding.Right,
                                        size.XFormsPadding.Bottom);
            else
                Padding = 5;

            // The default margin uses the screen-wide horizontal margin on both sides, 8 above and
            // 1 below.
            if (size?.Margin != null)
                Margin = new Thickness(size.Margin.Left, size.Margin.Top, size.Margin.Right, size.Margin.Bottom);
            else
                Margin = new Thickness(XFormsWkResources.Instance.ScreenMarginH, 8, XFormsWkResources.Instance.ScreenMarginH, 1);

            // _subview is still null here, so this call only records the key. Create applies it
            // once the inner card exists.
            SetBgColorKey(m_WkElementProperties?.BgColorKey);            
        }

        public IWkGrafikElement     NextFocusableElement { get; private set; }
        public Command              ShortPressCommand    { get; set; }
        public Command              TouchCommand { get; set; }
        public int                  width                { get; }
        public int                  height               { get; }
        public FktDrawNext          DrawNext             { get; set; }
        public string               Name                 { get; }
        public string               Headline             { get; set; }
        public string               Text                 { get; set; }
        public IWkImage             Image                { get; set; }

        bool IWkChooser.IsEnabled => base.IsEnabled;


        /// <summary>
        /// There is no minimized state for this control, and Minimized throws instead of changing
        /// anything.
        /// </summary>
        public bool IsMinimized
        {
            get
            {
                return false;
            }
        }

        public object ReferencingObject { get; set; }

        public bool Activated { get; set; }

        public int Id { get; set; }



        /// <summary>
        /// A null Text becomes the appended text, otherwise the text is concatenated. Only the Text
        /// property changes, so a label already built by Create is not updated; SetText changes a
        /// created label.
        /// </summary>
        public void Append(string text)
        {
            if (Text == null)
            {
                Text = text;
                return;
            }

            Text += text;
        }

        /// <summary>
        /// Builds the view tree from Headline, Text and Image as they are at this moment. Touch
        /// feedback is attached only here, and only when no TouchCommand exists yet.
        /// </summary>
        public void Create()
        {
            if (m_bHasClick && TouchCommand == null)
                AddTouchHandler();

            // Outer card shape, plus a soft black shadow at 20 percent opacity offset 3 units
            // downward.
            CornerRadius = XFormsWkResources.Instance.ChooserBackgroundCornerRadius;
            Shadow       = new DropShadow();
            Shadow.Offset = new Point(0, 3);
            Shadow.BlurRadius = 6;
            Shadow.Color = Xamarin.Forms.Color.Black;
            Shadow.Opacity = 0.2f;
            Content      = _stackLayout;
            int ivResId  = -1;

            // A null Headline adds no headline label. An empty one shows CWKLNG.BL in its place.
            if (Headline != null)
            {
                // With a headline, the top padding shrinks to 0.5 so the headline sits near the
                // outer edge. This replaces the padding set by the constructor.
                Padding = new Xamarin.Forms.Thickness(5,0.5,5,5);
                m_Headline = new Label
                {
                    BackgroundColor = Color.Transparent
                };
                m_Headline.Padding = new Thickness (0, 0, 0, 0);
                if (m_Headline?.FontFamily == null)
                {
                    if (!string.IsNullOrEmpty(XFormsWkResources.Instance.CustomFont))
                    {
                        m_Headline.FontFamily = XFormsWkResources.Instance.CustomFont;
                    }
                }

                // The headline color follows the light text theme key, not the properties' text
                // color.
                m_Headline.SetDynamicResource(Label.TextColorProperty, XFormsWkResources.Instance.TextLightColorKey);
                                
                if (Headline.Length == 0)
                {
                    m_Headline.Text = CWKLNG.BL;
                }
                else
                {
                    m_Headline.Text = Headline;                    
                }
                m_Headline.FontSize = WkEnvironment.Instance.PreferredTextSize;
                
                WkGrafikHandler.NextId();

                if (m_Headline != null)
                {
                    _stackLayout.Children.Add(m_Headline);
                }
                m_Headline.Margin = new Thickness(18, 0, 14, 0.5);
            }

            _subview = new PancakeView();
            StackLayout stackLayout = new StackLayout();
            // Colors the outer view, not _subview, with the secondary key. The outer padding
            // leaves this color showing as a border around the inner card.
            SetBorderLayerColorKey(XFormsWkResources.Instance.SecondaryColorKey);
            _subview.CornerRadius = XFormsWkResources.Instance.PrimaryCornerRadius;
            
            stackLayout.Orientation = StackOrientation.Horizontal;
            _subview.Content = stackLayout;

            _stackLayout.Children.Add(_subview);

            // The icon is added only when Image is a Xamarin.Forms View; other IWkImage
            // implementations are skipped.
            if (Image != null)
            {
                View ivView = Image as Xamarin.Forms.View;
                if (ivView != null)
                {
                    if (ivResId <= 0)
                        ivResId = WkGrafikHandler.NextId();                   

                    
                    //define the ImageView
                    try
                    {
                        ivView.VerticalOptions = LayoutOptions.CenterAndExpand;
                        // The icon side is the preferred icon size divided by the scaled density.
                        // For example, 48 and 2 give a 24 by 24 icon.
                        ivView.HeightRequest =  JalreRio.WkEnvironment.Instance.PreferredIconSize/ WkEnvironment.Instance.ScaledDensity;
                        ivView.WidthRequest  =  JalreRio.WkEnvironment.Instance.PreferredIconSize/ WkEnvironment.Instance.ScaledDensity;
                        ivView.VerticalOptions = LayoutOptions.Center;
                        
                        // A transparent, shadowless frame gives the icon 12 units of space on the
                        // left and 6 on the other sides.
                        Frame f = new Frame();
                        f.Content = ivView;
                        f.BackgroundColor = Color.Transparent;
                        f.Margin = new Thickness(12,6,6,6);
                        f.Padding = new Thickness(0, 0, 0, 0);
                        f.HasShadow = false;
                        
                        stackLayout.Children.Add(f);
                        
                        
                        
                        // One-unit vertical divider between the icon and the text. Its height is
                        // the icon height minus 14, balanced by 7 units of margin above and below,
                        // so a 24-unit icon gets a 10-unit line.
                        BoxView bv = new BoxView();
                        bv.WidthRequest =  1;
                        bv.HeightRequest = ivView.HeightRequest - 14;
                        bv.Margin = new Thickness(0,7,0,7);
                        bv.SetDynamicResource(VisualElement.BackgroundColorProperty, XFormsWkResources.Instance.TextLightColorKey);
                        
                        stackLayout.Children.Add(bv);



                    }
                    catch (Exception _e)
                    {
                        // Any exception while setting up the icon is discarded. The row keeps
                        // whatever was added before the failure, and the text label is still built
                        // below.
                        _e.ToString();
                    }
                }
            }

            if (Text != null)
            {
                m_TextView = new Label ();

                // The custom font applies only when the properties name no font family.
                if (m_WkElementProperties?.FontFamily == null)
                {
                    if (!string.IsNullOrEmpty(XFormsWkResources.Instance.CustomFont))
                    {
                        m_TextView.FontFamily = XFormsWkResources.Instance.CustomFont;
                    }
                }
                // An empty Text shows CWKLNG.BL instead of an empty label.
                if (Text.Length == 0)
                {
                    m_TextView.Text = CWKLNG.BL;
                }
                else
                {
                    m_TextView.Text = Text;
                }

                // Font size comes from the properties' positive TextSize, otherwise from the
                // environment's preferred text size.
                if (m_WkElementProperties != null && m_WkElementProperties.TextSize > 0)
                {
                    m_TextView.FontSize = m_WkElementProperties.TextSize;
                }
                else
                {
                    m_TextView.FontSize = WkEnvironment.Instance.PreferredTextSize;
                }

                // The direct color is set first as a fallback. The dynamic resource bound just
                // below replaces it, using the properties' TextColorKey or else the dark text key.
                if (m_WkElementProperties != null && m_WkElementProperties.Color != null)
                {
                    m_TextView.TextColor = m_WkElementProperties.Color.ToXFColor(); 
                }
                else
                {
                    m_TextView.TextColor = Color.Black;
                }

                if (string.IsNullOrEmpty(m_WkElementProperties?.TextColorKey)) {
                    m_TextView.SetDynamicResource (Label.TextColorProperty, XFormsWkResources.Instance.TextDarkColorKey);
                }                                                             
                else {
                    m_TextView.SetDynamicResource(Label.TextColorProperty, m_WkElementProperties?.TextColorKey);
                }
                // Re-binds the same properties key when one is present; with no key it returns
                // without changing anything.
                SetTextColorKey(m_WkElementProperties?.TextColorKey);                        
                m_TextView.BackgroundColor = Color.Transparent;
                
                // The text gets 24 units of margin on the top, right and bottom, and 7 on the left
                // next to the divider.
                m_TextView.Margin = new Thickness(7, 24, 24, 24);
                stackLayout.Children.Add(m_TextView);
            }

            // The inner card exists now, so the background key takes effect here: the properties'
            // BgColorKey, otherwise the title-bar key.
            if (string.IsNullOrEmpty(m_WkElementProperties?.BgColorKey))
            {
                SetBgColorKey(XFormsWkResources.Instance.TitleBarBgColorKey);
            }
            else
            {
                SetBgColorKey(m_WkElementProperties?.BgColorKey);
            }               
        }


        /// <summary>
        /// Tints the inner card grey while it is pressed and restores it afterwards. It is attached
        /// through a TouchEffect, whose command receives a TouchType.
        /// </summary>
        private void AddTouchHandler()
        {
            TouchCommand = new Command<TouchType>((type) =>
                                                  {
                                                    switch (type)
                                                    {
                                                       case TouchType.Started:
                                                          // Saves the current color only if the card is not
                                                          // already grey, so a repeated start keeps the
                                                          // earlier saved color instead of saving grey.
                                                          if (_subview.BackgroundColor != InterfaceColors.ValralixEisGrau) {
                                                              savedBgColor = _subview.BackgroundColor;
                                                              _subview.BackgroundColor = Constants.InterfaceColors.ValralixEisGrau;                                                              
                                                          }

                                                          // After tinting, the color differs from the saved
                                                          // one, so a one-shot timer (returning false stops
                                                          // it) restores the color after 200 ms. It also
                                                          // re-binds the key so the background follows the
                                                          // theme resource again.
                                                          if (_subview.BackgroundColor != savedBgColor) {
                                                              Device.StartTimer(_touchTime, () =>
                                                              {
                                                                    _subview.BackgroundColor = savedBgColor;
                                                                   SetBgColorKey(_bgColorKey);
                                                                   return false;
                                                               });
                                                            }
                                                          break;

                                                        // Any other touch type restores the saved color at
                                                        // once. The timer may still run later and re-apply
                                                        // the color together with the key.
                                                        default:
                                                            _subview.BackgroundColor = savedBgColor;
                                                            break;
                                                    }
                                                  });

            var touchEffect = new TouchEffect();
            TouchEffect.SetCommand(this, TouchCommand);
            Effects.Add(touchEffect);
        }

        /// <summary>
        /// Null or empty keys are ignored. Before Create there is no label, so the call has no
        /// effect.
        /// </summary>
        public void SetTextColorKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return;
            
            m_TextView?.SetDynamicResource(Label.TextColorProperty, key);
        }
        /// <summary>
        /// The key is stored even when the inner card does not exist yet. Null or empty keys leave
        /// the previous key in place.
        /// </summary>
        public void SetBgColorKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return;
            
            _bgColorKey = key;

            _subview?.SetDynamicResource( VisualElement.BackgroundColorProperty, key );                                                                    
        }

        /// <summary>
        /// Binds the outer view's background, which shows as a border around the inner card.
        /// </summary>
        public void SetBorderLayerColorKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return;
            
            SetDynamicResource( VisualElement.BackgroundColorProperty, key );                                                                    
        }
        
        /// <summary>
        /// Behaves the same as SetEnabled: the change is queued through Thread.RunOnUiThread.
        /// </summary>
        public void Enable(bool enabled)
        {
            Thread.RunOnUiThread (() => IsEnabled = enabled);
        }
        
        /// <summary>
        /// Ignored once any background key has been stored, because the key binding owns the color.
        /// Otherwise it sets the outer view, not the inner card.
        /// </summary>
        public void SetBgColor(IWkColor bgColor)
        {
            if (!string.IsNullOrEmpty(_bgColorKey))
                return;
            if (bgColor == null)
                return;
            BackgroundColor = bgColor.ToXFColor ();
        }

        /// <summary>
        /// If Create ran with a null Text, no label exists and only the Text property is updated.
        /// An empty string shows CWKLNG.BL and null shows nothing.
        /// </summary>
        public void SetText(string text)
        {
            Text = text;
            if (m_TextView == null)
                return;
            
            if (text != null) {
                if (text.Length == 0) {
                    m_TextView.Text = CWKLNG.BL;
                }
                else {
                    m_TextView.Text = text;
                }
            }
            else
                m_TextView.Text = "";
        }

        /// <summary>
        /// Ignored when the properties define a text color key, or before Create has made the
        /// label.
        /// </summary>
        public void SetTextcolor(IWkColor color)
        {
            if (!string.IsNullOrEmpty(m_WkElementProperties?.TextColorKey))
                return;
            
            if (color == null || m_TextView == null)
                return;
            m_TextView.TextColor = color.ToXFColor();
        }

        public void SetTextSize(int textsize)
        {
        }

        /// <summary>
        /// Only the latest handler runs, because the command is created once and calls whatever
        /// _shortClick holds. This must run before Create for the press tint to be attached.
        /// </summary>
        public void AddClick(EventHandler click)
        {
            if (click == null)
                return;
            m_bHasClick = true;
            _shortClick = click;

            if (ShortPressCommand == null) {
                ShortPressCommand = new Command (() => { _shortClick?.Invoke (this, EventArgs.Empty); });
                var effect = new ClickEffect ();
                ClickEffect.SetCommand (this, ShortPressCommand);
                Effects.Add (effect);
            }
        }

        public void AddLongClick(EventHandler longClick)
        {
        }

        /// <summary>
        /// Hands this view and both orientation rule lists to the container, which places it.
        /// </summary>
        public void AddElementToView(IWkHasAddView sender)
        {
            sender.AddView(this, layoutRules, layoutRulesLandscape);
        }

        /// <summary>
        /// Raises this view above its siblings only when the handler returns a RelativeLayout for
        /// that key; otherwise nothing happens.
        /// </summary>
        public void BringtoFront()
        {
            (_wkElementHandler?.Get(CWKLNG.NOWKT ("MAINLAYOUT")) as RelativeLayout)?.RaiseChild (this);
        }

        public void ClearFocus()
        {
            Thread.RunOnUiThread(() => Unfocus());
        }

        /// <summary>
        /// Through Thread.RunOnUiThread, clears the click handler and every attached effect, touch
        /// and click effects included.
        /// </summary>
        public void Dispose()
        {
            Thread.RunOnUiThread (() =>
                                  {
                                      RemoveAllEvents ();
                                      Effects.Clear ();
                                  });
            
        }

        public void DoFocus(int iInputMethod)
        {
            Thread.RunOnUiThread (() => Focus ());
        }

        public object GetParent ()
        {
            return Parent;
        }

        public void InvalidateThis()
        {
            Thread.RunOnUiThread(() => 
                                 {
                                     InvalidateMeasure();
                                     InvalidateLayout();
                                 });
            
        }

        /// <summary>
        /// This method always throws, so callers must not minimize a chooser.
        /// </summary>
        public void Minimized(bool minimized)
        {
            throw new WkNotImplementedException(CWKLNG.NOWKT("WkChooser - Minimized not tested"));
        }

        /// <summary>
        /// Drops the click handler and its command. The ClickEffect itself stays in Effects until
        /// Dispose.
        /// </summary>
        public void RemoveAllEvents()
        {
            if (_shortClick != null)
            {
                _shortClick = null;
                ShortPressCommand = null;
            }
        }

        public void SetEnabled(bool enabled)
        {
            Thread.RunOnUiThread (() => IsEnabled = enabled);
        }

        public void SetNextFocus(IWkGrafikElement element)
        {
            NextFocusableElement = element;
        }

        public void SetNightMode(bool night)
        {
            
        }

        /// <summary>
        /// Only stores the two handlers.
        /// </summary>
        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            m_OnFocusEvh = evh;
            m_OnUnfocusEvh = unfocusEvh;
        }

        /// <summary>
        /// Shows or hides only the inner views and toggles IsEnabled. The outer and inner cards
        /// stay visible, so a hidden chooser keeps its frame but is disabled.
        /// </summary>
        public void Visible(bool visible)
        {
            if (Image != null) {
                Thread.RunOnUiThread (() => {
                    if (imageView != null)
                        imageView.IsVisible = visible;
                    // Night styling is requested only when the chooser becomes visible in night
                    // mode.
                    if (visible) {
                        if (WkDisplayMode.NightMode (this)) {
                            SetNightMode (true);
                        }
                    }
                });
            }

            if (m_TextView != null) {
                Thread.RunOnUiThread (() => m_TextView.IsVisible = visible);
            }

            if (m_Headline != null) {
                Thread.RunOnUiThread (() => m_Headline.IsVisible = visible); 
            }

            Thread.RunOnUiThread (() => IsEnabled = visible);
        }
    }
}
