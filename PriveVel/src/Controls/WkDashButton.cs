/*
 * A circular dashboard button built on a RelativeLayout. The constructor turns the
 * WkElementProperties size into a diameter in device-independent units plus an outer size that
 * includes margins. Create then builds a round PancakeView, an image frame laid over it, and a
 * text badge placed on the circle's lower-right edge. Create reads m_bHasClick, Image and Text
 * once, so AddClick, Image and Text should be set before it runs. Later text changes go through
 * SetText, which shows the badge only for non-empty text, and most state setters hop onto the UI
 * thread through Thread.RunOnUiThread.
 */
using Interfaces;
using System;
using PriveVel.Effects;
using PriveVel.Utils;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Essentials;

namespace PriveVel.Controls
{
    public class WkDashButton : RelativeLayout, IWkDashButton, IWkHasFontStyle, global::Interfaces.IWkGrafikElement, global::Interfaces.IWkEventClick
    {
        public string Name { get; }

        /// <summary>
        /// How long the pressed colour stays on the circle before the touch handler's one-shot
        /// timer restores it.
        /// </summary>
        static readonly TimeSpan _touchTime = TimeSpan.FromMilliseconds(200);

        public IWkImage Image { get; set; }
        private EventHandler _shortClick;

        /// <summary>
        /// Outer size in pixels, including density-scaled margins, or -2 when no properties were
        /// given.
        /// </summary>
        public int width { get; }
        public int height { get; }


        public Command ShortPressCommand { get; set; }

        public Command TouchCommand { get; set; }

        public int Id { get; set; }

        public FktDrawNext DrawNext { get; set; }

        public bool IsMinimized => false;

        public IWkGrafikElement NextFocusableElement { get; private set; }


        readonly LayoutRuleList layoutRules;
        readonly LayoutRuleList layoutRulesLandscape;
        readonly WkGrafikHandler _wkElementHandler;
        readonly WkElementProperties m_WkElementProperties;

        IWkImage _imageView;

        EventHandler m_OnFocusEvh;
        EventHandler m_OnUnfocusEvh;

        string _bkColorKey;

        Label m_TextView;

        PancakeView _bageView;
        PancakeView _circularView;

        bool m_bHasClick;

        Xamarin.Forms.Color savedBgColor;
        /// <summary>
        /// Circle size in device-independent units: the pixel size divided by density, taken before
        /// margins are added.
        /// </summary>
        int bHeight;
        int bWidth;

        Frame imageFrame;
        RelativeLayout _mainLayout;

        public object ReferencingObject { get; set; }
        public bool Activated { get; set; }

        public WkDashButton(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            Name = name;
            Id = id;
            this.layoutRules = layoutRules;
            this.layoutRulesLandscape = layoutRulesLandscape;
            _wkElementHandler = elementHandler;
            m_WkElementProperties = size;
            _imageView = null;

            _circularView = new PancakeView();

            imageFrame = new Frame();

            _mainLayout = this;

            _bageView = new PancakeView();


            // With no properties the constructor returns early: width and height stay -2, bHeight
            // and bWidth stay 0, and Create then places the circle at a zero margin.
            if (size == null)
            {
                width = -2;
                height = -2;
                return;
            }
            else
            {
                // A zero or negative width falls back to 120 pixels, and the same holds for height
                // below.
                if (size.width > 0)
                    width = size.width;
                else
                    width = 120;

                if (size.height > 0)
                    height = size.height;
                else
                    height = 120;
                if (size.BgColor != null)
                    BackgroundColor = size.BgColor.ToXFColor();
            }

            // The size is divided by density and truncated, for example a height of 240 at density
            // 2.0 gives bHeight 120, and 250 at 1.5 gives 166.
            bHeight = (int)(height / JalreRio.WkEnvironment.Instance.Density);
            bWidth = (int)(width / JalreRio.WkEnvironment.Instance.Density);

            if (size.Margin != null)
            {
                // Margins are scaled to pixels and added only to width and height, after bHeight
                // and bWidth were taken, so the circle itself excludes them; Left 8 and Right 8 at
                // density 2.0 add 32 to width.
                width += (int)((size.Margin.Right + size.Margin.Left) * JalreRio.WkEnvironment.Instance.Density);
                height += (int)((size.Margin.Top + size.Margin.Bottom) * JalreRio.WkEnvironment.Instance.Density);
            }
            else
            {
                // A missing margin is replaced by zeros here so Create reads Margin.Left and
                // Margin.Top as zero.
                size.Margin = new Offset(0, 0, 0, 0);
            }
        }
        #region Functions for IWkDashButton


        /// <summary>
        /// The setter pushes each value straight into SetText, so before Create it only toggles
        /// badge visibility, because the label does not exist yet.
        /// </summary>
        public string Text 
        { 
            get => _text; 
            set
            {
                _text = value;
                SetText(_text);
            }
        }
        string _text;



        /// <summary>
        /// Builds the child views. Shadow and touch wiring depend on m_bHasClick, so AddClick must
        /// already have been called for the button to react to taps.
        /// </summary>
        public void Create()
        {
            if (m_bHasClick)
            {
                _circularView.Shadow = new Xamarin.Forms.PancakeView.DropShadow();
                _circularView.Shadow.Offset = new Point(0f, 3f);
                _circularView.Shadow.BlurRadius = 6f;
                _circularView.Shadow.Color = Xamarin.Forms.Color.Black;
                _circularView.Shadow.Opacity = 0.2f;
            }

            _circularView.HasShadow = m_bHasClick;




            // An externally assigned TouchCommand stops the built-in press feedback and tap
            // recognizer from being installed.
            if (m_bHasClick && TouchCommand == null)
            {
                AddTouchHandler();
            }


            // Both requests use bHeight, so the circle is square with its diameter taken from the
            // height, for example 60 by 60 when bHeight is 60.
            _circularView.HeightRequest = bHeight;
            _circularView.WidthRequest = bHeight;

            // The circle sits at the properties' Left and Top margin, used here without density
            // scaling, and has a fixed bHeight by bHeight size.
            this._mainLayout.Children.Add(_circularView,
                Constraint.RelativeToParent((parent) =>
                {
                    return m_WkElementProperties?.Margin?.Left ?? 0;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return m_WkElementProperties?.Margin?.Top ?? 0;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return bHeight;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return bHeight;
                }));

            // Once the real height is known, the corner radius is set to half of it, so a 60-unit
            // square renders as a full circle of radius 30.
            _circularView.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName.Equals(VisualElement.HeightProperty.PropertyName))
                    _circularView.CornerRadius = ((int)_circularView.Height / 2);
            };


            // Binds the circle colour to a resource key and remembers the key, so the touch
            // handler can rebind it after overriding the colour directly.
            SetBgColorKey(XFormsWkResources.Instance.DashButtonColorKey);

            int imageId = -1;

            if (Image != null)
            {
                _imageView = Image;

                if (imageId <= 0)
                    imageId = WkGrafikHandler.NextId();

                try
                {
                    // Only WKSvgImage and Xamarin Image become frame content; any other IWkImage
                    // leaves the frame empty, although the frame is still added below.
                    if (Image is WKSvgImage img)
                    {
                        img.VerticalOptions = LayoutOptions.CenterAndExpand;
                        img.VerticalOptions = LayoutOptions.Center;
                        imageFrame.Content = img;
                    }
                    else if (Image is Image img2)
                    {
                        img2.VerticalOptions = LayoutOptions.CenterAndExpand;
                        img2.VerticalOptions = LayoutOptions.Center;
                        imageFrame.Content = img2;
                    }

                    imageFrame.BackgroundColor = Xamarin.Forms.Color.Transparent;
                    imageFrame.Margin = new Thickness(12d, 12d, 12d, 12d);
                    imageFrame.Padding = new Thickness(0d, 0d, 0d, 0d);

                    imageFrame.HasShadow = false;

                    // The frame copies the circle's position and size, and its 12-unit margin
                    // insets the image inside the circle.
                    this._mainLayout.Children.Add(imageFrame,
                    Constraint.RelativeToView(_circularView, (parent, view) => { return view.X; }),
                    Constraint.RelativeToView(_circularView, (parent, view) => { return view.Y; }),
                    Constraint.RelativeToView(_circularView, (parent, view) => { return view.Width; }),
                    Constraint.RelativeToView(_circularView, (parent, view) => { return view.Height; })
                    );
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }

            m_TextView = new Label();

            _bageView.Content = m_TextView;
            _bageView.BackgroundColor = Xamarin.Forms.Color.White;

            _bageView.Shadow = new Xamarin.Forms.PancakeView.DropShadow();
            _bageView.Shadow.Offset = new Point(0f, 3f);
            _bageView.Shadow.BlurRadius = 6f;
            _bageView.Shadow.Color = Xamarin.Forms.Color.Black;
            _bageView.Shadow.Opacity = 0.2f;

            // The badge border follows the dark-text resource key, so it updates when that
            // resource changes.
            _bageView.SetDynamicResource(PancakeView.BorderColorProperty, XFormsWkResources.Instance.TextDarkColorKey);
            _bageView.BorderThickness = 1;

            // The app-wide custom font is used only when the properties name no font family of
            // their own.
            if (m_WkElementProperties?.FontFamily == null
                        && !string.IsNullOrEmpty(XFormsWkResources.Instance.CustomFont))
            {
                m_TextView.FontFamily = XFormsWkResources.Instance.CustomFont;
            }

            if (!string.IsNullOrEmpty(m_WkElementProperties?.FontStyle))
            {
                // With no explicit family, the style is applied to whatever family the label has
                // now, which may be the custom font set just above.
                SetTextStyle(m_WkElementProperties.FontFamily == null ?
                                m_TextView.FontFamily : m_WkElementProperties.FontFamily, m_WkElementProperties.FontStyle);
            }


            // An empty Text uses CWKLNG.BL, while a null Text reaches SetText as null, which
            // leaves the label blank and hides the badge.
            if (Text?.Length == 0)
            {
                SetText(CWKLNG.BL);
            }
            else
                SetText(Text);
            //-1 = unset
            if (m_WkElementProperties != null && m_WkElementProperties.TextSize > 0)
            {
                m_TextView.FontSize = m_WkElementProperties.TextSize;
            }
            else
            {
                // Any TextSize of zero or below, or missing properties, falls back to the
                // environment's small preferred text size.
                m_TextView.FontSize = JalreRio.WkEnvironment.Instance.PreferredTextSizeSmall;
            }
            // Without a TextColorKey the label binds to DashButtonColorKey, the same key as the
            // circle's background.
            if (string.IsNullOrEmpty(m_WkElementProperties?.TextColorKey))
            {
                SetTextColorKey(XFormsWkResources.Instance.DashButtonColorKey);
            }
            else
            {
                SetTextColorKey(m_WkElementProperties?.TextColorKey);
            }


            m_TextView.HorizontalTextAlignment = TextAlignment.Center;
            m_TextView.VerticalTextAlignment = TextAlignment.Center;

            m_TextView.BackgroundColor = Xamarin.Forms.Color.Transparent;
            m_TextView.Margin = new Thickness(2, 2, 2, 2);


            // Places the badge centre on the circle's rim at 45 degrees, the lower right because Y
            // grows downward. For a circle at 0,0 of size 60: 30 times cos 45 is about 21.2, plus
            // 30 gives 51.2, minus half the badge width. Width and height are left null so the
            // badge sizes to its label.
            this._mainLayout.Children.Add(_bageView,
                Constraint.RelativeToView(_circularView, (parent, view) => { return (view.X + (view.Width /2) * Math.Cos(Xamarin.Essentials.UnitConverters.DegreesToRadians(45))) +(view.Width/2) - (_bageView.Width/2);}),
                Constraint.RelativeToView(_circularView, (parent, view) => { return (view.Y + (view.Width /2) * Math.Sin(Xamarin.Essentials.UnitConverters.DegreesToRadians(45))) + (view.Height /2) - (_bageView.Height/2); }),
                null,
                null);

            // Rounds the badge and widens it to at least its height, so a 24-high badge measured
            // 18 wide is requested at 24 and a single character shows in a circle.
            _bageView.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName.Equals(VisualElement.HeightProperty.PropertyName))
                {
                    _bageView.CornerRadius = ((int)_bageView.Height / 2);
                    if (_bageView.Width < _bageView.Height)
                    {
                        _bageView.WidthRequest = _bageView.Height;
                    }
                }
            };
        }

        protected override void ChangeVisualState()
        {
            base.ChangeVisualState();
        }


        /// <summary>
        /// Drops the click handler and this layout's own effects on the UI thread.
        /// </summary>
        public void Dispose()
        {
            Thread.RunOnUiThread(
                () =>
                {
                    this.RemoveAllEvents();
                    this.Effects.Clear();
                });
        }

        public void RemoveAllEvents()
        {
            // The tap recognizer stays attached, but it invokes _shortClick through a null check,
            // so after this taps do nothing.
            if (_shortClick != null)
            {
                _shortClick = null;
                ShortPressCommand = null;
            }
        }

        public void AddElementToView(IWkHasAddView sender)
        {
            // Both portrait and landscape rule sets go to the container, which decides which one
            // applies.
            sender.AddView(this, this.layoutRules, this.layoutRulesLandscape);
        }

        public void Visible(bool visible)
        {
            Thread.RunOnUiThread(
                () =>
                {
                    this.IsVisible = visible;
                });
        }

        public void Minimized(bool minimized)
        {
        }

        public void InvalidateThis()
        {
            Thread.RunOnUiThread(() =>
            {
                this.InvalidateMeasure();
                this.InvalidateLayout();
            });
        }

        public void SetNextFocus(IWkGrafikElement element)
        {
        }

        public void DoFocus(int iInputMethod)
        {
            Thread.RunOnUiThread(() =>
            {
                Focus();
            });
        }


        public void ClearFocus()
        {
            Thread.RunOnUiThread(() =>
            {
                Unfocus();
            });
        }




        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            m_OnFocusEvh = evh;
            m_OnUnfocusEvh = unfocusEvh;
        }

        public Object GetParent()
        {
            return Parent;
        }


        /// <summary>
        /// Raises this button within the view the handler returns for that key, but only when it is
        /// a RelativeLayout; otherwise nothing happens.
        /// </summary>
        public void BringtoFront()
        {
            (_wkElementHandler?.Get(CWKLNG.NOWKT("MAINLAYOUT")) as RelativeLayout)?.RaiseChild(this);
        }


        public void SetNightMode(bool night)
        { }


        public void SetEnabled(bool enabled)
        {
            Thread.RunOnUiThread(() =>
            {
                this.IsEnabled = enabled;
            });
        }


        /// <summary>
        /// Routes through the Text setter in both branches, so every append refreshes the label and
        /// the badge visibility.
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


        public void SetTextcolor(IWkColor color)
        {
            // When the properties bind the colour through a key, direct colours are ignored so the
            // binding stays in force. Before Create, the null label also makes this a no-op.
            if (!string.IsNullOrEmpty(m_WkElementProperties?.TextColorKey))
            {
                return;
            }//do nothing, color bind via key

            if (color != null && m_TextView != null)
                m_TextView.TextColor = color.ToXFColor();
        }

        public void SetHasShadow(bool hasShadow)
        {
            // Applies the same drop shadow Create uses, but does not set m_bHasClick, so it adds
            // no touch handling.
            if (hasShadow)
            {
                _circularView.Shadow = new Xamarin.Forms.PancakeView.DropShadow();
                _circularView.Shadow.Offset = new Point(0f, 3f);
                _circularView.Shadow.BlurRadius = 6f;
                _circularView.Shadow.Color = Xamarin.Forms.Color.Black;
                _circularView.Shadow.Opacity = 0.2f;
            }

            _circularView.HasShadow = hasShadow;
        }
        public void SetTextColorKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            // Requires the label from Create, because m_TextView is null before then and this call
            // would throw.
            m_TextView.SetDynamicResource(Label.TextColorProperty, key);
        }


        public void SetTextSize(int textsize)
        {
        }


        public void SetText(string text)
        {
            if (m_TextView != null)
            {
                // A null text is shown as empty, and the badge is hidden for both null and empty
                // text, while any other text, such as "0", shows it.
                m_TextView.Text = text != null ? text : "";
            }
            if (_bageView != null)
            {
                _bageView.IsVisible = !string.IsNullOrEmpty(text);
            }
        }


        public void SetBgColor(IWkColor bgColor)
        {
            //not in use in xf
        }

        public void SetBgColorKey(string key)
        {
            // An empty key is ignored, keeping the current binding and the stored key.
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            _bkColorKey = key;
            _circularView.SetDynamicResource(BackgroundColorProperty, key);
        }


        public void AddClick(EventHandler click)
        {
            if (click == null)
            {
                return;
            }
            // Only records the handler and turns on the shadow. The tap recognizer is created in
            // Create, so a later call swaps the handler used by an existing recognizer but cannot
            // add one.
            m_bHasClick = true;
            _shortClick = click;

            SetHasShadow(true);

        }

        void AddTouchHandler()
        {
            // On Started, stores the current colour and shows the pressed grey if it is not
            // already showing, then starts a one-shot timer. After _touchTime the timer restores
            // the colour and rebinds _bkColorKey, because setting BackgroundColor directly
            // replaces the dynamic resource. Any other touch type restores savedBgColor at once.
            TouchCommand = new Command<TouchType>(
                            (type) =>
                            {
                                if (type == TouchType.Started)
                                {
                                    if (_circularView.BackgroundColor != Constants.InterfaceColors.ValralixEisGrau)
                                    {
                                        savedBgColor = _circularView.BackgroundColor;
                                        _circularView.BackgroundColor = Constants.InterfaceColors.ValralixEisGrau;
                                    }
                                    if (_circularView.BackgroundColor != savedBgColor)
                                    {
                                        Device.StartTimer(_touchTime, () =>
                                        {
                                            _circularView.BackgroundColor = savedBgColor;
                                            SetBgColorKey(_bkColorKey);
                                            return false; // or true for periodic behavior
                                        });

                                    }
                                    return;
                                }
                                _circularView.BackgroundColor = savedBgColor;
                            }
                            );


            var touchEffect = new TouchEffect();
            TouchEffect.SetCommand(_circularView, TouchCommand);
            _circularView.Effects.Add(touchEffect);


            // One recognizer is shared by the circle, image frame and badge, so a tap on any of
            // the overlaid views fires _shortClick.
            TapGestureRecognizer tgr = new TapGestureRecognizer();
            tgr.Tapped += (s, e) => { _shortClick?.Invoke(this, EventArgs.Empty); };
            _circularView.GestureRecognizers.Add(tgr);
            imageFrame.GestureRecognizers.Add(tgr);


            var touchEffect2 = new TouchEffect();
            // The same command is attached to the frame and the badge, so press feedback shows no
            // matter which overlaid view receives the touch.
            TouchEffect.SetCommand(imageFrame, TouchCommand);
            imageFrame.Effects.Add(touchEffect2);


            _bageView.GestureRecognizers.Add(tgr);



            var touchEffect4 = new TouchEffect();
            TouchEffect.SetCommand(_bageView, TouchCommand);
            _bageView.Effects.Add(touchEffect4);

        }

        public void AddLongClick(EventHandler longClick)
        {
        }

        public void SetTextStyle(string fontFamily, string fontStyle)
        {
            if (m_TextView != null)
            {
                m_TextView.FontFamily = fontFamily;

                try
                {
                    // The combined BoldItalic name is matched by hand, because it is not a single
                    // FontAttributes member name.
                    if (String.Compare("BoldItalic", fontStyle, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        m_TextView.FontAttributes = FontAttributes.Bold | FontAttributes.Italic;
                    }
                    else
                    {
                        // Parsing ignores case, so "bold" gives Bold, while a null or unknown
                        // style throws and falls back to None in the catch.
                        m_TextView.FontAttributes = (FontAttributes)Enum.Parse(typeof(FontAttributes), fontStyle, true);
                    }
                }
                catch (Exception)
                {
                    m_TextView.FontAttributes = FontAttributes.None;
                }
            }
        }
        /// <summary>
        /// Keeps the label's current font family and changes only its attributes.
        /// </summary>
        void IWkHasFontStyle.SetFontStyle(string fontStyle)
        {
            if (m_TextView != null)
            {
                SetTextStyle(m_TextView.FontFamily, fontStyle);
            }
        }

        #endregion
    }
}
