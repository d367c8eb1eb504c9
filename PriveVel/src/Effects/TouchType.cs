/*
 * Touch phases: Started, Completed and Cancelled.
 */
namespace PriveVel.Effects
{
    public enum TouchType
    {
        Completed,
        Started,
        Cancelled
    };
}
