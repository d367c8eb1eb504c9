/*
 * A toolbar kept as an ArrayList of menu-element arrays, one array per slot, plus an exception
 * type for elements that cannot be found. It repeats the menu bar's add and lookup logic but has
 * no positional insert and no background image.
 */
namespace PageBase
{
    using Interfaces;
    using System;
    using System.Collections;
    using JalreRio;

    public class WkElementNotFoundException : Exception
    {
        public WkElementNotFoundException( string message ):base(message)
        {
        }
    }

    public class WkToolBar : ArrayList
    {
        /// <summary>
        /// einen neuer Satz (Button, Text, Image) auf die Menüleiste bringen. 
        /// </summary>
        public void AddElement(IWkMenueElement[] elements, EventHandler[] onclick)
        {
            // Handlers pair with elements by index. A missing handler leaves its element unwired,
            // and empty sets are never stored.
            if (elements == null || elements.Length == 0) return;

            for (int i = 0; i < elements.Length; i++)
            {
                IWkMenueElement element = elements[i];
                if (element is IWkEventClick)
                {
                    if (onclick != null && onclick.Length > i) ((IWkEventClick)element).AddClick(onclick[i]);
                }
            }
            this.Add(elements);
        }

        public IWkMenueElement[] GetElements(int idx)
        {
            if (this.Count <= idx || idx < 0) return null;
            return (IWkMenueElement[])this[idx];
        }

        public IWkMenueElement GetVisibleElement(int idx)
        {
            // Falls back to the slot's last entry, which may be hidden or null, when no element is
            // visible.
            if (this.Count <= idx || idx < 0) return null;
            IWkMenueElement[] elements = (IWkMenueElement[])this[idx];
            if (elements == null) return null;
            IWkMenueElement element=null;
            for (int i = 0; i < elements.Length; i++)
            {
                element = elements[i];
                if (element==null) continue;
                if (element.IsVisible)
                {
                    break;
                }
            }
            return element;
        }

    }
}
