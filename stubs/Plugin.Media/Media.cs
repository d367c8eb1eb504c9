// Stand-in for Xam.Plugin.Media (not served): the stand-in phone's camera. A photo is a JPEG the
// camera writes into the phone's Pictures folder: the picture the tester put at
// <device>/camera/next.jpg if there is one, else a plain grey frame.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
	public class StoreCameraMediaOptions
	{
		public string Directory { get; set; }
		public string Name { get; set; }
		public int CompressionQuality { get; set; } = 100;
		public bool SaveToAlbum { get; set; }
	}

	public sealed class MediaFile : IDisposable
	{
		public MediaFile(string path)
		{
			Path = path;
		}

		public string Path { get; }

		public Stream GetStream() => File.OpenRead(Path);

		public void Dispose()
		{
		}
	}

	public interface IMedia
	{
		bool IsCameraAvailable { get; }
		bool IsTakePhotoSupported { get; }
		Task<bool> Initialize();
		Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
	}
}

namespace Plugin.Media
{
	public static class CrossMedia
	{
		static readonly IMedia s_Current = new MediaImplementation();

		public static IMedia Current => s_Current;
	}

	class MediaImplementation : IMedia
	{
		public bool IsCameraAvailable => true;

		public bool IsTakePhotoSupported => true;

		public Task<bool> Initialize() => Task.FromResult(true);

		/// <summary>
		/// The package opens the camera app and gives null when the user cancels; this stub asks
		/// nothing and returns a file at once. It also ignores SaveToAlbum, and its
		/// IsCameraAvailable is fixed at true rather than read from the device.
		/// </summary>
		public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
		{
			var pictures = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).AbsolutePath;
			var dir = string.IsNullOrEmpty(options?.Directory) ? pictures : System.IO.Path.Combine(pictures, options.Directory);
			Directory.CreateDirectory(dir);
			var name = string.IsNullOrEmpty(options?.Name) ? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg" : options.Name;
			var path = System.IO.Path.Combine(dir, name);

			var given = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.ParentFile.ParentFile.ParentFile.AbsolutePath, "camera", "next.jpg");
			if (File.Exists(given))
				File.Copy(given, path, true);
			else
			{
				var bitmap = Bitmap.CreateBitmap(640, 480, Bitmap.Config.Argb8888);
				new Canvas(bitmap).DrawColor(Color.Gray);
				using (var fs = File.Create(path))
					bitmap.Compress(Bitmap.CompressFormat.Jpeg, options?.CompressionQuality ?? 100, fs);
			}
			return Task.FromResult(new MediaFile(path));
		}
	}
}
