/*
 * Wraps a Xamarin.Forms Editor as a multiline text element that implements IEditText, and the
 * constructor configures it once from optional WkElementProperties and two layout rule lists. Most
 * visual setters send their property writes through Thread.RunOnUiThread. Color keys set by
 * SetTextColorKey and SetBgColorKey bind dynamic resources, and after that the direct color
 * setters ignore their calls. Handlers for click, long press, focus and text changes are kept in
 * fields and wired to Editor events or an effect; RemoveAllEvents detaches them, and Dispose calls
 * it before clearing Effects. Cursor position and selection are delegated to delegates assigned
 * from outside.
 */
using System;
using Interfaces;
using PriveVel.Effects;
using PriveVel.Interfaces;
using PriveVel.Utils;
using Xamarin.Forms;
using Thread = PriveVel.Utils.Thread;

namespace PriveVel.Controls.Ancillary
{
    public class WkMultilineEditText : Editor, IEditText
    {
        /// <summary>
        /// Queues InvalidateMeasure through RunOnUiThread so the control can be re-measured on
        /// request from other code.
        /// </summary>
        public void InvalidateThis()
        {
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                InvalidateMeasure();
            });
        }

        /// <summary>
        /// Portrait and landscape rules are only passed on to the container in AddElementToView.
        /// </summary>
        private readonly LayoutRuleList _layoutRules;

        private readonly LayoutRuleList _layoutRulesLandscape;

        /// <summary>
        /// Kept after construction so Minimized can restore the configured text size.
        /// </summary>
        private readonly WkElementProperties _elementProperties;

        private readonly WkGrafikHandler _grafikHandler;

        /// <summary>
        /// Read by LongPressCommand when it fires, so replacing this field changes what an existing
        /// command runs.
        /// </summary>
        private EventHandler _longClick;

        /// <summary>
        /// AddClick keeps only the most recent non-null handler here.
        /// </summary>
        public EventHandler _click;

        /// <summary>
        /// Focus and unfocus callbacks forwarded by OnFocused and OnUnfocused; SetOnFocus replaces
        /// both together.
        /// </summary>
        private EventHandler _onFocusEvh;

        private EventHandler _onUnfocusEvh;

        /// <summary>
        /// Non-null exactly while the TextChanged subscription made by AddOnTextChanged is active.
        /// </summary>
        private WkTextWatcher _textWatcher;

        /// <summary>
        /// Invoked by the constructor's Focused handler when IsFocused reads false.
        /// </summary>
        private EventHandler EventFocusLostAction;

        /// <summary>
        /// A non-empty key makes SetBgColor return early, so the dynamic resource keeps control of
        /// the background.
        /// </summary>
        private string _bgColorKey;

        /// <summary>
        /// A non-empty key makes SetTextcolor return early, so the dynamic resource keeps control
        /// of the text color.
        /// </summary>
        private string _textColorKey;

        public WkMultilineEditText(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties elementProperties)
        {
            Name = name;
            Id = id;
            _grafikHandler = elementHandler;
            _layoutRules = layoutRules;
            _layoutRulesLandscape = layoutRulesLandscape;
            _elementProperties = elementProperties;
            // With no properties or no input type the keyboard becomes Keyboard.Text; otherwise
            // the given Inputtype is stored and Keyboard is not set.
            if (elementProperties != null)
            {
                if (elementProperties.Inputtype != null)
                {
                    Inputtype = elementProperties.Inputtype;
                }
                else
                {
                    Keyboard = Keyboard.Text;
                }
            }
            else
            {
                Keyboard = Keyboard.Text;
            }

            Focused += delegate
            {
                if (!IsFocused)
                {
                    if (EventFocusLostAction != null)
                    {
                        EventFocusLostAction(this, null);
                    }
                }
            };

            if (elementProperties == null)
            {
                // With no properties, width and height are both -2 and the text size is
                // WkLayout.TEXT_SIZE.
                width = -2;
                height = -2;
                SetTextSize(WkLayout.TEXT_SIZE);
            }
            else
            {
                // Only a zero width or height is replaced by -2; any other value, negative ones
                // included, is used as given.
                if(elementProperties.width != 0)
                {
                    width = elementProperties.width;
                }
                else
                {
                    width = -2;
                }
                if(elementProperties.height != 0)
                {
                    height = elementProperties.height;
                }
                else
                {
                    height = -2;
                }
                // Sizes of zero or below fall back to the default, so 0 or -3 gives
                // WkLayout.TEXT_SIZE while 14 gives 14.
                if (elementProperties.TextSize <= 0)
                {
                    SetTextSize(WkLayout.TEXT_SIZE);
                }
                else
                {
                    SetTextSize(elementProperties.TextSize);
                }
            }

            // The shared custom font applies only when no font family is configured and CustomFont
            // is non-empty.
            if (elementProperties?.FontFamily == null)
            {
                if (!string.IsNullOrEmpty(XFormsWkResources.Instance.CustomFont))
                {
                    FontFamily = XFormsWkResources.Instance.CustomFont;
                }
            }

            // Without a configured family, the current FontFamily (perhaps the custom font) is
            // passed on, so SetTextStyle does not overwrite it with null.
            if (elementProperties != null)
            {
                SetTextStyle(elementProperties.FontFamily == null ? FontFamily : elementProperties.FontFamily,
                    elementProperties.FontStyle);
            }

            // No text color key is stored yet at this point, so this call is not blocked by
            // SetTextcolor's key check.
            if (elementProperties?.Color != null)
            {
                SetTextcolor(elementProperties.Color);
            }
            SetTextColorKey(elementProperties?.TextColorKey);
            SetBgColorKey(elementProperties?.BgColorKey);
        }

        public bool Activated { get; set; }

        public Command LongPressCommand { get; set; }

        public int width { get; }

        public int height { get; }

        public IWkInputType Inputtype { get; set; }

        public bool OnTextChangedAdded { get; private set; }

        public int Id { get; set; }

        public string Name { get; }

        public bool IsMinimized => false;

        public IWkGrafikElement NextFocusableElement { get; private set; }

        public object ReferencingObject { get; set; }

        public Func<int> GetCursorPosition { get; set; }

        public Action SelectAllAction { get; set; }

        public Action<int> SetSelectionAction { get; set; }

        public Action<int, int> SetSelectionRangeAction { get; set; }

        public FktDrawNext DrawNext { get; set; }

        /// <summary>
        /// A null handler is ignored rather than clearing an earlier one.
        /// </summary>
        public void AddClick(EventHandler click)
        {
            if(click == null) return;

            _click = click;
        }

        public void AddElementToView(IWkHasAddView sender)
        {
            sender.AddView(this, _layoutRules, _layoutRulesLandscape);
        }

        /// <summary>
        /// The command and LongPressedEffect are created only when LongPressCommand is null; later
        /// calls just replace _longClick. After RemoveAllEvents nulls the command, the next call
        /// builds a new command and adds another effect.
        /// </summary>
        public void AddLongClick(EventHandler longClick)
        {
            if (longClick == null) return;

            _longClick = longClick;
            if (LongPressCommand == null)
            {
                LongPressCommand = new Command(() => _longClick?.Invoke(this, EventArgs.Empty));
                LongPressedEffect.SetCommand(this, LongPressCommand);
                Effects.Add(new LongPressedEffect());
            }
        }

        /// <summary>
        /// Only the first non-null handler is registered; later calls are ignored until
        /// RemoveAllEvents resets OnTextChangedAdded.
        /// </summary>
        public void AddOnTextChanged(EventHandler onTextChanged)
        {
            if(onTextChanged == null || OnTextChangedAdded) return;

            OnTextChangedAdded = true;
            _textWatcher = new WkTextWatcher(onTextChanged);
            TextChanged += OnTextChanged;
        }

        public void Append(string text)
        {
            Text += text;
        }

        /// <summary>
        /// Raises this view only when the handler's C.MAINLAYOUT element is a RelativeLayout; with
        /// no handler or another type nothing happens.
        /// </summary>
        public void BringtoFront()
        {
            if (_grafikHandler?.Get(C.MAINLAYOUT) is RelativeLayout layout)
            {
                layout.RaiseChild(this);
            }
        }

        public void ClearFocus()
        {
            Thread.RunOnUiThread(()=>Unfocus());
        }

        public void DispatchKeyEvent(int mode)
        {
        }

        public void Dispose()
        {
            RemoveAllEvents();
            Effects.Clear();
        }

        /// <summary>
        /// Only input method 1 requests focus, queued asynchronously on the UI thread; any other
        /// value does nothing.
        /// </summary>
        public void DoFocus(int iInputMethod)
        {
            if (iInputMethod == 1)
            {
                Thread.RunOnUiThreadAsync(()=>Focus());
            }
        }

        public object GetParent()
        {
            return Parent;
        }

        /// <summary>
        /// Minimizing sets the font size to 0 and hides the control; restoring uses the configured
        /// text size, or WkLayout.TEXT_SIZE when there are no properties or the size is zero or below.
        /// </summary>
        public void Minimized(bool minimized)
        {
            double font = 0d;
            if (!minimized)
            {
                font = _elementProperties == null || _elementProperties.TextSize <= 0
                    ? WkLayout.TEXT_SIZE : _elementProperties.TextSize;
            }

            Thread.RunOnUiThread(()=>{ FontSize = font; });
            Visible(!minimized);
        }

        public void RemoveAllEvents()
        {
            // Focus handlers are unsubscribed only if at least one callback is set, because
            // SetOnFocus is the only place that subscribes them.
            if (_onFocusEvh != null || _onUnfocusEvh != null)
            {
                _onFocusEvh = null;
                _onUnfocusEvh = null;
                Focused -= OnFocused;
                Unfocused -= OnUnfocused;
            }

            // Effects are left in place here; Dispose clears them after this method.
            if (_longClick != null)
            {
                _longClick = null;
                LongPressCommand = null;
            }

            // Resetting OnTextChangedAdded lets AddOnTextChanged register a handler again.
            if (_textWatcher != null)
            {
                _textWatcher = null;
                OnTextChangedAdded = false;
                TextChanged -= OnTextChanged;
            }
        }

        public void SelectAll()
        {
            SelectAllAction?.Invoke();
        }

        public void SetBgColor(IWkColor bgColor)
        {
            if(!string.IsNullOrEmpty(_bgColorKey)) return;
            if (bgColor == null)
                return;
            Thread.RunOnUiThread(()=>{ BackgroundColor = bgColor.ToXFColor(); });
        }

        public void SetEnabled(bool enabled)
        {
            Thread.RunOnUiThread(()=>{ IsEnabled = enabled; });
        }

        public void SetNextFocus(IWkGrafikElement element)
        {
            NextFocusableElement = element;
        }

        public void SetNightMode(bool night)
        {
        }

        /// <summary>
        /// Removing before adding keeps OnFocused and OnUnfocused subscribed once each however
        /// often this runs; null callbacks keep the subscriptions but forward nothing.
        /// </summary>
        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            Focused -= OnFocused;
            _onFocusEvh = evh;
            Focused += OnFocused;
            Unfocused -= OnUnfocused;
            _onUnfocusEvh = unfocusEvh;
            Unfocused += OnUnfocused;
        }

        /// <summary>
        /// Both overloads do nothing until SetSelectionAction or SetSelectionRangeAction is
        /// assigned.
        /// </summary>
        public void SetSelection(int index)
        {
            SetSelectionAction?.Invoke(index);
        }

        public void SetSelection(int start, int stop)
        {
            SetSelectionRangeAction?.Invoke(start, stop);
        }

        public void SetTextcolor(IWkColor color)
        {
            if(!string.IsNullOrEmpty(_textColorKey)) return;
            if (color == null)
                return;
            Thread.RunOnUiThread(()=>{ TextColor = color.ToXFColor(); });
        }

        public void SetTextSize(int textsize)
        {
            Thread.RunOnUiThread(()=>{ FontSize = textsize; });
        }

        public void Visible(bool visible)
        {
            Thread.RunOnUiThread(()=>{ IsVisible = visible; });
        }

        /// <summary>
        /// Null or empty keys are ignored, so an existing key is never cleared; a key binds
        /// BackgroundColorProperty to that resource.
        /// </summary>
        public void SetBgColorKey(string key)
        {
            if(string.IsNullOrEmpty(key)) return;

            _bgColorKey = key;
            SetDynamicResource(BackgroundColorProperty, key);
        }

        public void SetTextColorKey(string key)
        {
            if (string.IsNullOrEmpty(key)) return;

            _textColorKey = key;
            SetDynamicResource(TextColorProperty, key);
        }

        /// <summary>
        /// Reads the cursor position on the UI thread and passes it with the change to the watcher;
        /// if GetCursorPosition is unset the change is not passed on.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            Thread.RunOnUiThreadAsync(() =>
            {
                var position = GetCursorPosition?.Invoke();
                if(position != null)_textWatcher?.OnTextChanged(e,position.Value);
            });
        }

        private void OnUnfocused(object sender, FocusEventArgs e)
        {
            _onUnfocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        private void OnFocused(object sender, FocusEventArgs e)
        {
            _onFocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// "BoldItalic" in any case gives both flags; other names are parsed case-insensitively, so
        /// "bold" gives Bold. A null or unknown name makes Enum.Parse throw, and the catch sets
        /// None.
        /// </summary>
        public void SetTextStyle(string fontFamily, string fontStyle)
        {
            FontFamily = fontFamily;
            try
            {
                if (string.Compare("BoldItalic", fontStyle, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    FontAttributes = FontAttributes.Italic | FontAttributes.Bold;
                }
                else
                {
                    FontAttributes = (FontAttributes) Enum.Parse(typeof(FontAttributes), fontStyle, true);
                }
            }
            catch (Exception)
            {
                FontAttributes = FontAttributes.None;
            }
        }

        /// <summary>
        /// Explicit interface members forward to the Editor's own bindable properties.
        /// </summary>
        string IEditText.FontFamily { get => FontFamily; set => FontFamily = value;}
        string IWkHasText.Text { get => Text; set => Text = value; }
        double IEditText.FontSize { get => FontSize; set => FontSize = value; }
    }
}
