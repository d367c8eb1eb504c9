// Stand-in for the Android parts of Xamarin.FFImageLoading and Xamarin.FFImageLoading.Svg (not
// served): ImageService.LoadCompiledResource reads the named file from the app's assets, a custom
// data resolver turns it into a bitmap, AsBitmapDrawableAsync hands it back as a drawable.
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Drawables;
using FFImageLoading.Work;
using SkiaSharp;

namespace FFImageLoading
{
	public class ImageService
	{
		public static ImageService Instance { get; } = new ImageService();

		/// <summary>An image shipped with the app, by file name.</summary>
		public TaskParameter LoadCompiledResource(string resourceName)
		{
			return new TaskParameter(resourceName);
		}
	}

	public static class TaskParameterPlatformExtensions
	{
		public static Task<BitmapDrawable> AsBitmapDrawableAsync(this TaskParameter parameters)
		{
			return Task.Run(() =>
			{
				using (Stream stream = Android.App.Application.Context.Assets.Open(parameters.Path))
				{
					Bitmap bitmap = parameters.CustomDataResolver != null
						? parameters.CustomDataResolver.Resolve(stream)
						: BitmapFactory.DecodeStream(stream);
					return new BitmapDrawable(bitmap);
				}
			});
		}
	}
}

namespace FFImageLoading.Work
{
	public interface IDataResolver
	{
		/// <summary>Makes the bitmap from the file's bytes.</summary>
		Bitmap Resolve(Stream stream);
	}

	public class TaskParameter
	{
		internal TaskParameter(string path)
		{
			Path = path;
		}

		public string Path { get; }

		public IDataResolver CustomDataResolver { get; private set; }

		public TaskParameter WithCustomDataResolver(IDataResolver resolver)
		{
			CustomDataResolver = resolver;
			return this;
		}
	}
}

namespace FFImageLoading.Svg.Platform
{
	/// <summary>Renders an SVG at the given size; a 0 side follows the drawing's aspect ratio.</summary>
	public class SvgDataResolver : FFImageLoading.Work.IDataResolver
	{
		readonly int m_Width;
		readonly int m_Height;

		public SvgDataResolver(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		public Bitmap Resolve(Stream stream)
		{
			using (var svg = new global::Svg.Skia.SKSvg())
			{
				SKPicture picture = svg.Load(stream);
				SKRect bounds = picture.CullRect;
				float w = m_Width > 0 ? m_Width : (m_Height > 0 && bounds.Height > 0 ? bounds.Width * m_Height / bounds.Height : bounds.Width);
				float h = m_Height > 0 ? m_Height : (bounds.Width > 0 ? bounds.Height * w / bounds.Width : bounds.Height);
				int width = System.Math.Max(1, (int)System.Math.Round(w));
				int height = System.Math.Max(1, (int)System.Math.Round(h));
				using (var sk = new SKBitmap(width, height))
				using (var canvas = new SKCanvas(sk))
				{
					canvas.Clear(SKColors.Transparent);
					if (bounds.Width > 0 && bounds.Height > 0)
						canvas.Scale(width / bounds.Width, height / bounds.Height);
					canvas.DrawPicture(picture);
					canvas.Flush();
					using (SKData png = sk.Encode(SKEncodedImageFormat.Png, 100))
					{
						byte[] bytes = png.ToArray();
						return BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
					}
				}
			}
		}
	}
}
