/*
 * Dependency service that reads bundled files for shared code through the current activity: text
 * and raw streams come from the Android assets folder, and streams also come from drawable
 * resources. Failures come back as values rather than exceptions. With no activity the result is
 * null; a read error gives null for text and an empty Stream.Null for streams.
 */
using System.IO;

using Xamarin.Forms;

using Xamarin.Essentials;

using PriveVel.Droid.Utils;
using PriveVel.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(PriveVel.Droid.Services.AssetService))]

namespace PriveVel.Droid.Services
{
	class AssetService : IAssetService
	{
		public string Read(string filePath)
		{
			var assets = Platform.CurrentActivity?.Assets;
			if (assets == null)
				return null;

			try
			{
				using (var sr = new StreamReader(assets.Open(filePath)))
				{
					return sr.ReadToEnd();
				}
			}
			catch
			{
				return null;
			}
		}
        public Stream ReadStreamFromDrawable(string fileName)
        {

			try
			{ 
				// The extension is dropped and the name lowercased because drawable resource names
				// have neither: "Logo.png" looks up "logo". An unknown name gives id 0, whose open
				// throws, and that exception becomes Stream.Null.
				var file = Path.GetFileNameWithoutExtension(fileName);
				var activity = Platform.CurrentActivity;
				int resourceId = activity.Resources.GetIdentifier(file.ToLowerInvariant(), "drawable", activity.PackageName);
				return activity.Resources.OpenRawResource(resourceId);
            }
            catch
            {
                return Stream.Null;
            }

        }
		public Stream ReadStream(string filePath)
		{
			var assets = Platform.CurrentActivity?.Assets;
			if (assets == null)
				return null;

			try
			{
				return assets.Open(filePath);
			}
			catch
			{
				return Stream.Null;
			}
		}
	}
}
