/*
 * An image element whose rendering-related work is done by delegates that platform code assigns
 * after construction. The WkImage overrides for intrinsic size, byte export and saving, plus
 * minimise, forward to these delegates and fall back to 0, null, -1 or no action when a delegate
 * is unset. Click and long press are wired through effects bound to commands, and each command
 * reads the current handler field when it fires. Focus callbacks go through private forwarders.
 * Layout rules are handed to the container in AddElementToView, and state changes on the control
 * are marshalled through RunOnUiThread.
 */
using System;
using System.Linq;
using Interfaces;
using JalreRio;
using PriveVel.Effects;
using PriveVel.Utils;
using Xamarin.Forms;

namespace PriveVel.Controls
{
    /// <summary>
    /// Image element whose size, export and minimise behaviour come from delegates set by platform
    /// code.
    /// </summary>
    public class WkDrawable : WkImage, IWkGrafikElement, IWkMenueElement, global::Interfaces.IWkEventClick
    {
        /// <summary>
        /// The remeasure is queued on the UI thread so any thread can request a new layout pass.
        /// </summary>
        public void InvalidateThis()
        {
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                InvalidateMeasure();
            });
        }

        /// <summary>
        /// Padding is a bindable property; the handler below writes the new value back on each
        /// change.
        /// </summary>
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(
            nameof(Padding), typeof(Thickness), typeof(WkLabel), new Thickness(),
            propertyChanged: OnPaddingPropertyChanged);

        private readonly LayoutRuleList _layoutRules;
        private readonly LayoutRuleList _layoutRulesLandscape;
        private readonly WkGrafikHandler _wkElementHandler;
        private EventHandler _longClick;
        private EventHandler _onClick;
        private EventHandler _onFocusEvh;
        private EventHandler _onUnfocusEvh;
        /// <summary>
        /// The same object as ElementProperties. It may be null, and the constructor guards each
        /// use of it.
        /// </summary>
        private WkElementProperties _wkElementProperties;

        public WkDrawable(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules,
            LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            Name = name;
            // Ids of zero or less are not stored, leaving Id at its default.
            if (id > 0)
                Id = id;

            ElementProperties = size;
            _layoutRules = layoutRules;
            _layoutRulesLandscape = layoutRulesLandscape;
            _wkElementHandler = elementHandler;
            _wkElementProperties = size;
            // With no properties at all, both dimensions take the -2 fallback.
            if (size == null)
            {
                width = -2;
                height = -2;
            }
            else if (size.TextSize > 0)
            {
                // A positive TextSize makes the element square. The scaled size is truncated
                // before doubling: TextSize 12 at density 2.0 gives (int)24.0 * 2 = 48, and
                // TextSize 10.3 at density 1.5 gives (int)15.45 * 2 = 30.
                width = height = (int) (size.TextSize * WkEnvironment.Instance.ScaledDensity) *
                                 2;
            }
            else
            {
                // Only zero falls back to -2 here; unlike the date picker, negative sizes are
                // passed through.
                width = size.width != 0 ? size.width : -2;
                height = size.height != 0 ? size.height : -2;
            }

            // The padding is uniform on all sides. The margin is copied only when the properties
            // supply one, so otherwise the control keeps its default margin.
            Padding = new Thickness(WkLayout.PADDING);
            if (size?.Margin != null)
                Margin = new Thickness(size.Margin.Left, size.Margin.Top, size.Margin.Right, size.Margin.Bottom);
        }

        public Thickness Padding
        {
            get => (Thickness) GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        /// <summary>
        /// Exposes the constructor's properties argument unchanged, including null.
        /// </summary>
        public WkElementProperties ElementProperties { get; }

        /// <summary>
        /// These delegates are null until assigned from outside, and each consumer below checks for
        /// null before calling.
        /// </summary>
        public Func<int> GetIntrinsicHeightAction { get; set; }
        public Func<int> GetIntrinsicWidthAction { get; set; }
        public Func<int, byte[]> ToByteArrAction { get; set; }
        public Func<double, int, BinaryData> ToByteArrBWAction { get; set; }
        public Func<string, long> SaveImageAction { get; set; }
        public Func<string, IWkLineCashe, long> SaveDrawingAction { get; set; }
        public Action<bool> SetMinimizedAction { get; set; }
        public Func<bool> GetMinimizedAction { get; set; }
        public Command LongPressCommand { get; set; }
        public Command ClickCommand { get; set; }

        public int width { get; set; }
        public int height { get; set; }
        public FktDrawNext DrawNext { get; set; }
        public int Id { get; set; }
        public string Name { get; }

        /// <summary>
        /// Without a delegate the element counts as not minimised.
        /// </summary>
        public bool IsMinimized => GetMinimizedAction != null && GetMinimizedAction.Invoke();

        public string Text { get; set; }
        public int ControlID { get; set; }
        public IWkGrafikElement NextFocusableElement { get; private set; }
        public object ReferencingObject { get; set; }
        public bool DoNotShowOnButtonBar { get; set; }
        public bool Activated { get; set; }

        public void AddClick(EventHandler click)
        {
            if (click == null) return;
            // The handler is stored before the command exists, so the command's lambda always
            // reads the latest handler.
            _onClick = click;
            // The click effect is added once; later AddClick calls replace only the handler the
            // command invokes.
            if (ClickCommand == null)
            {
                ClickCommand = new Command(() => { _onClick?.Invoke(this, EventArgs.Empty); });
                ClickEffect toEffect = new ClickEffect();
                ClickEffect.SetCommand(this, ClickCommand);
                // Any ClickEffect already present is removed first, so Effects never holds two of
                // them. This applies when a new command is built after RemoveAllEvents has cleared
                // ClickCommand.
                var oldClickEffect = Effects.FirstOrDefault(e => e is ClickEffect);
                if (oldClickEffect != null) Effects.Remove(oldClickEffect);
                Effects.Add(toEffect);
            }
        }

        public void AddLongClick(EventHandler longClick)
        {
            if (longClick == null) return;
            _longClick = longClick;
            // A new command and effect are made only while LongPressCommand is null. Otherwise
            // only _longClick changes.
            if (LongPressCommand == null)
            {
                LongPressCommand = new Command(() => { _longClick?.Invoke(this, EventArgs.Empty); });
                LongPressedEffect toEffect = new LongPressedEffect();
                LongPressedEffect.SetCommand(this, LongPressCommand);
                Effects.Add(toEffect);
            }
        }

        public void AddElementToView(IWkHasAddView sender)
        {
            sender.AddView(this, _layoutRules, _layoutRulesLandscape);
        }

        public void Minimized(bool minimized)
        {
            // With no delegate set, the call does nothing and IsMinimized stays false.
            SetMinimizedAction?.Invoke(minimized);
        }

        public void SetNextFocus(IWkGrafikElement element)
        {
            NextFocusableElement = element;
        }

        public void DoFocus(int iInputMethod)
        {
            // Focus is requested on the UI thread. The input-method argument is not read here.
            PriveVel.Utils.Thread.RunOnUiThread(() => { Focus(); });
        }

        public void ClearFocus()
        {
            PriveVel.Utils.Thread.RunOnUiThread(Unfocus);
        }

        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            // Removing the forwarders before adding them keeps exactly one subscription of each,
            // while the stored handlers are simply overwritten.
            Focused -= OnControlFocused;

            _onFocusEvh = evh;
            Focused += OnControlFocused;
            // Control Focuslost
            Unfocused -= OnControlUnfocused;

            _onUnfocusEvh = unfocusEvh;
            Unfocused += OnControlUnfocused;
        }

        public object GetParent()
        {
            return Parent;
        }

        /// <summary>
        /// Raises this element only when the handler's main layout entry is a RelativeLayout.
        /// Otherwise, or without a handler, nothing happens.
        /// </summary>
        public void BringtoFront()
        {
            ((_wkElementHandler?.Get(C.MAINLAYOUT)) as RelativeLayout)?.RaiseChild(this);
        }

        /// <summary>
        /// Night mode has no effect on this element.
        /// </summary>
        public void SetNightMode(bool night)
        {
        }

        public void SetEnabled(bool enabled)
        {
            // Enable forwards here, so both paths set IsEnabled on the UI thread.
            PriveVel.Utils.Thread.RunOnUiThread(() => { IsEnabled = enabled; });
        }

        /// <summary>
        /// Commands are nulled but the effects stay in Effects; Dispose here does not clear them.
        /// </summary>
        public void RemoveAllEvents()
        {
            if (_onClick != null)
            {
                _onClick = null;
                ClickCommand = null;
            }

            if (_longClick != null)
            {
                _longClick = null;
                LongPressCommand = null;
            }

            // The forwarders are detached only when at least one focus handler was stored by
            // SetOnFocus.
            if (_onFocusEvh != null || _onUnfocusEvh != null)
            {
                _onFocusEvh = null;
                _onUnfocusEvh = null;
                Focused -= OnControlFocused;
                Unfocused -= OnControlUnfocused;
            }
        }

        /// <summary>
        /// The export, save and minimise delegates keep their values after disposal.
        /// </summary>
        public void Dispose()
        {
            RemoveAllEvents();
        }

        public void Enable(bool value)
        {
            SetEnabled(value);
        }

        /// <summary>
        /// Without a delegate the intrinsic size is 0.
        /// </summary>
        public override int GetIntrinsicHeight()
        {
            return GetIntrinsicHeightAction?.Invoke() ?? 0;
        }

        public override int GetIntrinsicWidth()
        {
            return GetIntrinsicWidthAction?.Invoke() ?? 0;
        }

        /// <summary>
        /// Returns null when no export delegate is set.
        /// </summary>
        public override byte[] ToByteArr(int limit)
        {
            return ToByteArrAction?.Invoke(limit);
        }

        /// <summary>
        /// Out values stay 0 and the result is null when no delegate is set or it returns null.
        /// </summary>
        public override byte[][] ToByteArrBW(out int widthInBytes, out int heightInBits, double scalefactor,
            int contrastLimit)
        {
            widthInBytes = 0;
            heightInBits = 0;
            // The delegate returns a single BinaryData that carries the row bytes together with
            // both dimensions, which are then copied to the out parameters.
            var res = ToByteArrBWAction?.Invoke(scalefactor, contrastLimit);

            if (res == null) return null;
            widthInBytes = res.WidthInBytes;
            heightInBits = res.HeightInBits;
            return res.Bytes;
        }

        /// <summary>
        /// -1 means no save delegate is set.
        /// </summary>
        public override long SaveImage(string filename)
        {
            if (SaveImageAction == null) return -1;
            // The delegate's result is passed through unchanged, so a delegate that itself returns
            // -1 looks the same as a missing one.
            return SaveImageAction(filename);
        }

        /// <summary>
        /// Drawing saves use their own delegate and also return -1 when it is missing.
        /// </summary>
        public override long SaveImage(string filename, IWkLineCashe elem)
        {
            if (SaveDrawingAction == null) return -1;
            return SaveDrawingAction(filename, elem);
        }

        /// <summary>
        /// The forwarders hand on the original sender but replace FocusEventArgs with
        /// EventArgs.Empty, so stored handlers do not see the focus details.
        /// </summary>
        private void OnControlUnfocused(object sender, FocusEventArgs e)
        {
            _onUnfocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        private void OnControlFocused(object sender, FocusEventArgs e)
        {
            _onFocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        private static void OnPaddingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var value = (Thickness) newValue;
            // Runs for every change of Padding and stores the new value back on the same bindable
            // object.
            bindable.SetValue(PaddingProperty, value);
        }

        /// <summary>
        /// Satisfies the menu interface with the control's own IsEnabled, which SetEnabled and
        /// Enable update.
        /// </summary>
        bool IWkMenueElement.IsEnabled => IsEnabled;
    }
}
