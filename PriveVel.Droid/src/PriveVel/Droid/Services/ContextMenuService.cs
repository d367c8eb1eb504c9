/*
 * Shows a native popup menu for a shared view. The view's renderer is found by walking up the
 * parent chain, and the popup is anchored on that renderer's native view. The menu is inflated
 * from the context_menu resource plus one item per option string, and the chosen item's title goes
 * to the callback.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AndroidX.AppCompat.Widget;

using Plugin.CurrentActivity;

using PriveVel.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(PriveVel.Droid.Services.ContextMenuService))]

namespace PriveVel.Droid.Services
{
	public class ContextMenuService : IContextMenuService
	{
		public void Show(View view, System.Action<string> menuItemClicked, params string[] options)
		{
			if (view == null)
				return;

			var vr = GetRenderer(view);

			if (vr == null)
				return;

			var currentActivity = CrossCurrentActivity.Current.Activity;

			var popup = new PopupMenu(currentActivity, vr.View);
			popup.Inflate(Resource.Menu.context_menu);
			foreach(var option in options)
			{
				popup.Menu.Add(new Java.Lang.String(option));
			}
			popup.MenuItemClick += (sender, e) =>
			{
				// ToString on the menu item yields its title, so the callback receives the option
				// text.
				menuItemClicked?.Invoke(e.Item.ToString());
			};
			popup.Show();
		}

		/// <summary>
		/// Tries the view itself first, then each parent that is a View, and stops at the first
		/// renderer found. If none has one it returns null, and Show does nothing.
		/// </summary>
		static IVisualElementRenderer GetRenderer(View xfView)
		{
			IVisualElementRenderer xfViewNativeView;

			do
			{
				xfViewNativeView = xfView.GetRenderer();
				xfView = xfView.Parent as View;

			} while (xfViewNativeView == null && xfView != null);
			return xfViewNativeView;
		}
	}

}
