/*
 * Builds a tabbed title view for an action bar: a row of tab frames inside a rounded bordered
 * frame, with a small badge under it that shows the current dialog number. Tabs are registered
 * with AddTab and read once when InitTitleView builds the view. Select goes through
 * SelectWOscroll, which recolors every tab, notifies the old and new pages, passes the new page's
 * menu bar up and updates the badge. It then scrolls the chosen tab into view, or defers the
 * scroll until OnActionBarSetted. With more than two tabs the row sits in a horizontal ScrollView,
 * with gradient fades at its edges that follow the scroll position and the navigation bar color.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Interfaces;
using PageBase;
using JalreRio;
using PriveVel.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;
using Thread = PriveVel.Utils.Thread;

namespace PriveVel.Controls
{
    public class WkActionBarTab : WkActionBarStandard, IWkActionBarTab
    {
        /// <summary>
        /// Fixed width of the centered grid, used only when the display is at or below
        /// ScreenWidthThreshold.
        /// </summary>
        private const double ActionBarWidth = 200;
        /// <summary>
        /// Lower bound, in device-independent units, for the width of each tab frame.
        /// </summary>
        private const double MinimumTabWidth = 88;
        /// <summary>
        /// Compared against DeviceDisplay.MainDisplayInfo.Width, which is reported in physical
        /// pixels.
        /// </summary>
        private const double ScreenWidthThreshold = 1080;
        /// <summary>
        /// Measures text width in pixels; InitTitleView divides the result by the display density.
        /// </summary>
        private readonly IMeasureSizeService measureSizeService;
        /// <summary>
        /// Tabs in the order they were added, which is also their order on screen.
        /// </summary>
        private List<Tab> _tabs = new List<Tab>();
        /// <summary>
        /// Stays null until InitTitleView runs, so SelectWOscroll checks it before updating the
        /// badge text.
        /// </summary>
        private Label _dlgNumberLabel;
        /// <summary>
        /// This field and the next three are created only when there are more than two tabs;
        /// otherwise they stay null, and the handlers and Dispose check for that.
        /// </summary>
        private ScrollView _scrollView;
        private NavigationPage _navPage;
        private BoxView _leftBorder;
        private BoxView _rightBorder;

        public WkActionBarTab(WkGrafikHandler wkGrafikHandler) : base(wkGrafikHandler)
        {
            measureSizeService = DependencyService.Resolve<IMeasureSizeService>();
        }

        /// <summary>
        /// Reads _tabs at call time, so tabs added after this runs get no frame or label. Returns a
        /// vertical stack holding the tab strip followed by the dialog-number badge.
        /// </summary>
        protected override View InitTitleView()
        {
            StackLayout aSL = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Spacing = 0
            };
            // On wide displays the strip gets side padding instead of a fixed width.
            if (DeviceDisplay.MainDisplayInfo.Width > ScreenWidthThreshold)
            {
                aSL.Padding = new Thickness(50, 0);
            }

            // Three columns (auto, star, auto): the tab content spans all three, and the fade
            // boxes sit in the outer auto columns on top of it.
            Grid centeredLayout = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = 0,
                BackgroundColor = Color.Transparent,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
            };

            // On narrow displays the strip is pinned to 200 units; wider displays size it to its
            // content and center it.
            if (DeviceDisplay.MainDisplayInfo.Width <= ScreenWidthThreshold)
            {
                centeredLayout.WidthRequest = ActionBarWidth;
            }

            if (_tabs.Count > 2)
            {
                _scrollView = new ScrollView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    Orientation = ScrollOrientation.Horizontal,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(0, 0, 0, 0)
                };

                Grid.SetColumn(_scrollView, 0);
                Grid.SetColumnSpan(_scrollView, 3);

                centeredLayout.Children.Add(_scrollView);

                // The cast throws InvalidCastException if the main page is not a NavigationPage;
                // the reference is kept so Dispose can unsubscribe.
                _navPage = (NavigationPage)Application.Current.MainPage;

                // The fades start hidden; ScrollView_Scrolled and ScrollView_LayoutChanged decide
                // when each one shows.
                _leftBorder = new BoxView
                {
                    WidthRequest = 10,
                    IsVisible = false
                };

                _rightBorder = new BoxView
                {
                    WidthRequest = 10,
                    IsVisible = false
                };

                // Must run after both boxes exist, because InitAlphaBordersBackground returns
                // early if either is null.
                InitAlphaBordersBackground();

                Grid.SetColumn(_leftBorder, 0);
                Grid.SetColumn(_rightBorder, 2);

                // Added after the scroll view, so the fades are drawn over the tab row.
                centeredLayout.Children.Add(_leftBorder);
                centeredLayout.Children.Add(_rightBorder);

                _scrollView.Scrolled += ScrollView_Scrolled;
                _scrollView.LayoutChanged += ScrollView_LayoutChanged;
                // Recolors the fades when the bar color changes; this handler is removed in
                // Dispose.
                _navPage.PropertyChanged += NavPage_PropertyChanged;
            }

            if (WkEnvironment.Instance.OS == WkEnvironment.OS_IOS)
            {
                centeredLayout.Margin = 0;
            }

            Xamarin.Forms.PancakeView.PancakeView borderframe = new Xamarin.Forms.PancakeView.PancakeView { CornerRadius = 15, Padding = 0, BorderThickness = 1, HasShadow = false };
            borderframe.SetDynamicResource(Xamarin.Forms.PancakeView.PancakeView.BorderColorProperty, XFormsWkResources.Instance.TabBarBorderColorKey);

            // With scrolling, the bordered frame becomes the scrollable content; without it, the
            // frame spans the whole grid.
            if (_tabs.Count > 2)
            {
                _scrollView.Content = borderframe;
            }
            else
            {
                Grid.SetColumn(borderframe, 0);
                Grid.SetColumnSpan(borderframe, 3);

                centeredLayout.Children.Add(borderframe);
            }

            StackLayout horizontalSL = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 1
            };

            // With Spacing 1, the stack's active-color background shows through the 1-unit gaps
            // and forms separators between the tabs.
            horizontalSL.SetDynamicResource(VisualElement.BackgroundColorProperty, XFormsWkResources.Instance.ActiveColorKey);

            borderframe.Content = horizontalSL;

            // Notebook-Tabs
            int tabFontSize = WkEnvironment.Instance.PreferredTextSize;
            // Caps the tab font: a preferred size of 22 becomes 18, while 14 stays 14.
            int tabFontSizeMax = 18;
            if (tabFontSize > tabFontSizeMax)
            {
                tabFontSize = tabFontSizeMax;
            }

            foreach (Tab tab in _tabs)
            {
                Frame tabFrame = new Frame
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 31,
                    HasShadow = false,
                    Padding = 1,
                    CornerRadius = 0
                };
                // Starting colors match those SelectWOscroll applies: the active color for the
                // current page and the secondary color for the others.
                if (AktuelleTabPage == tab.TabPage)
                {
                    tabFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, XFormsWkResources.Instance.ActiveColorKey);
                }
                else
                {
                    tabFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, XFormsWkResources.Instance.SecondaryColorKey);
                }

                Label tabLabel = new Label
                {
                    Text = tab.Title,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontFamily = XFormsWkResources.Instance.CustomFont,
                    FontSize = tabFontSize,
                    MaxLines = 1,
                    HeightRequest = 30,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                tabLabel.SetDynamicResource(Label.TextColorProperty, AktuelleTabPage == tab.TabPage ? XFormsWkResources.Instance.TextLightColorKey : XFormsWkResources.Instance.TextDarkColorKey);

                WkElementProperties wkElementProperties = WkElementProperties.Create();
                wkElementProperties.SetTextSize((int)tabLabel.FontSize);
                wkElementProperties.SetFontFamily(tabLabel.FontFamily);

                // Converts the measured pixel width to units. For example, 150 px at density 2.0
                // is 75, which is raised to 88; 300 px gives 150, which is kept.
                double widthDP = (double)measureSizeService.MeasureWidth(tab.Title, wkElementProperties) / WkEnvironment.Instance.Density;
                double adjustedWidth = widthDP < MinimumTabWidth ? MinimumTabWidth : widthDP;
                tabFrame.WidthRequest = adjustedWidth;

                tabFrame.Content = tabLabel;
                // The frame and label are stored on the Tab so that SelectWOscroll can recolor
                // them and Select(old, new) can rename them later.
                tab.TabFrame = tabFrame;
                tab.TabLabel = tabLabel;
                tabFrame.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1,
                    Command = new Command(() =>
                    {
                        // The tab's TabPage is read at tap time, so a page swapped in by
                        // Select(flayout, newflayout) is the one selected.
                        Select(tab.TabPage);
                        tab.Handler?.Invoke(tab.TabPage, WkTabEventArgs.Selected);
                    })
                });
                horizontalSL.Children.Add(tabFrame);
            }

            // Notebook-Handle
            int pilMrg = WkEnvironment.Instance.OS == WkEnvironment.OS_IOS
                         && _tabs.Count > 2
                ? -18
                : -9;

            // Border allowance used in the badge label's vertical padding: 0 on iOS, 1 elsewhere.
            int borderW = WkEnvironment.Instance.OS == WkEnvironment.OS_IOS ? 0 : 1;

            // An 18-high frame with radius 9 forms a pill; the negative top margin (-18 on iOS
            // with scrolling, -9 otherwise) pulls it up to overlap the bottom of the tab strip.
            Frame dlgNumberFrame = new Frame
            {
                HasShadow = false,
                BackgroundColor = Color.White,
                BorderColor = Color.Black,
                CornerRadius = 9,
                HeightRequest = 18,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(8, 0.0, 8, 0),
                Margin = new Thickness(0, pilMrg, 0, 0)
            };
            // This dynamic resource replaces the White background set just above.
            dlgNumberFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, XFormsWkResources.Instance.SecondaryColorKey);

            // Nummer des aktuellen Fensters (Dialog) für "Icon-Fenster" ... ist im Desktop das Icon in der Taskbar
            string strDlgNummer = "xxx";

            // "xxx" stays if no page is selected yet or the current page is not a WkBasicDialog.
            // The "000" format pads the number: 7 becomes "007", while 1234 stays "1234".
            if (AktuelleTabPage is WkBasicDialog dialog)
            {
                strDlgNummer = dialog.DialogNummer.ToString("000");
            }

            // Schriftgröße berechnen
            int thumbFontSize = WkEnvironment.Instance.PreferredTextSizeSmall;
            // Caps the badge font: preferred sizes above 11 are clamped to 11.
            int thumbFontSizeMax = 11;
            if (thumbFontSize > thumbFontSizeMax)
            {
                thumbFontSize = thumbFontSizeMax;
            }

            _dlgNumberLabel = new Label
            {
                Text = strDlgNummer,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = thumbFontSize,
                FontFamily = XFormsWkResources.Instance.CustomFont
            };
            _dlgNumberLabel.SetDynamicResource(Label.TextColorProperty, XFormsWkResources.Instance.TextDarkColorKey);

            StackLayout numberHolder = new StackLayout();
            numberHolder.Children.Add(_dlgNumberLabel);
            // Centers the label vertically in the 18-high pill. A 14-high label gives v = 2; with
            // borderW 1 that yields top padding 1 and bottom padding -1. The handler also sets the
            // frame's bottom margin to 1.
            _dlgNumberLabel.SizeChanged += (s, e) =>
            {
                double v = (dlgNumberFrame.HeightRequest - ((Label)s).Height) / 2;
                numberHolder.Padding = new Thickness(0, (v - borderW), 0, (-v + borderW));
                dlgNumberFrame.Margin = new Thickness(0, pilMrg, 0, 1);
            };

            dlgNumberFrame.Content = numberHolder;

            aSL.Children.Add(centeredLayout);
            aSL.Children.Add(dlgNumberFrame);

            // Limits each tab to half the strip's width. With a 200-wide strip, any tab wider than
            // 100 is set to 100. Calls made before layout, when the width is 0 or less, are
            // ignored.
            centeredLayout.SizeChanged += (s, e) =>
            {
                if (centeredLayout.Width <= 0)
                {
                    return;
                }

                foreach (View child in horizontalSL.Children)
                {
                    if (child.Width > centeredLayout.Width / 2)
                    {
                        Thread.RunOnUiThread(() => { child.WidthRequest = centeredLayout.Width / 2; });
                    }
                }
            };

            return aSL;
        }

        /// <summary>
        /// Set only by SelectWOscroll; null until the first successful selection.
        /// </summary>
        public IWkTabPage AktuelleTabPage { get; private set; }

        /// <summary>
        /// Holds a tab selected before the action bar was set, so it can be scrolled to once the
        /// bar exists; it is consumed once.
        /// </summary>
        private Tab _initialSelectedTab;

        /// <summary>
        /// Performs the deferred scroll. On iOS it runs once after 100 ms, because returning false
        /// stops the timer. The frame is copied to a local first, because the field is cleared
        /// before the timer fires.
        /// </summary>
        protected override void OnActionBarSetted()
        {
            base.OnActionBarSetted();
            if (_initialSelectedTab != null)
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    Frame inmutable = _initialSelectedTab.TabFrame;
                    Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
                    {
                        ShowViewInScrollView(inmutable);
                        return false;
                    });
                }
                else
                {
                    ShowViewInScrollView(_initialSelectedTab.TabFrame);
                }
                _initialSelectedTab = null;
            }
        }

        /// <summary>
        /// Disposes every page but leaves the entries in _tabs, unlike Dispose, which also clears
        /// the list.
        /// </summary>
        public void RemoveAllTabpages()
        {
            foreach (Tab tab in _tabs)
            {
                tab.TabPage?.Dispose();
            }
        }

        /// <summary>
        /// Only appends and does not check for duplicates. It has to run before InitTitleView for
        /// the tab to get a frame.
        /// </summary>
        public void AddTab(string txt, EventHandler evhTabListener, IWkTabPage flayout)
        {
            _tabs.Add(new Tab(txt, evhTabListener, flayout));
        }

        /// <summary>
        /// Highlights the tab and makes the page current, then scrolls it into view if the bar is
        /// set. Otherwise it stores the tab for OnActionBarSetted; a null or unknown page stores
        /// null.
        /// </summary>
        public void Select(IWkTabPage flayout)
        {
            Tab newTab = SelectWOscroll(flayout);

            if (ActionBarSetted)
            {
                ShowViewInScrollView(newTab?.TabFrame);
            }
            else
            {
                _initialSelectedTab = newTab;
            }
        }

        /// <summary>
        /// Replaces flayout's slot with newflayout; if either argument is null, the call falls back
        /// to a plain Select of the other one.
        /// </summary>
        public void Select(IWkTabPage flayout, IWkTabPage newflayout)
        {
            if (newflayout == null)
            {
                Select(flayout);
                return;
            }

            if (flayout == null)
            {
                Select(newflayout);
                return;
            }

            // If no tab holds flayout, nothing happens and newflayout is not selected either.
            Tab updatedNotetab = _tabs.FirstOrDefault(x => x.TabPage == flayout);
            if (updatedNotetab != null)
            {
                // The slot now points to the new page. Only the visible label text changes to
                // TabName; the read-only Title keeps the old text.
                updatedNotetab.TabPage = newflayout;
                Thread.RunOnUiThread(() =>
                {
                    if (updatedNotetab != null && updatedNotetab.TabLabel != null)
                    {
                        updatedNotetab.TabLabel.Text = newflayout.TabName;
                    }
                });
                // The old page is disposed after the slot is redirected and before the new page is
                // selected.
                flayout.Dispose();
                Select(newflayout);
            }
        }

        /// <summary>
        /// Disposes the pages, empties the list and detaches the scroll and navigation handlers,
        /// then calls base disposal.
        /// </summary>
        public void Dispose()
        {
            foreach (Tab tab in _tabs)
            {
                tab.TabPage?.Dispose();
            }
            _tabs.Clear();
            if (_scrollView != null)
            {
                _scrollView.Scrolled -= ScrollView_Scrolled;
                _scrollView.LayoutChanged -= ScrollView_LayoutChanged;
            }
            if(_navPage != null)
            {
                _navPage.PropertyChanged -= NavPage_PropertyChanged;
            }
            base.Dispose();
        }

        /// <summary>
        /// Does nothing with two or fewer tabs, since there is then no scroll view, or when the tab
        /// has no frame. Otherwise it centers the view without animation on the UI thread.
        /// </summary>
        private void ShowViewInScrollView(View view)
        {
            if (view == null || _scrollView == null)
            {
                return;
            }

            Thread.RunOnUiThread(async () =>
            {
                await _scrollView?.ScrollToAsync(view, ScrollToPosition.Center, false);
            });
        }

        /// <summary>
        /// A null page returns null and changes nothing. Otherwise the page must be a WkBasicDialog
        /// whose GrafikLayout is a WkLayout and whose adapter is an XFormsGrafikAdapter, or the
        /// casts below throw.
        /// </summary>
        private Tab SelectWOscroll(IWkTabPage tabPage)
        {
            if (tabPage == null)
            {
                return null;
            }

            AktuelleTabPage?.OnUnselectTabpage();

            foreach (Tab tab in _tabs)
            {
                // Resets every tab to the unselected colors before highlighting the chosen one, so
                // only one tab stays highlighted.
                tab.TabFrame?.SetDynamicResource(VisualElement.BackgroundColorProperty, XFormsWkResources.Instance.SecondaryColorKey);
                (tab.TabFrame?.Content as Label)?.SetDynamicResource(Label.TextColorProperty, XFormsWkResources.Instance.TextDarkColorKey);
            }

            // A page not found in _tabs gets no highlight, but it still becomes the current page
            // below.
            Tab newTab = _tabs.FirstOrDefault(x => x.TabPage == tabPage);
            if (newTab != null)
            {
                newTab.TabFrame?.SetDynamicResource(VisualElement.BackgroundColorProperty, XFormsWkResources.Instance.ActiveColorKey);
                (newTab.TabFrame?.Content as Label)?.SetDynamicResource(Label.TextColorProperty, XFormsWkResources.Instance.TextLightColorKey);
            }

            tabPage.ResumePageLayout();
            tabPage.OnSelectTabpage();

            // Passes the selected dialog's menu bar to the parent adapter, if there is one.
            WkMenueBar menueBar = ((WkLayout)((WkBasicDialog)tabPage).GrafikLayout).MenueBar;
            ((XFormsGrafikAdapter)((WkBasicDialog)tabPage).m_GrafikAdapter).ParentAdapter?.SetMenueBar(menueBar);
            AktuelleTabPage = tabPage;

            // The badge is updated only once InitTitleView has created its label.
            if (AktuelleTabPage is WkBasicDialog basicDialog && _dlgNumberLabel != null)
            {
                Thread.RunOnUiThread(() =>
                {
                    _dlgNumberLabel.Text = basicDialog.DialogNummer.ToString("000");
                });
            }

            return newTab;
        }

        /// <summary>
        /// The left fade shows once the row is scrolled away from its start, and the right fade
        /// shows while content remains to the right. With content 400 wide in a 200-wide view,
        /// scrollMax is 200, so at ScrollX 200 the right fade hides.
        /// </summary>
        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            Thread.RunOnUiThread(() =>
            {
                double scrollMax = _scrollView.ContentSize.Width - _scrollView.Width;
                _leftBorder.IsVisible = e.ScrollX > 0;
                _rightBorder.IsVisible = scrollMax > e.ScrollX;
            });
        }

        /// <summary>
        /// Sets the right fade's initial state, before any scrolling, by showing it only when the
        /// content is wider than the viewport.
        /// </summary>
        private void ScrollView_LayoutChanged(object sender, EventArgs e)
        {
            if (_rightBorder == null)
            {
                return;
            }

            Thread.RunOnUiThread(() =>
            {
                _rightBorder.IsVisible = _scrollView.ContentSize.Width > _scrollView.Width;
            });
        }

        /// <summary>
        /// Reacts only to changes of the navigation bar's background color.
        /// </summary>
        private void NavPage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BarBackgroundColor")
            {
                InitAlphaBordersBackground();
            }
        }

        /// <summary>
        /// Each fade goes from the opaque bar color at its outer edge to the same RGB with alpha 0
        /// toward the tabs. This makes the tabs seem to vanish into the bar.
        /// </summary>
        private void InitAlphaBordersBackground()
        {
            if (_leftBorder == null || _rightBorder == null)
            {
                return;
            }

            Color backgroundColor = ((NavigationPage)Application.Current.MainPage).BarBackgroundColor;
            _leftBorder.Background = new LinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(1, 0),
                GradientStops =
                {
                    new GradientStop{ Offset = 0, Color = backgroundColor },
                    new GradientStop{ Offset = 1, Color = Color.FromRgba(backgroundColor.R, backgroundColor.G, backgroundColor.B, 0) }
                }
            };
            _rightBorder.Background = new LinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(1, 0),
                GradientStops =
                {
                    new GradientStop{ Offset = 0, Color = Color.FromRgba(backgroundColor.R, backgroundColor.G, backgroundColor.B, 0) },
                    new GradientStop{ Offset = 1, Color = backgroundColor }
                }
            };
        }
    }

    /// <summary>
    /// Per-tab record: Title and Handler are fixed at construction, TabPage can be replaced, and
    /// TabFrame and TabLabel are assigned by InitTitleView.
    /// </summary>
    internal class Tab
    {
        public Tab(string title, EventHandler handler, IWkTabPage tabPage)
        {
            Title = title;
            Handler = handler;
            TabPage = tabPage;
        }

        public string Title { get; }
        public EventHandler Handler { get; }
        public IWkTabPage TabPage { get; set; }
        public Frame TabFrame { get; set; }
        public Label TabLabel { get; set; }
    }
}
