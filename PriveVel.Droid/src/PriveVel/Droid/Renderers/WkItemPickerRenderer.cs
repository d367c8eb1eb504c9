/*
 * Android renderer for WkItemPicker that applies a text colour and a divider colour to the native
 * NumberPicker of the element's NumberPicker child. The element triggers this through
 * SetColorAction, which is set on attach and cleared from the previous element. The colours reach
 * the picker through Java reflection on private NumberPicker fields. The draw pass adds a shape
 * background only when the element has a positive border.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Interfaces;
using PriveVel.Controls;
using PriveVel.Droid.Renderers;
using PriveVel.Droid.Utils;
using Xamarin.Forms.Platform.Android;

using ComboBox = PriveVel.Controls.WkItemPicker;

using PriveVel.Utils;
[assembly: Xamarin.Forms.ExportRenderer(typeof(ComboBox), typeof(WkItemPickerRenderer))]

namespace PriveVel.Droid.Renderers
{
    public class WkItemPickerRenderer : Xamarin.Forms.Platform.Android.ViewRenderer
    {
        public WkItemPickerRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);
            var control = e.NewElement as WkItemPicker;
            if (control == null)
                return;

            SetWillNotDraw(false);

            control.SetColorAction = SetColor;

            var oldcontrol = e.OldElement as WkItemPicker;
            // Detaching the old element stops it from recolouring the picker that this renderer
            // now serves.
            if (oldcontrol != null)
                oldcontrol.SetColorAction = null;
        }

        // ReSharper disable once RedundantOverriddenMember
        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            base.OnDraw(canvas);
            var control = Element as WkItemPicker;
            if (control == null)
                return;
            if (control.ElementProperties == null)
                return;
            // No shape background is applied when ElementProperties is missing or when the border
            // is 0 or less.
            if (control.ElementProperties.Border <= 0)
                return;
            Control.SetBackgroundFromShape("WkItemPicker", control.ElementProperties);
        }

        void SetColor(IWkColor c, IWkColor accent)
        {
            if (c == null)
                return;
            // Only c decides whether anything happens, and accent is converted for the divider
            // colour.
            SetTimeColor(c.ToXFColor(), accent.ToXFColor());
        }

        void SetTimeColor(Xamarin.Forms.Color date, Xamarin.Forms.Color accent)
        {
            var element = Element as WkItemPicker;
            if (element == null)
                return;
            // Looks up the renderer that Xamarin created for the child picker; GetRenderer gives
            // null before one exists, and the cast requires it to be a WkNumberPickerRenderer.
            var wkNumberPickerRenderer = (WkNumberPickerRenderer)Xamarin.Forms.Platform.Android.Platform.GetRenderer(element.NumberPicker);
            if (wkNumberPickerRenderer == null)
                return;

            var list = GetAllChildren(wkNumberPickerRenderer.Control);

            foreach (var v in list)
            {
                if (v is NumberPicker)
                {
                    SetNumberpickerColor((NumberPicker)v, date.ToAndroid(), accent.ToAndroid());
                }
            }
        }

        List<Android.Views.View> GetAllChildren(Android.Views.View v)
        {
            // Returns only the given view, so the loop in SetTimeColor checks just the picker
            // control itself.
            return new List<Android.Views.View> {v};
        }

        /// <summary>
        /// For each child, sets the wheel paint colour and the child's text colour to textColor,
        /// replaces the selection divider with a solid ColorDrawable of dividerColor, and then
        /// invalidates the picker so it redraws.
        /// </summary>
        private void SetNumberpickerColor(NumberPicker number_picker, Color textColor, Color dividerColor)
        {
            if (number_picker == null) return;
            int count = number_picker.ChildCount;
            for (int i = 0; i < count; i++)
            {
                Android.Views.View child = number_picker.GetChildAt(i);
                // Reflection failures and children that are not EditText throw inside this block;
                // each exception is ignored and the loop moves on to the next child.
                try
                {
                    Java.Lang.Reflect.Field mSelectorWheelPaintField =
                        number_picker.Class.GetDeclaredField(CWKLNG.NOWKT("mSelectorWheelPaint"));
                    // The fields are private, so Accessible must be set before Get or Set.
                    mSelectorWheelPaintField.Accessible = true;
                    ((Paint)mSelectorWheelPaintField.Get(number_picker)).Color = textColor;
                    ((EditText) child).SetTextColor(textColor);
                    Java.Lang.Reflect.Field mSelectionDivider = 
                        number_picker.Class.GetDeclaredField(CWKLNG.NOWKT("mSelectionDivider"));
                    mSelectionDivider.Accessible = true;
                    mSelectionDivider.Set(number_picker, new ColorDrawable(dividerColor));
                    number_picker.Invalidate();
                }
                catch
                {
                }
            }
        }
    }
}
