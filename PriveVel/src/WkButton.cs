/*
 * Adapts a Xamarin.Forms Button to the app's graphics element interfaces. The constructor turns
 * optional element properties into size, font, padding, margin, caps and colours. The other
 * methods let business code attach click, long-press, focus and text-change handlers and change
 * visibility, focus, enablement and colours. Visibility, focus, enablement, size and direct colour
 * changes are posted through Utils.Thread.RunOnUiThread, so they can be called from background
 * threads. Colours can be set directly or bound to theme resource keys; once a key is set, the
 * matching direct colour setter ignores later values. RemoveAllEvents and Dispose detach the
 * stored handlers.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Interfaces;
using PriveVel.Effects;
using PriveVel.Utils;
using JalreRio;
using CF = PriveVel;

namespace PriveVel
{
    public class WkButton : Button, IWkGrafikElement, IWkHasElementSize, IWkHasText, IWkHasBgColor, IWkEventClick, IWkEventTextChanged, IDisposable
    {
        /// <summary>
        /// Queues a re-measure on the UI thread, so callers on other threads can ask the layout to
        /// recompute this button's size.
        /// </summary>
        public void InvalidateThis()
        {
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                InvalidateMeasure();
            });
        }

        /// <summary>
        /// Portrait and landscape rule lists, passed unchanged to the container in
        /// AddElementToView.
        /// </summary>
        private readonly LayoutRuleList _layoutRules;
        private readonly LayoutRuleList _layoutRulesLandscape;
        private readonly WkGrafikHandler _wkElementHandler;
        private EventHandler _longClick;
        private EventHandler _onClick;
        private EventHandler _onFocusEvh;
        private EventHandler _onTextChanged;
        private EventHandler _onUnfocusEvh;
        /// <summary>
        /// Becomes non-empty once SetBgColorKey or SetTextColorKey has run with a key; from then on
        /// the matching direct colour setter returns early.
        /// </summary>
        private string _bGColorKey;
        private string _textColorKey;

        public bool SizeFontToFit;

        public WkButton(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape,
            WkElementProperties elementProperties)
        {
            Name = name;
            Id = id;

            _wkElementHandler = elementHandler;
            _layoutRules = layoutRules;
            _layoutRulesLandscape = layoutRulesLandscape;
            ElementProperties = elementProperties;

            // Width and height fall back to -2 when properties are missing or the value is not
            // positive. For example, width 0 gives -2, while width 120 stays 120.
            if(elementProperties == null)
            {
                width = -2;
                height = -2;
            }
            else
            {
                width = elementProperties.width > 0 ? elementProperties.width : -2;
                height = elementProperties.height > 0 ? elementProperties.height : -2;
            }

            // A positive TextSize goes through the UI-thread setter; otherwise the environment's
            // preferred large size is assigned directly.
            if (elementProperties!= null && elementProperties.TextSize > 0)
            {
                SetTextSize(elementProperties.TextSize);
            }
            else
            {
                FontSize = WkEnvironment.Instance.PreferredTextSizeLarge;
            }

            if (elementProperties != null)
            {
                CornerRadius = elementProperties.CornerRadius;
                SizeFontToFit = elementProperties.SizeFontToFit;
            }


            // Without configured padding, the button gets Constants.Layout.PADDING at top and
            // bottom and none at the sides.
            if (elementProperties?.XFormsPadding != null)
            {
                Padding = new Thickness(elementProperties.XFormsPadding.Left, elementProperties.XFormsPadding.Top,
                    elementProperties.XFormsPadding.Right, elementProperties.XFormsPadding.Bottom);
            }
            else
            {
                Padding = new Thickness(0, Constants.Layout.PADDING, 0, Constants.Layout.PADDING);
            }

            if(elementProperties?.Margin != null)
            {
                Margin = new Thickness(elementProperties.Margin.Left, elementProperties.Margin.Top,
                    elementProperties.Margin.Right, elementProperties.Margin.Bottom);
            }

            if (elementProperties?.Color != null)
            {
                SetTextcolor(elementProperties.Color);
            }

            // AllCaps is read-only, so it is fixed here; with no properties it is false.
            AllCaps = elementProperties != null && elementProperties.AllCaps;
            // This runs before the defaults below, so a text colour key from the properties is
            // already in _textColorKey and wins over the default light or dark text key.
            this.SetTextColorKey(elementProperties?.TextColorKey);

            // _bGColorKey is still unset at this point in the constructor, so the secondary colour
            // key is always bound first.
            if (String.IsNullOrEmpty(_bGColorKey))
            {
                SetBgColorKey(XFormsWkResources.Instance.SecondaryColorKey);
            }

            // Emphasized buttons bind the active colour key and, unless a text key was supplied,
            // the light text key. Other buttons bind the secondary colour key and the dark text
            // key.
            if (elementProperties != null && elementProperties.emphasized)
            {
                SetBgColor(Constants.InterfaceColors.EmphasizedButtonBg);
                SetBgColorKey(XFormsWkResources.Instance.ActiveColorKey);
                if (String.IsNullOrEmpty(_textColorKey))
                {
                    this.SetTextColorKey(XFormsWkResources.Instance.TextLightColorKey);
                }       
            }
            else
            {
                SetBgColor(Constants.InterfaceColors.ButtonBg);
                SetBgColorKey(XFormsWkResources.Instance.SecondaryColorKey);
                if (String.IsNullOrEmpty(_textColorKey))
                {
                    this.SetTextColorKey(XFormsWkResources.Instance.TextDarkColorKey);
                }
            }

            // SetBgColor(IWkColor) ignores the colour when the properties also name a BgColorKey,
            // so a configured key beats a configured colour. The key call that follows overrides
            // the default key and is skipped when the key is empty.
            if (elementProperties?.BgColor != null)
            {
                SetBgColor(elementProperties.BgColor);
            }
            SetBgColorKey(elementProperties?.BgColorKey);

            // Turns on the Android default button shadow through the platform-specific API.
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Button.SetUseDefaultShadow(this.On<Xamarin.Forms.PlatformConfiguration.Android>(), true);
            // A null or empty FontFamily falls back to the shared custom font.
            FontFamily = string.IsNullOrEmpty(elementProperties?.FontFamily) ? XFormsWkResources.Instance.CustomFont : elementProperties.FontFamily;
        }

        public Command LongPressCommand { get; set; }

        public int width { get; }

        public int height { get; }

        public FktDrawNext DrawNext { get; set; }

        public int Id { get; set; }

        public string Name { get; }

        public bool IsMinimized
        {
            get { return false; }
        }

        public IWkGrafikElement NextFocusableElement { get; private set; }

        public object ReferencingObject { get; set; }
        public bool Activated { get; set; }

        public bool AllCaps { get; }

        public bool OnTextChangedAdded { get; private set; }
        public bool OnClickAdded { get; private set; }

        public WkElementProperties ElementProperties { get; }

        /// <summary>
        /// Holds at most one click handler: a new handler replaces the previous subscription, and
        /// null is ignored without touching the current one.
        /// </summary>
        public void AddClick(System.EventHandler click)
        {
            if (click == null) return;

            OnClickAdded = true;
            if (_onClick != null) Clicked -= _onClick;

            _onClick = click;
            Clicked += _onClick;
        }

        public void AddLongClick(System.EventHandler longClick)
        {
            if (longClick == null) return;

            _longClick = longClick;
            // The command and effect are created only once; later calls just swap _longClick,
            // which the command reads when it fires. After RemoveAllEvents clears the command, the
            // next call creates a new command and adds another effect.
            if (LongPressCommand == null)
            {
                LongPressCommand = new Command(() =>
                {
                    _longClick?.Invoke(this, EventArgs.Empty);
                });

                var longPressedEffect = new LongPressedEffect();
                LongPressedEffect.SetCommand(this, LongPressCommand);
                Effects.Add(longPressedEffect);
            }
        }

        public void AddOnTextChanged(System.EventHandler onTextChanged)
        {
            // Only the first handler is kept; further calls are ignored until RemoveAllEvents
            // resets OnTextChangedAdded.
            if (onTextChanged == null || OnTextChangedAdded) return;

            OnTextChangedAdded = true;
            if (_onTextChanged != null) PropertyChanged -= OnWkButtonPropertyChanged;

            _onTextChanged = onTextChanged;
            PropertyChanged += OnWkButtonPropertyChanged;
        }

        public void AddElementToView(IWkHasAddView sender)
        {
            sender.AddView(this, _layoutRules, _layoutRulesLandscape);
        }

        public void Visible(bool visible)
        {
            // Night mode is considered only when showing the button; hiding it returns right after
            // IsVisible is set.
            Utils.Thread.RunOnUiThread(() =>
            {
                IsVisible = visible;

                if (!visible)
                {
                    return;
                }

                if (WkDisplayMode.NightMode(this))
                {
                    this.SetNightMode(true);
                }
            });
        }

        public void Minimized(bool minimized)
        {
            // Always throws, so callers must not minimise a button.
            throw new WkNotImplementedException(CWKLNG.NOWKT("WkButton - Minimized not tested"));
        }

        public void SetNextFocus(IWkGrafikElement element)
        {
            NextFocusableElement = element;
        }

        public void DoFocus(int iInputMethod)
        {
            // Focus is requested on the UI thread whatever iInputMethod is.
            Utils.Thread.RunOnUiThread(() =>
            {
                Focus();
            });
        }

        public void ClearFocus()
        {
            Utils.Thread.RunOnUiThread(() =>
            {
                Unfocus();
            });
        }

        public void SetOnFocus(System.EventHandler evh, System.EventHandler unfocusEvh)
        {
            // Unsubscribing first stops repeated calls from stacking the forwarding handlers; in
            // C#, removing a handler that was never added has no effect. Both stored handlers are
            // replaced, even with null.
            Focused -= OnWkButtonFocused;
            _onFocusEvh = evh;
            Focused += OnWkButtonFocused;

            Unfocused -= OnWkButtonUnfocused;
            _onUnfocusEvh = unfocusEvh;
            Unfocused += OnWkButtonUnfocused;
        }

        public object GetParent()
        {
            return Parent;
        }

        /// <summary>
        /// Raises the button only when the handler returns a RelativeLayout for the MAINLAYOUT
        /// name; with no handler, or any other element type, nothing happens.
        /// </summary>
        public void BringtoFront()
        {
            (_wkElementHandler?.Get(CWKLNG.NOWKT("MAINLAYOUT")) as RelativeLayout)?.RaiseChild(this);
        }

        public void SetNightMode(bool night)
        {
        }

        public void SetEnabled(bool enabled)
        {
            Utils.Thread.RunOnUiThread(() =>
            {
                IsEnabled = enabled;
            });
        }


        public void RemoveAllEvents()
        {
            if (_onClick != null)
            {
                Clicked -= _onClick;
                _onClick = null;
                OnClickAdded = false;
            }

            // The long-press effect stays in Effects with its command, but clearing _longClick
            // makes that command do nothing when it fires.
            if (_longClick != null)
            {
                _longClick = null;
                LongPressCommand = null;
            }

            if (_onFocusEvh != null || _onUnfocusEvh != null)
            {
                _onFocusEvh = null;
                _onUnfocusEvh = null;

                Focused -= OnWkButtonFocused;
                Unfocused -= OnWkButtonUnfocused;
            }

            if (_onTextChanged != null)
            {
                _onTextChanged = null;
                OnTextChangedAdded = false;
                PropertyChanged -= OnWkButtonPropertyChanged;
            }
        }

        /// <summary>
        /// Detaches all handlers first, then removes every effect, including any long-press effect.
        /// </summary>
        public void Dispose()
        {
            this.RemoveAllEvents();
            Effects.Clear();
        }

        public void SetBgColor(IWkColor bgColor)
        {
            // This overload checks the properties' BgColorKey, while the Color overload checks
            // _bGColorKey. A null colour is ignored.
            if (!String.IsNullOrEmpty(ElementProperties?.BgColorKey)) return; // use key instead of color

            if (bgColor == null) return;

            Utils.Thread.RunOnUiThread(() =>
            {
                BackgroundColor = CF.Utils.ColorConverterExtension.ToXFColor(bgColor);
            });
        }

        public void Append(string text)
        {
        }

        public void SetTextcolor(IWkColor color)
        {
            // A set text colour key takes precedence, so later direct colours are dropped; null is
            // also ignored.
            if (!String.IsNullOrEmpty(_textColorKey)) return;

            if (color == null) return;

            Utils.Thread.RunOnUiThread(() =>
            {
                TextColor = CF.Utils.ColorConverterExtension.ToXFColor(color);
            });
        }

        public void SetTextSize(int textsize)
        {
            Utils.Thread.RunOnUiThread(() =>
            {
                FontSize = textsize;
            });
        }

        public void SetBgColor(Xamarin.Forms.Color bgColor)
        {
            if (!String.IsNullOrEmpty(_bGColorKey)) return; // use key instead of color

            Utils.Thread.RunOnUiThread(() =>
            {
                BackgroundColor = bgColor;
            });
        }

        /// <summary>
        /// Turns the generic PropertyChanged event into the text-change handler, filtering on the
        /// Text property name and passing empty event args.
        /// </summary>
        private void OnWkButtonPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Text") _onTextChanged?.Invoke(sender, EventArgs.Empty);
        }

        private void OnWkButtonUnfocused(object sender, FocusEventArgs e)
        {
            _onUnfocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        private void OnWkButtonFocused(object sender, FocusEventArgs e)
        {
            _onFocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        public void SetTextColorKey(string key)
        {
            if (string.IsNullOrEmpty(key)) return;

            _textColorKey = key;
            // A dynamic resource follows whatever value is stored under the key, so reloading the
            // theme resources updates the colour without calling this again.
            SetDynamicResource(Button.TextColorProperty, key);
        }

        public void SetBgColorKey(string key)
        {
            if (string.IsNullOrEmpty(key)) return;

            _bGColorKey = key;
            SetDynamicResource(Button.BackgroundColorProperty, key);
        }

        /// <summary>
        /// Explicit interface implementation that maps IWkHasText.Text onto the Button's Text;
        /// setting it raises the Text property change watched above.
        /// </summary>
        string IWkHasText.Text
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}
