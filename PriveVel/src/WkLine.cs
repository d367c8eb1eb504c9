/*
 * Draws a line or separator as a BoxView that fits into the app's element interfaces. The
 * constructor turns the optional element properties into width and height values, and sets a
 * background that is either a fixed color or a dynamic resource key. The object passed to
 * AddElementToView places the view using the stored portrait and landscape rule lists. Click and
 * long-press handlers are kept in fields and reached through Commands attached by effects, and
 * focus changes are forwarded to handlers set by SetOnFocus. Calls that change the view are
 * marshalled with Thread.RunOnUiThread, and RemoveAllEvents and Dispose undo the wiring.
 */
using System;
using System.Linq;
using Interfaces;
using JalreRio;
using PriveVel.Effects;
using PriveVel.Utils;
using Xamarin.Forms;

namespace PriveVel
{
    public class WkLine : BoxView, IWkGrafikElement, IWkHasElementSize, IWkEventClick
    {
        public void InvalidateThis()
        {
            // Posted to the UI thread so callers on any thread can ask for a remeasure.
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                InvalidateMeasure();
            });
        }

        /// <summary>
        /// Portrait and landscape layout rules, kept only to hand to AddView.
        /// </summary>
        private readonly LayoutRuleList _layoutRules;
        private readonly LayoutRuleList _layoutRulesLandscape;
        private readonly WkGrafikHandler _wkElementHandler;
        private bool _isAlreadyDecorated = false;

        private WkElementProperties _wkElementProperties;

        /// <summary>
        /// The commands and focus callbacks read these fields when they fire, so replacing a field
        /// changes what the next event calls.
        /// </summary>
        private EventHandler _longClick = null;
        private EventHandler _onClick = null;
        private EventHandler _onFocusEvh = null;
        private EventHandler _onUnfocusEvh = null;

        public WkLine(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules,
                      LayoutRuleList layoutRulesLandscape, WkElementProperties elementProperties)
        {
            Name = name;
            Id = id;
            _layoutRules = layoutRules;
            _layoutRulesLandscape = layoutRulesLandscape;
            _wkElementHandler = elementHandler;
            this._wkElementProperties = elementProperties;
            // Without properties both sizes are -2. With properties, a non-positive width becomes
            // -1 and a non-positive height becomes 1, so width 0 and height 0 give width -1 and
            // height 1.
            if (elementProperties == null)
            {
                width = -2;
                height = -2;
            }
            else
            {
                if (elementProperties.width > 0)
                {
                    this.width = elementProperties.width;
                }
                else
                {
                    this.width = -1;
                }
                if (elementProperties.height > 0)
                {
                    this.height = elementProperties.height;
                }
                else
                {
                    this.height = 1;
                }
            }

            if (elementProperties?.BgColor != null)
            {
                this.BackgroundColor = elementProperties.BgColor.ToXFColor();
            }
            else
            {
                this.BackgroundColor = Color.Transparent;
            }

            // Applied after the fixed color, so when both BgColor and BgColorKey are set the key's
            // dynamic resource takes over BackgroundColor.
            if(elementProperties?.BgColorKey != null)
            {
                this.SetDynamicResource(VisualElement.BackgroundColorProperty, elementProperties.BgColorKey);
            }
        }

        public bool Activated { get; set; }
        public bool IsMinimized => false;

        public IWkGrafikElement NextFocusableElement { get; private set; }

        public int width { get; }

        public int height { get; }

        public FktDrawNext DrawNext { get; set; }

        public string Name { get; }

        public object ReferencingObject { get; set; }

        public int Id { get; set; }

        public Command LongPressCommand { get; set; }
        
        public Command ClickCommand { get; private set; }

        public void AddClick(EventHandler click)
        {
            if (click == null) return;
            // The handler is stored on every call, but the command is built only once. Because the
            // command reads _onClick when it runs, a later call just swaps the handler.
            this._onClick = click;
            if (ClickCommand == null)
            {
                ClickCommand = new Command(() => { _onClick?.Invoke(this, System.EventArgs.Empty); });
                var clickEffect = new ClickEffect();
                ClickEffect.SetCommand(this, ClickCommand);
                // After RemoveAllEvents has nulled ClickCommand, a later AddClick reaches this
                // block again; removing the existing ClickEffect first keeps a single click effect
                // on the view.
                var oldClickEffect = Effects.FirstOrDefault(e => e is ClickEffect);
                if (oldClickEffect != null) Effects.Remove(oldClickEffect);
                Effects.Add(clickEffect);
            }

        }

        public void AddLongClick(EventHandler longClick)
        {
            if (longClick == null) return;
            // Stored on every call like _onClick; the command and effect are created only while
            // LongPressCommand is null.
            this._longClick = longClick;
            if (LongPressCommand == null)
            {
                LongPressCommand = new Command(() => { _longClick?.Invoke(this, System.EventArgs.Empty); });
                var longpressEffect = new LongPressedEffect();
                LongPressedEffect.SetCommand(this, LongPressCommand);
                Effects.Add(longpressEffect);
            }
        }

        public void ClearFocus()
        {
            Thread.RunOnUiThread(Unfocus);
        }


        public void AddElementToView(IWkHasAddView sender)
        {
            sender.AddView(this, _layoutRules, _layoutRulesLandscape);
        }

        public void RemoveAllEvents()
        {
            // Each command is nulled only when its handler was set; the effects stay in Effects
            // until Dispose clears them.
            if(_onClick != null)
            {
                _onClick = null;
                this.ClickCommand = null;
            }
            if (_longClick != null)
            {
                _longClick = null;
                this.LongPressCommand = null;
            }

            if(_onFocusEvh != null || _onUnfocusEvh != null)
            {
                _onFocusEvh = null;
                _onUnfocusEvh = null;
                // Detaching both focus callbacks stops focus changes from reaching the cleared
                // handlers.
                Focused -= OnWkLineFocused;
                Unfocused -= OnWkLineUnfocused;
            }
        }

        public void Dispose()
        {
            // Events are dropped before the effects and gesture recognizers are cleared.
            RemoveAllEvents();
            Effects.Clear();
            GestureRecognizers.Clear();
        }

        private void OnWkLineUnfocused(object sender, FocusEventArgs e)
        {
            // FocusEventArgs is replaced by EventArgs.Empty, while the original sender is passed
            // on.
            _onUnfocusEvh?.Invoke(sender, System.EventArgs.Empty);
        }

        private void OnWkLineFocused(object sender, FocusEventArgs e)
        {
            _onFocusEvh?.Invoke(sender, System.EventArgs.Empty);
        }

        public object GetParent()
        {
            return Parent;
        }

        public void SetNightMode(bool night)
        {
        }

        /// <summary>
        /// The old subscription is removed before adding the new one, so repeated calls never
        /// invoke a handler twice, also after a call with null handlers.
        /// </summary>
        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            Focused -= OnWkLineFocused;

            _onFocusEvh = evh;
            Focused += OnWkLineFocused;

            Unfocused -= OnWkLineUnfocused;

            _onUnfocusEvh = unfocusEvh;
            Unfocused += OnWkLineUnfocused;
        }

        public void SetEnabled(bool enabled)
        {
            Thread.RunOnUiThread(() => { IsEnabled = enabled; });
        }

        public void Visible(bool visible)
        {
            Thread.RunOnUiThread(() =>
            {
                IsVisible = visible;
                if (visible)
                {
                    // Night mode is checked only when the line becomes visible, not when it is
                    // hidden.
                    if (WkDisplayMode.NightMode(this))
                    {
                        SetNightMode(true);
                    }
                }
            });
        }

        public void Minimized(bool minimized)
        {
            throw new WkNotImplementedException(CWKLNG.NOWKT("WkLine - Minimized not tested"));
        }

        /// <summary>
        /// Raises this view within the element the handler returns for the main-layout key. If the
        /// handler is null or that element is not a RelativeLayout, nothing happens.
        /// </summary>
        public void BringtoFront()
        {
            (_wkElementHandler?.Get(CWKLNG.NOWKT("MAINLAYOUT")) as RelativeLayout)?.RaiseChild(this);
        }

        public void SetNextFocus(IWkGrafikElement element)
        {
            // Only records the element; no focus is moved here.
            NextFocusableElement = element;
        }

        public void DoFocus(int iInputMethod)
        {
            // Focus is requested on the UI thread.
            Thread.RunOnUiThread(() => { Focus(); });
        }
    }
}
