namespace Interfaces
{
    // this is for the Business class to manage the Haupt Liste
    public interface IWkCanScrollTo
    {
        /// <summary>
        /// Scrolls the main list so that the given row position comes into view.
        /// </summary>
        void ScrollToPosition(int pos);
    }
}
