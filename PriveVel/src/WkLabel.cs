/*
 * Wraps a Xamarin.Forms Label as a framework text element. The constructor applies the element
 * properties in a fixed order: size, font, colors, padding, and then theme keys bound as dynamic
 * resources, which override the direct colors set earlier. Click, long-press and text-change
 * handlers are attached through gesture recognizers, an effect and an OnPropertyChanged override.
 * Minimizing is expressed as a font size of 0 plus hiding the label.
 */
using System;
using Interfaces;
using JalreRio;
using PriveVel.Effects;
using PriveVel.Utils;
using Interfaces;
using JalreRio;
using PriveVel.Effects;
using PriveVel.Utils;
using Xamarin.Forms;
using PriveVel.Utils;
using Device = Xamarin.Forms.Device;
using Label = Xamarin.Forms.Label;
using Point = Xamarin.Forms.Point;
using Rectangle = Xamarin.Forms.Rectangle;
using Size = Xamarin.Forms.Size;
using Xamarin.Essentials;

using PriveVel.Effects;

namespace PriveVel
{
    public class WkLabel : Label, IWkGrafikElement,IWkHasElementSize, IWkHasFontStyle, IWkHasText, IWkHasBgColor, IWkEventClick, IWkEventTextChanged
    {
        /// <summary>
        /// Queues only a measure invalidation through Thread.RunOnUiThread, so the label's size is
        /// recomputed.
        /// </summary>
        public void InvalidateThis()
        {
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                InvalidateMeasure();
            });
        }

        private readonly LayoutRuleList layoutRules;
        private readonly LayoutRuleList layoutRulesLandscape;
        private readonly WkElementProperties m_WkElementProperties;
        private          EventHandler _longClick;
        private readonly WkGrafikHandler _wkElementHandler;
        private          EventHandler m_OnFocusEvh;
        private          EventHandler m_OnUnfocusEvh;
        /// <summary>
        /// Single text-change listener, set by AddOnTextChanged and invoked from OnPropertyChanged.
        /// </summary>
        private          EventHandler onTextChanged;
        public WkLabel(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules,
                       LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            Name = name;
            Id = id;
            this.layoutRules = layoutRules;
            this.layoutRulesLandscape = layoutRulesLandscape;
            _wkElementHandler = elementHandler;

            m_WkElementProperties = size;

            // With no properties, or a non-positive width or height, that dimension is stored as
            // -2.
            if (size == null)
            {
                width = -2;
                height = -2;
                SetTextSize(WkLayout.TEXT_SIZE);
            }
            else
            {
                if (size.width > 0)
                    width = size.width;
                else
                    width = -2;

                if (size.height > 0)
                    height = size.height;
                else
                    height = -2;

                // The final size is decided below: a positive TextSize is kept, and anything else
                // falls back to WkLayout.TEXT_SIZE. For example, TextSize -3 ends as TEXT_SIZE.
                if (size.TextSize != 0) // Falls der Default eingetragen ist, keine Änderung vornehmen
                {
                    FontSize = size.TextSize;
                }
                
                // May assign null. The custom-font fallback below fills it in when the properties
                // name no family.
                FontFamily = size.FontFamily;

                
                if (size.EditTextLines > 0)
                {
                    MaxLines = size.EditTextLines;
                }
            }
            
            if (size != null && size.TextSize > 0)
            {
                SetTextSize(size.TextSize);
            }
            else
            {
                SetTextSize(WkLayout.TEXT_SIZE);
            }

            // An IWkColor from the properties is used only when no TextColorKey exists. Otherwise
            // black is requested, which SetTextcolor(Color) ignores when a key is set.
            if (size != null && size.Color != null && string.IsNullOrEmpty(size.TextColorKey))
            {
                SetTextcolor(size.Color);
            }
            else
            {
                SetTextcolor(Color.Black);
            }

            if (size != null && size.BgColor != null)
            {
                SetBackgroundcolor(size.BgColor);
                
            }
            else
            {
                BackgroundColor = Color.Transparent;
            }

            // Zero counts as explicit padding: Padding 4 gives 4 on every side, and Padding 0
            // gives none. Only negative values use Constants.Layout.PADDING.
            if (size != null && size.Padding >= 0)
            {
                Padding = new Thickness(size.Padding, size.Padding, size.Padding, size.Padding);
            }
            else
            {
                Padding = new Thickness(Constants.Layout.PADDING);
            }
            if (size?.FontFamily == null)
            {
                if (!string.IsNullOrEmpty(XFormsWkResources.Instance.CustomFont))
                {
                    FontFamily = XFormsWkResources.Instance.CustomFont;
                }
            }
            // The style is applied with the properties' family, or with the family already on the
            // label when none was given.
            if (!string.IsNullOrEmpty(size?.FontStyle))
            {
                SetTextStyle(size.FontFamily == null ? FontFamily : size.FontFamily, size.FontStyle);
            }

            // The text color always ends bound to a key: the properties' key or the dark text key.
            if (string.IsNullOrEmpty(m_WkElementProperties?.TextColorKey))
            {
                SetTextColorKey(XFormsWkResources.Instance.TextDarkColorKey);
            }
            else
            {
                SetTextColorKey(m_WkElementProperties?.TextColorKey);
            }
            
            if (!string.IsNullOrEmpty(m_WkElementProperties?.BgColorKey))
            {               
                SetBgColorKey(m_WkElementProperties?.BgColorKey);
            }

            if (m_WkElementProperties?.Margin != null)
                Margin = new Thickness(m_WkElementProperties.Margin.Left, 
                                        m_WkElementProperties.Margin.Top, 
                                        m_WkElementProperties.Margin.Right, 
                                        m_WkElementProperties.Margin.Bottom);
        }

        public Command LongPressCommand { get; set; }
        #region IWkElement

        public FktDrawNext DrawNext { get; set; }

        public string Name { get; internal set; }

        public IWkGrafikElement NextFocusableElement { get; private set; }

        public object ReferencingObject { get; set; }

        public bool Activated { get; set; }

        public int width { get; }

        public int height { get; }

        #endregion

        /// <summary>
        /// Becomes true after the first accepted text-change handler; later handlers are refused.
        /// </summary>
        public bool OnTextChangedAdded { get; private set; }

        public int Id { get; set; }


        public bool IsMinimized
        {
            // A minimized label is represented by FontSize 0, as set by Minimized(true).
            get { return FontSize == 0; }
        }
        
        /// <summary>
        /// Accepts any FontAttributes name case-insensitively, including comma-separated
        /// combinations such as "Bold, Italic". "BoldItalic" is special-cased because it is not an
        /// enum name. Unknown or null styles end as FontAttributes.None instead of throwing.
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
            catch (Exception _e)
            {
                FontAttributes = FontAttributes.None;
            }
        }

        /// <summary>
        /// Each call adds another tap recognizer, so handlers accumulate and all of them fire.
        /// RemoveAllEvents clears them.
        /// </summary>
        public void AddClick(EventHandler click)
        {
            if (click == null)
                return;
            
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) => click.Invoke(s, e);
            GestureRecognizers.Add(tapGestureRecognizer);
        }

        /// <summary>
        /// Only the latest long-click handler runs, because the command and effect are created
        /// once.
        /// </summary>
        public void AddLongClick(EventHandler longClick)
        {
            if (longClick == null)
                return;
            
            _longClick = longClick;

            if (LongPressCommand == null) {
                LongPressCommand = new Command (() => { _longClick?.Invoke (this, EventArgs.Empty); });
                var effect = new LongPressedEffect ();
                LongPressedEffect.SetCommand (this, LongPressCommand);
                Effects.Add (effect);
            }
        }

        /// <summary>
        /// Only the first non-null handler is kept; later calls return without replacing it.
        /// </summary>
        public void AddOnTextChanged(EventHandler onTextChanged)
        {
            if (onTextChanged == null || OnTextChangedAdded)
                return;
            OnTextChangedAdded = true;
            this.onTextChanged = onTextChanged;
        }

        public void AddElementToView(IWkHasAddView sender)
        {
            sender.AddView(this, layoutRules, layoutRulesLandscape);
        }

        public void BringtoFront()
        {
            (_wkElementHandler?.Get(CWKLNG.NOWKT ("MAINLAYOUT")) as RelativeLayout)?.RaiseChild (this);
        }

        public void ClearFocus()
        {
            Thread.RunOnUiThread(() => Unfocus());
        }

        /// <summary>
        /// Runs synchronously on the calling thread.
        /// </summary>
        public void Dispose()
        {
            RemoveAllEvents ();
            Effects.Clear ();
        }

        public void DoFocus(int iInputMethod)
        {
            Thread.RunOnUiThread(() => Focus());
        }

        public object GetParent()
        {
            return Parent;
        }
        
        /// <summary>
        /// Restoring size uses the configured TextSize, or the layout default when none is set.
        /// </summary>
        public void Minimized(bool minimized)
        {
            // 0 is the minimized size that IsMinimized checks for.
            int textSize = 0;

            if (!minimized)
            {
                textSize = m_WkElementProperties != null && m_WkElementProperties.TextSize > 0
                    ? m_WkElementProperties.TextSize
                    : WkLayout.TEXT_SIZE;
            }

            FontSize = textSize;

            Visible(!minimized);
        }

        /// <summary>
        /// Removes every gesture recognizer, including the taps added by AddClick. The long-press
        /// effect stays until Dispose clears Effects.
        /// </summary>
        public void RemoveAllEvents ()
        {
            GestureRecognizers.Clear ();
            if (_longClick != null) {
                _longClick   = null;
                LongPressCommand = null;
            }
        }

        public void SetEnabled(bool enabled)
        {
            IsEnabled = enabled;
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
            m_OnFocusEvh = evh;
            m_OnUnfocusEvh = unfocusEvh;
        }

        /// <summary>
        /// The visibility change is queued through Thread.RunOnUiThread. Night styling is requested
        /// only when the label becomes visible.
        /// </summary>
        public void Visible(bool visible)
        {
            Thread.RunOnUiThread(() =>
            {
                IsVisible = visible;

                if (!visible) return;
                if (WkDisplayMode.NightMode(this))
                {
                    SetNightMode(true);
                }
            });
        }

        /// <summary>
        /// A null Text concatenates as empty, so Append on a blank label sets the text. The change
        /// also raises the text-change handler.
        /// </summary>
        public void Append(string text)
        {
            Text += text;
        }

        /// <summary>
        /// Skipped when the properties carry a background key, which owns the color through the
        /// dynamic resource.
        /// </summary>
        public void SetBgColor(IWkColor bgColor)
        {
            if (!string.IsNullOrEmpty(m_WkElementProperties?.BgColorKey))
                return;
            
            if (bgColor == null)
                return;
            
            BackgroundColor = bgColor.ToXFColor ();
        }

        /// <summary>
        /// Casts the new value to Thickness and writes it to the bindable's PaddingProperty.
        /// </summary>
        private static void OnPaddingPropertyChanged( BindableObject bindable, object oldValue, object newValue) 
        {
              Thickness padding = ( Thickness) bindable.GetValue(PaddingProperty);
            
            padding = ( Thickness)  newValue;
            bindable.SetValue(PaddingProperty, padding);
            
        }


        /// <summary>
        /// Queued through Thread.RunOnUiThread and, unlike the Color overload, applied even when a
        /// text color key exists.
        /// </summary>
        public void SetTextcolor(IWkColor color)
        {
            if (color == null)
                return;
            Thread.RunOnUiThread(() => {TextColor = color.ToXFColor ();});
        }

        /// <summary>
        /// Sets FontSize directly; a value of 0 makes IsMinimized report true.
        /// </summary>
        public void SetTextSize(int textsize)
        {
            FontSize = textsize;
        }

        /// <summary>
        /// Fires the text-change handler after the base notification whenever Text changes,
        /// including through Append and the IWkHasText interface.
        /// </summary>
        protected override void OnPropertyChanged ([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged (propertyName);

            if (propertyName == nameof (Text)) {
                onTextChanged?.Invoke (this, EventArgs.Empty);
            }

        }

        /// <summary>
        /// Ignored when a TextColorKey is configured, so the theme binding keeps control of the
        /// color.
        /// </summary>
        public void SetTextcolor(Color color)
        {
            if (!string.IsNullOrEmpty(m_WkElementProperties?.TextColorKey))
                return;

            TextColor = color;
        }

        /// <summary>
        /// Expects a non-null color; the constructor calls it only when BgColor is present.
        /// </summary>
        public void SetBackgroundcolor(IWkColor color)
        {
            if (!string.IsNullOrEmpty(m_WkElementProperties?.BgColorKey))
                return;
            
            BackgroundColor = color.ToXFColor ();
        }

        public void SetTextColorKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return;
            
            SetDynamicResource(Label.TextColorProperty, key );                                                                    
        }

        public void SetBgColorKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return;

            SetDynamicResource( VisualElement.BackgroundColorProperty, key );                                                                    
        }

        /// <summary>
        /// Keeps the current font family and changes only the attributes.
        /// </summary>
        void IWkHasFontStyle.SetFontStyle(string fontStyle)
        {
            SetTextStyle(FontFamily, fontStyle);
        }

        /// <summary>
        /// Maps the interface's Text onto Label.Text, so setting it also notifies the text-change
        /// handler.
        /// </summary>
        string IWkHasText.Text
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}
