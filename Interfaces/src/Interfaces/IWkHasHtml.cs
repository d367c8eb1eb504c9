/*
 * Single setter that takes HTML as a string.
 */
namespace Interfaces
{
	public interface IWkHasHtml
	{
		void SetHtml(string html);
	}
}
