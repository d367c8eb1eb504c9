/*
 * Wraps an upper-cased text label in a rounded, shadowless PancakeView that the shared element
 * interfaces can size, colour, show and hide. The constructor reads WkElementProperties for size,
 * colours, corner radius, margin and padding. The inner Label exists only after Create, so text,
 * text size and the text colour key take full effect only once Create has run. Colour and
 * visibility changes are queued to the UI thread through Thread.RunOnUiThread, and a stored colour
 * resource key takes precedence over direct colour calls.
 */
using System;
using Interfaces;
using JalreRio;
using PriveVel.Utils;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Font = Xamarin.Forms.Font;

namespace PriveVel.Controls
{
    /// <inheritdoc cref="IWkGrafikElement" />
    /// <inheritdoc cref="IWkCreatable" />
    public class WkCategory : PancakeView, IWkGrafikElement, IWkHasElementSize, IWkHasText, IWkHasBgColor, IWkCreatable
    {
        /// <summary>
        /// Both measure and layout are invalidated on the UI thread, so a changed label size is
        /// measured again and the content is arranged again.
        /// </summary>
        public void InvalidateThis()
        {
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                InvalidateMeasure();
                InvalidateLayout();
            });
        }

        private readonly WkGrafikHandler _grafikHandler;
        private readonly LayoutRuleList _layoutRules;
        private readonly LayoutRuleList _layoutRulesLandscape;
        /// <summary>
        /// Kept after construction because Create and Minimized read TextSize and TextColorKey from
        /// it.
        /// </summary>
        private readonly WkElementProperties _elementProperties;
        /// <summary>
        /// Once a non-empty key is stored here, SetBgColor ignores direct background colours so the
        /// dynamic resource keeps control; _textColorKey does the same for SetTextcolor.
        /// </summary>
        private string _bgColorKey;
        private string _textColorKey;
        private Label _label;
        private string _text;

        public WkCategory(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules,
            LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            Name = name;
            Id = id;
            _layoutRules = layoutRules;
            _layoutRulesLandscape = layoutRulesLandscape;
            _grafikHandler = elementHandler;
            _elementProperties = size;
            // Missing properties, or a width or height of zero or less, fall back to -2; for
            // example width 120 and height 0 give width 120 and height -2.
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

                if (size.BgColor != null)
                {
                    SetBgColor(size.BgColor);
                }

                if (size.Color != null)
                {
                    SetTextcolor(size.Color);
                }
            }

            // Keys are applied after the direct colours; the text colour key is only stored here,
            // because the label it binds to is built later in Create.
            SetBgColorKey(_elementProperties?.BgColorKey);
            SetTextColorKey(_elementProperties?.TextColorKey);

            HasShadow = false;
            // With no properties the corner radius is 0.
            CornerRadius = _elementProperties?.CornerRadius ?? 0;
            if (_elementProperties?.Margin != null)
            {
                Margin = new Thickness(
                    _elementProperties.Margin.Left,
                    _elementProperties.Margin.Top,
                    _elementProperties.Margin.Right,
                    _elementProperties.Margin.Bottom);
            }

            if (_elementProperties?.XFormsPadding != null)
                Padding = new Thickness(
                    _elementProperties.XFormsPadding.Left,
                    _elementProperties.XFormsPadding.Top,
                    _elementProperties.XFormsPadding.Right,
                    _elementProperties.XFormsPadding.Bottom);
        }

        public string Text
        {
            get => _text;
            set
            {
                // Stored in upper case, so "Menu" reads back as "MENU"; an existing label is
                // updated at once, otherwise Create picks up the stored text.
                _text = value.ToUpper();
                if (_label != null)
                {
                    _label.Text = _text;
                }
            }
        }

        /// <summary>
        /// True only after Minimized(true) set the font size to 0; without a label it is false,
        /// because a null size does not equal 0.
        /// </summary>
        public bool IsMinimized => _label?.FontSize == 0;

        public FktDrawNext DrawNext { get; set; }
        public string Name { get; internal set; }
        public IWkGrafikElement NextFocusableElement { get; private set; }

        public object ReferencingObject { get; set; }

        public bool Activated { get; set; }

        public int width { get; }

        public int height { get; }

        public int Id { get; set; }

        /// <summary>
        /// Must run before any text is shown: it builds the label from the current Text, binds the
        /// text colour key that the constructor could not bind, and applies TextSize only when it
        /// is positive.
        /// </summary>
        public void Create()
        {
            _label = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Text = Text,
                FontFamily = XFormsWkResources.Instance.CustomFont
            };

            SetTextColorKey(_elementProperties?.TextColorKey);
            if (_elementProperties?.TextSize > 0)
                _label.FontSize = _elementProperties.TextSize;

            Content = _label;
        }

        public void AddElementToView(IWkHasAddView sender)
        {
            sender.AddView(this, _layoutRules, _layoutRulesLandscape);
        }

        public void Append(string text)
        {
            // Text is already upper case and the setter upper-cases again, so appending "ab" to
            // "X" yields "XAB".
            Text += text;
        }

        /// <summary>
        /// Looks up the element the handler holds under the MAINLAYOUT name and raises this control
        /// above its siblings only if that element is a RelativeLayout; otherwise nothing happens.
        /// </summary>
        public void BringtoFront()
        {
            (_grafikHandler?.Get(CWKLNG.NOWKT("MAINLAYOUT")) as RelativeLayout)?.RaiseChild(this);
        }

        public void ClearFocus()
        {
            Thread.RunOnUiThread(Unfocus);
        }

        public void Dispose()
        {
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
        /// Without a label there is nothing to shrink, so the call does nothing. Minimizing sets
        /// the font size to 0, which IsMinimized detects, and hides the view; restoring uses the
        /// configured TextSize, for example 14, and shows it again.
        /// </summary>
        public void Minimized(bool minimized)
        {
            if (_label == null)
            {
                return;
            }

            var textSize = 0;
            if (!minimized)
            {
                textSize = _elementProperties.TextSize;
            }

            _label.FontSize = textSize;
            Visible(!minimized);
        }

        /// <inheritdoc />
        public void RemoveAllEvents()
        {
        }

        /// <summary>
        /// Ignored while a background colour key is stored or when the colour is null; otherwise
        /// the colour is converted and assigned on the UI thread.
        /// </summary>
        public void SetBgColor(IWkColor bgColor)
        {
            if (!string.IsNullOrEmpty(_bgColorKey))
                return;
            if (bgColor == null)
                return;
            Thread.RunOnUiThread(() => BackgroundColor = bgColor.ToXFColor());
        }

        /// <summary>
        /// An empty key is ignored; a non-empty one is remembered so that later SetBgColor calls
        /// cannot override the resource.
        /// </summary>
        public void SetBgColorKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return;
            _bgColorKey = key;
            SetDynamicResource(BackgroundColorProperty, key);
        }

        public void SetEnabled(bool enabled)
        {
            Thread.RunOnUiThread(() => IsEnabled = enabled);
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
        }

        /// <summary>
        /// Same precedence as SetBgColor. The label is checked only when the queued action runs, so
        /// nothing is applied if Create has not built it by then.
        /// </summary>
        public void SetTextcolor(IWkColor color)
        {
            if (!string.IsNullOrEmpty(_textColorKey))
                return;
            if (color == null)
                return;

            Thread.RunOnUiThread(() =>
            {
                if (_label != null)
                    _label.TextColor = color.ToXFColor();
            });
        }

        /// <summary>
        /// With no label yet the key is only remembered, and Create binds it later.
        /// </summary>
        public void SetTextColorKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return;
            _textColorKey = key;
            _label?.SetDynamicResource(Label.TextColorProperty, key);
        }

        /// <summary>
        /// Applied directly rather than on the UI thread, and only once the label exists.
        /// </summary>
        public void SetTextSize(int textsize)
        {
            if (_label is Label l)
            {
                l.FontSize = textsize;
            }
        }

        public void Visible(bool visible)
        {
            Thread.RunOnUiThread(() => IsVisible = visible);
        }
    }
}
