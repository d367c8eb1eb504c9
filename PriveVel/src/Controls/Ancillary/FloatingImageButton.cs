/*
 * Shows one image inside a round, shadowless frame whose background and border colors follow theme
 * resources. A key ending in ".key" becomes an SVG view; any other key is resolved by the graphics
 * adapter and used as the frame content.
 */
using Interfaces;
using Xamarin.Forms;

namespace PriveVel.Controls.Ancillary
{
    /// <summary>
    /// Round button to use as image button
    /// </summary>
    public class FloatingImageButton : Frame, IWkFloatingButton
    {
        private IWkImage img;

        public FloatingImageButton(XFormsGrafikAdapter grafikAdapter, string imageKey) 
        { 
            HasShadow = false;
            SetDynamicResource(BackgroundColorProperty, XFormsWkResources.Instance.DashButtonColorKey);
            SetDynamicResource(BorderColorProperty, XFormsWkResources.Instance.TextDarkColorKey);
            CornerRadius = 30;
            Padding = new Thickness(15);
            if (System.IO.Path.GetExtension(imageKey) == ".key")
            {
                var svgImage = new WKSvgImage(imageKey);
                Content = svgImage;
            }
            else
            {
                var imgFrameContent = grafikAdapter.GetImage(imageKey);
                // The cast requires the adapter to return a View; any other result throws
                // InvalidCastException here.
                Content = (View) imgFrameContent;
            }
        }

        public IWkImage Image => img;
    }
}
