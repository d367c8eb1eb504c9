/*
 * Android dependency-service implementation of image export. When the shared base export fails,
 * the named image is read unscaled from the app assets and written into the drawable directory
 * under the same file name.
 */
using System;
using System.IO;
using Android.Graphics;
using Android.Widget;
using PriveVel.Utils;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(PriveVel.Droid.Utils.ImageService))]

namespace PriveVel.Droid.Utils
{
    public class ImageService : BaseImageService
    {
        public override bool ExportImage(string filename)
        {
            if (base.ExportImage(filename))
            {
                return true;
            }

			Bitmap bitmap = ImageUtils.GetBitmapFromAsset(filename, 0, 0);
            if (bitmap != null)
            {
                var toPath = System.IO.Path.Combine(JalreRio.WkEnvironment.Instance.GetDrawableDir(), filename);

                // Save reports failure as -1, and that becomes a false result here.
                if (ImageUtils.Save(toPath, bitmap).Equals(-1L))
                    return false;

                return true;
            }

            return false;
        }
    }
}
