/*
 * Creatable button with a settable image and text set only through SetText.
 */
namespace Interfaces
{
	public interface IWkDashButton : IWkCreatable
	{
		IWkImage Image { get; set; }

		void SetText(string text);
	}
}
