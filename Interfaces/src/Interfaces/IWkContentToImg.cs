/*
 * Writes content from a line cache at given scroll offsets to a file, returning a long.
 */
namespace Interfaces
{
	public interface IWkContentToImg
	{
		long SaveContentAsImage(string fn, IWkLineCashe lineCashe, int scrollX, int scrollY);
	}
}
