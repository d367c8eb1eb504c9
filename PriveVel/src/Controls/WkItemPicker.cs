/*
 * A control that stacks an optional caption label, on Windows a text box, and a scrolling wheel,
 * and uses them to pick one entry from a string array. The constructor stores layout rules and
 * sizing and applies background key, margin and padding. Create must run after Headline, Items and
 * the styling properties are set, because it builds the children from them; only then does
 * NumberPicker exist. CurrentItemIndex reads the wheel once it exists and otherwise a backing
 * field. Click, long-press and focus handlers are kept in fields, wired through effects, commands
 * and the Focused/Unfocused events, and dropped by RemoveAllEvents or Dispose.
 */
using System;
using System.Linq;
using PriveVel.Controls.Ancillary;
using Interfaces;
using JalreRio;
using PriveVel.Effects;
using PriveVel.Utils;
using Xamarin.Forms;
using ValueChangedEventArgs = PriveVel.Utils.ValueChangedEventArgs;

namespace PriveVel.Controls
{
    public class WkItemPicker : StackLayout, IWkItemPicker, global::Interfaces.IWkGrafikElement, global::Interfaces.IWkEventClick
    {
        /// <summary>
        /// Queues both a measure and a layout invalidation through Thread.RunOnUiThread in one
        /// step.
        /// </summary>
        public void InvalidateThis()
        {
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                InvalidateMeasure();
                InvalidateLayout();
            });
        }

        #region Member
        /// <summary>
        /// Portrait and landscape rules are passed unchanged to the container in AddElementToView
        /// and to the Windows text box in Create.
        /// </summary>
        private readonly LayoutRuleList _layoutRules;
        private readonly LayoutRuleList _layoutRulesLandscape;
        /// <summary>
        /// The setter writes this together with the wheel, but once Create has built the wheel the
        /// getter reads NumberPicker.Value instead. From then on, scrolling the wheel is not copied
        /// back into this field.
        /// </summary>
        int _currentItemIndex;
        Label _headline;
        /// <summary>
        /// Each handler field is replaced by the next Add or SetOnFocus call; the commands and
        /// focus handlers read the field when they fire, so they use the latest handler.
        /// </summary>
        EventHandler _longClick;
        EventHandler _onClick;
        EventHandler _onFocusEvh;
        EventHandler _onUnfocusEvh;
        private readonly WkGrafikHandler _wkElementHandler;
        /// <summary>
        /// Created only in Create when the OS check passes; null otherwise.
        /// </summary>
        WkInputField inputField;
        #endregion

        public WkItemPicker(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules,
            LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            this.Name = name;
            this.Id = id;

            this._layoutRules = layoutRules;
            this._layoutRulesLandscape = layoutRulesLandscape;
            this._wkElementHandler = elementHandler;
            this.ElementProperties = size;
            // A missing size object or any non-positive dimension becomes -2. For example, width
            // 120 and height 0 give width 120 and height -2.
            if (size == null)
            {
                width = -2;
                height = -2;
            }
            else
            {
                if (size.width > 0)
                    this.width = size.width;
                else
                    this.width = -2;

                if (size.height > 0)
                    this.height = size.height;
                else
                    this.height = -2;
            }

            // When this key is set, SetNightMode and SetBgColor return early, and Create binds the
            // same key again.
            this.SetBgColorKey(ElementProperties?.BgColorKey);

            if (ElementProperties?.Margin != null)
                Margin = new Thickness(ElementProperties.Margin.Left, ElementProperties.Margin.Top,
                    ElementProperties.Margin.Right, ElementProperties.Margin.Bottom);

            if (ElementProperties?.XFormsPadding != null)
                Padding = new Thickness(ElementProperties.XFormsPadding.Left, ElementProperties.XFormsPadding.Top,
                    ElementProperties.XFormsPadding.Right, ElementProperties.XFormsPadding.Bottom);
        }

        #region Properties
        public int Id { get; set; }
        public int width { get; }
        public int height { get; }
        public FktDrawNext DrawNext { get; set; }

        public string Name { get; }

        public string Headline { get; set; }

        public IWkColor HeaderColor { get; set; }

        public string HeaderColorKey { get; set; }

        public int HeaderTextSize { get; set; }

        public string FontStyle { get; set; }

        public string[] Items { get; set; }
        public IWkGrafikElement NextFocusableElement { get; private set; }

        public object ReferencingObject { get; set; }

        public bool Activated { get; set; }

        public Action<IWkColor, IWkColor> SetColorAction { get; set; }
        public Command LongPressCommand { get; set; }

        public Command ClickCommand { get; private set; }
        
        public WkElementProperties ElementProperties { get; }
        #endregion

        public WkNumberPicker NumberPicker { get; private set; }

        /// <summary>
        /// With Items null the setter stores -1 whatever the value. Otherwise it clamps: with 3
        /// items, 7 becomes 2 and -4 becomes 0. With an empty array, 0 becomes -1 but -1 becomes 0.
        /// The wheel receives the result only if it already exists.
        /// </summary>
        public int CurrentItemIndex
        {
            get
            {
                if (NumberPicker != null)
                    return NumberPicker.Value;

                return _currentItemIndex;
            }
            set
            {
                if (Items == null)
                {
                    _currentItemIndex = -1;
                    if (NumberPicker != null)
                        NumberPicker.Value = _currentItemIndex;

                    return;
                }

                if (value < 0)
                    _currentItemIndex = 0;
                else if (value >= Items.Length)
                    _currentItemIndex = Items.Length - 1;
                else
                    _currentItemIndex = value;

                if (NumberPicker != null)
                    NumberPicker.Value = _currentItemIndex;
            }
        }

        /// <summary>
        /// Always false; Minimized throws rather than changing anything.
        /// </summary>
        public bool IsMinimized
        {
            get { return false; }
        }

        #region Only for Compatibility with WkSimpleEntry
        /// <summary>
        /// A null handler is ignored. A later call only swaps the handler, because the command's
        /// lambda reads _onClick when it runs and the command is built once.
        /// </summary>
        public void AddClick(EventHandler click)
        {
            if (click == null)
                return;

            _onClick = click;
            if (ClickCommand == null)
            {
                ClickCommand = new Command(() => { _onClick?.Invoke(this, EventArgs.Empty); });
                var ceff = new ClickEffect();
                ClickEffect.SetCommand(this, ClickCommand);
                // Any ClickEffect already attached is removed first, so exactly one ClickEffect
                // carries the command.
                var oldClickEffect = Effects.FirstOrDefault(e => e is ClickEffect);
                if (oldClickEffect != null) Effects.Remove(oldClickEffect);
                Effects.Add(ceff);
            }
        }

        /// <summary>
        /// As with AddClick, a later call swaps _longClick while reusing the existing command and
        /// LongPressedEffect.
        /// </summary>
        public void AddLongClick(EventHandler longClick)
        {
            if (longClick == null)
                return;

            _longClick = longClick;
            if (LongPressCommand == null)
            {
                LongPressCommand = new Command(() => { _longClick?.Invoke(this, EventArgs.Empty); });
                var ceff = new LongPressedEffect();
                LongPressedEffect.SetCommand(this, LongPressCommand);
                Effects.Add(ceff);
            }
        }

        public void ClearFocus()
        {
            Thread.RunOnUiThread(Unfocus);
        }

        /// <summary>
        /// Unsubscribing before subscribing keeps a single subscription of each handler across
        /// repeated calls. A null handler leaves the subscription in place, and it then invokes
        /// nothing.
        /// </summary>
        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            Focused -= OnWkItemPickerFocused;

            _onFocusEvh = evh;
            Focused += OnWkItemPickerFocused;

            Unfocused -= OnWkItemPickerUnfocused;

            _onUnfocusEvh = unfocusEvh;
            Unfocused += OnWkItemPickerUnfocused;
        }


        public object GetParent()
        {
            return Parent;
        }

        /// <summary>
        /// Without a background key, night mode paints both wheel and layout black and day mode
        /// restores their default backgrounds.
        /// </summary>
        public void SetNightMode(bool night)
        {
            if (!string.IsNullOrEmpty(ElementProperties?.BgColorKey))
                return; // Autom Bg color should have priority

            Thread.RunOnUiThread(() =>
            {
                if (NumberPicker != null)
                    NumberPicker.BackgroundColor = night ? Color.Black : Color.Transparent;

                BackgroundColor = night ? Color.Black : Color.Default;
            });
        }

        public void SetEnabled(bool enabled)
        {
            Thread.RunOnUiThread(() => { IsEnabled = enabled; });
        }

        /// <summary>
        /// The wheel and caption get IsVisible, but the layout itself only has IsEnabled set to the
        /// flag, so it stays in place, disabled.
        /// </summary>
        public void Visible(bool visible)
        {
            if (NumberPicker != null)
                Thread.RunOnUiThread(() => { NumberPicker.IsVisible = visible; });

            if (_headline != null)
                Thread.RunOnUiThread(() => { _headline.IsVisible = visible; });

            Thread.RunOnUiThread(() => { IsEnabled = visible; });
        }

        public void Minimized(bool minimized)
        {
            throw new WkNotImplementedException("WkDatePicker - Minimized not tested".NOWKT());
        }

        /// <summary>
        /// Raises this view only when the handler returns a RelativeLayout for that key; otherwise
        /// nothing happens.
        /// </summary>
        public void BringtoFront()
        {
            ((_wkElementHandler?.Get("MAINLAYOUT".NOWKT()) as RelativeLayout))?.RaiseChild(this);
        }

        public void SetNextFocus(IWkGrafikElement element)
        {
            NextFocusableElement = element;
        }


        #endregion

        #region Name Concept

        /// <summary>
        /// Focus is requested through Thread.RunOnUiThread.
        /// </summary>
        public void DoFocus(int iInputMethod)
        {
            Thread.RunOnUiThread(() => Focus());
        }

        public void AddElementToView(IWkHasAddView sender)
        {
            sender.AddView(this, _layoutRules, _layoutRulesLandscape);
        }

        /// <summary>
        /// Effects stay attached. Because the commands become null, the next AddClick builds a new
        /// command and replaces the old ClickEffect.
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

                Focused -= OnWkItemPickerFocused;
                Unfocused -= OnWkItemPickerUnfocused;
            }
        }

        /// <summary>
        /// Handlers are cleared first, then every effect in the collection, including ones attached
        /// outside this class.
        /// </summary>
        public void Dispose()
        {
            RemoveAllEvents();
            Effects.Clear();
        }

        public void SetColor(IWkColor c, IWkColor accent)
        {
            SetColorAction?.Invoke(c, accent);
        }

        /// <summary>
        /// Order of checks: a background key wins, then a null colour is ignored, otherwise the
        /// colour is converted and applied.
        /// </summary>
        public void SetBgColor(IWkColor c)
        {
            if (!string.IsNullOrEmpty(ElementProperties?.BgColorKey))
                return; // Autom Bg color should have priority

            if (c == null)
                return;

            Thread.RunOnUiThread(() => this.BackgroundColor = ColorConverterExtension.ToXFColor(c));
        }

        /// <summary>
        /// Children are added in order: caption, then the Windows text box, then the wheel, so the
        /// StackLayout shows them top to bottom.
        /// </summary>
        public void Create()
        {          
            #region Headline -> editor
            // A null Headline means no caption at all, while an empty string shows CWKLNG.BL.
            if (Headline != null)
            {
                _headline = new Label
                {
                    HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center
                };
                _headline.BackgroundColor = Color.Transparent;
                WkGrafikHandler.NextId();
                if (Headline.Length == 0)
                    _headline.Text = CWKLNG.BL;
                else
                    _headline.Text = Headline;

                if (!string.IsNullOrEmpty(ElementProperties?.FontFamily))
                    _headline.FontFamily = ElementProperties?.FontFamily;
                else
                    _headline.FontFamily = XFormsWkResources.Instance.CustomFont;

                if (HeaderColor != null)
                {
                    var c = HeaderColor.ToXFColor();
                    _headline.TextColor = c;
                }

                // The text colour is bound to HeaderColorKey or, when that is empty, to the
                // default dark text key, so theme changes recolour the caption.
                var tc = string.IsNullOrEmpty(HeaderColorKey)
                    ? XFormsWkResources.Instance.TextDarkColorKey
                    : HeaderColorKey;
                _headline.SetDynamicResource(Label.TextColorProperty, tc);
                if (HeaderTextSize > 0)
                    _headline.FontSize = HeaderTextSize;
                else
                    _headline.FontSize = WkEnvironment.Instance.PreferredTextSizeSmall;

                // FontStyle must name FontAttributes members, such as "Bold" or "Bold, Italic"; an
                // unparsable value keeps the default.
                if (!string.IsNullOrEmpty(FontStyle) && Enum.TryParse(FontStyle, out FontAttributes myfstyle))
                    _headline.FontAttributes = myfstyle;

                Children.Add(_headline);
            }
            #endregion

            NumberPicker = new WkNumberPicker
            {
                HorizontalOptions = LayoutOptions.Center, Scale = 1.3f,
                Margin = new Thickness(0, 8, 0, 0),
                InputType = ElementProperties?.Inputtype,
                BackgroundColor = Color.Transparent
            };
            if (!string.IsNullOrEmpty(ElementProperties?.FontFamily))
                NumberPicker.FontFamily = ElementProperties?.FontFamily;
            else
                NumberPicker.FontFamily = XFormsWkResources.Instance.CustomFont;


            // Null Items shows "?" and an empty array shows "---", so the wheel always has at
            // least one entry. The text box's lambdas search this same array.
            var displayedValues = Items;
            if (Items == null)
            {
                displayedValues = new string[] { "?" };
            }
            else if (Items.Length == 0)
            {
                displayedValues = new string[] { "---" };
            }

            NumberPicker.ItemsSource = displayedValues.ToList();

            if (!string.IsNullOrEmpty(ElementProperties?.TextColorKey))
                NumberPicker.SetDynamicResource(WkNumberPicker.TextColorProperty,
                    ElementProperties.TextColorKey);
            else
                NumberPicker.SetDynamicResource(WkNumberPicker.TextColorProperty,
                    XFormsWkResources.Instance.TextDarkColorKey);

            if (!string.IsNullOrEmpty(ElementProperties?.BgColorKey))
                this.SetDynamicResource(BackgroundColorProperty, ElementProperties.BgColorKey);

            if (WkEnvironment.Instance.OS == WkEnvironment.OS_WINDOWS && NumberPicker != null)
            {
                var size = WkElementProperties.CreateSize(0.1f);

                // The text box reuses this control's layout rules, gets a fresh id and a name with
                // the suffix appended.
                inputField = new WkInputField(_wkElementHandler,
                    Name + "input".NOWKT(),
                    WkGrafikHandler.NextId(), _layoutRules, _layoutRulesLandscape, size);
                if (ElementProperties != null)
                    inputField.Inputtype = ElementProperties.Inputtype;
                // Only an exact, case-sensitive match selects an entry, through CurrentItemIndex,
                // which also moves the wheel. Empty or unmatched text leaves the selection. Typing
                // "?" with Items null matches index 0, and the setter then stores -1.
                inputField.AddOnTextChanged((sender, args) =>
                {
                    if (!string.IsNullOrEmpty(inputField.Text))
                    {
                        var ind = Array.FindIndex(displayedValues, x => x.Equals(inputField.Text));
                        if (ind != -1)
                        {
                            CurrentItemIndex = ind;
                        }
                    }
                });

                // Runs before any ValueChanged handler is attached, so the text box starts from
                // the backing field; an index set before Create is shown here, and -1 (no items)
                // shows the placeholder entry.
                inputField.Text = NumberPicker.ItemsSource[Math.Max(_currentItemIndex, 0)]; 
                inputField.WidthRequest = 70;
                Children.Add(inputField);
                inputField.Create();
                // The wheel's new value indexes ItemsSource, so the text box shows the entry now
                // under the wheel.
                NumberPicker.ValueChanged += (sender, args) =>
                {
                    inputField.Text = NumberPicker.ItemsSource[args.NewValue];
                };
            }

           
            
            // Added last so the wheel sits below the caption and any text box.
            Children.Add(NumberPicker);
        }

        /// <summary>
        /// Same effect as SetEnabled.
        /// </summary>
        public void Enable(bool enabled)
        {
            Thread.RunOnUiThread(() => { IsEnabled = enabled; });
        }

        #endregion

        /// <summary>
        /// The FocusEventArgs are dropped: the stored handler gets the original sender and
        /// EventArgs.Empty.
        /// </summary>
        void OnWkItemPickerUnfocused(object sender, FocusEventArgs e)
        {
            _onUnfocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        void OnWkItemPickerFocused(object sender, FocusEventArgs e)
        {
            _onFocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// A null or empty key leaves the current background untouched; otherwise the background
        /// follows that resource.
        /// </summary>
        public void SetBgColorKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return;

            this.SetDynamicResource(BackgroundColorProperty, key);
        }

        /// <summary>
        /// Explicit interface member exposing the inherited IsEnabled read-only through
        /// IWkItemPicker.
        /// </summary>
        bool IWkItemPicker.IsEnabled
        {
            get { return IsEnabled; }
        }
    }
}
