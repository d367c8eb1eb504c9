// Stand-in for the Android half of Acr.UserDialogs (not served): action sheets as Android dialogs
// (the Mono.Android stand-in keeps the shown dialogs where the phone reads them); alerts, confirms,
// toasts and the loading overlay stay the Forms pages of AbstractUserDialogs.
using System;
using Acr.UserDialogs.Builders;
using Acr.UserDialogs.Fragments;
using Acr.UserDialogs.Infrastructure;
using Android.App;
using Android.Content;
using Android.Widget;
using AndroidX.AppCompat.App;

namespace Acr.UserDialogs
{
    public static partial class UserDialogs
    {
        public static void Init(Activity activity)
        {
            Instance = new UserDialogsImpl(() => activity);
        }
    }

    public partial class UserDialogsImpl : AbstractUserDialogs
    {
        public UserDialogsImpl(Func<Activity> getTopActivity)
        {
            TopActivityFunc = getTopActivity;
        }

        protected Func<Activity> TopActivityFunc { get; }

        public override IDisposable ActionSheet(ActionSheetConfig config)
        {
            var activity = TopActivityFunc();
            return Show(activity, () => new ActionSheetBuilder().Build(activity, config));
        }

        /// <summary>Builds and shows the dialog on the activity's UI thread; disposing dismisses it.</summary>
        protected virtual IDisposable Show(Activity activity, Func<Dialog> dialogBuilder)
        {
            Dialog dialog = null;
            activity.RunOnUiThread(() =>
            {
                dialog = dialogBuilder();
                dialog.Show();
            });
            return new Dismisser(() => activity.RunOnUiThread(() => dialog?.Dismiss()));
        }

        protected virtual IDisposable ShowDialog<TFragment, TConfig>(AppCompatActivity activity, TConfig config)
            where TFragment : AbstractAppCompatDialogFragment<TConfig>, new()
            where TConfig : class
        {
            var fragment = new TFragment();
            return Show(activity, () => fragment.CreateDialog(activity, config));
        }

        class Dismisser : IDisposable
        {
            readonly Action dismiss;

            public Dismisser(Action dismiss)
            {
                this.dismiss = dismiss;
            }

            public void Dispose() => dismiss();
        }
    }

    /// <summary>The options of an action sheet as list items (their texts).</summary>
    public partial class ActionSheetListAdapter : ArrayAdapter<ActionSheetOption>
    {
        readonly ActionSheetConfig config;

        public ActionSheetListAdapter(Context context, int resource, int textViewResourceId, ActionSheetConfig config)
            : base(context, resource, textViewResourceId, config.Options)
        {
            this.config = config;
        }

        public override Java.Lang.Object GetItem(int position) => new Java.Lang.String(config.Options[position].Text);
    }
}

namespace Acr.UserDialogs.Builders
{
    /// <summary>An action sheet: the title and message over the list of options; a tap runs the option's action.</summary>
    public partial class ActionSheetBuilder
    {
        public Dialog Build(Activity activity, ActionSheetConfig config)
        {
            var builder = new Android.App.AlertDialog.Builder(activity).SetTitle(config.Title);
            builder.SetMessage(config.Message);
            var adapter = new ActionSheetListAdapter(activity, Android.Resource.Layout.SelectDialogItem, Android.Resource.Id.Text1, config);
            builder.SetAdapter(adapter, (sender, args) => config.Options[args.Which].Action?.Invoke());
            return builder.Create();
        }
    }
}

namespace Acr.UserDialogs.Fragments
{
    /// <summary>A dialog fragment: the dialog it creates for its config in the given activity.</summary>
    public abstract partial class AbstractAppCompatDialogFragment<T> where T : class
    {
        public T Config { get; private set; }

        protected AppCompatActivity AppCompatActivity { get; private set; }

        protected abstract Dialog CreateDialog(T config);

        internal Dialog CreateDialog(AppCompatActivity activity, T config)
        {
            AppCompatActivity = activity;
            Config = config;
            return CreateDialog(config);
        }
    }

    public partial class ActionSheetAppCompatDialogFragment : AbstractAppCompatDialogFragment<ActionSheetConfig>
    {
        protected override Dialog CreateDialog(ActionSheetConfig config) => new ActionSheetBuilder().Build(AppCompatActivity, config);
    }

    /// <summary>The bottom sheet lists the same options as the action sheet.</summary>
    public partial class BottomSheetDialogFragment : AbstractAppCompatDialogFragment<ActionSheetConfig>
    {
        protected override Dialog CreateDialog(ActionSheetConfig config) => new ActionSheetBuilder().Build(AppCompatActivity, config);
    }
}
