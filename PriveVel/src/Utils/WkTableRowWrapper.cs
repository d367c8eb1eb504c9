/*
 * A list cell whose View is a Grid of Labels, read and updated by child index. It carries a caller
 * tag and a background given either as a colour or as a resource key, and it passes scroll and
 * list state calls on to the parent WkListView.
 */
using System;
using Xamarin.Forms;
using Interfaces;
using System.Linq;

namespace PriveVel.Utils
{
    public class WkTableRowWrapper : ViewCell, IWkTableRowWrapper, IWkHasTag, IWkHasBgColor
    {
        public int Position { get; set; }

        public object Tag { get; set; }

        /// <summary>
        /// Once a key is set, SetBgColor is ignored, so the dynamic resource keeps control of the
        /// background when the resource changes.
        /// </summary>
        private string _bgColorKey = null;

        public object GetAt(int i)
        {
            // A view that is not a Grid, or a child that is not a Label, makes this throw.
            return (Label)(View as Grid).Children.ElementAt(i);
        }

        public object GetTag()
        {
            return Tag;
        }

        public void ScrollTo(IWkGrafikElement listView, int pos)
        {
            ((Controls.WkListView)listView).ScrollToPosition(pos);
        }

        public void ScrollToThisElement(IWkGrafikElement listView, int offset)
        {
            Thread.RunOnUiThread(() =>
            {
                // This runs on the UI thread because it touches the list, and a cell that is not
                // attached to a ListView does nothing.
                if ((this.Parent != null) && (this.Parent is ListView))
                {
                    ((Controls.WkListView)this.Parent)?.RestoreListState();
                }

            });

        }

        public void SetBgColor(IWkColor bgColor)
        {
            // A key set earlier through SetBgColorKey takes precedence over any plain colour.
            if (_bgColorKey != null) return;
            View.BackgroundColor = bgColor.ToXFColor();
        }

        public void SetBgColorKey(string key)
        {
            // An empty key leaves the current background and the colour mode unchanged.
            if (string.IsNullOrEmpty(key)) return;

            _bgColorKey = key;
            View.SetDynamicResource(VisualElement.BackgroundColorProperty, key);
        }

        public void SetListState()
        {
            if ((this.Parent != null) && (this.Parent is ListView))
            {
                ((Controls.WkListView)this.Parent)?.SetListState();
            }
        }

        public void UpdateText(int i, string text)
        {
            var gridView = View as Grid;
            // An index past the last child is ignored.
            if (i < gridView.Children.Count)
                (gridView.Children.ElementAt(i) as Label).Text = text;
        }
    }
}
