/*
 * A toolbar item that also serves as menu element and grafik element. A click and a long press are
 * attached as commands, with the long press running through an effect. Visibility is held in its
 * own property and reported through a callback, and the layout and focus members are fixed values
 * or do nothing.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Interfaces;
using PriveVel.Effects;

namespace PriveVel.Utils
{
    /// <summary>
    /// Toolbar item with its own visibility state and an optional long press, done through an
    /// effect. It is the sender of its click, a grafik element named as its caller gives it.
    /// </summary>
    public class WkToolbarItem : ToolbarItem, IWkMenueElement, IWkEventClick, IWkGrafikElement
    {
        /// <summary>
        /// This is invoked after every Visible call; the constructor sets IsVisible without
        /// invoking it.
        /// </summary>
        private readonly Action _onVisibleChangedAction;

        public WkToolbarItem(bool visible, Action onVisibleChangedAction)
        {
            IsVisible = visible;
            _onVisibleChangedAction = onVisibleChangedAction;
        }


        /// <summary>
        /// Only the first handler is wired, and later ones are ignored until RemoveAllEvents clears
        /// Command. ReferencingObject is read at click time, so setting it later still changes the
        /// sender.
        /// </summary>
        public void AddClick(EventHandler click)
        {
            if (click == null) return;
            if (Command == null)
                Command = new Command(() => click(ReferencingObject ?? this, EventArgs.Empty));
        }

        private System.EventHandler _longClick;
        public System.Windows.Input.ICommand LongPressCommand { get; set; }

        /// <summary>
        /// Each call replaces the stored handler, and the command reads it when it runs, so the
        /// latest one fires. The effect is added only once, and the sender here is always the item
        /// itself.
        /// </summary>
        public void AddLongClick(EventHandler longClick)
        {
            if (longClick == null) return;
            _longClick = longClick;
            if (LongPressCommand == null)
            {
                LongPressCommand = new Command(() => _longClick?.Invoke(this, EventArgs.Empty));

                var effect = new LongPressedEffect();
                LongPressedEffect.SetCommand(this, LongPressCommand);
                Effects.Add(effect);
            }
        }

        /// <summary>
        /// The string becomes an image source through its implicit conversion, and the result is
        /// true whether or not the file exists.
        /// </summary>
        public bool LoadImageFromFile(string imgFileName)
        {
            IconImageSource = imgFileName;
            return true;
        }

        public void Visible(bool visible)
        {
            IsVisible = visible;
            _onVisibleChangedAction?.Invoke();
        }

        public bool IsVisible { get; private set; }

        public int ControlID { get; set; }

        public object ReferencingObject { get; set; }

        public bool DoNotShowOnButtonBar { get; set; }


        public void InvalidateThis() { }

        public void Enable(bool value) { IsEnabled = value; }

        string IWkMenueElement.Text { get => Text; set => Text = value; }

        public string Name { get; set; }

        // A menu item is not placed in a layout and takes no focus.
        public FktDrawNext DrawNext { get; set; }
        /// <summary>
        /// The interface Id reads and writes ControlID, so both names hold the same number.
        /// </summary>
        int IWkGrafikElement.Id { get => ControlID; set => ControlID = value; }
        public bool IsMinimized => false;
        public IWkGrafikElement NextFocusableElement => null;
        public bool Activated { get; set; }
        public int width => -2;
        public int height => -2;
        public void AddElementToView(IWkHasAddView sender) { }
        public void Minimized(bool minimized) { }
        public void SetNextFocus(IWkGrafikElement element) { }
        public void DoFocus(int iInputMethod = 1) { }
        public void ClearFocus() { }
        public void SetOnFocus(EventHandler evh, EventHandler unfocusEvh) { }
        public object GetParent() => Parent;
        public void BringtoFront() { }
        public void SetNightMode(bool night) { }
        public void SetEnabled(bool enabled) => Enable(enabled);
        /// <summary>
        /// Only the click command is removed; the long press command and its effect stay attached.
        /// </summary>
        public void RemoveAllEvents() { Command = null; }
        public void Dispose() { }
    }
}
