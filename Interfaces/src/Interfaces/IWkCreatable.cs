/*
 * Single Create step shared by choosers, dash buttons and date pickers.
 */
namespace Interfaces
{
	public interface IWkCreatable
	{
		void Create();
	}
}
