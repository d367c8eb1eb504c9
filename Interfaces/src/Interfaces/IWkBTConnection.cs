/*
 * Listener registration contract; UnRegisterListener takes no handler, so it cannot single one
 * out.
 */
using System;

namespace Interfaces
{
	public interface IWkBTConnection
	{
		void RegisterListener(System.EventHandler evh);

		void UnRegisterListener();

	}
}
