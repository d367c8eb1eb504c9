/*
 * Shows the custom combo box as an Android Spinner whose rows use the element's font family and
 * size. The renderer builds the spinner and a StyledAdapter over a copy of the element's text
 * array. It reports each spinner selection back to the element and through its OnClick callback,
 * and it draws a bordered background when a border width is set. The closed spinner and its
 * drop-down rows come from the same row builder.
 */
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Interfaces;
using JalreRio;
using static JalreRio.LNG;

using PriveVel.Controls;
using PriveVel.Droid.Renderers;
using PriveVel.Droid.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using LColor = Android.Graphics.Color;
using View = Android.Views.View;


[assembly: ExportRenderer(typeof(WkComboBox), typeof(WkComboBoxRenderer))]

namespace PriveVel.Droid.Renderers
{
    public class WkComboBoxRenderer : ViewRenderer<WkComboBox, Spinner>
    {
        public WkComboBoxRenderer(Context context)
            : base(context) {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WkComboBox> e) {
            base.OnElementChanged(e);
            if (e.NewElement == null) {
                return;
            }

            // The spinner shows the element's items in its font and starts at its selection; a
            // choice is handed on to the element, and the element's SetSelection moves the spinner.
            SetNativeControl(new Spinner(Context));
            // A layout-type view skips OnDraw unless this is turned off, so without it the border
            // in OnDraw would never be drawn.
            SetWillNotDraw(false);
            // A null text array becomes an empty list; the font size comes from the element's
            // properties and falls back to the default font size when there are none.
            Control.Adapter = new StyledAdapter(Context, Resource.Layout.simplelistitem2, new List<string>(e.NewElement.TextArray ?? new string[0])) {
                FontFamily = e.NewElement.FontFamily,
                FontSize = e.NewElement.ElementProperties?.TextSize ?? Font.Default.FontSize
            };
            Control.SetSelection(e.NewElement.SelectedItemPosition);
            Control.ItemSelected += SpinnerOnItemSelected;
            // A selection made through the element moves the spinner, which then raises
            // ItemSelected; SpinnerOnItemSelected finds the position already equal and only fires
            // OnClick.
            e.NewElement.SetSelectionAction = Control.SetSelection;
        }

        protected override void OnDraw(global::Android.Graphics.Canvas canvas) {
            base.OnDraw(canvas);
            if (Element.ElementProperties == null) {
                return;
            }

            // A zero or negative border leaves the spinner's background as it is.
            if (Element.ElementProperties.Border <= 0) {
                return;
            }

            ImageUtils.SetBackgroundFromShape(Control, "WkComboBox", Element.ElementProperties);
        }

        private void SpinnerOnItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) {
            // The position is written only when it differs, so a selection that came from the
            // element is not written back; OnClick is raised for every ItemSelected event either
            // way.
            if (Element.SelectedItemPosition != e.Position) {
                Element.SelectedItemPosition = e.Position;
            }

            Element.OnClick?.Invoke(Element, new WkIntEventArgs(e.Position));
        }

        /// <summary>
        /// Array adapter whose rows take FontFamily and FontSize; both must be set before the
        /// spinner shows rows, because each row reads them when it is built.
        /// </summary>
        public class StyledAdapter : ArrayAdapter<string>
        {
            private readonly LayoutInflater inflater;
            public string FontFamily;
            public double FontSize;
            private List<string> itemList;


            private Context mContext;

            /// <summary>
            /// The list is cast to List&lt;string&gt;, so any other IList implementation makes the
            /// constructor throw InvalidCastException; the renderer always passes a
            /// List&lt;string&gt;.
            /// </summary>
            public StyledAdapter(Context context, int textViewResourceId, IList<string> objects)
                : base(context, textViewResourceId, objects) {
                inflater = LayoutInflater.FromContext(context);
                mContext = context;
                itemList = (List<string>)objects;
            }

            /// <summary>
            /// Count and row text both read itemList, the same list passed to the base adapter.
            /// </summary>
            public override int Count => itemList.Count;

            public override long GetItemId(int position) {
                return position;
            }

            public View getCustomView(int position, View convertView, ViewGroup parent) {
                // A recycled row is reused as is, otherwise one is inflated from the same layout;
                // that layout must contain a TextView with the platform text1 id.
                var row = convertView ?? inflater.Inflate(Resource.Layout.simplelistitem2, parent, false);

                var t2 = row.FindViewById<TextView>(global::Android.Resource.Id.Text1);
                // The typeface is built again for each row, so a FontFamily or FontSize change
                // shows on rows built afterwards.
                var typeface = Font.OfSize(FontFamily, FontSize).ToTypeface();
                t2.SetTypeface(typeface, TypefaceStyle.Normal);
                t2.Text = itemList[position];

                return row;
            }

            public override View GetDropDownView(int position, View convertView, ViewGroup parent) {
                return getCustomView(position, convertView, parent);
            }

            public override View GetView(int position, View convertView, ViewGroup parent) {
                return getCustomView(position, convertView, parent);
            }
        }

    }
}
