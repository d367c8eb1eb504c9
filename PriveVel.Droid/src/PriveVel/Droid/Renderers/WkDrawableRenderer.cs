/*
 * Backs the WkDrawable element on Android with an ImageView and gives shared code access to native
 * image operations. OnElementChanged fills the element's action delegates with this renderer's
 * methods, so calls made from the element land here and read the drawable that the ImageView
 * currently holds. Those methods export that drawable as JPEG bytes, as a packed one-bit-per-pixel
 * matrix or as a saved file, and they report its intrinsic size. Minimizing swaps the drawable for
 * a shared empty image and hides the view; restoring puts the remembered drawable back, with the
 * UI work posted through WkActivity.Instance.
 */
using System;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using WkAndroidComponents;
using Java.IO;
using Interfaces;
using JalreRio;
using PriveVel.Controls;
using PriveVel.Droid;
using PriveVel.Droid.Renderers;
using PriveVel.Utils;
using PriveVel.Droid.Utils;
using Point = System.Drawing.Point;
using Rect = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using Xamarin.Essentials;
using View = Android.Views.View;
using Color = Android.Graphics.Color;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(WkDrawable), typeof(WkDrawableRenderer))]

namespace PriveVel.Droid.Renderers
{
    public class WkDrawableRenderer : Xamarin.Forms.Platform.Android.ImageRenderer
    {
        /// <summary>
        /// Shared by every instance and loaded on first use, so the "unknown" resource is read at
        /// most once per process.
        /// </summary>
        static Drawable _drawableUnknown;
        /// <summary>
        /// Shared placeholder that minimized views show; GetMinimized detects the minimized state
        /// by reference equality with this object.
        /// </summary>
        static BitmapDrawable _emptyImage;

        /// <summary>
        /// Drawable held while the view is minimized; it is null when the view is not minimized and
        /// after a restore.
        /// </summary>
        Drawable _originalImage;

        public WkDrawableRenderer(Context context) : base(context)
        {
        }

        protected override ImageView CreateNativeControl()
        {
            var view = base.CreateNativeControl();

            var elem = Element as WkDrawable;
            if (elem != null)
            {
                // Padding is in device-independent units and ToPixels scales it by screen density,
                // so a left padding of 8 on a density-2 screen becomes 16 pixels, truncated by the
                // int cast.
                int left = (int)Context.ToPixels(elem.Padding.Left);
                int top = (int)Context.ToPixels(elem.Padding.Top);
                int right = (int)Context.ToPixels(elem.Padding.Right);
                int bottom = (int)Context.ToPixels(elem.Padding.Bottom);
                view.SetPadding(paddingLeft: left, paddingTop: top, paddingRight: right, paddingBottom: bottom);
            }
            return view;
        }

        void SetDefaultIcon()
        {
            if (_drawableUnknown == null)
                _drawableUnknown = ImageUtils.GetDrawableFromResources("unknown");

            // Only an empty view gets the fallback, so an image already set by the base renderer
            // is kept.
            if (Control.Drawable == null)
                Control.SetImageDrawable(_drawableUnknown);
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Image> e)
        {
            base.OnElementChanged(e);
            if (!(e.NewElement is WkDrawable control))
                return;

            SetDefaultIcon();

            // The element reaches the native side only through these delegates, and each of them
            // reads this renderer's Control.
            control.SaveImageAction = SaveImage;
            control.SaveDrawingAction = SaveDrawing;
            control.ToByteArrBWAction = ToByteArrBW;
            control.ToByteArrAction = ToByteArr;
            control.GetIntrinsicWidthAction = GetIntrinsicWidth;
            control.GetIntrinsicHeightAction = GetIntrinsicHeight;
            control.SetMinimizedAction = SetMinimized;
            control.GetMinimizedAction = GetMinimized;

            var oldcontrol = e.OldElement as WkDrawable;
            if (oldcontrol == null)
                return;

            // Clearing the previous element's delegates stops it from reaching into a renderer
            // that now serves a different element.
            oldcontrol.SaveImageAction = null;
            oldcontrol.SaveDrawingAction = null;
            oldcontrol.ToByteArrBWAction = null;
            oldcontrol.ToByteArrAction = null;
            oldcontrol.GetIntrinsicWidthAction = null;
            oldcontrol.GetIntrinsicHeightAction = null;
            oldcontrol.SetMinimizedAction = null;
            oldcontrol.GetMinimizedAction = null;
        }

        bool GetMinimized()
        {
            // True only while SetMinimized(true) has left _emptyImage in place; any other drawable
            // set later makes this false.
            return Control.Drawable == _emptyImage;
        }

        // ReSharper disable once RedundantOverriddenMember
        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            base.OnDraw(canvas);
            var control = Element as WkDrawable;
            if (control == null)
                return;
            // Reapplies the shape background from the element's properties on every draw, so a
            // change in ElementProperties shows on the next redraw.
            Control.SetBackgroundFromShape("WkDrawable", control.ElementProperties);
        }

        int GetIntrinsicHeight()
        {
            // Reports 0 when no drawable is set, while drawables without a fixed size, such as
            // colours, report -1 from Android.
            return Control.Drawable?.IntrinsicHeight ?? 0;
        }

        int GetIntrinsicWidth()
        {
            return Control.Drawable?.IntrinsicWidth ?? 0;
        }

        byte[] ToByteArr(int limit)
        {
            var bitmap = (Control.Drawable as BitmapDrawable)?.Bitmap;
            if (bitmap == null)
                return null;
            // The limit is compared with the uncompressed bitmap size in memory, not with the JPEG
            // length: a bitmap whose ByteCount is 40000 with a limit of 30000 yields null, and a
            // limit of 0 or less means no limit.
            if (bitmap.ByteCount > limit && limit > 0)
                return null;
            Byte[] bitmapData;
            var stream = new MemoryStream();
            // Quality 100 keeps as much detail as JPEG allows, and the returned array holds the
            // whole compressed file.
            bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
            bitmapData = stream.ToArray();
            return bitmapData;
        }

        /// <summary>
        /// Builds a monochrome bit matrix by nearest-neighbour sampling. Bytes is indexed [column
        /// byte][row], and each byte holds eight horizontal pixels with the leftmost in the top
        /// bit. A pixel counts as dark when red + green + blue, which ranges from 0 to 765, is at
        /// most contrastLimit.
        /// </summary>
        BinaryData ToByteArrBW(double scalefactor, int contrastLimit)
        {
            var bitmap = (Control.Drawable as BitmapDrawable)?.Bitmap;
            if (bitmap == null)
                return null;
            var res = new BinaryData();
            var isZoomOut = false;
            // A scale of 0 means unscaled, and a negative scale uses its absolute value and
            // switches to inverted output.
            if (scalefactor == 0)
                scalefactor = 1;
            else if (scalefactor < 0)
            {
                scalefactor = -scalefactor;
                isZoomOut = true;
            }
            // One extra byte is always added: a width of 20 at scale 1 gives 1 + 2.5 = 3.5,
            // truncated to 3 bytes, which is 24 bit positions of which the last 4 are padding.
            res.WidthInBytes = (int)(1 + (bitmap.Width * scalefactor / 8));
            res.HeightInBits = (int)(bitmap.Height * scalefactor);
            res.Bytes = new byte[res.WidthInBytes][];
            for (var i = 0; i < res.WidthInBytes; i++) res.Bytes[i] = new byte[res.HeightInBits];
            if (res.Bytes.Length == 0) return res;
            for (var i = 0; i < res.HeightInBits; i++)
            {
                for (var j = 0; j < res.WidthInBytes; j++)
                {
                    byte b = 0;
                    for (var k = 0; k < 8; k++)
                    {
                        // Shifting before setting the bit puts position k=0 into bit 7 once all
                        // eight iterations finish.
                        b <<= 1;
                        var pos = j * 8 + k;
                        if (pos < bitmap.Width * scalefactor)
                        {
                            // Source coordinates are the output coordinates divided by the scale,
                            // so at scale 2 output row 5 samples source row 2 and each source
                            // pixel fills a 2x2 block.
                            var p = bitmap.GetPixel((int)(pos / scalefactor), (int)(i / scalefactor));
                            if ((Color.GetBlueComponent(p) +
                                 Color.GetGreenComponent(p) +
                                 Color.GetRedComponent(p)) <= contrastLimit)
                                b |= 0x01;
                        }
                        else
                        {
                            // Padding past the scaled width is set to 1 here so that the inversion
                            // below turns it back to 0; padding ends as 0 in both modes.
                            if (isZoomOut)
                                b |= 0x01;
                        }                            
                    }

                    if (isZoomOut)
                    {
                        // Inverted mode stores dark pixels as 0 and light pixels as 1.
                        res.Bytes[j][i] = (byte)(b ^ 0xff);
                    }
                    else
                    {
                        res.Bytes[j][i] = b;
                    }
                }
            }
            return res;
        }

        long SaveDrawing(string filename, IWkLineCashe elem)
        {
            // Returns -1 without touching any file when no name is given; otherwise the result is
            // whatever ImageUtils.Save reports.
            if (string.IsNullOrEmpty(filename))
                return -1;
            // The existing file is deleted before rendering, so if rendering or saving then fails,
            // the old file is already gone.
            WkFileUtils.DeleteFile(filename);
            // Renders the current drawable together with elem's content into one bitmap; SaveImage
            // below does the same without elem.
            var bitmap = CAndroidUtils.DrawableToBitmap(Control.Drawable, elem);
            return ImageUtils.Save(filename, bitmap);
        }

        long SaveImage(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                return -1;
            WkFileUtils.DeleteFile(filename);
            var bitmap = CAndroidUtils.DrawableToBitmap(Control.Drawable);
            return ImageUtils.Save(filename, bitmap);
        }

        void SetMinimized(bool minimized)
        {
            if (minimized)
            {
                // The image is captured only on the first minimize, so a second SetMinimized(true)
                // does not replace the real image with the placeholder.
                if (_originalImage == null)
                    _originalImage = Control.Drawable;
                if (_emptyImage == null)
                {
                    // Built once from a one-byte buffer and shared by all renderers, which is what
                    // lets GetMinimized compare by reference.
                    _emptyImage = new BitmapDrawable(WkActivity.Instance.Resources,
                        BitmapFactory.DecodeByteArray(new byte[1], 0, 1));
                }
                WkActivity.Instance.RunOnUiThread(() => Control.SetImageDrawable(_emptyImage));
            }
            else
            {
                // The field is cleared now, before the posted action runs, so a minimize that
                // follows at once captures the image afresh; the local copy keeps the drawable for
                // the UI-thread action.
                var original = _originalImage;
                _originalImage = null;
                WkActivity.Instance.RunOnUiThread(() =>
                {
                    if (original != null)
                        Control.SetImageDrawable(original);
                });
            }
            // Visibility follows the minimized flag, and minimized views become Invisible, which
            // keeps their layout space, unlike Gone.
            SetVisible(!minimized);
        }

        void SetVisible(bool visible)
        {
            WkActivity.Instance.RunOnUiThread(() =>
            {
                Control.Visibility = !visible ? Android.Views.ViewStates.Invisible : Android.Views.ViewStates.Visible;
                Control.Invalidate();
            });
        }
    }
}
