/*
 * A menu entry with text, an optional image loaded from a file, visibility and enabled state, and
 * a control id. It also carries a reference object and a flag that keeps it off the button bar.
 */
using JalreRio;

namespace Interfaces
{
    public interface IWkMenueElement
    {
        string Text { get; set; }
        bool LoadImageFromFile(string imgFileName);
        void Visible(bool visible);
        bool IsVisible { get; }
        void InvalidateThis();
        int ControlID { get; set; }
        object ReferencingObject { get; set; }
        void Enable(bool value);
        bool IsEnabled { get; }
        bool DoNotShowOnButtonBar { get; set; }
    }
}
