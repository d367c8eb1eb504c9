/*
 * Read-only width and height, inherited by every IWkGrafikElement.
 */
namespace Interfaces
{
	public interface IWkHasElementSize
	{
		int width { get; }

		int height { get; }
	}
}
