/*
 * A tab page inside a process dialog that can report through Finished whether it is done.
 */
using PageBase;

namespace Interfaces
{
    public interface IWkProcTabPage : IWkTabPage, IWkBasicDialog
	{
		bool Finished();
	}
}
