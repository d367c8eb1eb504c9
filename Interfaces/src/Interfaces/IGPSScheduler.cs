/*
 * Single-method contract that takes an IWkLocation to be scheduled.
 */
namespace Interfaces
{
	public interface IGPSScheduler
	{
		void ScheduleLocation(IWkLocation location);
	}
}
