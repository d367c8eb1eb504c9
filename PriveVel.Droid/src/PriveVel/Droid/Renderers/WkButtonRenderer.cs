/*
 * Android renderer for WkButton, registered through ExportRenderer, that adds custom drawing,
 * Enter-key handling and optional text auto-sizing on top of the Material button renderer.
 * OnElementChanged configures the native control when a WkButton is attached and enables drawing
 * so that OnDraw runs. OnDraw then reapplies the shape-based background after the base draw.
 * Capitalization starts off at construction and follows the element's AllCaps setting whenever the
 * element is attached or its Text changes.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Views;
using AndroidX.Core.Widget;
using Google.Android.Material.Button;
using PriveVel.Droid.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Material.Android;
using Xamarin.Forms.Platform.Android;
using static Android.Widget.ImageView;
using KeyEvent = Android.Views.KeyEvent;

[assembly: Xamarin.Forms.ExportRenderer(typeof(PriveVel.WkButton), typeof(PriveVel.Droid.Renderers.WkButtonRenderer))]

namespace PriveVel.Droid.Renderers
{
    public class WkButtonRenderer : MaterialButtonRenderer
    {
        public WkButtonRenderer(Context context) : base(context)
        {
            this.Control.SetAllCaps(false);
        }
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            var element = this.Element as WkButton;
            if (element == null)
                return;

            ImageUtils.SetBackgroundFromShape(this.Control, "WkButton", element.ElementProperties);
        }

    public override bool DispatchKeyEvent(KeyEvent e)
    {
            var element = this.Element as WkButton;
            if (element == null)
                return base.DispatchKeyEvent(e);

            // On Enter key-down, focus moves to the next focusable element when one is set and no
            // click handler was added; otherwise the button is clicked. Either way the event is
            // consumed, so base handling does not act on it as well.
            if (e.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
            {
                if (element.NextFocusableElement != null && !element.OnClickAdded)
                    element.NextFocusableElement.DoFocus();
                else
                    this.Control.PerformClick();
                return true;
            }


            return base.DispatchKeyEvent(e);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            if (this.Control == null)
                return;

            var element = e.NewElement as WkButton;
            if (element == null)
                return;

            if (element.SizeFontToFit == true)
            {
                Control.SetMaxLines(1);
                Control.SetLines(1);
                // Text shrinks uniformly in 1 sp steps between 1 sp and the element's font size
                // truncated to an int, so 14.7 gives a 14 sp maximum, keeping the single line
                // inside the button.
                TextViewCompat.SetAutoSizeTextTypeUniformWithConfiguration(Control, 1, (int)(element.FontSize), 1, (int)Android.Util.ComplexUnitType.Sp);
            }
            // OnDraw runs only when the view is marked as drawing itself, and the shape background
            // is applied there.
            this.SetWillNotDraw(false);
            TitleToUpper(element.AllCaps);
        }



        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName != "Text")
                return;

            var element = sender as WkButton;
            if (element == null)
                return;
            TitleToUpper(element.AllCaps);
        }


        private void TitleToUpper(bool allCaps)
        {
            MaterialButton Control = this.Control;
            this.Control.SetAllCaps(allCaps);
        }


        void BringtoFront()
        {
            WkActivity.Instance.RunOnUiThread(() =>
            {
                this.Control.BringToFront();
                this.Control.RequestLayout();
                this.Control.Invalidate();
                
            });
        }
    }
}
