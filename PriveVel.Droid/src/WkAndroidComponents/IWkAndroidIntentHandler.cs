/*
 * Contract for components that react to an Android Intent passed in.
 */
using Android.App;
using Android.Content;
using Android.OS;


namespace WkAndroidComponents
{
    public interface IWkAndroidIntentHandler
    {
        void HandleIntent(Intent intent);
    }
}
