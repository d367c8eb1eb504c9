/*
 * Android renderer for WkHtml labels that shows the element's text parsed as HTML and applies its
 * padding in pixels. CreateNativeControl and OnElementChanged set the padding and the initial
 * spanned text when a WkHtml is attached. OnElementPropertyChanged repeats the matching step
 * whenever Text or Padding changes later.
 */
using System.ComponentModel;
using Android.Widget;
using PriveVel.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(PriveVel.Controls.WkHtml), typeof(PriveVel.Droid.Renderers.WkHtmlRenderer))]



namespace PriveVel.Droid.Renderers
{
    public class WkHtmlRenderer : LabelRenderer
    {
        public WkHtmlRenderer(Android.Content.Context context) : base(context)
        {

        }


        protected override TextView CreateNativeControl()
        {
            TextView control = base.CreateNativeControl();
            if (Element is WkHtml WkHtmlLabel)
            {
                // Padding is in device-independent units. ToPixels scales it by screen density and
                // the cast truncates, so 10 units at density 2.75 gives 27 pixels.
                int left = (int)this.Context.ToPixels(Element.Padding.Left);
                int top = (int)this.Context.ToPixels(Element.Padding.Top);
                int right = (int)this.Context.ToPixels(Element.Padding.Right);
                int bottom = (int)this.Context.ToPixels(Element.Padding.Bottom);
                control.SetPadding(left, top, right, bottom);
            }
            return control;
        }




        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement is WkHtml WkHtmlLabel)
            {

                // Null text becomes an empty string before parsing, and the Spannable buffer keeps
                // the HTML formatting spans on the TextView.
                Control?.SetText(Android.Text.Html.FromHtml(Element.Text ?? string.Empty), TextView.BufferType.Spannable);
            }

        
        
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Each text change re-parses the whole HTML after the base call, replacing the text
            // the base renderer set.
            if (e.PropertyName == Label.TextProperty.PropertyName)
            {
                Control?.SetText(Android.Text.Html.FromHtml(Element.Text), TextView.BufferType.Spannable);
                
            }

            if (e.PropertyName == Label.PaddingProperty.PropertyName)
            {
                if (sender is WkHtml element)
                {
                    int left = (int)this.Context.ToPixels(element.Padding.Left);
                    int top = (int)this.Context.ToPixels(element.Padding.Top);
                    int right = (int)this.Context.ToPixels(element.Padding.Right);
                    int bottom = (int)this.Context.ToPixels(element.Padding.Bottom);
                    SetPadding(left, top, right, bottom);
                }
            }
        }
    }



}
