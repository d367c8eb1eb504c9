/*
 * Replaces the user-dialogs library's action sheet with a plain alert dialog variant. On an
 * AppCompat activity, CustomUserDialog sends sheets either to the library's bottom sheet or to the
 * custom fragment, whose CreateDialog uses CustomActionSheetBuilder. Other activities get the
 * library's own builder. The custom builder puts the title and message on an AlertDialog, lists
 * options through an adapter only when icons are present, and turns the first three options into
 * buttons.
 */
using System;
using System.Linq;

using Acr.UserDialogs;
using Acr.UserDialogs.Builders;
using Acr.UserDialogs.Fragments;
using Android.App;

namespace PriveVel.Droid.Utils
{
	public class CustomActionSheetAppCompatDialogFragment : ActionSheetAppCompatDialogFragment
	{
		protected override Dialog CreateDialog(ActionSheetConfig config)
		{
			var builder = new CustomActionSheetBuilder();
			return builder.Build(this.AppCompatActivity, config);
		}
	}

	public class CustomActionSheetBuilder : ActionSheetBuilder
	{
		/// <summary>
		/// Declared with new, so it hides the base Build rather than overriding it. Only callers
		/// holding a CustomActionSheetBuilder, such as the fragment above, get this version.
		/// </summary>
		public new Dialog Build(Activity activity, ActionSheetConfig config)
		{
			// GetValueOrDefault passes theme id 0 when no style is set, which makes
			// AlertDialog.Builder use its default dialog theme.
			var builder = new AlertDialog.Builder(activity, config.AndroidStyleId.GetValueOrDefault())
								.SetTitle(config.Title);
			builder.SetMessage(config.Message);

			// With any icon present, every option is also listed, and args.Which is the tapped
			// option's index into config.Options. Without icons, options appear only as the
			// buttons below.
			if (config.ItemIcon != null || config.Options.Any(x => x.ItemIcon != null))
			{
				var adapter = new ActionSheetListAdapter(activity, Android.Resource.Layout.SelectDialogItem, Android.Resource.Id.Text1, config);
				builder.SetAdapter(adapter, (sender, args) => config.Options[args.Which].Action?.Invoke());
			}

			// Options 0, 1 and 2 become the positive, negative and neutral buttons. Missing
			// entries are skipped.
			if (config.Options.Count > 0 && config.Options[0] != null)
				builder.SetPositiveButton(config.Options[0].Text, (sender, args) => config.Options[0].Action?.Invoke());
			if (config.Options.Count > 1 && config.Options[1] != null)
				builder.SetNegativeButton(config.Options[1].Text, (sender, args) => config.Options[1].Action?.Invoke());
			if (config.Options.Count > 2 && config.Options[2] != null)
				builder.SetNeutralButton(config.Options[2].Text, (sender, args) => config.Options[2].Action?.Invoke());

			return builder.Create();
		}
	}

	public class CustomUserDialog : UserDialogsImpl
	{
		public CustomUserDialog(Func<Activity> getTopActivity) : base(getTopActivity)
		{
		}

		public override IDisposable ActionSheet(ActionSheetConfig config)
		{
			var topActivity = this.TopActivityFunc();
			var appCompatActivity = topActivity as AndroidX.AppCompat.App.AppCompatActivity;

			if (appCompatActivity != null)
			{
				if (config.UseBottomSheet)
					return this.ShowDialog<BottomSheetDialogFragment, ActionSheetConfig>(appCompatActivity, config);
				else
					return this.ShowDialog<CustomActionSheetAppCompatDialogFragment, ActionSheetConfig>(appCompatActivity, config);
			}

			// The fallback for non-AppCompat activities uses the base ActionSheetBuilder, not the
			// custom one.
			return Show(topActivity, () =>
			{
				var builder = new ActionSheetBuilder();
				return builder.Build(topActivity, config);
			});
		}
	}
}
