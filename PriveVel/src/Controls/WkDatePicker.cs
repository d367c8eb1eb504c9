/*
 * Wraps a Xamarin.Forms DatePicker in the program's graphic-element interfaces, taking identity,
 * layout rules and optional size, font and background settings at construction. Visual changes
 * such as colours, enabled state, visibility and focus are posted to the UI thread, so callers
 * need not be on it. The chosen date moves from the DateSelected event into dateTime, and Create
 * copies dateTime back into Date. Click, long-click and focus handlers are kept in fields, wired
 * to control events or a LongPressedEffect, and detached by RemoveAllEvents and Dispose. When the
 * element properties carry a background key, that resource binding wins over SetBgColor and
 * SetNightMode.
 */
using System;
using Interfaces;
using Rg.Plugins.Popup.Extensions;
using PriveVel.Popups;
using Rg.Plugins.Popup.Services;
using JalreRio;
using PriveVel.Effects;
using PriveVel.Utils;
using Xamarin.Forms;
using Thread = System.Threading.Thread;

namespace PriveVel.Controls
{
    public class WkDatePicker : DatePicker, IWkDatePicker, global::Interfaces.IWkGrafikElement, global::Interfaces.IWkEventClick
    {
        /// <summary>
        /// Posts the re-measure to the UI thread so it can be requested from a worker thread.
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
        private WkElementProperties _wkElementProperties;
        private Boolean m_bHasClick=false;

        public WkDatePicker(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules,
            LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            Name = name;
            Id = id;
            _layoutRules = layoutRules;
            _layoutRulesLandscape = layoutRulesLandscape;
            _wkElementHandler = elementHandler;
            _wkElementProperties = size;
            // Width and height fall back to -2 when no size is given or a value is not positive;
            // for example, width 120 with height 0 gives width 120 and height -2.
            if (size == null)
            {
                width = -2;
                height = -2;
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
            }

            // A null size also counts as having no font family, so the configured custom font is
            // used if there is one.
            if (size?.FontFamily == null)
            {
                if (!String.IsNullOrEmpty(XFormsWkResources.Instance.CustomFont))
                    FontFamily = XFormsWkResources.Instance.CustomFont;
            }

            // Keeps dateTime equal to the user's pick, so later reads of dateTime see the selected
            // date.
            DateSelected += (sender, args) => { dateTime = args.NewDate; };
            SetBgColorKey(_wkElementProperties?.BgColorKey);
        }

        public int Id { get; set; }

        public int width { get; }
        public int height { get; }
        public IWkGrafikElement NextFocusableElement { get; private set; }
        public string Name { get; }
        public string Headline { get; set; }
        public DateTime dateTime { get; set; }
        public Command LongPressCommand { get; set; }
        public FktDrawNext DrawNext { get; set; }
        public EventHandler Click { get; private set; }
        public object ReferencingObject { get; set; }
        public bool Activated { get; set; }

        /// <summary>
        /// Always false, matching Minimized, which throws.
        /// </summary>
        public bool IsMinimized => false;

        public void SetColor(IWkColor c, IWkColor accent)
        {
            if (c == null) return;
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                TextColor = c.ToXFColor();
            });
        }

        /// <summary>
        /// Does nothing when a background key is bound, so the dynamic resource set in the
        /// constructor is not overwritten.
        /// </summary>
        public void SetBgColor(IWkColor c)
        {
            if(!String.IsNullOrEmpty(_wkElementProperties?.BgColorKey))
                return;

            if (c == null) return;
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                BackgroundColor = c.ToXFColor();
            });
        }

        /// <summary>
        /// Date only changes here, so set dateTime before calling this.
        /// </summary>
        public void Create()
        {
            Date = dateTime;
        }

        public void Enable(bool enabled)
        {
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                IsEnabled = enabled;
            });
        }

        /// <summary>
        /// A null handler is ignored and leaves any earlier Click in place; Click is not wired to
        /// an event here, and ShowPopup passes it on to the popup.
        /// </summary>
        public void AddClick(EventHandler click)
        {
            if (click == null) return;
            Click = click;
        }

        /// <summary>
        /// The command and effect are built only on the first non-null handler while
        /// LongPressCommand is null. Later calls just replace _longClick, which the command reads
        /// when it runs, so the newest handler fires.
        /// </summary>
        public void AddLongClick(EventHandler longClick)
        {
            if (longClick == null) return;
            _longClick = longClick;
            if (LongPressCommand == null)
            {
                LongPressCommand = new Command(() => { _longClick?.Invoke(this, EventArgs.Empty); });
                LongPressedEffect toEffect = new LongPressedEffect();
                LongPressedEffect.SetCommand(this, LongPressCommand);
                Effects.Add(toEffect);
            }
        }

        public void ClearFocus()
        {
            PriveVel.Utils.Thread.RunOnUiThread(Unfocus);
        }

        /// <summary>
        /// Unsubscribing before subscribing keeps repeated calls from attaching the relay twice.
        /// The relays forward the stored handlers with EventArgs.Empty.
        /// </summary>
        public  void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            Focused -= OnWkDatePickerFocused;

            _onFocusEvh = evh;
            Focused += OnWkDatePickerFocused;
            // Control Focuslost
            Unfocused -= OnWkDatePickerUnfocused;

            _onUnfocusEvh = unfocusEvh;
            Unfocused += OnWkDatePickerUnfocused;
        }

        public object GetParent()
        {
            return Parent;
        }

        /// <summary>
        /// Sets a black background at night and the default one by day, unless a background key is
        /// bound.
        /// </summary>
        public void SetNightMode(bool night)
        {
            if(!String.IsNullOrEmpty(_wkElementProperties?.BgColorKey))
                return;

            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                BackgroundColor = night ? Color.Black : Color.Default;
            });
        }

        public void SetEnabled(bool enabled)
        {
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                IsEnabled = enabled;
            });
        }

        public void Visible(bool visible)
        {
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                this.IsVisible = visible;
            });
        }

        public void Minimized(bool minimized)
        {
            throw new WkNotImplementedException(CWKLNG.NOWKT("WkDatePicker - Minimized not tested"));
        }

        /// <summary>
        /// Only acts when the handler's main layout is a RelativeLayout; otherwise nothing happens.
        /// </summary>
        public void BringtoFront()
        {
            ((_wkElementHandler?.Get(C.MAINLAYOUT)) as RelativeLayout)?.RaiseChild(this);
        }

        public void SetNextFocus(IWkGrafikElement element)
        {
            NextFocusableElement = element;
        }

        /// <summary>
        /// The input method argument is not used.
        /// </summary>
        public void DoFocus(int iInputMethod)
        {
            PriveVel.Utils.Thread.RunOnUiThread(() => { Focus(); });
        }

        public void AddElementToView(IWkHasAddView sender)
        {
            sender.AddView(this, _layoutRules, _layoutRulesLandscape);
        }

        /// <summary>
        /// Detaches the focus relays only when a focus handler was stored; clearing
        /// LongPressCommand leaves the effect itself in Effects.
        /// </summary>
        public void RemoveAllEvents()
        {
            if (Click != null)
                Click = null;

            if (_longClick != null)
            {
                _longClick = null;
                LongPressCommand = null;
            }
            if(_onFocusEvh != null || _onUnfocusEvh != null)
            {
                _onFocusEvh = null;
                _onUnfocusEvh = null;
                Unfocused -= OnWkDatePickerUnfocused;
                Focused -= OnWkDatePickerFocused;
            }
        }

        /// <summary>
        /// Effects.Clear removes the long-press effect that RemoveAllEvents leaves behind.
        /// </summary>
        public void Dispose()
        {
            RemoveAllEvents();
            Effects.Clear();
        }
        private void OnWkDatePickerUnfocused(object sender, FocusEventArgs e)
        {
            _onUnfocusEvh?.Invoke(sender, EventArgs.Empty);
        }
        private void OnWkDatePickerFocused(object sender, FocusEventArgs e)
        {
            _onFocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Blocks the calling thread for 200 ms, then closes every open popup before showing the
        /// date popup.
        /// </summary>
        private void ShowPopup()
        {
            System.Threading.Thread.Sleep(200);   // Delay for ClearFocus
            PopupNavigation.Instance.PopAllAsync();
            // The popup's first callback closes all popups again, and Click is handed to it as the
            // second argument.
            var popup = new DateClick((a, b) =>
            {
                PopupNavigation.Instance.PopAllAsync();
            }, Click);
            PopupNavigation.Instance.PushAsync(popup);
        }
        /// <summary>
        /// Binds the background to the named resource so it follows later changes to that resource;
        /// a null or empty key leaves the background unchanged.
        /// </summary>
        public void SetBgColorKey(string key)
        {
            if(String.IsNullOrEmpty(key))
                return;

            SetDynamicResource(BackgroundColorProperty,key);
        }

        /// <summary>
        /// The explicit interface member reports the control's own IsEnabled state.
        /// </summary>
        bool IWkDatePicker.IsEnabled => IsEnabled;
    }

}
