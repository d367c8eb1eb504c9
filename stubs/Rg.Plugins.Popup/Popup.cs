// Stand-in for the package Rg.Plugins.Popup (not served): a popup page is a ContentPage pushed
// modally on the application's main page; PopupNavigation keeps the popups it pushed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Events
{
    public class PopupNavigationEventArgs : EventArgs
    {
        public PopupNavigationEventArgs(PopupPage page)
        {
            Page = page;
        }

        public PopupPage Page { get; }
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        event EventHandler<PopupNavigationEventArgs> Pushed;
        event EventHandler<PopupNavigationEventArgs> Popped;
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Contracts;

    public static class PopupNavigation
    {
        static IPopupNavigation instance;

        public static IPopupNavigation Instance => instance ?? (instance = new PopupNavigationImpl());
    }

    class PopupNavigationImpl : IPopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();

        public event EventHandler<PopupNavigationEventArgs> Pushed;
        public event EventHandler<PopupNavigationEventArgs> Popped;

        static INavigation Navigation => Application.Current?.MainPage?.Navigation;

        /// <summary>
        /// The package shows popups in a layer above the page, outside the modal stack, and can
        /// animate them. This stub pushes each popup as a modal page without animation and ignores
        /// animate, so popups appear in the main page's ModalStack.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return OnMainThread(async () =>
            {
                stack.Add(page);
                await Navigation.PushModalAsync(page, false);
                Pushed?.Invoke(this, new PopupNavigationEventArgs(page));
            });
        }

        public Task PopAsync(bool animate = true)
        {
            return OnMainThread(async () =>
            {
                var page = stack.LastOrDefault();
                if (page == null)
                    return;
                await Remove(page);
            });
        }

        public Task PopAllAsync(bool animate = true)
        {
            return OnMainThread(async () =>
            {
                while (stack.Count > 0)
                    await Remove(stack[stack.Count - 1]);
            });
        }

        async Task Remove(PopupPage page)
        {
            stack.Remove(page);
            var navigation = Navigation;
            if (navigation != null && navigation.ModalStack.LastOrDefault() == page)
                await navigation.PopModalAsync(false);
            Popped?.Invoke(this, new PopupNavigationEventArgs(page));
        }

        static Task OnMainThread(Func<Task> work) =>
            Device.IsInvokeRequired ? Device.InvokeOnMainThreadAsync(work) : work();
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    using Rg.Plugins.Popup.Services;

    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true) =>
            PopupNavigation.Instance.PushAsync(page, animate);

        public static Task PopPopupAsync(this INavigation sender, bool animate = true) =>
            PopupNavigation.Instance.PopAsync(animate);
    }
}

namespace Rg.Plugins.Popup
{
    /// <summary>The platform set-up call: popups are Forms pages here, so nothing is set up.</summary>
    public static class Popup
    {
        public static void Init(Android.Content.Context context)
        {
        }
    }
}
