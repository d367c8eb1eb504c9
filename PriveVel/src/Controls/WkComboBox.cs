/*
 * Holds a list of choices parsed from comma-separated text, together with the selected position,
 * and forwards selections to whoever assigns SetSelectionAction. The constructor takes size,
 * background colour, background key and font from WkElementProperties. Long-press and focus
 * handlers are attached and a click handler is stored, and RemoveAllEvents and Dispose release
 * them. Visibility, enabled state, background colour and focus changes are queued through
 * Thread.RunOnUiThread, and a background colour key in the properties blocks direct background
 * colours, including those set by night mode.
 */
using System;
using Interfaces;
using JalreRio;
using PriveVel.Effects;
using PriveVel.Utils;
using Xamarin.Forms;
using Rectangle = Xamarin.Forms.Rectangle;
using VisualElement = Xamarin.Forms.VisualElement;

namespace PriveVel.Controls
{
    /// <inheritdoc cref="View" />
    /// <inheritdoc cref="IWkGrafikElement" />
    public class WkComboBox : View, IWkGrafikElement, IWkHasElementSize, IWkHasText, IWkHasBgColor, IWkEventClick, IWkSetSelection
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

        private readonly LayoutRuleList _layoutRules;
        private readonly LayoutRuleList _layoutRulesLandscape;
        private readonly WkGrafikHandler _wkElementHandler;
        private EventHandler _longClick;
        private EventHandler _onFocusEvh;
        private EventHandler _onUnfocusEvh;
        private string _fontFamily;

        public WkComboBox(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules,
            LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            Name = name;
            Id = id;
            _layoutRules = layoutRules;
            _layoutRulesLandscape = layoutRulesLandscape;
            _wkElementHandler = elementHandler;
            ElementProperties = size;
            // Missing properties, or a dimension of zero or less, become -2; for example width 200
            // and height -1 give width 200 and height -2.
            if (size == null)
            {
                width = -2;
                height = -2;
            }
            else
            {
                if (size.width > 0)
                {
                    width = size.width;
                }
                else
                {
                    width = -2;
                }

                if (size.height > 0)
                {
                    height = size.height;
                }
                else
                {
                    height = -2;
                }
            }

            // The initial background colour is assigned directly rather than queued, and the key
            // is bound after it.
            if (size != null)
                if (size.BgColor != null)
                    BackgroundColor = size.BgColor.ToXFColor();
            SetBgColorKey(ElementProperties?.BgColorKey);
            // An explicit FontFamily in the properties wins; otherwise a non-empty custom font
            // from the resources is used.
            if (size?.FontFamily == null)
            {
                if (!string.IsNullOrEmpty(XFormsWkResources.Instance.CustomFont))
                {
                    FontFamily = XFormsWkResources.Instance.CustomFont;
                }
            }

            if (size?.FontFamily != null)
            {
                FontFamily = size?.FontFamily;
            }
        }

        public int Id { get; set; }
        public object ReferencingObject { get; set; }
        public bool Activated { get; set; }

        public int width { get; }
        public int height { get; }


        public FktDrawNext DrawNext { get; set; }

        public IWkGrafikElement NextFocusableElement { get; private set; }

        public string Name { get; }

        /// <summary>
        /// Index into TextArray that the Text getter reads; SetSelection sets it, and it can also
        /// be set directly.
        /// </summary>
        public int SelectedItemPosition { get; set; }

        public Action<int> SetSelectionAction { get; set; }

        public string[] TextArray { get; private set; }

        public WkElementProperties ElementProperties { get; }

        public Command LongPressCommand { get; set; }

        public EventHandler OnClick { get; set; }

        public string Text
        {
            // For example "Red,Green,Blue" gives three entries, and position 1 reads back as
            // "Green". Only the whole string is trimmed, so " Red, Green " gives "Red" and "
            // Green".
            get => WkUtil.ToString(TextArray[SelectedItemPosition]);
            set
            {
                var txt = value;
                // Null or empty input is ignored, and the previous list is kept.
                if (string.IsNullOrEmpty(txt))
                    return;
                TextArray = txt.Trim().Split(',');
            }
        }

        public string FontFamily
        {
            get => _fontFamily;
            set => _fontFamily = value;
        }

        /// <inheritdoc />
        public bool IsMinimized => throw new WkNotImplementedException(CWKLNG.NOWKT("WkComboBox - Minimized not tested"));

        /// <summary>
        /// Null is ignored so the existing handler stays; the handler is only stored in OnClick.
        /// </summary>
        public void AddClick(EventHandler click)
        {
            if (click == null)
                return;
            OnClick = click;
        }

        /// <summary>
        /// The command and the effect are created once; later calls only replace _longClick, which
        /// the command reads when it runs.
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

        public void ClearFocus()
        {
            Thread.RunOnUiThread(Unfocus);
        }

        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            // Removing the wrappers before adding them keeps each focus event subscribed once,
            // however often this is called.
            Focused -= OnWkComboBoxFocused;
            _onFocusEvh = evh;
            Focused += OnWkComboBoxFocused;
            Unfocused -= OnWkComboBoxUnfocused;
            _onUnfocusEvh = unfocusEvh;
            Unfocused += OnWkComboBoxUnfocused;
        }

        public object GetParent()
        {
            return Parent;
        }

        public void SetNightMode(bool night)
        {
            // Does nothing when a background key exists. Night gives black; otherwise the
            // configured BgColor is used, or Color.Default when there is none.
            if (!string.IsNullOrEmpty(ElementProperties?.BgColorKey))
                return;
            Thread.RunOnUiThread(() =>
            {
                BackgroundColor = night ? Color.Black : (ElementProperties?.BgColor?.ToXFColor() ?? Color.Default);
            });
        }

        public void SetEnabled(bool enabled)
        {
            Thread.RunOnUiThread(() => IsEnabled = enabled);
        }

        public void Visible(bool visible)
        {
            // Hiding an already hidden combo box returns early.
            if (!IsVisible && !visible)
                return;
            Thread.RunOnUiThread(() =>
            {
                // Showing applies night mode again when WkDisplayMode.NightMode reports it for
                // this control, and the enabled state follows visibility, so a hidden box is also
                // disabled.
                IsVisible = visible;

                if (visible && WkDisplayMode.NightMode(this))
                    SetNightMode(true);
                IsEnabled = visible;
            });
        }

        public void Minimized(bool minimized)
        {
            throw new WkNotImplementedException(CWKLNG.NOWKT("WkComboBox - Minimized not tested"));
        }

        /// <summary>
        /// Raises this control within the element held under the MAINLAYOUT name, but only when
        /// that element is a RelativeLayout.
        /// </summary>
        public void BringtoFront()
        {
            (_wkElementHandler?.Get(CWKLNG.NOWKT("MAINLAYOUT")) as RelativeLayout)?.RaiseChild(this);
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

        public void AddElementToView(IWkHasAddView sender)
        {
            sender.AddView(this, _layoutRules, _layoutRulesLandscape);
        }

        public void RemoveAllEvents()
        {
            // Releases the click handler, the long-press command and the focus wrappers; the
            // long-press effect itself is removed only by Dispose.
            if (OnClick != null)
                OnClick = null;

            if (_longClick != null)
            {
                _longClick = null;
                LongPressCommand = null;
            }

            if (_onFocusEvh != null || _onUnfocusEvh != null)
            {
                _onFocusEvh = null;
                _onUnfocusEvh = null;
                Focused -= OnWkComboBoxFocused;
                Unfocused -= OnWkComboBoxUnfocused;
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            RemoveAllEvents();
            Effects.Clear();
        }

        public void SetTextSize(int textsize)
        {
        }

        public void Append(string text)
        {
        }

        public void SetTextcolor(IWkColor c)
        {
        }

        public void SetBgColor(IWkColor c)
        {
            // Skipped when ElementProperties names a background key or the colour is null.
            if (!string.IsNullOrEmpty(ElementProperties?.BgColorKey))
                return;

            if (c == null)
                return;
            Thread.RunOnUiThread(() => BackgroundColor = c.ToXFColor());
        }

        public void SetSelection(int idx)
        {
            // The position is stored first, so Text already reflects the new selection when
            // SetSelectionAction is invoked.
            SelectedItemPosition = idx;
            SetSelectionAction?.Invoke(idx);
        }

        private void OnWkComboBoxUnfocused(object sender, FocusEventArgs e)
        {
            _onUnfocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        private void OnWkComboBoxFocused(object sender, FocusEventArgs e)
        {
            _onFocusEvh?.Invoke(sender, EventArgs.Empty);
        }
        public void SetTextColorKey(string key)
        {
        }

        public void SetBgColorKey(string key)
        {
            // An empty key is ignored. The key is not stored; SetBgColor and SetNightMode check
            // ElementProperties instead.
            if (string.IsNullOrEmpty(key))
                return;

            SetDynamicResource(VisualElement.BackgroundColorProperty, key);
        }
    }
}
