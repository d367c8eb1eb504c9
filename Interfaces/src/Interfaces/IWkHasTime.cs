/*
 * Read-write hours and minutes as separate ints, with no range enforced here.
 */
namespace Interfaces
{
	public interface IWkHasTime
	{
		int hours { get; set;}

		int minutes { get; set;}
	}
}
