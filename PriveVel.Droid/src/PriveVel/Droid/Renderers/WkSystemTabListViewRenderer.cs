/*
 * Android list renderer that hides the row selector highlight and lets the shared list view save
 * and later restore its native scroll state. The control receives two delegates: one snapshots the
 * ListView instance state into a field, the other restores it on the UI thread. Save must
 * therefore run before restore for anything to happen.
 */
using Android.Content;
using Android.OS;
using Android.Widget;

using JalreRio;

using PriveVel.Controls;

using XF = Xamarin.Forms;
using XFAndroid = Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(PriveVel.Controls.WkSystemTabListView), typeof(PriveVel.Droid.Renderers.WkSystemTabListViewRenderer))]

namespace PriveVel.Droid.Renderers
{
	class WkSystemTabListViewRenderer : XFAndroid.ListViewRenderer
	{
		/// <summary>
		/// Last snapshot taken by SetListState. It is null until the first save, and while null a
		/// restore does nothing.
		/// </summary>
		private IParcelable _listState;

		public WkSystemTabListViewRenderer(Context context) : base(context)
		{
		}

		protected override ListView CreateNativeControl()
		{
            ListView listView = base.CreateNativeControl();
			// Alpha 0 makes the pressed and selected highlight invisible.
			listView.Selector.Alpha = 0;
			return listView;
		}

		protected override void OnElementChanged(XFAndroid.ElementChangedEventArgs<XF.ListView> e)
		{
			base.OnElementChanged(e);

			// Casts to WkListView, not the exported WkSystemTabListView type; elements of any
			// other type receive no delegates.
			var wkListView = e.NewElement as WkListView;
			if( wkListView == null )
				return;

			wkListView.SetListStateAction = SetListState;
			wkListView.RestoreListStateAction = RestoreListState;
		}

		private void SetListState()
		{
			_listState = Control.OnSaveInstanceState();
		}

		void RestoreListState()
		{
			WkActivity.Instance.RunOnUiThread(() =>
			{
				if( _listState != null )
				{
					Control.OnRestoreInstanceState( _listState );
				}
			});
		}
	}
}
