using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace PriveVel.Popups
{
    /// <summary>
    /// Popup of the date picker: its button runs the picker's click handler and then the close
    /// handler; leaving it with back only closes it.
    /// </summary>
    public class DateClick : PopupPage
    {
        private readonly EventHandler _close;

        public DateClick(EventHandler close, EventHandler click)
        {
            _close = close;
            var button = new Button { Text = JalreRio.LNG.DE(22799) };
            button.Clicked += (s, e) =>
            {
                click?.Invoke(this, EventArgs.Empty);
                _close?.Invoke(this, EventArgs.Empty);
            };
            Content = new StackLayout { Padding = 20, Children = { button } };
        }

        protected override bool OnBackButtonPressed()
        {
            _close?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }
}
