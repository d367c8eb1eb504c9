/*
 * Write-only input type; there is no getter to read it back.
 */
namespace Interfaces
{
	public interface IWkHasInput
	{
		IWkInputType Inputtype { set; }
	}
}
