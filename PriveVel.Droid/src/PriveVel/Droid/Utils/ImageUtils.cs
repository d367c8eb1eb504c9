/*
 * Static helpers that load Android images from app assets, drawable resources or files on disk,
 * each in a sync and an async variant that follow the same steps. Asset and resource loads can be
 * scaled to an exact width and height. File loads are downsampled by a power of two so the longer
 * side approaches a target size, decoding first only the bounds and then the pixels. Most failures
 * are swallowed and reported as null. GetDrawable chains the asset and resource loaders in
 * priority order, and further helpers set shaped view backgrounds and save bitmaps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using BusinessLogik;
using static CWKLNG;
using Java.Lang;
using Java.Util;
using Xamarin.Forms;
using ZXing.Client.Result;
using static Android.Views.View;
using Console = System.Console;

namespace PriveVel.Droid.Utils
{
	public static class ImageUtils
	{
		private static Drawable _drawableUnknown;

		/// <param name="imgWidth">imgWidth und imgHeight gleich 0, laesst unveraendert</param>
		public static Bitmap GetBitmapFromAsset(string imgName, int imgWidth, int imgHeight)
		{
			Stream istr = null;
			try
			{

				// Any failure to open or decode, such as a missing asset, is swallowed by the
				// empty catch and yields null. The stream is closed in every case.
				istr = OpenAssetImageStream(imgName);
				Bitmap mBitmap = BitmapFactory.DecodeStream(istr);
				return ScaleBitmap(mBitmap, imgWidth, imgHeight);
			}
			catch { }
			finally
			{
				istr?.Close();
			}

			return null;
		}

		/// <param name="imgWidth">imgWidth und imgHeight gleich 0, laesst unveraendert</param>
		public static async Task<Bitmap> GetBitmapFromAssetAsync(string imgName, int imgWidth, int imgHeight)
		{
			Stream istr = null;
			try
			{
				istr = OpenAssetImageStream(imgName);
				Bitmap mBitmap = await BitmapFactory.DecodeStreamAsync(istr).ConfigureAwait(false);
				return ScaleBitmap(mBitmap, imgWidth, imgHeight);
			}
			catch { }
			finally
			{
				istr?.Close();
			}

			return null;
		}

		public static Drawable GetDrawableFromAsset(string imgName, int imgWidth, int imgHeight)
		{
			var btmp = GetBitmapFromAsset(imgName, imgWidth, imgHeight);
			// The bitmap is wrapped with the current activity's resources, so the drawable takes
			// that display density.
			return btmp == null ? null : new BitmapDrawable(WkActivity.Instance.Resources, btmp);
		}

		public static async Task<Drawable> GetDrawableFromAssetAsync(string imgName, int imgWidth, int imgHeight)
		{
			var btmp = await GetBitmapFromAssetAsync(imgName, imgWidth, imgHeight).ConfigureAwait(false);
			return btmp == null ? null : new BitmapDrawable(WkActivity.Instance.Resources, btmp);
		}

		public static Drawable GetDrawableFromPath(string pathfn, double resizeFactor)
		{
			Drawable dw = null;
			using (var file = new Java.IO.File(pathfn))
			{
				// A missing file returns null without showing a toast.
				if (!file.Exists())
				{
					return null;
				}

				// A failed decode yields null. One garbage collection and a single retry follow
				// before the user is warned with a short localized toast, which is posted through
				// RunOnUiThread so it also works when called off the UI thread.
				dw = ResizeImageFile(pathfn, resizeFactor);
				if (dw == null)
				{
					System.GC.Collect();
					dw = ResizeImageFile(pathfn, resizeFactor);
				}

				if (dw == null)
				{
					WkActivity.Instance.RunOnUiThread(() =>
				   {
					   Android.Widget.Toast.MakeText(
						   WkActivity.Instance,
						   JalreRio.LNG.DE(WKT_Resources.IDS_DeviceMemoryLow) + COLONBL + JalreRio.LNG.DE(WKT_Resources.IDS_ImageSizeTooBig),
						   ToastLength.Short).Show();
				   });
				}
			}

			return dw;
		}

		public static async Task<Drawable> GetDrawableFromPathAsync(string pathfn, double resizeFactor)
		{
			Drawable dw = null;
			using (var file = new Java.IO.File(pathfn))
			{
				if (!file.Exists())
				{
					return null;
				}

				// Mirrors GetDrawableFromPath but awaits the decodes. The toast is still
				// marshalled to the UI thread.
				dw = await ResizeImageFileAsync(pathfn, resizeFactor).ConfigureAwait(false);
				if (dw == null)
				{
					System.GC.Collect();
					dw = await ResizeImageFileAsync(pathfn, resizeFactor).ConfigureAwait(false);
				}

				if (dw == null)
				{
					WkActivity.Instance.RunOnUiThread(() =>
					{
						Android.Widget.Toast.MakeText(
							WkActivity.Instance,
							JalreRio.LNG.DE(WKT_Resources.IDS_DeviceMemoryLow) + COLONBL + JalreRio.LNG.DE(WKT_Resources.IDS_ImageSizeTooBig),
							ToastLength.Short).Show();
					});
				}
			}

			return dw;
		}

		public static Drawable GetDrawableFromResources(string nameOhneExt, string suffix = null, int imgWidth = 0, int imgHeight = 0)
		{
			// Without two positive sizes, the resource is returned as Android inflates it,
			// unscaled and of any drawable type. With both sizes, it is decoded to a bitmap and
			// stretched to exactly that size.
			if (!TryToGetDrawableId(nameOhneExt, suffix, out int id))
				return null;

			if (imgWidth <= 0 || imgHeight <= 0)
			{
				return ContextCompat.GetDrawable(WkActivity.Instance, id);
			}

			Bitmap mBitmap = BitmapFactory.DecodeResource(WkActivity.Instance.Resources, id);
			mBitmap = ScaleBitmap(mBitmap, imgWidth, imgHeight);
			return mBitmap == null ? null : new BitmapDrawable(WkActivity.Instance.Resources, mBitmap);
		}

		public static async Task<Drawable> GetDrawableFromResourcesAsync(string nameOhneExt, string suffix, int imgWidth, int imgHeight)
		{
			if (!TryToGetDrawableId(nameOhneExt, suffix, out int id))
				return null;

			if (imgWidth <= 0 || imgHeight <= 0)
			{
				return ContextCompat.GetDrawable(WkActivity.Instance, id);
			}

			Bitmap mBitmap = await BitmapFactory.DecodeResourceAsync(WkActivity.Instance.Resources, id);
			mBitmap = ScaleBitmap(mBitmap, imgWidth, imgHeight);
			return mBitmap == null ? null : new BitmapDrawable(WkActivity.Instance.Resources, mBitmap);
		}

		public static Drawable GetDrawable(string imgName, string suffix, int imgWidth, int imgHeight)
		{
			// Loaders are wrapped in delegates so that later sources are searched only when
			// earlier ones return null. For example, icon.png with suffix _dark tries asset
			// icon_dark.png, then asset icon.png, then resource icon_dark, then resource icon.
			var listLoader = new List<Func<Drawable>>();

			// Prio 1: Suchen in Assets, dort mit suffix
			var nameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(imgName);
			if (!string.IsNullOrEmpty(suffix))
			{
				var ext = System.IO.Path.GetExtension(imgName);
				listLoader.Add(() =>
				{
					return GetDrawableFromAsset(nameWithoutExt + suffix + ext, imgWidth, imgHeight);
				});
			}

			// Prio 2: Suchen in Assets, imgName wie gegeben
			listLoader.Add(() =>
			{
				return GetDrawableFromAsset(imgName, imgWidth, imgHeight);
			});

			// Prio 3: Suchen in Ressourcen, name mit suffix
			listLoader.Add(() =>
			{
				return GetDrawableFromResources(nameWithoutExt, suffix, imgWidth, imgHeight);
			});

			foreach (var loader in listLoader)
			{
				var dw = loader();

				if (dw != null)
					return dw;
			}

			return null;
		}

		public static async Task<Drawable> GetDrawableAsync(string imgName, string suffix, int imgWidth, int imgHeight)
		{
			var listLoader = new List<Func<Task<Drawable>>>();

			// Prio 1: Suchen in Assets, dort mit suffix
			var nameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(imgName);
			if (!string.IsNullOrEmpty(suffix))
			{
				var ext = System.IO.Path.GetExtension(imgName);
				listLoader.Add(() =>
				{
					return GetDrawableFromAssetAsync(nameWithoutExt + suffix + ext, imgWidth, imgHeight);
				});
			}

			// Prio 2: Suchen in Assets, imgName wie gegeben
			listLoader.Add(() =>
			{
				return GetDrawableFromAssetAsync(imgName, imgWidth, imgHeight);
			});

			// Prio 3: Suchen in Ressourcen, name mit suffix
			listLoader.Add(() =>
			{
				return GetDrawableFromResourcesAsync(nameWithoutExt, suffix, imgWidth, imgHeight);
			});

			foreach (var loader in listLoader)
			{
				var dw = await loader().ConfigureAwait(false);

				if (dw != null)
					return dw;
			}

			return null;
		}

		public static bool SetBackgroundFromShape(this object element, string shapeName, global::Interfaces.WkElementProperties props)
		{
			// Returns false when there is nothing to apply, when the target is not an Android
			// view, or when the shape file cannot be loaded. In those cases the view keeps its old
			// background.
			if (element == null || string.IsNullOrEmpty(shapeName))
				return false;

			if (!(element is Android.Views.View))
				return false;

			var view = (Android.Views.View)element;

			var mixImg = new ImageViewEx(WkActivity.Instance);

			// Dashes in the device model name become underscores before the name is handed to
			// LoadImageFromFile together with the shape file name.
			var model = BusinessLogik.MobileMain.GetOsAdapter().DeviceModelName();
			model = model.Replace('-', '_');

			if (!mixImg.LoadImageFromFile(JalreRio.WkEnvironment.Instance.GetDrawableDir(), NOWKT("Shape") + shapeName + NOWKT(".xml"), model))
				return false;

			// A new drawable is built from the loaded one's constant state before tinting, rather
			// than reusing the ImageViewEx's own instance.
			var dw = mixImg.Drawable.GetConstantState().NewDrawable();

			if (props?.BgColor != null)
			{
				var col = Android.Graphics.Color.Argb(props.BgColor.A,
					props.BgColor.R,
					props.BgColor.G,
					props.BgColor.B);

				// Multiplying by white would leave the shape unchanged, so white skips the filter.
				// Either way the shape becomes the background and the result is true.
				if (col != Android.Graphics.Color.White)
				{
					dw.SetColorFilter(col, PorterDuff.Mode.Multiply);
					view.Background = dw;
					return true;
				}
			}

			view.Background = dw;
			return true;
		}

		internal static System.Collections.Hashtable Uricontainer { get; } = new System.Collections.Hashtable();

		public static long Save(string filename, Bitmap bmp)
		{
			// The extension test ignores case. Only .jpg selects JPEG; every other name, .jpeg
			// included, is written as PNG. Both formats use quality 100.
			if (filename.ToLowerInvariant().EndsWith(".jpg"))
			{
				return WkAndroidComponents.CAndroidUtils.SaveImage(filename, bmp, Bitmap.CompressFormat.Jpeg, 100);
			}
			else
			{
				return WkAndroidComponents.CAndroidUtils.SaveImage(filename, bmp, Bitmap.CompressFormat.Png, 100);
			}
		}

		private static bool TryToGetDrawableId(string nameOhneExt, string suffix, out int id)
		{
			// Tries the name with the suffix first, then the bare name: for logo with suffix _tab,
			// that is logo_tab and then logo. With no suffix, the single lookup decides. Ids of
			// zero or less count as not found.
			id = WkResourceHandler.GetDrawableId(nameOhneExt + suffix);
			if (id <= 0 && string.IsNullOrEmpty(suffix))
				return false;
			if (id > 0)
				return true;

			id = WkResourceHandler.GetDrawableId(nameOhneExt);
			return id > 0;
		}

		private static Stream OpenAssetImageStream(string imgName)
		{
			// Names that carry a directory are opened as given. A bare file name is opened with
			// NOWKT("drawable/") placed before it.
			if (!string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(imgName)))
				return WkActivity.Instance.Resources.Assets.Open(imgName);

			return WkActivity.Instance.Resources.Assets.Open(NOWKT("drawable/") + imgName);
		}

		private static Bitmap ScaleBitmap(Bitmap bMap, int imgWidth, int imgHeight)
		{
			if (bMap == null)
				return null;

			// Scaling needs both sizes to be positive and stretches to exactly that width and
			// height, without keeping the aspect ratio. Otherwise the original bitmap is returned.
			if (imgWidth > 0 && imgHeight > 0)
			{
				return Bitmap.CreateScaledBitmap(bMap, imgWidth, imgHeight, true);
			}

			return bMap;
		}

		private static BitmapDrawable ResizeImageFile(string pathfn, double resizeFactor)
		{
			BitmapFactory.Options o = DecodeBounds(pathfn);
			// The factor is applied to the width to get the target size for CalculateScale. For a
			// 3200x2400 file with factor 0.25, this gives 800.
			var maxImageSize = (int)(o.OutWidth * resizeFactor);

			return ResizeImageFile(pathfn, maxImageSize);
		}

		private static async Task<BitmapDrawable> ResizeImageFileAsync(string pathfn, double resizeFactor)
		{
			var o = await DecodeBoundsAsynch(pathfn).ConfigureAwait(false);
			var maxImageSize = (int)(o.OutWidth * resizeFactor);

			return await ResizeImageFileAsync(pathfn, maxImageSize).ConfigureAwait(false);
		}

		public static BitmapFactory.Options DecodeBounds(string pathfn)
		{
			// Only the header is read, so OutWidth and OutHeight are filled without allocating
			// pixels. If opening or decoding throws, the options come back with those fields
			// unset.
			BitmapFactory.Options o = new BitmapFactory.Options { InJustDecodeBounds = true };
			FileStream stream = null;

			try
			{
				stream = new FileStream(pathfn, FileMode.Open, FileAccess.Read);
				BitmapFactory.DecodeStream(stream, null, o);
			}
			catch (System.Exception)
			{
			}
			finally
			{
				stream?.Close();
			}


			return o;
		}

		public static async Task<BitmapFactory.Options> DecodeBoundsAsynch(string pathfn)
		{
			BitmapFactory.Options o = new BitmapFactory.Options { InJustDecodeBounds = true };
			FileStream stream = null;

			try
			{
				stream = new FileStream(pathfn, FileMode.Open, FileAccess.Read);
				await BitmapFactory.DecodeStreamAsync(stream, null, o).ConfigureAwait(false);
			}
			catch (System.Exception)
			{
			}
			finally
			{
				stream?.Close();
			}


			return o;
		}


		private static BitmapDrawable ResizeImageFile(string pathfn, int maxImageSize)
		{
			var o = DecodeBounds(pathfn);
			int scale = CalculateScale(maxImageSize, o);

			//Decode with inSampleSize
			var resizedImage = DecodeBitmap(pathfn, scale);
			if (resizedImage != null)
				return new BitmapDrawable(WkActivity.Instance.Resources, resizedImage);

			return null;
		}

		private static async Task<BitmapDrawable> ResizeImageFileAsync(string pathfn, int maxImageSize)
		{
			var o = await DecodeBoundsAsynch(pathfn).ConfigureAwait(false);
			int scale = CalculateScale(maxImageSize, o);

			//Decode with inSampleSize
			var resizedImage = await DecodeBitmapAsync(pathfn, scale).ConfigureAwait(false);
			if (resizedImage != null)
				return new BitmapDrawable(WkActivity.Instance.Resources, resizedImage);

			return null;
		}

		private static int CalculateScale(int maxImageSize, BitmapFactory.Options o)
		{
			var scale = 1;
			// Picks the power of two that brings the longer side down to maxImageSize or below.
			// For 3200x2400 and 800: 800/3200 = 0.25, log(0.25)/log(0.5) = 2, the ceiling is 2,
			// and the scale is 4. Images already within bounds keep scale 1.
			if (o.OutHeight > maxImageSize || o.OutWidth > maxImageSize)
			{
				scale = (int)System.Math.Pow(2, (int)System.Math.Ceiling(Java.Lang.Math.Log(maxImageSize
					/ (double)System.Math.Max(o.OutHeight, o.OutWidth)) / System.Math.Log(0.5)));
			}

			return scale;
		}

		private static Bitmap DecodeBitmap(string pathfn, int scale)
		{
			Bitmap resizedImage = null;

			// InSampleSize makes the decoder keep every scale-th pixel on each axis, so scale 4
			// turns 3200x2400 into 800x600.
			var o2 = new BitmapFactory.Options { InSampleSize = scale };

			FileStream stream = null;

			try
			{
				stream = new FileStream(pathfn, FileMode.Open, FileAccess.Read);
				// Decode errors are swallowed and return null, which GetDrawableFromPath takes as
				// the cue to collect garbage and retry.
				resizedImage = BitmapFactory.DecodeStream(stream, null, o2);
			}
			catch
			{
			}
			finally
			{
				stream?.Close();
			}

			return resizedImage;
		}

		private static async Task<Bitmap> DecodeBitmapAsync(string pathfn, int scale)
		{
			Bitmap resizedImage = null;

			var o2 = new BitmapFactory.Options { InSampleSize = scale };
			FileStream stream = null;

			try
			{
				stream = new FileStream(pathfn, FileMode.Open, FileAccess.Read);
				resizedImage = await BitmapFactory.DecodeStreamAsync(stream, null, o2).ConfigureAwait(false);
			}
			catch
			{
			}
			finally
			{
				stream?.Close();
			}

			return resizedImage;
		}
	}
}
