/*
 * Hosts the custom web view on Android in a WebView subclass that keeps touch gestures away from
 * parent scroll views. The renderer loads HTML with a fixed base URL and exposes scrolling, scroll
 * offsets and saving the page as an image to the element. When saving, it can paint a signature's
 * recorded strokes over that image. Page script reaches the app through WkJavaScriptInterface,
 * which logs, forwards clicks and long clicks to the UI thread, and keeps per-position color
 * selections in the element's SelectedItems. WkWebViewClient turns link navigations under the
 * internal click and action prefixes into OnClick calls.
 */
using System;
using System.Collections;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using static BusinessLogik.PrabordBasePage;
using Interfaces;
using Java.Interop;
using WkAndroidComponents;
using JalreRio;
using PriveVel.Controls;
using PriveVel.Droid.Renderers;
using Xamarin.Forms.Platform.Android;
using StackLayout = Android.Widget.LinearLayout;
using static CWKLNG;
using static JalreRio.LNG;

[assembly: Xamarin.Forms.ExportRenderer(typeof(PriveVel.Controls.WkWebView), typeof(WkWebViewRenderer))]

namespace PriveVel.Droid.Renderers
{
public class CustomWebView : WebView
{
    public CustomWebView(Context context) : base(context) { }

    public override bool OnTouchEvent(MotionEvent e) {
        // Each touch asks the parents not to intercept this gesture, so scrolling inside the page
        // wins over an enclosing scroll view.
        RequestDisallowInterceptTouchEvent(true);
        return base.OnTouchEvent(e);
    }
}

    public class WkWebViewRenderer : ViewRenderer<WkWebView, CustomWebView>
    {
        public WkWebViewRenderer(Context context)
            : base(context) {
        }


        protected override void OnElementChanged(ElementChangedEventArgs<WkWebView> e) {
            base.OnElementChanged(e);
            if (e.NewElement == null) {
                return;
            }

            // The native view with the page's script bridge and the client for internal:// clicks.
            var webView = new CustomWebView(Context);
            // Whether scripts run depends on the generator flag; with it false, the bridge
            // registered next cannot be reached from the page.
            webView.Settings.JavaScriptEnabled = WkHtmlGenerator.bJavaScriptNotLimited;
            // The interface is registered under the same name it is given.
            webView.AddJavascriptInterface(new WkJavaScriptInterface(e.NewElement, NOWKT("CSharp")), NOWKT("CSharp"));
            webView.SetWebViewClient(new WkWebViewClient(e.NewElement));
            SetNativeControl(webView);

            // From here the element drives the native view through these delegates; they use
            // Control, so they only work after SetNativeControl.
            e.NewElement.SetHtmlAction = SetHtml;
            e.NewElement.ScrollToPositionAction = ScrollToPosition;
            e.NewElement.GetScrollX = GetScrollX;
            e.NewElement.GetScrollY = GetScrollY;
            e.NewElement.SaveContentAsImageFunc = SaveContentAsImage;
            // HTML set before the renderer existed is loaded now; later HTML arrives through
            // SetHtmlAction.
            if (e.NewElement.Html != null) {
                SetHtml(e.NewElement.Html);
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            base.OnElementPropertyChanged(sender, e);
            // Only padding changes are applied here, converted from device-independent units to
            // pixels.
            if (e.PropertyName == WkWebView.PaddingProperty.PropertyName) {
            if (sender is WkWebView element) {
                SetPadding(
                    (int)Context.ToPixels(element.Padding.Left),
                    (int)Context.ToPixels(element.Padding.Top),
                    (int)Context.ToPixels(element.Padding.Right),
                    (int)Context.ToPixels(element.Padding.Bottom));
            }
        }
        }
        private void ScrollToPosition(int pos) {
            // Builds a javascript: URL that sets the page's location hash to the number, so the
            // page jumps to the anchor with that name.
            Control?.LoadUrl(NOWKT("javascript:(function () { window.location.hash = ") + pos + NOWKT(";})()"));
        }

        private void SetHtml(string html) {
            // Relative links in the page resolve against this base URL, and the resulting
            // navigations are checked by WkWebViewClient.
            Control?.LoadDataWithBaseURL(NOWKT("internal://"), html, "text/html", "utf-8", null);
        }

        /// <summary>
        /// These read Control without a null check, so they must only be called once the native
        /// view is set.
        /// </summary>
        private int GetScrollX() {
            return Control.ScrollX;
        }
        private int GetScrollY() {
            return Control.ScrollY;
        }


        /// <summary>
        /// Returns -2 for an empty file name, -1 when anything in capture or saving throws, and
        /// otherwise whatever CAndroidUtils.SaveImage returns.
        /// </summary>
        private long SaveContentAsImage(string fn, IWkLineCashe element, int scrollX,int scrollY) {
            if (string.IsNullOrEmpty(fn)) {
                return -2;
            }

            string format = NOWKT("JPG");
            // The extension test is case-insensitive through ToUpper; any other name is saved as
            // JPEG.
            if (fn.ToUpper().EndsWith(NOWKT(".PNG"))) {
                format = NOWKT("PNG");
            }

            try {
                var width = Width;
                // The bitmap covers the whole page height, not just the visible part, e.g.
                // ContentHeight 1500 at scale 2.0 gives 3000 pixels, with the renderer's width.
                var height = (int)(Control.ContentHeight * Control.Scale);
                var bm = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
                var c = new Canvas(bm);
                    // Draws this renderer's view into the bitmap before the strokes go on top.
                    Draw(c);

                if (element != null) {
                    // The offsets are shifted by twice the layout padding, right for x and up for
                    // y, before they are added to each point.
                    scrollX += 2 * WkLayout.PADDING;
                    scrollY -= 2 * WkLayout.PADDING;
                    var lines = element.LineCashe;
                    var maxLines = element.lineIdx;

                    var paint = new Paint {
                        Color = Android.Graphics.Color.Blue, StrokeWidth = 2
                    };
                    // Draws each pair of consecutive points and skips pairs where either point is
                    // the (255,255) stroke-end marker. Coordinates that fall below zero after
                    // shifting are clamped to 0, e.g. x 10 with an offset of -30 is drawn at 0.
                    for (var idx = 0; idx < maxLines - 1; idx++) {
                        var sx = lines[idx].x;
                        var sy = lines[idx].y;
                        if (sx == 255 && sy == 255) {
                            continue;
                        }

                        var ex = lines[idx + 1].x;
                        var ey = lines[idx + 1].y;
                        if (ex == 255 && ey == 255) {
                            continue;
                        }

                        sx += scrollX;
                        if (sx < 0) {
                            sx = 0;
                        }
                        ex += scrollX;
                        if (ex < 0) {
                            ex = 0;
                        }
                        sy += scrollY;
                        if (sy < 0) {
                            sy = 0;
                        }
                        ey += scrollY;
                        if (ey < 0) {
                            ey = 0;
                        }

                        c.DrawLine(sx, sy, ex, ey, paint);
                    }
                    }
                
                // A JPG format selects JPEG compression, otherwise PNG.
                var ret = CAndroidUtils.SaveImage(fn, bm,
                    format == NOWKT("JPG")
                        ? Bitmap.CompressFormat.Jpeg
                        : Bitmap.CompressFormat.Png);
                return ret;
            } catch (Exception) {
                return -1;
            }
        }
    }


    /// <summary>
    ///     javascript accessibility https://developer.android.com/training/webview/php-interact
    /// </summary>
    internal class WkJavaScriptInterface : Java.Lang.Object
    {
        private readonly WkWebView _webView;


        public WkJavaScriptInterface(WkWebView webView
            , string name) {
            Name = name;
            _webView = webView;
        }


        public string Name { get; }

        /// <summary>
        /// Methods marked with JavascriptInterface and Export are the ones page script can call on
        /// the object registered in OnElementChanged.
        /// </summary>
        [JavascriptInterface]
        [Export("Log")]
        public void Log(string s) {
            WkEnvironment.Instance.Logger.log($"JS: {s}");
        }

        [JavascriptInterface]
        [Export("OnLongClick")]

        public bool OnLongClick(string selectedPosition) {
            // Returns false when no long-click handler is set, so the script can tell the click
            // was not taken. Otherwise the handler is queued on the UI thread, since bridge calls
            // arrive on a background thread, and true is returned before it runs.
            if (_webView.OnLongClick == null) {
                return false;
            }

            var args = new WkStringArrEventArgs(selectedPosition);
            WkActivity.Instance.RunOnUiThread(() => { _webView.OnLongClick(_webView, args); });
            return true;
        }

        [Export("SetColorSelect")]
        [JavascriptInterface]
        public void SetColorSelect(string selectedPosition, string id, string color) {
            // Calls with a null position or id, or an empty color, are ignored.
            if (selectedPosition == null || id == null || string.IsNullOrEmpty(color)) {
                return;
            }

            // Each position holds a Hashtable from id to color; for an unseen position a new table
            // is made and added after the color is stored.
            var h = _webView.SelectedItems.Contains(selectedPosition) ? (Hashtable)_webView.SelectedItems[selectedPosition] : new Hashtable();
            if (h.ContainsKey(id)) {
                h[id] = color;
            }
            else {
                h.Add(id, color);
            }

            if (!_webView.SelectedItems.ContainsKey(selectedPosition)) {
                _webView.SelectedItems.Add(selectedPosition, h);
            }
        }

        [Export("GetColor")]
        [JavascriptInterface]
        public string GetColor(string selectedPosition, string id) {
            if (selectedPosition == null || id == null) {
                return string.Empty;
            }

            var h = (Hashtable)_webView.SelectedItems[selectedPosition];
            // A missing position or id gives an empty string, since Hashtable returns null for an
            // absent key.
            return h?[id] as string ?? string.Empty;
        }

        [Export("OnClick")]
        [JavascriptInterface]
        public void OnClick(string selectedPosition) {
            if (_webView.OnClick == null) {
                return;
            }

            // Same handoff to the UI thread as in OnLongClick, without a return value.
            var args = new WkStringArrEventArgs(selectedPosition);
            WkActivity.Instance.RunOnUiThread(() => { _webView.OnClick(_webView, args); });
        }

        [JavascriptInterface]
        [Export("IsSelected")]
        public bool IsSelected(string id) {
            if (_webView.SelectedItems == null || id == null) {
                return false;
            }

            // A position counts as selected once SetColorSelect has stored a color for it.
            return _webView.SelectedItems.Contains(id);
        }

        [Export("Unselect")]
        [JavascriptInterface]
        public void Unselect(string id) {
            if (_webView.SelectedItems == null || id == null) {
                return;
            }

            // Removes the whole color table of that position.
            _webView.SelectedItems.Remove(id);
        }
    }

    internal class WkWebViewClient : WebViewClient
    {
        private readonly WkWebView _webView;

        public WkWebViewClient(WkWebView webView) {
            _webView = webView;
        }

        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) {
            // A disabled view blocks every navigation by reporting it handled.
            if (view != null && !view.Enabled) {
                return true;
            }

            var uri = request.Url.ToString();
            if (uri.StartsWith("internal://click")) {
                if (_webView.OnClick == null) {
                    return true;
                }

                var selectedPosition =
                    new WkStringArrEventArgs(uri.Substring("internal://click".Length));

                _webView.OnClick(_webView, selectedPosition);
                return true;
            }
            else if (uri.StartsWith(NOWKT("internal://?action="))) {
                var selectedPosition =
                    new WkStringArrEventArgs(uri.Substring("internal://?action=".Length));
                _webView.OnClick?.Invoke(_webView, selectedPosition);
                return true;
            }

            // Other URLs get the default handling.
            return base.ShouldOverrideUrlLoading(view, request);
        }
    }

}
