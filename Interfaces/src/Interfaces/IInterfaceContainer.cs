/*
 * Read-only bundle of the graphics, database and OS adapters, the same three types
 * IStartableModule.StartModule receives.
 */
using Interfaces;
using WkDbInterface;


namespace Interfaces
{
	public interface IInterfaceContainer
	{
		IWkGrafik GrafikAdapter
		{
			get;
		}

		IWkDbConnectionFactory DbAdapter
		{
			get;
		}

		IWkOs OsAdapter
		{
			get;
		}
	}
}
