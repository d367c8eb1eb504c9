/*
 * Hosts WkNumberPicker in a native NumberPicker subclass that shows the element's ItemsSource as
 * text values and writes selection changes back to the element's Value. Font and text colour reach
 * the native picker through static fields on CustomNumberPicker, which are set before the picker
 * is created, because its EditText child is styled as it is added. The picker's inner EditText,
 * found by a depth-first search, takes the keyboard type and IME action from the element's
 * InputType. The native control is built once, for the first element, and later element changes
 * keep it.
 */
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Widget;
using Interfaces;
using PriveVel.Controls.Ancillary;
using PriveVel.Droid.Renderers;
using PriveVel.Utils;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(WkNumberPicker), typeof(WkNumberPickerRenderer))]

namespace PriveVel.Droid.Renderers
{
    public class WkNumberPickerRenderer : Xamarin.Forms.Platform.Android.ViewRenderer<WkNumberPicker, Android.Widget.NumberPicker>
    {
        private Android.Widget.NumberPicker _numberPicker;

        public WkNumberPickerRenderer(Context context)
            : base(context)
        { }
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<WkNumberPicker> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;

            if (Control == null)
            {
                if (e.NewElement != null)
                {
                    // These are set before CreateNativeControl because CustomNumberPicker styles
                    // its EditText as the child is added; the statics are shared, so every picker
                    // created later uses the last values set.
                    CustomNumberPicker.TextColor = (Element?.TextColor != null) ? Element.TextColor.ToAndroid() :  Color.Black;

                    if (!string.IsNullOrEmpty(e.NewElement.FontFamily))
                    {
                        // Only the family comes from the element and the size is the default font
                        // size, because UpdateView sets the text size separately.
                        var typeface = Xamarin.Forms.Font.OfSize(e.NewElement.FontFamily, Xamarin.Forms.Font.Default.FontSize).ToTypeface();
                        CustomNumberPicker.Typeface = typeface;
                    }
                }

                _numberPicker = CreateNativeControl();

                // An empty ItemsSource shows no text values and keeps MaxValue at 0; Element.Value must lie within
                // 0..Length-1.
                var items = Element.ItemsSource.ToArray();

                _numberPicker.SetDisplayedValues(items.Length > 0 ? items : null);
                _numberPicker.MinValue = 0;
                _numberPicker.MaxValue = System.Math.Max(0, items.Length - 1);
                _numberPicker.Value = Element.Value;
                _numberPicker.ValueChanged += NumberPickerOnValueChanged;

                // The inner EditText is the field that receives typed input, so the keyboard
                // settings go there rather than on the picker.
                var editText = FindEditText(_numberPicker);

                if (editText != null)
                {
                    if (Element?.InputType != null)
                    {
                        editText.InputType = (InputTypes)((WkInputType)Element.InputType ).value;
                        if (Element.InputType.ImeAction != WkImeAction.Unspecified)
                        {
                            editText.ImeOptions = Element.InputType.ImeAction.GetValueFromDescription();
                        }
                        if (!string.IsNullOrEmpty(Element.InputType.ImeActionLabel))
                        {
                            editText.SetImeActionLabel(Element.InputType.ImeActionLabel, editText.ImeOptions);
                        }
                    }
                }

                // The control is handed over last, so it is fully configured when Xamarin attaches
                // it.
                SetNativeControl(_numberPicker);
            }
        }

        protected override NumberPicker CreateNativeControl()
        {
            return new CustomNumberPicker(Context);
        }

        /// <summary>
        /// Searches depth-first, so a nested ViewGroup is searched completely before its later
        /// siblings; the first EditText found is returned, or null when there is none.
        /// </summary>
        Android.Widget.EditText FindEditText(Android.Views.ViewGroup parent)
        {
            int childCount = parent.ChildCount;
            for (int i = 0; i < childCount; i++)
            {
                var item = parent.GetChildAt(i);
                if (item is Android.Views.ViewGroup viewGroup)
                {
                    var found = FindEditText(viewGroup);
                    if (found != null)
                        return found;
                }
                else if (item is Android.Widget.EditText editText)
                {
                    return editText;
                }
            }
            return null;
        }

        private void NumberPickerOnValueChanged(object sender, NumberPicker.ValueChangeEventArgs e)
        {
            // Copies the native value into the element's Value property through
            // SetValueFromRenderer.
            Element.SetValueFromRenderer(WkNumberPicker.ValueProperty, _numberPicker.Value);
        }
    }

    public class CustomNumberPicker : NumberPicker
    {
        /// <summary>
        /// Static and shared by all instances; the owning renderer sets it before construction.
        /// </summary>
        public static Android.Graphics.Typeface Typeface;
        private Android.Graphics.Typeface _typeface;
        
        public CustomNumberPicker(Context context)
            : base(context)
        {
            // Children added while the base NumberPicker constructor runs see _typeface still
            // null, because this line runs afterwards, and so they fall back to the static
            // Typeface.
            _typeface = Typeface;
        }

        public override void AddView(Android.Views.View child)
        {
            base.AddView(child);
            // Every AddView overload routes through UpdateView, so the child is styled no matter
            // how it was added.
            UpdateView(child);
        }
        public override void AddView(Android.Views.View child, int index, Android.Views.ViewGroup.LayoutParams @params)
        {
            base.AddView(child, index, @params);
            UpdateView(child);
        }
        public override void AddView(Android.Views.View child, Android.Views.ViewGroup.LayoutParams @params)
        {
            base.AddView(child, @params);
            UpdateView(child);
        }

        private void UpdateView(Android.Views.View view)
        {
            if (view is EditText txtView)
            {
                // The instance typeface is used only when the static Typeface is also non-null.
                if (Typeface != null)
                {
                    txtView.Typeface = (_typeface == null) ? Typeface : _typeface;
                }

                txtView.SetTextColor(TextColor);
                // The size is in scaled pixels, so it follows the user's font-scale setting, and
                // its value comes from the app-wide preferred text size.
                txtView.SetTextSize(Android.Util.ComplexUnitType.Sp, (float)JalreRio.WkEnvironment.Instance.PreferredTextSize);
            }
        }

        /// <summary>
        /// Shared default for all pickers, which stays black until the renderer sets it from the
        /// element.
        /// </summary>
        public static Android.Graphics.Color TextColor = Android.Graphics.Color.Black;
    }
}
