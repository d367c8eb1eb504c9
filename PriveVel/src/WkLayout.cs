/*
 * A RelativeLayout used as a page's main layout: it places child views by constraints converted
 * from pixel sizes and builds the page content around itself. Create sets the graphics adapter;
 * SetContentView then calls GetContentView, which wraps the layout in an AbsoluteLayout with a
 * background image. When the layout is built for scrolling, a StackLayout inside a ScrollView is
 * added between them. If a floating button was supplied, a 60×60 scan button is laid on top.
 * Tapping it checks camera permission, runs a ZXing scan and schedules the result. A long press
 * moves the button between the left and right sides.
 */
using CommonUtilities;
using PriveVel.Controls.Ancillary;
using PriveVel.Effects;
using PriveVel.Utils;

namespace PriveVel
{
    using global::Interfaces;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using JalreRio;

    public class WkLayout : RelativeLayout, IWkGrafikElement, IWkHasElementSize, IWkMayHaveScrollLayout
    {
        /// <summary>
        /// These static defaults are shared by all instances; every constructor call overwrites
        /// TEXT_SIZE and both image sizes from WkEnvironment, so they reflect the most recently
        /// created layout.
        /// </summary>
        public static int TEXT_SIZE = 14;
        public static int PADDING = 2;
        public static int SIZE_IMG_W = 32;
        public static int SIZE_IMG_H = 32;
        /// <summary>
        /// Evaluated once, at type initialization: a quarter of the screen height in pixels,
        /// truncated to int.
        /// </summary>
        public static int SIZE_FOR_RIGHT_BAR = (int)(WkEnvironment.Instance.HeightPixels * 0.25);
        public static bool UseDrawNext = false;

        private XFormsGrafikAdapter grafikAdapter;
        private Xamarin.Forms.AbsoluteLayout m_AbsoluteLayout;
        private FloatingImageButton _floatingButton;

        public WkLayout(bool scrollLayout)
        {
            Name = "MAINLAYOUT";
            // Every instance gets the same fixed name and therefore the same derived Id.
            Id = WkGrafikHandler.ToId(Name);
            ScrollLayout = scrollLayout;
            TEXT_SIZE = WkEnvironment.Instance.PreferredTextSize;
            SIZE_IMG_H = SIZE_IMG_W = WkEnvironment.Instance.PreferredIconCtrlSize;
        }

        public FktDrawNext DrawNext { get; set; }
        public PageBase.WkMenueBar MenueBar { get; private set; }
        public IWkFloatingButton m_FloatingButton { get; private set; }
        public string Name { get; protected set; }
        public bool IsMinimized => false;
        public IWkGrafikElement NextFocusableElement => null;

        public object ReferencingObject { get; set; }
        public bool Activated { get; set; }
        public int width { get; protected set; }
        public int height { get; protected set; }
        public bool ScrollLayout { get; protected set; }
        public int Id { get; set; }
        public Command LongPressCommand { get; set; }

        public void AddElementToView(IWkHasAddView sender)
        {
        }

        public void BringtoFront()
        {
        }


        public void ClearFocus()
        {
            // Focus changes are marshalled to the UI thread because callers may run on other
            // threads.
            Utils.Thread.RunOnUiThread(base.Unfocus);
        }

        public void Dispose()
        {
        }

        public void DoFocus(int iInputMethod)
        {
            Utils.Thread.RunOnUiThread(() => { this.Focus(); });
        }

        public object GetParent()
        {
            return Parent;
        }

        public void InvalidateThis()
        {
            Utils.Thread.RunOnUiThread(() =>
            {
                this.InvalidateMeasure();
                this.InvalidateLayout();
            });
        }

        public void Minimized(bool minimized)
        {
        }

        public void RemoveAllEvents()
        {
        }

        public void SetEnabled(bool enabled)
        {
        }

        public void SetNextFocus(IWkGrafikElement element)
        {
        }

        public void SetNightMode(bool night)
        {
        }

        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh)
        {
        }

        public void Visible(bool visible)
        {
        }

        public void ScrollToEnd()
        {
            if (!ScrollLayout)
            {
                return;
            }

            // Only scrolls when GetContentView has built the ScrollView inside the page layout;
            // otherwise this does nothing.
            View view = m_AbsoluteLayout?.Children.OfType<ScrollView>().FirstOrDefault();
            if (view is ScrollView scrollView)
            {
                // Scrolls, with animation, until the end of this layout is visible. It is posted
                // to the main thread, so ScrollToEnd returns before scrolling happens.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await scrollView.ScrollToAsync(this, ScrollToPosition.End, true);
                });
            }
        }

        public void SetMenueBar(PageBase.WkMenueBar menueBar)
        {
            this.MenueBar = menueBar;
        }

        /// <summary>
        /// Use this factory rather than the constructor: grafikAdapter is only set here, and
        /// SetContentView and the floating-button handlers dereference it.
        /// </summary>
        public static WkLayout Create(bool ScrollLayout, XFormsGrafikAdapter grafikAdapter)
        {
            WkLayout layout = new WkLayout(ScrollLayout);
            layout.grafikAdapter = grafikAdapter;

            if (WkDisplayMode.NightMode(layout))
            {
                layout.SetNightMode(true);
            }
            return layout;
        }

        /// <summary>
        /// Null params place the view at X0/Y0 with its natural size. Width &gt; 0 is pixels
        /// divided by ScaledDensity and clamped so the view ends at the parent's right edge. For
        /// example, Width 300 at density 2 gives 150, but with view.X 100 and parent width 200 it
        /// gives 100. Width -1 fills the parent width. Any other width, and any Height &lt;= 0,
        /// leaves that dimension unconstrained.
        /// </summary>
        public void AddView(View view, WkLayoutParams layoutParams)
        {
            _ = view;
            Constraint xCons;
            Constraint yCons;
            Constraint widthCons = null;
            Constraint heightCons = null;
            if (layoutParams == null)
            {
                xCons = Constraint.RelativeToParent(parent => { return WkLayoutParams.X0; });
                yCons = Constraint.RelativeToParent(parent => { return WkLayoutParams.Y0; });
            }
            else
            {
                xCons = layoutParams.XConstraint;
                yCons = layoutParams.YConstraint;

                if (layoutParams.Width > 0)
                {
                    widthCons = Constraint.RelativeToParent(p =>
                    {
                        var width = layoutParams.Width / WkEnvironment.Instance.ScaledDensity;
                        if ((width + view.X) > p.Width)
                        {
                            return p.Width - view.X;
                        }
                        return width;
                    });
                }
                else if (layoutParams.Width == -1)
                {
                    widthCons = Constraint.RelativeToParent(p =>
                    {
                        return p.Width;
                    });
                }
                if (layoutParams.Height > 0)
                {
                    // Height is converted once, when the view is added; unlike width, it is not
                    // clamped to the parent.
                    heightCons = Constraint.Constant(layoutParams.Height / WkEnvironment.Instance.ScaledDensity);
                }
            }

			// Adding the child is posted to the main thread, so the view is not yet in Children
			// when AddView returns.
			Device.BeginInvokeOnMainThread(() => Children.Add(view, xCons, yCons, widthCons, heightCons));
        }


        /// <summary>
        /// The floating button must be stored before GetContentView runs, because AddFloatingButton
        /// reads m_FloatingButton.
        /// </summary>
        public void SetContentView(PageBase.WkMenueBar menueBar, PageBase.WkToolBar toolBar, IWkFloatingButton floatingButton)
        {
            MenueBar = menueBar;
            m_FloatingButton = floatingButton;

            View view = GetContentView();

            this.grafikAdapter.ContentPage.Content = view;
        }

        public View GetContentView()
        {
            // Sets global padding on left, top and right only; the bottom margin is zero.
            Margin = new Thickness(XFormsWkResources.Instance.GlobalPadding, XFormsWkResources.Instance.GlobalPadding, XFormsWkResources.Instance.GlobalPadding, 0);

            BackgroundColor = Color.Transparent;

            m_AbsoluteLayout = new Xamarin.Forms.AbsoluteLayout();

            m_AbsoluteLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, XFormsWkResources.Instance.BgPrimaryColorKey);

            WKSvgImage bgImage = new WKSvgImage { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Aspect = Aspect.AspectFill };
            // If the background image fails to load, it is hidden on the UI thread so the
            // AbsoluteLayout's background color shows instead.
            bgImage.Error += (s, e) =>
            {
                Utils.Thread.RunOnUiThread(() => { bgImage.IsVisible = false; });
            };
            // Proportional bounds (0,0,1,1) stretch the image over the whole AbsoluteLayout.
            AbsoluteLayout.SetLayoutFlags(bgImage, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(bgImage, new Rectangle(0, 0, 1, 1));

            bgImage.SetDynamicResource(FFImageLoading.Forms.CachedImage.SourceProperty, XFormsWkResources.Instance.BgImageKey);

            m_AbsoluteLayout.Children.Add(bgImage);

            // Scroll mode nests this layout as AbsoluteLayout → ScrollView → StackLayout → this;
            // ScrollToEnd finds that ScrollView among the AbsoluteLayout's children. Otherwise
            // this layout fills the AbsoluteLayout directly.
            if (ScrollLayout)
            {
                StackLayout stackLayout = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                stackLayout.Children.Add(this);

                ScrollView scrollView = new ScrollView()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = stackLayout,
                    BackgroundColor = Color.Transparent,
                    Padding = new Thickness(0, 0, 0, Margin.Bottom)
                };

                AbsoluteLayout.SetLayoutFlags(scrollView, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(scrollView, new Rectangle(0, 0, 1, 1));

                m_AbsoluteLayout.Children.Add(scrollView);

                // The button is added after the content, so it is drawn above it.
                AddFloatingButton();

                return m_AbsoluteLayout;
            }
            else
            {
                AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(this, new Rectangle(0, 0, 1, 1));

                m_AbsoluteLayout.Children.Add(this);

                AddFloatingButton();

                return m_AbsoluteLayout;
            }
        }

        private void AddFloatingButton()
        {
            if (this.m_FloatingButton == null)
            {
                return;
            }

            _floatingButton = new FloatingImageButton(this.grafikAdapter, "scan.key");

            // A tap, delivered through ClickEffect, runs the scan flow. The long-press command is
            // also exposed through LongPressCommand.
            Command tapCommand = new Xamarin.Forms.Command(() => FabOnClick());
            ClickEffect effect = new ClickEffect();
            ClickEffect.SetCommand(_floatingButton, tapCommand);
            _floatingButton.Effects.Add(effect);

            LongPressCommand = new Xamarin.Forms.Command(() => FabOnLongClick());
            LongPressedEffect longPressEffect = new LongPressedEffect();
            LongPressedEffect.SetCommand(_floatingButton, LongPressCommand);
            _floatingButton.Effects.Add(longPressEffect);

            AbsoluteLayout.SetLayoutFlags(_floatingButton, AbsoluteLayoutFlags.PositionProportional);
            // Only the position is proportional: X and Y at 0.95 place the button near the
            // bottom-right corner, while its size stays 60×60 units.
            AbsoluteLayout.SetLayoutBounds(_floatingButton, new Rectangle(0.95, 0.95, 60, 60));

            m_AbsoluteLayout.Children.Add(_floatingButton);
        }

        private void FabOnLongClick()
        {
            var point = AbsoluteLayout.GetLayoutBounds(_floatingButton);
            // Toggles X between 0.1 and 0.95 and keeps Y. From the initial 0.95 it goes to 0.1,
            // and back on the next long press; any X other than 0.1 moves to 0.1.
            point.X = point.X == 0.1 ? 0.95 : 0.1;
            AbsoluteLayout.SetLayoutBounds(_floatingButton, point);
        }

        /// <summary>
        /// This is async void and nothing awaits it, so errors from the permission check, the
        /// scanner or scheduling are caught and reported here.
        /// </summary>
        private async void FabOnClick()
        {
            try
            {
                PermissionStatus status = await CheckAndRequestCameraPermission();
                if (status != PermissionStatus.Granted)
                {
                    // If permission is not granted, a dialog is shown whose Settings button opens
                    // the app's settings page; no scan is started.
                    grafikAdapter.Show("App needs camera permission to scan barcode. Please allow camera usage in settings.", "Camera", 0, "Ok", null, "Settings", (s, e) =>
                    {
                        AppInfo.ShowSettingsUI();
                    }, null, null);
                    return;
                }

                var scanner = new ZXing.Mobile.MobileBarcodeScanner();
                var result = await scanner.Scan();
                // A null result, as when the user cancels, ends the flow without any message.
                if (result == null)
                    return;

                // The scan is wrapped with a source tag, the decoded text and the format name,
                // then handed to the scheduler singleton for consumers of IWkScanResult.
                IWkScanResult scanResult = new Utils.WkScanResult(CWKLNG.NOWKT("fotoscanner"), result.Text, result.BarcodeFormat.ToString());
                WkScheduler<IWkScanResult>.Instance.ScheduleData(scanResult);
            }
            catch (Exception ex)
            {
                WkEnvironment.Instance.Logger.warn(CWKLNG.NOWKT("Error Fotoscanner: ") + ex.ToString());
                grafikAdapter.ShowError(CWKLNG.NOWKT("Error Fotoscanner: ") + ex.Message, null);
            }
        }

        /// <summary>
        /// The user is asked for permission only when it is not already granted; the result of that
        /// request is returned as is.
        /// </summary>
        private async Task<PermissionStatus> CheckAndRequestCameraPermission()
        {
            PermissionStatus status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();
            if (status == PermissionStatus.Granted)
            {
                return status;
            }

            status = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();
            return status;
        }

        /// <summary>
        /// An EventHandler-compatible overload that ignores sender and args and starts the same
        /// scan flow.
        /// </summary>
        private void FabOnClick(object sender, EventArgs e)
        {
            FabOnClick();
        }
    }
}
