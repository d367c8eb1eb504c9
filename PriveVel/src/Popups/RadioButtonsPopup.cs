using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace PriveVel.Popups
{
    /// <summary>
    /// Lists the items as radio buttons with the selected one checked. Checking another item
    /// closes the popup and hands that item to the handler.
    /// </summary>
    public class RadioButtonsPopup : PopupPage
    {
        public RadioButtonsPopup(IEnumerable<string> items, string selectedItem, Action<string> itemSelectedHandler)
        {
            var list = new StackLayout { Padding = 20 };
            list.SetDynamicResource(VisualElement.BackgroundColorProperty, XFormsWkResources.Instance.BgPrimaryColorKey);
            foreach (var item in items)
            {
                var radioButton = new RadioButton { Content = item, IsChecked = item == selectedItem };
                radioButton.CheckedChanged += async (s, e) =>
                {
                    if (!e.Value || item == selectedItem)
                        return;
                    await PopupNavigation.Instance.PopAsync();
                    itemSelectedHandler?.Invoke(item);
                };
                list.Children.Add(radioButton);
            }
            Content = new ScrollView { Content = list };
        }
    }
}
