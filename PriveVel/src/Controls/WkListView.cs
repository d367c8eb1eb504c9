/*
 * Shows the rows of a DataRow list adapter in a Xamarin.Forms list view, with each row drawn as a
 * one-row grid. The constructor copies the adapter's rows into an array used as ItemsSource and
 * gives the adapter a weak reference back to the view. It also installs a template that fills each
 * row's grid through cell renderers. GetCellRenderers picks those renderers once, from the column
 * types of the first row. SetupContent records the wrapper for each realized row index, and the
 * tap and long-click handlers look it up there. They tag it with the row's first primary key
 * value, or its position, then raise the adapter's event. Most visual changes are posted through
 * Thread.RunOnUiThread.
 */
using FFImageLoading.Forms;
using Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using JalreRio;
using PriveVel.Utils;
using Xamarin.Forms;
using Grid = Xamarin.Forms.Grid;
using ListView = Xamarin.Forms.ListView;
using TextAlignment = Xamarin.Forms.TextAlignment;
using static Xamarin.Essentials.Permissions;
using System.Linq;

namespace PriveVel.Controls
{  
    public class WkListView : ListView, IWkGrafikElement, IWkHasElementSize, IWkCanScrollTo
    {
        /// <summary>
        /// Posts InvalidateMeasure to the UI thread so OnMeasure runs again; OnPropertyChanged
        /// calls this whenever Y changes.
        /// </summary>
        public void InvalidateThis()
        {
            PriveVel.Utils.Thread.RunOnUiThread(() =>
            {
                InvalidateMeasure();
            });
        }

        /// <summary>
        /// Two-way bindable padding; its change callback writes the new value straight back to the
        /// same property.
        /// </summary>
        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(WkListView), default(Thickness), BindingMode.TwoWay, validateValue: null, OnPaddingPropertyChanged);
        
        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }
        
        /// <summary>
        /// The constructor and the tap handlers cast this to WkDataItemAdapter&lt;DataRow&gt;, so
        /// the constructor's cast throws for any other implementation.
        /// </summary>
        private readonly IWkListAdapter<DataRow> _itemSource;

        private readonly LayoutRuleList _layoutRules;
        private readonly LayoutRuleList _layoutRulesLandscape;
        private readonly WkGrafikHandler _wkElementHandler;
        /// <summary>
        /// Built lazily by GetCellRenderers and then reused for every row; it stays null while the
        /// adapter is empty, so later template calls try again.
        /// </summary>
        private CellRenderer[] _cellRenderers;
        /// <summary>
        /// Set by SetOnFocus and cleared by RemoveAllEvents; OnWkListViewFocused and
        /// OnWkListViewUnfocused forward to these.
        /// </summary>
        private EventHandler _onFocusEvh;
        private EventHandler _onUnfocusEvh;

        /// <summary>
        /// Maps a row index to the wrapper SetupContent last built for it; the tap lookups throw
        /// KeyNotFoundException for an index that was never set up.
        /// </summary>
        private readonly Dictionary<int, WkTableRowWrapper> _wrappers = new Dictionary<int, WkTableRowWrapper>();

        public WkListView(WkGrafikHandler elementHandler, string name, int id, LayoutRuleList layoutRules,
            LayoutRuleList layoutRulesLandscape, WkElementProperties elementProperties, IWkListAdapter<DataRow> itemSource)
        {
            // The adapter keeps only a weak reference back to this view, so the view stays
            // collectable even while the adapter holds it.
            _itemSource = itemSource;
            ((WkDataItemAdapter<DataRow>)_itemSource).ListViewReference = new WeakReference<WkListView>(this);
            Name = name;
            Id = id;
            _layoutRules = layoutRules;
            _layoutRulesLandscape = layoutRulesLandscape;
            _wkElementHandler = elementHandler;
            ElementProperties = elementProperties;

            // Positive sizes are kept and anything else becomes -2, for example width 120 stays
            // 120 while width 0 or missing properties give -2.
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

            // Runs once per realized row: the margin comes from RowMargin, or is 0 horizontal and
            // 4 vertical without one, and each renderer adds one grid column; with no renderers
            // the grid stays empty.
            var cellTemplate = new DataTemplate(() =>
            {
                var margin = (ElementProperties?.ListViewSetting?.RowMargin is null)
                    ? new Thickness(0, 4)
                    : new Thickness(
                        ElementProperties.ListViewSetting.RowMargin.Left,
                        ElementProperties.ListViewSetting.RowMargin.Top,
                        ElementProperties.ListViewSetting.RowMargin.Right,
                        ElementProperties.ListViewSetting.RowMargin.Bottom);

                var xFormsGrid = new Grid() { Margin = margin};
                var cellRenderers = GetCellRenderers();
                if (cellRenderers != null)
                {
                    foreach (var renderer in cellRenderers)
                    {
                        renderer.AddCell(xFormsGrid);
                    }
                }

                return new WkTableRowWrapper()
                {
                    View = xFormsGrid,
                };
            });
            // ItemsSource holds a copy of the adapter's rows as they are at construction; the
            // DataRow objects themselves are shared, which ScrollToPosition relies on when it
            // passes _itemSource[pos].
            var itemsListValues = new DataRow[itemSource.Count];
            for (var i = 0; i < itemSource.Count; i++)
            {
                itemsListValues[i] = itemSource[i];
            }

            ItemsSource = itemsListValues;
            ItemTemplate = cellTemplate;
            SeparatorVisibility = SeparatorVisibility.None;
            
            BackgroundColor = Color.Transparent;
            
            ItemTapped += WkListView_ItemTapped;

            // Rows are sized to their grid content, so margins, icon widths and font sizes decide
            // each row's height.
            HasUnevenRows = true;
            
            if (elementProperties?.Margin != null)
            {
                Margin = new Thickness(
                    elementProperties.Margin.Left,
                    elementProperties.Margin.Top,
                    elementProperties.Margin.Right,
                    elementProperties.Margin.Bottom
                );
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

        /// <summary>
        /// Clamps into range before scrolling, for example with 5 rows pos 9 becomes 4 and pos -3
        /// becomes 0; with no rows nothing happens.
        /// </summary>
        public void ScrollToPosition(int pos)
        {
            if (_itemSource.Count == 0) return;

            if (pos < 0)
                pos = 0;
            else if (pos >= _itemSource.Count)
                pos = _itemSource.Count - 1;

            ScrollTo(_itemSource[pos], Xamarin.Forms.ScrollToPosition.MakeVisible, false);
        }
        
        public void AddElementToView(IWkHasAddView sender)
        {
            sender.AddView(this, _layoutRules, _layoutRulesLandscape);
        }

        /// <summary>
        /// Only acts when the handler has a RelativeLayout registered as "MAINLAYOUT"; otherwise
        /// the call does nothing.
        /// </summary>
        public void BringtoFront()
        {
            (_wkElementHandler?.Get("MAINLAYOUT") as RelativeLayout)?.RaiseChild(this);
        }

        public void ClearFocus()
        {
            Thread.RunOnUiThread(Unfocus);
        }

        public void Dispose()
        {
            RemoveAllEvents();
        }

        public void DoFocus(int iInputMethod)
        {
            Thread.RunOnUiThread(() => { this.Focus(); });
        }

        public object GetParent()
        {
            return Parent;
        }

        public void Minimized(bool minimized)
        {
            throw new WkNotImplementedException(CWKLNG.NOWKT("WkListView - Minimized not tested"));
        }

        /// <summary>
        /// Detaches both forwarders only if some handler was set, and clears both stored handlers
        /// together.
        /// </summary>
        public void RemoveAllEvents()
        {
            if (_onFocusEvh != null || _onUnfocusEvh != null)
            {
                _onFocusEvh = null;
                _onUnfocusEvh = null;

                Focused -= OnWkListViewFocused;
                Unfocused -= OnWkListViewUnfocused;
            }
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
            Thread.RunOnUiThread(() =>
            {
                if (night)
                {
                    BackgroundColor = Color.Black;
                }
                else
                {
                    BackgroundColor = Color.Transparent;
                }
            });
        }

        /// <summary>
        /// Unsubscribing first means repeated calls leave exactly one subscription per event while
        /// the stored handlers are replaced.
        /// </summary>
        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
            _onFocusEvh = evh;
            _onUnfocusEvh = unfocusEvh;

            Focused -= OnWkListViewFocused;
            Unfocused -= OnWkListViewUnfocused;
            Focused += OnWkListViewFocused;
            Unfocused += OnWkListViewUnfocused;
        }
        
        /// <summary>
        /// On becoming visible, night mode is applied again through a second posted action; hiding
        /// leaves the background as it was.
        /// </summary>
        public void Visible(bool visible)
        {
            Thread.RunOnUiThread(() =>
            {
                IsVisible = visible;
                if (!visible)
                {
                    return;
                }

                if (WkDisplayMode.NightMode(this))
                {
                    SetNightMode(true);
                }
            });
        }

        public void SetListState()
        {
            SetListStateAction?.Invoke();
        }

        public void RestoreListState()
        {
            RestoreListStateAction?.Invoke();
        }

        /// <summary>
        /// Decides each column's renderer from the value types in the first row and skips primary
        /// key columns, so the data index and the grid column can differ. Example: for a row [key,
        /// WkDrawable, "Name"] with column 0 as the key, the result is ImageCellRenderer(1, 0)
        /// followed by LabelCellRenderer(2, 1). It returns null for a non-WkDataItemAdapter source
        /// or an empty one.
        /// </summary>
        CellRenderer[] GetCellRenderers()
        {
            if (_cellRenderers != null)
            {
                return _cellRenderers;
            }

            if (!(_itemSource is WkDataItemAdapter<DataRow> wkDataItemAdapter))
            {
                return null;
            }

            if (_itemSource.Count == 0)
            {
                return null;
            }

            var renderers = new List<CellRenderer>();
            var column = 0;

            for (var i = 0; i < _itemSource[0].ItemArray.Length; i++)
            {
                if (wkDataItemAdapter.IsPrimaryKey(i))
                {
                    continue;
                }

                if (_itemSource[0].ItemArray[i] is WkDrawable)
                {
                    renderers.Add(new ImageCellRenderer(i, column++, ElementProperties?.ListViewSetting?.ImageAlignment));
                }
                else if (_itemSource[0].ItemArray[i] is WKSvgImage)
                {
                    renderers.Add(new SvgImageCellRenderer(i, column++,
                        ElementProperties?.ListViewSetting?.ImageAlignment));
                }
                else
                {
                    // Every text column shares the adapter's alignment. Start maps to Start, and
                    // any other value maps to End.
                    var alignment = (_itemSource as WkDataItemAdapter<DataRow> == null ||
                                    (_itemSource as WkDataItemAdapter<DataRow>)!.Alignment == (int)Alignment.Start)
                                    ? TextAlignment.Start : TextAlignment.End;
                    renderers.Add(new LabelCellRenderer(i, column++, alignment, ElementProperties));
                }
            }

            _cellRenderers = renderers.ToArray();

            return _cellRenderers;
        }

        static void OnPaddingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            Thickness thickness = (Thickness)bindable.GetValue(PaddingProperty);
            thickness = (Thickness)newValue;
            bindable.SetValue(PaddingProperty, thickness);
        }

        /// <summary>
        /// Shrinks the height by the view's Y offset when the constraint allows it, for example
        /// constraint 800 with Y 120 requests 680, while constraint 100 with Y 120 keeps 100; the
        /// width constraint is passed through.
        /// </summary>
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            if (heightConstraint > Y)
            {
                return new SizeRequest(new Size(widthConstraint, heightConstraint - Y));
            }

            return new SizeRequest(new Size(widthConstraint, heightConstraint));
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            // A Y change affects OnMeasure's result, so measurement is invalidated before base
            // handling raises the change.
            if (propertyName == YProperty.PropertyName)
            {
                InvalidateThis();
            }

            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Replaces any earlier entry for this index, since cells can be set up again for the same
        /// position. The cast assumes the template's WkTableRowWrapper, which the constructor's
        /// template always returns.
        /// </summary>
        protected override void SetupContent(Cell content, int index)
        {
            base.SetupContent(content, index);
                if (_wrappers.ContainsKey(index))
                {
                    _wrappers.Remove(index);
                }

                var w = (WkTableRowWrapper) content;
                w.Position = index;
                _wrappers.Add(index, w);
        }

        protected override void UnhookContent(Cell content)
        {
            base.UnhookContent(content);
        }

        /// <summary>
        /// Tags the row's wrapper with a one-element string array and raises OnLongClickEvent with
        /// it. The value is the row's first key column, for example a key of 42 gives ["42"], or
        /// the position text when the adapter reports no key columns.
        /// </summary>
        public void ItemLongClick(int position)
        {
            var wkDataItemAdapter = _itemSource as WkDataItemAdapter<DataRow>;

            var wrapper = _wrappers[position];

            var keyIDs = wkDataItemAdapter.GetPrimaryKeyColumnIds();
            if (keyIDs != null)
            {
                wrapper.Tag = new Holder<string[]>(new[] {_itemSource[position].ItemArray[keyIDs[0]].ToString()});
            }
            else
            {
                wrapper.Tag = new Holder<string[]>(new[] { position.ToString() });
            }
            wkDataItemAdapter.OnLongClickEvent?.Invoke(wrapper, EventArgs.Empty);
        }

        /// <summary>
        /// Same tagging as ItemLongClick, but OnClickEvent is invoked without a null check and
        /// receives the ItemTappedEventArgs.
        /// </summary>
        void WkListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var wkDataItemAdapter = _itemSource as WkDataItemAdapter<DataRow>;

            var wrapper = _wrappers[e.ItemIndex];

            var keyIDs = wkDataItemAdapter.GetPrimaryKeyColumnIds();
            if (keyIDs != null)
            {
                wrapper.Tag = new Holder<string[]>(new[] { _itemSource[e.ItemIndex].ItemArray[keyIDs[0]].ToString() });
            }
            else
            {
                wrapper.Tag = new Holder<string[]>(new[] { e.ItemIndex.ToString() });
            }

            wkDataItemAdapter.OnClickEvent(wrapper, e);
        }

        void OnWkListViewUnfocused(object sender, FocusEventArgs e)
        {
            _onUnfocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        void OnWkListViewFocused(object sender, FocusEventArgs e)
        {
            _onFocusEvh?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// DataIndex is the ItemArray index a cell binds to, and Column is the grid column it
        /// occupies.
        /// </summary>
        abstract class CellRenderer
        {
            public abstract void AddCell(Grid grid);

            protected CellRenderer(int dataIndex, int columnm)
            {
                DataIndex = dataIndex;
                Column = columnm;
            }

            public int Column { get; }
            public int DataIndex { get; }

            /// <summary>
            /// Any value other than Start, Center or End maps to Center.
            /// </summary>
            protected static LayoutOptions GetLayoutOptions(Alignment alignment)
            {
                switch (alignment)
                {
                    case Alignment.Start:
                        return LayoutOptions.Start;
                    case Alignment.Center:
                        return LayoutOptions.Center;
                    case Alignment.End:
                        return LayoutOptions.End;
                }

                return LayoutOptions.Center;
            }
        }

        class ImageCellRenderer : CellRenderer
        {
            private readonly Alignment _layoutAlignment;

            public ImageCellRenderer(int dataIndex, int columnm, Alignment? layoutAlignment) : base(dataIndex, columnm)
            {
                _layoutAlignment = layoutAlignment ?? Alignment.Center;
            }

            /// <summary>
            /// Binds to the Source of the drawable stored in the row's ItemArray at DataIndex. The
            /// column has a fixed width of PreferredIconSize / Density, for example 48 / 2 gives
            /// 24.
            /// </summary>
            public override void AddCell(Grid grid)
            {
                var image = new WkDrawable(null, string.Empty, 0, null, null, null);
                image.SetBinding(Image.SourceProperty, $"ItemArray[{DataIndex}].Source");
                image.VerticalOptions = GetLayoutOptions(_layoutAlignment);
                float width = (WkEnvironment.Instance.PreferredIconSize / WkEnvironment.Instance.Density);
                var colDef = new ColumnDefinition();
                colDef.Width = new GridLength(width);
                grid.ColumnDefinitions.Add(colDef);
                grid.Children.Add(image, Column, 0);
            }
        }

        class SvgImageCellRenderer : CellRenderer
        {
            private readonly Alignment _layoutAlignment;
            
            public SvgImageCellRenderer(int dataIndex, int columnm, Alignment? layoutAlignment) :
                base(dataIndex, columnm)
            {
                _layoutAlignment = layoutAlignment ?? Alignment.Center;
            }

            public override void AddCell(Grid grid)
            {
                // Same as the bitmap image renderer, but it binds CachedImage's source property on
                // an SVG image view.
                var wkSvgImage = new WKSvgImage();
                wkSvgImage.SetBinding(CachedImage.SourceProperty, $"ItemArray[{DataIndex}].Source");
                wkSvgImage.VerticalOptions = GetLayoutOptions(_layoutAlignment);
                float width = (WkEnvironment.Instance.PreferredIconSize / WkEnvironment.Instance.Density);
                var colDef = new ColumnDefinition();
                colDef.Width = new GridLength(width);
                grid.ColumnDefinitions.Add(colDef);
                grid.Children.Add(wkSvgImage, Column, 0);
            }
        }

        class LabelCellRenderer : CellRenderer
        {
            private readonly TextAlignment _horizontalTextAlignment;
            private readonly WkElementProperties _props;

            public LabelCellRenderer(int dataIndex, int columnm, TextAlignment horizontalTextAlignment, WkElementProperties props) : base(dataIndex, columnm)
            {
                _horizontalTextAlignment = horizontalTextAlignment;
                _props = props;
            }

            /// <summary>
            /// Font, size and color fall back to app-wide settings when the element properties give
            /// none. The color is a dynamic resource, so theme resource changes reach existing
            /// rows. Star columns split the width left after image columns equally among the text
            /// columns.
            /// </summary>
            public override void AddCell(Grid grid)
            {
                var label = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = _horizontalTextAlignment
                };

                if (!string.IsNullOrEmpty(XFormsWkResources.Instance.CustomFont))
                {
                    label.FontFamily = XFormsWkResources.Instance.CustomFont;
                }
                
                if (_props != null && _props.TextSize > 0)
                {
                    label.FontSize = _props.TextSize;
                }
                else
                {
                    label.FontSize = WkEnvironment.Instance.PreferredTextSize;
                }
                
                if (!string.IsNullOrEmpty(_props?.TextColorKey))
                {
                    label.SetDynamicResource(Label.TextColorProperty, _props.TextColorKey);
                }
                else
                {
                    label.SetDynamicResource(Label.TextColorProperty, XFormsWkResources.Instance.TextDarkColorKey);
                }

                label.SetBinding(Label.TextProperty, $"ItemArray[{DataIndex}]");

                grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
                grid.Children.Add(label, Column, 0);
            }
        }
    }

    /// <summary>
    /// Immutable one-value wrapper; the row wrappers' Tag holds one of these carrying the key or
    /// position strings.
    /// </summary>
    class Holder<T> : IWkHolder<T>
    {
        public Holder(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
