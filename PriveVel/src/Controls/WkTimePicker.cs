/*
 * A Xamarin.Forms TimePicker adapted to the project's graphic-element and click interfaces. The
 * hours and minutes setters only store values in fields, which reach the picker when Create builds
 * Time from them. The getters read the picker's current Time instead. When the properties carry a
 * BgColorKey, the background follows a dynamic resource, and SetBgColor and SetNightMode then
 * leave it alone. AddClick stores a click handler, AddLongClick wires a long-press handler through
 * a LongPressedEffect command, and focus callbacks are forwarded by private handlers;
 * RemoveAllEvents clears these, and Dispose also clears the effects.
 */
using Interfaces;
using System;
using JalreRio;
using PriveVel.Effects;
using PriveVel.Utils;
using Xamarin.Forms;

namespace PriveVel.Controls
{
    public class WkTimePicker : TimePicker, IWkTimePicker, global::Interfaces.IWkGrafikElement, global::Interfaces.IWkEventClick
    {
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
        /// <summary>
        /// May be null. Every use goes through the null-conditional operator.
        /// </summary>
        private WkElementProperties _wkElementProperties;
        /// <summary>
        /// Pending values from the minutes and hours setters. Only Create applies them.
        /// </summary>
        private int m_minutes;
        private int m_hours;

        private EventHandler _onFocusEvh;
        private EventHandler _onUnfocusEvh;
        private EventHandler _longClick;

        public WkTimePicker(
            WkGrafikHandler elementHandler,
            string name,
            int id,
            LayoutRuleList layoutRules,
            LayoutRuleList layoutRulesLandscape,
            WkElementProperties size)
        {
            Name = name;
            Id = id;
            _layoutRules = layoutRules;
            _layoutRulesLandscape = layoutRulesLandscape;
            _wkElementHandler = elementHandler;
            _wkElementProperties = size;

            if (size is null)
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

            // With null properties or an empty key, SetBgColorKey returns at once and the default
            // background stays.
            SetBgColorKey(_wkElementProperties?.BgColorKey);
        }

        public string Name { get; }
        public int Id { get; set; }
        public int width { get; }
        public int height { get; }
        public string Headline { get; set; }
        public FktDrawNext DrawNext { get; set; }
        public IWkGrafikElement NextFocusableElement { get; private set; }
        public bool IsMinimized => false;
        public object ReferencingObject { get; set; }
        public bool Activated { get; set; }
        public EventHandler Click { get; private set; }
        public Command LongPressCommand { get; set; }

        /// <summary>
        /// The getter reports the picker, not m_hours. After hours = 5 and before Create, reading
        /// hours still returns the hour of the current Time.
        /// </summary>
        public int hours
        {
            get
            {
                _ = Time;
                return Time.Hours;
            }
            set
            {
                m_hours = value;
            }
        }

        public int minutes
        {
            get
            {
                _ = Time;
                return Time.Minutes;
            }
            set
            {
                m_minutes = value;
            }
        }

        public void Create()
        {
            // Seconds are always 0. For example, hours 9 and minutes 30 give 09:30:00.
            Time = new TimeSpan(m_hours, m_minutes, 0);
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
            Thread.RunOnUiThread(() => Unfocus());
        }

        public void Dispose()
        {
            RemoveAllEvents();
            // Removes every effect on the picker, including the LongPressedEffect that
            // AddLongClick added.
            Effects.Clear();
        }

        public void DoFocus(int iInputMethod)
        {
            Thread.RunOnUiThread(() => Focus());
        }

        public void Enable(bool enabled)
        {
            Thread.RunOnUiThread(() => IsEnabled = enabled);
        }

        public object GetParent()
        {
            return Parent;
        }

        public void Minimized(bool minimized)
        {
            throw new WkNotImplementedException(CWKLNG.NOWKT("WkDatePicker - Minimized not tested"));
        }

        public void RemoveAllEvents()
        {
            if (Click is not null)
            {
                // AddClick only stores the handler here, so clearing it is all that is needed.
                Click = null;
            }

            if (_longClick is not null)
            {
                _longClick = null;
                // The command is dropped together with the handler, so the next AddLongClick
                // builds a new command and adds a new effect.
                LongPressCommand = null;
            }

            if (_onFocusEvh is not null || _onUnfocusEvh is not null)
            {
                _onFocusEvh = null;
                _onUnfocusEvh = null;
                Focused -= OnWkTimePickerFocused;
                Unfocused -= OnWkTimePickerUnfocused;
            }
        }

        public void SetBgColor(IWkColor bgColor)
        {
            // A BgColorKey means the dynamic resource owns the background, so an explicit color is
            // ignored. A null color is also ignored.
            if (!string.IsNullOrEmpty(_wkElementProperties?.BgColorKey))
            {
                return;
            }

            if (bgColor is null)
            {
                return;
            }

            BackgroundColor = bgColor.ToXFColor();
        }

        public void SetColor(IWkColor color, IWkColor accent)
        {
            if (color is null)
            {
                return;
            }

            // Only the text color is set from these arguments.
            TextColor = color.ToXFColor();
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
            // Same rule as SetBgColor: a keyed background is not overridden.
            if (!string.IsNullOrEmpty(_wkElementProperties?.BgColorKey))
            {
                return;
            }

            // Night gives black. Otherwise Color.Default restores the platform's normal
            // background.
            Thread.RunOnUiThread(() => BackgroundColor = night ? Color.Black : Color.Default);
        }

        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            // Removing before adding keeps each handler attached at most once across repeated
            // calls.
            Focused -= OnWkTimePickerFocused;

            _onFocusEvh = evh;
            Focused += OnWkTimePickerFocused;

            Unfocused -= OnWkTimePickerUnfocused;

            _onUnfocusEvh = unfocusEvh;
            Unfocused += OnWkTimePickerUnfocused;
        }

        public void Visible(bool visible)
        {
            Thread.RunOnUiThread(() => IsVisible = visible);
        }

        public void AddClick(EventHandler click)
        {
            if (click is null)
            {
                return;
            }

            Click = click;
        }

        public void AddLongClick(EventHandler longClick)
        {
            if (longClick is null)
            {
                return;
            }

            // Storing the handler before the check means a later call only replaces _longClick.
            // The existing command reads the field when it runs.
            _longClick = longClick;

            // The command and effect are created only once while LongPressCommand exists, so
            // repeated calls do not stack effects.
            if (LongPressCommand is null)
            {
                LongPressCommand = new Command(() =>
                {
                    _longClick?.Invoke(this, EventArgs.Empty);
                });

                var effect = new LongPressedEffect();
                // The command is attached to this element through the effect's attached property,
                // and then the effect instance is added.
                LongPressedEffect.SetCommand(this, LongPressCommand);
                Effects.Add(effect);
            }
        }

        private void OnWkTimePickerUnfocused(object sender, FocusEventArgs e)
        {
            _onUnfocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        private void OnWkTimePickerFocused(object sender, FocusEventArgs e)
        {
            _onFocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        public void SetBgColorKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            // Binds the background to the resource key, so it follows later changes to that
            // resource.
            this.SetDynamicResource(BackgroundColorProperty, key);
        }

        /// <summary>
        /// Explicit interface implementation that reports the VisualElement's IsEnabled value.
        /// </summary>
        bool IWkTimePicker.IsEnabled => IsEnabled;
    }
}
