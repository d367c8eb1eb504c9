/*
 * Passes soft keyboard show and hide calls to the IWkKbdManager that is resolved when the object
 * is created; if that resolves to null, both calls do nothing.
 */
using Xamarin.Forms;
using Interfaces;

namespace PriveVel.Utils
{
    public class WkKbdManager : IWkKbdManager
    {
        private readonly IWkKbdManager _kbdManager = DependencyService.Resolve<IWkKbdManager>();

        public WkKbdManager()
        {

        }

        public void HideSoftKbd()
        {
            _kbdManager?.HideSoftKbd();
        }

        public void ShowSoftKbd()
        {
            _kbdManager?.ShowSoftKbd();
        }
    }
}
