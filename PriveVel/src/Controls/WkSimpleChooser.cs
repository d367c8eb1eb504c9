/*
 * Builds a row control that shows an optional icon, a text label and an optional toggle switch in
 * a three-column grid inside a rounded panel. The constructor only records sizing, margin, style
 * and colour settings. The visible children are built later by Create on the UI thread, so Text,
 * Headline, Image and AddClick must be set before Create for them to appear. Once a colour
 * resource key is stored, it takes priority over plain colours: SetBgColor and SetTextcolor return
 * early. Click handling and press feedback are attached as effects that are bound to commands.
 */
using System;
using Interfaces;
using Plugin.DeviceOrientation;
using JalreRio;
using PriveVel.Effects;
using PriveVel.Utils;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using static PriveVel.Constants.InterfaceColors;

namespace PriveVel.Controls
{
  public class WkSimpleChooser : PancakeView, IWkToggableChooser, global::Interfaces.IWkGrafikElement, global::Interfaces.IWkEventClick
  {
    private readonly WkGrafikHandler _grafikHandler;
    private readonly WkElementProperties _elementProperties;
    /// <summary>
    /// Portrait and landscape layout rules are kept only to be handed unchanged to the container in
    /// AddElementToView.
    /// </summary>
    private readonly LayoutRuleList _layoutRules;
    private readonly LayoutRuleList _layoutRulesLandscape;

    /// <summary>
    /// When either of these keys is non-empty, the matching plain-colour setter (SetBgColor or
    /// SetTextcolor) does nothing.
    /// </summary>
    private string _bgColorKey;
    private string _textColorKey;

    private EventHandler _onFocusEvh;
    private EventHandler _onUnfocusEvh;

    private EventHandler _shortClick;

    /// <summary>
    /// Set by AddClick. Create reads it to decide whether to attach the press-colour touch handler.
    /// </summary>
    private bool _hasClick;
    /// <summary>
    /// Holds the colour that was in place before press feedback. The feedback timer, or any
    /// non-start touch, restores it.
    /// </summary>
    private Color _savedBgColor;
    /// <summary>
    /// The press colour lasts this long after a touch starts, even if no release event arrives.
    /// </summary>
    private readonly TimeSpan _touchTime = TimeSpan.FromMilliseconds(200);
    private WkChooserStyle _chooserStyle;
    private Xamarin.Forms.Switch _switch;
    private string _text;
    private Grid _grid;

    public WkSimpleChooser(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules,
      LayoutRuleList layoutRulesLandscape, WkElementProperties size)
    {
      Name = name;
      Id = id;
      _grafikHandler = elementHandler;
      _elementProperties = size;
      _layoutRules = layoutRules;
      _layoutRulesLandscape = layoutRulesLandscape;

      _chooserStyle = WkChooserStyle.Default;

      _grid = new Grid();
      Content = _grid;

      // Zero or negative sizes fall back to -2, the same value used when no properties are given.
      // For example, width 0 becomes -2 and width 120 stays 120.
      if (size == null)
      {
        width = -2;
        height = -2;
      }
      else
      {
        width = size.width > 0 ? size.width : -2;
        height = size.height > 0 ? size.height : -2;

        if (size.BgColor != null)
          BackgroundColor = size.BgColor.ToXFColor();

        // The style changes only when one is configured. Default selects the round badge icon in
        // Create; any other style selects the plain, transparent icon frame.
        if (size?.ChooserSetting?.ChooserStyle != null) _chooserStyle = size.ChooserSetting.ChooserStyle;

        if (size.Margin != null)
          Margin = new Thickness(size.Margin.Left, size.Margin.Top, size.Margin.Right, size.Margin.Bottom);
      }

      // Resets to transparent, then reapplies the configured colour. Both calls run before
      // SetBgColorKey below, so no key is stored yet and neither call is skipped.
      SetBgColor(new WkColors(Color.Transparent));
      if (_elementProperties?.BgColor != null)
        SetBgColor(_elementProperties.BgColor);

      if(_elementProperties != null)
        CornerRadius = _elementProperties.CornerRadius;

      // Keys are applied after the plain colours so that a resource key, when given, wins. The
      // text key is only stored here because _label does not exist until Create.
      SetBgColorKey(_elementProperties?.BgColorKey);
      SetTextColorKey(_elementProperties?.TextColorKey);

      _grid.ColumnSpacing = 0;
      Padding = new Thickness(8, 16);
    }

    public Command ShortPressCommand { get; set; }

    public Command TouchCommand { get; set; }

    public string Headline { get; set; }

    public IWkImage Image { get; set; }

    /// <summary>
    /// SetText is called only when the value actually changes, so assigning the same string does
    /// not touch the label.
    /// </summary>
    public string Text
    {
      get => _text;
      set
      {
        if (_text != value)
        {
          _text = value;
          SetText(_text);
        }
      }
    }

    public FktDrawNext DrawNext { get; set; }

    public string Name { get; }

    public bool IsMinimized => false;

    public IWkGrafikElement NextFocusableElement { get; private set; }

    public object ReferencingObject { get; set; }

    public bool Activated { get; set; }

    public int width { get; }

    public int height { get; }

    public int Id { get; set; }
    bool IWkChooser.IsEnabled => IsEnabled;
    private Label _label;

    public void Create()
    {
      Thread.RunOnUiThread(() =>
      {
        HorizontalOptions = LayoutOptions.FillAndExpand;
        // The touch feedback is added only when AddClick supplied a handler before Create and no
        // TouchCommand exists yet.
        if (_hasClick && TouchCommand == null)
          AddTouchHandler();

        // Column 0 has a fixed width of 55 for the icon, column 1 takes the remaining width for
        // the text, and column 2 is sized to the switch.
        _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 55 });
        _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        if (Image != null)
        {
          // An image that is not a View is ignored.
          if (Image is View imageView)
            if (_chooserStyle != WkChooserStyle.Default)
            {
              // Divides the preferred icon size by the screen density. For example, 96 / 3 gives a
              // 32-unit square frame.
              var iconSize =
                WkEnvironment.Instance.PreferredIconSize / WkEnvironment.Instance.Density;
              var contentLayout = new PancakeView
              {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = iconSize,
                WidthRequest = iconSize,
                HasShadow = false,
                CornerRadius = 0,
                Padding = 0,
                BackgroundColor = Color.Transparent
              };
  
              imageView.HorizontalOptions = LayoutOptions.FillAndExpand;
              imageView.VerticalOptions = LayoutOptions.FillAndExpand;
              contentLayout.Content = imageView;
  
              Grid.SetColumn(contentLayout, 0);
              _grid.Children.Add(contentLayout);
  
            }
            else
            {
              // The Default style wraps the icon in a 24×24 badge with corner radius 18 and
              // padding 6. Its fill comes from a dynamic resource, so it follows theme changes.
              var contentLayout = new PancakeView
              {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 24,
                WidthRequest = 24,
                HasShadow = false,
                CornerRadius = 18,
                Padding = 6
              };
              contentLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, XFormsWkResources.Instance.DashButtonColorKey);
              
              
              imageView.HorizontalOptions = LayoutOptions.FillAndExpand;
              imageView.VerticalOptions = LayoutOptions.FillAndExpand;
              contentLayout.Content = imageView;

              Grid.SetColumn(contentLayout, 0);
              _grid.Children.Add(contentLayout);
            }
        }

        // Headline is the fallback text. This assignment goes through the Text setter, but _label
        // is still null, so only _text changes.
        if (string.IsNullOrEmpty(Text))
          Text = Headline;

        if (!string.IsNullOrEmpty(Text))
        {
          _label = new Label
          {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            VerticalTextAlignment = TextAlignment.Center,
            Margin = new Thickness(8, 0,0,0),
            Text = Text,
            FontFamily = XFormsWkResources.Instance.CustomFont,
            LineBreakMode = LineBreakMode.WordWrap,
          };
          // Uses the stored text colour key if there is one, otherwise the dark text key.
          var key = string.IsNullOrEmpty(_textColorKey) ? XFormsWkResources.Instance.TextDarkColorKey : _textColorKey;
          _label.SetDynamicResource(Label.TextColorProperty, key);
          _label.FontSize = WkEnvironment.Instance.PreferredTextSize;
          var layout = new StackLayout
          {
            VerticalOptions = LayoutOptions.CenterAndExpand
          };
          layout.Children.Add(_label);
          Grid.SetColumn(layout, 1);
          _grid.Children.Add(layout);
        }

        // The switch exists only when a toggable setting is configured. Without one,
        // SetSwitchEnabled and SetSwitchToggled do nothing.
        if (_elementProperties?.ChooserSetting?.ToggableChooserSetting != null)
        {
          _switch = new Xamarin.Forms.Switch()
          {
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness { Top = 0, Left = 0, Right = 20, Bottom = 00},
            IsToggled = _elementProperties.ChooserSetting.ToggableChooserSetting.IsToggled,
            IsEnabled = _elementProperties.ChooserSetting.ToggableChooserSetting.IsEnabled,
          };        
          _switch.SetDynamicResource(Xamarin.Forms.Switch.ThumbColorProperty, XFormsWkResources.Instance.ReserveColorKey);
          _switch.Toggled += Switcher_Toggled;
          Grid.SetColumn(_switch, 2);
          _grid.Children.Add(_switch);
        }
      });

    }

    /// <summary>
    /// Forwards the toggle to the configured OnToggleHandler on the main thread. The handler
    /// receives this control and EventArgs.Empty, not the new state carried in e.
    /// </summary>
    private async void Switcher_Toggled(object sender, ToggledEventArgs e)
    {
      await Device.InvokeOnMainThreadAsync(() =>
      {
        _elementProperties?.ChooserSetting?.ToggableChooserSetting?.OnToggleHandler?.Invoke(this, EventArgs.Empty);
      });      
    }
    /// <summary>
    /// A null handler is ignored. Later calls replace _shortClick but reuse the existing command
    /// and effect, because the command reads the field each time it runs.
    /// </summary>
    public void AddClick(EventHandler click)
    {
      if (click == null)
        return;

      _shortClick = click;
      _hasClick = true;
      if (ShortPressCommand == null)
      {
        ShortPressCommand =
          new Command(() =>
          {
            _shortClick?.Invoke(this, EventArgs.Empty);
          });
        var effect = new ClickEffect();
        ClickEffect.SetCommand(this, ShortPressCommand);
        Effects.Add(effect);
      }
    }

    public void AddElementToView(IWkHasAddView sender)
    {
      sender.AddView(this, _layoutRules, _layoutRulesLandscape);
    }

    public void AddLongClick(EventHandler longClick)
    {
    }

    /// <summary>
    /// Goes through the Text setter, so the label is updated when it exists. A null Text is
    /// replaced rather than concatenated.
    /// </summary>
    public void Append(string text)
    {
      if (Text == null)
        Text = text;
      else
        Text += text;
    }

    /// <summary>
    /// Raises this control only when the handler returns a RelativeLayout for that name; otherwise
    /// nothing happens.
    /// </summary>
    public void BringtoFront()
    {
      (_grafikHandler?.Get(CWKLNG.NOWKT("MAINLAYOUT")) as RelativeLayout)?.RaiseChild(this);
    }

    public void ClearFocus()
    {
      Thread.RunOnUiThread(Unfocus);
    }

    /// <summary>
    /// Detaches handlers and removes every effect (click and touch) on the UI thread.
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

    /// <summary>
    /// Drops the click handler and command, but the ClickEffect stays in Effects until Dispose
    /// clears it. TouchCommand is left untouched.
    /// </summary>
    public void RemoveAllEvents()
    {
      if (_shortClick != null)
      {
        _shortClick = null;
        ShortPressCommand = null;
      }
    }

    /// <summary>
    /// Ignored once a background colour key is stored, so a theme-driven colour is not overwritten.
    /// </summary>
    public void SetBgColor(IWkColor bgColor)
    {
      if (!string.IsNullOrEmpty(_bgColorKey))
        return;

      Thread.RunOnUiThread(() => { BackgroundColor = bgColor.ToXFColor(); });
    }

    /// <summary>
    /// An empty key is ignored and does not clear a previously stored key.
    /// </summary>
    public void SetBgColorKey(string key)
    {
      if(string.IsNullOrEmpty(key)) return;
      _bgColorKey = key;
      SetDynamicResource(VisualElement.BackgroundColorProperty, key);
    }
    public void SetEnabled(bool enabled)
    {
      Thread.RunOnUiThread(() => { IsEnabled = enabled; });
    }

    public void SetNextFocus(IWkGrafikElement element)
    {
      NextFocusableElement = element;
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
    /// Always stores the text. The label is updated only after Create has built it. An empty string
    /// shows CWKLNG.BL, and null shows an empty string.
    /// </summary>
    public void SetText(string text)
    {
      _text = text;
      if (_label == null)
        return;

      if (text != null)
        if (text.Length == 0)
          Thread.RunOnUiThread(() =>
          {
            _label.Text = CWKLNG.BL;
          });
        else
          Thread.RunOnUiThread(() =>
          {
            _label.Text = text;
          });
      else
        Thread.RunOnUiThread(() =>
        {
          _label.Text = "";
        });
    }

    /// <summary>
    /// Ignored when a text colour key is stored or the colour is null. Before Create there is no
    /// label, so the colour is not kept for later.
    /// </summary>
    public void SetTextcolor(IWkColor color)
    {
      if(!string.IsNullOrEmpty(_textColorKey)) return;
      if(color == null) return;
      Thread.RunOnUiThread(() =>
      {
        if(_label != null)
         _label.TextColor = color.ToXFColor();
      });    
    }
    /// <summary>
    /// Applies the key to the label at once if it exists. Otherwise Create picks up the stored key.
    /// </summary>
    public void SetTextColorKey(string key)
    {
      if(string.IsNullOrEmpty(key)) return;
      _textColorKey = key;
      _label?.SetDynamicResource(Label.TextColorProperty, key);
    }

    public void SetTextSize(int textsize)
    {
    }
    public void Visible(bool visible)
    {
      Thread.RunOnUiThread(() => { IsVisible = visible; });
    }

    /// <summary>
    /// On press the colour switches to ValralixEisGrau and a 200 ms timer restores it, so the
    /// feedback ends even if no release event arrives; any other touch type restores it at once.
    /// </summary>
    private void AddTouchHandler()
    {
      TouchCommand =
        new Command<TouchType>(type =>
        {
          if (type == TouchType.Started)
          {
            // The colour is saved only when the background is not already grey, so a second press
            // during feedback does not record grey as the original.
            if (BackgroundColor != ValralixEisGrau)
            {
              _savedBgColor = BackgroundColor;
              BackgroundColor = ValralixEisGrau;
            }

            // The timer callback returns false, so it fires once. It restores the saved colour and
            // then reapplies the stored key, if any, so a resource-driven background comes back.
            if (BackgroundColor != _savedBgColor)
              Device.StartTimer(_touchTime, () =>
              {
               
                BackgroundColor = _savedBgColor;
                SetBgColorKey(_bgColorKey);
                return false;
              });
          }
          else
          {
            // Any other touch type restores the saved colour immediately, without reapplying the
            // key.
            BackgroundColor = _savedBgColor;          
          }
        });
      var effect = new TouchEffect();
      TouchEffect.SetCommand(this, TouchCommand);
      Effects.Add(effect);
    }
    
    #region Switcher

     /// <summary>
     /// Does nothing before Create, or when no switch was built.
     /// </summary>
     public void SetSwitchEnabled(bool enabled)
    {
      Thread.RunOnUiThread(() =>
      {
        if (_switch != null)
         _switch.IsEnabled = enabled;
      });
    }

    public void SetSwitchToggled(bool toggled)
    {
      Thread.RunOnUiThread(() =>
      {
        if(_switch != null)
          _switch.IsToggled = toggled;
      });
    }

    #endregion
  }
}
