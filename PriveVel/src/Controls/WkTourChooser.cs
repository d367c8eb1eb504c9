/*
 * Renders one tour entry as a rounded, shadowed card. The card is a three-column grid: an optional
 * leading image, the trimmed text in the stretching middle column, and an optional stack of
 * further images on the right. The constructor only records size, layout rules and color keys.
 * Create builds the visual tree later on the UI thread, so AddClick must run before Create for the
 * press highlight to be attached, and SetText reaches the label only after Create has made it.
 * Images whose name ends in ".key" are SVGs and others load from file; each image can carry its
 * own click and long-click handlers.
 */
using System;
using System.IO;
using System.Linq;
using Interfaces;
using JalreRio;
using PriveVel.Effects;
using PriveVel.Utils;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using static PriveVel.Constants.InterfaceColors;
using IWkGrafikElement = Interfaces.IWkGrafikElement;

namespace PriveVel.Controls
{
    public class WkTourChooser : PancakeView, IWkChooser, IWkHasText, IWkHasBgColor, IWkCreatable, IWkGrafikElement, IWkHasElementSize, IWkEventClick
    {
        /// <summary>
        /// Edge length of the leading image. When there is no leading image, it is added to the
        /// label's left margin so texts line up across cards.
        /// </summary>
        private const int SingleImageSize = 30;
        private readonly WkGrafikHandler _grafikHandler;
        private readonly WkElementProperties _elementProperties;
        private readonly LayoutRuleList _layoutRules;
        private readonly LayoutRuleList _layoutRulesLandscape;
        /// <summary>
        /// Set by SetBgColorKey; while it is non-empty, SetBgColor does nothing.
        /// </summary>
        private string _bgColorKey;
        private string _textColorKey;
        private EventHandler _onFocusEvh;
        private EventHandler _onUnfocusEvh;
        private EventHandler _shortClick;
        private bool _hasClick;
        /// <summary>
        /// Background captured when a touch starts, and restored when the touch ends or the timer
        /// fires.
        /// </summary>
        private Color _savedBgColor;
        /// <summary>
        /// Fallback edge length for the right-hand images, e.g. an icon size of 100 at density 2
        /// gives 100 * 0.8 / 2 = 40.
        /// </summary>
        private readonly double DefaultImageSize = WkEnvironment.Instance.PreferredIconCtrlSize * 0.8 / WkEnvironment.Instance.Density;
        /// <summary>
        /// How long the pressed color stays before the one-shot timer in AddTouchHandler restores
        /// it.
        /// </summary>
        private readonly TimeSpan _touchTime = TimeSpan.FromMilliseconds(200);
        private Label _label;
        
        public WkTourChooser(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            Name = name;
            Id = id;
            _grafikHandler = elementHandler;
            _elementProperties = size;
            _layoutRules = layoutRules;
            _layoutRulesLandscape = layoutRulesLandscape;

            // -2 marks the fullscreen case named below, and is also used for any dimension that is
            // not positive.
            if (size == null)
            {
                // Fullscreen
                width = -2;
                height = -2;
            }
            else
            {
                if (size.width > 0)
                    width = size.width; // Absolute size
                else
                    width = -2;

                if (size.height > 0)
                    height = size.height; // Absolute size
                else
                    height = -2;

                if (size.BgColor != null)
                    BackgroundColor = size.BgColor.ToXFColor();
            }
            // _bgColorKey is still unset here, so both SetBgColor calls go through. Once
            // SetBgColorKey below stores a key, the dynamic resource drives the background and
            // later SetBgColor calls are ignored.
            SetBgColor(new WkColors(Color.Transparent));

            if (_elementProperties?.BgColor != null)
            {
                SetBgColor(_elementProperties.BgColor);
            }
            SetBgColorKey(_elementProperties?.BgColorKey);
            SetTextColorKey(_elementProperties?.TextColorKey);
        }

        public Command ShortPressCommand { get; set; }
        public Command TouchCommand { get; set; }

        public string Headline { get; set; }
        public IWkImage Image { get; set; }

        public string Text { get; set; }

        public FktDrawNext DrawNext { get; set; }

        public string Name { get; }

        public bool IsMinimized => throw new NotImplementedException();

        public IWkGrafikElement NextFocusableElement { get; private set; }

        public object ReferencingObject { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public bool Activated { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public int width { get; }

        public int height { get; }
        public int Id { get; set; }

        /// <summary>
        /// The explicit interface member reports the inherited VisualElement.IsEnabled, which
        /// Enable and SetEnabled change.
        /// </summary>
        bool IWkChooser.IsEnabled => IsEnabled;

        public void Create()
        {
            // The whole build runs on the UI thread because it creates views and changes this
            // view's properties.
            Thread.RunOnUiThread(() =>
            {
                CornerRadius = 18;
                Margin = new Thickness(6, 4);
                Shadow = new DropShadow()
                {
                    Color = Color.Black,
                    BlurRadius = 6,
                    Opacity = .2f,
                    Offset = new Point(0, 3)
                };

                // _hasClick is only set by AddClick, so handlers registered after Create get no
                // press highlight. The null check keeps a second Create from adding another
                // TouchEffect.
                if (_hasClick && TouchCommand == null)
                {
                    AddTouchHandler();
                }

                // Binds the background to the secondary color resource, replacing whatever color
                // the constructor applied.
                SetDynamicResource(BackgroundColorProperty, XFormsWkResources.Instance.SecondaryColorKey);

                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill, 
                    VerticalOptions = LayoutOptions.Fill, 
                    Padding = new Thickness(12),
                    ColumnSpacing = 0,
                    ColumnDefinitions = new ColumnDefinitionCollection()
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto },
                    },
                };

                _label = new Label
                {
                    HorizontalOptions = LayoutOptions.Fill, 
                    VerticalOptions = LayoutOptions.Fill, 
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Text = Text?.Trim() ?? "",
                    FontFamily = XFormsWkResources.Instance.CustomFont,
                    FontSize = WkEnvironment.Instance.PreferredTextSize
                };

                _label.SetDynamicResource(Label.TextColorProperty, XFormsWkResources.Instance.TextDarkColorKey);

                Grid.SetColumn(_label, 1);
                grid.Children.Add(_label);
                
                // Base gap in units between the image column and the text.
                var offset = 10;

                if (_elementProperties?.ChooserSetting?.TourChooserImage != null)
                {
                    var chooserImage = _elementProperties.ChooserSetting.TourChooserImage;
                    
                    var image = GetImage(chooserImage.Name);
                    image.HeightRequest = SingleImageSize;
                    image.WidthRequest = SingleImageSize;
                    
                    image.HorizontalOptions = LayoutOptions.Center;
                    image.VerticalOptions = LayoutOptions.Center;
                    
                    if (chooserImage.EventHandler != null)
                    {
                        if (image is IWkEventClick eventClick)
                        {
                            eventClick.AddClick(chooserImage.EventHandler.GetOnClick());
                            eventClick.AddLongClick(chooserImage.EventHandler.GetOnLongClick());
                        }
                    }
                    
                    // With an image in column 0, the text only needs the 10-unit gap.
                    _label.Margin = new Thickness(offset, 0, 0, 0);
                    Grid.SetColumn(image, 0);
                    grid.Children.Add(image);
                }
                else
                {
                    // Without an image, the Auto-width column 0 is empty, so the text is shifted
                    // by 10 + 30 = 40 to start where it would beside an image.
                    _label.Margin = new Thickness(offset + SingleImageSize, 0, 0, 0);
                }

                // A null or an empty collection both leave column 2 empty.
                if (_elementProperties?.ChooserSetting?.TourChooserImages != null && _elementProperties.ChooserSetting.TourChooserImages.Count() > 0)
                {
                    var additionalImages = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.Fill, 
                        Spacing = 4, 
                        Padding = 0,
                    };

                    Grid.SetColumn(additionalImages, 2);
                    
                    foreach (var tourChooserImage in _elementProperties.ChooserSetting.TourChooserImages)
                    {
                        var svgImage = GetImage(tourChooserImage.Name);

                        if (svgImage is IWkEventClick eventClick && tourChooserImage.EventHandler != null)
                        {
                            eventClick.AddClick(tourChooserImage.EventHandler.GetOnClick());
                            eventClick.AddLongClick(tourChooserImage.EventHandler.GetOnLongClick());
                        }

                        // SizeInPx is divided by density, e.g. 60 at density 2 gives a 30-unit
                        // square. A zero or negative value falls back to DefaultImageSize.
                        var size = tourChooserImage.SizeInPx > 0 ? tourChooserImage.SizeInPx / WkEnvironment.Instance.Density : DefaultImageSize;
                        svgImage.HeightRequest = size;
                        svgImage.WidthRequest = size;
                        
                        additionalImages.Children.Add(svgImage);
                    }
                    
                    grid.Children.Add(additionalImages);
                }

                Content = grid;
            });
        }

        /// <summary>
        /// The extension check is exact, so only names ending in ".key" become SVG views. Any other
        /// name becomes a WkDrawable with a fresh id, loaded from the file of that name.
        /// </summary>
        private View GetImage(string name)
        {
            if (Path.GetExtension(name) == ".key")
            {
                return new WKSvgImage(name);
            }
            
            var image = new WkDrawable(null, name, WkGrafikHandler.NextId(), null, null, null);
            image.LoadImageFromFile(name);
            return image;
        }

        /// <summary>
        /// A null handler is ignored and the previous one kept. A valid handler is always stored,
        /// but with a toggle setting the method returns before enabling the press highlight and
        /// click effect. The command is created once and reads _shortClick when invoked, so a later
        /// AddClick swaps the handler without adding a second effect.
        /// </summary>
        public void AddClick(EventHandler click)
        {
            if (click == null)
                return;
            _shortClick = click;
            if (_elementProperties?.ChooserSetting?.ToggableChooserSetting != null)
                return;
            _hasClick = true;
            if (ShortPressCommand == null)
            {
                ShortPressCommand = new Command(() =>
                {
                    _shortClick?.Invoke(this, EventArgs.Empty);
                });
                var eff = new ClickEffect();
                ClickEffect.SetCommand(this, ShortPressCommand);
                Effects.Add(eff);
            }
        }

        public void AddElementToView(IWkHasAddView sender)
        {
            sender.AddView(this, _layoutRules, _layoutRulesLandscape);
        }

        /// <summary>
        /// Long clicks on the card itself are not registered; only the images' long-click handlers
        /// are wired, in Create.
        /// </summary>
        public void AddLongClick(EventHandler longClick)
        {

        }

        /// <summary>
        /// Changes only the Text property; the label shows it when Create builds the label or when
        /// SetText is called.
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

        public void BringtoFront()
        {
            // The main layout is looked up by name; if it is missing or is not a RelativeLayout,
            // nothing happens.
            var mainLayout = _grafikHandler?.Get(CWKLNG.NOWKT("MAINLAYOUT")) as RelativeLayout;
            mainLayout?.RaiseChild(this);
        }

        public void ClearFocus()
        {
            Thread.RunOnUiThread(Unfocus);
        }

        /// <summary>
        /// Adds a press highlight: a touch start swaps the background to the grey color, and either
        /// the touch end or a 200 ms timer swaps it back.
        /// </summary>
        private void AddTouchHandler()
        {
            TouchCommand = new Command<TouchType>((type) =>
            {
                if (type == TouchType.Started)
                {
                    // Saving only when the background is not already grey keeps a repeated start
                    // from overwriting the saved color with the grey.
                    if (BackgroundColor != Constants.InterfaceColors.ValralixEisGrau)
                    {
                        _savedBgColor = BackgroundColor;
                        BackgroundColor = Constants.InterfaceColors.ValralixEisGrau;
                    }
                    if (BackgroundColor != _savedBgColor)
                    {
                        // The timer returns false, so it fires once. It restores the color even if
                        // no end event arrives, and re-applies the stored key so the background
                        // follows the resource again.
                        Device.StartTimer(_touchTime, () =>
                        {
                            BackgroundColor = _savedBgColor;
                            SetBgColorKey(_bgColorKey);
                            return false;
                        });
                    }
                }
                else
                {
                    // Every touch type other than Started restores the saved color at once.
                    BackgroundColor = _savedBgColor;
                }
            });
            var eff = new TouchEffect();
            TouchEffect.SetCommand(this, TouchCommand);
            Effects.Add(eff);
        }

        public void Dispose()
        {
            Thread.RunOnUiThread(() =>
            {
                // Clearing the effects also drops the click and touch effects, so the card stops
                // reacting to touch.
                RemoveAllEvents();
            
                // Remove the effect
                Effects.Clear();
            });
        }

        public void DoFocus(int iInputMethod)
        {
            Thread.RunOnUiThread(() => { Focus(); });
        }

        public void Enable(bool enabled)
        {
            Thread.RunOnUiThread(() => { IsEnabled = enabled; });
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

        public void Minimized(bool minimized)
        {
            throw new WkNotImplementedException(CWKLNG.NOWKT("WkChooser - Minimized not tested"));
        }

        public void RemoveAllEvents()
        {
            // With _shortClick cleared, any click command still held elsewhere does nothing,
            // because it invokes the handler with ?..
            if (_shortClick != null)
            {
                _shortClick = null;
                ShortPressCommand = null;
            }
        }

        /// <summary>
        /// Ignored once a background key is set; otherwise the color is applied on the UI thread.
        /// </summary>
        public void SetBgColor(IWkColor bgColor)
        {
            if (!string.IsNullOrEmpty(_bgColorKey))
                return;
            
            Thread.RunOnUiThread(() => { BackgroundColor = bgColor.ToXFColor(); });
        }

        public void SetBgColorKey(string key)
        {
            // A null or empty key keeps the current key and binding.
            if (String.IsNullOrEmpty(key))
                return;

            _bgColorKey = key;

            SetDynamicResource(BackgroundColorProperty, key);
        }

        public void SetEnabled(bool enabled)
        {
            Thread.RunOnUiThread(() => { IsEnabled = enabled; });
        }

        public void SetNextFocus(IWkGrafikElement element)
        {
            throw new NotImplementedException();
        }

        public void SetNightMode(bool night)
        {
        }

        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            _onFocusEvh = evh;
            _onUnfocusEvh = unfocusEvh;
        }

        /// <summary>
        /// Text is always stored, so Create uses it if the label does not exist yet. Once the label
        /// exists, an empty string shows CWKLNG.BL, null shows "", and any other text is shown
        /// untrimmed, unlike in Create.
        /// </summary>
        public void SetText(string text)
        {
            Text = text;
            if (_label == null)
            {
                return;
            }

            if (text != null)
            {
                if (text.Length == 0)
                {
                    Thread.RunOnUiThread(() =>
                    {
                        _label.Text = CWKLNG.BL;
                    });
                }
                else
                {
                    Thread.RunOnUiThread(() =>
                    {
                        _label.Text = text;
                    });
                }
            }
            else
            {
                Thread.RunOnUiThread(() =>
                {
                    _label.Text = "";
                });
            }

        }

        /// <summary>
        /// Ignored when a text color key is set or when color is null. The label is checked inside
        /// the UI callback because Create may not have run yet.
        /// </summary>
        public void SetTextcolor(IWkColor color)
        {
            if (!string.IsNullOrEmpty(_textColorKey))
                return;

            if (color == null)
            {
                return;
            }

            Thread.RunOnUiThread(() =>
            {
                if (_label != null)
                    _label.TextColor = color.ToXFColor();
            });
        }

        public void SetTextColorKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return;

            _textColorKey = key;
            // When called from the constructor _label is still null, so only the key is kept.
            _label?.SetDynamicResource(Label.TextColorProperty, key);
        }
        
        public void SetTextSize(int textsize)
        {
        }
        
        public void Visible(bool visible)
        {
            Thread.RunOnUiThread(() => { IsVisible = visible; });
        }
    }
}
