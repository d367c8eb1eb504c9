/*
 * Cross-platform side of a web view that keeps the HTML, selection state and click handlers. It
 * reaches the platform through delegates set from outside: SetHtmlAction, the two scroll actions,
 * the scroll getters and SaveContentAsImageFunc. While a delegate is unset, the matching call does
 * nothing, scroll positions read 0 and SaveContentAsImage returns -1. OnMeasure subtracts the
 * view's Y offset from the available height, and OnPropertyChanged remeasures whenever Y changes,
 * so the view keeps fitting below its position.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Interfaces;
using JalreRio;
using PriveVel.Utils;
using Xamarin.Forms;
using IWkGrafikElement = Interfaces.IWkGrafikElement;

namespace PriveVel.Controls
{
    public partial class WkWebView : View, IWkGrafikElement, IWkHasElementSize, IWkHasHtml, IWkEventClick, IWkScroll, IWkCanScrollTo, IWkMultiSelect, IWkContentToImg
    {
        public void InvalidateThis()
        {
            // Only the measure is invalidated, and this is queued on the UI thread.
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                InvalidateMeasure();
            });
        }

        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding),
            typeof(Thickness), typeof(WkWebView), new Thickness(),
            propertyChanged: OnPaddingPropertyChanged);

        private readonly LayoutRuleList _layoutRules;
        private readonly LayoutRuleList _layoutRulesLandscape;
        private EventHandler _onFocusEvh;
        private EventHandler _onUnfocusEvh;
        private readonly WkGrafikHandler _wkElementHandler;

        public WkWebView(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules,
            LayoutRuleList layoutRulesLandscape, WkElementProperties size)
        {
            Name = name;
            Id = id;
            _layoutRules = layoutRules;
            _layoutRulesLandscape = layoutRulesLandscape;
            _wkElementHandler = elementHandler;

            ElementProperties = size;

            // True only when properties exist and MultiSelectable is true; the value is fixed for
            // the view's lifetime.
            MultiSelect = size?.MultiSelectable == true;
            // Created even without multi-select, so UnselectAll and the selection checks always
            // have a table.
            SelectedItems = new Hashtable();


            if (size == null)
            {
                // Fullscreen
                width = -2;
                height = -2;
            }
            else
            {
                // e.g. a width of 300 is kept as is, while 0 or a negative width becomes -2.
                width = size.width > 0 ? size.width : -2; // Absolute size
                height = size.height > 0 ? size.height : -2; // Absolute size
            }

            if (size?.BgColor != null)
                BackgroundColor = size.BgColor.ToXFColor();
            else
            {
                // Without a color in the properties above, the view starts out
                // transparent.
                BackgroundColor = Color.Transparent;
            }

            // The same layout padding is applied on all four sides.
            Padding = new Thickness(WkLayout.PADDING);
        }

        public WkElementProperties ElementProperties { get; }
        
        public Action<int, int> ScrollToAction { get; set; }
        public Action<int> ScrollToPositionAction { get; set; }
        public Action<string> SetHtmlAction { get; set; }
        public Func<string, IWkLineCashe, int, int, long> SaveContentAsImageFunc{ get; set; }
        public Func<int> GetScrollX { get; set; }
        public Func<int> GetScrollY { get; set; }
        public int width { get; }
        public int height { get; }
        public FktDrawNext DrawNext { get; set; }

        public string Name { get; }

        public int Id { get; set; }

        public bool IsMinimized => false;

        public IWkGrafikElement NextFocusableElement { get; private set; }
        
        public object ReferencingObject { get; set; }

        public void ScrollToPosition(int pos)
        {
            ScrollToPositionAction?.Invoke(pos);
        }
        
        public long SaveContentAsImage(string fn, IWkLineCashe lineCashe, int scrollX, int scrollY)
        {
            // Returns the save function's result, or -1 when no function is set.
            return SaveContentAsImageFunc?.Invoke(fn, lineCashe, scrollX, scrollY) ?? -1;
        }
        
        public int ScrollX => GetScrollX?.Invoke() ?? 0;

        public int ScrollY => GetScrollY?.Invoke() ?? 0;

        public bool Activated { get; set; }

        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }
        
        public string Html { get; private set; }

        public Hashtable SelectedItems { get; }

        public EventHandler OnClick { get; private set;  }

        public EventHandler OnLongClick { get; private set;  }

        public bool MultiSelect { get; }

        public void AddClick(EventHandler click)
        {
            // A null handler leaves the previous one in place; the same holds for AddLongClick.
            if (click == null)
                return;
            OnClick = click;
        }

        public void AddLongClick(EventHandler longClick)
        {
            if (longClick == null)
                return;
            OnLongClick = longClick;
        }

        public void AddElementToView(IWkHasAddView sender)
        {
            sender.AddView(this, _layoutRules, _layoutRulesLandscape);
        }

        public void BringtoFront()
        {
            var mainLayout = _wkElementHandler?.Get(CWKLNG.NOWKT("MAINLAYOUT")) as RelativeLayout;
            mainLayout?.RaiseChild(this);
        }

        public void ClearFocus()
        {
            Thread.RunOnUiThread(Unfocus);
        }

        public void Dispose()
        {
            // Only the click handlers are dropped; the focus subscriptions from SetOnFocus stay
            // attached.
            RemoveAllEvents();
        }

        public void DoFocus(int iInputMethod)
        {
            Thread.RunOnUiThread(() => { Focus(); });
        }

        public object GetParent()
        {
            return Parent;
        }

        public void Minimized(bool minimized)
        {
            throw new WkNotImplementedException(CWKLNG.NOWKT("WkWebView - Minimized not tested"));
        }

        public void RemoveAllEvents()
        {
            OnClick = null;
            OnLongClick = null;
        }
        public void SetBgColor(IWkColor c)
        {
            // A null color is ignored. A valid color is applied directly, not dispatched to the UI
            // thread.
            if (c == null)
                return;
            BackgroundColor = c.ToXFColor();
        }

        public void SetEnabled(bool enabled)
        {
            Thread.RunOnUiThread(() => { IsEnabled = enabled; });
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
            // Removing before adding keeps exactly one subscription of each forwarder even when
            // this is called repeatedly. The stored handlers are read when the event fires.
            Focused -= OnWkWebViewFocused;
            _onFocusEvh = evh;
            Focused += OnWkWebViewFocused;

            Unfocused -= OnWkWebViewUnfocused;
            _onUnfocusEvh = unfocusEvh;
            Unfocused += OnWkWebViewUnfocused;
        }

        public void Visible(bool visible)
        {
            Thread.RunOnUiThread(() => 
            { 
                IsVisible = visible;
                // Night mode is applied only when the view is shown.
                if (!visible)
                    return;
                if (WkDisplayMode.NightMode(this))
                {
                    SetNightMode(true);
                }
            });
        }

        public void SetHtml(string html)
        {
            // Html is stored before forwarding, so it is kept even while SetHtmlAction is unset.
            Html = html;
            SetHtmlAction?.Invoke(html);
            InvalidateThis();
        }

        /// <summary>
        /// Returns null when multi-select is off. Otherwise it returns the keys of SelectedItems,
        /// each cast to string, so a non-string key throws InvalidCastException. An empty table
        /// gives an empty array, and the order follows Hashtable enumeration.
        /// </summary>
        public string[] GetSelectedItems()
        {
            if (!MultiSelect || SelectedItems == null)
                return null;
            
            string[] ret = new string[SelectedItems.Count];
            var i = 0;
            var e = SelectedItems.Keys.GetEnumerator();
            while (e.MoveNext())
            {
                ret[i++] = (string)e.Current;
            }

            return ret;
        }

        public void UnselectAll()
        {
            SelectedItems?.Clear();
        }

        public void ScrollTo(int x, int y)
        {
            ScrollToAction?.Invoke(x, y);
        }

        private static void OnPaddingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var padding = (Thickness)newValue;
            bindable.SetValue(PaddingProperty, padding);
        }

        /// <summary>
        /// Width always takes the whole constraint. Height drops the Y offset when the constraint
        /// exceeds it, e.g. constraints of 400 by 800 with Y at 120 request 400 by 680; otherwise
        /// the full height constraint is requested.
        /// </summary>
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Workaround because of a bug in Xamarin.Forms that does not allow the WebView to have a bigger height than its offset
            // ... cf. https://forums.xamarin.com/discussion/90137/xamarin-forms-webview-inside-scrollview-not-full-height
            if (heightConstraint > Y)
            {
                return new SizeRequest(new Size(widthConstraint, heightConstraint - Y));
            }
            return new SizeRequest(new Size(widthConstraint, heightConstraint));
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Also Workaround - the Webview resizes if the property "Y" is changed
            // ... keeps the content of the webview smoooth, not like in the solutions above where the content scrolls whilst setting the size totally new
            if (propertyName == YProperty.PropertyName)
            {
                // Queues a remeasure so OnMeasure sees the new Y.
                InvalidateThis();
            }

            // The base call still runs, so the normal property notification happens for every
            // property.
            base.OnPropertyChanged(propertyName);
        }

        private void OnWkWebViewUnfocused(object sender, FocusEventArgs e)
        {
            // The focus arguments are replaced with EventArgs.Empty, and the sender is passed
            // through unchanged.
            _onUnfocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        private void OnWkWebViewFocused(object sender, FocusEventArgs e)
        {
            _onFocusEvh?.Invoke(sender, EventArgs.Empty);
        }
    }
}
