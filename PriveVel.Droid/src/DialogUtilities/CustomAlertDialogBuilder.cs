/*
 * Extends AlertDialog.Builder so that a caller-built title view and message view are installed
 * when the builder is constructed, and keeps the title, icon and message widgets passed along with
 * them.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using DialogUtilities;
using Interfaces;

namespace DialogUtilities
{
	public class CustomAlertDialogBuilder : AlertDialog.Builder
	{
		private readonly Context mContext;
		TextView mTitle;
		ImageView mIcon;
		TextView mMessage;

		public CustomAlertDialogBuilder(Context context, View customTitle, TextView title, ImageView icon, View customMessage, TextView message) : base(context)
		{
			mContext = context;

			mTitle = title;
			mIcon = icon;

			SetCustomTitle(customTitle);

			mMessage = message;
			SetView(customMessage);
		}
	}
}
