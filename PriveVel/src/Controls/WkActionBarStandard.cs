/*
 * Builds a navigation-bar title view as a three-column Grid holding an iOS-only back button, a
 * title area with a numbered badge, and a circular context-menu button. The constructor sizes the
 * grid and binds the bar colour. SetActionBar then rebuilds the children and installs the grid as
 * the title view of the current page. SetTitle, SetText and SetReturnToParentAction store their
 * values in fields, so a later SetActionBar picks them up, and they also update labels that
 * already exist. Several interface members return null or have empty bodies and leave the bar
 * unchanged.
 */
using System;
using System.Linq;
using FFImageLoading.Forms;
using Interfaces;
using JalreRio;
using PriveVel.Utils;
using Xamarin.Forms;
using Xamarin.Toolkit.Effects;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Thread = PriveVel.Utils.Thread;

namespace PriveVel.Controls
{
    public class WkActionBarStandard : Grid, IWkActionBarStandard
    {
        private const int RequiredWidth = 300;
        private const int RequiredHeight = 44;
        /// <summary>
        /// Supplies the context menu and toolbar items; its MenuBarItemVisibleChanged event decides
        /// whether the context button is shown.
        /// </summary>
        protected readonly WkGrafikHandler WkGrafikHandler;
        private Label _txtView;
        private Frame _backFrame;
        private Label _dlgNumberLabel;
        private Label _dlgTitleLabel;
        /// <summary>
        /// Stays null until SetReturnToParentAction gets a non-null action; when SetActionBar runs,
        /// this decides whether the back frame starts visible.
        /// </summary>
        private Action _returnToParentAction;
        /// <summary>
        /// Shown with the "000" format, so 7 becomes "007"; the value -999 hides the badge frame in
        /// InitTitleView.
        /// </summary>
        private int _dlgNumber;

        public WkActionBarStandard(WkGrafikHandler wkGrafikHandler)
        {
            WkGrafikHandler = wkGrafikHandler;
            // Work is marshalled to the UI thread. The explicit cast throws InvalidCastException
            // if MainPage is not a NavigationPage.
            Thread.RunOnUiThread(() =>
            {
                BackgroundColor = Color.Transparent;
                WidthRequest = RequiredWidth;
                HeightRequest = RequiredHeight;
                ColumnSpacing = 0;
                var navPage = (NavigationPage) Application.Current.MainPage;
                // A dynamic resource is used so the bar colour follows later changes to the
                // resource dictionary.
                navPage.SetDynamicResource(NavigationPage.BarBackgroundColorProperty,
                                           XFormsWkResources.Instance.TitleBarBgColorKey);
            });
        }

        /// <summary>
        /// Values 0 to 4 are exposed for callers that pass a layoutRule to the Add methods.
        /// </summary>
        public int PlaceNotSpecified => 0;
        public int RightOFLastElement => 1;
        public int AlignParentRight => 2;
        public int CenterInParent => 3;
        public int AlignParentLeft => 4;
        protected View CustomTitleView { get; private set; }
        protected bool ActionBarSetted { get; private set; }
        /// <summary>
        /// ActionbarNextId hands out ids starting at 5000 and counting up: 5000, 5001 and so on.
        /// </summary>
        private int _actionbarId = 5000;
        private string _title = "DialogTitle";

        /// <summary>
        /// Rebuilds the bar from scratch on the UI thread, so calling it again replaces the
        /// previous children, columns and rows rather than adding to them.
        /// </summary>
        public void SetActionBar()
        {
            Thread.RunOnUiThread(() =>
            {
                Children.Clear();
                ColumnDefinitions.Clear();
                RowDefinitions.Clear();
                // Column 0 is a fixed 55 units for the back button, column 1 stretches for the
                // title, and column 2 sizes to the context button.
                ColumnDefinitions.Add(new ColumnDefinition {Width = 55});
                ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Star});
                ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Auto});

                
                // The back button exists only on iOS; on other platforms column 0 stays empty but
                // still takes its 55 units.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    _backFrame = new Frame()
                    {
                       VerticalOptions = LayoutOptions.FillAndExpand,
                       HorizontalOptions = LayoutOptions.FillAndExpand,
                       HasShadow = false,
                       Padding = new Thickness(0, 8, 0, 8),
                       BackgroundColor = Color.Transparent,
                       CornerRadius = 0,
                       IsVisible = _returnToParentAction != null,
                    };
                    var tap = new TapGestureRecognizer()
                    {
                        NumberOfTapsRequired = 1,
                        Command = new Command(() => { _returnToParentAction?.Invoke(); })
                    };
                    _backFrame.GestureRecognizers.Add(tap);
                    var backImage = new WKSvgImage()
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };
                    backImage.SetDynamicResource(CachedImage.SourceProperty,
                                                 XFormsWkResources.Instance.ArrowBackImageKey);
                    _backFrame.Content = backImage;
                    Grid.SetColumn(_backFrame, 0);
                    Children.Add(_backFrame);
                }

                // InitTitleView is virtual and also creates the badge and title label fields that
                // SetTitle and SetText later update.
                var titleView = InitTitleView();
                Grid.SetColumn(titleView, 1);
                Children.Add(titleView);

                
                Frame contextFrame;
                // iOS gets a bottom margin of 8 and no padding; other platforms get a right margin
                // of 10 and padding 4.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    contextFrame = new Frame()
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(0, 0, 0, 8),
                        BackgroundColor = Color.Transparent,
                        Padding = 0,
                        HasShadow = false,
                    };
                }
                else
                {
                    contextFrame = new Frame()
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(0, 0, 10, 0),
                        BackgroundColor = Color.Transparent,
                        Padding = 4,
                        HasShadow = false,
                    };
                }

                var circleFrame = new Frame()
                {
                    HeightRequest = 30,
                    WidthRequest = 30,
                    CornerRadius = 19,
                    BackgroundColor = Color.White,
                    Padding = 4,
                    HasShadow = false,
                };
                
                var tapGestureRecognizer = new TapGestureRecognizer()
                {
                    NumberOfTapsRequired = 1,
                    Command = new Command(() => { WkGrafikHandler.ShowContextMenu(circleFrame); })
                };
                circleFrame.GestureRecognizers.Add(tapGestureRecognizer);

                contextFrame.Content = circleFrame;
                
                var prabordImage = new WKSvgImage()
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                prabordImage.SetDynamicResource(CachedImage.SourceProperty,
                                                XFormsWkResources.Instance.PrabordImageKey);
                circleFrame.Content = prabordImage;
                Grid.SetColumn(contextFrame, 2);
                Children.Add(contextFrame);
                // Shows the context button when at least one toolbar item is visible. With an
                // empty list, Any is false and All is true, so the button is hidden.
                WkGrafikHandler.MenuBarItemVisibleChanged += () =>
                {
                    var items = WkGrafikHandler.GetToolbarItems().ToList();
                    if (items.Any(item => item.IsVisible))
                        contextFrame.IsVisible = true;
                    else if (items.All(item => !item.IsVisible))
                    {
                        contextFrame.IsVisible = false;
                    }
                };
                CustomTitleView = this;
                // Only the page that is current in the main NavigationPage at this moment receives
                // the title view.
                NavigationPage.SetTitleView(((NavigationPage) Application.Current.MainPage).CurrentPage, CustomTitleView);
                // Runs after the title view is installed; an override should call the base method,
                // or ActionBarSetted never becomes true.
                OnActionBarSetted();
            });
        }

        protected virtual void OnActionBarSetted()
        {
            ActionBarSetted = true;
        }

        /// <summary>
        /// Lays out the badge in an auto-width column and the title in a star column. The labels
        /// take their text from the current field values, which is how values set before
        /// SetActionBar appear.
        /// </summary>
        protected virtual View InitTitleView()
        {
            var titleView = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                ColumnSpacing = 10
            };

            titleView.ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Auto});
            titleView.ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Star});

            var backgroundFrame = new Frame
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HasShadow = false,
                Padding = new Thickness(8, 1),
                BackgroundColor = Color.White,
                CornerRadius = 0
            };
            // Keeps the badge pill-shaped by setting the corner radius to half the height whenever
            // the height changes. The int cast applies to Height before the division, so a height
            // of 25.6 gives 25 / 2 = 12.
            backgroundFrame.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName.Equals("Height"))
                {
                    ((Frame) s).CornerRadius = (int) ((Frame) s).Height / 2;
                }
            };
            Grid.SetColumn(backgroundFrame, 0);
            // This dynamic resource overrides the White background set in the initializer above.
            backgroundFrame.SetDynamicResource(View.BackgroundColorProperty,
                                               XFormsWkResources.Instance.SecondaryColorKey);

            _dlgNumberLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center, 
                HorizontalTextAlignment = TextAlignment.Center, 
                VerticalTextAlignment = TextAlignment.Center, 
                Text = _dlgNumber.ToString("000"), 
                FontSize = WkEnvironment.Instance.PreferredTextSizeSmall,
                FontFamily = XFormsWkResources.Instance.CustomFont
            };
            _dlgNumberLabel.SetDynamicResource(Label.TextColorProperty, XFormsWkResources.Instance.TextDarkColorKey);
            
            _dlgTitleLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center, 
                Text = _title, 
                FontSize = WkEnvironment.Instance.PreferredTextSize,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.WordWrap,
                MaxLines = 2,
                FontFamily = XFormsWkResources.Instance.CustomFont,
                Margin = new Thickness(0, 0, 16, 0),
            };
            // A number of -999 hides the whole badge; the title label is still shown.
            backgroundFrame.IsVisible = _dlgNumber != -999;
            _dlgTitleLabel.Effects.Add(new LabelSizeFontToFit());
            _dlgTitleLabel.SetDynamicResource(Label.TextColorProperty, XFormsWkResources.Instance.TextDarkColorKey);
            Grid.SetColumn(_dlgTitleLabel, 1);
            backgroundFrame.Content = _dlgNumberLabel;
            titleView.Children.Add(backgroundFrame);
            titleView.Children.Add(_dlgTitleLabel);
            return titleView;
        }

        public void SetBgColor(IWkColor c)
        {
        }

        public object AddDrawable(string filename, int layoutRule, EventHandler onclick)
        {
            return null;
        }

        public object AddText(string text, int layoutRule, int textSize, EventHandler onclick)
        {
            return null;
        }

        /// <summary>
        /// The title is stored even before the bar is built. The null check runs on the UI thread,
        /// so the label is updated only if InitTitleView has already created it.
        /// </summary>
        public void SetText(string text)
        {
            _title = text;
            Thread.RunOnUiThread(() => { if (_dlgTitleLabel != null) _dlgTitleLabel.Text = text; });
        }

        public object AddButton(string text, int layoutRule, int textSize, EventHandler onclick)
        {
            return null;
        }

        public object AddEditText(int width, int layoutRule, EventHandler onclick, EventHandler onKey,
                                  EventHandler onTextChanged)
        {
            return null;
        }

        public void ShowCustomEnabled(bool b)
        {
        }

        public void HomeAsUpEnabled(bool b)
        {
        }

        public void ShowHomeEnabled(bool b)
        {
        }

        public void ShowTitleEnabled(bool b)
        {
        }

        public void UseLogoEnabled(bool b)
        {
        }

        /// <summary>
        /// Only _txtView is touched here; the null-conditional skips it when the field is unset.
        /// </summary>
        public void Dispose()
        {
            _txtView?.GestureRecognizers.Clear();
        }

        protected int ActionbarNextId()
        {
            // Post-increment returns the current id first, then advances the counter.
            return _actionbarId++;
        }

        public void SetReturnToParentAction(Action returnToParentAction)
        {
            // A null argument is ignored, so this method cannot clear an action that was set
            // before.
            if (returnToParentAction == null)
            {
                return;
            }
            
            _returnToParentAction = returnToParentAction;
            // Before SetActionBar has built the back frame, nothing is shown here; the frame then
            // starts visible because the field is already set.
            if (Device.RuntimePlatform == Device.iOS && _backFrame != null)
            {
                Thread.RunOnUiThread(() => { _backFrame.IsVisible = true; });
            }
        }

        /// <summary>
        /// The fields are updated at once so a later InitTitleView uses them. The posted lambdas
        /// read the fields when they run, so two quick calls both show the latest values.
        /// </summary>
        public void SetTitle(int dlgNumber, string title)
        {
            _dlgNumber = dlgNumber;
            _title = title;
            if (_dlgNumberLabel != null)
            {
                Thread.RunOnUiThread(() => { _dlgNumberLabel.Text = _dlgNumber.ToString("000"); });
            }

            if (_dlgTitleLabel != null)
            {
                Thread.RunOnUiThread(() => { _dlgTitleLabel.Text = _title; });
            }
        }
    }
}
