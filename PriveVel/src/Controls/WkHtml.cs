/*
 * Shows HTML text in a Label that fits the same element system as the other controls. The
 * constructor fixes the requested width and height from the element properties, applies colours
 * and padding, and AddElementToView hands the label with its portrait and landscape rules to a
 * container. Clicks and long presses run through commands bound to ClickEffect and
 * LongPressedEffect; each command is built when none exists, and later Add calls only swap the
 * handler it invokes. RemoveAllEvents clears handlers and commands, so the next Add call builds a
 * fresh command. Visibility, enabling, focus and measure changes are posted through the UI-thread
 * helper.
 */
using System;
using System.Linq;
using PriveVel.Effects;
using PriveVel.Utils;
using Xamarin.Forms;
using Thread = PriveVel.Utils.Thread;
using Interfaces;

namespace PriveVel.Controls
{
    /// <summary>
    /// Label that shows HTML text, with layout rules, a fixed requested size and optional click and
    /// long-press effects.
    /// </summary>
    public class WkHtml : Label, IWkGrafikElement, IWkHasElementSize, IWkHasHtml, IWkEventClick
    {
        /// <summary>
        /// Marshals the measure invalidation to the UI thread, so it can be called from any thread
        /// after size-relevant changes.
        /// </summary>
        public void InvalidateThis()
        {
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                InvalidateMeasure();
            });
        }

        private readonly WkGrafikHandler _wkElementHandler;
        private readonly LayoutRuleList layoutRules;
        private readonly LayoutRuleList layoutRulesLandscape;
        private EventHandler _longClick;
        private EventHandler _onClick;
        private EventHandler m_OnFocusEvh;
        private EventHandler m_OnUnfocusEvh;
        private WkElementProperties m_WkElementProperties;

        /// <summary>
        /// The size argument is the element's full property set; when it is null both dimensions
        /// become -2.
        /// </summary>
        public WkHtml(WkGrafikHandler elementHandler, string name, int id,
            LayoutRuleList layoutRules,  LayoutRuleList layoutRulesLandscape,
            WkElementProperties size)
        {
            Name = name;
            Id = id;
            this.layoutRules = layoutRules;
            this.layoutRulesLandscape = layoutRulesLandscape;
            _wkElementHandler = elementHandler;
            m_WkElementProperties = size;
            if (size == null) { width = -2; height = -2; }
            else
            {
                // Unlike WkEditText, any size of zero or below maps to -2 here, not just zero.
                if (size.width > 0) width = size.width; else width = -2;
                if (size.height > 0) height = size.height; else height = -2;
            }

            // Text and background colours are set only when given, so the Label defaults stay
            // otherwise; padding is always the layout default.
            if (size != null && size.Color != null) base.TextColor = size.Color.ToXFColor();
            if (size != null && size.BgColor != null) base.BackgroundColor = size.BgColor.ToXFColor();
            Padding = WkLayout.PADDING;
        }
        public Command LongPressCommand { get; set; }
        public Command ClickCommand { get; set; }
        public int width { get; }
        public int height { get; }
        public FktDrawNext DrawNext { get; set; }
        public string Name { get; }
        public IWkGrafikElement NextFocusableElement { get; private set; }
        public int Id { get; set; }
        public bool IsMinimized => false;
        public object ReferencingObject { get; set; }
        public bool Activated { get; set; }

        public void AddClick(EventHandler click)
        {
            if (click == null) return; else _onClick = click;
            // The click effect and its command are created once; later calls only replace the
            // handler.
            if (ClickCommand == null)
            {
                ClickCommand = new Command(
                    () =>
                    {
                        _onClick?.Invoke(this, EventArgs.Empty);
                    });
                var clickEffect = new ClickEffect();
                ClickEffect.SetCommand(this, ClickCommand);
                // Any ClickEffect already present is removed first, so rebuilding the command
                // after RemoveAllEvents leaves exactly one click effect bound to the new command.
                var oldClickEffect = Effects.FirstOrDefault(e => e is ClickEffect);
                if (oldClickEffect != null) Effects.Remove(oldClickEffect);
                Effects.Add(clickEffect);
            }
        }

        public void AddLongClick(EventHandler longClick)
        {
            if (longClick == null) return;
            _longClick = longClick;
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


        /// <summary>
        /// Both rule lists are passed to the container, which receives the label together with its
        /// portrait and landscape rules.
        /// </summary>
        public void AddElementToView(IWkHasAddView sender)
        {
            sender.AddView(this, layoutRules, layoutRulesLandscape);
        }

        public void Visible(bool visible)
        {
            // SetEnabled posts its own UI-thread call from inside this one, and the night-mode
            // check runs only when the label is being shown.
            Thread.RunOnUiThread(() =>
            {
                IsVisible = visible;
                // Hiding also disables the label, so a hidden label cannot receive clicks.
                SetEnabled(visible);
                if (!visible) return;
                if (WkDisplayMode.NightMode(this)) SetNightMode(true);
            });
        }

        /// <summary>
        /// Has no effect; IsMinimized always reports false for this label.
        /// </summary>
        public void Minimized(bool minimized)
        {
        }

        public void SetNextFocus(IWkGrafikElement element)
        {
            NextFocusableElement = element;
        }

        /// <summary>
        /// Unlike WkEditText, the input method is ignored and focus is always requested.
        /// </summary>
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
        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            // Only stores the handlers; no focus event is subscribed here, so they are never
            // invoked by this class.
            m_OnFocusEvh = evh;
            m_OnUnfocusEvh = unfocusEvh;
        }
        public object GetParent()
        {
            return Parent;
        }

        /// <summary>
        /// Looks up the main layout through the handler; if it is missing or not a RelativeLayout,
        /// nothing is raised.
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
            Thread.RunOnUiThread(() =>
            {
                IsEnabled = enabled;
            });
        }

        /// <summary>
        /// Each handler group is cleared only when set, and setting the commands to null makes the
        /// next AddClick or AddLongClick create new ones.
        /// </summary>
        public void RemoveAllEvents()
        {
            if (_onClick != null)
            {
                _onClick = null;
                // Clearing the commands leaves the effects in Effects; Dispose here does not clear
                // them.
                ClickCommand = null;
            }
            if (_longClick != null)
            {
                _longClick = null;
                LongPressCommand = null;
            }
            if (m_OnFocusEvh != null || m_OnUnfocusEvh != null)
            {
                m_OnFocusEvh = null;
                m_OnUnfocusEvh = null; 
            }

        }
        public void Dispose()
        {
            RemoveAllEvents();
        }
        public void SetHtml(string html)
        {
            // The string is stored as Text unchanged, with no parsing here.
            this.Text = html;
        }

        /// <summary>
        /// Writes the new value back to PaddingProperty; the value read first is replaced, and a
        /// non-Thickness value throws at the cast.
        /// </summary>
        static void OnPaddingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var padding = bindable.GetValue(PaddingProperty);
            padding = (Thickness)newValue;
            bindable.SetValue(PaddingProperty, padding);
        }
    }
}
