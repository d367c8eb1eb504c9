/*
 * Wraps an SVG image as an element of the same element framework. The constructor turns the
 * configured size into width and height requests. Click and long click are attached as effects
 * bound to commands. Image measuring, byte export, saving and minimising are delegated to
 * assignable function properties; when a property is unset, the method falls back to 0, null, -1
 * or no action. Focus callbacks are wired through SetOnFocus and removed again in RemoveAllEvents.
 */
using System;
using System.Linq;
using Interfaces;
using Plugin.DeviceOrientation;
using JalreRio;
using PriveVel.Effects;
using PriveVel.Utils;
using Xamarin.Forms;

namespace PriveVel.Controls
{
  public class WkSvgDrawable : WKSvgImage, IWkGrafikElement, IWkHasElementSize, IWkEventClick, IWkMenueElement
  {
      /// <summary>
      /// Only the measure is invalidated, and this is done on the UI thread.
      /// </summary>
      public void InvalidateThis()
      {
          PriveVel.Utils.Thread.RunOnUiThread(() =>
          {
              InvalidateMeasure();
          });
      }

    private readonly LayoutRuleList _layoutRules;

    private readonly LayoutRuleList _layoutRulesLandscape;
    private readonly WkGrafikHandler _wkElementHandler;

    private EventHandler _longClick;
    private EventHandler _onClick;

    private EventHandler _onFocusEvh;
    private EventHandler _onUnfocusEvh;

    /// <summary>
    /// Padding is backed by a bindable property so that it can be styled or bound. The one-way
    /// default means bindings flow from the source into the control.
    /// </summary>
    public static readonly BindableProperty PaddingProperty = BindableProperty.Create("Padding", typeof(Thickness), typeof(WkLabel),
      default(Thickness), propertyChanged: OnPaddingPropertyChanged, defaultBindingMode: BindingMode.OneWay);

    private WkElementProperties _wkElementProperties;

    public WkSvgDrawable(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules,
      LayoutRuleList layoutRulesLandscape, WkElementProperties size)
    {
      Name = name;
      // Id keeps its default unless a positive value is given.
      if (id > 0) Id = id;
      ElementProperties = size;

      _layoutRules = layoutRules;
      _layoutRulesLandscape = layoutRulesLandscape;

      _wkElementHandler = elementHandler;
      _wkElementProperties = size;
      
      // TextSize takes priority and gives a square. For example, TextSize 12 with scaled density
      // 2.5 gives (int)30 * 2 = 60 for both sides. Otherwise only zero falls back to -2; negative
      // values are kept.
      if (size == null)
      {
        width = -2;
        height = -2;
      }
      else if (size.TextSize > 0)
      {
        width = height = (int)(size.TextSize*WkEnvironment.Instance.ScaledDensity) * 2;
      }
      else
      {
        width = size.width != 0 ? size.width : -2;
        height = size.height != 0 ? size.height : -2;
      }
      
      // -2 leaves the existing request unchanged. Any other size is divided by the density, so 60
      // at density 2 requests 30.
      WidthRequest = width == -2
        ? WidthRequest
        : width / WkEnvironment.Instance.Density;
      HeightRequest = height == -2
        ? HeightRequest
        : height / WkEnvironment.Instance.Density;

      if (size?.Margin != null)
        Margin = new Thickness(size.Margin.Left, size.Margin.Top, size.Margin.Right, size.Margin.Bottom);
    }

    public Thickness Padding
    {
      get => (Thickness)GetValue(PaddingProperty);
      set => SetValue(PaddingProperty, value);
    }

    public WkElementProperties ElementProperties { get; }

    public Func<int> GetIntrinsicHeightAction { get; set; }
    public Func<int> GetIntrinsicWidthAction { get; set; }
    public Func<int, byte[]> ToByteArrAction { get; set; }
    
    public Func<double, int, BinaryData> ToByteArrBWAction { get; set; }

    public Func<string, long> SaveImageAction { get; set; }
    public Func<string, IWkLineCashe, long> SaveDrawingAction { get; set; }

    public Action<bool> SetMinimizedAction { get; set; }
    public Func<bool> GetMinimizedAction { get; set; }

    public int width { get; set; }

    public int height { get; set; }

    public FktDrawNext DrawNext { get; set; }

    public int Id { get; set; }

    public string Name { get; internal set; }

    /// <summary>
    /// False when no getter has been assigned.
    /// </summary>
    public bool IsMinimized => GetMinimizedAction != null && GetMinimizedAction.Invoke();

    public string Text { get; set; }

    public int ControlID { get; set; }

    public IWkGrafikElement NextFocusableElement { get; private set; }

    public object ReferencingObject { get; set; }

    public bool DoNotShowOnButtonBar { get; set; }

    public bool Activated { get; set; }

    bool IWkMenueElement.IsEnabled => IsEnabled;

    /// <summary>
    /// Any earlier ClickEffect is removed before the new one is added, so only one click effect is
    /// attached. Later calls only replace the handler and reuse the command.
    /// </summary>
    public override void AddClick(EventHandler click)
    {
      if (click == null)
        return;

      _onClick = click;
      if (ClickCommand == null)
      {
        ClickCommand =
          new Command(() =>
          {
            _onClick?.Invoke(this, EventArgs.Empty);
          });
        var effect = new ClickEffect();
        ClickEffect.SetCommand(this, ClickCommand);
        var oldClickEffect = Effects.FirstOrDefault(e => e is ClickEffect);
        if (oldClickEffect != null) Effects.Remove(oldClickEffect);
        Effects.Add(effect);
      }
    }

    /// <summary>
    /// Same pattern as AddClick, but without removing an earlier LongPressedEffect. Repeat calls
    /// only replace the handler.
    /// </summary>
    public override void AddLongClick(EventHandler longClick)
    {
      if (longClick == null)
        return;

      _longClick = longClick;
      if (LongPressCommand == null)
      {
        LongPressCommand =
          new Command(() =>
          {
            _longClick?.Invoke(this, EventArgs.Empty);
          });
        var effect = new LongPressedEffect();
        LongPressedEffect.SetCommand(this, LongPressCommand);
        Effects.Add(effect);
      }
    }

    public void AddElementToView(IWkHasAddView sender)
    {
      sender.AddView(this, _layoutRules, _layoutRulesLandscape);
    }

    /// <summary>
    /// Does nothing when no minimise action is assigned.
    /// </summary>
    public void Minimized(bool minimized)
    {
      SetMinimizedAction?.Invoke(minimized);
    }

    public void SetNextFocus(IWkGrafikElement element)
    {
      NextFocusableElement = element;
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
      Thread.RunOnUiThread(Unfocus);
    }

    /// <summary>
    /// Unsubscribes before subscribing, so repeated calls keep exactly one subscription per event
    /// while swapping the callbacks.
    /// </summary>
    public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
    {
      Focused -= OnControlFocused;
      _onFocusEvh = evh;
      Focused += OnControlFocused;
      Unfocused -= OnControlUnfocused;
      _onUnfocusEvh = unfocusEvh;
      Unfocused += OnControlUnfocused;
    }

    public object GetParent()
    {
      return Parent;
    }

    public void BringtoFront()
    {
      (_wkElementHandler?.Get(CWKLNG.NOWKT("MAINLAYOUT")) as RelativeLayout)?.RaiseChild(this);
    }

    public void SetNightMode(bool night)
    {
    }

    public void SetEnabled(bool enabled)
    {
      Thread.RunOnUiThread(() => { IsEnabled = enabled; });
    }

    /// <summary>
    /// Commands are nulled, but the effects stay in Effects. Focus subscriptions are removed only
    /// when a focus callback had been set.
    /// </summary>
    public void RemoveAllEvents()
    {
      if (_onClick != null)
      {
        _onClick = null;
        ClickCommand = null;
      }

      if (_longClick != null)
      {
        _longClick = null;
        LongPressCommand = null;
      }

      if (_onFocusEvh != null || _onUnfocusEvh != null)
      {
        _onFocusEvh = null;
        _onUnfocusEvh = null;
        Focused -= OnControlFocused;
        Unfocused -= OnControlUnfocused;
      }
    }

    public void Dispose()
    {
      RemoveAllEvents();
    }

    public void Enable(bool value)
    {
      SetEnabled(value);
    }

    /// <summary>
    /// Returns 0 when no measuring function is assigned.
    /// </summary>
    public override int GetIntrinsicHeight()
    {
      return GetIntrinsicHeightAction?.Invoke() ?? 0;
    }

    public override int GetIntrinsicWidth()
    {
      return GetIntrinsicWidthAction?.Invoke() ?? 0;
    }

    public override byte[] ToByteArr(int limit)
    {
      return ToByteArrAction?.Invoke(limit);
    }

    /// <summary>
    /// The out values are zeroed first, so they are defined even when null is returned.
    /// </summary>
    public override byte[][] ToByteArrBW(out int widthInBytes, out int heightInBits, double scalefactor, int contrastLimit)
    {
      widthInBytes = 0;
      heightInBits = 0;
      var retVal = ToByteArrBWAction?.Invoke(scalefactor, contrastLimit);
      if (retVal == null) return null;

      widthInBytes = retVal.WidthInBytes;
      heightInBits = retVal.HeightInBits;

      return retVal.Bytes;
    }

    /// <summary>
    /// Returns -1 when no save function is assigned. The two-argument overload below follows the
    /// same rule.
    /// </summary>
    public override long SaveImage(string filename)
    {
      if (SaveImageAction == null)
        return -1;
      return SaveImageAction.Invoke(filename);
    }

    public override long SaveImage(string filename, IWkLineCashe elem)
    {
      if (SaveDrawingAction == null)
        return -1;
      return SaveDrawingAction.Invoke(filename, elem);
    }

    private void OnControlUnfocused(object sender, FocusEventArgs e)
    {
      _onUnfocusEvh?.Invoke(sender, EventArgs.Empty);
    }

    private void OnControlFocused(object sender, FocusEventArgs e)
    {
      _onFocusEvh?.Invoke(sender, EventArgs.Empty);
    }

    private static void OnPaddingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      var padding = (Thickness)newValue;
      bindable.SetValue(PaddingProperty, padding);
    }
  }
}
