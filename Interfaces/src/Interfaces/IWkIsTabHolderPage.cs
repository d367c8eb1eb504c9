/*
 * Marks a dialog page that hosts an MDETabholder and can be asked to refresh it.
 */
using JalreRio;
using PageBase;

namespace Interfaces
{
    public interface IWkIsTabHolderPage : IWkBasicDialog
    {
        MDETabholder Tabholder { get; }
        void RefreshTabhholder(object sender);
    }
}
