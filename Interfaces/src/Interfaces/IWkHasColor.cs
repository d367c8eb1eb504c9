/*
 * Adds a main color and an accent color to background color.
 */
namespace Interfaces
{
	public interface IWkHasColor : IWkHasBgColor
	{
		void SetColor(IWkColor color, IWkColor accent);
	}
}
