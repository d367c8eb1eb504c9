/*
 * Change flag: SetChanged marks the object and Changed reads it; no reset is declared.
 */
namespace Interfaces
{
	public interface IWkChanged
	{
		bool Changed { get; }

		void SetChanged();
	}
}
