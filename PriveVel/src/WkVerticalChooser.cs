/*
 * Builds a tappable, card-style chooser: a rounded, shadowed PancakeView that holds an optional
 * icon stacked above a centred text label. The constructor records size, padding, margin, layout
 * rules and an initial background key. Create then builds the visual tree from whatever Text,
 * Image and click registration exist at that moment, so those should be set first. Later calls
 * such as SetText, SetBgColor, Visible and Enable update the built views. Most of them marshal
 * work to the UI thread. A stored background resource key takes precedence over a fixed background
 * colour, and a short press briefly flashes a highlight colour before restoring the key.
 */
using System;

using Interfaces;

using static PriveVel.Constants;

using PriveVel.Effects;
using PriveVel.Utils;
using WkBase;

using Xamarin.Forms;
using PriveVel;

using PancakeView = Xamarin.Forms.PancakeView;
using JalreRio;

namespace PriveVel
{
	/// <summary>
	/// WkVerticalChooser
	///
	/// Chooser with an optional icon and a text label
	/// </summary>
	public class WkVerticalChooser : PancakeView.PancakeView, IWkChooser, global::Interfaces.IWkGrafikElement, global::Interfaces.IWkEventClick
	{
        private const int HorizontalPadding = 20;
        private const int VerticalPadding = 10;
        /// <summary>
        /// Portrait and landscape placement rules; both are handed to the container in
        /// AddElementToView.
        /// </summary>
        private readonly LayoutRuleList layoutRules;
        private readonly LayoutRuleList layoutRulesLandscape;
        /// <summary>
        /// Optional styling source read by the constructor, Create and SetTextcolor; every use is
        /// null-guarded.
        /// </summary>
        private readonly WkElementProperties m_WkElementProperties;

        private bool _childConstraintsModified;

        /// <summary>
        /// Handler that ShortPressCommand invokes; AddClick replaces it and RemoveAllEvents clears
        /// it.
        /// </summary>
        private EventHandler _shortClick;
        private Label _tvs;
        private readonly WkGrafikHandler _wkElementHandler;

        private Image imageView;

        /// <summary>
        /// Set by AddClick and read by Create to decide whether to install the press-highlight
        /// touch handler.
        /// </summary>
        private bool m_bHasClick;
        private EventHandler m_OnFocusEvh;
        private EventHandler m_OnUnfocusEvh;
        /// <summary>
        /// Created only by Create, and only when Text is non-null, so the text methods check it for
        /// null.
        /// </summary>
        private Label m_TextView;
        /// <summary>
        /// Background in effect before a press; the timer or any non-Started touch restores it.
        /// </summary>
        private Color savedBgColor;
        /// <summary>
        /// Last non-empty key given to SetBgColorKey; while it is set, SetBgColor does nothing.
        /// </summary>
        private string _bgColorKey;
        /// <summary>
        /// Vertical stack built here and filled by Create, with the icon frame first and the label
        /// below it.
        /// </summary>
        private StackLayout _stackLayout;


        /// <summary>
        /// Creates a WkVerticalChooser
        /// </summary>
        /// <param name="elementHandler"></param>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <param name="layoutRules"></param>
        /// <param name="layoutRulesLandscape"></param>
        /// <param name="size"></param>
        public WkVerticalChooser(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            Name = name;
            Id = id;

            this.layoutRules = layoutRules;
            this.layoutRulesLandscape = layoutRulesLandscape;

            _wkElementHandler = elementHandler;
            m_WkElementProperties = size;

            this.imageView = null;

            this._stackLayout = new StackLayout();
            this._stackLayout.Orientation = StackOrientation.Vertical;

            // Only positive sizes are taken over, and anything else becomes -2. For example, width
            // 120 stays 120, while width 0 or a null size gives -2.
            if (size == null)
            {
                this.width = -2;
                this.height = -2;

            }
            else
            {
                if (size.width > 0)
                {
                    this.width = size.width;
                }
                else
                {
                    this.width = -2;
                }

                if (size.height > 0)
                {
                    this.height = size.height;
                }
                else
                {
                    this.height = -2;
                }

                // The fixed colour is set first; a BgColorKey applied at the end then binds the
                // background to that resource instead.
                if (size.BgColor != null)
                {
                    this.BackgroundColor = size.BgColor.ToXFColor();
                }
            }

            // Missing padding falls back to 5 on every side, and a missing margin falls back to
            // the screen's horizontal margin with 8 above and 1 below.
            if (size?.XFormsPadding != null)
            {
                this.Padding = new Thickness(size.XFormsPadding.Left, size.XFormsPadding.Top, size.XFormsPadding.Right, size.XFormsPadding.Bottom);
            }
            else
            {
                this.Padding = 5;
            }
            if (size?.Margin != null)
            {
                this.Margin = new Thickness(size.Margin.Left, size.Margin.Top, size.Margin.Right, size.Margin.Bottom);
            }
            else
            {
                this.Margin = new Thickness(XFormsWkResources.Instance.ScreenMarginH, 8, XFormsWkResources.Instance.ScreenMarginH, 1);
            }

            // Storing the key this early means SetBgColor is already blocked before Create runs.
            SetBgColorKey(m_WkElementProperties?.BgColorKey);

            
        }

        /// <summary>
        /// Delay after which the press highlight is reverted.
        /// </summary>
        private static readonly TimeSpan _touchTime = TimeSpan.FromMilliseconds(200.0);

        public IWkGrafikElement NextFocusableElement { get; private set; }

        /// <summary>
        /// Both commands are null-checked before creation, so each one adds its effect at most once
        /// until it is cleared.
        /// </summary>
        public Command ShortPressCommand { get; set; }
        public Command TouchCommand { get; set; }

        public int width { get; }
        public int height { get; }
        public FktDrawNext DrawNext { get; set; }
        public string Name { get; }
        /// <summary>
        ///     Gets or sets the text.
        /// </summary>
        /// <returns>The text.</returns>
        public string Text { get; set; }

        public string Headline { get; set; }

        public IWkImage Image { get; set; }

        /// <summary>
        /// The chooser interface reports the base view's enabled state.
        /// </summary>
        bool IWkChooser.IsEnabled => base.IsEnabled;

        public bool IsMinimized { get; }
        public object ReferencingObject { get; set; }
        public bool Activated { get; set; }
        public int Id { get; set; }

        /// <summary>
        /// Only the property changes: Append("b") gives "ab" when Text is "a" and "b" when Text is
        /// null. A built label shows the change only after SetText.
        /// </summary>
        public void Append(string text)
        {
            if (Text == null)
            {
                Text = text;
            }
            else
            {
                Text += text;
            }
        }

        public void Create()
        {
            // The touch highlight is installed only when AddClick ran before Create. The
            // TouchCommand check stops a second TouchEffect from being added.
            if (m_bHasClick && TouchCommand == null)
            {
                AddTouchHandler();
               
            }

            // Gives a rounded card with a soft black shadow at 20% opacity, offset 3 units
            // downward and blurred by 6.
            this.CornerRadius = XFormsWkResources.Instance.ChooserBackgroundCornerRadius;
            this.Shadow = new PancakeView.DropShadow();
            this.Shadow.Offset = new Point(0, 3);
            this.Shadow.BlurRadius = 6;
            this.Shadow.Color = Xamarin.Forms.Color.Black;
            this.Shadow.Opacity = 0.2f;

            // Resulting tree: this chooser, then an outer centred stack, then a transparent
            // shadowless frame, then _stackLayout holding the icon frame and the label.
            StackLayout _outerStackLayout = new StackLayout();
            Frame _frame = new Frame();
            _frame.BackgroundColor = Color.Transparent;
            _frame.HasShadow = false;
            _frame.BorderColor = Color.Transparent;
            _frame.VerticalOptions = LayoutOptions.Center;

            _outerStackLayout.VerticalOptions = LayoutOptions.Center;
            

            this.Content = _outerStackLayout;
            _outerStackLayout.Children.Add(_frame);

            _frame.Content = _stackLayout;


            // Because imageId starts at -1, the check below always passes and a fresh id is drawn
            // from WkGrafikHandler.NextId.
            int imageId = -1;

            if (Image != null)
            {
                // The image appears only when the IWkImage is also a View; otherwise no icon is
                // added.
                View imageView = Image as View;
                if (imageView != null)
                {
                    if (imageId <= 0)
                    {
                        imageId = WkGrafikHandler.NextId();

                    }

                    try
                    {
                        imageView.VerticalOptions = LayoutOptions.CenterAndExpand;
                        // The icon is square, sized as PreferredIconSize divided by ScaledDensity;
                        // for example, 96 / 2 gives 48 by 48.
                        imageView.HeightRequest = (double)(WkEnvironment.Instance.PreferredIconSize / WkEnvironment.Instance.ScaledDensity);
                        imageView.WidthRequest = (double)(WkEnvironment.Instance.PreferredIconSize / WkEnvironment.Instance.ScaledDensity);

                        // This replaces the CenterAndExpand set a few lines above, while the
                        // wrapping frame keeps CenterAndExpand.
                        imageView.VerticalOptions = LayoutOptions.Center;

                        Frame f = new Frame();

                        f.Content = imageView;
                        f.BackgroundColor = Color.Transparent;
                        f.Margin = new Thickness(0, 0, 0, 0);
                        f.Padding = new Thickness(0, 0, 0, 0);
                        f.HasShadow = false;
                        f.VerticalOptions = LayoutOptions.CenterAndExpand;
                        this._stackLayout.Children.Add(f);
                    }
                    catch (Exception ex)
                    {
                        // Any failure here leaves the icon out, and Create still goes on to build
                        // the label.
                        ex.ToString();
                    }
                }
            }

            if (Text != null)
            {
                m_TextView = new Label();
                
                // The configured custom font is used only when the properties name no FontFamily
                // and a custom font exists.
                if (m_WkElementProperties?.FontFamily == null && !string.IsNullOrEmpty(XFormsWkResources.Instance.CustomFont))
                {
                    m_TextView.FontFamily = XFormsWkResources.Instance.CustomFont;
                } 
                
                // An empty string shows CWKLNG.BL rather than nothing; SetText repeats this rule.
                if (Text.Length == 0)
                {
                    m_TextView.Text = CWKLNG.BL;
                }
                else
                {
                    m_TextView.Text = Text;
                }

                // A positive TextSize from the properties wins; otherwise the environment's
                // preferred text size is used.
                if (m_WkElementProperties != null && m_WkElementProperties.TextSize > 0)
                {
                    m_TextView.FontSize = (double)m_WkElementProperties.TextSize;
                }
                else
                {
                    this.m_TextView.FontSize = (double)WkEnvironment.Instance.PreferredTextSize;
                    
                }

                if(m_WkElementProperties != null && m_WkElementProperties.Color != null)
                {
                    this.m_TextView.TextColor = m_WkElementProperties.Color.ToXFColor();
                }
                else
                {
                    this.m_TextView.TextColor = Color.Black;
                }

                // After the fixed colour above, the text colour is bound to a resource: the
                // configured key, or TextDarkColorKey when none is given.
                if (string.IsNullOrEmpty(m_WkElementProperties?.TextColorKey))
                {
                    this.m_TextView.SetDynamicResource(Label.TextColorProperty, XFormsWkResources.Instance.TextDarkColorKey);
                }
                else
                {
                    this.m_TextView.SetDynamicResource(Label.TextColorProperty, m_WkElementProperties?.TextColorKey);

                }
                // This repeats the binding for a non-empty key and does nothing when the key is
                // empty.
                SetTextColorKey(m_WkElementProperties?.TextColorKey);

                this.m_TextView.BackgroundColor = Color.Transparent;
                this.m_TextView.Margin = new Thickness(0, 0, 0, 0);
                this.m_TextView.HorizontalTextAlignment = TextAlignment.Center;
                // The text sits top-aligned and horizontally centred under the icon.
                this.m_TextView.VerticalTextAlignment = TextAlignment.Start;
                this.m_TextView.VerticalOptions = LayoutOptions.Start;
                this.m_TextView.Padding = new Thickness(0, 0, 0, 0);

                this._stackLayout.Children.Add(this.m_TextView);
            }
            // Without a configured key the background follows SecondaryColorKey. Once any
            // non-empty key is stored here, later SetBgColor calls are ignored.
            if (string.IsNullOrEmpty(m_WkElementProperties?.BgColorKey))
            {
                SetBgColorKey(XFormsWkResources.Instance.SecondaryColorKey);
            }
            else
            {
                SetBgColorKey(m_WkElementProperties?.BgColorKey);
            }
            
        }







        public void Enable(bool enabled)
        {
            // Runs on the UI thread, like SetEnabled, because IsEnabled belongs to the view.
            Thread.RunOnUiThread(() => IsEnabled = enabled);
        }

        //--------- reference color ------------
        public void SetBgColor(IWkColor bgColor)
        {
            // A stored background key governs the colour, so a direct colour would conflict with
            // it; a null colour is also ignored.
            if (!string.IsNullOrEmpty(_bgColorKey))
            {
                return;
            }

            if (bgColor == null)
            {
                return;
            }
            Thread.RunOnUiThread(() =>
            {
                this.BackgroundColor = bgColor.ToXFColor();
            });


        }
        public void SetText(string text)
        {
            this.Text = text;
            // If Create ran with a null Text, no label exists and only the Text property is updated.
            if (this.m_TextView == null)
                return;
            // A null text shows an empty label, unlike an empty string, which shows CWKLNG.BL.
            if (text != null)
            {
                if (text.Length == 0)
                {
                    // The same empty-text rule as in Create.
                    this.m_TextView.Text = CWKLNG.BL;
                }
                else
                {
                    this.m_TextView.Text = text;
                }

            }
            else
            {
                this.m_TextView.Text = "";
            }
        }

        

        public void SetTextcolor(IWkColor color)
        {
            // A configured TextColorKey keeps control of the text colour, and before Create there
            // is no label to colour.
            if (!string.IsNullOrEmpty(m_WkElementProperties?.TextColorKey))
            {
                return;
            }
            if (color == null || this.m_TextView == null)
            {
                return;
            }
            m_TextView.TextColor = color.ToXFColor();
        }

        public void SetTextSize(int textsize)
        {
        }



        /// <summary>
        /// A null handler is ignored. Only the first call builds ShortPressCommand and a
        /// ClickEffect, and later calls just swap _shortClick.
        /// </summary>
        public void AddClick(EventHandler click)
        {
            if (click == null)
            {
                return;
            }
            m_bHasClick = true;
            _shortClick = click;

            if (ShortPressCommand == null)
            {

                // The lambda reads _shortClick when it runs, so a handler swapped in later is the
                // one that gets invoked.
                ShortPressCommand = new Command(() => _shortClick?.Invoke(this, EventArgs.Empty));
                var shortClickEffect = new ClickEffect();
                ClickEffect.SetCommand(this, ShortPressCommand);
                this.Effects.Add(shortClickEffect);
            }


        }

        public void AddLongClick(EventHandler longClick)
        {
        }

        /// <summary>
        /// The container receives this view together with both orientation rule sets.
        /// </summary>
        public void AddElementToView(IWkHasAddView sender)
        {
            sender.AddView(this, layoutRules, layoutRulesLandscape);
        }
        /// <summary>
        /// Looks up the element named MAINLAYOUT; if it is a RelativeLayout, this chooser is raised
        /// above its siblings, and otherwise nothing happens.
        /// </summary>
        public void BringtoFront()
        {
            (_wkElementHandler?.Get(CWKLNG.NOWKT("MAINLAYOUT")) as RelativeLayout)?.RaiseChild(this);
        }
        public void ClearFocus()
        {
            Thread.RunOnUiThread(() =>
            {
                this.Unfocus();
            });


        }

        /// <summary>
        /// Clears the click handler and command, then removes every attached effect, including the
        /// click and touch effects.
        /// </summary>
        public void Dispose()
        {
            Thread.RunOnUiThread(() =>
            {
                RemoveAllEvents();
                Effects.Clear();
            });

        }


        public void DoFocus(int iInputMethod)
        {
            Thread.RunOnUiThread(() =>
            {
                Focus();
            });
        }


        public object GetParent()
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
        /// Always throws, whatever the argument.
        /// </summary>
        public void Minimized(bool minimized)
        {
            throw new WkNotImplementedException(CWKLNG.NOWKT("WkSquareChooser - Minimized not tested"));
        }
        /// <summary>
        /// Only the click handler and ShortPressCommand are cleared; TouchCommand and the effects
        /// stay until Dispose clears Effects.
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
            Thread.RunOnUiThread(() =>
            {
                IsEnabled = enabled;
            });
        }

        public void SetNextFocus(IWkGrafikElement element)
        {
        }

        public void SetNightMode(bool night)
        {
        }

        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            m_OnFocusEvh = evh;
            m_OnUnfocusEvh = unfocusEvh;
        }

        public void Visible(bool visible)
        {
            // This checks Image and uses it as a View, because Create keeps the image in a local
            // variable rather than the imageView field.
            if (this.Image != null)
            {
                Thread.RunOnUiThread(() =>
                {
                    if (this.Image is View imageElement)
                    {
                        imageElement.IsVisible = visible;
                    }
                    if (visible && WkDisplayMode.NightMode(this))
                    {
                        this.SetNightMode(true);
                    }
                });
            }


            if (this.m_TextView != null)
            {
                Thread.RunOnUiThread(() =>
                {
                    m_TextView.IsVisible = visible;
                });
            }

            // Only the icon and label change visibility, while the card itself stays shown.
            // IsEnabled follows the flag, so a hidden chooser stops taking input.
            Thread.RunOnUiThread(() =>
            {
                IsEnabled = visible;
            });

        }

        private void AddTouchHandler()
        {
            // On a Started touch the current background is saved and replaced by the pressed
            // colour, and a one-shot timer restores it after _touchTime. Any other touch type
            // restores it at once.
            TouchCommand = new Command<TouchType>(type =>
            {
                if (type == TouchType.Started)
                {
                    if (this.BackgroundColor != InterfaceColors.ValralixEisGrau)
                    {
                        savedBgColor = this.BackgroundColor;
                        // InterfaceColors.ValralixEisGrau is the pressed colour; comparing against
                        // it tells whether a press is already being shown.
                        this.BackgroundColor = InterfaceColors.ValralixEisGrau;
                    }

                    // After the switch above the colours differ, so the restore is scheduled; when
                    // the press colour was already showing, the earlier saved colour decides
                    // instead.
                    if (this.BackgroundColor != savedBgColor)
                    {
                        // Reset the color after a small delay
                        Device.StartTimer(_touchTime, () =>
                        {
                            this.BackgroundColor = savedBgColor;
                            // After the direct restore, the stored key is applied again so the
                            // background follows its resource once more.
                            this.SetBgColorKey(_bgColorKey);
                            // Returning false makes Device.StartTimer run this callback only once.
                            return false;
                        });
                    }
                }
                else
                {
                    this.BackgroundColor = savedBgColor;
                }
            });
            var touchEffect = new TouchEffect();
            TouchEffect.SetCommand(this, TouchCommand);
            this.Effects.Add(touchEffect);
        }


        /// <summary>
        /// Empty keys are ignored, and before Create there is no label, so the call has no effect.
        /// </summary>
        public void SetTextColorKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            this.m_TextView?.SetDynamicResource(Label.TextColorProperty, key);

        }

        public void SetBgColorKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            _bgColorKey = key;
            // Label.BackgroundColorProperty is the inherited VisualElement property, so this binds
            // the chooser's own background to the key.
            this.SetDynamicResource(Label.BackgroundColorProperty ,key);
        }
    }
}
