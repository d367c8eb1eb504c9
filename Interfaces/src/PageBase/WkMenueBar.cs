/*
 * A menu bar stored as an ArrayList whose entries are arrays of menu elements, one array per slot,
 * plus a floating scan button that loads its image from the graphics adapter. Adding or inserting
 * wires each clickable element to the handler at the same index, then stores the whole array as
 * one entry. Lookups return null for slots that are out of range.
 */
namespace PageBase
{
    using Interfaces;
    using System;
    using System.Collections;
    using JalreRio;

    public class WkMenueBar : ArrayList
    {
        public string BackgroundImage { get; set; }

        /// <summary>
        /// einen neuer Satz (Button, Text, Image) auf die Menüleiste bringen. 
        /// </summary>
        public void AddElement(IWkMenueElement[] elements, EventHandler[] onclick)
        {
            // Null or empty arrays are not stored, so slot indexes count only non-empty sets.
            // Handlers are matched by position: three elements with two handlers leave the third
            // unwired, and elements that are not clickable skip their handler.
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

        /// <summary>
        /// einen neuer Satz (Button, Text, Image) auf die Menüleiste bringen. 
        /// </summary>
        public void InsertElement(IWkMenueElement[] elements, EventHandler[] onclick, int iPos)
        {
            if (elements == null || elements.Length == 0) return;

            for (int i = 0; i < elements.Length; i++)
            {
                IWkMenueElement element = elements[i];
                if (element is IWkEventClick)
                {
                    if (onclick != null && onclick.Length > i) ((IWkEventClick)element).AddClick(onclick[i]);
                }
            }
            // iPos follows ArrayList.Insert, which throws when it is negative or greater than
            // Count; by then the handlers are already attached.
            this.Insert(iPos, elements);
        }

        public IWkMenueElement[] GetElements(int idx)
        {
            if (this.Count <= idx || idx < 0) return null;
            return (IWkMenueElement[])this[idx];
        }

        public IWkMenueElement GetVisibleElement(int idx)
        {
            // Returns the first visible element of the slot. If none is visible, it returns the
            // array's last entry, which may be hidden or null.
            if (this.Count <= idx || idx < 0) return null;
            IWkMenueElement[] elements = (IWkMenueElement[])this[idx];
            if (elements == null) return null;
            IWkMenueElement element = null;
            for (int i = 0; i < elements.Length; i++)
            {
                element = elements[i];
                if (element == null) continue;
                if (element.IsVisible)
                {
                    break;
                }
            }
            return element;
        }
    }

    public class WkFloatingButtonScan: IWkFloatingButton
    {
        /// <summary>
        /// The image is fetched from the adapter on every read and is not cached.
        /// </summary>
        public IWkImage Image { get { return m_GrafikAdapter.GetImage("barcodeScan.png"); } }

        IWkGrafik m_GrafikAdapter;

        public WkFloatingButtonScan(IWkGrafik grafikAdapter)
        {
            m_GrafikAdapter = grafikAdapter;
        }
    }

}
