// Stand-in for the package Acr.UserDialogs (not served). Alerts, confirms and action sheets are
// Forms pages with their message and buttons, pushed modally on the app's main page; a toast is
// such a page that closes itself after its duration; the loading overlay is a page with an
// activity indicator until HideLoading. Only the members the app uses.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public static partial class UserDialogs
    {
        static IUserDialogs instance;

        public static IUserDialogs Instance
        {
            // With no instance set, this stub builds a plain AbstractUserDialogs, so every dialog
            // becomes a Forms page; in the library AbstractUserDialogs is abstract and cannot be
            // created this way.
            get => instance ?? (instance = new Infrastructure.AbstractUserDialogs());
            set => instance = value;
        }
    }

    public partial interface IUserDialogs
    {
        IDisposable Alert(AlertConfig config);
        IDisposable Confirm(ConfirmConfig config);
        IDisposable ActionSheet(ActionSheetConfig config);
        IDisposable Toast(string title, TimeSpan? dismissTimer = null);
        void ShowLoading(string title = null);
        void HideLoading();
    }

    public partial class AlertConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public Action OnAction { get; set; }

        public AlertConfig SetAction(Action action)
        {
            OnAction = action;
            return this;
        }
    }

    public partial class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
        public Action<bool> OnAction { get; set; }

        public ConfirmConfig SetAction(Action<bool> action)
        {
            OnAction = action;
            return this;
        }
    }

    public partial class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action = null, string icon = null)
        {
            Text = text;
            Action = action;
            ItemIcon = icon;
        }

        public string Text { get; set; }
        public Action Action { get; set; }
        public string ItemIcon { get; set; }
    }

    public partial class ActionSheetConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string ItemIcon { get; set; }
        public bool UseBottomSheet { get; set; }
        public int? AndroidStyleId { get; set; }
        public IList<ActionSheetOption> Options { get; set; } = new List<ActionSheetOption>();

        public ActionSheetConfig Add(string text, Action action = null, string icon = null)
        {
            Options.Add(new ActionSheetOption(text, action, icon));
            return this;
        }
    }
}

namespace Acr.UserDialogs.Infrastructure
{
    /// <summary>Shows every dialog as a modal Forms page on the application's main page.</summary>
    public partial class AbstractUserDialogs : IUserDialogs
    {
        DialogPage loading;

        public virtual IDisposable Alert(AlertConfig config)
        {
            var page = new DialogPage(config.Title, config.Message);
            page.AddButton(config.OkText, () => config.OnAction?.Invoke());
            return page.Show();
        }

        public virtual IDisposable Confirm(ConfirmConfig config)
        {
            var page = new DialogPage(config.Title, config.Message);
            page.AddButton(config.OkText, () => config.OnAction?.Invoke(true));
            page.AddButton(config.CancelText, () => config.OnAction?.Invoke(false));
            return page.Show();
        }

        public virtual IDisposable ActionSheet(ActionSheetConfig config)
        {
            var page = new DialogPage(config.Title, config.Message);
            foreach (var option in config.Options)
                page.AddButton(option.Text, () => option.Action?.Invoke());
            return page.Show();
        }

        public virtual IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            var page = new DialogPage(null, title);
            var shown = page.Show();
            Device.StartTimer(dismissTimer ?? TimeSpan.FromSeconds(3), () =>
            {
                shown.Dispose();
                return false;
            });
            return shown;
        }

        public virtual void ShowLoading(string title = null)
        {
            if (loading != null)
                return;
            loading = new DialogPage(null, title);
            loading.AddLoadingIndicator();
            loading.Show();
        }

        public virtual void HideLoading()
        {
            loading?.Dispose();
            loading = null;
        }
    }

    /// <summary>One dialog: title, message and its buttons; a button closes the page, then runs its action.</summary>
    public class DialogPage : ContentPage, IDisposable
    {
        readonly StackLayout body = new StackLayout { Padding = 20, Spacing = 10 };
        bool closed;

        public DialogPage(string title, string message)
        {
            Title = title ?? string.Empty;
            if (!string.IsNullOrEmpty(title))
                body.Children.Add(new Label { Text = title, FontAttributes = FontAttributes.Bold });
            if (!string.IsNullOrEmpty(message))
                body.Children.Add(new Label { Text = message });
            Content = body;
        }

        public void AddButton(string text, Action action)
        {
            var button = new Button { Text = text };
            button.Clicked += (s, e) =>
            {
                Dispose();
                action();
            };
            body.Children.Add(button);
        }

        public void AddLoadingIndicator() => body.Children.Add(new ActivityIndicator { IsRunning = true });

        public IDisposable Show()
        {
            // Unlike the library, which shows native platform dialogs, this stub pushes the page
            // onto the Forms modal stack, so code that reads ModalStack or the top modal page sees
            // the dialog there.
            RunOnMainThread(() => Application.Current?.MainPage?.Navigation.PushModalAsync(this, false));
            return this;
        }

        /// <summary>
        /// Closes the page once. A dialog under another one (the loading page under a question)
        /// leaves the screen when the dialogs above it have closed.
        /// </summary>
        public void Dispose()
        {
            if (closed)
                return;
            closed = true;
            RunOnMainThread(() =>
            {
                var navigation = Application.Current?.MainPage?.Navigation;
                if (navigation == null)
                    return;
                foreach (var page in navigation.ModalStack.Reverse().ToList())
                {
                    if (!(page is DialogPage dialog) || !dialog.closed)
                        break;
                    navigation.PopModalAsync(false);
                }
            });
        }

        static void RunOnMainThread(Action action)
        {
            if (Device.IsInvokeRequired)
                Device.BeginInvokeOnMainThread(action);
            else
                action();
        }
    }
}
