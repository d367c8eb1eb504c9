/*
 * Android renderer for WkListView that converts the element's padding into pixels both when the
 * native ListView is created and when Padding changes, and that redraws the shape background from
 * ElementProperties on each draw. It lets shared code save and restore the list's native state
 * through SetListStateAction and RestoreListStateAction, with one saved state per renderer. Native
 * long presses are forwarded to the element's ItemLongClick.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.App;
using Android.Widget;
using PriveVel.Controls;
using Xamarin.Forms;
using PriveVel.Droid.Renderers;
using PriveVel.Utils;
using PriveVel.Droid.Utils;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(WkListView), typeof(WkListViewRenderer))]

namespace PriveVel.Droid.Renderers
{
    public class WkListViewRenderer : Xamarin.Forms.Platform.Android.ListViewRenderer
    {
        /// <summary>
        /// Holds the last state saved by SetListState; a restore does not clear it, so the same
        /// state can be restored many times.
        /// </summary>
        IParcelable _listState;

        public WkListViewRenderer(Context context) 
            : base(context)
        {}

        // ReSharper disable once RedundantOverriddenMember
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            var control = Element as WkListView; 
            if (control == null)
                return;
            Control.SetBackgroundFromShape("WkListView", control.ElementProperties);
        }

        protected override Android.Widget.ListView CreateNativeControl()
        {
            var view = base.CreateNativeControl();

            var elem = Element as WkListView;
            if (elem != null)
            {
                // ToPixels scales device-independent units by screen density, so 10 on a density-3
                // screen gives 30 pixels.
                int left = (int)Context.ToPixels(elem.Padding.Left);
                int top = (int)Context.ToPixels(elem.Padding.Top);
                int right = (int)Context.ToPixels(elem.Padding.Right);
                int bottom = (int)Context.ToPixels(elem.Padding.Bottom);
                view.SetPadding(paddingLeft: left, paddingTop: top, paddingRight: right, paddingBottom: bottom);
            }
            return view;
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);

            var element = e.NewElement;
            if (!(element is WkListView listview))
                return;

            // Without this call the ViewGroup skips OnDraw, and the shape background is never
            // drawn.
            SetWillNotDraw(false);

            listview.SetListStateAction = SetListState;
            listview.RestoreListStateAction = RestoreListState;
            // A long press on native row 1 reaches the element as index 0.
            Control.ItemLongClick += (s, ev) =>
            {
                listview.ItemLongClick(ev.Position - 1);
            }; 
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == WkListView.PaddingProperty.PropertyName)
            {
                if (sender is WkListView elem)
                {
                    int lft = (int)Context.ToPixels(elem.Padding.Left);
                    int tp = (int)Context.ToPixels(elem.Padding.Top);
                    int rht = (int)Context.ToPixels(elem.Padding.Right);
                    int btm = (int)Context.ToPixels(elem.Padding.Bottom);
                    // Applying the recomputed padding here means later Padding changes take
                    // effect, not only the value present at creation.
                    SetPadding(paddingLeft: lft, paddingTop: tp, paddingRight: rht, paddingBottom: btm);
                }
            }
        }

        void SetListState()
        {
            // The saved parcel holds the list's own view state, such as its scroll position.
            _listState = Control.OnSaveInstanceState();
        }

        void RestoreListState()
        {
            WkActivity.Instance.RunOnUiThread(() =>
            {
                // Does nothing when SetListState has never run.
                if (_listState != null)
                    Control.OnRestoreInstanceState(_listState);
            });
        }
    }
}
