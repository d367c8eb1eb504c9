// Stand-in for the package SkiaSharp.Views.Forms (not served): SKCanvasView draws with SkiaSharp
// (served) on a raster surface of the view's size in pixels (size x Device.Info.ScalingFactor)
// each time the view is sized or InvalidateSurface is called.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        public SKCanvasView()
        {
            SizeChanged += (s, e) => InvalidateSurface();
        }

        public void InvalidateSurface()
        {
            var scale = Device.Info?.ScalingFactor ?? 1;
            var width = (int)Math.Ceiling(Width * scale);
            var height = (int)Math.Ceiling(Height * scale);
            if (width <= 0 || height <= 0 || PaintSurface == null)
                return;
            var info = new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
            using (var surface = SKSurface.Create(info))
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
        }
    }

    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color) =>
            new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
    }
}
