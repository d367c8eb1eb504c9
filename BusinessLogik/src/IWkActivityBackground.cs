/*
 * Contract exposing one read-only flag telling whether the implementer is in driving state.
 */
namespace BusinessLogik
{
    public interface IWkActivityBackground
    {
        bool IsInDrivingState { get; }
    }
}
