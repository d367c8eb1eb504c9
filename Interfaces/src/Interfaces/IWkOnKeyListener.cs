/*
 * Exposes the key code of a key event.
 */
namespace Interfaces
{
    public interface IWkOnKeyListener
    {
        int KeyCode { get;  }
    }
}
