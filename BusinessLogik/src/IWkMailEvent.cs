/*
 * Contract exposing a single read-only string, shortMsg, for a mail event.
 */
namespace BusinessLogik
{
    public interface IWkMailEvent
    {
        string shortMsg { get; }
    }
}
