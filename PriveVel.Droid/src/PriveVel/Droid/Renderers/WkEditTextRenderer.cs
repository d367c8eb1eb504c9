/*
 * Android renderers for WkEditText draw the entry without the native background or padding, turn
 * on select-all-on-focus, and take the keyboard type and IME action from the element's Inputtype.
 * The element's selection actions are bound to the native EditText here. Pressing the keyboard's
 * Next or Done button, or the hardware Enter key, either runs the element's click handler or moves
 * focus to NextFocusableElement. When no IME action is set, the draw pass picks Next or Done
 * depending on whether such an element exists. EnumExtensions maps WkImeAction values onto
 * Android's ImeAction by name.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using PriveVel.Controls;
using PriveVel.Droid.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Interfaces;
using JalreRio;
using System;
using System.ComponentModel;
using PriveVel.Utils;

[assembly: ExportRenderer(typeof(WkEditText), typeof(WkEditTextRenderer))]

namespace PriveVel.Droid.Renderers
{
    //  ReSharper disable once InconsistentNaming
    public static class EnumExtensions
    {
        /// <summary>
        /// Matches the value's name against each ImeAction field, using the field's Description
        /// attribute text when it has one and the field name otherwise; WkImeAction.Next finds
        /// ImeAction.Next, and a name with no match gives ImeAction.ImeNull.
        /// </summary>
        public static ImeAction GetValueFromDescription(this WkImeAction value)
        {
            var type = typeof(ImeAction);
            if (!type.IsEnum) throw new InvalidOperationException();
            foreach (var field in type.GetFields())
            {
                if (Attribute.GetCustomAttribute(field,
                    typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute.Description == value.ToString())
                        return (ImeAction)field.GetValue(null);
                }
                else
                {
                    if (field.Name == value.ToString())
                        return (ImeAction)field.GetValue(null);
                }
            }
            return ImeAction.ImeNull;
        }
    }

    public class WkEditTextRenderer : EntryRenderer
    {
        public WkEditTextRenderer(Context context)
            : base(context)
        { }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            var element = e.NewElement;
            if (!(element is WkEditText wkEditText))
                return;
            // Lets OnDraw run, which is where the IME option and label are chosen.
            SetWillNotDraw(false);
            // A transparent background and zero padding remove the native field's background
            // drawable and inset, so the element's own styling fills the space.
            Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
            Control.SetPadding(0, 0, 0, 0);
            wkEditText.SelectAllAction = () => Control.SelectAll();
            wkEditText.SetSelectionAction = (int index) =>
            {
                // An index outside the text makes SetSelection throw; the exception is swallowed
                // and the selection stays as it was.
                try
                {
                    Control.SetSelection(index);
                }
                catch 
                {
                }
            };
            wkEditText.SetSelectionRangeAction = (int start, int stop) =>
            {
                try
                {
                    Control.SetSelection(start, stop);
                }
                catch
                {
                }
            };

            // Select-all-on-focus is turned on only on the first element attach.
            if (e.OldElement == null)
            {
                var control = Control;
                control.SetSelectAllOnFocus(true);
            }
            if (wkEditText.Inputtype != null)
            {
                // WkInputType's value is taken unchanged as Android's InputTypes bit flags.
                Control.InputType = (InputTypes)((WkInputType)wkEditText.Inputtype).value;
                if (wkEditText.Inputtype.ImeAction != WkImeAction.Unspecified)
                {
                    Control.ImeOptions = wkEditText.Inputtype.ImeAction.GetValueFromDescription();
                }
                if (!string.IsNullOrEmpty(wkEditText.Inputtype.ImeActionLabel))
                {
                    Control.SetImeActionLabel(wkEditText.Inputtype.ImeActionLabel, Control.ImeOptions);
                }
                
                // The password variation matches the input class that is set: ClassNumber becomes
                // ClassNumber | NumberVariationPassword, and ClassText becomes ClassText |
                // TextVariationPassword.
                if ( wkEditText.IsPassword && ( Control.InputType & InputTypes.ClassNumber) == InputTypes.ClassNumber)
                {
                    Control.InputType = Control.InputType | InputTypes.NumberVariationPassword;
                }
                if (wkEditText.IsPassword && (Control.InputType & InputTypes.ClassText) == InputTypes.ClassText)
                {
                    Control.InputType = Control.InputType | InputTypes.TextVariationPassword;
                }
            }

            Control.EditorAction += new EventHandler<TextView.EditorActionEventArgs>((s, r) => {
                // Editor actions that arrive while the element is not focused are ignored.
                if (!wkEditText.IsFocused)
                    return;
                if ((r.ActionId == ImeAction.Next) || (r.ActionId == ImeAction.Done))
                {
                    // A click handler takes priority, and focus moves only when none is set.
                    if (wkEditText._click != null)
                    {
                        wkEditText._click(wkEditText, r);
                    }
                    else if (wkEditText.NextFocusableElement != null)
                            {
                                wkEditText.NextFocusableElement.DoFocus(1);
                            }
                }
            });
        }

        // ReSharper disable once RedundantOverriddenMember
        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            base.OnDraw(canvas);
            var control = Element as WkEditText;
            if (control == null)
                return;
            // The action is chosen on each draw, so it follows later changes to
            // NextFocusableElement; an explicit ImeAction from Inputtype is left alone.
            if ((control.Inputtype == null) ||  (control.Inputtype.ImeAction == WkImeAction.Unspecified))
            {
                if (control.NextFocusableElement != null)
                {
                    Control.ImeOptions = ImeAction.Next;
                    Control.SetImeActionLabel(JalreRio.LNG.DE("next"), ImeAction.Next);
                }
                else
                {
                    Control.ImeOptions = ImeAction.Done;
                    Control.SetImeActionLabel(JalreRio.LNG.DE("ok"), ImeAction.Done);
                }
            }
        }

        public override bool DispatchKeyEvent(KeyEvent e)
        {
            if (!(Element is WkEditText wkEditText))
                return base.DispatchKeyEvent(e);
            // Only the key-down Enter is consumed here; returning true keeps it from the base
            // handling, while key-up and all other keys pass through.
            if (e.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
            {
                if (wkEditText.NextFocusableElement != null)
                {
                    wkEditText.NextFocusableElement.DoFocus(1);
                }
                else
                {
                    // With no next element, Enter becomes a click on the native view.
                    Control.PerformClick();
                }
                return true;
            }
            return base.DispatchKeyEvent(e);
        }
    }
}
