/*
 * ImageView subclass that loads images by folder and file name and keeps them in a process-wide
 * cache. The LoadImageFromFile overloads fill in defaults (drawable folder, empty suffix, factor
 * 1, caching on) and end in the five-argument version taking a double. That version first checks
 * the shared ImageUtils.Uricontainer under a key built from folder, name and factor. On a miss it
 * tries the suffixed file, then the unsuffixed file, then ImageUtils.GetDrawable, and caches the
 * first hit; if all fail it clears the image and returns false.
 */
using System;
using System.IO;

using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;

using FFImageLoading;

using WkBase;

namespace PriveVel.Droid.Utils
{
	public class ImageViewEx : ImageView
	{
		protected ImageViewEx(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public ImageViewEx(Context context) : base(context)
		{

		}

		public ImageViewEx(Context context, IAttributeSet attrs) : base(context, attrs)
		{

		}

		public ImageViewEx(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{

		}

		public ImageViewEx(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{

		}

		public bool LoadImageFromFile(string imgFileName)
		{
			// Takes a file name only; the folder comes from the environment's drawable directory.
			if (imgFileName.Contains("/") || imgFileName.Contains("\\"))
				throw new JalreRio.WkException("LoadImageFromFile: imgFileName darf nur einen Filenamen und keinen Pfad beinhalten");

			return LoadImageFromFile(JalreRio.WkEnvironment.Instance.GetDrawableDir(), imgFileName);
		}

		public bool LoadImageFromFile(string path, string imgFileName, bool doCache)
		{
			return LoadImageFromFile(path, imgFileName, "", 1d, doCache);
		}

		public bool LoadImageFromFile(string imgFileName, bool doCache)
		{
			if (imgFileName.Contains("/") || imgFileName.Contains("\\"))
				throw new JalreRio.WkException("LoadImageFromFile: imgFileName darf nur einen Filenamen und keinen Pfad beinhalten");

			return LoadImageFromFile(JalreRio.WkEnvironment.Instance.GetDrawableDir(), imgFileName, doCache);
		}

		public bool LoadImageFromFile(string path, string imgFileName)
		{
			return LoadImageFromFile(path, imgFileName, "");
		}

		public bool LoadImageFromFile(string path, string imgFileName, string suffix)
		{
			return LoadImageFromFile(path, imgFileName, suffix, 1d);
		}

		/// <summary>
		/// Turns a target width in pixels into a scale factor using the file's decoded bounds:
		/// maxImageSize 200 and an 800-pixel-wide file give 0.25. A decoded width of 0 gives factor
		/// 1.
		/// </summary>
		public bool LoadImageFromFile(string path, string imgFileName, string suffix, int maxImageSize)
		{
			return LoadImageFromFile(path, imgFileName, suffix, maxImageSize, true);
		}

		public bool LoadImageFromFile(string path, string imgFileName, string suffix, int maxImageSize, bool doCache)
		{
			// DecodeBounds needs the full path, so the slash is added here. The target overload
			// appends Path.DirectorySeparatorChar the same way, which on Android is also '/', so
			// the separator is not doubled.
			if (!path.EndsWith("/"))
				path = path + "/";

			var d = ImageUtils.DecodeBounds(path + imgFileName);
			var d2 = (d.OutWidth == 0) ? 1 : (double)maxImageSize / (double)d.OutWidth;

			return LoadImageFromFile(path, imgFileName, suffix, d2, doCache);
		}

		public bool LoadImageFromFile(string path, string imgFileName, string suffix, double resizeFactor)
		{
			return LoadImageFromFile(path, imgFileName, suffix, resizeFactor, true);
		}

		public bool LoadImageFromFile(string path, string imgFileName, string suffix, double resizeFactor, bool doCache)
		{
			if (string.IsNullOrEmpty(imgFileName)) return false;
			if (imgFileName.Contains("/") || imgFileName.Contains("\\"))
				throw new JalreRio.WkException("LoadImageFromFile: imgFileName darf nur einen Filenamen und keinen Pfad beinhalten");

			if (!path.EndsWith(Path.DirectorySeparatorChar + ""))
				path = path + Path.DirectorySeparatorChar;

			// The key holds folder, file name and factor, but not suffix or doCache.
			var identKey = MkeImgIdent(path, imgFileName, resizeFactor);
			// A cached entry may be a Uri, a Bitmap or a Drawable and is applied with the matching
			// setter. Any other type throws.
			var drawable = ImageUtils.Uricontainer[identKey];

			if (drawable != null)
			{
				if (drawable is Android.Net.Uri)
				{
					SetImageURI((Android.Net.Uri)drawable);
					return true;
				}
				else if (drawable is Bitmap)
				{
					SetImageBitmap((Bitmap)drawable);
					return true;
				}
				else if (drawable is Android.Graphics.Drawables.Drawable)
				{
					SetImageDrawable((Android.Graphics.Drawables.Drawable)drawable);
					return true;
				}
				else
				{
					throw new JalreRio.WkException("Falsches Type in Uricontainer!");
				}
			}

			// Splits at the first dot: "icon.big.png" gives name "icon" and ext ".big.png", so
			// suffix "_dark" loads "icon_dark.big.png". A name with no dot, or with a dot only at
			// index 0, is used whole with an empty extension.
			string ext = "", name = "";
			if (imgFileName.IndexOf('.') > 0)
			{
				name = imgFileName.Substring(0, imgFileName.IndexOf('.'));
				ext = imgFileName.Substring(imgFileName.IndexOf('.'));
			}
			else
			{
				name = imgFileName;
			}

			var realDrawable = ImageUtils.GetDrawableFromPath(path + name + suffix + ext, resizeFactor);
			if (realDrawable != null)
			{
				if (realDrawable != null)
				{
					SetImageDrawable(realDrawable);
					// Caching is skipped when doCache is false or the container is null; the Add
					// runs under a lock on the shared container.
					if (ImageUtils.Uricontainer != null && doCache)
					{
						lock (ImageUtils.Uricontainer) { ImageUtils.Uricontainer.Add(identKey, realDrawable); }
					}
					return true;
				}
			}
			// The unsuffixed retry runs only when a suffix was given, since otherwise it would
			// repeat the first path.
			if (!string.IsNullOrEmpty(suffix))
			{
				realDrawable = ImageUtils.GetDrawableFromPath(path + name + ext, resizeFactor);
				if (realDrawable != null)
				{
					SetImageDrawable(realDrawable);
					if (ImageUtils.Uricontainer != null && doCache)
					{
						lock (ImageUtils.Uricontainer) { ImageUtils.Uricontainer.Add(identKey, realDrawable); }
					}
					return true;
				}
			}

			// Last resort: passes the bare name and the suffix to ImageUtils.GetDrawable, ignoring
			// the folder and the resize factor.
			realDrawable = ImageUtils.GetDrawable(name + ext, suffix, 0, 0);
			if (realDrawable != null)
			{
				if (realDrawable != null)
				{
					SetImageDrawable(realDrawable);
					if (ImageUtils.Uricontainer != null && doCache)
					{
						lock (ImageUtils.Uricontainer) { ImageUtils.Uricontainer.Add(identKey, realDrawable); }
					}
					return true;
				}
			}

			SetImageDrawable(null);
			return false;
		}

		/// <summary>
		/// Builds the cache key by trimming one trailing slash or backslash and joining the parts
		/// with '§'. For example, "/img/", "a.png" and 0.5 give "/img§a.png§0.5", with the factor
		/// formatted in the current culture.
		/// </summary>
		static private string MkeImgIdent(string path, string imgFileName, double resizeFactor)
		{
			var ret = path;

			//cut off separator at the end
			if (ret == null) ret = "";
			else if (ret.EndsWith("/") || ret.EndsWith("\\"))
				ret = JalreRio.StringUtils.Substring(ret, 0, ret.Length - 1);
			ret = ret + "§" + imgFileName + "§" + resizeFactor.ToString();
			return ret;
		}
	}
}
