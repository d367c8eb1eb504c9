/*
 * Text-change handler registration plus a flag telling whether one was added.
 */
namespace Interfaces
{
    public interface IWkEventTextChanged
    {
        bool OnTextChangedAdded { get; }

        void AddOnTextChanged(System.EventHandler onTextChanged);
    }
}
