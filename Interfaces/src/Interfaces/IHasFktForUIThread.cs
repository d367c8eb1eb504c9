/*
 * Single-method contract whose implementer receives an untyped tag object.
 */
namespace Interfaces
{
	public interface IHasFktForUIThread
	{
		void FkTForUIThread(object tag);
	}
}
