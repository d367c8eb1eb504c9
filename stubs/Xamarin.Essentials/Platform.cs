// Stand-in for Xamarin.Essentials' Android Platform class: it keeps the activity the app runs in.
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static partial class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
        }

        /// <summary>The stand-in Permissions answer at once, so no request waits for this result.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
