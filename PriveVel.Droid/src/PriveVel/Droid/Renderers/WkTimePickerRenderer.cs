/*
 * Android time picker renderer that reports a touch-down on the native control to the control's
 * Click delegate. After that, the system opens the usual time dialog. The handler is attached when
 * the new element is a WkTimePicker, and on each touch it checks the current Element again,
 * ignoring any other type.
 */
using Android.Content;
using Android.Views;

using PriveVel.Controls;

using XF = Xamarin.Forms;
using XFAndroid = Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(PriveVel.Controls.WkTimePicker), typeof(PriveVel.Droid.Renderers.WkTimePickerRenderer))]

namespace PriveVel.Droid.Renderers
{
	public class WkTimePickerRenderer : XFAndroid.TimePickerRenderer
	{
		public WkTimePickerRenderer( Context context ) : base( context )
		{
		}

		protected override void OnElementChanged( XFAndroid.ElementChangedEventArgs<XF.TimePicker> e )
		{
			base.OnElementChanged( e );

			var absTimePicker = e.NewElement as WkTimePicker;
			if( absTimePicker == null )
				return;

			Control.Touch += ControlOnTouch;
		}

		private void ControlOnTouch(object sender, TouchEventArgs e)
		{
			var absTimePicker = Element as WkTimePicker;
			if( absTimePicker == null )
				return;

			// Only Down fires Click, so one tap triggers it once rather than again on move or up
			// events.
			if( e.Event.Action == Android.Views.MotionEventActions.Down )
			{
				absTimePicker.Click?.Invoke( Element, System.EventArgs.Empty );
			}

			e.Handled = false;							// telling the system to execute the standard code too (necessary for showing the time dialog)
		}
	}
}
