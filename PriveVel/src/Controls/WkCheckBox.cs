/*
 * Extends the platform CheckBox with text, text colour, text size and padding values that it does
 * not draw itself; it hands them to whoever assigns SetTextAction, SetTextColorAction and
 * SetTextSizeAction. The constructor reads WkElementProperties for colours, size, font and margin.
 * Click, long-click and focus handlers are wrapped and attached to CheckedChanged, a long-press
 * effect and the focus events, and RemoveAllEvents and Dispose detach them again. Changes that
 * touch the view are queued through Thread.RunOnUiThread, and colour resource keys named in
 * ElementProperties take precedence over direct colours.
 */
using System;
using Interfaces;
using JalreRio;
using PriveVel.Effects;
using PriveVel.Utils;
using Xamarin.Forms;

namespace PriveVel.Controls
{
    /// <inheritdoc cref="CheckBox" />
    /// <inheritdoc cref="IWkGrafikElement" />
    public class WkCheckBox : CheckBox, IWkGrafikElement, IWkHasElementSize, IWkHasText, IWkHasBgColor, IWkEventClick, IWkHasChecked
    {
        /// <summary>
        /// Only measurement is invalidated, and this happens on the UI thread.
        /// </summary>
        public void InvalidateThis()
        {
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                InvalidateMeasure();
            });
        }

        /// <summary>
        /// Bindable, so padding can come from a style or a binding; the default binding mode is
        /// two-way.
        /// </summary>
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(
            "Padding",
            typeof(Thickness),
            typeof(WkCheckBox),
            new Thickness(),
            BindingMode.TwoWay,
            propertyChanged: OnPaddingPropertyChanged);

        /// <summary>
        /// Defaults to black. Every change, including one from a dynamic resource bound by
        /// SetTextColorKey, reaches SetTextColorAction through OnTextColorPropertyChanged.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            "TextColor",
            typeof(Color),
            typeof(WkCheckBox),
            Color.Black,
            BindingMode.TwoWay,
            propertyChanged: OnTextColorPropertyChanged);

        private readonly LayoutRuleList _layoutRules;
        private readonly LayoutRuleList _layoutRulesLandscape;
        private readonly WkGrafikHandler _wkElementHandler;
        private string _checkBoxText;
        private EventHandler _longClick;
        private EventHandler _onClick;
        private EventHandler _onFocusEvh;
        private EventHandler _onUnfocusEvh;
        private int _textSize;
        private string _fontFamily;

        public WkCheckBox(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules,
            LayoutRuleList layoutRulesLandscape,
            WkElementProperties elementProperties)
        {
            Name = name;
            Id = id;
            _layoutRules = layoutRules;
            _layoutRulesLandscape = layoutRulesLandscape;
            ElementProperties = elementProperties;
            _wkElementHandler = elementHandler;

            // Direct colours are sent before the keys are bound; SetTextcolor and SetBgColor
            // return early by themselves when ElementProperties names a key.
            if (elementProperties != null && elementProperties.Color != null)
                SetTextcolor(elementProperties.Color);
            if (elementProperties != null && elementProperties.BgColor != null)
                SetBgColor(elementProperties.BgColor);
            // A missing or non-positive text size falls back to WkLayout.TEXT_SIZE, so
            // SetTextSizeAction receives a positive default even when no properties are given.
            if (elementProperties != null && elementProperties.TextSize > 0)
                SetTextSize(elementProperties.TextSize);
            else
                SetTextSize(WkLayout.TEXT_SIZE);
            // Missing or non-positive dimensions become -2; for example width 0 and height 40 give
            // width -2 and height 40.
            if (elementProperties == null)
            {
                width = -2;
                height = -2;
            }
            else
            {
                if (elementProperties.width > 0)
                    width = elementProperties.width;
                else
                    width = -2;

                if (elementProperties.height > 0)
                    height = elementProperties.height;
                else
                    height = -2;
            }

            SetTextColorKey(elementProperties?.TextColorKey);
            SetBgColorKey(elementProperties?.BgColorKey);

            // An explicit FontFamily in the properties wins; otherwise the resource's custom font
            // is used when it is non-empty, and with neither the font stays null.
            if (elementProperties?.FontFamily == null)
            {
                if (!string.IsNullOrEmpty(XFormsWkResources.Instance.CustomFont))
                {
                    FontFamily = XFormsWkResources.Instance.CustomFont;
                }
            }

            if (elementProperties?.FontFamily != null)
            {
                FontFamily = elementProperties?.FontFamily;
            }


            if (elementProperties?.Margin != null)
                Margin = new Thickness(
                    (double)elementProperties.Margin.Left,
                    (double)elementProperties.Margin.Top,
                    (double)elementProperties.Margin.Right,
                    (double)elementProperties.Margin.Bottom);
        }

        public Command LongPressCommand { get; set; }

        public WkElementProperties ElementProperties { get; }

        public Action<string> SetTextAction { get; set; }

        public Action<Color> SetTextColorAction { get; set; }

        public Action<int> SetTextSizeAction { get; set; }

        public int width { get; }

        public int height { get; }

        public FktDrawNext DrawNext { get; set; }

        public int Id { get; set; }

        public string Name { get; }

        public bool IsMinimized => false;

        public IWkGrafikElement NextFocusableElement { get; private set; }

        public object ReferencingObject { get; set; }

        public bool Activated { get; set; }

        public bool Checked
        {
            get => IsChecked;
            set => IsChecked = value;
        }

        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        /// <summary>
        /// Kept in a plain field rather than a bindable property, so changing it raises no property
        /// change.
        /// </summary>
        public string FontFamily
        {
            get => _fontFamily;
            set => _fontFamily = value;
        }

        /// <summary>
        /// Setting Text stores the string first and then passes it to SetTextAction through
        /// SetText.
        /// </summary>
        public string Text
        {
            get => _checkBoxText;
            set
            {
                _checkBoxText = value;
                SetText(_checkBoxText);
            }
        }

        public int TextSize
        {
            get => _textSize;
            set
            {
                // The setter and SetTextSize call each other without looping: setting 16 stores 16
                // first, so the nested SetTextSize finds TextSize already equal and only invokes
                // SetTextSizeAction.
                _textSize = value;
                SetTextSize(_textSize);
            }
        }

        /// <summary>
        /// When a handler was already set, the wrapper is detached before it is attached again, so
        /// CheckedChanged holds it once. The handler fires on every change, both checking and
        /// unchecking, with empty EventArgs.
        /// </summary>
        public void AddClick(EventHandler click)
        {
            if (_onClick != null)
                CheckedChanged -= OnWkCheckBoxChecked;
            _onClick = click;
            CheckedChanged += OnWkCheckBoxChecked;
        }

        /// <summary>
        /// Null is ignored. The command and the long-press effect are created only once; later
        /// calls just replace _longClick, which the command reads each time it runs.
        /// </summary>
        public void AddLongClick(EventHandler longClick)
        {
            if (longClick == null)
                return;
            _longClick = longClick;
            if (LongPressCommand == null)
            {
                LongPressCommand = new Command(() => { _longClick?.Invoke(this, EventArgs.Empty); });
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
        /// Raises this control within the element held under the MAINLAYOUT name, but only when
        /// that element is a RelativeLayout.
        /// </summary>
        public void BringtoFront()
        {
            (_wkElementHandler?.Get(CWKLNG.NOWKT("MAINLAYOUT")) as RelativeLayout)?.RaiseChild(this);
        }

        public void ClearFocus()
        {
            Thread.RunOnUiThread(Unfocus);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Handlers are detached first, and then the effects, including any long-press effect,
            // are dropped.
            RemoveAllEvents();
            Effects.Clear();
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


        /// <summary>
        /// Minimizing sets the text size to zero and hides the box. Restoring it uses
        /// ElementProperties.TextSize, or WkLayout.TEXT_SIZE as in the constructor.
        /// </summary>
        public void Minimized(bool minimized)
        {
            var size = 0;
            if (!minimized)
            {
                size = ElementProperties != null && ElementProperties.TextSize > 0 ? ElementProperties.TextSize : WkLayout.TEXT_SIZE;
            }

            // The size change and the visibility change are queued as two separate UI-thread
            // actions.
            Thread.RunOnUiThread(() =>
            {
                SetTextSize(size);
            });
            Visible(!minimized);
        }

        public void RemoveAllEvents()
        {
            // The focus wrappers are removed only when a focus handler was set. CheckedChanged is
            // always unsubscribed, which does nothing when the wrapper was never attached.
            if (_onFocusEvh != null || _onUnfocusEvh != null)
            {
                _onFocusEvh = null;
                _onUnfocusEvh = null;
                Focused -= OnWkCheckBoxFocused;
                Unfocused -= OnWkCheckBoxUnfocused;
            }

            if (_longClick != null)
            {
                _longClick = null;
                LongPressCommand = null;
            }

            CheckedChanged -= OnWkCheckBoxChecked;
        }

        public void SetEnabled(bool enabled)
        {
            Thread.RunOnUiThread(() => IsEnabled = enabled);
        }

        public void SetNextFocus(IWkGrafikElement element)
        {
            NextFocusableElement = element;
        }

        /// <summary>
        /// Applies white text and a black background through the normal setters, so colour keys in
        /// ElementProperties still suppress them.
        /// </summary>
        public void SetNightMode(bool night)
        {
            Thread.RunOnUiThread(() =>
            {
                SetTextcolor(new WkColors(Color.White));
                SetBgColor(new WkColors(Color.Black));
            });
        }

        /// <summary>
        /// Removing the wrappers before adding them keeps each focus event subscribed once, however
        /// often this is called; the stored handlers can be replaced or set to null.
        /// </summary>
        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            Focused -= OnWkCheckBoxFocused;
            _onFocusEvh = evh;
            Focused += OnWkCheckBoxFocused;
            Unfocused -= OnWkCheckBoxUnfocused;
            _onUnfocusEvh = unfocusEvh;
            Unfocused += OnWkCheckBoxUnfocused;
        }

        public void Visible(bool visible)
        {
            Thread.RunOnUiThread(() => IsVisible = visible);
        }

        public void Append(string text)
        {
            // With no text yet, the appended string becomes the whole text.
            if (Text == null)
            {
                Text = text;
                return;
            }

            Text += text;
        }

        /// <summary>
        /// Skipped when ElementProperties names a background key, so the dynamic resource keeps
        /// control; otherwise the colour is assigned on the UI thread.
        /// </summary>
        public void SetBgColor(IWkColor bgColor)
        {
            if (!string.IsNullOrEmpty(ElementProperties?.BgColorKey))
                return;
            Thread.RunOnUiThread(() => BackgroundColor = bgColor.ToXFColor());
        }

        /// <summary>
        /// Unless ElementProperties names a text colour key, this sets the CheckBox colour and
        /// forwards the same colour to SetTextColorAction.
        /// </summary>
        public void SetTextcolor(IWkColor color)
        {
            if (!string.IsNullOrEmpty(ElementProperties?.TextColorKey))
                return;

            Thread.RunOnUiThread(() =>
            {
                Color = color.ToXFColor();
                SetTextColorAction?.Invoke(color.ToXFColor());
            });
        }

        /// <summary>
        /// The action is invoked on every call, even when the size is unchanged.
        /// </summary>
        public void SetTextSize(int textsize)
        {
            if (TextSize != textsize)
            {
                TextSize = textsize;
            }

            SetTextSizeAction?.Invoke(textsize);
        }

        private static void OnPaddingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Thickness)bindable.GetValue(PaddingProperty);
            control = (Thickness)newValue;
            bindable.SetValue(PaddingProperty, control);
        }

        private static void OnTextColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Reacts only for WkCheckBox instances and forwards the new colour on the UI thread.
            if (!(bindable is WkCheckBox checkBox))
                return;

            Thread.RunOnUiThread(() => { checkBox.SetTextColorAction?.Invoke((Color)newValue); });
        }

        /// <summary>
        /// Forwards the current Text to SetTextAction, so the Text setter has to store the value
        /// before it calls this.
        /// </summary>
        public void SetText(string value)
        {
            SetTextAction?.Invoke(Text);
        }

        private void OnWkCheckBoxUnfocused(object sender, FocusEventArgs e)
        {
            _onUnfocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        private void OnWkCheckBoxFocused(object sender, FocusEventArgs e)
        {
            _onFocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Adapts CheckedChangedEventArgs to the plain EventHandler signature that AddClick
        /// accepts.
        /// </summary>
        private void OnWkCheckBoxChecked(object sender, CheckedChangedEventArgs e)
        {
            _onClick?.Invoke(sender, EventArgs.Empty);
        }
        /// <summary>
        /// Binds TextColorProperty to the resource, so changes to the resource reach
        /// SetTextColorAction through OnTextColorPropertyChanged; the key itself is not stored.
        /// </summary>
        public void SetTextColorKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return;

            SetDynamicResource(TextColorProperty, key);
        }

        /// <summary>
        /// Binds the background to the resource; SetBgColor checks ElementProperties for the key
        /// rather than any stored value.
        /// </summary>
        public void SetBgColorKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return;

            SetDynamicResource(View.BackgroundColorProperty, key);
        }
    }
}
