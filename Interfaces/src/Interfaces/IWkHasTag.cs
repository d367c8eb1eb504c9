/*
 * Returns an untyped tag object held by the implementer.
 */
namespace Interfaces
{
	public interface IWkHasTag
	{
		object GetTag();
	}
}
