/*
 * Shows modal Android alert dialogs with up to three buttons, placed in the positive, negative and
 * neutral slots, and keeps the most recently created dialog in one shared field. Builders are set
 * up on the calling thread, but creating and showing the dialog is posted through RunOnUiThread,
 * so the field may still be null just after a Show method returns. Each button runs the caller's
 * handler, then posts a dismissal and clears the shared field, so Close and SetTitle reach only
 * the current dialog. The auto-close variant also starts a countdown timer that dismisses the
 * dialog it created, and a button press cancels that timer.
 */
using JalreRio;
using Android.App;
using Interfaces;
using System;
using Android.Content;
using Android.Widget;
using Android.Views;
using Android.Util;
using Android.Text;
using System.IO;

namespace DialogUtilities
{
	//----------------------------------------------------------------------
	public class CWkMessageBox : IWkMessageBox
	{
		private class CDialogInterfaceOnClickListener : Java.Lang.Object, IDialogInterfaceOnClickListener
		{
			public void  OnClick(IDialogInterface dialog, int which)
			{
			}
		}

		/// <summary>
		/// The current dialog, shared by every Show method: each new Show overwrites it and each
		/// button press sets it back to null.
		/// </summary>
		Android.App.AlertDialog dialog;

		public CWkMessageBox() : base()
		{
		}
		//-----------------------------------------------------
		public void Close()
		{
			// Quick exit on the calling thread; the field is checked again inside the posted
			// action because a button press may clear it before that action runs.
			if(dialog == null) return;

			PriveVel.Droid.WkActivity.Instance.RunOnUiThread(() =>
			{
				if(dialog == null) return;

				dialog.Dismiss();
			});
		}
		//--------------------------------------------------
		public void SetTitle(string title)
		{
			if (dialog == null || title == null) return;

			// Views are touched only on the UI thread; Show is called after the title change, so
			// the current dialog is displayed with the new title.
			PriveVel.Droid.WkActivity.Instance.RunOnUiThread(() =>
			{
				dialog.SetTitle(title);
				dialog.Show();
			});
		}
		//-------------------------------------------------------
		public void ShowMessageBox(int iIcon, string strTitle, WkDataTable message, string strTextBtn1, EventHandler evHndBtn1, string strTextBtn2, EventHandler evHndBtn2, string strTextBtn3, EventHandler evHndBtn3)
		{
		}
		//---------------------------------------------------------
		public void ShowMessageBox(int iIcon, string strTitle, string strMessage, string strTextBtn1)
		{
			// Missing buttons are passed as null, and null or empty text leaves that slot out, so
			// ShowMessageBox(0, "T", "M", "OK") gives one positive button that only closes the
			// dialog.
			ShowMessageBox(iIcon, strTitle, strMessage, strTextBtn1, null, null, null, null, null);
		}
		//---------------------------------------------------------
		public void ShowMessageBox(int iIcon, string strTitle, string strMessage, string strTextBtn1, EventHandler evHndBtn1)
		{
			ShowMessageBox(iIcon, strTitle, strMessage, strTextBtn1, evHndBtn1, null, null, null, null);
		}
		//---------------------------------------------------------
		public void ShowMessageBox(int iIcon, string strTitle, string strMessage, string strTextBtn1, EventHandler evHndBtn1, string strTextBtn2, EventHandler evHndBtn2, string strTextBtn3, EventHandler evHndBtn3)
		{
			// The activity instance is the builder's context, and the title and message are set as
			// plain text.
			AlertDialog.Builder builder = new AlertDialog.Builder(PriveVel.Droid.WkActivity.Instance);
			builder.SetTitle(strTitle);
			builder.SetMessage(strMessage);

			string ico = null;

			// Icon codes 0, 1 and 2 each pick a file name through CWKLNG.NOWKT; any other code
			// leaves it null.
			if (iIcon == 0)
				ico = CWKLNG.NOWKT("warning.ico");
			else if (iIcon == 1)
				ico = CWKLNG.NOWKT("about.ico");
			else if (iIcon == 2)
				ico = CWKLNG.NOWKT("help2.ico");

			// Button text alone decides whether a slot exists, so a handler given without text is
			// never called.
			if (!string.IsNullOrEmpty(strTextBtn1))
				builder.SetPositiveButton(strTextBtn1, (sender, args) =>
				{
					// The caller's handler runs before the dismissal is posted, so it still sees
					// the shared field set.
					if (evHndBtn1 != null)
						evHndBtn1(sender, args);

					// After dismissing, the field is cleared so Close and SetTitle do nothing
					// until the next Show.
					PriveVel.Droid.WkActivity.Instance.RunOnUiThread(() =>
					{
						if (dialog != null)
							dialog.Dismiss();

						dialog = null;
					});
				});


			if (!string.IsNullOrEmpty(strTextBtn2))
				builder.SetNegativeButton(strTextBtn2, (sender, args) =>
				{
					if (evHndBtn2 != null)
						evHndBtn2(sender, args);

					PriveVel.Droid.WkActivity.Instance.RunOnUiThread(() =>
					{
						if (dialog != null)
							dialog.Dismiss();

						dialog = null;
					});
				});

			if (!string.IsNullOrEmpty(strTextBtn3))
				builder.SetNeutralButton(strTextBtn3, (sender, args) =>
				{
					if (evHndBtn3 != null)
						evHndBtn3(sender, args);

					PriveVel.Droid.WkActivity.Instance.RunOnUiThread(() =>
					{
						if (dialog != null)
							dialog.Dismiss();

						dialog = null;
					});
				});

			// The shared field is assigned only when this posted action runs, which can be after
			// the method has returned.
			PriveVel.Droid.WkActivity.Instance.RunOnUiThread(() =>
			{
				dialog = builder.Create();
				// With cancelling turned off, the back key and taps outside do not close the
				// dialog; it ends through a button, Close or the auto-close timer.
				dialog.SetCancelable(false);
				dialog.Show();
				// Called after Show so the dialog's title views exist when they are looked up.
				SetColorHeading(new PriveVel.WkColors(PriveVel.WkColors.Instance.ValralixRot), new PriveVel.WkColors(PriveVel.WkColors.Instance.ValralixRot));

			});

		}
		//-------------------------------------------------------
		public void ShowMessageBox2(int iIcon, string strTitle, string strMessage, string strTextBtn1, EventHandler evHndBtn1, string strTextBtn2, EventHandler evHndBtn2, string strTextBtn3, EventHandler evHndBtn3)
		{
			// Same flow as ShowMessageBox, except the message goes into a TextView inside a
			// LinearLayout rather than through SetMessage.
			AlertDialog.Builder builder = new AlertDialog.Builder(PriveVel.Droid.WkActivity.Instance);
			builder.SetTitle(strTitle);

			LinearLayout ll = new LinearLayout(PriveVel.Droid.WkActivity.Instance);
			// Full width and wrapped height, so the text spans the dialog and grows with its line
			// count.
			LinearLayout.LayoutParams llp = new LinearLayout.LayoutParams(
				ViewGroup.LayoutParams.MatchParent, 
				ViewGroup.LayoutParams.WrapContent);
			
			TextView tvMessage = new TextView(PriveVel.Droid.WkActivity.Instance);
			tvMessage.Text = strMessage;
			tvMessage.Id = 1234354;
			tvMessage.SetPadding(8, 8, 8, 8);
			// Sp units scale with the user's font-size setting.
			tvMessage.SetTextSize(ComplexUnitType.Sp, 18);
			ll.AddView(tvMessage, llp);
			builder.SetView(ll);

			string ico = null;

			if (iIcon == 0)
				ico = CWKLNG.NOWKT("warning.ico");
			else if (iIcon == 1)
				ico = CWKLNG.NOWKT("about.ico");
			else if (iIcon == 2)
				ico = CWKLNG.NOWKT("help2.ico");

			if (!string.IsNullOrEmpty(strTextBtn1))
				builder.SetPositiveButton(strTextBtn1, (sender, args) =>
				{
					if (evHndBtn1 != null)
						evHndBtn1(sender, args);

					PriveVel.Droid.WkActivity.Instance.RunOnUiThread(() =>
					{
						if (dialog != null)
							dialog.Dismiss();

						dialog = null;
					});
				});


			if (!string.IsNullOrEmpty(strTextBtn2))
				builder.SetNegativeButton(strTextBtn2, (sender, args) =>
				{
					if (evHndBtn2 != null)
						evHndBtn2(sender, args);

					PriveVel.Droid.WkActivity.Instance.RunOnUiThread(() =>
					{
						if (dialog != null)
							dialog.Dismiss();

						dialog = null;
					});
				});

			if (!string.IsNullOrEmpty(strTextBtn3))
				builder.SetNeutralButton(strTextBtn3, (sender, args) =>
				{
					if (evHndBtn3 != null)
						evHndBtn3(sender, args);

					PriveVel.Droid.WkActivity.Instance.RunOnUiThread(() =>
					{
						if (dialog != null)
							dialog.Dismiss();

						dialog = null;
					});
				});

			PriveVel.Droid.WkActivity.Instance.RunOnUiThread(() =>
			{
				dialog = builder.Create();
				dialog.SetCancelable(false);
				dialog.Show();
				SetColorHeading(new PriveVel.WkColors(PriveVel.WkColors.Instance.ValralixRot), new PriveVel.WkColors(PriveVel.WkColors.Instance.ValralixRot));

			});

		}
		//------------------------------------
		private void SetColorHeading(Interfaces.IWkColor c, Interfaces.IWkColor accent)
		{
			try
			{
				// GetIdentifier returns 0 when a name is not found; any exception here is caught
				// and ignored, so styling cannot stop a dialog from appearing.
				int dividerId = dialog.Context.Resources.GetIdentifier("android:id/titleDivider", null, null);
				int alertTitleId = dialog.Context.Resources.GetIdentifier("android:id/alertTitle", null, null);
				View view = dialog.FindViewById(dividerId);
				TextView alertTitle = (TextView)dialog.FindViewById(alertTitleId);

			}
			catch(Exception ex)
			{

			}
		}

		//-------------------------------------------------------
		public void ShowMessageBoxAutoClose(int iIcon, string strTitle, string strMessage, int timeMillis, string strTextBtn1, EventHandler evHndBtn1, string strTextBtn2, EventHandler evHndBtn2, string strTextBtn3, EventHandler evHndBtn3)
		{
			AlertDialog.Builder builder = new AlertDialog.Builder(PriveVel.Droid.WkActivity.Instance);
			builder.SetTitle(strTitle);

			builder.SetMessage(strMessage);

			// Declared before the button handlers so they capture the variable and read the timer
			// assigned further down when a press happens.
			Interfaces.IWkCountDownTimer timer = null;

			// The dialog created by this call, so the timer closes only this one.
			Android.App.AlertDialog shownDialog = null;

			string ico = null;

			if (iIcon == 0)
				ico = CWKLNG.NOWKT("warning.ico");
			else if (iIcon == 1)
				ico = CWKLNG.NOWKT("about.ico");
			else if (iIcon == 2)
				ico = CWKLNG.NOWKT("help2.ico");

			if (!string.IsNullOrEmpty(strTextBtn1))
				builder.SetPositiveButton(strTextBtn1, (sender, args) =>
				{
					if (evHndBtn1 != null)
						evHndBtn1(sender, args);

					PriveVel.Droid.WkActivity.Instance.RunOnUiThread(() =>
					{
						// Cancelling stops the pending auto-close once a button has been pressed.
						if (timer != null)
							timer.Cancel();

						if (dialog != null)
							dialog.Dismiss();

						dialog = null;
					});
				});


			if (!string.IsNullOrEmpty(strTextBtn2))
				builder.SetNegativeButton(strTextBtn2, (sender, args) =>
				{
					if (evHndBtn2 != null)
						evHndBtn2(sender, args);

					PriveVel.Droid.WkActivity.Instance.RunOnUiThread(() =>
					{
						if (timer != null)
							timer.Cancel();

						if (dialog != null)
							dialog.Dismiss();

						dialog = null;
					});
				});

			if (!string.IsNullOrEmpty(strTextBtn3))
				builder.SetNeutralButton(strTextBtn3, (sender, args) =>
				{
					if (evHndBtn3 != null)
						evHndBtn3(sender, args);

					PriveVel.Droid.WkActivity.Instance.RunOnUiThread(() =>
					{
						if (timer != null)
							timer.Cancel();

						if (dialog != null)
							dialog.Dismiss();

						dialog = null;
					});
				});

			PriveVel.Droid.WkActivity.Instance.RunOnUiThread(() =>
			{
				dialog = builder.Create();
				// Kept in a local so the timer acts on this dialog even if another Show replaces
				// the shared field.
				shownDialog = dialog;
				dialog.SetCancelable(false);

				dialog.Show();
				SetColorHeading(new PriveVel.WkColors(PriveVel.WkColors.Instance.ValralixRot), new PriveVel.WkColors(PriveVel.WkColors.Instance.ValralixRot));

			});


			// Durations below 50 ms are raised, so 0 or -100 both become 50.
			if (timeMillis < 50) timeMillis = 50;

			// The timer starts right after creation is posted, so its callback posts again and
			// checks for null in case creation has not run yet.
			timer = WkAndroidComponents.WkCountDownTimerUI.Create(timeMillis, (s, r) =>
			  {
				  PriveVel.Droid.WkActivity.Instance.RunOnUiThread(() =>
				  {
					  // The dismissal is posted to the UI thread and acts only on the dialog
					  // shown by this call, leaving a newer one in the shared field alone.
					  if (shownDialog != null)
						  shownDialog.Dismiss();

					  // The shared field is cleared only while it still holds this dialog.
					  if (dialog == shownDialog)
						  dialog = null;
				  });
			  });
			timer.StartTimer();

		}
		//----------------------------------------------------------------------
	}

}
