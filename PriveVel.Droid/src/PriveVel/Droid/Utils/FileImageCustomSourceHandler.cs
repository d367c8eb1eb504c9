/*
 * Resolves FileImageCustomSource images for Xamarin.Forms on Android, either as a Bitmap or
 * straight into an ImageView. Both entry points ignore any other ImageSource type and finish
 * synchronously, returning already completed tasks. Drawables come from LoadDrawable, which tries
 * the source directory with the suffix, then the source directory as given, then
 * ImageUtils.GetDrawable for assets and resources, and stops at the first hit. When DoCache is
 * set, hits are stored in one static Hashtable shared by every instance and are looked up under
 * the MkeImgIdent key before any loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using PriveVel.Droid.Utils;
using PriveVel.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace PriveVel.Droid.Utils
{
	public sealed class FileImageCustomSourceHandler : IImageSourceHandler, IRegisterable, IImageViewHandler
	{
		/// <summary>
		/// Process-wide cache from image identifier to Drawable. Every read and write locks on the
		/// table itself.
		/// </summary>
		static readonly Hashtable DrawableCache = new Hashtable();

		public Task<Bitmap> LoadImageAsync(ImageSource imagesource, Android.Content.Context context, CancellationToken cancelationToken = default(CancellationToken))
		{
			if (!(imagesource is FileImageCustomSource fileSource))
			{
				return Task.FromResult<Bitmap>(null);
			}
			string filePath = fileSource.File;

			// A path that exists as given is decoded directly; otherwise it is treated as a
			// resource name. Only if both yield null does the LoadDrawable chain run, and its
			// drawable is flattened to a bitmap.
			var bitmap = File.Exists(filePath)
				? BitmapFactory.DecodeFile(filePath)
				: ResourceManager.GetBitmap(context.Resources, filePath, context);
			if (bitmap != null)
			{
				return Task.FromResult(bitmap);
			}

			Drawable drawable = null;

			drawable = this.LoadDrawable(fileSource);
			if (drawable == null)
			{
				Log.Warning("FileImageSourceHandler", "Could not find image or image file was invalid: {0}", imagesource);
			}
			else
			{
				return Task.FromResult(DrawableToBitmap(drawable));
			}

			return Task.FromResult<Bitmap>(null);
		}

		public Task LoadImageAsync(ImageSource imagesource, ImageView imageView, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (!(imagesource is FileImageCustomSource fileSource))
			{
				return Task.CompletedTask;
			}

			// A null drawable is passed on as it is, so a failed lookup leaves the ImageView
			// empty.
			var dw = this.LoadDrawable(fileSource);
			imageView.SetImageDrawable(dw);

			return Task.CompletedTask;
		}

		private Drawable LoadDrawable(FileImageCustomSource fileSource)
		{
			var id = fileSource.MkeImgIdent();

			if (fileSource.DoCache)
			{
				Drawable drawable = this.LoadFromCache(id);
				if (drawable != null)
				{
					return drawable;
				}
			}

			var listLoader = new List<Func<Drawable>>();

			// Load from source directory with suffix
			if (!String.IsNullOrEmpty(fileSource.Suffix))
			{
				var nameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(fileSource.File);
				var ext = System.IO.Path.GetExtension(fileSource.File);
				listLoader.Add(() =>
				{
					var pathfn = System.IO.Path.Combine(fileSource.Directory, nameWithoutExt + fileSource.Suffix + ext);
					// ResizeFactor is written back onto the source object, so the factor measured
					// on this candidate file is the one GetDrawableFromPath receives.
					if(fileSource.MaxImageSize > 0)
						fileSource.ResizeFactor = this.CalculateResizeFactor(pathfn, fileSource.MaxImageSize);
					return ImageUtils.GetDrawableFromPath(pathfn, fileSource.ResizeFactor);
				});
			}

			// Load from source directory
			listLoader.Add(() =>
			{
				var pathfn = System.IO.Path.Combine(fileSource.Directory, fileSource.File);
				if (fileSource.MaxImageSize > 0)
					fileSource.ResizeFactor = this.CalculateResizeFactor(pathfn, fileSource.MaxImageSize);
				return ImageUtils.GetDrawableFromPath(pathfn, fileSource.ResizeFactor);
			});

			// Load from Assets or Resources
			listLoader.Add(() =>
			{
				return ImageUtils.GetDrawable(fileSource.File, fileSource.Suffix, 0, 0);
			});

			// Loaders run lazily in list order. The first non-null drawable wins and is cached,
			// and later sources are never touched.
			foreach (var loader in listLoader)
			{
				Drawable drawable = loader();
				if (drawable != null)
				{
					if (fileSource.DoCache)
					{
						this.AddToCache(id, drawable);
					}

					return drawable;
				}
			}

			return null;
		}

		public static Bitmap DrawableToBitmap(Drawable drawable)
		{
			// A BitmapDrawable hands back its own bitmap object rather than a rendered copy.
			if (drawable is BitmapDrawable db)
			{
				return db.Bitmap;
			}
			// Other drawables are rendered onto a new ARGB canvas. The canvas is sized from their
			// bounds, or from their intrinsic size when the bounds are unset. Sizes of zero or
			// less, such as the -1 reported when there is no intrinsic size, become 1 pixel.
			int width = drawable.Bounds.IsEmpty ? drawable.IntrinsicWidth : drawable.Bounds.Width();
			int height = drawable.Bounds.IsEmpty ? drawable.IntrinsicHeight : drawable.Bounds.Height();
			Bitmap bitmap = Bitmap.CreateBitmap(width <= 0 ? 1 : width, height <= 0 ? 1 : height, Bitmap.Config.Argb8888);
			Canvas canvas = new Canvas(bitmap);
			drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
			drawable.Draw(canvas);
			return bitmap;
		}

		private double CalculateResizeFactor(string filePath, int maxImageSize)
		{
			using (var file = new Java.IO.File(filePath))
			{
				if (!file.Exists())
				{
					return 1;
				}
				BitmapFactory.Options o = new BitmapFactory.Options { InJustDecodeBounds = true };
				var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
				BitmapFactory.DecodeStream(stream, null, o);
				stream.Close();

				// Only the bounds are decoded, so no pixels are loaded. The factor maps the longer
				// side onto maxImageSize: 800 for a 3200x2400 image gives 0.25. A missing file
				// gives 1, which leaves the image at full size.
				return maxImageSize / Math.Max((double)o.OutWidth, (double)o.OutHeight);
			}
		}

		private void AddToCache(string strIdent, Drawable drawable)
		{
			lock (FileImageCustomSourceHandler.DrawableCache)
				FileImageCustomSourceHandler.DrawableCache.Add(strIdent, drawable);
		}

		private Drawable LoadFromCache(string strIdent)
		{
			object o;
			lock (FileImageCustomSourceHandler.DrawableCache)
				o = FileImageCustomSourceHandler.DrawableCache[strIdent];
			if (o is Drawable drawable)
				return drawable;
			return null;
		}
	}
}
