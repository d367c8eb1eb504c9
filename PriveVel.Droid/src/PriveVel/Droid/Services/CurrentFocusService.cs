using Android.Content;
using Android.Views.InputMethods;
using Plugin.CurrentActivity;
using PriveVel.Utils;

[assembly: Xamarin.Forms.Dependency(typeof(PriveVel.Droid.Services.CurrentFocusService))]

namespace PriveVel.Droid.Services
{
	/// <summary>
	/// The native view that has the input focus in the current activity; clearing it also hides
	/// the soft keyboard.
	/// </summary>
	public class CurrentFocusService : ICurrentFocusService
	{
		public object GetCurrentFocus()
		{
			return CrossCurrentActivity.Current.Activity?.CurrentFocus;
		}

		public void ClearCurrentFocus()
		{
			var activity = CrossCurrentActivity.Current.Activity;
			var view = activity?.CurrentFocus;
			if (view == null)
				return;

			view.ClearFocus();
			var imm = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
			imm?.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
		}
	}
}
