/*
 * Stopping in two calls: StopRequest asks, StopDone reports whether stopping has finished.
 */
namespace JalreRio {
	public interface IWkStoppable {
		void StopRequest();
		bool StopDone();
	}
}
