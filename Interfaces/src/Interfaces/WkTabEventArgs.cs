/*
 * Event arguments carrying one tab event kind. Selected, Reselected and Unselected are shared
 * static instances that are not readonly and whose Value is settable, so reassigning or changing
 * one affects every later use.
 */
using System;
namespace Interfaces
{
    public class WkTabEventArgs : EventArgs
    {
        public static WkTabEventArgs    Selected    = new WkTabEventArgs(TabEvent.TabSelected);
        public static WkTabEventArgs    Reselected  = new WkTabEventArgs(TabEvent.TabReselected);
        public static WkTabEventArgs    Unselected  = new WkTabEventArgs(TabEvent.TabUnselected);
        public TabEvent Value   { get; set; }

        public WkTabEventArgs(TabEvent obj)
        {
            Value = obj;
        }
        public enum TabEvent
        {
            TabSelected,
            TabReselected,
            TabUnselected,
        }
    }
}
