/*
 * Text field with background that takes a key event as an int mode.
 */
namespace Interfaces
{
	public interface IWkEditText : IWkHasText, IWkHasBgColor
	{
		void DispatchKeyEvent(int mode);
	}
}
