// Part of the Mono.Android stand-in: where the stand-in phone keeps its storage. The whole phone is
// one folder ($DEVICE_ROOT, else ./device); in it the app's private data, the external storage and
// the system folders keep their Android paths.
using System;
using System.IO;

namespace Android
{
	internal static class DroidStorage
	{
		public const string PackageName = "com.valralix.prabord";

		public static string Root
		{
			get
			{
				var root = System.Environment.GetEnvironmentVariable("DEVICE_ROOT");
				return Path.GetFullPath(string.IsNullOrEmpty(root) ? "device" : root);
			}
		}

		static string Dir(params string[] parts)
		{
			var path = Path.Combine(Root, Path.Combine(parts));
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>/data/data/&lt;package&gt;</summary>
		public static string AppDataDir => Dir("data", "data", PackageName);

		public static string FilesDir => Dir("data", "data", PackageName, "files");

		public static string DatabaseDir => Dir("data", "data", PackageName, "databases");

		/// <summary>/storage/emulated/0</summary>
		public static string ExternalStorage => Dir("storage", "emulated", "0");

		public static string ExternalFilesDir => Dir("storage", "emulated", "0", "Android", "data", PackageName, "files");

		public static string SystemDir => Dir("system");

		public static string Data => Dir("data");

		/// <summary>Maps an absolute Android path (/storage/..., /data/...) into the phone's folder.</summary>
		public static string Map(string androidPath)
		{
			if (string.IsNullOrEmpty(androidPath) || !androidPath.StartsWith("/") || androidPath.StartsWith(Root))
				return androidPath;
			return Path.Combine(Root, androidPath.TrimStart('/'));
		}
	}
}
