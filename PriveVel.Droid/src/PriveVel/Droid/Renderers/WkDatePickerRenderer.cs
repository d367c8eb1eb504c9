/*
 * Reports touches on the custom date picker to the element: each finger-down raises the element's
 * Click callback, and the touch is then left for the native picker to handle.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Interfaces;
using System;
using JalreRio;
using PriveVel.Controls;
using PriveVel.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(WkDatePicker), typeof(WkDatePickerRenderer))]

namespace PriveVel.Droid.Renderers
{
    public class WkDatePickerRenderer : DatePickerRenderer
    {
        public WkDatePickerRenderer(Context context) : base(context) {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e) {
            base.OnElementChanged(e);
            if (!(e.NewElement is WkDatePicker wkDatePicker)) {
                return;
            }

            Control.Touch += ControlOnTouch;
        }

        private void ControlOnTouch(object sender, TouchEventArgs e) {
            if (!(Element is WkDatePicker wkElement)) {
                return;
            }

            if (e.Event.Action == MotionEventActions.Down) {
                wkElement.Click?.Invoke(Element, EventArgs.Empty);
            }

            // Marking the touch unhandled lets the control's own touch handling still run after
            // Click.
            e.Handled = false;
        }
    }
}
