/*
 * Opens a local file in another app. The path becomes a content URI through the app's FileProvider
 * authority, and a view intent with the given MIME type grants read access to the receiving
 * activity. It returns false when no activity handles the intent.
 */
using Android.Content;

using AndroidX.Core.Content;

using JalreRio;

using Xamarin.Essentials;

using PriveVel.Utils;

[assembly: Xamarin.Forms.Dependency(typeof(PriveVel.Droid.Utils.OpenUrlService))]

namespace PriveVel.Droid.Utils
{
	public class OpenUrlService : IOpenUrlService
	{	
		public bool OpenURLWithType( string url, string type )
		{
			url = url.Replace("file://", string.Empty);

			var file = new Java.IO.File( url );
			var uri = FileProvider.GetUriForFile( Platform.CurrentActivity, "com.valralix.prabord.fileprovider", file );

			var intent = new Intent( Intent.ActionView, uri );
			intent.SetDataAndType( uri, type );
			intent.SetFlags( ActivityFlags.GrantReadUriPermission | ActivityFlags.ClearTop );

			try
			{
				WkActivity.Instance.StartActivity( intent );
				return true;
			}
			catch( ActivityNotFoundException ) { }

			return false;
		}
	}
}
