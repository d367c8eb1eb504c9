/*
 * Shows string options for a view and reports the clicked option to a callback.
 */
using System;
using Xamarin.Forms;

namespace PriveVel.Interfaces
{
    public interface IContextMenuService
    {
        void Show(View view, Action<string> menuItemClicked, params string[] options);
    }
}
