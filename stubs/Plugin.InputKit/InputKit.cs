// Stand-in for Plugin.InputKit's Android part (not served): Config.Init, which the package's
// Android controls need before use; the app uses none of its controls beyond the init.
using Android.App;
using Android.OS;

namespace Plugin.InputKit.Platforms.Droid
{
	public static class Config
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(Activity activity, Bundle bundle)
		{
			IsInitialized = true;
		}
	}
}
