/*
 * One method, Ping, whose outcome comes back as a bool.
 */
namespace JalreRio {
	public interface IWkIsPingable {
		bool Ping ();
	}
}
