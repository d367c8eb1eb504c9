/*
 * Turns the custom signature image into a drawing pad: finger movement is recorded as points in
 * the element's LineCashe and drawn as line segments. InitControl sizes a backing bitmap, using an
 * attached background view when there is one, picks the stroke paint and subscribes OnTouch.
 * OnTouch updates the current pointer position and asks for redraws. OnDraw calls DrawLine, which
 * paints the recorded segments and appends the current position to the cache. A stroke ends with
 * the marker point (255,255), and segments touching it are never drawn, so separate strokes stay
 * unconnected. Touch and draw share the pointer fields under _drawSemaphore.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Interfaces;
using WkAndroidComponents;
using JalreRio;
using PriveVel.Controls;
using PriveVel.Droid.Renderers;
using PriveVel.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static CWKLNG;
using static JalreRio.LNG;
using Application = Xamarin.Forms.Application;
using Color = Android.Graphics.Color;
using View = Android.Views.View;

[assembly: ExportRenderer(typeof(WkUnterSchrift), typeof(WkUnterSchriftRenderer))]

namespace PriveVel.Droid.Renderers
{
    public class WkUnterSchriftRenderer : WkDrawableRenderer
    {
        /// <summary>
        /// Pixel distance on either axis within which a move away from the last recorded point
        /// causes no redraw.
        /// </summary>
        private const int Lineseq = 5;
        private Bitmap _bitmap;
        private Canvas _canvas;
        private readonly object _drawSemaphore = new object();
        /// <summary>
        /// Marker stored in LineCashe between strokes; it is the same (255,255) that the web view
        /// renderer skips when drawing a signature over a saved page.
        /// </summary>
        private readonly IntPointXY _endLinePoint = new IntPointXY(255, 255);
        /// <summary>
        /// Last point recorded into the cache; -1 means none yet.
        /// </summary>
        private float _downx = -1.0f;
        private float _downy = -1.0f;
        private Paint _paint;
        /// <summary>
        /// Current pointer position, or the end marker after the finger lifts.
        /// </summary>
        private float _px = -1.0f;
        private float _py = -1.0f;

        public WkUnterSchriftRenderer(Context context)
            : base(context) {
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Image> e) {
            base.OnElementChanged(e);
            // The pad is set up for its element; clearing the signature draws it again.
            if (e.NewElement is WkUnterSchrift wkUnterSchrift) {
                InitControl(wkUnterSchrift);
                wkUnterSchrift.InvalidateAction = Invalidate;
            }
        }

        /// <summary>
        /// The strokes are drawn onto the view's canvas before the base drawing, not into _bitmap.
        /// </summary>
        protected override void OnDraw(Canvas canvas) {
            DrawLine(canvas);
            base.OnDraw(canvas);
        }

        private void InitControl(WkUnterSchrift wkUnterSchrift) {
            var displayMetrics = new DisplayMetrics();
            // The screen size is only the default; element properties, when present, replace both
            // sides, even with zero or negative values.
            WkActivity.Instance.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
            float width = displayMetrics.WidthPixels;
            float height = displayMetrics.HeightPixels;
            if (wkUnterSchrift.ElementProperties != null) {
                width = wkUnterSchrift.ElementProperties.width;
                height = wkUnterSchrift.ElementProperties.height;
            }

            wkUnterSchrift.width = (int)width;
            wkUnterSchrift.height = (int)height;
            // Only both sides being non-positive is an error; one non-positive side passes and is
            // handled by the fallbacks below.
            if (wkUnterSchrift.width <= 0 && wkUnterSchrift.height <= 0) {
                throw new WkException(LNG.DE(WKT_(72934), wkUnterSchrift.width, wkUnterSchrift.height));
            }

            // The scale is the longer side over 254, e.g. a 508 x 200 pad gets 2.0 and a 300 x 762
            // pad gets 3.0.
            if (wkUnterSchrift.width >= wkUnterSchrift.height) {
                wkUnterSchrift.scale = wkUnterSchrift.width / 254.0;
            }
            else {
                wkUnterSchrift.scale = wkUnterSchrift.height / 254.0;
            }

            SetPadding(WkLayout.PADDING, WkLayout.PADDING, WkLayout.PADDING, WkLayout.PADDING);
            // Every init starts with a fresh cache of BufferSize points and an empty stroke list.
            wkUnterSchrift.LineCashe = IntPointXY.Create(WkUnterSchrift.BufferSize);
            wkUnterSchrift.lineIdx = 0;
            SetWillNotDraw(false);
            if (wkUnterSchrift.ElementProperties?.AttachedGrafikElement is View background) {
                try {
                    var bgW = wkUnterSchrift.width;
                    var bgH = wkUnterSchrift.height;
                    // A missing side falls back to the view's own size and then to the screen
                    // width, for the height as well.
                    if (bgW <= 0) {
                        bgW = background.Width;
                        if (bgW <= 0) {
                            bgW = WkEnvironment.Instance.WidthPixels;
                        }
                    }

                    if (bgH <= 0) {
                        bgH = background.Height;
                        if (bgH <= 0) {
                            bgH = WkEnvironment.Instance.WidthPixels;
                        }
                    }

                    // Errors while drawing the background are swallowed, leaving _bitmap null so
                    // the plain bitmap below is created.
                    if (bgW > 0 && bgH > 0) {
                        _bitmap = Bitmap.CreateBitmap(bgW, bgH, Bitmap.Config.Argb8888);
                        var canvas = new Canvas(_bitmap);
                        background.Layout(0, 0, bgW, bgH);
                        background.Draw(canvas);
                    }
                }
                catch {
                }
            }

            // A side that is not given (e.g. the height -2 of a full-width pad) falls back to the
            // screen width, as for the background above.
            if (_bitmap == null) {
                _bitmap = Bitmap.CreateBitmap(width > 0 ? (int)width : WkEnvironment.Instance.WidthPixels,
                    height > 0 ? (int)height : WkEnvironment.Instance.WidthPixels, Bitmap.Config.Argb8888);
            }

            _canvas = new Canvas(_bitmap);
            _paint = new Paint();
            _paint.SetStyle(Paint.Style.Stroke);
            // Without a border color, the stroke uses the app's text dark color resource, or black
            // when that resource is not defined; with one, the border color is used.
            if (wkUnterSchrift.ElementProperties == null || wkUnterSchrift.ElementProperties.BorderColor == null) {
                if (Application.Current.Resources.TryGetValue(XFormsWkResources.Instance.TextDarkColorKey, out var c)) {
                    _paint.Color = ((Xamarin.Forms.Color)c).ToAndroid();
                }
                else {
                    _paint.Color = Color.Black;
                }
            }
            else {
                _paint.Color = wkUnterSchrift.ElementProperties.BorderColor
                   ?.ToXFColor().ToAndroid() ?? Color.Black;
            }

            // Stroke width is in pixels.
            _paint.StrokeWidth = 4;

            Control.SetImageBitmap(_bitmap);
            // Touches go to OnTouch from here on; the handler is added on each InitControl call.
            Touch += OnTouch;
        }

        private void OnTouch(object sender, TouchEventArgs args) {
            if (!(sender is View view)) {
                return;
            }

            if (!(Element is WkUnterSchrift trackPad)) {
                return;
            }

            // Done for every touch, so a surrounding scroll view cannot take over a drag.
            PreventScrolling();
            var action = args.Event.Action;
            // The layers saved below are all undone by RestoreToCount after the switch, even when
            // a case throws.
            var saveCount = _canvas.SaveCount;
            try {
                switch (action) {
                    case MotionEventActions.Down:
                        // Each of these calls saves a layer with alpha 90 on the backing canvas,
                        // and the layer is restored after the switch.
                        _canvas.SaveLayerAlpha(0, 0, trackPad.width, trackPad.height, 90,
                            global::Android.Graphics.SaveFlags.HasAlphaLayer);
                        lock (_drawSemaphore) {
                            // A new stroke starts at the touch point, which becomes both the last
                            // recorded and the current position.
                            _downx = _px = args.Event.GetX();
                            _downy = _py = args.Event.GetY();
                        }

                        break;

                    case MotionEventActions.Move:
                        lock (_drawSemaphore) {
                            _px = args.Event.GetX();
                            _py = args.Event.GetY();

                            // Example: with the last recorded point at (100,100), a move to
                            // (103,98) lies within 5 px on both axes and is skipped, while a move
                            // to (106,100) triggers a redraw and so a new cached point. The break
                            // leaves the switch and releases the lock.
                            if (_downx >= _px - Lineseq && _downx <= _px + Lineseq && _downy >= _py - Lineseq &&
                                _downy <= _py + Lineseq) {
                                break;
                            }

                            Invalidate();
                        }

                        break;

                    case MotionEventActions.Up:
                        _canvas.SaveLayerAlpha(0, 0, trackPad.width, trackPad.height, 90,
                            global::Android.Graphics.SaveFlags.HasAlphaLayer);
                        lock (_drawSemaphore) {
                            // Lifting the finger ends the stroke; the marker is appended unless
                            // the cache is empty or already ends with it. No redraw is requested
                            // here.
                            _px = _endLinePoint.x;
                            _py = _endLinePoint.y;
                            if (trackPad.lineIdx > 0) {
                                if (trackPad.LineCashe[trackPad.lineIdx - 1].x != _endLinePoint.x ||
                                    trackPad.LineCashe[trackPad.lineIdx - 1].y != _endLinePoint.y) {
                                    trackPad.LineCashe[trackPad.lineIdx] = new IntPointXY(
                                        (int)_px,
                                        (int)_py);
                                    trackPad.lineIdx++;
                                }
                            }
                        }

                        break;

                    case MotionEventActions.Cancel:
                        _canvas.SaveLayerAlpha(0, 0, trackPad.width, trackPad.height, 90,
                            global::Android.Graphics.SaveFlags.HasAlphaLayer);
                        // Cancel and Outside set the end position without appending the marker;
                        // DrawLine appends it on its next draw unless the last point already is
                        // one.
                        lock (_drawSemaphore) {
                            _px = _endLinePoint.x;
                            _py = _endLinePoint.y;
                        }

                        break;

                    case MotionEventActions.Outside:
                        _canvas.SaveLayerAlpha(0, 0, trackPad.width, trackPad.height, 90,
                            global::Android.Graphics.SaveFlags.HasAlphaLayer);
                        lock (_drawSemaphore) {
                            _px = _endLinePoint.x;
                            _py = _endLinePoint.y;
                        }

                        break;

                    default:
                        // Any other action turns the view's background red and ends the stroke
                        // like Cancel.
                        view.SetBackgroundColor(Color.Red);
                        _canvas.SaveLayerAlpha(0, 0, trackPad.width, trackPad.height, 90,
                            global::Android.Graphics.SaveFlags.HasAlphaLayer);
                        lock (_drawSemaphore) {
                            _px = _endLinePoint.x;
                            _py = _endLinePoint.y;
                        }

                        break;
                }
            }
            catch (Exception) {
            }

            _canvas.RestoreToCount(saveCount);

            // The touch is always consumed, also when the switch threw.
            args.Handled = true;
        }

        /// <summary>
        ///     ScrollView soll nicht Canvas scrollen
        /// </summary>
        private void PreventScrolling() {
            IViewParent parent = Control?.Parent;

            // Walks up to the nearest ScrollViewRenderer ancestor; if there is none, parent ends
            // as null and nothing is changed.
            while (parent != null) {
                if (parent is ScrollViewRenderer) {
                    break;
                }

                parent = parent.Parent;
            }

            if (parent is ScrollViewRenderer scrollViewRenderer) {
                scrollViewRenderer.RequestDisallowInterceptTouchEvent(true);
            }
        }

        private void DrawLine(Canvas canvas) {
            if (!(Element is WkUnterSchrift line)) {
                return;
            }

            lock (_drawSemaphore) {
                // The first draw with no recorded point only records the current position and
                // draws nothing.
                if (_downx < 0 || _downy < 0) {
                    _downx = _px;
                    _downy = _py;

                    return;
                }

                if (_px < 0 || _py < 0) {
                    return;
                }
            }

            // Segments join consecutive cached points and skip any pair that includes the marker.
            // The bound lineIdx - 2 leaves the newest segment out, e.g. with 5 points the segments
            // 0-1, 1-2 and 2-3 are drawn.
            for (var i = 0; i < line.lineIdx - 2; i++) {
                if (line.LineCashe[i].x != _endLinePoint.x || line.LineCashe[i].y != _endLinePoint.y) {
                    if (line.LineCashe[i + 1].x != _endLinePoint.x || line.LineCashe[i + 1].y != _endLinePoint.y) {
                        canvas.DrawLine(
                            line.LineCashe[i].x,
                            line.LineCashe[i].y,
                            line.LineCashe[i + 1].x,
                            line.LineCashe[i + 1].y,
                            _paint);
                    }
                }
            }

            // A full cache still draws the stored segments but records nothing more.
            if (line.lineIdx == WkUnterSchrift.BufferSize) {
                return;
            }

            lock (_drawSemaphore) {
                // No movement since the last recorded point adds nothing.
                if (_downx == _px && _downy == _py) {
                    return;
                }

                // The marker is not appended twice in a row, so a stroke end already added in
                // OnTouch is not repeated.
                if (_px == _endLinePoint.x && _py == _endLinePoint.y) {
                    if (line.lineIdx > 0 && line.LineCashe[line.lineIdx - 1].x == _endLinePoint.x &&
                        line.LineCashe[line.lineIdx - 1].y == _endLinePoint.y) {
                        return;
                    }

                    line.LineCashe[line.lineIdx] = new IntPointXY((int)_px, (int)_py);
                    line.lineIdx++;
                }
                else {
                    line.LineCashe[line.lineIdx] = new IntPointXY((int)_px, (int)_py);
                    line.lineIdx++;
                }

                // The appended position becomes the last recorded point for the next threshold
                // test and comparison.
                _downx = _px;
                _downy = _py;
            }
        }
    }
}
