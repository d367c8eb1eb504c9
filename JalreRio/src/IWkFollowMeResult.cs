/*
 * Exposes a single read-only string holding a follow-me result.
 */
namespace JalreRio {
	public interface IWkFollowMeResult {
		string FollowMeResult {
			get;
		}
	}
}
