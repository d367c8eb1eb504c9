/*
 * Creatable date field with colors, enable state and a headline.
 */
namespace Interfaces
{
	public interface IWkDatePicker : IWkHasDate , IWkHasColor, IWkHasBgColor, IWkCreatable

	{
		void Enable(bool enabled);

		bool IsEnabled { get; }

		string Headline { get; set; }
	}
}
