/*
 * A Xamarin.Forms ListView that shows a list of tab items through a template selector and exposes
 * them as one graphic element with the project's focus, visibility, layout and list-state
 * operations. The constructor works out the size and binds the item list as ItemsSource. It passes
 * its own element dictionary and section-key set to the template selector, so whatever is stored
 * there is what GetElement, ExistsElement and GetKeys later see. Focus callbacks are kept in
 * fields and forwarded by private handlers that SetOnFocus attaches. When Y changes, a remeasure
 * runs so that OnMeasure can shorten the height by that offset.
 */
using Interfaces;
using System;
using System.Collections.Generic;
using JalreRio;
using PriveVel.Utils;
using Xamarin.Forms;

namespace PriveVel.Controls
{
    public class WkSystemTabListView : ListView, IWkSystemTabListView
    {
        /// <summary>
        /// Queues InvalidateMeasure through RunOnUiThread so callers on any thread can ask for a
        /// new measure pass. OnPropertyChanged calls this whenever Y changes.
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
        /// <summary>
        /// Shared by reference with WkSystemTabTemplateSelector. This class only reads it by name
        /// and never adds to it.
        /// </summary>
        private readonly Dictionary<string, IWkGrafikElement> _elements = new();
        /// <summary>
        /// Also shared with the template selector. GetKeys hands out this same set, not a copy.
        /// </summary>
        private readonly HashSet<string> _sectionsKeys = new();
        /// <summary>
        /// The same list object is bound as ItemsSource, so ScrollToPosition indexes exactly the
        /// objects being displayed.
        /// </summary>
        private readonly List<WkSystemTabBaseItem> _items;

        private EventHandler _onFocusEvh;
        private EventHandler _onUnfocusEvh;

        public WkSystemTabListView(
            WkGrafikHandler elementHandler,
            string name,
            int id,
            LayoutRuleList layoutRules,
            LayoutRuleList layoutRulesLandscape,
            WkElementProperties elementProperties,
            List<WkSystemTabBaseItem> items)
        {
            Name = name;
            Id = id;
            _layoutRules = layoutRules;
            _layoutRulesLandscape = layoutRulesLandscape;
            _wkElementHandler = elementHandler;
            ElementProperties = elementProperties;
            _items = items;

            // Missing properties or a non-positive dimension give -2. For example, width 0 or -5
            // becomes -2, and width 120 stays 120. Each dimension is checked on its own.
            if (elementProperties is null)
            {
                width = -2;
                height = -2;
            }
            else
            {
                if (elementProperties.width > 0)
                {
                    width = elementProperties.width;
                }
                else
                {
                    width = -2;
                }

                if (elementProperties.height > 0)
                {
                    height = elementProperties.height;
                }
                else
                {
                    height = -2;
                }
            }

            ItemsSource = _items;
            ItemTemplate = new WkSystemTabTemplateSelector(elementHandler, _elements, _sectionsKeys);
            SeparatorVisibility = SeparatorVisibility.None;
            SelectionMode = ListViewSelectionMode.None;
            BackgroundColor = Color.Transparent;
            // Lets each row take the height its template produces instead of a fixed row height.
            HasUnevenRows = true;

            // The margin is copied only when the properties and their Margin both exist. Otherwise
            // the ListView keeps its default margin.
            if (elementProperties?.Margin is not null)
            {
                this.Margin = new Thickness(
                    elementProperties.Margin.Left,
                    elementProperties.Margin.Top,
                    elementProperties.Margin.Right,
                    elementProperties.Margin.Bottom);
            }
        }

        public FktDrawNext DrawNext { get; set; }
        public int Id { get; set; }
        public string Name { get; }
        public bool IsMinimized => false;
        public IWkGrafikElement NextFocusableElement { get; private set; }
        public object ReferencingObject { get; set; }
        public bool Activated { get; set; }

        public int width { get; }
        public int height { get; }
        public WkElementProperties ElementProperties { get; }
        public Action SetListStateAction { get; set; }
        public Action RestoreListStateAction { get; set; }

        public IWkGrafikElement GetElement(string name)
        {
            if (_elements.TryGetValue(name, out var element))
            {
                return element;
            }

            return null;
        }

        public bool ExistsElement(string name)
        {
            return _elements.ContainsKey(name);
        }

        /// <summary>
        /// Out-of-range positions are clamped rather than rejected. With 5 items, -3 scrolls to
        /// item 0 and 9 scrolls to item 4. A null or empty list returns without scrolling. The
        /// scroll uses MakeVisible without animation.
        /// </summary>
        public void ScrollToPosition(int pos)
        {
            if (_items is null)
            {
                return;
            }

            if (_items.Count == 0)
            {
                return;
            }

            if (pos < 0)
            {
                pos = 0;
            }
            else if (pos >= _items.Count)
            {
                pos = _items.Count - 1;
            }

            this.ScrollTo(_items[pos], position: Xamarin.Forms.ScrollToPosition.MakeVisible, false);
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

        /// <summary>
        /// Only detaches the focus handlers and callbacks. Items, elements and keys are left as
        /// they are.
        /// </summary>
        public void Dispose()
        {
            RemoveAllEvents();
        }

        public void DoFocus(int iInputMethod)
        {
            Thread.RunOnUiThread(() => Focus());
        }

        public object GetParent()
        {
            return Parent;
        }

        public void Minimized(bool minimized)
        {
            throw new WkNotImplementedException(CWKLNG.NOWKT("Minimized not tested"));
        }

        /// <summary>
        /// Detaches the handlers that SetOnFocus attached and clears the stored delegates.
        /// </summary>
        public void RemoveAllEvents()
        {
            if (_onFocusEvh is not null || _onUnfocusEvh is not null)
            {
                _onFocusEvh = null;
                _onUnfocusEvh = null;
                this.Focused -= OnWkListViewFocused;
                this.Unfocused -= OnWkListViewUnfocused;
            }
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

        /// <summary>
        /// Stores the callbacks and attaches OnWkListViewFocused and OnWkListViewUnfocused once.
        /// </summary>
        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            _onFocusEvh = evh;
            _onUnfocusEvh = unfocusEvh;

            // Removing before adding keeps at most one subscription per handler even when
            // SetOnFocus is called repeatedly. Later calls only swap the stored callbacks.
            this.Focused -= OnWkListViewFocused;
            this.Unfocused -= OnWkListViewUnfocused;
            this.Focused += OnWkListViewFocused;
            this.Unfocused += OnWkListViewUnfocused;
        }

        public void Visible(bool visible)
        {
            Thread.RunOnUiThread(() => IsVisible = visible);
        }

        /// <summary>
        /// Runs the action the owner supplied. Nothing happens when SetListStateAction is null, and
        /// the same applies to RestoreListStateAction below.
        /// </summary>
        public void SetListState()
        {
            SetListStateAction?.Invoke();
        }

        public void RestoreListState()
        {
            RestoreListStateAction?.Invoke();
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Fix listviews safe area, set only visible area.
            if (heightConstraint > Y)
            {
                // With heightConstraint 800 and Y 50, the request is 750 high. With
                // heightConstraint 40 and Y 50, the constraint is returned unchanged. Width always
                // passes through.
                return new SizeRequest(new Xamarin.Forms.Size(widthConstraint, heightConstraint - Y));
            }

            return new SizeRequest(new Xamarin.Forms.Size(widthConstraint, heightConstraint));
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            // A new Y changes what OnMeasure subtracts, so the measure is invalidated before the
            // base handler runs.
            if (propertyName == VisualElement.YProperty.PropertyName)
            {
                InvalidateThis();
            }

            base.OnPropertyChanged(propertyName);
        }

        public void ItemLongClick(int position)
        {
        }

        private void OnWkListViewUnfocused(object sender, FocusEventArgs e)
        {
            // Forwards to the stored callback with EventArgs.Empty, so the callback never receives
            // the FocusEventArgs.
            _onUnfocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        private void OnWkListViewFocused(object sender, FocusEventArgs e)
        {
            _onFocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        public HashSet<string> GetKeys()
        {
            return _sectionsKeys;
        }
    }
}
