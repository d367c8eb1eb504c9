/*
 * Shows or hides the on-screen soft keyboard.
 */
using JalreRio;

namespace Interfaces
{
    public interface IWkKbdManager
    {
        void HideSoftKbd();
        void ShowSoftKbd();
    }
}
