/*
 * Contract exposing the driving-state flag and a long pause-timer value named aSysTimePauseTimer.
 */
namespace BusinessLogik
{
    public interface IWkBackground
    {
        bool IsInDrivingState { get; }
        long aSysTimePauseTimer { get; }
    }
}
