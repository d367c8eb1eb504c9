// Stand-in for the package ZXing.Net.Mobile (not served). The camera of the stand-in phone sees
// the picture in camera.png in the phone's storage ($DEVICE_ROOT, else ./device); Scan decodes it
// with ZXing.Net (served). No picture, or no barcode in it, is a cancelled scan (null).
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace ZXing.Mobile
{
    public partial class MobileBarcodeScanner
    {
        /// <summary>The platform set-up call: the stand-in camera needs none.</summary>
        public static void Initialize(Android.App.Application app)
        {
        }

        static string CameraPicture => Path.Combine(
            Environment.GetEnvironmentVariable("DEVICE_ROOT") is string s && s.Length > 0 ? s : Path.GetFullPath("device"),
            "camera.png");

        public Task<Result> Scan()
        {
            return Task.Run(() =>
            {
                var file = CameraPicture;
                if (!File.Exists(file))
                    return null;
                using (var decoded = SKBitmap.Decode(file))
                {
                    if (decoded == null)
                        return null;
                    var info = new SKImageInfo(decoded.Width, decoded.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
                    using (var bitmap = new SKBitmap(info))
                    {
                        if (!decoded.CopyTo(bitmap, SKColorType.Rgba8888))
                            return null;
                        var source = new RGBLuminanceSource(bitmap.Bytes, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.RGBA32);
                        var reader = new BarcodeReaderGeneric();
                        reader.Options.TryHarder = true;
                        return reader.Decode(source);
                    }
                }
            });
        }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    /// <summary>The Forms set-up call: the stand-in camera needs none.</summary>
    public static class Platform
    {
        public static void Init()
        {
        }
    }
}

namespace ZXing.Net.Mobile.Android
{
    /// <summary>The camera permission of the stand-in phone is always granted, so no request waits for this result.</summary>
    public static class PermissionsHandler
    {
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}
