/*
 * Android renderer for the multiline editor control. When an editor of this type is attached, it
 * removes the native background and padding and gives the control delegates for selecting text and
 * reading the cursor. It also wires the keyboard action key so that Next moves focus and Go runs
 * the control's click handler. OnDraw sets the action key again whenever the control defines no
 * action of its own, and touch handling stops a scrolling parent from taking touches away from a
 * focused field.
 */
using System;

using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

using Interfaces;

using JalreRio;

using PriveVel.Controls.Ancillary;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(PriveVel.Controls.Ancillary.WkMultilineEditText), typeof(PriveVel.Droid.Renderers.WkMultilineEditTextRenderer))]

namespace PriveVel.Droid.Renderers
{
	class WkMultilineEditTextRenderer : EditorRenderer
	{
		public WkMultilineEditTextRenderer(Context context) : base(context)
		{
		}
		/// <summary>
		/// Runs on every draw, and only because OnElementChanged calls SetWillNotDraw(false). Next
		/// is chosen when a follow-up element exists and Go otherwise, so the key follows
		/// NextFocusableElement even if it changes after attach.
		/// </summary>
		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);

			var wkEditor = Element as WkMultilineEditText;
			if (wkEditor == null)
				return;

			if( wkEditor.Inputtype == null || wkEditor.Inputtype.ImeAction == WkImeAction.None )
			{
				if( wkEditor.NextFocusableElement != null )
				{
					Control.ImeOptions = ImeAction.Next;
					Control.SetImeActionLabel( LNG.DE( "weiter" ), ImeAction.Next );
				}
				else
				{
					Control.ImeOptions = ImeAction.Go;
					Control.SetImeActionLabel( LNG.DE( "bestätigen" ), ImeAction.Go );
				}
			}
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
		{
			base.OnElementChanged(e);

			var newElement = e.NewElement;

			var editor = newElement as WkMultilineEditText;
			if (editor == null) return;
            
			// Without this the view skips OnDraw, and the action key setup there never runs.
			SetWillNotDraw(false);
			Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
			Control.SetPadding(0, 0, 0, 0);

			// Both SetSelection overloads are assigned here. The method group resolves by delegate
			// signature: one argument places the caret, two select a range.
			editor.SelectAllAction = SelectAll;
			editor.GetCursorPosition = GetCursorPosition;
			editor.SetSelectionAction = SetSelection;
			editor.SetSelectionRangeAction = SetSelection;

			// Select-all-on-focus is turned on only for the first attach, when there was no
			// previous element.
			if (e.OldElement == null)
				Control?.SetSelectAllOnFocus(true);

			// An unfocused editor returns Handled=false so the system default applies. For Go, a
			// set _click takes precedence; otherwise both Go and Next move focus to
			// NextFocusableElement. Any other action passes through unhandled.
			Control.EditorAction += (s, r) =>
			{
				if (editor.IsFocused == false)
				{
					r.Handled = false;
					return;
				}

				var actionId = r.ActionId;
				if (actionId == ImeAction.Next || actionId == ImeAction.Go)
				{
					if (editor._click != null && actionId == ImeAction.Go)
						editor._click.Invoke(s, r);
					else
						editor.NextFocusableElement?.DoFocus(1);
					r.Handled = true;
				}
				else
				{
					r.Handled = false;
				}
			};

			Control.Touch += Control_Touch;
		}
		private void Control_Touch(object sender, TouchEventArgs e)
		{
			if (Control == null)
				return;

			// While focused, the parent is told not to intercept touches so the text can scroll
			// inside the field. A Scroll action hands interception back to the parent and consumes
			// the event. Other touches fall through to default handling.
			if (Control.HasFocus)
			{
				Control.Parent?.RequestDisallowInterceptTouchEvent(true);
				switch (e.Event.Action)
				{
					case MotionEventActions.Scroll:
						Control.Parent?.RequestDisallowInterceptTouchEvent(false);
						e.Handled = true;
						return;
				}
			}

			e.Handled = false;
		}
		/// <summary>
		/// Returns -1 when there is no native control.
		/// </summary>
		private int GetCursorPosition() => Control?.SelectionStart ?? -1;
		private void SelectAll() => Control?.SelectAll();
		/// <summary>
		/// Exceptions from the native call are caught and dropped, so a rejected index leaves the
		/// selection as it was.
		/// </summary>
		private void SetSelection(int index)
		{
			try
			{
				Control?.SetSelection(index);
			}
			catch (Exception ex)
			{
			}
		}

		private void SetSelection(int start, int stop)
		{
			try
			{
				Control?.SetSelection(start, stop);
			}
			catch (Exception ex)
			{
			}
		}
	}
}
