/*
 * Background color set by IWkColor or by key, plus a separate checked-state contract.
 */
namespace Interfaces
{
	public interface IWkHasBgColor
	{
		void SetBgColor(IWkColor bgColor);

		void SetBgColorKey(string key);
	}

	public interface IWkHasChecked
	{
		bool Checked { get; set; }
	}
}
