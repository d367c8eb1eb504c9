/*
 * A text entry control that takes layout, font, color and keyboard settings from an optional
 * properties object at construction. Callers can then attach one click, long-click, text-changed,
 * focus and focus-lost handler each, which RemoveAllEvents or Dispose detach later. Most visual
 * changes go to the UI thread through Thread.RunOnUiThread. Color keys bind theme resources
 * dynamically, and once a key applies, the matching direct color setter returns without doing
 * anything. Selection requests are passed on to actions that other code assigns.
 */
using Interfaces;
using System;
using PriveVel.Controls;
using PriveVel.Effects;
using PriveVel.Interfaces;
using PriveVel.Utils;
using Xamarin.Forms;
using Thread = PriveVel.Utils.Thread;
namespace PriveVel.Controls
{
    public class WkEditText : Entry, IEditText, IWkGrafikElement, IWkHasElementSize, IWkHasInput, IWkEditText, IWkHasText, IWkHasBgColor, IWkSelectable, IWkEventClick, IWkEventTextChanged
    {
        /// <summary>
        /// Queues InvalidateMeasure on the UI thread, so callers on any thread can ask for a new
        /// measure pass.
        /// </summary>
        public void InvalidateThis()
        {
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                InvalidateMeasure();
            });
        }

        private readonly WkGrafikHandler _wkElementHandler;
        private readonly LayoutRuleList _layoutRules;
        private readonly LayoutRuleList _layoutRulesLandscape;
        private EventHandler _longClick;
        public EventHandler _click;
        private EventHandler _onFocusEvh;
        private EventHandler _onUnfocusEvh;
        /// <summary>
        /// Built by AddOnTextChanged; a non-null value is what tells RemoveAllEvents to detach
        /// OnTextChanged.
        /// </summary>
        private WkTextWatcher _textWatcher;
        /// <summary>
        /// Raised from the Unfocused handler added in the constructor, which RemoveAllEvents does
        /// not detach; only SetEventFocusLostAction can replace or clear it.
        /// </summary>
        private EventHandler EventFocusLostAction;
        public Command LongPressCommand { get; set; }
        public Action SelectAllAction { get; set; }
        public Action<int> SetSelectionAction { get; set; }
        public Action<int, int> SetSelectionRangeAction { get; set; }
        /// <summary>
        /// Once set by SetTextColorKey, SetTextcolor returns early so the dynamic resource keeps
        /// control of the text color.
        /// </summary>
        string _textColorKey;

        public WkElementProperties ElementProperties { get; }

        public WkEditText(WkGrafikHandler elementHandler, string name, int id,
            LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape,
            WkElementProperties elementProperties)
        {
            Name = name;
            Id = id;
            _layoutRules = layoutRules;
            _layoutRulesLandscape = layoutRulesLandscape;
            _wkElementHandler = elementHandler;
            ElementProperties = elementProperties;

            // Inputtype and Margin are copied only when present; without an input type the
            // keyboard falls back to plain text.
            if (elementProperties != null)
            {
                if (elementProperties.Inputtype != null) Inputtype = elementProperties.Inputtype;
                else this.Keyboard = Keyboard.Text;
                if (elementProperties.Margin != null) this.Margin = new Thickness(elementProperties.Margin.Left, elementProperties.Margin.Top, elementProperties.Margin.Right, elementProperties.Margin.Bottom);
            }
            else
            {
                this.Keyboard = Keyboard.Text;
            }

            // Checking IsFocused again means the focus-lost action fires only if the entry did not
            // regain focus before the event arrived, and it passes null event args.
            Unfocused += (a, b) => { if (!IsFocused && EventFocusLostAction != null) EventFocusLostAction(this, null); };
            if (elementProperties == null)
            {
                width = -2;
                height = -2;
                SetTextSize(WkLayout.TEXT_SIZE);
            }
            else
            {
                // A zero width or height in the properties becomes -2, the same value used when
                // there are no properties.
                if (elementProperties.width != 0) width = elementProperties.width; else width = -2;
                if (elementProperties.height != 0) height = elementProperties.height; else height = -2;
                // A text size of zero or below falls back to WkLayout.TEXT_SIZE, matching the rule
                // Minimized uses when it restores the size.
                if (elementProperties.TextSize <= 0) SetTextSize(WkLayout.TEXT_SIZE);
                else SetTextSize(elementProperties.TextSize);
            }
            // With no font family in the properties, the app-wide custom font is used when one is
            // configured, and SetTextStyle below then gets this current FontFamily.
            if (elementProperties?.FontFamily == null)
            {
                if (!string.IsNullOrEmpty(XFormsWkResources.Instance.CustomFont)) FontFamily = XFormsWkResources.Instance.CustomFont;
            }
            if (elementProperties != null) SetTextStyle(elementProperties.FontFamily == null ? FontFamily : elementProperties.FontFamily, elementProperties.FontStyle);
            // The explicit color comes before the key, because SetTextcolor returns early once
            // _textColorKey has been set.
            if (elementProperties?.Color != null) SetTextcolor(elementProperties.Color);
            SetTextColorKey(ElementProperties?.TextColorKey);
            SetBgColorKey(ElementProperties?.BgColorKey);
        }

        public IWkGrafikElement NextFocusableElement { get; private set; }
        public int width { get; }
        public int height { get; }
        public FktDrawNext DrawNext { get; set; }
        public int Id { get; set; }
        public string Name { get; }
        public object ReferencingObject { get; set; }
        public bool Activated { get; set; }
        public bool IsMinimized => false;
        public bool OnTextChangedAdded { get; private set; }
        public IWkInputType Inputtype { get; set; }


        #region Text
        string IWkHasText.Text
        {
            get => base.Text;
            set => base.Text = value;
        }
        #endregion
        public void DispatchKeyEvent(int mode)
        {
            // As the keyboard's action key: the field's click handler takes the entry.
            _click?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Appending to a null Text assigns the piece directly, so "ab" appended to null gives
        /// "ab".
        /// </summary>
        public void Append(string text)
        {
            if (Text == null) Text = text;
            else Text += text;
        }

        public void SetTextcolor(IWkColor color)
        {
            // Skipped while a theme key is bound, so an explicit color cannot override the dynamic
            // resource.
            if (!string.IsNullOrEmpty(_textColorKey)) return;

            Thread.RunOnUiThread(() =>
            {
                TextColor = color.ToXFColor();
            });
        }

        public void SetTextSize(int textsize)
        {
            Thread.RunOnUiThread(() =>
            {
                FontSize = textsize;
            });
        }

        public void SetBgColor(IWkColor bgColor)
        {
            // Only a background key given in the properties blocks this; a key passed later to
            // SetBgColorKey is not stored and does not.
            if (!string.IsNullOrEmpty(ElementProperties?.BgColorKey)) return;
            Thread.RunOnUiThread(() =>
            {
                BackgroundColor = bgColor.ToXFColor();
            });
        }
        public void AddClick(EventHandler click)
        {
            // Keeps one handler only: a later non-null handler replaces the earlier one, and null
            // is ignored. DispatchKeyEvent raises it too.
            if (click == null) return; else _click = click;
        }

        public void AddLongClick(EventHandler longClick)
        {
            if (longClick == null) return;
            _longClick = longClick;
            // The command and effect are built on the first call only; later calls just swap
            // _longClick, which the command reads each time it runs. After RemoveAllEvents clears
            // the command, the next call builds a new command and adds another effect.
            if (LongPressCommand == null)
            {
                LongPressCommand = new Command(
                    () =>
                    {
                        _longClick?.Invoke(this, EventArgs.Empty);
                    });
                var longPressBehavior = new LongPressedEffect();
                LongPressedEffect.SetCommand(this, LongPressCommand);
                Effects.Add(longPressBehavior);
            }
        }
        public void AddOnTextChanged(EventHandler onTextChanged)
        {
            // Only the first non-null handler is taken; later ones are ignored until
            // RemoveAllEvents resets OnTextChangedAdded.
            if (onTextChanged == null || OnTextChangedAdded) return;
            OnTextChangedAdded = true;
            _textWatcher = new WkTextWatcher(onTextChanged);
            this.TextChanged += OnTextChanged;
        }

        public void AddElementToView(IWkHasAddView sender)
        {
            sender.AddView(this, _layoutRules, _layoutRulesLandscape);
        }
        public void BringtoFront()
        {
            (_wkElementHandler?.Get(CWKLNG.NOWKT("MAINLAYOUT")) as RelativeLayout)?.RaiseChild(this);
        }

        public void ClearFocus()
        {
            Thread.RunOnUiThread(Unfocus);
        }

        public void Dispose()
        {
            // Events go first, then Effects.Clear removes the long-press effect that
            // RemoveAllEvents leaves in place.
            RemoveAllEvents();
            Effects.Clear();
        }
        public void DoFocus(int iInputMethod)
        {
            // Focus is requested, asynchronously, only for a positive input method; zero or below
            // leaves focus alone.
            if (iInputMethod > 0)
            {
                Thread.RunOnUiThreadAsync(() =>
                {
                    Focus();
                });
            }
        }
        public object GetParent()
        {
            return Parent;
        }
        public void Minimized(bool minimized)
        {
            // Restoring uses the configured text size, or the layout default when there are no
            // properties or the size is zero or below; the value is read before the UI-thread call.
            var size = minimized ? 0 : ((ElementProperties == null || ElementProperties.TextSize <= 0) ? WkLayout.TEXT_SIZE : ElementProperties.TextSize);
            Thread.RunOnUiThread(() =>
            {
                FontSize = size;
            });
            // Visibility follows the size change, so a minimized entry is both zero-sized and
            // hidden.
            Visible(!minimized);
        }


        public void RemoveAllEvents()
        {
            // The wrappers are detached only when at least one stored focus handler exists, so the
            // stored handlers and subscriptions are reset together.
            if (_onFocusEvh != null || _onUnfocusEvh != null)
            {
                _onFocusEvh = null;
                _onUnfocusEvh = null;
                Focused -= OnWkEditTextFocused;
                Unfocused -= OnWkEditTextUnfocused;
            }
            if (_longClick != null)
            {
                _longClick = null;
                LongPressCommand = null;
            }
            if (_textWatcher != null)
            {
                _textWatcher = null;
                OnTextChangedAdded = false;
                TextChanged -= OnTextChanged;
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
            NextFocusableElement = element;
        }

        public void SetNightMode(bool night)
        {
        }

        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            // Removing each wrapper before adding it keeps repeated calls from subscribing twice;
            // the stored handlers may be null, and the wrappers then do nothing.
            Focused -= OnWkEditTextFocused;
            _onFocusEvh = evh;
            Focused += OnWkEditTextFocused;
            Unfocused -= OnWkEditTextUnfocused;
            _onUnfocusEvh = unfocusEvh;
            Unfocused += OnWkEditTextUnfocused;
        }
        public void Visible(bool visible)
        {
            Thread.RunOnUiThread(() =>
            {
                IsVisible = visible;
                // Night mode is applied only when the entry becomes visible and the display mode
                // reports night for it.
                if (!visible) return;
                if (WkDisplayMode.NightMode(this)) SetNightMode(true);
            });
        }

        #region SelectAbleText
        /// <summary>
        /// Selection only works after SelectAllAction or the SetSelection actions are assigned;
        /// until then these calls do nothing.
        /// </summary>
        public void SelectAll()
        {
            SelectAllAction?.Invoke();
        }

        public void SetSelection(int index)
        {
            SetSelectionAction?.Invoke(index);
        }

        public void SetSelection(int start, int stop)
        {
            SetSelectionRangeAction?.Invoke(start, stop);
        }
        #endregion

        public void SetEventFocusLostAction(EventHandler ev)
        {
            EventFocusLostAction = ev;
        }



        public void SetTextStyle(string fontFamily, string fontStyle)
        {
            FontFamily = fontFamily;
            try
            {
                // "BoldItalic" needs its own branch because it is not a single enum name. Other
                // names are parsed case-insensitively, so "bold" gives Bold, while a null or
                // unknown style such as "Heavy" throws and falls back to None.
                if (string.Compare("BoldItalic", fontStyle, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    FontAttributes = FontAttributes.Bold | FontAttributes.Italic;
                }
                else FontAttributes = (FontAttributes)Enum.Parse(typeof(FontAttributes), fontStyle, true);
            }
            catch (Exception)
            {
                FontAttributes = FontAttributes.None;
            }
        }

        private void OnWkEditTextUnfocused(object sender, FocusEventArgs e)
        {
            _onUnfocusEvh?.Invoke(sender, EventArgs.Empty);
        }
        private void OnWkEditTextFocused(object sender, FocusEventArgs e)
        {
            _onFocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // The watcher runs asynchronously on the UI thread and reads CursorPosition at that
            // moment, not when the event fired.
            Thread.RunOnUiThreadAsync(() =>
            {
                _textWatcher?.OnTextChanged(e, CursorPosition);
            });
        }

        public void SetTextColorKey(string key)
        {
            if (string.IsNullOrEmpty(key)) return;
            _textColorKey = key;
            // Stores the key before binding, which makes later SetTextcolor calls no-ops; an empty
            // key leaves the current binding unchanged.
            this.SetDynamicResource(TextColorProperty, key);
        }

        public void SetBgColorKey(string key)
        {
            if (string.IsNullOrEmpty(key)) return;
            this.SetDynamicResource(BackgroundColorProperty, key);
        }

        string IEditText.FontFamily{get => FontFamily; set => FontFamily = value;}
        double IEditText.FontSize {
            get => FontSize;
            set => FontSize = value;
        }

    }
}
