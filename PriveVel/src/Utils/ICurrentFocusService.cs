/*
 * Gets or clears the object that currently has input focus.
 */
namespace PriveVel.Utils
{
    public interface ICurrentFocusService
    {
        object GetCurrentFocus();

        void ClearCurrentFocus();
    }
}
