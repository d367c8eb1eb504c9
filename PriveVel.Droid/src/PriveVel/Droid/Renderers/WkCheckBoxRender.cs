/*
 * Renders the custom check box on Android as a native check box whose text, font, color and size
 * come from the element, with SVG icons in place of the platform button. OnElementChanged copies
 * the element's initial values and hands the element three actions for later text, color and size
 * changes. It then applies padding and asynchronously loads the icons into a state list.
 * OnElementPropertyChanged keeps the padding in step, and OnDraw repaints the background shape on
 * each draw.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using static BusinessLogik.PrabordBasePage;
using FFImageLoading;
using FFImageLoading.Svg.Platform;
using WkAndroidComponents;
using JalreRio;
using PriveVel.Controls;
using PriveVel.Droid.Renderers;
using PriveVel.Droid.Utils;
using Xamarin.Forms.Platform.Android;
using ADP = Android.Resource.Attribute;
using LColor = Android.Graphics.Color;

[assembly: Xamarin.Forms.ExportRenderer(typeof(WkCheckBox), typeof(WkCheckBoxRender))]

namespace PriveVel.Droid.Renderers
{
    public class WkCheckBoxRender : CheckBoxRenderer
    {
        public WkCheckBoxRender(Context context) : base(context) {
        }

        /// <summary>
        /// Gives the base renderer no color state list; the look of the box comes from the icons
        /// set in OnElementChanged.
        /// </summary>
        protected override ColorStateList GetColorStateList() {
            return null;
        }

        /// <summary>
        /// The method is async void: the base setup and all property copying happen synchronously,
        /// while the icon drawable is set only after the three image loads finish, one after
        /// another.
        /// </summary>
        protected override async void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.CheckBox> e) {
            base.OnElementChanged(e);
            if (!(e.NewElement is WkCheckBox wkElement)) {
                return;
            }

            if (!string.IsNullOrEmpty(wkElement.FontFamily)) {
                Control.Typeface = Xamarin.Forms.Font.OfSize(wkElement.FontFamily, wkElement.TextSize).ToTypeface();
            }

            if (!string.IsNullOrEmpty(wkElement.Text)) {
                Control.SetText(wkElement.Text, TextView.BufferType.Normal);
            }

            // Xamarin.Forms' default color reports -1 for hue, so an element without an explicit
            // color gets black text.
            if (wkElement.Color.Hue == -1) {
                Control.SetTextColor(global::Android.Graphics.Color.Black);
            }
            else {
                Control.SetTextColor(wkElement.Color.ToAndroid());
            }

            // A size of 0 keeps the control's own text size.
            if (wkElement.TextSize != 0) {
                Control.TextSize = wkElement.TextSize;
            }

            // These actions let the element change text, color and size later without a bindable
            // property; each captures this renderer's Control.
            wkElement.SetTextAction = text => { Control.SetText(text, TextView.BufferType.Normal); };

            wkElement.SetTextColorAction = color => { Control.SetTextColor(color.ToAndroid()); };

            wkElement.SetTextSizeAction = textSize => { Control.TextSize = textSize; };

            // Padding is in device-independent units; ToPixels scales it by the screen density and
            // the cast truncates, e.g. 10.5 at density 2.0 gives 21, and at density 1.5 gives 15
            // (15.75 truncated).
            var paddingLeft = (int)Context.ToPixels(wkElement.Padding.Left);
            var paddingTop = (int)Context.ToPixels(wkElement.Padding.Top);
            var paddingRight = (int)Context.ToPixels(wkElement.Padding.Right);
            var paddingBottom = (int)Context.ToPixels(wkElement.Padding.Bottom);

            SetPadding(paddingLeft, paddingTop,
                paddingRight, paddingBottom);

            // All three icons are rendered at the environment's preferred icon width.
            var width = WkEnvironment.Instance.PreferredIconSize;
            var checkedImage = await GetImageAsync(XFormsWkResources.Instance.GetResource(PrabordIcons.IDI_LISTEN_CHECK_KREUZ), width);
            var uncheckedImage = await GetImageAsync(XFormsWkResources.Instance.GetResource(PrabordIcons.IDI_LISTEN_CHECK_LEER), width);

            var unCheckedTriple = await GetImageAsync(XFormsWkResources.Instance.GetResource(PrabordIcons.IDI_LISTEN_CHECK_KREUZ_UNSELECTED), width);
            var unChecked = unCheckedTriple;

            // Android picks the first entry whose state set matches, so order matters. A released
            // box shows the cross or the empty icon by its checked state. While pressed, checked
            // and unchecked boxes both show the icon loaded from the KREUZ_UNSELECTED resource.
            var stateList = new StateListDrawable();
            stateList.AddState(new[] { ADP.StateChecked, -ADP.StatePressed }, checkedImage);
            stateList.AddState(new[] { -ADP.StateChecked, -ADP.StatePressed }, uncheckedImage);
            stateList.AddState(new[] { ADP.StatePressed, ADP.StateChecked }, unChecked);
            stateList.AddState(new[] { ADP.StatePressed, -ADP.StateChecked }, unChecked);
            // By the time the awaits finish, the renderer may have lost or disposed its control,
            // so the drawable is set only when Control exists, and a disposed control is ignored.
            if (Control != null) {
                try {
                    Control.SetButtonDrawable(stateList);
                }
                catch (System.ObjectDisposedException) {

                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) {
            base.OnElementPropertyChanged(sender, e);
            // Only padding is watched here; other changes reach the control through the actions
            // set in OnElementChanged.
            if (e.PropertyName == WkCheckBox.PaddingProperty.PropertyName) {
                if (sender is WkCheckBox wkCheckBox) {
                    var paddingLeft = (int)Context.ToPixels(wkCheckBox.Padding.Left);
                    var paddingTop = (int)Context.ToPixels(wkCheckBox.Padding.Top);
                    var paddingRight = (int)Context.ToPixels(wkCheckBox.Padding.Right);
                    var paddingBottom = (int)Context.ToPixels(wkCheckBox.Padding.Bottom);
                    SetPadding(paddingLeft, paddingTop,
                        paddingRight, paddingBottom);
                }
            }
            
        }


        protected override void OnDraw(global::Android.Graphics.Canvas canvas) {
            base.OnDraw(canvas);
            if (!(Element is WkCheckBox wkElement)) {
                return;
            }

            // Runs after the base drawing on every draw pass and applies the element's shape
            // settings to the control's background.
            ImageUtils.SetBackgroundFromShape(Control, "WkCheckBox", wkElement.ElementProperties);
        }
        /// <summary>
        /// Loads an SVG compiled into the app, rasterizes it through SvgDataResolver at the given
        /// width with height 0, and returns it as a bitmap drawable.
        /// </summary>
        private async Task<Drawable> GetImageAsync(string resource
            , int width) {
            var drawable = await FFImageLoading.ImageService.Instance.LoadCompiledResource(resource)
                .WithCustomDataResolver(new SvgDataResolver(width, 0))
                .AsBitmapDrawableAsync();
            return drawable;
        }

    }
}
