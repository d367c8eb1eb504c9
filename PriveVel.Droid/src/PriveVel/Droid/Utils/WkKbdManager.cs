/*
 * Shows and hides the soft keyboard for whichever view has focus in the main activity, posting the
 * input method call to the UI thread.
 */
using Android.Views.InputMethods;

using JalreRio;

using Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(PriveVel.Droid.Utils.WkKbdManager))]

namespace PriveVel.Droid.Utils
{
	public class WkKbdManager : IWkKbdManager
	{
		/// <summary>
		/// Reads the focused view before posting, so hiding uses that view's window token; with no
		/// focused view nothing is posted. ShowSoftKbd reads focus inside the posted action
		/// instead.
		/// </summary>
		public void HideSoftKbd()
		{
			var csr = WkActivity.Instance.CurrentFocus;

			if( csr == null )
				return;

			WkActivity.Instance.RunOnUiThread(() =>
			{
				var imm = (InputMethodManager) WkActivity.Instance.GetSystemService( Android.Content.Context.InputMethodService );

				imm.HideSoftInputFromWindow( csr.WindowToken, 0 );
			});
		}

		public void ShowSoftKbd()
		{
			WkActivity.Instance.RunOnUiThread(() =>
			{
				var imm = (InputMethodManager) WkActivity.Instance.GetSystemService( Android.Content.Context.InputMethodService );

				var csr = WkActivity.Instance.CurrentFocus;

				if( csr == null )
					return;

				// Forced keeps the keyboard open until it is hidden explicitly.
				imm.ShowSoftInput( csr, ShowFlags.Forced );
			});
		}
	}
}
