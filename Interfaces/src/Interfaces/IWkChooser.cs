/*
 * Creatable chooser element with text, background, enable state, headline and image.
 */
namespace Interfaces
{
	public interface IWkChooser :IWkHasText, IWkHasBgColor, IWkCreatable
	{
		void Enable(bool enabled);

		bool IsEnabled { get; }

		string Headline { get; set; }

		IWkImage Image { get; set; }

		void SetText(string text);
	}
}
